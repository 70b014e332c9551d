/*
 * Rebuilds the parent/child structure of a recursive group from a tablix member's flat, ordered
 * list of children. Each child's depth comes from evaluating Level() in that child's own scope.
 * The walk compares each depth with the previous child's depth to choose a parent and records it
 * in a map from child Id to parent Id.
 */
using System.Collections.Generic;

using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Rendering.Data;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Data
{
    internal static class TablixDataExtensions
    {
        private static readonly ExpressionInfo LevelExpression = ExpressionInfo.FromString("=Level()");

        internal static int GetRecursiveHierarchyLevel(this TablixDataMember tablixDataMember)
        {
            return ((IExpressionEvaluatorService)tablixDataMember).Evaluate<int>(LevelExpression);
        }

        /// <summary>
        /// Top-level members get no entry. For example, children with Ids 10, 11, 12 and 13 at
        /// levels 0, 1, 2 and 1 give 11→10 and 12→11. For 13, the drop from level 2 to level 1
        /// climbs from 12 to 11 to 10, giving 13→10.
        /// </summary>
        internal static IDictionary<int, int> CreateRecursiveHierarchyMap(this TablixDataMember tablixDataMember)
        {
            var memberHierarchy = new Dictionary<int, int>();
            int previousLevel = -1;
            int prevMemberId = -1;
            foreach (var member in tablixDataMember.Members)
            {
                var currentLevel = member.GetRecursiveHierarchyLevel();
                var parentMemberId = -1;
                if (prevMemberId >= 0 && TryFindParent(prevMemberId, currentLevel, previousLevel, memberHierarchy, out parentMemberId))
                {
                    memberHierarchy[member.Id] = parentMemberId;
                }

                previousLevel = currentLevel;
                prevMemberId = member.Id;
            }

            return memberHierarchy;
        }

        private static bool TryFindParent(int prevMemberId, int currentLevel, int previousLevel, IDictionary<int, int> map, out int parentMemberId)
        {
            parentMemberId = -1;
            // The current member is deeper than the previous one, so the previous member is its
            // parent.
            if (currentLevel > previousLevel)
            {
                parentMemberId = prevMemberId;
                return true;
            }
            else
            {
                if (currentLevel == previousLevel)
                {
                    // At the same level the two members share a parent, and a top-level previous
                    // member has none to share.
                    if (!map.ContainsKey(prevMemberId)) return false;
                    parentMemberId = map[prevMemberId];
                    return true;
                }
                else
                {
                    if (currentLevel < previousLevel)
                    {
                        // Dropping one level needs the previous member's grandparent. Each further
                        // level dropped climbs one more ancestor. A missing link means the current
                        // member is top level, so no parent is reported.
                        if (!map.ContainsKey(prevMemberId) || !map.ContainsKey(map[prevMemberId])) return false;
                        parentMemberId = map[map[prevMemberId]];
                        while (previousLevel - currentLevel > 1)
                        {
                            if (!map.ContainsKey(parentMemberId)) return false;
                            parentMemberId = map[parentMemberId];
                            previousLevel--;
                        }
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
