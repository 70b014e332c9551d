/*
 * Rewrites and inspects expression trees. Replace walks a tree top-down, letting a callback
 * substitute each node and decide whether to descend, and rebuilds compound, function, cast,
 * identifier and new-object nodes around their rewritten children. IsFunc and HasDataTimeRefs look
 * for unqualified calls to named functions, and the latter also treats field, parameter and custom
 * code references as data-time dependence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Rdl.Tools;

namespace GrapeCity.QuaveRen.ReportsCore.Tools
{
    public static class ExpressionInfoExtensions
    {
        /// <summary>
        /// The names of the built-in functions treated as data-time references.
        /// </summary>
        static readonly HashSet<string> DataTimeFunctions = new HashSet<string>(
            new[] { "CountRows", "RowNumber", "RunningValue", "Level" }, StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The callback returns the node to use and whether to continue into it; with false the
        /// returned node is kept as it is and its children are not visited.
        /// </summary>
        public static ExpressionInfo Replace(this ExpressionInfo expr, Func<ExpressionInfo, Tuple<ExpressionInfo, bool>> replaceFn)
        {
            var replaced = replaceFn(expr);
            expr = replaced.Item1;
            if (!replaced.Item2)
                return expr;
            // Each matched kind is rebuilt as a new node with an empty first argument, keeping its
            // result type and its operator, name or target type; optional parts such as InfoRight,
            // Qualifier and Value stay null when they are null.
            var ci = expr as CompoundExpressionInfo;
            if (ci != null)
                return new CompoundExpressionInfo(
                    "",
                    ci.ResultType,
                    Replace(ci.InfoLeft, replaceFn),
                    ci.InfoRight != null ? Replace(ci.InfoRight, replaceFn) : null,
                    ci.OperatorType);
            var fi = expr as FunctionExpressionInfo;
            if (fi != null)
                return new FunctionExpressionInfo(
                    "",
                    fi.ResultType,
                    fi.Qualifier != null ? Replace(fi.Qualifier, replaceFn) : null,
                    fi.MethodName,
                    fi.Arguments.Select(x => Replace(x, replaceFn)).ToArray());
            var ii = expr as IntrinsicCastExpressionInfo;
            if (ii != null)
                return new IntrinsicCastExpressionInfo(
                    "",
                    ii.Value != null ? Replace(ii.Value, replaceFn) : null,
                    ii.ResultType,
                    ii.IntrinsicType);
            var ident = expr as IdentifierExpressionInfo;
            if (ident != null)
                return new IdentifierExpressionInfo(
                    "",
                    ident.ResultType,
                    ident.Qualifier != null ? Replace(ident.Qualifier, replaceFn) : null,
                    ident.Identifier);
            var ni = expr as NewExpressionInfo;
            if (ni != null)
                return new NewExpressionInfo(
                    "",
                    ni.ResultType,
                    ni.QualifierName,
                    ni.Arguments.Select(x => Replace(x, replaceFn)).ToArray());
            // Other node kinds come back unchanged, and their children are not visited.
            return expr;
        }

        public static bool IsFunc(this ExpressionInfo t, params string[] names)
        {
            var f = t as FunctionExpressionInfo;
            // Calls with a qualifier never match. Names compare ignoring case, so IsFunc("sum")
            // matches Sum, and an empty names list gives false.
            if (f != null && f.Qualifier == null)
                return names.Any(s => string.Equals(f.MethodName, s, StringComparison.OrdinalIgnoreCase));
            return false;
        }

        /// <summary>
        /// Check whether the expression has field, parameter or custom code references or DataTime(RowNumber, Level, CountRows, RunningValue).
        /// </summary>
        public static bool HasDataTimeRefs(this ExpressionInfo expression)
        {
            // The cheaper reference checks run first. Only if all three fail are the nodes
            // produced by flattening with Children scanned for a data-time call.
            if (expression.HasFieldRefs() || expression.HasParamsRefs() || expression.HasCustomCodeRefs()) return true;
            return expression
                .Flatten(t => t.Children())
                .Any(t =>
                {
                    var f = t as FunctionExpressionInfo;
                    if (f != null && f.Qualifier == null)
                    {
                        if (string.Equals(f.MethodName, "RunningValue", StringComparison.OrdinalIgnoreCase))
                        {
                            // A RunningValue whose first argument is constant does not count for
                            // this node, though other nodes may still make the result true.
                            if (f.Arguments.Length > 0 && f.Arguments[0].IsConstant)
                            {
                                return false;
                            }
                        }
                        // This lookup ignores case, like the RunningValue check above.
                        return DataTimeFunctions.Contains(f.MethodName);
                    }
                    return false;
                });
        }
    }
}
