/*
 * Immutable value describing a cell's borders as three four-entry arrays of colors, style names
 * and widths. Equality and hashing read entries 0 to 3 of each array, compare colors by ARGB value
 * and compare style names without regard to case. IsNone reports whether the borders would show at
 * all.
 */
using System;
using System.Drawing;
using System.Linq;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
#pragma warning disable CA1815 // Override equals and operator equals on value types
	internal struct CellBorders
	{
		public readonly Color[] LtrbColors;
		public readonly string[] LtrbStyles;
		public readonly float[] LtrbWidths;

		public CellBorders(Color[] ltrbColors, string[] ltrbStyles, float[] ltrbWidths)
		{
			this.LtrbColors = ltrbColors;
			this.LtrbStyles = ltrbStyles;
			this.LtrbWidths = ltrbWidths;
		}

		public static CellBorders Empty
		{
			// Every entry is transparent, "None" and zero width, and each call builds new arrays.
			get { return new CellBorders(new[] { Color.Transparent, Color.Transparent, Color.Transparent, Color.Transparent }, new[] { "None", "None", "None", "None" }, new float[4]); }
		}

		public bool IsNone
		{
			// Any one array can rule the borders out by itself: widths {1,0,0,0} with all four
			// styles "None" still counts as none.
			get { return LtrbColors.All(c => c.A == 0) || LtrbStyles.All(s => string.IsNullOrEmpty(s) || s.Equals("None", StringComparison.InvariantCultureIgnoreCase)) || LtrbWidths.All(w => w <= 0); }
		}

		public override int GetHashCode()
		{
			var result = 1;
			for (var i = 0; i < 4; i++)
			{
				result ^= LtrbColors[i].ToArgb();
				// Lowercasing makes "Solid" and "solid" hash alike, matching the case-insensitive
				// style test in Equals.
				result ^= (LtrbStyles[i] ?? string.Empty).ToLowerInvariant().GetHashCode();
				result ^= LtrbWidths[i].GetHashCode();
			}
			return result;
		}

		public override bool Equals(object obj)
		{
			// The argument is cast directly, so it is expected to be a CellBorders.
			var other = (CellBorders)obj;
			for (var i = 0; i < 4; i++)
			{
				// Comparing ARGB values lets a named color equal an unnamed one with the same
				// channels.
				if (other.LtrbColors[i].ToArgb() != LtrbColors[i].ToArgb())
					return false;
				if (!(other.LtrbStyles[i] ?? string.Empty).Equals(LtrbStyles[i] ?? string.Empty, StringComparison.InvariantCultureIgnoreCase))
					return false;
				if (other.LtrbWidths[i] != LtrbWidths[i])
					return false;
			}
			return true;
		}
	}
#pragma warning restore CA1815 // Override equals and operator equals on value types
}
