/*
 * Holds the layout grid for one exported page. A page carries its size, margins, page-break flag
 * and lists of rows and columns, and each row collects page items plus per-column row-span flags
 * and styles. Rows and columns are expected in ascending Position order; the debug-only check
 * verifies this, and the row comparer produces that order. A row creates its per-column
 * dictionaries only on first write, so reading from a row where nothing was set returns defaults
 * without allocating.
 */
using System.Drawing;
using System.Diagnostics;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Document.Section;

namespace GrapeCity.QuaveRen.Export.Excel.Section.InternalC {
	internal class LayoutPage{
		/// <summary>
		/// Leaves LayoutRows and LayoutColumns null; they can be assigned later through the public
		/// setters.
		/// </summary>
		public LayoutPage(SizeF size, Margins margins, bool appendPageBreak)
			:this(size, margins, appendPageBreak, null, null)
		{
		}
		public LayoutPage(SizeF size, Margins margins, bool appendPageBreak, List<LayoutRow> layoutRows, List<LayoutColumn> layoutColumns){
			LayoutRows = layoutRows;
			LayoutColumns = layoutColumns;

			Size = size;
			Margins = margins;
			AppendPageBreak = appendPageBreak;
		}

		/// <summary>
		/// Compiled only into DEBUG builds, and calls to it are dropped otherwise. It checks
		/// adjacent pairs, so a list with zero or one entry passes and equal positions are allowed.
		/// The first out-of-order pair in a list asserts once and stops the scan of that list.
		/// </summary>
		[Conditional("DEBUG")]
		public void AssertIfOnInvalidState(){
			if(LayoutRows != null){
				for(int i = 0; i < LayoutRows.Count - 1; i++){
					var current = LayoutRows[i];
					var next = LayoutRows[i + 1];
					if(current.Position > next.Position){
						Debug.Assert(false, "Rows is not sorted");
						break;
					}
				}
			}

			if(LayoutColumns != null){
				for(int i = 0; i < LayoutColumns.Count - 1; i++){
					var current = LayoutColumns[i];
					var next    = LayoutColumns[i + 1];
					if(current.Position > next.Position){
						Debug.Assert(false, "Columns is not sorted");
						break;
					}
				}
			}
		}

		public List<LayoutRow> LayoutRows {get; set;}
		public List<LayoutColumn> LayoutColumns {get; set;}

		public SizeF Size {get; private set;}
		public Margins Margins {get; private set;}
		public bool AppendPageBreak {get; private set;}
	}
	internal class LayoutRow {
		public LayoutRow(){
			_pageItems = new PageItemCollection();
		}
		public LayoutRow(float position, float height)
			:this(){
			Position = position;
			Height   = height;
		}
		public float Position {get; set;}
		public float Height {get; set;}

		public PageItemCollection PageItems {
			get{return _pageItems;}
		}
		/// <summary>
		/// Only the presence of the key matters and the stored bool is ignored. SetRowSpanForColumn
		/// stores only true and removes the key on false, so a present key always means true.
		/// </summary>
		public bool GetRowSpanForColumn(int columnIndex){
			bool value;
			if(hasRowSpanForColumn != null && hasRowSpanForColumn.TryGetValue(columnIndex, out value)){
				return true;
			}
			return false;
		}
		/// <summary>
		/// A row is non-empty if it holds any page item, or if any column is marked as spanned into
		/// it even when the row has no items of its own.
		/// </summary>
		public bool IsRowEmpty {
			get{
				if(_pageItems.Count > 0){
					return false;
				}
				if(hasRowSpanForColumn != null && HasRowSpanForColumn.Keys.Count > 0){
					return false;
				}
				return true;
			}
		}

		#region private

		private IDictionary<int, bool> HasRowSpanForColumn
		{
			get{
				if (hasRowSpanForColumn == null) {
					hasRowSpanForColumn = new Dictionary<int, bool>();
				}
				return hasRowSpanForColumn;
			}
		}
		private IDictionary<int, PageItemStyle> StyleInfoForColumn
		{
			get {
				if (styleInfoForColumn == null) {
					styleInfoForColumn = new Dictionary<int, PageItemStyle>();
				}
				return styleInfoForColumn;
			}
		}

		#endregion

		/// <summary>
		/// Setting false on a row whose dictionary was never created does nothing, so no dictionary
		/// is allocated just to record an absence.
		/// </summary>
		public void SetRowSpanForColumn(int columnIndex, bool value){
			if (value) {
				HasRowSpanForColumn[columnIndex] = value;
			}
			else {
				if (hasRowSpanForColumn != null) {
					this.HasRowSpanForColumn.Remove(columnIndex);
				}
			}
		}
		/// <summary>
		/// Returns PageItemStyle.Empty, whose HasStyle is false, when no style was set for the
		/// column, so callers can tell an unset column from a real style.
		/// </summary>
		public PageItemStyle GetStyleForColumn(int columnIndex){
			if(styleInfoForColumn == null){
				return PageItemStyle.Empty;
			}

			PageItemStyle style;
			if(!styleInfoForColumn.TryGetValue(columnIndex, out style)){
				return PageItemStyle.Empty;
			}

			return style;
		}
		public void SetStyleForColumn(int columnIndex, PageItemStyle value){
			StyleInfoForColumn[columnIndex] = value;
		}
		private PageItemCollection _pageItems;
		private IDictionary<int, bool>          hasRowSpanForColumn;
		private IDictionary<int, PageItemStyle> styleInfoForColumn;
	}
	internal class SortLayoutRowsTopToBottomComparer : IComparer<LayoutRow>{
		private SortLayoutRowsTopToBottomComparer(){}
		/// <summary>
		/// Sorts by Position ascending. The float difference is reduced to its sign instead of
		/// being cast, so a gap of 0.4 gives -1 rather than truncating to 0.
		/// </summary>
		public int Compare(LayoutRow x, LayoutRow y) {
			var result = x.Position - y.Position;
			if(result < 0){return -1;}
			if(result > 0){return 1;}
			return 0;
		}
		public static readonly SortLayoutRowsTopToBottomComparer Singleton = new SortLayoutRowsTopToBottomComparer();
	}
}
