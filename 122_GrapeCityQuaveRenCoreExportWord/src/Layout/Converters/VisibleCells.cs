/*
 * Lists, for a tablix's columns and rows, the cell indices of members that are not hidden, filled
 * once in the constructor by one recursive walk.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;

namespace GrapeCity.QuaveRen.Core.Export.Word.Layout.Converters
{
	internal class VisibleCells
	{
		public readonly List<int> VisibleColumnsMap = new List<int>();
		public readonly List<int> VisibleRowsMap = new List<int>();

		public VisibleCells(ITablix tablix)
		{
			CollectVisibleMembers(tablix.ColumnHierarchy.MemberCollection, VisibleColumnsMap);
			CollectVisibleMembers(tablix.RowHierarchy.MemberCollection, VisibleRowsMap);
		}

		static void CollectVisibleMembers(IEnumerable<ITablixMember> members, List<int> map)
		{
		    if (members == null)
		        return;
            // A hidden member's whole subtree is skipped; children are added before their parent,
            // and -1 or already listed indices are not added.
            foreach (var member in members.Where(m => !((IToggleReceiver)m).Hidden).ToList())
			{
				CollectVisibleMembers(member.Children, map);

				if (member.MemberCellIndex != -1 && !map.Contains(member.MemberCellIndex))
					map.Add(member.MemberCellIndex);
			}
		}
	}
}
