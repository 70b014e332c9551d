/*
 * Lets a cell's value be supplied later and, once it is supplied, registers a string value with
 * the owning workbook's shared-string table.
 */
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces.OpenXml;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers.OpenXml
{
	internal class DelayedContext : IDelayedContext
	{
		private readonly IExcelCell _cell;
		private readonly IExcelWorksheet _worksheet;

		public DelayedContext(IExcelCell cell, IExcelWorksheet worksheet)
		{
			_cell = cell;
			_worksheet = worksheet;
		}

		public void SetValue(object value)
		{
			_cell.Value = value;
			// Must come after the assignment, since ShareString acts only on cells whose type is
			// String.
			_cell.ShareString(_worksheet.Workbook.SharedStrings);
		}
	}
}
