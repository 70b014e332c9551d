/*
 * Sankey node settings: the same style, palette, hover and selection members as flows but no color
 * mode, plus gap, pad angle, width and border radius.
 */
namespace GrapeCity.DataVisualization.Options
{
    using System.Collections.Generic;

    public interface ISankeyNodeOption
        : IOption
    {
        IDataPointStyleOption style { get; set; }

        List<IPaletteItemOption> palette { get; set; }

        /// <summary>
        /// 鼠标移动到Plot上方的后的高亮样式选项
        /// </summary>
        IDataPointStyleOption hoverStyle { get; set; }
        ISelectionStyleOption selectedStyle { get; set; }

        ISelectionStyleOption unselectedStyle { get; set; }
        /// <summary>
        /// Gap, pad angle and width are plain doubles, so each always has a value, unlike the
        /// nullable sizes used elsewhere.
        /// </summary>
        double nodeGap { get; set; }
        double padAngle { get; set; }
        double width { get; set; }

        IBorderRadiusOption borderRadius { get; set; }
    }
}
