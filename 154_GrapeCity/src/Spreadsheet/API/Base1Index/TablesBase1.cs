using System;

namespace GrapeCity.Spreadsheet.API.Base1Index
{
    /// <summary>
    /// Wraps a zero-based table collection; index and coordinate arguments are one-based.
    /// </summary>
    internal sealed class TablesBase1 : ITables
    {
        private ITables _tables;

        public TablesBase1(ITables tables)
        {
            _tables = tables;
        }

        /// <summary>
		/// Gets a ITable from the collection by the table name
		/// </summary>
		/// <param name="name">The name of the table could be accessed</param> 
		/// <exception cref="T:System.Collections.Generic.KeyNotFoundException">Thrown when the table name does not match to any existing tables.</exception> 
		public ITable this[string name]
		{
			get
			{
				// Wrapped so that every table reached by name is one-based too.
				return new TableBase1(_tables[name]);
			}
		}

		/// <summary>
		/// Gets a ITable from the collection by the table index
		/// </summary>
		/// <param name="index">The 1-based index of the table could be accessed</param> 
		/// <exception cref="T:System.ArgumentOutOfRangeException">Thrown when the index is out of range.</exception>
		public ITable this[int index]
		{
			get
			{
				// Index 1 reads the first table.
				return new TableBase1(_tables[index - 1]);
			}
		}
		
		/// <summary>
		/// Gets the number of tables.
		/// </summary>
		public int Count
		{
			get
			{
				return _tables.Count;
			}
		}

        /// <summary>
		/// Adds a new table to the collection
		/// If the table does not exist in the collection, a new table object will be added.
		/// Return the new added table object.
		/// </summary>
		/// <param name="row">1-based index of the row to use as the base of the range - table's first row.</param>
		/// <param name="column">1-based index of the column to use as the base of the range - table's first column.</param>
		/// <param name="row2">1-based index of the row to use as the base of the range - table's last row.</param>
		/// <param name="column2">1-based index of the column to use as the base of the range - table's last column.</param>
		/// <param name="tableHasHeaders">Used to add a header row to the target range, values are: Guess, Yes, or No. The default value is Guess.</param> 
		/// <param name="tableStyle">The table style name. The default value is null, which means it is the default table style(TableStyleMedium2).</param> 
		/// <param name="name">The name of the table. The default value is null, which means the name is "Table" + Index of the table(1-based).</param>  
		/// <returns>The new added table object.</returns>  
		public ITable Add(int row, int column, int row2, int column2, YesNoGuess tableHasHeaders = YesNoGuess.Guess, string tableStyle = null, string name = null) 
		{
			// All four corners shift by one, so (1, 1, 10, 3) becomes (0, 0, 9, 2) in the inner
			// call.
			return new TableBase1(_tables.Add(row - 1, column - 1, row2 - 1, column2 - 1, tableHasHeaders, tableStyle, name));
		}
		
		/// <summary>
		/// Adds a table to the collection from the source range
		/// If the table does not exist in the collection, a new table object will be added.
		/// Return the new added table object.
		/// </summary>
		/// <param name="srcRange">The string format range of the source range</param>
		/// <param name="tableHasHeaders">Used to add a header row to the target range, values are: Guess, Yes, or No. The default value is Guess.</param> 
		/// <param name="tableStyle">The table style name. The default value is null, which means it is the default table style(TableStyleMedium2).</param> 
		/// <param name="name">The name of the table. The default value is null, which means the name is "Table" + Index of the table(1-based).</param> 
		/// <returns>The new added table object.</returns> 
		public ITable Add(string srcRange, YesNoGuess tableHasHeaders = YesNoGuess.Guess, string tableStyle = null, string name = null)
		{
			// A string address is passed as it is, with no shift.
			return new TableBase1(_tables.Add(srcRange, tableHasHeaders, tableStyle, name));
		}
		
		/// <summary>
		/// Adds a table to the collection from the source range.
		/// If the table does not exist in the collection, a new table object will be added.
		/// Return the new added table object.
		/// </summary>
		/// <param name="srcRange">The source range to create a table. The row and column number shoud be bigger than 1.</param>
		/// <param name="tableHasHeaders">Used to add a header row to the target range, values are: Guess, Yes, or No.The default value is Guess.</param>
		/// <param name="tableStyle">The table style name. The default value is null, which means it is the default table style(TableStyleMedium2).</param>
		/// <param name="name">The name of the table. The default value is null, which means the name is "Table" + Index of the table(1-based).</param>
		/// <returns>The new added table object.</returns>
		public ITable Add(IRange srcRange, YesNoGuess tableHasHeaders = YesNoGuess.Guess, string tableStyle = null, string name = null)
		{
            // The range is forwarded without conversion from one-based.
            return new TableBase1(_tables.Add(srcRange, tableHasHeaders, tableStyle, name));
		}
	}
}
