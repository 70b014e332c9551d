/*
 * Names the lower and upper fields of a range.
 */
namespace GrapeCity.DataVisualization.Options
{
    public interface IRangeFieldOption
        : IOption
    {
        string lower { get; set; }

        string upper { get; set; }
    }
}
