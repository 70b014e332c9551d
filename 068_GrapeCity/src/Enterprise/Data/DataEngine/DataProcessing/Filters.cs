/*
 * Builds and runs row filters for data sets, data regions and groups. Each filter definition is
 * compiled into a function over a sequence of execution contexts. Its expression is evaluated per
 * member, and the filter values are appended after it. The combined argument array then feeds
 * either a comparison predicate or a top/bottom capacity selection. Several filters are chained so
 * each narrows the previous result. Region filters whose values come from a different parent data
 * set are handled separately: pure single-value equality filters use a lookup index built once,
 * and any other filter evaluates its values in the parent query context.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using GrapeCity.Enterprise.Data.VisualBasicReplacement;
using StringType = Microsoft.VisualBasic.CompilerServices.StringType;
using CompareMethod = Microsoft.VisualBasic.CompareMethod;
using Eval = GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation.Eval;

namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing
{
    internal static class Filters
    {
        /// <summary>
        /// Wraps every record in its own single-record context so the filter can evaluate
        /// expressions per row. It then takes the record back out of each surviving context and
        /// rebuilds one context over the kept records. A null filter means the data passes through
        /// unchanged.
        /// </summary>
        public static ExecutionContext Apply(ExecutionContext data, FilterFn<ExecutionContext> filter)
        {
            if (filter == null)
                return data;

            var records = filter(data.Data.Records.Select(rec => data.MakeContext(new RecordSet(new[] { rec }))))
                .Select(m => m.Data.Records.First());

            return data.MakeContext(new RecordSet(records));
        }

        /// <summary>
        /// Returns null rather than the identity filter when there is nothing to filter, which
        /// Apply treats as pass-through. Validation runs before any compiling, so aggregate use
        /// fails early with InvalidDefinitionException.
        /// </summary>
        public static FilterFn<ExecutionContext> MakeRegionFilter(DataDefinitions.Region def, DataDefinitions.DataSet dataSet = null, DataDefinitions.DataSet parentDataSet = null)
        {
            if (def == null || (def.Filters == null || (def.Filters.Length == 0)))
                return null;

            Validate(def.Filters, Scope.DataRegion);

            // A distinct parent data set means filter values must be evaluated against the parent
            // row rather than the current one.
            if (parentDataSet != null && dataSet != null && parentDataSet != dataSet)
                return MakeIndexedFilter(def, dataSet, parentDataSet);

            return Make(def.Filters, 
                f => MakeFieldsFn(f, DataDefinitions.Content.Empty, dataSet) );
        }

        public static FilterFn<ExecutionContext> MakeGroupFilter(DataDefinitions.Group def, DataDefinitions.Content content, DataDefinitions.DataSet dataSet = null)
        {
            // Unlike the region variant, this yields the identity filter Empty instead of null.
            if (def == null || (0 == def.Filters.Length))
                return Empty;

            return MakeGroupFilter(def.Filters, content, dataSet);
        }

        public static FilterFn<ExecutionContext> MakeGroupFilter(DataDefinitions.Filter[] filter, DataDefinitions.Content content, DataDefinitions.DataSet dataSet = null)
        {
            if (filter == null || 0 == filter.Length)
                return Empty;

            return Make(filter,
                f => MakeFieldsFn(f, content, dataSet));
        }

        /// <summary>
        /// Keys never compare as equal: a tie returns -1. SortedList.Add therefore never rejects
        /// duplicate values, and tied items are each kept as separate entries.
        /// </summary>
        private class VariantComparer : IComparer<Variant>
        {
            public static readonly IComparer<Variant> Ascending = new VariantComparer(false);

            public static readonly IComparer<Variant> Descending = new VariantComparer(true);

            private readonly bool _descending;

            private VariantComparer(bool descending)
            {
                _descending = descending;
            }

            public int Compare(Variant x, Variant y)
            {
                var res = x.CompareTo(y);

                if (res == 0)
                {
                    return -1;
                }

                if (!_descending)
                {
                    return res;
                }

                if (res > 0)
                {
                    return -1;
                }

                return 1;
            }
        }

        /// <summary>
        /// Lets Variant arrays act as dictionary keys by value. Arrays that are SequenceEqual
        /// always hash alike, since the hash uses only their first elements, up to three of them.
        /// </summary>
        private class ArrayComparer<T> : IEqualityComparer<T[]>
        {
            public bool Equals(T[] x, T[] y)
            {
                return x.SequenceEqual(y);
            }

            public int GetHashCode(T[] obj)
            {
                switch (obj.Length)
                {
                    case 0:
                        return 0;
                    case 1:
                        return obj[0].GetHashCode();
                    case 2:
                        return obj[0].GetHashCode() ^ obj[1].GetHashCode();
                    default:
                        // Not ideal but works for short arrays.
                        return obj[0].GetHashCode() ^ obj[1].GetHashCode() ^ obj[2].GetHashCode();
                }
            }
        }

        /// <summary>
        /// Identity filter that returns its input unchanged; used where no filters are defined.
        /// </summary>
        public static IEnumerable<T> Empty<T>(IEnumerable<T> members)
        {
            return members; 
        }

        public delegate Variant[] EvalFn<in T>(T scope);

        /// <summary>
        /// Compiles each expression once against the data set's compile context. The returned
        /// function then evaluates all of them for a given context, keeping the input order in the
        /// result array.
        /// </summary>
        public static EvalFn<ExecutionContext> MakeFieldsFn(ExpressionInfo[] fields, DataDefinitions.Content content, DataDefinitions.DataSet dataSet)
        {
            var cc = EvalEx.MakeCompileContext(dataSet);
            var fns = fields.Select(f => Eval.Compile(f, cc)).ToArray();

            return ctx => fns.Select(fn => fn(ctx)).ToArray();
        }

        /// <summary>
        /// With several filters the result of each feeds the next through Aggregate, so a member
        /// must pass every filter (logical AND), in definition order.
        /// </summary>
        public static FilterFn<T> Make<T>(DataDefinitions.Filter[] filters, Func<ExpressionInfo[], EvalFn<T>> compile, Func<ExpressionInfo[], EvalFn<T>> compileRight = null)
        {
            if (filters == null || filters.Length == 0)
                return Empty;

            if (filters.Length == 1)
                return Make(filters[0], compile, compileRight);

            var fns = filters.Select(filter => Make(filter, compile, compileRight)).ToArray();

            return members => fns.Aggregate(members, (current, fn) => fn(current));
        }

        /// <summary>
        /// The evaluated argument array is laid out as [expression value, filter value 1, filter
        /// value 2, ...]. For Between with values 10 and 20 it is [x, 10, 20]. The right side uses
        /// compileLeft unless a separate compiler for the values is supplied, for example one
        /// evaluating in the parent context.
        /// </summary>
        private static FilterFn<T> Make<T>(DataDefinitions.Filter filter, Func<ExpressionInfo[], EvalFn<T>> compileLeft, Func<ExpressionInfo[], EvalFn<T>> compileRight)
        {
            if (compileRight == null)
                compileRight = compileLeft;

            var evalLeft = compileLeft(new[] { filter.Expression });
            var evalRight = compileRight(filter.Values);

            var eval = new EvalFn<T>(ctx => evalLeft(ctx).Concat(evalRight(ctx)).ToArray());

            return Safe(Make(filter.Op, eval));
        }

        /// <summary>
        /// If the filter call itself throws, the whole filter result becomes an empty sequence
        /// instead of propagating the exception.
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
                    return Enumerable.Empty<T>();
                }
            };
        }

        private static FilterFn<T> Make<T>(DataDefinitions.FilterOperator op, EvalFn<T> eval)
        {
            switch (op)
            {
                case DataDefinitions.FilterOperator.Equal:
                case DataDefinitions.FilterOperator.Like:
                case DataDefinitions.FilterOperator.NotEqual:
                case DataDefinitions.FilterOperator.GreaterThan:
                case DataDefinitions.FilterOperator.GreaterThanOrEqual:
                case DataDefinitions.FilterOperator.LessThan:
                case DataDefinitions.FilterOperator.LessThanOrEqual:
                case DataDefinitions.FilterOperator.In:
                case DataDefinitions.FilterOperator.Between:
                case DataDefinitions.FilterOperator.NotBetween:
                case DataDefinitions.FilterOperator.NotLike:
                case DataDefinitions.FilterOperator.BetweenExclusive:
                    // Each member is evaluated once and paired with its arguments, so the
                    // predicate and the final projection share one evaluation. A predicate that
                    // throws just drops that member.
                    var predicate = Safe(MakePredicate(op));
                    return members => members.Select(member => new { member, args = eval(member) })
                        .Where(a => predicate(a.args))
                        .Select(a => a.member);
                // Top/Bottom use args[0] as the ranking value and args[1] as the count or
                // percentage.
                case DataDefinitions.FilterOperator.TopN:
                    return members => members.TopN(eval, false);
                case DataDefinitions.FilterOperator.BottomN:
                    return members => members.BottomN(eval, false);
                case DataDefinitions.FilterOperator.TopPercent:
                    return members => members.TopN(eval, true);
                case DataDefinitions.FilterOperator.BottomPercent:
                    return members => members.BottomN(eval, true);
                default:
                    // Any operator not listed here has no filtering implementation and fails when
                    // the filter is built, not when it runs.
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Turns any exception from a comparison, such as incompatible Variant types, into false,
        /// so the member is excluded.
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

        private static Func<Variant[], bool> MakePredicate(DataDefinitions.FilterOperator op)
        {
            switch (op)
            {
                case DataDefinitions.FilterOperator.Equal:
                    return args => args[0] == args[1];
                case DataDefinitions.FilterOperator.NotEqual:
                    // Its own catch runs before the outer Safe wrapper, so values that cannot be
                    // compared count as not equal and the member is kept.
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
                case DataDefinitions.FilterOperator.GreaterThan:
                    return args => args[0] > args[1];
                case DataDefinitions.FilterOperator.GreaterThanOrEqual:
                    return args => args[0] >= args[1];
                case DataDefinitions.FilterOperator.LessThan:
                    return args => args[0] < args[1];
                case DataDefinitions.FilterOperator.LessThanOrEqual:
                    return args => args[0] <= args[1];
                case DataDefinitions.FilterOperator.Like:
                    // Uses the Visual Basic Like pattern syntax with CompareMethod.Text, so
                    // matching ignores letter case.
                    return args => StringType.StrLike(args[0].ToString(), args[1].ToString(), CompareMethod.Text);
                case DataDefinitions.FilterOperator.NotLike:
                    return args => !StringType.StrLike(args[0].ToString(), args[1].ToString(), CompareMethod.Text);
                // Candidates are all values after the first, flattened. With values 1 and a
                // collection holding 2 and 3, the member matches if it equals 1, 2 or 3. A
                // comparison that throws counts only as a non-match for that candidate.
                case DataDefinitions.FilterOperator.In:
                    return args =>
                    {
                        var val = args[0];
                        return args.Skip(1).Flatten()
                            .Any(t =>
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
                case DataDefinitions.FilterOperator.Between:
                    return args =>
                    {
                        var val = args[0];
                        return val >= args[1] && val <= args[2];
                    };
                case DataDefinitions.FilterOperator.NotBetween:
                    return args =>
                    {
                        var val = args[0];
                        // Written as the negation of each Between bound separately, so a value
                        // outside either bound passes.
                        return !(val >= args[1]) || !(val <= args[2]);
                    };
                case DataDefinitions.FilterOperator.BetweenExclusive:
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
        /// Expands any object-typed Variant wrapping an IEnumerable into one Variant per element.
        /// Every other value passes through as a single item.
        /// </summary>
        private static IEnumerable<Variant> Flatten(this IEnumerable<Variant> values)
        {
            return from v in values
                   let a = new { v, seq = v.Type == VariantType.Object ? v.ToObject() as IEnumerable : null }
                   from t in a.seq != null ? a.seq.Cast<object>().Select(Variant.FromObject) : new[] { a.v }
                   select t;
        }

        private static IEnumerable<T> TopN<T>(this IEnumerable<T> set, EvalFn<T> selector, bool percent)
        {
            return set.CapacityFilter(selector, top: true, percent: percent);
        }

        private static IEnumerable<T> BottomN<T>(this IEnumerable<T> set, EvalFn<T> selector, bool percent)
        {
            return set.CapacityFilter(selector, top: false, percent: percent);
        }

        /// <summary>
        /// Keeps a sorted window of at most filterValue entries while streaming through the set.
        /// Each time the window overflows, it drops the last entry, which is the smallest for top
        /// and the largest for bottom. Example TopN 2 over 5, 9, 7: the window goes [5], then
        /// [9,5], then [9,7,5] and is trimmed to [9,7]. The result is returned in original order as
        /// 9, 7.
        /// </summary>
        private static IEnumerable<T> CapacityFilter<T>(this IEnumerable<T> set, EvalFn<T> selector, bool top, bool percent)
        {
            var items = new SortedList<Variant, OrderedItem<T>>(top ? VariantComparer.Descending : VariantComparer.Ascending);
            int i = 0;
            long filterValue = 0;
            bool init = true;
            long totalCount = 0;
            // A percentage needs the total count first, so the input is materialised once and
            // reused for the pass below.
            if (percent)
            {
                var list = set.ToList();
                totalCount = list.Count;
                set = list;
            }
            foreach (var item in set)
            {
                var args = selector(item);
                // The limit is read only from the first member's arguments. An empty set never
                // enters this branch and yields an empty result.
                if (init)
                {
                    if (percent)
                    {
                        // Example: 25 percent of 10 rows gives 2.5. Convert.ToInt64 rounds
                        // decimals to the nearest even integer, so the limit becomes 2.
                        filterValue = Convert.ToInt64(((decimal)args[1]) * totalCount / 100);
                    }
                    else
                    {
                        filterValue = (long)args[1];
                    }
                    // A zero or negative limit filters out everything at once.
                    if (filterValue <= 0)
                    {
                        return Enumerable.Empty<T>();
                    }

                    init = false;
                }
                var val = args[0];
                // The running index records the arrival position, so the final OrderBy can restore
                // input order after the value-sorted selection.
                items.Add(val, new OrderedItem<T>(i++, item));
                if (items.Count > filterValue)
                {
                    items.RemoveAt(items.Count - 1);
                }
            }

            return items.Values.OrderBy(it => it.Index).Select(it => it.Item);
        }

        private static FilterFn<ExecutionContext> MakeIndexedFilter(DataDefinitions.Region def, DataDefinitions.DataSet dataSet, DataDefinitions.DataSet parentDataSet)
        {
            // The fast path applies only when every filter is Equal with exactly one value.
            // Matching then becomes a dictionary lookup of the child's filter expression values
            // keyed by the parent's values.
            if (def.Filters.Any() && def.Filters.All(x => x.Op == DataDefinitions.FilterOperator.Equal && x.Values.Length == 1))
            {
                // A one-element array serves as a mutable slot captured by the lambda. The index
                // is built from the members of the first call and reused for every later call of
                // this filter.
                var mem = new Dictionary<Variant[], List<ExecutionContext>>[1];

                var columnExprs = def.Filters.Select(x => x.Expression).ToArray();
                var columnFns = MakeFieldsFn(columnExprs, DataDefinitions.Content.Empty, dataSet);

                var valueExprs = def.Filters.Select(x => x.Values[0]).ToArray();
                var valueExprsFns = MakeFieldsFn(valueExprs, DataDefinitions.Content.Empty, parentDataSet);

                return members =>
                {
                    var index = mem[0] ?? (mem[0] = CreateIndex(members, columnFns));

                    if (index.Count == 0)
                        return Enumerable.Empty<ExecutionContext>();

                    // Parent values come from the parent query context of the first member. The
                    // earlier Count check ensures the index was not built from an empty set.
                    var parentValues = valueExprsFns(members.First().ParentQueryContext);

                    List<ExecutionContext> rows;
                    if (index.TryGetValue(parentValues, out rows))
                        return rows;

                    return Enumerable.Empty<ExecutionContext>();
                };
            }

            // Any other filter mix uses the general path. Left expressions are evaluated on the
            // child row, and filter values on the parent row through ParentQueryContext.
            return Make(def.Filters,
                f => MakeFieldsFn(f, DataDefinitions.Content.Empty, dataSet),
                infos =>
                {
                    var fns = MakeFieldsFn(infos, DataDefinitions.Content.Empty, parentDataSet);

                    return scope => fns(scope.ParentQueryContext);
                });
        }

        /// <summary>
        /// Groups members by the array of their evaluated filter expressions. Members with equal
        /// arrays share one list, in input order.
        /// </summary>
        private static Dictionary<Variant[], List<ExecutionContext>> CreateIndex(
            IEnumerable<ExecutionContext> members, EvalFn<ExecutionContext> indexExprs)
        {
            var res = new Dictionary<Variant[], List<ExecutionContext>>(new ArrayComparer<Variant>());
            foreach (var member in members)
            {
                var i = indexExprs(member);
                List<ExecutionContext> item;
                if (res.TryGetValue(i, out item))
                {
                    item.Add(member);
                    continue;
                }

                res.Add(i, new List<ExecutionContext> { member });
            }

            return res;
        }

        public enum Scope
        {
            DataSet,
            DataRegion,
            Group,
        }

        /// <summary>
        /// DataSet and DataRegion share the same aggregate check and differ only in the error
        /// wording. Group scope uses its own validity rule. Any other enum value throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static void Validate(IEnumerable<DataDefinitions.Filter> filters, Scope scope)
        {
            switch (scope)
            {
                case Scope.DataSet:
                case Scope.DataRegion:
                    if (filters.Any(f => f.IsInvalidForRegion()))
                    {
                        throw new InvalidDefinitionException(
                            string.Format(
                                "Aggregate functions cannot be used in {0} filters.",
                                scope == Scope.DataSet ? "data set" : "data region"));
                    }

                    break;
                case Scope.Group:
                    if (filters.Any(f => f.IsInvalidForGroup()))
                    {
                        throw new InvalidDefinitionException("Invalid expressions used in group filters.");
                    }

                    break;
                default:
                    throw new ArgumentOutOfRangeException("scope");
            }
        }
    }
}
