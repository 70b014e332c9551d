/*
 * Sorts arrays of data tree scopes, or of tablix members by their header scope, by one or more
 * aggregate values. Each sort key names a position in the scope's Values and a direction. Apply
 * builds one value array per item and orders the items by comparing those arrays with a
 * direction-aware comparer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
using Expression = GrapeCity.Enterprise.Data.DataEngine.Expressions.Expression;

namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing
{
    internal struct DataTreeSort
    {
        public readonly string SortExpressionScope;
        public readonly int FieldIndex;
        public readonly Definitions.SortDirection Direction;

        public DataTreeSort(string sortExpressionScope, int fieldIndex, Definitions.SortDirection direction)
        {
            SortExpressionScope = sortExpressionScope;
            FieldIndex = fieldIndex;
            Direction = direction;
        }

        /// <summary>
        /// Returns the input array itself when there are no sort keys. OrderBy is stable, so items
        /// whose key arrays compare equal keep their input order.
        /// </summary>
        public static T[] Apply<T>(T[] items, DataTreeSort[] sort, Func<T, DataTree<Aggregate>.Scope> getItem)
        {
            if (sort == null || sort.Length == 0)
                return items;

            var comparer = new SortingImpl.Comparer(i => sort[i].Direction);

            var sorted = items
                .OrderBy(g => sort.Select(t => getItem(g).Values[t.FieldIndex].GetValue()).ToArray(), comparer)
                .ToArray();

            return sorted;
        }

        public static DataTree<Aggregate>.Scope[] Apply(DataTree<Aggregate>.Scope[] groups, DataTreeSort[] sort)
        {
            return Apply(groups, sort, (g)=>g);
        }

        public static DataTree<Aggregate>.TablixMember[] Apply(DataTree<Aggregate>.TablixMember[] members, DataTreeSort[] sort)
        {
            return Apply(members, sort, m=>m.Header);
        }
    }
}
