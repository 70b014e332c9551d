/*
 * Left-tailed inverse t computed through the two-tailed inverse: p becomes 2·min(p, 1−p), and the
 * sign is negative when p < 0.5. For example, p = 0.25 calls T_Inv_2T(0.5, deg) and negates it,
 * and p = 0.75 gives the same value as a positive. p must lie in (0, 1] and deg must be at least
 * 1, otherwise the result is #NUM.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions {
	internal sealed class T_INVFunctionExpression : TwoArgumentsFunctionExpression {
		public T_INVFunctionExpression( Function function, Expression[] args )
			: base( function, args ) { }

		protected override void EvaluateAsMultiCellsCore( EvaluationContext context, Value operand1, Value operand2, ref CellValue result ) {
			var _prob = operand1.GetNumber( context, true );
			int _deg = context.CastToInt( operand2.GetNumber( context, true ) );
			if( context.Error == CalcError.None ) {
				if( _prob > 0.0 && _prob <= 1.0 && _deg >= 1 ) {
					var v0 = ( _prob >= 0.5 ? 1.0 - _prob : _prob ) * 2.0;
					double v1 = context.T_Inv_2T( v0, (int)_deg );
					if( _prob < 0.5 ) {
						result.SetValue( -v1 );
					} else {
						result.SetValue( v1 );
					}
				} else {
					context.Error = CalcError.Number;
				}
			}
		}
	}
}
