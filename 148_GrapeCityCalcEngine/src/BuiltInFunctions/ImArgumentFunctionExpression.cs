/*
 * Implements IMARGUMENT. The text of one cell is parsed as a complex number, and
 * context.Atan2(real, imaginary) is returned. A reference to an empty cell becomes 0+0i, which
 * yields #DIV/0! just as a parsed zero does. Unparseable text yields #NUM!, and any error raised
 * while reading skips the work.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions {
	sealed class ImArgumentFunctionExpression : OneArgumentFunctionExpression {
		#region Constructors

		public ImArgumentFunctionExpression(Function function, Expression[] args)
			: base(function, args) {
		}

		#endregion
		
		#region Override functions

		protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result) {
			// Captured before the read, which is what lets the Empty test below detect an empty
			// referenced cell.
			bool operandReference = operand._valueType == ValueType.AdjustableReference || operand._valueType == ValueType.Reference || operand._valueType == ValueType.Reference3D;
			string operand1 = operand.GetOneCellAvailableTextExceptLogical(context);
			if (context.Error == CalcError.None) {
				double real, imaginary;
				if (operandReference && operand._valueType == ValueType.Empty) {
					real = 0d;
					imaginary = 0d;
				}
				else if (!Complex.TryParse(operand1, context.Culture, out real, out imaginary, context.ExcelDateTimeCompatible, context.Date1904)) {
					context.Error = CalcError.Number;
					return;
				}
				// The origin has no defined angle, so "0" and an empty referenced cell both end
				// here with #DIV/0!.
				if (real == 0d && imaginary == 0d) {
					context.Error = CalcError.DivideByZero;
				}
				else {
					result.SetValue(context.Atan2(real, imaginary));
				}
			}
		}

		internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex) {
			return FunctionIsSingleCellAllowable(context, expressionIndex, firstArgResultIndex);
		}

		internal override bool ShouldWrapBySingleFunction(int expressionIndex) {
			return FunctionShouldWrapBySingleFunction(expressionIndex);
		}

		internal override bool IsAppliedImplicitIntersection(int expressionIndex) {
			return FunctionIsAppliedImplicitIntersection(expressionIndex);
		}

		#endregion
	}
}
