/*
 * Wraps the top string of the evaluation stack in parentheses and pushes it back, so a
 * parenthesized group stays visible in the text.
 */
using System.Text;
using System.Globalization;

namespace GrapeCity.SharpCells.Implementation.Formulas
{
	internal class ParenToken : Token
	{
		public ParenToken() : base( FormulaTokenId.Paren )
		{
		}

		public override void EvaluateString( EvaluationContext context, CultureInfo culture )
		{
			// PreString goes before the opening parenthesis and PostString before the closing one.
			StringBuilder builder = (StringBuilder)context.Stack.Pop();
			builder.Insert( 0, "(" );
			builder.Insert( 0, PreString );
			builder.Append( PostString );
			builder.Append( ")" );
			context.Stack.Push( builder );
		}

		public override string GetName( CultureInfo culture )
		{
			return "()";
		}
	}
}
