using Microsoft.Xna.Framework;
using MonoGame.FourEngine.Raycast;
using MonoGame.FourEngine.Resources;

namespace IAmDeadAgain
{
    /// <summary>
    /// The key the level hides at the end of a corridor.
    /// </summary>
    public class Key : RaycastObject
    {
        protected override SpriteDefinition SpriteDefinition =>
            new SpriteDefinition { FileName = "key.png", Size = new Point(64, 64) };
    }
}
