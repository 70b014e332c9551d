using System;
using System.Globalization;

namespace GrapeCity.SharpCells.Implementation.Formulas
{
	/// <summary>
	/// Memory function token carrying reflen; it adds no text.
	/// </summary>
	internal class MemFuncToken : ClassifiedToken
	{
		public ushort reflen;

		public MemFuncToken( ushort reflen )
			: base( FormulaTokenId.MemFunc )
		{
			this.reflen = reflen;
		}

		/// <summary>
		/// A memory token only tells how long the subexpression after it is; that subexpression
		/// renders itself, so nothing is added here.
		/// </summary>
		public override void EvaluateString( EvaluationContext context, CultureInfo culture )
		{
		}

		public override string GetName( CultureInfo culture )
		{
			throw new NotSupportedException();
		}
	}
}
