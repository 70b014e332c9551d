using System;

namespace GrapeCity.Spreadsheet.API.Base1Index
{

	/// <summary>
	/// Wraps a zero-based table row collection with one-based positions.
	/// </summary>
	internal sealed class TableRowsBase1 : ITableRows
    {
        private ITableRows _tableRows;

        public TableRowsBase1(ITableRows tableRows)
        {
            _tableRows = tableRows;
        }
        
        /// <summary>
		/// Gets a table row from the collection by the table row index
		/// </summary>
		/// <param name="index">A 1-based index of the table row provided for this method.</param>
		/// <exception cref="T:System.ArgumentOutOfRangeException">Thrown when the index is out of range.</exception>
		public ITableRow this[int index]
		{
			get
			{
				// Index 1 reads the first row.
				return new TableRowBase1(_tableRows[index - 1]);
			}
		}

		/// <summary>
		/// Gets the number of table rows.
		/// </summary>
		public int Count
		{
			get
			{
				return _tableRows.Count;
			}
		}

		/// <summary>
		/// Adds a row to the table. If the added table row will change other tables area, return null.
		/// </summary>
		/// <param name="position">1-based index of position in the table where the new row will be inserted. 
		/// Default value is 0 - the row will be added to the last position.</param>
		/// <param name="alwaysInsert">Indicates whether to insert row or to paste cells if row is empty. 
		/// If true - for the empty row will insert new row, and will paste the row otherwise.</param>
		/// <param name="count">Row count to add. Default value is 1.</param>
		/// <exception cref="T:System.ArgumentOutOfRangeException">Thrown when param position is out of range.</exception>       
		public ITableRow Add(int position = 0, bool alwaysInsert = true, int count = 1)
		{
			// The default position 0 reaches the inner Add as -1, which the summary above says
			// appends at the end. A null result from the inner Add is returned as null; any
			// other result is wrapped.
			ITableRow tableRow = _tableRows.Add(position - 1, alwaysInsert, count);
			return tableRow == null ? null : new TableRowBase1(tableRow);
		}
		
		/// <summary>
		/// Moves a table row to a new position in the table.
		/// </summary>
		/// <param name="row">1-based index of the table row position.</param>
		/// <param name="toRow">1-based index of the destination position. The value can't be in the table area.</param>
		/// <param name="count">The number of rows to move.</param>
		/// <returns>A Boolean value that indicates whether the action is successful.</returns>
		/// <exception cref="T:GrapeCity.Spreadsheet.ArgumentOutOfRangeException">Thrown when row, toRow, or count is out of range.</exception>       
		public bool Move(int row, int toRow, int count)
		{
			// Only row and toRow shift; count passes as it is.
			return _tableRows.Move(row - 1, toRow - 1, count);
		}
		
		/// <summary>
		/// Moves the specified table row range out of the table. 
		/// If the range does not contain whole rows, moveDown decidies the insert method.
		/// </summary>
		/// <param name="row">The 1-based index of the first row in the range to move out.</param>
		/// <param name="count">The number of table rows to move.</param>
		/// <param name="moveDown">A value that specifies how to move the rows out of the table. 
		/// If true, rows will move down; otherwise, rows will move up. The default value is true.
		/// </param>
		/// <returns>A bool object if the operation succeed</returns>
		/// <exception cref="T:GrapeCity.Spreadsheet.ArgumentOutOfRangeException">Thrown when row or count is out of range.</exception>        
		public bool MoveOut(int row, int count, bool moveDown = true)
		{
			// Only the start row shifts; count and moveDown pass as they are.
			return _tableRows.MoveOut(row - 1, count, moveDown);
		}
	}
}
