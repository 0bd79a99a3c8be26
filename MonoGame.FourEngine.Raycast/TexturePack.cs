using MonoGame.FourEngine.Resources;

namespace MonoGame.FourEngine.Raycast
{
    /// <summary>
    /// Holds every texture the renderer needs; the Walls sheet order is fixed, so a shaded or door
    /// variant is found by its index.
    /// </summary>
    public class TexturePack
    {
        /// <summary>
        /// Walls spritesheet
        /// Order:
        /// 0. Normal
        /// 1. Alt
        /// 2. Normal.Darken
        /// 3. Alt.Darken
        /// 4. Door (closed)
        /// 5. Door (open)
        /// 
        /// </summary>
        public Sprite Walls { get; set; }

        /// <summary>
        /// Floor Image
        /// </summary>
        public Texture Floor { get; set; }
        /// <summary>
        /// Floor Shadow Image
        /// </summary>
        public Texture FloorShadow { get; set; }
        /// <summary>
        /// SkyBox Image
        /// </summary>
        public Texture SkyBox { get; set; }
    }
}
