using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// The drawing order of a parallel plot's views: the hover policy's order first, then selected
    /// views over the others; the first comparison that tells two views apart decides.
    /// </summary>
    public class _ParallelPlotComparer : IComparer<IView>
    {
        private readonly List<IComparer<IView>> _comparers = new List<IComparer<IView>>();

        public _ParallelPlotComparer(IPlotDefinition definition)
        {
            var hoverComparer = definition._hoverBehaviorPolicy != null ? definition._hoverBehaviorPolicy._visualViewOrderComparer : null;
            if (hoverComparer != null)
            {
                _comparers.Add(hoverComparer);
            }
            _comparers.Add(_preAndIsSelectedZOrderComparer.Default);
        }

        public double _compare(IView a, IView b)
        {
            double result = 0;
            foreach (var comparer in _comparers)
            {
                result = comparer._compare(a, b);
                if (result != 0)
                {
                    break;
                }
            }
            return result;
        }
    }
}
