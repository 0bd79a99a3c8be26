using Microsoft.Xna.Framework;
using MonoGame.FourEngine.Raycast;
using MonoGame.FourEngine.Resources;

namespace IAmDeadAgain
{
    /// <summary>
    /// An enemy standing in a corridor.
    /// </summary>
    public class Enemy : RaycastObject
    {
        protected override SpriteDefinition SpriteDefinition =>
            new SpriteDefinition { FileName = "enemy.png", Size = new Point(64, 64) };
    }
}
