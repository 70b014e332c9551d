/*
 * Token for an external name; it renders as the sheet's UniformId, an exclamation mark, then the
 * name.
 */
using System.Text;
using System.Globalization;
using GrapeCity.SharpCells.Implementation.ExternalData;

namespace GrapeCity.SharpCells.Implementation.Formulas
{
	internal class NameXToken : ClassifiedToken
	{
		public ExternalName ExternalName;

		public NameXToken() : base( FormulaTokenId.NameX )
		{
		}

		/// <summary>
		/// This constructor lets a caller pick another id; ClassifiedToken still reduces that id to
		/// the reference form and keeps its class.
		/// </summary>
		public NameXToken( FormulaTokenId id ) : base( id )
		{
		}

		public override string GetName( CultureInfo culture )
		{
			return "";
		}

		public override void EvaluateString( EvaluationContext context, CultureInfo culture )
		{
			StringBuilder builder = new StringBuilder();

			builder.Append( ExternalName.Sheet.UniformId + "!" ).Append( ExternalName.Name );

			ProcessWhitespaces( context, builder );

			context.Stack.Push( builder );
		}
	}
}
