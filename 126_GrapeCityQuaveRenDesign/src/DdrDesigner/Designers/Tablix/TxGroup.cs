/*
 * Describes one tablix group by its Start and End span, Level and Depth, tied to its member and
 * group designers, and picks out which groups in a given list fall beneath its member.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix.Operations;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
	internal class TxGroup
	{
		public int Start { get; set; }
		public int End { get; set; }
		public int Level { get; set; }
		public int Depth { get; set; }
		public TxMemberDesigner Member { get; set; }
		public GroupDesigner Group { get; set; }

		public List<TxGroup> SubGroups(IEnumerable<TxGroup> groups)
		{
			var rootAdaptee = TablixOperations.Adapt(Member.Component);

			INode root = rootAdaptee;
			// The predicate given to Traverse excludes the root itself and any node whose Color is
			// null.
			var subGroups = new[] { root }.Traverse(i => i.Children, true, node => !node.Equals(root) && node.Color != null).ToList();
			// Keeps the input order of groups and matches each group by its member's component
			// against the collected nodes' items.
			return groups.Where(group => subGroups.Any(sg => sg.Item == group.Member.Component)).ToList();
		}
	}
}
