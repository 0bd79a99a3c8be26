/*
 * Redeclares all three members with setters using new; one public get-set property satisfies both
 * interfaces.
 */
using Microsoft.Xna.Framework;

namespace MonoGame.FourEngine.Interfaces
{
    public interface IHaveSizeAndPosition : IHaveReadOnlySizeAndPosition
    {
        new Point Position { get; set; }

        new int Width { get; set; }

        new int Height { get; set; }
    }
}
