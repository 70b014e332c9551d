/*
 * Turns an expression into a readable label. A field reference becomes its field name split into
 * words, an aggregate over a field becomes the split name followed by the aggregate in
 * parentheses, and anything else is shown as its expression text. GetFieldName recognizes field
 * references, and the aggregates list decides which function calls count as aggregates.
 */
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace GrapeCity.QuaveRen.PageReportModel.DV
{
    /// <summary>
    /// Provides extensions for the <see cref="ExpressionInfo"/> class.
    /// </summary>
    internal static class ExpressionInfoExtensions
    {
        /// <summary>
        /// Function names that GetDisplayName treats as aggregates.
        /// </summary>
        private static List<string> aggregates = new List<string>() {"Empty", "Sum", "Avg", "Max", "Min", "Count", "CountDistinct",
                "CountRows", "StDev", "StDevP", "Var", "VarP", "First", "Last", "Aggregate", "Median", "Mode", "DistinctSum",
                "AggregateIf", "ToArray" };
        /// <summary>
        /// Gets the display name of the expression that may be referenced by an a field, or the expression itself.
        /// </summary>
        /// <param name="Expression">The expression.</param>
        public static string GetDisplayName(this ExpressionInfo Expression)
        {
            // Empty expressions get the fixed label "stubField".
            if (Expression.IsEmptyString)
                return "stubField";
            var fieldName = GetFieldName(Expression);
            if (!string.IsNullOrEmpty(fieldName))
                return Regex.Replace(fieldName, "([^A-Z ])([A-Z])", "$1 $2", RegexOptions.Compiled).Trim();
            var fn = Expression as FunctionExpressionInfo;
            // Picks the first listed name that contains the method name as a substring, so "Sum"
            // maps to "Sum" rather than "DistinctSum".
            var aggregate = fn != null ? aggregates.Where(x => x.Contains(fn.MethodName)).FirstOrDefault() : null;
            if (aggregate != null)
            {
                // Only the first child is inspected, so Sum over a UnitPrice field yields "Unit
                // Price (Sum)". Without a field operand, the raw expression text is returned.
                var operand = GetFieldName(Expression.Children().FirstOrDefault());
                if (!string.IsNullOrEmpty(operand))
                {
                    operand = Regex.Replace(operand, "([^A-Z ])([A-Z])", "$1 $2", RegexOptions.Compiled).Trim();
                    return $"{operand} ({aggregate})";
                }
            }
            return Expression.Expression;
        }

        /// <summary>
        /// Returns the field name when the expression is a Value identifier whose qualifier holds a
        /// Fields reference. A constant qualifier gives its value's text, and any other qualifier
        /// gives its ToString. All other expressions, and null, give null.
        /// </summary>
        private static string GetFieldName(ExpressionInfo Expression)
        {
            var identifier = Expression as IdentifierExpressionInfo;
            if (identifier?.Identifier == "Value")
            {
                var qualifier = identifier.Qualifier.FindReference("Fields");
                if (qualifier != null)
                {
                    var constant = qualifier as ConstantExpressionInfo;
                    return constant == null ? qualifier.ToString() : constant.Value.ToString();
                }
            }

            return null;
        }
    }
}
