/*
 * Plugin arguments holding one non-nullable radius for sunburst layout.
 */
namespace GrapeCity.DataVisualization.Options
{
    public interface ISunburstPlotViewLayoutPluginArgumentsOption
        : IOption
    {
        double radius { get; set; }
    }
}
