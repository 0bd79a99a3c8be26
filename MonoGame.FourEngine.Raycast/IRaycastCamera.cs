using Microsoft.Xna.Framework;

namespace MonoGame.FourEngine.Raycast
{
    /// <summary>
    /// Direction and Plane together set the field of view; Plane is the projection of the view,
    /// relative to Direction.
    /// </summary>
    public interface IRaycastCamera
    {
        /// <summary>
        /// Position of the camera in the x,y coordinate plane
        /// </summary>
        Vector2 Position { get; set; }

        /// <summary>
        /// The camera view direction
        /// </summary>
        Vector2 Direction { get; set; }

        /// <summary>
        /// Projection of the FOV
        /// </summary>
        Vector2 Plane { get; set; }
    }
}
