/*
 * Implements IMCOSH. The argument's text is parsed as a complex number, and its hyperbolic cosine
 * comes back as context-formatted text. An empty referenced cell short-circuits to the text "1",
 * since cosh(0) = 1. Unparseable text sets #NUM!.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions {
	sealed class ImCoshFunctionExpression : OneArgumentFunctionExpression {
		#region Constructors

		public ImCoshFunctionExpression(Function function, Expression[] args)
			: base(function, args) {
		}

		#endregion
		
		#region Override functions

		protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result) {
			bool operandReference = operand._valueType == ValueType.AdjustableReference || operand._valueType == ValueType.Reference || operand._valueType == ValueType.Reference3D;
			string operand1 = operand.GetOneCellAvailableTextExceptLogical(context);
			if (operandReference && operand._valueType == ValueType.Empty) {
				result.SetValue("1");
			}
			else if (context.Error == CalcError.None) {
				if (Complex.TryParse(operand1, context.Culture, out var real, context.ExcelDateTimeCompatible, context.Date1904)) {
					// No domain check precedes Cosh, so parsing is the only step here that sets
					// #NUM!.
					result.SetValue(Complex.Cosh(real).ToString(context));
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
