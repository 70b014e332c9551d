/*
 * Symbol settings for a text plot: a shape name, a style, and an optional width and height.
 */
namespace GrapeCity.DataVisualization.Options
{
    public interface ITextPlotTextSymbolOption : IOption
    {
        string shape { get; set; }
        IStyleOption style { get; set; }
        double? width { get; set; }
        double? height { get; set; }
    }
}
