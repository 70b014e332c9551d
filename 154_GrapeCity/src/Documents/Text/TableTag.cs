namespace GrapeCity.Documents.Text
{
    /// <summary>
    /// Member names are the font table tags, except those marked synthetic, which name internal
    /// derived tables with no tag in a font file.
    /// </summary>
    public enum TableTag
    {
        /// <summary>
        /// Unknown is zero, the default, for a tag not listed here.
        /// </summary>
        Unknown,

        /// <summary>
        /// Required. Baseline data.
        /// </summary>
        BASE,

        /// <summary>
        /// Bitmap data in PNG format.
        /// </summary>
        CBDT,

        /// <summary>
        /// Location tables for font with 'CBDT' table.
        /// </summary>
        CBLC,

        /// <summary>
        /// Required. Compact font format data for PostScript glyphs.
        /// </summary>
        CFF,

        /// <summary>
        /// Required. Compact font format data for OpenType-CFF2 fonts.
        /// </summary>
        CFF2,

        /// <summary>
        /// Color glyph data.
        /// </summary>
        COLR,

        /// <summary>
        /// Color palette data.
        /// </summary>
        CPAL,

        /// <summary>
        /// Embedded bitmap data.
        /// </summary>
        EBDT,

        /// <summary>
        /// Embedded bitmap location data.
        /// </summary>
        EBLC,

        /// <summary>
        /// Embedded bitmap scaling data.
        /// </summary>
        EBSC,

        /// <summary>
        /// Required in a font with GPOS, GSUB, or JSTF table. Glyph class definition
        /// table.
        /// </summary>
        GDEF,

        /// <summary>
        /// Required in each font that supports glyph positioning. Glyph
        /// positioning data.
        /// </summary>
        GPOS,

        /// <summary>
        /// Required in each font that supports glyph substitution. Glyph
        /// substitution data.
        /// </summary>
        GSUB,

        /// <summary>
        /// Required in fonts that support justification. Justification data.
        /// </summary>
        JSTF,

        /// <summary>
        /// Linear threshold data.
        /// </summary>
        LTSH,

        /// <summary>
        /// Merge support in Microsoft PPT. It’s not documented by Microsoft. It’s
        /// an undocumented table for various script merging related feature.
        /// </summary>
        MERG,

        /// <summary>
        /// Required. This table contains several metrics that are used by
        /// Windows.
        /// </summary>
        OS2,

        /// <summary>
        /// Scalable vector graphics table that allows an 'SVG' glyph cache to be
        /// stored as a single table rather than individual glyph records.
        /// </summary>
        SVG,

        /// <summary>
        /// Vertical device metrics.
        /// </summary>
        VDMX,

        /// <summary>
        /// Vertical origin table.
        /// </summary>
        VORG,

        /// <summary>
        /// Required. A table that maps character codes to glyph indices.
        /// </summary>
        cmap,

        /// <summary>
        /// TrueType control value table.
        /// </summary>
        cvt,

        /// <summary>
        /// TrueType font program.
        /// </summary>
        fpgm,

        /// <summary>
        /// Grid-fitting and scan conversion procedure (grayscale).
        /// </summary>
        gasp,

        /// <summary>
        /// Required. Glyph data in TrueType format.
        /// </summary>
        glyf,

        /// <summary>
        /// Horizontal device metrics.
        /// </summary>
        hdmx,

        /// <summary>
        /// Required. Font header.
        /// </summary>
        head,

        /// <summary>
        /// Required. Horizontal header.
        /// </summary>
        hhea,

        /// <summary>
        /// Required. Horizontal metrics.
        /// </summary>
        hmtx,

        /// <summary>
        /// Kerning.
        /// </summary>
        kern,

        /// <summary>
        /// Required. Index to location.
        /// </summary>
        loca,

        /// <summary>
        /// Required. Maximum profile.
        /// </summary>
        maxp,

        /// <summary>
        /// Required. Naming table.
        /// </summary>
        name,

        /// <summary>
        /// Required. PostScript 'post' table.
        /// </summary>
        post,

        /// <summary>
        /// Control Value Program, sometimes referred to as pre
        /// program.
        /// </summary>
        prep,

        /// <summary>
        /// Extended bitmaps (Apple format).
        /// </summary>
        sbix,

        /// <summary>
        /// Required if the 'vmtx' table is present. Vertical header.
        /// </summary>
        vhea,

        /// <summary>
        /// Required if the 'vhea' table is present. Vertical metrics.
        /// </summary>
        vmtx,

        /// <summary>
        /// Color palette data containing vector definitions that are rendered to a
        /// client-allocated drawing context.
        /// </summary>
        CpalDraw, // synthetic

        /// <summary>
        /// Glyph data in TrueType format containing vector definitions that are
        /// rendered to a client-allocated drawing context.
        /// </summary>
        GlyfDraw, // synthetic

        /// <summary>
        /// EBLC table processed for PPEM search.
        /// </summary>
        EblcPpem, // synthetic

        /// <summary>
        /// Substitution table for glyph-free scaling.
        /// </summary>
        KernSubs, // synthetic

        /// <summary>
        /// Substitution table for Baseline table.
        /// </summary>
        BaseSubs, // synthetic

        /// <summary>
        /// Substitution table for Gdef table.
        /// </summary>
        GdefSubs, // synthetic

        /// <summary>
        /// Substitution table for Gpos table.
        /// </summary>
        GposSubs, // synthetic,
        // Other names of the members above, as their callers write them.
        Cbdt = CBDT,
        Cblc = CBLC,
        Ebdt = EBDT,
        Eblc = EBLC,
    }
}
