/*
 * Point view for a line parallel series that adds nothing of its own and passes the series view,
 * category value, point data and style builder to the base class.
 */
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Chart
{
    public class _LineXyParallelPointView : _XySymbolParallelPointView<ILineParalleSeriesView, IParallelPointDataModel>, ISymbolParallelPointView
    {
        public _LineXyParallelPointView(ILineParalleSeriesView seriesView, IParallelCategoryValueModel categoryValue, IParallelPointDataModel pointDataModel, IPointStyleBuilder pointStyleBuilder) : base(seriesView, categoryValue, pointDataModel, pointStyleBuilder)
        {
        }
    }
}
