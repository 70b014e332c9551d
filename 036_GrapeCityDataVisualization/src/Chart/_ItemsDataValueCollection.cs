using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// The indexes of the items that share one grouping key.
    /// </summary>
    public class _ItemsDataValueCollection<T>
    {
        public _ItemsDataValueCollection(T key, int index)
        {
            _key = key;
            _itemIndexes = new List<int> { index };
        }

        public T _key { get; }
        public List<int> _itemIndexes { get; }

        public void push(int index)
        {
            _itemIndexes.Add(index);
        }
    }
}
