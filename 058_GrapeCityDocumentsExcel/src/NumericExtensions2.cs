/*
 * Reports whether a double's absolute value is strictly less than 0.375.
 */
using System;

namespace GrapeCity.Documents.Excel
{
    internal static class NumericExtensions2
    {
        public static System.Boolean IsBelowThreshold(this System.Double value)
        {
            return (System.Math.Abs(value - 0.0) < 0.375);
        }
    }
}
