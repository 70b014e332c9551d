/*
 * Builds the single-byte Type 1 font for a standard PDF font. Added glyphs are encoded with the
 * code that the subclass's encoding table gives their glyph name. BuildStandardFont must run
 * before AddGlyph or Prepare, since both use the font and encoding it creates.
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

    internal abstract class StandardFontBase : SimpleFontBase {
    private EncodingDictWrapper encoding;

    protected StandardFontBase(FontHandler handler)
    : base(handler) {
    }

    protected void BuildStandardFont() {
    TextFont font = this.SourceFont;
    StandardFontEntry entry = (StandardFontEntry)font.Tag;

    this.encoding = new EncodingDictWrapper();
    this.encoding.SetTable(new EncodingTable());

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

    public override GlyphRef AddGlyph(ushort glyphIndex, String unicode, bool vertical) {
    GlyphInfo2 fi = this.CreateGlyphInfo(glyphIndex);
    GlyphRef fo = new GlyphRef();
    fo.b = fi;
    fo.c = this.EmbeddedFont;

    string glyphName = this.Tables.GetGlyphName(glyphIndex);

    byte code;
    // A glyph name missing from the encoding table cannot get a one-byte code and raises a
    // localized error.
    if (!this.GetEncodingTable().i.TryGetValue(glyphName, out code)) {
    throw new Exception(String.Format(Strings.i, this.SourceFont.FontFamilyName));
    }

    EncodingTable loaded = this.encoding.GetEncodingTable();
    // The font's own encoding gets a Differences entry only where it still maps the code to
    // .notdef.
    if (loaded.h[code] == ".notdef") {
    this.encoding.AddDifference(code, glyphName);
    }

    // The code sits in the low byte; code 0x41 gives 0x01000041.
    fo.ary = 0x01000000u | code;
    this.GlyphRefs.Add(fo);

    if (!String.IsNullOrEmpty(unicode)) {
    // A later glyph with the same code overwrites the stored text.
    this.CMap.GlyphNames[code] = unicode;
    }

    this.EmbeddedFont.SetWidth(code, fi.d);
    return fo;
    }
    }
}
