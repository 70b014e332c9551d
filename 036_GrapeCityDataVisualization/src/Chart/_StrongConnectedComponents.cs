/*
 * Checks a directed graph of nodeCounts integer-indexed nodes for cycles using a depth-first
 * search. Edges are added with addNeighbour. Then process marks each node 0 for unvisited, 1 for
 * on the current path, or 3 for finished, and returns false as soon as an edge reaches a node that
 * is still on the path.
 */
using GrapeCity.DataVisualization.TypeScript;
using System;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    class _StrongConnectedComponents
    {
        private List<List<Int32>> _neighbours;
        private readonly Int32 _nodeCounts;
        /// <summary>
        /// Starts true and is only ever set to false, so calling process again after a cycle has
        /// been found still returns false.
        /// </summary>
        private Boolean _acyclic;

        public _StrongConnectedComponents(Int32 nodeCounts)
        {
            this._nodeCounts = nodeCounts;
            this._neighbours = new List<List<Int32>>();
            for (Int32 i = 0; i < nodeCounts; i++)
            {
                _neighbours.push(new List<Int32>());
            };

            this._acyclic = true;
        }

        public void addNeighbour(Int32 from, Int32 to)
        {
            _neighbours.get(from).push(to);

            return;
        }

        public Boolean process()
        {
            List<Int32> direction = new List<Int32>().initialize(this._nodeCounts);

            this._setDirection(direction, 0);
            Int32 i = 0;

            // Stops early once a cycle is found. With edges 0→1 and 1→0, visiting 0 marks it 1,
            // visiting 1 then finds 0 still marked 1, and process returns false.
            while (this._acyclic && i < this._nodeCounts)
            {
                if (direction[i] == 0)
                    this._codeNItem(i, direction);

                i++;
            }
            return this._acyclic;
        }

        private void _codeNItem(Int32 index, List<Int32> direction)
        {
            direction.set(index, 1);
            using (List<Int32>.Enumerator enumerator = this._neighbours.get(index).GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    Int32 num = enumerator.Current;
                    if (direction.get(num) == 0)
                    {
                        this._codeNItem(num, direction);
                        if (!this._acyclic)
                            return;
                    }
                    else if (direction.get(num) == 1)
                    {
                        // A neighbour still marked 1 lies on the current path; this includes a
                        // node that points to itself.
                        this._acyclic = false;
                        return;
                    }
                }
            }
            // Later searches skip finished nodes, so duplicate edges and shared descendants are
            // not walked again.
            direction.set(index, 3);
        }

        private void _setDirection(List<Int32> list, Int32 value)
        {
            for (int i = 0; i < list.Count; i++)
            {
                list.set(i, value);
            }
        }
    }
}
