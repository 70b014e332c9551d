using System;
namespace GrapeCity.Documents.Text
{
    /// <summary>
    /// Raw flags indicating various font properties.
    /// </summary>
    [Flags]
    public enum FontFlags
    {
        /// <summary>
        /// No special flags.
        /// </summary>
        None = 0,
        /// <summary>
        /// Glyph layout is CFF.
        /// </summary>
        PostScript = 1,
        /// <summary>
        /// Font data is compressed.
        /// </summary>
        Compressed = 1 << 1,
        /// <summary>
        /// Font can't be embedded but only installed.
        /// </summary>
        CannotEmbed = 1 << 2,
        /// <summary>
        /// Font can't be subsetted.
        /// </summary>
        CannotSubset = 1 << 3,
        /// <summary>
        /// The font is fixed-pitch.
        /// </summary>
        FixedPitch = 1 << 4,
        /// <summary>
        /// The font is vertically oriented.
        /// </summary>
        Vertical = 1 << 5,
        /// <summary>
        /// Font is drawn with italic shapes.
        /// </summary>
        Italic = 1 << 6,
        /// <summary>
        /// Font is emboldened.
        /// </summary>
        Bold = 1 << 7,
        /// <summary>
        /// Bold and Italic are both set.
        /// </summary>
        BoldItalic = Bold | Italic,
        /// <summary>
        /// Font is drawn with oblique, eg. slanted roman letterforms.
        /// </summary>
        Oblique = 1 << 8,
        /// <summary>
        /// Either Italic or Oblique is set.
        /// </summary>
        ItalicOrOblique = Italic | Oblique,
        /// <summary>
        /// Character cells are underscored.
        /// </summary>
        Underscore = 1 << 9,
        /// <summary>
        /// Character cells are overstruck.
        /// </summary>
        Strikeout = 1 << 10,
        /// <summary>
        /// Foreground and background colors are inverted.
        /// </summary>
        Negative = 1 << 11,
        /// <summary>
        /// Characters are outlined, ignoring hollow bits for closed paths.
        /// </summary>
        Hollow = 1 << 12,
        /// <summary>
        /// This font is used last in fallback.
        /// </summary>
        LastResort = 1 << 13,
        /// <summary>
        /// This font is the first member of a collection, and a collection font index should be stored.
        /// </summary>
        Collection = 1 << 14,
        /// <summary>
        /// The font doesn't allow glyph bitmaps to be cached.
        /// </summary>
        NoBitmapCache = 1 << 15,
        /// <summary>
        /// The font doesn't use glyph instructions.
        /// </summary>
        NoGlyphInstructions = 1 << 16,
        /// <summary>
        /// The font user has requested that use of grid fitting be minimized.
        /// </summary>
        DisableHinting = 1 << 17,
        /// <summary>
        /// When set the font has permission to be embedded or subsetted and embedded, and when clear the font cannot be embedded.
        /// </summary>
        PermissionToEmbedGranted = 1 << 18,
        /// <summary>
        /// This font uses long offsets.
        /// </summary>
        LongOffsets = 1 << 19,
        /// <summary>
        /// Font has a so-called MATH table to assist typesetting math formulas.
        /// </summary>
        HasMathTable = 1 << 20,
        /// <summary>
        /// This is a required table.
        /// </summary>
        RequiredTables = 1 << 21,
    }
}
