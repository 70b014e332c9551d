/*
 * Nested plots with a shared config; each entry is a full IPlotOption, which itself has points, so
 * nesting can repeat.
 */
namespace GrapeCity.DataVisualization.Options
{
    using System.Collections.Generic;

    public interface IPlotPointsOption
        : IOption
    {
        //绘图区Plot数组,子Plot数组
        List<IPlotOption> plots { get; set; }
        IPlotPointsConfigOption config { get; set; }
    }
}
