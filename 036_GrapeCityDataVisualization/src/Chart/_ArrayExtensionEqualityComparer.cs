using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// An equality of lists that compares them item by item with the given item equality.
    /// </summary>
    public static class _ArrayExtensionEqualityComparer
    {
        public static _ArrayEqualityComparer<T> _arrayExtensionEqualityComparer<T>(IEqualityComparer<T> comparer) => new _ArrayEqualityComparer<T>(comparer);
    }
}
