/*
 * Implements the postfix percent operator, which scales its operand by 0.01. Create folds a Double
 * or Integer literal into a PercentageConstantOperatorExpression holding the scaled value, so 50%
 * becomes 0.5 when the node is built. Other operands are coerced through GetNumber at run time.
 * Unparse writes the operand followed by '%', and auto-formatting reports a fixed code instead of
 * one derived from the operand.
 */
using System.Text;

namespace GrapeCity.CalcEngine
{
	internal class PercentageOperatorExpression : UnaryOperatorExpression
	{
		private PercentageOperatorExpression(Expression expr)
			: base(expr, ExpressionTypes.Percentage, ExpressionFlags.Number)
		{
			// The AutoFormatting flag is removed for every percent node, including the constant
			// subclass.
			RemoveFlags(ExpressionFlags.AutoFormatting);
		}

		protected internal sealed override string Symbol
		{
			get { return "%"; }
		}

		public override int GetHashCode()
		{
			return MathOptimizer.ComputeHash(25,
				_expr.GetHashCode());
		}

		protected internal override Expression Clone(FormulaEngine engine)
		{
            var expr = new PercentageOperatorExpression(_expr);
            expr._prefixWhitespace = _prefixWhitespace;
            expr._suffixWhitespace = _suffixWhitespace;
            return expr;
        }

        internal override Expression CloneDeeply(FormulaEngine engine)
        {
            var expr = new PercentageOperatorExpression(_expr.CloneDeeply(engine));
            expr._prefixWhitespace = _prefixWhitespace;
            expr._suffixWhitespace = _suffixWhitespace;
            return expr;
        }

        public static PercentageOperatorExpression Create(Expression expr)
        {
            double n;
            if (expr._exprType == ExpressionTypes.Double)
                n = ((DoubleExpression)expr).ConstantValue;
            else if (expr._exprType == ExpressionTypes.Integer)
                n = ((IntegerExpression)expr).ConstantValue;
            else
            {
                var e = new PercentageOperatorExpression(expr);
                // The operand's prefix whitespace moves to the node, which writes it before the
                // operand text. The operand keeps its suffix, which is written before '%'.
                e._prefixWhitespace = expr._prefixWhitespace;
                expr._prefixWhitespace = null;
                return e;
            }

            {
                // Example: Integer 50 folds to 0.5; the literal stays as the child so Unparse can
                // reprint it.
                var pc = new PercentageConstantOperatorExpression(expr, n * 0.01);
                pc._prefixWhitespace = expr._prefixWhitespace;
                expr._prefixWhitespace = null;
                return pc;
            }
		}

		internal override void EvaluateAsMultiCells(EvaluationContext context, Value operand, ref CellValue result)
		{
			// The operand is coerced to a number first, so text or logical inputs follow
			// GetNumber's rules.
			result.SetValue(operand.GetNumber(context, true) * 0.01);
		}

		protected internal override sealed void Unparse(FormulaEngine engine, StringBuilder sb)
		{
            var whitespace = _prefixWhitespace;
            if (whitespace != null)
                sb.Append(whitespace);
			_expr.Unparse(engine, sb);
			sb.Append('%');
            whitespace = _suffixWhitespace;
            if (whitespace != null)
                sb.Append(whitespace);
        }

        /// <summary>
        /// Returns this when the child is unchanged. Otherwise it wraps the new child with the
        /// constructor, copying the whitespace, and does not fold.
        /// </summary>
        internal override Expression AddImplicitIntersectionOperator()
		{
			Expression expr = _expr;
			Expression newExpr = expr.AddImplicitIntersectionOperator();
			if (!object.ReferenceEquals(expr, newExpr))
			{
				newExpr = new PercentageOperatorExpression(newExpr);
                newExpr._prefixWhitespace = _prefixWhitespace;
                newExpr._suffixWhitespace = _suffixWhitespace;
                return newExpr;
			}
			return this;
		}

		/// <summary>
		/// General percent nodes report format 0 and never attribute it to a cell.
		/// </summary>
		internal override int GetAutoFormatting(ICalcWorksheet worksheet, int row, int column, out bool isFromCell)
		{
			isFromCell = false;
			return 0;
		}

		#region implementation types

		private sealed class PercentageConstantOperatorExpression : PercentageOperatorExpression
		{
			private double _value;

			public PercentageConstantOperatorExpression(Expression expr, double value)
				: base(expr)
			{
				AddFlags(ExpressionFlags.Constant);
				_value = value;
			}

			internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
			{
				result.SetValue(_value);
			}

			internal override void EvaluateRebuild(EvaluationContext context, Value result)
			{
				result.SetValue(_value);
			}

			protected internal override Expression Clone(FormulaEngine engine)
			{
				var expr = new PercentageConstantOperatorExpression(_expr, _value);
                expr._prefixWhitespace = _prefixWhitespace;
                expr._suffixWhitespace = _suffixWhitespace;
                return expr;
            }

            internal override Expression CloneDeeply(FormulaEngine engine)
            {
                var expr = new PercentageConstantOperatorExpression(_expr.CloneDeeply(engine), _value);
                expr._prefixWhitespace = _prefixWhitespace;
                expr._suffixWhitespace = _suffixWhitespace;
                return expr;
            }

            /// <summary>
            /// The value was fixed in Create, so adjustments return the node unchanged.
            /// </summary>
            internal override Expression OnStructuredReferenceChanged(ref AdjustExpressionData adjustData)
			{
				return this;
			}

			internal override Expression OnReferenceSourcePositionChanged(ref AdjustExpressionData adjustData)
			{
				return this;
			}

			/// <summary>
			/// The folded constant reports code 10 instead of 0, also not attributed to a cell.
			/// </summary>
			internal override int GetAutoFormatting(ICalcWorksheet worksheet, int row, int column, out bool isFromCell)
			{
				isFromCell = false;
				return 10;
			}
		}

		#endregion
	}
}
