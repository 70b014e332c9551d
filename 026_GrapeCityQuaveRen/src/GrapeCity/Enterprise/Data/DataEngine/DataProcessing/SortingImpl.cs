/*
 * Turns sort definitions into sort functions and applies them to the records of an execution
 * context. A single key without group content is compiled and ordered directly with
 * Variant.Comparer. Several keys are evaluated together into a Variant array and ordered with
 * Comparer, which takes each key's direction by position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing
{
	internal static class SortingImpl
	{
		public static ExecutionContext Apply(ExecutionContext data, SortFn<ExecutionContext> sort)
		{
			if (sort == null)
			{
				return data;
			}
			// Each record is wrapped in a one-record context so that sort expressions evaluate
			// against that record alone; the record is unwrapped after ordering.
			var l = sort(data.Data.Records.Select(rec => data.MakeContext(new RecordSet(new[] { rec }, null)))).Select(m => m.Data.Records.First());
			// Records are renumbered 0, 1, 2 and so on in their sorted order.
			return data.MakeContext(new RecordSet(l.Select((r, i) => new Record(i, r)).Memoize(), null));
		}

		public static SortFn<ExecutionContext> MakeFn(IList<Definitions.Sort> sort, Definitions.Content groupContent = null, Definitions.DataSet dataSet = null)
		{
			if (sort == null || sort.Count == 0)
			{
				return NoSort;
			}
			if (groupContent == null)
			{
				groupContent = Definitions.Content.Empty;
			}

			// Group content forces the multi-key path even when there is one sort key.
			if (sort.Count == 1 && groupContent.IsEmpty)
			{
				return MakeFn(sort[0], dataSet);
			}
			var fields = sort.Select(s => s.Expression).ToArray();

			return MakeFn(sort, Filters.MakeFieldsFn(fields, groupContent, dataSet));
		}
		public static SortFn<T> MakeFn<T>(IList<Definitions.Sort> sort, Filters.EvalFn<T> eval)
		{
			if (sort == null || sort.Count == 0)
			{
				return NoSort;
			}

			return members =>
			{
				// Direction is looked up by key position, so the evaluated array must follow the
				// order of the sort list.
				var comparer = new Comparer(i => sort[i].Direction);
				return members.OrderBy(t => eval(t), comparer);
			};
		}



		private static SortFn<ExecutionContext> MakeFn(Definitions.Sort sort, Definitions.DataSet dataSet = null)
		{
			var context = EvalEx.MakeCompileContext(dataSet);
			var eval = ExpressionEvaluation.Eval.Compile(sort.Expression, context);
			return MakeFn<ExecutionContext>(sort, ctx => eval(ctx));
		}

		private static SortFn<T> MakeFn<T>(Definitions.Sort sort, Func<T, Variant> eval)
		{
			switch (sort.Direction)
			{
				case Definitions.SortDirection.Ascending:
					return members => members.OrderBy(eval, Variant.Comparer);
				case Definitions.SortDirection.Descending:
					return members => members.OrderByDescending(eval, Variant.Comparer);
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		private static IEnumerable<T> NoSort<T>(IEnumerable<T> members) => members;

		public sealed class Comparer : IComparer<Variant[]>
		{
			private readonly Func<int, Definitions.SortDirection> _getDirection;

			public Comparer(Func<int, Definitions.SortDirection> getDirection)
			{
				_getDirection = getDirection;
			}

			/// <summary>
			/// The first unequal key decides, negated for descending. With x = [1, "b"], y = [1,
			/// "a"] and directions Ascending, Descending, key 0 ties and key 1 compares positive,
			/// which becomes negative, so x sorts first. y must have at least as many elements as
			/// x.
			/// </summary>
			public int Compare(Variant[] x, Variant[] y)
			{
				for (var i = 0; i < x.Length; i++)
				{
					var com = x[i].CompareTo(y[i]);
					if (com == 0)
						continue;
					if (_getDirection(i) == Definitions.SortDirection.Descending)
						return com * -1;
					return com;
				}

				return 0;
			}
		}
	}
}
