/*
 * Pairs a plot name with a legend type, without extending IOption.
 */
namespace GrapeCity.DataVisualization.Options
{
    public interface IMergeLegendTypeOption
    {
        string plotName { get; set; }
        LegendType? type { set; get; }
    }
}
