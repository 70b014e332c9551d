/*
 * Orders plot plugins by descending priority for sorting: with x at 2 and y at 1 the result is -1,
 * so x sorts first.
 */
using System.Collections.Generic;

namespace DataVisualization.plugins
{
    class PlotPluginComparer : IComparer<IPlotPlugin>
    {
        public int Compare(IPlotPlugin x, IPlotPlugin y)
        {
            if (y.priority > x.priority)
            {
                return 1;
            }
            else if (x.priority == y.priority)
            {
                return 0;
            }
            return -1;
        }
    }
}
