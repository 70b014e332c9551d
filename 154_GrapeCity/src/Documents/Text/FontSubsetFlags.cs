using System;
namespace GrapeCity.Documents.Text
{
    /// <summary>
    /// These flags determine what happens when a font is subset.
    /// </summary>
    [Flags]
    public enum FontSubsetFlags
    {
        /// <summary>
        /// Embed the whole font; don't subset anything.
        /// </summary>
        WholeFont = 0,
        /// <summary>
        /// Don't keep any unused tables.
        /// </summary>
        MinimalSubset = 1 << 0,
        /// <summary>
        /// Embed only a symbolic cmap (no lookup tables).
        /// </summary>
        CmapName = 1 << 1,
        /// <summary>
        /// Leave kerning alone.
        /// </summary>
        Kerning = 1 << 2,
        /// <summary>
        /// Keep bitmap and color glyph tables.
        /// </summary>
        BitmapGlyphs = 1 << 3,
        /// <summary>
        /// Keep advanced positioning tables.
        /// </summary>
        AdvancedPositioning = 1 << 4,
        /// <summary>
        /// Keep device metrics.
        /// </summary>
        DeviceMetrics = 1 << 5,
        /// <summary>
        /// Embed font for SVG.
        /// </summary>
        Svg = 1 << 6,
        /// <summary>
        /// Settings for the PDF renderer
        /// </summary>
        PdfRenderer = MinimalSubset | CmapName | BitmapGlyphs,
        /// <summary>
        /// Settings for a PDF text field
        /// </summary>
        PdfTextField = PdfRenderer | Kerning | AdvancedPositioning,
        /// <summary>
        /// All flags (does not include the Woff flag)
        /// </summary>
        AllFlags = WholeFont
            | MinimalSubset
            | CmapName
            | Kerning
            | BitmapGlyphs
            | AdvancedPositioning
            | DeviceMetrics
            | Svg,
        /// <summary>
        ///  Not a real flag for subsetting, used to do woff formatting.
        /// </summary>
        Woff = 1 << 12,
    }
}
