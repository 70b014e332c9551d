/*
 * Draws candlestick series point by point for the financial base renderer. BeforeDrawSeriesView
 * caches the series set, a reusable candle shape and the view, and DrawSeriesPoint reads them for
 * each point. AfterDrawSeriesView clears them, so points must be drawn between those two calls.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Chart.Interfaces;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Core.CoreClasses;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Core.Layouts;

namespace GrapeCity.QuaveRen.Chart.Core.Draw
{
    internal sealed class Candle : FinancialBase
    {
        private DataProxyCollection _dataSet;
        private CandleStickShape _candleShape;
        private SeriesView _seriesView;

        public Candle(ChartLayer layer)
            : base(layer)
        {
        }

        override protected void BeforeDrawSeriesView(Device device, SeriesView seriesView)
        {
            _dataSet = seriesView.SeriesSet;
            _candleShape = new CandleStickShape();
            _seriesView = seriesView;
        }

        override protected void AfterDrawSeriesView(Device device, SeriesView seriesView)
        {
            _dataSet = null;
            _candleShape = null;
            _seriesView = null;
        }

        override protected void DrawSeriesPoint(Device device, float x, int i, out PointF markerPoint)
        {
            // Series 0 to 3 hold low, high, open and close; if any of them is null, the point is
            // skipped with an empty marker point.
            if (_dataSet[0].IsNull(i) || _dataSet[1].IsNull(i) || _dataSet[2].IsNull(i) || _dataSet[3].IsNull(i))
            {
                markerPoint = PointF.Empty;
                return;
            }

            Axis yaxis = Layer.AxisY;
            double low = yaxis.ToWorldFromValue(_dataSet[0][i]);
            double high = yaxis.ToWorldFromValue(_dataSet[1][i]);
            double open = yaxis.ToWorldFromValue(_dataSet[2][i]);
            double close = yaxis.ToWorldFromValue(_dataSet[3][i]);
            _candleShape.SetValues(x, low, high, open, close);
            // i counts from the first visible item, so the style is looked up at its absolute
            // index _firstDataItem + i.
            _candleShape.DrawStyle = _seriesView.Point[_firstDataItem + i].SeriesStyle as SeriesStyleCandle;
            _candleShape.Draw(device);

            // The marker anchors at the candle's low in world Y.
            markerPoint = new PointF(x, (float)low);
        }

        override public int SeriesIndex(SeriesIndexes idx)
        {
            // X values live in series 4, after the four price series.
            if (idx == SeriesIndexes.XValue)
            {
                return 4;
            }
            return base.SeriesIndex(idx);
        }

        public override AbstractLegendItem[] CreateLegendItems(SeriesView seriesView)
        {
            // One legend item stands for the whole series.
            AbstractLegendItem item = new CandleLegendItem(seriesView, GetSeriesLegendText(seriesView));
            return new AbstractLegendItem[] { item };
        }
    }
}
