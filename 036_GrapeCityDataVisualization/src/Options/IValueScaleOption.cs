/*
 * Scale kind for values; null leaves the scale type unset.
 */
namespace GrapeCity.DataVisualization.Options
{
    public interface IValueScaleOption : IOption
    {
        ValueScaleType? type { get; set; }
    }
}
