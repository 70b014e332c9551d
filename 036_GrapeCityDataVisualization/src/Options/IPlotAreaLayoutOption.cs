/*
 * Grid layout for plot views, with column widths and row heights as IValueOption lists.
 */
namespace GrapeCity.DataVisualization.Options
{
    using System.Collections.Generic;

    public interface IPlotAreaLayoutOption
        : IOption
    {
        //获取或设置PlotView的列宽数组
        List<IValueOption> columnWidths { get; set; }

        //获取或设置PlotView的行高数组
        List<IValueOption> rowHeights { get; set; }
    }
}
