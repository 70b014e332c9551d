/*
 * Compares two lists element by element through the comparer given at construction, so the same
 * list logic serves any element type. Two null lists are equal and a single null list is not.
 * Lists of different length differ without any element being examined.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ArrayEqualityComparer<T> : IEqualityComparer<List<T>>
    {
        private readonly IEqualityComparer<T> _comparer;
        public _ArrayEqualityComparer(IEqualityComparer<T> comparer)
        {
            this._comparer = comparer;
        }
        public bool _equalsWith(List<T> a, List<T> b)
        {
            if (a == null && b == null) return true;
            if (a == null || b == null) return false;
            if (a.Count != b.Count) return false;
            for (var i = 0; i < a.Count; i++)
            {
                if (!this._comparer._equalsWith(a[i], b[i])) return false;
            }
            return true;
        }
    }
}
