using MonoGame.FourEngine.Entities;
using Microsoft.Xna.Framework;

namespace MonoGame.FourEngine.Extensions {
    /// <summary>
    /// Extension methods for <see cref="BasicEntity"/>.
    /// </summary>
    public static class BasicEntityExt {

        /// <summary>
        /// Gets the center position.
        /// </summary>
        /// <param name="entity"><see cref="BasicEntity"/> to use.</param>
        /// <returns><see cref="Point"/> of the center position.</returns>
        public static Point GetCenter(this BasicEntity entity) {
            // Uses only the primary sprite component, even when the entity holds more.
            return entity.SpriteComponent.GetCenter();
        }

    }
}
