/*
 * Read-only access to an object's position, width and height.
 */
using Microsoft.Xna.Framework;

namespace MonoGame.FourEngine.Interfaces
{
    public interface IHaveReadOnlySizeAndPosition
    {
        Point Position { get; }

        int Width { get; }

        int Height { get; }
    }
}
