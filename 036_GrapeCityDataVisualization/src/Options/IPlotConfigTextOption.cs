/*
 * Plot text settings adding position, placement, offset, line position, max width, angle and a
 * connecting-line style to a data label. These are the property form of the get/set pairs in
 * IInternalPlotConfigTextOption.
 */
namespace GrapeCity.DataVisualization.Options
{
    /// <summary>
    /// Base for the plot configuration Text Options
    /// </summary>
    public interface IPlotConfigTextOption
        : IDataLabelOption, IOption
    {
        TextPosition? position { get; set; }
        Placement placement { get; set; }

        double offset { get; set; }
        
        LinePosition linePosition { get; set; }
        double? maxWidth { get; set; }
        double? angle { get; set; }

        //Text引导线样式
        IStyleOption connectingLineStyle { get; set; }
    }
}
