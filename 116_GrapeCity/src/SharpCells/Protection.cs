/*
 * Exposes the sheet-protection permission flags of an implementation Protection object, each as a
 * read-write bool that reads and writes the implementation property of the same name. Nothing is
 * checked, cached or converted in between, so each set takes effect at once on the object passed
 * to the constructor.
 */
namespace GrapeCity.SharpCells
{
	internal class Protection
	{
		/// <summary>
		/// Assigned once in the constructor and never replaced, so every property of this wrapper
		/// always refers to the same implementation object.
		/// </summary>
		private readonly Implementation.Protection impl;

		internal Protection(Implementation.Protection impl)
		{
			this.impl = impl;
		}

		public bool AllowFormattingCells
		{
			get { return impl.AllowFormattingCells; }
			set { impl.AllowFormattingCells = value; }
		}

		public bool AllowFormattingColumns
		{
			get { return impl.AllowFormattingColumns; }
			set { impl.AllowFormattingColumns = value; }
		}

		public bool AllowFormattingRows
		{
			get { return impl.AllowFormattingRows; }
			set { impl.AllowFormattingRows = value; }
		}

		public bool AllowInsertingColumns
		{
			get { return impl.AllowInsertingColumns; }
			set { impl.AllowInsertingColumns = value; }
		}

		public bool AllowInsertingRows
		{
			get { return impl.AllowInsertingRows; }
			set { impl.AllowInsertingRows = value; }
		}

		public bool AllowInsertingHyperlinks
		{
			get { return impl.AllowInsertingHyperlinks; }
			set { impl.AllowInsertingHyperlinks = value; }
		}

		public bool AllowDeletingColumns
		{
			get { return impl.AllowDeletingColumns; }
			set { impl.AllowDeletingColumns = value; }
		}

		public bool AllowDeletingRows
		{
			get { return impl.AllowDeletingRows; }
			set { impl.AllowDeletingRows = value; }
		}

		public bool AllowSorting
		{
			get { return impl.AllowSorting; }
			set { impl.AllowSorting = value; }
		}

		public bool AllowFiltering
		{
			get { return impl.AllowFiltering; }
			set { impl.AllowFiltering = value; }
		}
 
		public bool AllowUsingPivotTables
		{
			get { return impl.AllowUsingPivotTables; }
			set { impl.AllowUsingPivotTables = value; }
		}
	}
}
