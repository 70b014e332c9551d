/*
 * Treats two fills as the same when their colours have equal ARGB values and their patterns match;
 * the hash is the ARGB value times 31 plus the pattern's hash.
 */
using System.Collections.Generic;
using GrapeCity.SharpCells.Implementation;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.Serialization.Optimizer
{
	class FillEqualityComparer : EqualityComparer<IInterior>
	{
		public override bool Equals(IInterior x, IInterior y)
		{
			return
				x.Color.ToArgb() == y.Color.ToArgb() &&
				x.Pattern == y.Pattern;
		}

		public override int GetHashCode(IInterior obj)
		{
			unchecked
			{
				return obj.Color.ToArgb() * 31 + obj.Pattern.GetHashCode();
			}
		}
	}
}
