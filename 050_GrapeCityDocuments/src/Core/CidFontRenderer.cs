/*
 * Renders an OpenType font's glyphs as a composite PDF font with two-byte codes. It keeps separate
 * horizontal and vertical Type0 fonts that share one descendant CID font, one glyph-info cache and
 * one code-to-Unicode map. AddGlyph measures a new glyph, assigns its code and records its Unicode
 * text. GetGlyph returns a cached reference for a slot, or builds one for the other direction when
 * the glyph's metrics are already known. Each code is the CFF SID when a CID-keyed CFF table
 * supplies one, otherwise the glyph index, and font-file metrics are keyed by that same value. In
 * the no-forms subset mode GetFont returns a single TrueType font instead.
 */
using GrapeCity.Documents.OpenType;
namespace GrapeCity.Documents.Core {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using GrapeCity.Documents.Pdf;
    using GrapeCity.Documents.Pdf.Spec;
    using GrapeCity.Documents.Pdf.Text;
    using GrapeCity.Documents.Pdf.Text.CMap;
    using GrapeCity.Documents.Text;
    using PdfFont = GrapeCity.Documents.Pdf.Text.Font;

    internal class CidFontRenderer : CidFontEmbedder {
    /// <summary>
    /// Maps two-byte codes to Unicode strings; in this code only AddGlyph adds entries, and Save
    /// writes them out as a CMap with Adobe/UCS system info.
    /// </summary>
    private class DoubleByteCMap : CMapTable {
    public readonly Dictionary<uint, String> Map = new Dictionary<uint, String>();

    public DoubleByteCMap() {
    this.e = PdfName.Std.AdobeIdentityUCS;
    }

    internal override void cn(int index, c mappings) {
    // Only bucket 1 is filled, the same slot Save uses for its range list; other indexes leave
    // mappings untouched.
    if (index == 1) {
    foreach (var kv in this.Map) {
    mappings.ata.Add(kv.Key, new b(kv.Value));
    }
    }
    }

    internal override bool co(PdfString text, ref int pos, out uint code) {
    // Needs two unread bytes. Codes are big-endian, so bytes 0x01 0x2A give 0x012A. A lone
    // trailing byte yields false and leaves pos unchanged.
    if (pos < text.Count - 1) {
    code = ((uint)text[pos]) << 8;
    pos++;
    code |= text[pos];
    pos++;
    return true;
    }
    else {
    code = 0;
    return false;
    }
    }

    internal override bool cp(String unicode, out uint code, out int length) {
    // Linear search; if several codes map to the same text, the first one met in dictionary
    // enumeration order wins.
    foreach (var kv in this.Map) {
    if (kv.Value == unicode) {
    code = kv.Key;
    length = 2;
    return true;
    }
    }
    code = 0;
    length = 0;
    return false;
    }

    internal override bool cq(uint code, out String unicode) => this.Map.TryGetValue(code, out unicode);

    internal override bool cr(uint code, out uint cid) {
    // CID lookup through this map is not provided; callers get false and 0.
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

    List<uint> codes = this.Map.Keys.Select<uint, uint>(it => it).OrderBy<uint, uint>(it => it).ToList<uint>();

    List<ss>[] pieces = new List<ss>[4];
    pieces[1] = ss.a(codes);
    if (pieces[1].Count > 0) {
    stream.WriteRangeMappings(pieces, pieces[1].Count);
    }

    if (codes.Count > 0) {
    stream.WriteSectionHeader(CMapOperators.aj, codes.Count);

    StringBuilder sb = new StringBuilder();

    List<KeyValuePair<uint, String>> sorted = this.Map.ToList();
    // AddGlyph masks keys to 24 bits, so the difference of two keys fits in an int and the
    // comparison sorts ascending.
    sorted.Sort((x, y) => unchecked((int)((long)x.Key - (long)y.Key)));

    foreach (var kv in sorted) {
    String s = kv.Value;
    if (!String.IsNullOrEmpty(s)) {
    stream.WriteCharMapping(kv.Key, "X4", s, sb);
    }
    }

    stream.WriteSectionEnd(CMapOperators.ak);
    }

    stream.WriteFooter();
    }
    }

    /// <summary>
    /// Per-direction state: the glyph references issued for that direction and its lazily created
    /// Type0 font.
    /// </summary>
    private class CidFontSlot {
    public readonly GlyphRefCollection Glyphs = new GlyphRefCollection();
    public FontType0 Font;
    }

    CidFontSlot horizontalSlot;
    CidFontSlot verticalSlot;
    DoubleByteCMap cmap;
    CMapCatalog.CMapWrapper cmapWrapper;
    FontTrueType trueTypeFont;
    private CffTable cff;

    public CidFontRenderer(FontHandler handler)
    : base(handler) {
    this.horizontalSlot = new CidFontSlot();
    this.verticalSlot = new CidFontSlot();
    // A CFF table is kept only when it is CID-keyed; CreateGlyphRef then asks it for SIDs to use
    // as glyph codes.
    if (this.SourceFont.PostScript) {
    var loadedTables = this.SourceFont.CreateFontTables(TableTag.CFF);
    if (loadedTables.av != null && loadedTables.av.IsCIDFont) {
    this.cff = loadedTables.av;
    }
    }
    }

    private FontType0 CreateFontType0(bool vert) {
    // Both direction fonts share one map and wrapper, created on first use, so Unicode recorded by
    // AddGlyph serves horizontal and vertical text alike.
    if (this.cmapWrapper == null) {
    this.cmap = new DoubleByteCMap();
    this.cmapWrapper = new CMapCatalog.CMapWrapper(this.cmap);
    }

    FontType0 fontType0 = new FontType0() {
    BaseFont = this.CidFont.BaseFont,
    Encoding = vert ? CMapCatalog.g : CMapCatalog.f,
    DescendantFont = this.CidFont,
    };
    ((PdfFont)fontType0).z_ = this.cmapWrapper;
    return fontType0;
    }

    private GlyphRef CreateGlyphRef(GlyphInfo2 glyphInfo, CidFontSlot slot, bool vert) {
    if (slot.Font == null) {
    slot.Font = this.CreateFontType0(vert);
    }

    GlyphRef glyphRef = new GlyphRef();
    ushort toUse;
    ushort sid;
    // The low 24 bits hold the glyph code, which AddGlyph recovers with & 0xffffff. For example,
    // glyph index 0x41 with no SID gives 0x02000041 and map key 0x41.
    if (this.cff != null && this.cff.TryGetSID(glyphInfo.a, out sid)) {
    glyphRef.ary = 0x02000000u | sid;
    toUse = sid;
    }
    else {
    glyphRef.ary = 0x02000000u | glyphInfo.a;
    toUse = glyphInfo.a;
    }

    glyphRef.b = glyphInfo;
    glyphRef.c = slot.Font;
    slot.Glyphs.Add(glyphRef);

    // Metrics go into the shared font file under the same code. A glyph used in both directions
    // writes the same width twice, and only vertical use adds vertical metrics.
    this.FontFileRef.d[toUse] = glyphInfo.d;
    if (vert) {
    this.FontFileRef.arf[toUse] = new GrapeCity.Documents.Pdf.Text.CIDFont.VerticalMetrics(glyphInfo.e, glyphInfo.f, glyphInfo.g);
    }

    return glyphRef;
    }

    public override PdfFont GetFont() {
    if (this.Handler.EffectiveEmbedMode == FontEmbedMode.EmbedSubsetNoForms) {
    if (this.trueTypeFont == null) {
    String baseFont = this.GetFontName(false);
    FontDescriptor descriptor = CidFontEmbedder.CreateDescriptor(baseFont, this.Handler.Font);
    this.trueTypeFont = new FontTrueType() {
    BaseFont = baseFont,
    Descriptor = descriptor,
    };
    descriptor.Descent = -descriptor.Descent;
    }
    return this.trueTypeFont;
    }
    else {
    if (this.horizontalSlot.Font == null) {
    this.horizontalSlot.Font = this.CreateFontType0(false);
    }
    return this.horizontalSlot.Font;
    }
    }

    public override bool OwnsFont(PdfFont font) {
    return
    (this.horizontalSlot != null && this.horizontalSlot.Font == font) ||
    (this.verticalSlot != null && this.verticalSlot.Font == font) ||
    (this.trueTypeFont == font);
    }

    public override GlyphRef GetGlyph(ushort glyphIndex, bool vert) {
    CidFontSlot slot = vert ? this.verticalSlot : this.horizontalSlot;

    GlyphRef existing;
    if (slot.Glyphs.TryGetGlyphRef(glyphIndex, out existing)) {
    return existing;
    }

    GlyphInfo2 glyphInf;
    // GlyphInfos holds every glyph measured by AddGlyph. A glyph first added for one direction
    // therefore gets a new reference in the other slot without being measured again; glyphs never
    // added return null.
    if (!this.GlyphInfos.TryGetGlyph(glyphIndex, out glyphInf)) {
    return null;
    }

    return this.CreateGlyphRef(glyphInf, slot, vert);
    }

    public override GlyphRef AddGlyph(ushort glyphIndex, String unicode, bool vert) {
    // CreateGlyphInfo adds to a keyed collection, which throws if the glyph index is already
    // present, so callers must try GetGlyph first. CreateGlyphRef runs before the map write and
    // ensures cmap exists.
    GlyphInfo2 glyphInf = this.CreateGlyphInfo(glyphIndex);
    GlyphRef glyphRef = this.CreateGlyphRef(glyphInf, vert ? this.verticalSlot : this.horizontalSlot, vert);
    if (!String.IsNullOrEmpty(unicode)) {
    this.cmap.Map[glyphRef.ary & 0xffffff] = unicode;
    }
    return glyphRef;
    }

    public CffTable Cff => this.cff;
    }
}
