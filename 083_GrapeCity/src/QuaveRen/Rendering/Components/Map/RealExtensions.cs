using System;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
    /// <summary>
    /// Real numbers eps comparation on to zero.
    /// </summary>
    internal static class RealExtensions
    {
        /// <summary>
        /// This (a) is Equal to numeric zero plus-mius double.Eps.
        /// </summary>
        public static bool Equal(this double a, double b) => Math.Abs(a - b) < double.Epsilon;

        /// <summary>
        /// This (a) includes Equal to &lt;= relation with some b.
        /// </summary>
        public static bool LesserEqual(this double a, double b) => Equal(a, b) ? true : a < b;

        /// <summary>
        /// This (a) includes Equal to &gt;= relation with some b.
        /// </summary>
        public static bool GreaterEqual(this double a, double b) => Equal(a, b) ? true : a > b;


        /// <summary>
        /// This (a) is not Equal to numeric zero plus-mius double.Eps.
        /// </summary>
        public static bool NotEqual(this double a, double b) => !Equal(a, b);

        /// <summary>
        /// This (a) is &lt;= to some b and not Equal to it.
        /// </summary>
        public static bool LesserThan(this double a, double b) => NotEqual(a, b) ? a < b : false;

        /// <summary>
        /// This (a) is &gt;= to some b and not Equal to it.
        /// </summary>
        public static bool GreaterThan(this double a, double b) => NotEqual(a, b) ? a > b : false;
    }
}
