using System;

namespace GrapeCity.Spreadsheet.API.Base1Index
{
    /// <summary>
    /// Wraps a zero-based table row; Index reports one-based.
    /// </summary>
    internal sealed class TableRowBase1 : ITableRow
    {
        private ITableRow _tableRow;

        public TableRowBase1(ITableRow tableRow)
        {
            _tableRow = tableRow;
        }

		/// <summary>
		/// Gets the 1 -based index of the table row
		/// </summary>
		public int Index
		{
			get
			{
				// Adds one, so the first row reports 1 and stays consistent with the indexer in
				// the row collection.
				return _tableRow.Index + 1;
			}
		}
		
		/// <summary>
		/// Gets the range of the table row.
		/// </summary>
		public IRange Range
		{
			get
			{
				return new RangeBase1(_tableRow.Range);
			}
		}
		
		/// <summary>
		/// Gets the invalid data state of the row in the table.
		/// </summary>
		public bool InvalidData
		{
			get
			{
				return _tableRow.InvalidData;
			}
		}

	    /// <summary>
		/// Deletes the table row
		/// </summary>
		/// <param name="count">The count of rows to delete</param>
		/// <returns> Whether the operation is successful.</returns>
		/// <remarks>If the count is more than the table rows count,return false.</remarks>
		public bool Delete(int count = 1)
		{
			// count is a quantity and is not shifted.
			return _tableRow.Delete(count);
		}
    }
}
