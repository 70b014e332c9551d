/*
 * Legend symbol size; width and height are nullable and may be left null.
 */
namespace GrapeCity.DataVisualization.Options
{
    public interface ISjsLegendSymbolSizeOption : IOption
    {
        double? width { get; set; }
        double? height { get; set; }
    }
}
