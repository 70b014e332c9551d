/*
 * Logarithmic trendline overlay that adds only forecast settings to the base trendline.
 */
namespace GrapeCity.DataVisualization.Options
{
  public interface ILogarithmicTrendlineOverlayOption
    : ITrendlineOverlayOption, IOverlayOption, IOption
  {
    ITrendlineForecastOption forecast { get; set; }
  }
}
