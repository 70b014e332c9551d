/*
 * Groups the node views that share one level of an XY Sankey layout; _totalWeight recomputes the
 * sum of each node's _weight() on every call and returns 0 for an empty group.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    class _SankeyXyNodeGroup
    {
        public _SankeyXyNodeGroup(Int32 level)
        {
            this._nodeViews = new List<ISankeyXyNodeView>();
            this._level = level;
        }

        public List<ISankeyXyNodeView> _nodeViews { get; private set; }

        public Int32 _level { get; set; }

        public Double _totalWeight()
        {
            Double result = 0;
            foreach (ISankeyXyNodeView item in this._nodeViews)
            {
                result += item._weight();
            }

            return result;
        }
    }
}
