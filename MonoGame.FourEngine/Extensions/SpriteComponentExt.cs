using MonoGame.FourEngine.Components;
using MonoGame.FourEngine.Entities;
using Microsoft.Xna.Framework;

namespace MonoGame.FourEngine.Extensions {
    /// <summary>
    /// Extension methods for <see cref="SpriteComponent"/>.
    /// </summary>
    public static class SpriteComponentExt {

        /// <summary>
        /// Gets the center position.
        /// </summary>
        /// <param name="component"><see cref="SpriteComponent"/> to use.</param>
        /// <returns><see cref="Point"/> of the center position.</returns>
        public static Point GetCenter(this SpriteComponent component) {
            // Integer halving rounds down, so a width of 5 puts the center 2 pixels in.
            return new Point(
                component.Position.X + component.Width  / 2,
                component.Position.Y + component.Height / 2
            );
        }
    }
}
