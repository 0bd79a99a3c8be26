using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace MonoGame.FourEngine.Resources {
    /// <summary>
    /// Represents a music resource.
    /// </summary>
    public class Music : IResource {
        /// <summary>
        /// Gets a value indicating whether this resource is permanent.
        /// </summary>
        public bool Permanent { get; protected set; }

        /// <summary>
        /// Gets the sound effect.
        /// </summary>
        public SoundEffect SoundEffect { get; }

        /// <summary>
        /// Instantiates a new Music.
        /// </summary>
        /// <param name="def">Music definition.</param>
        public Music(MusicDefinition def) {
            // Music is loaded whole as a sound effect, not streamed, so the entire file is read up
            // front.
            this.SoundEffect = this.ReadSoundEffect(def.FileName);
        }

        /// <summary>
        /// Reads a sound effect from the <see cref="ServiceLocator.ResourceLoader"/>.
        /// </summary>
        /// <param name="fileName">Name of the file to read.</param>
        /// <returns>Loaded <see cref="SoundEffect"/>.</returns>
        private SoundEffect ReadSoundEffect(string fileName) {
            // The stream is closed once decoding has finished.
            using (var stream = ServiceLocator.ResourceLoader.GetStream(fileName)) {
                return SoundEffect.FromStream(stream);
            }
        }

        /// <summary>
        /// Disposes the Music.
        /// </summary>
        public void Dispose() {
            // Releases the audio data; callers must stop using SoundEffect after this.
            this.SoundEffect?.Dispose();
        }
    }

    public class MusicDefinition : IResourceDefinition {

        /// <summary>
        /// Gets or sets the name of the file this sound effect is from.
        /// </summary>
        public string FileName { get; set; }

    }
}
