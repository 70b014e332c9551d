/*
 * Groups a font, fill color, format string and borders into one value. Its equality and hash are
 * built from those of its parts, so two cells with matching parts compare equal.
 */
using System;
using GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
#pragma warning disable CA1815 // Override equals and operator equals on value types
	internal struct CellFormat2
	{
		public readonly CellFont FontData;
		public readonly System.Drawing.Color Fill;
		public readonly string Format;
		public readonly CellBorders Borders;

		public CellFormat2(CellFont fontData, System.Drawing.Color fill, string format, CellBorders borders)
		{
			this.FontData = fontData;
			this.Fill = fill;
			// Null becomes empty, so Equals and GetHashCode treat null and "" as the same format
			// and never see null.
			this.Format = format ?? string.Empty;
			this.Borders = borders;
		}

		public override bool Equals(object obj)
		{
			var other = (CellFormat2)obj;
			return other.FontData.Equals(this.FontData)
				&& other.Fill == this.Fill
				&& other.Format == this.Format
				&& other.Borders.Equals(Borders);
		}

		public override int GetHashCode()
		{
			// Fill is hashed by ARGB, which matches the == test above, since equal colors share
			// ARGB.
			return FontData.GetHashCode() ^ Fill.ToArgb() ^ Format.GetHashCode() ^ Borders.GetHashCode();
		}
	}
#pragma warning restore CA1815 // Override equals and operator equals on value types
}
