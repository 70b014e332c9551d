/*
 * Describes one group band in a tablix header: the span from Start to End, its Level and Depth,
 * and the member and group designers it belongs to.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix.Operations;
using GrapeCity.QuaveRen.PageReportModel;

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

		/// <summary>
		/// Adapts the member to a node tree and collects every descendant (not the member itself)
		/// whose Color is non-null. It returns those input groups whose member matches one of them,
		/// in input order.
		/// </summary>
		public List<TxGroup> SubGroups(IEnumerable<TxGroup> groups)
		{
			var root = TablixOperations.Adapt(Member.Component);
			var subgroups = new[] { root }.Traverse((INode i) => i.Children, true, node => !node.Equals(root) && node.Color != null).ToList();
			return groups.Where(group => subgroups.Any(sg => (TablixMember)sg.Item == group.Member.Component)).ToList();
		}
	}
}
