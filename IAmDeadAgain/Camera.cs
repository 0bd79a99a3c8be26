using Microsoft.Xna.Framework;
using MonoGame.FourEngine.Raycast;

namespace IAmDeadAgain
{
    /// <summary>
    /// The player's eye: where the raycast view looks from and where it looks.
    /// </summary>
    public class Camera : IRaycastCamera
    {
        public Vector2 Position { get; set; }

        public Vector2 Direction { get; set; }

        public Vector2 Plane { get; set; }
    }
}
