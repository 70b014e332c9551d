/*
 * Decides whether two CSS color options are equal: the same reference is equal, null against
 * non-null is not, and otherwise the type values must match before the color strings are compared.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    internal class _CssColorOptionEqualityComparer : IEqualityComparer<ICssColorOption>
    {
        public bool _equalsWith(ICssColorOption a, ICssColorOption b)
        {
            if (a == b)
            {
                return true;
            }

            if (a == null || b == null)
            {
                return false;
            }

            // A type mismatch returns before any string comparison.
            if (a.type != b.type)
            {
                return false;
            }

            return _StringEqualityComparer._stringEqualityComparer._equalsWith(a.color, b.color);
        }
        public static readonly _CssColorOptionEqualityComparer _cssColorOptionEqualityComparer = new _CssColorOptionEqualityComparer();
    }
}
