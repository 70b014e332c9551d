/*
 * Draws a 2D funnel chart series as a stack of polygon segments, with optional labels and callout
 * lines. DrawSeriesView picks one of two layouts. In the YIsHeight layout each value sets a
 * segment's height, and one outline that narrows to a neck sets the widths. In the other layout
 * each value sets the width of an edge, and every pair of neighbouring values forms one segment.
 * Both layouts build all segment and label shapes first, let SortFunnelSegment reorder the
 * segments, draw them, and then draw the labels on top; the neck fields are written during layout
 * and read later, when each FunnelSegment is drawn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
	/// <summary>
	/// Layout and labels live here; CreateFunnelSegment and SortFunnelSegment are the hooks that
	/// the 3D subclass overrides.
	/// </summary>
	internal class Funnel : FunnelPyramidBase
	{
		#region private/protected fields and properties

		/// <summary>
		/// Distance in device units between a segment's slanted edge and the start of its callout
		/// line.
		/// </summary>
		private const float GAP_TICKLEN = 3;

        /// <summary>
        /// Neck width: during the YIsHeight layout loop it is a fraction of the layer width (whose
        /// unit width is 1). After the loop it is in device units, which is the form
        /// FunnelSegment.DrawInternal reads.
        /// </summary>
        private float neckWidthAbs;
        /// <summary>
        /// Neck height: in value units (fraction times max) during layout, then scaled to device
        /// units; it is measured from neckOriginY.
        /// </summary>
        private float neckHeightAbs;
        /// <summary>
        /// Device Y of the row where stacking starts (center.Y); the neck height is counted from
        /// here.
        /// </summary>
        private float neckOriginY;

        protected float NeckWidth
        {
            get { return this.neckWidthAbs; }
        }

        protected float NeckHeight
        {
            get { return this.neckHeightAbs; }
        }

		#endregion

		#region methods

		// draw series view
		protected override void DrawSeriesView(DrawingDevice device, ChartLayer chartLayer, PointF center, float layerWidth, float layerHeight, SeriesView sv)
		{
			// A series without a funnel/pyramid style falls back to the YIsHeight layout.
			SeriesStyleFunnelPyramid pStyle = sv.Style as SeriesStyleFunnelPyramid;
			if (pStyle == null || pStyle.FunnelStyle == FunnelStyle.YIsHeight)
			{
				this.DrawSeriesViewYIsHeight(device, chartLayer, center, layerWidth, layerHeight, sv);
			}
			else
			{
				this.DrawSeriesViewYIsWidth(device, chartLayer, center, layerWidth, layerHeight, sv);
			}
		}

        /// <summary>
        /// Stacks one segment per positive, non-empty point, going from the last point to the first
        /// and starting at center.Y, each one as tall as its scaled value. Widths follow one
        /// outline: neckWidth up to neckHeight from the start row, then widening linearly to the
        /// full layer width at max. Layout runs in a unit space (width 1, height max) and is scaled
        /// by dxRel2Abs and dyRel2Abs.
        /// </summary>
        protected void DrawSeriesViewYIsHeight(DrawingDevice device, ChartLayer chartLayer, PointF center, float layerWidth, float layerHeight, SeriesView sv)
        {
            // prepare data
            double max;
            IList<double> values = this.PrepareData(sv, out max);
            int k = values.Count;
            // Nothing to draw with no points or no positive maximum; max > 0 also keeps dyRel2Abs
            // finite.
            if (k <= 0 || max <= 0.0)
                return;

            // Without a series style, per-point styles are needed to fill anything.
            if (sv.Style == null && !sv.Point.HasPerPointStyles)
                return;

            SeriesStyleFunnelPyramid pStyle = sv.Style as SeriesStyleFunnelPyramid;

            float gapFactor = FunnelPyramidBase.CalcGapFactor(k, pStyle);

            float neckWidth = 0; // 0%...50%
            float neckHeight = 0; // 0%...50%
            if (pStyle != null)
            {
                // Percentages are capped at 50 and turned into fractions. neckHeightAbs therefore
                // stays at most max/2, and the divisor layerHeightValue - neckHeightAbs used below
                // stays at least max/2.
                neckWidth = Math.Min(pStyle.NeckWidth, 50) / 100.0f;
                neckHeight = Math.Min(pStyle.NeckHeight, 50) / 100.0f;
            }

            ArrayList shapes = new ArrayList(k);
            ArrayList textLabels = new ArrayList();

            // Unit layout space: width 1 across the layer and height max along the stacking
            // direction; the two factors convert these units to device units.
            float layerWidthValue = 1.0f;
            float layerHeightValue = (float)max;
            float dxRel2Abs = layerWidth / layerWidthValue;
            float dyRel2Abs = layerHeight / layerHeightValue;

            // The neck stays in unit space here because the width formulas in the loop work in
            // those units.
            this.neckWidthAbs = neckWidth * layerWidthValue;
            this.neckHeightAbs = neckHeight * layerHeightValue;
            this.neckOriginY = center.Y;

            float baseHeight = 0.0f;
            // j runs from k-1 down to 0, so the last point is stacked first at center.Y and each
            // later segment lies farther from it.
            for (int i = 0; i < k; i++)
            {
                int j = k - i - 1;

                double v = values[j]; // v => [0, max]
                // Skipped points leave no gap, because baseHeight only advances for drawn
                // segments.
                if (sv.Series.IsEmpty(j) || v <= 0.0)
                    continue;

                // calc trapezium
                float height = (float)v * (1.0f - (k - 1) * gapFactor);

                // height shrinks the value so the gaps fit: if the drawn values add up to max, the
                // heights plus k-1 inner gaps of max*gapFactor span exactly max. topWidth is the
                // outline width at the far edge (baseHeight+height). Example: max 100, neck 20%
                // high and 10% wide (20 and 0.1), baseHeight 40, height 30 gives topWidth =
                // 50*0.9/80 + 0.1 = 0.6625.
                float topWidth = baseHeight + height <= this.neckHeightAbs ? 0.0f :
                    (baseHeight + height - this.neckHeightAbs) * (layerWidthValue - this.neckWidthAbs) / (layerHeightValue - this.neckHeightAbs);
                topWidth += this.neckWidthAbs;

                // Same outline evaluated at the near edge (baseHeight); in the example above this
                // is (40-20)*0.9/80 + 0.1 = 0.325.
                float baseWidth = baseHeight <= this.neckHeightAbs ? 0.0f :
                    (baseHeight - this.neckHeightAbs) * (layerWidthValue - this.neckWidthAbs) / (layerHeightValue - this.neckHeightAbs);
				baseWidth += this.neckWidthAbs;

                // Ratio of the near-edge width to the far-edge width, at most 1; in the example
                // 0.325/0.6625 ≈ 0.49. The rectangle below is as wide as the far edge and centred
                // on center.X.
                float topFactor = baseWidth / topWidth;

                RectangleF bounds = new RectangleF(center.X - layerWidth / 2 + dxRel2Abs * ((layerWidthValue - topWidth) / 2),
                    center.Y + dyRel2Abs * baseHeight,
                    dxRel2Abs * topWidth,
                    dyRel2Abs * height);

                // The far edge is passed as the full bounds width (1.0) and the near edge as
                // topFactor, matching the vertex order in FunnelSegment.DrawInternal.
                Shape shape = CreateFunnelSegment(bounds, 1.0f, topFactor, j, sv);
                if (shape != null)
                    shapes.Add(shape);

                // Labels are built only when the series marker has a non-empty format.
                if (sv.Marker != null && sv.Marker.Label != null &&
                    sv.Marker.Label.Format.Length > 0)
                {
                    textLabels.AddRange(this.GetLabelShapeYIsHeight(center, bounds, topFactor, layerWidth, sv, pStyle, j, chartLayer));
                }

                // Advance past this segment plus one gap of max*gapFactor value units.
                baseHeight = baseHeight + height + (float)max * gapFactor;
            }

            // The neck is converted to device units only after the loop. The shapes are drawn
            // below, and FunnelSegment.DrawInternal compares the neck with device coordinates.
            this.neckWidthAbs *= dxRel2Abs;
            this.neckHeightAbs *= dyRel2Abs;

            // draw labels
            this.SortFunnelSegment(shapes, device);

            // Segments are drawn before the labels so that the labels end up on top.
            foreach (Shape shape in shapes)
                shape.Draw(device);

            if (textLabels.Count > 0)
                device.Draw(textLabels);
        }

        /// <summary>
        /// Each pair of neighbouring points forms one segment whose two edge widths are
        /// proportional to the two values, relative to the largest value (bound), which spans the
        /// full layer width. The k-1 segments are stacked starting with the last pair at center.Y.
        /// They share edges, because the near edge of one segment and the far edge of the segment
        /// before it come from the same value. No neck is used.
        /// </summary>
        protected void DrawSeriesViewYIsWidth(DrawingDevice device, ChartLayer chartLayer, PointF center, float layerWidth, float layerHeight, SeriesView sv)
        {
            // prepare data
            double maxValue;
            IList<double> values = this.PrepareData(sv, out maxValue);
            int k = values.Count;
            // At least two points are needed to form one segment.
            if (k <= 1 || maxValue <= 0.0)
                return;

            if (sv.Style == null && !sv.Point.HasPerPointStyles)
                return;

            // The largest value becomes the full layer width.
            double bound = double.MinValue;
            for (int i = 0; i < k; i++)
                bound = Math.Max(bound, values[i]);

            SeriesStyleFunnelPyramid pStyle = sv.Style as SeriesStyleFunnelPyramid;

            float gap = 0; // 0%...maxValue per segment
            // Gap per segment in layer units, where one unit is one segment slot. It is capped by
            // the integer division (100-k)/(k-1); for example k = 5 caps it at 95/4 = 23%. For k
            // from 2 to 100 this keeps the segment height 1-(k-2)*gap positive.
            if (pStyle != null)
                gap = Math.Min(pStyle.PointGapPct, (100 - k) / (k - 1)) / 100.0f;

            ArrayList shapes = new ArrayList(k);
            ArrayList textLabels = new ArrayList();

            // Unit space: width bound and height k-1, one unit per segment.
            float layerWidthValue = (float)bound;
            float layerHeightValue = k - 1;
            float dxRel2Abs = layerWidth / layerWidthValue;
            float dyRel2Abs = layerHeight / layerHeightValue;

            // The neck fields are shared with the other layout. Zeroing them makes
            // FunnelSegment.DrawInternal take its plain trapezoid branch for segments at or past
            // center.Y.
            this.neckWidthAbs = 0;
            this.neckHeightAbs = 0;
            this.neckOriginY = center.Y;

            float baseHeight = 0.0f;
            for (int i = 0; i < k - 1; i++)
            {
                // Pairs run from (k-2, k-1) down to (0, 1).
                int j = k - i - 2; // j: 0...k-2

                int indexBase = j;
                int indexTop = indexBase + 1;

                double baseValue = values[indexBase]; // [0, bound], big value
                double topValue = values[indexTop]; // [0, bound], small value

                // All segments share one height. With the advance below, k-1 heights plus k-2
                // inner gaps of (k-1)*gap span exactly k-1 units. Example k = 3, gap 0.1: height
                // 0.9, the second segment starts at 1.1 and ends at 2.0.
                float height = 1.0f - (k - 2) * gap; // 1...0

                // The bounds always cover the full layer width; the edge widths come only from the
                // factors.
                float topWidth = layerWidthValue; // trapezium strip

                // The far edge's ratio comes from values[j] and the near edge's from values[j+1].
                // That near edge matches the far edge of the segment drawn just before, which used
                // values[j+1] as its base.
                float topFactor = (float)(baseValue / topWidth);
                float baseFactor = (float)(topValue / topWidth);

                RectangleF bounds = new RectangleF(center.X - layerWidth / 2,
                    center.Y + dyRel2Abs * baseHeight,
                    dxRel2Abs * topWidth,
                    dyRel2Abs * height);

                // topFactor goes to the far edge (y+height) and baseFactor to the near edge (y).
                Shape shape = CreateFunnelSegment(bounds, topFactor, baseFactor, indexBase, sv);
                if (shape != null)
                    shapes.Add(shape);

                if (sv.Marker != null && sv.Marker.Label != null &&
                    sv.Marker.Label.Format.Length > 0)
                {
                    // Each point's label sits on the edge drawn from its value, so the base point
                    // is labelled at the far edge (offset bounds.Height).
                    textLabels.AddRange(this.GetLabelShapeYIsWidth(center, bounds, topFactor, bounds.Height, layerWidth,
                        sv, pStyle, indexBase, chartLayer));

                    // The last point owns only the near edge of the first segment drawn, so it is
                    // labelled once, here, at offset 0.
                    if (indexTop == k - 1)
                    {
                        textLabels.AddRange(this.GetLabelShapeYIsWidth(center, bounds, baseFactor, 0.0f, layerWidth, sv,
                            pStyle, indexTop, chartLayer));
                    }
                }

                baseHeight = baseHeight + height + (k - 1) * gap;
            }

            // draw labels
            this.SortFunnelSegment(shapes, device);

            foreach (Shape shape in shapes)
                shape.Draw(device);

            if (textLabels.Count > 0)
                device.Draw(textLabels);
        }

        /// <summary>
        /// Builds the label for one YIsHeight segment at its mid-height, plus a callout line when
        /// labels are placed outside. factor is the segment's near-to-far edge width ratio. A
        /// point's own marker takes precedence over the series marker.
        /// </summary>
        protected ArrayList GetLabelShapeYIsHeight(PointF center, RectangleF bounds, float factor, float layerWidth,
            SeriesView sv, SeriesStyleFunnelPyramid pointStyle, int pointIndex, ChartLayer layer)
        {
            ArrayList result = new ArrayList();

            Marker marker = sv.Point[pointIndex].Marker;
            if (marker == null)
                marker = sv.Marker;

            // draw callout line and get overall bounds, markers are attached to main vertice
            PointF commonCenter;
            TextAnchor anchor;
            if (pointStyle.OutsideLabels)
            {
                PointF[] vertices = new PointF[2];
                if (pointStyle.OutsideLabelsPlacement == LabelsPlacement.Right)
                {
                    // At mid-height the right slanted edge lies halfway between X + W*(1+factor)/2
                    // and X + W, that is at X + W*(3+factor)/4. The line starts GAP_TICKLEN past
                    // it and runs to the layer's right edge, where the text is anchored.
                    vertices[0] = new PointF(bounds.X + bounds.Width * (3 + factor) / 4 + GAP_TICKLEN,
                        bounds.Y + bounds.Height / 2);
                    vertices[1] = new PointF((center.X + layerWidth / 2), vertices[0].Y);

                    anchor = TextAnchor.MiddleLeft;
                    commonCenter = vertices[1];
                }
                else
                {
                    // Mirror of the right case: at mid-height the left edge is at X +
                    // W*(1-factor)/4. vertices[0] is the layer edge, so the polyline still runs
                    // left to right.
                    vertices[1] = new PointF(bounds.X + bounds.Width * (1 - factor) / 4 - GAP_TICKLEN,
                        bounds.Y + bounds.Height / 2);
                    vertices[0] = new PointF((center.X - layerWidth / 2), vertices[1].Y);

                    anchor = TextAnchor.MiddleRight;
                    commonCenter = vertices[0];
                }

                Polyline line = new Polyline(vertices);
                // Without a configured callout line, the line takes the label font colour.
                if (pointStyle.CalloutLine == null)
                    line.LineStyle = new Line(marker.Label.Font.Color);
                else
                    line.LineStyle = pointStyle.CalloutLine;

                result.Add(line);
            }
            else
            {
                // Inside labels are centred horizontally on the chart and vertically on the
                // segment.
                commonCenter = new PointF(center.X, bounds.Y + bounds.Height / 2);
                anchor = TextAnchor.Center;
            }

            TextStyle style = new TextStyle();
            style.Anchor = anchor;
            style.Color = marker.Label.Font.Color;
            style.Font = marker.Label.Font.Font;
            style.Angle = marker.Label.Font.Angle;

            string text = layer.GetLabelText(sv, pointIndex, marker.Label.Format);
            Text labelText = new Text(style, commonCenter, text);

            labelText.BoundFillStyle = marker.Label.Backdrop.GraphicsBackdrop;
            labelText.BoundLineStyle = marker.Label.BorderLine;
            result.Add(labelText);

            return result;
        }

        /// <summary>
        /// Same as GetLabelShapeYIsHeight, but the label sits on a segment edge rather than at its
        /// middle. height is the edge's offset from bounds.Y (0 or bounds.Height) and topFactor is
        /// that edge's width ratio. Because the bounds span the whole layer, half the edge width,
        /// bounds.Width*topFactor/2, is measured from center.X.
        /// </summary>
        protected ArrayList GetLabelShapeYIsWidth(PointF center, RectangleF bounds, float topFactor, float height, float layerWidth,
            SeriesView sv, SeriesStyleFunnelPyramid pointStyle, int pointIndex, ChartLayer layer)
        {
            ArrayList result = new ArrayList();

            Marker marker = sv.Point[pointIndex].Marker;
            if (marker == null)
                marker = sv.Marker;

            // draw callout line and get overall bounds, markers are attached to main vertice
            PointF commonCenter;
            TextAnchor anchor;
            if (pointStyle.OutsideLabels)
            {
                PointF[] vertices = new PointF[2];
                if (pointStyle.OutsideLabelsPlacement == LabelsPlacement.Right)
                {
                    vertices[0] = new PointF(center.X + bounds.Width * topFactor / 2 + GAP_TICKLEN,
                        bounds.Y + height);
                    vertices[1] = new PointF((center.X + layerWidth / 2), vertices[0].Y);

                    anchor = TextAnchor.MiddleLeft;
                    commonCenter = vertices[1];
                }
                else
                {
                    vertices[1] = new PointF(center.X - bounds.Width * topFactor / 2 - GAP_TICKLEN,
                        bounds.Y + height);
                    vertices[0] = new PointF((center.X - layerWidth / 2), vertices[1].Y);

                    anchor = TextAnchor.MiddleRight;
                    commonCenter = vertices[0];
                }

                Polyline line = new Polyline(vertices);
                if (pointStyle.CalloutLine == null)
                    line.LineStyle = new Line(marker.Label.Font.Color);
                else
                    line.LineStyle = pointStyle.CalloutLine;

                result.Add(line);
            }
            else
            {
                commonCenter = new PointF(center.X, bounds.Y + height);
                anchor = TextAnchor.Center;
            }

            TextStyle style = new TextStyle();
            style.Anchor = anchor;
            style.Color = marker.Label.Font.Color;
            style.Font = marker.Label.Font.Font;
            style.Angle = marker.Label.Font.Angle;

            string text = layer.GetLabelText(sv, pointIndex, marker.Label.Format);
            Text labelText = new Text(style, commonCenter, text);

            labelText.BoundFillStyle = marker.Label.Backdrop.GraphicsBackdrop;
            labelText.BoundLineStyle = marker.Label.BorderLine;
            result.Add(labelText);

            return result;
        }

        /// <summary>
        /// Hook that builds one segment shape; the 2D version wraps the bounds and factors in a
        /// FunnelSegment with the point's fill and border.
        /// </summary>
        protected virtual Shape CreateFunnelSegment(RectangleF bounds, float topFactor, float bottomFactor,
            int itemIndex, SeriesView sv)
        {
            Funnel.FunnelSegment shape = new Funnel.FunnelSegment(bounds, topFactor, bottomFactor, this, itemIndex, sv.ControlMouseHandler);
            shape.FillStyle = sv.GetPointFillStyle(itemIndex, bounds, false);
            shape.LineStyle = sv.GetPointBorderStyle(itemIndex);
            return shape;
        }

        /// <summary>
        /// Draw-order hook; the 2D segments keep their creation order.
        /// </summary>
        protected virtual void SortFunnelSegment(ArrayList shapes, DrawingDevice device)
        {
        }
        #endregion

        /// <summary>
        /// One 2D segment drawn as a polygon. topFactor is the width ratio at edge y+height and
        /// bottomFactor at edge y, both as fractions of bounds.Width.
        /// </summary>
        class FunnelSegment : Shape
        {
            #region fields and propeties

            private RectangleF bounds;
            private float topFactor;
            private float bottomFactor;
            /// <summary>
            /// Owning chart, read for the neck geometry at draw time.
            /// </summary>
            private Funnel funnel;
            private Line _lineStyle;
            private Backdrop _fillStyle;
            public Backdrop FillStyle
            {
                get { return this._fillStyle; }
                set { this._fillStyle = value; }
            }

            public Line LineStyle
            {
                get { return this._lineStyle; }
                set { this._lineStyle = value; }
            }
            #endregion

            #region methods

            public FunnelSegment(RectangleF bounds, float topFactor, float bottomFactor, Funnel funnel, int itemIndex, GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.IMouseHandler mouseHandler) :
                base(itemIndex, mouseHandler)
            {
                this.bounds = bounds;
                this.topFactor = topFactor;
                this.bottomFactor = bottomFactor;
                this.funnel = funnel;
            }

            protected override void DrawInternal(DrawingDevice device)
            {
                // treat trapezium
                float x = this.bounds.X, y = this.bounds.Y;
                float width = this.bounds.Width, height = this.bounds.Height;
                // The neck values are already in device units here. The neck height is relative to
                // the layer top, so that top is added before comparing with the bounds' Y.
                float neckHeight = this.funnel.neckOriginY + this.funnel.NeckHeight, neckWidth = this.funnel.NeckWidth;

                PointF[] vertices;
                // Segment lies wholly past the neck: a trapezoid centred in the bounds.
                if (neckHeight <= y)
                {
                    vertices = new PointF[]
                    {
                        new PointF(x + width * (1 - bottomFactor) / 2, y),
                        new PointF(x + width * (1 - topFactor) / 2, y + height),
                        new PointF(x + width * (1 + topFactor) / 2, y + height),
                        new PointF(x + width * (1 + bottomFactor) / 2, y)
                    };
                }
                else if (neckHeight >= y + height)
                {
                    // Segment lies wholly inside the neck: a rectangle of neck width.
                    vertices = new PointF[]
                    {
                        new PointF(x + (width - neckWidth) / 2, y),
                        new PointF(x + (width - neckWidth) / 2, y + height),
                        new PointF(x + (width + neckWidth) / 2, y + height),
                        new PointF(x + (width + neckWidth) / 2, y)
                    };
                }
                else
                {
                    // The neck line crosses the segment: straight neck-width sides up to
                    // neckHeight, then slanted sides out to the full bounds width at y+height, six
                    // points in all.
                    vertices = new PointF[]
                    {
                        new PointF(x + (width - neckWidth) / 2, y),
                        new PointF(x + (width - neckWidth) / 2, neckHeight),
                        new PointF(x, y + height),
                        new PointF(x + width, y + height),
                        new PointF(x + (width + neckWidth) / 2, neckHeight),
                        new PointF(x + (width + neckWidth) / 2, y)
                    };
                }

                // The fill is skipped when invisible; the outline is drawn as a closed polyline.
                if (this.FillStyle != null && ! this.FillStyle.IsInvisible)
                    device.DrawPolygon(this.FillStyle, vertices);
                if (this.LineStyle != null)
                    device.DrawPolyline(this.LineStyle, vertices, true);
            }
            #endregion
        }
    }
}
