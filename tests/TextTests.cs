/*
 * Checks text drawing and measuring with a three-glyph font on 4x4 cells whose width map gives A 3
 * pixels, B 2 and '_' 1. Show renders a label on an 8x8 surface. Row turns one pixel row into
 * glyph letters, so that a drawn line can be compared as a string.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using MonoGame.FourEngine.Entities;
using MonoGame.FourEngine.Resources;
using Xunit;

namespace Tests
{
    public class TextTests
    {
        /// <summary>
        /// font.test.png: 4x4 cells, A red and B green in the first row, '_' blue in the second.
        /// </summary>
        static FontDefinition Definition => new FontDefinition
        {
            FileName = "font.test.png",
            Size = new Point(4, 4),
            Alphabet = "AB_",
            WidthMap = new Dictionary<int, string> { { 3, "A" }, { 2, "B" }, { 1, "_" } }
        };

        class Label : TextEntity
        {
            protected override FontDefinition FontDefinition => Definition;
        }

        static Color[] Show(string text)
        {
            var surface = new MonoGame.FourEngine.DrawingSurface<GameHost.Blank>(8, 8);
            surface.Scene.AddEntity(new Label { Text = text });
            GameHost.Frame(surface);
            GameHost.Frame(surface);
            return GameHost.Pixels(surface.Target);
        }

        /// <summary>
        /// Reads the 8 pixels of row y and maps each glyph colour to its letter, and anything else
        /// to '.'.
        /// </summary>
        static string Row(Color[] pixels, int y) =>
            new string(pixels.Skip(y * 8).Take(8).Select(c => c == Color.Red ? 'A' : c == new Color(0, 255, 0) ? 'B' : c == Color.Blue ? '_' : '.').ToArray());

        [Fact]
        public void Text_IsDrawnGlyphByGlyphWithTheirWidths()
        {
            var pixels = GameHost.Run(() => Show("AB\nA B"));

            // B starts after A's 3 pixels and covers its last column; the space takes '_' width.
            Assert.Equal("AAABBBB.", Row(pixels, 0));
            // The second line starts 4 rows down. A advances 3 and the space 1, so B starts at x
            // 4, and A's fourth column still shows at x 3.
            Assert.Equal("AAAABBBB", Row(pixels, 4));
        }

        [Fact]
        public void MeasureText_AddsCharacterWidths()
        {
            GameHost.Run(() =>
            {
                var font = new Font(Definition);
                // Widths add from the map: A 3 + B 2 = 5, and a space, taking '_' width, makes 6.
                Assert.Equal(5, font.MeasureText("AB"));
                Assert.Equal(6, font.MeasureText("A B"));
                // A character outside the alphabet adds nothing, and neither does the CR LF pair.
                Assert.Equal(5, font.MeasureText("A?B"));
                Assert.Equal(5, font.MeasureText("A\r\nB"));
                Assert.Equal(0, font.MeasureText("   "));
            });
        }
    }
}
