/*
 * Implements IMABS. The argument is read as one cell's text and parsed as a complex number using
 * the context's culture and date settings. Its modulus is returned as a number, so "3+4i" gives
 * sqrt(9+16) = 5. A reference to an empty cell gives 0, and unparseable text gives #NUM!.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions {
	class ImAbsFunctionExpression : OneArgumentFunctionExpression {
		#region Constructors

		public ImAbsFunctionExpression(Function function, Expression[] args)
			: base(function, args) {
		}

		#endregion

		#region Override functions

		protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result) {
			// The reference test must come before the read, because the Empty check below can only
			// succeed after the read has changed the operand's type.
			bool operandReference = operand._valueType == ValueType.AdjustableReference || operand._valueType == ValueType.Reference || operand._valueType == ValueType.Reference3D;
			string operand1 = operand.GetOneCellAvailableTextExceptLogical(context);
			if (operandReference && operand._valueType == ValueType.Empty) {
				result.SetValue(0d);
			}
			else if (context.Error == CalcError.None) {
				if (Complex.TryParse(operand1, context.Culture, out double real, out double imaginary, context.ExcelDateTimeCompatible, context.Date1904)) {
					result.SetValue(System.Math.Sqrt(real * real + imaginary * imaginary));
				}
				else {
					context.Error = CalcError.Number;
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
