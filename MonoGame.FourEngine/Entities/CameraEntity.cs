using MonoGame.FourEngine.Components;
using MonoGame.FourEngine.Interfaces;
using Microsoft.Xna.Framework;

namespace MonoGame.FourEngine.Entities {
    /// <summary>
    /// A camera is a simple entity..
    /// </summary>
    public class CameraEntity : Entity {
        /// <summary>
        /// Gets or sets the position of the camera entity.
        /// </summary>
        public Point Position {
            get => this.Component.Position;
            set => this.Component.Position = value;
        }

        /// <summary>
        /// Gets the component for this entity.
        /// </summary>
        protected Component Component { get; }

        /// <summary>
        /// Instantiates a new CameraEntity.
        /// </summary>
        public CameraEntity() {
            this.Components.Add(
                this.Component = new Component()
            );
        }

        /// <summary>
        /// Attaches the camera to an entity.
        /// </summary>
        /// <param name="entity">Entity to apply transformation to.</param>
        public void AttachTo(ICanTransform entity) {
            // Attaching twice adds the handler twice, so the offset is applied twice.
            entity.Transformations.Add(this.Transform);
        }

        /// <summary>
        /// Handles transformation of entity using this camera.
        /// </summary>
        /// <param name="args"><see cref="SpriteDrawEventArgs"/> to apply transformation to top of.</param>
        public virtual void Transform(SpriteDrawEventArgs args) {
            // Subtracting the camera position scrolls the world: a camera at (100,0) draws a
            // sprite at x 150 at x 50.
            args.DestinationRectangle = new Rectangle(
                args.DestinationRectangle.Location - this.Component.Position,
                args.DestinationRectangle.Size
            );
        }
    }
}
