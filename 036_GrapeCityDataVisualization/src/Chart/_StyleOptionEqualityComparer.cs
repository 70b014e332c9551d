/*
 * Compares two style options by fill, stroke, dash array and stroke width, each through its own
 * shared comparer, and returns false at the first mismatch. The same reference, including two
 * nulls, counts as equal, and exactly one null does not. Opacities and the underlying option
 * object are not compared, so two styles that differ only in opacity count as equal.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _StyleOptionEqualityComparer : IEqualityComparer<IStyleOption>
    {
        public bool _equalsWith(IStyleOption a, IStyleOption b)
        {
            if (object.ReferenceEquals(a, b))
            {
                return true;
            }
            if (a == null || b == null)
            {
                return false;
            }
            if (!_ColorOptionEqualityComparer._colorOptionEqualityComparer._equalsWith(a.fill, b.fill))
            {
                return false;
            }

            if (!_ColorOptionEqualityComparer._colorOptionEqualityComparer._equalsWith(a.stroke, b.stroke))
            {
                return false;
            }
            if (!_StringEqualityComparer._stringEqualityComparer._equalsWith(a.strokeDasharray, b.strokeDasharray))
            {
                return false;
            }

            if (!_NumberEqualityComparer._numberEqualityComparer._equalsWith(a.strokeWidth, b.strokeWidth))
            {
                return false;
            }
            return true;
        }
        public static readonly _StyleOptionEqualityComparer _defaultEqualityComparer = new _StyleOptionEqualityComparer();
    }
}
