/*
 * Declares saving an ExcelWorkbook to a stream under a name, with an encriptionTool callback
 * supplied by the caller.
 */
using System.IO;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers;


namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.Serialization
{
	internal interface IExcelSerializer
	{
		void Save(ExcelWorkbook workbook, Stream stream, string name, System.Action<Stream, Stream, string> encriptionTool);
	}
}
