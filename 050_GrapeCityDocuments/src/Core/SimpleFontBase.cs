/*
 * Shared base for single-byte PDF fonts built from standard Type 1 font programs. Subclasses build
 * EmbeddedFont and assign one-byte codes in AddGlyph. This class keeps the glyph references and a
 * 256-slot code-to-Unicode map written out as a CMap. It also does the width and font-file setup
 * in Prepare, which must run after EmbeddedFont is built because it reads and updates that font.
 * Only horizontal text is accepted, and GetGlyph returns only glyphs added before rather than
 * creating them.
 */
using GrapeCity.Documents.OpenType;
namespace GrapeCity.Documents.Core {
    using System;
    using System.Collections.Generic;
    using System.Text;
    using GrapeCity.Documents.Pdf;
    using GrapeCity.Documents.Pdf.Spec;
    using GrapeCity.Documents.Pdf.StandardFonts;
    using GrapeCity.Documents.Pdf.Text;
    using GrapeCity.Documents.Pdf.Text.CMap;
    using PdfFont = GrapeCity.Documents.Pdf.Text.Font;

    internal abstract class SimpleFontBase : FontRendererBase {
    /// <summary>
    /// Holds, for each one-byte code, the Unicode text recorded by AddGlyph, or null when there is
    /// none.
    /// </summary>
    private protected class SingleByteCMap : CMapTable {
    public readonly String[] GlyphNames = new String[256];

    public SingleByteCMap() {
    this.e = PdfName.Std.AdobeIdentityUCS;
    for (int i = 0; i < 256; i++) {
    this.GlyphNames[i] = null;
    }
    }

    internal override void cn(int index, c mappings) {
    // Only bucket 0 is filled, the slot Save uses for its one-byte range list.
    if (index == 0) {
    for (uint i = 0; i < 256; i++) {
    if (this.GlyphNames[i] != null) {
    mappings.ata.Add(i, new b(this.GlyphNames[i]));
    }
    }
    }
    }

    internal override bool co(PdfString text, ref int pos, out uint code) {
    // Reads a single byte per code; at the end of the string it returns false with code 0.
    if (pos < text.Count) {
    code = text[pos];
    pos++;
    return true;
    }
    else {
    code = 0;
    return false;
    }
    }

    internal override bool cp(String unicode, out uint code, out int length) {
    // Returns the lowest code whose text equals the input.
    for (int i = 0; i < 256; i++) {
    if (this.GlyphNames[i] == unicode) {
    code = (uint)i;
    length = 1;
    return true;
    }
    }
    code = 0;
    length = 0;
    return false;
    }

    internal override bool cq(uint code, out String unicode) {
    // Codes above 255 cannot come from a one-byte read and report no mapping.
    if (code < 256) {
    unicode = this.GlyphNames[code];
    return unicode != null;
    }
    else {
    unicode = null;
    return false;
    }
    }

    internal override bool cr(uint code, out uint cid) {
    cid = 0;
    return false;
    }

    internal override DictSyntaxType ap => DictSyntaxType.Pdf;

    internal override PdfDict aq => FontRendererBase.CidSystemInfo;

    internal override String ar => "Adobe";

    internal override String @as => "UCS";

    public override bool IsPredefined => false;

    public override bool Vertical => false;

    public override void Save(System.IO.Stream output) {
    CMapStreamWriter stream = new CMapStreamWriter(output);
    stream.WriteHeader(this.e, this.aq, this.ap, PdfNumber.Std.V2, null);

    List<uint> indexes = new List<uint>(256);
    for (uint i = 0; i < 256; i++) {
    if (this.GlyphNames[i] != null) {
    indexes.Add(i);
    }
    }

    if (indexes.Count > 0) {
    List<ss>[] pieces = new List<ss>[4];
    pieces[0] = ss.a(indexes);
    stream.WriteRangeMappings(pieces, pieces[0].Count);
    }

    if (indexes.Count > 0) {
    stream.WriteSectionHeader(CMapOperators.aj, indexes.Count);
    StringBuilder sb = new StringBuilder();
    for (uint i = 0; i < 256; i++) {
    String s = this.GlyphNames[i];
    if (!String.IsNullOrEmpty(s)) {
    // Codes are formatted with X2, two hex digits, matching the one-byte code width.
    stream.WriteCharMapping(i, "X2", s, sb);
    }
    }

    stream.WriteSectionEnd(CMapOperators.ak);
    }

    stream.WriteFooter();
    }
    }

    protected FontType1 EmbeddedFont;
    /// <summary>
    /// Created lazily by GetFont in the no-forms subset mode and carrying only the BaseFont of
    /// EmbeddedFont.
    /// </summary>
    protected FontType1 SubsetFont;
    private protected SingleByteCMap CMap;
    protected GlyphRefCollection GlyphRefs = new GlyphRefCollection();

    protected SimpleFontBase(FontHandler handler)
    : base(handler) {
    this.CMap = new SingleByteCMap();
    }

    protected abstract EncodingTable GetEncodingTable();

    public override PdfFont GetFont() {
    if (this.Handler.EffectiveEmbedMode == FontEmbedMode.EmbedSubsetNoForms) {
    if (this.SubsetFont == null) {
    this.SubsetFont = new FontType1() {
    BaseFont = this.EmbeddedFont.BaseFont,
    };
    }
    return this.SubsetFont;
    }
    else {
    return this.EmbeddedFont;
    }
    }

    public override bool OwnsFont(PdfFont font) {
    return this.EmbeddedFont == font || this.SubsetFont == font;
    }

    public override void Prepare() {
    var fmt = this.Handler.EffectiveEmbedMode;
    // Widths for the whole 32..255 range are filled only when the font is used by a form or is not
    // subset-embedded.
    if (this.Handler.IsUsedByForm() || fmt == FontEmbedMode.Unspecified || fmt == FontEmbedMode.EmbedFullFont) {
    EncodingTable widths = this.GetEncodingTable();
    const uint SpaceCode = 32;

    for (uint code = SpaceCode; code <= 255; code++) {
    string glyphName = widths.h[code];

    float width;
    // Starts from the width EmbeddedFont already holds for the code, or 0.
    if (!this.EmbeddedFont.TryGetGlyphWidth(code, out width)) {
    width = 0;
    }

    ushort gi;
    // Glyphs already added keep the width AddGlyph set; other glyphs named by the encoding are
    // measured from the tables. A glyph width of 600 gives 600 with UnitsPerEm 1000 and 293 with
    // UnitsPerEm 2048.
    if (glyphName != ".notdef" && this.Tables.TryGetGlyphIndex(glyphName, out gi) && this.GetGlyph(gi, false) == null) {
    short gw = (short)this.Tables.GetGlyphWidth(gi);
    width = (short)(1000.0f / this.SourceFont.UnitsPerEm * gw + 0.5f);
    }

    this.EmbeddedFont.SetWidth(code, width);
    }
    }

    if (fmt != FontEmbedMode.Unspecified) {
    // Assumes the source font's tag is a StandardFontEntry; its font program and three segment
    // lengths become the descriptor's font file.
    StandardFontEntry entry = (StandardFontEntry)this.Handler.Font.Tag;
    var fontInfo = entry.b;
    Type1FontWrapper fontFile = new Type1FontWrapper(new SourceStreamObject(fontInfo.d));
    ((FontWrapperBase)fontFile).Subtype = PdfName.Std.Type1;
    fontFile.CleartextLength = fontInfo.aps;
    fontFile.EncryptedLength = fontInfo.apt;
    fontFile.TrailerLength = fontInfo.c;
    this.EmbeddedFont.Descriptor.d = fontFile;
    }
    }

    public override GlyphRef GetGlyph(ushort glyphIndex, bool vertical) {
    if (vertical) {
    throw new Exception("Standard PDF font [" + this.EmbeddedFont.BaseFont + "] can not be used to render vertical text.");
    }

    GlyphRef glyphRef;
    // Returns only glyphs added earlier; an unknown index yields null and no reference is created.
    this.GlyphRefs.TryGetGlyphRef(glyphIndex, out glyphRef);
    return glyphRef;
    }
    }
}
