using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation.Eval;

namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing
{
	/// <summary>
	/// Builds per-record aggregate evaluators for a set of field expressions and folds records into
	/// one Aggregate per field, in field order.
	/// </summary>
	internal static class AggregateImpl
	{
		private struct Aggr
		{
			public readonly AggregateFunction Func;
			public readonly EvalFn[] Args;
			public readonly bool IsSingleArgument;
			public Aggr(AggregateFunction func, EvalFn[] args)
			{
				Args = args;
				Func = func;
				// Aggregate function which has only one argument
				IsSingleArgument = false;
				// Only these functions take a single argument; any other function gets all of its
				// compiled arguments evaluated and passed to Accumulate together.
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

		private static readonly Aggregate[] EmptyAggegates = new Aggregate[0];

		public static Func<ExecutionContext, Aggregate[]> MakeFn(CompileContext context,
			IEnumerable<ExpressionInfo> fields)
		{
			var aggrs = fields.Select(f => MakeAggr(context, f)).ToArray();
			if(aggrs.Length == 0)
				return _ => EmptyAggegates;

			// When every field is First, only the first record is needed, so the loop below stops
			// after one record.
			bool onlyFirst = aggrs.All(a => a.Func == AggregateFunction.First);

			return exc =>
			{
				// Fresh Aggregate instances on each call, so results from one execution never leak
				// into another.
				var aggregates = aggrs.Select(a => Aggregate.Create(a.Func)).ToArray();
				var masterCtx = new Context(exc.Data, exc.ExpressionContext, exc.DataSets.LookupStore);
				if(exc.Data.Records.Any())
				{
					foreach(var rec in exc.Data.Records)
					{
						var ctx = new Context(rec, masterCtx, exc.ExpressionContext, exc.DataSets.LookupStore);
						Accumulate(ctx, aggrs, aggregates);
						if(onlyFirst)
							break;
					}
				}
				else
				{
					// With no records, one pass runs against a null record so First and Last can
					// still yield a value; the other functions skip it in Accumulate.
					var ctx = new Context((Record) null, masterCtx, exc.ExpressionContext, exc.DataSets.LookupStore);
					Accumulate(ctx, aggrs, aggregates);
				}
				return aggregates;
			};
		}

		// We're necessity to check the value's type whether Array/Aggregate or not.
		// If the value is aggregated type we need to take action for it
		//  - In case of it's Aggregate, simply call Combine the Aggregate object
		//  - In case it is the Array type, it is possibly FIRST's return value.
		//    So take it as Array it should be 
		//    In this case we can consider it as multiple values and repeat to detect Aggregate or not.
		private static bool IsSkipCountingOnEmptyData(AggregateFunction func)
		{
			// True for every function except First and Last, which still take a value when the
			// context holds no data.
			return func != AggregateFunction.First && func != AggregateFunction.Last;
		}

		private static void Accumulate(Context ctx, Aggr[] aggrs, Aggregate[] aggregates)
		{
			for(var i = 0; i < aggrs.Length; i++)
			{
				var aggr = aggrs[i];
				// Empty data is counted only by First and Last; for example, Count over no records
				// stays at its initial state instead of counting one.
				if(ctx.Data.Any() || !IsSkipCountingOnEmptyData(aggr.Func))
				{
					if(aggr.IsSingleArgument)
					{
						var value = aggr.Args[0](ctx);
						// A nested aggregate result is merged via Combine instead of being counted
						// as a single value.
						if(value.Type == VariantType.Object)
						{
							var aggregateToMerge = value.ToObject() as Aggregate;
							if(aggregateToMerge != null)
							{
								aggregates[i] = aggregates[i].Combine(aggregateToMerge);
								continue;
							}
						}
						// An object array is unpacked and each element is accumulated on its own,
						// so one array of three values adds three entries.
						if (value.Type == VariantType.Array)
						{
							var arr = value.ToObject() as object[];
							if (arr != null)
							{
								foreach (var val in arr)
								{
									((ISingleArgumentAggregate)aggregates[i]).Accumulate(Variant.FromObject(val));
								}
								continue;
							}
						}
						((ISingleArgumentAggregate) aggregates[i]).Accumulate(value);
					}
					else
					{
						var args = aggr.Args.Select(t => t(ctx)).ToArray();
						aggregates[i].Accumulate(args);
					}
				}
			}
		}

		private static Aggr MakeAggr(CompileContext cc, ExpressionInfo expr)
		{
			var func = cc.ResolveAggregateFunction(expr);
			// Expressions that are not a single aggregate call are wrapped in First so they are
			// evaluated once, against the first record.
			if(func != AggregateDataProviderExtension.NoAggregate)
				return new Aggr(func, new[] {Eval.Eval.Compile(expr, cc)});

			// Here assumes that Function could be an O value which is not literal of enum Function locally,
			// So if it is then we can rely on its Function value so directly go further steps.
			// Else in the other case that it's epression text, we force to convert it into a First function expression
			//	"count(1) * Avg(..)" -> "First(count(1) * Avg(..))"
			// With this we can confirm to describe the info well enough and we can keep next procedures able to be simple.
			var info = AggregateHelper.Describe(expr as FunctionExpressionInfo ??
			                                    (FunctionExpressionInfo) ExpressionInfo.Parse($"=First({expr.Expression})"));
			return new Aggr(info.Func, info.Arguments.Select(a => Eval.Eval.Compile(a, cc)).ToArray());
		}
	}
}
