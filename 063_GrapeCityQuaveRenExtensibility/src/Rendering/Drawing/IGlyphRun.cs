namespace GrapeCity.QuaveRen.Extensibility.Rendering.Drawing
{
    /// <summary>
    /// Represents a run of glyphs.
    /// </summary>
    public interface IGlyphRun
    {
        /// <summary>
        /// Gets the glyph indices.
        /// </summary>
        short[] GlyphIndicies { get; }

        /// <summary>
        /// Gets the characters.
        /// </summary>
        char[] Characters { get; }

        /// <summary>
        /// Gets the advance widths.
        /// </summary>
        float[] AdvanceWidths { get; }

        /// <summary>
        /// Gets the font.
        /// </summary>
        FontEx Font { get; }
    }
}
