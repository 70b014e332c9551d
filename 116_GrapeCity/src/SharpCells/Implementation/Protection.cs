/*
 * A set of eleven sheet-protection permission flags, one per allowed action: formatting,
 * inserting, deleting, sorting, filtering and using pivot tables. Every flag is set through the
 * constructor and can be changed later through its own property. There are no field defaults and
 * no checks between flags.
 */
using GrapeCity.SharpCells.Implementation.Biff;
using GrapeCity.SharpCells.Implementation;

namespace GrapeCity.SharpCells.Implementation
{
	internal class Protection
	{
		private bool allowFormattingCells;
		private bool allowFormattingColumns;	
		private bool allowFormattingRows;	
		private bool allowInsertingColumns;	
		private bool allowInsertingRows;	
		private bool allowInsertingHyperlinks;	
		private bool allowDeletingColumns;	
		private bool allowDeletingRows;	
		private bool allowSorting;	
		private bool allowFiltering;	
		private bool allowUsingPivotTables;

		/// <summary>
		/// All eleven parameters are bool and positional, so two arguments passed in swapped order
		/// still compile and quietly set the wrong permission. The body assigns them in a different
		/// order from the parameter list, which is harmless because each value goes to its own
		/// field.
		/// </summary>
		public Protection(bool allowFormattingCells, bool allowFormattingColumns, bool allowFormattingRows, bool allowInsertingColumns, bool allowInsertingRows, bool allowInsertingHyperlinks, bool allowDeletingColumns, bool allowDeletingRows, bool allowSorting, bool allowFiltering, bool allowUsingPivotTables)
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
			this.allowInsertingRows = allowInsertingRows;

		}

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
