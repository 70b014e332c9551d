/*
 * Represents a method or function call made of an optional qualifier expression, a method name and
 * an argument list, and can rebuild its source text from those parts. A single-argument Item call
 * on a constant is printed in the shorter bang form when the index text is a plain name. Equality
 * matches method names case-insensitively and compares the qualifier and each argument in
 * position. The hash is built to agree with that equality.
 */
using System;
using System.Text.RegularExpressions;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using System.Linq;

namespace GrapeCity.Enterprise.Data.DataEngine.Expressions
{
    [Serializable]
    public sealed class FunctionExpressionInfo : ExpressionInfo
    {
        /// <summary>
        /// Matches text that starts with a letter and continues with word characters, for example
        /// "Total1"; "1st" or "a b" do not match.
        /// </summary>
        static readonly Regex SimpleNameRegex = new Regex("^[a-zA-Z]+[\\w]*$");

        public FunctionExpressionInfo(string expression, ExpressionResultType resultType, ExpressionInfo qualifier, string method, ExpressionInfo[] arguments)
            : base(expression, resultType)
        {
            Arguments = arguments;
            Qualifier = qualifier;
            MethodName = method;
            // The properties are assigned above this check because generating the text reads all
            // three of them.
            if (string.IsNullOrEmpty(expression))
            {
                Expression = GenerateExpressionString();
            }
        }

        public ExpressionInfo Qualifier { get; private set; }
        public string MethodName { get; private set; }

        public ExpressionInfo[] Arguments { get; private set; }

        public override System.Collections.Generic.IEnumerable<ExpressionInfo> Children()
        {
            return new[] { Qualifier }.Concat(Arguments).Where(x => x != null);
        }
        public override string GenerateExpressionString()
        {
            if (!string.IsNullOrEmpty((string)Qualifier))
            {
                if (MethodName == "Item" && Arguments.Length == 1)
                {
                    if (Arguments[0] is ConstantExpressionInfo)
                    {
                        var index = Arguments[0].GenerateExpressionString();
                        var varname = Qualifier.GenerateExpressionString();
                        // If the constant's text is Amount and the qualifier's text is Fields, the
                        // result is Fields!Amount; text such as "Unit Price" fails the pattern and
                        // produces Fields.Item("Unit Price").
                        if (SimpleNameRegex.IsMatch(index))
                        {
                            return Expression = varname + "!" + index;
                        }
                        return Expression = varname + ".Item(\"" + index + "\")";
                    }
                }
            }

            // General form: qualifier text "M", method "Max" and arguments "a" and "b" give
            // "M.Max(a, b)"; with no qualifier and no arguments, "Now" gives "Now()". The built
            // text is also stored in Expression.
            Expression = (Qualifier == null ? "" : Qualifier.GenerateExpressionString() + ".") +
                         MethodName + "(";
            if (Arguments.Any())
            {
                Expression += Arguments.First().GenerateExpressionString();
                Expression = Arguments.Skip(1).Aggregate(Expression, (current, expressionInfo) => current + (", " + expressionInfo.GenerateExpressionString()));
            }
            return Expression = Expression + ")";
        }

        public override bool Equals(ExpressionInfo expression)
        {
            var functionExpressionInfo = expression as FunctionExpressionInfo;

            if (functionExpressionInfo == null) return false;

            if (!string.Equals(MethodName, functionExpressionInfo.MethodName, StringComparison.OrdinalIgnoreCase))
                return false;

            // The lengths are compared first, so the two argument arrays are only paired up when
            // they have the same length; the two-argument Equals treats two null qualifiers as
            // equal.
            return Arguments.Length == functionExpressionInfo.Arguments.Length && Equals(Qualifier, functionExpressionInfo.Qualifier) &&
                        Arguments.ZipEx(functionExpressionInfo.Arguments, Equals).All(t => t);
        }

        public override int GetHashCode()
        {
            // XOR of the case-insensitive name hash, the qualifier hash and the argument hashes.
            // Argument order does not change the hash, but equal calls still hash the same.
            return (MethodName != null ? StringComparer.OrdinalIgnoreCase.GetHashCode(MethodName) : 0)
                ^ (Qualifier != null ? Qualifier.GetHashCode() : 0)
                ^ Arguments.Aggregate(0, (a, b) => a ^ (b != null ? b.GetHashCode() : 0));
        }
    }
}
