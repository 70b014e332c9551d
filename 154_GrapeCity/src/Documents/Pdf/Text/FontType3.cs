/*
 * Wraps PDF Type 3 fonts, whose glyphs are content streams stored in CharProcs rather than
 * outlines in a font program. The CharProcs and Resources dictionaries are read lazily, each
 * guarded by a bit in the inherited m_PdfFlags, and ForEachStream exposes every glyph stream for
 * merge copying. Type3GlyphSource builds a Type3GlyphInfo per code by reading the d0 or d1
 * operator in the glyph stream, keeps the stream bytes, and maps all metrics through FontMatrix.
 * Its ApplyRenderInfo renders and advances one glyph at a time instead of batching a run.
 */
using System;
using System.Drawing;
using System.IO;
using System.Numerics;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.Pdf.Text
{
    internal class FontType3 : FontSimple
    {
        /// <summary>
        /// Bit in the inherited m_PdfFlags recording that CharProcs has been read, so a missing
        /// entry is cached as null rather than looked up again.
        /// </summary>
        private protected const int c_flgCharProcsParsed = 32;

        private IPdfDict m_CharProcs;

        private protected const int c_flgResourceDictionaryParsed = 64;

        /// <summary>
        /// Equals the highest flag bit defined here.
        /// </summary>
        private protected const int c_flgMax = 64;

        private PageResources m_Resource;

        internal FontType3(IPdfDict pdfDict) : base(pdfDict){}

        internal FontType3() : this(new PdfDictObject())
        {
            PdfDict.Set(PdfName.Std.Type, PdfName.Std.Font);
            PdfDict.Set(PdfName.Std.Subtype, PdfName.Std.Type3);
        }

        private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData data)
        {
            return new FontType3(null);
        }

        private protected override void CopyFromForMerge(PdfWrapperBase src, MergeDocumentsData data)
        {
            // The source's PageResources are cloned with a builder that is given the source's
            // ForEachStream, so the clone can visit every glyph stream.
            base.CopyFromForMerge(src, data);
            var dest = (FontType3)src;
            if (dest.Resources is PageResources res)
            {
                this.Resources = data.CloneWithBuilder(res, dest.ForEachStream);
            }
        }

        private protected override FontRenderer CreateRenderer(EldeRaDocument doc)
        {
            return new Type3GlyphSource(doc, this);
        }

        private bool IsCharProcsParsed
        {
            get
            {
                return BitFlags.f(m_PdfFlags, c_flgCharProcsParsed);
            }
            set
            {
                BitFlags.g(ref m_PdfFlags, c_flgCharProcsParsed, value);
            }
        }

        internal IPdfDict CharProcs
        {
            get
            {
                // The flag is set before the lookup, so a font without CharProcs reads the
                // dictionary once and returns null afterwards.
                if (!IsCharProcsParsed)
                {
                    IsCharProcsParsed = true;
                    m_CharProcs = PdfDict.Get<IPdfDict>(PdfName.Std.CharProcs, true);
                }

                return m_CharProcs;
            }
        }

        private bool IsResourcesParsed
        {
            get
            {
                return BitFlags.f(m_PdfFlags, c_flgResourceDictionaryParsed);
            }
            set
            {
                BitFlags.g(ref m_PdfFlags, c_flgResourceDictionaryParsed, value);
            }
        }

        internal PageResources Resources
        {
            get
            {
                if (!IsResourcesParsed)
                {
                    IsResourcesParsed = true;
                    // Read once under the same flag pattern as CharProcs.
                    m_Resource = PdfResolveHelpers.GetDictWrapperInline<PageResources, IPdfDict>(PdfDict, PdfName.Std.Resources, null,
                        PageResources.a);
                }

                return m_Resource;
            }
            // Assigning marks the cache as filled and writes the value into the font dictionary,
            // keeping wrapper and PDF object in step.
            set
            {
                IsResourcesParsed = true;
                m_Resource = value;
                PdfDict.Set(PdfName.Std.Resources, value);
            }
        }

        /// <summary>
        /// Type 3 fonts report no font file: the getter returns null and assignments are ignored.
        /// </summary>
        internal override EmbeddedFont FontFile
        {
            get
            {
                return null;
            }
            set
            {

            }
        }

        /// <summary>
        /// Calls action for each CharProcs entry that resolves to a stream, disposing every
        /// detached stream after use. Entries that are not streams, or whose detached stream is
        /// null, are skipped. A false return from action stops the walk. Does nothing when
        /// CharProcs is absent.
        /// </summary>
        internal void ForEachStream(Func<Stream, bool> action)
        {
            if (CharProcs == null)
                return;

            foreach (var item in CharProcs.Dict.Values)
            {
                if (item.ResolveAs<PdfStreamObjectBase>() is { } stm)
                {
                    using (var s = stm.DetachStream2())
                    {
                        if (s == null)
                            continue;
                        if (!action(s))
                            break;
                    }
                }
            }
        }

        public override bool IsEmbedded => false;

        public override void RemoveEmbeddedData(EldeRaDocument doc)
        {
        }

        public override GrapeCity.Documents.Text.Font CreateNativeFont()
        {
            return null;
        }

        internal class Type3GlyphInfo : GlyphInfo2
        {
            /// <summary>
            /// Set when a d0 or d1 operator with numeric operands was found in the glyph stream.
            /// </summary>
            public bool HasMetrics;

            /// <summary>
            /// True only for d1; its glyph box then sets the horizontal bounds.
            /// </summary>
            public bool IsStencilMask;

            /// <summary>
            /// In glyph space, as read from d0 or d1, before FontMatrix is applied.
            /// </summary>
            public float AdvanceX;

            public float AdvanceY;

            public float UpperRightY;

            public float UpperRightX;

            public float LowerLeftY;

            public float LowerLeftX;

            /// <summary>
            /// Whole content of the glyph stream, copied after operator parsing.
            /// </summary>
            public byte[] GlyphProgram;
        }

        internal class Type3GlyphSource : FontRenderer
        {
            public readonly EldeRaDocument Document;

            /// <summary>
            /// From FontBBox, or empty when absent; stays in glyph space until mapped by
            /// FontMatrix.
            /// </summary>
            public RectangleF FontBounds;

            /// <summary>
            /// From FontMatrix, defaulting to identity; every glyph-space value here passes through
            /// it, so a 0.001 scale turns 1000 units into one em.
            /// </summary>
            public Matrix3x2 FontMatrix;

            public Type3GlyphSource(EldeRaDocument doc, FontType3 font) : base(font)
            {
                Document = doc;
                FontBounds = font.PdfDict.GetRect(PdfName.Std.FontBBox, RectangleF.Empty);
                FontMatrix = font.PdfDict.GetMatrix(PdfName.Std.FontMatrix, Matrix3x2.Identity);
            }

            protected override RectangleF ComputeBounds()
            {
                // In raw bounds, Y is opposite, so the Y coordinates are reversed.
                var t = new PointF(FontBounds.Left, FontBounds.Top);
                var b = new PointF(FontBounds.Right, FontBounds.Bottom);

                // The rectangle starts at Bottom with height Bottom minus Top, and FontMatrix then
                // maps it to text space.
                var r = new RectangleF(t.X, b.Y, b.X - t.X, b.Y - t.Y);
                r = FontMatrix.Transform(r).ToRect();

                return r;
            }

            /// <summary>
            /// Builds one glyph record: Unicode and space flag as in the simple fonts, a width from
            /// Widths mapped through FontMatrix, then metrics and program bytes from the CharProcs
            /// stream named by the encoding's glyph name.
            /// </summary>
            protected override GlyphInfo2 ComputeGlyph(uint codePoint, int space)
            {
                var f = (FontType3)OwnerFont;
                var m = new Type3GlyphInfo();

                m.CharCode = codePoint;
                if (!f.TryGetUnicode((byte)codePoint, out m.Unicode))
                    m.Unicode = ToCharString((byte)codePoint);
                m.IsSpace = !string.IsNullOrEmpty(m.Unicode) && m.Unicode.Length == 1 && m.Unicode[0] == ' ';

                if (f.TryGetWidth2(codePoint, out var w))
                    m.Width = w / 1000;
                // Type 3 widths are in glyph space, so the division by 1000 is undone before
                // FontMatrix is applied; with width 500 and a 0.001 scale, Width ends as 0.5.
                var w2 = new PointF(m.Width * 1000, 0);
                w2 = FontMatrix.Transform(w2);
                m.Width = w2.X;

                string glyphName = null;

                var enc = ((FontSimple)f).Encoding?.cu();
                if (enc != null)
                    glyphName = enc.GlyphNames[(int)codePoint];

                // With no encoding, glyphName stays null. A font with no CharProcs skips this
                // step.
                if (f.CharProcs != null && f.CharProcs.TryGet<PdfStreamObjectBase>(PdfName.GetOrCreate(glyphName), out var charProc,
                    true))
                {
                    using (var s = charProc.DetachStream2())
                    {
                        var parser = new ContentStreamParser2(Document, s, false, null);
                        // Only the first d0 or d1 whose last two or six operands are numbers is
                        // used; the loop then stops, leaving the rest unparsed. Operands are read
                        // from the end of the list, so extra leading operands are ignored. A d0 or
                        // d1 failing these checks is skipped and scanning continues.
                        while (parser.ReadOperation())
                        {
                            if (parser.Position == "d0")
                            {
                                var lst = parser.Operands;
                                if (lst.Count < 2)
                                {
                                    continue;
                                }

                                if ((lst[lst.Count - 1] is IPdfNumber wy) &&
                                    (lst[lst.Count - 2] is IPdfNumber wx))
                                {
                                    m.AdvanceY = wy.AsFloat();
                                    m.AdvanceX = wx.AsFloat();

                                    m.IsStencilMask = false;
                                    m.HasMetrics = true;
                                    break;
                                }
                            }
                            else if (parser.Position == "d1")
                            {
                                var lst = parser.Operands;
                                if (lst.Count < 6)
                                {
                                    continue;
                                }

                                if((lst[lst.Count - 1] is IPdfNumber ury) &&
                                   (lst[lst.Count - 2] is IPdfNumber urx) &&
                                   (lst[lst.Count - 3] is IPdfNumber lly2) &&
                                   (lst[lst.Count - 4] is IPdfNumber llx2) &&
                                   (lst[lst.Count - 5] is IPdfNumber wy) &&
                                   (lst[lst.Count - 6] is IPdfNumber wx))
                                {
                                    m.UpperRightY = ury.AsFloat();
                                    m.UpperRightX = urx.AsFloat();
                                    m.LowerLeftY = lly2.AsFloat();
                                    m.LowerLeftX = llx2.AsFloat();
                                    m.AdvanceY = wy.AsFloat();
                                    m.AdvanceX = wx.AsFloat();

                                    m.IsStencilMask = true;
                                    m.HasMetrics = true;
                                    break;
                                }
                            }
                        }

                        // The parser has consumed the stream, so it is rewound before its content
                        // is copied into GlyphProgram.
                        s.Seek(0, SeekOrigin.Begin);
                        var buf = new byte[s.Length];
                        s.Read(buf, 0, buf.Length);
                        m.GlyphProgram = buf;
                    }
                }

                PointF t, b;
                // Without d1 metrics, the horizontal extent runs from 0 to AdvanceX, which stays
                // zero when no d0 was found. With d1, it uses the glyph box's x range. The
                // vertical extent always comes from FontBBox.
                if (!m.IsStencilMask || !m.HasMetrics)
                {
                    t = new PointF(0, FontBounds.Top);
                    b = new PointF(m.AdvanceX, FontBounds.Bottom);
                }
                else
                {
                    t = new PointF(m.LowerLeftX, FontBounds.Top);
                    b = new PointF(m.UpperRightX, FontBounds.Bottom);
                }

                // Same Y handling as ComputeBounds: Y from the bottom edge and height bottom minus
                // top, then mapped by FontMatrix.
                m.GlyphBounds.X = t.X;
                m.GlyphBounds.Y = b.Y;
                m.GlyphBounds.Width = b.X - t.X;
                m.GlyphBounds.Height = b.Y - t.Y;

                m.GlyphBounds = FontMatrix.Transform(m.GlyphBounds).ToRect();

                return m;
            }

            /// <summary>
            /// Replaces values the base leaves at zero with ones taken from FontBBox mapped through
            /// FontMatrix, and keeps any non-zero base result.
            /// </summary>
            public override void GetMetrics(out float maxAscent, out float minDescent, out float h)
            {
                base.GetMetrics(out maxAscent, out minDescent, out h);

                if ((maxAscent == 0 && minDescent == 0) || h == 0)
                {
                    var t = FontMatrix.Transform(FontBounds.Left, FontBounds.Top);
                    var b = FontMatrix.Transform(FontBounds.Right, FontBounds.Bottom);

                    if (maxAscent == 0 && minDescent == 0)
                    {
                        // If either mapped edge is 0, the whole height counts as ascent, so edges
                        // at 0 and 0.8 give ascent 0.8 and descent 0. Otherwise each edge's
                        // magnitude is used, so -0.2 and 0.8 give ascent 0.8 and descent 0.2.
                        if (t.Y == 0 || b.Y == 0)
                        {
                            maxAscent = Math.Abs(Math.Abs(b.Y) - Math.Abs(t.Y));
                            minDescent = 0;
                        }
                        else
                        {
                            maxAscent = Math.Abs(b.Y);
                            minDescent = Math.Abs(t.Y);
                        }
                    }

                    // The difference of the mapped edge magnitudes, so edges at 0 and 1 give 1.
                    if (h == 0)
                        h = Math.Abs(Math.Abs(b.X) - Math.Abs(t.X));
                }
            }

            /// <summary>
            /// Each glyph goes through RenderType3Glyph, and the position is advanced right after
            /// it, so the next glyph is drawn at the updated position. TJ numbers are converted by
            /// ToTextSpaceOffset and shift directly rather than being folded into widths. The loop
            /// starts at index 0 without AdjustHorizontalTj.
            /// </summary>
            public override void ApplyRenderInfo(PdfCanvasRenderer state, PdfArray tj)
            {
                float fontSize = state.State.bn;
                float charSpacing = state.State.bo / fontSize;
                float wordSpacing = state.State.bp / fontSize;
                float horizontalScale = state.State.bq / 100f;

                for (int i = 0; i < tj.Count; i++)
                {
                    if (tj.TryGet<PdfString>(i, out var strings, false))
                    {
                        int cc = strings.Count;
                        for (int sindex = 0; sindex < cc; sindex++)
                        {
                            var wm = (Type3GlyphInfo)GetGlyph(strings[sindex], 1);
                            state.RenderType3Glyph(this, wm);

                            PointF s = new PointF();
                            // The d0 or d1 advance is in glyph space and goes through FontMatrix.
                            // The PDF width was mapped by FontMatrix when the glyph was built.
                            if (wm.HasMetrics)
                            {
                                s.X = wm.AdvanceX;
                                s = FontMatrix.Transform(s);
                            }
                            else
                            {
                                s.X = wm.Width;
                            }
                            var w = s;
                            // Example: an advance of 0.5, charSpacing 0.05, fontSize 10 and a
                            // scale of 1 give a shift of 5.5.
                            w.X += charSpacing;
                            if (wm.IsSpace)
                                 w.X += wordSpacing;

                            state.ApplyHorizontalShift(w.X * fontSize * horizontalScale);
                        }
                    }
                    else if (tj.TryGetFloat(i, out float num, true))
                    {
                        float tx = state.ToTextSpaceOffset(num);
                        state.ApplyHorizontalShift(tx);
                    }
                }
            }

            public override void DrawGlyph(GcGraphics g, int numChars, Color color, Matrix3x2 m)
            {
            }

            public override void AppendPath(IPath path, int numChars)
            {
            }
        }
    }
}
