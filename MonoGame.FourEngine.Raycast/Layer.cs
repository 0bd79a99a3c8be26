/*
 * Groups arrays of destination and source rectangles, colors and emptiness flags for one internal
 * layer.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace MonoGame.FourEngine.Raycast
{
    /// <summary>
    /// Copying this struct copies only the array references, so copies share the same arrays.
    /// </summary>
    internal struct Layer
    {
        public Rectangle[] DestinationRect;
        public Rectangle[] SourceRect;
        public Color[] Color;
        public bool[] IsEmpty;
    }
}
