/*
 * Compares strings by value with null-aware rules. It also exposes shared instances for single
 * strings and for string lists; the list instance applies this comparer to each element.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _StringEqualityComparer : IEqualityComparer<string>
    {
        public static readonly _StringEqualityComparer _stringEqualityComparer = new _StringEqualityComparer();
        public static readonly _ArrayEqualityComparer<string> _stringArrayEqualityComparer = new _ArrayEqualityComparer<string>(_stringEqualityComparer);
        public bool _equalsWith(string a, string b)
        {
            if (a == null && b == null) return true;
            if (a == null || b == null) return false;
            return a == b;
        }
    }
}
