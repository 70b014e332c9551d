/*
 * Lays out and draws a flat pyramid series as a stack of trapezoids, one for each positive data
 * point, each with a height proportional to its value. DrawSeriesView works in a normalized space
 * one unit wide and layerValue tall. From the running offset it builds each segment's bounding
 * rectangle and narrowing ratio, then passes them to CreatePyramidSegment and, when a label format
 * is set, to GetLabelShape. The segments go through SortPyramidSegment, which does nothing here
 * but lets subclasses reorder them. All segments are drawn before all labels, so the labels stay
 * on top.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;
using Backdrop = GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Backdrop;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
    using Text = GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes.Text;
    /// <summary>
    /// Summary description for Pyramid.
    /// </summary>
    internal class Pyramid : FunnelPyramidBase
    {
        protected override void DrawSeriesView(DrawingDevice device, ChartLayer chartLayer, PointF center, float layerWidth, float layerHeight, SeriesView sv)
        {
            double layerValue;
            // PrepareData also yields layerValue, which serves below as the full normalized height
            // that each value and gap is measured against.
            IList<double> data = PrepareData(sv, out layerValue);

            int pyramidCount = data.Count;

            // There is nothing to draw with no points or a non-positive total, and a zero total
            // would make scaleHeight and topWidth divide by zero.
            if (pyramidCount <= 0 || layerValue <= 0)
                return;

            // A series needs either a series style or per-point styles. pointStyle below can still
            // be null when the style is not a funnel/pyramid style, and GetLabelShape accepts
            // that.
            if (sv.Style == null && !sv.Point.HasPerPointStyles)
                return;

            SeriesStyleFunnelPyramid pointStyle = (sv.Style as SeriesStyleFunnelPyramid);

            float gapFactor = CalcGapFactor(pyramidCount, pointStyle);
            ArrayList pyramidShapes = new ArrayList(pyramidCount);
            ArrayList labelShapes = new System.Collections.ArrayList();

            // The normalized space is 1 wide and layerValue tall, so scaleWidth equals layerWidth
            // and scaleHeight converts value units into layer units.
            float normalLayerWidth = 1F, normalLayerHeight = (float)layerValue;
            float scaleWidth = layerWidth / normalLayerWidth;
            float scaleHeight = layerHeight / normalLayerHeight;

            // Running normalized distance from the pyramid's first edge to where the next segment
            // starts; it grows by each drawn segment's height plus one gap.
            float prevPyramidOffset = 0F;
            for (int i = 0; i < pyramidCount; ++i)
            {
                double dataValue = data[i];

                // Empty or non-positive points are skipped without advancing the offset, so they
                // leave no gap behind.
                if (sv.Series.IsEmpty(i) || dataValue <= 0)
                    continue;

                // Each height is shrunk so that the segments plus the gaps between them fill
                // layerValue when the values sum to it. Example: with layerValue 10, values 6 and
                // 4 and gapFactor 0.05, the heights are 5.7 and 3.8, and with one gap of 0.5 they
                // total 10.
                float pyramidHeight = (float)dataValue * (1F - (pyramidCount - 1) * gapFactor);
                // The width at the current offset falls linearly from 1 at offset 0 to 0 at
                // layerValue. In the example the second segment starts at offset 6.2 and gets
                // width 0.38.
                float topWidth = ((float)layerValue - prevPyramidOffset) * normalLayerWidth / (float)layerValue;
                // Ratio of the segment's width at its far edge to its width at its near edge,
                // following the same linear taper. The example gives 0.43 for the first segment
                // and 0 (a point) for the last. Math.Max keeps the ratio from going negative when
                // a segment runs past layerValue.
                float topFactor = Math.Max(0F, (normalLayerHeight - prevPyramidOffset - pyramidHeight) / (normalLayerHeight - prevPyramidOffset));
                // The rectangle is centered horizontally on center.X with width
                // layerWidth*topWidth, and its Y starts at center.Y plus the scaled offset.
                RectangleF pyramidSides = new RectangleF(center.X + scaleWidth * (normalLayerWidth - topWidth) / 2 - layerWidth / 2,
                    center.Y + scaleHeight * prevPyramidOffset,
                    scaleWidth * topWidth,
                    scaleHeight * pyramidHeight);

                Shape pyramidItem = CreatePyramidSegment(pyramidSides, topFactor, i, sv);

                pyramidShapes.Add(pyramidItem);

                // Labels are built only when the series marker has a label with a non-empty
                // format.
                if (sv.Marker != null && sv.Marker.Label != null && sv.Marker.Label.Format.Length > 0)
                {
                    labelShapes.AddRange(GetLabelShape(
                        center,
                        pyramidSides,
                        topFactor,
                        layerWidth,
                        sv, pointStyle,
                        i, chartLayer));
                }

                // The gap is a fixed fraction of layerValue and is added after every drawn
                // segment.
                prevPyramidOffset += pyramidHeight + (float)layerValue * gapFactor;

            }

            // Sorting happens before anything is drawn, and subclasses may reorder this list in
            // place.
            SortPyramidSegment(pyramidShapes, device);

            foreach (Shape pyramidItem in pyramidShapes)
                pyramidItem.Draw(device);

            // Labels are drawn in one batch after every segment, so no segment covers them.
            if (labelShapes.Count > 0)
                device.Draw(labelShapes);
        }



        /// <summary>
        /// Method for calculating label shape.
        /// </summary>
        /// <param name="center">Layer center.</param>
        /// <param name="bounds">Pyramid bounds.</param>
        /// <param name="topFactor">Top edge length normalized to layer width.</param>
        /// <param name="layerWidth">Layer width.</param>
        /// <param name="sv">Funnel/Pyramid series view.</param>
        /// <param name="pointStyle">Funnel/Pyramid series style.</param>
        /// <param name="pointIndex">Data point index.</param>
        /// <param name="layer">Chart layer data.</param>
        /// <returns>Array of shapes.</returns>
        protected ArrayList GetLabelShape(PointF center, RectangleF bounds, float topFactor,
            float layerWidth, SeriesView sv, SeriesStyleFunnelPyramid pointStyle, int pointIndex, ChartLayer layer)
        {
            ArrayList shapes = new ArrayList();

            // A per-point marker takes precedence over the series marker. DrawSeriesView calls
            // this only when the series marker exists.
            Marker marker = sv.Point[pointIndex].Marker;
            if (null == marker)
                marker = sv.Marker;

            TextAnchor anchor;
            PointF pos;
            // Callers may pass a null pointStyle; labels are then placed inside the segment.
            if (pointStyle != null && pointStyle.OutsideLabels)
            {
                PointF[] points = new PointF[2];
                if (pointStyle.OutsideLabelsPlacement == LabelsPlacement.Right)
                {
                    // The callout starts at the midpoint of the right slanted side. That side runs
                    // from X+W at the wide edge to X+W(1+topFactor)/2 at the narrow edge, which
                    // averages to X+W(3+topFactor)/4, and the start is then moved 3 units outward.
                    // Example: X 0, W 100 and topFactor 0.5 give 87.5+3 = 90.5.
                    points[0] = new PointF(bounds.X + bounds.Width * (3 + topFactor) / 4 + 3,
                        bounds.Y + bounds.Height / 2);
                    // The callout ends at the layer's right edge on the same row, and the label is
                    // anchored there by its left middle.
                    points[1] = new PointF(center.X + layerWidth / 2, points[0].Y);

                    anchor = TextAnchor.MiddleLeft;
                    pos = points[1];
                }
                else
                {
                    // Mirror case: the left side runs from X to X+W(1-topFactor)/2, so its
                    // midpoint is X+W(1-topFactor)/4, moved 3 units outward. The line ends at the
                    // layer's left edge, where the label's right middle sits.
                    points[1] = new PointF(bounds.X + bounds.Width * (1 - topFactor) / 4 - 3,
                        bounds.Y + bounds.Height / 2);
                    points[0] = new PointF(center.X - layerWidth / 2, points[1].Y);

                    anchor = TextAnchor.MiddleRight;
                    pos = points[0];
                }

                Polyline callout = new Polyline(points);
                // Without a callout line style, the line takes the label's font color.
                if (null == pointStyle.CalloutLine)
                {
                    callout.LineStyle = new Line(marker.Label.Font.Color);
                }
                else
                {
                    callout.LineStyle = pointStyle.CalloutLine;
                }

                shapes.Add(callout);

            }
            else
            {
                // Inside labels are centered on the pyramid's axis at the segment's vertical
                // middle.
                pos = new PointF(center.X, bounds.Y + bounds.Height / 2);
                anchor = TextAnchor.Center;
            }

            TextStyle textStyle = new TextStyle();

            textStyle.Anchor = anchor;
            textStyle.Color = marker.Label.Font.Color;
            textStyle.Font = marker.Label.Font.SysFont;
            textStyle.Angle = marker.Label.Font.Angle;
            textStyle.ExternalBounds = StaticExtent;

            string text = layer.GetLabelText(sv, pointIndex, marker.Label.Format);
            Text labelShape = new Text(textStyle, pos, text);
            labelShape.BoundFillStyle = marker.Label.Backdrop.GraphicsBackdrop;
            labelShape.BoundLineStyle = marker.Label.BorderLine;

            // The label is added after any callout, so the text is drawn over the line.
            shapes.Add(labelShape);

            return shapes;
        }

        /// <summary>
        /// Create pyramid segment which will be drawn in <c>DrawSeriesView</c> method.
        /// </summary>
        /// <param name="bounds">Rectangle of segment.</param>
        /// <param name="topFactor">Top side width relation.</param>
        /// <param name="itemIndex">Index of data series item.</param>
        /// <param name="sv">Series view.</param>
        /// <returns>Instance of segment.</returns>
        protected virtual Shape CreatePyramidSegment(RectangleF bounds, float topFactor, int itemIndex, SeriesView sv)
        {
            // rectangle bounds and topFactor
            // this bounds with topFactor are representing trapezoid which creates from segment
            // topFactor is ratio of top side length to bottom side length
            // top side length is bounds.Width * topFactor
            // bottom side length is bounds.Width
            return new PyramidSegment(bounds, topFactor, itemIndex, sv.ControlMouseHandler)
            {
                FillStyle = sv.GetPointFillStyle(itemIndex, bounds, false),
                LineStyle = sv.GetPointBorderStyle(itemIndex),
            };
        }

        /// <summary>
        /// Main method to sort segments in collection.
        /// </summary>
        /// <param name="shapes">Segments which should be sorted. Note: sorting occures by changing collection params!</param>
        /// <param name="device">Drawing device.</param>
        protected virtual void SortPyramidSegment(ArrayList shapes, DrawingDevice device)
        {
            // in the parent class the default version does nothing
        }

        /// <summary>
        /// Flat trapezoid for one data point: the edge at bounds.Y spans the full width, and the
        /// edge at bounds.Y+Height spans width*topFactor, centered under it.
        /// </summary>
        private class PyramidSegment : Shape
        {
            RectangleF _bounds;
            float _topFactor;
            Line _lineStyle;
            Backdrop _fillStyle;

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

            protected override void DrawInternal(DrawingDevice device)
            {
                float left = _bounds.X;
                float top = _bounds.Y;
                float width = _bounds.Width;
                float height = _bounds.Height;

                // The corners of the full-width edge bracket the two corners of the narrow edge,
                // and each narrow corner is inset by width*(1-topFactor)/2. With topFactor 0 the
                // two narrow corners meet in a single point.
                PointF[] points = {
                    new PointF(left, top),
                    new PointF(left + width * (1.0f - _topFactor) / 2.0f, top + height),
                    new PointF(left + width * (1.0f + _topFactor) / 2.0f, top + height),
                    new PointF(left + width, top)
                };

                // The fill goes first and is skipped when it is null or invisible; the outline is
                // drawn afterwards so the fill does not cover the border.
                if (null != FillStyle && !FillStyle.IsInvisible)
                    device.DrawPolygon(FillStyle, points);
                if (null != LineStyle)
                    device.DrawPolyline(LineStyle, points, true);
            }

            /// <summary>
            /// Constructs pyramid segment.
            /// </summary>
            /// <param name="bounds">Bounds.</param>
            /// <param name="topFactor">Top side width correlation.</param>
            /// <param name="itemIndex">Item index.</param>
            /// <param name="mouseHandler">Mouse handler interface.</param>
            public PyramidSegment(RectangleF bounds, float topFactor, int itemIndex, IMouseHandler mouseHandler)
                : base(itemIndex, mouseHandler)
            {
                _bounds = bounds;
                _topFactor = topFactor;
            }
        }
    }
}
