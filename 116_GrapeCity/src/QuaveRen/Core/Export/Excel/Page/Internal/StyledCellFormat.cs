/*
 * Pairs a CellFormat2 with a CellLayout so both can be compared and hashed as one value. Equality
 * needs both parts equal, and the hash XORs the two part hashes.
 */
namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
#pragma warning disable CA1815 // Override equals and operator equals on value types
	internal struct StyledCellFormat
	{
		public readonly CellFormat2 Format;
		public readonly CellLayout StyleFormat;

		public StyledCellFormat(CellFormat2 format, CellLayout styleFormat)
		{
			this.Format = format;
			this.StyleFormat = styleFormat;
		}

		public override bool Equals(object obj)
		{
			var other = (StyledCellFormat) obj;
			return other.Format.Equals(Format) && other.StyleFormat.Equals(StyleFormat);
		}

		public override int GetHashCode()
		{
			return Format.GetHashCode() ^ StyleFormat.GetHashCode();
		}
	}
#pragma warning restore CA1815 // Override equals and operator equals on value types
}
