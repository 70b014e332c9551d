/*
 * Cell reference token that renders its CellReference against base cell (0, 0) in the context's
 * reference style and moves that cell when rows or columns change. Asking for its name, or
 * converting it to absolute, throws NotSupportedException.
 */
using System;
using System.Text;
using System.Globalization;

namespace GrapeCity.SharpCells.Implementation.Formulas
{
	internal class RefNToken : ClassifiedToken, ITokenProcessor
	{
		public CellReference CellReference;

		public RefNToken() : base( FormulaTokenId.RefN )
		{
		}

		public override void EvaluateString( EvaluationContext context, CultureInfo culture )
		{
			StringBuilder builder = new StringBuilder( CellReference.ToString( context.ReferenceStyle, new CellReference.Cell( 0, 0 ) ) );
			ProcessWhitespaces( context, builder );
			context.Stack.Push( builder );
		}

		public override string GetName( CultureInfo culture )
		{
			throw new NotSupportedException();
		}

		public void Update( CellReference cellReference, ShiftDirection shift, bool grow )
		{
			// The reference is a single cell, so only Cell1 is updated, with the caller's grow
			// flag.
			CellReference.Cell1.Update( cellReference, shift, grow );
		}

		public void ConvertToAbsolute( CellReference.Cell baseCell )
		{
			throw new NotSupportedException();
		}
	}
}
