/*
 * Draws a three line break series as a row of boxes, one per data point after the first. Each box
 * spans a running pair of levels that moves up when a value rises and down otherwise. Boxes are
 * collected, passed to SortShapes and drawn, and then the device plane is moved forward by half a
 * box depth. Fill and outline come from the series style for each direction, and the 3D variant
 * draws the same boxes as extruded bars through the nested LineBox shape.
 */
using System;
using System.Collections;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;
using Rectangle = GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes.Rectangle;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
    internal class ThreeLineBreak : PriceChangeFinacialBase, IBarKind
    {
        /// <summary>
        /// Fraction of each category slot that a box occupies; PointWidth clamps it to 0..1.
        /// </summary>
        private float _pointWidth = 0.9f;

        protected ThreeLineBreak(bool sortShapes) : base(sortShapes)
        {
        }

        public ThreeLineBreak() : this(false)
        {
        }

        /// <summary>
        /// This chart type adds no legend entries.
        /// </summary>
        public override AbstractLegendItem[] CreateLegendItems(SeriesView seriesView)
        {
            return new AbstractLegendItem[0];
        }

        protected override void drawSeriesView(DrawingDevice device, SeriesView seriesView, int seriesNo)
        {
            var series = seriesView.Series;

            // When the series set has a column at the data point index, its values give each box's
            // item index; otherwise the point's own index is used.
            int numColumn = SeriesIndex(SeriesIndexes.DataPointIndex);
            ISeriesDataProvider data = seriesView.SeriesSet.Count > numColumn ? seriesView.SeriesSet[numColumn] : null;

            ArrayList shapes = new ArrayList();

            float current, next, final;
            // current and final both start at the first value, and the first point gets no box of
            // its own.
            current = final = (float)series[0];

            for (int iPoint = 1; iPoint < series.Count; iPoint++)
            {
                next = (float)series[iPoint];

                // Example with values 10, 15, 12: at 15 the box spans 10 to 15 (final 10, current
                // 15). At 12, current resets to 10 and final becomes 12, so the box spans 12 to 10
                // as a downtrend.
                Direction direction;
                if (next > current)
                {
                    direction = Direction.Uptrend;
                    final = current;
                    current = next;
                }
                else
                {
                    direction = Direction.Downtrend;
                    current = final;
                    final = next;
                }

                float axisXleft, axisXright;
                // X bounds use the absolute point index, offset by firstDataItem, while the marker
                // below is stored under iPoint.
                int point = iPoint + firstDataItem;
                this.Layer.AxisX.GetPointBounds(point, out axisXleft, out axisXright);

                float boxSize = (axisXright - axisXleft);

                // Centres the box in its slot: a 20-wide slot with width factor 0.9 gives an
                // 18-wide box starting 1 unit in.
                float x = axisXleft + boxSize * (1 - _pointWidth) / 2;
                float width = boxSize * _pointWidth;

                float currentY = Layer.AxisY.ToWorldFromValue(final);
                // Height runs from final's Y to current's Y and keeps whatever sign the axis
                // mapping gives.
                float height = Layer.AxisY.ToWorldFromValue(current) - currentY;

                RectangleF rect = new RectangleF(x, currentY, width, height);
                int itemIndex = data != null ? (int)data[iPoint] : iPoint;

                GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shape shape = CreateLineBox(rect, direction, seriesView, itemIndex);
                if (shape != null) shapes.Add(shape);

                // The marker sits at the box centre.
                PointF markerPos = new PointF(x + width / 2, currentY + height / 2);
                putMarkerPosition(seriesNo, iPoint, markerPos);
            }


            // Sorting runs before any box is drawn, so the draw order is whatever SortShapes
            // leaves.
            SortShapes(shapes, device);

            foreach (GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shape shape in shapes)
                shape.Draw(device);

            // Depth is the first item's slot width times the width factor, which matches the box
            // width.
            float firstLeft, firstRight;
            this.Layer.AxisX.GetPointBounds(firstDataItem, out firstLeft, out firstRight);
            float depth = (firstRight - firstLeft) * _pointWidth;
            // Keeps the plane axes but moves the origin along Oz by half that depth.
            Vector3d planeOrigin = device.LastPlaneOrigin + device.LastPlaneOz * depth / 2f;
            device.SetPlane(planeOrigin, device.LastPlaneOx, device.LastPlaneOy);
        }

        /// <summary>
        /// Creates a new Backdrop for every box and fits it to the box bounds. Downtrend boxes use
        /// the style's downswing backdrop or Coral; uptrend boxes use the upswing backdrop or Blue.
        /// </summary>
        protected virtual GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shape CreateLineBox(RectangleF bounds, Direction direction, SeriesView sv, int itemIndex)
        {
            SeriesStyleThreeLineBreak style = sv.Style as SeriesStyleThreeLineBreak;

            GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Backdrop styleBackdrop;
            GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Backdrop backdrop = new GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Backdrop();
            if (direction == Direction.Downtrend)
            {
                styleBackdrop = style.BoxDownswingBackdrop;
                if (styleBackdrop == null) backdrop.Color = Color.Coral;
                else backdrop.CopyFrom(styleBackdrop.GraphicsBackdrop);
            }
            else
            {
                styleBackdrop = style.BoxUpswingBackdrop;
                if (styleBackdrop == null) backdrop.Color = Color.Blue;
                else backdrop.CopyFrom(styleBackdrop.GraphicsBackdrop);
            }
            backdrop.FitToRectangle(bounds);

            return new Rectangle(style.Line, backdrop, bounds)
            {
                MouseHandler = sv.ControlMouseHandler,
                ItemIndex = itemIndex
            };
        }

        public float PointWidth
        {
            get { return _pointWidth; }
            // Clamps to 0..1: 1.5 becomes 1 and -0.2 becomes 0.
            set { _pointWidth = Math.Min(Math.Max(0, value), 1f); }
        }
    }

    internal sealed class ThreeLineBreak3D : ThreeLineBreak
    {
        /// <summary>
        /// Passes true to the base renderer to turn on shape sorting.
        /// </summary>
        public ThreeLineBreak3D() : base(true)
        {
        }

        /// <summary>
        /// This version fits a copy of the style's backdrop, so each box keeps its own bounds.
        /// </summary>
        protected override GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shape CreateLineBox(RectangleF bounds, Direction direction, SeriesView sv, int itemIndex)
        {
            SeriesStyleThreeLineBreak style = sv.Style as SeriesStyleThreeLineBreak;

            GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Backdrop styleBackdrop;
            GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Backdrop backdrop = new GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Backdrop();
            if (direction == Direction.Downtrend)
            {
                styleBackdrop = style.BoxDownswingBackdrop;
                if (styleBackdrop == null) backdrop.Color = Color.Coral;
                else backdrop.CopyFrom(styleBackdrop.GraphicsBackdrop);
            }
            else
            {
                styleBackdrop = style.BoxUpswingBackdrop;
                if (styleBackdrop == null) backdrop.Color = Color.Blue;
                else backdrop.CopyFrom(styleBackdrop.GraphicsBackdrop);
            }
            backdrop.FitToRectangle(bounds);

            // Unlike the base, this returns a LineBox that draws an extruded bar rather than a
            // flat rectangle.
            return new LineBox(bounds, itemIndex, sv)
            {
                FillStyle = backdrop,
                LineStyle = style.Line
            };
        }

        /// <summary>
        /// Box shape for the 3D variant; it stores its bounds and exposes their centre through
        /// ICenter.
        /// </summary>
        private sealed class LineBox : GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shape, ICenter
        {
            private RectangleF bounds;
            private PointF center;

            private GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Line _lineStyle;
            public GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Line LineStyle
            {
                get { return this._lineStyle; }
                set { this._lineStyle = value; }
            }

            private GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Backdrop _fillStyle;
            public GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Backdrop FillStyle
            {
                get { return this._fillStyle; }
                set { this._fillStyle = value; }
            }

            public PointF Center
            {
                get { return center; }
            }

            public LineBox(RectangleF bounds, int itemIndex, SeriesView sv) : base(itemIndex, sv.ControlMouseHandler)
            {
                this.bounds = bounds;
                // The centre is fixed at construction from the bounds.
                center = new PointF(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2);
            }

            /// <summary>
            /// Builds a new Bar on every draw, with depth equal to the box width and pushed forward
            /// by half of it: an 18-wide box gets depth 18 and OffsetZ 9.
            /// </summary>
            protected override void DrawInternal(DrawingDevice device)
            {
                GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes.Bar bar = new GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes.Bar(_lineStyle, _fillStyle, bounds);
                bar.Depth = bounds.Width;
                bar.OffsetZ = bounds.Width / 2;
                device.Draw(bar);
            }
        }
    }
}
