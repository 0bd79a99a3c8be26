using System;
using System.Collections.Generic;
using MonoGame.FourEngine.Collections;
using MonoGame.FourEngine.Components;
using MonoGame.FourEngine.Interfaces;
using MonoGame.FourEngine.Resources;
using Microsoft.Xna.Framework;

namespace MonoGame.FourEngine.Entities {
    /// <summary>
    /// <see cref="Entity"/> for representing sprite font texts.
    /// </summary>
    public abstract class TextEntity : Entity {
        #region Interface spec
        /// <inheritdoc cref="TextComponent.Position"/>
        public Point Position {
            get => this.Component.Position;
            set => this.Component.Position = value;
        }

        /// <inheritdoc cref="TextComponent.Text"/>
        public string Text {
            get => this.Component.Text;
            set => this.Component.Text = value;
        }

        /// <inheritdoc cref="TextComponent.Color"/>
        public Color Color {
            get => this.Component.Color;
            set => this.Component.Color = value;
        }

        /// <inheritdoc cref="TextComponent.Width"/>
        public int Width => this.Component.Width;

        /// <inheritdoc cref="TextComponent.Height"/>
        public int Height => this.Component.Height;

        #endregion
        #region Transformable
        /// <summary>
        /// Gets a collection of handlers to apply transformations while drawing the sprite.
        /// </summary>
        public ICollection<TextDrawHandler> Transformations { get; private set; }
        #endregion (Transformable)

        /// <summary>
        /// Boolean flag for visibility. Holds the value, but <see cref="Visibility"/> does the work.
        /// </summary>
        private bool _visibility;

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
        /// Gets or sets the component this entity uses.
        /// </summary>
        public TextComponent Component { get; protected set; }

        /// <summary>
        /// Gets the font definition for creating <see cref="TextComponent"/>.
        /// </summary>
        protected abstract FontDefinition FontDefinition { get; }

        /// <summary>
        /// Instantiates a new TextEntity.
        /// </summary>
        public TextEntity() {
            // Runs in the base constructor before derived constructors, so FontDefinition must not
            // depend on fields a subclass sets later.
            this.CreateComponent();
            // Going through the setter runs OnVisibilityChanged, which finds the component already
            // added and leaves it there.
            this.Visibility = true;

            // Adding or removing a transformation subscribes or unsubscribes it on the component's
            // BeforeDraw.
            this.Transformations = new SimpleObservableCollection<TextDrawHandler>(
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
        protected virtual void CreateComponent() {
            // Building the component loads the font texture, so the graphics device must exist
            // when the entity is built.
            this.Components.Add(this.Component = new TextComponent(this.FontDefinition));
        }

        /// <summary>
        /// Callback for when this <see cref="TextEntity"/> is clicked.
        /// </summary>
        /// <param name="args">Event arguments.</param>
        public virtual void OnPrimaryClick(ClickedEventArgs args) { }

        /// <summary>
        /// Callback for when the right mouse button is pressed on this <see cref="TextEntity"/>.
        /// </summary>
        /// <param name="args">Event arguments.</param>
        public virtual void OnSecondaryClick(ClickedEventArgs args) { }

        /// <summary>
        /// Handles adding handlers to component.
        /// </summary>
        /// <param name="handler">Handler to add.</param>
        private void OnTransformationAdd(TextDrawHandler handler) {
            // Handlers bind to the component present now; a component swapped in later keeps none
            // of them.
            this.Component.BeforeDraw += handler;
        }

        /// <summary>
        /// Handles removing handlers from component.
        /// </summary>
        /// <param name="handler">Handler to remove.</param>
        private void OnTransformationRemove(TextDrawHandler handler) {
            this.Component.BeforeDraw -= handler;
        }

        /// <summary>
        /// Method to do stuff on visibility change.
        /// </summary>
        /// <param name="value">New value of <see cref="Visibility"/></param>
        protected virtual void OnVisibilityChanged(bool value) {
            // Hidden text is taken out of Components rather than flagged, so it is neither drawn
            // nor updated; showing adds it back once, never as a duplicate.
            if (value) {
                if (!this.Components.Contains(this.Component)) {
                    this.Components.Add(this.Component);
                }

                return;
            }

            if (this.Components.Contains(this.Component)) {
                this.Components.Remove(this.Component);
            }
        }

        /// <summary>
        /// Disposes the basic entity.
        /// </summary>
        public override void Dispose() {
            base.Dispose();
            // Clearing after the base disposal unsubscribes every handler from BeforeDraw.
            // An entity whose constructor threw (missing font) has none, and is still disposed by the finalizer.
            this.Transformations?.Clear();
        }
    }
}
