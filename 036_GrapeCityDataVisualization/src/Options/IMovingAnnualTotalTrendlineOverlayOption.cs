/*
 * A trendline overlay whose only added setting is a nullable period.
 */
namespace GrapeCity.DataVisualization.Options
{
    public interface IMovingAnnualTotalTrendlineOverlayOption
        : ITrendlineOverlayOption, IOverlayOption, IOption
    {
        //潜在线周期
        double? period { get; set; }
    }
}
