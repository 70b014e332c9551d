/*
 * Draws a point-and-figure chart from the first visible series view, using data series 0 as each
 * column's high value and series 1 as its low value. drawSeriesView clips the axis point range to
 * the data and builds one PAFShape per column, with a figure count equal to the high-low span
 * divided by the style's box size. It also records a marker position at each column's center and
 * then draws the shapes. Columns alternate between upswing (X figures) and downswing (O figures),
 * starting from the direction of the first column. CreateLegendItems supplies matching cross and
 * circle legend entries.
 */
using System;
using System.Collections;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Markers;

namespace GrapeCity.QuaveRen.Chart.Core.Draw
{
    internal sealed class PointAndFigure : PriceChangeFinacialBase
    {
        /// <summary>
        /// Passes false to the base, so SortShapes leaves the shapes in column order.
        /// </summary>
        public PointAndFigure(ChartLayer layer)
            : base(layer, false)
        {
        }

        /// <summary>
        /// Reports two data series per point (high and low), and value lookups resolve to series 0.
        /// Any index kind not listed here yields -1.
        /// </summary>
        public override int SeriesIndex(SeriesIndexes idx)
        {
            int ret = -1;
            switch (idx)
            {
                case SeriesIndexes.Count:
                    ret = 2;
                    break;
                case SeriesIndexes.Value:
                case SeriesIndexes.YValue:
                    ret = 0;
                    break;
                case SeriesIndexes.DataPointIndex:
                    ret = 2;
                    break;
            }
            return ret;
        }

        /// <summary>
        /// For value lookups it returns every series index from 0 up to Count-1, here {0, 1}, so
        /// both high and low count as values. Other kinds fall back to the base.
        /// </summary>
        public override int[] SeriesIndexA(SeriesIndexes idx)
        {
            int cnt = SeriesIndex(SeriesIndexes.Count);
            if (idx == SeriesIndexes.Value || idx == SeriesIndexes.YValue)
            {
                int[] ret = new int[cnt];
                for (int j = 0; j < cnt; j++) ret[j] = j;
                return ret;
            }
            return base.SeriesIndexA(idx);
        }

        protected override void drawSeriesView(
            Graphics.Device device, SeriesView seriesView, int seriesNo,
            ref GrapeCity.QuaveRen.Chart.Markers.MarkerLayer markerLayer)
        {
            // DrawLayer only reaches this method when sv.Series.Count is at least 2.
            ISeriesDataProvider high = seriesView.SeriesSet[0];
            ISeriesDataProvider low = seriesView.SeriesSet[1];

            // Box size is the price span that one X or O stands for.
            float boxSize = (seriesView.Style as SeriesStylePointAndFigure).BoxSize;

            ArrayList shapes = new ArrayList();

            // Direction of the current column, flipped after every column so that X and O columns
            // alternate.
            bool firstIsUpswing = true;

            int start, count;
            // A negative start means the range begins before the first point, so the overhang is
            // dropped from count. For example, start -3 with count 10 becomes start 0 with count
            // 7.
            Layer.AxisX.GetPointsRange(out start, out count);
            if (start < 0)
            {
                count += start;
                start = 0;
            }

            // Limits the range to points present in both series. With high.Count 5, low.Count 4
            // and start 0, at most 4 columns are drawn.
            count = Math.Min(count, Math.Min(high.Count, low.Count) - start);
            if (count < 1) return;

            for (int i = 0; i < count; i++)
            {
                int pointIndex = start + i;
                double l = low[pointIndex];
                double h = high[pointIndex];

                // Only the first column is checked for a low above its high. If so, the values are
                // swapped so the span is positive, and the chart starts with a downswing instead.
                if (i == 0 && l > h)
                {
                    var temp = h;
                    h = l;
                    l = temp;
                    firstIsUpswing = false;
                }

                float left, right;
                // Horizontal extent of this point's category slot.
                this.Layer.AxisX.GetPointBounds(pointIndex, out left, out right);

                // The bounds run from the low value's world Y, and height is the world distance
                // from low to high.
                var top = this.Layer.AxisY.ToWorldFromValue(l);
                var height = this.Layer.AxisY.ToWorldFromValue(h) - top;

                RectangleF bounds = new RectangleF(left, top, right - left, height);
                // Number of figures in the column. For example, high 110, low 100 and box size 2
                // give 5. Math.Round uses banker's rounding by default, so 2.5 boxes becomes 2.
                int figureCount = Convert.ToInt32(Math.Round((h - l) / boxSize));

                Graphics.Shape shape = 
                    this.CreateShapeBox(bounds, firstIsUpswing ? Direction.Upswing : Direction.Downswing,
                    figureCount, seriesView);
                
                if (shape != null)
                {
                    // The mouse handler and item index tie hit tests on the shape back to its data
                    // point.
                    shape.MouseHandler = seriesView.ControlMouseHandler;
                    shape.ItemIndex = pointIndex;
                    shapes.Add(shape);
                }

                firstIsUpswing = !firstIsUpswing;

                // The marker sits at the column's center. It is stored under i, the position
                // within the visible range, not under the data point index.
                var markerCenter = new PointF((left + right) / 2, top + height / 2);
                markerLayer.PutMarkerPosition(seriesNo, i, markerCenter);
            }

            // Sorting is disabled for this chart, so shapes draw in column order.
            this.SortShapes(shapes, device);
            foreach(GrapeCity.QuaveRen.Chart.Graphics.Shape shape in shapes)
            {
                shape.Draw(device);
            }

        }

        /// <summary>
        /// Picks the downtrend or uptrend line from the style. When the style leaves that line
        /// null, it falls back to the built-in coral or blue line.
        /// </summary>
        private Graphics.Shape CreateShapeBox(RectangleF bounds, Direction direction, int figureNum, SeriesView sv)
        {
            SeriesStylePointAndFigure style = sv.Style as SeriesStylePointAndFigure;
            Line pointLineStyle = (direction == Direction.Downswing) ? style.DowntrendLine : style.UptrendLine;
            if (pointLineStyle == null)
                pointLineStyle = GetDefaultStyle(direction);
            
            return new PAFShape(pointLineStyle, bounds, direction, figureNum);
        }

        private static Line GetDefaultStyle(Direction direction)
        {
            return (direction == Direction.Downswing) ? new Line(Color.Coral) : new Line(Color.Blue);
        }
        
        /// <summary>
        /// Builds two legend entries, upswing first. Each is prefixed with the series legend text
        /// plus ": " when that text is not empty.
        /// </summary>
        public override AbstractLegendItem[] CreateLegendItems(Core.Objects.SeriesView seriesView)
        {
            ArrayList legendItems = new ArrayList();
            SeriesStylePointAndFigure style = seriesView.Style as SeriesStylePointAndFigure;

            string legendText = Renderer.GetSeriesLegendText(seriesView);
            string upswingText = Globalization.SR.GetString("Description_Upswing_Line");
            string downswingText = Globalization.SR.GetString("Description_Downswing_Line");

            // create common backdrop for markers
            Objects.Backdrop markerBackdrop = new Objects.Backdrop(new Graphics.Backdrop());
            // The transparent style keeps the marker interior unfilled, so only the line color
            // tells the two trends apart.
            markerBackdrop.GraphicsBackdrop.Style = BackdropStyle.Transparent;

            // legend item for upswing trend
            Marker upsMarker = new Marker();
            upsMarker.Line = style.UptrendLine == null ? GetDefaultStyle(Direction.Upswing):
                style.UptrendLine;
            upsMarker.Backdrop = markerBackdrop;
            // The cross marker matches the X figures drawn for upswing columns.
            upsMarker.Type = Marker.MarkerType.Cross;
            upsMarker.Visible = true;

            // No standard legend marker or style is given, so the custom marker alone draws the
            // symbol.
            AbstractLegendItem upswingItem = new StdLegendItem(
                StdLegendMarkers.None, null,
                legendText == string.Empty ? upswingText : legendText + ": " + upswingText,
                upsMarker);
            legendItems.Add(upswingItem);

            // legend item for downswing trend
            Marker dowsMarker = new Marker();
            dowsMarker.Line = style.DowntrendLine == null ? GetDefaultStyle(Direction.Downswing):
                style.DowntrendLine;
            dowsMarker.Backdrop = markerBackdrop;
            // The circle matches the O figures drawn for downswing columns.
            dowsMarker.Type = Marker.MarkerType.Circle;
            dowsMarker.Visible = true;

            AbstractLegendItem downswingItem = new StdLegendItem(
                StdLegendMarkers.None, null,
                legendText == string.Empty ? downswingText : legendText + ": " + downswingText,
                dowsMarker);
            legendItems.Add(downswingItem);

            return legendItems.ToArray(typeof(AbstractLegendItem)) as AbstractLegendItem[];
        }
        
        #region PAFShape shape class
        /// <summary>
        /// Draws one column as figureCount stacked figures inside its bounds: crossed diagonals for
        /// an upswing, an ellipse for a downswing.
        /// </summary>
        private class PAFShape : Graphics.Shape
        {
            /// <summary>
            /// Fraction of each figure slot left empty above the figure. Since figures are 0.9 of
            /// the slot height, the same amount stays empty beneath.
            /// </summary>
            private const float GAP = 0.05f;
            private Line _lineStyle;
            private RectangleF _bounds;
            private Direction _direction;
            private int _figureCount;

            public PAFShape(Line lineStyle, RectangleF bounds, Direction dir, int figureCount)
            {
                this._lineStyle = lineStyle;
                this._bounds = bounds;
                this._direction = dir;
                this._figureCount = figureCount;
            }

            protected override void DrawInternal(Graphics.Device device)
            {
                float left = _bounds.X, top = _bounds.Y, width = _bounds.Width;
                // Each figure gets an equal slot of the column height. For example, height 50 with
                // 5 figures gives slots of 10, with figures 9 tall starting 0.5 into each slot. A
                // count of zero or less draws nothing because the loop never runs.
                float height = _bounds.Height / _figureCount;
                float figureHeight = height;
                float figureLeft = left;

                figureHeight *= 0.9f;

                for (int i = 0; i < _figureCount; i++)
                {
                    float figureTop = top + (i + GAP) * height;

                    if (_direction == Direction.Upswing)
                    {
                        // Two diagonals across the figure box form the X.
                        PointF[] line1 = new PointF[] { 
                            new PointF(figureLeft, figureTop), 
                            new PointF(figureLeft + width, figureTop + figureHeight) };
                        PointF[] line2 = new PointF[] { 
                            new PointF(figureLeft + width, figureTop), 
                            new PointF(figureLeft, figureTop + figureHeight) };
                        device.DrawPolyline(_lineStyle, line1, false, false);
                        device.DrawPolyline(_lineStyle, line2, false, false);
                    }
                    else
                    {
                        // The ellipse is inscribed in the figure box and centered horizontally in
                        // the column.
                        device.DrawEllipse(_lineStyle, new PointF(figureLeft + width / 2, figureTop + figureHeight / 2),
                            width / 2, figureHeight / 2);
                    }
                }
            }
        }
        #endregion

    }
}
