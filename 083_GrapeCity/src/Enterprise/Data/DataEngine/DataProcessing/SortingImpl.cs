/*
 * Builds sort functions over execution contexts and applies them to a record set. A single key
 * with no group content is compiled directly and sorted with OrderBy or OrderByDescending. Several
 * keys, or any group content, are evaluated together into a Variant array per member and compared
 * key by key, each with its own direction. Apply evaluates keys per record and renumbers the
 * result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.Def;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing
{
    using Exec = ExecutionContext;

    internal static class SortingImpl
    {
        public sealed class Comparer : IComparer<Variant[]>
        {
            readonly Func<int, SortDirection> _getDirection;

            public Comparer(Func<int, SortDirection> getDirection)
            {
                _getDirection = getDirection;
            }

            /// <summary>
            /// Lexicographic comparison: the first differing key decides, and its direction is
            /// applied only there. Example: [1,"b"] vs [1,"a"] with the second key Descending gives
            /// a positive CompareTo, negated to -1. The loop length comes from x.
            /// </summary>
            public int Compare(Variant[] x, Variant[] y)
            {
                for (int i = 0; i < x.Length; ++i)
                {
                    var result = x[i].CompareTo(y[i]);
                    if (result != 0)
                    {
                        var direction = _getDirection(i);
                        return direction == SortDirection.Descending ? -1 * result : result;
                    }
                }

                return 0;
            }
        }

        public static Exec Apply(Exec data, SortFn<Exec> sort)
        {
            if (sort is null) return data;
            // Each record is wrapped in a one-record context so sort expressions evaluate against
            // that row alone; the record is then taken back out.
            var members = sort(data.Data.Records.Select(rec => data.MakeContext(new RecordSet(new[] { rec }))))
                .Select(m => m.Data.Records.First());
            // Records are renumbered by their sorted position, 0 through n-1.
            return data.MakeContext(new RecordSet(members.Select((r, i) => new Record(i, r)).Memoize()));
        }
        public static SortFn<Exec> MakeFn(IList<Sort> sort, Content groupContent = null, DataSet dataSet = null)
        {
            // Null or empty sort lists return the identity sort, and a null group content is
            // treated as empty.
            if (sort == null || sort.Count == 0) return NoSort;
            if (groupContent == null) groupContent = Content.Empty;
            // Shortcut: one key with no group content is compiled alone instead of being evaluated
            // into an array.
            if (sort.Count == 1 && groupContent.IsEmpty) return MakeFn(sort[0], dataSet);
            var arr = sort.Select(s => s.Expression).ToArray();
            return MakeFn<Exec>(sort, Filters.MakeFieldsFn(arr, groupContent, dataSet));
        }
        public static SortFn<T> MakeFn<T>(IList<Sort> sort, Filters.EvalFn<T> eval)
        {
            if (sort == null || sort.Count == 0)
                return NoSort;
            // Array element i is compared with the direction of sort[i], so the evaluated fields
            // must follow the sort list order.
            return members => members.OrderBy(t => eval(t), new Comparer(i => sort[i].Direction));
        }
        static SortFn<Exec> MakeFn(Sort sort, DataSet dataSet = null)
        {
            var context = EvalEx.MakeCompileContext(dataSet);
            var fn = Eval.Compile(sort.Expression, context);
            Func<Exec, Variant> eval = ctx => fn(ctx);
            return MakeFn(sort, eval);
        }
        static SortFn<T> MakeFn<T>(Sort sort, Func<T, Variant> eval)
        {
            switch (sort.Direction)
            {
                case SortDirection.Ascending:
                    return members => members.OrderBy(eval, Variant.Comparer);
                case SortDirection.Descending:
                    return members => members.OrderByDescending(eval, Variant.Comparer);
                default:
                    // Any direction other than Ascending or Descending is rejected when the
                    // function is built.
                    throw new ArgumentOutOfRangeException();
            }
        }
        static IEnumerable<T> NoSort<T>(IEnumerable<T> members) => members;
    }
}
