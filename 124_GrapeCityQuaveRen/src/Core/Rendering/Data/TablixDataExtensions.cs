/*
 * Builds a map from each child member id to its parent member id for a recursive hierarchy, using
 * only each member's Level() value and the order in which members are listed.
 * CreateRecursiveHierarchyMap walks the members once. For each member, TryFindParent derives the
 * parent from the previous member and the entries already in the map, so the list is read as a
 * depth-first listing.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.Rendering.Data;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rendering.Data
{
	static class TablixDataExtensions
	{
		/// <summary>
		/// Parsed once and shared. It is evaluated against each member to read that member's depth
		/// in the recursive hierarchy.
		/// </summary>
		private static readonly ExpressionInfo LevelExpression = ExpressionInfo.FromString("=Level()");

		internal static int GetRecursiveHierarchyLevel(this TablixDataMember tablixDataMember)
			=> tablixDataMember.Evaluate<int>(LevelExpression);

		internal static IDictionary<int, int> CreateRecursiveHierarchyMap(this TablixDataMember tablixDataMember)
		{
			var map = new Dictionary<int, int>();
			// -1 means no member has been seen yet, so the first member never gets a parent entry.
			int prevMemberId = -1, prevLevel = -1;
			foreach (TablixDataMember member in tablixDataMember.Members)
			{
				int memberLevel = member.GetRecursiveHierarchyLevel();
				if (prevMemberId >= 0 && TryFindParent(prevMemberId, memberLevel, prevLevel, map, out int parentMemberId))
					map[member.Id] = parentMemberId;

				prevLevel = memberLevel;
				prevMemberId = member.Id;
			}
			return map;
		}

		/// <summary>
		/// Deeper than the previous member means the previous member is the parent. The same level
		/// means both share the previous member's parent. Shallower means starting at the previous
		/// member's grandparent and climbing one more step for each extra level dropped. Returns
		/// false when a needed ancestor is missing from the map, as for top-level members. Example:
		/// levels A0, B1, C2, D1 give B→A and C→B, and D reaches A through C→B→A.
		/// </summary>
		private static bool TryFindParent(int prevMemberId, int currentLevel, int previousLevel, IDictionary<int, int> map, out int parentMemberId)
		{
			parentMemberId = -1;
			if (currentLevel > previousLevel)
			{
				parentMemberId = prevMemberId;
				return true;
			}
			if (currentLevel == previousLevel)
			{
				if (!map.ContainsKey(prevMemberId))
					return false;
				parentMemberId = map[prevMemberId];
				return true;
			}
			if (currentLevel < previousLevel)
			{
				// level check gives guarantee that parent is not null
				if (!map.ContainsKey(prevMemberId) || !map.ContainsKey(map[prevMemberId]))
					return false;
				parentMemberId = map[map[prevMemberId]];

				for (; previousLevel - currentLevel > 1; previousLevel--)
				{
					if (!map.ContainsKey(parentMemberId))
						return false;
					parentMemberId = map[parentMemberId];
				}

				return true;
			}
			return false;
		}
	}
}
