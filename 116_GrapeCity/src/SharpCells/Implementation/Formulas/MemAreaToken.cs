using System;
using System.Collections;
using System.Globalization;

namespace GrapeCity.SharpCells.Implementation.Formulas
{
	/// <summary>
	/// Memory area token: it holds the rectangle list and reflen, and cannot be named; it adds no text.
	/// </summary>
	internal class MemAreaToken : ClassifiedToken
	{
		public struct Rectangle
		{
			public ushort FirstRow;
			public ushort LastRow;
			public byte FirstColumn;
			public byte LastColumn;
		}
		public ushort RectNum;
		public ushort reflen;
		public ArrayList RectanglesArray = new ArrayList();
		public MemAreaToken( ushort reflen )
			: base( FormulaTokenId.MemArea )
		{
			this.reflen = reflen;
			// The list is freshly created, so this Clear has no effect.
			RectanglesArray.Clear();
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
