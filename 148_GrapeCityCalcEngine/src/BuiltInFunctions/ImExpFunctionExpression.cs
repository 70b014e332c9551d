/*
 * Implements IMEXP. The argument's text is parsed as a complex number, and e raised to it is
 * returned as context-formatted text; "0" gives the text form of 1. A reference to an empty cell
 * is treated as Complex.Zero and goes through Exp like parsed input. Reading errors skip the work,
 * and parse failure sets #NUM!.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions {
	sealed class ImExpFunctionExpression : OneArgumentFunctionExpression {
		#region Constructors

		public ImExpFunctionExpression(Function function, Expression[] args) : base(function, args) {
		}

		#endregion
		
		#region Override functions

		protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result) {
			// Captured before the read, so the later Empty test can spot an empty referenced cell.
			bool operandReference = operand._valueType == ValueType.AdjustableReference || operand._valueType == ValueType.Reference || operand._valueType == ValueType.Reference3D;
			string operand1 = operand.GetOneCellAvailableTextExceptLogical(context);
			if (context.Error == CalcError.None) {
				Complex complex;
				if (operandReference && operand._valueType == ValueType.Empty) {
					complex = Complex.Zero;
				}
				else if (!Complex.TryParse(operand1, context.Culture, out complex, context.ExcelDateTimeCompatible, context.Date1904)) {
					context.Error = CalcError.Number;
					return;
				}
				result.SetValue(Complex.Exp(complex).ToString(context));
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
