using System;

namespace GrapeCity.Spreadsheet.API.Base1Index
{
    /// <summary>
    /// Wraps a column header area; counts are quantities and pass through, while Cells is wrapped.
    /// </summary>
    internal sealed class ColumnHeaderBase1 : IColumnHeader
    {
        private IColumnHeader _columnheader;

        public ColumnHeaderBase1(IColumnHeader columnheader)
        {
            _columnheader = columnheader;
        }

		/// <summary>
		/// Gets / Sets the row count of the columnheader area
		/// </summary>   
		/// <exception cref="T:System.ArgumentException">Thrown when the rowCount exceeds the max row limit.</exception>
		/// <exception cref="T:System.ArgumentOutOfRangeException">Thrown when the rowCount is less than zero.</exception>
		public int RowCount
		{
			get
			{
				return _columnheader.RowCount;
			}
			set
			{
				 // RowCount is a count, so the value is forwarded unshifted.
				 _columnheader.RowCount = value;
			}
		}

		/// <summary>
		/// Gets the column count of the columnheader area
		/// </summary>
		public int ColumnCount
		{
			get
			{
				return _columnheader.ColumnCount;
			}
		}
		
		/// <summary>
		/// Gets the Cells range of the columnheader area
		/// </summary>
		public IRange Cells
		{
			get
			{
				// Wrapped so that header cell coordinates stay one-based.
				return new RangeBase1(_columnheader.Cells);
			}
		}
		
		/// <summary>
        /// Gets or sets the visibility of the columnheader area.
        /// </summary>
        public bool Visible
		{
			get
			{
				return _columnheader.Visible;
			}
			set
			{
				_columnheader.Visible = value;
			}
		}
	}
}
