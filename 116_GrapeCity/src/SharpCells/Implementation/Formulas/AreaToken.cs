/*
 * Area reference token that renders its CellReference in the context's reference style and pushes
 * the text onto the evaluation stack. When rows or columns change, it moves its corners. Asking
 * for its name, or converting it to absolute, throws NotSupportedException.
 */
using System;
using System.Text;
using System.Globalization;

namespace GrapeCity.SharpCells.Implementation.Formulas
{
	internal class AreaToken : ClassifiedToken, ITokenProcessor
	{
		public CellReference CellReference;

		public AreaToken() : base( FormulaTokenId.Area )
		{
		}

		public override void EvaluateString( EvaluationContext context, CultureInfo culture )
		{
			StringBuilder builder = new StringBuilder( CellReference.ToString( context.ReferenceStyle ) );
			ProcessWhitespaces( context, builder );
			context.Stack.Push( builder );
		}

		public override string GetName( CultureInfo culture )
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Cell1 takes the caller's grow flag, while Cell2 is always updated with false.
		/// </summary>
		public void Update( CellReference cellReference, ShiftDirection shift, bool grow )
		{
			CellReference.Cell1.Update( cellReference, shift, grow );
			CellReference.Cell2.Update( cellReference, shift, false );
		}

		public void ConvertToAbsolute( CellReference.Cell baseCell )
		{
			throw new NotSupportedException();
		}
	}
}
