/*
 * Holds a cell's horizontal and vertical alignment, wrapping, right-to-left flag and orientation
 * as one value. Equality compares each member, and the hash packs them into one int.
 */
using GrapeCity.QuaveRen.Export.Excel.Page.TablesExport;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
#pragma warning disable CA1815 // Override equals and operator equals on value types
	internal struct CellLayout
	{
		public readonly HAlign HAlign;
		public readonly VAlign VAlign;
		public readonly bool WrapText;
		public readonly bool Rtl;
		public readonly short Orientation;

		public CellLayout(HAlign hAlign, VAlign vAlign, bool wrapText, bool rtl, short orientation)
		{
			this.HAlign = hAlign;
			this.VAlign = vAlign;
			this.WrapText = wrapText;
			this.Rtl = rtl;
			this.Orientation = orientation;
		}

		public override bool Equals(object obj)
		{
			var other = (CellLayout) obj;
			return other.HAlign == HAlign &&
				other.VAlign == VAlign &&
				other.WrapText == WrapText &&
				other.Rtl == Rtl &&
				(other.Orientation == Orientation);
		}

		public override int GetHashCode()
		{
			// HAlign fills the low bits, VAlign starts at bit 4, and the two flags add 1 or 2 at
			// bits 8 and 12. Orientation starts at bit 16, so 90 adds 90<<16.
			return (int) HAlign ^ (int) VAlign << 4 ^ (WrapText ? 1 : 2) << 8 ^ (Rtl ? 1 : 2) << 12 ^ Orientation << 16;
		}
	}
#pragma warning restore CA1815 // Override equals and operator equals on value types
}
