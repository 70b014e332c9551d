/*
 * Legend item encoding holding a title and a rule type string.
 */
namespace GrapeCity.DataVisualization.Options
{
    public interface ILegendItemEncodingOption
        : IOption
    {
        string title { get; set; }
        string ruleType { get; set; }
    }
}
