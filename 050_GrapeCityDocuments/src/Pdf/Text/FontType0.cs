/*
 * Wraps a PDF composite (Type0) font dictionary. The Encoding entry and the first element of
 * DescendantFonts are each read on first access, and a bit in m_PdfFlags records that the read
 * happened so it runs once. TryGetUnicode and TryGetPdfCode try z_ first. If that fails, they use
 * a predefined "-UCS2" CMap, named from the descendant's CID info or from the encoding table. bx
 * picks the renderer in this order: a matching font handler, then an embedded CFF or TrueType
 * program, then TrueTypeRenderer. The nested renderers share CidRendererBase, which fills per-code
 * metrics and walks text arrays to fill the per-glyph buffers and advance the pen.
 */
using System;
using GrapeCity.Documents.Core;
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Text.CMap;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.Pdf.Text
{
    public partial class FontType0 : Font
    {
        /// <summary>
        /// Bit in m_PdfFlags set once the Encoding entry has been read, even when the read found
        /// nothing.
        /// </summary>
        private protected const int c_flgEncodingParsed = 0x4;
        /// <summary>
        /// Bit in m_PdfFlags set once DescendantFonts has been read; it works the same way as the
        /// encoding bit.
        /// </summary>
        private protected const int c_flgDescendantFontParsed = 0x8;
        /// <summary>
        /// Hides the base constant and holds the highest bit used at this level, 0x8.
        /// </summary>
        private protected new const int c_flgMax = 0x8;
        /// <summary>
        /// Goes through the Encoding property, so reading this table triggers the lazy parse, and
        /// it yields null when the font has no encoding.
        /// </summary>
        public CMapTable EncodingTable { get => Encoding?.cu(); }
        private PdfEncoding m_Encoding;
        internal PdfEncoding Encoding // must access only through this property for parsing the actual object, otherwise the encoding will always be null
        {
            get
            {
                if (!EncodingParsed)
                {
                    // The flag is set before resolving, so a missing or unresolvable entry caches
                    // null and is not looked up again on every call.
                    EncodingParsed = true;
                    m_Encoding = GrapeCity.Documents.OpenType.PdfResolveHelpers.GetDictObjectInline<PdfEncoding, IPdfObject>(m_PdfObject, PdfName.Std.Encoding, null, PdfEncoding.a);
                }
                return m_Encoding;
            }
            set
            {
                // Marking the entry as parsed stops a later get from replacing the assigned value
                // with whatever the dictionary held before.
                EncodingParsed = true;
                m_Encoding = value;
                // The dictionary is updated too, so the cached field and the written PDF object
                // stay in step.
                m_PdfObject.Set(PdfName.Std.Encoding, (IPdfObject)value);
            }
        }

        /// <summary>
        /// A font with no encoding is always treated as horizontal.
        /// </summary>
        internal override bool IsVertical { get { return Encoding != null && Encoding.a; } }
        /// <summary>
        /// Embedding is judged only by the descendant font; without one the font counts as not
        /// embedded.
        /// </summary>
        public override bool IsEmbedded => DescendantFont != null ? DescendantFont.IsEmbedded : false;

        internal FontType0(IPdfDict pdfDict) : base(pdfDict)
        {
        }

        /// <summary>
        /// A new font starts with only Type /Font and Subtype /Type0; Encoding and DescendantFonts
        /// must be assigned afterwards.
        /// </summary>
        internal FontType0() : this(new PdfDictObject())
        {
            m_PdfObject.Set(PdfName.Std.Type, PdfName.Std.Font);
            m_PdfObject.Set(PdfName.Std.Subtype, PdfName.Std.Type0);
        }

        /// <summary>
        /// Does nothing unless there is font file data and a descendant font. Otherwise it hands
        /// the work to dfont.c and then copies the descendant's BaseFont onto this font.
        /// </summary>
        public override void RemoveEmbeddedData(EldeRaDocument doc)
        {
            if (FontFileData == null)
                return;
            var dfont = DescendantFont;
            if (dfont == null)
                return;
            dfont.c(doc, this);
            this.BaseFont = dfont.BaseFont;
        }

        /// <summary>
        /// Translates a raw PDF code through the encoding into the code used as the key for widths,
        /// vertical metrics and Unicode lookup. When there is no encoding or enc.e finds no entry,
        /// the result is 0.
        /// </summary>
        private uint GetLowByte(uint pdfCode)
        {
            PdfEncoding enc = Encoding;
            if (enc == null || !enc.e(pdfCode, out uint code))
            {
                code = 0;
            }
            return code;
        }

        /// <summary>
        /// highByte is the raw code and lowByte is the code mapped by GetLowByte. z_ is consulted
        /// with the raw code, while the UCS2 CMaps are consulted with the mapped code.
        /// </summary>
        private bool TryGetUnicode(uint highByte, uint lowByte, out string unicode)
        {
            if (z_ != null && z_.d(highByte, out unicode))
                return true;
            CMapTable encTable = Encoding?.cu();
            // If the encoding is absent, is not a predefined CMap, or is Identity-H or Identity-V,
            // its own name says nothing about the character collection, so the collection is taken
            // from the descendant font instead.
            if (encTable == null || !encTable.IsPredefined || encTable.e == PdfName.Std.IdentityH || encTable.e == PdfName.Std.IdentityV)
            {
                var cidInfo = DescendantFont.b().ard;
                // For example, arj "Adobe" and d "Japan1" give "Adobe-Japan1", which passes the
                // check below and loads the CMap "Adobe-Japan1-UCS2".
                string ordering = cidInfo.arj + "-" + cidInfo.d;
                // Only these four collections have UCS2 CMaps tried here; any other collection
                // yields no Unicode.
                if (ordering != "Adobe-GB1" && ordering != "Adobe-CNS1" && ordering != "Adobe-Japan1" && ordering != "Adobe-Korea1")
                {
                    unicode = null;
                    return false;
                }
                CMapTable cMap2 = CMapTable.a(new PdfName(ordering + "-UCS2"));
                if (cMap2 != null && cMap2.cq(lowByte, out unicode))
                    return true;
                unicode = null;
                return false;
            }
            // Both name parts of the predefined encoding must be non-empty, otherwise no CMap name
            // can be built.
            if (string.IsNullOrEmpty(encTable.ar) || string.IsNullOrEmpty(encTable.@as))
            {
                unicode = null;
                return false;
            }
            // With ar "Adobe" and @as "GB1", this produces the CMap name "Adobe-GB1-UCS2".
            string name = string.Format("{0}-{1}-UCS2", encTable.ar, encTable.@as);
            CMapTable cMap = CMapTable.a(new PdfName(name));
            if (cMap != null && cMap.cq(lowByte, out unicode))
                return true;
            unicode = null;
            return false;
        }

        private bool EncodingParsed
        {
            get { return (m_PdfFlags & c_flgEncodingParsed) != 0; }
            set { BitFlags.f(ref m_PdfFlags, c_flgEncodingParsed, value); }
        }

        private bool DescendantFontParsed
        {
            get { return (m_PdfFlags & c_flgDescendantFontParsed) != 0; }
            set { BitFlags.f(ref m_PdfFlags, c_flgDescendantFontParsed, value); }
        }

        CIDFont m_DescendantFont;
        /// <summary>
        /// Only element 0 of the DescendantFonts array is ever used. A missing array caches null,
        /// and the next read returns that cached null without checking again.
        /// </summary>
        public CIDFont DescendantFont
        {
            get
            {
                if (!DescendantFontParsed)
                {
                    DescendantFontParsed = true;
                    if (m_PdfObject.TryGet<IPdfArray>(PdfName.Std.DescendantFonts, out var arr, true))
                    {
                        m_DescendantFont = GrapeCity.Documents.OpenType.PdfResolveHelpers.GetArrayObjectInline<CIDFont, IPdfDict>(arr, 0, null, CIDFont.a);
                    }
                    else
                    {
                        m_DescendantFont = null;
                    }
                }
                return m_DescendantFont;
            }
            internal set
            {
                DescendantFontParsed = true;
                m_DescendantFont = value;
                // Assigning null removes the whole DescendantFonts entry rather than leaving an
                // empty array.
                if (value == null)
                {
                    m_PdfObject.Remove(PdfName.Std.DescendantFonts);
                    return;
                }
                // change the object in descendant fonts
                if (!m_PdfObject.TryGet<IPdfArray>(PdfName.Std.DescendantFonts, out var arr, true))
                {
                    arr = new PdfArray();
                    m_PdfObject.Set(PdfName.Std.DescendantFonts, arr);
                }
                // Only slot 0 is replaced, so any further elements in an existing array are kept.
                if (arr.Count() >= 1)
                {
                    arr.Set(0, value);
                }
                else
                {
                    arr.Add(value);
                }
            }
        }

        #region FontData

        /// <summary>
        /// Returns null when there is no descendant font.
        /// </summary>
        public override GrapeCity.Documents.Text.Font CreateNativeFont()
        {
            var dfont = DescendantFont;
            return dfont?.GetNativeFont();
        }

        public override FontDescriptor GetFontDescriptor()
        {
            return DescendantFont?.Descriptor;
        }

        /// <summary>
        /// Both the raw code and its encoding-mapped form are passed, because the lookup stages key
        /// on different codes.
        /// </summary>
        public override bool TryGetUnicode(uint pdfCode, out string unicode)
        {
            uint lowByte = GetLowByte(pdfCode);
            return this.TryGetUnicode(pdfCode, lowByte, out unicode);
        }

        /// <summary>
        /// Runs the same three-stage lookup as TryGetUnicode, but in the text-to-code direction.
        /// Every failure path sets both pdfCode and pdfCodeLength to 0.
        /// </summary>
        public override bool TryGetPdfCode(string unicode, out uint pdfCode, out int pdfCodeLength)
        {
            if (z_ != null && z_.c(unicode, out pdfCode, out pdfCodeLength))
                return true;
            CMapTable encTable = Encoding?.cu();
            if (encTable == null || !encTable.IsPredefined || encTable.e == PdfName.Std.IdentityH || encTable.e == PdfName.Std.IdentityV)
            {
                var cidInfo = DescendantFont.b().ard;
                string ordering = cidInfo.arj + "-" + cidInfo.d;
                // The same four collections are accepted here as in the Unicode direction.
                if (ordering != "Adobe-GB1" && ordering != "Adobe-CNS1" && ordering != "Adobe-Japan1" && ordering != "Adobe-Korea1")
                {
                    pdfCode = 0;
                    pdfCodeLength = 0;
                    return false;
                }
                CMapTable cMap2 = CMapTable.a(new PdfName(ordering + "-UCS2"));
                if (cMap2 != null && cMap2.cp(unicode, out pdfCode, out pdfCodeLength))
                    return true;
                pdfCode = 0;
                pdfCodeLength = 0;
                return false;
            }
            if (string.IsNullOrEmpty(encTable.ar) || string.IsNullOrEmpty(encTable.@as))
            {
                pdfCode = 0;
                pdfCodeLength = 0;
                return false;
            }
            string name = string.Format("{0}-{1}-UCS2", encTable.ar, encTable.@as);
            CMapTable cMap = CMapTable.a(new PdfName(name));
            if (cMap != null && cMap.cp(unicode, out pdfCode, out pdfCodeLength))
                return true;
            pdfCode = 0;
            pdfCodeLength = 0;
            return false;
        }

        /// <summary>
        /// Returns false with width 0 only when there is no descendant. Otherwise it always returns
        /// true, using the entry in cid.d for the mapped code or falling back to cid.are.
        /// </summary>
        internal override bool bv(uint pdfCode, out float width)
        {
            var dfont = DescendantFont;
            if (dfont == null)
            {
                width = 0;
                return false;
            }
            uint lowByte = GetLowByte(pdfCode);
            var cid = dfont.b();
            if (!cid.d.TryGetValue(lowByte, out width))
                width = cid.are;
            return true;
        }

        /// <summary>
        /// Reads one code from str starting at index and advances index past it. bytes is the
        /// distance moved, so an index going from 4 to 6 gives bytes = 2. Without an encoding,
        /// nothing is consumed and the method returns false.
        /// </summary>
        internal override bool bw(PdfString str, ref int index, out uint code, out int bytes)
        {
            PdfEncoding encoding = Encoding;
            if (encoding == null)
            {
                code = 0;
                bytes = 0;
                return false;
            }
            int old = index;
            bool success = encoding.b(str, ref index, out code);
            bytes = index - old;
            return success;
        }

        /// <summary>
        /// The font file data lives on the descendant font's x_, so this property has no storage of
        /// its own.
        /// </summary>
        internal override FontWrapperBase FontFileData
        {
            get
            {
                return DescendantFont?.x_;
            }

            set
            {
                var df = DescendantFont;
                // Clearing the data with no descendant is a no-op.
                if (value == null)
                {
                    if (df == null)
                        return;
                    df.x_ = null;
                }
                else
                {
                    // Setting data requires a descendant font to hold it.
                    if (df == null)
                        throw new InvalidOperationException();
                    df.x_ = value;
                }
            }
        }

        #endregion FontData

        #region Font

        private protected override PdfWrapperBase at(MergeDocumentsData pdfObject)
        {
            return new FontType0(null);
        }

        /// <summary>
        /// Tries three sources in order: the document's font handler, the descendant's embedded
        /// font program, and finally TrueTypeRenderer over e(doc, true). In each case IsVertical
        /// picks the vertical or horizontal variant.
        /// </summary>
        private protected override FontRendererBase bx(EldeRaDocument doc)
        {
            var dfont = DescendantFont;
            FontHandler fh = doc.FindFontHandler(this);
            if (fh != null)
            {
                // The handler's CFF data is reused only for a CIDFontType0 whose wrapper is a
                // CidFontRenderer with a Cff. Every other handler case renders through fh.Font as
                // TrueType.
                if (dfont is CIDFontType0)
                {
                    var cidRenderer = fh.Wrapper as CidFontRenderer;
                    if (cidRenderer?.Cff != null)
                    {
                        if (!IsVertical)
                            return new HorizontalCffRenderer(this, cidRenderer.Cff);
                        return new VerticalCffRenderer(this, cidRenderer.Cff);
                    }
                }
                if (!IsVertical)
                    return new HorizontalTrueTypeRenderer(this, fh.Font);
                return new VerticalTrueTypeRenderer(this, fh.Font);
            }
            var descriptor = dfont?.Descriptor;
            if (descriptor != null)
            {
                // fontFile is taken from descriptor.d and is used in both branches below.
                FontWrapperBase fontFile = descriptor.d;
                if (dfont is CIDFontType0)
                {
                    // Only a font file with Subtype CIDFontType0C is read as CFF; a CIDFontType0
                    // with any other subtype drops to the final renderer.
                    if (fontFile != null && fontFile.Subtype == PdfName.Std.CIDFontType0C)
                    {
                        try
                        {
                            CffTable cff = fontFile.ReadCffTable();
                            if (cff != null)
                            {
                                if (!IsVertical)
                                    return new HorizontalCffRenderer(this, cff);
                                return new VerticalCffRenderer(this, cff);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Read failures are logged with the object id and not rethrown, so
                            // drawing continues with the final renderer.
                            EldeRaDocument.ParserLog?.AddItem(new LogEntryException(LogEntrySeverity.Error, string.Format("Failed to load embedded CFF font, PDF Font Object: {0}", ObjID), ex));
                        }
                    }
                }
                else if (dfont is CIDFontType2 cidType2)
                {
                    if (fontFile != null)
                    {
                        try
                        {
                            var nativeFont = fontFile.LoadFont();
                            nativeFont.Tag = new FontTag() { a = cidType2.BaseFont };
                            if (nativeFont != null)
                            {
                                if (!IsVertical)
                                    return new HorizontalTrueTypeRenderer(this, nativeFont);
                                return new VerticalTrueTypeRenderer(this, nativeFont);
                            }
                        }
                        catch (Exception ex)
                        {
                            // As with the CFF branch, a load failure is logged and the final
                            // renderer is used instead.
                            EldeRaDocument.ParserLog?.AddItem(new LogEntryException(LogEntrySeverity.Error, string.Format("Failed to load embedded TTF font, PDF Font Object: {0}", ObjID), ex));
                        }
                    }
                }
            }
            // Reached when no handler exists, there is no descriptor or usable font file, or
            // loading threw.
            return new TrueTypeRenderer(this, e(doc, true));
        }
        #endregion Font

        #region Code Parser

        /// <summary>
        /// Holds the per-code metric logic and the array walkers shared by all Type0 renderers.
        /// Subclasses choose the direction and supply the drawing and glyph-index steps.
        /// </summary>
        private protected abstract class CidRendererBase : FontRendererBase
        {
            public CidRendererBase(Font a) : base(a)
            {
            }

            /// <summary>
            /// Builds the per-code record for raw code a. Widths and vertical metrics are looked up
            /// by the mapped code p.i and divided by 1000, so a width of 600 becomes 0.6. Without a
            /// descendant font, these metrics stay at their defaults.
            /// </summary>
            protected override GlyphInfo2 by(uint a, int b)
            {
                var ft = (FontType0)arm;
                GlyphInfo2 p = new GlyphInfo2();
                p.ark = a;
                p.i = ft.GetLowByte(a);
                var dfont = ft.DescendantFont;
                if (dfont != null)
                {
                    var cid = dfont.b();
                    if (!cid.d.TryGetValue(p.i, out p.d))
                    {
                        p.d = cid.are / 1000f;
                    }
                    else
                    {
                        p.d /= 1000;
                    }
                    // A code missing from cid.arf falls back to metrics built from cid.e with 500
                    // as the middle value.
                    if (!cid.arf.TryGetValue(p.i, out var vmt))
                    {
                        vmt = new CIDFont.VerticalMetrics(cid.e.a, 500, cid.e.b);
                    }
                    p.f = vmt.a / 1000;
                    p.g = vmt.b / 1000;
                    p.h = vmt.c / 1000;
                }
                if (ft.TryGetUnicode(a, p.i, out p.c))
                {
                    // Word spacing applies only when b is 1 and the code decodes to exactly one
                    // space character.
                    p.e = b == 1 && !string.IsNullOrEmpty(p.c) && p.c.Length == 1 && p.c[0] == ' ';
                }
                else
                {
                    p.c = null;
                }
                return p;
            }

            protected abstract void DrawVertical(PdfCanvasRenderer a, int b);
            protected abstract void DrawHorizontal(PdfCanvasRenderer a, int b);

            /// <summary>
            /// Character and word spacing are divided by the font size so they add directly to
            /// per-glyph values. For example, a spacing of 2 at size 10 contributes 0.2 per glyph.
            /// Strings are decoded glyph by glyph into the buffers, numbers adjust the preceding
            /// glyph, and the pen then moves by the summed advance.
            /// </summary>
            protected void ShowVertical(PdfCanvasRenderer tfd, PdfArray arr)
            {
                float fontSize = tfd.d.bn;
                float cCharOff = (float)tfd.d.bo / fontSize;
                float cWordOff = (float)tfd.d.bp / fontSize;
                tfd.m(arr, out int idx);
                int htWidth = FontRendererBase.h(arr, idx);
                i(htWidth);
                int gCount = 0;
                float wordWidth = 0;
                for (; idx < arr.Count; idx++)
                {
                    if (arr.TryGet(idx, out PdfString str, false))
                    {
                        GlyphInfo2 state = new GlyphInfo2();
                        int index = 0;
                        // arm.d decodes one glyph at a time from the string until it reports no
                        // more codes.
                        while (this.arm.d(str, ref index, out state))
                        {
                            arn[gCount] = state.j;
                            // The vertical advance starts from the negated state.f, unlike the
                            // horizontal walker, which uses the width in state.d.
                            float off = -state.f + cCharOff;
                            if (state.e)
                            {
                                off += cWordOff;
                            }
                            arp[gCount] = off;
                            aro[gCount] = state.c;
                            arq[gCount] = state.g;
                            this.arr[gCount] = state.h;
                            wordWidth += off;
                            gCount++;
                        }
                    }
                    else if (arr.TryGetFloat(idx, out var adjust, true))
                    {
                        // In this direction, a numeric entry is added to the previous glyph's
                        // offset after scaling by 1/1000, without negation.
                        adjust /= 1000;
                        arp[gCount - 1] += adjust;
                        wordWidth += adjust;
                    }
                }
                // Invisible text is not drawn, but the pen still advances by the full measured
                // amount.
                if (tfd.d.bs != TextRenderingMode.Invisible)
                    this.DrawVertical(tfd, gCount);
                tfd.io(-wordWidth * fontSize);
            }

            /// <summary>
            /// Works like ShowVertical but uses widths as advances and negates numeric entries. It
            /// also omits the two vertical-only buffers arq and arr.
            /// </summary>
            protected void ShowHorizontal(PdfCanvasRenderer tfd, PdfArray arr)
            {
                float fontSize = tfd.d.bn;
                float cCharOff = (float)tfd.d.bo / fontSize;
                float cWordOff = (float)tfd.d.bp / fontSize;
                tfd.l(arr, out int idx);
                int htWidth = FontRendererBase.h(arr, idx);
                i(htWidth);
                int gCount = 0;
                float wordWidth = 0;

                for (; idx < arr.Count; idx++)
                {
                    if (arr.TryGet(idx, out PdfString str, false))
                    {
                        GlyphInfo2 state = new GlyphInfo2();
                        int index = 0;
                        while (this.arm.d(str, ref index, out state))
                        {
                            arn[gCount] = state.j;
                            float off = state.d + cCharOff;
                            if (state.e)
                            {
                                off += cWordOff;
                            }
                            arp[gCount] = off;
                            aro[gCount] = state.c;
                            wordWidth += off;
                            gCount++;
                        }
                    }
                    else if (arr.TryGetFloat(idx, out var adjust, true))
                    {
                        // An entry of 250 becomes -0.25, which pulls the next glyph back by a
                        // quarter of the font size.
                        adjust = -adjust / 1000;
                        arp[gCount - 1] += adjust;
                        wordWidth += adjust;
                    }
                }
                if (tfd.d.bs != TextRenderingMode.Invisible)
                    this.DrawHorizontal(tfd, gCount);
                // The advance is scaled by the font size and by tfd.d.bq as a percentage; for
                // example, wordWidth 1.5 at size 10 with bq 100 moves the pen by 15.
                tfd.@in(wordWidth * fontSize * (float)tfd.d.bq / 100);
            }
        }

        private protected partial class TrueTypeRenderer : CidRendererBase
        {
            public readonly Documents.Text.Font TextFont;
            Documents.Text.FontTables Tables;

            /// <summary>
            /// Used when no embedded program was usable, so glyphs are chosen by character rather
            /// than by CID.
            /// </summary>
            protected override GlyphInfo2 by(uint a, int b)
            {
                GlyphInfo2 p = base.by(a, b);
                // With no Unicode, the raw code itself is tried as the glyph index if Tables.bp
                // has an entry there; otherwise the space glyph is used.
                if (string.IsNullOrEmpty(p.c))
                {
                    if (Tables.bp != null && a < Tables.bp.g.Length && Tables.bp.g[a] != null)
                        p.j = (ushort)a;
                    else
                        p.j = Tables.MapChar(' ');
                }
                else
                {
                    // Only text that splits into exactly one code point is mapped; anything
                    // longer, or a failed split, falls back to glyph 0.
                    int[] codeArr = BitFlags.bx(p.c);
                    if (codeArr != null && codeArr.Length == 1)
                        p.j = Tables.MapChar(codeArr[0]);
                    else
                        p.j = 0;
                }
                // Font-unit metrics are divided by UnitsPerEm, so an advance of 1024 in a
                // 2048-unit font becomes 0.5.
                p.k = (float)Tables.GetGlyphWidth(p.j) / TextFont.UnitsPerEm;
                p.l = (float)Tables.GetGlyphHeight(p.j) / TextFont.UnitsPerEm;
                // The ratio of the PDF width to the font's own width is passed on. For example, a
                // PDF width of 0.6 against a glyph width of 0.5 gives 1.2.
                p.m = d(Tables.bp, p.j, TextFont.UnitsPerEm, p.d / p.k);
                return p;
            }

            protected override void DrawHorizontal(PdfCanvasRenderer a, int b)
            {
                this.l(a, TextFont, b);
            }

            protected override void DrawVertical(PdfCanvasRenderer a, int b)
            {
                this.j(a, TextFont, b);
            }

            /// <summary>
            /// Unlike the embedded renderers, this one checks the direction on every call instead
            /// of fixing it by type.
            /// </summary>
            public override void ca(PdfCanvasRenderer tfd, PdfArray arr)
            {
                if (this.arm.IsVertical)
                    base.ShowVertical(tfd, arr);
                else
                    base.ShowHorizontal(tfd, arr);
            }

            public override bool ao { get { return true; } }
        }

        private protected abstract partial class EmbeddedTrueTypeRenderer : CidRendererBase
        {
            public readonly Documents.Text.Font TextFont;
            protected FontTables Tables;

            public override void bz(out float ascent, out float descent, out float avgCharWidth)
            {
                // The Pdf-suffixed ascent and descent are divided by 1000, while the average width
                // is divided by UnitsPerEm.
                ascent = (float)TextFont.AscentPdf / 1000;
                descent = (float)TextFont.DescentPdf / 1000;
                avgCharWidth = (float)TextFont.AvgCharWidth / TextFont.UnitsPerEm;
            }

            /// <summary>
            /// For a CIDFontType2 with a CID-to-RENREVO map, the CID is translated through it.
            /// Otherwise the CID is used directly as the glyph index.
            /// </summary>
            protected ushort GetGlyphIndex(GlyphInfo2 a)
            {
                var ct = ((FontType0)this.arm).DescendantFont as CIDFontType2;
                if (ct == null)
                    return (ushort)a.i;
                if (ct.a == null)
                    return (ushort)a.i;
                return ct.a.bq(a.i);
            }

            protected override GlyphInfo2 by(uint a, int b)
            {
                GlyphInfo2 p = base.by(a, b);
                p.j = GetGlyphIndex(p);
                p.k = (float)Tables.GetGlyphWidth(p.j) / TextFont.UnitsPerEm;
                p.l = (float)Tables.GetGlyphHeight(p.j) / TextFont.UnitsPerEm;
                // When Tables.bp is present, metrics come from it with a scale of 1, since the
                // embedded font's widths are used as they are. Otherwise they come from Tables.av.
                if (Tables.bp != null)
                {
                    p.m = d(Tables.bp, p.j, TextFont.UnitsPerEm, 1f);
                }
                else
                {
                    p.m = e(Tables.av, p.j);
                }
                return p;
            }

            protected override void DrawVertical(PdfCanvasRenderer a, int b)
            {
                // Drawing follows the same Tables.bp / Tables.av split as the metrics in by, so
                // both always use the same source.
                if (Tables.bp != null)
                {
                    base.j(a, TextFont, b);
                }
                else
                {
                    k(a, Tables.av, b);
                }
            }

            protected override void DrawHorizontal(PdfCanvasRenderer a, int b)
            {
                if (Tables.bp != null)
                {
                    base.l(a, TextFont, b);
                }
                else
                {
                    base.m(a, Tables.av, b);
                }
            }
        }

        /// <summary>
        /// The direction is fixed by the renderer type chosen in bx, so ca never checks IsVertical.
        /// </summary>
        private protected class VerticalTrueTypeRenderer : EmbeddedTrueTypeRenderer
        {
            public VerticalTrueTypeRenderer(Font a, Documents.Text.Font b) : base(a, b)
            {
            }

            public override void ca(PdfCanvasRenderer tfd, PdfArray arr)
            {
                base.ShowVertical(tfd, arr);
            }
        }

        private protected class HorizontalTrueTypeRenderer : EmbeddedTrueTypeRenderer
        {
            public HorizontalTrueTypeRenderer(Font a, Documents.Text.Font b) : base(a, b)
            {
            }

            public override void ca(PdfCanvasRenderer tfd, PdfArray arr)
            {
                base.ShowHorizontal(tfd, arr);
            }
        }

        /// <summary>
        /// Renders from parsed CFF data, computing art from that data once in the constructor.
        /// </summary>
        private protected abstract class CffRendererBase : CidRendererBase
        {
            public readonly CffTable Data;

            public CffRendererBase(Font a, CffTable b) : base(a)
            {
                Data = b;
                art = FontRendererBase.b(Data);
            }

            protected ushort GetGlyphIndex(GlyphInfo2 a)
            {
                // In a CID-keyed CFF the CID must be mapped to a glyph index, and a CID that
                // cannot be mapped yields whatever TryGetRENREVO leaves in the out value. A name-keyed
                // CFF indexes glyphs directly by the code.
                if (Data.IsCIDFont)
                {
                    Data.TryGetRENREVO((ushort)a.i, out var renrevo);
                    return renrevo;
                }
                else
                {
                    return (ushort)a.i;
                }
            }

            protected override GlyphInfo2 by(uint a, int b)
            {
                GlyphInfo2 p = base.by(a, b);
                p.j = GetGlyphIndex(p);
                // The CFF path leaves the k and l metrics at 0 and relies on the value built from
                // the CFF data.
                p.k = 0;
                p.l = 0;
                p.m = e(Data, p.j);
                return p;
            }

            protected override void DrawVertical(PdfCanvasRenderer a, int b)
            {
                k(a, Data, b);
            }

            protected override void DrawHorizontal(PdfCanvasRenderer a, int b)
            {
                m(a, Data, b);
            }
        }

        /// <summary>
        /// Vertical counterpart of HorizontalCffRenderer, chosen in bx when IsVertical is true.
        /// </summary>
        private protected class VerticalCffRenderer : CffRendererBase
        {
            public VerticalCffRenderer(Font a, CffTable b) : base(a, b)
            {
            }

            public override void ca(PdfCanvasRenderer tfd, PdfArray arr)
            {
                base.ShowVertical(tfd, arr);
            }
        }

        /// <summary>
        /// Chosen in bx when IsVertical is false; it only routes ca to the horizontal walker.
        /// </summary>
        private protected class HorizontalCffRenderer : CffRendererBase
        {
            public HorizontalCffRenderer(Font a, CffTable b) : base(a, b)
            {
            }

            public override void ca(PdfCanvasRenderer tfd, PdfArray arr)
            {
                base.ShowHorizontal(tfd, arr);
            }
        }
        #endregion
    }
}
