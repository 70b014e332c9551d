/*
 * Implements unary minus for formula trees. Create folds numeric literals, constant negations and
 * constant plus nodes into a NegateConstantOperatorExpression that holds the negated value, and
 * wraps anything else in the general node. At run time the operand is reduced to a primitive and
 * negated according to its type, with empty, logical, time-span, date and text values coerced
 * first.
 */
using System.Text;

namespace GrapeCity.CalcEngine
{
	internal class NegateOperatorExpression : UnaryOperatorExpression
	{
		internal NegateOperatorExpression(Expression expr)
			: base(expr, ExpressionTypes.Negate, ExpressionFlags.Number)
		{
		}

		protected internal sealed override string Symbol
		{
			get { return "-"; }
		}

		public override int GetHashCode()
		{
			return MathOptimizer.ComputeHash(29,
				_expr.GetHashCode());
		}

		protected internal override Expression Clone(FormulaEngine engine)
		{
            var expr = new NegateOperatorExpression(_expr);
            expr._prefixWhitespace = _prefixWhitespace;
            expr._suffixWhitespace = _suffixWhitespace;
            return expr;
        }

        internal override Expression CloneDeeply(FormulaEngine engine)
        {
            var expr = new NegateOperatorExpression(_expr.CloneDeeply(engine));
            expr._prefixWhitespace = _prefixWhitespace;
            expr._suffixWhitespace = _suffixWhitespace;
            return expr;
        }

        /// <summary>
        /// Example: Create(Integer 5) gives a constant node holding -5. Passing that node to Create
        /// again gives 5, while its child is still the first negation, so Unparse prints --5.
        /// </summary>
        public static Expression Create(Expression expr)
		{
			Expression result;
			switch (expr._exprType)
			{
			case ExpressionTypes.Double:
				var d = ((DoubleExpression)expr).ConstantValue;
				result = new NegateConstantOperatorExpression(expr, -d);
				break;
			case ExpressionTypes.Integer:
				var i = ((IntegerExpression)expr).ConstantValue;
				result = new NegateConstantOperatorExpression(expr, -i);
				break;
			case ExpressionTypes.Negate:
				// A Negate node with the Constant flag is cast to
				// NegateConstantOperatorExpression, and its _value is read directly.
				if ((expr._exprFlags & ExpressionFlags.Constant) != 0)
					result = new NegateConstantOperatorExpression(expr, -((NegateConstantOperatorExpression)expr)._value);
				else
					result = new NegateOperatorExpression(expr);
				break;
			case ExpressionTypes.Plus:
				// Likewise, a constant Plus node is cast to PlusConstantOperatorExpression.
				if ((expr._exprFlags & ExpressionFlags.Constant) != 0)
					result = new NegateConstantOperatorExpression(expr, -((PlusOperatorExpression.PlusConstantOperatorExpression)expr)._value);
				else
					result = new NegateOperatorExpression(expr);
				break;
			default:
				result = new NegateOperatorExpression(expr);
				break;
			}
            // Only the suffix moves up. Unparse writes the node's prefix before '-', while the
            // child's own prefix stays after it.
            result._suffixWhitespace = expr._suffixWhitespace;
            expr._suffixWhitespace = null;
            return result;
		}

		internal override void EvaluateAsMultiCells(EvaluationContext context, Value operand, ref CellValue result)
		{
			// Arrays, references and names are read repeatedly until a primitive value remains.
			while (operand._valueType == ValueType.ValuesArray ||
				operand._valueType == ValueType.Reference ||
				operand._valueType == ValueType.Name)
				operand.ReadValueFromNonPrimitive(context, true);

			Evaluate(context, operand, ref result);
		}

		/// <summary>
		/// By type: empty gives 0, TRUE gives -1 and FALSE 0, dates become serial numbers under the
		/// context's 1904 and compatibility settings before negation, and text goes through
		/// GetNumber. Error operands set the context error and leave result untouched.
		/// </summary>
		private void Evaluate(EvaluationContext context, PrimitiveValue operand, ref CellValue result)
		{
			while (true)
			{
				switch (operand._valueType)
				{
				case ValueType.Empty:
					result.SetValue(0.0);
					return;
				case ValueType.Error:
					context.Error = operand._error;
					return;
				case ValueType.Logical:
					result.SetValue(operand._boolean ? -1.0 : 0.0);
					return;
				case ValueType.Number:
					result.SetValue(-operand._number);
					return;
				case ValueType.TimeSpan:
					var ticks = operand._timeSpan.Ticks;
					// long.MinValue has no positive counterpart in a long, so negating it would
					// overflow; that case yields CalcError.Value.
					if (ticks == long.MinValue)
						context.Error = CalcError.Value;
					else
						result.SetValue(new System.TimeSpan(-ticks));
					return;
				case ValueType.DateTime:
					result.SetValue(-CalcHelper.ToNumber(operand._date, context._date1904, context.ExcelDateTimeCompatible));
					return;
				case ValueType.Text:
					result.SetValue(-operand.GetNumber(context, true));
					return;
				default:
					// A primitive wrapped in _obj is unwrapped and the switch runs again; anything
					// else falls out to a Value error.
					if (operand._obj is PrimitiveValue pv)
					{
						operand = pv;
						continue;
					}
					break;
				}
				break;
			}
			result.SetValue(CalcError.Value);
		}

		protected internal override sealed void Unparse(FormulaEngine engine, StringBuilder sb)
		{
            var whitespace = _prefixWhitespace;
            if (whitespace != null)
                sb.Append(whitespace);
			sb.Append('-');
			_expr.Unparse(engine, sb);
            whitespace = _suffixWhitespace;
            if (whitespace != null)
                sb.Append(whitespace);
        }

		#region Arguments

		/// <summary>
		/// Rebuilds the node only when the child changed, copying the whitespace; returning this
		/// lets callers detect no change by reference. The constructor is used rather than Create,
		/// so no folding happens here.
		/// </summary>
		internal override Expression AddImplicitIntersectionOperator()
		{
			Expression expr = _expr;
			Expression newExpr = expr.AddImplicitIntersectionOperator();
			if (!object.ReferenceEquals(expr, newExpr))
			{
				newExpr = new NegateOperatorExpression(newExpr);
                newExpr._prefixWhitespace = _prefixWhitespace;
                newExpr._suffixWhitespace = _suffixWhitespace;
                return newExpr;
			}
			return this;
		}

		#endregion

		#region implementation types

		internal sealed class NegateConstantOperatorExpression : NegateOperatorExpression
		{
			/// <summary>
			/// Internal so Create can read it when negating a constant negation.
			/// </summary>
			internal double _value;

			public NegateConstantOperatorExpression(Expression expr, double value)
				: base(expr)
			{
				AddFlags(ExpressionFlags.Constant);
				_value = value;
			}

			/// <summary>
			/// Returns the value folded in Create without evaluating the child.
			/// </summary>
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
				var expr = new NegateConstantOperatorExpression(_expr, _value);
                expr._prefixWhitespace = _prefixWhitespace;
                expr._suffixWhitespace = _suffixWhitespace;
                return expr;
            }

            internal override Expression CloneDeeply(FormulaEngine engine)
            {
                var expr = new NegateConstantOperatorExpression(_expr.CloneDeeply(engine), _value);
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
		}
		#endregion
	}
}
