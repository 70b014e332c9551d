/*
 * Linear trendline overlay with an optional fixed intercept and forecast settings.
 */
namespace GrapeCity.DataVisualization.Options
{
  public interface ILinearTrendlineOverlayOption
    : ITrendlineOverlayOption, IOverlayOption, IOption
  {
    double? intercept { get; set; }
    ITrendlineForecastOption forecast { get; set; }
  }
}
