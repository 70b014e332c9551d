/*
 * Gathers every cell content of a tablix into one list in a fixed order: corner cells, then
 * column-hierarchy headers, then row-hierarchy headers, then body cells. Corner and body cells
 * without contents, and members without a header, are skipped.
 */
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
	internal static class TablixExtensions
	{
		public static IEnumerable<PageReportModel.CellContents> GetCells(this PageReportModel.Tablix tablix)
		{
			var result = new List<PageReportModel.CellContents>();
			foreach (var item in tablix.TablixCorner.TablixCornerRows)
			{
				result.AddRange(
					item.TablixCornerCell
						.Where(c => c.CellContents != null)
						.Select(c => c.CellContents));
			}

			// Adds the headers of one sibling list first, then descends into each member's
			// children, so shallower headers of a group precede their nested ones.
			void CollectHierarchyCells(PageReportModel.TablixItems<PageReportModel.TablixMember> members)
			{
				result.AddRange(
					members
						.Where(m => m.TablixHeader != null)
						.Select(m => m.TablixHeader.CellContents));
				foreach (var member in members)
				{
					CollectHierarchyCells(member.TablixMembers);
				}
			}

			CollectHierarchyCells(tablix.TablixColumnHierarchy.TablixMembers);
			CollectHierarchyCells(tablix.TablixRowHierarchy.TablixMembers);

			foreach (var item in tablix.TablixBody.TablixRows)
			{
				result.AddRange(
					item.TablixCells
						.Where(c => c.CellContents != null)
						.Select(c => c.CellContents));
			}

			return result;
		}
	}
}
