/*
 * Leaf detection and depth-first leaf collection for tablix member trees.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.Def;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing
{
    public static class TablixExtensions
    {
        /// <summary>
        /// Collection members are never leaves; a member whose Members is null or empty is.
        /// </summary>
        public static bool IsLeaf<T>(this DataTree<T>.TablixMember member)
        {
            if (member.IsCollection)
                return false;
            if (member.Members == null)
                return true;
            return !member.Members.Any();
        }

        /// <summary>
        /// Lazily flattens a tree to its leaves. For roots [A(leaf), B{B1,B2}, C(leaf)], the
        /// default order gives A, B1, B2, C, while leavesFirst gives A, C, B1, B2, because each
        /// level yields its own leaves before descending. With leavesFirst the members sequence is
        /// enumerated twice.
        /// </summary>
        public static IEnumerable<T> CollectLeafNodes<T>(
            this IEnumerable<T> members,
            Func<T, bool> isLeaf, Func<T, IEnumerable<T>> getChildren,
            bool leavesFirst = false)
        {
            if (leavesFirst)
            {
                foreach (var m in members.Where(m => isLeaf(m))) yield return m;
                foreach (var m in members.Where(m => !isLeaf(m)))
                    foreach (var l in getChildren(m).CollectLeafNodes(isLeaf, getChildren, true))
                        yield return l;
            }
            else
                foreach (var m in members)
                    if (isLeaf(m))
                        yield return m;
                    else
                        foreach (var l in getChildren(m).CollectLeafNodes(isLeaf, getChildren))
                            yield return l;
        }
    }
}
