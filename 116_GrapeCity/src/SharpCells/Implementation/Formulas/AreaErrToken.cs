using System;
using System.Globalization;

namespace GrapeCity.SharpCells.Implementation.Formulas
{
	/// <summary>
	/// Area reference that has become an error; it cannot be named and reads as #REF!.
	/// </summary>
	internal class AreaErrToken : ClassifiedToken
	{
		public CellReference CellReference;

		public AreaErrToken() : base( FormulaTokenId.AreaErr )
		{
		}

		/// <summary>
		/// The reference is lost, so the token reads as the #REF! error.
		/// </summary>
		public override void EvaluateString( EvaluationContext context, CultureInfo culture )
		{
			System.Text.StringBuilder builder = new System.Text.StringBuilder( "#REF!" );
			ProcessWhitespaces( context, builder );
			context.Stack.Push( builder );
		}

		public override string GetName( CultureInfo culture )
		{
			throw new NotSupportedException();
		}
	}
}
