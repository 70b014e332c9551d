/*
 * Renders doughnut (ring) charts. Prepare measures the outside labels first, so that Draw can
 * shrink the radius to leave room for them. Draw then splits a full circle among all filtered
 * series according to their positive sums. The two extent fields written in calcLabelExtent are
 * read by Draw and by getShapesLabelOutside, so Prepare must run before Draw. Each series view
 * goes to drawSeriesView, which builds one Sector per positive point and advances a start angle
 * shared by reference. It then either queues outside label shapes or records an inside marker
 * position, and Layer.MarkerData draws those markers last.
 */
namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
    using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
    using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
    using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;
    using System;
    using System.Collections;
    using System.Drawing;

    internal class Doughnut : Renderer
    {
        /// <summary>
        /// Returns false for every doughnut; the axes are used here only for their world width and
        /// height.
        /// </summary>
        public override bool IsAxisRanged
        {
            get { return false; }
        }

        public override void Prepare(MeasuringDevice device)
        {
            base.Prepare(device);
            // Label extents are measured here with the measuring device, because Draw relies on
            // _staticExtent and _radialExtent already being set.
            calcLabelExtent(device, Layer);
        }

        public override void Draw(DrawingDevice device)
        {
            float width = Layer.AxisX.WorldWidth;
            float height = Layer.AxisY.WorldWidth;
            IEnumerable items = GetFilteredSeriesColl();
            double totalSum = 0;

            foreach (SeriesView sv in items)
            {
                // Only the positive sum of each series counts, and one angle unit covers all
                // series together. For example, two series summing 30 and 70 give a total of 100,
                // which is 2π/100 radians per unit.
                totalSum += sv.Series.CalcAggValue(AggregateFunc.PosSum);
            }

            // Nothing is drawn when no series has a positive value, which also avoids dividing by
            // zero in angleFactor. Markers are not drawn on this path either.
            if (totalSum <= 0)
            {
                return;
            }

            float angleFactor = (float)(2 * Math.PI / totalSum);
            float startAngle = 0;
            bool setStartAngle = false;
            PointF center = new PointF(width / 2, height / 2);

            // The radius is what remains of each half-dimension after the fixed label size,
            // divided by one plus the relative extent of explode, offset and tick. For example,
            // width 600, label width 100 and radial 0.5 give (300-100)/1.5 ≈ 133.3. The smaller of
            // the X and Y results is used, so the ring fits both ways.
            float radius = Math.Min(
                (width / 2 - _staticExtent.Width) / (1 + _radialExtent.Width),
                (height / 2 - _staticExtent.Height) / (1 + _radialExtent.Height));

            // Series are drawn only when the computed radius exceeds 200 units; markers are still
            // drawn afterwards.
            if (radius > 200f)
            {
                int seriesNo = 0;
                foreach (SeriesView sv in items)
                {
                    // Only the first series view in filtered order sets the starting angle,
                    // negated from its style's StartAngle, and the flag is set even when that
                    // style is not a doughnut style. Later series continue from wherever the
                    // previous one left startAngle.
                    if (!setStartAngle)
                    {
                        if (sv.Style is SeriesStyleDoughnut)
                        {
                            startAngle = -((SeriesStyleDoughnut)sv.Style).StartAngle;
                        }

                        setStartAngle = true;
                    }

                    if (sv.Series.Count > 0)
                    {
                        // seriesNo increases only for series that are actually drawn, so marker
                        // positions are keyed by drawn order rather than by position in the
                        // collection.
                        if (sv.Style != null || sv.Point.HasPerPointStyles)
                        {
                            drawSeriesView(
                                device,
                                center,
                                radius,
                                angleFactor,
                                ref startAngle,
                                sv,
                                seriesNo++);
                        }
                    }
                }
            }

            Layer.MarkerData.DrawMarkers(device);
        }

        public override int SeriesIndex(SeriesIndexes idx)
        {
            // Count maps to 1 series and Value to index 0; any other request returns -1.
            int index = -1;
            switch (idx)
            {
                case SeriesIndexes.Count: index = 1; break;
                case SeriesIndexes.Value: index = 0; break;
            }

            return index;
        }

        public override AbstractLegendItem[] CreateLegendItems(SeriesView seriesView)
        {
            return stdCreateLegendItems(seriesView, StdLegendMarkers.Bar);
        }

        /// <summary>
        /// These are ratios of the radius: the gap from the ring edge to the label elbow, the
        /// horizontal tick length, and a margin added once to the radial extent.
        /// </summary>
        private const float OUTSIDE_LABEL_OFFSET = 0.2f;
        private const float OUTSIDE_LABEL_TICKLEN = 0.15f;
        private const float DOUGHNUT_MARGIN_RATIO = 0.03f;

        /// <summary>
        /// The largest label width and half height in device units, border included.
        /// </summary>
        private SizeF _staticExtent;
        /// <summary>
        /// Sums of radius ratios: Width covers the full label line (explode, offset and tick), and
        /// Height the same without the tick. Draw divides by one plus these.
        /// </summary>
        private SizeF _radialExtent;

        // Calculate max extents of labels and ticks
        protected virtual void calcLabelExtent(MeasuringDevice device, ChartLayer layer)
        {
            // Width and height are maxima over all labels, while the ratios accumulate across
            // series, so each doughnut series adds its own explode, offset and tick to the radial
            // extent.
            float maxWidth = 0;
            float maxHeight = 0;
            float maxFactor = 0;
            float labelLineLen = 0;

            foreach (SeriesView sv in GetFilteredSeriesColl())
            {
                // Series without a doughnut style add nothing, neither labels nor ratios.
                if (!(sv.Style is SeriesStyleDoughnut cs))
                {
                    continue;
                }

                float expFactor = cs.ExplodeFactor;

                for (int i = sv.Series.Count, j = 0; j < i; j++)
                {
                    Marker m = sv.Point[j].Marker;
                    // Only per-point markers that have a label are measured, and only when the
                    // series uses outside labels.
                    if (cs.OutsideLabels && m != null && m.Label != null)
                    {
                        Label l = m.Label;
                        int borderWidth = 0;
                        if (l.BorderLine != null && l.BorderLine.Style != LineStyle.None)
                        {
                            borderWidth = (int)l.BorderLine.Weight;
                        }

                        GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes.Text text = new GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes.Text(
                            new TextStyle { Font = l.Font.Font }, PointF.Empty, layer.GetLabelText(sv, j, l.Format));

                        MeasureTextInfo measure = device.MeasureText(text);
                        maxWidth = Math.Max(maxWidth, measure.Bounds.Width + (borderWidth * 2));
                        // Half the height is kept because the label is anchored at its vertical
                        // center; getShapesLabelOutside doubles it back for the label bounds.
                        maxHeight = Math.Max(maxHeight, measure.Bounds.Height / 2 + borderWidth);
                    }

                    // A point-specific doughnut style can raise the explode ratio for the whole
                    // series, so the largest one found sets the extent.
                    if (sv.Point.IsStyleSpecified(j))
                    {
                        if (sv.Point[j].SeriesStyle is SeriesStyleDoughnut doughnutStyle)
                        {
                            expFactor = Math.Max(expFactor, doughnutStyle.ExplodeFactor);
                        }
                    }
                }

                // For example, explode 0.1 gives 0.1+0.2+0.15 = 0.45 for the line and 0.3 for the
                // label gap. With a single series, the final extents are 0.48 and 0.33 after the
                // margin.
                labelLineLen += expFactor + OUTSIDE_LABEL_OFFSET + OUTSIDE_LABEL_TICKLEN;
                maxFactor += expFactor + OUTSIDE_LABEL_OFFSET;
            }

            labelLineLen += DOUGHNUT_MARGIN_RATIO;
            maxFactor += DOUGHNUT_MARGIN_RATIO;

            _radialExtent = new SizeF(labelLineLen, maxFactor);
            _staticExtent = new SizeF(maxWidth, maxHeight);
        }

        /// <summary>
        /// Draws one series view as a ring. Each positive, non-empty point becomes a Sector whose
        /// sweep is value × angleFactor. startAngle, passed by reference, moves backwards by each
        /// sweep, so the next point and the next series start where this one ended. Sectors are
        /// drawn before labels so the labels stay on top.
        /// </summary>
        protected virtual void drawSeriesView(
            DrawingDevice device,
            PointF center,
            float radius,
            float angleFactor,
            ref float startAngle,
            SeriesView sv,
            int seriesNo)
        {
            SeriesStyleDoughnut style = sv.Style as SeriesStyleDoughnut;
            bool useOutsideLabels = style != null && style.OutsideLabels;
            // Hole size is the inner radius as a ratio of the radius; with no doughnut style the
            // sectors are solid wedges.
            float hole = 0f;
            if (style != null)
            {
                hole = style.HoleSize;
            }

            int count = sv.Series.Count;

            ArrayList list = new ArrayList(count);
            ArrayList labels = new ArrayList(count * 2);

            var context = new LabelRenderingContext();

            for (int i = 0; i < count; i++)
            {
                double val = sv.Series[i];
                // Empty and non-positive points take no angle, which matches the PosSum total used
                // for angleFactor.
                if (sv.Series.IsEmpty(i) || (val <= 0))
                {
                    continue;
                }

                float sweepAngle = (float)(val * angleFactor);
                // Angles decrease, so points run in the negative angular direction from the start.
                startAngle -= sweepAngle;
                if (startAngle <= 2 * Math.PI)
                {
                    startAngle += (float)(2 * Math.PI);
                }

                // midAngle bisects the sector and drives both the explode offset and label
                // placement; for example, start 1.0 with sweep 0.5 gives 1.25 radians.
                float midAngle = (float)(startAngle + (sweepAngle / 2));

                Sector s = new Sector(
                    sv.GetPointFillStyle(
                        i,
                        new RectangleF(0, 0, radius, radius),
                        false),
                    sv.GetPointBorderStyle(i),
                    i,
                    sv.ControlMouseHandler);

                // The explode ratio comes from the point's own style, not the series style.
                float expf = getPointExplodeFactor(sv, i);
                s.InnerRY = s.InnerRX = radius * hole;
                s.OuterRY = s.OuterRX = radius;
                s.StartAngle = startAngle;
                s.SweepAngle = sweepAngle;
                // Exploded sectors shift outward along midAngle by radius × explode; for example,
                // radius 100 and explode 0.1 move the center 10 units.
                s.Center = expf > 0
                    ? new PointF(
                        center.X + ((float)Math.Cos(midAngle) * radius * expf),
                        center.Y + ((float)Math.Sin(midAngle) * radius * expf))
                    : center;

                list.Add(s);

                // Labels depend on the series-level marker having a non-empty format, even though
                // getShapesLabelOutside prefers a per-point marker when one is present.
                bool putLabel = sv.Marker != null && sv.Marker.Label != null &&
                    sv.Marker.Label.Format.Length > 0;

                if (putLabel)
                {
                    if (useOutsideLabels)
                    {
                        labels.AddRange(
                            getShapesLabelOutside(
                                center, radius, midAngle, sv, style, i, context));
                    }
                    else
                    {
                        // Inside labels sit halfway between the inner and outer edge, plus the
                        // explode shift: radius·(hole+1)/2 + radius·explode. For example, hole 0.5
                        // and explode 0 give 0.75 × radius.
                        float r = radius * (hole + 1 + (2 * expf)) / 2;
                        PointF p = new PointF(
                            center.X + ((float)Math.Cos(midAngle) * r),
                            center.Y + ((float)Math.Sin(midAngle) * r));

                        // Inside labels are not drawn here; their positions are stored per series
                        // number and point, and Draw draws them through Layer.MarkerData at the
                        // end.
                        putMarkerPosition(seriesNo, i, p);
                    }
                }
            }

            // Draw the series point shapes
            device.Draw(list);

            if (labels.Count > 0)
            {
                device.Draw(labels);
            }
        }

        protected float getPointExplodeFactor(SeriesView seriesView, int pointIndex)
        {
            // Returns the explode ratio of the point's own doughnut style, or 0 when the point's
            // style is of another type.
            if (!(seriesView.Point[pointIndex].SeriesStyle is SeriesStyleDoughnut cs))
            {
                return 0F;
            }

            return cs.ExplodeFactor;
        }

        protected float getPointHoleSize(SeriesView seriesView, int pointIndex)
        {
            // Same lookup as getPointExplodeFactor, but for the hole ratio.
            if (!(seriesView.Point[pointIndex].SeriesStyle is SeriesStyleDoughnut cs))
            {
                return 0F;
            }

            return cs.HoleSize;
        }

        protected ICollection getShapesLabelOutside(
            PointF center,
            float radius,
            double midAngle,
            SeriesView sv,
            SeriesStyleDoughnut pointStyle,
            int pointIndex,
            LabelRenderingContext context)
        {
            // Uses the radius itself as the scale for the offset and tick lengths.
            return getShapesLabelOutside(
                center,
                radius,
                midAngle,
                sv,
                pointStyle,
                pointIndex,
                radius,
                context);
        }

        /// <summary>
        /// Builds the elbow leader line and the label text for one point. The line starts at the
        /// exploded outer edge and goes outward along midAngle by offset × lineSizeFactor. It then
        /// runs horizontally by tick × lineSizeFactor toward the side the point is on. The result
        /// is empty when the placed label misses the plot area.
        /// </summary>
        protected ICollection getShapesLabelOutside(
            PointF center,
            float radius,
            double midAngle,
            SeriesView sv,
            SeriesStyleDoughnut pointStyle,
            int pointIndex,
            float lineSizeFactor,
            LabelRenderingContext context)
        {
            ArrayList list = new ArrayList(2);

            float expf = getPointExplodeFactor(sv, pointIndex);
            Marker marker = sv.Point[pointIndex].Marker;
            // A per-point marker is used only when it has a label; otherwise the series marker
            // supplies the font, format and border.
            if (marker == null || marker.Label == null)
            {
                marker = sv.Marker;
            }

            // Normalizes the angle into [0, 2π] so the left-half test works for angles built up
            // from any start; for example, -π/2 becomes 3π/2.
            midAngle = Math.IEEERemainder(midAngle, 2 * Math.PI);
            if (midAngle < 0)
            {
                midAngle += 2 * Math.PI;
            }

            // Points strictly between π/2 and 3π/2 have a negative cosine and lie on the left, so
            // the tick points left and the text is anchored at its right edge.
            bool lsign =
                (midAngle > Math.PI / 2) &&
                (midAngle < Math.PI * 3 / 2);

            PointF[] p = new PointF[3];
            // For example, radius 100, explode 0.1 and lineSizeFactor 100 put p0 110 units from
            // the center, p1 20 units further out, and p2 15 units sideways.
            float factor = radius * (1 + expf);

            p[0] = new PointF(
                center.X + (((float)Math.Cos(midAngle) * factor)),
                center.Y + (((float)Math.Sin(midAngle) * factor)));

            p[1] = new PointF(
                p[0].X + (((float)Math.Cos(midAngle) * lineSizeFactor * OUTSIDE_LABEL_OFFSET)),
                p[0].Y + (((float)Math.Sin(midAngle) * lineSizeFactor * OUTSIDE_LABEL_OFFSET)));

            p[2] = new PointF(
                p[1].X + (OUTSIDE_LABEL_TICKLEN * (lsign ? -lineSizeFactor : lineSizeFactor)),
                p[1].Y);

            TextStyle style = new TextStyle();
            style.Anchor = lsign ? TextAnchor.CenterRight : TextAnchor.CenterLeft;
            style.Color = marker.Label.Font.Color;
            style.Font = marker.Label.Font.Font;
            style.Angle = marker.Label.Font.Angle;
            // The bounds use the widest measured label and twice the stored half height, so every
            // label gets the same box.
            style.ExternalBounds = new SizeF(_staticExtent.Width, _staticExtent.Height * 2);

            string labelText = Layer.GetLabelText(sv, pointIndex, marker.Label.Format);

            // The context is shared across the points of one drawSeriesView call and may move the
            // box; the returned location becomes the label anchor.
            RectangleF area = context
                .CalculateLabelAreaAdjustHorizontally(
                    new RectangleF(p[2], style.ExternalBounds),
                    lsign);

            PointF zeroPoint = new PointF(0.0f, 0.0f);
            RectangleF clipArea = Layer.PlotArea.BoundRect;
            // Only the plot area's size is kept; its location is reset to the origin before the
            // intersection test.
            clipArea = new RectangleF(zeroPoint, clipArea.Size);
            if (clipArea.IntersectsWith(area))
            {
                p[2] = area.Location;
                GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes.Text text = new GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes.Text(style, p[2], labelText)
                {
                    BoundFillStyle = marker.Label.Backdrop.GraphicsBackdrop,
                    BoundLineStyle = marker.Label.BorderLine
                };

                // The leader line takes the label's font color.
                list.Add(new Polyline(new GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Line(style.Color), p));

                list.Add(text);
            }

            return list;
        }
    }
}
