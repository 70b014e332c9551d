/*
 * Assigns each item of a recursive group a depth level and orders the items depth-first, with
 * every parent ahead of its children. MakeFn reads which aggregate slots hold the group key and
 * the parent key. The delegate it returns reads those two values from each item's scope and passes
 * them to OrderByLevel. OrderByLevel pairs each item with its key and parent key, turns parent
 * loops into roots, then walks down from the roots through a parent-to-children map.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;

namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing
{
    static class HierarchyImpl
    {
        public delegate IEnumerable<KeyValuePair<int, T>> LevelFn<T>(IEnumerable<T> items, Func<T, DataTree<Aggregate>.Scope> getScope);

        public static LevelFn<T> MakeFn<T>(DataDefinitions.Group grp)
        {
            // No level function is built when there is no group or it has no parent expression.
            if (grp == null || grp.Parent.IsNullOrEmpty())
                return null;
            int keyIdx = IndexOfAggregate(grp.GroupExpressions[0]);
            int parentIdx = IndexOfAggregate(grp.Parent);
            // A key and parent read from the same aggregate slot would make every item its own
            // parent, so no function is built.
            if (keyIdx == parentIdx)
                return null;
            return (items, scope) =>
            {
                var keyFn = MakeKeyFn<T>(scope, keyIdx);
                var parentKeyFn = MakeKeyFn<T>(scope, parentIdx);
                return OrderByLevel(items, keyFn, parentKeyFn);
            };
        }

        private static Func<T, Variant> MakeKeyFn<T>(Func<T, DataTree<Aggregate>.Scope> getScope, int fieldIndex)
        {
            // The value is read from the item's scope each time the returned function is called.
            return t => getScope(t).Values[fieldIndex].GetValue();
        }

        private static int IndexOfAggregate(ExpressionInfo expr)
        {
            var e = expr as FunctionExpressionInfo;
            // Only an unqualified GetAggregate call is accepted; any other expression throws.
            if (e == null || e.Qualifier != null)
                throw new InvalidOperationException();
            if (!StringComparer.OrdinalIgnoreCase.Equals(e.MethodName, "GetAggregate"))
                throw new InvalidOperationException();
            // The first argument must evaluate to a constant, which is taken as the index into
            // Scope.Values.
            return Convert.ToInt32(e.Arguments[0].EvalConst(false), CultureInfo.InvariantCulture);
        }


        private struct Item<TKey, TValue> where TKey : struct
        {
            public readonly TKey Key;
            public readonly TKey? ParentKey;
            public readonly TValue Data;

            public Item(TKey key, TKey? parentKey, TValue data)
            {
                Key   = key;
                ParentKey     = parentKey;
                Data  = data;
            }
        }

        

        static IEnumerable<Item<TKey, T>> BreakLoops<TKey, T>(IEnumerable<Item<TKey, T>> items) where TKey : struct
        {
            var actual = items.ToArray();
            // Example: A has parent B and B has parent A. Walking from A, the search set grows to
            // {A, B}, and B's parent A is already in it, so B is flagged. B then becomes a root
            // with A as its child.
            var loops  = FindLoops(actual);
            for (var i = 0; i < actual.Length; i++)
                if (loops.Contains(actual[i].Key))
                {
                    var item  = actual[i];
                    actual[i] = new Item<TKey, T>(item.Key, null, item.Data);
                }
            return actual;
        }

        /// <summary>
        /// Follows each item's parent chain. If the chain reaches a key already visited on this
        /// walk, the key of the item that closes the loop is flagged. Keys walked before are put in done, so each
        /// chain is followed at most once.
        /// </summary>
        static HashSet<TKey> FindLoops<TKey, T>(IEnumerable<Item<TKey, T>> items) where TKey : struct
        {
            var actual = items.ToArray();
            // ToDictionary throws on duplicate keys, so keys must be unique among the items.
            var lookup = actual.ToDictionary(t => t.Key, t => t);
            var done   = new HashSet<TKey?>();
            var found  = new HashSet<TKey>();

            foreach (var item in actual)
            {
                var current = item;
                var search  = new HashSet<TKey?> { current.Key };
                // A walk stops at a missing parent, at a parent outside the item set, or at a key
                // already walked from an earlier item.
                while (current.ParentKey != null && lookup.ContainsKey(current.ParentKey.Value) && !done.Contains(current.ParentKey))
                {
                    if (search.Contains(current.ParentKey))
                    {
                        found.Add(current.Key);
                        break;
                    }
                    current = lookup[current.ParentKey.Value];
                    search.Add(current.Key);
                }
                foreach (var key in search)
                    done.Add(key);
            }
            return found;
        }

        internal static IEnumerable<KeyValuePair<int, T>> OrderByLevel<T, TKey>(IEnumerable<T> items, Func<T, TKey> keyFn, Func<T, TKey> parentKeyFn)
            where TKey : struct
        {
            var actual = items.Select(t => new Item<TKey, T>(keyFn(t), parentKeyFn(t), t)).ToList();
            // With zero or one item, every item is returned at level 0 and loop checks are
            // skipped.
            if (actual.Count <= 1)
                return actual.Select(t => new KeyValuePair<int, T>(0, t.Data));

            actual = BreakLoops(actual).ToList();
            // Children are grouped by parent key in input order; items without a parent are left
            // out.
            var kidmap = actual.GroupBy(t => t.ParentKey).Where(t => t.Key != null).ToDictionary(t => t.Key.Value, t => t.ToList());
            var lookup = actual.ToDictionary(t => t.Key, t => t);
            // Roots are items with no parent or with a parent key that matches no item.
            return actual.Where(it => it.ParentKey == null || !lookup.ContainsKey(it.ParentKey.Value)).OrderByLevel(kidmap, 0);
        }
        private static IEnumerable<KeyValuePair<int, T>> OrderByLevel<T, TKey>(this IEnumerable<Item<TKey, T>> items, IDictionary<TKey, List<Item<TKey, T>>> kidmap,
            int level) where TKey: struct
        {
            // Get returns null for a key with no children, so the null case is treated as empty.
            foreach (var it in items ?? Enumerable.Empty<Item<TKey, T>>())
            {
                yield return new KeyValuePair<int, T>(level, it.Data);
                var kids = Get(kidmap, it.Key);
                // Results are yielded lazily, and the recursion goes one call deeper for each
                // level of the tree.
                foreach (var pair in OrderByLevel(kids, kidmap, level + 1))
                    yield return pair;
            }
        }

        private static T Get<TKey, T>(IDictionary<TKey, T> map, TKey key)
        {
            T ret;
            if (map.TryGetValue(key, out ret))
                return ret;
            return default(T);
        }
    }
}
