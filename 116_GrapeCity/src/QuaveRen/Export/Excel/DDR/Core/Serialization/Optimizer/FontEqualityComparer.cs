/*
 * Treats two fonts as equal when bold, italic, ARGB colour, underline, strikethrough and style all
 * agree and their sizes differ by less than 0.1.
 */
using System;
using System.Collections.Generic;
using GrapeCity.SharpCells.Implementation;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.Serialization.Optimizer
{
	internal class FontEqualityComparer : EqualityComparer<Font>
	{
		public override bool Equals(Font x, Font y)
		{
			// With this tolerance, sizes 10 and 10.05 match but 10 and 10.5 do not. Equality is
			// therefore not transitive across chains of sizes, such as 10, 10.08 and 10.16.
			return
				x.Bold == y.Bold &&
				x.Italic == y.Italic &&
				x.Color.ToArgb() == y.Color.ToArgb() &&
				x.Underline == y.Underline &&
				x.Strikethrough == y.Strikethrough &&
				x.FontStyle.Equals(y.FontStyle) &&
				Math.Abs(x.Size - y.Size) < 0.1;
		}

		public override int GetHashCode(Font obj)
		{
			// Size is compared with a tolerance, so it is left out of the hash.
			unchecked
			{
				int hash = 17;
				hash = hash * 31 + obj.Bold.GetHashCode();
				hash = hash * 31 + obj.Italic.GetHashCode();
				hash = hash * 31 + obj.Color.ToArgb();
				hash = hash * 31 + obj.Underline.GetHashCode();
				hash = hash * 31 + obj.Strikethrough.GetHashCode();
				hash = hash * 31 + obj.FontStyle.GetHashCode();
				return hash;
			}
		}
	}
}
