/*
 * Represents a run of text tokens in reading order and derives its geometry and text from each
 * token's Data. Three bounds methods take the union of ColumnBox, LineBox or padded boxes. The two
 * quadrilateral methods cut the run into touching slices, one per token, and the outline methods
 * walk those slices into a single ring of points. ComputeAverageHeight picks a dominant token
 * height by clustering. Tokens with CellFlags.b set are left out of the height clustering and of
 * the vertical extent of the bounds.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

using GrapeCity.Documents;
using GrapeCity.Documents.Common;

namespace GrapeCity.Documents.OpenType
{
    internal class TextRun3 : List<TextToken>
    {
        public TextLine5 ParentLine;

        public TextRun3 Copy(LayoutAnalyzer.PropertyBag2 map)
        {
            TextRun3 @this;
            if (map.TryGetValueAs(this, out @this))
            {
                return @this;
            }

            @this = new TextRun3();
            map.Add(this, @this);
            // The run is already in the map before ParentLine is copied, so a line that copies
            // this run again gets back the copy in progress.
            @this.ParentLine = ParentLine?.Copy(map);

            foreach (var ln in this)
            {
                @this.Add(ln.Clone(map));
            }

            return @this;
        }

        /// <summary>
        /// First, Last, StartIndex and GetText index the list directly and throw on an empty run.
        /// </summary>
        public TextToken First => this[0];

        public TextToken Last => this[Count - 1];
        public int StartIndex => First.Data.Kind;

        /// <summary>
        /// Clusters unflagged tokens by ColumnBox height and weights each cluster by the tokens'
        /// Data.Count. Two heights share a cluster when they differ by less than ratio times the
        /// smaller one, and the cluster keeps the height that opened it. Example with ratio 0.2 and
        /// heights 10, 11 and 20, each with Count 1: 11 joins 10 (1 &lt; 2), and 20 opens its own
        /// cluster (10 &gt;= 2). The weights are 2 and 1, so the result is 10.
        /// </summary>
        public float ComputeAverageHeight(float ratio)
        {
            var p = new Tolerance();
            p.Ratio = ratio;

            if (Count <= 0)
                return 0;

            // A single token returns its own height even when it is flagged.
            if (Count <= 1)
                return this[0].Data.ColumnBox.Height;

            var g = new List<BucketEntry>();

            var sum = 0f;
            foreach (var box in this)
            {
                var p2 = new BucketMatcher();
                p2.Context = p;
                if ((box.Style & CellFlags.b) == 0)
                {
                    p2.Height = box.Data.ColumnBox.Height;
                    var gr = g.FirstOrDefault(p2.Matches);
                    if (gr == null)
                    {
                        gr = new BucketEntry()
                        {
                            Height = p2.Height
                        };
                        g.Add(gr);
                    }

                    gr.Count += box.Data.Count;
                    sum += p2.Height;
                }
            }

            // Reached when every token is flagged.
            if (g.Count == 0)
                return 0;

            if (g.Count <= 1)
                return g[0].Height;

            // Sorts the clusters by weight, heaviest first.
            g.Sort((a, b) =>
            {
                return Math.Sign(b.Count - a.Count);
            });

            // When the two heaviest clusters weigh the same, the method falls back to the sum of
            // the unflagged heights divided by the total token count.
            if (g[0].Count != g[1].Count)
                return g[0].Height;
            return sum / Count;
        }

        class BucketEntry
        {
            public float Height;
            public int Count;
        }

        class Tolerance
        {
            public float Ratio;
        }

        class BucketMatcher
        {
            public float Height;
            public Tolerance Context;

            public bool Matches(BucketEntry g)
            {
                return Math.Abs(g.Height - Height) < Context.Ratio * Math.Min(Height, g.Height);
            }
        }

        /// <summary>
        /// Flagged tokens widen the result horizontally only. An empty run, or one whose tokens are
        /// all flagged, leaves the starting MaxValue/MinValue limits in place and yields an
        /// inverted rectangle.
        /// </summary>
        public RectangleF GetOuterBounds()
        {
            var left = float.MaxValue;
            var top = float.MaxValue;
            var right = float.MinValue;
            var bottom = float.MinValue;

            for (var i = 0; i < Count; i++)
            {
                var b = this[i];
                var bounds = b.Data.ColumnBox;
                left = Math.Min(left, bounds.Left);
                right = Math.Max(right, bounds.Right);
                if ((b.Style & CellFlags.b) == 0)
                {
                    top = Math.Min(top, bounds.Top);
                    bottom = Math.Max(bottom, bounds.Bottom);
                }
            }

            return RectangleF.FromLTRB(left, top, right, bottom);
        }

        /// <summary>
        /// Follows the same rule as GetOuterBounds, applied to each token's LineBox.
        /// </summary>
        public RectangleF GetInnerBounds()
        {
            var left = float.MaxValue;
            var top = float.MaxValue;
            var right = float.MinValue;
            var bottom = float.MinValue;

            for (var i = 0; i < Count; i++)
            {
                var b = this[i];
                var bounds = b.Data.LineBox;
                left = Math.Min(left, bounds.Left);
                right = Math.Max(right, bounds.Right);
                if ((b.Style & CellFlags.b) == 0)
                {
                    top = Math.Min(top, bounds.Top);
                    bottom = Math.Max(bottom, bounds.Bottom);
                }
            }

            return RectangleF.FromLTRB(left, top, right, bottom);
        }

        /// <summary>
        /// Follows the same rule again, applied to each token's GetPaddedBox.
        /// </summary>
        public RectangleF GetLayoutBounds()
        {
            var left = float.MaxValue;
            var top = float.MaxValue;
            var right = float.MinValue;
            var bottom = float.MinValue;

            for (var i = 0; i < Count; i++)
            {
                var b = this[i];
                var bounds = b.Data.GetPaddedBox();
                left = Math.Min(left, bounds.Left);
                right = Math.Max(right, bounds.Right);
                if ((b.Style & CellFlags.b) == 0)
                {
                    top = Math.Min(top, bounds.Top);
                    bottom = Math.Max(bottom, bounds.Bottom);
                }
            }

            return RectangleF.FromLTRB(left, top, right, bottom);
        }

        public string GetText()
        {
            var sb = new StringBuilder(First.Data.GetText());
            for (var i = 1; i < Count; i++)
            {
                sb.Append(this[i].Data.GetText());
            }

            return sb.ToString();
        }

        public override string ToString()
        {
            return GetText();
        }

        /// <summary>
        /// The slices are contiguous: each starts where the previous one ended, and the first
        /// starts at the first token's left edge. A slice ends at the next token's left edge unless
        /// the current token is taller, in which case it ends at its own right. The last slice ends
        /// at its own right. Example: boxes 0–10 and 12–20 of equal height give slices 0–12 and
        /// 12–20, closing the gap. Each rectangle is turned into a quad by its own token's ToQuad.
        /// </summary>
        public Quadrilateral[] GetQuadrilaterals()
        {
            var x = this[0].Data.ColumnBox.X;

            var count = Count;
            var quads = new Quadrilateral[count];
            for (var i = 0; i < count; i++)
            {
                var b = this[i];
                var bounds = b.Data.ColumnBox;
                float right;
                if (i == count - 1)
                {
                    right = bounds.Right;
                }
                else
                {
                    var x2 = this[i + 1].Data.ColumnBox;
                    if (bounds.Height > x2.Height)
                    {
                        right = bounds.Right;
                    }
                    else
                    {
                        right = x2.Left;
                    }
                }

                var rect = RectangleF.FromLTRB(x, bounds.Top, right, bounds.Bottom);
                quads[i] = b.Data.ToQuad(rect);
                x = right;
            }

            return quads;
        }

        /// <summary>
        /// Builds a ring from B and C of each slice going forward, then D and A going backward.
        /// append drops a point when FloatCompare.f holds for both coordinates against the last
        /// point added, so a corner repeated back-to-back appears once.
        /// </summary>
        public IList<PointF> GetOutline()
        {
            var r = new TopPointBuffer()
            {
                Points = new List<PointF>()
            };
            void append(PointF p)
            {
                if (r.Points.Count > 0)
                {
                    var p0 = r.Points[r.Points.Count - 1];
                    if (FloatCompare.f(p0.X, p.X) && FloatCompare.f(p0.Y, p.Y))
                        return;
                }

                r.Points.Add(p);
            }

            var quads = GetQuadrilaterals();
            for (var i = 0; i < quads.Length; i++)
            {
                append(quads[i].B);
                append(quads[i].C);
            }

            for (var i = quads.Length - 1; i >= 0; i--)
            {
                append(quads[i].D);
                append(quads[i].A);
            }

            return r.Points;
        }

        /// <summary>
        /// Uses the same slicing as GetQuadrilaterals, but applied to each token's LineBox.
        /// </summary>
        public Quadrilateral[] GetAltQuadrilaterals()
        {
            var count = Count;
            var quads = new Quadrilateral[count];
            var x = this[0].Data.LineBox.X;
            for (var i = 0; i < count; i++)
            {
                var b = this[i];
                var bounds = b.Data.LineBox;
                float right;
                if (i == count - 1)
                {
                    right = bounds.Right;
                }
                else
                {
                    var x2 = this[i + 1].Data.LineBox;
                    if (bounds.Height > x2.Height)
                    {
                        right = bounds.Right;
                    }
                    else
                    {
                        right = x2.Left;
                    }
                }

                var rect = RectangleF.FromLTRB(x, bounds.Top, right, bounds.Bottom);
                quads[i] = b.Data.ToQuad(rect);
                x = right;
            }

            return quads;
        }

        /// <summary>
        /// Builds the same ring as GetOutline, from GetAltQuadrilaterals.
        /// </summary>
        public IList<PointF> GetAltOutline()
        {
            var r = new BottomPointBuffer()
            {
                Points = new List<PointF>()
            };
            void append(PointF p)
            {
                if (r.Points.Count > 0)
                {
                    var p0 = r.Points[r.Points.Count - 1];
                    if (FloatCompare.f(p0.X, p.X) && FloatCompare.f(p0.Y, p.Y))
                        return;
                }

                r.Points.Add(p);
            }


            var quads = GetAltQuadrilaterals();
            for (var i = 0; i < quads.Length; i++)
            {
                append(quads[i].B);
                append(quads[i].C);
            }

            for (var i = quads.Length - 1; i >= 0; i--)
            {
                append(quads[i].D);
                append(quads[i].A);
            }

            return r.Points;
        }

        /// <summary>
        /// Holds the point list that the local append function captures.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        struct TopPointBuffer
        {
            public List<PointF> Points;
        }

        [StructLayout(LayoutKind.Auto)]
        struct BottomPointBuffer
        {
            public List<PointF> Points;
        }
    }
}
