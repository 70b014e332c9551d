/*
 * Compares gradient positions by keyword and then by offset through the shared number comparer,
 * and exposes one shared instance plus an array comparer built on it.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    internal partial class _GradientPositionOptionEqualityComparer : IEqualityComparer<IGradientPositionOption>
    {
        public bool _equalsWith(IGradientPositionOption a, IGradientPositionOption b)
        {
            if (a == b)
            {
                return true;
            }

            if (a == null || b == null)
            {
                return false;
            }

            // Positions with different keywords are unequal even when their offsets match, for
            // example start at 0 against middle at 0.
            if (a.keyword != b.keyword)
            {
                return false;
            }

            return _NumberEqualityComparer._numberEqualityComparer._equalsWith(a.offset, b.offset);
        }
        public static readonly _GradientPositionOptionEqualityComparer _staticInstance = new _GradientPositionOptionEqualityComparer();

        #region array type
        public static readonly _ArrayEqualityComparer<IGradientPositionOption> _gradientPositionOptionArrayEqualityComparer = new _ArrayEqualityComparer<IGradientPositionOption>(_staticInstance);
        #endregion
    }
}
