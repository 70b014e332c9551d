/*
 * Implements IFNA: the first argument passes through unchanged when it is a primitive value or any
 * error except #N/A. #N/A is replaced by the second argument after the context error is cleared.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions {
	sealed class IFNAFunctionExpression : TwoArgumentsFunctionExpression {
		#region Constructors

		public IFNAFunctionExpression(Function function, Expression[] args)
			: base(function, args) {
		}

		#endregion

		#region Override functions

		protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand1, Value operand2, ref CellValue result) {
			for (; ; ) {
				switch (operand1._valueType) {
					case ValueType.Empty:
					case ValueType.Logical:
					case ValueType.Text:
					case ValueType.Number:
					case ValueType.DateTime:
					case ValueType.TimeSpan:
						operand1.AssignValue(context, ref result, true, true);
						return;
					case ValueType.Error:
						if (operand1._error != CalcError.NotAvailable) {
							operand1.AssignValue(context, ref result, true, true);
							return;
						}

						// #N/A エラーの場合は operand2 を結果にする
						context.SetErrorDirect(CalcError.None);
						operand2.AssignValue(context, ref result, true, true);
						return;
					default:
						// References and other non-primitive values are resolved in place and
						// examined again; the loop exits only through one of the returns.
						operand1.ReadValueFromNonPrimitive(context);
						continue;
				}
			}
		}

		#endregion
	}
}
