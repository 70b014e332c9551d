/*
 * Turns sort definitions into functions that reorder a sequence, and applies such a function to
 * the records of an execution context. One sort with no group content is compiled into a single
 * key ordered by Variant.Comparer. Several sorts, or any group content, become one array of keys
 * per member, ordered by the nested Comparer. Apply wraps each record in its own context so the
 * sort can evaluate expressions against it, then unwraps and renumbers the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation.Eval;
using Eval = GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation.Eval;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;


namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing
{
	internal static class SortingImpl
	{
		public static ExecutionContext Apply(ExecutionContext data, SortFn<ExecutionContext> sort)
		{
			if (sort == null) return data;
			// Each record becomes a one-record context for evaluation; after sorting, First takes
			// that single record back out.
			var res = sort(data.Data.Records.Select(rec => data.MakeContext(new RecordSet(new[] { rec })))).Select(m => m.Data.Records.First());
			// Records are rebuilt with their position in the sorted order, starting at 0, as the
			// first constructor argument.
			return data.MakeContext(new RecordSet(res.Select((r, i) => new Record(i, r)).Memoize()));
		}

		/// <summary>
		/// Takes multiple sort expresssions and converts them into the sink function
		/// which can be applied to the collection
		/// </summary>
		/// <param name="sort">Visitor.SortDefinitions.</param>
		public static SortFn<ExecutionContext> MakeFn(IList<DataDefinitions.Sort> sort, DataDefinitions.Content groupContent = null, DataDefinitions.DataSet dataSet = null)
		{
			if (sort == null || sort.Count == 0) return NoSort;
			if (groupContent == null) groupContent = DataDefinitions.Content.Empty;
			if (sort.Count == 1 && groupContent.IsEmpty) return MakeFn(sort[0], dataSet);

			var evalFns = sort.Select(s => s.Expression).ToArray();
			return MakeFn(sort, Filters.MakeFieldsFn(evalFns, groupContent, dataSet));
		}

		public static SortFn<T> MakeFn<T>(IList<DataDefinitions.Sort> sort, Filters.EvalFn<T> eval)
		{
			if (sort == null || sort.Count == 0) return NoSort;

			return members => members.OrderBy(t => eval(t), new Comparer(i => sort[i].Direction));
		}

		private static SortFn<ExecutionContext> MakeFn(DataDefinitions.Sort sort, DataDefinitions.DataSet dataSet = null)
		{
			var compileCtx = EvalEx.MakeCompileContext(dataSet);
			EvalFn eval = Eval.Compile(sort.Expression, compileCtx);
			return MakeFn<ExecutionContext>(sort, ctx => eval(ctx));
		}

		private static SortFn<T> MakeFn<T>(DataDefinitions.Sort sort, Func<T, Variant> eval)
		{

			// The direction is checked when the function is built, so an unknown direction throws
			// here rather than during sorting.
			switch (sort.Direction)
			{
				case DataDefinitions.SortDirection.Ascending:
					return members => members.OrderBy(eval, Variant.Comparer);
				case DataDefinitions.SortDirection.Descending:
					return members => members.OrderByDescending(eval, Variant.Comparer);
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		private static IEnumerable<T> NoSort<T>(IEnumerable<T> members)
		{
			return members;
		}

		public sealed class Comparer : IComparer<Variant[]>
		{
			private readonly Func<int, DataDefinitions.SortDirection> _getDirection;

			public Comparer(Func<int, DataDefinitions.SortDirection> getDirection)
			{
				_getDirection = getDirection;
			}
			/// <summary>
			/// Keys are compared position by position, and the first difference decides, negated
			/// when that position's sort is descending. For example, with [Ascending, Descending],
			/// x {1, "b"} and y {1, "a"} tie at position 0. At position 1, "b" against "a" is
			/// positive, which is flipped to negative, so x sorts first.
			/// </summary>
			public int Compare(Variant[] x, Variant[] y)
			{
				for (var i = 0; i < x.Length; i++)
				{
					var cmp = x[i].CompareTo(y[i]);
					if (cmp != 0)
					{
						if (_getDirection(i) == DataDefinitions.SortDirection.Descending) cmp *= -1;
						return cmp;
					}
				}
				return 0;
			}
		}
	}
}
