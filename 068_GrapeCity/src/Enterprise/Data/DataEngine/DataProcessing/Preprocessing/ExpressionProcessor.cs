/*
 * Rewrites report expressions so that aggregate, Previous, Level, RunningValue and RowNumber calls
 * become index-based runtime calls such as GetAggregate, GetRegionAggregate, GetRunningValue,
 * GetCellRunningValue and Level(n). RequestExpression is the entry point: an expression without
 * aggregates is wrapped as a First aggregate of the scope, and anything else goes to
 * RequestAggregates, which walks the tree and rebuilds function, compound and cast nodes around
 * rewritten children. Each aggregate is registered through AggregateScope.InsertAggregate, and the
 * returned index is written into the generated expression text. Rewriting therefore changes the
 * scope tree as a side effect. PreviousImpl and RunningValueImpl handle the functions that depend
 * on a chain of scopes rather than a single one.
 */
using GrapeCity.Enterprise.Data.DataEngine;
using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Globalization;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing.Preprocessing
{
    internal static class ExpressionProcessor
    {
        /// <summary>
        /// Fixed results used by RequestLevel when a Level call cannot be tied to a group.
        /// </summary>
        private static class Exprs
        {
            public static readonly ExpressionInfo Zero = "=0";

            public static readonly ExpressionInfo Level = "=Level()";
        }

        /// <summary>
        /// Null, empty and constant expressions come back unchanged. Every other expression is
        /// turned into text that refers to an aggregate index inserted into the scope tree.
        /// </summary>
        public static ExpressionInfo RequestExpression(AggregateScope scope, ExpressionInfo expr)
        {
            if (expr.IsNullOrEmpty() || expr.IsConstant) return expr;

            // The scope is passed so that functions the scope itself resolves as aggregates also
            // count. Without aggregates, the whole expression is requested as a First aggregate.
            if (!ContainsAggregates(expr, false, scope))
            {
                // we assume the whole expression is evaluated in context of the AggregateScope

                var agg = AggregateInfo.First(expr);
                return scope.RequestAggregate(agg);
            }

            return RequestAggregates(scope, expr);
        }

        /// <summary>
        /// Checks run in a fixed order: a scope-resolved aggregate function first, then the special
        /// unqualified functions, then a generic rebuild of function, compound and cast nodes. Any
        /// other node kind is returned as is.
        /// </summary>
        private static ExpressionInfo RequestAggregates(AggregateScope scope, ExpressionInfo expr)
        {
            FunctionExpressionInfo exprAsFunc;
            CompoundExpressionInfo exprAsCompound;
            IntrinsicCastExpressionInfo exprAsIntCast;

            // When the scope recognizes the whole node as an aggregate function, the node becomes
            // the sole argument of that aggregate in the current scope.
            if (scope != null)
            {
                var aggFunc = scope.ResolveAggregateFunction(expr);
                if (aggFunc != AggregateDataProviderExtension.NoAggregate)
                {
                    var agg = new AggregateInfo(aggFunc, new[] { expr }, scope.Name, false, false);
                    return scope.RequestAggregate(agg);
                }
            }

            exprAsFunc = expr as FunctionExpressionInfo;
            if (exprAsFunc != null)
            {
                if (exprAsFunc.Qualifier == null)
                {
                    // First(x), where x is itself a scope-resolved aggregate function, collapses
                    // into that aggregate over x instead of a First aggregate.
                    if (string.Equals(exprAsFunc.MethodName, "First", StringComparison.OrdinalIgnoreCase)
                        && scope != null)
                    {
                        var argExpr = exprAsFunc.Arguments.FirstOrDefault();
                        if (argExpr != null)
                        {
                            var aggFunc = scope.ResolveAggregateFunction(argExpr);
                            if (aggFunc != AggregateDataProviderExtension.NoAggregate)
                            {
                                var agg = new AggregateInfo(aggFunc, new[] { argExpr }, scope.Name, false, false);
                                return scope.RequestAggregate(agg);
                            }
                        }
                    }

                    // Describe yields an AggregateInfo only for recognized aggregate calls, so a
                    // null here moves on to the named special functions.
                    AggregateInfo descr = exprAsFunc.Describe();
                    if (descr != null)
                    {
                        // An unscoped aggregate in a detail scope is retargeted to the nearest
                        // ancestor that has a name, skipping unnamed ancestors. If no such
                        // ancestor exists, the aggregate stays unscoped and binds to the current
                        // scope.
                        if (scope.IsDetail && !descr.IsScopeSpecified && scope.Parent != null)
                        {
                            var groupScope = scope.Parent;
                            while (groupScope != null && string.IsNullOrEmpty(groupScope.Name))
                            {
                                groupScope = groupScope.Parent;
                            }
                            if (groupScope != null && !string.IsNullOrEmpty(groupScope.Name))
                            {
                                descr = new AggregateInfo(descr.Func, descr.Arguments, groupScope.Name, false, descr.IsRecursive);
                            }
                        }
                        return scope.RequestAggregate(descr);
                    }

                    if (string.Equals(exprAsFunc.MethodName, "Previous", StringComparison.OrdinalIgnoreCase))
                    {
                        return PreviousImpl.RequestPrevious(scope, exprAsFunc);
                    }

                    if (string.Equals(exprAsFunc.MethodName, "Level", StringComparison.OrdinalIgnoreCase))
                    {
                        var groupName = AggregateHelper.EvalScopeName(exprAsFunc.Arguments.FirstOrDefault());
                        return RequestLevel(scope, groupName);
                    }

                    // A RunningValue call that cannot be described becomes a Nothing expression
                    // instead of a running value.
                    if (string.Equals(exprAsFunc.MethodName, "RunningValue", StringComparison.OrdinalIgnoreCase))
                    {
                        descr = AggregateHelper.DescribeRunningValue(exprAsFunc);
                        if (descr == null)
                            return NothingExpressionInfo.Create();
                        return RunningValueImpl.RequestRunningValue(scope, descr);
                    }

                    if (string.Equals(exprAsFunc.MethodName, "RowNumber", StringComparison.OrdinalIgnoreCase))
                    {
                        descr = AggregateHelper.DescribeRowNumber(exprAsFunc);
                        return RunningValueImpl.RequestRunningValue(scope, descr);
                    }
                }

                // Qualified calls and unrecognized unqualified calls are rebuilt. An identifier
                // qualifier is kept verbatim, while any other qualifier and every argument go back
                // through RequestExpression, so plain field arguments become First aggregates.
                var qualifier = (ExpressionInfo)exprAsFunc.Qualifier is IdentifierExpressionInfo
                    ? exprAsFunc.Qualifier
                    : RequestExpression(scope, exprAsFunc.Qualifier);
                ExpressionInfo[] arguments = exprAsFunc.Arguments.Select(a => RequestExpression(scope, a)).ToArray();
                return new FunctionExpressionInfo("", expr.ResultType, qualifier, exprAsFunc.MethodName, arguments);
            }

            exprAsCompound = expr as CompoundExpressionInfo;
            if (exprAsCompound != null)
            {
                // Both operands are rewritten independently; the operator and result type carry
                // over to the new node.
                var left = RequestExpression(scope, exprAsCompound.InfoLeft);
                var right = RequestExpression(scope, exprAsCompound.InfoRight);
                return new CompoundExpressionInfo("", expr.ResultType, left, right, exprAsCompound.OperatorType);
            }

            exprAsIntCast = expr as IntrinsicCastExpressionInfo;
            if (exprAsIntCast != null)
            {
                var value = RequestExpression(scope, exprAsIntCast.Value);
                return new IntrinsicCastExpressionInfo("", value, expr.ResultType, exprAsIntCast.IntrinsicType);
            }

            return expr;
        }


        /// <summary>
        /// Resolves the scope that should own the aggregate. Unscoped aggregates go to the current
        /// scope, and the Nothing scope goes to the nearest ancestor whose region is a DataSet. A
        /// named scope is matched first as a scope and then as a region. If nothing matches,
        /// InvalidScope falls back to the current scope.
        /// </summary>
        private static ExpressionInfo RequestAggregate(this AggregateScope current, AggregateInfo agg)
        {
            if (!agg.IsScopeSpecified)
            {
                return InsertAndMakeExpr(agg, current);
            }

            ExpressionInfo res;
            if (agg.IsNothingScope)
            {
                res = current.ResolveScope(t => t.Region is DataDefinitions.DataSet, (scope, steps) => InsertAndMakeExpr(agg, scope, steps));
                return res ?? InvalidScope(current, agg);
            }

            res = current.ResolveScope(agg.ScopeName, (scope, steps, axis) => InsertAndMakeExpr(agg, scope, steps, axis));
            if (res != null) return res;
            
            // A region match yields GetRegionAggregate, which always carries the index, the step
            // count and the region, even when these are zero.
            res = current.ResolveRegionScope(agg.ScopeName, (scope, steps, region) =>
            {
                int aggIndex = scope.InsertAggregate(agg);
                return (ExpressionInfo)$"=GetRegionAggregate({aggIndex}, {steps}, {region})";
            });
            return res ?? InvalidScope(current, agg);

        }

        /// <summary>
        /// The scope name and the recursive flag are cleared before insertion, because the owning
        /// scope is already chosen and the recursive flag travels as an argument instead.
        /// </summary>
        private static ExpressionInfo InsertAndMakeExpr(AggregateInfo agg, AggregateScope scope, int steps = 0, int axis = 0)
        {
            int recursive = agg.IsRecursive ? 1 : 0;
            agg = new AggregateInfo(agg.Func, agg.Arguments, null, false, false);
            int aggIndex = scope.InsertAggregate(agg);

            // Trailing zeros are dropped but inner zeros are kept. With index 5: steps 2 gives
            // "=GetAggregate(5,2)", recursive alone gives "=GetAggregate(5,0,0,1)", and all zeros
            // give "=GetAggregate(5)".
            var parts = Enumerable.Reverse(new[] { steps, axis, recursive }).SkipWhile(t => t == 0).Reverse()
                .Select(t => t.ToString(CultureInfo.InvariantCulture)).ToArray();
            var addition = parts.Length != 0 ? ("," + string.Join(",", parts)) : "";
            return (ExpressionInfo)$"=GetAggregate({aggIndex}{addition})";
        }

        /// <summary>
        /// An unresolvable scope is not an error: the aggregate is inserted into the current scope
        /// as if no scope had been given.
        /// </summary>
        private static ExpressionInfo InvalidScope(AggregateScope scope, AggregateInfo agg)
        {
            return InsertAndMakeExpr(agg, scope);
        }


        /// <summary>
        /// Without a scope name, the method looks for the nearest self-or-ancestor whose group has
        /// a non-empty Parent expression and emits its distance. A match two levels up gives
        /// "=Level(2)". A match on the current scope itself, or no match, gives "=Level()". A named
        /// scope that resolves gives "=Level(steps, axis)", and one that does not resolve gives
        /// "=0".
        /// </summary>
        private static ExpressionInfo RequestLevel(AggregateScope current, string scopeName)
        {
            if (string.IsNullOrEmpty(scopeName))
            {
                var selfOrGroup = current.SelfAndAncestors().AsIndexed().FirstOrDefault(
                    p => p.Item.Group != null && !p.Item.Group.Parent.IsNullOrEmpty());
                if (selfOrGroup.Item != null && selfOrGroup.Index != 0)
                {
                    return (ExpressionInfo)$"=Level({selfOrGroup.Index})";
                }
                // if failed, fall back to Level()
                return Exprs.Level;                
            }

            string expr = current.ResolveScope(scopeName,
                (scope, steps, axis) => $"=Level({steps}, {axis})");
            if (expr != null) return (ExpressionInfo)expr;
       
            return Exprs.Zero;
        }


        /// <summary>
        /// Flattens the expression tree and reports true as soon as any node is an aggregate. With
        /// withScope set, known aggregate functions count only when they name an explicit scope.
        /// </summary>
        public static bool ContainsAggregates(ExpressionInfo e, bool withScope = false, AggregateScope scope = null)
        {
            if (e.IsNullOrEmpty()) return false;
            if (e.IsConstant) return false;
            
            return e.Flatten(t => t.Children()).Any(t =>
            {
                var aggFunc = scope.ResolveAggregateFunction(t);
                if (aggFunc != AggregateDataProviderExtension.NoAggregate) return true;
                
                // Qualified calls never count as aggregates by themselves.
                var tw = t as FunctionExpressionInfo;
                if (tw == null || tw.Qualifier != null) return false;

                if (AggregateFunctions.Lookup.ContainsKey(tw.MethodName))
                {
                    if (withScope)
                    {
                        var aggInfo = tw.Describe();
                        return aggInfo != null && aggInfo.IsScopeSpecified;
                    }
                    return true;
                }
                
                // These functions count regardless of withScope, because each needs the rewriting
                // done by RequestAggregates.
                if (string.Equals(tw.MethodName, "Level", StringComparison.OrdinalIgnoreCase) 
                    || string.Equals(tw.MethodName, "RunningValue", StringComparison.OrdinalIgnoreCase)
                    || string.Equals(tw.MethodName, "RowNumber", StringComparison.OrdinalIgnoreCase)
                    || string.Equals(tw.MethodName, "Previous", StringComparison.OrdinalIgnoreCase)
                    )
                {
                    return true;
                }

                return false;
            });
        }
        



        internal static class PreviousImpl
        {
            /// <summary>
            /// The argument is validated first. Then it is either rewritten in place, when it holds
            /// aggregates, or wrapped as a Last aggregate of the scope. A second, constant argument
            /// carries a key string describing the scopes between the current scope and the named
            /// one.
            /// </summary>
            public static ExpressionInfo RequestPrevious(AggregateScope scope, FunctionExpressionInfo fn)
            {
                ExpressionInfo arg = fn.Arguments.FirstOrDefault();
                VerifyPreviousArgument(arg);
                
                ExpressionInfo aggregateFn = ContainsAggregates(arg) ? 
                    RequestAggregates(scope, arg)
                    : scope.RequestAggregate(AggregateInfo.Last(arg));

                var sb = new StringBuilder();
                var scopeArg = fn.Arguments.Skip(1).FirstOrDefault();
                var scopeName = AggregateHelper.EvalScopeName(scopeArg);
                if (!string.IsNullOrEmpty(scopeName))
                {
                    // The walk stops before the named scope, so that scope is excluded. If no name
                    // matches, every ancestor is included, and with no scope name the key stays
                    // empty. Each group adds "G_<keys>;" and each region adds "R_<index>;".
                    foreach (var item in scope.SelfAndAncestors().TakeWhile(t => 
                        !StringComparer.InvariantCultureIgnoreCase.Equals(t.Name, scopeName)))
                    {
                        if (item.Group != null)
                        {
                            sb.AppendFormat("G_{0};", MakeGroupKey(item, item.Group));
                        }
                        else if (item.Region != null)
                        {
                            sb.AppendFormat("R_{0};", item.Index);
                        }
                    }
                }

                // The rebuilt call has no qualifier and a Variant result, and it keeps the
                // original method name.
                return new FunctionExpressionInfo("", ExpressionResultType.Variant, null, fn.MethodName, 
                    new[] {aggregateFn, new ConstantExpressionInfo("", sb.ToString(), ExpressionResultType.String, false)});
            }

            /// <summary>
            /// For each group expression, a First aggregate is requested on the given scope. The
            /// Expression text of the first argument of each resulting call is then joined with
            /// commas. Results that are not function calls, or that have no argument, are skipped.
            /// </summary>
            private static string MakeGroupKey(AggregateScope parent, DataDefinitions.Group grp)
            {
                var scopesAndFuncs = grp.GroupExpressions
                    .Select(expr => new {expr, keyFn = RequestAggregate(parent, AggregateInfo.First(expr)) as FunctionExpressionInfo})
                    .Where(a => a.keyFn != null)
                    .Select(a => new {a, arg = a.keyFn.Arguments.FirstOrDefault()})
                    .Where(a => a.arg != null)
                    .Select(a => a.arg.Expression);
                
                return string.Join(",", scopesAndFuncs.ToArray());
            }

            /// <summary>
            /// Only the top-level call of the argument is checked. Non-function arguments,
            /// including a missing one, pass without error.
            /// </summary>
            private static void VerifyPreviousArgument(ExpressionInfo expr)
            {
                var fn = expr as FunctionExpressionInfo;
                if (fn == null) return;

                if (string.Equals(fn.MethodName, "Previous", StringComparison.OrdinalIgnoreCase))
                {
                    throw new InvalidDefinitionException("Previous function cannot contain nested Previous function.");
                }
                if (string.Equals(fn.MethodName, "Aggregate", StringComparison.OrdinalIgnoreCase))
                {
                    throw new InvalidDefinitionException("Previous function cannot contain nested Aggregate function.");
                }
                if (string.Equals(fn.MethodName, "Level", StringComparison.OrdinalIgnoreCase))
                {
                    throw new InvalidDefinitionException("Previous function cannot contain nested Level function.");
                }
                if (string.Equals(fn.MethodName, "InScope", StringComparison.OrdinalIgnoreCase))
                {
                    throw new InvalidDefinitionException("Previous function cannot contain nested InScope function.");
                }
                var agg = fn.Describe();
                if (agg != null)
                {
                    if (agg.IsRecursive)
                    {
                        throw new InvalidDefinitionException("Previous function cannot contain nested recursive aggregates.");
                    }
                    if (agg.Func == AggregateFunction.Aggregate)
                    {
                        throw new InvalidDefinitionException("Previous function cannot contain nested Aggregate function.");
                    }
                }
            }
        }

        internal static class RunningValueImpl
        {
            /// <summary>
            /// Report-level scopes use an ordinary aggregate. Tablix cells, recognized by a
            /// non-null Column, use GetCellRunningValue. Every other case lists the aggregate index
            /// inserted into each collected scope.
            /// </summary>
            public static ExpressionInfo RequestRunningValue(AggregateScope scope, AggregateInfo aggregate)
            {
                if (scope.Region is DataDefinitions.Report)
                {
                    return scope.RequestAggregate(aggregate);
                }

                if (scope.Column != null)
                {
                    return RequestRunningValueInTablixCell(scope, aggregate);
                }

                var scopes = CollectScopes(scope, aggregate);
                return (ExpressionInfo) $"=GetRunningValue({MakeArgs(scopes, aggregate)})";
            }

            /// <summary>
            /// Unscoped aggregates use only the current scope. The Nothing scope uses every scope
            /// up to, but not including, the DataSet scope. A named scope uses the chain up to and
            /// including the first scope whose own name or any region name matches,
            /// case-insensitively. If no name matches, the current scope is used alone.
            /// </summary>
            private static IEnumerable<AggregateScope> CollectScopes(AggregateScope scope, AggregateInfo agg)
            {
                
                if (!agg.IsScopeSpecified)
                    return new []{scope};
                
                if (agg.IsNothingScope)
                    return scope.SelfAndAncestors().TakeWhile(t => !(t.Region is DataDefinitions.DataSet)).ToArray();

                List<AggregateScope> scopes = new List<AggregateScope>();
                for (var current = scope; current != null; current = current.Parent)
                {
                    scopes.Add(current);
                    if (StringComparer.InvariantCultureIgnoreCase.Equals(current.Name, agg.ScopeName)
                        || current.Regions.Any(r => StringComparer.InvariantCultureIgnoreCase.Equals(r.Name, agg.ScopeName)))
                    {
                        return scopes;
                    }
                }

                return new List<AggregateScope> {scope};
            }

            /// <summary>
            /// The same aggregate is inserted into every scope, producing comma-separated indexes
            /// such as "4, 1, 0" in scope order.
            /// </summary>
            private static string MakeArgs(IEnumerable<AggregateScope> scopes, AggregateInfo agg)
            {
                return string.Join(", ", scopes
                    .Select(t => t.InsertAggregate(agg).ToString(CultureInfo.InvariantCulture)).ToArray());
            }

            private static ExpressionInfo RequestRunningValueInTablixCell(AggregateScope scope, AggregateInfo agg)
            {
                // For unscoped or Nothing aggregates, both distances are -1. When any scopes exist
                // between the parent of the outermost tablix context and the DataSet, they are
                // appended as indexes.
                if (!agg.IsScopeSpecified || agg.IsNothingScope)
                {
                    var scopes = GetLastTablixContext(scope.Parent).Parent.SelfAndAncestors()
                        .TakeWhile(t => !(t.Region is DataDefinitions.DataSet))
                        .ToArray();
                    return scopes.Length != 0
                        ? (ExpressionInfo) $"=GetCellRunningValue({scope.InsertAggregate(agg)},{-1},{-1},{MakeArgs(scopes, agg)})"
                        : (ExpressionInfo) $"=GetCellRunningValue({scope.InsertAggregate(agg)},{-1},{-1})";
                }

                // Distances are measured separately along the row chain, starting at Parent, and
                // the column chain, starting at Column. A name matching the grandparent of
                // scope.Parent gives distToRow 2.
                int distToRow = DistanceToScope(scope.Parent, agg.ScopeName);
                int distToCol = DistanceToScope(scope.Column, agg.ScopeName);

                // When the named scope lies on neither axis, the running value evaluates to
                // Nothing.
                if (distToRow == -1 && distToCol == -1)
                {
                    return NothingExpressionInfo.Create();
                }

                return (ExpressionInfo) $"=GetCellRunningValue({scope.InsertAggregate(agg)},{distToRow},{distToCol})";
            }


            /// <summary>
            /// Walks every ancestor above the given scope without examining the scope itself.
            /// Because later matches overwrite earlier ones, the result is the outermost Tablix
            /// ancestor, or null when there is none.
            /// </summary>
            private static AggregateScope GetLastTablixContext(AggregateScope scope)
            {
                AggregateScope tablixContext = null;
                var node = scope;
                while (node.Parent != null)
                {
                    node = node.Parent;
                    if (node.Region is DataDefinitions.Tablix)
                    {
                        tablixContext = node;
                    }
                }
                return tablixContext;
            }


            /// <summary>
            /// Returns 0 when the starting scope itself matches, case-insensitively. Each step up
            /// adds one, and -1 means no ancestor matched or the start was null.
            /// </summary>
            private static int DistanceToScope(AggregateScope scope, string name)
            {
                int steps = 0;
                while (scope != null)
                {
                    if (StringComparer.InvariantCultureIgnoreCase.Equals(scope.Name, name))
                    {
                        return steps;
                    }
                    scope = scope.Parent;
                    steps++;
                }
                return -1;
            }
        }

    }
}
