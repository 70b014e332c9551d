/*
 * Defined-name token that renders the text of its Name object; GetName returns an empty string.
 */
using System.Text;
using System.Globalization;

namespace GrapeCity.SharpCells.Implementation.Formulas
{
	internal class NameToken : ClassifiedToken
	{
		public Name Name;

		public NameToken() : base( FormulaTokenId.Name )
		{
		}

		public override string GetName( CultureInfo culture )
		{
			return "";
		}

		public override void EvaluateString( EvaluationContext context, CultureInfo culture )
		{
			// Name must be set before rendering, because its TheName is read here.
			StringBuilder builder = new StringBuilder( Name.TheName );
			ProcessWhitespaces( context, builder );
			context.Stack.Push( builder );
		}
	}
}
