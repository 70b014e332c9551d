/*
 * Finds aggregate calls in parsed expressions and describes them as AggregateInfo. GetAggregates,
 * Describe, DescribeRunningValue and DescribeRowNumber all build AggregateInfo. DescribeImpl uses
 * ArgumentCount to split a call's arguments into aggregated values and trailing options, and
 * ResolveParams reads those options as a scope and a Simple or Recursive keyword. Calls of an
 * unknown shape yield null, not an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;


namespace GrapeCity.Enterprise.Data.DataEngine.Aggregates
{
	using GrapeCity.Enterprise.Data.Expressions;

	public static class AggregateHelper
	{
		/// <summary>
		/// Nodes that describe to null are dropped. With withFieldRefs set, bare field references
		/// are also reported, as First over that field.
		/// </summary>
		public static IEnumerable<AggregateInfo> GetAggregates(this ExpressionInfo e, bool withFieldRefs = false) =>
            e.Flatten(x => x.Children())
                .Select(f => new { f, info = DescribeExpr(f, withFieldRefs) })
                .Where(a => a.info != null)
                .Select(a => a.info);

        private static AggregateInfo DescribeExpr(ExpressionInfo expr, bool withFieldRefs)
		{
			if (expr.ResolveFieldReference() != null && withFieldRefs)
				return AggregateInfo.First(expr);

			var funcExpr = expr as FunctionExpressionInfo;
			if (funcExpr != null)
				return Describe(funcExpr);

			return null;
		}

		internal static AggregateInfo Describe(this FunctionExpressionInfo expr)
		{
			if (expr == null || expr.Qualifier != null)
				return null;

			AggregateFunction fn;
			return AggregateFunctions.Lookup.TryGetValue(expr.MethodName, out fn)
				? DescribeImpl(fn, expr.Arguments)
				: null;
		}

		private static AggregateInfo DescribeImpl(AggregateFunction fn, ExpressionInfo[] args, bool isRunningValue = false)
		{
			if (fn == AggregateFunction.Empty)
				return null;

			var argsCount = ArgumentCount(fn, args);
			// A negative count marks an invalid call, and too few arguments rejects it, except for
			// CountRows, which needs none.
			if (argsCount < 0 || (args.Length < argsCount && argsCount > 0))
				return null;

			string scopeName = string.Empty;
			bool isNothingScope = false;
			bool isRecursive = false;
			// E.g. Sum(value, G, Recursive): the count is 1, so options start at index 1, giving
			// scope G, recursive true and arguments [value].
			ResolveParams(args, argsCount, ref scopeName, ref isNothingScope, ref isRecursive);

			// Running values cannot be recursive, and with no scope given they run over the
			// Nothing scope.
			if (isRunningValue)
			{
				if (isRecursive)
					return null;

				if (string.IsNullOrEmpty(scopeName))
					isNothingScope = true;
			}

			return new AggregateInfo(
				fn,
				argsCount != args.Length ? args.Take(argsCount) : args,
				scopeName,
				isNothingScope,
				isRecursive);
		}

		internal static AggregateInfo DescribeRunningValue(FunctionExpressionInfo expr)
		{
			if (expr.Arguments.Length < 2)
				return null;

			var baseFn = AggregateFunctions.Parse(EvalScopeName(expr.Arguments[1]));
			// Rejects every base whose enum number lies from First through Aggregate, so this
			// depends on the enum's declared order.
			if (baseFn == AggregateFunction.Empty
				|| (baseFn >= AggregateFunction.First && baseFn <= AggregateFunction.Aggregate))
				return null;

			// DistinctSum takes two leading arguments, so the value goes in twice. Arguments after
			// the base name become options, e.g. (x, Sum, G) describes Sum over x in scope G.
			var newArgs =
                (baseFn == AggregateFunction.DistinctSum
                    ? new[] { expr.Arguments[0], expr.Arguments[0] }
                    : new[] { expr.Arguments[0] })
                .Concat(expr.Arguments.Skip(2))
                .ToArray();
			return DescribeImpl(baseFn, newArgs, true);
		}

		internal static AggregateInfo DescribeRowNumber(FunctionExpressionInfo expr)
		{
			bool nothingScope = false;
			var scopeName = GetRunningValueScope(expr.Arguments.Length > 0 ? expr.Arguments[0] : null, ref nothingScope);
			// Row numbers are Count of the constant 1 within the scope.
			return new AggregateInfo(
				AggregateFunction.Count,
				new[] { ExpressionInfo.FromString("=1") },
				scopeName,
				nothingScope);
		}

		private static string GetRunningValueScope(ExpressionInfo expression, ref bool isNothingScope)
		{
			string scope;
			if (expression == null || expression is NothingExpressionInfo)
			{
				scope = string.Empty;
				isNothingScope = true;
			}
			else
			{
				scope = EvalScopeName(expression);
			}
			return scope;
		}

		internal static int ArgumentCount(AggregateFunction fn, ExpressionInfo[] args)
		{
			return ArgumentCount(fn, args, EvalScopeName);
		}

		internal static int ArgumentCount<T>(AggregateFunction fn, T[] args, Func<T, string> evalString)
		{
			switch (fn)
			{
				case AggregateFunction.CountRows:
					return 0;
				case AggregateFunction.DistinctSum:
					return 2;
				case AggregateFunction.AggregateIf:
					if (args.Length < 2)
						return -1;
                    // The second argument names the inner aggregate; with Sum, the first three
                    // arguments are values.
                    if(!AggregateFunctions.Lookup.TryGetValue(evalString(args[1]), out var aggr) || aggr == AggregateFunction.AggregateIf)
						return -1;
					switch (aggr)
					{
						case AggregateFunction.DistinctSum:
							return 4;
						case AggregateFunction.CountRows:
							return 2;
						default:
							return 3;
					}
				default:
					return 1;
			}
		}

		public static bool IsAggregate(this ExpressionInfo e)
		{
			var funcExpr = e as FunctionExpressionInfo;
			// Matches by name only and skips Describe's argument checks, so a call for which this
			// returns true can still describe to null.
			return funcExpr != null && funcExpr.Qualifier == null && AggregateFunctions.Lookup.ContainsKey(funcExpr.MethodName);
		}

		private static void ResolveParams(ExpressionInfo[] args, int index, ref string scopeName, ref bool isNothingScope, ref bool isRecursive)
		{
			// At most two options are read. A leading Simple or Recursive means the next option is
			// the scope; otherwise the first option is the scope and the next may be Recursive.
			// State 3 ends the loop, so later arguments are ignored.
			for (var state = 0; state < 3 && index < args.Length; index++)
			{
				var str = EvalScopeName(args[index]);
				switch (state)
				{
					case 0:
						if (string.Equals(str, "Simple", StringComparison.OrdinalIgnoreCase)
							|| string.Equals(str, "Recursive", StringComparison.OrdinalIgnoreCase))
						{
							isRecursive = string.Equals(str, "Recursive", StringComparison.OrdinalIgnoreCase);
							state = 1;
						}
						else
						{
							isNothingScope = args[index] is NothingExpressionInfo;
							scopeName = isNothingScope ? string.Empty : str;
							state = 2;
						}
						break;
					case 1:
						isNothingScope = args[index] is NothingExpressionInfo;
						scopeName = isNothingScope ? string.Empty : str;
						state = 3;
						break;
					case 2:
						isRecursive = string.Equals(str, "Recursive", StringComparison.OrdinalIgnoreCase);
						state = 3;
						break;
				}
			}
		}

		internal static string EvalScopeName(ExpressionInfo e)
		{
			var identExpr = e as IdentifierExpressionInfo;
			if (identExpr != null && identExpr.Qualifier == null)
				return identExpr.Identifier;
			return e.EvalConstString();
		}
	}
}
