/*
 * Truncates the first argument with context.Trunc, using digits from the optional second argument,
 * which defaults to 0 when only one argument is given.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions {
	internal sealed class TruncFunctionExpression : MultiArgumentsFunctionExpression {
		public TruncFunctionExpression( Function function, Expression[] args )
			: base( function, args ) { }

		protected override void EvaluateAsMultiCellsCore( EvaluationContext context, int startIndex, ref CellValue result, bool rebuild ) {
			var number = context.GetValue( startIndex ).GetNumber( context, true );
			double digits = 0.0;
			if( this._arguments.Length == 2 ) digits = context.GetValue( startIndex + 1 ).GetNumber( context, true );
			result.SetValue( context.Trunc( number, digits ) );
		}
	}
}
