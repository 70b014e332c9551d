/*
 * Collects the leaf members of a tree lazily, with the caller supplying the leaf test and the
 * child access. IsLeaf gives the tablix-member test, under which a collection member is never a
 * leaf.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing
{
	public static class TablixExtensions
	{
		public static bool IsLeaf<T>(this DataTree<T>.TablixMember member)
		{
			if (member.IsCollection) return false;
			return member.Members == null || !member.Members.Any();
		}

		public static IEnumerable<T> CollectLeafNodes<T>(this IEnumerable<T> members, Func<T, bool> isLeaf, Func<T, IEnumerable<T>> getChildren, bool leavesFirst = false)
		{
			// With leavesFirst, each level yields its own leaves before descending into its other
			// members. For [A leaf, B with child C, D leaf] this gives A, D, C, while the default
			// depth-first order gives A, C, D.
			if (leavesFirst)
			{
				foreach (var member in members.Where(m => isLeaf(m)))
					yield return member;
				foreach (var member in members.Where(m => !isLeaf(m)))
				foreach (var e in CollectLeafNodes(getChildren(member), isLeaf, getChildren, true))
					yield return e;
			}
			else
			{
				foreach (var member in members)
					if (isLeaf(member))
						yield return member;
					else
					foreach (var e in CollectLeafNodes(getChildren(member), isLeaf, getChildren))
						yield return e;
			}
		}
	}
}
