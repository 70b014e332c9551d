/*
 * Keeps the state of one worksheet table: its 0-based cell range, header and totals row counts,
 * columns, filter, style options and saved formats. It also turns edits to the sheet into matching
 * changes of that range. Row and column edits (ShiftRows, RemoveRows, InsertColumns,
 * DeleteColumns, ResizeTo) first adjust the range field, then pass the change to the filter and
 * cell-format children, and finish in OnRangeChanged. OnRangeChanged rewrites the table's defined
 * name, rebuilds column names and notifies weakly held listeners. Toggling the header or totals
 * row writes cells through the owning sheet, saving a row's formats into layout styles before the
 * row goes and re-applying them when it returns. The rendering methods look up the table style
 * named by SortState.Name and layer whole-table, stripe, column, header and totals formats,
 * merging each later layer over the earlier ones with MergeFormats; Sheet and StyleSheet come from
 * the parent TableManager, so most members need an attached owner.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using GrapeCity.Documents.Excel.Core.Style;
using GrapeCity.Documents.Excel.Core;
using GrapeCity.Documents.Excel.Resources;

namespace GrapeCity.Documents.Excel.Core.Table {
	/// <summary>
	/// Table 对象（用于新接口的内部实现）
	/// </summary>
	internal class TableModel : TreeNode {
		/// <summary>
		/// 标题行数
		/// </summary>
		public int headerRowCount = 1;
		/// <summary>
		/// 是否添加过总计行
		/// </summary>
		public bool totalsChanged = false;
		/// <summary>
		/// 总计行数
		/// </summary>
		public int totalsRowCount = 0;
		
		private bool locked = false;
		
		/// <summary>
		/// 新接口中使用0-based值
		/// </summary>
		public CellRange4 range;
		/// <summary>
		/// Backing field for Name; writing it directly skips the space replacement, identifier
		/// check and defined-name updates that the Name setter performs.
		/// </summary>
		public string name;
		/// <summary>
		/// Zero means no id has been assigned yet; UniqueId fills it on first read from the owner's
		/// workbook index plus one, so an id assigned that way is at least 1.
		/// </summary>
		public int uniqueId = 0;
		public bool Locked { 
			get { return locked; } 
			set {
				locked = value;
			}
		}
		/// <summary>
		/// Created on first use by the Columns getter; Clone sets the copy's field to null so the
		/// copy builds its own collection bound to itself.
		/// </summary>
		private ColumnCollection columns;
		/// <summary>
		/// Holds the table's TableStyleOptions and stays null until SortState is first read;
		/// HasSortState reports whether that has happened.
		/// </summary>
		private TableStyleOptions sortState;
		/// <summary>
		/// Created lazily by the AutoFilter getter over RangeWithoutTotals; OnRangeChanged resets
		/// its range after every move or resize.
		/// </summary>
		private IAutoFilterOperations autoFilter;
		/// <summary>
		/// Child node that tracks per-cell formats over the data body; ShiftRows, RemoveRows,
		/// InsertColumns and DeleteColumns pass their row and column changes on to it.
		/// </summary>
		private AutoFilter cellFormats;
		/// <summary>
		/// 是否正在插入列
		/// </summary>
		private bool insertingColumns = false;
		private int lastIndex = -1;
		private string comment;
		/// <summary>
		/// When true, the HasTotalsRow setter skips choosing default totals functions and the
		/// default label; ResizeTo sets it only around re-adding a totals row, so existing column
		/// choices survive the resize.
		/// </summary>
		private bool suppressTotalsDefaults;
		
		/// <summary>
		/// 用于接收表格变更的通知
		/// </summary>
		private List<WeakReference> listeners = new List<WeakReference>();
		public bool needsRefresh = true;
		
		public bool allowResize;
		
		public bool allowSort = true;

		private StylePropertyList tableStyle;
		private string description;
		private TableSourceType tableKind;
		private bool isHidden;
		private bool isProtected;
		
		/// <summary>
		/// 表格范围
		/// </summary>
		public CellRange4 Range
		{
			// Returns the field itself, which includes any header and totals rows; the derived
			// ranges below all start from it.
			get
			{
				return this.range;
			}

			set
			{
				// Assigning Range always runs OnRangeChanged. Methods that must adjust the range
				// in several steps write the range field instead and call OnRangeChanged once at
				// the end, as ShiftRows and RemoveRows do.
				this.range = value;
				OnRangeChanged();
			}
		}
		
		/// <summary>
		/// 获得标题行区域
		/// </summary>
		public CellRange4 HeaderRange {
			// Example: a range at row 4 with 10 rows gives a header at row 4 with one row; with no
			// header the result is CellRange4.Empty.
			get {
				if (!HasHeaderRow)
					return CellRange4.Empty;
				CellRange4 result = this.Range;
				result.RowCount = headerRowCount;
				return result;
			}
		}
		
		/// <summary>
		/// 获得数据区域
		/// </summary>
		public CellRange4 DataBodyRange {
			// Drops the top row when there is a header and the bottom row when HasTotalsRow is
			// true. Example: row 4 with 10 rows and both present gives row 5 with 8 rows. Only one
			// totals row is removed here, even if totalsRowCount were larger.
			get {
				CellRange4 result = range;
				if (HasHeaderRow) {
					result.Row++;
					result.RowCount--;
				}
				if (HasTotalsRow)
					result.RowCount--;
				return result;
			}
		}
		
		public CellRange4 TotalsRange {
			// EndRow is one past the last row, so row 4 with 10 rows has EndRow 14. The totals
			// rows are then the last totalsRowCount rows: row 13, one row.
			get {
				if (totalsRowCount <= 0)
					return CellRange4.Empty;
				CellRange4 result = this.Range;
				result.Row = result.EndRow - totalsRowCount;
				result.RowCount = totalsRowCount;
				return result;
			}
		}
		
		/// <summary>
		/// 不包含总计行
		/// </summary>
		public CellRange4 RangeWithoutTotals {
			// Used as the auto filter range, so filtering never covers the totals row. Example:
			// row 4, 10 rows, one totals row gives row 4 with 9 rows.
			get {
				CellRange4 result = this.Range;
				if (totalsRowCount > 0)
					result.RowCount -= totalsRowCount;
				return result;
			}
		}
		
		/// <summary>
		/// 不包含标题行
		/// </summary>
		public CellRange4 BodyRange {
			// Unlike DataBodyRange, this keeps the totals row; only the header row is removed.
			get {
				CellRange4 result = range;
				if (HasHeaderRow) {
					result.Row++;
					result.RowCount--;
				}
				return result;
			}
		}
		
		/// <summary>
		/// 所属的表格管理器
		/// </summary>
		public TableManager Owner {
			// Null while the table has no TableManager parent; Sheet and StyleSheet then return
			// null too.
			get { return Parent as TableManager; }
		}
		
		public Worksheet4 Sheet {
			get {
				if (Owner != null) {
					return Owner.Worksheet;
				}
				return null;
			}
		}
		
		public IStyleCollection2 StyleSheet {
			get {
				if (Owner != null)
					return Owner.Workbook;
				return null;
			}
		}
		
		/// <summary>
		/// 自动筛选
		/// </summary>
		/// <value>The automatic filter.</value>
		public IAutoFilterOperations AutoFilter {
			get {
				// Built on first read so a table never exposes a null filter. The new filter gets
				// this table as parent, covers header and data but not totals, and starts with
				// AutoFilterMode on.
				if (autoFilter == null) {
					autoFilter = new SheetAutoFilter2 {
						Parent = this
					};
					autoFilter.AutoFilter.Range = RangeWithoutTotals;
					autoFilter.AutoFilterMode = true;
				}
				return autoFilter;
			}
			
			set {
				autoFilter = value;
			}
		}
		
		public AutoFilter CellFormats {
			get {
				// Built on first read over the current data body and linked into the node tree
				// with this table as parent; the setter goes through SetChild instead.
				if (cellFormats == null) {
					cellFormats = new AutoFilter();
					cellFormats.Range = DataBodyRange;
					((TreeNode)cellFormats).Parent = this;
				}
				return cellFormats;
			}
			
			set {
				base.SetChild<AutoFilter>( ref cellFormats, value );
			}
		}
		
		/// <summary>
		/// 筛选模式
		/// </summary>
		/// <value><c>true</c> if filter mode; otherwise, <c>false</c>.</value>
		public bool ShowAutoFilter {
			// A filter is reported as shown only when a header row exists, because the filter
			// buttons live in that row.
			get { return HasHeaderRow && AutoFilter.AutoFilterMode; }
			set {
				// Turning the filter on forces a header row first, which can grow the range
				// upward. Turning it off clears the table's filter on the sheet before the mode
				// flag is dropped.
				if (value)
					HasHeaderRow = true;
				else if (Sheet != null)
					Sheet.ClearTableFilter(this);
				AutoFilter.AutoFilterMode = value;
			}
		}
		
		/// <summary>
		/// 是否所有筛选项都可见
		/// </summary>
		public bool AllItemsVisible {
			get {
				// The result is false when the filter is not shown, and otherwise true unless some
				// filter column is inverted; with no filter columns at all it stays true.
				bool visible = true;
				if (ShowAutoFilter) {
					foreach (FilterColumn filterColumn in AutoFilter.AutoFilter.Cells) {
						if (filterColumn.IsInverted) {
							visible = false;
							break;
						}
					}
					
				} else
					visible = false;
				return visible;
			}
			
			set {
				// Without a header row this does nothing, which is why the HasHeaderRow setter
				// sets headerRowCount before it assigns this property.
				if (HasHeaderRow) {
					foreach (FilterColumn filterColumn in AutoFilter.AutoFilter.Cells) {
						filterColumn.IsInverted = !value;
					}
				}
			}
		}
		
		/// <summary>
		/// 表格列
		/// </summary>
		public ColumnCollection Columns {
			get {
				// Created on first read with this table as owner. The collection's size can drift
				// from range.ColumnCount; SyncColumnCount brings the two back in line before
				// column edits.
				if (columns == null) {
					columns = new ColumnCollection(this);
				}
				return columns;
			}
		}
		
		public bool HasSortState {
			get { return sortState != null; }
		}
		
		/// <summary>
		/// 表格样式选项
		/// </summary>
		public TableStyleOptions SortState {
			get {
				// Created on first read with Name taken from the style sheet's FontName and
				// ShowFirstColumn on. GetNamedStyles, BuildCellStyles and the border-line methods
				// look up the table style by this Name and return empty results when it is null or
				// empty. This getter needs StyleSheet, so an owner must be attached.
				if (sortState == null) {
					sortState = new TableStyleOptions { Name = StyleSheet.FontName, ShowFirstColumn = true };
				}
				return sortState;
			}
			set {
				sortState = value;
			}
		}
		
		/// <summary>
		/// 此表格所属样式
		/// </summary>
		public StylePropertyList TableStyle {
			get { return tableStyle; }
			set { tableStyle = value; }
		}
		
		/// <summary>
		/// 表格在整个工作簿中的序号
		/// </summary>
		public int UniqueId {
			get {
				// Assigned once, on first read, from the owner's workbook index plus one, e.g.
				// index 2 gives id 3; later reads return the stored value even if the index
				// changes.
				if (uniqueId == 0) {
					uniqueId = Owner.GetWorkbookIndex() + 1;
				}
				return uniqueId;
			}
		}
		
		/// <summary>
		/// 表格的唯一名称。
		/// </summary>
		public string Name
		{
			get
			{
				return name;
			}

			set
			{
				// The early exit compares the raw value before spaces are replaced, so assigning
				// the current name is a no-op.
				if (value == name) return;
				// Spaces become underscores before validation, so "Sales Data" is stored as
				// "Sales_Data"; any other character that is not a plain identifier makes the
				// setter throw.
				value = value.Replace(" ", "_");
				if ( !NameValidator.IsPlainIdentifier(value) ) {
					throw new ArgumentException(ResourceStrings.ExceptionInvalidArgument2 + value);
				}
				// Defined-name bookkeeping runs only when an existing name is being changed on an
				// attached sheet whose workbook has a calculation engine; the first assignment
				// just stores the value.
				if (name != null && Sheet != null && Sheet.Workbook.CalculationEngine != null) {
					INameCollection names = Sheet.Workbook.CalculationEngine.Workbook;
					// A clash with an existing name is allowed only when the new name differs from
					// the current one in letter case alone, so "Sales" can become "SALES".
					if (names.Contains(value) && !name.Equals(value, StringComparison.OrdinalIgnoreCase)) {
						throw new ArgumentException(string.Format(ResourceStrings.ExceptionInvalidArgumentDuplicate2, "define name", value));
					}
					if (names.Contains(name)) {
						names[name].Caption = value;
						// Name still returns the old value here because the field is assigned
						// last, so ReplaceSheetName receives the old name and the new one.
						Sheet.Workbook.CalculationEngine.ReplaceSheetName(Name, value);
					}
				}
				name =  value;
			}
		}
		
		/// <summary>
		/// 显示名称
		/// </summary>
		public string DisplayName {
			get { return Name; }
			set { Name = value; }
		}
		
		public string Description {
			get { return description; }
			set { description = value; }
		}
		
		/// <summary>
		/// 表格类型
		/// </summary>
		public TableSourceType TableKind {
			get { return tableKind; }
			set { tableKind = value; }
		}
		
		/// <summary>
		/// 是否在表格中显示标题行(外部 API，会导致表格的 Range 属性发生变化）
		/// </summary>
		public bool HasHeaderRow {
			get { return headerRowCount > 0; }
			set {
				// The change of state matters, not the assigned value: assigning the current state
				// does nothing and leaves the range and formulas untouched.
				bool current = (headerRowCount>0);
				if (value != current) {
					if (value) {
						// Adding a header grows the range by one row, so a table whose end plus
						// one would pass 1048576 rows is rejected before anything changes.
						if (Range.Row + Range.RowCount + 1 > 1048576) {
							throw new ArgumentOutOfRangeException("RowCount", ResourceStrings.ExceptionTableShowHeaderOutOfRange2);
						}
						//插入表头
						if( Sheet.IsInMerge( Range.Row - 1, Range.Column, 1, Range.ColumnCount ) ) {
							//如果表格上一行有合并单元格，则需要处理
							Sheet.InsertCellsShifted( range.Row, range.Column, 1, range.ColumnCount, false );
						}
						// The header takes the row just above the old first row. Example: a range
						// at row 5 with 8 rows becomes row 4 with 9 rows, and row 4 is then
						// refreshed as the header row.
						--range.Row;
						++range.RowCount;
						Sheet.UpdateRangeParts( new List<CellRange4>(){ new CellRange4( range.Row, range.Column, 1, range.ColumnCount ) }, WorksheetUpdateParts.All, true );
						//更新表格列的表头
						UpdateColumnCount();
						// Re-applies the header cell formats that SaveHeaderFormats stored in each
						// column's RowOffset when the header was last removed.
						ApplyHeaderFormats();
						// headerRowCount is set before the loop and the AllItemsVisible call,
						// because that setter does nothing while HasHeaderRow is false.
						headerRowCount = 1;
						// The saved header style indexes have been used, so they are reset to -1
						// and null; otherwise ApplyCustomFormats would keep painting the old
						// header style.
						foreach (TableColumn column in Columns) {
							column.RowOffset = -1;
							column.Caption = null;
						}
						AllItemsVisible = true;
					} else {
						// Formats are saved while Range.Row still points at the header row; after
						// the range moves down, that row lies outside the table.
						SaveHeaderFormats();
						// The range shrinks from the top. Example: row 4 with 9 rows becomes row 5
						// with 8 rows, and the freed row 4 is then cleared on the sheet.
						++range.Row;
						--range.RowCount;
						headerRowCount = 0;
						//去掉表格第一行
						Sheet.AddRangeRegion( range.Row - 1, range.Column, 1, range.ColumnCount, true );
						//去掉单元格合并
						( (IWorksheetRange)Sheet.CellValues ).ClearRanges( new List<CellRange4>(){ new CellRange4( range.Row - 1, range.Column, 1, range.ColumnCount ) } );
					}
					// Runs for both directions, because formulas that refer to the table by name
					// must be recomputed against the changed range.
					Sheet.Workbook.CalculationEngine.RemoveSheetReferences(Name);
				}
			}
		}
		
		public bool IsHidden {
			get { return isHidden; }
			set { isHidden = value; }
		}
		
		public bool IsProtected {
			get { return isProtected; }
			set { isProtected = value; }
		}
		
		/// <summary>
		/// 是否显示表格的“总计行”。
		/// </summary>
		public bool HasTotalsRow {
			get { return totalsRowCount>0; }
			set {
				// As with HasHeaderRow, only a real change of state does any work; setting true
				// twice adds one totals row.
				bool current = (totalsRowCount > 0);
				if (value != current) {
					if (value) {
						// The new totals row is the row just below the current range, at
						// range.EndRow.
						CellRange4 totals = new CellRange4( range.EndRow, range.FirstColumn, 1, range.ColumnCount );
						// When TryAddTable returns true, cells are shifted down to make room for
						// the totals row. Otherwise the row is used in place, which fails if it
						// contains merged cells.
						if( Owner.TryAddTable( totals, false ) ) {
							Sheet.InsertCellsShifted( totals.Row, totals.Column, totals.RowCount, totals.ColumnCount, false );
							range.RowCount++;
							totalsRowCount = 1;
						} else {
							if( Sheet.IsInMerge( totals.Row, totals.Column, totals.RowCount, totals.ColumnCount ) ) {
								//检查表格总计行是否有合并单元格，有则抛出异常
								throw new InvalidOperationException(ResourceStrings.ExceptionInvalidOperationTableDamaged2);
							}
							Sheet.RefreshRangeStyles(new List<CellRange4>(){totals});
							range.RowCount++;
							totalsRowCount = 1;
						}
						// Defaults apply only to columns still set to none: the last column gets
						// sum when every non-empty value is a number and count otherwise, and the
						// first column gets the label "Total" unless it already has one.
						if (!suppressTotalsDefaults) {
							if (Columns[Columns.Count - 1].TotalsFunction == TotalsRowFunction.none) {
								if (IsLastColumnNumeric())
									Columns[Columns.Count - 1].TotalsFunction = TotalsRowFunction.sum;
								else
									Columns[Columns.Count - 1].TotalsFunction = TotalsRowFunction.count;
							}
							if (Columns[0].TotalsFunction == TotalsRowFunction.none) {
								if (Columns[0].TotalsLabel == null) {
									Columns[0].TotalsLabel = "Total";
								}
								Columns[0].TotalsRowLabel = Columns[0].TotalsLabel;
							}
						}
						// Re-applies the totals cell formats saved in each column's ColumnOffset
						// by SaveTotalsFormats when the totals row was last removed.
						ApplyTotalsFormats();
						// Each column gets its formula first and then its label, so a column with
						// a TotalsLabel ends with that text in the totals cell, written at the
						// range's last row.
						for (int index = 0; index < Columns.Count; index++) {
							TableColumn column = Columns[index];
							WriteTotalFormula( index, column.TotalsFunction );
							if( column.TotalsLabel != null )
								Sheet.SetText( Range.Row + Range.RowCount - 1, Range.Column + index, column.TotalsLabel, true, false );
						}
						// Marks that a totals row has been added at least once; removing the row
						// does not clear this flag.
						totalsChanged = true;
					} else {
						// The first column's shown label is kept in TotalsLabel so that adding the
						// row again restores the same text.
						Columns[0].TotalsLabel = Columns[0].TotalsRowLabel;
						// Formats are saved while the totals row is still the last row of the
						// range, before any cells move.
						SaveTotalsFormats();
						// The current totals row is the range's last row, at EndRow - 1.
						CellRange4 totals = new CellRange4( range.EndRow - 1, range.FirstColumn, 1, range.ColumnCount );
						// In this method, only the else branch shrinks range.RowCount and clears
						// totalsRowCount; the first branch removes the row with
						// DeleteCellsShifted.
						if( Owner.TryRemoveTable( totals, false ) ) {
							Sheet.DeleteCellsShifted( totals.Row, totals.Column, totals.RowCount, totals.ColumnCount, false );
						} else {
							Sheet.RefreshRangeStyles(new List<CellRange4>(){totals});
							Sheet.AddRangeRegion( totals.Row, totals.Column, totals.RowCount, totals.ColumnCount, true );
							--range.RowCount;
							totalsRowCount = 0;
						}
					}
					Sheet.Workbook.CalculationEngine.RemoveSheetReferences(Name);
				}
			}
		}
		
		private bool IsLastColumnNumeric() {
			// Returns true only when the last column has at least one non-null value and every
			// non-null value is a double. An all-empty column gives false, and a single text value
			// ends the scan with false at once.
			IEnumerable<object> values = Columns[Columns.Count - 1].GetValues(false);
			bool numeric = false;
			foreach (object value in values) {
				if (value != null) {
					if (value is double) {
						numeric = true;
					} else {
						return false;
					}
				}
			}
			return numeric;
		}
		
		private bool showRowStripes = false;
		
		public bool ShowRowStripes { get { return showRowStripes; } set { showRowStripes = value; } }
		/// <summary>
		/// -1 means no saved style. HeaderOffset, RowSize and TotalRowOffset are style indexes for
		/// the header, data body and totals rows; ApplyCustomFormats uses them only when they are 0
		/// or above.
		/// </summary>
		private int headerOffset = -1;
		private int rowSize = -1;
		private int totalRowOffset = -1;
		private int columnOffset = -1;
		
		public int HeaderOffset { get { return headerOffset; } set { headerOffset = value; } }
		public int RowSize { get { return rowSize; } set { rowSize = value; } }
		public int TotalRowOffset { get { return totalRowOffset; } set { totalRowOffset = value; } }
		public int ColumnOffset { get { return columnOffset; } set { columnOffset = value; } }
		/// <summary>
		/// Indexes into the sheet's column styles, read by GetColumnStyle; -1 disables them.
		/// borderStyleIndex supplies an outline and fill for the whole table, and totalsBorderIndex
		/// supplies a top border for the totals row.
		/// </summary>
		public int borderStyleIndex = -1, totalsBorderIndex = -1;


		/// <summary>
		/// Named-style fallbacks, used by ApplyCustomFormats when the matching index is negative:
		/// HeaderFormat for the header row, TotalFormat for the data body and RowFormat for the
		/// totals row. SaveHeaderFormats also copies HeaderFormat into each column's Caption.
		/// </summary>
		private string headerFormat, totalFormat, rowFormat;
		public string HeaderFormat { get { return headerFormat; } set { headerFormat = value; } }
		public string TotalFormat { get { return totalFormat; } set { totalFormat = value; } }
		public string RowFormat { get { return rowFormat; } set { rowFormat = value; } }

		public int LastIndex { get { return lastIndex; } set { lastIndex = value; } }
		private bool isPivotSourced = false;
		public bool IsPivotSourced { get { return isPivotSourced; } set { isPivotSourced = value; } }
		private bool isVisible = true;
		public bool IsVisible { get { return isVisible; } set { isVisible = value; } }
		public string Comment { 
			get {
				return comment; 
			} 
			// Unlike Caption, setting Comment also calls BindTableColumns with the table name, so
			// it needs an attached sheet.
			set {
				comment = value;
				Sheet.BindTableColumns(Name, comment);
			} 
		}
		public string Caption { 
			// Write-only path to the same field as Comment, without the sheet binding, usable on a
			// table that has no sheet yet.
			set {
				comment = value;
			} 
		}
		
		private string tag;
		public string Tag { get { return tag; } set { tag = value; } }

		/// <summary>
		/// Creates a table with an empty range; callers set Range or the range field before using
		/// it on a sheet.
		/// </summary>
		public TableModel() : this(CellRange4.Empty) {
		}

		/// <summary>
		/// New tables start as worksheet-sourced, with a one-row header, no totals, visible and
		/// unprotected, and with every saved style index at -1. The range is stored without running
		/// OnRangeChanged, because no owner exists yet.
		/// </summary>
		public TableModel( CellRange4 aRange ) {
			headerRowCount = 1;
			TableKind = TableSourceType.worksheet;
			headerRowCount = 1;
			IsHidden = false;
			IsProtected = false;
			ShowRowStripes = false;
			HeaderOffset = -1;
			RowSize = -1;
			TotalRowOffset = -1;
			ColumnOffset = -1;
			borderStyleIndex = -1;
			totalsBorderIndex = -1;
			range = aRange;
		}

		/// <summary>
		/// Copies the cell formats of source on this table's sheet to the same-sized block starting
		/// at row and column on target. Example: source at row 2, column 1 moved to row 10, column
		/// 4 offsets every format interval by 8 rows and 3 columns.
		/// </summary>
		public void MoveFormats( CellRange4 source, int row, int column, Worksheet4 target, bool option ) {
			IntervalList ranges = new IntervalList();
			ranges.AddRegion( source );
			// The styles come back as a map from each distinct format to the intervals that use
			// it, which lets each format be written to target in one call.
			RangeMap3<CellFormat3> formats = Sheet.GetCellData( ranges, true, false, true, false ) as RangeMap3<CellFormat3>;
			formats.Ranges.OffsetRows( row - source.Row, column - source.Column );
			foreach( KeyValuePair< CellFormat3, IntervalList> pair in formats.ToDictionary() ) {
				( (IWorksheetRange)target.CellValues ).SetCellStyle( pair.Value, pair.Key, true, false );
			}
		}

		/// <summary>
		/// Shifts cells over the table's full height, at a column relative to the table start.
		/// While insertingColumns is set, InsertColumns skips its early exits for columns past the
		/// end or at and before the first column.
		/// </summary>
		public void InsertRows( int column, int count ) {
			insertingColumns = true;
			try {
				// The finally block resets the flag even when the sheet call throws, so later
				// InsertColumns calls get their normal checks again.
				Sheet.InsertCellsShifted( Range.FirstRow, column + Range.FirstColumn, Range.RowCount, count, true );
			} finally {
				insertingColumns = false;
			}
		}

		public bool ExpandRows( int column, int count ) {
			// Deletes count columns starting at table-relative column, over the table's full
			// height, only when the whole block lies within the current columns; the result is
			// false in every case.
			if (column >= 0 && count > 0 && column + count <= Columns.Count) {
				Sheet.DeleteCellsShifted(this.range.FirstRow, range.FirstColumn + column, range.RowCount, count, true);
			}
			return false;
		}
		
		/// <summary>
		/// 获取表格范围
		/// </summary>
		public CellReference BuildReference() {
			CellReference reference;
			reference = default(CellReference);
			// The reference covers the data body only, so the defined name and any formula built
			// from it exclude header and totals rows.
			reference.Flags = ReferenceFlags.Row | ReferenceFlags.Column | ReferenceFlags.Range;
			CellRange4 body = DataBodyRange;
			reference.Row = body.Row;
			reference.Column = body.Column;
			// LastRow and LastColumn are inclusive, hence EndRow - 1. Example: a body at row 5
			// with 8 rows gives rows 5 to 12.
			reference.LastRow = body.EndRow - 1;
			reference.LastColumn = body.EndColumn - 1;
			if (Sheet != null) {
				reference.SheetName = Sheet.Name;
			}
			return reference;
		}
		
		private void OnRangeChanged() {
			// The filter range is refreshed first, so it matches the new range even on a detached
			// table.
			AutoFilter.AutoFilter.Range = RangeWithoutTotals;
			if (Sheet != null && Sheet.Workbook.CalculationEngine != null) {
				// The table's defined name is looked up by the name field and its text is
				// rewritten as the absolute address of the new data body.
				Sheet.Workbook.CalculationEngine.Workbook[name].Text = BuildReference().ToAbsoluteAddress(0, 0, null);
				// RebuildColumnNames calls NotifyListeners itself when a header exists, so the
				// else branch notifies only when there is no calculation engine.
				RebuildColumnNames(false);
			} else
				NotifyListeners();
		}
		
		public void UpdateColumnCount() {
			// The range width follows the column collection, and each column's name is written
			// into the range's first row. The HasHeaderRow setter calls this right after making
			// that row the header.
			this.range.ColumnCount = Columns.Count;
			for (int index = 0; index < Columns.Count; index++) {
				Sheet.SetText(Range.Row, Range.Column + index, Columns[index].Name, true, false);
			}
		}

		private void SaveHeaderFormats() {
			// For each column, the current header cell format is stored as a layout column style;
			// its index goes into RowOffset and HeaderFormat into Caption. The HasHeaderRow setter
			// reads them back when the header returns.
			IWorksheetRange cells = Sheet.CellValues as IWorksheetRange;
			IWorksheetModel model = Sheet.Workbook.RenderContext as IWorksheetModel;
			int row = Range.Row;
			for (int index = 0; index < Columns.Count; index++) {
				int column = Range.Column + index;
				CellFormat3 format = GetCellFormat(row, column, cells);
				if (format != null) {
					// Cells with no stored style are skipped and keep their old RowOffset, so
					// ApplyHeaderFormats later re-applies only what was saved.
					Columns[index].RowOffset = model.Layout.AddColumnStyle(format);
					Columns[index].Caption = HeaderFormat;
				}
			}
		}

		private void SaveTotalsFormats() {
			// Same as SaveHeaderFormats for the totals row at EndRow - 1, but the saved index goes
			// into each column's ColumnOffset.
			IWorksheetRange cells = Sheet.CellValues as IWorksheetRange;
			IWorksheetModel model = Sheet.Workbook.RenderContext as IWorksheetModel;
			int row = Range.EndRow - 1;
			for (int index = 0; index < Columns.Count; index++) {
				int column = Range.Column + index;
				CellFormat3 format = GetCellFormat(row, column, cells);
				if (format != null) {
					Columns[index].ColumnOffset = model.Layout.AddColumnStyle(format);
				}
			}
		}

		private CellFormat3 GetCellFormat( int row, int column, IWorksheetRange cells ) {
			// An index of zero or below means the cell has no stored style entry, and the caller
			// then saves nothing for that column.
			int index = cells.GetColumnIndex( row, column );
			if (index <= 0) {
				return null;
			}
			CellFormat3 format = cells.GetCellStyleAt(index);
			CellStyleKey key = cells.GetRowFormat(index);

			// Each part of the format is marked as present only when the cell's key has its own id
			// for it, so re-applying the saved format later sets just the parts the cell had.
			if (key.FontId > 0) {
				format.Font.SetAllFeatures();
			} else {
				format.Font.ClearFeatures();
			}
			if (key.FillId > 0) {
				format.Fill.SetAllFeatures();
			} else {
				format.Fill.ClearFeatures();
			}
			if (key.BorderId > 0) {
				format.Border.SetAllFeatures();
			} else if (format.Border != null) {
				format.Border.ClearFeatures();
			}

			// The number format is treated the same way, using the key's CellXfIndex to decide
			// whether FormatCode counts as applied.
			if (key.CellXfIndex > 0) {
				format.AppliedFlags |= StyleParts.FormatCode;
			} else {
				format.AppliedFlags &= ~StyleParts.FormatCode;
			}
			format.ResetDefaults();
			return format;
		}
		
		private void ApplyHeaderFormats() {
			// Columns whose saved RowOffset gives no layout style keep the header cell's current
			// format.
			IWorksheetRange cells = Sheet.CellValues as IWorksheetRange;
			IWorksheetModel model = Sheet.Workbook.RenderContext as IWorksheetModel;
			int row = Range.Row;
			for (int index = 0; index < Columns.Count; index++) {
				CellFormat3 format = model.Layout.GetCellStyle(Columns[index].RowOffset);
				if (format != null) {
					int column = Range.Column + index;
					format.ApplyDefaults();
					cells.SetCellFormatAt(row, column, format);
				}
			}
		}
		
		private void ApplyTotalsFormats() {
			// Counterpart of ApplyHeaderFormats for the totals row at EndRow - 1, using each
			// column's ColumnOffset.
			IWorksheetRange cells = Sheet.CellValues as IWorksheetRange;
			IWorksheetModel model = Sheet.Workbook.RenderContext as IWorksheetModel;
			int row = Range.EndRow - 1;
			for (int index = 0; index < Columns.Count; index++) {
				CellFormat3 format = model.Layout.GetCellStyle(Columns[index].ColumnOffset);
				if (format != null) {
					int column = Range.Column + index;
					format.ApplyDefaults();
					cells.SetCellFormatAt(row, column, format);
				}
			}
		}

		/// <summary>
		/// 移除多余的表头,并添加不足的表头
		/// </summary>
		private void SyncColumnCount() {
			// Extra columns are removed from the end and missing ones are appended blank. Example:
			// 5 columns on a 7-wide range gain 2 new columns at indexes 5 and 6.
			while (Columns.Count > range.ColumnCount) {
				Columns.RemoveAt(Columns.Count - 1);
			}
			while (Columns.Count < range.ColumnCount) {
				Columns.Add(new TableColumn());
			}
		}

		/// <summary>
		/// 修改表格栏目的表头文字
		/// </summary>
		public void RebuildColumnNames( bool useDefaultNames ) {
			// Without a header row the names are left unchanged and, because the method returns
			// here, listeners are not notified either.
			if (!HasHeaderRow)
				return;
			SyncColumnCount();
			string[] oldNames = new string[Columns.Count];
			// The first pass records the old names for reference updates, then reads each name
			// from the header cell text.
			for (int index = 0; index < Columns.Count; index++) {
				oldNames[index] = Columns[index].Name;
				Columns[index].Name = Sheet.GetText(range.Row, range.Column + index, true);
			}
			// The second pass gives empty headers a generated name and renames duplicates.
			// Example: headers "A", "" and "A" keep "A", generate a name for index 1, and pass "A"
			// to GenerateName for index 2.
			for (int index = 0; index < Columns.Count; index++) {
				string columnName = Columns[index].Name;
				if (string.IsNullOrEmpty(columnName)) {
					Columns[index].Name = Columns.GenerateName(index, null, useDefaultNames);
				} else {
					bool duplicate = false;
					// Duplicates are compared against earlier columns' names after their own
					// fixes, with case-sensitive ==, so "a" and "A" both survive.
					for (int previous = 0; previous < index; previous++) {
						if (Columns[previous].Name == columnName) {
							duplicate = true;
							break;
						}
					}
					if (duplicate)
						Columns[index].Name = Columns.GenerateName(index, columnName, false);
				}
			}
			// The third pass writes the final names back into the header row and rewrites formula
			// references from each old name to its new one.
			for (int index = 0; index < Columns.Count; index++) {
				Sheet.SetText(range.Row, range.Column + index, Columns[index].Name, false, false );
				Sheet.Workbook.CalculationEngine.ReplaceReference(Name, oldNames[index], Columns[index].Name);
			}
			NotifyListeners();
		}
		
		/// <summary>
		/// 插入底部行
		/// </summary>
		public void AppendRows( int count ) {
			// New rows go at the end of the data body, which sits above the totals row. force is
			// needed because, without totals, that position equals Range.EndRow and the plain
			// check in ShiftRows would refuse it.
			ShiftRows( DataBodyRange.EndRow, count, true );
		}

		public void ShiftRows(int row, int count, bool force = false) {
			// Rows inserted at or past the table's end are ignored unless force is set; AppendRows
			// is the caller that sets it.
			if (force || row < Range.EndRow) {
				// Inserting at or above the first row moves the whole table down by count rows
				// without changing its size.
				if (row <= Range.FirstRow) {
					range.Row += count;
				} else if (row >= DataBodyRange.FirstRow) {
					range.RowCount += count;
					foreach (TableColumn column in Columns) {
						CellRange4 cells = new CellRange4(row, Range.FirstColumn + column.Index, count, 1);
						if( column.DataFormulaValue != null ) {
							// The formula text is produced relative to the data body's first cell
							// in that column, so every new row receives the column's formula in
							// the same form.
							string formula = ( (IFormulaValues)(object)Sheet.CalculationOptions ).GetFormattedObjectText(column.DataFormulaValue, DataBodyRange.Row, DataBodyRange.Column + column.Index, true, FormulaFormat.General, false, false, false);
							FormulaContext3 kind = ( (ICalcEngine)(object)Sheet.CalculationOptions ).GetFormulaKind( column.DataFormulaValue );
							// Dynamic-array formulas are set once over the whole new block, array
							// formulas one cell at a time, and any other formula as one ordinary
							// range.
							if( kind == FormulaContext3.DynamicArray ) {
								Sheet.SetFormulaRange( new CellRange4[]{ cells }, formula, true, true, true );
							} else if( kind == FormulaContext3.ArrayFormula ) {
								for( int offset = 0; offset < count; ++offset ) {
									cells = new CellRange4( row + offset, Range.FirstColumn + column.Index, 1, 1 );
									Sheet.SetFormulaCell( cells, formula, true, true );
								}
							} else {
								Sheet.SetFormulaRange( new CellRange4[]{ cells }, formula, true, true, false );
							}
						}
						if (column.SortIndex >= 0) {
							IWorksheetRange cellStore = Sheet.CellValues as IWorksheetRange;
							CellFormat3 format = ((IWorksheetModel)Sheet.Workbook.RenderContext).Layout.GetCellStyle(column.SortIndex);
							if (format != null) {
								format.ApplyDefaults();
								cellStore.SetRangeStyle(new List<CellRange4>(){cells}, format, false);
							}
						}
					}
				}
				// The filter and the cell-format child are shifted with the rows before
				// OnRangeChanged recomputes the filter range and the defined name.
				AutoFilter.HideRows(row, count);
				CellFormats.InsertRows(row, count);
				OnRangeChanged();
				Sheet.Workbook.CalculationEngine.RemoveSheetReferences( name );
			}
		}

		public void RemoveRows( int row, int count ) {
			// Deleting the header row, or a block that starts above the table and reaches into it,
			// throws; a block wholly above the table is allowed and only moves the table up.
			if (row < Range.Row || (row == Range.Row && HasHeaderRow))  {
				if (row + count > Range.Row) {
					throw new InvalidOperationException(ResourceStrings.ExceptionTableDeleteRow2);
				}
			}
			if (row < Range.EndRow) {
				// Three cases, with a table at row 4 and 10 rows (EndRow 14). Deleting 2 rows
				// above it moves it to row 2. Deleting rows 6 and 7 leaves 8 rows. Deleting 5 rows
				// from row 12 reaches past the end, so the table keeps 8 rows and its totals row
				// is dropped.
				if (row < Range.Row)
					range.Row -= count;
				else if (row + count < Range.EndRow)
					range.RowCount -= count;
				else {
					// When the deletion reaches the last row, the totals row is among the deleted
					// rows, so totalsRowCount is cleared without touching any sheet cells.
					range.RowCount = row - Range.Row;
					totalsRowCount = 0;
				}
				// The filter and cell formats are updated before OnRangeChanged, matching the
				// order used in ShiftRows.
				AutoFilter.ApplyFilterAt(row, count, Sheet);
				CellFormats.DeleteRows(row, count);
				OnRangeChanged();
				Sheet.Workbook.CalculationEngine.RemoveSheetReferences( name );
			}
		}
		
		public void InsertColumns(int column, int count) {
			// Outside a call from InsertRows, columns inserted past the end are ignored, and
			// columns inserted at or before the first column just shift the table right.
			if (!insertingColumns) {
				if (column >= range.EndColumn)
					return;
				if (column <= range.FirstColumn) {
					range.Column += count;
					AutoFilter.ShowRows(column, count);
					CellFormats.InsertColumns(column, count);
					OnRangeChanged();
					return;
				}
			}
			// Columns are synced first, so the table-relative position below indexes a collection
			// as wide as the range.
			SyncColumnCount();
			range.ColumnCount += count;
			// Example: a table whose columns start at 2 and has 5 columns, with 2 inserted at
			// column 4, gets 2 blank columns at position 2 and becomes 7 wide.
			int position = column - Range.FirstColumn;
			for (int index = 0; index < count; index++) {
				Columns.Insert(position, new TableColumn());
			}
			// Passing true lets the new empty headers receive default generated names before they
			// are written to the sheet.
			RebuildColumnNames(true);
			AutoFilter.ShowRows(column, count);
			CellFormats.InsertColumns(column, count);
			OnRangeChanged();
			Sheet.Workbook.CalculationEngine.RemoveSheetReferences( name );
		}

		public void DeleteColumns(int column, int count) {
			// Deleting only columns to the right of the table changes nothing.
			if (column >= this.Range.EndColumn) {
				return;
			}
			// A block wholly to the left shifts the table left by count; assigning Range runs
			// OnRangeChanged.
			if (column + count <= Range.FirstColumn) {
				range.Column -= count;
				this.Range = range;
				return;
			}
			// The deleted block is clipped to the table. Example: a table on columns 2 to 6, with
			// columns 1 to 3 deleted, clips to columns 2 and 3, removes columns at indexes 0 and
			// 1, and leaves 3 columns starting at column 1.
			int start = Math.Max(column, Range.FirstColumn);
			int end = Math.Min(column + count, Range.EndColumn);
			if (start < end) {
				int first = start - Range.FirstColumn;
				int removed = end - start;
				SyncColumnCount();
				// A filter on the deleted columns is cleared only when a filter is applied.
				if (AutoFilter.FilterMode) {
					AutoFilter.ClearFilterAt(column, count, Sheet);
				}
				CellFormats.DeleteColumns(column, count);
				// Columns are removed from the highest index down, so the indexes still to be
				// removed do not shift.
				for (int index = first + removed - 1; index >= first; index--) {
					Columns.RemoveAt(index);
				}
				range.ColumnCount -= removed;
				// When the deleted block began left of the table, the table's left edge moves to
				// the block's first column.
				if (column < range.FirstColumn)
					range.Column = column;
				this.Range = range;
				Sheet.Workbook.CalculationEngine.RemoveSheetReferences( name );
			}
		}

		public void ResizeTo( CellRange4 newRange ) {
			// hadTotals records whether a totals row must be re-added at the new bottom once rows
			// and columns have changed.
			bool hadTotals = HasTotalsRow;
			CellRange4 oldRange = this.Range;
			int rowDelta = newRange.RowCount - oldRange.RowCount;
			int firstColumnDelta, endColumnDelta;
			if (rowDelta > 0) {
				// To grow a table that has totals, the old totals row is saved and cleared, the
				// data body grows by rowDelta, and the saved formats, formulas and labels are
				// written to the new last row.
				if (hadTotals) {
					Columns[0].TotalsLabel = Columns[0].TotalsRowLabel;
					SaveTotalsFormats();
					CellRange4 totals = TotalsRange;
					Sheet.RefreshRangeStyles(new List<CellRange4> {totals});
					Sheet.AddRangeRegion(totals.Row, totals.Column, totals.RowCount, totals.ColumnCount, false);
					AppendRows(rowDelta);
					ApplyTotalsFormats();
					for (int index = 0; index < Columns.Count; index++) {
						TableColumn column = Columns[index];
						WriteTotalFormula( index, column.TotalsFunction );
						if( column.TotalsLabel != null )
							Sheet.SetText( Range.Row + Range.RowCount-1, Range.Column + index, column.TotalsLabel, true, false );
					}
					// The totals row has already been moved, so clearing hadTotals stops the
					// re-add at the end of the method.
					hadTotals = false;
				} else {
					AppendRows(rowDelta);
				}
			} else if (rowDelta < 0) {
				// Shrinking deletes rows from the new end row on. Example: 10 rows down to 7 at
				// row 4 calls RemoveRows(11, 3), which drops the totals row as well; the row is
				// re-added below.
				this.RemoveRows(newRange.EndRow, -rowDelta);
				if (hadTotals) {
					// Refreshes the old totals row, which now lies outside the table, so it no
					// longer draws as a table cell.
					Sheet.UpdateRangeParts(new List<CellRange4>() {new CellRange4(oldRange.EndRow - 1, oldRange.Column, 1, oldRange.ColumnCount)}, WorksheetUpdateParts.All, false);
				}
			}
			// A left edge moving left adds blank columns at the front, and one moving right
			// removes front columns.
			firstColumnDelta = newRange.FirstColumn - oldRange.FirstColumn;
			if (firstColumnDelta < 0) {
				for (int index = 0; index < -firstColumnDelta; index++) {
					Columns.Insert(0, new TableColumn());
				}
			} else if (firstColumnDelta > 0) {
				for (int index = 0; index < firstColumnDelta; index++) {
					Columns.RemoveAt(0);
				}
			}
			// The right edge is applied after the front changes. Example: old columns 2 to 6 and
			// new columns 3 to 5 remove index 0, then remove at index 3, leaving 3 columns.
			endColumnDelta = newRange.EndColumn - oldRange.EndColumn;
			if (endColumnDelta < 0) {
				int keep = newRange.ColumnCount;
				for (int index = 0; index < -endColumnDelta; index++) {
					Columns.RemoveAt(keep);
				}
			} else if (endColumnDelta > 0) {
				for (int index = 0; index < endColumnDelta; index++) {
					Columns.Add(new TableColumn());
				}
			}
			// Assigning Range runs OnRangeChanged, which syncs the column collection and rebuilds
			// header names against the new cells.
			this.Range = newRange;
			if (hadTotals) {
				// The totals row is re-added at the new bottom with defaults suppressed, so each
				// column's existing totals function and label are kept.
				this.suppressTotalsDefaults = true;
				this.HasTotalsRow = true;
				this.suppressTotalsDefaults = false;
			}
		}

		private void ApplyOutlineBorders( CellRange4 area, CellBorders borders, RangeMap3<CellFormat3> target ) {
			// For a full-height or full-width area, the interior horizontal or vertical line also
			// serves as the outer edge, since the area has no real outside edge in that direction.
			if (area.RowCount == int.MaxValue && (borders.EdgeFlags & BorderEdges.Horizontal) == BorderEdges.Horizontal) {
				borders.TopBorder = borders.BottomBorder = borders.HorizontalBorder;
				borders.EdgeFlags |= BorderEdges.Top | BorderEdges.Bottom;
			}
			if (area.ColumnCount == int.MaxValue && (borders.EdgeFlags & BorderEdges.Vertical) == BorderEdges.Vertical) {
				borders.RightBorder = borders.VerticalBorder;
				borders.EdgeFlags |= BorderEdges.Right;
			}
			// The area is split by shape so each cell gets the edges of its position. A 1-by-1
			// area takes the whole border, a 1-row area splits into left, centre and right, and a
			// larger area splits into up to nine parts.
			RangeMap3<CellFormat3> parts = new RangeMap3<CellFormat3>();
			if (area.RowCount == 1) {
				if (area.ColumnCount == 1) {
					AddBorderPart( area, AnchorPosition.AllOutSide, borders, parts );
				} else if (area.ColumnCount == 2) {
					AddBorderPart( area, AnchorPosition.Left, borders, parts );
					AddBorderPart( area, AnchorPosition.Right, borders, parts );
				} else {
					AddBorderPart( area, AnchorPosition.Left, borders, parts );
					AddBorderPart( area, AnchorPosition.Center, borders, parts );
					AddBorderPart( area, AnchorPosition.Right, borders, parts );
				}
			} else if (area.RowCount == 2) {
				if (area.ColumnCount == 1) {
					AddBorderPart( area, AnchorPosition.Top, borders, parts );
					AddBorderPart( area, AnchorPosition.Bottom, borders, parts );
				} else if (area.ColumnCount == 2) {
					AddBorderPart( area, AnchorPosition.LeftTop, borders, parts );
					AddBorderPart( area, AnchorPosition.RightTop, borders, parts );
					AddBorderPart( area, AnchorPosition.LeftBottom, borders, parts );
					AddBorderPart( area, AnchorPosition.RightBottom, borders, parts );
				} else {
					AddBorderPart( area, AnchorPosition.LeftTop, borders, parts );
					AddBorderPart( area, AnchorPosition.CenterTop, borders, parts );
					AddBorderPart( area, AnchorPosition.RightTop, borders, parts );
					AddBorderPart( area, AnchorPosition.LeftBottom, borders, parts );
					AddBorderPart( area, AnchorPosition.CenterBottom, borders, parts );
					AddBorderPart( area, AnchorPosition.RightBottom, borders, parts );
				}
			} else if (area.ColumnCount == 1) {
				AddBorderPart( area, AnchorPosition.Top, borders, parts );
				AddBorderPart( area, AnchorPosition.Middle, borders, parts );
				AddBorderPart( area, AnchorPosition.Bottom, borders, parts );
			} else if (area.ColumnCount == 2) {
				AddBorderPart( area, AnchorPosition.LeftTop, borders, parts );
				AddBorderPart( area, AnchorPosition.RightTop, borders, parts );
				AddBorderPart( area, AnchorPosition.LeftMiddle, borders, parts );
				AddBorderPart( area, AnchorPosition.RightMiddle, borders, parts );
				AddBorderPart( area, AnchorPosition.LeftBottom, borders, parts );
				AddBorderPart( area, AnchorPosition.RightBottom, borders, parts );
			} else {
				AddBorderPart( area, AnchorPosition.LeftTop, borders, parts );
				AddBorderPart( area, AnchorPosition.CenterTop, borders, parts );
				AddBorderPart( area, AnchorPosition.RightTop, borders, parts );
				AddBorderPart( area, AnchorPosition.LeftMiddle, borders, parts );
				AddBorderPart( area, AnchorPosition.CenterMiddel, borders, parts );
				AddBorderPart( area, AnchorPosition.RightMiddle, borders, parts );
				AddBorderPart( area, AnchorPosition.LeftBottom, borders, parts );
				AddBorderPart( area, AnchorPosition.CenterBottom, borders, parts );
				AddBorderPart( area, AnchorPosition.RightBottom, borders, parts );
			}
			// The parts are merged into target instead of replacing it, so existing fills and
			// fonts stay and only the border parts are combined.
			target.MergeWith( parts, MergeFormats );
			// Cells just outside the area also get their facing edges marked.
			AddNeighborBorders( area, borders, target );
		}


		private void AddBorderPart( CellRange4 area, AnchorPosition position, CellBorders borders, RangeMap3<CellFormat3> target ) {
			// Positions that receive no edge at all are skipped, so cells there keep whatever
			// border they already have.
			CellBorders part = GetBorderPart( borders, position );
			if (part.EdgeFlags != BorderEdges.None) {
				CellRange4 partRange = GetPartRange( area, position );
				CellFormat3 format = new CellFormat3();
				format.Border = part;
				// The part format carries only a border; ResetDefaults runs before it is stored.
				format.ResetDefaults();
				target.SetRegion(partRange, format);
			}
		}

		private CellBorders GetBorderPart( CellBorders borders, AnchorPosition position ) {
			CellBorders part = new CellBorders();
			// Diagonal lines are copied to every part, since each cell in the area draws them
			// independently.
			if ((borders.EdgeFlags & BorderEdges.Diagonal) == BorderEdges.Diagonal) {
				part.DiagonalBorder = borders.DiagonalBorder;
				part.EdgeFlags |= BorderEdges.Diagonal;
			}
			if ((borders.EdgeFlags & BorderEdges.DiagonalDown) == BorderEdges.DiagonalDown) {
				part.DiagonalDown = borders.DiagonalDown;
				part.EdgeFlags |= BorderEdges.DiagonalDown;
			}
			if ((borders.EdgeFlags & BorderEdges.DiagonalUp) == BorderEdges.DiagonalUp) {
				part.DiagonalUp = borders.DiagonalUp;
				part.EdgeFlags |= BorderEdges.DiagonalUp;
			}
			// For each position, an edge on the outside of the area takes the matching outer
			// border, and an edge between two cells of the area takes the Vertical or Horizontal
			// border. Example: LeftTop gets Left and Top from outside and Right and Bottom from
			// the interior lines.
			switch (position) {
				case AnchorPosition.LeftTop:
					if ((borders.EdgeFlags & BorderEdges.Left) == BorderEdges.Left) {
						part.LeftBorder = borders.LeftBorder;
						part.EdgeFlags |= BorderEdges.Left;
					}
					if ((borders.EdgeFlags & BorderEdges.Top) == BorderEdges.Top) {
						part.TopBorder = borders.TopBorder;
						part.EdgeFlags |= BorderEdges.Top;
					}
					if ((borders.EdgeFlags & BorderEdges.Vertical) == BorderEdges.Vertical) {
						part.RightBorder = borders.VerticalBorder;
						part.EdgeFlags |= BorderEdges.Right;
					}
					if ((borders.EdgeFlags & BorderEdges.Horizontal) == BorderEdges.Horizontal) {
						part.BottomBorder = borders.HorizontalBorder;
						part.EdgeFlags |= BorderEdges.Bottom;
					}
					break;
				case AnchorPosition.LeftMiddle:
					if ((borders.EdgeFlags & BorderEdges.Left) == BorderEdges.Left) {
						part.LeftBorder = borders.LeftBorder;
						part.EdgeFlags |= BorderEdges.Left;
					}
					if ((borders.EdgeFlags & BorderEdges.Horizontal) == BorderEdges.Horizontal) {
						part.TopBorder = borders.HorizontalBorder;
						part.BottomBorder = borders.HorizontalBorder;
						part.EdgeFlags |= BorderEdges.Top | BorderEdges.Bottom;
					}
					if ((borders.EdgeFlags & BorderEdges.Vertical) == BorderEdges.Vertical) {
						part.RightBorder = borders.VerticalBorder;
						part.EdgeFlags |= BorderEdges.Right;
					}
					break;
				case AnchorPosition.LeftBottom:
					if ((borders.EdgeFlags & BorderEdges.Left) == BorderEdges.Left) {
						part.LeftBorder = borders.LeftBorder;
						part.EdgeFlags |= BorderEdges.Left;
					}
					if ((borders.EdgeFlags & BorderEdges.Bottom) == BorderEdges.Bottom) {
						part.BottomBorder = borders.BottomBorder;
						part.EdgeFlags |= BorderEdges.Bottom;
					}
					if ((borders.EdgeFlags & BorderEdges.Vertical) == BorderEdges.Vertical) {
						part.RightBorder = borders.VerticalBorder;
						part.EdgeFlags |= BorderEdges.Right;
					}
					if ((borders.EdgeFlags & BorderEdges.Horizontal) == BorderEdges.Horizontal) {
						part.TopBorder = borders.HorizontalBorder;
						part.EdgeFlags |= BorderEdges.Top;
					}
					break;
				case AnchorPosition.CenterTop:
					if ((borders.EdgeFlags & BorderEdges.Top) == BorderEdges.Top) {
						part.TopBorder = borders.TopBorder;
						part.EdgeFlags |= BorderEdges.Top;
					}
					if ((borders.EdgeFlags & BorderEdges.Vertical) == BorderEdges.Vertical) {
						part.LeftBorder = borders.VerticalBorder;
						part.RightBorder = borders.VerticalBorder;
						part.EdgeFlags |= BorderEdges.Left | BorderEdges.Right;
					}
					if ((borders.EdgeFlags & BorderEdges.Horizontal) == BorderEdges.Horizontal) {
						part.BottomBorder = borders.HorizontalBorder;
						part.EdgeFlags |= BorderEdges.Bottom;
					}
					break;
				case AnchorPosition.CenterMiddel:
					if ((borders.EdgeFlags & BorderEdges.Vertical) == BorderEdges.Vertical) {
						part.LeftBorder = borders.VerticalBorder;
						part.RightBorder = borders.VerticalBorder;
						part.EdgeFlags |= BorderEdges.Left | BorderEdges.Right;
					}
					if ((borders.EdgeFlags & BorderEdges.Horizontal) == BorderEdges.Horizontal) {
						part.TopBorder = borders.HorizontalBorder;
						part.BottomBorder = borders.HorizontalBorder;
						part.EdgeFlags |= BorderEdges.Top | BorderEdges.Bottom;
					}
					break;
				case AnchorPosition.CenterBottom:
					if ((borders.EdgeFlags & BorderEdges.Bottom) == BorderEdges.Bottom) {
						part.BottomBorder = borders.BottomBorder;
						part.EdgeFlags |= BorderEdges.Bottom;
					}
					if ((borders.EdgeFlags & BorderEdges.Vertical) == BorderEdges.Vertical) {
						part.LeftBorder = borders.VerticalBorder;
						part.RightBorder = borders.VerticalBorder;
						part.EdgeFlags |= BorderEdges.Left | BorderEdges.Right;
					}
					if ((borders.EdgeFlags & BorderEdges.Horizontal) == BorderEdges.Horizontal) {
						part.TopBorder = borders.HorizontalBorder;
						part.EdgeFlags |= BorderEdges.Top;
					}
					break;
				case AnchorPosition.RightTop:
					if ((borders.EdgeFlags & BorderEdges.Right) == BorderEdges.Right) {
						part.RightBorder = borders.RightBorder;
						part.EdgeFlags |= BorderEdges.Right;
					}
					if ((borders.EdgeFlags & BorderEdges.Top) == BorderEdges.Top) {
						part.TopBorder = borders.TopBorder;
						part.EdgeFlags |= BorderEdges.Top;
					}
					if ((borders.EdgeFlags & BorderEdges.Vertical) == BorderEdges.Vertical) {
						part.LeftBorder = borders.VerticalBorder;
						part.EdgeFlags |= BorderEdges.Left;
					}
					if ((borders.EdgeFlags & BorderEdges.Horizontal) == BorderEdges.Horizontal) {
						part.BottomBorder = borders.HorizontalBorder;
						part.EdgeFlags |= BorderEdges.Bottom;
					}
					break;
				case AnchorPosition.RightMiddle:
					if ((borders.EdgeFlags & BorderEdges.Right) == BorderEdges.Right) {
						part.RightBorder = borders.RightBorder;
						part.EdgeFlags |= BorderEdges.Right;
					}
					if ((borders.EdgeFlags & BorderEdges.Horizontal) == BorderEdges.Horizontal) {
						part.TopBorder = borders.HorizontalBorder;
						part.BottomBorder = borders.HorizontalBorder;
						part.EdgeFlags |= BorderEdges.Top | BorderEdges.Bottom;
					}
					if ((borders.EdgeFlags & BorderEdges.Vertical) == BorderEdges.Vertical) {
						part.LeftBorder = borders.VerticalBorder;
						part.EdgeFlags |= BorderEdges.Left;
					}
					break;
				case AnchorPosition.RightBottom:
					if ((borders.EdgeFlags & BorderEdges.Right) == BorderEdges.Right) {
						part.RightBorder = borders.RightBorder;
						part.EdgeFlags |= BorderEdges.Right;
					}
					if ((borders.EdgeFlags & BorderEdges.Bottom) == BorderEdges.Bottom) {
						part.BottomBorder = borders.BottomBorder;
						part.EdgeFlags |= BorderEdges.Bottom;
					}
					if ((borders.EdgeFlags & BorderEdges.Vertical) == BorderEdges.Vertical) {
						part.LeftBorder = borders.VerticalBorder;
						part.EdgeFlags |= BorderEdges.Left;
					}
					if ((borders.EdgeFlags & BorderEdges.Horizontal) == BorderEdges.Horizontal) {
						part.TopBorder = borders.HorizontalBorder;
						part.EdgeFlags |= BorderEdges.Top;
					}
					break;
				case AnchorPosition.Left:
					if ((borders.EdgeFlags & BorderEdges.Left) == BorderEdges.Left) {
						part.LeftBorder = borders.LeftBorder;
						part.EdgeFlags |= BorderEdges.Left;
					}
					if ((borders.EdgeFlags & BorderEdges.Top) == BorderEdges.Top) {
						part.TopBorder = borders.TopBorder;
						part.EdgeFlags |= BorderEdges.Top;
					}
					if ((borders.EdgeFlags & BorderEdges.Bottom) == BorderEdges.Bottom) {
						part.BottomBorder = borders.BottomBorder;
						part.EdgeFlags |= BorderEdges.Bottom;
					}
					if ((borders.EdgeFlags & BorderEdges.Vertical) == BorderEdges.Vertical) {
						part.RightBorder = borders.VerticalBorder;
						part.EdgeFlags |= BorderEdges.Right;
					}
					break;
				case AnchorPosition.Center:
					if ((borders.EdgeFlags & BorderEdges.Top) == BorderEdges.Top) {
						part.TopBorder = borders.TopBorder;
						part.EdgeFlags |= BorderEdges.Top;
					}
					if ((borders.EdgeFlags & BorderEdges.Bottom) == BorderEdges.Bottom) {
						part.BottomBorder = borders.BottomBorder;
						part.EdgeFlags |= BorderEdges.Bottom;
					}
					if ((borders.EdgeFlags & BorderEdges.Vertical) == BorderEdges.Vertical) {
						part.LeftBorder = borders.VerticalBorder;
						part.RightBorder = borders.VerticalBorder;
						part.EdgeFlags |= BorderEdges.Left | BorderEdges.Right;
					}
					break;
				case AnchorPosition.Right:
					if ((borders.EdgeFlags & BorderEdges.Right) == BorderEdges.Right) {
						part.RightBorder = borders.RightBorder;
						part.EdgeFlags |= BorderEdges.Right;
					}
					if ((borders.EdgeFlags & BorderEdges.Top) == BorderEdges.Top) {
						part.TopBorder = borders.TopBorder;
						part.EdgeFlags |= BorderEdges.Top;
					}
					if ((borders.EdgeFlags & BorderEdges.Bottom) == BorderEdges.Bottom) {
						part.BottomBorder = borders.BottomBorder;
						part.EdgeFlags |= BorderEdges.Bottom;
					}
					if ((borders.EdgeFlags & BorderEdges.Vertical) == BorderEdges.Vertical) {
						part.LeftBorder = borders.VerticalBorder;
						part.EdgeFlags |= BorderEdges.Left;
					}
					break;
				case AnchorPosition.Top:
					if ((borders.EdgeFlags & BorderEdges.Top) == BorderEdges.Top) {
						part.TopBorder = borders.TopBorder;
						part.EdgeFlags |= BorderEdges.Top;
					}
					if ((borders.EdgeFlags & BorderEdges.Left) == BorderEdges.Left) {
						part.LeftBorder = borders.LeftBorder;
						part.EdgeFlags |= BorderEdges.Left;
					}
					if ((borders.EdgeFlags & BorderEdges.Right) == BorderEdges.Right) {
						part.RightBorder = borders.RightBorder;
						part.EdgeFlags |= BorderEdges.Right;
					}
					if ((borders.EdgeFlags & BorderEdges.Horizontal) == BorderEdges.Horizontal) {
						part.BottomBorder = borders.HorizontalBorder;
						part.EdgeFlags |= BorderEdges.Bottom;
					}
					break;
				case AnchorPosition.Middle:
					if ((borders.EdgeFlags & BorderEdges.Left) == BorderEdges.Left) {
						part.LeftBorder = borders.LeftBorder;
						part.EdgeFlags |= BorderEdges.Left;
					}
					if ((borders.EdgeFlags & BorderEdges.Right) == BorderEdges.Right) {
						part.RightBorder = borders.RightBorder;
						part.EdgeFlags |= BorderEdges.Right;
					}
					if ((borders.EdgeFlags & BorderEdges.Horizontal) == BorderEdges.Horizontal) {
						part.TopBorder = borders.HorizontalBorder;
						part.BottomBorder = borders.HorizontalBorder;
						part.EdgeFlags |= BorderEdges.Top | BorderEdges.Bottom;
					}
					break;
				case AnchorPosition.Bottom:
					if ((borders.EdgeFlags & BorderEdges.Bottom) == BorderEdges.Bottom) {
						part.BottomBorder = borders.BottomBorder;
						part.EdgeFlags |= BorderEdges.Bottom;
					}
					if ((borders.EdgeFlags & BorderEdges.Left) == BorderEdges.Left) {
						part.LeftBorder = borders.LeftBorder;
						part.EdgeFlags |= BorderEdges.Left;
					}
					if ((borders.EdgeFlags & BorderEdges.Right) == BorderEdges.Right) {
						part.RightBorder = borders.RightBorder;
						part.EdgeFlags |= BorderEdges.Right;
					}
					if ((borders.EdgeFlags & BorderEdges.Horizontal) == BorderEdges.Horizontal) {
						part.TopBorder = borders.HorizontalBorder;
						part.EdgeFlags |= BorderEdges.Top;
					}
					break;
				case AnchorPosition.LeftRight:
					if ((borders.EdgeFlags & BorderEdges.Bottom) == BorderEdges.Bottom) {
						part.BottomBorder = borders.BottomBorder;
						part.EdgeFlags |= BorderEdges.Bottom;
					}
					if ((borders.EdgeFlags & BorderEdges.Top) == BorderEdges.Top) {
						part.TopBorder = borders.TopBorder;
						part.EdgeFlags |= BorderEdges.Top;
					}
					if ((borders.EdgeFlags & BorderEdges.Left) == BorderEdges.Left) {
						part.LeftBorder = borders.LeftBorder;
						part.EdgeFlags |= BorderEdges.Left;
					}
					if ((borders.EdgeFlags & BorderEdges.Right) == BorderEdges.Right) {
						part.RightBorder = borders.RightBorder;
						part.EdgeFlags |= BorderEdges.Right;
					}
					if ((borders.EdgeFlags & BorderEdges.Vertical) == BorderEdges.Vertical) {
						part.LeftBorder = borders.VerticalBorder;
						part.RightBorder = borders.VerticalBorder;
						part.EdgeFlags |= BorderEdges.Left | BorderEdges.Right;
					}
					break;
				case AnchorPosition.TopBottom:
					if ((borders.EdgeFlags & BorderEdges.Top) == BorderEdges.Top) {
						part.TopBorder = borders.TopBorder;
						part.EdgeFlags |= BorderEdges.Top;
					}
					if ((borders.EdgeFlags & BorderEdges.Bottom) == BorderEdges.Bottom) {
						part.BottomBorder = borders.BottomBorder;
						part.EdgeFlags |= BorderEdges.Bottom;
					}
					if ((borders.EdgeFlags & BorderEdges.Left) == BorderEdges.Left) {
						part.LeftBorder = borders.LeftBorder;
						part.EdgeFlags |= BorderEdges.Left;
					}
					if ((borders.EdgeFlags & BorderEdges.Right) == BorderEdges.Right) {
						part.RightBorder = borders.RightBorder;
						part.EdgeFlags |= BorderEdges.Right;
					}
					if ((borders.EdgeFlags & BorderEdges.Horizontal) == BorderEdges.Horizontal) {
						part.TopBorder = borders.HorizontalBorder;
						part.BottomBorder = borders.HorizontalBorder;
						part.EdgeFlags |= BorderEdges.Left | BorderEdges.Right;
					}
					break;
				case AnchorPosition.AllInside:
					if ((borders.EdgeFlags & BorderEdges.Horizontal) == BorderEdges.Horizontal) {
						part.TopBorder = borders.HorizontalBorder;
						part.BottomBorder = borders.HorizontalBorder;
						part.EdgeFlags |= BorderEdges.Top | BorderEdges.Bottom;
					}
					if ((borders.EdgeFlags & BorderEdges.Vertical) == BorderEdges.Vertical) {
						part.LeftBorder = borders.VerticalBorder;
						part.RightBorder = borders.VerticalBorder;
						part.EdgeFlags |= BorderEdges.Left | BorderEdges.Right;
					}
					break;
				case AnchorPosition.AllOutSide:
					// A single-cell area uses every edge of the given borders unchanged.
					part = borders.Clone();
					break;
			}
			return part;
		}

		/// <summary>
		/// Example: for an area at row 2, column 3 with 4 rows and 5 columns, LeftMiddle is rows 3
		/// and 4 of column 3, and CenterMiddel is rows 3 and 4 of columns 4 to 6. Positions with no
		/// case here return an empty range.
		/// </summary>
		private CellRange4 GetPartRange( CellRange4 area, AnchorPosition position ) {
			CellRange4 part;
			part = default(CellRange4);
			switch (position) {
				case AnchorPosition.LeftTop:
					part.Row = area.Row;
					part.Column = area.Column;
					part.RowCount = 1;
					part.ColumnCount = 1;
					break;
				case AnchorPosition.LeftMiddle:
					part.Row = area.Row + 1;
					part.Column = area.Column;
					part.RowCount = area.RowCount - 2;
					part.ColumnCount = 1;
					break;
				case AnchorPosition.LeftBottom:
					part.Row = area.EndRow - 1;
					part.Column = area.Column;
					part.RowCount = 1;
					part.ColumnCount = 1;
					break;
				case AnchorPosition.CenterTop:
					part.Row = area.Row;
					part.Column = area.Column + 1;
					part.RowCount = 1;
					part.ColumnCount = area.ColumnCount - 2;
					break;
				case AnchorPosition.CenterMiddel:
					part.Row = area.Row + 1;
					part.Column = area.Column + 1;
					part.RowCount = area.RowCount - 2;
					part.ColumnCount = area.ColumnCount - 2;
					break;
				case AnchorPosition.CenterBottom:
					part.Row = area.EndRow - 1;
					part.Column = area.Column + 1;
					part.RowCount = 1;
					part.ColumnCount = area.ColumnCount - 2;
					break;
				case AnchorPosition.RightTop:
					part.Row = area.Row;
					part.Column = area.EndColumn - 1;
					part.RowCount = 1;
					part.ColumnCount = 1;
					break;
				case AnchorPosition.RightMiddle:
					part.Row = area.Row + 1;
					part.Column = area.EndColumn - 1;
					part.RowCount = area.RowCount - 2;
					part.ColumnCount = 1;
					break;
				case AnchorPosition.RightBottom:
					part.Row = area.EndRow - 1;
					part.Column = area.EndColumn - 1;
					part.RowCount = 1;
					part.ColumnCount = 1;
					break;
				case AnchorPosition.Left:
					part.Row = area.Row;
					part.Column = area.Column;
					part.RowCount = area.RowCount;
					part.ColumnCount = 1;
					break;
				case AnchorPosition.Center:
					part.Row = area.Row;
					part.Column = area.Column + 1;
					part.RowCount = area.RowCount;
					part.ColumnCount = area.ColumnCount - 2;
					break;
				case AnchorPosition.Right:
					part.Row = area.Row;
					part.Column = area.EndColumn - 1;
					part.RowCount = area.RowCount;
					part.ColumnCount = 1;
					break;
				case AnchorPosition.Top:
					part.Row = area.Row;
					part.Column = area.Column;
					part.RowCount = 1;
					part.ColumnCount = area.ColumnCount;
					break;
				case AnchorPosition.Middle:
					part.Row = area.Row + 1;
					part.Column = area.Column;
					part.RowCount = area.RowCount - 2;
					part.ColumnCount = area.ColumnCount;
					break;
				case AnchorPosition.Bottom:
					part.Row = area.EndRow - 1;
					part.Column = area.Column;
					part.RowCount = 1;
					part.ColumnCount = area.ColumnCount;
					break;
				case AnchorPosition.LeftRight:
				case AnchorPosition.TopBottom:
				case AnchorPosition.AllInside:
				case AnchorPosition.AllOutSide:
					// Positions that describe the whole area reuse it as is.
					part = area;
					break;
			}
			return part;
		}


		private void AddNeighborBorders( CellRange4 area, CellBorders borders, RangeMap3<CellFormat3> target ) {
			// The left neighbour column exists only when the area does not start at column 0.
			if ((borders.EdgeFlags & BorderEdges.Left) == BorderEdges.Left && area.Column > 0) {
				CellRange4 leftNeighbor;
				leftNeighbor = default(CellRange4);
				leftNeighbor.Row = area.Row;
				leftNeighbor.RowCount = area.RowCount;
				leftNeighbor.Column = area.Column - 1;
				leftNeighbor.ColumnCount = 1;
				CellFormat3 leftFormat = new CellFormat3();
				leftFormat.Border = new CellBorders();
				leftFormat.AppliedFlags = StyleParts.Border;
				leftFormat.Border.EdgeFlags = BorderEdges.Right;
				// The neighbour's right edge is marked as fully set, which makes the neighbour's
				// side of the shared line part of the same merge as the area's left edge.
				leftFormat.Border.RightBorder.SetAllFeatures();
				RangeMap3<CellFormat3> leftPart = new RangeMap3<CellFormat3>();
				leftPart.SetRegion(leftNeighbor, leftFormat);
				target.MergeWith( leftPart, MergeFormats );
			}
			// There is no right neighbour for an area that already reaches int.MaxValue columns.
			if ((borders.EdgeFlags & BorderEdges.Right) == BorderEdges.Right && area.Column >= 0 && area.EndColumn < int.MaxValue) {
				CellRange4 rightNeighbor;
				rightNeighbor = default(CellRange4);
				rightNeighbor.Row = area.Row;
				rightNeighbor.RowCount = area.RowCount;
				rightNeighbor.Column = area.EndColumn;
				rightNeighbor.ColumnCount = 1;
				CellFormat3 rightFormat = new CellFormat3();
				rightFormat.Border = new CellBorders();
				rightFormat.AppliedFlags = StyleParts.Border;
				rightFormat.Border.EdgeFlags = BorderEdges.Left;
				rightFormat.Border.LeftBorder.SetAllFeatures();
				RangeMap3<CellFormat3> rightPart = new RangeMap3<CellFormat3>();
				rightPart.SetRegion(rightNeighbor, rightFormat);
				target.MergeWith( rightPart, MergeFormats );
			}
			// The top neighbour exists only when the area does not start at row 0.
			if ((borders.EdgeFlags & BorderEdges.Top) == BorderEdges.Top && area.Row > 0) {
				CellRange4 topNeighbor;
				topNeighbor = default(CellRange4);
				topNeighbor.Column = area.Column;
				topNeighbor.ColumnCount = area.ColumnCount;
				topNeighbor.Row = area.Row - 1;
				topNeighbor.RowCount = 1;
				CellFormat3 topFormat = new CellFormat3();
				topFormat.Border = new CellBorders();
				topFormat.AppliedFlags = StyleParts.Border;
				topFormat.Border.EdgeFlags = BorderEdges.Bottom;
				topFormat.Border.BottomBorder.SetAllFeatures();
				RangeMap3<CellFormat3> topPart = new RangeMap3<CellFormat3>();
				topPart.SetRegion(topNeighbor, topFormat);
				target.MergeWith( topPart, MergeFormats );
			}
			// There is no bottom neighbour for an area that already reaches int.MaxValue rows.
			if ((borders.EdgeFlags & BorderEdges.Bottom) == BorderEdges.Bottom && area.Row >= 0 && area.EndRow < int.MaxValue) {
				CellRange4 bottomNeighbor;
				bottomNeighbor = default(CellRange4);
				bottomNeighbor.Column = area.Column;
				bottomNeighbor.ColumnCount = area.ColumnCount;
				bottomNeighbor.Row = area.EndRow;
				bottomNeighbor.RowCount = 1;
				CellFormat3 bottomFormat = new CellFormat3();
				bottomFormat.Border = new CellBorders();
				bottomFormat.AppliedFlags = StyleParts.Border;
				bottomFormat.Border.EdgeFlags = BorderEdges.Top;
				bottomFormat.Border.TopBorder.SetAllFeatures();
				RangeMap3<CellFormat3> bottomPart = new RangeMap3<CellFormat3>();
				bottomPart.SetRegion(bottomNeighbor, bottomFormat);
				target.MergeWith( bottomPart, MergeFormats );
			}
		}

		private BorderLine2 GetBorderLine( BorderEdge edge ) {
			// The border edge is turned into a line descriptor by the sheet's cell store, so lines
			// built from equal edges can share one entry.
			return ((IWorksheetRange)Sheet.CellValues).GetRangeDescriptor( edge, true );
		}

		/// <summary>
		/// A vertical line at column c is drawn on the left side of c. Example: an area over
		/// columns 2 to 4 puts its left edge at column 2, its right edge at column 5 and the
		/// interior lines at columns 3 and 4.
		/// </summary>
		private void AddVerticalLines( CellRange4 area, CellBorders borders, RangeMap3<BorderLine2> target ) {
			if ((borders.EdgeFlags & BorderEdges.Left) != 0) {
				target.SetRegion( new CellRange4( area.FirstRow, area.FirstColumn, area.RowCount, 1 ), GetBorderLine( borders.LeftBorder ) );
			}
			if ((borders.EdgeFlags & BorderEdges.Right) != 0) {
				target.SetRegion( new CellRange4( area.FirstRow, area.EndColumn, area.RowCount, 1 ), GetBorderLine( borders.RightBorder ) );
			}
			if (area.ColumnCount > 1 && (borders.EdgeFlags & BorderEdges.Vertical) != 0) {
				target.SetRegion( new CellRange4( area.FirstRow, area.FirstColumn + 1, area.RowCount, area.ColumnCount - 1 ), GetBorderLine( borders.VerticalBorder ) );
			}
		}

		/// <summary>
		/// Same layout for rows: a line at row r lies above r, the bottom edge sits at EndRow, and
		/// interior lines run from FirstRow + 1 for RowCount - 1 rows.
		/// </summary>
		private void AddHorizontalLines( CellRange4 area, CellBorders borders, RangeMap3<BorderLine2> target ) {
			if ((borders.EdgeFlags & BorderEdges.Top) != 0) {
				target.SetRegion( new CellRange4( area.FirstRow, area.FirstColumn, 1, area.ColumnCount ), GetBorderLine( borders.TopBorder ) );
			}
			if ((borders.EdgeFlags & BorderEdges.Bottom) != 0) {
				target.SetRegion( new CellRange4( area.EndRow, area.FirstColumn, 1, area.ColumnCount ), GetBorderLine( borders.BottomBorder ) );
			}
			if (area.RowCount > 1 && (borders.EdgeFlags & BorderEdges.Horizontal) != 0) {
				target.SetRegion( new CellRange4( area.FirstRow + 1, area.FirstColumn, area.RowCount - 1, area.ColumnCount ), GetBorderLine( borders.HorizontalBorder ) );
			}
		}

		private void AddFormatCode( CellRange4 area, CellFormat3 format, RunList<string> target ) {
			// Nothing is recorded for an empty area or for a format with no FormatCode, so earlier
			// number formats are not overwritten by null.
			if (!area.IsEmpty && format != null && format.FormatCode != null) {
				target.SetRegion( area, format.FormatCode );
			}
		}

		private void AddFormatCodeRanges( IntervalList areas, CellFormat3 format, RunList<string> target ) {
			if (!areas.IsEmpty && format != null && format.FormatCode != null) {
				target.SetFromRanges( areas, format.FormatCode );
			}
		}

		private void AddFormat( CellRange4 area, CellFormat3 format, RangeMap3<CellFormat3> target ) {
			// Borders are stripped before storing. Table borders come from the border-line maps
			// and the outline logic instead of per-area formats.
			if (!area.IsEmpty && format != null) {
				format = WithoutBorder( format );
				target.SetRegion( area, format );
			}
		}

		private void AddFormatRanges( IntervalList areas, CellFormat3 format, RangeMap3<CellFormat3> target ) {
			// Callers check for a null format before calling this method.
			format = WithoutBorder( format );
			target.SetSpan( areas, format );
		}

		public RunList<string> GetNamedStyles( CellRange4 scope ) {
			// Mirrors the layering of BuildCellStyles but records only number format codes. Each
			// later layer overwrites earlier codes in the same cells instead of merging.
			RunList<string> result = new RunList<string>();
			if (string.IsNullOrEmpty(SortState.Name)) {
				return result;
			}
			// scope is a copy, so clipping it to the table does not affect the caller's value.
			scope.IntersectWith(this.Range);
			if (scope.IsEmpty) {
				return result;
			}
			TableStyleDefinition style = StyleSheet.FindStyle(SortState.Name);
			if (style == null) {
				return result;
			}
			// The whole-table element goes first, so every later element can override it.
			AddFormatCode(scope, style.GetFormat(TableStyleElementType.WholeTable), result);
			CellRange4 body = scope;
			body.IntersectWith(this.DataBodyRange);
			if (!body.IsEmpty) {
				// When SortState.ShowAutoFilter is set, column stripes are added, and when
				// SortState.ShowFirstColumn is set, row stripes are added; both are limited to the
				// part of scope inside the data body.
				if (SortState.ShowAutoFilter) {
					AddStripeFormatCodes(body, style, true, result);
				}
				if (SortState.ShowFirstColumn) {
					AddStripeFormatCodes(body, style, false, result);
				}
			}
			// The last-column element applies only when scope reaches the table's last column and
			// SortState.ShowRowStripes is set.
			if (scope.EndColumn == this.Range.EndColumn && SortState.ShowRowStripes) {
				CellFormat3 lastColumn = style.GetFormat(TableStyleElementType.LastColumn);
				if (lastColumn != null) {
					AddFormatCode(new CellRange4(scope.FirstRow, scope.EndColumn - 1, scope.RowCount, 1), lastColumn, result);
				}
			}
			// The first-column element applies only when scope starts at the table's first column
			// and SortState.ShowHeaderRow is set.
			if (scope.FirstColumn == this.Range.FirstColumn && SortState.ShowHeaderRow) {
				CellFormat3 firstColumn = style.GetFormat(TableStyleElementType.FirstColumn);
				if (firstColumn != null) {
					AddFormatCode(new CellRange4(scope.FirstRow, scope.FirstColumn, scope.RowCount, 1), firstColumn, result);
				}
			}
			// Header elements apply only when scope includes the table's first row and the table
			// has a header. The first and last header cells then use the same conditions as the
			// first and last columns.
			if (scope.FirstRow == this.Range.FirstRow && HasHeaderRow) {
				CellFormat3 header = style.GetFormat(TableStyleElementType.HeaderRow);
				if (header != null) {
					AddFormatCode(new CellRange4(scope.FirstRow, scope.FirstColumn, 1, scope.ColumnCount), header, result);
				}
				header = style.GetFormat(TableStyleElementType.LastHeaderCell);
				if (header != null) {
					if (scope.EndColumn == this.Range.EndColumn && SortState.ShowRowStripes) {
						AddFormatCode(new CellRange4(scope.FirstRow, scope.EndColumn - 1, 1, 1), header, result);
					}
				}
				header = style.GetFormat(TableStyleElementType.FirstHeaderCell);
				if (header != null) {
					if (scope.FirstColumn == this.Range.FirstColumn && SortState.ShowHeaderRow) {
						AddFormatCode(new CellRange4(scope.FirstRow, scope.FirstColumn, 1, 1), header, result);
					}
				}
			}
			// Totals elements follow the same pattern on the table's last row, and only when
			// HasTotalsRow is true.
			if (scope.EndRow == this.Range.EndRow && HasTotalsRow) {
				CellFormat3 totals = style.GetFormat(TableStyleElementType.TotalRow);
				if (totals != null) {
					AddFormatCode(new CellRange4(scope.EndRow - 1, scope.FirstColumn, 1, scope.ColumnCount), totals, result);
				}
				totals = style.GetFormat(TableStyleElementType.LastTotalCell);
				if (totals != null) {
					if (scope.EndColumn == this.Range.EndColumn && SortState.ShowRowStripes) {
						AddFormatCode(new CellRange4(scope.EndRow - 1, scope.EndColumn - 1, 1, 1), totals, result);
					}
				}
				totals = style.GetFormat(TableStyleElementType.FirstTotalCell);
				if (totals != null) {
					if (scope.FirstColumn == this.Range.FirstColumn && SortState.ShowHeaderRow) {
						AddFormatCode(new CellRange4(scope.EndRow - 1, scope.FirstColumn, 1, 1), totals, result);
					}
				}
			}
			result.RemoveRegion(scope);
			return result;
		}
		
		public RangeMap3<CellFormat3> GetCellStyles( CellRange4 scope, bool aIncludeBorder ) {
			// Same as BuildCellStyles without the table's custom per-area formats.
			return BuildCellStyles( scope, aIncludeBorder, false );
		}

		public RangeMap3<CellFormat3> BuildCellStyles( CellRange4 scope, bool aIncludeBorder, bool aIncludeCustomFormats ) {
			// Builds the formats the table style gives each cell in scope, clipped to the table,
			// as a map from format to cell intervals. With aIncludeBorder, it also converts the
			// style's border lines into cell edges.
			RangeMap3<CellFormat3> result = new RangeMap3<CellFormat3>();
			if (string.IsNullOrEmpty(SortState.Name)) {
				return result;
			}
			scope.IntersectWith(this.Range);
			if (scope.IsEmpty) {
				return result;
			}
			TableStyleDefinition style = StyleSheet.FindStyle(SortState.Name);
			if (style == null) {
				return result;
			}
			// The whole-table element is stored directly; every later element is built in its own
			// part map and merged in, so it adds to the formats below it instead of replacing
			// them.
			AddFormat(scope, style.GetFormat(TableStyleElementType.WholeTable), result);
			CellRange4 body = scope;
			body.IntersectWith(this.DataBodyRange);
			if (!body.IsEmpty) {
				if (SortState.ShowAutoFilter) {
					AddStripeFormats(body, style, true, result);
				}
				if (SortState.ShowFirstColumn) {
					AddStripeFormats(body, style, false, result);
				}
			}
			if (scope.EndColumn == this.Range.EndColumn && SortState.ShowRowStripes) {
				CellFormat3 lastColumn = style.GetFormat(TableStyleElementType.LastColumn);
				if (lastColumn != null) {
					RangeMap3<CellFormat3> part = new RangeMap3<CellFormat3>();
					AddFormat(new CellRange4(scope.FirstRow, scope.EndColumn - 1, scope.RowCount, 1), lastColumn, part);
					result.MergeWith(part, MergeFormats);
				}
			}
			if (scope.FirstColumn == this.Range.FirstColumn && SortState.ShowHeaderRow) {
				CellFormat3 firstColumn = style.GetFormat(TableStyleElementType.FirstColumn);
				if (firstColumn != null) {
					RangeMap3<CellFormat3> part = new RangeMap3<CellFormat3>();
					AddFormat(new CellRange4(scope.FirstRow, scope.FirstColumn, scope.RowCount, 1), firstColumn, part);
					result.MergeWith(part, MergeFormats);
				}
			}
			if (scope.FirstRow == this.Range.FirstRow && HasHeaderRow) {
				CellFormat3 header = style.GetFormat(TableStyleElementType.HeaderRow);
				if (header != null) {
					RangeMap3<CellFormat3> part = new RangeMap3<CellFormat3>();
					AddFormat(new CellRange4(scope.FirstRow, scope.FirstColumn, 1, scope.ColumnCount), header, part);
					result.MergeWith(part, MergeFormats);
				}
				header = style.GetFormat(TableStyleElementType.LastHeaderCell);
				if (header != null) {
					if (scope.EndColumn == this.Range.EndColumn && SortState.ShowRowStripes) {
						RangeMap3<CellFormat3> part = new RangeMap3<CellFormat3>();
						AddFormat(new CellRange4(scope.FirstRow, scope.EndColumn - 1, 1, 1), header, part);
						result.MergeWith(part, MergeFormats);
					}
				}
				header = style.GetFormat(TableStyleElementType.FirstHeaderCell);
				if (header != null) {
					if (scope.FirstColumn == this.Range.FirstColumn && SortState.ShowHeaderRow) {
						RangeMap3<CellFormat3> part = new RangeMap3<CellFormat3>();
						AddFormat(new CellRange4(scope.FirstRow, scope.FirstColumn, 1, 1), header, part);
						result.MergeWith(part, MergeFormats);
					}
				}
			}
			if (scope.EndRow == this.Range.EndRow && HasTotalsRow) {
				CellFormat3 totals = style.GetFormat(TableStyleElementType.TotalRow);
				if (totals != null) {
					RangeMap3<CellFormat3> part = new RangeMap3<CellFormat3>();
					AddFormat(new CellRange4(scope.EndRow - 1, scope.FirstColumn, 1, scope.ColumnCount), totals, part);
					result.MergeWith(part, MergeFormats);
				}
				totals = style.GetFormat(TableStyleElementType.LastTotalCell);
				if (totals != null) {
					if (scope.EndColumn == this.Range.EndColumn && SortState.ShowRowStripes) {
						RangeMap3<CellFormat3> part = new RangeMap3<CellFormat3>();
						AddFormat(new CellRange4(scope.EndRow - 1, scope.EndColumn - 1, 1, 1), totals, part);
						result.MergeWith(part, MergeFormats);
					}
				}
				totals = style.GetFormat(TableStyleElementType.FirstTotalCell);
				if (totals != null) {
					if (scope.FirstColumn == this.Range.FirstColumn && SortState.ShowHeaderRow) {
						RangeMap3<CellFormat3> part = new RangeMap3<CellFormat3>();
						AddFormat(new CellRange4(scope.EndRow - 1, scope.FirstColumn, 1, 1), totals, part);
						result.MergeWith(part, MergeFormats);
					}
				}
			}
			// Custom formats saved on the table and its columns go on top of the style elements
			// but below the outline and totals borders.
			if (aIncludeCustomFormats) {
				ApplyCustomFormats(result, scope);
			}
			// borderStyleIndex names a sheet column style to apply to the whole table. A style
			// with borders has its non-border parts spread over the table, while its border is
			// drawn as an outline by ApplyOutlineBorders.
			if (this.borderStyleIndex >= 0) {
				IWorksheetRange cells = Sheet.CellValues as IWorksheetRange;
				if (cells != null) {
					CellFormat3 outline = cells.GetColumnStyle(this.borderStyleIndex);
					if (outline != null) {
						RangeMap3<CellFormat3> part = new RangeMap3<CellFormat3>();
						if (outline.Border != null && (outline.AppliedFlags & StyleParts.Border) == StyleParts.Border) {
							// The style is cloned before its border is detached, so the stored
							// column style is not changed.
							CellFormat3 withoutBorder = outline.Clone();
							CellBorders borders = withoutBorder.Border;
							withoutBorder.AppliedFlags &= ~StyleParts.Border;
							withoutBorder.Border = null;
							// The non-border copy is stored only when something besides the border
							// is applied; a border-only style adds just the outline.
							if (withoutBorder.AppliedFlags != 0) {
								part.SetRegion(this.Range, withoutBorder);
							}
							borders.ApplyDefaults();
							borders.Outline = true;
							borders.EdgeFlags |= BorderEdges.Outline;
							ApplyOutlineBorders(this.Range, borders, part);
						} else {
							part.SetRegion(this.Range, outline);
						}
						result.MergeWith(part, MergeFormats);
					}
				}
			}
			// With totals shown, the totals-border style can put its top edge on the totals row,
			// and the row above then gets a matching bottom edge from AddNeighborBorders.
			if (this.totalsBorderIndex >= 0 && HasTotalsRow) {
				IWorksheetRange cells = Sheet.CellValues as IWorksheetRange;
				if (cells != null) {
					CellFormat3 totalsBorder = cells.GetColumnStyle(this.totalsBorderIndex);
					if (totalsBorder != null) {
						RangeMap3<CellFormat3> part = new RangeMap3<CellFormat3>();
						if (totalsBorder.Border != null && (totalsBorder.AppliedFlags & StyleParts.Border) == StyleParts.Border) {
							CellBorders borders = totalsBorder.Border;
							borders.ApplyDefaults();
							if ((borders.EdgeFlags & BorderEdges.Top) == BorderEdges.Top) {
								CellRange4 totals = TotalsRange;
								if (!totals.IsEmpty) {
									CellFormat3 topFormat = new CellFormat3();
									topFormat.Border = new CellBorders();
									topFormat.Border.TopBorder = borders.TopBorder;
									topFormat.ResetDefaults();
									part.SetRegion(totals, topFormat);
									AddNeighborBorders(totals, topFormat.Border, part);
								}
							}
						}
						result.MergeWith(part, MergeFormats);
					}
				}
			}
			result.RemoveRegion(scope);
			// Each resulting format gets a solid pattern where its fill has a background colour
			// but no explicit pattern, so the fill is drawn.
			foreach (CellFormat3 format in result.Values) {
				FixSolidFill(format);
			}
			if (aIncludeBorder) {
				RangeMap3<BorderLine2> verticalLines = this.GetVerticalBorderLines(scope);
				RangeMap3<BorderLine2> horizontalLines = this.GetHorizontalBorderLines(scope);
				foreach (KeyValuePair<BorderLine2, IntervalList> line in verticalLines.ToDictionary()) {
					// Lines in the GridLine style are skipped, so default grid lines do not become
					// explicit cell borders.
					if (line.Key.Style != BorderLineStyle3.GridLine) {
						IntervalList lineCells = line.Value.Clone();
						RangeMap3<CellFormat3> leftOf = result.Clone();
						leftOf.AddSpan(lineCells);
						foreach (KeyValuePair<CellFormat3, IntervalList> pair in leftOf.ToDictionary()) {
							CellFormat3 format = pair.Key;
							if (format.Border == null) {
								format.Border = new CellBorders();
							}
							// Cells on a vertical line get it as their left border. The changed
							// format is looked up in or added to result.Values, and its index is
							// written over just those cells.
							format.Border.LeftBorder = ToBorderEdge(line.Key);
							format.ResetDefaults();
							int index = result.Values.IndexOfOrAdd(format);
							result.Ranges.SetFromRanges(pair.Value, index);
						}
						// The same line cells, moved one column left, are the cells on its left
						// side, and they get it as their right border.
						lineCells.Offset(0, -1);
						RangeMap3<CellFormat3> rightOf = result.Clone();
						rightOf.AddSpan(lineCells);
						foreach (KeyValuePair<CellFormat3, IntervalList> pair in rightOf.ToDictionary()) {
							CellFormat3 format = pair.Key;
							if (format.Border == null) {
								format.Border = new CellBorders();
							}
							format.Border.RightBorder = ToBorderEdge(line.Key);
							format.ResetDefaults();
							int index = result.Values.IndexOfOrAdd(format);
							result.Ranges.SetFromRanges(pair.Value, index);
						}
					}
				}
				// Horizontal lines work the same way: cells on the line get a top border, and the
				// cells one row above get a bottom border.
				foreach (KeyValuePair<BorderLine2, IntervalList> line in horizontalLines.ToDictionary()) {
					if (line.Key.Style != BorderLineStyle3.GridLine) {
						IntervalList lineCells = line.Value.Clone();
						RangeMap3<CellFormat3> below = result.Clone();
						below.AddSpan(lineCells);
						foreach (KeyValuePair<CellFormat3, IntervalList> pair in below.ToDictionary()) {
							CellFormat3 format = pair.Key;
							if (format.Border == null) {
								format.Border = new CellBorders();
							}
							format.Border.TopBorder = ToBorderEdge(line.Key);
							format.ResetDefaults();
							int index = result.Values.IndexOfOrAdd(format);
							result.Ranges.SetFromRanges(pair.Value, index);
						}
						lineCells.Offset(-1, 0);
						RangeMap3<CellFormat3> above = result.Clone();
						above.AddSpan(lineCells);
						foreach (KeyValuePair<CellFormat3, IntervalList> pair in above.ToDictionary()) {
							CellFormat3 format = pair.Key;
							if (format.Border == null) {
								format.Border = new CellBorders();
							}
							format.Border.BottomBorder = ToBorderEdge(line.Key);
							format.ResetDefaults();
							int index = result.Values.IndexOfOrAdd(format);
							result.Ranges.SetFromRanges(pair.Value, index);
						}
					}
				}
			}
			return result;
		}

		private void ApplyCustomFormats( RangeMap3<CellFormat3> target, CellRange4 scope ) {
			// Each custom format is limited to its part of the table that also lies in scope, so a
			// header format never spreads into the body.
			CellRange4 header = Intersect(this.HeaderRange, scope);
			CellRange4 body = Intersect(this.DataBodyRange, scope);
			CellRange4 totals = Intersect(TotalsRange, scope);
			// Pairs of style index and style name per area: header uses HeaderOffset and
			// HeaderFormat, body uses RowSize and TotalFormat, and totals use TotalRowOffset and
			// RowFormat.
			if (HasHeaderRow) {
				ApplyCustomFormat(target, header, this.HeaderOffset, this.HeaderFormat);
			}
			ApplyCustomFormat(target, body, this.RowSize, this.TotalFormat);
			if (HasTotalsRow) {
				ApplyCustomFormat(target, totals, this.TotalRowOffset, RowFormat);
			}
			// Per-column formats follow, narrowed to one column: the header cell uses RowOffset
			// and Caption, body cells use SortIndex and Comment, and the totals cell uses
			// ColumnOffset and Description.
			for (int index = 0; index < Columns.Count; index++) {
				TableColumn column = Columns[index];
				if (HasHeaderRow) {
					ApplyCustomFormat(target, ColumnSlice(header, index), column.RowOffset, column.Caption);
				}
				ApplyCustomFormat(target, ColumnSlice(body, index), column.SortIndex, column.Comment);
				if (HasTotalsRow) {
					ApplyCustomFormat(target, ColumnSlice(totals, index), column.ColumnOffset, column.Description);
				}
			}
		}

		private static CellRange4 Intersect( CellRange4 area, CellRange4 scope ) {
			// Works on the copy passed in, so the caller's area is not changed.
			area.IntersectWith(scope);
			return area;
		}

		private static CellRange4 ColumnSlice( CellRange4 area, int index ) {
			// Example: an area at row 5, column 2 with 8 rows and index 3 gives column 5, rows 5
			// to 12.
			return new CellRange4(area.Row, area.Column + index, area.RowCount, 1);
		}

		private void ApplyCustomFormat( RangeMap3<CellFormat3> target, CellRange4 area, int styleIndex, string styleName ) {
			if (area.IsEmpty) {
				return;
			}
			CellFormat3 format = null;
			RangeMap3<CellFormat3> part = null;
			// A style index of 0 or above wins over the name; the name is looked up only when the
			// index is negative.
			if (styleIndex >= 0) {
				part = new RangeMap3<CellFormat3>();
				format = StyleSheet.NumberFormatTable.GetCellStyle(styleIndex);
			} else if (styleName != null) {
				part = new RangeMap3<CellFormat3>();
				format = StyleSheet.NumberFormatTable.FindNamedStyle(styleName, false)?.Format;
			}
			// The format is stripped of borders by AddFormat and merged, so it adds to the table
			// style already in target.
			if (format != null && part != null) {
				AddFormat(area, format, part);
				target.MergeWith(part, MergeFormats);
			}
		}

		private static BorderEdge ToBorderEdge( BorderLine2 line ) {
			BorderEdge edge;
			edge = default(BorderEdge);
			// The line style value is shifted down by one to get the cell border style, and
			// negative results are clamped to 0. Example: a line style of 3 gives border style 2.
			int style = (int)line.Style;
			style--;
			if (style < 0) {
				style = 0;
			}
			edge.LineStyle = (BorderLineStyle)style;
			edge.Color = line.ColorValue;
			// The edge is marked fully set, so merging it over another format replaces that side's
			// border completely.
			edge.SetAllFeatures();
			return edge;
		}

		public RangeMap3<BorderLine2> GetVerticalBorderLines( CellRange4 scope ) {
			RangeMap3<BorderLine2> result = new RangeMap3<BorderLine2>();
			if (string.IsNullOrEmpty(SortState.Name)) {
				return result;
			}
			scope.IntersectWith(this.Range);
			if (scope.IsEmpty) {
				return result;
			}
			// Table and data body are mapped to their visible ranges, which decide where the
			// outline and header or totals lines start and end on screen.
			CellRange4 visibleTable = Sheet.ToVisibleRange(this.Range);
			CellRange4 visibleData = Sheet.ToVisibleRange(this.DataBodyRange);
			TableStyleDefinition style = StyleSheet.FindStyle(SortState.Name);
			// This method reads style without a null check, unlike BuildCellStyles and
			// GetNamedStyles.
			CellFormat3 format = style.GetFormat(TableStyleElementType.WholeTable);
			if (format != null && format.Border != null) {
				AddVerticalLines(visibleTable, format.Border, result);
			}
			CellRange4 body = scope;
			body.IntersectWith(this.DataBodyRange);
			if (!body.IsEmpty) {
				if (SortState.ShowAutoFilter) {
					AddStripeBorders(body, style, true, true, result);
				}
				if (SortState.ShowFirstColumn) {
					AddStripeBorders(body, style, false, true, result);
				}
			}
			// The last-column and first-column lines follow the same SortState switches as the
			// cell formats, and are drawn only when the visible table reaches that edge of the
			// real table.
			if (SortState.ShowRowStripes) {
				if (visibleTable.EndColumn == this.Range.EndColumn) {
					format = style.GetFormat(TableStyleElementType.LastColumn);
					if (format != null && format.Border != null) {
						CellRange4 lastColumn = new CellRange4(visibleTable.FirstRow, visibleTable.EndColumn - 1, visibleTable.RowCount, 1);
						AddVerticalLines(lastColumn, format.Border, result);
					}
				}
			}
			if (SortState.ShowHeaderRow) {
				if (visibleTable.FirstColumn == this.Range.FirstColumn) {
					format = style.GetFormat(TableStyleElementType.FirstColumn);
					if (format != null && format.Border != null) {
						CellRange4 firstColumn = new CellRange4(visibleTable.FirstRow, visibleTable.FirstColumn, visibleTable.RowCount, 1);
						AddVerticalLines(firstColumn, format.Border, result);
					}
				}
			}
			// Header lines are drawn only when scope starts at the visible table's first row, the
			// table has a header, and the visible data body does not start on that same row.
			if (scope.FirstRow == visibleTable.FirstRow && HasHeaderRow && visibleData.FirstRow != visibleTable.FirstRow) {
				format = style.GetFormat(TableStyleElementType.HeaderRow);
				if (format != null && format.Border != null) {
					CellRange4 header = new CellRange4(visibleTable.FirstRow, visibleTable.FirstColumn, 1, visibleTable.ColumnCount);
					AddVerticalLines(header, format.Border, result);
				}
				format = style.GetFormat(TableStyleElementType.LastHeaderCell);
				if (format != null && format.Border != null && scope.EndColumn == visibleTable.EndColumn && SortState.ShowRowStripes) {
					if (visibleTable.EndColumn == this.Range.EndColumn) {
						CellRange4 cell = new CellRange4(visibleTable.FirstRow, visibleTable.EndColumn - 1, 1, 1);
						AddVerticalLines(cell, format.Border, result);
					}
				}
				format = style.GetFormat(TableStyleElementType.FirstHeaderCell);
				if (format != null && format.Border != null && scope.FirstColumn == visibleTable.FirstColumn && SortState.ShowHeaderRow) {
					if (visibleTable.FirstColumn == this.Range.FirstColumn) {
						CellRange4 cell = new CellRange4(visibleTable.FirstRow, visibleTable.FirstColumn, 1, 1);
						AddVerticalLines(cell, format.Border, result);
					}
				}
			}
			// Totals lines use the matching test at the bottom: the visible data body must end
			// before the visible table does.
			if (scope.EndRow == this.Range.EndRow && HasTotalsRow && visibleData.EndRow != visibleTable.EndRow) {
				format = style.GetFormat(TableStyleElementType.TotalRow);
				if (format != null && format.Border != null) {
					CellRange4 totals = new CellRange4(visibleTable.EndRow - 1, visibleTable.FirstColumn, 1, visibleTable.ColumnCount);
					AddVerticalLines(totals, format.Border, result);
				}
				format = style.GetFormat(TableStyleElementType.LastTotalCell);
				if (format != null && format.Border != null && scope.EndColumn == visibleTable.EndColumn && SortState.ShowRowStripes) {
					if (visibleTable.EndColumn == this.Range.EndColumn) {
						CellRange4 cell = new CellRange4(visibleTable.EndRow - 1, visibleTable.EndColumn - 1, 1, 1);
						AddVerticalLines(cell, format.Border, result);
					}
				}
				format = style.GetFormat(TableStyleElementType.FirstTotalCell);
				if (format != null && format.Border != null && scope.FirstColumn == visibleTable.FirstColumn && SortState.ShowHeaderRow) {
					if (visibleTable.FirstColumn == this.Range.FirstColumn) {
						CellRange4 cell = new CellRange4(visibleTable.EndRow - 1, visibleTable.FirstColumn, 1, 1);
						AddVerticalLines(cell, format.Border, result);
					}
				}
			}
			// The left and right outline edges from the table's border style are added only where
			// the visible table reaches the table's own first or last column.
			if (this.borderStyleIndex >= 0) {
				IWorksheetRange cells = Sheet.CellValues as IWorksheetRange;
				if (cells != null) {
					CellFormat3 outline = cells.GetColumnStyle(this.borderStyleIndex);
					if (outline != null && outline.Border != null && (outline.AppliedFlags & StyleParts.Border) == StyleParts.Border) {
						outline.Border.ApplyDefaults();
						if (visibleTable.FirstColumn == this.Range.FirstColumn && (outline.Border.EdgeFlags & BorderEdges.Left) == BorderEdges.Left) {
							CellRange4 left = new CellRange4(visibleTable.FirstRow, visibleTable.FirstColumn, visibleTable.RowCount, 1);
							AddVerticalLines(left, outline.Border, result);
						}
						if (visibleTable.EndColumn == this.Range.EndColumn && (outline.Border.EdgeFlags & BorderEdges.Right) == BorderEdges.Right) {
							CellRange4 right = new CellRange4(visibleTable.FirstRow, visibleTable.EndColumn, visibleTable.RowCount, 1);
							AddVerticalLines(right, outline.Border, result);
						}
					}
				}
			}
			return result;
		}

		public RangeMap3<BorderLine2> GetHorizontalBorderLines( CellRange4 scope ) {
			RangeMap3<BorderLine2> result = new RangeMap3<BorderLine2>();
			if (string.IsNullOrEmpty(SortState.Name)) {
				return result;
			}
			// As in GetVerticalBorderLines, an unset style name or a scope outside the table gives
			// an empty map.
			scope.IntersectWith(this.Range);
			if (scope.IsEmpty) {
				return result;
			}
			TableStyleDefinition style = StyleSheet.FindStyle(SortState.Name);
			CellFormat3 format = style.GetFormat(TableStyleElementType.WholeTable);
			if (format != null && format.Border != null) {
				CellRange4 visibleRows = this.Range;
				// The whole-table rows are trimmed to the first and last visible rows. Example:
				// rows 4 to 13 with row 4 hidden start at the next visible row, so the top edge is
				// drawn there.
				visibleRows.Row = ((AxisLayout)Sheet.RowLayout).GetVisibleStart(visibleRows.FirstRow);
				visibleRows.RowCount = ((AxisLayout)Sheet.RowLayout).GetVisibleEnd(visibleRows.EndRow - 1) + 1 - visibleRows.Row;
				AddHorizontalLines(visibleRows, format.Border, result);
			}
			CellRange4 body = scope;
			body.IntersectWith(this.DataBodyRange);
			if (!body.IsEmpty) {
				if (SortState.ShowAutoFilter) {
					AddStripeBorders(body, style, true, false, result);
				}
				if (SortState.ShowFirstColumn) {
					AddStripeBorders(body, style, false, false, result);
				}
			}
			if (SortState.ShowRowStripes) {
				format = style.GetFormat(TableStyleElementType.LastColumn);
				if (format != null && format.Border != null) {
					CellRange4 lastColumn = new CellRange4(this.Range.FirstRow, this.Range.EndColumn - 1, this.Range.RowCount, 1);
					AddHorizontalLines(lastColumn, format.Border, result);
				}
			}
			if (SortState.ShowHeaderRow) {
				format = style.GetFormat(TableStyleElementType.FirstColumn);
				if (format != null && format.Border != null) {
					CellRange4 firstColumn = new CellRange4(this.Range.FirstRow, this.Range.FirstColumn, this.Range.RowCount, 1);
					AddHorizontalLines(firstColumn, format.Border, result);
				}
			}
			if (scope.FirstRow == this.Range.FirstRow && HasHeaderRow) {
				format = style.GetFormat(TableStyleElementType.HeaderRow);
				if (format != null && format.Border != null) {
					CellRange4 header = new CellRange4(this.Range.FirstRow, this.Range.FirstColumn, 1, this.Range.ColumnCount);
					AddHorizontalLines(header, format.Border, result);
				}
				format = style.GetFormat(TableStyleElementType.LastHeaderCell);
				if (format != null && format.Border != null) {
					if (scope.EndColumn == this.Range.EndColumn && SortState.ShowRowStripes) {
						CellRange4 cell = new CellRange4(this.Range.FirstRow, this.Range.EndColumn - 1, 1, 1);
						AddHorizontalLines(cell, format.Border, result);
					}
				}
				format = style.GetFormat(TableStyleElementType.FirstHeaderCell);
				if (format != null && format.Border != null) {
					if (scope.FirstColumn == this.Range.FirstColumn && SortState.ShowHeaderRow) {
						CellRange4 cell = new CellRange4(this.Range.FirstRow, this.Range.FirstColumn, 1, 1);
						AddHorizontalLines(cell, format.Border, result);
					}
				}
			}
			// atTotals is computed once, because both the totals style elements and the totals
			// border below depend on it.
			bool atTotals = scope.EndRow == this.Range.EndRow && HasTotalsRow;
			if (atTotals) {
				format = style.GetFormat(TableStyleElementType.TotalRow);
				if (format != null && format.Border != null) {
					CellRange4 totals = new CellRange4(this.Range.EndRow - 1, this.Range.FirstColumn, 1, this.Range.ColumnCount);
					AddHorizontalLines(totals, format.Border, result);
				}
				format = style.GetFormat(TableStyleElementType.LastTotalCell);
				if (format != null && format.Border != null) {
					if (scope.EndColumn == this.Range.EndColumn && SortState.ShowRowStripes) {
						CellRange4 cell = new CellRange4(this.Range.EndRow - 1, this.Range.EndColumn - 1, 1, 1);
						AddHorizontalLines(cell, format.Border, result);
					}
				}
				format = style.GetFormat(TableStyleElementType.FirstTotalCell);
				if (format != null && format.Border != null) {
					if (scope.FirstColumn == this.Range.FirstColumn && SortState.ShowHeaderRow) {
						CellRange4 cell = new CellRange4(this.Range.EndRow - 1, this.Range.FirstColumn, 1, 1);
						AddHorizontalLines(cell, format.Border, result);
					}
				}
			}
			// The outline's top line goes above the table's first row, and its bottom line at
			// EndRow, the row just below the table.
			if (this.borderStyleIndex >= 0) {
				IWorksheetRange cells = Sheet.CellValues as IWorksheetRange;
				if (cells != null) {
					CellFormat3 outline = cells.GetColumnStyle(this.borderStyleIndex);
					if (outline != null && outline.Border != null && (outline.AppliedFlags & StyleParts.Border) == StyleParts.Border) {
						CellBorders borders = outline.Border;
						borders.ApplyDefaults();
						if ((borders.EdgeFlags & BorderEdges.Top) == BorderEdges.Top) {
							CellRange4 top = new CellRange4(this.Range.Row, this.Range.FirstColumn, 1, this.Range.ColumnCount);
							result.SetRegion(top, GetBorderLine(borders.TopBorder));
						}
						if ((borders.EdgeFlags & BorderEdges.Bottom) == BorderEdges.Bottom) {
							CellRange4 bottom = new CellRange4(this.Range.EndRow, this.Range.FirstColumn, 1, this.Range.ColumnCount);
							result.SetRegion(bottom, GetBorderLine(borders.BottomBorder));
						}
					}
				}
			}
			// The totals border puts its top line on the totals row itself, which divides it from
			// the data body above.
			if (this.totalsBorderIndex >= 0 && atTotals) {
				IWorksheetRange cells = Sheet.CellValues as IWorksheetRange;
				if (cells != null) {
					CellFormat3 totalsBorder = cells.GetColumnStyle(this.totalsBorderIndex);
					if (totalsBorder != null && totalsBorder.Border != null && (totalsBorder.AppliedFlags & StyleParts.Border) == StyleParts.Border) {
						CellBorders borders = totalsBorder.Border;
						borders.ApplyDefaults();
						if ((borders.EdgeFlags & BorderEdges.Top) == BorderEdges.Top) {
							CellRange4 top = new CellRange4(this.Range.EndRow - 1, this.Range.FirstColumn, 1, this.Range.ColumnCount);
							result.SetRegion(top, GetBorderLine(borders.TopBorder));
						}
					}
				}
			}
			return result;
		}

		private static void FixSolidFill(CellFormat3 format) {
			// Only fills marked as applied and of the PatternFillStyle kind are checked; gradient
			// or other fill kinds pass through unchanged.
			if (format != null && (format.AppliedFlags & StyleParts.Fill) == StyleParts.Fill) {
				PatternFillStyle fill = format.Fill as PatternFillStyle;
				// An unset pattern of None with a background colour becomes Solid, and the pattern
				// flag is set so later merges keep the choice.
				if (fill != null && (fill.Flags & FillParts.PatterType) != FillParts.PatterType && fill.PatternType == FillPattern.None && fill.Background.Kind != 0) {
					fill.PatternType = FillPattern.Solid;
					fill.Flags |= FillParts.PatterType;
				}
			}
		}

		private void AddStripeFormats( CellRange4 scope, TableStyleDefinition style, bool byColumn, RangeMap3<CellFormat3> target ) {
			// Stripes are counted from the first row or column of the data body, not from scope,
			// so a cell's stripe does not depend on which part of the table is being drawn.
			int position = byColumn ? scope.FirstColumn : scope.FirstRow;
			RangeSet visible = new RangeSet();
			if( byColumn ) {
				// The counted span runs from the data body start to the end of scope;
				// SymmetricExceptWith with the sheet's hidden columns takes hidden ones out of
				// that span, so only visible columns advance the stripe pattern.
				visible.InsertMerge(this.DataBodyRange.FirstColumn, scope.EndColumn - this.DataBodyRange.FirstColumn);
				visible.SymmetricExceptWith( Sheet.HiddenColumns );
			} else {
				visible.InsertMerge(this.DataBodyRange.FirstRow, scope.EndRow - this.DataBodyRange.FirstRow);
				visible.SymmetricExceptWith( Sheet.HiddenRows );
			}
			// Each stripe element has its own width; one stripe cycle, or period, is the two
			// widths added together.
			int firstSize = style.GetSize( byColumn ? TableStyleElementType.FirstColumnStripe : TableStyleElementType.FirstRowStripe );
			int secondSize = style.GetSize( byColumn ? TableStyleElementType.SecondColumnStripe : TableStyleElementType.SecondRowStripe );
			int period = firstSize + secondSize;
			IntervalList firstStripes = new IntervalList();
			IntervalList secondStripes = new IntervalList();
			int offset = 0;
			bool inFirst = false;
			bool started = false;
			int remaining = 0;
			// Spans entirely before scope only add their length to offset; the first span that
			// reaches scope sets the phase within the stripe cycle.
			foreach( IndexSpan span in visible ) {
				if( !started ) {
					if (span.End <= position) {
						offset += span.Length;
						continue;
					}
					if (position < span.Start) {
						position = span.Start;
					} else {
						offset += position - span.Start;
					}
					// Example: widths 1 and 1, data body from row 5, scope from row 8, nothing
					// hidden: offset 3 gives phase 1, so row 8 starts in the second stripe with 1
					// row left.
					int phase = offset % period;
					if (phase < firstSize) {
						inFirst = true;
						remaining = firstSize - phase;
					} else {
						remaining = period - phase;
					}
					started = true;
				} else
					position = span.Start;
				// Each piece runs to the stripe's end or the span's end, whichever comes first.
				// When a stripe is used up, the kind flips and the count restarts from that
				// stripe's width.
				while( position < span.End ) {
					int length = Math.Min( remaining, span.End - position );
					CellRange4 stripe;
					if( byColumn ) {
						stripe = new CellRange4( scope.FirstRow, position, scope.RowCount, length );
					} else {
						stripe = new CellRange4( position, scope.FirstColumn, length, scope.ColumnCount );
					}
					if( inFirst ) {
						firstStripes.AddRegion( stripe );
					} else {
						secondStripes.AddRegion( stripe );
					}
					position += length;
					remaining -= length;
					if (remaining == 0) {
						inFirst = !inFirst;
						remaining = inFirst ? firstSize : secondSize;
					}
				}
			}
			// Both stripe elements are merged over target separately, with their borders removed,
			// like the other element layers.
			CellFormat3 format = style.GetFormat( byColumn ? TableStyleElementType.FirstColumnStripe : TableStyleElementType.FirstRowStripe );
			if (format != null && !firstStripes.IsEmpty) {
				RangeMap3<CellFormat3> part = new RangeMap3<CellFormat3>();
				AddFormatRanges( firstStripes, format, part);
				target.MergeWith( part, MergeFormats );
			}
			format = style.GetFormat( byColumn ? TableStyleElementType.SecondColumnStripe : TableStyleElementType.SecondRowStripe );
			if (format != null && !secondStripes.IsEmpty) {
				RangeMap3<CellFormat3> part = new RangeMap3<CellFormat3>();
				AddFormatRanges( secondStripes, format, part );
				target.MergeWith( part, MergeFormats );
			}
		}

		private static CellFormat3 WithoutBorder( CellFormat3 format ) {
			// The format is cloned before its border is removed, so the style definition's own
			// format stays unchanged; formats without an applied border are returned as is.
			if( format.Border != null && ( format.AppliedFlags & StyleParts.Border ) != 0 ) {
				format = format.Clone();
				format.Border = null;
				format.AppliedFlags &= ~StyleParts.Border;
				format.ResetDefaults();
				return format;
			}
			return format;
		}


		private void AddStripeFormatCodes(CellRange4 scope, TableStyleDefinition aTableStyle, bool byColumn, RunList<string> target) {
			// Same stripe walk as AddStripeFormats, but it records number format codes into a
			// RunList instead of merging full formats.
			int position = byColumn ? scope.FirstColumn : scope.FirstRow;
			RangeSet visible = new RangeSet();
			if (byColumn) {
				visible.InsertMerge(this.DataBodyRange.FirstColumn, scope.EndColumn - this.DataBodyRange.FirstColumn);
				visible.SymmetricExceptWith(Sheet.HiddenColumns);
			} else {
				visible.InsertMerge(this.DataBodyRange.FirstRow, scope.EndRow - this.DataBodyRange.FirstRow);
				visible.SymmetricExceptWith(Sheet.HiddenRows);
			}
			int firstSize = aTableStyle.GetSize( byColumn ? TableStyleElementType.FirstColumnStripe : TableStyleElementType.FirstRowStripe );
			int secondSize = aTableStyle.GetSize( byColumn ? TableStyleElementType.SecondColumnStripe : TableStyleElementType.SecondRowStripe );
			int period = firstSize + secondSize;
			IntervalList firstStripes = new IntervalList();
			IntervalList secondStripes = new IntervalList();
			int offset = 0;
			bool inFirst = false;
			bool started = false;
			int remaining = 0;
			foreach (IndexSpan span in visible) {
				if (!started) {
					if (span.End <= position) {
						offset += span.Length;
						continue;
					}
					if (position < span.Start) {
						position = span.Start;
					} else {
						offset += position - span.Start;
					}
					int phase = offset%period;
					if (phase < firstSize) {
						inFirst = true;
						remaining = firstSize - phase;
					} else {
						remaining = period - phase;
					}
					started = true;
				} else
					position = span.Start;
				while (position < span.End) {
					int length = Math.Min(remaining, span.End - position);
					CellRange4 stripe;
					if (byColumn) {
						stripe = new CellRange4(scope.FirstRow, position, scope.RowCount, length);
					}
					else {
						stripe = new CellRange4(position, scope.FirstColumn, length, scope.ColumnCount);
					}
					if (inFirst) {
						firstStripes.AddRegion(stripe);
					}
					else {
						secondStripes.AddRegion(stripe);
					}
					position += length;
					remaining -= length;
					if (remaining == 0) {
						inFirst = !inFirst;
						remaining = inFirst ? firstSize : secondSize;
					}
				}
			}
			CellFormat3 format = aTableStyle.GetFormat( byColumn ? TableStyleElementType.FirstColumnStripe : TableStyleElementType.FirstRowStripe );
			if (format != null && !firstStripes.IsEmpty) {
				this.AddFormatCodeRanges(firstStripes, format, target );
			}
			format = aTableStyle.GetFormat( byColumn ? TableStyleElementType.SecondColumnStripe : TableStyleElementType.SecondRowStripe );
			if (format != null && !secondStripes.IsEmpty) {
				this.AddFormatCodeRanges(secondStripes, format, target);
			}
		}


		private void AddStripeBorders(CellRange4 scope, TableStyleDefinition style, bool byColumn, bool vertical, RangeMap3<BorderLine2> target) {
			// Unlike the format walk, this aligns stripes with the visible data body range and
			// steps a fixed period in rows or columns; hidden rows and columns inside it are not
			// skipped.
			CellRange4 visible = Sheet.ToVisibleRange( this.DataBodyRange, scope );
			int firstSize = style.GetSize( byColumn ? TableStyleElementType.FirstColumnStripe : TableStyleElementType.FirstRowStripe );
			int secondSize = style.GetSize( byColumn ? TableStyleElementType.SecondColumnStripe : TableStyleElementType.SecondRowStripe );
			int period = firstSize + secondSize;
			if (byColumn) {
				CellFormat3 format = style.GetFormat( TableStyleElementType.FirstColumnStripe );
				int column;
				if (format != null && format.Border != null) {
					// The first stripe that starts at or before scope is found by stepping back by
					// the phase. Example: visible from column 2, period 3, scope from column 7
					// gives 7 - (5 % 3) = 5.
					column = scope.FirstColumn - ( scope.FirstColumn - visible.FirstColumn ) % period;
					while (column < scope.EndColumn) {
						// Stripes ending before scope are skipped, while a stripe that starts
						// before scope and reaches into it is still drawn in full.
						if (column + firstSize > scope.FirstColumn) {
							CellRange4 stripe = new CellRange4( visible.FirstRow, column, visible.RowCount, firstSize );
							if (vertical) {
								AddVerticalLines( stripe, format.Border, target);
							}
							else {
								AddHorizontalLines( stripe, format.Border, target);
							}
						}
						column += period;
					}
				}
				format = style.GetFormat( TableStyleElementType.SecondColumnStripe );
				if (format != null && format.Border != null) {
					// Second stripes start firstSize after each first stripe in the same cycle.
					column = scope.FirstColumn - ( scope.FirstColumn - visible.FirstColumn ) % period + firstSize;
					while (column < scope.EndColumn) {
						if (column + secondSize > scope.FirstColumn) {
							CellRange4 stripe = new CellRange4( visible.FirstRow, column, visible.RowCount, secondSize );
							if (vertical) {
								AddVerticalLines( stripe, format.Border, target);
							}
							else {
								AddHorizontalLines( stripe, format.Border, target);
							}
						}
						column += period;
					}
				}
			} else {
				CellFormat3 format = style.GetFormat( TableStyleElementType.FirstRowStripe );
				int row;
				if (format != null && format.Border != null) {
					row = scope.FirstRow - ( scope.FirstRow - visible.FirstRow ) % period;
					while (row < scope.EndRow) {
						if (row + firstSize > scope.FirstRow) {
							CellRange4 stripe = new CellRange4( row, visible.FirstColumn, firstSize, visible.ColumnCount );
							if (vertical) {
								AddVerticalLines( stripe, format.Border, target);
							}
							else {
								AddHorizontalLines( stripe, format.Border, target);
							}
						}
						row += period;
					}
				}
				format = style.GetFormat( TableStyleElementType.SecondRowStripe );
				if (format != null && format.Border != null) {
					row = scope.FirstRow - ( scope.FirstRow - visible.FirstRow ) % period + firstSize;
					while (row < scope.EndRow) {
						if (row + secondSize > scope.FirstRow) {
							CellRange4 stripe = new CellRange4( row, visible.FirstColumn, secondSize, visible.ColumnCount );
							if (vertical) {
								AddVerticalLines( stripe, format.Border, target);
							}
							else {
								AddHorizontalLines( stripe, format.Border, target);
							}
						}
						row += period;
					}
				}
			}
		}

		private CellFormat3 MergeFormats( CellFormat3 current, CellFormat3 added ) {
			// Two nulls give null, and a null current gives a clone of added, so the stored
			// formats are never changed in place.
			if (current == null) {
				if (added == null) {
					return null;
				}
				return added.Clone();
			}
			CellFormat3 merged = current.Clone();
			// The added format is merged into a clone of the current one, so parts applied in
			// added replace those parts of the current format.
			merged.Merge(added, true);
			return merged;
		}
		
		public void WriteTotalFormula( int columnIndex, TotalsRowFunction function ) {
			// Does nothing when the table has no totals row; the formula goes into the totals row,
			// the table's last row.
			if ( totalsRowCount < 1) {
				return;
			}
			int functionNumber = GetSubtotalFunctionNumber(function);
			if (functionNumber > 0) {
				// Uses the 1xx SUBTOTAL codes, which leave out rows hidden by filtering, with a
				// structured reference to the column. Apostrophes and closing brackets in the name
				// are prefixed with an apostrophe, so "Q]1" becomes [Q']1].
				string formula = "SUBTOTAL(" + functionNumber + ",[" + Columns[columnIndex].Name.Replace("'", "''").Replace("]", "']") + "])";
				CellRange4 tableRange = this.Range;
				CellRange4 cell = new CellRange4( tableRange.EndRow - 1, tableRange.Column + columnIndex, 1, 1 );
				Sheet.SetFormulaRange( new CellRange4[]{ cell }, formula, false, false, default( bool? ) );
			} else {
				// Functions without a SUBTOTAL code use the column's own totals formula text when
				// there is one.
				string formula = Columns[ columnIndex ].TotalsFormulaText;
				if (formula != null) {
					CellRange4 tableRange = this.Range;
					CellRange4 cell = new CellRange4( tableRange.EndRow - 1, tableRange.Column + columnIndex, 1, 1 );
					Sheet.SetFormulaRange( new CellRange4[]{ cell }, formula, false, false, default( bool? ) );
				} else {
					// With neither a function nor formula text, the totals cell is handed to
					// AddRangeRegion, the same call that clears a removed header row.
					Sheet.AddRangeRegion( Range.Row + Range.RowCount - 1, Range.Column + columnIndex, 1, 1, true );
				}
			}
		}
		
		private int GetSubtotalFunctionNumber(TotalsRowFunction function) {
			// Maps each built-in totals function to its SUBTOTAL code; -1 marks the custom and
			// none cases, which WriteTotalFormula handles without SUBTOTAL.
			switch (function) {
			case TotalsRowFunction.sum:
				return 109;
			case TotalsRowFunction.average:
				return 101;
			case TotalsRowFunction.count:
				return 103;
			case TotalsRowFunction.countNums:
				return 102;
			case TotalsRowFunction.min:
				return 105;
			case TotalsRowFunction.max:
				return 104;
			case TotalsRowFunction.stdDev:
				return 107;
			case TotalsRowFunction.var:
				return 110;
			default:
				return -1;
			}
		}
		
		public void RefreshColumns() {
			// Each column re-resolves its own formulas; this method only loops over the columns.
			foreach (TableColumn column in Columns) {
				column.ResolveFormulas();
			}
		}
		
		public void RegisterName() {
			// Registers the table name as a locked defined name that points to the absolute
			// address of the data body, and needs an attached sheet with a calculation engine.
			// OnRangeChanged later rewrites its text when the range moves.
			if (Sheet != null && Sheet.Workbook.CalculationEngine != null) {
				ViewState2 definedName = new ViewState2();
				definedName.Locked = true;
				definedName.Caption = Name;
				definedName.Text = BuildReference().ToAbsoluteAddress(0, 0, null);
				Sheet.Workbook.CalculationEngine.Workbook.Add(definedName);
			}
		}
		
		public void UnregisterName() {
			// Removes the defined name registered under the current Name, if the sheet's workbook
			// has a calculation engine.
			if (Sheet != null) {
				ISheetViewState state = Sheet.Workbook.CalculationEngine;
				if (state != null)
					state.Workbook.RemoveByName(Name);
			}
		}
		
		public TableModel Clone() {
			// MemberwiseClone copies every field, so the fields that hold objects with their own
			// state are replaced below; listeners, tableStyle and the other reference fields stay
			// shared with this table.
			TableModel copy = (TableModel) this.MemberwiseClone();
			copy.Tag = null;
			// columns is set to null before Columns is read on the copy, so the copy's getter
			// creates a new collection owned by the copy, filled with clones of this table's
			// columns.
			copy.columns = null;
			foreach (TableColumn column in Columns) {
				copy.Columns.Add(column.Clone());
			}
			if (sortState != null) {
				copy.sortState = sortState.Clone();
			}
			if (cellFormats != null) {
				// The cell-format child is re-parented to the copy so tree links point at the new
				// table.
				copy.cellFormats = cellFormats.GetService();
				((TreeNode)copy.cellFormats).Parent = copy;
			}
			if (autoFilter != null) {
				copy.autoFilter = autoFilter.GetFilterInfo(copy);
			}
			return copy;
		}
		
		public void AddListener( IPivotListener listener ) {
			if (listener == null)
				return;
			// Listeners are held weakly, so registering one does not keep it alive. The backward
			// scan drops dead entries and returns early when the same listener is already
			// registered.
			for (int index = listeners.Count - 1; index >= 0; index--) {
				WeakReference reference = listeners[index];
				if (reference.IsAlive) {
					if (reference.Target == (object)listener)
						return;
				} else {
					//删除死掉的项目
					listeners.Remove(reference);
				}
			}
			listeners.Add(new WeakReference( listener ));
		}

		public void NotifyListeners() {
			// Walks backward so dead references can be removed while iterating; every live
			// listener gets a Refresh call.
			for (int index = listeners.Count - 1; index >= 0; index--) {
				WeakReference reference = listeners[index];
				if (reference.IsAlive) {
					((IPivotListener)reference.Target).Refresh();
				} else {
					listeners.Remove(reference);
				}
			}
		}

		internal void UpdateColumnName( int aIndex, string aOldColumnName ) {
			// Passes the table name, the column index and the column's previous name to the sheet,
			// which rebinds that column.
			Sheet.BindTableColumn( Name, aIndex, aOldColumnName );
		}
	}
}
