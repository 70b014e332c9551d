/*
 * Small helpers for report building: removing duplicates from a sequence, and reading facts about
 * tablix members while tolerating nulls along the way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rendering.Tools
{
	static class ReportBuildExt
	{
		/// <summary>
		/// The result follows HashSet enumeration order, which may differ from the input order.
		/// </summary>
		public static T[] Uniq<T>(this IEnumerable<T> fields) => new HashSet<T>(fields).ToArray();
	}

	static class TablixExtensions
	{
		public static ReportItem GetReportItem(this TablixMember memberDef) => memberDef?.TablixHeader?.CellContents?.ReportItem;

		public static bool IsRecursiveHierarchy(this TablixMember tablixMember)
		{
			// A member is recursive only when its grouping has a parent expression that is not an
			// empty string.
			ExpressionInfo parent = tablixMember?.Grouping?.Parent;
			return parent != null && !parent.IsEmptyString;
		}

		public static bool IsSelfToggled(this TablixMember tablixMember)
		{
			if (tablixMember == null)
				return false;

			// Both sides fall back to empty, so a member with no toggle item and no named header
			// item counts as self-toggled. Names compare case-insensitively.
			string toggleSource = tablixMember.Visibility?.ToggleItem ?? string.Empty;
			string reportItem = tablixMember.GetReportItem()?.Name ?? string.Empty;
			return string.Equals(toggleSource, reportItem, StringComparison.InvariantCultureIgnoreCase);
		}
	}
}
