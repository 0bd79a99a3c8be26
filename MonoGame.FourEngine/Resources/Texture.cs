using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MonoGame.FourEngine.Resources {
    /// <summary>
    /// Represents a texture resource.
    /// </summary>
    public class Texture : IResource {
        /// <summary>
        /// Gets a value indicating whether this resource is permanent.
        /// </summary>
        public bool Permanent { get; protected set; }

        /// <summary>
        /// Gets the texture data.
        /// </summary>
        public Texture2D Data { get; }

        /// <summary>
        /// Gets the texture size in pixels.
        /// </summary>
        public Point Size { get; }

        /// <summary>
        /// Instantiates a new <see cref="Texture"/>.
        /// </summary>
        /// <param name="def">Definition of the Texture to use.</param>
        public Texture(TextureDefinition def) {
            // Needs FourEngineGame.Current to have a graphics device; building before that fails.
            this.Data = this.ReadTexture2D(def.FileName);
            // The file name becomes the texture's Name so it can be identified later.
            this.Data.Name = def.FileName;
            // Size is read once; it equals the full texture bounds in pixels.
            this.Size = this.Data.Bounds.Size;
        }

        /// <summary>
        /// Instantiates a new <see cref="Texture"/>.
        /// </summary>
        /// <param name="fileName">Name of the file to use.</param>
        public Texture(string fileName) : this(new TextureDefinition { FileName = fileName }) { }

        /// <summary>
        /// Reads a texture data from and <see cref="ServiceLocator.ResourceLoader"/>.
        /// </summary>
        /// <param name="fileName">Name of the texture file to load.</param>
        /// <returns>Loaded <see cref="Texture2D"/>.</returns>
        private Texture2D ReadTexture2D(string fileName) {
            using (var stream = ServiceLocator.ResourceLoader.GetStream(fileName)) {
                // The stream is disposed after the texture has been created from it.
                return Texture2D.FromStream(FourEngineGame.Current.GraphicsDevice, stream);
            }
        }

        /// <summary>
        /// Disposes the Texture.
        /// </summary>
        public void Dispose() {
            // Releases GPU memory; the implicit cast still returns the disposed texture.
            this.Data?.Dispose();
        }

        /// <summary>
        /// Casting a <see cref="Texture"/> means getting the inner <see cref="Data"/>.
        /// </summary>
        /// <param name="texture">Texture to use.</param>
        public static implicit operator Texture2D(Texture texture) => texture.Data;
    }

    public class TextureDefinition : IResourceDefinition {

        /// <summary>
        /// Gets or sets the name of the file this sprite is from.
        /// </summary>
        public string FileName { get; set; }

    }
}
