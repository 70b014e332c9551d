/*
 * Formula token for an area on another sheet, held as an ExternalReference. When rendered, it
 * pushes the reference text onto the evaluation stack, using the context's reference style and
 * base cell (0, 0). When rows or columns change on the sheet it points to, both corner cells move.
 * Its sheet can be read and swapped through ExternalSheet.
 */
using System;
using System.Text;
using System.Globalization;
using GrapeCity.SharpCells.Implementation.ExternalData;

namespace GrapeCity.SharpCells.Implementation.Formulas
{
	internal class Area3dToken : ClassifiedToken, IToken3dProcessor
	{
		public ExternalReference ExternalReference;

		public Area3dToken() : base( FormulaTokenId.Area3d )
		{
		}

		public override string GetName( CultureInfo culture )
		{
			throw new NotSupportedException();
		}

		public override void EvaluateString( EvaluationContext context, CultureInfo culture )
		{
			StringBuilder builder = new StringBuilder( ExternalReference.ToString( context.ReferenceStyle, new CellReference.Cell( 0, 0 ) ) );
			ProcessWhitespaces( context, builder );
			context.Stack.Push( builder );
		}

		/// <summary>
		/// Only a token whose reference points at the updated sheet changes, and then both corners
		/// take the caller's grow flag.
		/// </summary>
		public void Update( CellReference cellReference, ShiftDirection shift, bool grow, ExternalSheet updated )
		{
			if ( ExternalReference.ExternalSheet == updated )
			{
				ExternalReference.CellReference.Cell1.Update( cellReference, shift, grow );
				ExternalReference.CellReference.Cell2.Update( cellReference, shift, grow );
			}
		}

		public ExternalSheet ExternalSheet
		{
			get
			{
				return ExternalReference.ExternalSheet;
			}
			set
			{
				ExternalReference.ExternalSheet = value;
			}
		}
	}
}
