/*
 * Carries the index and report item of a collection change as event data, and orders report items
 * for layout. The comparer sorts by Top first. At equal Top, an item that starts with a page break
 * comes first. Further ties fall to Height, Left, Width and then LayerName.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Provides data for report item collection events.
    /// </summary>
    public class ReportItemCollectionEventArgs : EventArgs
    {
        private readonly ReportItem _value;
        private readonly int _index;

        /// <summary>
        /// Constructs the ReportItemCollectionEventArgs instance.
        /// </summary>
        /// <param name="index">The index instance is inserted into or removed from.</param>
        /// <param name="value">The value instance.</param>
        public ReportItemCollectionEventArgs(int index, ReportItem value)
        {
            _value = value;
            _index = index;
        }
        /// <summary>
        /// Gets the value instance.
        /// </summary>
        public ReportItem Value
        {
            get { return _value; }
        }
        /// <summary>
        /// Gets the index.
        /// </summary>
        public int Index
        {
            get { return _index; }
        }
    }

    internal class ReportItemsSortComparer : IComparer<ReportItem>
    {
        private ReportItemsSortComparer() { }

        /// <summary>
        /// Shared single instance; the private constructor keeps callers from creating others.
        /// </summary>
        public static readonly ReportItemsSortComparer Instance = new ReportItemsSortComparer();

        public int Compare(ReportItem x, ReportItem y)
        {
            // Identical references, or a null on either side, compare as equal and return 0.
            if (ReferenceEquals(x, y) || x == null || y == null) return 0;
            int result = x.Top.CompareTo(y.Top);
            // Breaks the tie on Top by page break, so at equal Top a breaking item goes first.
            if (result == 0) result = CompareBreaksBefore(x, y);
            if (result == 0) result = x.Height.CompareTo(y.Height);
            if (result == 0) result = x.Left.CompareTo(y.Left);
            if (result == 0) result = x.Width.CompareTo(y.Width);
            if (result == 0) result = x.LayerName.CompareTo(y.LayerName);
            return result;
        }

        private static int CompareBreaksBefore(ReportItem x, ReportItem y)
        {
            bool xHscore = HasBreakBefore(x);
            bool yHscore = HasBreakBefore(y);
            if (xHscore == yHscore) return 0;
            // If x breaks and y does not, the result is -1, so x sorts before y; the reverse gives
            // 1.
            return !xHscore ? 1 : -1;
        }

        private static bool HasBreakBefore(ReportItem reportItem)
        {
            if (reportItem == null) return false;
            // Only these five types carry PageBreakAtStart; any other item type counts as having
            // no break.
            if (reportItem is List) return (reportItem as List).PageBreakAtStart;
            if (reportItem is Container) return (reportItem as Container).PageBreakAtStart;
            if (reportItem is Table) return (reportItem as Table).PageBreakAtStart;
            if (reportItem is Matrix) return (reportItem as Matrix).PageBreakAtStart;
            if (reportItem is Chart) return (reportItem as Chart).PageBreakAtStart;
            return false;
        }
    }
}
