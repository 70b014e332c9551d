using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing.Preprocessing
{
	/// <summary>
	/// Processes expressions of aggregates and converts them to a form, supported by the underlying expression engine.
	/// </summary>
	internal static class ExpressionProcessor
	{
		static class Exprs
		{
			public static readonly ExpressionInfo Zero = "=0";
			public static readonly ExpressionInfo Level = "=Level()";
		}
		
		/// <summary>
		/// Converts supplied expression to another one, supported by underlying expression engine.
		/// </summary>
		/// <param name="scope">Associated <see cref="AggregateScope"/>.</param>
		/// <param name="expr">Expression to convert.</param>
		/// <returns>Converted expression.</returns>
		public static ExpressionInfo RequestExpression(AggregateScope scope, ExpressionInfo expr)
		{
			if (expr.IsNullOrEmpty() || expr.IsConstant) return expr;

			// Expressions that contain no aggregate-like call are still wrapped as First, so
			// fields are read from the scope's first row.
			if(ContainsAggregates(expr, false, scope)) return RequestAggregates(scope, expr);
			return RequestAggregate(scope, AggregateInfo.First(expr));
		}

		/// <summary>
		/// Converts expression containing aggregates to supported form.
		/// </summary>
		/// <param name="scope">A scope of the expression.</param>
		/// <param name="expr">Expression to convert.</param>
		/// <returns>Converted expression.</returns>
		static ExpressionInfo RequestAggregates(AggregateScope scope, ExpressionInfo expr)
		{
			//analyze root group, used as scope for expression, containing aggregates
			if (scope != null && AggregateDataProviderExtension.ResolveAggregateFunction(scope, expr)
				!= AggregateDataProviderExtension.NoAggregate)
				return RequestAggregate(scope, new AggregateInfo(AggregateDataProviderExtension.ResolveAggregateFunction(scope, expr), new[] { expr }, scope.Name, false, false));

			var fn = expr as FunctionExpressionInfo;
			if (fn != null)
			{
				if (fn.Qualifier == null)
				{
					var agg = AggregateHelper.Describe(fn);
					if (agg != null)
					{
						// An unscoped aggregate in a detail scope is bound to the nearest ancestor
						// that has a name. This makes it total over the enclosing group rather
						// than over a single detail row.
						if (scope.IsDetail && !agg.IsScopeSpecified && scope.Parent != null) //resolving aggregates inside details of a group
						{
							var parent = scope.Parent;
							while (parent != null && string.IsNullOrEmpty(parent.Name)) parent = parent.Parent;
							if (parent != null && !string.IsNullOrEmpty(parent.Name))
								agg = new AggregateInfo(agg.Func, agg.Arguments, parent.Name, false, agg.IsRecursive);
						}
						
						return RequestAggregate(scope, agg);
					}

					// handling PREVIOUS
					if (string.Equals(fn.MethodName, "Previous", StringComparison.OrdinalIgnoreCase))
						return PreviousImpl.RequestPrevious(scope, fn);

					//handling LEVEL
					if (string.Equals(fn.MethodName, "Level", StringComparison.OrdinalIgnoreCase))
					{
						var del = AggregateHelper.EvalScopeName(fn.Arguments.FirstOrDefault());
						return RequestLevel(scope, del);
					}

					// handling RUNNINGVALUE
					if (string.Equals(fn.MethodName, "RunningValue", StringComparison.OrdinalIgnoreCase))
					{
						agg = AggregateHelper.DescribeRunningValue(fn);

						// An invalid RunningValue produces Nothing rather than an error.
						if (agg == null)
							return NothingExpressionInfo.Create();

						return RunningValueImpl.RequestRunningValue(scope, agg);
					}

					// handle row number
					if (string.Equals(fn.MethodName, "RowNumber", StringComparison.OrdinalIgnoreCase))
					{
						agg = AggregateHelper.DescribeRowNumber(fn);
						return RunningValueImpl.RequestRunningValue(scope, agg);
					}
				}

				// Identifier qualifiers are kept as they are. Any other qualifier may itself
				// contain aggregates.
				var qualifier = fn.Qualifier is IdentifierExpressionInfo ? fn.Qualifier : RequestExpression(scope, fn.Qualifier);
				var args = fn.Arguments.Select(a => RequestExpression(scope, a)).ToArray();
				return new FunctionExpressionInfo(string.Empty, expr.ResultType, qualifier, fn.MethodName, args);
			}

			var binary = expr as CompoundExpressionInfo;
			if (binary != null)
			{
				var left = RequestExpression(scope, binary.InfoLeft);
				var right = RequestExpression(scope, binary.InfoRight);
				return new CompoundExpressionInfo(string.Empty, expr.ResultType, left, right, binary.OperatorType);
			}

			var intCast = expr as IntrinsicCastExpressionInfo;
			if (intCast != null)
			{
				var value = RequestExpression(scope, intCast.Value);
				return new IntrinsicCastExpressionInfo(string.Empty, value, expr.ResultType, intCast.IntrinsicType);
			}


			return expr;
		}

		/// <summary>
		/// Converts aggregate, to a representation, supported by underlying expression engine.
		/// </summary>
		/// <param name="current">Associated <see cref="AggregateScope"/>.</param>
		/// <param name="agg">Aggregate function evaluation info.</param>
		/// <returns>Extended info.</returns>
		static ExpressionInfo RequestAggregate(this AggregateScope current, AggregateInfo agg)
		{
			if (!agg.IsScopeSpecified)
			{
				return InsertAndMakeExpr(agg, current);
			}

			if (agg.IsNothingScope)
			{
				//unscoped aggregate, eval on dataset level
				var expr = current.ResolveScope(t => t.Region is Definitions.DataSet, (scope, steps) => InsertAndMakeExpr(agg, scope, steps));
				// Scopes that cannot be resolved fall back to evaluation in the current scope, and
				// no error is raised.
				return expr ?? InvalidScope(current, agg);
			}
			else
			{
				//scoped aggregate, remember about nested groups
				var expr = current.ResolveScope(agg.ScopeName, (scope, steps, axis) => InsertAndMakeExpr(agg, scope, steps, axis));
				if (expr != null) return expr;

				// When no group scope matches, the name is looked up as a data region, and the
				// aggregate is stored on the scope where that region is found.
				expr = current.ResolveRegionScope(agg.ScopeName, (scope, steps, region) =>
				{
					var aggIndex = scope.InsertAggregate(agg);

					return string.Format("=GetRegionAggregate({0}, {1}, {2})", aggIndex, steps, region);
				});
				return expr ?? InvalidScope(current, agg);
			}
		}

		/// <summary>
		/// Inserts aggregate into collection and creates expression for calling.
		/// </summary>
		/// <param name="agg">Aggregate function evaluation info.</param>
		/// <param name="scope">Associated <see cref="AggregateScope"/>.</param>
		/// <param name="steps">How far from scope should be an aggregate inserted</param>
		/// <param name="axis">Axis of the resolved scope.</param>
		/// <returns>Expression.</returns>
		static ExpressionInfo InsertAndMakeExpr(
			AggregateInfo agg, AggregateScope scope, int steps = 0, int axis = 0)
		{
			var recursive = agg.IsRecursive ? 1 : 0;
			// The stored copy has no scope name and no recursive flag, because the target scope
			// and the recursive flag are already encoded in the call's arguments.
			agg = new AggregateInfo(agg.Func, agg.Arguments, null, false, false);
			int index = scope.InsertAggregate(agg);
			// Trailing zeros are dropped so the call carries only the arguments it needs: steps=2,
			// axis=0, recursive=0 gives "=GetAggregate(5,2)", and all zeros gives
			// "=GetAggregate(5)". A zero between non-zero values is kept, as with steps=0, axis=0,
			// recursive=1, which gives "5,0,0,1".
			string[] args = new[] { steps, axis, recursive }
				.Reverse().SkipWhile(t => t == 0).Reverse()
				.Select(t => t.ToString(CultureInfo.InvariantCulture)).ToArray();
			var suffix = args.Length > 0 ? "," + string.Join(",", args) : "";

			return string.Format("=GetAggregate({0}{1})", index, suffix);
		}

		/// <summary>
		/// Creates expression handling situation, when scope for specified aggregate cannot be resolved.
		/// </summary>
		/// <param name="scope">Associated <see cref="AggregateScope"/>.</param>
		/// <param name="agg">Aggregate function evaluation info.</param>
		static ExpressionInfo InvalidScope(AggregateScope scope, AggregateInfo agg)
		{
			return InsertAndMakeExpr(agg, scope);
		}


		static ExpressionInfo RequestLevel(AggregateScope current, string scopeName)
		{
			if (string.IsNullOrEmpty(scopeName))
			{
				var outerGrouping	= current.SelfAndAncestors().AsIndexed()
					.FirstOrDefault(p => p.Item.Group != null && !p.Item.Group.Parent.IsNullOrEmpty());
				// Index 0 means the current scope itself is the grouping with a parent, so plain
				// Level() is used. Otherwise the distance is passed, for example Level(2) when the
				// grouping is two ancestors up.
				return outerGrouping.Item == null || outerGrouping.Index == 0 ? Exprs.Level : string.Format("=Level({0})", outerGrouping.Index);
			}

			var expr = current.ResolveScope(scopeName, (scope, steps, axis) => string.Format("=Level({0}, {1})", steps, axis));
			if (expr != null) return expr;

			// A named scope that cannot be found produces level 0 and not an error.
			return Exprs.Zero;
		}
		
		public static bool ContainsAggregates(ExpressionInfo e, bool withScope = false, AggregateScope scope = null)
		{
			if (e.IsNullOrEmpty() || e.IsConstant) return false;

			// The check walks the whole expression tree, so an aggregate nested at any depth
			// counts.
			bool result =  e.Flatten(t => t.Children()).Any(t =>
			{
				//Always check through Aggregate units
				if (AggregateDataProviderExtension.ResolveAggregateFunction(scope, t)
					!= AggregateDataProviderExtension.NoAggregate)
					return true;

				var mce = t as FunctionExpressionInfo;
				// Calls that have a qualifier are member calls and are never treated as
				// aggregates.
				if (mce == null || mce.Qualifier != null) return false;   

				if (AggregateFunctions.Lookup.ContainsKey(mce.MethodName))
				{
					// When withScope is set, only aggregates with an explicit scope count.
					if (withScope)
					{
						var agg = AggregateHelper.Describe(mce);
						return agg != null && agg.IsScopeSpecified;
					}
					else return true;
				}

				if (string.Equals(mce.MethodName, "Level", StringComparison.OrdinalIgnoreCase) ||
					string.Equals(mce.MethodName, "RunningValue", StringComparison.OrdinalIgnoreCase)  ||
					string.Equals(mce.MethodName, "RowNumber", StringComparison.OrdinalIgnoreCase) ||
					string.Equals(mce.MethodName, "Previous", StringComparison.OrdinalIgnoreCase))
					return true;

				return false;
			});
			return result;
		}

		/// <summary>
		/// Handles previous function expressions.
		/// </summary>
		internal static class PreviousImpl
		{
			/// <summary>
			/// Converts previous function calls to function calls over db.
			/// </summary>
			/// <param name="fn">The original function expression.</param>
			/// <returns>Converted function call.</returns>
			public static ExpressionInfo RequestPrevious(AggregateScope scope, FunctionExpressionInfo fn)
			{
				var arg = fn.Arguments.FirstOrDefault();
				VerifyPreviousArgument(arg);

				// A plain argument is wrapped as Last, so Previous reads the last value of the
				// preceding instance.
				var argExpr = ContainsAggregates(arg) 
					? RequestAggregates(scope, arg)
					: RequestAggregate(scope, AggregateInfo.Last(arg));

				var sb = new StringBuilder();

				var scopeName = AggregateHelper.EvalScopeName(fn.Arguments.Skip(1).FirstOrDefault());

				if (!string.IsNullOrEmpty(scopeName))
				{
					// The key lists every group and region scope from the current one up to, but
					// not including, the named scope. If that name is never matched, the key runs
					// up to the root.
					foreach (var item in scope.SelfAndAncestors()
						.TakeWhile(t => !StringComparer.InvariantCultureIgnoreCase.Equals(t.Name, scopeName)))
					{
						// Groups are identified by their key expressions and regions by index, so
						// Previous can find the matching earlier row.
						if (item.Group != null) sb.AppendFormat("G_{0};", MakeGroupKey(item, item.Group));
						else if (item.Region != null) sb.AppendFormat("R_{0};", item.Index);
					}
				}

				return new FunctionExpressionInfo(string.Empty, ExpressionResultType.Variant, null, fn.MethodName, argExpr, new ConstantExpressionInfo(string.Empty, sb.ToString(), ExpressionResultType.String, false));
			}

			/// <summary>
			/// Builds group key with possibly nested parents.
			/// </summary>
			/// <param name="parent">A parent scope.</param>
			/// <param name="grp">A group.</param>
			/// <returns>A key to specify group in DB.</returns>
			private static string MakeGroupKey(AggregateScope parent, Definitions.Group grp)
			{
				// Each group expression goes through a First aggregate so that its text comes back
				// in converted form. Expressions that do not convert to a function call with an
				// argument are dropped from the key.
				var keys = grp.GroupExpressions.Select(expr => new
				{
					expr,
					keyFn = RequestAggregate(parent, AggregateInfo.First(expr)) as FunctionExpressionInfo
				})
				.Where(b => b.keyFn != null)
				.Select(b => new
				{
					b.expr,
					b.keyFn,
					arg = b.keyFn.Arguments.FirstOrDefault()
				})
				.Where(b => b.arg != null)
				.Select(b => b.arg.Expression).ToArray();

				return string.Join(",", keys);
			}

			/// <summary>
			/// Checks account of previous limitations.
			/// Previous does not support nested aggregates and scopes on db level.
			/// </summary>
			private static void VerifyPreviousArgument(ExpressionInfo expr)
			{
				var fn = expr as FunctionExpressionInfo;
				if (fn == null) return;

				if (string.Equals(fn.MethodName, "Previous", StringComparison.OrdinalIgnoreCase))
					throw new Exceptions.InvalidDefinitionException(
						"Previous function cannot contain nested Previous function.");
				if (string.Equals(fn.MethodName, "Aggregate", StringComparison.OrdinalIgnoreCase))
					throw new Exceptions.InvalidDefinitionException(
						"Previous function cannot contain nested Aggregate function.");
				if (string.Equals(fn.MethodName, "Level", StringComparison.OrdinalIgnoreCase))
					throw new Exceptions.InvalidDefinitionException(
						"Previous function cannot contain nested Level function.");
				if (string.Equals(fn.MethodName, "InScope", StringComparison.OrdinalIgnoreCase))
					throw new Exceptions.InvalidDefinitionException(
						"Previous function cannot contain nested InScope function.");

				// The name checks above run before this, so their messages take priority over the
				// ones below.
				var aggInfo = AggregateHelper.Describe(fn);
				if (aggInfo != null)
				{
					if (aggInfo.IsRecursive)
					{
						throw new Exceptions.InvalidDefinitionException(
								"Previous function cannot contain nested recursive aggregates.");
					}

					if (aggInfo.Func == AggregateFunction.Aggregate)
					{
						throw new Exceptions.InvalidDefinitionException(
								"Previous function cannot contain nested Aggregate function.");
					}
				}
			}
		}

		internal static class RunningValueImpl
		{
			/// <summary>
			/// Convert RunningValue function to evaluable expression over db.
			/// </summary>
			/// <param name="scope">A scope of the function.</param>
			/// <param name="aggregate">Agg of RunningValue.</param>
			/// <returns>An expression to get function results from db.</returns>
			public static ExpressionInfo RequestRunningValue(AggregateScope scope, AggregateInfo aggregate)
			{
				// In the page header or footer the running value is treated as an ordinary
				// aggregate.
				if (scope.Region is Definitions.Report)
					return RequestAggregate(scope, aggregate); // do not process RunningValue in page header / footer

				if (scope.Column != null)
					return RequestRunningValueInTablixCell(scope, aggregate);

				var scopes = CollectScopes(scope, aggregate);
				return string.Format("=GetRunningValue({0})", MakeArgs(scopes, aggregate));
			}

			/// <summary>
			/// Collects the scopes for aggregate evaluation.
			/// There are three cases:
			/// 1) Aggregate should evaluate over the whole tablix. We return all the scopes, even so they refer to different datasets.
			/// 2) Aggregate should evaluate over the particular grouping. We collect scopes until the grouping is found.
			///		Tablix and all other scopes above requested grouping do not belong to running chain.
			/// 3) Aggregate should evaluate over the particular dataset. If so, the dataset is within the same tablix and
			///		is above the current scope. So we collect scopes until the dataset is found.
			/// </summary>
			/// <param name="scope">An origin scope.</param>
			/// <param name="agg">An aggregate to collect.</param>
			/// <returns>Ordered enumerable of scopes.</returns>
			static IEnumerable<AggregateScope> CollectScopes(AggregateScope scope, AggregateInfo agg)
			{
				if (!agg.IsScopeSpecified)
				{
					return new[] { scope };
				}

				if (agg.IsNothingScope)
				{
					return scope.SelfAndAncestors()
						.TakeWhile(t => !(t.Region is Definitions.DataSet))
						.ToArray();
				}

				var collected = new List<AggregateScope>();
				for (var parent = scope; parent != null; parent = parent.Parent)
				{
					collected.Add(parent);
					// A scope also matches when one of its regions carries the name, so a dataset
					// or region name in the same tablix ends the chain there.
					if (StringComparer.InvariantCultureIgnoreCase.Equals(parent.Name, agg.ScopeName)
						|| parent.Regions.Any(r => StringComparer.InvariantCultureIgnoreCase.Equals(r.Name, agg.ScopeName)))
					{
						return collected;
					}
				}

				//If didn't found, just return the scope itself.
				return new[] {scope};
			}

			private static string MakeArgs(IEnumerable<AggregateScope> scopes, AggregateInfo agg)
			{
				// The aggregate is inserted into every collected scope, and the engine receives
				// their indices in order from innermost to outermost.
				return string.Join(", ", scopes
					.Select(t => t.InsertAggregate(agg).ToString(CultureInfo.InvariantCulture)).ToArray());
			}

			private static ExpressionInfo RequestRunningValueInTablixCell(AggregateScope scope, AggregateInfo agg)
			{
				if (!agg.IsScopeSpecified || agg.IsNothingScope)
				{
					//Apparently this recursion is too big: while evaluating the header row we meet detail group.
					//We need to go upwards, evaluate all other headers then collect all scopes to evaluate the running value.
					var scopes = GetLastTablixContext(scope.Parent).Parent.SelfAndAncestors().TakeWhile(t => !(t.Region is Definitions.DataSet)).ToArray();
					return scopes.Length > 0
						? string.Format("=GetCellRunningValue({0},{1},{2},{3})", scope.InsertAggregate(agg), -1, -1, MakeArgs(scopes, agg))
						: string.Format("=GetCellRunningValue({0},{1},{2})", scope.InsertAggregate(agg), -1, -1);
				}

				var parentDistance = DistanceToScope(scope.Parent, agg.ScopeName);
				var columnDistance = DistanceToScope(scope.Column, agg.ScopeName);

				// If neither the row chain nor the column chain contains the named scope, the
				// result is Nothing.
				if (parentDistance == -1 && columnDistance == -1) return NothingExpressionInfo.Create();

				// Each distance counts the parent steps from the row or column scope to the named
				// one, and -1 means the scope was not found on that axis.
				return string.Format("=GetCellRunningValue({0},{1},{2})", scope.InsertAggregate(agg), parentDistance, columnDistance);
			}

			static AggregateScope GetLastTablixContext(AggregateScope scope)
			{
				AggregateScope last = scope.Region is Definitions.Tablix ? scope : null;
				var current = scope;
				while (current.Parent != null)
				{
					current = current.Parent;
					if (current.Region is Definitions.Tablix) last = current;
				}
				return last;
			}

			static int DistanceToScope(AggregateScope scope, string name)
			{
				int distance = 0;
				while (scope != null)
				{
					if (StringComparer.InvariantCultureIgnoreCase.Equals(scope.Name, name)) return distance;
					scope = scope.Parent;
					distance++;
				}

				return -1;
			}
		}
	}
}
