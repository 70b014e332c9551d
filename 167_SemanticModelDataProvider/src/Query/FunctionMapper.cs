using System;
using System.Collections.Generic;

namespace SemanticModelDataProvider.Query
{
    /// <summary>
    /// Represents a static class that provides mapping for most common functions and operators to semantic data provider functions name
    /// </summary>
    internal static class FunctionMapper
    {
        /// <summary>
        /// Keys are lowercase because lookups lowercase the input first, so "NOT" and "Not" both
        /// match.
        /// </summary>
        private static readonly Dictionary<string, string> UnaryFunctionAndOperatorsToSemanitcFunctionMap = new Dictionary<string, string> { { "not", "Not" }, { "-", "Negate" } };
        /// <summary>
        /// "-" appears in both maps; the isUnary flag alone decides between Negate and Subtract.
        /// </summary>
        private static readonly Dictionary<string, string> BinaryFunctionAndOperatorsToFunctionMap = new Dictionary<string, string>
            {
                { "+", "Add" },
                { "-", "Subtract" },
                { "*", "Multiply" },
                { "/", "Divide" },
                { "%", "Mod" },
                { "=", "EqualTo" },
                { ">", "GreaterThan" },
                { ">=", "GreaterThanOrEqualTo" },
                { "<", "LessThan" },
                { "<=", "LessThanOrEqualTo" },
                { "<>", "NotEqualTo" },
                { "^", "Exponential" },
                { "and", "And" },
                { "or", "Or" },
            };

        /// <summary>
        /// Find function name for the corresponding semantic data provider function if any
        /// </summary>
        /// <param name="functionName">The function or operator.</param>
        /// <param name="isUnary">A value indicating whether the function or operator is unary or not.</param>
        /// <returns>The semantic function.</returns>
        internal static string GetSemanticFunction(string functionName, bool isUnary)
        {
            if (string.IsNullOrEmpty(functionName))
                throw new ArgumentNullException("functionName");

            var funcName = functionName.ToLowerInvariant(); 

            return isUnary ? 
                UnaryFunctionAndOperatorsToSemanitcFunctionMap.ContainsKey(funcName) ? UnaryFunctionAndOperatorsToSemanitcFunctionMap[funcName] : null : 
                BinaryFunctionAndOperatorsToFunctionMap.ContainsKey(funcName) ? BinaryFunctionAndOperatorsToFunctionMap[funcName] : null;
        }
    }
}
