using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Views carry no pre-selection state, so every pair compares equal and keeps its order.
    /// </summary>
    public class _preSelectedZOrderComparer : IComparer<IView>
    {
        public static readonly _preSelectedZOrderComparer Default = new _preSelectedZOrderComparer();

        public double _compare(IView a, IView b)
        {
            return 0;
        }
    }
}
