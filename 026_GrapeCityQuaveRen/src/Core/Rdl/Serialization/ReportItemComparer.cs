/*
 * Orders report items by position on the page: first by Top, then with items that break the page
 * at their start ahead of those that don't, then by Height, Left, Width and finally LayerName. The
 * single shared Instance is the only way to get one, since the constructor is private.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal class ReportItemComparer : IComparer<ReportItem>
    {
        private ReportItemComparer()
        {
        }

        public static readonly ReportItemComparer Instance = new ReportItemComparer();

        public int Compare(ReportItem x, ReportItem y)
        {
            if (ReferenceEquals(x, y))
            {
                return 0;
            }
            // A null on either side gives 0, so a null item counts as equal to any other item
            // here.
            if (x == null)
            {
                return 0;
            }
            if (y == null)
            {
                return 0;
            }

            var result = x.Top.CompareTo(y.Top);
            if (result == 0)
            {
                // Only reached on a tie in Top. For example, two items both at Top 1in, where only
                // the first is a Table with PageBreakAtStart true, give -1, so the Table sorts
                // first.
                result = ComparePageBreakAtStart(x, y);
            }
            if (result == 0)
            {
                result = x.Height.CompareTo(y.Height);
            }
            if (result == 0)
            {
                result = x.Left.CompareTo(y.Left);
            }

            if (result == 0)
            {
                result = x.Width.CompareTo(y.Width);
            }

            if (result == 0)
            {
                // The last tie-breaker uses string.CompareTo, which compares by the current
                // culture.
                result = x.LayerName.CompareTo(y.LayerName);
            }

            return result;
        }

        private static int ComparePageBreakAtStart(ReportItem x, ReportItem y)
        {
            var xBreak = ReportItemPageBreakAtStart(x);
            var yBreak = ReportItemPageBreakAtStart(y);
            if (xBreak == yBreak)
            {
                return 0;
            }
            // True sorts before false: xBreak true and yBreak false gives -1.
            return xBreak ? -1 : 1;
        }

        private static bool ReportItemPageBreakAtStart(ReportItem reportItem)
        {
            if (reportItem == null)
            {
                return false;
            }
            // Only List, Container, Table, Matrix and Chart are checked for the flag. Any other
            // item type counts as not breaking.
            if (reportItem is List)
            {
                return (reportItem as List).PageBreakAtStart;
            }
            if (reportItem is Container)
            {
                return (reportItem as Container).PageBreakAtStart;
            }
            if (reportItem is Table)
            {
                return (reportItem as Table).PageBreakAtStart;
            }
            if (reportItem is Matrix)
            {
                return (reportItem as Matrix).PageBreakAtStart;
            }
            if (reportItem is Chart)
            {
                return (reportItem as Chart).PageBreakAtStart;
            }
            return false;
        }
    }
}
