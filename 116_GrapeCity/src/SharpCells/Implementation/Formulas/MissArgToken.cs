/*
 * Placeholder for an omitted function argument.
 */
using System.Text;
using System.Globalization;

namespace GrapeCity.SharpCells.Implementation.Formulas
{
	internal class MissArgToken : Token
	{
		public MissArgToken() : base( FormulaTokenId.MissArg )
		{
		}

		public override void EvaluateString( EvaluationContext context, CultureInfo culture )
		{
			// An empty builder is still pushed so that the owning function pops its full count: a
			// three-argument call with the middle argument missing renders F(a,,c).
			StringBuilder builder = new StringBuilder( string.Empty );
			ProcessWhitespaces( context, builder );
			context.Stack.Push( builder );
		}

		public override string GetName( CultureInfo culture )
		{
			return string.Empty;
		}
	}
}
