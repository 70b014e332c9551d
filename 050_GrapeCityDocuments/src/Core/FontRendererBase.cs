/*
 * Shared base for renderers that turn a source font's glyphs into PDF font objects. Each renderer
 * is tied to one FontHandler and reaches the font, its tables and the document through it.
 * CreateGlyphInfo measures a glyph in 1000-unit PDF space and caches it by glyph index; subclasses
 * build glyph references and PDF fonts on top of that cache. Naming helpers derive the BaseFont
 * string from the source font. In subset embedding modes they prefix a six-letter tag computed
 * from the handler's position in the document's handler list.
 */
using GrapeCity.Documents.OpenType;
namespace GrapeCity.Documents.Core {
    using System;
    using System.Collections.ObjectModel;
    using System.Text;
    using GrapeCity.Documents.Pdf;
    using GrapeCity.Documents.Pdf.Spec;
    using GrapeCity.Documents.Pdf.StandardFonts;
    using GrapeCity.Documents.Pdf.Text;
    using GrapeCity.Documents.Text;
    using PdfFont = GrapeCity.Documents.Pdf.Text.Font;
    using TextFont = GrapeCity.Documents.Text.Font;

    internal abstract class FontRendererBase {
    /// <summary>
    /// Keyed by glyph index; Add throws on a duplicate index.
    /// </summary>
    protected class GlyphInfoCollection : KeyedCollection<ushort, GlyphInfo2> {
    protected override ushort GetKeyForItem(GlyphInfo2 item) {
    return item.a;
    }

    public bool TryGetGlyph(ushort glyphIndex, out GlyphInfo2 fi) {
    // KeyedCollection can leave Dictionary null when nothing has been added, so the lookup is
    // guarded.
    if (this.Dictionary == null) {
    fi = null;
    return false;
    }
    return this.Dictionary.TryGetValue(glyphIndex, out fi);
    }
    }

    protected class GlyphRefCollection : KeyedCollection<ushort, GlyphRef> {
    protected override ushort GetKeyForItem(GlyphRef item) {
    // Keyed by the glyph index of the reference's glyph info, so each collection holds at most one
    // reference per glyph.
    return item.b.a;
    }

    public bool TryGetGlyphRef(ushort glyphIndex, out GlyphRef fo) {
    if (this.Dictionary == null) {
    fo = null;
    return false;
    }
    return this.Dictionary.TryGetValue(glyphIndex, out fo);
    }
    }

    public FontHandler Handler;
    protected readonly GlyphInfoCollection GlyphInfos = new GlyphInfoCollection();

    public FontRendererBase(FontHandler handler) {
    this.Handler = handler;
    }

    public abstract PdfFont GetFont();

    public abstract bool OwnsFont(PdfFont font);

    public virtual void Prepare() {
    }

    public abstract GlyphRef GetGlyph(ushort glyphIndex, bool vertical);

    public abstract GlyphRef AddGlyph(ushort glyphIndex, string unicode, bool vertical);

    protected void ComputeMetrics(ushort glyphIndex, out short width, out short height, out short advanceWidth, out short advanceHeight, out short originX, out short originY) {
    TextFont font = this.SourceFont;
    FontTables ft = this.Tables;
    // Scales font units to 1000-unit PDF space. With UnitsPerEm 2048 and width 1024, advanceWidth
    // is 0.488 * 1024 + 0.5 = 500.5, truncated to 500. Height 2048 gives advanceHeight -1000.5,
    // truncated toward zero to -1000, so both round to nearest. Width and height themselves stay
    // in font units.
    float fp = 1000.0f / font.UnitsPerEm;
    width = (short)ft.GetGlyphWidth(glyphIndex);
    height = (short)ft.GetGlyphHeight(glyphIndex);
    advanceWidth = (short)(fp * width + 0.5f);
    advanceHeight = (short)(fp * -height - 0.5f);
    // Integer half of the scaled advance, so 501 gives 250.
    originX = (short)(advanceWidth / 2);
    originY = (short)(fp * ft.GetGlyphVertOriginY(glyphIndex) + 0.5f);
    }

    protected GlyphInfo2 CreateGlyphInfo(ushort glyphIndex) {
    GlyphInfo2 glyphInfo = new GlyphInfo2();
    glyphInfo.a = glyphIndex;
    // The out parameters fill fields b to g in this order: raw width, raw height, advance width,
    // advance height, origin X, origin Y.
    this.ComputeMetrics(glyphIndex, out glyphInfo.b, out glyphInfo.c, out glyphInfo.d, out glyphInfo.e, out glyphInfo.f, out glyphInfo.g);
    // Adding the same glyph index twice throws, so each glyph can be created only once per
    // renderer.
    this.GlyphInfos.Add(glyphInfo);
    return glyphInfo;
    }

    /// <summary>
    /// Registry Adobe, Ordering UCS, Supplement 0; used as the system info of the subclasses'
    /// Unicode maps.
    /// </summary>
    public static readonly PdfDict CidSystemInfo = new PdfDict(PdfName.Std.Registry, PdfString.Adobe, PdfName.Std.Ordering, PdfString.UCS, PdfName.Std.Supplement, PdfNumber.Std.V0);

    private String GetSubsetTag() {
    int id = 0;
    // The tag encodes the handler's index in the document's list; a missing handler, document or
    // index leaves it 0.
    if (this.Handler != null && this.Document != null) {
    id = this.Document.FontHandlers.IndexOf(this.Handler);
    if (id < 0) {
    id = 0;
    }
    }

    StringBuilder sb = new StringBuilder(6);
    int letterCount = 'Z' - 'A' + 1;
    // Base-26 letters with A as zero, most significant first. Index 27 gives BB, padded to AAAABB;
    // index 0 gives AAAAAA.
    while (id > 0) {
    sb.Insert(0, (char)((id % letterCount) + 'A'));
    id /= letterCount;
    }

    if (sb.Length < 6) {
    sb.Insert(0, new String('A', 6 - sb.Length));
    }
    else if (sb.Length > 5) {
    sb.Remove(0, sb.Length - 6);
    }

    return sb.ToString();
    }

    public static String GetBaseFontName(TextFont font, out bool fromTag) {
    StandardFontEntry entry = font.Tag as StandardFontEntry;
    if (entry != null) {
    fromTag = false;
    return entry.a;
    }

    String fontName, fullFontName;
    fullFontName = font.FullFontName;
    // The full name is preferred for regular styles or when it already contains a hyphen.
    // Otherwise the family name gets a style suffix from PdfFont.a.
    if (!font.FontBold && !font.FontItalic || (fullFontName != null && fullFontName.Contains("-"))) {
    fontName = fullFontName;
    if (String.IsNullOrEmpty(fontName)) {
    fontName = font.FontFamilyName;
    if (String.IsNullOrEmpty(fontName)) {
    // Only this FontTag fallback returns with fromTag true, and GetFontName then returns that name
    // without a subset prefix.
    PdfFont.FontTag fontTag = font.Tag as PdfFont.FontTag;
    if (fontTag != null) {
    fromTag = true;
    return fontTag.a;
    }
    fontName = "Unknown";
    }
    else {
    fontName = fontName.Replace(" ", "");
    }
    }
    else {
    fontName = fontName.Replace(" ", "");
    }
    }
    else {
    fontName = font.FontFamilyName;
    if (!String.IsNullOrEmpty(fontName)) {
    fontName = fontName.Replace(" ", "") + PdfFont.a(font.FontBold, font.FontItalic);
    }
    else {
    fontName = fullFontName;
    if (String.IsNullOrEmpty(fontName)) {
    PdfFont.FontTag fontTag = font.Tag as PdfFont.FontTag;
    if (fontTag != null) {
    fromTag = true;
    return fontTag.a;
    }
    // The style suffix is added to this placeholder but not to a full name used as fallback.
    fontName = "Unknown";
    fontName += PdfFont.a(font.FontBold, font.FontItalic);
    }
    else {
    fontName = fontName.Replace(" ", "");
    }
    }
    }

    fromTag = false;
    return fontName;
    }

    protected String GetFontName(bool addSubsetTag) {
    bool b;
    String baseFont = GetBaseFontName(this.SourceFont, out b);
    if (b) {
    return baseFont;
    }

    // Subset modes get a tag prefix, e.g. handler index 1 gives AAAAAB+ before the base name;
    // other modes keep the bare name.
    if (addSubsetTag) {
    switch (this.Handler.EffectiveEmbedMode) {
    case FontEmbedMode.EmbedSubset:
    case FontEmbedMode.EmbedSubsetNoForms:
    baseFont = this.GetSubsetTag() + "+" + baseFont;
    break;
    default:
    break;
    }
    }

    return baseFont;
    }

    internal static FontDescriptorFlags ComputeDescriptorFlags(TextFont font) {
    // Exactly one of Symbolic and Nonsymbolic is set; bold has no flag here.
    FontDescriptorFlags flags = FontDescriptorFlags.None;
    if (font.IsFixedPitch) {
    flags |= FontDescriptorFlags.FixedPitch;
    }

    if (font.IsSerifFont) {
    flags |= FontDescriptorFlags.Serif;
    }

    if (font.IsSymbolicFont) {
    flags |= FontDescriptorFlags.Symbolic;
    }
    else {
    flags |= FontDescriptorFlags.Nonsymbolic;
    }

    if (font.IsScriptFont) {
    flags |= FontDescriptorFlags.Script;
    }

    if (font.FontItalic) {
    flags |= FontDescriptorFlags.Italic;
    }

    return flags;
    }

    public TextFont SourceFont => this.Handler.Font;

    public FontTables Tables => this.Handler.Tables;

    public EldeRaDocument Document => this.Handler.Doc;
    }
}
