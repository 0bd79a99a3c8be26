using System.Collections.Generic;

namespace MonoGame.FourEngine.Resources {
    /// <summary>
    /// Font resource definition.
    ///
    /// Defines the <see cref="Alphabet"/> and <see cref="WidthMap"/>.
    /// </summary>
    public class FontDefinition : SpriteDefinition {

        /// <summary>
        /// Gets or sets the alphabet of this font.
        /// </summary>
        public string Alphabet { get; set; }

        /// <summary>
        /// Gets or sets the description of the character widths.
        /// </summary>
        public Dictionary<int, string> WidthMap { get; set; }

    }
}
