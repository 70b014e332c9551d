/*
 * Wraps an inner expression so that it is written with a leading '!' and evaluated only while a
 * workbook is held. Both evaluation paths go through one helper. With no workbook the helper sets
 * a no-reference error. Otherwise it evaluates the inner expression and then puts back the
 * context's reference source and 1904-date setting, so changes the inner expression makes to them
 * do not reach the caller.
 */
using System;
using System.Text;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.CalcEngine
{
	internal sealed class ActiveWorksheetExpression : ReferenceSourceExpression
	{
		private readonly Workbook _workbook;
		private Expression _expr;

		public ActiveWorksheetExpression(Workbook workbook, Expression expr) : base(workbook, ExpressionTypes.ActiveWorksheetExpression, GetBubbleableFlags(expr))
		{
			_workbook = workbook;
			_expr = expr;
		}

		internal override Expression CloneDeeply(FormulaEngine engine)
		{
			Expression functionExpr = new ActiveWorksheetExpression(_workbook, _expr.CloneDeeply(engine));

			functionExpr._prefixWhitespace = _prefixWhitespace;
			functionExpr._suffixWhitespace = _suffixWhitespace;

			return functionExpr;
		}

		internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
		{
			// The caller's allowSpilling value is not forwarded; the helper evaluates the inner
			// expression with spilling allowed.
			EvaluateCoreInternal(context, result, false);
		}

		internal override void EvaluateRebuild(EvaluationContext context, Value result)
		{
			EvaluateCoreInternal(context, result, true);
		}

		public override bool Equals(Expression other)
		{
			if (ReferenceEquals(this, other))
				return true;
			// Only another expression of this type with an equal inner expression can match; the
			// base comparison then settles the remaining state.
			if (other._exprType == ExpressionTypes.ActiveWorksheetExpression && _expr.Equals(((ActiveWorksheetExpression)other)._expr))
			{
				return base.Equals(other);
			}
			return false;
		}

		private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
		{
			if (_workbook == null)
			{
				context.Error = CalcError.NoReference;
				return;
			}

			IReferenceSource oldRefSource = context._contextRefSource;
			bool date1904 = context._date1904;

			if (rebuild)
			{
				_expr.EvaluateRebuild(context, result);
			}
			else
			{
				_expr.EvaluateCore(context, result, true);
			}

			context._contextRefSource = oldRefSource;
			context._date1904 = date1904;
		}

		protected internal override void Unparse(FormulaEngine engine, StringBuilder sb)
		{
			if (_prefixWhitespace != null)
			{
				sb.Append(_prefixWhitespace);
			}

			sb.Append('!');
			_expr.Unparse(engine, sb);
		}

		internal override Expression OnReferenceSourcePositionChanged(ref AdjustExpressionData adjustData)
		{
			// Position changes never rewrite this expression; the node is only flagged and the
			// same instance is returned.
			adjustData.NeedAddToUntouchCalNode = true;
			return this;
		}
	}
}
