namespace GrapeCity.Documents.Text
{
    /// <summary>
    /// Specifies variations of glyphs to be used for Chinese, Japanese, and Korean text.
    /// </summary>
    public enum GlyphWidths
    {
        /// <summary>
        /// Uses the default glyph width, i.e. the width specified in the font.
        /// </summary>
        Default = 0,
        /// <summary>
        /// Use alternative glyphs with proportional width.
        /// </summary>
        /// <remarks>
        /// if no alternative glyph, using the default glyph width.
        /// </remarks>
        ProportionalWidths,
        /// <summary>
        /// Use alternative glyphs with proportional width spaced for vertical.
        /// </summary>
        /// <remarks>
        /// if no alternative glyph, using the same glyph as proportionalWidths.
        /// </remarks>
        ProportionalAlternateWidths,
        /// <summary>
        /// Uses full width glyphs for ASCII characters. 
        /// </summary>
        /// <remarks>
        /// if no alternative glyph, using the default glyph width.
        /// </remarks>
        FullWidths,
        /// <summary>
        /// Uses half width glyphs. 
        /// </summary>
        /// <remarks>
        /// if no alternative glyph, using the same glyph as proportionalWidths.
        /// </remarks>
        HalfWidths,
        /// <summary>
        /// Uses half width glyphs spaced for vertical.
        /// </summary>
        /// <remarks>
        /// if no alternative glyph, using the same glyph as halfWidths.
        /// </remarks>
        AlternateHalfWidths,
        /// <summary>
        /// Uses third width glyphs. This enables for kanji variants in OpenType 1.5+ GSUB lookup, otherwise just fall back to full width.
        /// </summary>
        /// <remarks>
        /// if no alternative glyph, using the default glyph width.
        /// </remarks>
        ThirdWidths,
        /// <summary>
        /// Uses quarter width glyphs. This enables for kanji variants in OpenType 1.5+ GSUB lookup, otherwise just fall back to full width.
        /// Note: 1 quarter width kanji = 1 half width kanji, 1 third width kanji = 2 quarter width kanji.
        /// </summary>
        /// <remarks>
        /// if no alternative glyph, using the default glyph width.
        /// </remarks>
        QuarterWidths,
    }
}
