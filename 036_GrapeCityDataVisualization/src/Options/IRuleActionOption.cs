/*
 * A rule action naming a target element and a list of name/value properties for it.
 */
namespace GrapeCity.DataVisualization.Options
{
    using System.Collections.Generic;

    public interface IRuleActionOption : IOption
    {
        string targetElement { get; set; }
        List<IRuleActionPropertyOption> properties { get; set; }
    }
}
