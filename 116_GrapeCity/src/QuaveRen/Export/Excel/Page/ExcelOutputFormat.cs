namespace GrapeCity.QuaveRen.Export.Excel.Page
{
	/// <summary>
	/// Formats supported for report output
	/// </summary>
	public enum ExcelOutputFormat
	{
		/// <summary>
		/// Binary file (which can be opened in .xls format only)
		/// </summary>
		Biff,

		/// <summary>
		/// Transitional OpenXML format
		/// </summary>
		OpenXmlTransitional,

		/// <summary>
		/// Strict OpenXml format
		/// </summary>
		OpenXmlStrict
	}
}
