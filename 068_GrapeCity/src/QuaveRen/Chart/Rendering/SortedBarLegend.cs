/*
 * Changes the funnel legend so that each slice becomes a shaped item, either a four-sided spike
 * bubble or a cone, chosen from the series' funnel style. Slices are also reordered by their
 * vertical distance from the renderer position before drawing. CreateBar builds each item with the
 * series fill and outline, and OrderItems sorts the list that BarLegend then draws.
 */
using GrapeCity.QuaveRen.Chart.Core.Draw;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;
using System;
using System.Collections;
using System.Drawing;
using Vector = GrapeCity.QuaveRen.Chart.Rendering.OrientationKind;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
    internal sealed class SortedBarLegend : BarLegend
    {
        public SortedBarLegend(ChartLayer screen)
            : base(screen)
        {
        }

        protected override ChartItem CreateBar(RectangleF rect, float widthCoeff, int index, DataSeries def)
        {
            return new SortedBarLegendItem(rect, widthCoeff, index, def){Backdrop = def.GetBackdrop(index, rect, false),
                    Outline = def.GetLine(index)};
        }

        /// <summary>
        /// Sorts the slices farthest first, by the vertical distance of their centres from the
        /// renderer position.
        /// </summary>
        protected override void OrderItems(ArrayList list, ChartRendererBase context)
        {
            list.Sort(new SortedBarLegendItem.ItemYComparer(context));
        }

        private class SortedBarLegendItem : ChartItem
        {
            private RectangleF bounds;

            private float widthCoeff;

            private PointF center;

            private float rotation;

            private Line outline;

            private Backdrop backdrop;

            public Backdrop Backdrop
            {
                get
                {
                    return backdrop;
                }

                set
                {
                    backdrop = value;
                }
            }

            public Line Outline
            {
                get
                {
                    return outline;
                }

                set
                {
                    outline = value;
                }
            }

            public PointF Center
            {
                get
                {
                    return center;
                }
            }

            /// <summary>
            /// A square base and zero rotation apply unless the series style is a
            /// FunnelSeriesStyle.
            /// </summary>
            private BaseStyle baseKind = BaseStyle.SquareBase;

            public SortedBarLegendItem(RectangleF rc, float ret, int index, DataSeries def)
                : base(index, def.MouseHandler)
            {
                bounds = rc;
                widthCoeff = ret;
                // The centre is fixed at construction, and it is the point the Y comparer
                // measures.
                center = new PointF(rc.X + rc.Width / 2f, rc.Y + rc.Height / 2f);
                FunnelSeriesStyle style = def.Style as FunnelSeriesStyle;
                if (style != null)
                {
                    baseKind = style.BaseKind;
                    rotation = style.Rotation;
                }
            }

            /// <summary>
            /// Builds the real shape at render time and hands it to the context instead of drawing
            /// it here. A square base gives a four-sided SpikeBubble inset by widthCoeff and turned
            /// by the style rotation. Any other base gives a cone that scales from widthCoeff to
            /// full size.
            /// </summary>
            protected override void Render(ChartRendererBase context)
            {
                ChartItem shape;

                if (baseKind == BaseStyle.SquareBase)
                {
                    shape = new SpikeBubble(Outline, Backdrop, bounds)
                    {
                        Inset = widthCoeff,
                        StartAngle = rotation,
                        SideCount = 4,
                        SpikeLength = 1f
                    };
                }
                else
                {
                    shape = new ConeRenderer(Outline, Backdrop, bounds)
                    {
                        StartScale = widthCoeff,
                        EndScale = 1f
                    };
                }

                context.AddItem(shape);
            }

            /// <summary>
            /// Applies the same rule as the horizontal comparer in MarkerLegendBase, but on Y: a
            /// slice 40 units away sorts before one 5 units away. Both arguments must be
            /// SortedBarLegendItem instances, or the cast throws.
            /// </summary>
            internal sealed class ItemYComparer : IComparer
            {
                private Vector origin;

                public ItemYComparer(ChartRendererBase ce)
                {
                    origin = ce.GetPosition();
                }

                public int Compare(object x, object y)
                {
                    if (x == y)
                    {
                        return 0;
                    }

                    SortedBarLegendItem first = (SortedBarLegendItem)x;

                    SortedBarLegendItem second = (SortedBarLegendItem)y;

                    double num = Math.Abs(origin.Y - first.Center.Y);

                    return Math.Sign(Math.Abs(origin.Y - second.Center.Y) - num);
                }
            }
        }
    }
}
