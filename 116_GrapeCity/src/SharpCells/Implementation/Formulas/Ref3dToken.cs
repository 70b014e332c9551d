/*
 * Single-cell reference to another sheet, stored as an ExternalReference. It pushes the reference
 * text when rendered and moves its cell when the sheet it points to changes.
 */
using System;
using GrapeCity.SharpCells.Implementation.ExternalData;
using System.Text;
using System.Globalization;

namespace GrapeCity.SharpCells.Implementation.Formulas
{
	internal class Ref3dToken : ClassifiedToken, IToken3dProcessor
	{
		public ExternalReference ExternalReference;

		public Ref3dToken() : base( FormulaTokenId.Ref3d )
		{
		}

		public override string GetName( CultureInfo culture )
		{
			throw new NotSupportedException();
		}

		public override void EvaluateString( EvaluationContext context, CultureInfo culture )
		{
			// The text comes from the parameterless ExternalReference.ToString(), so the context's
			// reference style is not applied here.
			StringBuilder builder = new StringBuilder( ExternalReference.ToString() );
			ProcessWhitespaces( context, builder );
			context.Stack.Push( builder );
		}

		public void Update( CellReference cellReference, ShiftDirection shift, bool grow, ExternalSheet updated )
		{
			// Only Cell1 moves, and only when the reference points at the updated sheet.
			if ( ExternalReference.ExternalSheet == updated )
				ExternalReference.CellReference.Cell1.Update( cellReference, shift, grow );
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
