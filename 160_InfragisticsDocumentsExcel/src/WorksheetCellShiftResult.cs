namespace Infragistics.Documents.Excel
{
	using System.Collections.Generic;




	/// <summary>
	/// A class that describes the result of a cell 'shift' operation (insert/delete).
	/// </summary>
	internal struct WorksheetCellShiftResult
	{
		internal readonly CellShiftResult Result;
		/// <summary>
		/// The list reference is kept as passed, with no copy and no null check.
		/// </summary>
		internal readonly List<WorksheetTable> TablesModified; // the tables that were modified...

		internal WorksheetCellShiftResult( CellShiftResult result, List<WorksheetTable> tablesModified )
		{
			this.Result = result;
			this.TablesModified = tablesModified;
		}
	}
}
