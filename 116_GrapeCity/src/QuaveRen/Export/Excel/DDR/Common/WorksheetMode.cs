/*
 * Distinguishes Single from Multiple worksheets; default(WorksheetMode) is Single, since it has
 * the value 0.
 */
namespace GrapeCity.QuaveRen.Export.Excel.DDR.Common
{
	internal enum WorksheetMode
	{
		Single,
		Multiple,
	}
}
