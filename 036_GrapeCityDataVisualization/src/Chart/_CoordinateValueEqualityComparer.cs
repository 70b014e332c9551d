/*
 * Compares coordinate values for equality through a shared static instance: two nulls are equal, a
 * single null is not, a center value equals any non-null value, and otherwise x and y must both
 * match.
 */
using System.Collections.Generic;
namespace GrapeCity.DataVisualization.Chart{
    public class _CoordinateValueEqualityComparer : IEqualityComparer<ICoordinateValue> {
        public static readonly _CoordinateValueEqualityComparer _coordinateValueEqualityComparer = new _CoordinateValueEqualityComparer();
        public bool _equalsWith(ICoordinateValue a, ICoordinateValue b)
        {
            if(((a) == (null) && true)&&((b) == (null) && true))
            {
                return true;
            }
            if(((a) == (null) && true)||((b) == (null) && true))
            {
                return false;
            }
            if(((a._center()) == (true))||((b._center()) == (true)))
            {
                return true;
            }
            // Doubles are compared with ==, so coordinates holding NaN never compare equal.
            return (a.x == b.x) && (a.y == b.y);
        }
    }
}
