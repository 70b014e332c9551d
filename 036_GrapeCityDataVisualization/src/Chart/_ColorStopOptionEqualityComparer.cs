/*
 * Treats two color stops as equal when they are the same reference, or when their stop numbers and
 * color strings both match under the shared number and string comparers.
 */
using GrapeCity.DataVisualization.Options;
namespace GrapeCity.DataVisualization.Chart
{
    internal partial class _ColorStopOptionEqualityComparer : IEqualityComparer<IColorStopOption>
    {
        public bool _equalsWith(IColorStopOption a, IColorStopOption b)
        {
            if (a == b)
            {
                return true;
            }

            if (a == null || b == null)
            {
                return false;
            }

            if (_NumberEqualityComparer._numberEqualityComparer._equalsWith(a.stop, b.stop) &&
                _StringEqualityComparer._stringEqualityComparer._equalsWith(a.color, b.color))
            {
                return true;
            }

            return false;
        }
        public static readonly _ColorStopOptionEqualityComparer _staticInstance = new _ColorStopOptionEqualityComparer();

        #region array type
        /// <summary>
        /// The linear gradient comparer uses this to compare colorStops lists, so changing how one
        /// stop is compared also changes gradient equality.
        /// </summary>
        public static readonly _ArrayEqualityComparer<IColorStopOption> _colorStopOptionArrayEqualityComparer = new _ArrayEqualityComparer<IColorStopOption>(_staticInstance);
        #endregion
    }
}
