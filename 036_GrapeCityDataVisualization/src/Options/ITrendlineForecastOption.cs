/*
 * Forward and backward trendline forecast periods, both non-nullable, so neither can be left
 * unset.
 */
namespace GrapeCity.DataVisualization.Options
{
    public interface ITrendlineForecastOption : IOption
    {
        double forwardPeriod { get; set; }
        double backwardPeriod { get; set; }
    }
}
