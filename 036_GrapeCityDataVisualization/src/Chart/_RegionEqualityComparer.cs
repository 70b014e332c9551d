/*
 * Shares one region comparer and a list comparer built on it; declaration order ensures the
 * element comparer exists before it is passed in.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _RegionEqualityComparer : _ObjectEqualityComparer<IRegion>
    {
        public static readonly _RegionEqualityComparer _regionEqualityComparer = new _RegionEqualityComparer();
        public static readonly _ArrayEqualityComparer<IRegion> _regionArrayEqualityComparer = new _ArrayEqualityComparer<IRegion>(_regionEqualityComparer);
    }
}
