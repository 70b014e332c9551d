/*
 * Compares two color options by handling identity and null first, then handing them to the
 * comparer for the kind of option they both are. A shared static instance is exposed, and an array
 * comparer is built on it for sequences of color options.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ColorOptionEqualityComparer : IEqualityComparer<IColorOption>
    {
        public bool _equalsWith(IColorOption a, IColorOption b)
        {
            if (a == b)
            {
                return true;
            }

            if (a == null || b == null)
            {
                return false;
            }

            // The kinds are tested in this order, so an object implementing more than one of these
            // interfaces is compared by the first pair that matches.
            if (a is IPatternOption patternOptionA && b is IPatternOption patternOptionB)
            {
                return global::__IEqualityComparer_PatternOption._patternOptionEqualityComparer._equalsWith(patternOptionA, patternOptionB);
            }

            if (a is ICssColorOption cssColorOpA && b is ICssColorOption cssColorOpB)
            {
                return _CssColorOptionEqualityComparer._cssColorOptionEqualityComparer._equalsWith(cssColorOpA, cssColorOpB);
            }

            if (a is ILinearGradientOption linearGradientOpA && b is ILinearGradientOption linearGradientOpB)
            {
                return _LinearGradientOptionEqualityComparer._linearGradientOptionEqualityComparer._equalsWith(linearGradientOpA, linearGradientOpB);
            }

            if (a is IRadialGradientOption radialGradientOpA && b is IRadialGradientOption radialGradientOpB)
            {
                return global::__IEqualityComparer_RadialGradientOption._radialGradientOptionEqualityComparer._equalsWith(radialGradientOpA, radialGradientOpB);
            }

            // Reached when the two options are of different kinds or of a kind not listed, such as
            // a pattern against a CSS color, which counts as unequal.
            return false;
        }
        public static readonly _ColorOptionEqualityComparer _colorOptionEqualityComparer = new _ColorOptionEqualityComparer();

        #region array type
        public static readonly _ArrayEqualityComparer<IColorOption> _colorOptionArrayEqualityComparer = new _ArrayEqualityComparer<IColorOption>(_colorOptionEqualityComparer);
        #endregion
    }
}
