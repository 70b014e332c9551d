/*
 * Draws a point-and-figure series in which each data point's high/low pair becomes one column of
 * marks. The number of marks is the price range divided by the box size. drawSeriesView reads the
 * high and low providers from SeriesSet slots 0 and 1 and flips the trend direction after every
 * column. For each column it builds a PAFShape and records a marker position at the column centre,
 * then sorts and draws the shapes. PAFShape splits its bounds into equal vertical slots and draws
 * an X per slot for an uptrend or a circle per slot for a downtrend.
 */
using System;
using System.Collections;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
    internal class PointAndFigure : PriceChangeFinacialBase
    {
        private const float GAP = 0.1f;

        public PointAndFigure() : base(false)
        {
        }

        /// <summary>
        /// Maps series roles to SeriesSet slots: values start at slot 0, two series are counted,
        /// and an optional data-point-index series sits at slot 2. Any other role returns -1.
        /// </summary>
        public override int SeriesIndex(SeriesIndexes idx)
        {
            int retvalue = -1;
            switch (idx)
            {
                case SeriesIndexes.Count: retvalue = 2; break;
                case SeriesIndexes.Value:
                case SeriesIndexes.YValue: retvalue = 0; break;
                case SeriesIndexes.DataPointIndex: retvalue = 2; break;
            }
            return retvalue;
        }

        /// <summary>
        /// Value and YValue both span slots 0 and 1, the high and low series that drawSeriesView
        /// reads.
        /// </summary>
        public override int[] SeriesIndexA(SeriesIndexes idx)
        {
            if (idx == SeriesIndexes.Value || idx == SeriesIndexes.YValue)
                return new int[2] { 0, 1 };
            else
                return base.SeriesIndexA(idx);
        }

        protected override void drawSeriesView(DrawingDevice device, SeriesView seriesView, int seriesNo)
        {
            ISeriesDataProvider highProvider = seriesView.SeriesSet[0];
            ISeriesDataProvider lowProvider = seriesView.SeriesSet[1];
            int index = this.SeriesIndex(SeriesIndexes.DataPointIndex);
            // With only two series in the set this is null, and each shape's item index falls back
            // to the loop index.
            ISeriesDataProvider dpiProvider = seriesView.SeriesSet.Count > index ? seriesView.SeriesSet[index] : null;

            SeriesStylePointAndFigure style = seriesView.Style as SeriesStylePointAndFigure;
            float boxSize = style.BoxSize;
            ArrayList frontShapes = new ArrayList();

            // Columns alternate direction, starting with an uptrend. If the first point's low
            // exceeds its high, that pair is swapped and the first column becomes a downtrend, so
            // the whole alternation starts from down.
            bool isUptrend = true;
            for (int i = 0; i < highProvider.Count; i++)
            {
                float left, right;
                // Axis bounds use the absolute point position, offset by firstDataItem, while the
                // providers are indexed from 0.
                int j = firstDataItem + i;
                this.Layer.AxisX.GetPointBounds(j, out left, out right);

                double lowValue = lowProvider[i];
                double highValue = highProvider[i];

                double temp;
                if (i == 0 && lowValue > highValue)
                {
                    temp = highValue;
                    highValue = lowValue;
                    lowValue = temp;

                    isUptrend = false;
                }

                float top = this.Layer.AxisY.ToWorldFromValue(lowValue);
                float height = this.Layer.AxisY.ToWorldFromValue(highValue) - top;

                RectangleF bounds = new RectangleF(left, top, right - left, height);
                // Example: high 110, low 100 and box size 2.5 give a range of 10, which divides
                // into 4 marks.
                int figureNum = Convert.ToInt32(Math.Round((highValue - lowValue) / boxSize));

                Shape shape = this.CreateShapeBox(bounds, isUptrend ? Direction.Uptrend : Direction.Downtrend, figureNum, seriesView);
                if (shape != null)
                {
                    int dataItemIndex = dpiProvider != null ? (int)dpiProvider[i] : i;
                    shape.MouseHandler = seriesView.ControlMouseHandler;
                    shape.ItemIndex = dataItemIndex;
                    frontShapes.Add(shape);
                }
                isUptrend = !isUptrend;
                // The marker goes at the centre of the column rectangle.
                PointF p = new PointF((left + right) / 2f, top + height / 2f);
                this.putMarkerPosition(seriesNo, i, p);
            }

            // Shapes are collected first so SortShapes can reorder them for the device before any
            // of them is drawn.
            SortShapes(frontShapes, device);

            foreach (Shape shape in frontShapes)
                shape.Draw(device);
        }

        protected Shape CreateShapeBox(RectangleF bounds, Direction direction, int figureNum, SeriesView sv)
        {
            SeriesStylePointAndFigure seriesStyle = sv.Style as SeriesStylePointAndFigure;
            Line lineStyle = direction == Direction.Downtrend ? seriesStyle.DowntrendLine : seriesStyle.UptrendLine;

            if (lineStyle == null)
                lineStyle = direction == Direction.Downtrend ? new Line(Color.Coral) : new Line(Color.Blue);

            return new PAFShape(lineStyle, bounds, direction, figureNum);
        }

        /// <summary>
        /// Draws one point-and-figure column as a stack of _figureNum equal marks inside _bounds.
        /// </summary>
        private class PAFShape : Shape
        {
            private const float GAP = 0.05f;

            private Line _lineStyle;
            private RectangleF _bounds;
            private Direction _direction;
            private int _figureNum;

            public PAFShape(Line lineStyle, RectangleF bounds, Direction dir, int figureNum)
            {
                this._lineStyle = lineStyle;
                this._bounds = bounds;
                this._direction = dir;
                this._figureNum = figureNum;
            }

            protected override void DrawInternal(DrawingDevice device)
            {
                float left = this._bounds.X;
                float top = this._bounds.Y;
                float width = this._bounds.Width;
                // Slot height is the column height divided by the mark count. When _figureNum is 0
                // the loop below draws nothing.
                float height = this._bounds.Height / this._figureNum;

                float x = left;
                // Each mark is shrunk to 90% of its slot, leaving a 5% gap above and below.
                height *= (1 - 2 * GAP);

                for (int i = 0; i < _figureNum; i++)
                {
                    // Example: height 40 with 4 marks gives slots of 10 and marks of 9, placed at
                    // offsets 0.5, 10.5, 20.5 and 30.5 from the top.
                    float y = top + (i + GAP) * this._bounds.Height / this._figureNum;

                    if (this._direction == Direction.Uptrend)
                    {
                        // The X is drawn as two diagonals from corner to opposite corner of the
                        // mark rectangle.
                        PointF[] xs = new PointF[] { new PointF(x, y), new PointF(x + width, y + height) },
                                 ys = new PointF[] { new PointF(x + width, y), new PointF(x, y + height) };
                        device.DrawPolyline(this._lineStyle, xs, false, false);
                        device.DrawPolyline(this._lineStyle, ys, false, false);
                    }
                    else
                        device.DrawEllipse(this._lineStyle, new PointF(x + width / 2, y + height / 2), width / 2, height / 2);
                }
            }
        }
    }
}
