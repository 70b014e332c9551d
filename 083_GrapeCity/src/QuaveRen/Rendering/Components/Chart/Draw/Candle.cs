/*
 * Draws a candlestick for each category from four series read in the order high, low, open, close,
 * taken from the first visible series view. FinancialBase calls beforeDrawSeriesView to cache the
 * data set and a shape set up from the view's candle style, then drawSeriesPoint once per point,
 * then afterDrawSeriesView to drop the cache. The fields are therefore only valid between the
 * first and last of those calls.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
    class Candle : FinancialBase
    {
        DataProxyCollection _dataSet;
        CandleStickShape _candleShape;
        SeriesView _seriesView;

        protected override void beforeDrawSeriesView(DrawingDevice device,
            SeriesView seriesView)
        {
            _dataSet = seriesView.SeriesSet;
            _candleShape = new CandleStickShape();
            // The view's style is expected to be a candle style; any other style leaves DrawStyle
            // null, and the next line would then fail.
            _candleShape.DrawStyle = seriesView.Style as SeriesStyleCandle;
            // The body is 0.8 of the X cell width; for example, a cell 20 wide gives a body 16
            // wide.
            _candleShape.DrawStyle.BodyWidth = (float)(Layer.AxisX.CellWidth * 0.4f * 2f);
            _seriesView = seriesView;
        }

        protected override void afterDrawSeriesView(DrawingDevice device, SeriesView seriesView)
        {
            _dataSet = null;
            _candleShape = null;
            _seriesView = null;
        }

        protected override void drawSeriesPoint(DrawingDevice device, float x, int i, out PointF markerPoint)
        {
            // If any of the four values is null, nothing is drawn and the marker position is left
            // empty.
            if (_dataSet[0].IsNull(i) || _dataSet[1].IsNull(i) ||
                _dataSet[2].IsNull(i) || _dataSet[3].IsNull(i))
            {
                markerPoint = PointF.Empty;
                return;
            }
            // All four values are converted to world Y coordinates before they are handed to the
            // shape.
            double hi = Layer.AxisY.ToWorldFromValue(_dataSet[0][i]);
            double lo = Layer.AxisY.ToWorldFromValue(_dataSet[1][i]);
            double open = Layer.AxisY.ToWorldFromValue(_dataSet[2][i]);
            double close = Layer.AxisY.ToWorldFromValue(_dataSet[3][i]);
            double oldHi = Layer.AxisY.ToWorldFromValue(hi);

            _candleShape.SetValues(x, hi, lo, open, close);
            _candleShape.Draw(device);

            //Marker points
            markerPoint = new PointF(x, (float)hi);
        }

        /// <summary>
        /// Four series are required; every other role is resolved by the base class.
        /// </summary>
        public override int SeriesIndex(SeriesIndexes idx)
        {
            switch (idx)
            {
                case SeriesIndexes.Count:
                    return 4; //Hi-Low-Open-Close
                default:
                    return base.SeriesIndex(idx);
            }
        }

        public override AbstractLegendItem[] CreateLegendItems(SeriesView seriesView)
        {
            // The legend shows one candle entry for the whole view.
            AbstractLegendItem li = new CandleLegendItem(seriesView);
            return new AbstractLegendItem[] { li };
        }
    }
}
