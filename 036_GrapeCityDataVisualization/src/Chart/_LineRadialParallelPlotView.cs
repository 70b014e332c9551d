/*
 * Pairs a builder with the radial parallel line plot view it creates. The builder returns a view
 * only when the definition and data are both parallel, the option type is "_lineRadialParallel",
 * the layout view is non-null and the first value definition is a parallel value encoding. In
 * every other case it returns null. The view gets its radial layout from its base and creates one
 * line series view for each series.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _LineRadialParallelPlotViewBuilder : IPlotViewBuilder
    {
        public IPlotView _buildPlotView(IPlotListLayoutView layoutView, IPlotDefinition plotDefinition, IPlotDataModel plotData)
        {
            if (plotDefinition is IParallelPlotDefinition parallelPlotDefinition && plotData is IParallelPlotDataModel parallelPlotData && plotDefinition._plotOption.type == "_lineRadialParallel" && layoutView != null)
            {
                var valueDefinitions = parallelPlotDefinition._getValueDefinitions();
                if (valueDefinitions != null && valueDefinitions.Length > 0 && ArrayExtension.get(valueDefinitions, 0) is IParallelValueEncodingDefinition)
                    return new _LineRadialParallelPlotView<IPlotListLayoutView>(layoutView, parallelPlotDefinition, parallelPlotData);
            }
            return null;
        }
    }
    public class _LineRadialParallelPlotView<TOwnerView> : _RadialParallelPlotView<TOwnerView, IParallelSeriesView, IParallelPlotDefinition, IParallelPlotDataModel>, ILineRadialParallelPlotView where TOwnerView : IPlotListLayoutView
    {
        public _LineRadialParallelPlotView(TOwnerView layoutView, IParallelPlotDefinition definition, IParallelPlotDataModel plotData) : base(layoutView, definition, plotData)
        {
        }

        /// <summary>
        /// Each series gets a view that draws its points as a closed radial polyline.
        /// </summary>
        protected override IParallelSeriesView _createSeriesView(IParallelSeriesDataModel series)
        {
            return new _LineRadialParalleSeriesView(this, series);
        }
    }
}
