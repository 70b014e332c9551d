/*
 * Models a composite PDF font whose widths, vertical metrics and glyph programs come from one
 * descendant CID font, and whose byte decoding comes from its Encoding CMap. Both are read lazily
 * from the font dictionary and cached behind flag bits in m_PdfFlags. CreateRenderer picks a
 * renderer by what is available: a document font handler, an embedded CFF or TrueType program, or
 * a resolved substitute font. All renderers share FontGlyphBase.ComputeGlyph, which turns a
 * decoded code into a CID, width and Unicode text. PositionHorizontalText and PositionVerticalText
 * then fill the renderer's glyph arrays from a show-text array and advance the text position.
 * Unicode mapping in both directions tries the ToUnicode CMap first, then a predefined "-UCS2"
 * CMap.
 */
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Text.CMap;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Text;
using System;
using System.Collections.Generic;
using System.Text;
using System.Numerics;
using System.Drawing;
#nullable enable

namespace GrapeCity.Documents.Pdf.Text
{
    /// <summary>
    /// Type0 font wrapper; nearly all per-glyph data is delegated to the CIDFont at index 0 of
    /// DescendantFonts.
    /// </summary>
    internal class FontType0 : Font
    {
        /// <summary>
        /// Parsed once: the flag is set before reading, so a dictionary without DescendantFonts
        /// caches null and is not re-read on later calls.
        /// </summary>
        public CIDFont? DescendantFont
        {
            get
            {
                if (!DescendantFontParsed)
                {
                    DescendantFontParsed = true;
                    if (m_PdfObject.TryGet<IPdfArray>(PdfName.Std.DescendantFonts, out var items, true))
                    {
                        // Only the first array element is wrapped; any further entries are
                        // ignored.
                        mb_descendantFont = PdfResolveHelpers.GetArrayWrapperInline<CIDFont, IPdfDict>(items, 0, null, CIDFont.Create);
                    }
                    else
                    {
                        mb_descendantFont = null;
                    }
                }
                return mb_descendantFont;
            }
            // Setting null removes the whole DescendantFonts entry. Otherwise the array is created
            // if absent, and the value goes into slot 0.
            internal set
            {
                DescendantFontParsed = true;
                mb_descendantFont = value;
                if (value == null)
                {
                    m_PdfObject.Remove(PdfName.Std.DescendantFonts);
                    return;
                }

                if (!m_PdfObject.TryGet<IPdfArray>(PdfName.Std.DescendantFonts, out var items, true))
                {
                    items = new PdfArray();
                    m_PdfObject.Set(PdfName.Std.DescendantFonts, items);
                }
                // Overwriting index 0 keeps any later elements in place; an empty array gets the
                // value appended, which also lands at index 0.
                if (items.Count() >= 1)
                {
                    items.Set(0, value);
                }
                else
                {
                    items.Add(value);
                }
            }
        }

        /// <summary>
        /// Null when there is no Encoding CMap.
        /// </summary>
        public CMapTable? EncodingTable => EncodingCMap?.GetCMapTable();

        /// <summary>
        /// False whenever there is no descendant font, since the embedded program lives on the
        /// descendant.
        /// </summary>
        public override bool IsEmbedded => DescendantFont != null && DescendantFont.IsEmbedded;
        private CIDFont? mb_descendantFont;

        internal FontType0(IPdfDict pdfObj) : base(pdfObj)
        {
        }

        /// <summary>
        /// Creates a bare dictionary with only Type and Subtype; the descendant font and encoding
        /// must be assigned separately.
        /// </summary>
        internal FontType0() : this(new PdfDictObject())
        {
            m_PdfObject.Set(PdfName.Std.Type, PdfName.Std.Font);
            m_PdfObject.Set(PdfName.Std.Subtype, PdfName.Std.Type0);
        }

        /// <summary>
        /// Bits 4 and 8 of m_PdfFlags record whether the lazy Encoding and DescendantFonts reads
        /// have run; c_flgMax is the highest bit used here.
        /// </summary>
        private protected const int c_flgEncodingParsed = 4;
        private protected const int c_flgDescendantFontParsed = 8;
        private protected const int c_flgMax = c_flgDescendantFontParsed;

        private bool EncodingParsed
        {
            get => BitFlags.f(m_PdfFlags, c_flgEncodingParsed);
            set => BitFlags.g(ref m_PdfFlags, c_flgEncodingParsed, value);
        }

        private bool DescendantFontParsed
        {
            get => BitFlags.f(m_PdfFlags, c_flgDescendantFontParsed);
            set => BitFlags.g(ref m_PdfFlags, c_flgDescendantFontParsed, value);
        }
        /// <summary>
        /// Get the character code defined by the current encoding for a character.
        /// </summary>
        /// <param name="code">The pdf code for a character.</param>
        /// <returns>if the encoding is not found then return zero.</returns>
        private uint GetPdfCode(uint code)
        {
            // The == true comparison also covers a null EncodingCMap. For example, a CMap mapping
            // code 0x41 to CID 34 yields 34, while an unmapped code or missing encoding yields 0,
            // which callers then use as CID 0.
            return EncodingCMap?.TryMapCode(code, out uint newcode) == true ? newcode : 0;
        }
        /// <summary>
        /// code is the raw character code and is used only for ToUnicode; pdfx is the CID from
        /// GetPdfCode and is used for the UCS2 tables.
        /// </summary>
        private bool TryMapUnicode(uint code, uint pdfx, out string unicode)
        {
            //1. Use CMap
            if (ToUnicode is { } ret && ret.TryGetUnicode(code, out unicode))
            {
                return true;
            }
            //2. Use encoding CMap table
            var tbl = this.EncodingCMap?.GetCMapTable();
            // A missing, non-predefined or Identity-H/V encoding gives no character collection of
            // its own, so the collection is taken from the descendant font's system info instead.
            if (tbl is null || !tbl.IsPredefined || tbl.CMapName == PdfName.Std.IdentityH || tbl.CMapName == PdfName.Std.IdentityV)
            {
                var ord = DescendantFont!.GetMetrics().systemInfo;
                // For example, Registry "Adobe" with Ordering "Japan1" gives "Adobe-Japan1", which
                // passes the check and becomes "Adobe-Japan1-UCS2".
                var encoding = @$"{ord.Registry}-{ord.Ordering}";
                // Only these four collections are looked up as UCS2 tables; any other registry and
                // ordering has no Unicode fallback.
                if (encoding != "Adobe-GB1"
                 && encoding != "Adobe-CNS1"
                 && encoding != "Adobe-Japan1"
                 && encoding != "Adobe-Korea1")
                {
                    unicode = null!;
                    return false;
                }
                encoding += "-UCS2";
                var tb_ps = CMapTable.GetCached(new PdfName(encoding));
                if (tb_ps != null && tb_ps.TryGetUnicode(pdfx, out unicode))
                {
                    return true;
                }
            }
            else
            {
                // A predefined, non-identity CMap without a UseName or Ordering cannot name a UCS2
                // table, so the mapping fails here.
                if (string.IsNullOrEmpty(tbl.UseName) || string.IsNullOrEmpty(tbl.Ordering))
                {
                    unicode = null!;
                    return false;
                }

                // The table name joins UseName and Ordering with hyphens and adds "-UCS2"; the
                // lookup is by CID, not by the raw code.
                var encoding = $"{tbl.UseName}-{tbl.Ordering}-UCS2";
                var tb = CMapTable.GetCached(new PdfName(encoding));
                if (tb != null && tb.TryGetUnicode(pdfx, out unicode))
                {
                    return true;
                }
            }
            unicode = null!;
            return false;
        }

        /// <summary>
        /// The merge copy is created without a dictionary object.
        /// </summary>
        private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData mergeData) =>
            new FontType0(null!);

        /// <summary>
        /// Tried in order: a document font handler; then an embedded CFF (CIDFontType0) or TrueType
        /// (CIDFontType2) program from the descriptor; then a TrueTypeGlyphPainter over
        /// ResolveFont. Each kind comes in a vertical and a horizontal variant, chosen by
        /// UsesVerticalLayout.
        /// </summary>
        private protected override FontRenderer CreateRenderer(EldeRaDocument doc)
        {
            var cidFont = DescendantFont;
            var fontHandler = doc.FindFontHandler(this);
            if (fontHandler != null)
            {
                // A CFF descendant uses the handler's CFF table only when the writer is a
                // FontHandlerWrapper holding one; otherwise the handler's OpenType font is used.
                if (cidFont is CIDFontType0)
                {
                    if (fontHandler.Writer is FontHandlerWrapper wrapper && wrapper.Font is { } cff)
                    {
                        return UsesVerticalLayout ? new VerticalCffGlyphs(this, cff) : new HorizontalCffGlyphs(this, cff);
                    }
                }
                return UsesVerticalLayout ? new VerticalOpenTypeGlyphs(this, fontHandler.Font) : new HorizontalOpenTypeGlyphs(this, fontHandler.Font);
            }
            if (cidFont != null)
            {
                var fd = cidFont.Descriptor;
                if (fd != null)
                {
                    var fil = fd.FontFileStream;
                    if (cidFont is CIDFontType0)
                    {
                        // The CFF path is taken only when the stream's d value equals
                        // CIDFontType0C and fil.a() returns a table.
                        if (fil != null && fil.d == PdfName.Std.CIDFontType0C)
                        {
                            try
                            {
                                if (fil.a() is { } table)
                                {
                                    return UsesVerticalLayout ? new VerticalCffGlyphs(this, table) : new HorizontalCffGlyphs(this, table);
                                }
                            }
                            catch (Exception ex)
                            {
                                // A load failure is logged, if a parser log exists, and is not
                                // rethrown, so control falls through to the resolved-font
                                // fallback.
                                EldeRaDocument.ParserLog?.AddItem(new LogEntryException(LogEntrySeverity.Error, $"Failed to load embedded CFF font, PDF Font Object: {ObjID}", ex));
                            }
                        }
                    }
                    else if (cidFont is CIDFontType2 cft2)
                    {
                        if (fil != null)
                        {
                            try
                            {
                                var f = fil.b();
                                if (f != null)
                                {
                                    // The loaded font is tagged with the descendant's BaseFont
                                    // before a renderer is built on it.
                                    f.Tag = new FontLabel { Label = cft2.BaseFont };
                                    return UsesVerticalLayout ? new VerticalOpenTypeGlyphs(this, f) : new HorizontalOpenTypeGlyphs(this, f);
                                }
                            }
                            catch (Exception ex)
                            {
                                EldeRaDocument.ParserLog?.AddItem(new LogEntryException(LogEntrySeverity.Error, $"Failed to load embedded TTF font, PDF Font Object: {ObjID}", ex));
                            }
                        }
                    }
                }
            }
            // Reached when there is no handler, no descendant, no descriptor, no usable embedded
            // program, or the embedded program failed to load.
            return new TrueTypeGlyphPainter(this,
                ResolveFont(doc, true));
        }

        /// <summary>
        /// Shared base for all Type0 renderers. Subclasses call ComputeGlyph and then set
        /// GlyphFlags (the glyph index stored in glyphIndexes), bearings and bounds for their own
        /// font format.
        /// </summary>
        private protected abstract class FontGlyphBase : FontRenderer
        {
            public FontGlyphBase(Font font) : base(font)
            {
            }

            /// <summary>
            /// GlyphId holds the CID from the encoding CMap, truncated to 16 bits. Widths are in
            /// thousandths of text space; for example, a W entry of 500 gives 0.5, and a missing
            /// entry with defaultWidth 1000 gives 1.0.
            /// </summary>
            protected override GlyphInfo2 ComputeGlyph(uint code, int byteLength)
            {
                var ft = (FontType0)OwnerFont;
                var glyph = new GlyphInfo2();
                glyph.CharCode = code;
                glyph.GlyphId = (ushort)ft.GetPdfCode(code);
                var descendant = ft.DescendantFont;
                if (descendant != null)
                {
                    var f = descendant.GetMetrics();
                    if (!f.widths.TryGetValue(glyph.GlyphId, out glyph.Width))
                    {
                        glyph.Width = f.defaultWidth / 1000f;
                    }
                    else
                    {
                        glyph.Width /= 1000f;
                    }
                    // A CID with no vertical metrics entry falls back to a vector built from
                    // defaultVerticalMetrics and the constant 500, divided by 1000 like the
                    // others.
                    if (!f.verticalWidths.TryGetValue(glyph.GlyphId, out var dp))
                    {
                        dp = new CIDFont.WidthVector(f.defaultVerticalMetrics.Vy, 500f, f.defaultVerticalMetrics.Vx);
                    }
                    glyph.VerticalAdvance = dp.W1y / 1000f;
                    glyph.VerticalOrigin = dp.Vx / 1000f;
                    glyph.Ascent = dp.Vy / 1000f;
                }
                if (ft.TryMapUnicode(code, glyph.GlyphId, out glyph.Unicode))
                {
                    // Only a one-byte code whose text is exactly a single space counts as a space,
                    // so a two-byte code mapping to U+0020 receives no word spacing.
                    glyph.IsSpace = byteLength == 1 && !string.IsNullOrEmpty(glyph.Unicode) && glyph.Unicode.Length == 1 && glyph.Unicode[0] == ' ';
                }
                else
                {
                    // Cleared explicitly so a failed mapping leaves no partial text in the glyph.
                    glyph.Unicode = null;
                }
                return glyph;
            }
            /// <summary>
            /// Lays out a vertical show-text array. AdjustVerticalTj returns the index of the first
            /// element to process, and the arrays are sized by CountCodes from that index before
            /// filling.
            /// </summary>
            protected void PositionVerticalText(PdfCanvasRenderer state, PdfArray arr)
            {
                // Spacing values are divided by bn so they share the glyph widths' units; the
                // total is multiplied back by bn for the final shift.
                var sfactor = state.State.bn;
                var charSpacing = state.State.bo / sfactor;
                var wordSpacing = state.State.bp / sfactor;

                int i;
                state.AdjustVerticalTj(arr, out i);

                var count = FontRenderer.CountCodes(arr, i);
                EnsureCapacity(count);
                int j = 0;
                float width = 0;
                var invisible = state.State.bs == TextRenderingMode.Invisible;

                for (; i < arr.Count; i++)
                {
                    if (arr.TryGet(i, out PdfString? str, false))
                    {
                        var s = 0;
                        // Each string is decoded glyph by glyph; TryGetGlyph advances s past the
                        // bytes it consumes.
                        while (OwnerFont.TryGetGlyph(str!, ref s, out var g))
                        {
                            glyphIndexes[j] = g.GlyphFlags;
                            // Negating VerticalAdvance turns a downward W1y into a positive step.
                            // For example, W1y -1000 gives VerticalAdvance -1, an offset of 1 plus
                            // char spacing.
                            var offset = -g.VerticalAdvance + charSpacing;
                            if (g.IsSpace)
                            {
                                offset += wordSpacing;
                            }
                            widths[j] = offset;
                            unicodes[j] = g.Unicode!;

                            xOffsets[j] = g.VerticalOrigin;
                            yOffsets[j] = g.Ascent;
                            width += offset;
                            ++j;
                        }
                    }
                    else
                    {
                        // A number adjusts the preceding glyph's advance by number/1000 and is
                        // added as-is in vertical mode.
                        if (arr.TryGetFloat(i, out float wu, true))
                        {
                            wu /= 1000.0f;
                            widths[j - 1] += wu;
                            width += wu;
                        }
                    }
                }

                // Invisible text still fills the arrays and advances the position; only painting
                // is skipped.
                if (!invisible)
                {
                    state.PaintGlyph(this, j);
                }
                // For example, two glyphs of offset 1 with bn 12 give a shift of -24.
                state.ApplyVerticalShift(-width * sfactor);
            }
            /// <summary>
            /// Horizontal counterpart of PositionVerticalText, using Width instead of
            /// VerticalAdvance and no origin offsets.
            /// </summary>
            protected void PositionHorizontalText(PdfCanvasRenderer state, PdfArray arr)
            {
                var sfactor = state.State.bn;
                var charSpacing = state.State.bo / sfactor;
                var wordSpacing = state.State.bp / sfactor;

                int i;
                state.AdjustHorizontalTj(arr, out i);

                var count = FontRenderer.CountCodes(arr, i);
                EnsureCapacity(count);
                int j = 0;
                float width = 0;
                var invisible = state.State.bs == TextRenderingMode.Invisible;

                for (; i < arr.Count; i++)
                {
                    if (arr.TryGet(i, out PdfString? str, false))
                    {
                        var s = 0;
                        while (OwnerFont.TryGetGlyph(str!, ref s, out var g))
                        {
                            glyphIndexes[j] = g.GlyphFlags;
                            var offset = g.Width + charSpacing;
                            if (g.IsSpace)
                            {
                                offset += wordSpacing;
                            }
                            widths[j] = offset;
                            unicodes[j] = g.Unicode!;
                            width += offset;
                            ++j;
                        }
                    }
                    else
                    {
                        if (arr.TryGetFloat(i, out float wu, true))
                        {
                            // Numbers are negated: 250 becomes -0.25, narrowing the previous
                            // glyph's advance.
                            wu = -wu / 1000.0f;
                            widths[j - 1] += wu;
                            width += wu;
                        }
                    }
                }

                if (!invisible)
                {
                    state.PaintGlyph(this, j);
                }
                // The shift is also scaled by bq/100. For example, a total width of 1.5 with bn 10
                // and bq 100 gives 15.
                state.ApplyHorizontalShift(width * sfactor * state.State.bq / 100.0f);
            }
        }

        /// <summary>
        /// Fallback renderer over a substitute font. It has no CID-to-glyph data, so glyphs are
        /// chosen by Unicode through the font's cmap.
        /// </summary>
        private protected class TrueTypeGlyphPainter : FontGlyphBase
        {
            public readonly GrapeCity.Documents.Text.Font SourceFont;
            FontTables? ftbl;
            public TrueTypeGlyphPainter(Font f, GrapeCity.Documents.Text.Font ff) : base(f)
            {
                SourceFont = ff;
                // Only these four tables are loaded, which is all that bounds, metrics and cmap
                // lookups need here.
                ftbl = ff.CreateFontTables(TableTag.hmtx, TableTag.vmtx, TableTag.cmap, TableTag.glyf);
            }
            protected override System.Drawing.RectangleF ComputeBounds()
            {
                return FontRenderer.GetTrueTypeBounds(ftbl!.GlyfData, SourceFont.UnitsPerEm);
            }
            protected override GlyphInfo2 ComputeGlyph(uint code, int byteLength)
            {
                var glyph = base.ComputeGlyph(code, byteLength);
                if (string.IsNullOrEmpty(glyph.Unicode))
                {
                    // With no Unicode text, the raw code is used as the glyph index when glyf has
                    // a glyph at that index; otherwise the space glyph from cmap is drawn.
                    if (ftbl!.GlyfData is { } && code < ftbl.GlyfData.Glyphs.Length && ftbl.GlyfData.Glyphs[(int)code] is { })
                    {
                        glyph.GlyphFlags = (ushort)code;
                    }
                    else
                    {
                        glyph.GlyphFlags = ftbl.MapChar((int)' ');
                    }
                }
                else
                {
                    // The cmap is used only when BitFlags.by yields exactly one value; multi-value
                    // text and null both fall to glyph 0.
                    int[]? tounicode = BitFlags.by(glyph.Unicode);
                    if (tounicode is not null && tounicode.Length == 1)
                    {
                        //Use Unicode mapping only if there's one unicode char to map
                        glyph.GlyphFlags = ftbl!.MapChar(tounicode[0]);
                    }
                    else
                    {
                        glyph.GlyphFlags = 0;
                    }
                }
                // Width and height from the tables are converted to em units; for example, 1024
                // units at UnitsPerEm 2048 give 0.5.
                glyph.LeftBearing = ftbl!.GetGlyphWidth(glyph.GlyphFlags) / (float)SourceFont.UnitsPerEm;
                glyph.RightBearing = ftbl.GetGlyphHeight(glyph.GlyphFlags) / (float)SourceFont.UnitsPerEm;
                // The last argument is the PDF width divided by the font's own width stored just
                // above; for example, 0.6 / 0.5 = 1.2.
                glyph.GlyphBounds = FontRenderer.GetTrueTypeGlyphBounds(ftbl.GlyfData, glyph.GlyphFlags, SourceFont.UnitsPerEm, glyph.Width / glyph.LeftBearing);
                return glyph;
            }
            public override void DrawGlyph(GcGraphics g, int position, System.Drawing.Color color, Matrix3x2 tm)
            {
                // Layout is checked on each call because this single class serves both
                // orientations.
                if (OwnerFont.UsesVerticalLayout)
                {
                    g.DrawVertGlyphs(SourceFont, glyphIndexes, widths, xOffsets, yOffsets, unicodes, position, color, tm);
                }
                else
                {
                    g.DrawGlyphs(SourceFont, glyphIndexes, widths, unicodes, position, color, tm);
                }
            }
            public override void AppendPath(IPath path, int position)
            {
                if (OwnerFont.UsesVerticalLayout)
                {
                    GlyphsRenderer.BuildVertGlyphsPath(path, SourceFont, glyphIndexes, widths, xOffsets, yOffsets, position);
                }
                else
                {
                    GlyphsRenderer.BuildGlyphsPath(path, SourceFont, glyphIndexes, widths, position);
                }
            }
            public override void ApplyRenderInfo(PdfCanvasRenderer state, PdfArray arr)
            {
                if (OwnerFont.UsesVerticalLayout)
                {
                    PositionVerticalText(state, arr);
                }
                else
                {
                    PositionHorizontalText(state, arr);
                }
            }
            public override bool HasVerticalMetrics => true;
        }

        /// <summary>
        /// Renderer base for an OpenType font with either TrueType (glyf) or CFF outlines; the glyf
        /// table is preferred whenever it is present.
        /// </summary>
        private protected abstract class OpenTypeGlyphBase : FontGlyphBase
        {
            public readonly GrapeCity.Documents.Text.Font SourceFont;
            public OpenTypeGlyphBase(Font f, GrapeCity.Documents.Text.Font ff) : base(f)
            {
                SourceFont = ff;
                tables = ff.CreateFontTables(
                    TableTag.hmtx, TableTag.vmtx,
                    TableTag.cmap, TableTag.glyf, TableTag.CFF);
            }
            protected FontTables tables;
            protected override System.Drawing.RectangleF ComputeBounds()
            {
                if (tables.GlyfData != null)
                {
                    return FontRenderer.GetTrueTypeBounds(tables.GlyfData, SourceFont.UnitsPerEm);
                }
                return FontRenderer.GetCffBounds(tables.CffData);
            }

            protected ushort GetGlyphId(GlyphInfo2 glyph)
            {
                // A CIDToRENREVOMap on a CIDFontType2 translates CID to glyph index; without it the
                // CID is used directly, truncated to 16 bits.
                return ((FontType0)OwnerFont).DescendantFont is CIDFontType2 cidType2 && cidType2.RenrevoMap is { } map
                    ? map.MapCode(glyph.GlyphId)
                    : (ushort)glyph.GlyphId;
            }

            /// <summary>
            /// The glyph index comes from GetGlyphId; bounds come from glyf at scale 1 or, without
            /// glyf, from the CFF table.
            /// </summary>
            protected override GlyphInfo2 ComputeGlyph(uint code, int byteLength)
            {
                var glyph = base.ComputeGlyph(code, byteLength);
                glyph.GlyphFlags = GetGlyphId(glyph);
                glyph.LeftBearing = tables.GetGlyphWidth(glyph.GlyphFlags) / (float)SourceFont.UnitsPerEm;
                glyph.RightBearing = tables.GetGlyphHeight(glyph.GlyphFlags) / (float)SourceFont.UnitsPerEm;
                if (tables.GlyfData != null)
                {
                    glyph.GlyphBounds = FontRenderer.GetTrueTypeGlyphBounds(tables.GlyfData, glyph.GlyphFlags, SourceFont.UnitsPerEm, 1f);
                }
                else
                {
                    glyph.GlyphBounds = FontRenderer.GetCffGlyphBounds(tables.CffData, glyph.GlyphFlags);
                }
                return glyph;
            }
            /// <summary>
            /// Ascent and descent are PDF-unit values divided by 1000; xw is AvgCharWidth in em
            /// units.
            /// </summary>
            public override void GetMetrics(out float ascent, out float descent, out float xw)
            {
                ascent = SourceFont.AscentPdf / 1000f;
                descent = SourceFont.DescentPdf / 1000f;
                xw = SourceFont.AvgCharWidth / (float)SourceFont.UnitsPerEm;
            }
        }

        /// <summary>
        /// Horizontal OpenType renderer: draws and builds paths without per-glyph origin offsets.
        /// </summary>
        private protected class HorizontalOpenTypeGlyphs : OpenTypeGlyphBase
        {
            public HorizontalOpenTypeGlyphs(Font f, GrapeCity.Documents.Text.Font ff) : base(f, ff)
            {
            }
            public override void DrawGlyph(GcGraphics g, int position, System.Drawing.Color color, Matrix3x2 tm)
            {
                g.DrawGlyphs(SourceFont, glyphIndexes, widths, unicodes, position, color, tm);
            }
            public override void AppendPath(IPath path, int position)
            {
                GlyphsRenderer.BuildGlyphsPath(path, SourceFont, glyphIndexes, widths, position);
            }
            public override void ApplyRenderInfo(PdfCanvasRenderer state, PdfArray arr)
            {
                this.PositionHorizontalText(state, arr);
            }
        }

        /// <summary>
        /// Vertical OpenType renderer: passes xOffsets and yOffsets, which PositionVerticalText
        /// fills from the vertical metrics.
        /// </summary>
        private protected class VerticalOpenTypeGlyphs : OpenTypeGlyphBase
        {
            public VerticalOpenTypeGlyphs(Font f, GrapeCity.Documents.Text.Font ff) : base(f, ff)
            {
            }
            public override void DrawGlyph(GcGraphics g, int position, System.Drawing.Color color, Matrix3x2 tm)
            {
                g.DrawVertGlyphs(SourceFont, glyphIndexes, widths, xOffsets, yOffsets, unicodes, position, color, tm);
            }
            public override void AppendPath(IPath path, int position)
            {
                GlyphsRenderer.BuildVertGlyphsPath(path, SourceFont, glyphIndexes, widths, xOffsets, yOffsets, position);
            }
            public override void ApplyRenderInfo(PdfCanvasRenderer state, PdfArray arr)
            {
                this.PositionVerticalText(state, arr);
            }
        }

        /// <summary>
        /// Renderer base for a bare CFF table, either from a font handler or from an embedded
        /// CIDFontType0C stream.
        /// </summary>
        private protected abstract class CffGlyphBase : FontGlyphBase
        {
            public readonly CffTable CffData;
            public CffGlyphBase(Font f, CffTable tb) : base(f)
            {
                CffData = tb;
            }

            protected override System.Drawing.RectangleF ComputeBounds()
            {
                return FontRenderer.GetCffBounds(CffData);
            }

            /// <summary>
            /// If this font is CIDFont, convert CID to RENREVO.
            /// </summary>
            protected ushort GetGlyphId(GlyphInfo2 glyph)
            {
                // A CID-keyed CFF is looked up by its charset; if the CID is not found, the
                // returned renrevo is the default, which is the default value of the out parameter.
                if (CffData.IsCIDFont)
                {
                    CffData.TryGetRENREVO((ushort)glyph.GlyphId, out var renrevo);
                    return renrevo;
                }
                return (ushort)glyph.GlyphId;
            }

            protected override GlyphInfo2 ComputeGlyph(uint code, int byteLength)
            {
                var glyph = base.ComputeGlyph(code, byteLength);
                glyph.GlyphFlags = GetGlyphId(glyph);
                // Bearings are left at zero for CFF glyphs; only the bounds come from the CFF
                // table.
                glyph.LeftBearing = 0;
                glyph.RightBearing = 0;
                glyph.GlyphBounds = FontRenderer.GetCffGlyphBounds(CffData, glyph.GlyphFlags);
                return glyph;
            }
        }

        /// <summary>
        /// Horizontal CFF renderer, drawing from CffData rather than an OpenType font.
        /// </summary>
        private protected class HorizontalCffGlyphs : CffGlyphBase
        {
            public HorizontalCffGlyphs(Font f, CffTable tb) : base(f, tb)
            {
            }
            public override void DrawGlyph(GcGraphics g, int position, System.Drawing.Color color, Matrix3x2 tm)
            {
                g.DrawGlyphs(CffData, glyphIndexes, widths, unicodes, position, color, tm);
            }
            public override void AppendPath(IPath path, int position)
            {
                GlyphsRenderer.BuildGlyphsPath(path, CffData, glyphIndexes, widths, position);
            }
            public override void ApplyRenderInfo(PdfCanvasRenderer state, PdfArray arr)
            {
                this.PositionHorizontalText(state, arr);
            }
        }

        /// <summary>
        /// Vertical CFF renderer, using the per-glyph offsets that vertical positioning fills.
        /// </summary>
        private protected class VerticalCffGlyphs : CffGlyphBase
        {
            public VerticalCffGlyphs(Font f, CffTable tb) : base(f, tb)
            {
            }
            public override void DrawGlyph(GcGraphics g, int position, System.Drawing.Color color, Matrix3x2 tm)
            {
                g.DrawVertGlyphs(CffData, glyphIndexes, widths, xOffsets, yOffsets, unicodes, position, color, tm);
            }
            public override void AppendPath(IPath path, int position)
            {
                GlyphsRenderer.BuildVertGlyphsPath(path, CffData, glyphIndexes, widths, xOffsets, yOffsets, position);
            }
            public override void ApplyRenderInfo(PdfCanvasRenderer state, PdfArray arr)
            {
                this.PositionVerticalText(state, arr);
            }
        }
        /// <summary>
        /// Create a native font from this font.
        /// </summary>
        public override GrapeCity.Documents.Text.Font? CreateNativeFont()
        {
            // Null when there is no descendant font.
            return DescendantFont?.GetNativeFont();
        }

        public override FontDescriptor? GetFontDescriptor()
        {
            // The descriptor belongs to the descendant, since a Type0 dictionary carries none
            // itself.
            return DescendantFont?.Descriptor;
        }

        /// <summary>
        /// Lazily read once like DescendantFont. The setter marks the value as parsed and also
        /// writes it to the Encoding entry.
        /// </summary>
        internal CMapWrapper? EncodingCMap
        {
            get
            {
                if (!EncodingParsed)
                {
                    EncodingParsed = true;
                    encodeCMap = PdfResolveHelpers.GetDictWrapperInline<CMapWrapper, IPdfObject>(m_PdfObject, PdfName.Std.Encoding, null, CMapWrapper.Create);
                }
                return encodeCMap;
            }
            set
            {
                EncodingParsed = true;
                encodeCMap = value;
                m_PdfObject.Set(PdfName.Std.Encoding, value);
            }
        }
        internal override bool UsesVerticalLayout
        {
            get
            {
                // Vertical layout follows only the encoding CMap; with no encoding the font is
                // laid out horizontally.
                return EncodingCMap != null && EncodingCMap.IsVertical;
            }
        }

        /// <summary>
        /// The embedded program is stored on the descendant font.
        /// </summary>
        internal override EmbeddedFont? FontFile
        {
            get
            {
                return DescendantFont?.EmbeddedFontProgram;
            }
            // Null with no descendant is a no-op; a non-null value with no descendant throws,
            // because there is nowhere to store it.
            set
            {
                var set = DescendantFont;
                if (value == null)
                {
                    if (set == null)
                    {
                        return;
                    }
                    set.EmbeddedFontProgram = null;
                    return;
                }
                if (set == null)
                {
                    throw new InvalidOperationException();
                }
                set.EmbeddedFontProgram = value;
            }
        }

        /// <summary>
        /// Returns early when there is nothing embedded or no descendant. Otherwise the descendant
        /// is reassigned from the native font, and its BaseFont is copied here so both dictionaries
        /// carry the same name.
        /// </summary>
        public override void RemoveEmbeddedData(EldeRaDocument doc)
        {
            if (FontFile == null)
            {
                return;
            }
            var fnt = DescendantFont;
            if (fnt == null)
            {
                return;
            }
            fnt.AssignFromNativeFont(doc, this);
            BaseFont = fnt.BaseFont;
        }
        private CMapWrapper? encodeCMap;

        /// <summary>
        /// Unlike ComputeGlyph, the width stays in thousandths. The method returns true whenever a
        /// descendant exists, even for an unmapped code, which then uses CID 0's width or
        /// defaultWidth.
        /// </summary>
        internal override bool TryGetWidth(uint code, out float width)
        {
            var cidFont = DescendantFont;
            if (cidFont == null)
            {
                width = 0;
                return false;
            }
            var pdfCode = GetPdfCode(code);
            var metrics = cidFont.GetMetrics();
            if (!metrics.widths.TryGetValue(pdfCode, out width))
            {
                width = metrics.defaultWidth;
            }
            return true;
        }

        /// <summary>
        /// Decodes one code from the string at ptr. byteLength is the number of bytes consumed; for
        /// example, ptr moving from 4 to 6 gives 2.
        /// </summary>
        internal override bool TryReadCode(PdfString code, ref int ptr, out uint pdfCode, out int byteLength)
        {
            var e = EncodingCMap;
            if (e == null)
            {
                // Without an encoding CMap nothing is consumed and decoding stops.
                pdfCode = 0;
                byteLength = 0;
                return false;
            }
            var idx = ptr;
            var res = e.TryDecode(code, ref ptr, out pdfCode);
            byteLength = ptr - idx;
            return res;
        }
        public override bool TryGetUnicode(uint pdfCode, out string? unicode)
        {
            // Supplies both the raw code for ToUnicode and its CID for the UCS2 tables.
            return TryMapUnicode(pdfCode, GetPdfCode(pdfCode), out unicode);
        }
        /// <summary>
        /// Reverse of TryMapUnicode with the same table choice: ToUnicode first, then a UCS2 CMap
        /// named from the descendant's collection or from the encoding table. The returned code and
        /// length come from whichever table matched.
        /// </summary>
        public override bool TryGetPdfCode(string unicode, out uint pdfCode, out int pdfCodeLength)
        {
            //Method 1 : Use CMap
            if (ToUnicode is { } toUnicode && toUnicode.TryEncode(unicode, out pdfCode, out pdfCodeLength))
            {
                return true;
            }
            //Method 2 : Use CMap table
            var encCMap = EncodingCMap;
            var encodeCMapTable = encCMap?.GetCMapTable();
            if (encodeCMapTable is null || !encodeCMapTable.IsPredefined || encodeCMapTable.CMapName == PdfName.Std.IdentityH || encodeCMapTable.CMapName == PdfName.Std.IdentityV)
            {
                var ord = DescendantFont!.GetMetrics().systemInfo;
                var encoding = @$"{ord.Registry}-{ord.Ordering}";
                if (encoding != "Adobe-GB1"
                 && encoding != "Adobe-CNS1"
                 && encoding != "Adobe-Japan1"
                 && encoding != "Adobe-Korea1")
                {
                    pdfCode = 0;
                    pdfCodeLength = 0;
                    return false;
                }
                encoding += "-UCS2";
                var tb_ps = CMapTable.GetCached(new PdfName(encoding));
                if (tb_ps is not null && tb_ps.TryGetCode(unicode, out pdfCode, out pdfCodeLength))
                {
                    return true;
                }
            }
            else
            {
                // As in TryMapUnicode, a predefined CMap without UseName or Ordering has no UCS2
                // table to search.
                if (string.IsNullOrEmpty(encodeCMapTable.UseName) || string.IsNullOrEmpty(encodeCMapTable.Ordering))
                {
                    pdfCode = 0;
                    pdfCodeLength = 0;
                    return false;
                }

                var ordering = $"{encodeCMapTable.UseName}-{encodeCMapTable.Ordering}-UCS2";
                var tb = CMapTable.GetCached(new PdfName(ordering));
                if (tb is not null && tb.TryGetCode(unicode, out pdfCode, out pdfCodeLength))
                {
                    return true;
                }
            }
            pdfCode = 0;
            pdfCodeLength = 0;
            return false;
        }
    }
}
