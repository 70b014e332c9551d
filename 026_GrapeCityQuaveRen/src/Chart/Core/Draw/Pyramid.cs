/*
 * Draws a 2D pyramid for one series view, stacking one trapezoid segment per prepared data point.
 * Each segment's height is proportional to the point's share of the total, with optional gaps
 * between segments. DrawSeriesView scales a model pyramid, one unit wide and sum units tall, into
 * the layer; it computes each segment's bounds and edge-width ratio and collects the segment and
 * label shapes. Segments pass through SortPyramidSegment before drawing, and labels draw after
 * them. CreatePyramidSegment and SortPyramidSegment are the hooks Pyramid3D overrides to use 3D
 * segments and depth ordering.
 */
using System;
using System.Collections;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Graphics.Shapes;

namespace GrapeCity.QuaveRen.Chart.Core.Draw
{

    /// <summary>
    /// Drawing 2D pyramid
    /// </summary>
    internal class Pyramid : FunnelPyramidBase
    {
        public Pyramid(ChartLayer layer) : base(layer)
        {
            
        }

        /// <summary>
        /// Drawing pyramid
        /// </summary>
        /// <param name="device">Device</param>
        /// <param name="center">Center of shape</param>
        /// <param name="layerWidth">Width of shape</param>
        /// <param name="layerHeight">Height of shape</param>
        /// <param name="sv">Filled chart series style</param>
        protected override void DrawSeriesView(Device device, ChartLayer chartLayer, PointF center,
            float layerWidth, float layerHeight,
            SeriesView sv)
        {
            double sum;
            // PrepareData returns the points to draw, in order, together with their total. Nothing
            // is drawn when there are no points or the total is not positive.
            IndexedValue[] ivArr = PrepareData(sv, out sum);
            int count = ivArr.Length;
            if (count <= 0 || sum <= 0) return;

            // Without a series style or per-point styles, there is nothing to fill the segments
            // with.
            if (sv.Style == null && !sv.Point.HasPerPointStyles) return;

            SeriesStyleFunnelPyramid style = sv.Style as SeriesStyleFunnelPyramid;
            float pointGapFactor = 0f;
            if (style != null)
                pointGapFactor = Math.Min(style.PointGapPct, (100 - count) / (float)(count - 1)) / 100;

            ArrayList shapes = new ArrayList(count);
            ArrayList labels = new ArrayList();

            // Model space: the pyramid is 1 unit wide at its widest edge and sum units tall. The
            // factors k and k2 scale it to layerWidth by layerHeight.
            float rotatedWidth = 1;
            float rotatedHeight = (float)sum;

            float k = (float)layerWidth / rotatedWidth;
            float k2 = (float)layerHeight / rotatedHeight;

            float offset = 0.0f;
            for (int i = 0; i < count; i++)
            {
                int seriesIndex = ivArr[i].Index;
                // Values are shrunk so that all point heights plus count-1 gaps of sum *
                // pointGapFactor exactly fill sum.
                float factor = (float)(ivArr[i].IsZero ? Double.Epsilon : ivArr[i].Value) *
                               (1 - (count - 1) * pointGapFactor);

                // Width at the segment's starting edge falls linearly from 1 at offset 0 to 0 at
                // offset sum.
                float curWidth = (rotatedHeight - offset) * rotatedWidth / rotatedHeight;
                // Ratio of the segment's far edge to its starting edge, clamped at 0. Example: sum
                // 100, values 60 and 40, gap 0.1. The first segment is 54 tall with ratio 0.46,
                // and offset becomes 64. The second is 36 tall, starts at width 0.36 with ratio 0,
                // and ends at the apex.
                float bottomFactor = Math.Max(0, (rotatedHeight - offset - factor) / (rotatedHeight - offset));

                // creating shape
                var bounds = new RectangleF(center.X + k * (rotatedWidth - curWidth) / 2 - layerWidth / 2,
                    center.Y + k2 * offset,
                    k * curWidth,
                    k2 * factor); 
                    
                // The bounds above are centered on center.X, since the left edge reduces to
                // center.X - layerWidth * curWidth / 2. They start k2 * offset away from center.Y.
                Graphics.Shape shape = this.CreatePyramidSegment(bounds, bottomFactor, seriesIndex, sv);
                
                shapes.Add(shape);
                
                // Labels are built only when the series marker has a label with a non-empty
                // format.
                if (sv.Marker != null && sv.Marker.Label != null
                    && sv.Marker.Label.Format.Length > 0)
                {
                    // adding label shape
                    labels.AddRange(this.GetLabelShape(center, bounds,
                        bottomFactor, layerWidth, sv, style, seriesIndex, chartLayer));
                }

                // calculate filled space
                offset += factor + (float)sum * pointGapFactor;
            }

            // sorting shapes and add them to device            
            this.SortPyramidSegment(shapes, device);
            // Segments draw in the order left by SortPyramidSegment, which keeps data order here.
            // Labels are drawn afterwards so they sit over the segments.
            foreach(GrapeCity.QuaveRen.Chart.Graphics.Shape shape in shapes)
            {
                shape.Draw(device);    
            }

            if (labels.Count > 0)
                device.Draw(labels);
        }

        /// <summary>
        /// Builds the label for one segment, plus a callout line when the style asks for outside
        /// labels. The per-point marker takes precedence over the series marker. The topFactor
        /// argument is the segment's width ratio and sets how far its slanted sides are inset.
        /// </summary>
        protected ArrayList GetLabelShape(
            PointF center, RectangleF bounds, float topFactor, float layerWidth,
            SeriesView sv, SeriesStyleFunnelPyramid pointStyle, 
            int pointIndex, ChartLayer layer)
        {
            ArrayList shapes = new ArrayList();
            
            Marker pointMarker = sv.Point[pointIndex].Marker;
            if (pointMarker == null) pointMarker = sv.Marker;

            TextAnchor anchor;
            PointF markerCenter;

            // create callout line
            if (pointStyle != null && pointStyle.OutsideLabels)
            {
                PointF[] callout = new PointF[2];
                if (pointStyle.OutsideLabelsPlacement == LabelsPlacement.Right)
                {
                    // The callout starts 3 units right of the midpoint of the segment's right
                    // side. That midpoint lies at X fraction (1 + (1 + topFactor) / 2) / 2 = (3 +
                    // topFactor) / 4 of the width. The line runs level to the layer's right edge,
                    // where the text is left-anchored.
                    callout[0] = new PointF(bounds.X + bounds.Width * (3 + topFactor) / 4 + 3,
                        bounds.Y + bounds.Height / 2);
                    callout[1] = new PointF(center.X + layerWidth / 2, callout[0].Y);
                    anchor = TextAnchor.MiddleLeft;
                    markerCenter = callout[1];
                }
                else
                {
                    // Mirror case: the midpoint of the left side lies at (1 - topFactor) / 4 of
                    // the width, less 3 units. The line runs to the layer's left edge, where the
                    // text is right-anchored.
                    callout[1] = new PointF(bounds.X + bounds.Width * (1-topFactor) / 4 - 3,
                        bounds.Y + bounds.Height / 2);
                    callout[0] = new PointF(center.X   - layerWidth / 2, callout[1].Y);
                    anchor = TextAnchor.MiddleRight;
                    markerCenter = callout[0];
                }
                Polyline calloutLine = new Polyline(callout);

                // Without a dedicated callout line style, the line takes the label font color.
                if (pointStyle.CalloutLine == null)
                    calloutLine.LineStyle = new Line(pointMarker.Label.Font.Color);
                else
                    calloutLine.LineStyle = pointStyle.CalloutLine;

                shapes.Add(calloutLine);
            }
            else
            {
                // Inside labels sit at the pyramid's horizontal center, halfway down the segment.
                markerCenter = new PointF(center.X, bounds.Y + bounds.Height / 2);
                anchor = TextAnchor.Center;
            }

            TextStyle ts = new TextStyle();
            ts.Anchor = anchor;
            ts.Color = pointMarker.Label.Font.Color;
            ts.Font = pointMarker.Label.Font.SysFont;
            ts.Angle = pointMarker.Label.Font.Angle;

            // The text comes from the layer, formatted with the chosen marker's label format for
            // this point.
            string text = layer.GetLabelText(sv, pointIndex, pointMarker.Label.Format);

            Text markerShape = new Text(ts, markerCenter, text);
            markerShape.BoundFillStyle = pointMarker.Label.Backdrop.GraphicsBackdrop;
            markerShape.BoundLineStyle = pointMarker.Label.BorderLine;
            shapes.Add(markerShape);

            return shapes;
        }

        #region virtual methods for overloading in Pyramid3D

        /// <summary>
        /// Creates a 2D segment filled and outlined with the point's own styles. Pyramid3D
        /// overrides this.
        /// </summary>
        protected virtual Graphics.Shape CreatePyramidSegment(RectangleF bounds, float topFactor, int itemIndex, SeriesView sv)
        {
            PyramidSegment pyramidSeg = new PyramidSegment(bounds, topFactor, itemIndex, sv.ControlMouseHandler);
            pyramidSeg.FillStyle = sv.GetPointFillStyle(itemIndex, bounds, false);
            pyramidSeg.LineStyle = sv.GetPointBorderStyle(itemIndex);
            return pyramidSeg;
        }

        /// <summary>
        /// 2D segments do not overlap, so no ordering is applied.
        /// </summary>
        protected virtual void SortPyramidSegment(ArrayList shapes, Graphics.Device device)
        {}
        #endregion

        #region PyramidSegment shape class
        /// <summary>
        /// A trapezoid whose first edge spans the full bounds width. The opposite edge is topFactor
        /// times as wide and centered.
        /// </summary>
        private class PyramidSegment : GrapeCity.QuaveRen.Chart.Graphics.Shape
        {
            private RectangleF _bounds;
            private float _topFactor;
            private Line lineStyle;
            private Graphics.Backdrop fillStyle;

            public Graphics.Backdrop FillStyle
            {
                get { return fillStyle; }
                set { fillStyle = value; }
            }

            public Line LineStyle
            {
                get { return lineStyle; }
                set { lineStyle = value; }
            }

            #region Constructor
            public PyramidSegment(RectangleF bounds, float topFactor, int itemIndex, GrapeCity.QuaveRen.Chart.Graphics.IMouseHandler mouseHandler)
                : base(itemIndex, mouseHandler)
            {
                this._bounds = bounds;
                this._topFactor = topFactor;
            }
            #endregion

            protected override void DrawInternal(GrapeCity.QuaveRen.Chart.Graphics.Device device)
            {
                float left = _bounds.X, top = _bounds.Y;
                float width = _bounds.Width, height = _bounds.Height;
                
                // Corners are listed in order around the outline. For example, width 100 with
                // factor 0.46 puts the narrow edge from 27 to 73.
                PointF[] points = new PointF[4]
                {
                    new PointF(left, top),
                    new PointF(left + width * (1 - _topFactor) / 2, top + height),
                    new PointF(left + width * (1 + _topFactor) / 2, top + height),
                    new PointF(left + width, top)
                };

                // Fill is skipped when it is missing or invisible. The outline draws after the
                // fill so it stays on top.
                if (FillStyle != null && !FillStyle.IsInvisible)
                    device.DrawPolygon(FillStyle, points);

                if (LineStyle != null)
                    device.DrawPolyline(LineStyle, points, true);
            }
        }
        #endregion

    }
}
