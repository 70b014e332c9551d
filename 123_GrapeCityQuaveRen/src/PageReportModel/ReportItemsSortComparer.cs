/*
 * Orders report items by position: top edge first, then items that start with a page break, then
 * height, left edge, width and layer name. A single shared instance is exposed through Instance.
 */
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.PageReportModel
{
	internal class ReportItemsSortComparer : IComparer<ReportItem>
	{
		private ReportItemsSortComparer() { }

		public static readonly ReportItemsSortComparer Instance = new ReportItemsSortComparer();

		public int Compare(ReportItem x, ReportItem y)
		{
			// A null on either side compares equal to anything, so nulls are not ordered against
			// their neighbours.
			if (ReferenceEquals(x, y) || x == null || y == null)
				return 0;

			int result = x.Top.CompareTo(y.Top);

			if (result == 0)
				result = CompareBreaksBefore(x, y);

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

		static int CompareBreaksBefore(ReportItem x, ReportItem y)
		{
			bool hasBreakX = HasBreakBefore(x);
			bool hasBreakY = HasBreakBefore(y);

			if (hasBreakX == hasBreakY)
				return 0;

			// Example: for two items at the same top where only x is a Table with PageBreakAtStart
			// set, the result is -1 and x sorts first.
			return hasBreakX ? -1 : 1;
		}

		/// <summary>
		/// Only List, Container, Table, Matrix and Chart are checked; any other item type counts as
		/// having no break.
		/// </summary>
		static bool HasBreakBefore(ReportItem reportItem)
		{
			if (reportItem == null)
				return false;

			if (reportItem is List)
				return (reportItem as List).PageBreakAtStart;

			if (reportItem is Container)
				return (reportItem as Container).PageBreakAtStart;

			if (reportItem is Table)
				return (reportItem as Table).PageBreakAtStart;

			if (reportItem is Matrix)
				return (reportItem as Matrix).PageBreakAtStart;

			if (reportItem is Chart)
				return (reportItem as Chart).PageBreakAtStart;

			return false;
		}
	}
}
