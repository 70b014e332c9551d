/*
 * Gives each edge its own bit, so edges combine with OR into one byte; all four together make 15.
 */
namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers.OpenXml
{
	/// <summary>
	/// Border flags
	/// </summary>
	[System.Flags]
	internal enum BorderFlag : byte
	{
		Top = 1,
		Bottom = 2,
		Left = 4,
		Right = 8,
	}
}
