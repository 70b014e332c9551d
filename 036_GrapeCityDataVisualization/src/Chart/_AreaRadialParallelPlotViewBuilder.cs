/*
 * Builds the plot view for the area radial parallel chart type. It returns null unless the
 * definition and data model are parallel ones, the option type is ChartType_Radial_Parallel, a
 * layout view exists and the first value encoding is a parallel value encoding. Otherwise it wraps
 * the layout view, definition and data in an _AreaRadialParallelPlotView.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// AreaParallelPlot构造器
    /// </summary>
    public class _AreaRadialParallelPlotViewBuilder : IPlotViewBuilder
    {
        public IPlotView _buildPlotView(IPlotListLayoutView layoutView, IPlotDefinition plotDefinition, IPlotDataModel plotData)
        {
            IParallelPlotDefinition parallelPlotDef;
            IValueEncodingDefinition[] valueEncodings;

            if (!(plotDefinition is IParallelPlotDefinition)) return null;

            if (!(plotData is IParallelPlotDataModel)) return null;
            parallelPlotDef = (IParallelPlotDefinition)plotDefinition;

            //只接受area-radial-parallel类型
            if (plotDefinition._plotOption.type != OptionsConsts.ChartType_Radial_Parallel) return null;

            if (layoutView == null) return null;

            valueEncodings = parallelPlotDef._getValueDefinitions();
            if (valueEncodings == null) return null;
            if (valueEncodings.Length <= 0) return null;
            // Only the first encoding is type-checked; later encodings are not tested here.
            if (valueEncodings.@get(0) is IParallelValueEncodingDefinition == false) return null;
            return new _AreaRadialParallelPlotView<IPlotListLayoutView>(layoutView, parallelPlotDef, (IParallelPlotDataModel)plotData);
        }
    }
}
