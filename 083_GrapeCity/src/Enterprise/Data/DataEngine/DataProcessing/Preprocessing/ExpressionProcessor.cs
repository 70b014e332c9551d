/*
 * Rewrites report expressions so that aggregate-style calls become references to aggregates
 * registered on an AggregateScope. RequestExpression is the entry point: constants pass through, a
 * plain field expression is wrapped as a First aggregate, and anything else goes to
 * RequestAggregates, which walks the expression tree. Each recognised aggregate is inserted into a
 * chosen scope with InsertAggregate and replaced by a generated call such as GetAggregate,
 * GetRegionAggregate, GetRunningValue or GetCellRunningValue that carries the returned index.
 * Previous, Level, RunningValue and RowNumber each take their own path. ContainsAggregates decides
 * whether a tree holds any of these constructs.
 */
using System;
using System.Text;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;

using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing.Preprocessing
{
	static class ExpressionProcessor
	{
		/// <summary>
		/// Fixed results returned by RequestLevel, built from expression text through the string
		/// conversion to ExpressionInfo.
		/// </summary>
		static class Exprs
		{
			public static readonly ExpressionInfo Zero = "=0";
			public static readonly ExpressionInfo Level = "=Level()";
		}

		public static ExpressionInfo RequestExpression(AggregateScope scope, ExpressionInfo expr)
		{
			// Null, empty and constant expressions need no aggregate and are returned unchanged.
			if (expr.IsNullOrEmpty() || expr.IsConstant)
			{
				return expr;
			}

			// An expression that refers to fields but holds no aggregate, such as a bare field
			// reference, is evaluated as the First value of that expression in the scope.
			if (!ContainsAggregates(expr, false, scope) && RequiresAggregate(expr))
			{
				var aggregateInfo = AggregateInfo.First(expr);
				return RequestAggregate(scope, aggregateInfo);
			}

			return RequestAggregates(scope, expr);
		}

		private static bool RequiresAggregate(ExpressionInfo expr)
		{
			return expr.HasFieldRefs();
		}

		/// <summary>
		/// Rewrites the tree bottom-up. Checks run in a fixed order: the scope's own resolution of
		/// the whole expression, then unqualified known function names, then a generic rebuild of
		/// function, compound and cast nodes. Any other node is returned as is.
		/// </summary>
		private static ExpressionInfo RequestAggregates(AggregateScope scope, ExpressionInfo expr)
		{
			if (scope != null)
			{
				// When the scope's provider maps the whole expression to an aggregate function,
				// that expression becomes the single argument of an aggregate bound to the scope's
				// own name.
				var func = scope.ResolveAggregateFunction(expr);
				if (func != AggregateDataProviderExtension.NoAggregate)
					return RequestAggregate(scope, new AggregateInfo(func, new[] { expr }, scope.Name, false, false));
			}

			var functionExpr = expr as FunctionExpressionInfo;
			if (functionExpr != null)
			{
				if (functionExpr.Qualifier == null)
				{
					var agg = AggregateHelper.Describe(functionExpr);
					if (agg != null)
					{
						// In a detail scope, an aggregate without an explicit scope is rebound to
						// the nearest ancestor with a non-empty name, skipping unnamed ones. If no
						// ancestor is named, the aggregate stays unscoped.
						if (scope.IsDetail && !agg.IsScopeSpecified && scope.Parent != null)
						{
							var namedParent = scope.Parent;
							while (namedParent != null && String.IsNullOrEmpty(namedParent.Name))
								namedParent = namedParent.Parent;
							if (namedParent != null && !String.IsNullOrEmpty(namedParent.Name))
								agg = new AggregateInfo(agg.Func, agg.Arguments, namedParent.Name, false, agg.IsRecursive);
						}
						return RequestAggregate(scope, agg);
					}

					if (String.Equals(functionExpr.MethodName, "Previous", StringComparison.OrdinalIgnoreCase))
						return PreviousImpl.RequestPrevious(scope, functionExpr);

					if (String.Equals(functionExpr.MethodName, "Level", StringComparison.OrdinalIgnoreCase))
					{
						var scopeName = AggregateHelper.EvalScopeName(functionExpr.Arguments.FirstOrDefault());
						return RequestLevel(scope, scopeName);
					}

					if (String.Equals(functionExpr.MethodName, "RunningValue", StringComparison.OrdinalIgnoreCase))
					{
						agg = AggregateHelper.DescribeRunningValue(functionExpr);
						if (agg == null)
							return NothingExpressionInfo.Create();
						return RunningValueImpl.RequestRunningValue(scope, agg);
					}

					if (String.Equals(functionExpr.MethodName, "RowNumber", StringComparison.OrdinalIgnoreCase))
					{
						agg = AggregateHelper.DescribeRowNumber(functionExpr);
						return RunningValueImpl.RequestRunningValue(scope, agg);
					}
				}

				// Qualified calls and unrecognised names keep their method name, but their
				// qualifier and each argument are requested recursively. ToArray below runs the
				// lazy Select, so each argument is requested once.
				var qualifier = RequestExpression(scope, functionExpr.Qualifier);
				var arguments = functionExpr.Arguments.Select(a => RequestExpression(scope, a));

				return new FunctionExpressionInfo("", expr.ResultType, qualifier, functionExpr.MethodName, arguments.ToArray());
			}

			var compoundExpr = expr as CompoundExpressionInfo;
			if (compoundExpr != null)
			{
				var t1 = RequestExpression(scope, compoundExpr.InfoLeft);
				var t2 = RequestExpression(scope, compoundExpr.InfoRight);

				return new CompoundExpressionInfo("", expr.ResultType, t1, t2, compoundExpr.OperatorType);
			}

			var castExpr = expr as IntrinsicCastExpressionInfo;
			if (castExpr != null)
			{
				var value = RequestExpression(scope, castExpr.Value);
				return new IntrinsicCastExpressionInfo("", value, expr.ResultType, castExpr.IntrinsicType);
			}

			return expr;
		}

		/// <summary>
		/// Picks the scope that receives the aggregate. An unscoped aggregate goes to the current
		/// scope, and a Nothing scope goes to the nearest scope whose region is a DataSet. A named
		/// scope is tried first through ResolveScope and then through ResolveRegionScope. When
		/// nothing resolves, the aggregate falls back to the current scope.
		/// </summary>
		private static ExpressionInfo RequestAggregate(this AggregateScope current, AggregateInfo agg)
		{
			if (!agg.IsScopeSpecified)
				return InsertAndMakeExpr(agg, current);

			if (agg.IsNothingScope)
			{
				var result = current.ResolveScope(t => t.Region is Def.DataSet, (scope, steps) => ExpressionProcessor.InsertAndMakeExpr(agg, scope, steps));
				return result ?? InvalidScope(current, agg);
			}

			var expr = current.ResolveScope(agg.ScopeName, (scope, steps, axis) => ExpressionProcessor.InsertAndMakeExpr(agg, scope, steps, axis));
			if (expr != null)
				return expr;

			expr = current.ResolveRegionScope(agg.ScopeName, (scope, steps, region) =>
			{
				var index = scope.InsertAggregate(agg);
				return "=GetRegionAggregate({0}, {1}, {2})".F(index, steps, region);
			});
			return expr ?? InvalidScope(current, agg);
		}

		/// <summary>
		/// Clears the scope name and the recursive flag before insertion, so the stored aggregate
		/// does not depend on scope; recursion is passed as a call argument instead. Trailing zero
		/// arguments are dropped. With index 5, steps 2, axis 0 and recursive 0, the result is
		/// "=GetAggregate(5,2)". With steps 0, axis 0 and recursive 1, all three are kept:
		/// "=GetAggregate(5,0,0,1)".
		/// </summary>
		private static ExpressionInfo InsertAndMakeExpr(AggregateInfo agg, AggregateScope scope, int steps = 0, int axis = 0)
		{
			var recursive = agg.IsRecursive ? 1 : 0;

			agg = new AggregateInfo(agg.Func, agg.Arguments, null, false, false);

			var index = scope.InsertAggregate(agg);
			var args = new[] { steps, axis, recursive }.Reverse().SkipWhile(t => t == 0).Reverse().Select(t => t.ToString(CultureInfo.InvariantCulture)).ToArray();
			var argString = args.Length > 0 ? "," + string.Join(",", args) : "";
			return "=GetAggregate({0}{1})".F(index, argString);
		}

		/// <summary>
		/// An unresolved scope is handled like an unscoped aggregate: it is inserted into the
		/// current scope with steps and axis of 0.
		/// </summary>
		private static ExpressionInfo InvalidScope(AggregateScope scope, AggregateInfo agg)
		{
			return InsertAndMakeExpr(agg, scope);
		}

		private static ExpressionInfo RequestLevel(AggregateScope current, string scopeName)
		{
			if (String.IsNullOrEmpty(scopeName))
			{
				// Finds the first scope, starting with the current one at index 0, whose Group has
				// a non-empty Parent expression.
				var target = current.SelfAndAncestors().AsIndexed().FirstOrDefault(p => p.Item.Group != null && !p.Item.Group.Parent.IsNullOrEmpty());
				// A match at index 0, or no match at all, gives the plain "=Level()". A match two
				// scopes up gives "=Level(2)".
				if (target.Item != null && target.Index != default(int))
				{
					return "=Level({0})".F(target.Index);
				}
				else
				{
					return Exprs.Level;
				}
			}
			else
			{
				// A named scope is encoded as its steps and axis. A name that does not resolve
				// gives the constant 0.
				var expr = current.ResolveScope(scopeName, (scope, steps, axis) => "=Level({0}, {1})".F(steps, axis));
				if (expr != null)
					return expr;
				return Exprs.Zero;
			}
		}

		internal static class PreviousImpl
		{
			/*
			* Approach: 
			* 
			* Previous(field, <scope>) -> Previous(field, keyFn(scope))
			* Previous(field)          -> Previous(field, "")
			* 
			* Where keyFn(scope) is defined as follows:
			* 
			* keyFn(scope) -> defn || group ? keyFn(parentOf(scope)) + groupKeyFn(scope) : ""
			* groupKeyFn(scope) -> scope || group ? groupName + ":" + groupIndex + ":" + groupSortOrderExpression : ""
			*/

			public static ExpressionInfo RequestPrevious(AggregateScope scope, FunctionExpressionInfo fn)
			{
				// The first argument is validated first. If it holds aggregates, its tree is
				// rewritten; otherwise it becomes a Last aggregate in the current scope.
				var aggregateArg = fn.Arguments.FirstOrDefault();
				VerifyPreviousArgument(aggregateArg);
				var aggregate = ContainsAggregates(aggregateArg) ?
							    RequestAggregates(scope, aggregateArg) :
							    scope.RequestAggregate(AggregateInfo.Last(aggregateArg));
				var sb = new StringBuilder();
				// The key covers each scope from the current one up to, but not including, the
				// named scope. A group scope adds "G_" plus its group keys, and a region scope
				// adds "R_" plus its Index, each ending with ";". If the name matches no ancestor,
				// the whole chain is used. Without a scope name, the key is empty.
				var scopeName = AggregateHelper.EvalScopeName(fn.Arguments.Skip(1).FirstOrDefault());
				if (!String.IsNullOrEmpty(scopeName))
				{
					foreach (var parentScope in scope.SelfAndAncestors().TakeWhile(t => !StringComparer.InvariantCultureIgnoreCase.Equals(t.Name, scopeName)))
						if (parentScope.Group != null)
							sb.AppendFormat("G_{0};", MakeGroupKey(parentScope, parentScope.Group));
						else if (parentScope.Region != null)
							sb.AppendFormat("R_{0};", parentScope.Index);
				}
				// The rewritten call keeps the method name and always has exactly two arguments:
				// the requested aggregate and the key as a string constant.
				return new FunctionExpressionInfo("",
					                              ExpressionResultType.Variant, 
					                              null,
					                              fn.MethodName, 
				                                  new ExpressionInfo[] { 
												       aggregate, 
                                                       new ConstantExpressionInfo("", sb.ToString(), ExpressionResultType.String, false) 
                                                 });
			}

			/// <summary>
			/// Each group expression is requested as a First aggregate in the given scope. The
			/// Expression of the first argument of the resulting call is kept, and results that are
			/// not function calls, or that have no arguments, are skipped. The kept parts are
			/// joined with commas.
			/// </summary>
			private static string MakeGroupKey(AggregateScope parent, Def.Group grp)
			{
				var keys = from expr in grp.GroupExpressions
                           let keyFn = parent.RequestAggregate(AggregateInfo.First(expr)) as FunctionExpressionInfo
                           where keyFn != null
						   let arg = keyFn.Arguments.FirstOrDefault()
						   where arg != null
						   select arg.Expression;
				return String.Join(",", keys.ToArray());
			}

			/// <summary>
			/// Only the top-level node of the argument is checked. A non-function argument always
			/// passes.
			/// </summary>
			private static void VerifyPreviousArgument(ExpressionInfo expr)
			{
				var fn = expr as FunctionExpressionInfo;
				if (fn == null)
					return;

				if (String.Equals(fn.MethodName, "Previous", StringComparison.OrdinalIgnoreCase))
					throw new InvalidDefinitionException("Previous function cannot contain nested Previous function.");

				if (String.Equals(fn.MethodName, "Aggregate", StringComparison.OrdinalIgnoreCase))
					throw new InvalidDefinitionException("Previous function cannot contain nested Aggregate function.");

				if (String.Equals(fn.MethodName, "Level", StringComparison.OrdinalIgnoreCase))
					throw new InvalidDefinitionException("Previous function cannot contain nested Level function.");

				if (String.Equals(fn.MethodName, "InScope", StringComparison.OrdinalIgnoreCase))
					throw new InvalidDefinitionException("Previous function cannot contain nested InScope function.");

				var agg = AggregateHelper.Describe(fn);
				if (agg != null)
				{
					if (agg.IsRecursive)
						throw new InvalidDefinitionException("Previous function cannot contain nested recursive aggregates.");

					if (agg.Func == AggregateFunction.Aggregate)
						throw new InvalidDefinitionException("Previous function cannot contain nested Aggregate function.");
				}
			}
		}

		internal static class RunningValueImpl
		{
			public static ExpressionInfo RequestRunningValue(AggregateScope scope, AggregateInfo aggregate)
			{
				// At report level, a running value is requested like an ordinary aggregate.
				if (scope.Region is Def.Report)
				{
					return RequestAggregate(scope, aggregate);
				}

				// A scope with a Column lies in a tablix cell, where row and column chains are
				// both measured.
				if (scope.Column != null)
				{
					return RequestRunningValueInTablixCell(scope, aggregate);
				}

				var scopes = CollectScopes(scope, aggregate);
				// The aggregate is inserted into each collected scope, and the indices are listed
				// in order from the innermost scope, for example "=GetRunningValue(4, 1)".
				return "=GetRunningValue({0})".F(MakeArgs(scopes, aggregate));
			}

			/// <summary>
			/// An unscoped aggregate uses only the current scope, and a Nothing scope uses every
			/// scope below the first DataSet scope. A named scope uses the chain from the current
			/// scope up to and including the first scope whose name, or one of whose regions'
			/// names, matches case-insensitively. An unmatched name falls back to the current
			/// scope.
			/// </summary>
			private static IEnumerable<AggregateScope> CollectScopes(AggregateScope scope, AggregateInfo agg)
			{
				if (!agg.IsScopeSpecified)
					return new[] { scope };

				if (agg.IsNothingScope)
					return scope.SelfAndAncestors().TakeWhile(t => !(t.Region is Def.DataSet)).ToArray();

				var reqCtx = new List<AggregateScope>();
				for (var parent = scope; parent != null; parent = parent.Parent)
				{
					reqCtx.Add(parent);
					if (StringComparer.InvariantCultureIgnoreCase.Equals(parent.Name, agg.ScopeName)
					 || parent.Regions.Any(r => StringComparer.InvariantCultureIgnoreCase.Equals(r.Name, agg.ScopeName)))
					{
						return reqCtx;
					}

				}

				return new[] { scope };
			}

			private static string MakeArgs(IEnumerable<AggregateScope> scopes, AggregateInfo agg)
			{
				// InsertAggregate is called once per scope here, so building the arguments also
				// registers the aggregate in each scope.
				return String.Join(", ", scopes.Select(t => t.InsertAggregate(agg).ToString(CultureInfo.InvariantCulture)).ToArray());
			}

			private static ExpressionInfo RequestRunningValueInTablixCell(AggregateScope scope, AggregateInfo agg)
			{
				if (!agg.IsScopeSpecified || agg.IsNothingScope)
				{
					// Collects scopes from the parent of the outermost Tablix ancestor up to the
					// first DataSet scope. The row and column distances are both given as -1.
					var contexts = GetLastTablixContext(scope.Parent).Parent.SelfAndAncestors().TakeWhile(t => !(t.Region is Def.DataSet)).ToArray();
					if (contexts.Length > 0)
						return "=GetCellRunningValue({0},{1},{2},{3})".F(scope.InsertAggregate(agg), -1, -1, MakeArgs(contexts, agg));
					else
						return "=GetCellRunningValue({0},{1},{2})".F(scope.InsertAggregate(agg), -1, -1);
				}

				// Distances are counted separately along the row chain from the parent scope and
				// along the column chain. If neither chain holds the name, the result is Nothing.
				var rowDist = DistanceToScope(scope.Parent, agg.ScopeName);
				var colDist = DistanceToScope(scope.Column, agg.ScopeName);

				if (rowDist == -1 && colDist == -1)
					return NothingExpressionInfo.Create();

				return "=GetCellRunningValue({0},{1},{2})".F(scope.InsertAggregate(agg), rowDist, colDist);
            }

			/// <summary>
			/// Returns the farthest ancestor whose region is a Tablix, excluding the start scope
			/// itself, or null if there is none.
			/// </summary>
			private static AggregateScope GetLastTablixContext(AggregateScope scope)
			{
				AggregateScope result = null;
				var parent = scope;
				while (parent.Parent != null)
				{
					parent = parent.Parent;
					if (parent.Region is Def.Tablix)
						result = parent;
                }
				return result;
			}

			/// <summary>
			/// Returns 0 when the start scope itself matches, 1 for its parent, and so on. A null
			/// start or no match returns -1.
			/// </summary>
			private static int DistanceToScope(AggregateScope scope, string name)
			{
				var result = 0;
				for (; scope != null; scope = scope.Parent, result++)
					if (StringComparer.InvariantCultureIgnoreCase.Equals(scope.Name, name))
						return result;
				return -1;
			}
		}

		public static bool ContainsAggregates(ExpressionInfo e, bool withScope = false, AggregateScope scope = null)
		{
			if (e.IsNullOrEmpty() || e.IsConstant)
				return false;

			// Examines every node of the flattened tree. Qualified calls do not count themselves,
			// but their child nodes are still visited.
			return e.Flatten(t => t.Children()).Any(t =>
			{
				if (AggregateDataProviderExtension.ResolveAggregateFunction(scope, t) != AggregateDataProviderExtension.NoAggregate)
					return true;

				var fn = t as FunctionExpressionInfo;
				if (fn == null || fn.Qualifier != null)
					return false;

				if (AggregateFunctions.Lookup.ContainsKey(fn.MethodName))
				{
					// With withScope, a known aggregate counts only when it is describable and
					// names an explicit scope.
					if (withScope)
					{
						var agg = AggregateHelper.Describe(fn);
						if (agg != null)
							return agg.IsScopeSpecified;
						return false;
					}

					return true;
				}

				if (String.Equals(fn.MethodName, "Level", StringComparison.OrdinalIgnoreCase)
					|| String.Equals(fn.MethodName, "RunningValue", StringComparison.OrdinalIgnoreCase)
					|| String.Equals(fn.MethodName, "RowNumber", StringComparison.OrdinalIgnoreCase)
					|| String.Equals(fn.MethodName, "Previous", StringComparison.OrdinalIgnoreCase)
				   )
				{
					return true;
				}
				return false;
			});
		}
	}
}
