/*
 * One plot: its name, type, encodings, config, a data string and nested points.
 */
namespace GrapeCity.DataVisualization.Options
{
    public interface IPlotOption
        : IOption
    {
        string name { get; set; }
        string type { get; set; }
        IPlotEncodingsOption encodings { get; set; }

        IPlotConfigOption config { get; set; }
        string data { get; set; }
        IPlotPointsOption points { get; set; }
    }
}
