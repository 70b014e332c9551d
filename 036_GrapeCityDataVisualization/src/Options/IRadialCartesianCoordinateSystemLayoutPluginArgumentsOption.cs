/*
 * Plugin arguments holding a single non-nullable radius.
 */
namespace GrapeCity.DataVisualization.Options
{
    public interface IRadialCartesianCoordinateSystemLayoutPluginArgumentsOption
        : IOption
    {
        double radius { get; set; }
    }
}
