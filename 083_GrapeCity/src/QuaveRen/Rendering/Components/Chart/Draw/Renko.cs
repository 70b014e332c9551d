/*
 * Renders a Renko chart from one value series. A brick is added only when the value moves at least
 * one box size beyond the current brick range. ProcessData does the work in two passes: the first
 * counts bricks and enlarges the box size if there would be more than 1000, and the second emits
 * one ShapeDescriptor per brick. In those descriptors X is the brick's running column number and Y
 * is the price. PrepareData must run before Draw so that _shapesDesc and _tickSteps are filled.
 * drawSeriesView maps each descriptor to world coordinates, creates a shape through
 * CreateRenkoShape and records one marker per data point. It draws each shape immediately, or
 * after a sort when _performShapeSort is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
    internal class Renko : Renderer
    {
        private const float GAP = 0.1f;
        /// <summary>
        /// Upper bound on brick count; above it the box size is scaled up.
        /// </summary>
        private const int MAX_DATA_POINTS = 1000;

        /// <summary>
        /// Number of bricks added at each data index, and 0 where the value did not move far
        /// enough.
        /// </summary>
        private double[] _tickSteps;

        /// <summary>
        /// Subclasses set this to collect all shapes and draw them in sorted order instead of
        /// immediately.
        /// </summary>
        protected bool _performShapeSort = false;

        private IList<ShapeDescriptor> _shapesDesc;

        public double[] TickSteps
        {
            get { return this._tickSteps; }
        }

        /// <summary>
        /// Only the first series from the filtered collection is rendered; null when there is none.
        /// </summary>
        private SeriesView RenkoView
        {
            get
            {
                SeriesView sv = null;
                foreach (SeriesView item in GetFilteredSeriesColl())
                {
                    sv = item;
                    break;
                }
                return sv;
            }
        }

        public Renko()
        {

        }

        public override bool IsAxisRanged
        {
            get { return false; }
        }

        /// <summary>
        /// Renko uses a single value series at slot 0.
        /// </summary>
        public override int SeriesIndex(SeriesIndexes idx)
        {
            int retvalue = -1;
            switch (idx)
            {
                case SeriesIndexes.Count: retvalue = 1; break;
                case SeriesIndexes.Value:
                case SeriesIndexes.YValue: retvalue = 0; break;
            }
            return retvalue;
        }

        public override void Draw(DrawingDevice device)
        {
            DrawLayer(device, this.Layer);
        }

        /// <summary>
        /// Both outputs are null when there are fewer than two values.
        /// </summary>
        internal static void ProcessData(ISeriesDataProvider dataProvider, float boxSize, out IList<ShapeDescriptor> shapesDesc, out double[] tickSteps)
        {
            if (dataProvider == null || dataProvider.Count < 2)
            {
                tickSteps = null;
                shapesDesc = null;
                return;
            }
            tickSteps = new double[dataProvider.Count];
            shapesDesc = new List<ShapeDescriptor>();

            PriceChangeFinacialBase.Direction dir;
            int pointsNum = 0;

            // The brick range starts collapsed at the first value.
            double downBound = dataProvider[0], upBound = dataProvider[0];
            for (int i = 1, j = 0; i < dataProvider.Count; i++)
            {
                double currentValue = dataProvider[i];
                // A rise snaps the new upBound down to a whole number of boxes above the old one.
                // Example: upBound 100, box 5 and value 113 give 113 - (13 % 5) = 110, so
                // downBound is 100 and 2 bricks are added.
                if (currentValue >= upBound + boxSize)
                {
                    dir = PriceChangeFinacialBase.Direction.Uptrend;
                    downBound = upBound;
                    upBound = currentValue - (currentValue - upBound) % boxSize;
                }
                else if (currentValue <= downBound - boxSize)
                {
                    // A fall mirrors the rise. Example: downBound 100, box 5 and value 88 give 88
                    // + (12 % 5) = 90, which is 2 bricks.
                    dir = PriceChangeFinacialBase.Direction.Downtrend;
                    upBound = downBound;
                    downBound = currentValue + (downBound - currentValue) % boxSize;
                }
                else
                    continue;

                int tick = (int)Math.Round((upBound - downBound) / boxSize);
                pointsNum += tick;

                // The range collapses to the last brick. After 100→110 with box 5 the range is
                // 105–110, so the next rise needs 115 or more and a reversal needs 100 or less.
                if (dir == PriceChangeFinacialBase.Direction.Uptrend)
                    downBound = upBound - boxSize;
                else
                    upBound = downBound + boxSize;

                j += tick;
            }

            // Example: 2500 bricks at box 5 scale the box to 12.5, which brings the count to about
            // 1000.
            if (pointsNum > MAX_DATA_POINTS)
                boxSize *= (float)pointsNum / MAX_DATA_POINTS;

            // The second pass must restart from the first value because the box size may have
            // changed.
            downBound = dataProvider[0];
            upBound = dataProvider[0];
            for (int i = 1, j = 0; i < dataProvider.Count; i++)
            {
                double currentValue = dataProvider[i];
                if (currentValue >= upBound + boxSize)
                {
                    dir = PriceChangeFinacialBase.Direction.Uptrend;
                    downBound = upBound;
                    upBound = currentValue - (currentValue - upBound) % boxSize;
                }
                else if (currentValue <= downBound - boxSize)
                {
                    dir = PriceChangeFinacialBase.Direction.Downtrend;
                    upBound = downBound;
                    downBound = currentValue + (downBound - currentValue) % boxSize;
                }
                else
                    continue;

                int tick = (int)Math.Round((upBound - downBound) / boxSize);
                tickSteps[i] = tick;
                // In data space each brick is one column wide and one box tall.
                float height = 1;
                float width = boxSize;
                for (int k = 0; k < tick; k++)
                {
                    // Each brick gets its own column, j plus k, inset by GAP on both sides to a
                    // width of 0.8. Uptrend bricks stack upward from downBound. Downtrend bricks
                    // are emitted from the top down: from 100 to 90 with box 5 they sit at Y 95
                    // and then Y 90.
                    RectangleF bounds = new RectangleF(j + k * height + GAP, (float)downBound + (PriceChangeFinacialBase.Direction.Uptrend == dir ? k : tick - k - 1) * width, height - 2 * GAP, width);
                    ShapeDescriptor desc = new ShapeDescriptor(bounds, dir, i);
                    shapesDesc.Add(desc);
                }

                if (dir == PriceChangeFinacialBase.Direction.Uptrend)
                    downBound = upBound - boxSize;
                else
                    upBound = downBound + boxSize;

                // Columns continue across data points, so every brick's column follows the
                // previous brick's.
                j += tick;
            }
        }

        public void PrepareData()
        {
            SeriesView sv = this.RenkoView;
            if (sv == null)
                return;
            SeriesStyleRenko seriesStyle = sv.Style as SeriesStyleRenko;
            // This assumes the series style is a SeriesStyleRenko, since its BoxSize is read
            // directly.
            Renko.ProcessData(sv.Series, seriesStyle.BoxSize, out this._shapesDesc, out this._tickSteps);
        }

        /// <summary>
        /// Always reports zero points, and leaves startPoint unchanged.
        /// </summary>
        public void AdjustRange(ref int startPoint, ref int pointCount)
        {
            pointCount = 0;
        }

        protected void DrawLayer(DrawingDevice device, ChartLayer chartLayer)
        {
            SeriesView sv = this.RenkoView;
            if (sv == null)
                return;

            ISeriesDataProvider source = sv.Series;
            if (source == null || source.Count < 2)
                return;

            int numDataPoint = source.Count;
            if (numDataPoint >= 2)
            {
                // One marker series is sized to the data count. drawSeriesView fills the positions
                // and drawLayerMarkers then draws them.
                initMarkerPositions(1, numDataPoint);

                drawSeriesView(device, sv);

                drawLayerMarkers(device, chartLayer);
            }
        }

        private void drawSeriesView(DrawingDevice device, SeriesView seriesView)
        {
            SeriesStyleRenko seriesStyle = (SeriesStyleRenko)seriesView.Style;
            double zero;
            int i0;
            // Shifting half a unit back from the first visible major tick centres brick column 0
            // on that tick, so it spans tick-0.4 to tick+0.4.
            Layer.AxisX.getFirstVisibleTick(Layer.AxisX.MajorTick, out zero, out i0);
            zero -= 0.5;
            ArrayList frontShapes = new ArrayList();

            int pdi = -1; // previous dataItemIndex
            // This relies on PrepareData having filled _shapesDesc for the current series.
            for (int i = 0; i < this._shapesDesc.Count; i++)
            {
                ShapeDescriptor desc = this._shapesDesc[i];
                float left = this.Layer.AxisX.ToWorldFromValue(zero + desc.Bounds.X, false);
                float top = this.Layer.AxisY.ToWorldFromValue(desc.Bounds.Y);
                float width = this.Layer.AxisX.ToWorldFromValue(zero + desc.Bounds.X + desc.Bounds.Width, false) - left;
                float height = this.Layer.AxisY.ToWorldFromValue(desc.Bounds.Y + desc.Bounds.Height) - top;
                var bounds = new RectangleF(left, top, width, height);

                Shape shape = this.CreateRenkoShape(bounds, desc.Direction, seriesStyle);
                if (shape != null)
                {
                    shape.MouseHandler = seriesView.ControlMouseHandler;
                    shape.ItemIndex = desc.DataIndex;
                    if (this._performShapeSort)
                        frontShapes.Add(shape);
                }
                // The marker sits at the horizontal centre of the brick, on the bounds' Y plus
                // Height edge.
                var markerPos = new PointF(left + bounds.Width / 2, top + bounds.Height);
                // Only the first brick of each data point sets that point's marker position.
                if (pdi != desc.DataIndex)
                    base.putMarkerPosition(0, desc.DataIndex, markerPos);
                pdi = desc.DataIndex;

                if (!_performShapeSort && shape != null)
                    shape.Draw(device);
            }

            if (_performShapeSort)
            {
                frontShapes.Sort(new PriceChangeFinacialBase.Comparer(device));
                foreach (Shape shape in frontShapes)
                    shape.Draw(device);
            }
        }

        /// <summary>
        /// Uses the upswing or downswing backdrop from the style, defaulting to blue or coral when
        /// none is set.
        /// </summary>
        protected virtual Shape CreateRenkoShape(RectangleF bounds, PriceChangeFinacialBase.Direction direction, SeriesStyleRenko style)
        {
            Backdrop fillStyle = direction == PriceChangeFinacialBase.Direction.Downtrend ? style.BoxDownswingBackdrop : style.BoxUpswingBackdrop;
            if (fillStyle == null)
                fillStyle = direction == PriceChangeFinacialBase.Direction.Downtrend ? new Backdrop(Color.Coral) : new Backdrop(Color.Blue);
            return new GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes.Rectangle(style.Line, fillStyle, bounds);
        }

        /// <summary>
        /// One brick in data space: the column and price bounds, its trend, and the index of the
        /// data point that produced it.
        /// </summary>
        internal struct ShapeDescriptor
        {
            public RectangleF Bounds;
            public PriceChangeFinacialBase.Direction Direction;
            public int DataIndex;

            public ShapeDescriptor(RectangleF bounds, PriceChangeFinacialBase.Direction direction, int dataIndex)
            {
                this.Bounds = bounds;
                this.Direction = direction;
                this.DataIndex = dataIndex;
            }
        }
    }
}
