/*
 * Extension helpers over ExpressionInfo trees: constant evaluation, validity and emptiness checks,
 * dependency detection, identifier renaming, negation and small accessors. EvalConst answers plain
 * text, ConstantExpressionInfo and NothingExpressionInfo without compiling anything. The
 * dependency checks search the nodes that Flatten yields over Children, and IsDataTime combines
 * HasFieldRefs, HasParamsRefs and HasCustomCodeRefs with a set of function names.
 * ReplaceIdentifier drives the recursive Replace, which rebuilds a copy of the tree with empty
 * text and reports through a ref flag whether any identifier changed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using GrapeCity.Enterprise.Data.DataEngine.Expressions.Parser;

namespace GrapeCity.Enterprise.Data.DataEngine.Expressions
{
    public static class ExpressionExtentions
    {
        #region Data

        /// <summary>
        /// Function names that make IsDataTime return true when called without a qualifier; lookups
        /// ignore case.
        /// </summary>
        private static readonly HashSet<string> DataTimeFunctions = new HashSet<string>(new[] { "CountRows", "RowNumber", "RunningValue", "Level" }, StringComparer.OrdinalIgnoreCase);

        #endregion

        #region Public Methods

        /// <summary>
        /// Evaluates constant value for the given expression
        /// </summary>
        public static object EvalConst(this ExpressionInfo expression, bool takeTypeFromExpression = false)
        {
            // IsValid treats null as valid, so the null check must come first; an expression that
            // fails validation yields null instead of being evaluated.
            if (expression == null || !expression.IsValid())
                return null;
            //Handle non expression constant string first
            if (!expression.IsExpression)
            {
                // Plain text goes to Literal.Parse: with takeTypeFromExpression the ExpressionInfo
                // itself is passed, otherwise only its Expression text.
                if (takeTypeFromExpression)
                    return Literal.Parse(expression);
                return Literal.Parse(expression.Expression);
            }

            var evalPath = expression as ConstantExpressionInfo;
            if (evalPath != null)
            {
                return evalPath.Value;
            }

            if (expression is NothingExpressionInfo)
            {
                return null;
            }

            // Any other tree is compiled, invoked with Eval.Context.Global and converted with
            // ToObject.
            return Eval.Compile(expression).Invoke(Eval.Context.Global).ToObject();
        }

        /// <summary>
        /// Formats with the invariant culture, so 1.5 becomes "1.5" regardless of locale; a null
        /// result stays null rather than becoming empty text.
        /// </summary>
        public static string EvalConstString(this ExpressionInfo expression)
        {
            object val = EvalConst(expression);
            return val == null
                ? null
                : Convert.ToString(val, CultureInfo.InvariantCulture);
        }

        public static bool IsValid(this ExpressionInfo expression)
        {
            // A null expression counts as valid here, while IsNullOrEmpty counts it as empty.
            return expression == null || expression.Validate().IsValid;
        }

        public static bool IsNullOrEmpty(this ExpressionInfo expression)
        {
            return expression == null || expression.Expression == null || expression.IsEmptyString;
        }

        /// <summary>
        /// Returns true if any node is a FieldReferenceExpression or a call named GetFields in any
        /// case; null, empty and constant expressions return false without a search.
        /// </summary>
        public static bool HasFieldRefs(this ExpressionInfo e)
        {
            if (IsNullOrEmpty(e))
                return false;

            if (e.IsConstant)               // Can't have references to records so constants will never have field refs
                return false;
            bool hasFieldRef = e.Flatten(t => t.Children()).Any(t => t is FieldReferenceExpression);

            if (hasFieldRef)
                return true;

            if (e.Flatten(t => t.Children()).OfType<FunctionExpressionInfo>().Any(f => String.Equals(f.MethodName, "GetFields", StringComparison.OrdinalIgnoreCase)))
                return true; // GetFields("string") is a field reference

            return false;
        }

        public static bool HasParamsRefs(this ExpressionInfo e)
        {
            // Matches case-insensitively, like the Code check below.
            return e.Flatten(t => t.Children())
                .OfType<IdentifierExpressionInfo>()
                .Any(t => String.Equals(t.Expression, "Parameters", StringComparison.OrdinalIgnoreCase));
        }

        public static bool HasCustomCodeRefs(this ExpressionInfo e)
        {
            return e.Flatten(t => t.Children())
                .OfType<IdentifierExpressionInfo>()
                .Any(t => t.Expression.Equals("Code", StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Order matters: constants and page-level expressions return false before any reference is
        /// checked, so a page-level expression that reads fields still returns false. After that,
        /// field, parameter or Code references return true, and otherwise an unqualified call to a
        /// name in DataTimeFunctions does.
        /// </summary>
        public static bool IsDataTime(this ExpressionInfo e)
        {
            if (IsNullOrEmpty(e))
                return false;

            if (e.IsConstant)               // Can't have references to records so constants will never have time dependencies
                return false;

            if (ExpressionHelperReports.IsPageLevelExpression(e))
                return false;

            if (HasFieldRefs(e))
                return true;

            if (HasParamsRefs(e))
                return true;

            if (HasCustomCodeRefs(e))
                return true;

            return e.Flatten(t => t.Children()).Any(t =>
            {
                var f = t as FunctionExpressionInfo;

                // Calls with a qualifier are never counted, even when the method name is in the
                // set.
                if (f == null || f.Qualifier != null)
                    return false;

                // RunningValue(...) has a second argument that isn't specifying a time, but is an aggregate function itself
                // so if this is a RunningValue and the first arg is constant (a string)
                // then this is just a aggregate function over a data set
                // Runningvalue(1+2, Sum) -> Not Data time, Runningvalue(["Var1"], Sum) -> Data Time
                if (f.MethodName.Equals("RunningValue", StringComparison.OrdinalIgnoreCase)
                    && f.Arguments.Length > 0 && f.Arguments[0].IsConstant)
                    return false;

                return DataTimeFunctions.Contains(f.MethodName);
            });
        }

        /// <summary>
        /// Builds a new tree of the same shape with empty Expression text, passing each identifier
        /// name through replacer; constants are copied by value and Nothing is recreated.
        /// isModified is OR-ed, so once any identifier sets it, it stays set. A node type not
        /// handled here yields null.
        /// </summary>
        internal static ExpressionInfo Replace(this ExpressionInfo e, Func<string, string> replacer, ref bool isModified)
        {
            if (e is FunctionExpressionInfo)
            {
                var f = e as FunctionExpressionInfo;
                var arguments = new List<ExpressionInfo>();
                foreach (var child in f.Arguments)
                    arguments.Add(Replace(child, replacer, ref isModified));

                return new FunctionExpressionInfo("", f.ResultType, f.Qualifier, f.MethodName, arguments.ToArray());
            }
            if (e is ConstantExpressionInfo)
            {
                var f = e as ConstantExpressionInfo;
                return new ConstantExpressionInfo("", f.Value, f.ResultType, f.IsExpression);
            }
            if (e is IdentifierExpressionInfo)
            {
                var f = e as IdentifierExpressionInfo;
                // replacer is called again when the node is built, so it must return the same name
                // for the same input; the change test is an ordinal comparison.
                var newIdentifier = replacer(f.Identifier);
                isModified |= !String.Equals(newIdentifier, f.Identifier);
                if (!f.Children().Any())
                    return new IdentifierExpressionInfo("", f.ResultType, replacer(f.Identifier));
                // Only the first child is copied, together with the replaced name.
                return new IdentifierExpressionInfo("", f.ResultType, Replace(f.Children().First(), replacer, ref isModified), replacer(f.Identifier));
            }
            if (e is CompoundExpressionInfo)
            {
                var f = e as CompoundExpressionInfo;
                return new CompoundExpressionInfo("", f.ResultType, Replace(f.InfoLeft, replacer, ref isModified), Replace(f.InfoRight, replacer, ref isModified), f.OperatorType);
            }
            if (e is FieldReferenceExpression)
            {
                var f = e as FieldReferenceExpression;
                return new FieldReferenceExpression("", Replace(f.Children().First(), replacer, ref isModified), f.ResultType);
            }
            if (e is IntrinsicCastExpressionInfo)
            {
                var f = e as IntrinsicCastExpressionInfo;
                return new IntrinsicCastExpressionInfo("", Replace(f.Children().First(), replacer, ref isModified), f.ResultType, f.IntrinsicType);
            }
            if (e is NewExpressionInfo)
            {
                var f = e as NewExpressionInfo;
                var args = new List<ExpressionInfo>();
                foreach (var arg in f.Arguments)
                    args.Add(Replace(arg, replacer, ref isModified));

                return new NewExpressionInfo("", f.ResultType, f.QualifierName, args.ToArray());
            }
            if (e is NothingExpressionInfo)
            {
                return NothingExpressionInfo.Create();
            }
            return null;
        }

        /// <summary>
        /// Returns the original instance when no name changed, discarding the copy; otherwise
        /// regenerates the text of the new root, which Replace left empty.
        /// </summary>
        public static ExpressionInfo ReplaceIdentifier(this ExpressionInfo originalExpression, Func<string, string> replacer)
        {
            var isModified = false;
            var newExpression = originalExpression.Replace(replacer, ref isModified);
            if (isModified)
                newExpression.GenerateExpressionString();
            return isModified ? newExpression : originalExpression;
        }

        public static ExpressionInfo Not(this ExpressionInfo originalExpression)
        {
            if (originalExpression.IsNullOrEmpty())
                throw new ArgumentNullException("originalExpression");

            // Builds a Not compound with a null left operand and the original as the right
            // operand; its Expression text stays empty until generated.
            return new CompoundExpressionInfo("", originalExpression.ResultType, null, originalExpression, OperatorType.Not);
        }

        /// <summary>
        /// Non-function expressions give AggregateFunction.Empty; function names go to
        /// AggregateFunctions.Parse.
        /// </summary>
        public static AggregateFunction GetAggregateFunction(this ExpressionInfo expr)
        {
            var functionExpr = expr as FunctionExpressionInfo;
            if (functionExpr != null)
                return AggregateFunctions.Parse(functionExpr.MethodName);
            return AggregateFunction.Empty;
        }

        /// <summary>
        /// Returns a name only for an identifier named exactly "Value" (case-sensitive) whose
        /// qualifier is a field reference. The name is the constant's value text when the field
        /// name is a ConstantExpressionInfo, otherwise the field-name expression's ToString; any
        /// other shape gives null.
        /// </summary>
        public static string GetFieldName(this ExpressionInfo expr)
        {
            var i = expr as IdentifierExpressionInfo;
            if (i != null)
            {
                var qual = i.Qualifier as FieldReferenceExpression;
                if (qual != null && i.Identifier == "Value")
                {
                    var constVal = qual.FieldName as ConstantExpressionInfo;
                    return constVal != null ? constVal.Value.ToString() : qual.FieldName.ToString();
                }
            }
            return null;
        }

        #endregion
    }
}
