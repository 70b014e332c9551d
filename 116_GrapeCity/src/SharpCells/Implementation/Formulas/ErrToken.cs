/*
 * Error literal token that pushes the text of its BoolErr value onto the evaluation stack. The
 * text is the same in every culture.
 */
using System;
using System.Text;
using System.Globalization;

namespace GrapeCity.SharpCells.Implementation.Formulas
{
	internal class ErrToken : Token
	{
		public BoolErr Value;

		public ErrToken( BoolErr v ) : base( FormulaTokenId.Err )
		{
			Value = v;
		}

		public override void EvaluateString( EvaluationContext context, CultureInfo culture )
		{
			StringBuilder builder = new StringBuilder( GetName( culture ) );
			ProcessWhitespaces( context, builder );
			context.Stack.Push( builder );
		}

		public override string GetName( CultureInfo culture )
		{
			// Seven BoolErr values map to fixed error text; any other value throws
			// ApplicationException, which stops the whole render.
			switch ( Value )
			{
				case BoolErr.Div0:
					return "#DIV/0!";
				case BoolErr.Name:
					return "#NAME?";
				case BoolErr.Null:
					return "#NULL!";
				case BoolErr.Num:
					return "#NUM!";
				case BoolErr.Ref:
					return "#REF!";
				case BoolErr.Value:
					return "#VALUE!";
				case BoolErr.NA:
					return "#N/A";
				default:
					throw new ApplicationException( string.Format( CultureInfo.InvariantCulture, Resources.GetString( "InternalError" ), 0x8d, "Unknown BoolErr " + Value.ToString() ) );
			}
		}
	}
}
