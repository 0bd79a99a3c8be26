using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MonoGame.FourEngine.Resources {
    /// <summary>
    /// Represents a sprite resource.
    /// </summary>
    public class Sprite : IResource {
        /// <summary>
        /// Gets a value indicating whether or not this resource is permanent.
        /// </summary>
        public bool Permanent { get; protected set; }

        /// <summary>
        /// Gets a sprite frame.
        /// </summary>
        /// <param name="frame">Position of the frame relative to the sprite.</param>
        /// <returns>Wanted <see cref="Frame"/>.</returns>
        public Frame this[Point frame] {
            // Each lookup builds a new Frame; frames copy this sprite's layout values and share
            // its texture.
            get {
                return new Frame(
                    this.Texture,
                    this.Size,
                    this.Spacing,
                    this.Margin,
                    frame
                );
            }
        }

        /// <summary>
        /// Gets the texture of this Sprite.
        /// </summary>
        public Texture2D Texture { get; }

        /// <summary>
        /// Gets the size of a single sprite frame.
        /// </summary>
        public Point Size { get; }

        /// <summary>
        /// Gets the spacing between frames (in columns and rows).
        /// </summary>
        public Point Spacing { get; }

        /// <summary>
        /// Gets the margin around this Sprite.
        /// <br />
        /// Left and top margins.
        /// </summary>
        public Point Margin { get; }

        /// <summary>
        /// Gets the number of frames count in each row and column.
        /// <br />
        /// Cannot be set, as it is defined by texture the sprite uses.
        /// </summary>
        public Point FrameCount {
            // Integer division drops partial cells; the left and top margin comes off once, and
            // each frame after the first takes its spacing too. A zero Size component divides by
            // zero.
            get {
                return new Point(
                    (this.Texture.Width  - this.Margin.X + this.Spacing.X) / (this.Size.X + this.Spacing.X),
                    (this.Texture.Height - this.Margin.Y + this.Spacing.Y) / (this.Size.Y + this.Spacing.Y)
                );
            }
        }

        /// <summary>
        /// Instantiates a new Sprite.
        /// </summary>
        /// <param name="def">Sprite definition.</param>
        public Sprite(SpriteDefinition def) {
            // Every Sprite loads its own copy of the texture, even two sprites built from the same
            // file.
            this.Texture = this.ReadTexture2D(def.FileName);

            this.Size    = def.Size;
            this.Spacing = def.Spacing;
            this.Margin  = def.Margin;
        }

        /// <summary>
        /// Reads a texture data from the <see cref="ServiceLocator.ResourceLoader"/>.
        /// </summary>
        /// <param name="fileName">File name to load.</param>
        /// <returns>Loaded <see cref="Texture2D"/>.</returns>
        private Texture2D ReadTexture2D(string fileName) {
            using (var stream = ServiceLocator.ResourceLoader.GetStream(fileName)) {
                return Texture2D.FromStream(FourEngineGame.Current.GraphicsDevice, stream);
            }
        }

        /// <summary>
        /// Disposes the Sprite.
        /// </summary>
        public void Dispose() {
            // Frames handed out earlier share this texture and cannot be drawn after disposal.
            this.Texture?.Dispose();
        }

        /// <summary>
        /// Class for representing a frame for a sprite.
        /// </summary>
        public class Frame {
            /// <summary>
            /// Gets the texture of this frame.
            /// </summary>
            public Texture2D Texture { get; }

            /// <summary>
            /// Gets the size of this frame.
            /// </summary>
            public Point Size { get; }

            /// <summary>
            /// Gets the spacing between frames of the same sprite (columns, rows).
            /// </summary>
            public Point Spacing { get; }

            /// <summary>
            /// Gets the margin of this frame.
            /// <br />
            /// It is the left & top margins of the sprite texture.
            /// </summary>
            public Point Margin { get; }

            /// <summary>
            /// Gets the current frame.
            /// <br />
            /// Shortcut for grabbing a position in a sprite.
            /// </summary>
            public Point Current { get; }

            /// <summary>
            /// Instantiates a new frame.
            /// </summary>
            /// <param name="texture">The texture to use.</param>
            /// <param name="size">The size of the frame.</param>
            /// <param name="spacing">Spacing between frames in the same sprite (cols, rows).</param>
            /// <param name="margin">Margins of the frame (left, top).</param>
            /// <param name="frame">Position of the frame to use.</param>
            public Frame(Texture2D texture, Point size, Point spacing, Point margin, Point frame) {
                this.Texture = texture;

                this.Size = size;
                this.Spacing = spacing;
                this.Margin = margin;

                this.Current = frame;
            }

            /// <summary>
            /// Draws the Frame.
            /// </summary>
            /// <param name="batch">Batch to draw with.</param>
            /// <param name="position">Position of the frame to draw.</param>
            /// <param name="color">Color to draw with.</param>
            public void Draw(SpriteBatch batch, Point position, Color color) {
                // The draw arguments are built in one place so drawing and pointer hit-tests use
                // the same rectangles.
                var drawArgs = this.CreateDrawArgs(position, color);
                batch.Draw(
                    this.Texture,
                    drawArgs.DestinationRectangle,
                    drawArgs.SourceRectangle,
                    drawArgs.Color,
                    drawArgs.Rotation,
                    drawArgs.Origin,
                    drawArgs.SpriteEffects,
                    0f
                );
            }

            /// <summary>
            /// Creates the draw arguments for the given point.
            /// </summary>
            /// <param name="position">Position of the frame to draw.</param>
            /// <param name="color">Color to draw with.</param>
            /// <returns>Created <see cref="SpriteDrawEventArgs"/>.</returns>
            public SpriteDrawEventArgs CreateDrawArgs(Point position, Color color) {
                // Destination is drawn at native frame size; transforms run later on the returned
                // arguments.
                return new SpriteDrawEventArgs(this) {
                    DestinationRectangle = new Rectangle(position, this.Size),
                    SourceRectangle = new Rectangle(
                        this.Current  * (this.Size + this.Spacing) + this.Margin,
                        this.Size
                    ),
                    Color = color,
                    SpriteEffects = SpriteEffects.None
                };
            }
        }
    }

    public class SpriteDefinition : IResourceDefinition {
        /// <summary>
        /// Gets or sets the name of the file this sprite is from.
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Gets or sets the size of the frames in this resource.
        /// </summary>
        public Point Size { get; set; }

        /// <summary>
        /// Gets or sets the spacing of the frames in this resource
        /// </summary>
        public Point Spacing { get; set; }

        /// <summary>
        /// Gets or sets the margin around the resource's frames (x,y = left,top)
        /// </summary>
        public Point Margin { get; set; }
    }
}
