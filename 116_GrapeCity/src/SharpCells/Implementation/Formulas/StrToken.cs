/*
 * String literal token that pushes its value in double quotes, with embedded quotes doubled.
 */
using System.Text;
using System.Globalization;

namespace GrapeCity.SharpCells.Implementation.Formulas
{
	internal class StrToken : Token
	{
		public string Value;

		public StrToken() : base( FormulaTokenId.Str )
		{
		}

		public StrToken( string value ) : this()
		{
			Value = value;
		}

		public override void EvaluateString( EvaluationContext context, CultureInfo culture )
		{
			StringBuilder builder = new StringBuilder();
			builder.Append( '"' );
			// For example, the value a"b renders as "a""b".
			builder.Append( FormulaUtility.EncodeStringLiteral( Value ) );
			builder.Append( '"' );
			ProcessWhitespaces( context, builder );
			context.Stack.Push( builder );
		}

		public override string GetName( CultureInfo culture )
		{
			return "";
		}
	}
}
