/*
 * Implements IMCSCH. The argument's text is parsed as a complex number, and its hyperbolic
 * cosecant is returned as context-formatted text. Parse failure sets #NUM!. No context-error test
 * follows the read.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions {
	sealed class IMCSCHFunctionExpression : OneArgumentFunctionExpression {
		#region Constructors

		public IMCSCHFunctionExpression(Function function, Expression[] args)
			: base(function, args) {
		}

		#endregion
		
		#region Override functions

		protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result) {
			string operand1 = operand.GetOneCellAvailableTextExceptLogical(context);
			if (Complex.TryParse(operand1, context.Culture, out var complex, context.ExcelDateTimeCompatible, context.Date1904)) {
				// Hyperbolic cosecant is 1/sinh, so a sinh equal to Complex.Zero, as for "0",
				// gives #NUM! before Csch is called.
				if (Complex.Sinh(complex) == Complex.Zero) {
					context.Error = CalcError.Number;
					return;
				}
				result.SetValue(Complex.Csch(complex).ToString(context));
			}
			else {
				context.Error = CalcError.Number;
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
