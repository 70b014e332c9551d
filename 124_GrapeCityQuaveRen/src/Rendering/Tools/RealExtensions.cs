/*
 * Comparison helpers for doubles that are written in terms of an equality tolerance.
 */
using System;

namespace GrapeCity.QuaveRen.Rendering.Tools
{
    internal static class RealExtensions
    {
        /// <summary>
        /// double.Epsilon is the smallest positive double, so this holds only when a-b is exactly
        /// zero. Any comparison involving NaN is false.
        /// </summary>
        public static bool Equal(this double a, double b) => Math.Abs(a - b) < double.Epsilon;
        public static bool LesserEqual(this double a, double b) => Equal(a, b) || a < b;
        public static bool GreaterEqual(this double a, double b) => Equal(a, b) || a > b;
        public static bool NotEqual(this double a, double b) => !Equal(a, b);
        public static bool LesserThan(this double a, double b) => NotEqual(a, b) && a < b;
        public static bool GreaterThan(this double a, double b) => NotEqual(a, b) && a > b;
    }
}
