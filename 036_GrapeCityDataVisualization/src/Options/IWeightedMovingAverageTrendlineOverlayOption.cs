/*
 * Weighted moving average trendline: the base trendline settings plus an optional period.
 */
namespace GrapeCity.DataVisualization.Options
{
    public interface IWeightedMovingAverageTrendlineOverlayOption : ITrendlineOverlayOption, IOverlayOption, IOption
    {
        double? period { get; set; }
    }
}
