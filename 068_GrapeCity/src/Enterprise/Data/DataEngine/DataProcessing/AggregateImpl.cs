/*
 * Compiles report aggregate expressions into a reusable function that, on each execution, creates
 * fresh Aggregate accumulators and feeds them the records of the current data. MakeAggr resolves
 * each field once, at compile time, to an aggregate kind plus compiled argument evaluators, and a
 * field that is not already an aggregate is treated as First of itself. The returned delegate
 * walks the records and calls Accumulate for each one, with a per-record Context chained to a
 * shared outer Context. It stops after the first record when every field is First. With no records
 * it still runs one pass, so First and Last can produce a value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;
using static GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation.Eval;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;
using IContext = GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation.Eval.IContext;

namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing
{
    internal static class AggregateImpl
    {
        /// <summary>
        /// Shared result for a field list with no entries, so nothing is allocated on each call.
        /// </summary>
        private static readonly Aggregate[] EmptyAggegates = new Aggregate[0];
        /// <summary>
        /// Compiled form of one field: the aggregate kind and one evaluator per argument.
        /// </summary>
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
                // The fourteen kinds listed below take only their first argument, through
                // ISingleArgumentAggregate; any other kind receives all of its arguments as an
                // array.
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
                }
            }
        }

        public static Func<ExecutionContext, Aggregate[]> MakeFn(CompileContext context, IEnumerable<ExpressionInfo> fields)
        {
            // Fields are compiled once here; the delegate below only evaluates them.
            var aggrs = fields.Select(f => MakeAggr(context, f)).ToArray();
            if(aggrs.Length == 0)
                return _ => EmptyAggegates;
            // First needs only the first record, so when every field is First the record loop can
            // stop early.
            var onlyFirst = aggrs.All(a => a.Func == AggregateFunction.First);
            return exc =>
            {
                // New accumulators are created on every call, so repeated executions share no
                // state; index i matches aggrs[i].
                var aggregates = aggrs.Select(a => Aggregate.Create(a.Func)).ToArray();
                // Outer context over the whole data; each record context below is chained to it.
                var ctx = new Context(exc.Data, exc.ExpressionContext, exc.DataSets.LookupStore);
                if (exc.Data.Records.Any())
                {
                    foreach (var rec in exc.Data.Records)
                    {
                        Accumulate(new Context(rec, ctx, exc.ExpressionContext, exc.DataSets.LookupStore), aggrs, aggregates);

                        if(onlyFirst)
                            break;
                    }
                }
                else
                {
                    // A null record still gives one pass. If the context's Data is empty,
                    // Accumulate evaluates only First and Last, and the other kinds keep their
                    // initial state.
                    Accumulate(new Context(null, ctx, exc.ExpressionContext, exc.DataSets.LookupStore), aggrs, aggregates);
                }
                return aggregates;
            };
        }

        /// <summary>
        /// True for every kind except First and Last, which are still evaluated when the context
        /// has no data.
        /// </summary>
        private static bool IsSkipCountingOnEmptyData(AggregateFunction func)
        {
            return func != AggregateFunction.First && func != AggregateFunction.Last;
        }

        private static void Accumulate(Context ctx, Aggr[] aggrs, Aggregate[] aggregates)
        {
            for(var i = 0; i < aggrs.Length; i++)
            {
                var aggr = aggrs[i];
                // On empty data a field is skipped unless it is First or Last.
                if(ctx.Data.Any() || !IsSkipCountingOnEmptyData(aggr.Func))
                {
                    if(aggr.IsSingleArgument)
                    {
                        var value = aggr.Args[0](ctx);
                        // An argument that evaluates to an Aggregate, such as a nested partial
                        // result, is merged into the accumulator instead of being counted as one
                        // value.
                        if(value.Type == VariantType.Object)
                        {
                            var nestedAggregate = value.ToObject() as Aggregate;
                            if(nestedAggregate != null)
                            {
                                aggregates[i] = aggregates[i].Combine(nestedAggregate);
                                continue;
                            }
                        }
                        // An object[] result is spread out so each element is accumulated
                        // separately; Count over a three-element array counts three values, not
                        // one.
                        if(value.Type == VariantType.Array)
                        {
                            var array = value.ToObject() as object[];
                            if(array != null)
                            {
                                foreach(var item in array)
                                    ((ISingleArgumentAggregate) aggregates[i]).Accumulate(Variant.FromObject(item));
                                continue;
                            }
                        }
                        ((ISingleArgumentAggregate) aggregates[i]).Accumulate(value);
                    }
                    else
                    {
                        // Multi-argument kinds get every argument evaluated against the same
                        // record, in declared order.
                        var values = aggr.Args.Select(t => t(ctx)).ToArray();
                        aggregates[i].Accumulate(values);
                    }
                }
            }
        }

        private static Aggr MakeAggr(CompileContext cc, ExpressionInfo expr)
        {
            // When the context recognises the expression as an aggregate, the whole expression is
            // compiled as its single argument.
            var fn = cc.ResolveAggregateFunction(expr);
            if(fn != AggregateDataProviderExtension.NoAggregate)
                return new Aggr(fn, new[] {Compile(expr, cc)});
            // Anything else that is not a function call is wrapped as First of its text: an
            // expression E becomes =First(E), so a plain field yields its first record's value.
            var fne = expr as FunctionExpressionInfo ?? (FunctionExpressionInfo) ExpressionInfo.Parse("=First(" + expr.Expression + ")");
            // Describe splits the call into its aggregate kind and its argument expressions, and
            // each argument is compiled separately.
            var info = AggregateHelper.Describe(fne);
            return new Aggr(info.Func, info.Arguments.Select(a => Compile(a, cc)).ToArray());
        }
    }

    /// <summary>
    /// Holds the data set provider and an optional expression context, which defaults to null.
    /// </summary>
    public sealed class ReportContext
    {
        public readonly RecordSetProvider DataSets;
        public readonly IExpressionContext ExpressionContext;

        public ReportContext(RecordSetProvider dataSets, IExpressionContext expressionContext = null)
        {
            DataSets = dataSets;
            ExpressionContext = expressionContext;
        }
    }
}
