using System;
using System.Globalization;

namespace GrapeCity.SharpCells.Implementation.Formulas
{
	/// <summary>
	/// Cell reference that has become an error; it has no text form.
	/// </summary>
	internal class RefErrToken : ClassifiedToken
	{
		public CellReference CellReference;

		public RefErrToken() : base( FormulaTokenId.RefErr )
		{
		}

		public override string GetName( CultureInfo culture )
		{
			throw new NotSupportedException();
		}
	}
}
