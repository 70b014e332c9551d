using System.Collections.Generic;
using GrapeCity.Documents.Word;

namespace GrapeCity.Documents.Core
{
    /// <summary>
    /// Treats two ranges as equal when they have the same start and end markers.
    /// </summary>
    internal class RangeEqualityComparer : IEqualityComparer<RangeBase>, IEqualityComparer<Range>
    {
        public bool Equals(RangeBase x, RangeBase y)
        {
            if (ReferenceEquals(x, y))
                return true;
            if (x == null || y == null)
                return false;
            return x.Start == y.Start && x.End == y.End;
        }

        public int GetHashCode(RangeBase obj)
        {
            if (obj == null)
                return 0;
            return (obj.Start?.GetHashCode() ?? 0) * 31 + (obj.End?.GetHashCode() ?? 0);
        }

        public bool Equals(Range x, Range y) => Equals((RangeBase)x, y);

        public int GetHashCode(Range obj) => GetHashCode((RangeBase)obj);
    }
}
