/*
 * Specializes the Cartesian parallel plot view for lines by fixing its series view, definition and
 * data model types.
 */
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Chart
{
    public class _LineXyParallelPlotView<TOwnerView> : _XyParallelPlotView<TOwnerView, ILineParalleSeriesView, IParallelPlotDefinition, IParallelPlotDataModel>, ILineXyParallelPlotView
        where TOwnerView : IPlotListLayoutView
    {
        public _LineXyParallelPlotView(TOwnerView layoutView, IParallelPlotDefinition definition, IParallelPlotDataModel plotData) : base(layoutView, definition, plotData)
        {
        }

        /// <summary>
        /// Each series data model becomes a _LineXyParalleSeriesView owned by this plot view.
        /// </summary>
        protected override ILineParalleSeriesView _createSeriesView(IParallelSeriesDataModel series)
        {
            return new _LineXyParalleSeriesView(this, series);
        }
    }
}
