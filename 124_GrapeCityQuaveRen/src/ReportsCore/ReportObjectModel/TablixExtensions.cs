/*
 * Extension helpers over TablixMember that find the report item in its header and test whether its
 * grouping has a non-empty Parent expression. They also test whether its visibility ToggleItem
 * names its own header item. Each while loop runs at most once, since every path through its body
 * returns.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.RenderingTree;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.ReportsCore.ReportObjectModel
{
	public static class TablixExtensions
	{
		/// <summary>
		/// Returns null when the member, its TablixHeader or the header's CellContents is missing.
		/// </summary>
		public static ReportItem GetReportItem(this TablixMember memberDef)
		{
			var member = memberDef;
			while (member != null)
			{
				var tablixHeader = member.TablixHeader;
				if (tablixHeader == null)
					return null;

				var cellContents = tablixHeader.CellContents;
				if (cellContents != null)
					return cellContents.ReportItem;

				return null;
			}
			return null;
		}

		/// <summary>
		/// Indicates whether <see cref="TablixMember"/> is a parent recursive group.
		/// </summary>
		public static bool IsRecurciveHierarchy(this TablixMember tablixMember)
		{
			var member = tablixMember;
			while (member != null)
			{
				// Missing Grouping or Parent gives false.
				var parentExpression = tablixMember.Grouping?.Parent ?? null;
				if (parentExpression != null)
					return !parentExpression.IsEmptyString;
				return false;
			}
			return false;
		}

		/// <summary>
		/// Indicates whether tablix member has enabled toggling and toggles itself.
		/// </summary>
		public static bool IsSelfToggled(this TablixMember tablixMember)
		{
			var member = tablixMember;
			while (member != null)
			{
				// Names are compared ignoring case. With no ToggleItem and no header item, both
				// sides are empty, so the result is true.
				var toggleItem = tablixMember.Visibility?.ToggleItem ?? string.Empty;
				var reportItemName = member.GetReportItem()?.Name ?? string.Empty;                
				return string.Equals(toggleItem, reportItemName, System.StringComparison.InvariantCultureIgnoreCase);
			}
			return false;
		}
	}
}
