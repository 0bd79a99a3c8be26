using System;
using System.Collections.Generic;
using System.Linq;
using MonoGame.FourEngine.Collections;
using MonoGame.FourEngine.Components;
using MonoGame.FourEngine.Interfaces;
using MonoGame.FourEngine.Resources;
using Microsoft.Xna.Framework;

namespace MonoGame.FourEngine.Entities {
    /// <summary>
    /// An <see cref="Entity"/> that has basic stuff.
    /// </summary>
    public abstract class BasicEntity : Entity, ICanTransform, IHaveReadOnlySizeAndPosition {
        #region Interface spec
        /// <inheritdoc cref="SpriteComponent.Frame"/>
        public virtual Point Frame {
            get => this.SpriteComponent.Frame;
            set => this.SpriteComponent.Frame = value;
        }

        /// <inheritdoc cref="SpriteComponent.Position"/>
        public virtual Point Position {
            get => this.SpriteComponent.Position;
            set => this.SpriteComponent.Position = value;
        }

        /// <inheritdoc cref="SpriteComponent.Color"/>
        public virtual Color Color {
            get => this.SpriteComponent.Color;
            set => this.SpriteComponent.Color = value;
        }

        /// <inheritdoc cref="SpriteComponent.Width"/>
        public int Width => this.SpriteComponent.Width;

        /// <inheritdoc cref="SpriteComponent.Height"/>
        public int Height => this.SpriteComponent.Height;
        #endregion
        #region Transformable
        /// <summary>
        /// Gets a collection of handlers to apply transformations while drawing the sprite.
        /// </summary>
        public ICollection<SpriteDrawHandler> Transformations { get; private set; }
        #endregion (Transformable)

        /// <summary>
        /// Backing value for <see cref="Visibility"/>.
        /// </summary>
        private bool _visibility;

        /// <summary>
        /// Gets the definition for the <see cref="Resources.Sprite"/> of an <see cref="SpriteComponent"/>.
        /// </summary>
        protected abstract SpriteDefinition SpriteDefinition { get; }

        /// <summary>
        /// Gets or sets the action component.
        /// </summary>
        public ActionComponent ActionComponent { get; protected set; }

        /// <summary>
        /// Gets or sets the sprite component.
        /// </summary>
        public SpriteComponent SpriteComponent { get; protected set; }

        /// <summary>
        /// Gets or sets the animation component.
        /// </summary>
        public AnimationComponent AnimationComponent { get; protected set; }

        /// <summary>
        /// Gets or sets the visibility of this entity.
        /// </summary>
        public bool Visibility {
            get => this._visibility;
            set {
                this._visibility = value;
                this.OnVisibilityChanged(value);
            }
        }

        /// <summary>
        /// Instantiates a new BasicEntity.
        /// </summary>
        public BasicEntity() {
            // Runs before any subclass constructor body, so SpriteDefinition must be ready without
            // subclass fields.
            this.CreateComponents();

            // An override of CreateComponents may leave out the sprite; visibility is then left
            // false and no sprite is added.
            if (this.SpriteComponent != null) {
                this.Visibility = true;
            }

            // The collection is made after the components exist, since its callbacks reach
            // SpriteComponent.
            this.Transformations = new SimpleObservableCollection<SpriteDrawHandler>(
                this.OnTransformationAdd,
                this.OnTransformationRemove
            );
        }

        /// <summary>
        /// Creates components and adds them to <see cref="Entity.Components"/>.
        /// <br />
        /// Assigns component references of this entity.
        /// <br />
        /// Virtual method.
        /// </summary>
        protected virtual void CreateComponents() {
            // The action component calls OnUpdate, which is how click detection runs each update.
            this.Components.Add(
                this.ActionComponent = new ActionComponent(this.OnUpdate)
            );

            this.Components.Add(
                this.SpriteComponent = new SpriteComponent(this.SpriteDefinition)
            );

            // The animation component drives the sprite built just above, so this order matters.
            this.Components.Add(
                this.AnimationComponent = new AnimationComponent(this.SpriteComponent)
            );
        }

        /// <summary>
        /// Callback for when this <see cref="BasicEntity"/> is clicked.
        /// </summary>
        /// <param name="args">Event arguments.</param>
        public virtual void OnPrimaryClick(ClickedEventArgs args) { }

        /// <summary>
        /// Callback for when the right mouse button is pressed on this <see cref="BasicEntity"/>.
        /// </summary>
        /// <param name="args">Event arguments.</param>
        public virtual void OnSecondaryClick(ClickedEventArgs args) { }

        /// <summary>
        /// Updates the entity.
        /// </summary>
        /// <param name="args"><see cref="UpdateEventArgs"/> for the entity.</param>
        public virtual void OnUpdate(UpdateEventArgs args) {
            // Without pointer data no click checks happen.
            if (args.Pointer == null) {
                return;
            }

            // Both buttons can fire in one update; each needs the point inside a sprite.
            if (args.Pointer.HasPrimaryClicked && this.Contains(args.Pointer.Position)) {
                var e = new ClickedEventArgs(args.Scene, args.Pointer);
                this.OnPrimaryClick(e);
            }

            if (args.Pointer.HasSecondaryClicked && this.Contains(args.Pointer.Position)) {
                var e = new ClickedEventArgs(args.Scene, args.Pointer);
                this.OnSecondaryClick(e);
            }
        }

        /// <summary>
        /// Checks whether or not this entity contains a point.
        /// </summary>
        /// <param name="point">Point to check.</param>
        /// <returns><c>true</c> if <paramref name="point"/> is inside the entity wrappers, false otherwise.</returns>
        public bool Contains(Point point) {
            // Only sprite components currently in Components count, so a hidden entity cannot be
            // clicked.
            foreach (var sprite in this.Components.Where(x => x is SpriteComponent)) {
                if (((SpriteComponent) sprite).Contains(point)) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Enables manipulation for this entity.
        /// </summary>
        public void EnableManipulation() {
            this.SpriteComponent.ManipulationEnabled = true;
        }

        /// <summary>
        /// Method to do stuff on visibility change.
        /// </summary>
        /// <param name="value">New value of <see cref="Visibility"/>.</param>
        protected virtual void OnVisibilityChanged(bool value) {
            // Hiding takes the sprite out of Components, which stops both drawing and hit-testing;
            // showing adds it back once.
            if (value) {
                if (!this.Components.Contains(this.SpriteComponent)) {
                    this.Components.Add(this.SpriteComponent);
                }

                return;
            }

            if (this.Components.Contains(this.SpriteComponent)) {
                this.Components.Remove(this.SpriteComponent);
            }
        }

        /// <summary>
        /// Handles adding handlers to component.
        /// </summary>
        /// <param name="handler">Handler to add.</param>
        private void OnTransformationAdd(SpriteDrawHandler handler) {
            // Handlers bind to the current SpriteComponent; replacing it later drops them.
            this.SpriteComponent.BeforeDraw += handler;
        }

        /// <summary>
        /// Handles removing handlers from component.
        /// </summary>
        /// <param name="handler">Handler to remove.</param>
        private void OnTransformationRemove(SpriteDrawHandler handler) {
            this.SpriteComponent.BeforeDraw -= handler;
        }

        /// <summary>
        /// Disposes the basic entity.
        /// </summary>
        public override void Dispose() {
            base.Dispose();
            // Unsubscribes all draw handlers after the base has finished disposing.
            // An entity whose constructor threw (missing sprite) has none, and is still disposed by the finalizer.
            this.Transformations?.Clear();
        }
    }
}
