/*
 * Point view for area radial parallel series that adds nothing to _RadialSymbolParallelPointView
 * and only forwards its series view, category value, data model and style builder.
 */
namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// AreaRadialParallelPointView
    /// </summary>
    public class _AreaRadialParallelPointView : _RadialSymbolParallelPointView<IParallelSeriesView, IParallelPointDataModel>
    {
        public _AreaRadialParallelPointView(IParallelSeriesView seriesView, IParallelCategoryValueModel categoryValue, IParallelPointDataModel pointDataModel, IPointStyleBuilder pointStyleBuilder)
            : base(seriesView, categoryValue, pointDataModel, pointStyleBuilder)
        {
        }
    }
}
