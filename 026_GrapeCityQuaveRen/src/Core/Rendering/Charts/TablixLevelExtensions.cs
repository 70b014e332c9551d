/*
 * Turns the flat, ordered members of a tablix scope into a map from member id to parent member id.
 * It reads each member's Level() value and compares it with the level of the previous member.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal static class TablixLevelExtensions
	{
		internal static int GetLevel(this TablixMemberScope tablixDataMember)
		{
			int result;

			result = tablixDataMember.Evaluate<int>(LevelExpression);

			return result;
		}

		/// <summary>
		/// Example: ids 1–5 at levels 0,1,1,0,1 give 2→1, 3→1 (sibling of 2), 5→4. Members 1 and 4
		/// get no entry because they are at the top.
		/// </summary>
		internal static IDictionary<int, int> BuildLevelMap(this TablixMemberScope tablixDataMember)
		{
			var currentLevel = -1;
			var currentMemberId = -1;
			var map = new Dictionary<int, int>();
			foreach (var member in tablixDataMember.Members)
			{
				var id = member.GetLevel();
				if (currentMemberId >= 0 && TryGetParentMemberId(currentMemberId, id, currentLevel, map, out var parentMemberId))
				{
					map[member.Id] = parentMemberId;
				}

				currentLevel = id;
				currentMemberId = member.Id;
			}

			return map;
		}

		/// <summary>
		/// A sibling shares the previous member's parent. A deeper member is a child of the
		/// previous member. A shallower member climbs to the previous member's grandparent. It
		/// returns false whenever a needed ancestor has no entry.
		/// </summary>
		private static bool TryGetParentMemberId(int prevMemberId, int currentLevel, int previousLevel, IDictionary<int, int> map, out int parentMemberId)
		{
			parentMemberId = -1;
			if (currentLevel == previousLevel)
			{
				if (!map.ContainsKey(prevMemberId))
					return false;
				parentMemberId = map[prevMemberId];
			}
			else if (currentLevel > previousLevel)
				parentMemberId = prevMemberId;
			else if (!map.ContainsKey(prevMemberId) || !map.ContainsKey(map[prevMemberId]))
				return false;
			else
				parentMemberId = map[map[prevMemberId]];

			// When the level drops by more than one, it climbs one further ancestor for each extra
			// level.
			while (previousLevel - currentLevel > 1)
			{
				if (!map.ContainsKey(parentMemberId))
					return false;
				parentMemberId = map[parentMemberId];
				previousLevel--;
			}
			return true;
		}

		private static readonly ExpressionInfo LevelExpression = ExpressionInfo.FromString("=Level()");
	}
}
