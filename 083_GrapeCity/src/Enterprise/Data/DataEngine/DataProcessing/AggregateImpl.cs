/*
 * Turns a list of field expressions into a function that aggregates the records of an execution
 * context into one result per field. MakeFn compiles each field once through MakeAggr into an
 * Aggr, which holds the aggregate function and its compiled argument evaluators. Each call of the
 * returned function creates new accumulators and feeds every record to Accumulate. The
 * accumulators come back in the same order as the fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;
using static GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation.Eval;

namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing
{
    /// <summary>
    /// Encapsulates low-level logic of aggregation.
    /// </summary>
    internal static class AggregateImpl
    {
        /// <summary>
        /// Shared result for an empty field list, so no array is allocated per call.
        /// </summary>
        private static readonly Aggregate[] EmptyAggegates = new Aggregate[0];

        /// <summary>
        /// Compilation happens here, once; the returned delegate only evaluates, so it can be run
        /// for many data scopes.
        /// </summary>
        public static Func<ExecutionContext, Aggregate[]> MakeFn(CompileContext context, IEnumerable<ExpressionInfo> fields)
        {
            var aggrs = fields.Select(f => MakeAggr(context, f)).ToArray();
            if (aggrs.Length == 0)
                return _ => EmptyAggegates;

            // When every field is First, only the first record can matter, so the loop below stops
            // after one record.
            var onlyFirst = aggrs.All(a => a.Func == AggregateFunction.First);

            return exc =>
            {
                // New accumulators on each call keep the results of separate calls from sharing
                // state.
                var accgs = aggrs.Select(a => Aggregate.Create(a.Func)).ToArray();
                var parent = new Context(exc.Data, exc.ExpressionContext, exc.DataSets.LookupStore);
                // With no records, Accumulate still runs once with a null record, so First and
                // Last produce a result while the other functions are skipped.
                if (exc.Data.Records.Any())
                {
                    foreach (var r in exc.Data.Records)
                    {
                        // Each record gets its own context whose parent spans the whole data set.
                        Accumulate(new Context(r, parent, exc.ExpressionContext, exc.DataSets.LookupStore ), aggrs, accgs);
                        if (onlyFirst)
                        {
                            break;
                        }
                    }
                }
                else
                    Accumulate(new Context(null, parent, exc.ExpressionContext, exc.DataSets.LookupStore), aggrs, accgs);

                return accgs;
            };
        }



        /// <summary>
        /// True for every function except First and Last; those two are still evaluated when the
        /// data is empty.
        /// </summary>
        private static bool IsSkipCountingOnEmptyData(AggregateFunction func)
        {
            return func != AggregateFunction.First  && func != AggregateFunction.Last;
        }

        private static void Accumulate(Context ctx, Aggr[] aggrs, Aggregate[] aggregates)
        {
            for (var i = 0; i < aggrs.Length; i++)
            {
                var aggr = aggrs[i];
                // On empty data, counting functions such as Sum or Count get no input, so they
                // keep their initial state.
                if (!ctx.Data.Any() && IsSkipCountingOnEmptyData(aggr.Func))
                    continue;
                if (aggr.IsSingleArgument)
                {
                    var v = aggr.Args[0](ctx);
                    // An argument that evaluates to an Aggregate object is a partial result, so it
                    // is merged with Combine rather than taken as a value; the slot is replaced
                    // because Combine returns the merged aggregate.
                    if (v.Type == VariantType.Object)
                    {
                        var aggregate = v.ToObject() as Aggregate;
                        if (aggregate != null)
                        {
                            aggregates[i] = aggregates[i].Combine(aggregate);
                            continue;
                        }
                    }
                    ((ISingleArgumentAggregate)aggregates[i]).Accumulate(v);
                }
                else
                {
                    // Multi-argument functions get all their arguments evaluated against the same
                    // record context, in order.
                    var param = aggr.Args.Select(t => t(ctx)).ToArray();
                    aggregates[i].Accumulate(param);
                }
            }
        }

        private static Aggr MakeAggr(CompileContext cc, ExpressionInfo expr)
        {
            var func = cc.ResolveAggregateFunction(expr);

            // An expression that resolves to an aggregate function directly is compiled whole as
            // its single argument.
            if (func != AggregateDataProviderExtension.NoAggregate)
                return new Aggr(func, new []{Eval.Compile(expr, cc)});

            // An expression that is not a function call is wrapped in First, so a plain field such
            // as Fields!Name.Value aggregates as =First(Fields!Name.Value).
            var info = AggregateHelper.Describe(expr as FunctionExpressionInfo ?? (FunctionExpressionInfo)ExpressionInfo.Parse($"=First({expr.Expression})"));

            return new Aggr(info.Func, info.Arguments.Select(a => Eval.Compile(a, cc)).ToArray());
        }

        private struct Aggr
        {
            public readonly AggregateFunction Func;
            public readonly EvalFn[] Args;
            public readonly bool IsSingleArgument;

            public Aggr(AggregateFunction func, EvalFn[] args)
            {
                Args = args;
                Func = func;
                IsSingleArgument = false;
                // Functions not listed below, including CountRows and Aggregate, keep
                // IsSingleArgument false and take the multi-argument path in Accumulate.
                switch (func)
                {
                    case AggregateFunction.Sum:
                    case AggregateFunction.Avg:
                    case AggregateFunction.Max:
                    case AggregateFunction.Min:
                    case AggregateFunction.Count:
                    case AggregateFunction.CountDistinct:
                    case AggregateFunction.StDev:
                    case AggregateFunction.StDevP:
                    case AggregateFunction.Var:
                    case AggregateFunction.VarP:
                    case AggregateFunction.First:
                    case AggregateFunction.Last:
                    case AggregateFunction.Median:
                    case AggregateFunction.Mode:
                        IsSingleArgument = true;
                        break;
                    case AggregateFunction.CountRows:
                    case AggregateFunction.Aggregate:
                        break;
                }
            }
        }
    }
}
