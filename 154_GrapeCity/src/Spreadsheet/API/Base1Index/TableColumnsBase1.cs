using System;

namespace GrapeCity.Spreadsheet.API.Base1Index
{
    /// <summary>
    /// Wraps a zero-based table column collection with one-based positions.
    /// </summary>
    internal sealed class TableColumnsBase1 : ITableColumns
    {
        private ITableColumns _tableColumns;

        public TableColumnsBase1(ITableColumns tableColumns)
        {
            _tableColumns = tableColumns;
        }

        /// <summary>
		/// Gets a table column object from the collection by the table column index.
		/// </summary>
		/// <param name="index">Provides the 1-based index of the column for this method.</param>
		/// <exception cref="T:System.ArgumentOutOfRangeException">Thrown when the index is out of range.</exception>
		public ITableColumn this[int index]
		{
			get
			{
				// Index 1 reads the first column; the result is wrapped to stay one-based.
				return new TableColumnBase1(_tableColumns[index - 1]);
			}
		}

		/// <summary>
		/// Gets a table column from the collection by the table column name
		/// </summary>
		/// <param name="name">The name of the table column</param>
		/// <exception cref="T:System.ArgumentNullException">Thrown when the name is null.</exception>
		/// <exception cref="T:System.Collections.Generic.KeyNotFoundException">Thrown when the name does not exist in the collection.</exception>
		public ITableColumn this[string name]
		{
			get
			{
				return new TableColumnBase1(_tableColumns[name]);
			}
		}

        /// <summary>
		/// Gets the number of table columns
		/// </summary>
		public int Count
		{
			get
			{
				return _tableColumns.Count;
			}
		}

		/// <summary>
		/// Adds a column to the table.
		/// Return null when inserting column to the table failed.
		/// </summary>
		/// <param name="position">1-based index of position in the table where the new column will be inserted. Default value is 0 - the column will be added to the last position.</param>
		/// <param name="count">Column count to add. Default value is 1.</param>
		/// <exception cref="GrapeCity.Spreadsheet.ArgumentOutOfRangeException">Thrown when the param position is out of range. </exception>
		public ITableColumn Add(int position = 0, int count = 1)
		{
			// The default position 0 reaches the inner Add as -1, which the summary above says
			// appends at the end. The returned column is wrapped, so its Index reads
			// one-based.
			ITableColumn column = _tableColumns.Add(position - 1, count);
			return column == null ? null : new TableColumnBase1(column);
		}

		/// <summary>
		/// Moves table column(s) to new position.
		/// </summary>
		/// <param name="column">1-based index of the table column source position．</param>
		/// <param name="toColumn">1-based index of the destination position. The value can't be in the table area.</param>
		/// <param name="count">The number of columns to move.</param>
		/// <returns> A Boolean value that indicates whether the action is successful.</returns>
		/// <exception cref="GrapeCity.Spreadsheet.ArgumentOutOfRangeException">Thrown when column， toColumn or count is out of range.</exception> 
		public bool Move(int column, int toColumn, int count)
		{
			// Only the two positions shift; count passes as it is, so Move(2, 5, 1) becomes
			// Move(1, 4, 1).
			return _tableColumns.Move(column - 1, toColumn - 1, count);
		}
	}
}
