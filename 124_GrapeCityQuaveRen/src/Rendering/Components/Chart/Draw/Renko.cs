/*
 * Builds and draws a Renko brick chart from the first visible series. PrepareData runs
 * ProcessData, which turns the price series into brick descriptors in value units (column index on
 * X, price on Y) plus per-point brick counts. These are stored in fields that Draw relies on, so
 * PrepareData must run first. Draw maps each descriptor through the layer's axes, creates a shape
 * through the overridable CreateRenkoShape and records one marker position per data point. It
 * draws the bricks either at once or, when _performShapeSort is set, after sorting them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;
using Backdrop = GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Backdrop;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
    /// <summary>
    /// Summary description for Renko.
    /// </summary>
    internal class Renko : Renderer
    {
        #region Fields

        /// <summary>
        /// Left inset of each brick within its one-unit column. Because the width is also reduced
        /// by 0.2, the brick spans 0.1 to 0.9 and sits centered in the column.
        /// </summary>
        private const float GAP = 0.1f;
        private const int MAX_DATA_POINTS = 1000; // max number of data points draw

        /// <summary>
        /// Number of bricks each data point produced, indexed like the series. Points that formed
        /// no brick, and index 0, stay 0.
        /// </summary>
        private double[] _tickSteps;
        /// <summary>
        /// When true, drawSeriesView collects the shapes and draws them after sorting instead of
        /// drawing each one as it is built.
        /// </summary>
        protected bool _performShapeSort = false;

        private IList<ShapeDescriptor> _shapesDesc;
        #endregion //Fields

        #region Properties

        public double[] TickSteps
        {
            get { return _tickSteps; }
        }
        #endregion //Properties

        #region Constructors
        public Renko() { }
        #endregion //Constructors

        /// <summary>
        /// First visible series view, or null when none is visible; only this one series is drawn.
        /// </summary>
        SeriesView RenkoView
        {
            get
            {
                SeriesView seriesView = null;
                foreach (SeriesView candleView in GetFilteredSeriesColl())
                {
                    seriesView = candleView;
                    break;
                }
                return seriesView;
            }
        }

        /// <summary>
        /// Whether current renderer is using to define min and max axis value.
        /// </summary>
        public override bool IsAxisRanged { get { return false; } }

        #region Methods

        #region Renderer
        /// <summary>
        /// Returns series number for passed index
        /// </summary> 
        public override int SeriesIndex(SeriesIndexes idx)
        {
            // Count maps to series 1, Value and YValue map to series 0, and anything else maps to
            // -1, which makes the base SeriesIndexA return null.
            int ser = -1;
            switch (idx)
            {
                case SeriesIndexes.Count:
                    ser = 1;
                    break;
                case SeriesIndexes.Value:
                case SeriesIndexes.YValue:
                    ser = 0;
                    break;
            }
            return ser;
        }

        /// <summary>
        /// Render data series.
        /// </summary>
        /// <param name="device"></param>
        public override void Draw(DrawingDevice device)
        {
            DrawLayer(device, Layer);
        }

        /// <summary>
        /// Process data.
        /// </summary>
        /// <param name="dataProvider"></param>
        /// <param name="boxSize"></param>
        /// <param name="shapesDesc"></param>
        /// <param name="tickSteps"></param>
        internal static void ProcessData(ISeriesDataProvider dataProvider, float boxSize, out IList<ShapeDescriptor> shapesDesc, out double[] tickSteps)
        {
            // Fewer than two values cannot form a brick, so both outputs are null.
            if (dataProvider == null || dataProvider.Count < 2)
            {
                tickSteps = null;
                shapesDesc = null;
                return;
            }

            tickSteps = new double[dataProvider.Count];
            shapesDesc = new List<ShapeDescriptor>();

            PriceChangeFinacialBase.Direction t;
            int total = 0, top;

            // Both bounds start at the first price, and a brick forms only when a later price
            // moves a full box beyond them.
            double open = dataProvider[0];
            double close = dataProvider[0];

            for (int i = 1, z = 0; i < dataProvider.Count; i++)
            {
                //get close price
                double y = dataProvider[i];

                // A rise of at least one box above close adds bricks upward from the old close,
                // with close snapped down to a whole number of boxes. Example: with box 1, close
                // 10 and price 12.5, open becomes 10 and close becomes 12.5-0.5 = 12, giving two
                // bricks.
                if (y >= close + boxSize)
                {
                    t = PriceChangeFinacialBase.Direction.Uptrend;
                    open = close;
                    close = y - (y - close) % boxSize;
                }
                else if (y <= open - boxSize)
                {
                    // A fall of at least one box below open adds bricks downward from the old
                    // open, with open snapped up to a whole number of boxes.
                    t = PriceChangeFinacialBase.Direction.Downtrend;
                    close = open;
                    open = y + (open - y) % boxSize;
                }
                else
                {
                    // A move of less than one box leaves the state unchanged and adds no brick.
                    continue;
                }

                // Math.Round absorbs floating-point error when dividing a whole number of boxes.
                top = (int)Math.Round((close - open) / boxSize);
                total += top;

                // Afterwards open and close bound only the last brick, so a reversal needs two
                // boxes. After the example, open is 11 and close is 12, so a drop must reach 10 to
                // start down bricks.
                if (t == PriceChangeFinacialBase.Direction.Uptrend)
                    open = close - boxSize;
                else
                    close = open + boxSize;

                z += top;
            }

            // Above 1000 bricks the box size is raised by the excess ratio so roughly 1000 remain.
            if (total > MAX_DATA_POINTS)
                boxSize *= (float)total / MAX_DATA_POINTS;

            // The second pass replays the same walk with the final box size, this time recording
            // the bricks.
            open = dataProvider[0];
            close = dataProvider[0];

            for (int i = 1, z = 0; i < dataProvider.Count; i++)
            {

                //get close price
                double y = dataProvider[i];

                if (y >= close + boxSize)
                {
                    t = PriceChangeFinacialBase.Direction.Uptrend;
                    open = close;
                    close = y - (y - close) % boxSize;
                }
                else if (y <= open - boxSize)
                {
                    t = PriceChangeFinacialBase.Direction.Downtrend;
                    close = open;
                    open = y + (open - y) % boxSize;
                }
                else
                {
                    continue;
                }

                top = (int)Math.Round((close - open) / boxSize);
                tickSteps[i] = top;

                float width = 1;
                float height = boxSize;

                for (int k = 0; k < top; k++)
                {
                    // X is the running column z plus k, inset by GAP, and Y is the brick's lower
                    // price. Up bricks are listed from the bottom and down bricks from the top, so
                    // the descriptors follow the direction of the move. Example: the two up bricks
                    // above get Y 10 and 11 at X 0.1 and 1.1.
                    RectangleF r = new RectangleF(z + k * width + GAP, (float)open + (t == PriceChangeFinacialBase.Direction.Uptrend ? k : top - k - 1) * height, width - 0.2f, height);
                    ShapeDescriptor s = new ShapeDescriptor(r, t, i);

                    shapesDesc.Add(s);
                }


                if (t == PriceChangeFinacialBase.Direction.Uptrend)
                    open = close - boxSize;
                else
                    close = open + boxSize;

                // Columns advance by the number of bricks just laid down, so every brick has its
                // own column.
                z += top;
            }
        }

        /// <summary>
        /// Prepare data.
        /// </summary>
        public void PrepareData()
        {
            SeriesView seriesView = RenkoView;
            if (seriesView == null)
                return;

            SeriesStyleRenko style = seriesView.Style as SeriesStyleRenko;

            // The results replace the fields that drawSeriesView reads.
            ProcessData(seriesView.Series, style.BoxSize, out _shapesDesc, out _tickSteps);
        }

        /// <summary>
        /// Adjusts range.
        /// </summary>
        /// <param name="startPoint"></param>
        /// <param name="pointCount"></param>
        public void AdjustRange(ref int startPoint, ref int pointCount)
        {
            // Always reports zero points and leaves startPoint as given.
            pointCount = 0;
        }

        #endregion //Renderer methods

        /// <summary>
        /// Draw layer data.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="chartLayer"></param>
        protected void DrawLayer(DrawingDevice device, ChartLayer chartLayer)
        {
            SeriesView candleView = RenkoView;
            if (candleView == null)
                return;

            ISeriesDataProvider dataProvider = candleView.Series;
            // This is the same minimum that ProcessData uses, so _shapesDesc is filled whenever
            // drawing continues, provided PrepareData has run.
            if (dataProvider == null || dataProvider.Count < 2)
                return;

            int pointCnt = dataProvider.Count;

            if (pointCnt >= 2)
            {
                initMarkerPositions(1, pointCnt);
                drawSeriesView(device, candleView);
                // Markers are drawn after all the bricks, from the positions stored during
                // drawSeriesView.
                drawLayerMarkers(device, chartLayer);
            }
        }

        private void drawSeriesView(DrawingDevice device, SeriesView seriesView)
        {
            SeriesStyleRenko style = (SeriesStyleRenko)seriesView.Style;

            double i;
            int p;
            Layer.AxisX.getFirstVisibleTick(Layer.AxisX.MajorTick, out i, out p);
            // Shifting back half a unit puts each brick's center on the first visible tick value
            // plus its column: column 0 spans from 0.4 below to 0.4 above that tick.
            i -= 0.5;

            System.Collections.ArrayList shapeToSort = new System.Collections.ArrayList();

            int ptIdx = -1;
            for (int j = 0; j < _shapesDesc.Count; j++)
            {
                ShapeDescriptor sd = _shapesDesc[j];

                // Width and height come from transforming both corners, so the rectangle follows
                // the axis scale.
                float x = Layer.AxisX.ToWorldFromValue(i + sd.Bounds.X, false);
                float y = Layer.AxisY.ToWorldFromValue(sd.Bounds.Y);
                float w = Layer.AxisX.ToWorldFromValue(i + sd.Bounds.X + sd.Bounds.Width, false) - x;
                float h = Layer.AxisY.ToWorldFromValue(sd.Bounds.Y + sd.Bounds.Height) - y;

                RectangleF bounds = new RectangleF(x, y, w, h);
                Shape shape = CreateRenkoShape(bounds, sd.Direction, style);

                if (shape != null)
                {
                    shape.MouseHandler = seriesView.ControlMouseHandler;
                    shape.ItemIndex = sd.DataIndex;
                    
                    if (_performShapeSort)
                        shapeToSort.Add(shape);
                }

                // The marker point sits at the brick's horizontal center, at the world position of
                // its upper price bound Bounds.Y + Bounds.Height.
                PointF p1 = new PointF(x + bounds.Width / 2, y + bounds.Height);

                // Only the first brick of each data point stores a marker position.
                if (ptIdx != sd.DataIndex)
                {
                    putMarkerPosition(0, sd.DataIndex, p1);
                }

                ptIdx = sd.DataIndex;

                // Without sorting, each brick is drawn as soon as it is built. A null shape still
                // records its marker.
                if (!_performShapeSort && shape != null)
                    shape.Draw(device);
            }

            if (_performShapeSort)
            {
                // Nothing is drawn until the whole list has been built and sorted.
                shapeToSort.Sort(new PriceChangeFinacialBase.Comparer(device));

                // draw
                foreach (Shape shape in shapeToSort)
                    shape.Draw(device);
            }
        }

        /// <summary>
        /// Create Renko shape
        /// </summary>
        /// <param name="bounds"></param>
        /// <param name="direction"></param>
        /// <param name="style"></param>
        /// <returns></returns>
        protected virtual Shape CreateRenkoShape(RectangleF bounds, PriceChangeFinacialBase.Direction direction, SeriesStyleRenko style)
        {
            // Up and down bricks each take their own backdrop from the style. When one is missing,
            // Coral is used for down bricks and Blue for up bricks.
            Backdrop backdrop = direction == PriceChangeFinacialBase.Direction.Downtrend ? style.BoxDownswingBackdrop : style.BoxUpswingBackdrop;

            if (backdrop == null)
                backdrop = direction == PriceChangeFinacialBase.Direction.Downtrend ? new Backdrop(System.Drawing.Color.Coral) : new Backdrop(System.Drawing.Color.Blue); ;

            return new Graphics.Shapes.Rectangle(style.Line, backdrop, bounds);
        }
        /// <summary>
        /// One brick in value units: X is its column plus GAP, Y its lower price, Width 0.8 and
        /// Height the box size. DataIndex is the data point that produced it.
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

        #endregion //Methods
    }
}
