/*
 * Entity carrying a sprite component built from the sprite definition given to its constructor.
 */
using MonoGame.FourEngine.Components;
using MonoGame.FourEngine.Entities;
using MonoGame.FourEngine.Resources;

namespace MonoGame.FourEngine.Tiled
{
    public class TiledEntity : BasicEntity
    {
        protected override SpriteDefinition SpriteDefinition { get; }

        public TiledEntity(SpriteDefinition spriteDefinition)
        {
            SpriteDefinition = spriteDefinition;
            // SpriteComponent is assigned as well as added to Components, so both refer to the
            // same component.
            Components.Add(SpriteComponent = new SpriteComponent(SpriteDefinition));
        }

        /// <summary>
        /// Left empty because the constructor builds the sprite component itself.
        /// </summary>
        protected override void CreateComponents()
        {
        }
    }
}
