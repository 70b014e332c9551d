/*
 * Numeric literal token that pushes its double value, formatted for the given culture, onto the
 * evaluation stack.
 */
using System.Text;
using System.Globalization;

namespace GrapeCity.SharpCells.Implementation.Formulas
{
	internal class NumToken : Token
	{
		public double Value;

		public NumToken( double value ) : base( FormulaTokenId.Num )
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
			// The culture sets the decimal mark, so 1.5 renders as 1,5 under a culture that uses a
			// comma.
			return Value.ToString( culture );
		}
	}
}
