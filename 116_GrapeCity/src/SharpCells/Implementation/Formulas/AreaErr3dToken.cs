using System;
using System.Globalization;

namespace GrapeCity.SharpCells.Implementation.Formulas
{
	/// <summary>
	/// Placeholder for a three-dimensional area whose reference is an error; it has no text form.
	/// </summary>
	internal class AreaErr3dToken : ClassifiedToken
	{
		public AreaErr3dToken() : base( FormulaTokenId.AreaErr3d )
		{
		}

		public override string GetName( CultureInfo culture )
		{
			throw new NotSupportedException();
		}
	}
}
