using System;
using System.Globalization;

namespace GrapeCity.SharpCells.Implementation.Formulas
{
	/// <summary>
	/// Cell reference that has become an error; it reads as #REF!.
	/// </summary>
	internal class RefErrToken : ClassifiedToken
	{
		public CellReference CellReference;

		public RefErrToken() : base( FormulaTokenId.RefErr )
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
