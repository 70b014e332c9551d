/*
 * Decides whether two border sets look the same by comparing the colour, as an ARGB integer, and
 * the line style of the left, right, top and bottom edges. No other border property takes part.
 * The hash mixes the same eight values, so sets that compare equal also hash alike. This keeps the
 * comparer consistent for any hashed collection that uses it.
 */
using System.Collections.Generic;
using GrapeCity.SharpCells.Implementation;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.Serialization.Optimizer
{
	class BorderEqualityComparer : EqualityComparer<IBorders>
	{
		public override bool Equals(IBorders x, IBorders y)
		{
			// Neither argument is checked for null, so a null one throws on the first GetColor
			// call. Colours are compared as ToArgb integers rather than as colour objects, so only
			// the ARGB components decide a match.
			return
				x.GetColor(GrapeCity.SharpCells.BordersIndex.EdgeLeft).ToArgb() == y.GetColor(GrapeCity.SharpCells.BordersIndex.EdgeLeft).ToArgb() &&
				x.GetLineStyle(GrapeCity.SharpCells.BordersIndex.EdgeLeft) == y.GetLineStyle(GrapeCity.SharpCells.BordersIndex.EdgeLeft) &&
				x.GetColor(GrapeCity.SharpCells.BordersIndex.EdgeRight).ToArgb() == y.GetColor(GrapeCity.SharpCells.BordersIndex.EdgeRight).ToArgb() &&
				x.GetLineStyle(GrapeCity.SharpCells.BordersIndex.EdgeRight) == y.GetLineStyle(GrapeCity.SharpCells.BordersIndex.EdgeRight) &&
				x.GetColor(GrapeCity.SharpCells.BordersIndex.EdgeTop).ToArgb() == y.GetColor(GrapeCity.SharpCells.BordersIndex.EdgeTop).ToArgb() &&
				x.GetLineStyle(GrapeCity.SharpCells.BordersIndex.EdgeTop) == y.GetLineStyle(GrapeCity.SharpCells.BordersIndex.EdgeTop) &&
				x.GetColor(GrapeCity.SharpCells.BordersIndex.EdgeBottom).ToArgb() == y.GetColor(GrapeCity.SharpCells.BordersIndex.EdgeBottom).ToArgb() &&
				x.GetLineStyle(GrapeCity.SharpCells.BordersIndex.EdgeBottom) == y.GetLineStyle(GrapeCity.SharpCells.BordersIndex.EdgeBottom);
		}

		public override int GetHashCode(IBorders obj)
		{
			unchecked
			{
				// This uses the 17/31 multiply-add pattern, and unchecked lets overflow wrap
				// instead of throwing. The first step gives 17 × 31 + left ARGB, which is 527 +
				// left ARGB, and each later step multiplies the running total by 31 again.
				int hash = 17;
				hash = hash * 31 + obj.GetColor(GrapeCity.SharpCells.BordersIndex.EdgeLeft).ToArgb();
				hash = hash * 31 + obj.GetLineStyle(GrapeCity.SharpCells.BordersIndex.EdgeLeft).GetHashCode();
				hash = hash * 31 + obj.GetColor(GrapeCity.SharpCells.BordersIndex.EdgeRight).ToArgb();
				hash = hash * 31 + obj.GetLineStyle(GrapeCity.SharpCells.BordersIndex.EdgeRight).GetHashCode();
				hash = hash * 31 + obj.GetColor(GrapeCity.SharpCells.BordersIndex.EdgeTop).ToArgb();
				hash = hash * 31 + obj.GetLineStyle(GrapeCity.SharpCells.BordersIndex.EdgeTop).GetHashCode();
				hash = hash * 31 + obj.GetColor(GrapeCity.SharpCells.BordersIndex.EdgeBottom).ToArgb();
				hash = hash * 31 + obj.GetLineStyle(GrapeCity.SharpCells.BordersIndex.EdgeBottom).GetHashCode();
				return hash;
			}
		}
	}
}
