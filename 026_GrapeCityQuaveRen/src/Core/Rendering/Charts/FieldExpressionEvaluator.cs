/*
 * Lets constant expressions that produce text embed #token references, which a caller-supplied
 * function resolves. Non-constant expressions go straight to the wrapped evaluator. Constants use
 * that evaluator, or EvalConst when it is null. Only non-empty string results reach
 * EvaluateTokens, which fetches the token names again on every call.
 */
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class FieldExpressionEvaluator : IExpressionEvaluatorService
	{
		readonly IExpressionEvaluatorService _evaluator;
		private readonly Func<string[]> _tokensProvider;
		private readonly Func<string, object> _substitute;

		public FieldExpressionEvaluator(IExpressionEvaluatorService evaluator, Func<string[]> tokensProvider, Func<string, object> substitute)
		{
			_evaluator = evaluator;
			_tokensProvider = tokensProvider;
			_substitute = substitute;
		}

		/// <summary>
		/// Without an inner evaluator only constant expressions are valid, which matches Evaluate
		/// returning null for all others.
		/// </summary>
		public bool IsValid(ExpressionInfo expression) => _evaluator == null ? expression.IsConstant : _evaluator.IsValid(expression);

		public object Evaluate(ExpressionInfo expression)
		{
			if (expression.IsNullOrEmpty())
				return expression.EvalConst(false);

			if (!expression.IsConstant)
				return _evaluator != null ? _evaluator.Evaluate(expression) : null;

			object result = _evaluator != null ? _evaluator.Evaluate(expression) : expression.EvalConst(false);

			if (!(result is string resultString) || string.IsNullOrEmpty(resultString))
				return result;

			return EvaluateTokens(resultString);
		}

		private object EvaluateTokens(string value)
		{
			var tokens = _tokensProvider();

			if (tokens.Length == 0)
				return value;

			// Longest names come first because regex alternation takes the first branch that
			// matches: with tokens Val and Value, #Value must match Value, not Val followed by a
			// literal e.
			var tokensRegex = "#(?<token>" + string.Join("|", tokens.OrderByDescending(t => t.Length).ToArray()) + ")";

			// Searching for a case when complete string can be replaced with token
			var match = Regex.Match(value, "^" + tokensRegex + "$", RegexOptions.IgnoreCase);

			// A string that is one token alone returns the substituted object as it is and keeps
			// its type. Otherwise each token inside the text becomes its invariant-culture string,
			// and null becomes (null).
			if (match.Success)
				return _substitute(match.Groups["token"].Value);

			// Replace tokens in string
			return Regex.Replace(value, tokensRegex, (Match m) =>
				Convert.ToString((object)_substitute(m.Groups["token"].Value) ?? "(null)", CultureInfo.InvariantCulture),
				RegexOptions.IgnoreCase);
		}
	}
}
