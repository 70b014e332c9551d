/*
 * An encoding option that adds a free-form string layout type.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Options
{
    public interface ILayoutEncodingOption
        : IEncodingOption, IOption
    {
        string type { get; set; }
    }
}
