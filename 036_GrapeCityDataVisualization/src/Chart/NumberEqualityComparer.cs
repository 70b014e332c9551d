/*
 * Compares nullable numbers, and lists of numbers, for equality. Two nulls count as equal, and so
 * do two NaN values, even though NaN == NaN is false. The static instances can be shared. The list
 * comparer walks both lists in step and hands each pair to a comparer for non-nullable values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _NumberEqualityComparer : IEqualityComparer<double?>
    {
        public static readonly IEqualityComparer<double?> _numberEqualityComparer = new _NumberEqualityComparer();
        public static readonly IEqualityComparer<List<double>> _numberArrayEqualityComparer = new NumberArrayEqualityComparer();
        public bool _equalsWith(double? a, double? b)
        {
            // Example: (null, null) is equal, (null, 1) is not, (NaN, NaN) is equal, and (1, 1)
            // reaches the final == check.
            if (!a.HasValue && !b.HasValue) return true;
            if (!a.HasValue || !b.HasValue) return false;
            if (Functions.isNaN(a) && Functions.isNaN(b)) return true;
            if (!Functions.isNaN(a) && Functions.isNaN(b)) return false;
            return a == b;
        }
    }

    internal class NumberArrayEqualityComparer : IEqualityComparer<List<double>>
    {
        private static readonly NumberValueComparer _valueComparer = new NumberValueComparer();

        public bool _equalsWith(List<double> a, List<double> b)
        {
            if (a == null && b == null) return true;
            if (a == null || b == null) return false;
            // Lists of different length differ before any element is examined.
            if (a.Count != b.Count) return false;
            for (var i = 0; i < a.Count; i++)
            {
                if (!_valueComparer._equalsWith(a[i], b[i])) return false;
            }
            return true;
        }
    }

    internal class NumberValueComparer
    {
        public bool _equalsWith(double a, double b)
        {
            if (Functions.isNaN(a) && Functions.isNaN(b)) return true;
            if (Functions.isNaN(a) || Functions.isNaN(b)) return false;
            return a == b;
        }
    }
}
