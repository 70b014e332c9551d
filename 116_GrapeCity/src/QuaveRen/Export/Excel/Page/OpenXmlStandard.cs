namespace GrapeCity.QuaveRen.Export.Excel.Page
{
	/// <summary>
	/// Excel file formats conformance to the OpenXml standard
	/// </summary>
	public enum OpenXmlStandard
	{
		/// <summary>
		/// Strictly adheres to the OpenXml standard
		/// </summary>
		Strict,
		/// <summary>
		/// Contains some optimisations which break OpenXml strict conformance but still opens in Excel 2007 and above
		/// </summary>
		Transitional,
	}
}
