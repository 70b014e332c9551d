/*
 * Bar settings: nullable widths and neck height, overlap, value groups, connector lines and
 * waterfall options.
 */
namespace GrapeCity.DataVisualization.Options
{
    using System.Collections.Generic;

    public interface IPlotBarOption
        :IOption
    {
        /// <summary>
        /// Bottom width, top width and neck height are nullable, so each may be left null;
        /// connectorLines is the only value-type member that is not nullable.
        /// </summary>
        double? bottomWidth { get; set; }
        double? topWidth { get; set; }
        double?  neckHeight { get; set; }
        
        //柱子宽度
        double? width { get; set; }
        
        //柱子重叠比例
        double? overlap { get; set; }

        //柱子数值重组织
        List<IBarGroupOption> groups { get; set; }

        //获取或设置是否启用bar图的连接线
        bool connectorLines { get; set; }

        //获取或设置bar图连接线的样式
        IStyleOption connectorLineStyle { get; set; }

        //设置瀑布图的相关选项
        IWaterfallOption waterfall { get; set; }
    }
}
