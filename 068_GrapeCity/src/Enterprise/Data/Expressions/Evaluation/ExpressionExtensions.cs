using System;
using System.Globalization;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;
using GrapeCity.Enterprise.Data.Expressions.Parser.Trees;
using GrapeCity.Enterprise.Data.Expressions.Parser.Trees.Expressions;
using GrapeCity.Enterprise.Data.VisualBasicReplacement;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;

namespace GrapeCity.Enterprise.Data.Expressions.Evaluation
{
    /// <summary> Provides functions for evaluation expressions. </summary>
    public static class ExpressionExtensions
    {
        /// <summary> Evaluates an expression which consists of constant values only and returns the result. </summary>
        /// <param name="expression">Instance of <see cref="ExpressionInfo"/></param>
        /// <param name="takeTypeFromExpression">flag indicating values without hard typing (#123, single char string etc) should be parsed with type estimation.</param>
        /// <returns> The result of an expression evaluated in the global context or null if source string is invalid. </returns>
        /// <remarks><para>Based <see cref="ExpressionInfo"/> expression or values can be validated by calling <see cref="GrapeCity.Enterprise.Data.Expressions.ExpressionExtensions.IsValid"/> method.</para>
        /// </remarks>
        public static object EvalConst(this ExpressionInfo expression, bool takeTypeFromExpression = false)
        {
            // A null or invalid expression yields null rather than throwing, so callers can treat
            // null as "no value".
            if (expression == null || !expression.IsValid())
            {
                return null;
            }

            // Plain values that are not expressions are parsed as literals; with the flag set, the
            // whole ExpressionInfo is passed so its type can be estimated instead of parsing only
            // the text.
            if (!expression.IsExpression)
            {
                return takeTypeFromExpression ? Literal.Parse(expression) : Literal.Parse(expression.Expression);
            }
            // Constants and Nothing are answered directly, without compiling an evaluator.
            if (expression is ConstantExpressionInfo cie)
            {
                return cie.Value;
            }
            if (expression is NothingExpressionInfo)
            {
                return null;
            }
            // The compiled evaluator catches ordinary exceptions and yields Null, so a failing
            // constant expression returns null here instead of throwing.
            return Eval.Compile(expression).Invoke(Eval.Context.Global).ToObject();
        }

        /// <summary> Evaluates an expression which consists of constant values only and returns the result as <see cref="System.String"/>. </summary>
        /// <param name="expression">Instance of <see cref="ExpressionInfo"/></param>
        /// <returns> The result of an expression evaluated in the global context or null if source string is invalid. </returns>
        /// <remarks><para>Based <see cref="ExpressionInfo"/> expression or values can be validated by calling <see cref="GrapeCity.Enterprise.Data.Expressions.ExpressionExtensions.IsValid"/> method.</para>
        /// </remarks>        
        public static string EvalConstString(this ExpressionInfo expression)
        {
            object val = expression.EvalConst();
            // Null stays null instead of becoming an empty string, so callers can tell "no value"
            // from empty text.
            if (val != null)
            {
                // Invariant culture keeps numbers and dates culture-neutral, so 1.5 is written as
                // "1.5" regardless of the current culture.
                return Convert.ToString(val, CultureInfo.InvariantCulture);
            }
            return null;
        }
    }
}
