/*
 * Custom plot area settings holding only a list of coordinate systems.
 */
namespace GrapeCity.DataVisualization.Options
{
    using System.Collections.Generic;

    public interface IPlotAreaCustomOption
        : IOption
    {
        //不可配置
        List<ICoordinateSystemOption> coordinateSystems { get; set; }
    }
}
