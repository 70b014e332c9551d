/*
 * Read-only view over a library Cell that passes each property straight through to the wrapped
 * cell, with nothing cached.
 */
using GrapeCity.SharpCells.Implementation;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers
{
	internal class ExcelCell
	{
		private readonly Cell _cell;

		public ExcelCell(Cell cell)
		{
			_cell = cell;
		}

		public CellType CellType => _cell.CellType;

		public int Column => _cell.Column;

		public int Row => _cell.Row;

		public object Value => _cell.Value;

		public CellXf CellXf => _cell.CellXf;
	}
}
