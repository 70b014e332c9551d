using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Selected views go after unselected ones, so they are drawn on top.
    /// </summary>
    public class _preAndIsSelectedZOrderComparer : IComparer<IView>
    {
        public static readonly _preAndIsSelectedZOrderComparer Default = new _preAndIsSelectedZOrderComparer();

        public double _compare(IView a, IView b)
        {
            return _SelectingViewOrderComparer._selectingViewComparer._compare(a, b);
        }
    }
}
