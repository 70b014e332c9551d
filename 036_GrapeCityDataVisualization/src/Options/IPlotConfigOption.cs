/*
 * Per-plot configuration gathering axis mode, polar geometry, styles for normal, alternate, hover
 * and selection states, text, tooltips, trackers, animations, overlays, palettes, shapes, series
 * styles, bar settings, plugins and zoom. Specialized configs such as ISankeyPlotConfigOption and
 * IRankflowPlotConfigOption extend it, so they inherit every member here.
 */
namespace GrapeCity.DataVisualization.Options
{
    using System.Collections.Generic;

    public interface IPlotConfigOption : IOption
    {
        AxisMode axisMode { get; set; }

        //是否启用标记点
        bool? symbols { get; set; }
        //直角坐标系下互换X/Y轴
        bool swapAxes { get; set; }
        /// <summary>
        /// Clipping mode, null and NaN handling and line aspect are non-nullable enums, so each
        /// always has a value; showNulls and showNaNs share the ShowNulls type.
        /// </summary>
        ClippingMode clippingMode { get; set; }
        ShowNulls showNulls { get; set; }
        ShowNulls showNaNs { get; set; }
        LineAspect lineAspect { get; set; }

        //偏移的Anchors，示例：[2,4]
        List<IValueOption> offset { get; set; }

        /// <summary>
        /// Inner radius is nullable, while sweep and start angle are plain doubles that always hold
        /// a value.
        /// </summary>
        double? innerRadius { get; set; }

        double sweep { get; set; }

        double startAngle { get; set; }

        List<IRuleOption> rules { get; set; }
        IDataPointStyleOption style { get; set; }
        IDataPointStyleOption altStyle { get; set; }

        ITextStyleOption textStyle { get; set; }

        /// <summary>
        /// 鼠标移动到Plot上方的后的高亮样式选项
        /// </summary>
        IDataPointStyleOption hoverStyle { get; set; }

        /// <summary>
        /// Text, tooltip and trackers are lists, so one plot can carry several of each.
        /// </summary>
        List<IPlotConfigTextOption> text { get; set; }

        List<IPlotConfigTooltipOption> tooltip { get; set; }

        List<ITrackerOption> trackers { get; set; }

        IAnimationOption loadAnimation { get; set; }

        IAnimationOption updateAnimation { get; set; }

        IHoverAnimationOption hoverAnimation { get; set; }

        List<IOverlayOption> overlays { get; set; }

        ITextPlotConfigOption textConfig { get; set; }

        //当没有一个Point是已选中状态，则其它Points显示样式
        ISelectionStyleOption selectedStyle { get; set; }

        //当没有一个Point是未选中状态，则其它Points显示样式
        ISelectionStyleOption unselectedStyle { get; set; }

        ITextStyleOption selectedTextStyle { get; set; }

        ITextStyleOption unselectedTextStyle { get; set; }

        //HAlign: 水平布局对齐方式   VAlign：垂直布局对齐方式
        HAlign? hAlign { get; set; }

        VAlign? vAlign { get; set; }

        List<IPaletteItemOption> palette { get; set; }

        //符号集合
        List<ISymbolItemOption> shapes { get; set; }
        /// <summary>
        /// 序列样式
        /// </summary>
        List<ISeriesStyleOption> seriesStyles { get; set; }
        IPlotBarOption bar { get; set; }

        GradientFillDirection? gradientFillDirection { get; set; }

        List<IConfigPluginOption> plugins { get; set; }

        //获取或设置当前PlotView的缩放配置
        IZoomConfigOption zoom { get; set; }

        //获取或设置散点图符号的间距，单位像素
        double? space { get; set; }
    }
}
