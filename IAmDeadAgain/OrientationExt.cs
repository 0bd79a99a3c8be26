/*
 * Extension methods that turn each of four orientations into a unit direction vector and a
 * perpendicular plane vector, with South pointing along positive Y.
 */
using Microsoft.Xna.Framework;

namespace IAmDeadAgain
{
    public static class OrientationExt
    {
        /// <summary>
        /// Length of every plane vector, two thirds of the unit direction's length.
        /// </summary>
        private const float PLANE = .66666667f;
        public static Vector2 GetDirection(this Orientation orientation)
        {
            switch (orientation)
            {
                case Orientation.East:
                    return new Vector2(1, 0);
                case Orientation.South:
                    return new Vector2(0, 1);
                case Orientation.West:
                    return new Vector2(-1, 0);
                case Orientation.North:
                    return new Vector2(0, -1);
            }
            // Values other than the four handled orientations yield a zero vector.
            return Vector2.Zero;
        }
        /// <summary>
        /// The plane is the direction turned a quarter turn, (-dir.Y, dir.X) scaled by PLANE; East
        /// (1,0) gives (0, 0.667).
        /// </summary>
        public static Vector2 GetPlane(this Orientation orientation)
        {
            switch (orientation)
            {
                case Orientation.East:
                    return new Vector2(0, PLANE);
                case Orientation.South:
                    return new Vector2(-PLANE, 0);
                case Orientation.West:
                    return new Vector2(0, -PLANE);
                case Orientation.North:
                    return new Vector2(PLANE, 0);
            }
            return Vector2.Zero;
        }
    }
}
