/*
 * Sorts arrays of data-tree scopes or tablix members by one or more stored aggregate values, each
 * with its own direction. Each item's key is the array of values read from its scope at the listed
 * field indexes. A comparer that gets each position's direction compares these keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.Aggregates;

namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing
{
	internal struct DataTreeSort
	{
		public readonly string SortExpressionScope;
		public readonly int FieldIndex;
		public readonly Def.SortDirection Direction;

		public DataTreeSort(string sortExpressionScope, int fieldIndex, Def.SortDirection direction)
		{
			SortExpressionScope = sortExpressionScope;
			FieldIndex = fieldIndex;
			Direction = direction;
		}

		public static T[] Apply<T>(T[] items, DataTreeSort[] sort, Func<T, DataTree<Aggregate>.Scope> getItem)
		{
			// With no sort keys the input array itself is returned, not a copy.
			if (sort == null || sort.Length == 0)
				return items;

			var comparer = new SortingImpl.Comparer(i => sort[i].Direction);
			// OrderBy is stable, so items with equal keys keep their input order.
			return items.OrderBy(g => sort.Select(t => getItem(g).Values[t.FieldIndex].GetValue()).ToArray(), comparer).ToArray();
		}

		public static DataTree<Aggregate>.Scope[] Apply(DataTree<Aggregate>.Scope[] groups, DataTreeSort[] sort)
		{
			return Apply(groups, sort, g => g);
		}

		public static DataTree<Aggregate>.TablixMember[] Apply(DataTree<Aggregate>.TablixMember[] members, DataTreeSort[] sort)
		{
			return Apply(members, sort, m => m.Header);
		}
	}
}
