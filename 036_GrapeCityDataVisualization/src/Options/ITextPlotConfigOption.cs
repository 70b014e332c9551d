/*
 * Text plot settings: a format string, a category text style and four spacing values, none of them
 * nullable.
 */
namespace GrapeCity.DataVisualization.Options
{
    public interface ITextPlotConfigOption : IOption
    {
        string format { get; set; }
        ITextStyleOption categoryStyle { get; set; }
        double symbolSpace { get; set; }
        double seriesSpace { get; set; }
        double categorySpace { get; set; }
        double dimensionSpace { get; set; }
    }
}
