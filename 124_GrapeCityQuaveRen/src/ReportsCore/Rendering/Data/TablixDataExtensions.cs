/*
 * Builds a child-to-parent map of member ids for a recursive hierarchy, using each member's
 * evaluated Level() value. CreateRecursiveHierarchyMap walks the members in order, and
 * TryFindParent works out each parent from the previous member's level and from ancestors already
 * in the map. Members with no parent found, such as the first member or members at the top level,
 * get no entry.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Rendering.Data;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Data
{
    internal static class TablixDataExtensions
    {
        private static readonly ExpressionInfo LevelExpression = ExpressionInfo.FromString("=Level()");

        internal static int GetRecursiveHierarchyLevel(this TablixDataMember tablixDataMember) => tablixDataMember.Evaluate<int>(LevelExpression);

        /// <summary>
        /// Example: ids A,B,C,D at levels 0,1,2,1 give the map B→A, C→B, D→A, and A has no entry.
        /// </summary>
        internal static IDictionary<int, int> CreateRecursiveHierarchyMap(this TablixDataMember tablixDataMember)
        {
            var map = new Dictionary<int, int>();
            var previousLevel = -1;
            var prev = -1;
            foreach (var tmi in tablixDataMember.Members)
            {
                int currentLevel = tmi.GetRecursiveHierarchyLevel();
                int parent;
                // The first member has no previous member, so it never gets a parent.
                if (prev >= 0 && TryFindParent(prev, currentLevel, previousLevel, map, out parent))
                    map[tmi.Id] = parent;

                previousLevel = currentLevel;
                prev = tmi.Id;
            }
            return map;
        }

        /// <summary>
        /// Returns false when a needed ancestor is missing from the map, which leaves the current
        /// member unmapped.
        /// </summary>
        private static bool TryFindParent(int prevMemberId, int currentLevel, int previousLevel, IDictionary<int, int> map, out int parentMemberId)
        {
            parentMemberId = -1;
            // A sibling of the previous member shares its parent; if the previous member had no
            // parent, this one gets none either.
            if (currentLevel == previousLevel)
            {
                if (!map.ContainsKey(prevMemberId))
                    return false;
                parentMemberId = map[prevMemberId];
            }
            else if (currentLevel < previousLevel)
            {
                // Going up a level takes the grandparent of the previous member; deeper drops are
                // finished by the loop below.
                if (!map.ContainsKey(prevMemberId) || !map.ContainsKey(map[prevMemberId]))
                    return false;
                parentMemberId = map[map[prevMemberId]];
            }
            else
                parentMemberId = prevMemberId;

            // Each extra level dropped climbs one more ancestor. Example: previous member D at
            // level 3 with map D→C→B→A, current level 1: the start is B, then one step up gives A.
            while (previousLevel - currentLevel > 1)
            {
                if (!map.ContainsKey(parentMemberId))
                    return false;
                parentMemberId = map[parentMemberId];
                previousLevel--;
            }

            return true;
        }
    }
}
