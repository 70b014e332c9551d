using System;

namespace GrapeCity.Spreadsheet.API.Base1Index
{
    /// <summary>
    /// Wraps a row header area; counts pass through as quantities and only Cells is wrapped.
    /// </summary>
    internal sealed class RowHeaderBase1 : IRowHeader
    {
        private IRowHeader _rowHeader;

        public RowHeaderBase1(IRowHeader rowheader)
        {
            _rowHeader = rowheader;
        }
        
		/// <summary>
		/// Gets / Sets the column count of the rowheader area
		/// </summary>   
		/// <exception cref="T:System.ArgumentException">Thrown when the columnCount exceeds the max column limit.</exception>
		/// <exception cref="T:System.ArgumentOutOfRangeException">Thrown when the columnCount is less than zero.</exception>
		public int ColumnCount
		{
			get
			{
				return _rowHeader.ColumnCount;
			}
			set
			{
				// ColumnCount is a count, not a position, so the value is forwarded unshifted.
				_rowHeader.ColumnCount = value;
			}
		}
		
		/// <summary>
		/// Gets the row count of the rowheader area
		/// </summary>
		public int RowCount
		{
			get
			{
				return _rowHeader.RowCount;
			}
		}
		
		/// <summary>
		/// Gets the Cells range of the rowheader area
		/// </summary>
		public IRange Cells
		{
			get
			{
				// Wrapped so that cell coordinates within the header stay one-based.
				return new RangeBase1(_rowHeader.Cells);
			}
		}

		/// <summary>
        /// Gets or sets the visibility of the rowheader area.
        /// </summary>
        public bool Visible
		{
			get
			{
				return _rowHeader.Visible;
			}
			set
			{
				_rowHeader.Visible = value;
			}
		}
    }
}
