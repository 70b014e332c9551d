/*
 * Sankey flow settings: base, hover, selected and unselected styles, a palette and a color mode.
 * colorMode is a non-nullable enum, so it always has a value.
 */
namespace GrapeCity.DataVisualization.Options
{
    using System.Collections.Generic;

    public interface ISankeyFlowOption
        : IOption
    {
        IDataPointStyleOption style { get; set; }

        List<IPaletteItemOption> palette { get; set; }
        SankeyColorMode colorMode { get; set; }

        //获取或设置在鼠标悬浮在绘图区时，Flow的样式
        IDataPointStyleOption hoverStyle { get; set; }
        ISelectionStyleOption selectedStyle { get; set; }

        // 选中项目之外的其他序列项的样式属性配置项
        ISelectionStyleOption unselectedStyle { get; set; }
    }
}
