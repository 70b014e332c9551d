namespace GrapeCity.QuaveRen.Export.Excel.Page
{
	/// <summary>
	/// File format 
	/// </summary>
	public enum FileFormat
	{
		/// <summary>
		/// Binary excel format.
		/// </summary>
		Xls,

		/// <summary>
		/// OpenXml excel format.
		/// </summary>
		Xlsx
	}
}
