using System;
using System.Linq;

namespace GrapeCity.Viewer.Common.Model
{
    static class RangeExtensions
    {
        /// <summary>
        /// checks if r1 intersects with r2
        /// </summary>
        /// <param name="r1"></param>
        /// <param name="r2"></param>
        /// <returns></returns>
        public static bool Intersects(this Range r1, Range r2)
        {
            // Ends are inclusive, so ranges sharing only an endpoint, 1-3
            // and 3-5, count as intersecting.
            return r1.Start <= r2.End && r2.Start <= r1.End;
        }

        /// <summary>
        /// returns intersection of two ranges
        /// </summary>
        /// <param name="r1"></param>
        /// <param name="r2"></param>
        /// <returns></returns>
        public static Range Intersect(this Range r1, Range r2)
        {
            // Disjoint ranges give Empty via For.
            return Range.For(Math.Max(r1.Start, r2.Start), Math.Min(r1.End, r2.End));
        }

        /// <summary>
        /// translates range by positive or negative amount
        /// </summary>
        /// <param name="r1"></param>
        /// <param name="d"></param>
        /// <returns></returns>
        public static Range Shift(this Range r1, int d)
        {
            return Range.Translate(r1, d);
        }

        /// <summary>
        /// removes intersection with second from first range
        /// the result can contain 0, 1, or 2 ranges in array regardless initial order of values
        /// the order of ranges in result is not guaranteed
        /// </summary>
        /// <param name="r1"></param>
        /// <param name="r2"></param>
        /// <returns></returns>
        public static Range[] Subtract(this Range r1, Range r2)
        {
            var left = Range.Empty;
            var right = Range.Empty;
            if(r2.Start > r1.Start)
            {
                // Left part is whatever of r1 lies before r2. Subtracting 3-4 from 1-6 gives 1-2
                // and 5-6.
                left = Range.For(r1.Start, Math.Min(r1.End, r2.Start - 1));
            }
            if(r2.End < r1.End)
            {
                right = Range.For(Math.Max(r1.Start, r2.End + 1), r1.End);
            }
            if(!left.IsEmpty)
            {
                if(right.IsEmpty)
                    return new[] { left };
                return new[] { left, right };
            }
            if (right.IsEmpty)
                return new Range[0];
            return new[] { right };
        }

        /// <summary>
        /// enumerates all elements of range returning empty enumeration if range is empty
        /// </summary>
        /// <param name="r"></param>
        /// <returns></returns>
        public static System.Collections.Generic.IEnumerable<int> Points(this Range r)
        {
            // Enumerating an open-ended range produces a near-endless sequence.
            return r.IsEmpty ? Enumerable.Empty<int>() : Enumerable.Range(r.Start, r.Length);
        }
    }
}
