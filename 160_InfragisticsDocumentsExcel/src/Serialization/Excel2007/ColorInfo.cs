namespace Infragistics.Documents.Excel.Serialization.Excel2007
{
	/// <summary>
	/// A colour as a SpreadsheetML color element gives it (CT_Color): automatic, an index of the
	/// palette, an ARGB value or a theme colour, with a tint.
	/// </summary>
	internal sealed class ColorInfo
	{
		public bool? Auto { get; set; }

		public uint? Indexed { get; set; }

		public uint? Theme { get; set; }

		public double Tint { get; set; }
	}
}
