/*
 * Integer literal token that pushes its value, formatted for the given culture, onto the
 * evaluation stack.
 */
using System.Text;
using System.Globalization;

namespace GrapeCity.SharpCells.Implementation.Formulas
{
	internal class IntToken : Token
	{
		/// <summary>
		/// As a ushort, the value ranges from 0 to 65535.
		/// </summary>
		public ushort Value;

		public IntToken( ushort value ) : base( FormulaTokenId.Int )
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
			return Value.ToString( culture );
		}
	}
}
