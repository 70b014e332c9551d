/*
 * Serves PDF simple fonts, whose codes are single bytes. Widths, encoding and descriptor are read
 * lazily from the font dictionary, and each is guarded by a bit in m_PdfFlags so it is parsed
 * once. ParseWidthsIfRequired turns FirstChar, LastChar and Widths into a 256-entry table.
 * TryGetWidth2, TryGetWidth and TryAdjustGlyph read that table, and TryAdjustGlyph also writes
 * changes back into the dictionary. CreateRenderer wraps the resolved native font in
 * SimpleGlyphRun. Its ComputeGlyph combines TryGetUnicode, the font's cmap and the PDF widths, and
 * its ApplyRenderInfo walks a text array to fill the glyph, width and Unicode buffers that
 * DrawGlyph and AppendPath consume.
 */
using System;
using System.Drawing;
using System.Numerics;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.Pdf.Text
{
    /// <summary>
    /// Represents a simple PDF font; parts - FontType1, TrueType.
    /// <para>See Simple Fonts in PDF 32000-1:2008</para>
    /// </summary>
    internal class FontSimple : Font
    {
        #region types

        /// <summary>
        /// Renders a simple font through a native font's tables. Glyph ids come from mapping each
        /// code's Unicode text through the cmap, while advances prefer the PDF Widths over the
        /// font's own metrics. DrawGlyph and AppendPath read the glyphIndexes, widths and unicodes
        /// buffers that ApplyRenderInfo last filled.
        /// </summary>
        private protected class SimpleGlyphRun : FontRenderer
        {
            public GrapeCity.Documents.Text.Font SourceFont;
            private FontTables fontTables;

            public SimpleGlyphRun(FontSimple font, GrapeCity.Documents.Text.Font nativeFont)
            : base(font)
            {
                // Widths are parsed up front, so firstChar and pdfWidths are settled before any
                // glyph is computed.
                font.ParseWidthsIfRequired();
                this.SourceFont = nativeFont;
                // Only the tables this renderer reads are loaded: the metric tables, cmap for
                // MapChar and glyf for bounds.
                fontTables = nativeFont.CreateFontTables(TableTag.hmtx, TableTag.vmtx, TableTag.cmap, TableTag.glyf);
            }

            protected override RectangleF ComputeBounds()
                => GetTrueTypeBounds(fontTables.GlyfData, SourceFont.UnitsPerEm);

            protected override GlyphInfo2 ComputeGlyph(uint pdfCode, int length)
            {
                var font = (FontSimple)OwnerFont;
                var cgd = new GlyphInfo2();
                cgd.CharCode = pdfCode;

                // Only the low byte of the code is used, since simple font codes are one byte.
                // When neither ToUnicode nor Encoding yields text, the raw byte is turned into a
                // string.
                if (!font.TryGetUnicode((byte)pdfCode, out cgd.Unicode))
                {
                    cgd.Unicode = ToCharString((byte)pdfCode);
                }
                cgd.IsSpace = !string.IsNullOrEmpty(cgd.Unicode) && cgd.Unicode.Length == 1 && cgd.Unicode[0] == ' ';
                // A glyph id is looked up only when the Unicode text resolves to exactly one
                // value; multi-value or unresolved text uses glyph 0.
                var integerChars = BitFlags.GetIntegerChars(cgd.Unicode);
                if (integerChars != null && integerChars.Length == 1)
                {
                    cgd.GlyphId = fontTables.MapChar(integerChars[0]);
                }
                else
                {
                    cgd.GlyphId = 0;
                }
                // LeftBearing holds the font's own glyph width and RightBearing its glyph height,
                // both divided by UnitsPerEm into em units. For example, 1229 units in a 2048-unit
                // em gives about 0.6.
                var gw = fontTables.GetGlyphWidth(cgd.GlyphId);
                cgd.LeftBearing = (float)gw / SourceFont.UnitsPerEm;
                cgd.RightBearing = (float)fontTables.GetGlyphHeight(cgd.GlyphId) / SourceFont.UnitsPerEm;
                float w;
                // PDF widths are in thousandths of text space, so 600 becomes 0.6. Without a
                // Widths array the font's own width is used.
                if (font.TryGetWidth2(pdfCode, out w))
                {
                    cgd.Width = w / 1000f;
                }
                else
                {
                    cgd.Width = cgd.LeftBearing;
                }
                // acgw is the horizontal stretch from the font's width to the PDF width, and it
                // scales the glyph bounds. For example, a PDF width of 0.6 over a font width of
                // 0.5 gives 1.2. A zero font width yields 0 instead of dividing by zero.
                var acgw = gw == 0 ? 0 : cgd.Width / cgd.LeftBearing;
                cgd.GlyphBounds = GetTrueTypeGlyphBounds(fontTables.GlyfData, cgd.GlyphId, SourceFont.UnitsPerEm, acgw);
                return cgd;
            }

            public override void GetMetrics(out float asc, out float desc, out float height)
            {
                asc = SourceFont.AscentPdf / 1000f;
                desc = SourceFont.DescentPdf / 1000f;
                // height is taken from AvgCharWidth over UnitsPerEm, not from a vertical metric.
                height = (float)SourceFont.AvgCharWidth / SourceFont.UnitsPerEm;
            }

            public override void ApplyRenderInfo(PdfCanvasRenderer state, PdfArray text)
            {
                var gst = state.State;
                float tfs = gst.FontSize;
                // TextSpread and TextSkew are divided by the font size so they can be added to
                // glyph widths kept in unscaled units; the final shift multiplies by the size
                // again.
                float hScaling = gst.TextSpread / tfs;
                float tRiseAdj = gst.TextSkew / tfs;

                // find initial ts, and width: need to add this in first iteration
                state.AdjustHorizontalTj(text, out int i);
                // The buffers are sized from the count of codes from i onward, so k stays within
                // their capacity while each string byte adds one entry.
                int v = CountCodes(text, i);

                // chars
                EnsureCapacity(v);

                int k = 0;
                float w = 0;
                for (; i < text.Count; i++)
                {
                    if (text.TryGet(i, out PdfString s, false))
                    {
                        for (int j = 0; j < s.Count; j++)
                        {
                            var cgd = GetGlyph(s[j], 1);
                            glyphIndexes[k] = cgd.GlyphId;
                            // Each advance is the glyph width plus the scaled TextSpread, and
                            // spaces also get the scaled TextSkew. For example, width 0.5 with
                            // TextSpread 1 at size 10 gives 0.6.
                            float ho = cgd.Width + hScaling;
                            if (cgd.IsSpace)
                                ho += tRiseAdj;
                            widths[k] = ho;
                            unicodes[k] = cgd.Unicode;
                            w += ho;
                            k++;
                        }
                    }
                    else if (text.TryGetFloat(i, out float wr, true))
                    {
                        // horizontal only
                        wr = -wr / 1000;
                        // A number in the array is in thousandths of text space and pulls the next
                        // glyph left when positive. It is therefore negated and added to the
                        // preceding glyph's advance; for example, 250 reduces that advance by
                        // 0.25.
                        widths[k - 1] += wr;
                        w += wr;
                    }
                }
                // Invisible text is not painted, but the shift below still advances the text
                // position.
                if (gst.TextRenderingMode != TextRenderingMode.Invisible)
                    state.PaintGlyph(this, k);
                // The total advance is scaled back by the font size and the horizontal scaling
                // percent. For example, w of 2.5 at size 12 and 100% moves 30 units.
                state.ApplyHorizontalShift(w * tfs * gst.HorizontalScale / 100f);
            }

            public override void DrawGlyph(GcGraphics g, int mode, Color overridePaint, Matrix3x2 matrix)
            {
                g.DrawGlyphs(SourceFont, glyphIndexes, widths, unicodes, mode, overridePaint, matrix);
            }

            public override void AppendPath(IPath path, int mode)
            {
                GlyphsRenderer.BuildGlyphsPath(path, SourceFont, glyphIndexes, widths, mode);
            }

            public override bool HasVerticalMetrics => true;
        }

        #endregion


        /// <summary>
        /// Bits in m_PdfFlags mark which lazy parts have been read; c_flgMax names the highest bit
        /// used here.
        /// </summary>
        private protected const int 
            c_flgEncodingParsed = 1 << 2,    // encoding & differences/map are parsed
            c_flgDescriptorParsed = 1 << 3,  // the Descriptor object is read
            c_flgWidthsParsed = 1 << 4,      // the widths array is loaded
            c_flgMax = c_flgWidthsParsed << 0;

        private EncodingSource encoding;
        private FontDescriptor fontDescriptor;
        private float[] widths;         // widths for all codes, DefaultWidth where no info
        private IPdfArray pdfWidths;    // the original widths array, if any
        private int? firstChar;         // the original FirstChar, if any
        private int? lastChar;          // the original LastChar, if any

        internal FontSimple(IPdfDict dict) : base(dict)
        {}

        private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData cloneData)
            => new FontSimple(null);


        bool PdfFlagWidthsParsed
        {
            get => BitFlags.Test(m_PdfFlags, c_flgWidthsParsed);
            set => BitFlags.Set(ref m_PdfFlags, c_flgWidthsParsed, value);
        }

        // parses the Widths array from the PDF, so that we know the widths
        void ParseWidthsIfRequired()
        {
            // The flag is set before reading, so the parse runs once even when it rejects the
            // array, and later calls reuse the result.
            if (PdfFlagWidthsParsed)
                return;
            PdfFlagWidthsParsed = true;

            firstChar = m_PdfObject.GetInt(PdfName.Std.FirstChar, null);
            lastChar = m_PdfObject.GetInt(PdfName.Std.LastChar, null);
            pdfWidths = m_PdfObject.Get<IPdfArray>(PdfName.Std.Widths, true);

            // build the Widths array that is used at runtime for all codes from 0 to 255:
            widths = new float[256];
            // Codes outside the Widths range default to the descriptor's MissingWidth, or to 0
            // when there is no descriptor.
            float defaultWidth = Descriptor?.MissingWidth ?? 0;
            for (int i = 0; i < 256; i++)
                widths[i] = defaultWidth;
            // The array is accepted only if it covers exactly FirstChar through LastChar within
            // 0..255. For example, FirstChar 32 and LastChar 126 need 95 entries.
            var count = pdfWidths == null ? 0 : pdfWidths.Count();

            // check validity of the widths array: if invalid, discard
            if (pdfWidths != null && firstChar.HasValue && lastChar.HasValue
                && firstChar.Value >= 0 && lastChar.Value < widths.Length
                && count == lastChar.Value - firstChar.Value + 1)
            {
                // Entries that cannot be read as numbers fall back to the default width.
                int first = firstChar.Value;
                for (int i = 0; i < count; i++)
                    widths[i + first] = pdfWidths.GetFloat(i, defaultWidth);
            }
            else
            {
                // A warning is logged only when at least one of the three entries was present; a
                // font with none of them simply has no widths.
                if (lastChar.HasValue || firstChar.HasValue || count > 0)
                {
                    EldeRaDocument.ParserLog?.AddItem(new LogEntry(LogEntrySeverity.Warning,
                        "Invalid combination of FirstChar, LastChar and Widths."));
                }
                // Clearing these makes TryGetWidth2 report no widths, and makes TryAdjustGlyph
                // create a new array rather than edit the rejected one.
                firstChar = null;
                lastChar = null;
                pdfWidths = null;
            }
        }
        private protected override FontRenderer CreateRenderer(EldeRaDocument doc)
        {
            // ResolveFont supplies the native font whose cmap, metrics and outlines the renderer
            // uses.
            var nativeFont = ResolveFont(doc, true);
            return new SimpleGlyphRun(this, nativeFont);
        }


        // returns false if the widths array does not exist
        internal bool TryGetWidth2(uint page_code, out float width)
        {
            // Returns false whenever no valid Widths array exists, even though the runtime table
            // then holds MissingWidth. The code is cut to its low byte.
            ParseWidthsIfRequired();
            if (pdfWidths == null)
            {
                width = 0;
                return false;
            }

            width = widths[(byte)page_code];
            return true;
        }

        internal override bool TryAdjustGlyph(uint page_code, float width)
        {
            // Codes above 255 are rejected, since simple fonts use one-byte codes.
            if (page_code > byte.MaxValue)
                return false; // can't be encoded with this font type

            ParseWidthsIfRequired();

            // With no valid array, a one-entry array is written, with FirstChar and LastChar both
            // set to the code.
            if (!firstChar.HasValue)
            {
                // writing a new widths entry, the widths array does not exist in PDF
                firstChar = (int)page_code;
                m_PdfObject.Set(PdfName.Std.FirstChar, new PdfNumber(page_code));
                lastChar = (int)page_code;
                m_PdfObject.Set(PdfName.Std.LastChar, new PdfNumber(page_code));
                pdfWidths = new PdfArray
                {
                    new PdfNumber((double)width)
                };
                m_PdfObject.Set(PdfName.Std.Widths, pdfWidths);
            }
            else
            {
                // Extending the range fills each new slot with the code's current runtime width,
                // which outside the old range is the default width. For example, FirstChar 65 and
                // code 60 insert five entries and set FirstChar to 60.
                if (firstChar.Value > page_code)
                {
                    // need to insert leading entries
                    int count = firstChar.Value - (int)page_code;
                    var num = new PdfNumber((double)widths[page_code]);
                    for (int i = 0; i < count; i++)
                        pdfWidths.Insert(0, num);
                    firstChar = (int)page_code;
                    m_PdfObject.Set(PdfName.Std.FirstChar, new PdfNumber(page_code));
                }
                // Codes past LastChar are handled the same way by appending entries. For example,
                // LastChar 90 and code 95 append five.
                if (lastChar.Value < page_code)
                {
                    // need to insert tail entries
                    int count = (int)page_code - lastChar.Value;
                    var num = new PdfNumber((double)widths[page_code]);
                    for (int i = 0; i < count; i++)
                        pdfWidths.Add(num);
                    lastChar = (int)page_code;
                    m_PdfObject.Set(PdfName.Std.LastChar, new PdfNumber(page_code));
                }

                // put value
                if (!FloatCompare.AreEqual(widths[(byte)page_code], width))
                    pdfWidths.Set((int)page_code - firstChar.Value, new PdfNumber((double)width));
            }

            // update widths and render char info
            widths[(byte)page_code] = width;
            // The runtime table and any cached glyph entry are updated so later rendering uses the
            // new width, divided by 1000 as in ComputeGlyph.
            GlyphInfo2 charEntry;
            if (m_Renderer != null && m_Renderer.GlyphCache.TryGetValue(page_code, out charEntry))
                charEntry.Width = width / 1000f;
            return true;
        }

        internal override bool TryGetWidth(uint page_code, out float width)
        {
            if (TryGetWidth2(page_code, out width))
                return true;

            // Without a Widths array, the descriptor's MissingWidth is the fallback; false is
            // returned only when neither exists.
            float? fref = Descriptor?.MissingWidth;
            if (fref.HasValue)
            {
                width = fref.Value;
                return true;
            }
            width = 0;
            return false;
        }

        internal override bool TryReadCode(PdfString text, ref int startIndex, out uint pdfCode, out int pdfCodeLengthBytes)
        {
            // Every code is one byte: the byte at startIndex is returned and the index moves by
            // one. Past the end, nothing is read and false is returned.
            if (startIndex >= text.Count)
            {
                pdfCode = 0;
                pdfCodeLengthBytes = 0;
                return false;
            }
            pdfCode = text[startIndex];
            pdfCodeLengthBytes = 1;
            ++startIndex;
            return true;
        }


        // Encoding parsing 

        bool PdfFlagEncodingParsed
        {
            get => BitFlags.Test(m_PdfFlags, c_flgEncodingParsed);
            set => BitFlags.Set(ref m_PdfFlags, c_flgEncodingParsed, value);
        }

        // has not been parsed yet if Encoding is null
        internal EncodingSource Encoding
        {
            get
            {
                // Read on first access. The flag is set even when no Encoding entry exists, so a
                // null result is cached and not reread.
                if (!PdfFlagEncodingParsed)
                {
                    PdfFlagEncodingParsed = true;
                    encoding = PdfResolveHelpers.GetDictWrapperInline<EncodingSource, IPdfObject>(m_PdfObject, PdfName.Std.Encoding, null, EncodingSource.Create);
                }
                return encoding;
            }
            set
            {
                // Setting also writes the entry to the font dictionary, keeping the wrapper and
                // the PDF in step.
                PdfFlagEncodingParsed = true;
                encoding = value;
                m_PdfObject.Set(PdfName.Std.Encoding, value);
            }
        }


        // Descriptor parsing

        bool PdfFlagDescriptorParsed
        {
            get => BitFlags.Test(m_PdfFlags, c_flgDescriptorParsed);
            set => BitFlags.Set(ref m_PdfFlags, c_flgDescriptorParsed, value);
        }

        internal override EmbeddedFont FontFile
        {
            get => Descriptor?.FontFileStream;
            set
            {
                var d = Descriptor;
                // Clearing does nothing when there is no descriptor, while setting a file requires
                // one and throws InvalidOperationException otherwise.
                if(value == null)
                {
                    if (d == null)
                        return;
                    d.FontFileStream = null;
                    return;
                }

                // exception: if setting something, the descriptor must be there
                if (d == null)
                    throw new InvalidOperationException();
                d.FontFileStream = value;
            }
        }

        public FontDescriptor Descriptor
        {
            get
            {
                // Read once, like Encoding; a missing FontDescriptor entry stays null.
                if (!PdfFlagDescriptorParsed)
                {
                    PdfFlagDescriptorParsed = true;
                    fontDescriptor = PdfResolveHelpers.GetDictWrapperInline<FontDescriptor, IPdfDict>(m_PdfObject, PdfName.Std.FontDescriptor, null, FontDescriptor.Wrap);
                }
                return fontDescriptor;
            }
            internal set
            {
                PdfFlagDescriptorParsed = true;
                fontDescriptor = value;
                m_PdfObject.Set(PdfName.Std.FontDescriptor, value);
            }
        }


        /// <summary>
        ///     Indicates whether the font is embedded in its PDF document.
        /// </summary>
        public override bool IsEmbedded => Descriptor?.FontFileStream != null;

        /// <inheritdoc />
        public override GrapeCity.Documents.Text.Font CreateNativeFont()
        {
            // Null when there is no descriptor or no embedded font file.
            return Descriptor?.FontFileStream?.CreateNativeFont();
        }

        /// <inheritdoc />
        public override void RemoveEmbeddedData(EldeRaDocument doc)
        {
            // A font without embedded data is left as is.
            if (FontFile == null)
                return;

            // The native font is resolved while FontFile is still set, so its family name and
            // style are read before the file is dropped.
            var font = ResolveFont(doc, true);
            if (font != null)
            {
                // BaseFont becomes the family name without spaces plus the style suffix, or
                // Unknown plus the suffix when there is no name. For example, My Font gives MyFont
                // followed by GetStyleSuffix's result.
                string baseName = font.FontFamilyName;
                if(string.IsNullOrEmpty(baseName))
                    baseName = "Unknown";
                else
                    baseName = baseName.Replace(" ", "");
                baseName += GetStyleSuffix(font.FontBold, font.FontItalic);
                BaseFont = baseName;

                // The descriptor keeps the spaced family name but takes the new base name as its
                // FontName.
                var fd = Descriptor;
                if(fd != null)
                {
                    fd.FontFamily = font.FontFamilyName;
                    fd.FontName = baseName;
                }
            }

            FontFile = null;
        }


        // MapGlyphToChar

        /// <summary>
        /// Gets Unicode <see langword="string"/> corresponding to the given PDF code from a Font Cmap if available,
        /// otherwise gets it from Encoding property.
        /// </summary>
        public override bool TryGetUnicode(uint pdfCode, out string unicode)
        {
            // ToUnicode takes precedence and the Encoding table is tried next; its glyph-name
            // lookup result is returned as the Unicode text.
            if (ToUnicode != null)
            {
                if (ToUnicode.TryGetUnicode(pdfCode, out unicode))
                    return true;
            }
            var encoding = Encoding;
            if (encoding != null)
            {
                var cmap = encoding.GetTable();
                if(cmap != null)
                {
                    if (cmap.TryGetGlyphName(pdfCode, out unicode))
                        return true;
                }
            }
            unicode = null;
            return false;
        }

        /// <summary>
        /// Gets the PDF code matching the given Unicode <see langword="string"/>.
        /// </summary>
        public override bool TryGetPdfCode(string unicode, out uint pdfCode, out int pdfCodeLength)
        {
            // This is the reverse of TryGetUnicode and uses the same order: ToUnicode first, then
            // the Encoding table.
            if (ToUnicode != null)
            {
                if (ToUnicode.TryEncode(unicode, out pdfCode, out pdfCodeLength))
                    return true;
            }

            var encoding = Encoding;
            if (encoding != null)
            {
                var g2c = encoding.GetTable();
                if(g2c != null)
                {
                    if (g2c.TryGetCode(unicode, out pdfCode, out pdfCodeLength))
                        return true;
                }
            }

            pdfCode = 0;
            pdfCodeLength = 0;
            return false;
        }

        /// <inheritdoc />
        public override FontDescriptor GetFontDescriptor()
            => Descriptor;
    }
}
