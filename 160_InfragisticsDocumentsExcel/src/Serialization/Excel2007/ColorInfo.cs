namespace Infragistics.Documents.Excel.Serialization.Excel2007
{
	/// <summary>
	/// A colour as a SpreadsheetML color element gives it (CT_Color): automatic, an index of the
	/// palette, an ARGB value or a theme colour, with a tint.
	/// </summary>
	internal sealed partial class ColorInfo
	{
		public bool? Auto { get; set; }

		public uint? Indexed { get; set; }

		public uint? Theme { get; set; }

		public double Tint { get; set; }

		public Infragistics.Documents.OfficeOpenXml.Excel.ST_UnsignedIntHex? RGB { get; set; }

		/// <summary>True where the element gives no colour.</summary>
		/// <summary>Takes the colour another element gave (a colour read inside a fill, font or differential format).</summary>
		public void InitializeFrom(ColorInfo source, Workbook workbook)
		{
			this.Auto = source.Auto;
			this.Indexed = source.Indexed;
			this.Theme = source.Theme;
			this.Tint = source.Tint;
			this.RGB = source.RGB;
		}

		public bool IsDefault
		{
			get { return this.Auto == null && this.Indexed == null && this.Theme == null && this.RGB == null && this.Tint == 0; }
		}
	}
}
