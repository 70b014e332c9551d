/*
 * Flattens a tablix's cell contents into one list in a fixed order: corner cells, then
 * column-hierarchy headers, then row-hierarchy headers, then body cells. Corner and body cells
 * without contents are skipped; hierarchy members are visited recursively through
 * CollectHierarchyCells.
 */
using GrapeCity.QuaveRen.PageReportModel;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
    internal static class TablixExtensions
    {
        public static IEnumerable<CellContents> GetCells(this GrapeCity.QuaveRen.PageReportModel.Tablix tablix)
        {
            var result = new List<CellContents>();

            foreach (var cell in tablix.TablixCorner.TablixCornerRows)
            {
                result.AddRange(cell.TablixCornerCell.Where(c => c.CellContents != null).Select(c => c.CellContents));
            }

            CollectHierarchyCells(tablix.TablixColumnHierarchy.TablixMembers, result);
            CollectHierarchyCells(tablix.TablixRowHierarchy.TablixMembers, result);

            foreach (var cell in tablix.TablixBody.TablixRows)
            {
                result.AddRange(cell.TablixCells.Where(c => c.CellContents != null).Select(c => c.CellContents));
            }

            return result;
        }

        /// <summary>
        /// Adds the headers of one sibling list before descending into each member's children, so a
        /// level's headers precede those of its subtrees. A member with no header adds nothing
        /// itself, but its children are still visited.
        /// </summary>
        private static void CollectHierarchyCells(TablixItems<TablixMember> members, List<CellContents> cells)
        {
            cells.AddRange(members.Where(m => m.TablixHeader != null).Select(m => m.TablixHeader.CellContents));

            foreach (var member in members)
            {
                CollectHierarchyCells(member.TablixMembers, cells);
            }
        }
    }
}
