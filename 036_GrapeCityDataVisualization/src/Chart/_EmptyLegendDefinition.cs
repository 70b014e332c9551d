/*
 * Legend definition with no field, used where the value is empty.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// 空的图例定义。用于值为空时使用
    /// </summary>
    public class _EmptyLegendDefinition : _LegendEncodingDefinition
    {
        /// <summary>
        /// Only the plot definition, legend type and optional data model builder are kept; the
        /// other base arguments are an empty string or null.
        /// </summary>
        public _EmptyLegendDefinition(IPlotDefinition plotDefinition, LegendType legendType, ILegendDataModelBuilder legendDataModelBuilder = null) : base(plotDefinition, legendType, "", null, null, legendDataModelBuilder, null)
        {
        }
    }
}
