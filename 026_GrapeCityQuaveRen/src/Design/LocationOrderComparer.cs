/*
 * Provides shared comparers that order report items by their Left or Top position, for sorting
 * items by location.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design
{
    internal sealed class LocationLeftComparer : IComparer<ReportItem>
    {
        public static LocationLeftComparer Instance { get; private set; }

        static LocationLeftComparer()
        {
            Instance = new LocationLeftComparer();
        }

        public int Compare(ReportItem x, ReportItem y)
        {
            // If either argument is null, the two items are treated as equal (result 0) rather
            // than throwing.
            return (x != null && y != null) ? x.Left.CompareTo(y.Left) : 0;
        }
    }

    internal sealed class LocationTopComparer : IComparer<ReportItem>
    {
        public static LocationTopComparer Instance { get; private set; }

        static LocationTopComparer()
        {
            Instance = new LocationTopComparer();
        }

        public int Compare(ReportItem x, ReportItem y)
        {
            return (x != null && y != null) ? x.Top.CompareTo(y.Top) : 0;
        }
    }
}
