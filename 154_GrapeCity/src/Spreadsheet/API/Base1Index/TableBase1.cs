using System;

using GrapeCity.Spreadsheet.Slicers;

namespace GrapeCity.Spreadsheet.API.Base1Index
{
    /// <summary>
    /// Wraps a zero-based table; child collections, ranges, sort and worksheet are wrapped so they
    /// stay one-based.
    /// </summary>
    internal sealed class TableBase1 : ITable
    {
        private ITable _table;

        public TableBase1(ITable table)
        {
            _table = table;
        }

        /// <summary>
		/// Gets whether the table is active
		/// </summary>
		public bool Active
		{
			get
			{
				return _table.Active;
			}
		}

        /// <summary>
		/// Gets the Slicers collection for the table.
		/// Returns null if the table does not support slicer.
		/// </summary>
		public ISlicers Slicers
		{
			get
			{
				var slicers = _table.Slicers;

				// Null is passed through rather than wrapped, so callers can still detect a table
				// without slicers.
				return slicers == null ? null : new SlicersBase1(slicers);
			}
		}
		
		/// <summary>
		/// Gets the auto filter of the table
		/// </summary>
		public IAutoFilter AutoFilter
		{
			get
			{
				// The auto filter is returned without a one-based wrapper, so its index-taking
				// members stay zero-based.
				return _table.AutoFilter;
			}
		}
		
		/// <summary>
		/// Gets or sets the comment of the table
		/// </summary>
		public string Comment
		{
			get
			{
				return _table.Comment;
			}
			set
			{
				_table.Comment = value;
			}
		}
		
		/// <summary>
		/// Gets the range of the table data
		/// </summary>
		public IRange DataBodyRange
		{
			get
			{
				return new RangeBase1(_table.DataBodyRange);
			}
		}
		
		/// <summary>
		/// Gets the range of data in the header row in the table
		/// </summary>
		public IRange HeaderRowRange
		{
			get
			{
				return new RangeBase1(_table.HeaderRowRange);
			}
		}
		
		/// <summary>
		/// Gets the collection of table column 
		/// </summary>
		public ITableColumns TableColumns
		{
			get
			{
                // Wrapped so that column positions stay one-based.
                return new TableColumnsBase1(_table.TableColumns);
            }
		}
		
		/// <summary>
		/// Gets the collection of table row
		/// </summary>
		public ITableRows TableRows
		{
			get
			{
				// Wrapped so that row positions stay one-based.
				return new TableRowsBase1(_table.TableRows);
            }
		}
		
		/// <summary>
		/// Gets or sets the style associated to the table.
		/// </summary>
		public ITableStyle TableStyle
		{
			get
			{
				return _table.TableStyle;
			}
			set
			{
				_table.TableStyle = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the name of the style associated to the table.
		/// </summary>
		public string TableStyleName
		{
			get
			{
				return _table.TableStyleName;
			}
			set
			{
				_table.TableStyleName = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the name of the table
		/// </summary>
		public string Name
		{
			get
			{
				return _table.Name;
			}
    		set
    		{
    		    _table.Name = value;
            }
		}
		
		/// <summary>
		/// Gets the table's parent Worksheet
		/// </summary>
		public IWorksheet Worksheet
		{
			get
			{
                // The cast assumes the parent is a concrete Worksheet.
                return new WorksheetBase1((Worksheet)_table.Worksheet);
            }
		}
		
		/// <summary>
		/// Gets the range of the table
		/// </summary>
		public IRange Range
		{
			get
			{
				return new RangeBase1(_table.Range);
			}
		}
		
		/// <summary>
		/// Gets or sets whether to show the auto filter for the table
		/// </summary>
		public bool ShowAutoFilter
		{
			get
			{
				return _table.ShowAutoFilter;
			}
			set
			{
				_table.ShowAutoFilter = value;
			}
		}
		
		/// <summary>
		/// Gets or sets whether to show the header row auto filter
		/// </summary>
		public bool ShowAutoFilterDropDown
		{
			get
			{
				return _table.ShowAutoFilterDropDown;
			}
			set
			{
				_table.ShowAutoFilterDropDown = value;
			}
		}
		
		/// <summary>
		/// Gets or sets whether to show the header row for the table
		/// </summary>
		public bool ShowHeaders
		{
			get
			{
				return _table.ShowHeaders;
			}
			set
			{
				_table.ShowHeaders = value;
			}
		}
		
		/// <summary>
		/// Gets or sets whether to show the row stripes for the table
		/// </summary>
		public bool ShowTableStyleRowStripes
		{
			get
			{
				return _table.ShowTableStyleRowStripes;
			}
			set
			{
				_table.ShowTableStyleRowStripes = value;
			}
		}

        /// <summary>
		/// Gets or sets whether to show the last column for the table
		/// </summary>
		public bool ShowTableStyleLastColumn
		{
			get
			{
				return _table.ShowTableStyleLastColumn;
			}
			set
			{
				_table.ShowTableStyleLastColumn = value;
			}
		}
		
		/// <summary>
		/// Gets or sets whether to show the first column for the table
		/// </summary>
		public bool ShowTableStyleFirstColumn
		{
			get
			{
				return _table.ShowTableStyleFirstColumn;
			}
			set
			{
				_table.ShowTableStyleFirstColumn = value;
			}
		}
		
		/// <summary>
		/// Gets or sets whether to show the column stripes for the table
		/// </summary>
		public bool ShowTableStyleColumnStripes
		{
			get
			{
				return _table.ShowTableStyleColumnStripes;
			}
			set
			{
				_table.ShowTableStyleColumnStripes = value;
			}
		}
		
		/// <summary>
		/// Gets or sets whether to show total row for the table
		/// </summary>
		public bool ShowTotals
		{
			get
			{
				return _table.ShowTotals;
			}
			set
			{
				_table.ShowTotals = value;
			}
		}

        /// <summary>
		/// Gets the Sort property of the table
		/// </summary>
		public ISort Sort
		{
			get
			{
                // Wrapped so that sort fields and ranges reached from here stay one-based.
                return new SortBase1(_table.Sort);
            }
		}
		
		/// <summary>
		/// Gets the total row range of the table
		/// </summary>
		public IRange TotalsRowRange
		{
			get
			{
				return new RangeBase1(_table.TotalsRowRange);
			}
		}

		/// <summary>  
		/// Gets/Sets whether to Auto-generate columns for automatically created tables.  
		/// If set true, which means allow to automatically generate the table columns.  
		/// </summary>  
		public bool AutoGenerateColumns
		{
			get
			{
				return _table.AutoGenerateColumns;
			}
			set
			{
				_table.AutoGenerateColumns = value;
			}
		}
		
		/// <summary>  
		/// Gets or sets the binding data source for the table.
		/// The data source can't be a collection of collection (like DataTable)
		/// </summary>  
		/// <exception cref="T:System.InvalidCastException">Thrown when the data source is collection of collection.</exception>        
		public object DataSource
		{
			get
			{
				return _table.DataSource;
			}
            set
            {
                _table.DataSource = value;
            }
		}
		
		/// <summary>  
		/// Gets/Sets whether allow add new records, for the table bind to binding list   
		/// </summary>  
		public bool DataAllowAddNew
		{
			get
			{
				return _table.DataAllowAddNew;
			}
			set
            {
                _table.DataAllowAddNew = value;
            }
		}
		
		/// <summary>
		/// Deletes the table
		/// </summary>
		/// <param name="clearCells">Whether clear the cells of the table area.The default value is true.</param>
		public void Delete(bool clearCells = true)
		{
			_table.Delete(clearCells);
		}
		
		/// <summary>
		/// Modifies the data range of the table
		/// </summary>
		/// <param name="column">1-based index of table column defines a new range of table.</param>
		/// <param name="column2">1-based index of table column defines a new range of table.</param>
		/// <param name="rowCount">Count of table rows defines a new range of table. The value -1 means that this parameter will be ignored. The default value is -1</param>
		/// <returns>Whether the resize succeed.</returns>
		/// <exception cref="T:GrapeCity.Spreadsheet.ArgumentOutOfRangeException">Thrown when column or rowCount is out of range.</exception>        
		public bool Resize(int column, int column2, int rowCount = -1)
		{
			// Only the column positions shift. rowCount is a count, so its -1 "ignore" value
			// reaches the inner call unchanged.
			return _table.Resize(column - 1, column2 - 1, rowCount);
        }
		
		/// <summary>
		/// Modifies the data range of the table
		/// </summary>
		/// <param name="range">The modifed data range of the table, the range height and width should be bigger than 1.</param> 
		/// <returns>Whether the resize succeed.</returns>
		/// <exception cref="T:GrapeCity.Spreadsheet.ArgumentException">
		/// Thrown when the range parameter is invalid, such as the range isn't included in some worksheet, the range is null...
		/// </exception>
		public bool Resize(string range)
		{
			// String ranges carry their own addressing and are not shifted.
			return _table.Resize(range);
        }
		
		/// <summary>
		/// Modifies the data range of the table.
		/// </summary>
		/// <param name="range">The modifed range of the table, the range height and width should be bigger than 1.</param> 
		/// <returns>Whether the resize succeed.</returns>
		/// <exception cref="T:GrapeCity.Spreadsheet.ArgumentException">
		/// Thrown when the range parameter is invalid, such as the range isn't included in some worksheet, the range is null...
		/// </exception>
		public bool Resize(IRange range)
		{
            // The range is forwarded without conversion from one-based.
            return _table.Resize(range);
        }

		/// <summary>
		/// Converts the table into an ordinary range.        
		/// </summary>        
		public void Unlist()
		{
			_table.Unlist();
		}
	}
}
