/*
 * Builds filter functions over sequences of execution contexts from filter definitions, and
 * applies them to a data set's records. Each filter's expression and values are compiled into one
 * evaluator whose result array feeds either a comparison predicate or a top/bottom ranking.
 * Several filters are chained so that each one narrows what the previous one kept. Region filters
 * whose data set differs from the parent's evaluate their values in the parent query context, and
 * a lookup index is used when every filter is a single-value equality.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using GrapeCity.Enterprise.Data.VisualBasicReplacement;

namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing
{
	internal static class Filters
	{
		public enum Scope
		{
			DataSet,
			DataRegion,
			Group
		}

		/// <summary>
		/// Returns the evaluated values for one scope. For a filter, element 0 is the filter
		/// expression and the filter's values follow in order.
		/// </summary>
		public delegate Variant[] EvalFn<in T>(T scope);

		/// <summary>
		/// Wraps each record in its own single-record context so the filter judges records one at a
		/// time. It then rebuilds a record set from the first record of each surviving context. A
		/// null filter returns the input unchanged.
		/// </summary>
		public static ExecutionContext Apply(ExecutionContext data, FilterFn<ExecutionContext> filter)
		{
			if (filter == null)
				return data;
			var results = filter(data.Data.Records.Select(rec => data.MakeContext(new RecordSet(new[] { rec }, null), null)));
			return data.MakeContext(new RecordSet(results.Select(m => m.Data.Records.First()), null), null);
		}

		/// <summary>
		/// Returns null rather than the pass-through Empty when there are no filters, so callers
		/// must check for null. Aggregate functions are rejected before anything is compiled.
		/// </summary>
		public static FilterFn<ExecutionContext> MakeRegionFilter(Definitions.Region def, Definitions.DataSet dataSet = null, Definitions.DataSet parentDataSet = null)
		{
			if (def == null || def.Filters == null || def.Filters.Length == 0)
				return null;
			Validate(def.Filters, Scope.DataRegion);
			// The object casts force a reference comparison. Two distinct data sets send the
			// region down the parent-aware indexed path.
			if (parentDataSet != null && dataSet != null && (object)parentDataSet != (object)dataSet)
				return MakeIndexedFilter(def, dataSet, parentDataSet);

			return Make(
				def.Filters,
				f => MakeFieldsFn(f, Definitions.Content.Empty, dataSet)
			);
		}

		public static FilterFn<ExecutionContext> MakeGroupFilter(Definitions.Group def, Definitions.Content content,
			Definitions.DataSet dataSet = null)
		{
			if (def == null || def.Filters.Length == 0)
				return Empty;
			return MakeGroupFilter(def.Filters, content, dataSet);
		}

		public static FilterFn<ExecutionContext> MakeGroupFilter(Definitions.Filter[] filter, Definitions.Content content,
			Definitions.DataSet dataSet = null)
		{
			if (filter == null || filter.Length == 0)
				return Empty;
			return Make(
				filter,
				f => MakeFieldsFn(f, content, dataSet)
			);
		}

		/// <summary>
		/// Identity filter that keeps every member. It is returned when there is nothing to filter,
		/// so callers can apply the result without a null check.
		/// </summary>
		public static IEnumerable<T> Empty<T>(IEnumerable<T> members)
		{
			return members;
		}

		/// <summary>
		/// Compiles each expression once against the data set's compile context. The returned
		/// function evaluates them in order, so result index i belongs to fields[i].
		/// </summary>
		public static EvalFn<ExecutionContext> MakeFieldsFn(ExpressionInfo[] fields, Definitions.Content content, Definitions.DataSet dataSet)
		{
			var cc = EvalEx.MakeCompileContext(dataSet);
			var fns = fields.Select(f => Eval.Compile(f, cc)).ToArray();
			return ctx => fns.Select(fn => fn(ctx)).ToArray();
		}

		/// <summary>
		/// Several filters are chained with Aggregate, so they act as a logical AND. For example,
		/// if A keeps {1,2} of {1,2,3}, then B sees only {1,2}. A TopN placed after another filter
		/// ranks only the survivors.
		/// </summary>
		public static FilterFn<T> Make<T>(Definitions.Filter[] filters, Func<ExpressionInfo[], EvalFn<T>> compile,
			Func<ExpressionInfo[], EvalFn<T>> compileRight = null)
		{
			if (filters == null || filters.Length == 0)
				return Empty;
			if (filters.Length == 1)
				return Make(filters[0], compile, compileRight);
			var fns = filters.Select(filter => Make(filter, compile, compileRight)).ToArray();
			return members => fns.Aggregate(members, (current, fn) => fn(current));
		}

		/// <summary>
		/// compileRight defaults to compileLeft, so expression and values share one context unless
		/// a caller supplies a parent-context compiler. Concatenating left then right gives
		/// predicates args[0] as the tested value and args[1..] as the operands.
		/// </summary>
		private static FilterFn<T> Make<T>(Definitions.Filter filter, Func<ExpressionInfo[], EvalFn<T>> compileLeft, Func<ExpressionInfo[], EvalFn<T>> compileRight)
		{
			if (compileRight == null)
				compileRight = compileLeft;
			var evalLeft = compileLeft(new[] { filter.Expression });
			var evalRight = compileRight(filter.Values);
			EvalFn<T> evaluator = ctx => evalLeft(ctx).Concat(evalRight(ctx)).ToArray();
			return Safe(Make(filter.Operator, evaluator));
		}

		/// <summary>
		/// Wraps a whole filter. An exception raised while calling fn turns its result into an
		/// empty sequence.
		/// </summary>
		private static FilterFn<T> Safe<T>(FilterFn<T> fn)
		{
			return members =>
			{
				try
				{
					return fn(members);
				}
				catch
				{
					//Consider all errors as failed filter
					return Enumerable.Empty<T>();
				}
			};
		}

		private static FilterFn<T> Make<T>(Definitions.FilterOperator op, EvalFn<T> eval)
		{
			switch (op)
			{
				case Definitions.FilterOperator.Equal:
				case Definitions.FilterOperator.Like:
				case Definitions.FilterOperator.NotEqual:
				case Definitions.FilterOperator.GreaterThan:
				case Definitions.FilterOperator.GreaterThanOrEqual:
				case Definitions.FilterOperator.LessThan:
				case Definitions.FilterOperator.LessThanOrEqual:
				case Definitions.FilterOperator.In:
				case Definitions.FilterOperator.Between:
				case Definitions.FilterOperator.NotBetween:
				case Definitions.FilterOperator.NotLike:
				case Definitions.FilterOperator.BetweenExclusive:
					{
						// Each member is evaluated once and kept when the predicate holds. The
						// predicate is wrapped so that a throwing comparison rejects only that
						// member. Work is deferred until the result is enumerated.
						var predicate = Safe(MakePredicate(op));

						return members =>
							   members
								   .Select(member => new { member, args = eval(member) })
								   .Where(b => predicate(b.args))
								   .Select(b => b.member);
					}

				// The percent flag makes the second value a percentage of the member count instead
				// of an absolute count.
				case Definitions.FilterOperator.TopN:
					return members => members.TopN(eval, false);
				case Definitions.FilterOperator.BottomN:
					return members => members.BottomN(eval, false);
				case Definitions.FilterOperator.TopPercent:
					return members => members.TopN(eval, true);
				case Definitions.FilterOperator.BottomPercent:
					return members => members.BottomN(eval, true);
				default:
					// Unknown operators fail when the filter is built, not when it is applied.
					throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Turns any exception from a predicate into false, meaning the member is rejected.
		/// </summary>
		private static Func<Variant[], bool> Safe(Func<Variant[], bool> fn)
		{
			return args =>
			{
				try
				{
					return fn(args);
				}
				catch (Exception)
				{
					return false;
				}
			};
		}

		private static Func<Variant[], bool> MakePredicate(Definitions.FilterOperator op)
		{
			switch (op)
			{
				case Definitions.FilterOperator.Equal:
					return args => args[0] == args[1];
				case Definitions.FilterOperator.NotEqual:
					// Unlike the other comparisons, an exception here counts as "not equal", so
					// the member is kept rather than rejected.
					return args =>
					{
						try
						{
							return args[0] != args[1];
						}
						catch
						{
							return true;
						}
					};
				case Definitions.FilterOperator.GreaterThan:
					return args => args[0] > args[1];
				case Definitions.FilterOperator.GreaterThanOrEqual:
					return args => args[0] >= args[1];
				case Definitions.FilterOperator.LessThan:
					return args => args[0] < args[1];
				case Definitions.FilterOperator.LessThanOrEqual:
					return args => args[0] <= args[1];
				case Definitions.FilterOperator.Like:
					return args =>
					{
						// Both operands are converted to strings and matched using the text
						// comparison method.
						return StringType.StrLike(args[0].ToString(), args[1].ToString(), GrapeCity.Enterprise.Data.VisualBasicReplacement.CompareMethod.Text);
					};
				case Definitions.FilterOperator.NotLike:
					return args =>
					{
						return !StringType.StrLike(args[0].ToString(), args[1].ToString(), GrapeCity.Enterprise.Data.VisualBasicReplacement.CompareMethod.Text);
					};
				// Candidates after args[0] are flattened, so one value holding a collection
				// contributes each of its elements. A candidate whose comparison throws just
				// counts as no match.
				case Definitions.FilterOperator.In:
					return args =>
					{
						var val = args[0];
						return args.Skip(1).Flatten().Any(t =>
						{
							try
							{
								return t == val;
							}
							catch
							{
								return false;
							}
						});
					};
				case Definitions.FilterOperator.Between:
					return args =>
					{
						var val = args[0];
						// Inclusive at both ends. A value of 5 with bounds 1 and 5 passes here but
						// fails BetweenExclusive.
						return val >= args[1] && val <= args[2];
					};
				case Definitions.FilterOperator.NotBetween:
					return args =>
					{
						var val = args[0];
						// Negation of Between: true when the value is below the lower bound or
						// above the upper bound.
						return !(val >= args[1]) || !(val <= args[2]);
					};
				case Definitions.FilterOperator.BetweenExclusive:
					return args =>
					{
						var val = args[0];
						return val > args[1] && val < args[2];
					};
				default:
					throw new NotSupportedException();
			}
		}

		/// <summary>
		/// An Object-typed Variant whose object is IEnumerable expands into its elements, each
		/// wrapped through Variant.FromObject. Every other Variant passes through as a single item.
		/// </summary>
		private static IEnumerable<Variant> Flatten(this IEnumerable<Variant> values)
		{
			return values.Select(v => new { v, seq = v.Type == VariantType.Object ? v.ToObject() as IEnumerable : null })
									 .Select(b => new
												  {
													  b,
													  vals = b.seq != null ? b.seq.Cast<object>().Select(Variant.FromObject) : new[] { b.v }
												  })
									 .SelectMany(b => b.vals, (b, t) => t);
		}

		private static IEnumerable<T> TopN<T>(this IEnumerable<T> set, EvalFn<T> selector, bool percent)
		{
			return set.CapacityFilter(selector, true, percent);
		}

		private static IEnumerable<T> BottomN<T>(this IEnumerable<T> set, EvalFn<T> selector, bool percent)
		{
			return set.CapacityFilter(selector, false, percent);
		}

		/// <summary>
		/// Orders Variant keys for the bounded SortedList in CapacityFilter. Descending inverts the
		/// sign of the comparison.
		/// </summary>
		private class VariantComparer : IComparer<Variant>
		{
			private readonly bool _descending;

			private VariantComparer(bool descending)
			{
				_descending = descending;
			}

			public static readonly IComparer<Variant> Ascending = new VariantComparer(false);
			public static readonly IComparer<Variant> Descending = new VariantComparer(true);

			public int Compare(Variant x, Variant y)
			{
				var result = x.CompareTo(y);
				// Never returning 0 lets SortedList.Add accept duplicate keys, which would
				// otherwise throw. Only Add and RemoveAt are used, so lookup by key is never
				// needed.
				if (result == 0)
					return -1;
				return !_descending ? result : result > 0 ? -1 : 1;
			}
		}

		/// <summary>
		/// Keeps at most capacity members with the highest keys (top) or lowest keys (bottom). Each
		/// member is inserted into a sorted list, and the worst-ranked entry at the end is dropped
		/// whenever the count exceeds capacity. The survivors are returned in their original input
		/// order, using the stored index.
		/// </summary>
		private static IEnumerable<T> CapacityFilter<T>(this IEnumerable<T> set, EvalFn<T> selector, bool top, bool percent)
		{
			var filteredValues = new SortedList<Variant, OrderedItem<T>>(
				top ? VariantComparer.Descending : VariantComparer.Ascending);
			var itemIndex = 0;
			var capacity = 0L;
			var readCapacity = true;
			long count = 0;
			if (percent)
			{
				// The sequence is materialized so the count is known before capacity is computed
				// and the set is not enumerated twice.
				var list = set.ToList();
				count = list.Count;
				set = list;
			}

			foreach (var member in set)
			{
				var keyValue = selector(member);
				// Capacity is read only from the first member's args[1]. A capacity of zero or
				// less returns nothing.
				if (readCapacity)
				{
					if (percent)
						capacity = Convert.ToInt64((decimal)keyValue[1] * (decimal)count / 100);
					else
						capacity = (long)keyValue[1];
					if (capacity <= 0)
						return Enumerable.Empty<T>();
					readCapacity = false;
				}
				var key = keyValue[0];
				filteredValues.Add(key, new OrderedItem<T>(itemIndex++, member));
				if (filteredValues.Count > capacity)
					filteredValues.RemoveAt(filteredValues.Count - 1);
			}
			return filteredValues.Values.OrderBy(it => it.Index).Select(it => it.Item);
		}

		/// <summary>
		/// Arrays are equal when their elements are equal in sequence. The hash XORs at most the
		/// first three elements, so arrays that differ only later share a bucket but still compare
		/// correctly.
		/// </summary>
		private class ArrayComparer<T> : IEqualityComparer<T[]>
		{
			public bool Equals(T[] x, T[] y)
			{
				return x.SequenceEqual(y);
			}

			public int GetHashCode(T[] obj)
			{
				if (obj.Length == 0)
					return 0;
				if (obj.Length == 1)
					return obj[0].GetHashCode();
				if (obj.Length == 2)
					return obj[0].GetHashCode() ^ obj[1].GetHashCode();
				return obj[0].GetHashCode() ^ obj[1].GetHashCode() ^ obj[2].GetHashCode();
			}
		}

		/// <summary>
		/// The fast path applies when every filter is Equal with exactly one value. Otherwise the
		/// general chain is used, with the value side evaluated in each member's parent query
		/// context.
		/// </summary>
		private static FilterFn<ExecutionContext> MakeIndexedFilter(Definitions.Region def, Definitions.DataSet dataSet, Definitions.DataSet parentDataSet)
		{
			if (def.Filters.Any())
			{
				if (def.Filters.All(x => x.Operator == Definitions.FilterOperator.Equal && x.Values.Length == 1))
				{

					// A one-element array serves as a mutable slot captured by the closure. The
					// index is built on the first call and then reused by every later call of the
					// returned filter.
					var mem = new Dictionary<Variant[], List<ExecutionContext>>[] { null };
					var fieldsFns = MakeFieldsFn(def.Filters.Select(x => x.Expression).ToArray(), Definitions.Content.Empty, dataSet);
					var valueExprsFns = MakeFieldsFn(def.Filters.Select(x => x.Values[0]).ToArray(), Definitions.Content.Empty, parentDataSet);
					return members =>
					{
						var index = mem[0] ?? (mem[0] = CreateIndex(members, fieldsFns));
						// Returning here also keeps First() from running on an empty member set.
						if (index.Count == 0)
							return Enumerable.Empty<ExecutionContext>();
						// The parent's value expressions, evaluated in the first member's parent
						// context, form the lookup key compared against each member's field
						// values.
						var ctxExprs = valueExprsFns(members.First().ParentQueryContext);
						List<ExecutionContext> val;
						return index.TryGetValue(ctxExprs, out val) ? val : Enumerable.Empty<ExecutionContext>();
					};
				}
			}
			return Make(
				def.Filters,
				f => MakeFieldsFn(f, Definitions.Content.Empty, dataSet),
					infos =>
					{
						var fns = MakeFieldsFn(infos, Definitions.Content.Empty, parentDataSet);
						return new EvalFn<ExecutionContext>(scope => fns(scope.ParentQueryContext));
					}
				);
		}

		/// <summary>
		/// Groups members by their evaluated key arrays. Members keep their input order within each
		/// list.
		/// </summary>
		private static Dictionary<Variant[], List<ExecutionContext>> CreateIndex(IEnumerable<ExecutionContext> members,
			EvalFn<ExecutionContext> indexExprs)
		{
			var dict = new Dictionary<Variant[], List<ExecutionContext>>(new ArrayComparer<Variant>());
			foreach (var member in members)
			{
				var ctxExprs = indexExprs(member);
				List<ExecutionContext> values;
				if (dict.TryGetValue(ctxExprs, out values))
					values.Add(member);
				else
					dict.Add(ctxExprs, new List<ExecutionContext> { member });
			}
			return dict;
		}

		/// <summary>
		/// DataSet and DataRegion scopes reject filters flagged by IsInvalidForRegion, while Group
		/// scope uses IsInvalidForGroup. An undefined scope value throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public static void Validate(IEnumerable<Definitions.Filter> filters, Scope scope)
		{
			switch (scope)
			{
				case Scope.DataSet:
				case Scope.DataRegion:
					{
						if (filters.Any(f => f.IsInvalidForRegion()))
							throw new InvalidDefinitionException(
								string.Format("Aggregate functions cannot be used in {0} filters.",
													scope == Scope.DataSet ? "data set" : "data region"));
						break;
					}
				case Scope.Group:
					{
						if (filters.Any(f => f.IsInvalidForGroup()))
							throw new InvalidDefinitionException("Invalid expressions used in group filters.");
						break;
					}
				default:
					throw new ArgumentOutOfRangeException("scope");
			}
		}
	}
}
