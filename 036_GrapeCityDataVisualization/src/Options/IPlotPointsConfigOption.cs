/*
 * Configuration for nested plots holding only their axes.
 */
namespace GrapeCity.DataVisualization.Options
{
    using System.Collections.Generic;

    public interface IPlotPointsConfigOption
        :IOption
    {
        List<IAxisOption> axes { get; set; }
    }
}
