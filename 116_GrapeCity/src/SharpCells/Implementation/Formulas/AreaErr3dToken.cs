using System;
using System.Globalization;

namespace GrapeCity.SharpCells.Implementation.Formulas
{
	/// <summary>
	/// Placeholder for a three-dimensional area whose reference is an error; it reads as #REF!.
	/// </summary>
	internal class AreaErr3dToken : ClassifiedToken
	{
		public AreaErr3dToken() : base( FormulaTokenId.AreaErr3d )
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
