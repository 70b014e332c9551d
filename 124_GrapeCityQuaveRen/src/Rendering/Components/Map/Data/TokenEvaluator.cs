using System;
using System.Linq;
using System.Text.RegularExpressions;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;
using GrapeCity.QuaveRen.Expressions;

namespace GrapeCity.QuaveRen.Rendering.Components.Map.Data
{
    /// <summary>
    /// The <see cref="IExpressionEvaluatorService"/> implementation that uses an underlying <see cref="IExpressionEvaluatorService"/>
    /// and provides additional token support by processing the expression evaluation result.
    /// </summary>
    internal class TokenEvaluator : IExpressionEvaluatorService
    {
        private readonly IExpressionEvaluatorService _evaluator;
        private readonly Func<string[]> _tokensProvider;
        private readonly Func<string, object> _substitute;

        public TokenEvaluator(IExpressionEvaluatorService evaluator, Func<string[]> tokensProvider, Func<string, object> substitute)
        {
            _evaluator = evaluator;
            _tokensProvider = tokensProvider;
            _substitute = substitute;
        }

        #region IExpressionEvaluatorService

        /// <inheritdoc />
        public bool IsValid(ExpressionInfo expression)
        {
            // Without an underlying evaluator only constant expressions are valid, so pure token
            // text still passes validation.
            if (_evaluator == null)
                return expression.IsConstant;  // support pure tokens when underlying evaluator is not connected
            return _evaluator.IsValid(expression);
        }
        /// <inheritdoc />
        public object Evaluate(ExpressionInfo expression)
        {
            if (expression.IsNullOrEmpty())
                return expression.EvalConst(false);

            object result;
            // Token substitution applies only to constant results; non-constant expressions pass
            // straight through to the underlying evaluator, or give null when there is none.
            if (expression.IsConstant)
            {
                result = _evaluator != null ? _evaluator.Evaluate(expression) : expression.EvalConst(false);
                // Only non-empty strings are scanned for tokens; any other result type is returned
                // unchanged.
                return result is string resultString && !string.IsNullOrEmpty(resultString) ? Substitute(resultString) : result;
            }
            return _evaluator?.Evaluate(expression);
        }

        #endregion

        #region Implementation

        private object Substitute(string value)
        {
            // The token list is fetched on every call, so it can change between evaluations.
            var tokens = _tokensProvider();
            if (tokens.Length == 0)
                return value;

            // Longer tokens come first in the alternation so that a token which is a prefix of
            // another cannot match first. Given "Color" and "ColorName", "#ColorName" must match
            // the longer one. Token text is inserted without escaping, so regex metacharacters in
            // a token act as pattern syntax.
            var regexStr = $"#(?<token>{string.Join("|", tokens.OrderByDescending(t => t.Length).ToArray())})";
            // substitute result by an object if the expression value equals to a single token (e.g. "#Series Name")
            var match = Regex.Match(value, $"^{regexStr}$", RegexOptions.IgnoreCase);
            // A value that is exactly one token returns the substituted object itself, keeping its
            // type instead of turning it into a string.
            if (match.Success)
                return _substitute(match.Groups["token"].Value);

            // replace tokens found in the value by their substitutions (e.g. "Color is #Color")
            return Regex.Replace(value, regexStr, tokenMatch =>
            {
                var subValue = _substitute(tokenMatch.Groups["token"].Value);
                // Substituted values are formatted with the invariant culture, and a null
                // substitution is written as the literal text "(null)".
                return subValue != null ? Convert.ToString(subValue, System.Globalization.CultureInfo.InvariantCulture) : "(null)";
            }, RegexOptions.IgnoreCase);
        }

        #endregion
    }
}
