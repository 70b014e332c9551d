// IFERROR(value, value_if_error)
// IFNA(value, value_if_na)
namespace GrapeCity.CalcEngine.BuiltInFunctions {
	/// <summary>
	/// Loops until operand1 holds a primitive value or an error. Errors other than
	/// SpilledInMergedCells and the generic Error are replaced by operand2. For those two, the loop
	/// breaks and neither result nor the context error is touched.
	/// </summary>
	sealed class IFERRORFunctionExpression : TwoArgumentsFunctionExpression {
		#region Constructors

		public IFERRORFunctionExpression(Function function, Expression[] args)
			: base(function, args) {
		}

		#endregion

		#region Override functions

		protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand1, Value operand2, ref CellValue result) {
			for (; ; ) {
				switch (operand1._valueType) {
					case ValueType.Error:
						var error = operand1._error;
						switch (error) {
							case CalcError.SpilledInMergedCells:
							case CalcError.Error:
								break;
							default:
								operand2.AssignValue(context, ref result, true, true);
								// A fallback that is itself an error keeps that error in the
								// context; any other fallback clears it.
								context.SetErrorDirect(result._valueType == ValueType.Error ? result._error : CalcError.None); // 負の結果の場合は、後続の計算を行っても無意味
								return;
						}
						break;
					case ValueType.Empty:
					case ValueType.Logical:
					case ValueType.Text:
					case ValueType.Number:
					case ValueType.DateTime:
					case ValueType.TimeSpan:
						operand1.AssignValue(context, ref result, true, true);
						context.SetErrorDirect(CalcError.None);
						return;
					default:
						// Non-primitive values are read into primitive form in place, and the
						// switch runs again on the new type.
						operand1.ReadValueFromNonPrimitive(context);
						continue;
				}
				break;
			}
		}

		#endregion
	}
}
