/*
 * Returns a numeric type code: 1 for empty, number, date and time span, 2 for text, 4 for logical,
 * 16 for errors, multi-area and 3D references, 64 for arrays, and 128 for delegates and read-only
 * primitive objects. A pending context error becomes 16 and is cleared. A reference is read down
 * to its value and the switch is run again, except inside an array formula, where a multi-cell
 * reference gives 64.
 */
using System;

namespace GrapeCity.CalcEngine.BuiltInFunctions {
	internal sealed class TypeFunctionExpression : OneArgumentFunctionExpression {
		public TypeFunctionExpression( Function function, Expression[] args )
			: base( function, args ) { }

		/// <summary>
		/// These three overrides return false, so ranges and arrays reach this method unreduced,
		/// which lets them be reported as 64.
		/// </summary>
		internal override bool IsSingleCellAllowable( EvaluationContext context, int expressionIndex, int firstArgResultIndex ) {
			return false;
		}

		internal override bool ShouldWrapBySingleFunction( int expressionIndex ) {
			return false;
		}

		internal override bool IsAppliedImplicitIntersection( int expressionIndex ) {
			return false;
		}

		protected override void EvaluateAsMultiCellsCore( EvaluationContext context, Value operand, ref CellValue result ) {
			// The loop repeats only after a reference has been read into a value; every other case
			// leaves through break or return.
			for( ; ; ) {
				// The error is cleared so that TYPE returns 16 instead of propagating the error.
				if( context.Error != CalcError.None ) {
					result.SetValue( 16.0 );
					context.Error = CalcError.None;
					return;
				}
				switch( operand.ValueType ) {
				case ValueType.Empty:
				case ValueType.Number:
				case ValueType.DateTime:
				case ValueType.TimeSpan:
					result.SetValue( 1.0 );
					break;
				case ValueType.Text:
					result.SetValue( 2.0 );
					break;
				case ValueType.Logical:
					result.SetValue( 4.0 );
					break;
				case ValueType.Error:
					result.SetValue( 16.0 );
					break;
				case ValueType.ValuesArray:
					result.SetValue( 64.0 );
					break;
				case ValueType.Reference:
				case ValueType.AdjustableReference:
					// In an array formula, a reference spanning more than one cell counts as an
					// array.
					if( context.IsCalculatingArrayFormula ) {
						var reference = operand.GetAccessibleReference( context );
						if( ( reference.Row != reference.Row2 ) || ( reference.Column != reference.Column2 ) ) {
							result.SetValue( 64.0 );
							break;
						}
					}
					operand.ReadValueFromNonPrimitive( context, true );
					continue;
				case ValueType.MultiReference:
				case ValueType.Reference3D:
					result.SetValue( 16.0 );
					break;
				case ValueType.Delegate:
					// 128
					result.SetValue( 128.0 );
					break;
				case ValueType.Object:
					// An object that is not an IReadonlyPrimitiveValue gives #VALUE instead of a
					// code.
					if( !( operand.Object is IReadonlyPrimitiveValue ) ) {
						context.Error = CalcError.Value;
						return;
					}
					// 128
					result.SetValue( 128.0 );
					break;
				default:
					context.Error = CalcError.Value;
					return;
				}
				break;
			}
		}
	}
}
