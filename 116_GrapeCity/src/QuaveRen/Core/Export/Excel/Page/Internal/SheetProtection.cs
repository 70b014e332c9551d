namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
	/// <summary>
	/// Options a protected sheet still allows; every flag must be given when the object is built.
	/// </summary>
	internal class SheetProtection
	{
		bool allowFormattingCells;
		bool allowFormattingColumns;
		bool allowFormattingRows;
		bool allowInsertingColumns;
		bool allowInsertingRows;
		bool allowInsertingHyperlinks;
		bool allowDeletingColumns;
		bool allowDeletingRows;
		bool allowSorting;
		bool allowFiltering;
		bool allowUsingPivotTables;

		/// <summary>
		/// Arguments keep the order of the fields above, except that rows come before hyperlinks
		/// for inserting.
		/// </summary>
		public SheetProtection(bool allowFormattingCells, bool allowFormattingColumns, bool allowFormattingRows, bool allowInsertingColumns, 
			bool allowInsertingRows, bool allowInsertingHyperlinks, bool allowDeletingColumns, bool allowDeletingRows, 
			bool allowSorting, bool allowFiltering, bool allowUsingPivotTables)
		{
			this.allowFormattingCells = allowFormattingCells;
			this.allowFormattingColumns = allowFormattingColumns;
			this.allowFormattingRows = allowFormattingRows;
			this.allowInsertingColumns = allowInsertingColumns;
			this.allowInsertingHyperlinks = allowInsertingHyperlinks;
			this.allowDeletingColumns = allowDeletingColumns;
			this.allowDeletingRows = allowDeletingRows;
			this.allowSorting = allowSorting;
			this.allowFiltering = allowFiltering;
			this.allowUsingPivotTables = allowUsingPivotTables;
			// Set last, though its parameter comes fifth; every parameter is still copied exactly
			// once.
			this.allowInsertingRows = allowInsertingRows;
		}

		/// <summary>
		/// Allow users to change the formatting of individual cells
		/// </summary>
		public bool AllowFormattingCells
		{
			get
			{
				return allowFormattingCells;
			}
			set
			{
				allowFormattingCells = value;
			}
		}
		
		/// <summary>
		/// Allow users to change the formatting of entire columns
		/// </summary>
		public bool AllowFormattingColumns
		{
			get
			{
				return allowFormattingColumns;
			}
			set
			{
				allowFormattingColumns = value;
			}
		}
		
		/// <summary>
		/// Allow users to change the formatting of entire rows
		/// </summary>
		public bool AllowFormattingRows
		{
			get
			{
				return allowFormattingRows;
			}
			set
			{
				allowFormattingRows = value;
			}
		}
		
		/// <summary>
		/// Allow users to insert new columns
		/// </summary>
		public bool AllowInsertingColumns
		{
			get
			{
				return allowInsertingColumns;
			}
			set
			{
				allowInsertingColumns = value;
			}
		}

		/// <summary>
		/// Allow users to insert new rows
		/// </summary>
		public bool AllowInsertingRows
		{
			get
			{
				return allowInsertingRows;
			}
			set
			{
				allowInsertingRows = value;
			}
		}
		
		/// <summary>
		/// Allow users to insert new hyperlinks
		/// </summary>
		public bool AllowInsertingHyperlinks
		{
			get
			{
				return allowInsertingHyperlinks;
			}
			set
			{
				allowInsertingHyperlinks = value;
			}
		}
		
		/// <summary>
		/// Allow users to delete columns
		/// </summary>
		public bool AllowDeletingColumns
		{
			get
			{
				return allowDeletingColumns;
			}
			set
			{
				allowDeletingColumns = value;
			}
		}
		
		/// <summary>
		/// Allow users to delete rows
		/// </summary>
		public bool AllowDeletingRows
		{
			get
			{
				return allowDeletingRows;
			}
			set
			{
				allowDeletingRows = value;
			}
		}
		
		/// <summary>
		/// Allow users to sort rows in inner ranges
		/// </summary>
		public bool AllowSorting
		{
			get
			{
				return allowSorting;
			}
			set
			{
				allowSorting = value;
			}
		}
		
		/// <summary>
		/// Allow users to use autofilter drop-downs
		/// </summary>
		public bool AllowFiltering
		{
			get
			{
				return allowFiltering;
			}
			set
			{
				allowFiltering = value;
			}
		}
		
		/// <summary>
		/// Allow users to manipulate pivot tables
		/// </summary>
		public bool AllowUsingPivotTables
		{
			get
			{
				return allowUsingPivotTables;
			}
			set
			{
				allowUsingPivotTables = value;
			}
		}
	}
}
