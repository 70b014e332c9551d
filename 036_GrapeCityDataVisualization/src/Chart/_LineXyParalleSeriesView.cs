
/*
 * A line series view for parallel-coordinate data in an XY plot. Its one specialization is that
 * each point view it builds is a _LineXyParallelPointView owned by this series.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _LineXyParalleSeriesView : _LineParalleSeriesView<ILineXyParallelPlotView, ISymbolParallelPointView, IParallelSeriesDataModel>
    {
        public _LineXyParalleSeriesView(ILineXyParallelPlotView plotView, IParallelSeriesDataModel series): base(plotView, series)
        {
        }

        protected override ISymbolParallelPointView _createPointView(IParallelCategoryValueModel categoryValue, IParallelPointDataModel pointDataModel)
        {
            return new _LineXyParallelPointView(this, categoryValue, pointDataModel, null);
        }
    }
}
