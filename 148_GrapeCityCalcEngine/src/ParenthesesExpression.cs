/*
 * Wraps one inner expression in parentheses. Evaluation, rebuild and return-type queries go
 * straight to the inner node, so the brackets only affect the formula text. Unparse writes any
 * stored leading and trailing whitespace around the brackets, and both clone paths copy that
 * whitespace to the new wrapper. Adding implicit intersection builds a fresh wrapper only when the
 * inner expression actually changes; otherwise the current node is kept.
 */
using System;
using System.Text;

namespace GrapeCity.CalcEngine
{
	internal sealed class ParenthesesExpression : Expression
	{
		internal Expression _expr;

		public ParenthesesExpression(Expression expr) : base(ExpressionTypes.Parentheses, expr._exprFlags) => _expr = expr;

		protected internal sealed override int ExpressionCount => 1;

		internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling) => _expr.EvaluateCore(context, result, allowSpilling);

		internal override void EvaluateRebuild(EvaluationContext context, Value result) => _expr.EvaluateRebuild(context, result);

		protected internal sealed override void SetExpression(int i, Expression expression)
		{
			// Only the SimpleExpression bit of the old flags survives, and every other bit is
			// recomputed from the new child. The cached hash is then marked stale because
			// GetHashCode is derived from the child's hash.
			_exprFlags = (_exprFlags & ExpressionFlags.SimpleExpression) | GetBubbleableFlags(_expr = expression); // don't unset the flag if the new expression does not contains reference to process loop
			_cachedHashCode = false;
		}

		protected internal sealed override Expression GetExpression(int index) => _expr;

		protected internal override void Unparse(FormulaEngine engine, StringBuilder sb)
		{
			var text = _prefixWhitespace;
			if (text != null)
				sb.Append(text);
			sb.Append('(');
			_expr.Unparse(engine, sb);
			sb.Append(')');
			text = _suffixWhitespace;
			if (text != null)
				sb.Append(text);
		}

		protected internal override Expression Clone(FormulaEngine engine)
		{
			// Shallow copy: the new wrapper shares the same inner expression, while CloneDeeply
			// below copies the child too.
			var result = new ParenthesesExpression(_expr);
			result._prefixWhitespace = _prefixWhitespace;
			result._suffixWhitespace = _suffixWhitespace;
			return result;
		}

		internal override Expression CloneDeeply(FormulaEngine engine)
		{
			var result = new ParenthesesExpression(_expr.CloneDeeply(engine));
			result._prefixWhitespace = _prefixWhitespace;
			result._suffixWhitespace = _suffixWhitespace;
			return result;
		}

		public override bool Equals(Expression other)
		{
			if (ReferenceEquals(this, other)) return true;
			// The cast only runs once the expression types match, thanks to short-circuiting.
			// Whitespace is compared ordinally, so wrappers that differ only in spacing are
			// unequal.
			return _exprType == other._exprType && _exprFlags == other._exprFlags && _expr.Equals(((ParenthesesExpression)other)._expr) &&
				string.Equals(_prefixWhitespace, other._prefixWhitespace, StringComparison.Ordinal) && string.Equals(_suffixWhitespace, other._suffixWhitespace, StringComparison.Ordinal);
		}

		public override int GetHashCode() => MathOptimizer.ComputeHash(444727337, _expr.GetCachableHashCode());

		internal override ExpressionFlags GuessReturnTypeCore() => this._expr.GuessReturnTypeCore();

		internal override ExpressionFlags ReturnedType() => this._expr.ReturnedType();

		internal override Expression AddImplicitIntersectionOperator()
		{
			var expr = _expr;
			// Only inner expressions carrying a reference, array-constant or spillable flag, and
			// not a plain cell reference, are asked to add the operator.
			if ((expr._exprFlags & (ExpressionFlags.RelativeReference | ExpressionFlags.AbsoluteReference | ExpressionFlags.StructuredReference | ExpressionFlags.ArrayConstants | ExpressionFlags.Spillable)) != 0  && 
				expr._exprType != ExpressionTypes.CellReference)
			{
				expr = _expr.AddImplicitIntersectionOperator();
				if (expr != this._expr)
				{
					expr = new ParenthesesExpression(expr);
					expr._prefixWhitespace = _prefixWhitespace;
					expr._suffixWhitespace = _suffixWhitespace;
					return expr;
				}
			}
			return this;
		}

		internal override bool ShouldWrapBySingleFunction(int expressionIndex) => false;

		internal override Expression? AutoIndentCore(FormulaEngine formulaEngine, Func<string, int>? measureTextFunc, ref string[]? autoIndentCacheStrings, int indentSize, int level, int maxWidth, int formatWidthLimit) => FunctionExpression.AutoIndentWithLastSuffixWhiteSpace(this, formulaEngine, measureTextFunc, ref autoIndentCacheStrings, indentSize, level, maxWidth, formatWidthLimit);
	}
}
