using Microsoft.Xna.Framework;
using MonoGame.FourEngine.Resources;

namespace MonoGame.FourEngine.Raycast
{
    /// <summary>
    /// An object drawn as a sprite whose displayed frame may depend on where the viewer stands.
    /// </summary>
    public interface IRaycastObject
    {
        #region Properties

        /// <summary>
        /// Position of the object in the x,y coordinate plane
        /// </summary>
        Vector2 Position { get; set; }

        /// <summary>
        /// Any and all animation to the sprite
        /// </summary>
        Sprite Sprite { get; }

        /// <summary>
        /// The current frame of the sprite to be displayed
        /// </summary>
        Point Frame { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Chooses Frame from the camera, so it should run before the object is drawn.
        /// </summary>
        void UpdateFrameByCamera(IRaycastCamera camera);

        #endregion
    }
}
