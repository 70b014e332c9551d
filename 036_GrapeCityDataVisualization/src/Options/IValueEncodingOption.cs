/*
 * Value encoding whose type string is read-only, so only the implementer sets it.
 */
namespace GrapeCity.DataVisualization.Options
{
    public interface IValueEncodingOption : IOption
    {
        string type { get; }
    }
}
