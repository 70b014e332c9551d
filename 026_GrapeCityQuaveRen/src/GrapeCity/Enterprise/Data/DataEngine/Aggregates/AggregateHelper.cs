/*
 * Finds aggregate calls inside expressions and turns them into AggregateInfo descriptions.
 * GetAggregates walks an expression tree and describes each node. Describe matches unqualified
 * function names against AggregateFunctions.Lookup. DescribeImpl then uses ArgumentCount to split
 * the arguments into leading value arguments and trailing scope options, which ResolveParams
 * reads. DescribeRunningValue and DescribeRowNumber rewrite running-value and row-number calls as
 * ordinary aggregates.
 */
namespace GrapeCity.Enterprise.Data.DataEngine.Aggregates
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using GrapeCity.Enterprise.Data.DataEngine.Extensions;
	using EX = Expressions;

	public static class AggregateHelper
	{
		public static IEnumerable<AggregateInfo>
		GetAggregates(this EX.ExpressionInfo e, bool withFieldRefs = false)
		{
			// Each node produced by Flatten is described on its own and nulls are dropped, so
			// nested aggregate calls come out as separate entries.
			return
				e.Flatten(x => x.Children())
				.Select(f => new { f, b = DescribeExpr(f, withFieldRefs) })
				.Where(_ => _.b != null)
				.Select(_ => _.b)
				;
		}

		static AggregateInfo
		DescribeExpr(EX.ExpressionInfo expr, bool withFieldRefs)
		{
			// With withFieldRefs set, a plain field reference is treated as an implicit First over
			// that field with no scope.
			if (expr.ResolveFieldReference() != null && withFieldRefs)
			{
				return new AggregateInfo(
					AggregateFunction.First,
					new[] { expr },
					null);
			}

			var fe = expr as EX.FunctionExpressionInfo;
			if (fe != null)
				return Describe(fe);

			return null;
		}

		internal static AggregateInfo
		Describe(EX.FunctionExpressionInfo expr)
		{
			// A qualified call is never an aggregate, even when its method name matches one.
			if (expr == null || expr.Qualifier != null)
				return null;
            
			if (!AggregateFunctions.Lookup.TryGetValue(expr.MethodName, out var kind))
				return null;

			return DescribeImpl(kind, expr.Arguments);
		}

		static AggregateInfo
		DescribeImpl(
			AggregateFunction fn,
			EX.ExpressionInfo[] args,
			bool isRunningValue = false
		)
		{
			if (fn == AggregateFunction.Empty)
				return null;

			// The count is the number of leading value arguments, and -1 marks an invalid call.
			// Zero, as for CountRows, skips the length check, and any extra arguments are options.
			// For example, Sum(x, "G") gives 1, so x is the value and "G" is read as the scope.
			var expectedMinArgCount = ArgumentCount(fn, args);
			if (expectedMinArgCount < 0 || expectedMinArgCount > 0 && args.Length < expectedMinArgCount)
				return null;

			var scopeName = string.Empty;
			var isNothingScope = false;
			var isRecursive = false;
			// Option parsing starts right after the value arguments.
			ResolveParams(args, expectedMinArgCount, ref scopeName, ref isNothingScope, ref isRecursive);

			// Evaluate special cases:
			if (isRunningValue)
			{
				// Recursive running values are not supported
				if (isRecursive)
					return null;
				// No scope given: use the Nothing scope
				if (string.IsNullOrEmpty(scopeName))
					isNothingScope = true;
			}

			// Trailing option arguments are cut off here; when there are none, args is passed
			// unchanged.
			var newAgg = new AggregateInfo(
				fn,
				expectedMinArgCount == args.Length
					? args : args.Take(expectedMinArgCount),
				scopeName,
				isNothingScope,
				isRecursive);
			return newAgg;
		}

		internal static AggregateInfo
		DescribeRunningValue(EX.FunctionExpressionInfo expr)
		{
			if (expr.Arguments.Length < 2)
				return null;

			// The second argument names the inner function, as in RunningValue(x, Sum, "G").
			var fn = AggregateFunctions.Parse(
				EvalScopeName(expr.Arguments[1]));
			if (fn == AggregateFunction.Empty
				|| fn == AggregateFunction.CountRows
				|| fn == AggregateFunction.Aggregate
				|| fn == AggregateFunction.AggregateIf)
			{
				return null;
			}

			// The function-name argument is removed, so RunningValue(x, Sum, "G") becomes Sum(x,
			// "G"). DistinctSum needs two value arguments (ArgumentCount returns 2), so x is
			// supplied twice.
			var pr = fn != AggregateFunction.DistinctSum
				? new[] { expr.Arguments[0] }
				.Concat(expr.Arguments.Skip(2)) // skip RunningValue inner parameters
				.ToArray()
				: new[] { expr.Arguments[0], expr.Arguments[0] }  // duplicate field expression reference
				.Concat(expr.Arguments.Skip(2)) // skip RunningValue inner parameters
				.ToArray();

			return DescribeImpl(fn, pr, true);
		}

		internal static AggregateInfo
		DescribeRowNumber(EX.FunctionExpressionInfo expr)
		{
			var isNothingScope = false;
			var scope = GetRunningValueScope(
				expr.Arguments.Length > 0 ? expr.Arguments[0] : null,
				ref isNothingScope);

			// A row number is counted as Count over the constant =1. A missing or Nothing first
			// argument selects the Nothing scope.
			return new AggregateInfo(
				AggregateFunction.Count,
				new[] { EX.ExpressionInfo.FromString("=1") },
				scope,
				isNothingScope);
		}

		static string
		GetRunningValueScope(EX.ExpressionInfo expression, ref bool isNothingScope)
		{
			var scopeName = string.Empty;
			if (expression == null || expression is EX.NothingExpressionInfo)
			{
				scopeName = string.Empty;
				isNothingScope = true;
			}
			else
			{
				scopeName = AggregateHelper.EvalScopeName(expression);
			}
			return scopeName;
		}

		internal static int
		ArgumentCount(AggregateFunction fn, EX.ExpressionInfo[] args)
			=> ArgumentCount(fn, args, AggregateHelper.EvalScopeName);

		internal static int
		ArgumentCount<T>(
			AggregateFunction fn,
			T[] args,
			Func<T, string> evalString)
		{
			// Returns how many leading arguments are values. For AggregateIf, the second argument
			// names the inner function. AggregateIf(a, "Sum", b, "G") gives 3 and leaves "G" as
			// the scope. An inner CountRows gives 2 and DistinctSum gives 4. An unknown or nested
			// AggregateIf name gives -1.
			switch (fn)
			{
				case AggregateFunction.CountRows:
					return 0;
				case AggregateFunction.DistinctSum:
					return 2;
				case AggregateFunction.AggregateIf:
					if (args.Length < 2)
						return -1;

					if (!AggregateFunctions.Lookup.TryGetValue(
							evalString(args[1]),
							out var aggFn))
						return -1;

					if (aggFn == AggregateFunction.AggregateIf)
						return -1; // note: invalid expression == nested AggregateIf

					switch (aggFn)
					{
						case AggregateFunction.DistinctSum:
							return 4;
						case AggregateFunction.CountRows:
							return 2;
						default:
							return 3;
					}
			}
			return 1;
		}

		public static bool
		IsAggregate(this EX.ExpressionInfo e)
		{
			var fe = e as EX.FunctionExpressionInfo;
			return fe != null
				&& fe.Qualifier == null
				&& AggregateFunctions.Lookup.ContainsKey(fe.MethodName);
		}

		static void
		ResolveParams(
			EX.ExpressionInfo[] args,
			int index,
			ref string scopeName,
			ref bool isNothingScope,
			ref bool isRecursive
		)
		{
			// A small state machine that consumes at most two option arguments. At stage 0 it
			// takes either Simple/Recursive, then a scope at stage 1, or a scope, then
			// Simple/Recursive at stage 2. Stage 3 stops the loop. ("G", "Recursive") and
			// ("Recursive", "G") both give scope G with isRecursive true.
			for (var stage = 0; stage < 3 && index < args.Length; ++index)
			{
				var argSpec = EvalScopeName(args[index]);
				switch (stage)
				{
					case 0:
						if (string.Equals(argSpec, "Simple", StringComparison.OrdinalIgnoreCase)
							|| string.Equals(argSpec, "Recursive", StringComparison.OrdinalIgnoreCase)
							)
						{
							isRecursive = string.Equals(argSpec, "Recursive", StringComparison.OrdinalIgnoreCase);
							stage = 1;
						}
						else
						{
							// A Nothing literal leaves the scope name empty but sets
							// isNothingScope, which is how it differs from giving no scope.
							isNothingScope = args[index] is EX.NothingExpressionInfo;
							scopeName = isNothingScope ? string.Empty : argSpec;
							stage = 2;
						}
						break;
					case 1:
						isNothingScope = args[index] is EX.NothingExpressionInfo;
						scopeName = isNothingScope ? string.Empty : argSpec;
						stage = 3;
						break;
					case 2:
						// Any value here other than Recursive, including Simple, leaves
						// isRecursive false.
						isRecursive = string.Equals(argSpec, "Recursive", StringComparison.OrdinalIgnoreCase);
						stage = 3;
						break;
				}
			}
		}

		internal static string
		EvalScopeName(EX.ExpressionInfo e)
		{
			// A bare unqualified identifier counts as its own name, so Sum(x, G) and Sum(x, "G")
			// give the same scope. Any other expression is passed to EvalConstString.
			if (e is EX.IdentifierExpressionInfo id && id.Qualifier == null)
				return id.Identifier;
			return e.EvalConstString();
		}
	}
}
