using System;
using System.Globalization;

namespace GrapeCity.SharpCells.Implementation.Formulas
{
	/// <summary>
	/// Memory function token carrying reflen; it has no text form.
	/// </summary>
	internal class MemFuncToken : ClassifiedToken
	{
		public ushort reflen;

		public MemFuncToken( ushort reflen )
			: base( FormulaTokenId.MemFunc )
		{
			this.reflen = reflen;
		}

		public override string GetName( CultureInfo culture )
		{
			throw new NotSupportedException();
		}
	}
}
