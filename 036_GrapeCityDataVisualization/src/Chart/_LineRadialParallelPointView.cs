/*
 * Point view for radial parallel line series; it adds nothing to the radial symbol point base, and
 * the series view creates it with a null style builder.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _LineRadialParallelPointView : _RadialSymbolParallelPointView<IParallelSeriesView, IParallelPointDataModel>
    {
        public _LineRadialParallelPointView(IParallelSeriesView seriesView, IParallelCategoryValueModel categoryValue, IParallelPointDataModel pointDataModel, IPointStyleBuilder pointStyleBuilder) : base(seriesView, categoryValue, pointDataModel, pointStyleBuilder)
        {
        }
    }
}
