/*
 * Orders recursive-hierarchy items so that each item is followed by its descendants, and tags each
 * with its depth. MakeFn reads a group whose key and parent expressions are GetAggregate calls and
 * finds their field indexes. It returns a function that reads key and parent key from each item's
 * scope and hands them to OrderByLevel. OrderByLevel cuts the parent links that close cycles and
 * groups children by parent key. It then walks depth-first from the roots.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing
{
	internal static class HierarchyImpl
	{

		public delegate IEnumerable<KeyValuePair<int, T>> LevelFn<T>(IEnumerable<T> items, Func<T, DataTree<Aggregate>.Scope> getScope);

		public static LevelFn<T> MakeFn<T>(Def.Group grp)
		{
			// A null result means the group has no parent expression and so no hierarchy.
			if (grp == null || grp.Parent.IsNullOrEmpty())
				return null;

			int keyIdx = IndexOfAggregate(grp.GroupExpressions[0]);
			int parentIdx = IndexOfAggregate(grp.Parent);
			// If key and parent read the same field, every item would be its own parent, so this
			// is treated as no hierarchy.
			if (keyIdx == parentIdx)
				return null;

			return (items, scope) =>
						{
							var keyFn = MakeKeyFn(scope, keyIdx);
							var parentkeyFn = MakeKeyFn(scope, parentIdx);
							return OrderByLevel(items, keyFn, parentkeyFn);
						};

		}

		private static Func<T, Variant> MakeKeyFn<T>(Func<T, DataTree<Aggregate>.Scope> getScope, int fieldIndex)
		{
			return t => getScope(t).Values[fieldIndex].GetValue();
		}

		/// <summary>
		/// Only an unqualified GetAggregate(n) call is accepted, and its constant first argument is
		/// the field index. Any other expression throws InvalidOperationException.
		/// </summary>
		private static int IndexOfAggregate(ExpressionInfo expr)
		{
			FunctionExpressionInfo fx = expr as FunctionExpressionInfo;
			if (fx == null || fx.Qualifier != null)
				throw new InvalidOperationException();
			if (!string.Equals(fx.MethodName, "GetAggregate", StringComparison.OrdinalIgnoreCase))
				throw new InvalidOperationException();
			return Convert.ToInt32(fx.Arguments[0].EvalConst(false), CultureInfo.InvariantCulture);
		}

		struct Item<TKey, TValue> where TKey : struct
		{
			public readonly TKey Key;
			public readonly TKey? ParentKey;
			public readonly TValue Data;

			public Item(TKey key, TKey? parentKey, TValue data)
			{
				Key = key;
				ParentKey = parentKey;
				this.Data = data;
			}
		}

		/// <summary>
		/// Each item reported by FindLoops loses its parent key and becomes a root, so the
		/// depth-first walk cannot recurse forever.
		/// </summary>
		private static IEnumerable<Item<TKey, T>> BreakLoops<TKey, T>(IEnumerable<Item<TKey, T>> items)
			where TKey : struct
		{
			var list = items.ToArray();
			var loops = FindLoops(list);
			for (var i = 0; i < list.Length; i++)
			{
				if (loops.Contains(list[i].Key))
				{
					var original = list[i];
					list[i] = new Item<TKey, T>(original.Key, null, original.Data);
				}
			}
			return list;
		}

		/// <summary>
		/// Walks each item's parent chain until it reaches a missing parent, an already processed
		/// key or a key seen in this walk. A repeat means a cycle, and the item that closes it is
		/// recorded. ToDictionary throws on duplicate keys.
		/// </summary>
		private static HashSet<TKey> FindLoops<TKey, T>(IEnumerable<Item<TKey, T>> items)
			where TKey : struct
		{
			var list = items.ToArray();
			var lookup = list.ToDictionary(t => t.Key, t => t);
			var processed = new HashSet<TKey?>();
			var result = new HashSet<TKey>();
			foreach (var t in list)
			{
				var parent = t;
				var chain = new HashSet<TKey?>() { parent.Key };
				while (parent.ParentKey.HasValue && lookup.ContainsKey(parent.ParentKey.Value) && !processed.Contains(parent.ParentKey))
				{
					// Example: A's parent is B and B's parent is A. The walk from A adds B to the
					// chain, then finds A already there and records B. B becomes a root with A as
					// its child.
					if (chain.Contains(parent.ParentKey))
					{
						result.Add(parent.Key);
						break;
					}
					parent = lookup[parent.ParentKey.Value];
					chain.Add(parent.Key);
				}
				foreach (var p in chain)
					processed.Add(p);
			}
			return result;
		}

		internal static IEnumerable<KeyValuePair<int, T>> OrderByLevel<T, TKey>(IEnumerable<T> items, Func<T, TKey> keyFn, Func<T, TKey> parentKeyFn) where TKey : struct
		{
			var list = items.Select(t => new Item<TKey, T>(keyFn(t), parentKeyFn(t), t)).ToList();
			// Zero or one item: everything is level 0 and no loop check is needed.
			if (list.Count <= 1)
				return list.Select(t => new KeyValuePair<int, T>(0, t.Data));
			list = BreakLoops(list).ToList();
			// Items are grouped by parent key, and GroupBy keeps input order, so siblings come out
			// in input order. Items with no parent key are left out here.
			var kidmap = list.GroupBy(t => t.ParentKey).Where(t => t.Key.HasValue).ToDictionary(t => t.Key.Value, t => t.ToList());
			var lookup = list.ToDictionary(t => t.Key, t => t);
			// Roots are items with no parent key, or whose parent is not among the items.
			// Duplicate keys make ToDictionary throw.
			return OrderByLevel(list.Where(it => !it.ParentKey.HasValue || !lookup.ContainsKey(it.ParentKey.Value)), kidmap, 0);
		}

		/// <summary>
		/// Pre-order walk: each item is yielded at its level, then its children at level + 1 before
		/// the next sibling.
		/// </summary>
		private static IEnumerable<KeyValuePair<int, T>> OrderByLevel<T, TKey>(this IEnumerable<Item<TKey, T>> items, IDictionary<TKey, List<Item<TKey, T>>> kidmap, int level) where TKey : struct
		{
			// Get returns null for a key with no children, which is read as an empty list.
			foreach (var item in items ?? Enumerable.Empty<Item<TKey, T>>())
			{
				yield return new KeyValuePair<int, T>(level, item.Data);
				var kids = Get(kidmap, item.Key);
				foreach (var kid in OrderByLevel(kids, kidmap, level + 1))
					yield return kid;
			}
		}

		/// <summary>
		/// Returns default(T) (null for the child lists) when the key is absent.
		/// </summary>
		private static T Get<TKey, T>(IDictionary<TKey, T> map, TKey key)
		{
			T tmp;
			if (!map.TryGetValue(key, out tmp)) return default(T);
			return tmp;
		}

	}
}
