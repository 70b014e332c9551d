/*
 * Orders table cells by StartingRow, lowest first, by subtracting. For example, rows 2 and 5 give
 * -3.
 */
using System.Collections;
using GrapeCity.QuaveRen.Core.Document.JaldaFen.Table;

namespace GrapeCity.QuaveRen.Core.Document.CanvasSerialization
{
	internal class TableCellStartingRowComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			IInternalTableCell row1 = (IInternalTableCell)x;
			IInternalTableCell row2 = (IInternalTableCell)y;
			return row1.StartingRow - row2.StartingRow;
		}
	}
}
