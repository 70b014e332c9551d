/*
 * Moving-average trendline overlay adding only a nullable period.
 */
namespace GrapeCity.DataVisualization.Options
{
  public interface ISimpleMovingAverageTrendlineOverlayOption
    : ITrendlineOverlayOption, IOverlayOption, IOption
  {
    double? period { get; set; }
  }
}
