/*
 * Orders the rows of a recursive group into a parent-child outline and tags each row with its
 * depth. MakeFn reads from the group definition which aggregates hold a row's key and its parent
 * key. It returns a function that reads those two values for each item and passes them to
 * OrderByLevel. OrderByLevel clears the parent of rows that close a cycle, then walks depth-first
 * from every row whose parent matches no row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
using GrapeCity.Enterprise.Data.DataEngine.Datasets;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.QueryDesign;
using Expression = GrapeCity.Enterprise.Data.DataEngine.Expressions.Expression;

namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing
{
    internal static class HierarchyImpl
    {
        public delegate IEnumerable<KeyValuePair<int, T>> LevelFn<T>(IEnumerable<T> items, Func<T, DataTree<Aggregate>.Scope> getScope);

        /// <summary>
        /// Returns null, meaning no outline, when the group is missing, has no parent expression,
        /// or its first group expression and its parent read the same aggregate.
        /// </summary>
        public static LevelFn<T> MakeFn<T>(Definitions.Group grp)
        {
            // Ensure we have a parent
            if (grp == null || grp.Parent.IsNullOrEmpty()) return null;

            var keyIdx=IndexOfAggregate(grp.GroupExpressions[0]);
            var parentIdx=IndexOfAggregate(grp.Parent);

            // If it's the same then ignore
            if (keyIdx==parentIdx)
                return null;

            // Create the outline fn
            return new LevelFn<T>((items, scope) =>
            {
                var keyfn = MakeKeyFn<T>(scope, keyIdx);
                var parentKeyFn = MakeKeyFn<T>(scope, parentIdx);

                return OrderByLevel(items, keyfn, parentKeyFn);
            });
        }

        static Func<T, Variant> MakeKeyFn<T>(Func<T, DataTree<Aggregate>.Scope> getScope, int fieldIndex)
        {
            return (x) => getScope(x).Values[fieldIndex].GetValue();
        }

        /// <summary>
        /// Accepts only an unqualified GetAggregate call, matched case-insensitively. Returns its
        /// first argument evaluated as a constant and converted with invariant culture; any other
        /// expression throws InvalidOperationException.
        /// </summary>
        static int IndexOfAggregate(ExpressionInfo expr)
        {
            var fnExpr = expr as FunctionExpressionInfo;

            if (fnExpr == null || fnExpr.Qualifier != null)
                throw new InvalidOperationException();

            if (!(string.Equals(fnExpr.MethodName,"GetAggregate",StringComparison.OrdinalIgnoreCase)))
                throw new InvalidOperationException();

            return Convert.ToInt32(fnExpr.Arguments[0].EvalConst(), System.Globalization.CultureInfo.InvariantCulture);
        }

        struct Item<TKey, TValue> where TKey : struct
        {
            public readonly TKey Key;
            public readonly TKey? ParentKey;
            public readonly TValue Data;
            public Item(TKey key, TKey? parentKey, TValue data) { Key = key; ParentKey = parentKey; Data = data; }
        }

        /// <summary>
        /// Turns each row reported by FindLoops into a root by dropping its parent key, so the walk
        /// down from the roots still reaches the rest of the cycle.
        /// </summary>
        static IEnumerable<Item<TKey, T>> BreakLoops<TKey, T>(IEnumerable<Item<TKey, T>> items) where TKey : struct
        {
            var arr = items.ToArray();
            var hs = FindLoops<TKey, T>(arr);
            for (int i = 0; i < arr.Length; i++)
            {
                if (hs.Contains(arr[i].Key))
                {
                    var item = arr[i];
                    arr[i] = new Item<TKey, T>(item.Key, null, item.Data);
                }
            }
            return arr;
        }

        /// <summary>
        /// Walks each row's parent chain; reaching a key already on the current path marks the
        /// row that closes the loop. Keys already walked in an earlier row stop the walk
        /// early, so each chain is followed about once. Duplicate keys throw in ToDictionary.
        /// </summary>
        static HashSet<TKey> FindLoops<TKey, T>(IEnumerable<Item<TKey, T>> items) where TKey : struct
        {
            var arIn = items.ToArray();
            var dict = arIn.ToDictionary(t => t.Key, t => t);
            var fullPaths = new HashSet<TKey?>();
            var res = new HashSet<TKey>();
            foreach (var item in arIn)
            {
                var it = item;
                var path = new HashSet<TKey?>() {it.Key};
                while (it.ParentKey != null && dict.ContainsKey(it.ParentKey.Value) && !fullPaths.Contains(it.ParentKey))
                {
                    // For A with parent B and B with parent A, the walk from A moves to B, finds A
                    // already on the path and records B. B then becomes a root with A as its
                    // child.
                    if (path.Contains(it.ParentKey))
                    {
                        res.Add(it.Key);
                        break;
                    }
                    it = dict[it.ParentKey.Value];
                    path.Add(it.Key);
                }

                foreach (var p in path)
                    fullPaths.Add(p);
            }
            return res;
        }

        /// <summary>
        /// ParentKey is filled from parentKeyFn for every row, so it can only be empty after
        /// BreakLoops. Zero or one rows are returned at level 0 without loop checks. Duplicate keys
        /// make ToDictionary throw.
        /// </summary>
        internal static IEnumerable<KeyValuePair<int, T>> OrderByLevel<T, TKey>(IEnumerable<T> items, Func<T, TKey> keyFn, Func<T, TKey> parentKeyFn) where TKey : struct
        {
            var arr = items.Select(t => new Item<TKey, T>(keyFn(t), parentKeyFn(t), t)).ToList();

            // Shortcut when we don't need it
            if (arr.Count <= 1)
            {
                return arr.Select(t => new KeyValuePair<int, T>(0, t.Data));
            }

            arr = BreakLoops(arr).ToList();
            // Children are grouped under their parent key in input order, which fixes the order of
            // siblings in the output.
            var kidmap = arr.GroupBy(t => t.ParentKey).Where(t => t.Key.HasValue).ToDictionary(t => t.Key.Value, t => t.ToList());
            var lookup=arr.ToDictionary(t => t.Key, t => t);

            return
                OrderByLevel(arr.Where(it => !it.ParentKey.HasValue || !lookup.ContainsKey(it.ParentKey.Value)), kidmap, 0);
        }

        /// <summary>
        /// Yields each row at the given level and then, recursively, all of its descendants one
        /// level deeper. The output is lazy, and nested iterators grow with the depth of the
        /// hierarchy. A row with no children gets a null list from Get, which the null check turns
        /// into an empty sequence.
        /// </summary>
        static IEnumerable<KeyValuePair<int,T>> OrderByLevel<T,TKey>(this IEnumerable<Item<TKey, T>> items, IDictionary<TKey, List<Item<TKey, T>>> kidmap, int level) where TKey : struct
        {
            foreach (var item in items ?? Enumerable.Empty<Item<TKey,T>>())
            {
                yield return new KeyValuePair<int, T>(level, item.Data);

                var kids = Get(kidmap, item.Key);

                foreach (var x in OrderByLevel(kids, kidmap, level + 1))
                {
                    yield return x;
                }
            }
        }

        static T Get<TKey,T>(IDictionary<TKey,T> map, TKey key)
        {
            T res;
            return map.TryGetValue(key, out res) ? res : default(T);
        }
    }
}
