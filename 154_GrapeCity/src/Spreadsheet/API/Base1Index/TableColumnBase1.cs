using System;

namespace GrapeCity.Spreadsheet.API.Base1Index
{
    /// <summary>
    /// Wraps a zero-based table column; Index reports one-based and every range is wrapped.
    /// </summary>
    internal sealed class TableColumnBase1 : ITableColumn
    {
        private ITableColumn _tableColumn;

        public TableColumnBase1(ITableColumn tableColumn)
        {
            _tableColumn = tableColumn;
        }
        
		/// <summary>
		/// Gets the data body range of the table column
		/// </summary>
		/// <returns> If there is no data in the column data body range returns a single cell range of data body range.</returns>
		public IRange DataBodyRange
		{
			get
			{
				// Wrapped so that row and column numbers read from the range stay one-based.
				return new RangeBase1(_tableColumn.DataBodyRange);
			}
		}

		/// <summary>
		/// Gets the 1-based index of the table column.
		/// </summary>
		public int Index
		{
			get
			{
				// Adds one to the inner zero-based index, so the first column reports 1.
				return _tableColumn.Index + 1;
			}
		}

        /// <summary>
        /// Gets or sets the name of the table column
        /// <para>The default value is the caption if the column in the table.</para>
        /// </summary>
        public string Name
		{
			get
			{
				return _tableColumn.Name;
			}
		    set
		    {
		        _tableColumn.Name = value;
		    }
        }
		
		/// <summary>
		/// Gets the range(initial range) of the table column. 
		/// Including the table header, total row if exists and all of the table data.
		/// </summary>
		public IRange Range
		{
			get
			{
				return new RangeBase1(_tableColumn.Range);
			}
		}

        /// <summary>
		/// Gets the total row range of the table column
		/// </summary>
		public IRange Total
		{
			get
			{
				return new RangeBase1(_tableColumn.Total);
			}
		}
		
		/// <summary>
		/// Gets the header range of the table column
		/// </summary>
		public IRange Header
		{
			get
			{
				return new RangeBase1(_tableColumn.Header);
			}
		}
		
		/// <summary>
		/// Gets or sets the totals calculation for the table column
		/// </summary>
		public TotalsCalculation TotalsCalculation
		{
			get
			{
				return _tableColumn.TotalsCalculation;
			}
			set
			{
				_tableColumn.TotalsCalculation = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the data field of the table column
		/// </summary>
		public string DataField
		{
			get
			{
				return _tableColumn.DataField;
			}
			set
			{
				_tableColumn.DataField = value;
			}
		}

		public ICellType CellType
		{
			get
			{
				return _tableColumn.CellType;
			}
			set
			{
				_tableColumn.CellType = value;
			}
		}

		/// <summary>
		/// Deletes the table column
		/// </summary>
		/// <param name="count">The number of columns to delete</param>
		/// <returns> Whether the delete action success</returns>
		/// <remarks>If the count is more than the table columns count,return false</remarks>
		public bool Delete(int count = 1)
		{
			// count is a quantity, not a position, so it is forwarded without a shift.
			return _tableColumn.Delete(count);
		}

	}
}
