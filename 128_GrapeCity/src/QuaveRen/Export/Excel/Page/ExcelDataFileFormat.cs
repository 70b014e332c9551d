namespace GrapeCity.QuaveRen.Export.Excel.Page
{
	/// <summary>
	/// The file the data-only Excel export writes; written from ExcelTransformationDevice, which
	/// writes an Open XML workbook for Xlsx and one CSV file a table for Csv.
	/// </summary>
	public enum ExcelDataFileFormat
	{
		Xlsx,

		Csv
	}
}
