/*
 * Draws a three-line-break price series as a row of boxes, one for each visible point after the
 * first, coloured by whether the point's value rose above the running upper level. drawSeriesView
 * takes the visible range from the X axis and keeps two running levels. It turns each step into a
 * rectangle in axis world coordinates, hands that rectangle to the overridable CreateLineBox, and
 * stores the box centre as the point's marker position in the shared MarkerLayer. The 3D subclass
 * only swaps the flat rectangle for a bar with depth. BarGapRatio sets how much of each point slot
 * a box fills.
 */
using System;
using System.Collections;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Core.CoreUtil;
using GrapeCity.QuaveRen.Chart.Core.Data;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Graphics.Shapes;
using Color=System.Drawing.Color;
using Line=GrapeCity.QuaveRen.Chart.Graphics.Line;
using Backdrop=GrapeCity.QuaveRen.Chart.Graphics.Backdrop;
using Rectangle=GrapeCity.QuaveRen.Chart.Graphics.Shapes.Rectangle;
using Bar=GrapeCity.QuaveRen.Chart.Graphics.Shapes.Bar;

namespace GrapeCity.QuaveRen.Chart.Core.Draw
{
    internal class ThreeLineBreak:PriceChangeFinacialBase,IBarKind
    {
        /// <summary>
        /// Fraction of a point slot's width that a box takes, kept in 0..1 by BarGapRatio; 0.9
        /// leaves a 5% gap on each side.
        /// </summary>
        private float _pointWidth = .9f;

        /// <summary>
        /// sortShapes goes straight to the base; the 3D subclass passes true and the public 2D
        /// constructor passes false.
        /// </summary>
        protected ThreeLineBreak(ChartLayer layer, bool sortShapes) : base(layer, sortShapes)
        {
        }
        public ThreeLineBreak(ChartLayer layer):base(layer,false){
        }
        protected override void drawSeriesView(Device device, SeriesView seriesView, int seriesNo, ref Markers.MarkerLayer markerLayer)
        {
            var series = seriesView.Series;

            var shapes = new ArrayList();

            // determine the visible range of points
            int pointStart, pointCount;
            Layer.AxisX.GetPointsRange(out pointStart, out pointCount);
            // A negative start is clipped to zero and the count shrinks by the same amount, e.g.
            // start -2 with count 10 becomes start 0 with count 8.
            if (pointStart < 0)
            {
                pointCount += pointStart;
                pointStart = 0;
            }
            // Each box needs the point after it, so at most Count-1-start boxes fit: 5 points from
            // start 0 allow 4. When the result is below one, the method returns before writing any
            // marker position.
            pointCount = Math.Min(pointCount, series.Count - 1 - pointStart);
            //if there isnt a lines we cant draw it
            if (pointCount < 1)
                return;

            // Marker slot 0 is the first point, which has no box; its empty position makes
            // MarkerLayer skip it. Slot i+1 gets the centre of box i.
            markerLayer.PutMarkerPosition(seriesNo, 0, Point.Empty);

            // previousValue and prevMinMax are the two ends of the last box, and both start at the
            // first visible value.
            var previousValue = (float)series[pointStart];
            var prevMinMax = previousValue;

            for (var i = 0; i < pointCount; ++i)
            {
                var pointIndex = pointStart + i;
                var value = (float)series[pointIndex + 1];
                Direction dir;
                // A value above the upper end gives an upswing box from the old upper end to the
                // value; any other value gives a downswing box from the value to the old lower
                // end. Tracing 10, 12, 11: first up with a box from 10 to 12, then down with a box
                // from 11 to 10.
                if (value > prevMinMax)
                {
                    dir = Direction.Upswing;
                    previousValue = prevMinMax;
                    prevMinMax = value;
                }
                else
                {
                    dir = Direction.Downswing;
                    prevMinMax = previousValue;
                    previousValue = value;
                }

                float posMin, posMax;
                Layer.AxisX.GetPointBounds(pointIndex, out posMin, out posMax);

                // The box is centred in its slot: bounds 0..10 with ratio 0.9 give left 0.5 and
                // width 9.
                var boxLeft = posMin+(posMax - posMin)*(1-_pointWidth)/2;
                var boxWidth = (posMax - posMin)*_pointWidth;

                var boxStart = Layer.AxisY.ToWorldFromValue(previousValue);
                var boxEnd = Layer.AxisY.ToWorldFromValue(prevMinMax);
                // Height is end minus start and is not normalised, so its sign follows the order
                // of the two levels.
                var boxHeight = boxEnd-boxStart;
                var bounds = new RectangleF(boxLeft, boxStart, boxWidth, boxHeight);

                var shape = CreateLineBox(bounds, dir, seriesView.Style);
                if (shape != null)
                {
                    shape.MouseHandler = seriesView.ControlMouseHandler;
                    // ItemIndex is the index of the point that closes this box, one past
                    // pointIndex.
                    shape.ItemIndex = pointIndex + 1;
                    shapes.Add(shape);
                }

                var markerPos = new PointF(boxLeft + boxWidth / 2, boxStart + boxHeight / 2);
                markerLayer.PutMarkerPosition(seriesNo, i + 1, markerPos);
            }

            // All boxes are gathered first so they pass through SortShapes and are drawn in a
            // single call.
            SortShapes(shapes, device);
            device.Draw(shapes);

            float firstBoxleft;
            float firstBoxright;

            // After drawing, the device plane is moved along its z axis by half the box width at
            // _firstDataItem, keeping the x and y axes, so later drawing on this device uses the
            // shifted plane.
            Layer.AxisX.GetPointBounds(_firstDataItem, out firstBoxleft, out firstBoxright);
            var wide = (firstBoxright - firstBoxleft)*_pointWidth;
            var planeCenter = device.LastPlaneOrigin + device.LastPlaneOz*wide/2;
            device.SetPlane(planeCenter, device.LastPlaneOx, device.LastPlaneOy);
        }

        /// <summary>
        /// Returns a flat rectangle outlined with the series line and filled with the downswing or
        /// upswing backdrop; the style must be a SeriesStyleThreeLineBreak.
        /// </summary>
        protected virtual Shape CreateLineBox(RectangleF bounds, Direction direction,
            SeriesStyleBase baseStyle)
        {
            var style = baseStyle as SeriesStyleThreeLineBreak;
            var box = direction == Direction.Downswing ? style.BoxDownswingBackdrop : style.BoxUpswingBackdrop;
            return new Rectangle(style.Line, box, bounds);
        }

        /// <summary>
        /// Builds two legend entries with bar markers, one with the upswing fill and one with the
        /// downswing fill, both sharing the series line and legend text.
        /// </summary>
        public override AbstractLegendItem[] CreateLegendItems(SeriesView seriesView)
        {
            var style = seriesView.Style as SeriesStyleThreeLineBreak;

            return CreateLegendItemsUpDown(
                StdLegendMarkers.Bar, style.Line, new Core.Objects.Backdrop(style.BoxUpswingBackdrop),
                StdLegendMarkers.Bar, style.Line, new Core.Objects.Backdrop(style.BoxDownswingBackdrop),
                Renderer.GetSeriesLegendText(seriesView));

        }

        /// <summary>
        /// Box width as a percent of the slot: setting 150 stores 1 and reads back 100, and setting
        /// -20 stores 0.
        /// </summary>
        public float BarGapRatio
        {
            get { return _pointWidth * 100; }
            set { _pointWidth = Math.Min(Math.Max(0, value / 100), 1); }
        }
    }

    /// <summary>
    /// Draws the same boxes as solid bars with depth and turns shape sorting on in the base.
    /// </summary>
    internal sealed class ThreeLineBreak3D : ThreeLineBreak
    {
        public ThreeLineBreak3D(ChartLayer layer) : base(layer, true) { }

        protected override Shape CreateLineBox(RectangleF bounds, Direction direction,
            SeriesStyleBase baseStyle)
        {
            var style = baseStyle as SeriesStyleThreeLineBreak;
            var box = direction == Direction.Downswing ? style.BoxDownswingBackdrop : style.BoxUpswingBackdrop;
            return new LineBox(bounds) {FillStyle = box, LineStyle = style.Line};
        }

        /// <summary>
        /// A shape holding one box rectangle; its centre is fixed from the bounds at construction.
        /// </summary>
        private sealed class LineBox : Shape, ICenter
        {
            private RectangleF _bounds;
            private PointF _center;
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
            public PointF Center { get { return _center; } }

            public LineBox(RectangleF bounds)
            {
                _bounds = bounds;
                _center = new PointF(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2);
            }
            protected override void DrawInternal(Device device)
            {
                // Depth equals the box width and OffsetZ is half of it, so each bar is as deep as
                // it is wide.
                var bar = new Bar(LineStyle, FillStyle, _bounds)
                {
                    Depth = _bounds.Width,
                    OffsetZ = _bounds.Width/2,
                };
                device.Draw(bar);
            }
        }
    }
}
