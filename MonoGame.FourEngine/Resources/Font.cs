using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MonoGame.FourEngine.Resources {
    /// <summary>
    /// Represents a sprite font.
    /// </summary>
    public class Font : Sprite {
        /// <summary>
        /// Characters and character widths description for filling the dictionary.
        /// </summary>
        private Dictionary<char, int> _width;

        /// <summary>
        /// Characters and sprite positions to fill the dictionary.
        /// </summary>
        private Dictionary<char, Point> _positions;

        /// <summary>
        /// Gets the alphabet this font holds.
        /// </summary>
        public string Alphabet { get; protected set; }

        /// <summary>
        /// Gets the description of the character widths.
        /// </summary>
        public Dictionary<int, string> WidthMap { get; protected set; }

        /// <summary>
        /// Instantiates a new font.
        /// </summary>
        /// <param name="def">Font definition.</param>
        public Font(FontDefinition def) : base(def) {
            this.Alphabet = def.Alphabet;
            this.WidthMap = def.WidthMap;

            // Fill the font widths.
            this._width = new Dictionary<char, int>();
            // Each WidthMap entry maps a pixel width to all characters of that width; a character
            // listed twice keeps the width seen last.
            foreach (var kv in this.WidthMap) {
                var parts = kv.Value;
                for (var i = 0; i < parts.Length; i++) {
                    var c = parts[i];
                    this._width[c] = kv.Key;
                }
            }

            // Fill the positions for each character.
            var x = 0;
            var y = 0;
            this._positions = new Dictionary<char, Point>();
            // Glyphs are laid out row by row in Alphabet order; with a 128-pixel texture and
            // 8-pixel cells, index 17 lands at column 1, row 1.
            var spriteCountPerRow = this.FrameCount.X;

            var characters = this.Alphabet;
            for (int i = 0; i < characters.Length; i++) {
                var c = characters[i];

                // Add throws if Alphabet holds the same character twice.
                this._positions.Add(c, new Point(x, y));
                x++;
                if (x == spriteCountPerRow) {
                    x = 0;
                    y++;
                }
            }
        }

        /// <summary>
        /// Measures a text's width (with this font).
        /// </summary>
        /// <param name="text">Text to measure.</param>
        /// <returns>Width of the text.</returns>
        public int MeasureText(string text) {
            // Whitespace-only text, including null, measures as zero, even a run of spaces.
            if (string.IsNullOrWhiteSpace(text)) {
                return 0;
            }

            text = text.Replace("\r", string.Empty);

            var width = 0;
            for (int i = 0; i < text.Length; i++) {
                var c = text[i];

                if (c == ' ') {
                    // A space takes the width of '_'; the font must list '_' in WidthMap or this
                    // throws.
                    width += this._width['_'];
                    continue;
                }

                // Characters without a width are skipped and add nothing.
                if (this._width.ContainsKey(c)) {
                    width += this._width[c];
                }
            }

            // Only the summed advance is returned; newlines add no width, so multi-line text
            // measures as one line.
            return width;
        }

        /// <summary>
        /// Draws a text.
        /// </summary>
        /// <param name="batch">Batch for drawing.</param>
        /// <param name="text">Text to draw.</param>
        /// <param name="position">Position of the text.</param>
        /// <param name="color">Color of the text.</param>
        public void DrawText(SpriteBatch batch, string text, Point position, Color color) {
            if (string.IsNullOrWhiteSpace(text)) {
                return;
            }

            // Iteratively draw every character
            var pos = Point.Zero;
            foreach (var c in text) {
                // Carriage returns are ignored so CRLF text behaves like LF.
                if (c == '\r') {
                    continue;
                }

                if (c == '\n') {
                    // A newline returns to the left edge and moves down one cell height.
                    pos += new Point(-pos.X, this.Size.Y);
                    continue;
                }

                if (c == ' ') {
                    pos += new Point(this._width['_'], 0);
                    continue;
                }

                // Characters with no width are not drawn; a character with a width but missing
                // from Alphabet throws at the position lookup.
                if (!this._width.ContainsKey(c)) {
                    continue;
                }

                var characterPosition = this._positions[c];
                // Draw with the correct character width.
                this[characterPosition].Draw(batch, position + pos, color);
                // Advances by the character's own width, not the cell width, so narrow glyphs pack
                // tightly.
                pos += new Point(this._width[c], 0);
            }
        }
    }
}
