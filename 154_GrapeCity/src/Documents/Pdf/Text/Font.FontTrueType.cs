/*
 * Handles PDF TrueType fonts on top of the simple-font logic. It adds a renderer that picks glyphs
 * from the byte code through the TrueType cmap subtables rather than from Unicode text.
 * CreateRenderer finds a native font in the document or loads the embedded file. It uses
 * TrueTypeGlyphRun when that font has glyf or CFF outlines, and otherwise falls back to
 * SimpleGlyphRun. TrueTypeGlyphRun takes widths, Unicode text and descriptor flags from its owner
 * font, and switches bounds, drawing and path building between glyf data and CFF data.
 */
using System;
using System.Collections.Generic;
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
    internal class FontTrueType : FontSimple
    {
        #region types

        /// <summary>
        /// Font glyphs data.
        /// </summary>
        private protected class TrueTypeGlyphRun : FontRenderer
        {
            public readonly GrapeCity.Documents.Text.Font SourceFont;
            private FontTables fontTables;

            public TrueTypeGlyphRun(FontTrueType font, GrapeCity.Documents.Text.Font nativeFont, FontTables fontTables)
                : base(font)
            {
                this.SourceFont = nativeFont;
                this.fontTables = fontTables;
            }

            /// <summary>
            /// Maps a one-byte code to a glyph id, returning 0 for notdef or undefined codes. For a
            /// non-symbolic font with an Encoding, a (3,1) cmap is searched by the encoded glyph
            /// name, and failing that a (1,0) cmap is searched through a name-to-code lookup. If
            /// neither subtable exists, the code falls through to the symbolic order below.
            /// </summary>
            private ushort MapCharWinAnsi(byte c)
            {
                CmapTable.CmapSubtable cmap;
                var fontTrueType = (FontTrueType)OwnerFont;
                var encoding = fontTrueType.Encoding?.GetTable();
                var tblCmap = fontTables.CmapData;
                var fd = fontTrueType.Descriptor;
                FontDescriptorFlags? fdFlags = null;
                if (fd != null)
                    fdFlags = fd.Flags;

                // p. 277 in PDF spec version 1.7:

                // If the Symbolic flag is not set then any Encoding entry will do as per the note on that page.
                if (encoding != null)
                {
                    // A missing descriptor or missing flags counts as non-symbolic.
                    if (fd == null || !fdFlags.HasValue || (fdFlags.Value & FontDescriptorFlags.Symbolic) == 0)
                    {
                        cmap = tblCmap.FindSubtable(3, 1);
                        if (cmap != null)
                        {
                            // Only a glyph name that is a single character is looked up in the
                            // (3,1) cmap; any other name gives 0.
                            if (encoding.TryGetGlyphName(c, out var glyphName) && glyphName.Length == 1)
                            {
                                return cmap.GetGlyph(glyphName[0]);
                            }
                            return 0; // notdef
                        }

                        cmap = tblCmap.FindSubtable(1, 0);
                        if (cmap != null)
                        {
                            // The glyph name is turned into a byte code through the table below,
                            // then through EncodingTable.Quaternary. When both miss, the post
                            // table's name index is returned directly as the glyph id.
                            var name = encoding.GlyphNames[c];
                            if (!MS_TTF_GLYPH_NAME_TO_CHAR_CODE_WIN_ANSI.TryGetValue(name, out var b) && !EncodingTable.Quaternary.CodeByName.TryGetValue(name, out b))
                            {
                                if (fontTables.PostData == null)
                                    return 0; // undefined (notes in PDF spec)
                                if (!fontTables.PostData.TryGetNameIndex(name, out ushort renrevo))
                                    return 0;
                                return renrevo;
                            }
                            return cmap.GetGlyph(b);
                        }
                    }
                }

                cmap = tblCmap.FindSubtable(3, 0);

                // If the Symbolic flag is set, there seems to be some disagreement about what to do, since the used table should be a (3, 0) table.Here's what Acrobat does (or seems to do):
                // 1.If there's a(3, 0) table, c + 0xF000 is looked up in there. If that fails, c + 0xF000 + 256 is looked up, and then c + 0xF000 + 512 is looked up.
                if (cmap != null)
                {
                    // Tries c, then c in the 0xF000, 0xF100 and 0xF200 ranges, stopping at the
                    // first nonzero id. For example, 0x41 tries 0x41, 0xF041, 0xF141 and 0xF241.
                    ushort renrevo = cmap.GetGlyph(c);
                    if (renrevo == 0)
                    {
                        renrevo = cmap.GetGlyph(0xF000 | c);
                        if (renrevo == 0)
                        {
                            renrevo = cmap.GetGlyph(0xF100 | c);
                            if (renrevo == 0)
                                renrevo = cmap.GetGlyph(0xF200 | c);
                        }
                    }
                    return renrevo;
                }

                cmap = tblCmap.FindSubtable(1, 0);

                // 2. Else (no (3, 0)), if there's a (1, 0) table, c is looked up directly.
                if (cmap != null)
                {
                    // The (1,0) subtable is indexed by the raw byte.
                    return cmap.GetGlyph(c);
                }

                // 3. Else the first table that maps c is used.
                foreach (var subtable in tblCmap.Subtables2)
                {
                    // The first subtable in Subtables2 order that gives a nonzero id wins.
                    ushort renrevo = subtable.GetGlyph(c);
                    if (renrevo != 0)
                        return renrevo;
                }
                return 0; // undefined (notes in PDF spec)
            }

            protected override RectangleF ComputeBounds()
            {
                // Fonts with glyf data use TrueType bounds; all others use the CFF data.
                if (fontTables.GlyfData != null)
                    return GetTrueTypeBounds(fontTables.GlyfData, SourceFont.UnitsPerEm);
                return GetCffBounds(fontTables.CffData);
            }

            protected override GlyphInfo2 ComputeGlyph(uint pdfCode, int length)
            {
                var font = (FontTrueType)OwnerFont;
                var cgd = new GlyphInfo2();
                cgd.CharCode = pdfCode;

                if (!font.TryGetUnicode((byte)pdfCode, out cgd.Unicode))
                {
                    cgd.Unicode = ToCharString((byte)pdfCode);
                }

                cgd.IsSpace = !string.IsNullOrEmpty(cgd.Unicode) && cgd.Unicode.Length == 1 && cgd.Unicode[0] == ' ';

                // Unlike SimpleGlyphRun, the glyph comes from the byte code through
                // MapCharWinAnsi, not from the Unicode text.
                cgd.GlyphId = this.MapCharWinAnsi((byte)pdfCode);

                var gw = fontTables.GetGlyphWidth(cgd.GlyphId);
                cgd.LeftBearing = (float)gw / SourceFont.UnitsPerEm;
                cgd.RightBearing = (float)fontTables.GetGlyphHeight(cgd.GlyphId) / SourceFont.UnitsPerEm;
                float w;
                if (font.TryGetWidth2(pdfCode, out w))
                {
                    cgd.Width = w / 1000f;
                }
                else
                {
                    cgd.Width = cgd.LeftBearing;
                }
                // Bounds use a stretch of 1 here, so they are not scaled to the PDF width as in
                // SimpleGlyphRun.
                if (fontTables.GlyfData != null)
                {
                    cgd.GlyphBounds = GetTrueTypeGlyphBounds(fontTables.GlyfData, cgd.GlyphId,
                        SourceFont.UnitsPerEm, 1);
                }
                else
                {
                    cgd.GlyphBounds = GetCffGlyphBounds(fontTables.CffData, cgd.GlyphId);
                }
                return cgd;
            }

            public override void GetMetrics(out float asc, out float desc, out float height)
            {
                asc = SourceFont.AscentPdf / 1000f;
                desc = SourceFont.DescentPdf / 1000f;
                height = (float)SourceFont.AvgCharWidth / SourceFont.UnitsPerEm;
            }

            public override void ApplyRenderInfo(PdfCanvasRenderer state, PdfArray text)
            {
                var gst = state.State;
                float tfs = gst.FontSize;
                // Advances follow the same rules as in SimpleGlyphRun. TextSpread and TextSkew are
                // divided by the font size and added per glyph and per space, and the total is
                // multiplied back by the size and the horizontal scale.
                float hScaling = gst.TextSpread / tfs;
                float tRiseAdj = gst.TextSkew / tfs;

                // find initial ts, and width: need to add this in first iteration
                state.AdjustHorizontalTj(text, out int i);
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
                        // Array numbers are thousandths of text space subtracted from the
                        // preceding glyph's advance; for example, -500 widens it by 0.5.
                        widths[k - 1] += wr;
                        w += wr;
                    }
                }
                if (gst.TextRenderingMode != TextRenderingMode.Invisible)
                    state.PaintGlyph(this, k);
                state.ApplyHorizontalShift(w * tfs * gst.HorizontalScale / 100f);
            }

            /// <summary>
            /// Maps glyph names to byte codes for the (1,0) lookup in MapCharWinAnsi. Names missing
            /// here are tried in EncodingTable.Quaternary.
            /// </summary>
            static readonly Dictionary<string, byte> MS_TTF_GLYPH_NAME_TO_CHAR_CODE_WIN_ANSI = new Dictionary<string, byte>
            {
                // Less common characters (not encoded in WinAnsi)
                {"notequal", 173},
                {"infinity", 176},
                {"lessequal", 178},
                {"greaterequal", 179},
                {"partialdiff", 182},
                {"summation", 183},
                {"product", 184},
                {"pi", 185},
                {"Omega", 189},
                {"approxequal", 197},
                {"Delta", 198},
                {"lozenge", 215},
                {"Euro", 219},
                {"apple", 240},
            };

            public override void DrawGlyph(GcGraphics g, int mode, Color overridePaint, Matrix3x2 matrix)
            {
                // With glyf data the native font draws the glyphs; otherwise the glyph ids index
                // into the CFF data.
                if (fontTables.GlyfData != null)
                {
                    g.DrawGlyphs(SourceFont, glyphIndexes, widths, unicodes, mode, overridePaint, matrix);
                    return;
                }
                g.DrawGlyphs(fontTables.CffData, glyphIndexes, widths, unicodes, mode, overridePaint, matrix);
            }

            public override void AppendPath(IPath path, int mode)
            {
                if (fontTables.GlyfData != null)
                    GlyphsRenderer.BuildGlyphsPath(path, SourceFont, glyphIndexes, widths, mode);
                else
                    GlyphsRenderer.BuildGlyphsPath(path, fontTables.CffData, glyphIndexes, widths, mode);
            }
        }

        #endregion

        #region ctors

        internal FontTrueType(IPdfDict dict) : base(dict)
        {
        }

        /// <summary>
        /// Creates a new instance of FontTrueType class.
        /// </summary>
        internal FontTrueType() : this(new PdfDictObject())
        {
            // A new font dictionary is marked as a TrueType font resource.
            m_PdfObject.Set(PdfName.Std.Type, PdfName.Std.Font);
            m_PdfObject.Set(PdfName.Std.Subtype, PdfName.Std.TrueType);
        }
        #endregion


        private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData cloneData)
            => new FontTrueType(null);

        private protected override FontRenderer CreateRenderer(EldeRaDocument doc)
        {
            // The document's own lookup is tried first, and the embedded file is loaded only when
            // it finds nothing.
            var nativeFont = doc.FindTextFont(this);
            if (nativeFont == null)
            {
                var bd = Descriptor?.FontFileStream;
                if(bd != null)
                {
                    try
                    {
                        nativeFont = bd.CreateNativeFont();
                        // The loaded font is tagged with BaseFont as its label.
                        nativeFont.Tag = new FontLabel() { Label = BaseFont };
                    }
                    catch (Exception ex)
                    {
                        // A broken embedded file is logged with the object id and not rethrown,
                        // which leaves nativeFont null for the fallback below.
                        EldeRaDocument.ParserLog?.AddItem(new LogEntryException(LogEntrySeverity.Error,
                            string.Format("Failed to load embedded TTF font, PDF Font Object: {0}", ObjID), ex));
                    }
                }
            }

            if (nativeFont != null)
            {
                // post serves glyph-name lookup and CFF serves fonts without glyf outlines. With
                // neither glyf nor CFF data, the simple renderer is used with ResolveFont's font.
                var fontTables = nativeFont.CreateFontTables(TableTag.hmtx, TableTag.vmtx, TableTag.cmap, TableTag.post, TableTag.glyf, TableTag.CFF);
                if (fontTables.GlyfData != null || fontTables.CffData != null)
                    return new TrueTypeGlyphRun(this, nativeFont, fontTables);
            }
            return new SimpleGlyphRun(this, ResolveFont(doc, true));
        }
    }
}
