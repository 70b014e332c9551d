/*
 * One tooltip setting: a scope string, a template, and box and text styles.
 */
namespace GrapeCity.DataVisualization.Options
{
    public interface IPlotConfigTooltipOption
        : IOption
    {
        string scope { get; set; }
        //模板用于自定义Tooltip的文本内容
        string template { get; set; }
        IStyleOption style { get; set; }
        ITextStyleOption textStyle { get; set; }
    }
}
