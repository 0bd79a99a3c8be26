using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace MonoGame.FourEngine.Resources {
    /// <summary>
    /// Represents a sound effect resource.
    /// </summary>
    public class Sfx : IResource {
        /// <summary>
        /// Gets a value indicating whether this resource is permanent.
        /// </summary>
        public bool Permanent { get; protected set; }

        /// <summary>
        /// Gets the sound effect.
        /// </summary>
        public SoundEffect SoundEffect { get; }

        /// <summary>
        /// Instantiates a new Sfx.
        /// </summary>
        /// <param name="def">Sfx definition.</param>
        public Sfx(SfxDefinition def) {
            // The whole sound is loaded when the object is built; a missing file throws here.
            this.SoundEffect = this.ReadSoundEffect(def.FileName);
        }

        /// <summary>
        /// Reads a sound effect from the <see cref="ServiceLocator.ResourceLoader"/>.
        /// </summary>
        /// <param name="fileName">Name of the file to read.</param>
        /// <returns>Loaded <see cref="SoundEffect"/>.</returns>
        private SoundEffect ReadSoundEffect(string fileName) {
            // The stream is closed once the sound is decoded, so the sound effect does not depend
            // on it.
            using (var stream = ServiceLocator.ResourceLoader.GetStream(fileName)) {
                return SoundEffect.FromStream(stream);
            }
        }

        /// <summary>
        /// Disposes the Sfx.
        /// </summary>
        public void Dispose() {
            // Disposing releases the audio data; the sound must not be played afterwards.
            this.SoundEffect?.Dispose();
        }
    }

    public class SfxDefinition : IResourceDefinition {

        /// <summary>
        /// Gets or sets the name of the file this sound effect is from.
        /// </summary>
        public string FileName { get; set; }

    }
}
