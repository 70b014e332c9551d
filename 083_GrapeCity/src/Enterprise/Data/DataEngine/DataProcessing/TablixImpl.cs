/*
 * Caches the leaf list of a tablix tree and assigns each leaf an integer id equal to its position
 * in that list, matching members by reference.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing
{
    internal static class TablixImpl
    {
        public delegate int IdFn<in T>(T member);

        /// <summary>
        /// Equality by reference only, so members that compare equal but are distinct objects still
        /// get separate ids.
        /// </summary>
        sealed class ObjectRefComparer<T> : IEqualityComparer<T> where T : class
        {
            public static readonly IEqualityComparer<T> Instance = new ObjectRefComparer<T>();
            
            public bool Equals(T x, T y) => ReferenceEquals(x, y);
            public int GetHashCode(T obj) => obj.GetHashCode();
        }

        /// <summary>
        /// The roots are collected on the first call of the returned function; later calls return
        /// the same stored sequence.
        /// </summary>
        public static Func<IEnumerable<T>> GetLeafsFn<T>(
            Func<IEnumerable<T>> getRoots,
            Func<T, bool> isLeaf, Func<T, IEnumerable<T>> getChildren,
            bool leavesFirst = false)
        {
            IEnumerable<T> leafs = null;
            return () => leafs ?? (leafs = getRoots()
                .CollectLeafNodes(isLeaf, getChildren, leavesFirst)
                .Memoize());
        }
        
        /// <summary>
        /// The id map is filled lazily: the leaf enumerator advances only as far as the requested
        /// member and records every leaf it passes. With leaves L0, L1, L2, asking for L1 first
        /// maps L0 to 0 and L1 to 1, and a later request for L0 is served from the map. Asking for
        /// a member that is not a leaf exhausts the enumerator and throws.
        /// </summary>
        public static IdFn<T> MakeIdFn<T>(Func<IEnumerable<T>> getLeafMembers) where T : class
        {
            IEnumerator<T> iterator = null;
            var map = new Dictionary<T, int>(ObjectRefComparer<T>.Instance);
            var index = 0;

            return member =>
            {
                if (iterator == null)
                    iterator = getLeafMembers().GetEnumerator();
                int result;
                if (map.TryGetValue(member, out result))
                    return result;
                while (iterator.MoveNext())
                {
                    var t1 = iterator.Current;
                    if (ReferenceEquals(t1, member))
                    {
                        map[t1] = index;
                        return index++;
                    }
                    map[t1] = index++;
                }
                throw new InvalidOperationException("Bad code path");
            };
        }
    }
}
