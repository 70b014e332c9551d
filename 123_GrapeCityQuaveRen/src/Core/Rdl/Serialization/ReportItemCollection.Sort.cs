/*
 * Orders report items by layout position for sorting, for example through
 * ReportItemCollection.Sort with the shared Instance. Items are compared by Top first. Ties are
 * broken by page-break-at-start, then Height, Left, Width and LayerName, in that order. The
 * page-break test looks at the item's concrete type.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.PageReportModel;

// ReSharper disable once CheckNamespace
namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	using Chart = GrapeCity.QuaveRen.PageReportModel.Chart;
    internal class ReportItemComparer : IComparer<ReportItem>
    {
        private ReportItemComparer()
        {
        }

        public int Compare(ReportItem x, ReportItem y)
        {
            // Null and identical items compare as equal, so they keep no fixed place relative to
            // the others.
            if (x == y || x == null || y == null)
                return 0;
            int result = x.Top.CompareTo(y.Top);
            if (result == 0)
                result = CompareByPageBreak(x, y);
            if (result == 0)
                result = x.Height.CompareTo(y.Height);
            if (result == 0)
                result = x.Left.CompareTo(y.Left);
            if (result == 0)
                result = x.Width.CompareTo(y.Width);
            if (result == 0)
                result = x.LayerName.CompareTo(y.LayerName);
            return result;
        }

        private static int CompareByPageBreak(ReportItem a, ReportItem b)
        {
            bool applyBreakA = ApplyBreakAtStart(a);
            bool applyBreakB = ApplyBreakAtStart(b);
            if (applyBreakA == applyBreakB)
            {
                return 0;
            }
            // For example, if only b breaks at start, a gets 1 and goes after b.
            if (!applyBreakA)
            {
                return 1;
            }
            return -1;
        }

        /// <summary>
        /// Only List, Container, Table, Matrix and Chart are checked; any other type counts as
        /// having no break.
        /// </summary>
        private static bool ApplyBreakAtStart(ReportItem reportItem)
        {
            if (reportItem == null)
            {
                return false;
            }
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

        /// <summary>
        /// The constructor is private, so callers share this one stateless instance.
        /// </summary>
        public static readonly ReportItemComparer Instance = new ReportItemComparer();
    }
}
