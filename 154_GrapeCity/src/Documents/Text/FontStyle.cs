using System;
namespace GrapeCity.Documents.Text
{
    /// <summary>
    /// Specifies the style of a font.
    /// </summary>
    [Flags]
    public enum FontStyle
    {
        /// <summary>
        /// Regular.
        /// </summary>
        Regular = 0,
        /// <summary>
        /// Bold.
        /// </summary>
        Bold = 1 << 0,
        /// <summary>
        /// Italic.
        /// </summary>
        Italic = 1 << 1,
        /// <summary>
        /// Bold and italic.
        /// </summary>
        BoldItalic = Bold | Italic,
    }
}
