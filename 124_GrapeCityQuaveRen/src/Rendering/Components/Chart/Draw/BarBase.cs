/*
 * Shared driver for bar renderers. Draw first runs precalcData, which counts visible series and
 * takes the longest series as the item count. It narrows that window to the X axis range and
 * derives the per-series bar width and the offset of the first bar in each cell. It then asks the
 * subclass's GetPointShape for a shape per non-null point and records each marker position. Shapes
 * farther from the observer are sorted first, and the layer markers are drawn last. CalcBarRect
 * places each bar by series slot and clips it to the axis's world X range.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
    internal abstract class BarBase : Renderer, IBarKind
    {
        /// <summary>
        /// NaN means unset; getHoleValue then substitutes the Y axis minimum.
        /// </summary>
        public double HoleValue = double.NaN;
        /// <summary>
        /// Start of the window of category indices to draw, set by precalcData together with
        /// itemCount.
        /// </summary>
        protected int firstDataItem;
        protected int itemCount;
        protected int seriesCount;
        /// <summary>
        /// Width of one series' bar within a cell, in world units.
        /// </summary>
        protected float _barWidth;
        protected float worldHoleValue;


        private float _pointWidth;
        /// <summary>
        /// Gap from the cell start to the first bar, equal to half of the cell width not covered by
        /// bars.
        /// </summary>
        protected float _1stBarOffset;

        public int InitSeriesNo { get; set; }

        /// <summary>
        /// Extra series slots counted when dividing the cell, so the bars are narrowed as if more
        /// series were present.
        /// </summary>
        public int AdditionalSeriesCount { get; set; }

        /// <summary>
        /// Bars take 0.55 of the cell width by default.
        /// </summary>
        protected BarBase()
            : this(.55f)
        {
        }

        protected BarBase(float pointWidth)
        {
            _pointWidth = pointWidth;
        }

        public override void Draw(DrawingDevice device)
        {
            precalcData(device);

            if (itemCount == 0 || seriesCount == 0)
                return;


            var shapes = new List<ShapeData>();
            var colSeriesEx = GetFilteredSeriesColl();

            // Series numbers start at InitSeriesNo and advance only for series that have data, so
            // an empty series takes no slot.
            var cSeries = InitSeriesNo;
            foreach (SeriesView sv in colSeriesEx)
            {
                if (sv.Series == null || sv.Series.Count == 0)
                    continue;
                // Points are limited to the window; for example, 10 values with firstDataItem 3
                // and itemCount 5 draw indices 3 to 7.
                int count = System.Math.Min(sv.Series.Count - firstDataItem, itemCount);
                for (var i = 0; i < count; i++)
                {
                    int index = firstDataItem + i;
                    if (sv.Series.IsNull(index)) { continue; }

                    Shape shape;
                    PointF markerPoint;

                    GetPointShape(sv, cSeries, index, out shape, out markerPoint);

                    // Marker positions are stored relative to InitSeriesNo and firstDataItem, even
                    // for points whose shape is null.
                    putMarkerPosition(cSeries - InitSeriesNo, i, markerPoint);

                    if (shape == null)
                        continue;
                    shapes.Add(new ShapeData(shape, sv, index, markerPoint));
                }
                cSeries++;
            }

            // When the X axis runs vertically, the comparer swaps the observer's X and Y to match.
            bool swapXY = Layer.AxisX.AxisDirection == AxisDirection.Y;

            // Painter's order: the comparer puts shapes farther from the observer first, so nearer
            // bars are drawn over them.
            shapes.Sort(new ShapeData.Comparer(device.GetObserverPoint(), swapXY));
            foreach (var shape in shapes)
                using (new RegisteredDrawHelper(shape.SeriesView.ControlMouseHandler, device, shape.ItemIndex))
                    device.Draw(shape.Shape);

            drawLayerMarkers(device, Layer);
        }

        public override AbstractLegendItem[] CreateLegendItems(SeriesView seriesView)
        {
            return stdCreateLegendItems(seriesView, StdLegendMarkers.Bar);
        }

        public override int SeriesIndex(SeriesIndexes idx)
        {
            int result = -1;

            // Count maps to 1, Value and YValue to 0, and any other index to -1.
            switch (idx)
            {
                case SeriesIndexes.Count:
                    result = 1;
                    break;
                case SeriesIndexes.Value:
                case SeriesIndexes.YValue:
                    result = 0;
                    break;
                default:
                    break;
            }

            return result;
        }

        protected virtual void precalcData(DrawingDevice device)
        {
            var firstItem = 0;
            var itemCount = 0;
            // firstDataItem, itemCount and the bar geometry are assigned only after both checks
            // below pass.
            seriesCount = 0;

            foreach (SeriesView sv in Layer.SeriesViews)
            {
                if (!sv.Visible)
                    continue;

                seriesCount++;

                // calculate maximum point count
                // it is needed for category-based chart to sync series.
                itemCount = System.Math.Max(itemCount, sv.Series.Count);
            }

            if (seriesCount == 0)
                return;

            // The X axis may narrow the start and count in place to its own range.
            CategoryBasedRenderer.AdjustRangeToAxisRange(ref firstItem, ref itemCount, Layer.AxisX);

            if (itemCount <= 0)
                return;

            firstDataItem = firstItem;
            this.itemCount = itemCount;
            float cellWidth = Layer.AxisX.CellWidth;
            // For example, a cell width of 1000, PointWidth 0.55, two series and no extra slots
            // give bars 275 wide. The offset is 1000 * 0.45 / 2 = 225, so the bars fill 225 to 775
            // of the cell.
            _barWidth = cellWidth * PointWidth / (seriesCount + AdditionalSeriesCount);
            _1stBarOffset = cellWidth * (1f - PointWidth) / 2;
        }

        /// <summary>
        /// Counts visible views on each access; precalcData keeps its own count in seriesCount.
        /// </summary>
        public int SeriesCount => Layer.SeriesViews.Cast<SeriesView>().Count(sv => sv.Visible);

        public static double getHoleValue(double propHoleValue, Axis axisX, Axis axisY)
        {
            return double.IsNaN(propHoleValue) ? axisY.Min : propHoleValue;
        }

        protected abstract void GetPointShape(SeriesView sv, int seriesNo, int pointIndex, out Shape shape, out PointF markerPoint);


        protected virtual bool CalcBarRect(SeriesView sv, int seriesNo, int pointIndex, ref RectangleF rcBar, ref PointF markerPoint)
        {
            var data = sv.Series;

            // World Y of the axis hole value, which is the bar base, and of the point's value.
            // They are ordered so y0 is the smaller one and the rectangle height is not negative.
            float y0 = Layer.AxisY.ToWorldFromValue(Layer.AxisY.HoleValue);
            float yy = Layer.AxisY.ToWorldFromValue(data[pointIndex]);
            bool topIsHigher = y0 > yy;

            if (topIsHigher)
            {
                float tmp = y0;
                y0 = yy;
                yy = tmp;
            }

            float cellStartX, cellEndX;
            Layer.AxisX.GetPointBounds(pointIndex, out cellStartX, out cellEndX);
            // calculate start X in direct order of palette indexes
            rcBar = new RectangleF(cellStartX + _barWidth * seriesNo + _1stBarOffset, y0, _barWidth, yy - y0);

            // Clips the bar to the axis's world X range; for example, WorldX1 100 with bar X 60
            // and width 275 gives X 100 and width 235. The width never goes below 0.
            float delta = Layer.AxisX.WorldX1 - rcBar.Left;
            if (delta > 0)
            {
                rcBar.X += delta;
                rcBar.Width = System.Math.Max(0, rcBar.Width - delta);
            }

            delta = rcBar.Right - Layer.AxisX.WorldX2;
            if (delta > 0)
            {
                rcBar.Width = System.Math.Max(0, rcBar.Width - delta);
            }

            // The marker sits on the value end of the bar: the top edge when the value's world Y
            // was the smaller one, and the bottom edge otherwise.
            markerPoint = new PointF(rcBar.X + rcBar.Width / 2, topIsHigher ? rcBar.Top : rcBar.Bottom);

            // The result tells whether both the bar height and the series bar width reach 80 world
            // units; Bar2D and Bar3D use it only to drop the border on smaller bars.
            const float minSize = 80;
            return !(System.Math.Abs(rcBar.Height) < minSize || _barWidth < minSize);
        }

        public float PointWidth
        {
            get { return _pointWidth; }
            // The setter clamps the value to the range 0 to 20.
            set { _pointWidth = System.Math.Min(System.Math.Max(0, value), 20); }
        }
    }

    /// <summary>
    /// Pairs a shape with its series, data index and marker point; that point doubles as the sort
    /// key.
    /// </summary>
    internal struct ShapeData
    {
        public readonly Shape Shape;
        public readonly SeriesView SeriesView;
        public readonly int ItemIndex;
        public readonly PointF Center;

        public ShapeData(Shape shape, SeriesView seriesView, int itemIndex, PointF center)
        {
            Shape = shape;
            SeriesView = seriesView;
            ItemIndex = itemIndex;
            Center = center;
        }

        public class Comparer : IComparer<ShapeData>
        {
            private readonly Vector3d centerPoint;

            public Comparer(Vector3d observerPosition, bool swapXY)
            {
                centerPoint = observerPosition;
                if (swapXY)
                {
                    float temp = centerPoint.X;
                    centerPoint.X = centerPoint.Y;
                    centerPoint.Y = temp;
                }
            }

            /// <summary>
            /// Nulls sort before any shape. Otherwise the shape whose center is farther from the
            /// observer in X comes first, with Y distance breaking ties; for example, with observer
            /// X 0 and centers at X 100 and 300, the one at 300 sorts earlier.
            /// </summary>
            public int Compare(ShapeData shape1, ShapeData shape2)
            {
                if (shape1.Shape == shape2.Shape) return 0;
                if (shape1.Shape == null) return -1;
                if (shape2.Shape == null) return 1;

                int result = System.Math.Abs(shape2.Center.X - centerPoint.X).CompareTo(
                    System.Math.Abs(shape1.Center.X - centerPoint.X));

                if (result == 0)
                {
                    result = System.Math.Abs(shape2.Center.Y - centerPoint.Y).CompareTo(
                        System.Math.Abs(shape1.Center.Y - centerPoint.Y));
                }

                return result;
            }
        }
    }
}
