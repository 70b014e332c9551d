/*
 * Renders a Type 1 font as a single-byte PDF font whose encoding starts from a base encoding.
 * Glyph names that the asl table codes below 127 keep that code. Every other glyph takes the next
 * free code from 127 upward, recorded as a Differences entry. Create builds the font before
 * returning the renderer.
 */
using GrapeCity.Documents.OpenType;
namespace GrapeCity.Documents.Core {
    using System;
    using GrapeCity.Documents.Pdf;
    using GrapeCity.Documents.Pdf.Localization;
    using GrapeCity.Documents.Pdf.Spec;
    using GrapeCity.Documents.Pdf.StandardFonts;
    using GrapeCity.Documents.Pdf.Text;
    using TextFont = GrapeCity.Documents.Text.Font;

    internal class Type1FontRenderer : SimpleFontBase {
    /// <summary>
    /// Next code for glyphs outside the low range. After 255 is handed out the byte wraps to 0,
    /// which AddGlyph treats as exhausted.
    /// </summary>
    private byte nextCode = 127;
    private EncodingDictWrapper encoding;

    public Type1FontRenderer(FontHandler handler) : base(handler) {
    }

    protected void BuildType1Font() {
    TextFont font = this.SourceFont;
    StandardFontEntry entry = (StandardFontEntry)font.Tag;

    this.encoding = new EncodingDictWrapper() {
    BaseEncoding = EncodingCatalog.EncodingSet.c,
    };
    this.encoding.GetEncodingTable();

    FontDescriptor descriptor = new FontDescriptor() {
    ac_ = entry.a,
    Flags = FontRendererBase.ComputeDescriptorFlags(font),
    FontBBox = System.Drawing.RectangleF.FromLTRB(font.LeftBBoxPdf, font.TopBBoxPdf, font.RightBBoxPdf, font.BottomBBoxPdf),
    ItalicAngle = font.FontItalic ? font.ItalicAngle / 10.0f : 0,
    Ascent = font.AscentPdf,
    Descent = -font.DescentPdf,
    Leading = font.ExternalLeadingPdf,
    CapHeight = font.CapHeightPdf,
    XHeight = font.SmallXHeightPdf,
    StemV = font.FontBold ? 144 : 72
    };

    this.EmbeddedFont = new FontType1() {
    BaseFont = entry.a,
    Descriptor = descriptor,
    z_ = new CMapCatalog.CMapWrapper(this.CMap),
    Encoding = this.encoding
    };
    }

    protected override EncodingTable GetEncodingTable() => this.encoding.GetEncodingTable();

    public override GlyphRef AddGlyph(ushort glyphIndex, String unicode, bool vertical) {
    GlyphInfo2 fi = this.CreateGlyphInfo(glyphIndex);
    GlyphRef fo = new GlyphRef();
    fo.b = fi;
    fo.c = this.EmbeddedFont;

    string glyphName = this.Tables.GetGlyphName(glyphIndex);

    byte index;
    // For example, the first two glyph names outside the low range get 127 and 128. At most 129
    // such glyphs fit before the error below.
    if (!EncodingTable.asl.i.TryGetValue(glyphName, out index) || index >= 127) {
    if (this.nextCode == 0) {
    throw new Exception(String.Format(Strings.i, this.SourceFont.FontFamilyName));
    }
    else {
    index = this.nextCode++;
    this.encoding.AddDifference(index, glyphName);
    }
    }

    fo.ary = 0x01000000u | index;
    this.GlyphRefs.Add(fo);

    if (!String.IsNullOrEmpty(unicode)) {
    this.CMap.GlyphNames[index] = unicode;
    }

    // Sets the width for the assigned code from the 1000-unit advance computed by CreateGlyphInfo.
    this.EmbeddedFont.SetWidth(index, fi.d);
    return fo;
    }

    public static Type1FontRenderer Create(FontHandler handler) {
    Type1FontRenderer renderer = new Type1FontRenderer(handler);
    renderer.BuildType1Font();
    return renderer;
    }
    }
}
