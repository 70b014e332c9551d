/*
 * Orders views by trying a chain of comparers in turn, where the first nonzero result decides. The
 * chain holds the plot's hover-behavior comparer, when one exists, followed by the selection
 * comparer.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    class _ParallelViewOrderComparer : IComparer<IView>
    {
        readonly List<IComparer<IView>> _comparers;

        public _ParallelViewOrderComparer(IParallelPlotDefinition parallelPlot)
        {
            _comparers = new List<IComparer<IView>>();
            var paretoComparer = parallelPlot._hoverBehaviorPolicy._visualViewOrderComparer;
            if (paretoComparer != null)
            {
                _comparers.push(paretoComparer);
            }

            // This comparer is added last, so selection only breaks ties left by the hover
            // comparer.
            _comparers.push(_SelectingViewOrderComparer._selectingViewComparer);
        }

        public double _compare(IView a, IView b)
        {
            foreach (var comparer in _comparers)
            {
                var order = comparer._compare(a, b);
                if (order != 0)
                    return order;
            }
            return 0;
        }
    }
}
