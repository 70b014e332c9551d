namespace C1.Util
{
    #region GlyphMetrics

    /// <summary>
    ///     This structure stores basic attributes for a font char, including offset, width etc.
    /// </summary>
    internal struct GlyphMetrics
    {
        /// <summary>
        /// Index is a char, so '\0' gives glyph index 0.
        /// </summary>
        private static GlyphMetrics s_empty = new GlyphMetrics { Char = '\0', Index = '\0', Width = 0 };

        /// <summary>
        ///     Represents an empty GlyphMetrics instance.
        /// </summary>
        public static GlyphMetrics Empty
        {
            get { return s_empty; }
        }


        /// <summary>
        ///     Gets a value indicating whether the GlyphMetrics is an empty metrics.
        /// </summary>
        public bool IsEmpty
        {
            // A real entry for character 0 with glyph 0 and zero width also counts as empty.
            get { return Char == 0 && Index == 0 && Width == 0; }
        }

        /// <summary>
        ///     Gets or sets the character represented by the metrics, safely casting the char code.
        /// </summary>
        public char Char
        {
            // The cast keeps only the low 16 bits, so a CharCode at or above 0x10000 gives a
            // truncated char; CharCode holds the full value.
            get { return (char)CharCode; }
            set { CharCode = value; }
        }

        /// <summary>
        ///     Gets or sets the code of the character represented by the metrics.
        /// </summary>
        public int CharCode { get; set; }

        /// <summary>
        ///     Gets or sets the index of the character glyph in the font.
        /// </summary>
        public char Index { get; set; }

        /// <summary>
        ///     Gets or sets the width of the character glyph.
        /// </summary>
        public int Width { get; set; }
    }

    #endregion // GlyphMetrics
}
