/*
 * Wraps a string into lines within a limit, using a render engine and a list of separators.
 */
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IStringWrapPolicy : IQueryInterface
    {
        IStringWrapResult buildWrappedStrings(IRenderEngine renderEngine, string s, double limit, List<string> separators);
    }
}
