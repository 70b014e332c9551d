using System;

namespace GrapeCity.Documents.Text
{
    /// <summary>
    /// Specifies which decorations are added to a text font.
    /// /// </summary>
    /// <seealso cref="ITextDecorations"/>
    [Flags]
    public enum TextDecorations
    {
        /// <summary>
        /// No decorations.
        /// </summary>
        None = 0,

        /// <summary>
        /// The line passes through the middle of the font's glyphs.
        /// </summary>
        Strikethrough = 0x01,

        /// <summary>
        /// The line passes below the font's glyphs, and glyphs that extend below the baseline.
        /// </summary>
        /// <remarks>
        /// If the font has an Underline Offset metric defined in the font file, 
        /// that value is used to draw the line below the baseline by a distance specified by it. 
        /// Otherwise, DirectWrite automatically calculates the appropriate distance.
        /// </remarks>
        Underline = 0x02,

        /// <summary>
        /// The double line passes below the font's glyphs, and glyphs that extend below the baseline.
        /// </summary>
        /// <remarks>
        /// If the font has an Underline Offset metric defined in the font file, 
        /// that value is used to draw the double line below the baseline by a distance specified by it. 
        /// Otherwise, DirectWrite automatically calculates the appropriate distance.
        /// </remarks>
        DoubleUnderline = 0x04,
    }
}
