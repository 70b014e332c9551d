/*
 * A plot config that adds separate node and flow settings for sankey plots.
 */
namespace GrapeCity.DataVisualization.Options
{
	public interface ISankeyPlotConfigOption : IPlotConfigOption, IOption
    {
        //节点配置
        ISankeyNodeOption node { get; set; }

        //连接线配置
        ISankeyFlowOption flow { get; set; }
    }
}
