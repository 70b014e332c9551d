/*
 * Converts the argument to a number. Empty gives 0, numbers pass through, and dates and time spans
 * use CalcHelper.ToNumber, which honours the 1904 and compatibility settings. Text is parsed,
 * errors propagate, and arrays and references are read to a value and tried again. Any other type
 * gives #VALUE.
 */
using System;

namespace GrapeCity.CalcEngine.BuiltInFunctions {
	internal class ValueFunctionExpression : OneArgumentFunctionExpression {
		public ValueFunctionExpression( Function function, Expression[] args )
			: base( function, args ) { }

		protected override void EvaluateAsMultiCellsCore( EvaluationContext context, Value operand, ref CellValue result ) {
			if( context.Error != CalcError.None ) return;

			// The loop repeats only after an array or reference has been read down.
			for( ; ; ) {
				switch( operand.ValueType ) {
				case ValueType.Empty:
					result.SetValue( 0.0 );
					break;
				case ValueType.Number:
					result.SetValue( operand.Number );
					break;
				case ValueType.DateTime:
					result.SetValue( CalcHelper.ToNumber( operand._date, context.Date1904, context.ExcelDateTimeCompatible ) );
					break;
				case ValueType.TimeSpan:
					result.SetValue( CalcHelper.ToNumber( operand._timeSpan ) );
					break;
				case ValueType.Text:
					if( context._calcError != CalcError.None ) {
						return;
					}

					double n = operand.GetNumber( context, true );
					var calcError = context._calcError;
					// If parsing fails under any culture other than LCID 0x409, the text is parsed
					// again with culture 1033, which is the same LCID in decimal. On success the
					// error is cleared; otherwise the first error is put back and nothing is set.
					if( calcError != CalcError.None ) {
						// 文化依存文字列比較が入ると、思わぬ値に変換されて返されてしまう場合がある。
						if( context.Culture.LCID != 0x409 ) {
							// フォーマット文字列の取得を英語版に変更して、再度、変換試行する
							if( context.TryConvertToDouble( operand.Text, System.Globalization.CultureInfo.GetCultureInfo( 1033 ), ref n ) ) {
								context._calcError = CalcError.None;
							} else {
								context._calcError = calcError;
								return;
							}
						} else {
							return;
						}
					}
					result.SetValue( n );
					break;
				case ValueType.Error:
					context.Error = operand.Error;
					break;
				case ValueType.ValuesArray:
				case ValueType.Reference:
				case ValueType.AdjustableReference:
					operand.ReadValueFromNonPrimitive( context, false );
					continue;
				default:
					context.Error = CalcError.Value;
					break;
				}
				break;
			}
		}
	}
}
