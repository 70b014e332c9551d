/*
 * Implements IMCSC. Once any error from reading has been ruled out, the argument's text is parsed
 * as a complex number and its cosecant is returned as context-formatted text. Failed parsing gives
 * #NUM!.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions {
	sealed class IMCSCFunctionExpression : OneArgumentFunctionExpression {
		#region Constructors

		public IMCSCFunctionExpression(Function function, Expression[] args)
			: base(function, args) {
		}

		#endregion
		
		#region Override functions

		protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result) {
			string operand1 = operand.GetOneCellAvailableTextExceptLogical(context);
			if (context.Error == CalcError.None) {
				if (Complex.TryParse(operand1, context.Culture, out var complex, context.ExcelDateTimeCompatible, context.Date1904)) {
					// Cosecant is 1/sin and sin(0) = 0, so exactly 0+0i is rejected with #NUM!.
					// The test is made on the input itself, not on its sine.
					if (complex.Real == 0d && complex.Imaginary == 0d) {
						context.Error = CalcError.Number;
						return;
					}
					result.SetValue(Complex.Csc(complex).ToString(context));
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
