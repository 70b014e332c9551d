/*
 * Builds glyph renderers for PDF Type 1 font objects. CreateRenderer tries sources in a fixed
 * order: an embedded Type 1 program, then an embedded CFF program, then a built-in standard font
 * matched by BaseFont, and finally a general run backed by a resolved font. The three nested
 * sources share SimpleFontGlyphSource, which turns a TJ array into glyph ids, advances and Unicode
 * strings in inherited buffers, paints them in one call and moves the text position by their
 * total. Each source only supplies per-code glyph lookup, bounds and drawing for its own font
 * format.
 */
using System;
using System.Drawing;
using System.Numerics;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.Pdf.Text
{
    internal class FontType1 : FontSimple
    {
        internal FontType1(IPdfDict pdfDict) : base(pdfDict) { }

        /// <summary>
        /// Creates a fresh dictionary and stamps Type and Subtype so the object reads as a Type 1
        /// font when written.
        /// </summary>
        internal FontType1() : this(new PdfDictObject())
        {
            PdfDict.Set(PdfName.Std.Type, PdfName.Std.Font);
            PdfDict.Set(PdfName.Std.Subtype, PdfName.Std.Type1);
        }

        private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData data)
        {
            return new FontType1(null);
        }

        /// <summary>
        /// Load failures are caught and logged against ObjID, and control then drops to the
        /// standard-font and resolved-font fallbacks, so a damaged embedded program still yields a
        /// renderer. A PdfFontFile whose d is Type1 is never retried as CFF, even when loading it
        /// fails.
        /// </summary>
        private protected override FontRenderer CreateRenderer(EldeRaDocument doc)
        {
            var fd = Descriptor?.FontFileStream;
            if (fd != null)
            {
                if (fd is PdfFontFile type1 && ((EmbeddedFont)type1).d == PdfName.Std.Type1)
                {
                    try
                    {
                        var font = type1.GetType1Font();
                        if (font != null)
                            return new EmbeddedType1GlyphSource(this, font);
                    }
                    catch (Exception ex)
                    {
                        EldeRaDocument.ParserLog?.AddItem(new LogEntryException(LogEntrySeverity.Error,
                            $"Failed to load embedded Type1 font, PDF Font Object: {ObjID}", ex));
                    }
                }
                else if (fd.d == PdfName.Std.Type1C)
                {
                    try
                    {
                        var cff = fd.a();
                        if (cff != null)
                            return new CffGlyphSource(this, cff);
                    }
                    catch (Exception ex)
                    {
                        EldeRaDocument.ParserLog?.AddItem(new LogEntryException(LogEntrySeverity.Error,
                            $"Failed to load embedded CFF font, PDF Font Object: {ObjID}", ex));
                    }
                }
            }

            // Reached only when nothing embedded produced a source; BaseFont must match a key of
            // the standard table exactly.
            if (StandardFonts.o.TryGetValue(BaseFont, out var sf))
            {
                return new StandardGlyphSource(this, sf);
            }

            // Last resort when neither an embedded program nor a standard-font entry is usable.
            return new FontSimple.SimpleGlyphRun(this, ResolveFont(doc, true));
        }

        private protected abstract class SimpleFontGlyphSource : FontRenderer
        {
            public SimpleFontGlyphSource(Font font) : base(font){}

            /// <summary>
            /// Walks the TJ array once, filling glyphIndexes, widths and unicodes in step so index
            /// gi matches across all three. The buffers are sized ahead by CountCodes from the
            /// start index that AdjustHorizontalTj returns. Widths stay in em units: spacing values
            /// are divided by fontSize here and scaled back only when the shift is applied.
            /// </summary>
            public override void ApplyRenderInfo(PdfCanvasRenderer state, PdfArray tj)
            {
                float fontSize = state.State.bn;
                // Example: with fontSize 12 and a spacing value of 0.6, charSpacing is 0.05, which
                // is added to every glyph's advance.
                float charSpacing = state.State.bo / fontSize;
                float wordSpacing = state.State.bp / fontSize;
                state.AdjustHorizontalTj(tj, out int o);
                int count = CountCodes(tj, o);
                EnsureCapacity(count);

                int gi = 0;
                float firstGlyphWidth = 0;
                for (; o < tj.Count; o++)
                {
                    if (tj.TryGet<PdfString>(o, out var strings, false))
                    {
                        int cc = strings.Count;
                        for(int sindex = 0; sindex < cc; sindex++)
                        {
                            // GetGlyph returns the metrics built by ComputeGlyph, whose Width is
                            // already in em units.
                            var gm = GetGlyph(strings[sindex], 1);
                            glyphIndexes[gi] = gm.GlyphId;

                            float glyphWidth = gm.Width + charSpacing;
                            // Word spacing applies only to glyphs whose Unicode is exactly one
                            // space, as set in each ComputeGlyph.
                            if (gm.IsSpace)
                                glyphWidth += wordSpacing;
                            widths[gi] = glyphWidth;
                            unicodes[gi] = gm.Unicode;
                            firstGlyphWidth += glyphWidth;

                            ++gi;
                        }
                    }
                    else if (tj.TryGetFloat(o, out float num, true))
                    {
                        // A TJ number is in thousandths of an em, and positive values move left,
                        // so 250 becomes -0.25 and shortens the previous glyph's advance. This
                        // folds kerning into the widths, so the painted run and the final shift
                        // agree.
                        num = -num / 1000;

                        widths[gi - 1] += num;
                        firstGlyphWidth += num;
                    }
                }

                // Glyphs are still measured in invisible mode, so the text position advances; only
                // painting is skipped.
                if (state.State.bs != TextRenderingMode.Invisible)
                    state.PaintGlyph(this, gi);

                // Example: a total of 2.5 em, fontSize 10 and bq of 100 give a shift of 25.
                state.ApplyHorizontalShift(firstGlyphWidth * fontSize * state.State.bq / 100);
            }
        }

        private protected class StandardGlyphSource : SimpleFontGlyphSource
        {
            public readonly StandardFonts.StandardFontData StandardFont;

            public readonly EncodingTable Encoding;
            
            /// <summary>
            /// Picks the table that maps codes to glyph names. Without an encoding from cu,
            /// ZapfDingbats gets Quinary and every other font gets Primary. ZapfDingbats also
            /// switches to Quinary when its encoding is a FontFlagsSource whose c() is false;
            /// otherwise the font-supplied table is kept.
            /// </summary>
            public StandardGlyphSource(FontType1 font, StandardFonts.StandardFontData data) : base(font)
            {
                var enc = font.Encoding;
                Encoding = enc?.cu();
                if (Encoding == null)
                {
                    if (font.BaseFont == "ZapfDingbats")
                        Encoding = EncodingTable.Quinary;
                    else
                        Encoding = EncodingTable.Primary;
                }
                else if (font.BaseFont == "ZapfDingbats")
                {
                    if (enc is FontFlagsSource be && !be.c())
                        Encoding = EncodingTable.Quinary;
                }
                StandardFont = data;
            }

            protected override RectangleF ComputeBounds()
            {
                // Bounds are scaled by UnitsPerEm, so they are in em units like the glyph metrics.
                return GetTrueTypeBounds(StandardFont.d.bp, StandardFont.c.UnitsPerEm);
            }

            /// <summary>
            /// Resolves one code. Unicode comes from the font's mapping, or from a plain character
            /// fallback. The glyph id comes from looking up the encoding's glyph name, followed by
            /// bearings, bounds and advance. Only the low byte of codePoint is used for Unicode,
            /// while the full value indexes GlyphNames.
            /// </summary>
            protected override GlyphInfo2 ComputeGlyph(uint codePoint, int space)
            {
                var font = (FontSimple)OwnerFont;
                var gm = new GlyphInfo2();
                gm.CharCode = codePoint;
                if (!font.TryGetUnicode((byte)codePoint, out gm.Unicode))
                    gm.Unicode = ToCharString((byte)codePoint);
                gm.IsSpace = !string.IsNullOrEmpty(gm.Unicode) && gm.Unicode.Length == 1 && gm.Unicode[0] == ' ';

                var name = Encoding.GlyphNames[(int)codePoint];

                StandardFont.d.TryGetGlyphIndex(name, out gm.GlyphId);

                // When lookup leaves id 0 for a tab or carriage return, the glyph named at code 32
                // is used instead, giving it that glyph's shape and metrics.
                if (gm.GlyphId == 0)
                {
                    if(gm.Unicode == "\t" || gm.Unicode == "\r")
                    {
                        name = Encoding.GlyphNames[32];
                        StandardFont.d.TryGetGlyphIndex(name, out gm.GlyphId);
                    }
                }

                // Both values are divided by UnitsPerEm to reach em units; with 1000 units per em,
                // a stored 556 becomes 0.556.
                gm.LeftBearing = StandardFont.d.GetGlyphWidth(gm.GlyphId) / (float)StandardFont.c.UnitsPerEm;
                gm.RightBearing = StandardFont.d.GetGlyphHeight(gm.GlyphId) / (float)StandardFont.c.UnitsPerEm;
                gm.GlyphBounds = GetTrueTypeGlyphBounds(StandardFont.d.bp, gm.GlyphId, StandardFont.c.UnitsPerEm, 1f);

                // A Widths entry from the PDF wins over font data; it is in thousandths of an em,
                // so 278 becomes 0.278.
                if (font.TryGetWidth2(codePoint, out var w))
                {
                    gm.Width = w / 1000;
                }
                else
                {
                    // Without a PDF width, this starts from the value just stored in LeftBearing.
                    // It then prefers the width of the first glyph whose name matches, found by a
                    // linear scan over NumGlyphs entries.
                    gm.Width = gm.LeftBearing;
                    if (!string.IsNullOrEmpty(name))
                    {
                        var sd = StandardFont;

                        for (int i = 0; i < sd.c.NumGlyphs; i++)
                        {
                            var gName = sd.d.GetGlyphName(i);
                            if (gName == name)
                            {
                                gm.Width = sd.d.GetGlyphWidth(i) / (float)sd.c.UnitsPerEm;
                                break;
                            }
                        }
                    }
                }

                return gm;
            }

            public override void DrawGlyph(GcGraphics g, int numChars, Color color, Matrix3x2 m)
            {
                g.DrawGlyphs(StandardFont.c, glyphIndexes, widths, unicodes, numChars, color, m);
            }

            public override void AppendPath(IPath path, int numChars)
            {
                GlyphsRenderer.BuildGlyphsPath(path, StandardFont.c, glyphIndexes, widths, numChars);
            }
        }

        private protected class EmbeddedType1GlyphSource : SimpleFontGlyphSource
        {
            public readonly GrapeCity.Documents.Text.Type1Font EmbeddedType1Font;

            public EmbeddedType1GlyphSource(FontType1 font, GrapeCity.Documents.Text.Type1Font data) : base(font)
            {
                EmbeddedType1Font = data;
            }

            protected override RectangleF ComputeBounds()
            {
                return GetType1Bounds(EmbeddedType1Font);
            }

            /// <summary>
            /// The advance comes only from the PDF Widths entry, with no font-program fallback, and
            /// bearings are zero. The glyph name comes from the PDF encoding when cu yields one;
            /// otherwise it comes from the font's l table, indexed by the byte code.
            /// </summary>
            protected override GlyphInfo2 ComputeGlyph(uint codePoint, int space)
            {
                var font = (FontSimple)OwnerFont;
                var gm = new GlyphInfo2();
                gm.CharCode = codePoint;
                if (!font.TryGetUnicode((byte)codePoint, out gm.Unicode))
                    gm.Unicode = ToCharString((byte)codePoint);
                gm.IsSpace = !string.IsNullOrEmpty(gm.Unicode) && gm.Unicode.Length == 1 && gm.Unicode[0] == ' ';
                if (font.TryGetWidth2(codePoint, out var w))
                    gm.Width = w / 1000;

                var enc = font.Encoding?.cu();

                string name = null;

                if (enc != null)
                    name = enc.GlyphNames[(int)codePoint];
                else
                    name = EmbeddedType1Font.l[(byte)codePoint];

                // An empty name, or one missing from m, falls back to the id stored under
                // ".notdef".
                if (string.IsNullOrEmpty(name) || !EmbeddedType1Font.m.TryGetValue(name, out gm.GlyphId))
                    EmbeddedType1Font.m.TryGetValue(".notdef", out gm.GlyphId);

                gm.LeftBearing = 0;
                gm.RightBearing = 0;

                gm.GlyphBounds = GetType1GlyphBounds(EmbeddedType1Font, gm.GlyphId);

                return gm;
            }

            public override void DrawGlyph(GcGraphics g, int numChars, Color color, Matrix3x2 m)
            {
                g.DrawGlyphs(EmbeddedType1Font, glyphIndexes, widths, unicodes, numChars, color, m);
            }

            public override void AppendPath(IPath path, int numChars)
            {
                GlyphsRenderer.BuildGlyphsPath(path, EmbeddedType1Font, glyphIndexes, widths, numChars);
            }
        }

        private protected class CffGlyphSource : SimpleFontGlyphSource
        {
            public readonly CffTable CffFont;
            
            public CffGlyphSource(FontType1 font, CffTable data) : base(font)
            {
                CffFont = data;
            }

            protected override RectangleF ComputeBounds()
            {
                return GetCffBounds(CffFont);
            }

            /// <summary>
            /// Unicode and width are handled as in the Type 1 source. With an encoding, glyph ids
            /// come from TryGetRENREVO by name, using ".notdef" for empty names; without one, they
            /// come from GetRenrevo by byte code.
            /// </summary>
            protected override GlyphInfo2 ComputeGlyph(uint codePoint, int space)
            {
                var font = (FontSimple)OwnerFont;
                var gm = new GlyphInfo2();
                gm.CharCode = codePoint;
                if (!font.TryGetUnicode((byte)codePoint, out gm.Unicode))
                    gm.Unicode = ToCharString((byte)codePoint);
                gm.IsSpace = !string.IsNullOrEmpty(gm.Unicode) && gm.Unicode.Length == 1 && gm.Unicode[0] == ' ';
                if (font.TryGetWidth2(codePoint, out var w))
                    gm.Width = w / 1000;

                string name = null;

                var enc = font.Encoding?.cu();
                if (enc != null)
                {
                    name = enc.GlyphNames[(int)codePoint];
                    if (!string.IsNullOrEmpty(name))
                        CffFont.TryGetRENREVO(name, out gm.GlyphId);
                    else
                        CffFont.TryGetRENREVO(".notdef", out gm.GlyphId);
                }
                else
                {
                    gm.GlyphId = CffFont.GetRenrevo((byte)codePoint);
                }

                gm.LeftBearing = 0;
                gm.RightBearing = 0;

                gm.GlyphBounds = GetCffGlyphBounds(CffFont, gm.GlyphId);

                return gm;
            }

            public override void DrawGlyph(GcGraphics g, int numChars, Color color, Matrix3x2 m)
            {
                g.DrawGlyphs(CffFont, glyphIndexes, widths, unicodes, numChars, color, m);
            }

            public override void AppendPath(IPath path, int numChars)
            {
                GlyphsRenderer.BuildGlyphsPath(path, CffFont, glyphIndexes, widths, numChars);
            }
        }
    }
}
