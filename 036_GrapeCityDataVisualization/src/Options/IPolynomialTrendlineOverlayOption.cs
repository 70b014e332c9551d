/*
 * Polynomial trendline with a non-nullable order stored as a double, an optional intercept and
 * forecast settings.
 */
namespace GrapeCity.DataVisualization.Options
{
  public interface IPolynomialTrendlineOverlayOption
    : ITrendlineOverlayOption, IOverlayOption, IOption
  {
    double order { get; set; }
    double? intercept { get; set; }
    ITrendlineForecastOption forecast { get; set; }
  }
}
