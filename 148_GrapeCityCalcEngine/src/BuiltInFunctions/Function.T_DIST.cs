/*
 * Computes the t distribution with context.T_Dist from x, an integer degrees-of-freedom value and
 * a cumulative flag. The flag is coerced by hand: empty is false, a number is true when nonzero,
 * text and logicals go through GetLogical, and an error value is propagated.
 */
using System;

namespace GrapeCity.CalcEngine.BuiltInFunctions {
	internal sealed class T_DISTFunctionExpression : ThreeArgumentsFunctionExpression {
		public T_DISTFunctionExpression( Function function, Expression[] args )
			: base( function, args ) { }

		protected override void EvaluateAsMultiCellsCore( EvaluationContext context, int startIndex, ref CellValue result ) {
			var v0 = ( double )( context.GetValue( startIndex ).GetNumber( context, true ) );

			var v2 = context.GetValue( startIndex + 2 );
			bool v2_b;
			for( ; ; ) {
				switch( v2.ValueType ) {
				case ValueType.Empty:
					v2_b = false;
					break;
				case ValueType.Number:
					var v2_n = v2.GetNumber( context, true );
					if( v2_n == 0.0 ) {
						v2_b = false;
					} else {
						v2_b = true;
					}
					break;
				case ValueType.Text:
				case ValueType.Logical:
					v2_b = v2.GetLogical( context, true );
					break;
				case ValueType.Error:
					context.Error = v2.Error;
					return;
				// Other types are read to a value and retried; if reading leaves the type
				// unchanged, the value is taken as a number, which keeps the loop from spinning.
				default:
					var v2_t = v2.ValueType;
					v2.ReadValueFromNonPrimitive( context, false );
					if( v2.ValueType == v2_t ) {
						v2_b = v2.GetNumber( context, true ) != 0.0;
						break;
					}
					continue;
				}
				break;
			}

			// The result is set only if no conversion above raised an error.
			var v1 = ( long )( context.CastToLong( context.GetValue( startIndex + 1 ).GetNumber( context, true ) ) );
			if( context.Error == CalcError.None ) {
				result.SetValue( context.T_Dist( v0, v1, v2_b ) );
			}
		}
	}
}
