/*
 * Builds lazily evaluated helpers over a tablix member tree: a cached leaf sequence and a function
 * numbering leaves by position.
 */
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing
{
	using System;
	using System.Collections.Generic;

	internal static class TablixImpl
	{
		public static Func<IEnumerable<T>> GetLeafsFn<T>(
			Func<IEnumerable<T>> getRoots,
			Func<T, bool> isLeaf, Func<T, IEnumerable<T>> getChildren,
			bool leavesFirst = false)
		{
			// getRoots runs only on the first call; later calls return the same memoized sequence.
			IEnumerable<T> leafs = null;
			return () => leafs ?? (leafs = TablixExtensions.CollectLeafNodes(
				getRoots(),
				isLeaf, getChildren, leavesFirst).Memoize());
		}

		public delegate int IdFn<in T>(T member);

		public static IdFn<T> MakeIdFn<T>(Func<IEnumerable<T>> getLeafMembers)
			where T : class
		{
			// Ids are leaf positions, assigned only as far as needed: with leaves A, B, C, asking
			// for B records A→0 and B→1 and returns 1, and a later A is answered from the map.
			IEnumerator<T> iterator = null;
			var map = new Dictionary<T, int>(ObjectRefComparer<T>.Instance);
			int index = 0;
			return member =>
			{
				if (iterator == null)
					iterator = getLeafMembers().GetEnumerator();

				if (map.TryGetValue(member, out int knownIndex))
					return knownIndex;

				while (iterator.MoveNext())
				{
					var current = iterator.Current;
					map[current] = index++;
					if (current == member)
						return index - 1;
				}

				// Reached when member is not among the leaves.
				throw new InvalidOperationException("Bad code path");
			};
		}

		/// <summary>
		/// == on a class-constrained type parameter compares references, so equal but distinct
		/// members get separate ids.
		/// </summary>
		sealed class ObjectRefComparer<T> : IEqualityComparer<T>
			where T : class
		{
			public static readonly IEqualityComparer<T> Instance = new ObjectRefComparer<T>();

			public bool Equals(T x, T y) => x == y;

			public int GetHashCode(T obj) => obj.GetHashCode();
		}
	}
}
