/*
 * Returns context.Unicode of the argument's text; empty or null text gives #VALUE, and an error
 * raised while reading the text is left as it is.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions {
	internal sealed class UnicodeFunctionExpression : OneArgumentFunctionExpression {
		public UnicodeFunctionExpression( Function function, Expression[] args )
			: base( function, args ) { }

		protected override void EvaluateAsMultiCellsCore( EvaluationContext context, Value operand, ref CellValue result ) {
			var text = operand.GetText( context, true );
			if( context.Error != CalcError.None ) return;
			if( string.IsNullOrEmpty( text ) ) {
				context.Error = CalcError.Value;
			} else {
				result.SetValue( context.Unicode( text ) );
			}
		}
	}
}
