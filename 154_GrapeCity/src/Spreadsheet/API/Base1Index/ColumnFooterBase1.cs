using System;

namespace GrapeCity.Spreadsheet.API.Base1Index
{
    /// <summary>
    /// Wraps a column footer area; counts pass through, and only Cells is wrapped.
    /// </summary>
    internal sealed class ColumnFooterBase1 : IColumnFooter
    {
        private IColumnFooter _columnFooter;

        public ColumnFooterBase1(IColumnFooter columnFooter)
        {
            _columnFooter = columnFooter;
        }
        
		/// <summary>
		/// Gets / Sets the row count of the columnfooter area
		/// </summary>   
		/// <exception cref="T:System.ArgumentException">Thrown when the rowCount exceeds the max row limit.</exception>
		/// <exception cref="T:System.ArgumentOutOfRangeException">Thrown when the rowCount is less than zero.</exception>   
		public int RowCount
		{
			get
			{
				return _columnFooter.RowCount;
			}
			set
			{
				// RowCount is a count and is forwarded unshifted.
				_columnFooter.RowCount = value;
            }
		}
		
		/// <summary>
		/// Gets the column count of the columnfooter area
		/// </summary>
		public int ColumnCount
		{
			get
			{
				return _columnFooter.ColumnCount;
			}
		}
		
		/// <summary>
		/// Gets the Cells range of the columnfooter area
		/// </summary>
		public IRange Cells
		{
			get
			{
				// Wrapped so that footer cell coordinates stay one-based.
				return new RangeBase1(_columnFooter.Cells);
			}
		}

        /// <summary>
        /// Gets or sets the visibility of the columnfooter area.
        /// </summary>
        public bool Visible
		{
			get
			{
				return _columnFooter.Visible;
			}
			set
			{
				_columnFooter.Visible = value;
			}
		}
        
    }
}
