/*
 * Provides shared comparers for color stops: one for a single IColorStop and an array comparer
 * constructed from that single-stop comparer.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _ColorStopEqualityComparer : _ObjectEqualityComparer<IColorStop>
    {
        public static readonly _ColorStopEqualityComparer _colorStopEqualityComparer = new _ColorStopEqualityComparer();

        public static readonly _ArrayEqualityComparer<IColorStop> _colorStopArrayEqualityComparer = new _ArrayEqualityComparer<IColorStop>(_colorStopEqualityComparer);
    }
}
