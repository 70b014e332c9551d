/*
 * Power trendline overlay that adds only forecast settings.
 */
namespace GrapeCity.DataVisualization.Options
{
    public interface IPowerTrendlineOverlayOption
        : ITrendlineOverlayOption, IOverlayOption, IOption
    {
        ITrendlineForecastOption forecast { get; set; }
    }
}
