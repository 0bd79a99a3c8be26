/*
 * Plays one music track at a time. Each Play call disposes the previous component, clears the
 * entity's components and builds a new component from a definition. Pitch, pan and volume are kept
 * in fields so they can be set before any track exists, and they are copied onto every new
 * component before it starts playing.
 */
using MonoGame.FourEngine.Components;
using MonoGame.FourEngine.Resources;

namespace MonoGame.FourEngine.Entities {
    public class MusicEntity : Entity {
        #region Interface (fake properties)
        /// <inheritdoc cref="MusicComponent.Pitch"/>
        public float Pitch {
            // Before the first Play there is no component, so the stored value is returned: volume
            // starts at 1, while pitch and pan start at 0.
            get => this.Component?.Pitch ?? this._pitch;
            set {
                this._pitch = value;
                if (this.Component != null) this.Component.Pitch = value;
            }
        }

        /// <inheritdoc cref="MusicComponent.Pan"/>
        public float Pan {
            get => this.Component?.Pan ?? this._pan;
            set {
                this._pan = value;
                if (this.Component != null) this.Component.Pan = value;
            }
        }

        /// <inheritdoc cref="MusicComponent.Volume"/>
        public float Volume {
            get => this.Component?.Volume ?? this._volume;
            set {
                this._volume = value;
                if (this.Component != null) this.Component.Volume = value;
            }
        }
        #endregion

        /// <summary>
        /// Settings kept for the component of each track, so they can be set before the first Play.
        /// </summary>
        private float _pitch;
        private float _pan;
        private float _volume = 1;

        /// <summary>
        /// Gets or sets the component for this entity.
        /// </summary>
        protected MusicComponent Component { get; set; }

        /// <summary>
        /// Instantiates a new MusicEntity.
        /// </summary>
        public MusicEntity() { }

        public void Play(string fileName) {
            this.Play(new MusicDefinition { FileName = fileName });
        }

        public void Play(MusicDefinition def) {
            this.Component?.Dispose();
            // Clearing after the dispose drops the old component, so only the new track remains in
            // Components.
            this.Components.Clear();
            this.CreateComponent(def);
            // The stored settings are applied before Play, so the new track starts with them
            // rather than with its own defaults.
            this.Component.Pitch = this._pitch;
            this.Component.Pan = this._pan;
            this.Component.Volume = this._volume;
            this.Component.Play();
        }

        /// <summary>
        /// An override must assign Component, because Play uses it right after this call returns.
        /// </summary>
        protected virtual void CreateComponent(MusicDefinition def) {
            this.Components.Add(
                this.Component = new MusicComponent(def)
            );
        }

        public override void Dispose() {
            base.Dispose();
            this.Component?.Dispose();
        }
    }
}
