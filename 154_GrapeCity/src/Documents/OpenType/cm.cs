/*
 * Holds the text lines and images of a page at one rotation angle, and groups those lines into
 * layout blocks. A RotatedPage owns lists of TextLine4 lines and ImageSegment images, and each
 * points back to it through Page; Filter and Clone build new pages and point the copied lines
 * (and, in Clone, the images) at the new page. A TextLine4 is a list of glyphs whose boxes live in
 * the line's own scaled space, and ToQuad maps any such box through the line's Transform into a
 * page quadrilateral. TextBlockBuilder takes the Kind 0 lines of an analyzer's groups, recursively
 * cuts them into rows and columns by gap thresholds, and returns the leaf groups as blocks.
 * ChainedRegion reports the column quads of a first line and the lines in its tail.
 */
using System.Linq;
namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// Records one image with its corner quadrilateral, bounding rectangle, flags and an Order
    /// value, plus the RotatedPage it belongs to.
    /// </summary>
    internal class ImageSegment
    {
        /// <summary>
        /// Shallow copy: the image object and Page are shared with the source, and
        /// RotatedPage.Clone overwrites Page right after calling this.
        /// </summary>
        public ImageSegment Clone()
        {
            return new ImageSegment
            {
                Page = Page,
                Order = this.Order,
                Image = this.Image,
                Corners = this.Corners,
                Bounds = this.Bounds,
                Flags = this.Flags
            };
        }
        /// <summary>
        /// Owning page. Filter adds the same instance to its result rather than a copy, so images
        /// passed through Filter still point at the source page.
        /// </summary>
        public RotatedPage Page;
        public GrapeCity.Documents.Pdf.Graphics.Images.PdfImageBase Image;
        public GrapeCity.Documents.Common.Quadrilateral Corners;
        public System.Drawing.RectangleF Bounds;
        public GrapeCity.Documents.Pdf.Recognition.Core.ImageFlags Flags;
        public int Order;
    }
    /// <summary>
    /// Lines and images sharing one angle in radians. Its sine and cosine are computed once and
    /// reused by RotatePoint and RotateBounds.
    /// </summary>
    internal class RotatedPage
    {
        public RotatedPage(float angle)
        {
            Angle = angle;
            // The sine and cosine are cached as floats so rotation calls avoid Math.Sin and
            // Math.Cos. Angle is readonly, so the cache cannot go stale.
            SinAngle = (float)System.Math.Sin(Angle);
            CosAngle = (float)System.Math.Cos(Angle);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public System.Drawing.PointF RotatePoint(float x, float y
)
        {
            float sin = SinAngle;
            float cos = CosAngle;
            return BitFlags.al(x, y, cos, sin);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public GrapeCity.Documents.Common.Quadrilateral RotateBounds(System.Drawing.RectangleF rect)
        {
            float sin = SinAngle,
                cos = CosAngle;
            // Corners are passed in the order left-bottom, left-top, right-top, right-bottom, each
            // through the same BitFlags.al call with the cached cosine and sine. Code that reads A
            // to D of the result depends on this order.
            return new GrapeCity.Documents.Common.Quadrilateral(BitFlags.al(rect.Left, rect.Bottom, cos, sin), BitFlags.al(rect.Left, rect.Top, cos, sin), BitFlags.al(rect.Right, rect.Top, cos, sin), BitFlags.al(rect.Right, rect.Bottom, cos, sin));
        }
        /// <summary>
        /// Counts UTF-16 code units of all glyph text, not glyphs: a glyph whose Unicode is a
        /// two-character string adds 2, and a glyph with a null Char or a null Unicode adds
        /// nothing.
        /// </summary>
        public int CountChars()
        {
            int count = 0;
            if (Lines != null)
            {
                foreach (var line in Lines)
                {
                    foreach (var glyph in line)
                    {
                        if (glyph.Char?.Unicode != null)
                        {
                            count += glyph.Char.Unicode.Length;
                        }
                    }
                }
            }

            return count;
        }
        /// <summary>
        /// Builds a new page at the same angle that holds only the content the FloatCompare tests
        /// accept against rect. It returns null when nothing is kept. A whole line is copied when
        /// FloatCompare.z accepts its full line quad. Otherwise, when FloatCompare.v accepts rect
        /// as a quad against the line quad, only the first unbroken run of glyphs accepted by z is
        /// kept.
        /// </summary>
        public RotatedPage Filter(System.Drawing.RectangleF rect)
        {
            RotatedPage result = new RotatedPage(Angle);
            if (Lines != null && Lines.Count > 0)
            {
                foreach (var line in Lines)
                {
                    TextLine4 slice;
                    var lineQuad = line.GetLineQuad();
                    if (FloatCompare.z(rect, lineQuad))
                    {
                        slice = line.Slice(0, line.Count);
                        // Slice copies the source line's Page, so the slice is pointed at the new
                        // page here, as in the partial case below.
                        slice.Page = result;
                        result.Lines.Add(slice);
                    }
                    else if (FloatCompare.v((GrapeCity.Documents.Common.Quadrilateral)rect, lineQuad))
                    {
                        // Finds the first glyph that z accepts. If none is accepted, start reaches
                        // line.Count and the line contributes nothing.
                        int start = 0;
                        for (; start < line.Count; start++)
                        {
                            var quad = line.GetQuad(start);
                            if (FloatCompare.z(rect, quad))
                                break;
                        }
                        if (start < line.Count)
                        {
                            // Extends the run while glyphs keep being accepted, and the first
                            // rejected glyph ends it, so later accepted glyphs are dropped. For 6
                            // glyphs accepted at indexes 1, 2 and 4, start is 1 and end stops at
                            // 3, so Slice(1, 2) keeps glyphs 1 and 2 only.
                            int end = start + 1;
                            for (; end < line.Count; end++)
                            {
                                var quad = line.GetQuad(end);
                                if (!FloatCompare.z(rect, quad))
                                    break;
                            }
                            slice = line.Slice(start, end - start);
                            slice.Page = result;
                            result.Lines.Add(slice);
                        }
                    }
                }
            }
            if (Images != null && Images.Count > 0)
            {
                foreach (var image in Images)
                {
                    if (FloatCompare.z(rect, image.Corners))
                    {
                        // The same ImageSegment instance is added, not a copy. Its Page still
                        // refers to this page, and a change to it shows in both pages.
                        result.Images.Add(image);
                    }
                }
            }
            // An empty result is reported as null rather than as an empty page.
            if (result.Lines.Count <= 0 && result.Images.Count <= 0)
            {
                return null;
            }
            return result;
        }
        /// <summary>
        /// Deep copy at the line and image level: every line and image is cloned and pointed at the
        /// new page. Glyph Char objects and image objects are still shared through the shallow
        /// Glyph and ImageSegment clones.
        /// </summary>
        public RotatedPage Clone()
        {
            RotatedPage result = new RotatedPage(Angle);
            this.Lines.ForEach(line =>
            {
                var copy = line.Clone();
                copy.Page = result;
                result.Lines.Add(copy);
            }
            );
            this.Images.ForEach(image =>
            {
                var copy = image.Clone();
                copy.Page = result;
                result.Images.Add(copy);
            }
            );
            return result;
        }
        public float AngleDegrees
        {
            // Converts the radian Angle: for example, π/2 gives 90 and -π/4 gives -45.
            get => (float)(Angle * 180f / System.Math.PI);
        }

        /// <summary>
        /// Set once in the constructor. SinAngle and CosAngle are derived from Angle and stay
        /// consistent with it.
        /// </summary>
        public readonly float Angle, SinAngle, CosAngle;
        /// <summary>
        /// The references are readonly but the lists are mutable. Filter and Clone fill them on new
        /// pages and set each copied line's Page to the page that holds it.
        /// </summary>
        public readonly System.Collections.Generic.List<TextLine4> Lines = new System.Collections.Generic.List<TextLine4>();
        public readonly System.Collections.Generic.List<ImageSegment> Images = new System.Collections.Generic.List<ImageSegment>();
    }
    internal class TextSpan
    {
        public ContentStreamRenderer.PathState CharInfo;
        public System.Numerics.Matrix3x2 Matrix;
        public string Text;
        public int Index;
    }
    /// <summary>
    /// Text style of a line: font, horizontal and vertical scale, rendering mode, and stroke and
    /// fill paints, each paint with an index. SameAs decides whether two styles match within a
    /// tolerance, and the explicit ITextAttrs members expose the same data through that interface.
    /// </summary>
    internal class TextAttributes : GrapeCity.Documents.Pdf.TextMap.ITextAttrs
    {
        public GrapeCity.Documents.Pdf.Text.Font FontFace;
        public float HorizontalScale;
        public float VerticalScale;
        public GrapeCity.Documents.Pdf.TextRenderingMode RenderMode;
        public global::GrapeCity.Documents.Core.GroupKind.PaintSpec StrokePaint;
        public byte StrokePaintIndex;
        public global::GrapeCity.Documents.Core.GroupKind.PaintSpec NonstrokePaint;
        public byte NonstrokePaintIndex;
        /// <summary>The width of an em (the horizontal font scale).</summary>
        public float EmWidth => HorizontalScale;
        public float b => EmWidth;

        /// <summary>The font size: the smaller of the two scales.</summary>
        public float FontSize => System.Math.Min(HorizontalScale, VerticalScale);

        /// <summary>
        /// IsSimilar and a both forward to SameAs with their arguments unchanged.
        /// </summary>
        public bool IsSimilar(TextAttributes other, float tolerance) => SameAs(other, tolerance);
        public bool a(TextAttributes other, float tolerance) => SameAs(other, tolerance);

        /// <summary>
        /// Compares fonts by reference, so two equal but distinct Font objects count as different;
        /// other must be non-null. The scales may differ by at most tolerance times the smaller of
        /// the two. With scales 10 and 10.4 and a tolerance of 0.05, the limit is 0.5, so the
        /// difference of 0.4 passes, while 10 and 11 fail.
        /// </summary>
        public bool SameAs(TextAttributes other, float tolerance)
        {
            if (!ReferenceEquals(FontFace, other.FontFace))
                return false;
            if (RenderMode != other.RenderMode)
                return false;
            // A relative check: a tolerance of 0 demands exactly equal scales.
            if (System.Math.Abs(HorizontalScale - other.HorizontalScale) > tolerance * System.Math.Min(HorizontalScale, other.HorizontalScale))
                return false;
            if (System.Math.Abs(VerticalScale - other.VerticalScale) > tolerance * System.Math.Min(VerticalScale, other.VerticalScale))
                return false;
            // The fill paint matters only for modes that fill, so two stroke-only or invisible
            // styles with different fill paints still match. Both RenderMode values are already
            // equal here, so checking this side is enough.
            if (RenderMode == GrapeCity.Documents.Pdf.TextRenderingMode.Fill ||
                RenderMode == GrapeCity.Documents.Pdf.TextRenderingMode.FillClip ||
                RenderMode == GrapeCity.Documents.Pdf.TextRenderingMode.FillStroke ||
                RenderMode == GrapeCity.Documents.Pdf.TextRenderingMode.FillStrokeClip)
            {
                if (NonstrokePaintIndex != other.NonstrokePaintIndex) return false;
                if (!NonstrokePaint.Equals(other.NonstrokePaint)) return false;
            }
            // The same rule applies to the stroke paint. FillStroke and FillStrokeClip go through
            // both checks.
            if (RenderMode == GrapeCity.Documents.Pdf.TextRenderingMode.Stroke ||
                RenderMode == GrapeCity.Documents.Pdf.TextRenderingMode.StrokeClip ||
                RenderMode == GrapeCity.Documents.Pdf.TextRenderingMode.FillStroke ||
                RenderMode == GrapeCity.Documents.Pdf.TextRenderingMode.FillStrokeClip)
            {
                if (StrokePaintIndex != other.StrokePaintIndex) return false;
                if (!StrokePaint.Equals(other.StrokePaint)) return false;
            }
            return true;
        }

        /// <summary>
        /// The explicit interface members return the same data as the public fields. The interface
        /// FontSize repeats the smaller-scale rule of the public FontSize.
        /// </summary>
        GrapeCity.Documents.Pdf.Text.Font GrapeCity.Documents.Pdf.TextMap.ITextAttrs.Font
        => FontFace;

        float GrapeCity.Documents.Pdf.TextMap.ITextAttrs.FontSize
        {
            get => System.Math.Min(HorizontalScale, VerticalScale);
        }
        GrapeCity.Documents.Pdf.TextRenderingMode GrapeCity.Documents.Pdf.TextMap.ITextAttrs.RenderingMode
        {
            get
            {
                return RenderMode;
            }
        }
        /// <summary>
        /// A colour is reported only when the paint's jx call returns true for its index; otherwise
        /// the interface gives null. The same holds for NonstrokeColor.
        /// </summary>
        System.Drawing.Color? GrapeCity.Documents.Pdf.TextMap.ITextAttrs.StrokeColor
        {
            get
            {
                if (StrokePaint.jx(StrokePaintIndex, out var color))
                    return color;
                return null;
            }
        }
        System.Drawing.Color? GrapeCity.Documents.Pdf.TextMap.ITextAttrs.NonstrokeColor
        {
            get
            {
                if (NonstrokePaint.jx(NonstrokePaintIndex, out var color))
                    return color;
                return null;
            }
        }
    }
    /// <summary>
    /// One glyph of a line: its box in the line's scaled space (see TextLine4.ToQuad), its
    /// character data and a Spacing value.
    /// </summary>
    internal class Glyph
    {

        /// <summary>
        /// Box is a struct, so it is copied. Char is a reference shared with the source.
        /// </summary>
        public Glyph Clone()
        {
            return new Glyph
            {
                Spacing = Spacing,
                Box = this.Box,
                Char = this.Char
            };
        }
        public float Spacing;
        public System.Drawing.RectangleF Box;
        public GrapeCity.Documents.Pdf.Text.Font.GlyphInfo2 Char;
    }
    /// <summary>
    /// A line of text: the list of its glyphs plus line metadata. Glyph boxes, LineBox and
    /// ColumnBox share one coordinate space, which ToQuad maps onto the page using the Attributes
    /// scales, Top, ColumnBox.X and Transform.
    /// </summary>
    internal class TextLine4 : System.Collections.Generic.List<Glyph>
    {
        /// <summary>
        /// Owning page. Slice copies it, so a caller that moves a line to another page must reset
        /// it, as Filter and Clone do.
        /// </summary>
        public RotatedPage Page;
        public int Id;
        public TextAttributes Attributes;
        public float Top;
        public System.Drawing.RectangleF ColumnBox;
        public System.Drawing.RectangleF LineBox;
        /// <summary>
        /// BuildBlocks groups only lines whose Kind is 0 into blocks.
        /// </summary>
        public int Kind;
        public System.Numerics.Matrix3x2 Transform;
        public bool IsSpaced, IsSynthetic;
        /// <summary>
        /// Takes the horizontal extent of ColumnBox and the vertical extent of LineBox, grown by a
        /// tenth of the line height on each side. For a LineBox at Y 100 with height 20, the
        /// padding is 2, which gives Y 98 and height 24.
        /// </summary>
        public System.Drawing.RectangleF GetPaddedBox()
        {
            float padding = LineBox.Height * .1f;
            return new System.Drawing.RectangleF
            {
                X = ColumnBox.X,
                Width = ColumnBox.Width,
                Y = LineBox.Y - padding,
                Height = LineBox.Height + padding * 2
            };
        }
        /// <summary>
        /// Concatenates each glyph's Unicode in list order. A null Unicode appends nothing, but
        /// every glyph must have a non-null Char. The glyph count only sizes the builder's starting
        /// capacity.
        /// </summary>
        public string GetText()
        {
            System.Text.StringBuilder text = new System.Text.StringBuilder(this.Count);
            foreach (var glyph in this)
            {
                text.Append(glyph.Char.Unicode);
            }
            return text.ToString();
        }
        public override string ToString()
        {
            return GetText();
        }
        /// <summary>
        /// Copies all line metadata and clones glyphs start through start+count-1. The range must
        /// lie within the line, or the list indexer throws ArgumentOutOfRangeException. Page and
        /// Attributes are shared references, and a count of 0 yields a line with metadata but no
        /// glyphs.
        /// </summary>
        public TextLine4 Slice(int start, int count)
        {
            TextLine4 result = new TextLine4();
            result.Page = Page;
            result.Id = Id;
            result.Attributes = Attributes;
            result.Top = Top;
            result.ColumnBox = ColumnBox;
            result.LineBox = LineBox;
            result.Kind = Kind;
            result.Transform = Transform;
            result.IsSynthetic = IsSynthetic;
            result.IsSpaced = IsSpaced;
            for (int i = 0; i < count; i++)
                result.Add(this[i + start].Clone());
            return result;
        }
        /// <summary>
        /// A full-length slice, so it shares Page and Attributes with the source just as Slice
        /// does.
        /// </summary>
        public TextLine4 Clone()
        {
            return Slice(0, this.Count);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public System.Drawing.PointF GetOrigin()
        {
            // The point that the line's local (0, 0) maps to under Transform.
            return GrapeCity.Documents.Drawing.Extensions.Transform(Transform, 0f, 0f);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public GrapeCity.Documents.Common.Quadrilateral ToQuad(System.Drawing.RectangleF box)
        {
            // Before Transform, the box is moved into the line's local unit space. X becomes the
            // distance from ColumnBox.X divided by the horizontal scale, Y becomes Top minus the
            // box top divided by the vertical scale, and the height is divided by the negated
            // vertical scale. Example: ColumnBox.X 50, Top 100, both scales 10, and a box with X
            // 70, Y 90, width 20 and height 10 gives X 2, Y 1, width 2 and height -1. Attributes
            // must be set and both scales non-zero.
            float scaleX = Attributes.HorizontalScale,
            scaleY = Attributes.VerticalScale;
            box.X = (box.X - ColumnBox.X) / scaleX;
            box.Width /= scaleX;
            box.Y = (Top - box.Top) / scaleY;
            box.Height /= -scaleY;
            return GrapeCity.Documents.Drawing.Extensions.Transform(Transform, box);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public GrapeCity.Documents.Common.Quadrilateral GetColumnQuad()
        {
            return ToQuad(ColumnBox);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public GrapeCity.Documents.Common.Quadrilateral GetLineQuad()
        {
            return ToQuad(LineBox);
        }
        /// <summary>
        /// Midpoints of the column quad's sides, each named by the two corners it joins: A(0,0) and
        /// B(4,0) give sideAB (2,0).
        /// </summary>
        public void ColumnMidpoints(out System.Drawing.PointF sideAB, out System.Drawing.PointF sideBC, out System.Drawing.PointF sideCD, out System.Drawing.PointF sideDA)
        {
            var quad = GetColumnQuad();
            sideAB = new System.Drawing.PointF((quad.A.X + quad.B.X) / 2, (quad.A.Y + quad.B.Y) / 2);
            sideBC = new System.Drawing.PointF((quad.B.X + quad.C.X) / 2, (quad.B.Y + quad.C.Y) / 2);
            sideCD = new System.Drawing.PointF((quad.C.X + quad.D.X) / 2, (quad.C.Y + quad.D.Y) / 2);
            sideDA = new System.Drawing.PointF((quad.D.X + quad.A.X) / 2, (quad.D.Y + quad.A.Y) / 2);
        }
        /// <summary>
        /// Same as ColumnMidpoints, but for the line quad built from LineBox.
        /// </summary>
        public void LineMidpoints(out System.Drawing.PointF sideAB, out System.Drawing.PointF sideBC, out System.Drawing.PointF sideCD, out System.Drawing.PointF sideDA)
        {
            var quad = GetLineQuad();
            sideAB = new System.Drawing.PointF((quad.A.X + quad.B.X) / 2, (quad.A.Y + quad.B.Y) / 2);
            sideBC = new System.Drawing.PointF((quad.B.X + quad.C.X) / 2, (quad.B.Y + quad.C.Y) / 2);
            sideCD = new System.Drawing.PointF((quad.C.X + quad.D.X) / 2, (quad.C.Y + quad.D.Y) / 2);
            sideDA = new System.Drawing.PointF((quad.D.X + quad.A.X) / 2, (quad.D.Y + quad.A.Y) / 2);
        }
        /// <summary>
        /// Page quad of a single glyph. Filter tests these per-glyph quads when a whole line is not
        /// accepted.
        /// </summary>
        public GrapeCity.Documents.Common.Quadrilateral GetQuad(int index)
        {
            return ToQuad(this[index].Box);
        }
    }
    /// <summary>
    /// Groups text lines into blocks. It alternately cuts a set of page boxes into rows along y and
    /// into columns along x wherever the gap between neighbours reaches a threshold. It then
    /// recurses into each piece until no more cuts are found.
    /// </summary>
    internal static class TextBlockBuilder
    {
        /// <summary>
        /// Output block: the lines of one leaf group in that group's final sorted order, and the
        /// union of their page boxes.
        /// </summary>
        public class LayoutBlock
        {
            public readonly System.Collections.Generic.List<TextLine4> Lines = new System.Collections.Generic.List<TextLine4>();
            public System.Drawing.RectangleF Bounds;
        }
        /// <summary>
        /// Settings for the cuts. VerticalAggregator turns line heights into the row gap threshold,
        /// and HorizontalAggregator turns glyph widths into the column gap threshold. The two Gap
        /// values set how thin a span can be before the next item is merged into it regardless of
        /// distance; both default to 1.
        /// </summary>
        public class ClusterOptions
        {
            /// <summary>
            /// The vertical default applies BitFlags.ao to the heights and falls back to their
            /// average when that yields NaN or 0. The horizontal default is twice the average
            /// width: glyph widths 4 and 6 give a threshold of 10.
            /// </summary>
            private System.Func<System.Collections.Generic.IEnumerable<float>, float> verticalAggregator = values =>
            {
                float result = BitFlags.ao(values);
                if (float.IsNaN(result) || result == 0)
                    result = System.Linq.Enumerable.Average(values);
                return result;
            }
            ,
            horizontalAggregator = values => System.Linq.Enumerable.Average(values) * 2f;
            private float horizontalGap = DefaultHorizontalGap,
                verticalGap = DefaultVerticalGap;
            private const float DefaultHorizontalGap = 1f,
                DefaultVerticalGap = 1f;
            internal readonly static GrapeCity.Documents.Pdf.Recognition.TableExtractOptions DefaultOptions = new GrapeCity.Documents.Pdf.Recognition.TableExtractOptions();
            public float HorizontalGap { get { return horizontalGap; } set { horizontalGap = value; } }
            public float VerticalGap { get { return verticalGap; } set { verticalGap = value; } }
            public System.Func<System.Collections.Generic.IEnumerable<float>, float> VerticalAggregator { get { return verticalAggregator; } set { verticalAggregator = value; } }
            public System.Func<System.Collections.Generic.IEnumerable<float>, float> HorizontalAggregator { get { return horizontalAggregator; } set { horizontalAggregator = value; } }
        }
        /// <summary>
        /// Heights are rounded to two decimals before aggregation, so 9.996 and 10.004 both count
        /// as 10.
        /// </summary>
        private static float HeightThreshold(System.Collections.Generic.IEnumerable<LayoutItem> items, ClusterOptions options)
        {
            // Height comes from the line's untransformed LineBox, while the gaps it is compared
            // with are measured between page boxes.
            var heights = System.Linq.Enumerable.Select(items, item => (float)System.Math.Round(item.Height, 2));
            return options.VerticalAggregator(heights);
        }
        /// <summary>
        /// Pools every glyph width of every item, each rounded to two decimals. An item contributes
        /// the widths of its glyphs, not its own width.
        /// </summary>
        private static float WidthThreshold(System.Collections.Generic.IEnumerable<LayoutItem> items, ClusterOptions options)
        {
            var widths = System.Linq.Enumerable.SelectMany(items, item => item.GetValues().Select(width => (float)System.Math.Round(width, 2)));
            return options.HorizontalAggregator(widths);
        }
        /// <summary>
        /// Sorts the group's items by box top and sweeps them into vertical spans. An item joins
        /// the current span when BitFlags.an holds for the span and item extents, when the span is
        /// still thinner than VerticalGap, or when the gap from the span's bottom to the item's top
        /// is below the height threshold. Otherwise the span is closed and a new one starts at that
        /// item. Each span's items stay contiguous in the sorted list, which StartIndex and Count
        /// rely on.
        /// </summary>
        private static void SplitRows(LayoutGroup group, int depth, ClusterOptions options)
        {
            // Zero or one item cannot be split, so the group stays a leaf with no Children.
            if (group.Items.Count <= 1)
            {
                return;
            }
            var items = group.Items;
            var count = items.Count;
            // Sorts group.Items in place. The StartIndex values below index into this sorted
            // order, and a leaf's block lines keep that order.
            items.Sort((r, t) => System.Math.Sign(r.Box.Y - t.Box.Y));
            float threshold = HeightThreshold(items, options);
            var item = items[0];
            var span = new ClusterSpan
            {
                Top = item.Box.Top,
                Bottom = item.Box.Bottom
            };
            System.Collections.Generic.List<ClusterSpan> spans = new System.Collections.Generic.List<ClusterSpan>();
            for (int i = 1; i < count; i++)
            {
                item = items[i];
                if (BitFlags.an(span.Top, span.Bottom, item.Box.Top, item.Box.Bottom))
                {
                    span.Bottom = System.Math.Max(span.Bottom, item.Box.Bottom);
                }
                else if (span.Bottom - span.Top < options.VerticalGap)
                {
                    // Thin span: the item is absorbed whatever the gap, and Bottom becomes that
                    // item's bottom rather than the larger of the two.
                    span.Bottom = item.Box.Bottom;
                }
                else
                {
                    float gap = item.Box.Top - span.Bottom;
                    // Example: for a span from 0 to 22, a next item top of 50 and a threshold of
                    // 10, the gap of 28 is not below 10. The span is closed with Count equal to i
                    // minus StartIndex, and a new span starts at i.
                    if (gap < threshold)
                    {
                        span.Bottom = item.Box.Bottom;
                    }
                    else
                    {
                        span.Count = i - span.StartIndex;
                        spans.Add(span);
                        span = new ClusterSpan { Top = item.Box.Top, Bottom = item.Box.Bottom, StartIndex = i };
                    }
                }
            }
            // A final span thinner than VerticalGap is folded into the previous span instead of
            // standing alone. When it is the only span, it is kept as is.
            if (spans.Count > 0 && span.Bottom - span.Top < options.VerticalGap)
            {
                var last = spans[spans.Count - 1];
                last.Bottom = span.Bottom;
                last.Count = count - last.StartIndex;
                spans[spans.Count - 1] = last;
            }
            else
            {
                span.Count = count - span.StartIndex;
                spans.Add(span);
            }
            // No row cut was found, so columns are tried on the same group at the same depth.
            if (spans.Count == 1)
            {
                SplitColumns(group, depth, options);
                return;
            }
            // Each span becomes a child group holding its slice of the sorted items. With at least
            // two non-empty spans, every child has fewer items than its parent, so the recursion
            // ends. The parent keeps all items, but AddBlocks reads only Children once they exist.
            group.Children = new System.Collections.Generic.List<LayoutGroup>();
            foreach (var rowSpan in spans)
            {
                var child = new LayoutGroup()
                {
                    Items = new System.Collections.Generic.List<LayoutItem>()
                };
                for (int i = 0; i < rowSpan.Count; i++)
                {
                    child.Items.Add(group.Items[i + rowSpan.StartIndex]);
                }
                group.Children.Add(child);
                // Each row is then cut into columns, so row and column cuts alternate down the
                // tree.
                SplitColumns(child, depth, options);
            }
        }
        /// <summary>
        /// Mirror of SplitRows along x: items are sorted by box left, and the ClusterSpan Top and
        /// Bottom fields hold left and right edges. The threshold comes from glyph widths through
        /// HorizontalAggregator, and the thin-span limit is HorizontalGap.
        /// </summary>
        private static void SplitColumns(LayoutGroup group, int depth, ClusterOptions options)
        {
            if (group.Items.Count <= 1)
            {
                return;
            }
            var items = group.Items;
            var count = items.Count;
            items.Sort((r, t) => System.Math.Sign(r.Box.X - t.Box.X));
            float threshold = WidthThreshold(items, options);
            var item = items[0];
            var span = new ClusterSpan
            {
                Top = item.Box.Left,
                Bottom = item.Box.Right
            };
            System.Collections.Generic.List<ClusterSpan> spans = new System.Collections.Generic.List<ClusterSpan>();
            for (int i = 1; i < count; i++)
            {
                item = items[i];
                if (BitFlags.an(span.Top, span.Bottom, item.Box.Left, item.Box.Right))
                {
                    span.Bottom = System.Math.Max(span.Bottom, item.Box.Right);
                }
                else if (span.Bottom - span.Top < options.HorizontalGap)
                {
                    span.Bottom = item.Box.Right;
                }
                else
                {
                    float gap = item.Box.Left - span.Bottom;
                    if (gap < threshold)
                    {
                        span.Bottom = item.Box.Right;
                    }
                    else
                    {
                        span.Count = i - span.StartIndex;
                        spans.Add(span);
                        span = new ClusterSpan { Top = item.Box.Left, Bottom = item.Box.Right, StartIndex = i };
                    }
                }
            }
            if (spans.Count > 0 && span.Bottom - span.Top < options.HorizontalGap)
            {
                var last = spans[spans.Count - 1];
                last.Bottom = span.Bottom;
                last.Count = count - last.StartIndex;
                spans[spans.Count - 1] = last;
            }
            else
            {
                span.Count = count - span.StartIndex;
                spans.Add(span);
            }
            if (spans.Count == 1)
            {
                // When neither direction cuts, rows are retried once at depth 1, and then the
                // group stays a leaf. This check stops SplitRows and SplitColumns from calling
                // each other forever on a group that cannot be split. Depth 1 arises only from
                // this retry and is passed on to its descendants, so those groups get no further
                // retry.
                if (depth == 0)
                    SplitRows(group, depth + 1, options);
                return;
            }
            group.Children = new System.Collections.Generic.List<LayoutGroup>();
            foreach (var columnSpan in spans)
            {
                var child = new LayoutGroup()
                {
                    Items = new System.Collections.Generic.List<LayoutItem>()
                };
                for (int i = 0; i < columnSpan.Count; i++)
                {
                    child.Items.Add(group.Items[i + columnSpan.StartIndex]);
                }
                group.Children.Add(child);
                // Each column is then cut into rows at the same depth.
                SplitRows(child, depth, options);
            }
        }
        /// <summary>
        /// Turns every Kind 0 line of the analyzer's direction groups into an item boxed in page
        /// space. It clusters all of them in one tree, starting with a row cut at depth 0, and
        /// returns each leaf group as a block in depth-first order. Lines from groups with
        /// different angles are clustered together by their page boxes.
        /// </summary>
        public static System.Collections.Generic.IList<LayoutBlock> BuildBlocks(TextLayoutAnalyzer analyzer, ClusterOptions options)
        {
            System.Collections.Generic.List<LayoutItem> items = new System.Collections.Generic.List<LayoutItem>();
            foreach (var page in analyzer.TextDirectionGroups)
            {
                items.AddRange(page.Lines?.Where(line => line.Kind == 0).Select(line => TextLineItem.FromLine(line)));
            }
            LayoutGroup root = new LayoutGroup()
            {
                Items = items
            };
            SplitRows(root, 0, options);
            BlockResult result = new BlockResult
            {
                Blocks = new System.Collections.Generic.List<LayoutBlock>()
            };
            // A root that was never split is the only leaf, so all items go into one block. With
            // no lines at all, that block is empty and its bounds keep the float.MaxValue and
            // float.MinValue seeds.
            if (root.Children == null || root.Children.Count <= 0)
            {
                AddBlock(root.Items, ref result);
            }
            else
            {
                AddBlocks(root.Children, ref result);
            }
            return result.Blocks;
        }
        /// <summary>
        /// A span along one axis: Top and Bottom are its start and end edges (left and right in
        /// SplitColumns), and StartIndex and Count select its items from the sorted list. As a
        /// struct, it is copied out of the list and written back whenever it changes.
        /// </summary>
        struct ClusterSpan
        {
            public float Top;
            public float Bottom;
            public int StartIndex;
            public int Count;
        }
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
        private struct BlockResult
        {
            public System.Collections.Generic.List<LayoutBlock> Blocks;
        }
        /// <summary>
        /// Appends one block to result, adding each item's line and taking the union of the items'
        /// boxes as Bounds. Every item must be a TextLineItem, as all items from BuildBlocks are.
        /// </summary>
        private static void AddBlock(System.Collections.Generic.IList<LayoutItem> items, ref BlockResult result)
        {
            var block = new LayoutBlock();
            result.Blocks.Add(block);
            float left = float.MaxValue,
                top = float.MaxValue,
                right = float.MinValue,
                bottom = float.MinValue;
            foreach (var item in items)
            {
                var box = item.Box;
                block.Lines.Add(((TextLineItem)item).Line);
                left = System.Math.Min(left, box.Left);
                top = System.Math.Min(top, box.Top);
                right = System.Math.Max(right, box.Right);
                bottom = System.Math.Max(bottom, box.Bottom);
            }
            block.Bounds = System.Drawing.RectangleF.FromLTRB(left, top, right, bottom);
        }
        /// <summary>
        /// Walks the tree depth-first in child order and emits a block for each group without
        /// Children, so blocks follow the order of the row and column cuts.
        /// </summary>
        private static void AddBlocks(System.Collections.Generic.IList<LayoutGroup> groups, ref BlockResult result)
        {
            foreach (var group in groups)
            {
                if (group.Children == null)
                {
                    AddBlock(group.Items, ref result);
                }
                else
                {
                    AddBlocks(group.Children, ref result);
                }
            }
        }
        /// <summary>
        /// Item being clustered: Box is the rectangle the cuts compare, Quad is the quad it came
        /// from, Height is the value HeightThreshold aggregates, and GetValues yields the widths
        /// WidthThreshold pools.
        /// </summary>
        private abstract class LayoutItem
        {
            public System.Drawing.RectangleF Box;
            public GrapeCity.Documents.Common.Quadrilateral Quad;
            public float Height;
            public abstract System.Collections.Generic.IEnumerable<float> GetValues();
            public abstract RotatedPage Page { get; }
        }
        private class TextLineItem : LayoutItem
        {
            public readonly TextLine4 Line;
            private TextLineItem(TextLine4 line)
            {
                Line = line;
            }
            public override string ToString()
            {
                return Line.ToString();
            }

            public override RotatedPage Page => Line.Page;

            /// <summary>
            /// Lazily yields glyph box widths in the line's own space, once per enumeration.
            /// </summary>
            public override System.Collections.Generic.IEnumerable<float> GetValues()
            {
                foreach (var glyph in Line)
                {
                    yield return glyph.Box.Width;
                }
            }
            /// <summary>
            /// Box comes from the transformed line quad through ToRect, so it is in page space,
            /// while Height stays the untransformed LineBox height.
            /// </summary>
            public static TextLineItem FromLine(TextLine4 line)
            {
                TextLineItem item = new TextLineItem(line);
                item.Quad = line.GetLineQuad();
                item.Box = item.Quad.ToRect();
                item.Height = line.LineBox.Height;
                return item;
            }
            /// <summary>
            /// Uses LineBox as it is, without ToQuad's scaling or Transform, so Box and Quad stay
            /// in the line's own space.
            /// </summary>
            public static TextLineItem FromLineBox(TextLine4 line)
            {
                TextLineItem item = new TextLineItem(line);
                item.Quad = (GrapeCity.Documents.Common.Quadrilateral)line.LineBox;
                item.Box = line.LineBox;
                item.Height = line.LineBox.Height;
                return item;
            }
        }
        /// <summary>
        /// Node of the cut tree: Items holds its items, and Children stays null for a leaf and is
        /// set once a row or column cut succeeds.
        /// </summary>
        private class LayoutGroup
        {
            public System.Collections.Generic.List<LayoutItem> Items;
            public System.Collections.Generic.List<LayoutGroup> Children;
        }
    }
    /// <summary>
    /// Base for regions described by a list of quads. TypeName is the runtime class name, and
    /// DisplayName defaults to it.
    /// </summary>
    internal abstract class Region2
    {
        public abstract System.Collections.Generic.IList<GrapeCity.Documents.Common.Quadrilateral> GetQuads();
        public virtual string TypeName => GetType().Name;
        public virtual string DisplayName => TypeName;
    }
    internal abstract class ShapeRegion : Region2
    {
    }
    /// <summary>
    /// Region made of First and the Tail lines copied from the given sequence.
    /// </summary>
    internal class ChainedRegion : ShapeRegion
    {
        public readonly TextLine4 First;
        public readonly System.Collections.Generic.List<TextLine4> Tail = new System.Collections.Generic.List<TextLine4>();
        public ChainedRegion(TextLine4 first, System.Collections.Generic.IEnumerable<TextLine4> tail)
        {
            First = first;
            // AddRange copies the sequence's elements, so later changes to the source sequence do
            // not reach Tail.
            Tail.AddRange(tail);
        }
        /// <summary>
        /// Returns First's column quad at index 0, followed by the Tail column quads in order, so
        /// the array always has Tail.Count + 1 entries.
        /// </summary>
        public override System.Collections.Generic.IList<GrapeCity.Documents.Common.Quadrilateral> GetQuads()
        {
            var quads = new GrapeCity.Documents.Common.Quadrilateral[Tail.Count + 1];
            quads[0] = First.GetColumnQuad();
            for (int i = 0; i < Tail.Count; i++)
            {
                quads[i + 1] = Tail[i].GetColumnQuad();
            }
            return quads;
        }
    }
}
