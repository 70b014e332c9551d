/*
 * A rule: a condition string, a rule type and the actions it lists.
 */
namespace GrapeCity.DataVisualization.Options
{
    using System.Collections.Generic;

    public interface IRuleOption : IOption
    {
        string condition { get; set; }
        string type { get; set; }
        List<IRuleActionOption> actions { get; set; }
    }
}
