/*
 * Four-sided margin; each side is a plain double that always has a value.
 */
namespace GrapeCity.DataVisualization.Options
{
    public interface IMarginOption
        : IOption
    {
        double left { get; set; }
        double top { get;  set; }
        double right { get; set; }
        double bottom { get; set; }
    }
}
