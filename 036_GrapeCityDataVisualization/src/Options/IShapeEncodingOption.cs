/*
 * Shape encoding with an optional aggregate and a sort.
 */
namespace GrapeCity.DataVisualization.Options
{
    public interface IShapeEncodingOption : IEncodingOption, IOption
    {
        Aggregate? aggregate { get; set; }

        ISortEncodingOption sort { get; set; }
    }
}
