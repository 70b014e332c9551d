/*
 * Draws a flat pyramid chart in which each positive, non-empty data point becomes one horizontal
 * band of a triangle. The bands are stacked from the wide end toward the apex with a gap between
 * each. DrawSeriesView works in a normalised space, width 1 and height equal to the max from
 * PrepareData, and scales it to the layer. It creates each band through CreatePyramidSegment and
 * each optional label through GetLabelShape. SortPyramidSegment may reorder the bands, which are
 * then drawn before the labels. PyramidSegment draws its band as a trapezoid, full width at its Y
 * edge and narrower at Y plus Height.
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
    internal class Pyramid : FunnelPyramidBase
    {
        protected override void DrawSeriesView(DrawingDevice device, ChartLayer chartLayer, PointF center, float layerWidth, float layerHeight, SeriesView sv)
        {
            double max;
            IList<double> pointData = PrepareData(sv, out max);

            int numPoints = pointData.Count;
            // Stops on no data or a non-positive max; the check also keeps anchorY from being
            // zero.
            if (numPoints <= 0 || max <= 0.0) return;

            // Nothing can be styled without either a series style or per-point styles.
            if (sv.Style == null && !sv.Point.HasPerPointStyles) return;

            SeriesStyleFunnelPyramid style = sv.Style as SeriesStyleFunnelPyramid;
            float gapFactor = FunnelPyramidBase.CalcGapFactor(numPoints, style);

            ArrayList shapes = new ArrayList(numPoints);
            ArrayList shapesLabel = new ArrayList();

            // Normalised space: x runs from 0 to 1 and y from 0 to max. The world factors scale
            // this space to the layer size.
            float anchorX = 1f, anchorY = (float)max;
            float worldFactorX = layerWidth / anchorX, worldFactorY = layerHeight / anchorY;

            float top = 0.0f;
            for (int i = 0; i < numPoints; i++)
            {
                double val = pointData[i];
                // Skipped points do not advance top, so they leave neither a band nor a gap.
                if (sv.Series.IsEmpty(i) || val <= 0.0)
                    continue;

                // Band height is reduced so that n-1 gaps fit. Example: value 20, 5 points and a
                // gap factor of 0.02 give 20 × 0.92 = 18.4.
                float height = (float)(val) * (1 - (numPoints - 1) * gapFactor);

                // The pyramid narrows linearly, from width 1 at top 0 to width 0 at top = max.
                // topFactor is the ratio of the band's lower width to its upper width, clamped at
                // 0. Example: max 100, top 20 and height 30 give a widthFactor of 0.8 and a
                // topFactor of 50/80 = 0.625.
                float widthFactor = (anchorY - top) * anchorX / anchorY;
                float topFactor = Math.Max(0.0f, (anchorY - top - height) / (anchorY - top));

                // The x term simplifies to center.X minus half the band's world width, so every
                // band is centred horizontally on center.X.
                RectangleF bounds = new RectangleF(center.X + worldFactorX * (anchorX - widthFactor) / 2 - layerWidth / 2, center.Y + worldFactorY * top, worldFactorX * widthFactor, worldFactorY * height);

                Shape shape = this.CreatePyramidSegment(bounds, topFactor, i, sv);
                shapes.Add(shape);

                // A label is built only when the series marker has a label with a non-empty
                // format.
                if (sv.Marker != null && sv.Marker.Label != null && sv.Marker.Label.Format.Length > 0)
                    shapesLabel.AddRange(this.GetLabelShape(center, bounds, topFactor, layerWidth, sv, style, i, chartLayer));

                // Advances past this band plus one gap of max × gapFactor.
                top += height + (float)(max) * gapFactor;
            }

            // This is a hook; the base version does nothing, so flat bands are drawn in data
            // order.
            this.SortPyramidSegment(shapes, device);

            foreach (Shape shape in shapes)
                shape.Draw(device);
            // Labels are drawn after all bands so they appear on top.
            if (shapesLabel.Count > 0)
                device.Draw(shapesLabel);
        }

        /// <summary>
        /// Builds the label text for one band and, for outside labels, a callout line from the
        /// band's slanted edge to the layer edge.
        /// </summary>
        protected ArrayList GetLabelShape(PointF center, RectangleF bounds, float topFactor, float layerWidth, SeriesView sv, SeriesStyleFunnelPyramid pointStyle, int pointIndex, ChartLayer layer)
        {
            ArrayList shapeColl = new ArrayList();
            // A point's own marker takes precedence over the series marker.
            Marker labelInfo = sv.Point[pointIndex].Marker;
            if (labelInfo == null)
                labelInfo = sv.Marker;

            TextAnchor anchor;
            PointF labelPosition;
            // giving label anchor & label position with reference to the Funnel/Pyramid Label Placement
            if (pointStyle != null && pointStyle.OutsideLabels)
            {
                PointF[] coOrd = new PointF[2];

                if (pointStyle.OutsideLabelsPlacement == LabelsPlacement.Right)
                {
                    // X is the midpoint of the band's right slanted edge, between X+W at the top
                    // and X+W(1+tf)/2 at the bottom, which gives X+W(3+tf)/4. A 3-unit margin is
                    // added. The line then runs to the layer's right edge, where the text is
                    // anchored.
                    coOrd[0] = new PointF(bounds.X + bounds.Width * (3 + topFactor) / 4f + 3f, bounds.Y + bounds.Height / 2);
                    coOrd[1] = new PointF(center.X + layerWidth / 2, coOrd[0].Y);
                    anchor = TextAnchor.MiddleLeft;
                    labelPosition = coOrd[1];
                }
                else
                {
                    // This mirrors the right-side case: the midpoint of the left edge is
                    // X+W(1-tf)/4, minus a 3-unit margin, and the text is anchored at the layer's
                    // left edge.
                    coOrd[1] = new PointF(bounds.X + bounds.Width * (1 - topFactor) / 4 - 3, bounds.Y + bounds.Height / 2);
                    coOrd[0] = new PointF(center.X - layerWidth / 2, coOrd[1].Y);
                    anchor = TextAnchor.MiddleRight;
                    labelPosition = coOrd[0];
                }
                Polyline polyline = new Polyline(coOrd);
                // The callout line defaults to the label's font colour.
                if (pointStyle.CalloutLine == null)
                    polyline.LineStyle = new Line(labelInfo.Label.Font.Color);
                else
                    polyline.LineStyle = pointStyle.CalloutLine;
                shapeColl.Add(polyline);
            }
            else
            {
                // An inside label is centred on the layer's centre line at the band's mid-height.
                labelPosition = new PointF(center.X, bounds.Y + bounds.Height / 2);
                anchor = TextAnchor.Center;
            }

            TextStyle textStyle = new TextStyle();
            textStyle.Anchor = anchor;
            textStyle.Color = labelInfo.Label.Font.Color;
            textStyle.Font = labelInfo.Label.Font.SysFont;
            textStyle.Angle = labelInfo.Label.Font.Angle;
            string t = layer.GetLabelText(sv, pointIndex, labelInfo.Label.Format);
            Text text = new Text(textStyle, labelPosition, t);
            text.BoundFillStyle = labelInfo.Label.Backdrop.GraphicsBackdrop;
            text.BoundLineStyle = labelInfo.Label.BorderLine;
            shapeColl.Add(text);

            return shapeColl;
        }

        /// <summary>
        /// Fill and border come from the per-point style lookup for this item and its bounds.
        /// </summary>
        protected virtual Shape CreatePyramidSegment(RectangleF bounds, float topFactor, int itemIndex, SeriesView sv)
        {
            PyramidSegment s = new PyramidSegment(bounds, topFactor, itemIndex, sv.ControlMouseHandler);
            s.FillStyle = sv.GetPointFillStyle(itemIndex, bounds, false);
            s.LineStyle = sv.GetPointBorderStyle(itemIndex);
            return s;
        }

        protected virtual void SortPyramidSegment(ArrayList shapes, DrawingDevice device)
        {
        }

        /// <summary>
        /// Flat trapezoid for one band; topFactor sets the width of the narrow edge as a fraction
        /// of the full width.
        /// </summary>
        private class PyramidSegment : Shape
        {
            private RectangleF _bounds;
            private float _topFactor;

            private Line _lineStyle;
            private Backdrop _fillStyle;

            public Backdrop FillStyle
            {
                get { return _fillStyle; }
                set { _fillStyle = value; }
            }

            public Line LineStyle
            {
                get { return _lineStyle; }
                set { _lineStyle = value; }
            }

            public PyramidSegment(RectangleF bounds, float topFactor, int itemIndex, IMouseHandler mouseHandler) : base(itemIndex, mouseHandler)
            {
                this._bounds = bounds;
                this._topFactor = topFactor;
            }

            protected override void DrawInternal(DrawingDevice device)
            {
                float left = this._bounds.X;
                float top = this._bounds.Y;
                float width = this._bounds.Width;
                float height = this._bounds.Height;
                // The corners are the full-width edge at Y, then the narrow edge at Y plus Height
                // centred within the width.
                PointF[] visiblePolygon = new PointF[] { new PointF(left, top), 
										 	 new PointF(left + width * (1 - this._topFactor) / 2, top + height),
											 new PointF(left + width * (1 + this._topFactor) / 2, top + height),
											 new PointF(left + width, top)};
                // Fill is skipped when it is missing or invisible. An outline is drawn as a closed
                // polyline only when a line style is set.
                if (FillStyle != null && !FillStyle.IsInvisible)
                    device.DrawPolygon(this.FillStyle, visiblePolygon);
                if (LineStyle != null)
                    device.DrawPolyline(this.LineStyle, visiblePolygon, true);
            }
        }
    }
}
