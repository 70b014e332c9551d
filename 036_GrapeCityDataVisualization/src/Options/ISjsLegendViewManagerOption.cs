/*
 * Legend manager settings: an overlap flag, an optional overall position and a symbol size.
 */
namespace GrapeCity.DataVisualization.Options
{
    //图例管理器的配置接口
    public interface ISjsLegendViewManagerOption : IOption
    {
        //是否显示与图表不重叠的图例 
        bool showLegendWithoutOverlappingChart{ get; set; }

        //获取或设置整体图例的位置 
        SjsLegendPosition? excelPosition { get; set; }

        ISjsLegendSymbolSizeOption symbolSize { get; set; }
    }
}
