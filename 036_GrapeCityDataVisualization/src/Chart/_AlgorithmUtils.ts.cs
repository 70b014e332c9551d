/*
 * Finds whether and where segments p–p2 and q–q2 meet, using 2D cross products of their direction
 * vectors; _isCross only checks _getCrossPoint for a non-null result, and sub, cross and test are
 * its helpers.
 */
using System.Text.Json;

namespace GrapeCity.DataVisualization.Chart
{
    public partial class _AlgorithmUtils
    {
        public static bool _isCross(IPoint p, IPoint p2, IPoint q, IPoint q2)
        {
            return _AlgorithmUtils._getCrossPoint(p, p2, q, q2) != null;
        }

        public static IPoint _getCrossPoint(IPoint p, IPoint p2, IPoint q, IPoint q2)
        {
            var cp1 = sub(p2, p);
            var cp2 = sub(q2, q);
            // Zero when the two directions are parallel or collinear, and every such case ends in
            // null below, so overlapping collinear segments report no crossing.
            var denominator = cross(cp1, cp2);
            var numerator = cross(sub(q, p), cp1);

            if (numerator == 0 && denominator == 0)
            {
                // Lines are collinear
                if (p.equalsWith(q) ||
                    p.equalsWith(q2) ||
                    p2.equalsWith(q) ||
                    p2.equalsWith(q2))
                {
                    return null;
                }

                if (test(q.x - p.x < 0, q.x - p2.x < 0, q2.x - p.x < 0, q2.x - p2.x < 0) &&
                    test(q.y - p.y < 0, q.y - p2.y < 0, q2.y - p.y < 0, q2.y - p2.y < 0))
                {
                    return null;
                }
            }
            if (denominator == 0)
            {
                return null;
            }

            var n = cross(sub(q, p), cp2);
            // yx1 is the position along q–q2 and yx2 along p–p2, each running from 0 at the start
            // to 1 at the end; the ends are inclusive, so touching endpoints count. Example:
            // p=(0,0), p2=(2,2), q=(0,2), q2=(2,0) gives a denominator of -8, both numerators -4,
            // both ratios 0.5 and the point (1,1).
            var yx1 = numerator / denominator;
            var yx2 = n / denominator;

            if (yx1 >= 0 && yx1 <= 1 && yx2 <= 1 && yx2 >= 0)
            {
                var a = p.x + yx2 * cp1.x;
                var b = p.y + yx2 * cp1.y;

                return new _Point(a, b);
            }

            return null;
        }

        private static double cross(IPoint a, IPoint b)
        {
            return a.x * b.y - a.y * b.x;
        }

        private static IPoint sub(IPoint a, IPoint b)
        {
            return new _Point(a.x - b.x, a.y - b.y);
        }

        private static bool test(params bool[] a)
        {
            var f = a[0];
            for (var i = 1; i < a.Length; i++)
            {
                if (a[i] != f)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
