/*
 * Matches two number formats when their Format values are equal and hashes by that value alone, so
 * no other property of a NumberFormat affects the result.
 */
using GrapeCity.SharpCells.Implementation;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.Serialization.Optimizer
{
	class NumberFormatEqualityComparer : EqualityComparer<NumberFormat>
	{
		public override bool Equals(NumberFormat x, NumberFormat y)
		{
			return x.Format.Equals(y.Format);
		}

		public override int GetHashCode(NumberFormat obj)
		{
			return obj.Format.GetHashCode();
		}
	}
}
