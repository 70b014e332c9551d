/*
 * Judges two linear gradients equal only when their type values, angles and colorStops lists all
 * match, checked in that order, with later checks skipped once one fails.
 */
using GrapeCity.DataVisualization.Options;
namespace GrapeCity.DataVisualization.Chart
{
    internal class _LinearGradientOptionEqualityComparer : IEqualityComparer<ILinearGradientOption>
    {
        public bool _equalsWith(ILinearGradientOption a, ILinearGradientOption b)
        {
            if (a == b)
            {
                return true;
            }

            if (a == null || b == null)
            {
                return false;
            }

            if (a.type == b.type)
            {
                if (_NumberEqualityComparer._numberEqualityComparer._equalsWith(a.angle, b.angle))
                {
                    // This array comparer was built from the color stop comparer, which looks only
                    // at stop and color.
                    if (_ColorStopOptionEqualityComparer._colorStopOptionArrayEqualityComparer._equalsWith(a.colorStops, b.colorStops))
                    {
                        return true;
                    }
                }
            }

            return false;
        }
        public static readonly _LinearGradientOptionEqualityComparer _linearGradientOptionEqualityComparer = new _LinearGradientOptionEqualityComparer();
    }
}
