using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Square matrix of marks between nodes: cell (i, j) marked means a flow from node i to node j.
    /// </summary>
    public class _Int32Array2D
    {
        private readonly int _size;
        private readonly int[] _cells;

        public _Int32Array2D(int size)
        {
            this._size = size;
            this._cells = new int[size * size];
        }

        public void _set(int row, int column)
        {
            if (row < 0 || column < 0 || row >= _size || column >= _size)
            {
                return;
            }
            this._cells[row * _size + column] = 1;
        }

        public bool _get(int row, int column)
        {
            return this._cells[row * _size + column] != 0;
        }

        /// <summary>
        /// True when some order of the nodes puts every source before its targets, that is, when the
        /// marks hold no cycle.
        /// </summary>
        public bool _isSome()
        {
            int[] incoming = new int[_size];
            for (int row = 0; row < _size; row++)
            {
                for (int column = 0; column < _size; column++)
                {
                    if (_get(row, column))
                    {
                        incoming[column]++;
                    }
                }
            }
            Queue<int> ready = new Queue<int>();
            for (int node = 0; node < _size; node++)
            {
                if (incoming[node] == 0)
                {
                    ready.Enqueue(node);
                }
            }
            int ordered = 0;
            while (ready.Count > 0)
            {
                int node = ready.Dequeue();
                ordered++;
                for (int column = 0; column < _size; column++)
                {
                    if (_get(node, column) && --incoming[column] == 0)
                    {
                        ready.Enqueue(column);
                    }
                }
            }
            return ordered == _size;
        }
    }
}
