/*
 * Extension helpers over report expressions. One walks an expression tree lazily and yields every
 * RowNumber call with no qualifier. The other turns a field name into a field-value expression,
 * choosing between two syntaxes depending on whether the name is a plain identifier.
 */
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Rendering.Tools
{
    internal static class ExpressionInfoExtensions
    {
        internal static IEnumerable<ExpressionInfo> ExtractRowNumberExpressions(this ExpressionInfo expression)
        {
            if (expression is FunctionExpressionInfo function)
            {
                // A matching RowNumber call is yielded as a whole, and its arguments are not
                // searched further.
                if (function.Qualifier == null && function.MethodName.Equals("RowNumber", System.StringComparison.OrdinalIgnoreCase))
                {
                    yield return function;
                }
                else
                {
                    // Any other call is searched in its qualifier first and then in each argument,
                    // in order, so matches come out in left-to-right tree order.
                    var expressions = function.Qualifier.ExtractRowNumberExpressions();
                    foreach (var expr in expressions)
                    {
                        yield return expr;
                    }
                    foreach (var item in function.Arguments)
                    {
                        expressions = item.ExtractRowNumberExpressions();
                        foreach (var expr in expressions)
                        {
                            yield return expr;
                        }
                    }
                }
            }
            else if (expression is CompoundExpressionInfo compound)
            {
                // For a compound expression, matches from the left operand come before those from
                // the right.
                var expressions = compound.InfoLeft.ExtractRowNumberExpressions();
                foreach (var expr in expressions)
                {
                    yield return expr;
                }
                expressions = compound.InfoRight.ExtractRowNumberExpressions();
                foreach (var expr in expressions)
                {
                    yield return expr;
                }
            }
            else if (expression is IntrinsicCastExpressionInfo intrinsicCast)
            {
                // Expression kinds other than calls, compounds and casts yield nothing.
                var expressions = intrinsicCast.Value.ExtractRowNumberExpressions();
                foreach (var expr in expressions)
                {
                    yield return expr;
                }
            }
        }
        
        public static ExpressionInfo ToFieldExpression(this string fieldName)
        {
            // Embedded double quotes are doubled before the name is placed in a string literal.
            // For example, "Name" becomes =Fields!Name.Value and "Unit Price" becomes
            // =Fields.Item("Unit Price").Value; the string is converted to ExpressionInfo on
            // return.
            var field = fieldName.Replace("\"", "\"\"");
            var expression = IsValidCLRIdentifier(field)
                ? $"=Fields!{field}.Value"
                : $"=Fields.Item(\"{field}\").Value";
            return expression;
        }

        private static bool IsValidCLRIdentifier(string identifier)
        {
            // https://msdn.microsoft.com/ru-ru/library/aa664670(v=vs.71).aspx
            if (string.IsNullOrEmpty(identifier)) return false;
            // A leading digit or underscore counts as invalid, so names such as "_id" take the
            // quoted Item form.
            if (Char.IsDigit(identifier, 0) || identifier[0] == '_') return false;
            for (var index = 0; index < identifier.Length; index++)
            {
                if (!(Char.IsLetterOrDigit(identifier, index) || identifier[index] == '_')) return false;
            }
            return true;
        }
    }
}
