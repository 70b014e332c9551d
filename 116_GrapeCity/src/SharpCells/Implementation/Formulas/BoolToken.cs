/*
 * Boolean literal token that pushes TRUE or FALSE onto the evaluation stack.
 */
using System.Text;
using System.Globalization;

namespace GrapeCity.SharpCells.Implementation.Formulas
{
	internal class BoolToken : Token
	{
		public bool Value;

		public BoolToken( bool value ) : base( FormulaTokenId.Bool )
		{
			Value = value;
		}

		public override void EvaluateString( EvaluationContext context, CultureInfo culture )
		{
			StringBuilder builder = new StringBuilder( GetName( culture ) );
			ProcessWhitespaces( context, builder );
			context.Stack.Push( builder );
		}

		public override string GetName( CultureInfo culture )
		{
			// The text is the same in every culture; the culture argument is not used.
			return Value ? "TRUE" : "FALSE";
		}
	}
}
