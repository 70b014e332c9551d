/*
 * Treats two nullable numbers as equal when they differ by less than a precision, 0.01 unless one
 * is given. Nulls and NaN values match only each other.
 */
using System;
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _NumberPixelRoundEqualityComparer : IEqualityComparer<double?>
    {
        private readonly double? _precision;
        public _NumberPixelRoundEqualityComparer(double? precision = null)
        {
            this._precision = precision;
        }
        public static readonly IEqualityComparer<double?> _numberPixelRoundEqualityComparer = new _NumberPixelRoundEqualityComparer();
        public bool _equalsWith(double? a, double? b)
        {
            if (!a.HasValue && !b.HasValue) return true;
            if (!a.HasValue || !b.HasValue) return false;
            if (Functions.isNaN(a) && Functions.isNaN(b)) return true;
            if (Functions.isNaN(a) || Functions.isNaN(b)) return false;
            // Example: with the default 0.01, 10.004 and 10.01 (difference 0.006) are equal, but 0
            // and 0.01 are not, because the test is strictly less than.
            return TypeScript.Math.abs(a - b) < _NativeExtension._toNonNullNumber(this._precision, 0.01);
        }
    }
}
