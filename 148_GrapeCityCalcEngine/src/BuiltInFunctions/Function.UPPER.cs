/*
 * Upper-cases the argument's text with the context culture. The argument is first read from any
 * non-primitive to its value, so a rich value object can be rejected with #VALUE before conversion
 * to text.
 */
using System;

namespace GrapeCity.CalcEngine.BuiltInFunctions {
	internal sealed class UpperFunctionExpression : OneArgumentFunctionExpression {
		public UpperFunctionExpression( Function function, Expression[] args )
			: base( function, args ) { }

		protected override void EvaluateAsMultiCellsCore( EvaluationContext context, Value operand, ref CellValue result ) {
			operand.ReadValueFromNonPrimitive( context, true );
			if( ( operand.ValueType == ValueType.Object ) && ( operand.Object is IRichValue ) ) {
				context.Error = CalcError.Value;
				return;
			}
			var text = operand.GetText( context, true );
			if( context.Error == CalcError.None ) {
				result.SetValue( context, text.ToUpper( context.Culture ) );
			}
		}
	}
}
