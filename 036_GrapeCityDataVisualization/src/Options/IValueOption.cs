/*
 * A number tagged with a read-only kind such as pixel, percentage or date.
 */
namespace GrapeCity.DataVisualization.Options
{
    public interface IValueOption : IOption
    {
        ValueOptionType type { get; }
        double value { get; set; }
    }
}
