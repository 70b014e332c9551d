/*
 * Collects the leaf members of a tree of tablix members and numbers them. CollectLeafNodes walks
 * the tree depth-first. GetLeafsFn runs that walk once and keeps the result. MakeIdFn gives each
 * member its position in the leaf sequence, reading the sequence only as far as a request needs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing
{
    public static class TablixExtensions
    {
        public static bool IsLeaf<T>(this DataTree<T>.TablixMember member)
        {
            // A collection member is never a leaf, even when it has no children.
            if (member.IsCollection)
                return false;
            return member.Members == null || !member.Members.Any();
        }

        public static IEnumerable<T> CollectLeafNodes<T>(this IEnumerable<T> members, Func<T, bool> isLeaf, Func<T, IEnumerable<T>> getChildren, bool leavesFirst = false)
        {
            if (leavesFirst)
            {
                foreach (var m in members.Where(m => isLeaf(m)))
                {
                    yield return m;
                }

                foreach (var m in members.Where(m => !isLeaf(m)))
                {
                    foreach (var m1 in getChildren(m).CollectLeafNodes(isLeaf, getChildren, true))
                    {
                        yield return m1;
                    }
                }
            }
            else
            {
                foreach (var m in members)
                {
                    if (isLeaf(m))
                        yield return m;
                    else
                    {
                        foreach (var m1 in getChildren(m).CollectLeafNodes(isLeaf, getChildren))
                        {
                            yield return m1;
                        }
                    }
                }
            }
        }
    }

    internal static class TablixImpl
    {
        public static Func<IEnumerable<T>> GetLeafsFn<T>(Func<IEnumerable<T>> getRoots, Func<T, bool> isLeaf, Func<T, IEnumerable<T>> getChildren, bool leavesFirst = false)
        {
            IEnumerable<T> leafs = null;
            // getRoots runs only on the first call, and later calls return the kept sequence.
            return () => leafs ?? (leafs = TablixExtensions.CollectLeafNodes(getRoots(), isLeaf, getChildren, leavesFirst).Memoize());
        }

        private sealed class ObjectRefComparer<T> : IEqualityComparer<T> where T : class
        {
            public static IEqualityComparer<T> Instance { get; } = new ObjectRefComparer<T>();
            public bool Equals(T x, T y)
            {
                // Identity equality keys the map by object, so distinct members that compare equal
                // still get separate ids.
                return ReferenceEquals(x, y);
            }

            public int GetHashCode(T obj)
            {
                return obj.GetHashCode();
            }
        }

        public delegate int IdFn<T>(T member);

        public static IdFn<T> MakeIdFn<T>(Func<IEnumerable<T>> getLeafMembers) where T : class
        {
            IEnumerator<T> iterator = null;
            var map = new Dictionary<T, int>(ObjectRefComparer<T>.Instance);
            var index = 0;
            return member =>
            {
                // The leaf sequence is requested on the first call, not when the function is made.
                if (iterator == null)
                {
                    iterator = getLeafMembers().GetEnumerator();
                }

                if (map.TryGetValue(member, out var s))
                {
                    return s;
                }

                // Advances only until member is found, caching every leaf passed. For leaves x, y,
                // z, asking for z maps x to 0 and y to 1 and returns 2. Asking for y later reads 1
                // from the map.
                while (iterator.MoveNext())
                {
                    var m = iterator.Current;
                    if (ReferenceEquals(m, member))
                    {
                        map[m] = index;
                        return index++;
                    }
                    map[m] = index++;
                }

                // A member absent from the leaf sequence exhausts the iterator and ends here.
                throw new InvalidOperationException("Bad code path");
            };
        }
    }
}
