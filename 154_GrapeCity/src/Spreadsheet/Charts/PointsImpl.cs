/*
 * Lists one series' data points as PointImpl wrappers. When the series belongs to an of-pie chart,
 * Count uses that chart's painted data count; otherwise it uses the series' data point count. The
 * indexer returns null for any index outside 0 to Count minus one.
 */
namespace GrapeCity.Spreadsheet.Charts
{
    internal sealed class PointsImpl :IPoints
    {
        ChartObject _chartObject;
        Chart _chart;
        Series _series;
        int _seriesIndex;

        public PointsImpl(ChartObject chartObject, Chart chart, Series series, int seriesIndex)
        {
            _chartObject = chartObject;
            _chart = chart;
            _series = series;
            _seriesIndex = seriesIndex;
        }

        public int Count
        {
            get
            {
                var pieChart = _chart as OfPieChart;
                if (pieChart != null)
                    return pieChart.GetPaintDataCount((PieSeries)_series);
                return _series.GetDataPointCount();
            }
        }

        public IPoint this[int index]
        {
            get
            {
                // Each valid read builds a new PointImpl, so wrappers are not shared between
                // reads.
                if (index >= 0 && index < this.Count)
                    return new PointImpl(_chartObject, _chart, _series, _seriesIndex, index);
                return null;
            }
        }
    }
}
