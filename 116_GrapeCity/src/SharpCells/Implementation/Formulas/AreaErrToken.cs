using System;
using System.Globalization;

namespace GrapeCity.SharpCells.Implementation.Formulas
{
	/// <summary>
	/// Area reference that has become an error; it cannot be named or rendered here.
	/// </summary>
	internal class AreaErrToken : ClassifiedToken
	{
		public CellReference CellReference;

		public AreaErrToken() : base( FormulaTokenId.AreaErr )
		{
		}

		public override string GetName( CultureInfo culture )
		{
			throw new NotSupportedException();
		}
	}
}
