/*
 * Passes the probability and the integer degrees straight to context.T_Inv_2T; no range check is
 * made here, and the result is set only if the conversions raised no error.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions {
	internal sealed class T_INV_2TFunctionExpression : TwoArgumentsFunctionExpression {
		public T_INV_2TFunctionExpression( Function function, Expression[] args )
			: base( function, args ) { }

		protected override void EvaluateAsMultiCellsCore( EvaluationContext context, Value operand1, Value operand2, ref CellValue result ) {
			var prob = operand1.GetNumber( context, true );
			int deg = context.CastToInt( operand2.GetNumber( context, true ) );
			if( context.Error == CalcError.None ) {
				result.SetValue( context.T_Inv_2T( prob, deg ) );
			}
		}
	}
}
