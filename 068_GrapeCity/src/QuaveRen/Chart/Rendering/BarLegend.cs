/*
 * Draws one data series as a funnel-style stack of trapezoid slices, with optional text labels
 * beside or over each slice. DrawLabel lays out the stacked values from ComputeStacks from top to
 * bottom. It hands each slice's rectangle and narrowing ratio to CreateBar and collects label
 * items from CreateLabels. OrderItems runs before the slices are drawn, and the labels are passed
 * to the context only after every slice has drawn. CreateBar and OrderItems are virtual, so a
 * subclass can change the slice shape and the drawing order.
 */
using GrapeCity.QuaveRen.Chart.Core.Draw;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;
using System;
using System.Collections;
using System.Drawing;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
    internal class BarLegend : SeriesRendererBase2
    {
        public BarLegend(ChartLayer screen)
            : base(screen)
        {
        }

        /// <summary>
        /// Stacks the slices downward from origin.Y, centred on origin.X. Each slice's top width is
        /// proportional to the share of the total not yet used above it, so the outline narrows
        /// linearly as the offset grows.
        /// </summary>
        protected override void DrawLabel(ChartRendererBase context, ChartLayer layer, PointF origin, float width, float height, DataSeries series)
        {
            double total;

            StackedValue[] values = ComputeStacks(series, out total);

            int count = values.Length;

            if (count <= 0)
            {
                return;
            }

            // The total is the divisor for the vertical unit below, so a zero or negative total
            // leaves nothing to scale, and nothing is drawn.
            if (total <= 0d)
            {
                return;
            }

            if (series.Style == null && !series.Presentation.HasBindings)
            {
                return;
            }

            FunnelSeriesStyle style = series.Style as FunnelSeriesStyle;

            float gap = 0f;

            // The gap fraction is the smaller of BottomWidth and the integer quotient (100 -
            // count) / (count - 1), divided by 100. For count 5 the quotient is 95 / 4 = 23, so a
            // BottomWidth of 10 gives a gap of 0.1. A single slice never gets a gap.
            if (style != null && count > 1)
            {
                gap = Math.Min(style.BottomWidth, (float)((100 - count) / (count - 1))) / 100f;
            }

            ArrayList list = new ArrayList(count);

            ArrayList list2 = new ArrayList();

            float scaleX = 1f;

            float scaleY = (float)total;

            float unitX = width / scaleX;

            float unitY = height / scaleY;

            float offset = 0f;

            for (int i = 0; i < count; i++)
            {
                int index = values[i].Index;

                // Each value is shrunk so that the count - 1 gaps fit. With gap 0.1 and five
                // slices the factor is 1 - 4 * 0.1 = 0.6, so a value of 20 becomes 12. Empty
                // entries use double.Epsilon in place of their value.
                float value = (float)(values[i].IsEmpty ? double.Epsilon : values[i].Value) * (1f - (count - 1) * gap);

                // relativeWidth is the fraction of the total still below this slice, (total -
                // offset) / total, and it sets the slice's top width. widthCoeff is the bottom
                // width as a share of the top width, clamped at zero. With total 100, offset 0 and
                // value 12, relativeWidth is 1 and widthCoeff is 0.88.
                float relativeWidth = (scaleY - offset) * scaleX / scaleY;

                float widthCoeff = Math.Max(0f, (scaleY - offset - value) / (scaleY - offset));

                // The X term centres the slice on origin.X whatever its width. Y and height are
                // the offset and the value, each scaled by height / total.
                RectangleF rectangleF = new RectangleF(origin.X + unitX * (scaleX - relativeWidth) / 2f - width / 2f, origin.Y + unitY * offset, unitX * relativeWidth, unitY * value);

                ChartItem item = CreateBar(rectangleF, widthCoeff, index, series);

                list.Add(item);

                // Labels are built only when the series marker has a decoration with a non-empty
                // format.
                if (series.Marker != null && series.Marker.Decoration != null && series.Marker.Decoration.Format.Length > 0)
                {
                    list2.AddRange(CreateLabels(origin, rectangleF, widthCoeff, width, series, style, index, layer));
                }

                // Advancing by the value plus total * gap leaves a gap below each slice.
                // Continuing the example, offset becomes 12 + 10 = 22, so the next slice starts at
                // 78 percent width.
                offset += value + (float)total * gap;
            }

            // This is a hook for a subclass to reorder the slices before drawing; the base version
            // keeps stacking order.
            OrderItems(list, context);

            foreach (ChartItem item in list)
            {
                item.Draw(context);
            }

            // Labels go to the context as one batch, after every slice has drawn.
            if (list2.Count > 0)
            {
                context.AddItems(list2);
            }
        }

        /// <summary>
        /// Builds the label for one slice, plus a connector line when the funnel style asks for
        /// side labels. The point's own descriptor takes precedence over the series marker. The
        /// marker's decoration supplies the format, text style, background and border.
        /// </summary>
        protected ArrayList CreateLabels(PointF origin, RectangleF bounds, float widthCoeff, float width, DataSeries series, FunnelSeriesStyle style, int index, ChartLayer layer)
        {
            ArrayList list = new ArrayList();

            LegendMarker marker = series.Presentation[index].Descriptor;

            if (marker == null)
            {
                marker = series.Marker;
            }

            TextAnchor anchor;

            PointF center;

            if (style != null && style.ShowLabels)
            {
                PointF[] points = new PointF[2];

                // The connector starts 3 units outside the midpoint of the slice's slanted right
                // edge, (3 + widthCoeff) / 4 of the way across. It runs to the right edge of the
                // drawing width, where the text is anchored by its left side. Any placement other
                // than Right mirrors this onto the left side.
                if (style.LabelPlacement == LabelsPlacement.Right)
                {
                    points[0] = new PointF(bounds.X + bounds.Width * (3f + widthCoeff) / 4f + 3f, bounds.Y + bounds.Height / 2f);
                    points[1] = new PointF(origin.X + width / 2f, points[0].Y);
                    anchor = TextAnchor.MiddleLeft;
                    center = points[1];
                }
                else
                {
                    points[1] = new PointF(bounds.X + bounds.Width * (1f - widthCoeff) / 4f - 3f, bounds.Y + bounds.Height / 2f);
                    points[0] = new PointF(origin.X - width / 2f, points[1].Y);
                    anchor = TextAnchor.MiddleRight;
                    center = points[0];
                }

                FilledPolyline connector = new FilledPolyline(points);

                // Without a separator line, the connector is drawn in the label's text colour.
                if (style.SeparatorLine == null)
                {
                    connector.Edge = new Line(marker.Decoration.TextStyle.Color);
                }
                else
                {
                    connector.Edge = style.SeparatorLine;
                }

                list.Add(connector);
            }
            else
            {
                // Without side labels, the text is centred inside the slice at its vertical
                // midpoint.
                center = new PointF(origin.X, bounds.Y + bounds.Height / 2f);
                anchor = TextAnchor.Center;
            }

            Shape2 textStyle = new Shape2();
            textStyle.Anchor = anchor;
            textStyle.Color = marker.Decoration.TextStyle.Color;
            textStyle.Font = marker.Decoration.TextStyle.Font;
            textStyle.Effect = marker.Decoration.TextStyle.Effect;

            string text = layer.FormatLabelText(series, index, marker.Decoration.Format);

            TextLabel label = new TextLabel(textStyle, center, text);
            label.Backdrop = marker.Decoration.Background.Backdrop;
            label.Line = marker.Decoration.Border;

            list.Add(label);

            return list;
        }

        /// <summary>
        /// The default slice is a flat trapezoid that takes its fill and outline for this point
        /// index from the series.
        /// </summary>
        protected virtual ChartItem CreateBar(RectangleF rect, float widthCoeff, int index, DataSeries def)
        {
            return new BarLegendItem(rect, widthCoeff, index, def.MouseHandler)
            {
                Backdrop = def.GetBackdrop(index, rect, false),
                Outline = def.GetLine(index)
            };
        }

        protected virtual void OrderItems(ArrayList list, ChartRendererBase context)
        {
        }

        /// <summary>
        /// Holds one slice's rectangle and narrowing ratio; CreateBar sets the fill and outline
        /// after construction.
        /// </summary>
        private class BarLegendItem : ChartItem
        {
            private RectangleF bounds;

            private float widthCoeff;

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

            public BarLegendItem(RectangleF rc, float ret, int index, IMouseHandler handler)
                : base(index, handler)
            {
                bounds = rc;
                widthCoeff = ret;
            }

            /// <summary>
            /// Draws the slice as a trapezoid: a full-width top edge at bounds.Y and a centred
            /// bottom edge narrowed to widthCoeff of the width. The fill is skipped for a null or
            /// transparent backdrop, and the outline is drawn as a closed polyline.
            /// </summary>
            protected override void Render(ChartRendererBase context)
            {
                float x = bounds.X;
                float y = bounds.Y;
                float width = bounds.Width;
                float height = bounds.Height;

                PointF[] array = new PointF[]
                {
                    new PointF(x, y),
                    new PointF(x + width * (1f - widthCoeff) / 2f, y + height),
                    new PointF(x + width * (1f + widthCoeff) / 2f, y + height),
                    new PointF(x + width, y)
                };

                if (Backdrop != null && !Backdrop.IsTransparentFill)
                {
                    context.FillBackdrop(Backdrop, array);
                }

                if (Outline != null)
                {
                    context.StrokePolyline(Outline, array, true);
                }
            }
        }
    }
}
