using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Infragistics.Documents.Core;
using Infragistics.Documents.Excel.Filtering;
using Infragistics.Documents.Excel.Sorting;

namespace Infragistics.Documents.Excel
{
	/// <summary>
	/// A table over a region of a worksheet: an optional header row of column names and the data
	/// rows below it. Its cells can't be split by a shift; inserted rows inside it widen it.
	/// </summary>
	public class WorksheetTable : ISortSettingsOwner
	{
		#region Member Variables

		private WorksheetTableCollection _collection;
		private readonly List<WorksheetTableColumn> _columns = new List<WorksheetTableColumn>();
		private Worksheet _worksheet;
		private WorksheetRegionAddress _wholeTableAddress;
		private bool _isHeaderRowVisible;
		private WorksheetTableStyle _style;
		private string _name;

		#endregion // Member Variables

		#region Constructor

		internal WorksheetTable(WorksheetTableCollection collection, Worksheet worksheet, string name, WorksheetRegionAddress address, bool isHeaderRowVisible, WorksheetTableStyle style)
		{
			_collection = collection;
			_worksheet = worksheet;
			_name = name;
			_wholeTableAddress = address;
			_isHeaderRowVisible = isHeaderRowVisible;
			_style = style;
			this.SortSettings = new SortSettings<WorksheetTableColumn>(this, null);

			for (int column = address.FirstColumnIndex; column <= address.LastColumnIndex; column++)
				_columns.Add(new WorksheetTableColumn(this, column - address.FirstColumnIndex));
		}

		/// <summary>A table read from a file: no worksheet until it is added to one, columns added one by one.</summary>
		internal WorksheetTable(string name, uint id, int firstRow, int lastRow, short firstColumn, short lastColumn)
		{
			_name = name;
			this.Id = id;
			_wholeTableAddress = new WorksheetRegionAddress(firstRow, lastRow, firstColumn, lastColumn);
			this.SortSettings = new SortSettings<WorksheetTableColumn>(this, null);
		}

		#endregion // Constructor

		#region Properties

		public string Name { get { return _name; } internal set { _name = value; } }

		/// <summary>The table's name in a file's name attribute, where it differs from its display name.</summary>
		internal string ItemName { get; set; }

		/// <summary>The formats of the table's areas.</summary>
		internal WorksheetTableAreaFormatsCollection<WorksheetTableArea> AreaFormats { get; } = new WorksheetTableAreaFormatsCollection<WorksheetTableArea>();

		/// <summary>The table's id, which the records of its filters name.</summary>
		internal uint Id { get; set; }

		/// <summary>The comment of the table, as Excel's name manager shows it.</summary>
		public string Comment { get; set; }

		/// <summary>Whether the style's formats of odd and even rows alternate.</summary>
		public bool DisplayBandedRows { get; set; } = true;

		/// <summary>Whether the style's formats of odd and even columns alternate.</summary>
		public bool DisplayBandedColumns { get; set; }

		/// <summary>Whether the first column takes the style's format of the first column.</summary>
		public bool DisplayFirstColumnFormatting { get; set; }

		/// <summary>Whether the last column takes the style's format of the last column.</summary>
		public bool DisplayLastColumnFormatting { get; set; }

		/// <summary>Whether the header row shows the filter buttons.</summary>
		public bool IsFilterUIVisible { get; set; } = true;

		/// <summary>Whether the table ends with its totals row.</summary>
		public bool IsTotalsRowVisible { get; set; }

		/// <summary>True once the totals row was shown, so its labels and formulas are kept while it is hidden.</summary>
		internal bool HasTotalsRowEverBeenVisible { get; set; }

		/// <summary>Whether the row for entering a new record is shown below the data (a file's insertRow).</summary>
		internal bool IsInsertRowVisible { get; set; }

		/// <summary>True where the cells below were shifted down to show the insert row (a file's insertRowShift).</summary>
		internal bool WereCellsShiftedToShowInsertRow { get; set; }

		/// <summary>Whether the table is published to a server (a file's published).</summary>
		internal bool Published { get; set; }

		public Worksheet Worksheet { get { return _worksheet; } }

		public IList<WorksheetTableColumn> Columns { get { return _columns.AsReadOnly(); } }

		public bool IsHeaderRowVisible { get { return _isHeaderRowVisible; } internal set { _isHeaderRowVisible = value; } }

		public WorksheetTableStyle Style { get { return _style; } internal set { _style = value; } }

		internal WorksheetRegionAddress WholeTableAddress { get { return _wholeTableAddress; } }

		public WorksheetRegion WholeTableRegion { get { return _worksheet.GetCachedRegion(_wholeTableAddress); } }

		/// <summary>The region the table's filters work on: the whole table, its header row included.</summary>
		internal WorksheetRegion FilterRegion { get { return this.WholeTableRegion; } }

		/// <summary>The header row; null where the table shows none.</summary>
		public WorksheetRegion HeaderRowRegion
		{
			get
			{
				if (_isHeaderRowVisible == false)
					return null;

				return _worksheet.GetCachedRegion(_wholeTableAddress.FirstRowIndex, _wholeTableAddress.FirstColumnIndex, _wholeTableAddress.FirstRowIndex, _wholeTableAddress.LastColumnIndex);
			}
		}

		/// <summary>The rows of data, below any header row.</summary>
		public WorksheetRegion DataAreaRegion
		{
			get
			{
				int firstRow = _wholeTableAddress.FirstRowIndex + (_isHeaderRowVisible ? 1 : 0);
				return _worksheet.GetCachedRegion(Math.Min(firstRow, _wholeTableAddress.LastRowIndex), _wholeTableAddress.FirstColumnIndex, _wholeTableAddress.LastRowIndex, _wholeTableAddress.LastColumnIndex);
			}
		}

		/// <summary>The sort of the table's data rows by its columns.</summary>
		public SortSettings<WorksheetTableColumn> SortSettings { get; private set; }

		/// <summary>The rows a sort works on with the header row: the table without its totals row.</summary>
		internal WorksheetRegion SortAndHeadersRegion
		{
			get
			{
				int lastRow = _wholeTableAddress.LastRowIndex - (this.IsTotalsRowVisible ? 1 : 0);
				return _worksheet.GetCachedRegion(_wholeTableAddress.FirstRowIndex, _wholeTableAddress.FirstColumnIndex, Math.Max(lastRow, _wholeTableAddress.FirstRowIndex), _wholeTableAddress.LastColumnIndex);
			}
		}

		Workbook IWorkbookProvider.Workbook { get { return _worksheet != null ? _worksheet.Workbook : null; } }

		CultureInfo ISortSettingsOwner.Culture { get { return _worksheet != null && _worksheet.Workbook != null ? _worksheet.Workbook.CultureResolved : null; } }

		/// <summary>The data rows a sort orders: below the header row, above the totals row; null off a worksheet or without data rows.</summary>
		WorksheetRegion ISortSettingsOwner.SortRegion
		{
			get
			{
				if (_worksheet == null)
					return null;

				int firstRow = _wholeTableAddress.FirstRowIndex + (_isHeaderRowVisible ? 1 : 0);
				int lastRow = _wholeTableAddress.LastRowIndex - (this.IsTotalsRowVisible ? 1 : 0);
				return firstRow > lastRow ? null : _worksheet.GetCachedRegion(firstRow, _wholeTableAddress.FirstColumnIndex, lastRow, _wholeTableAddress.LastColumnIndex);
			}
		}

		void ISortSettingsOwner.OnSortSettingsModified()
		{
			if (_worksheet != null && _worksheet.Workbook != null && _worksheet.Workbook.IsLoading == false)
				this.SortSettings.ReapplySortConditionsToCells();
		}

		/// <summary>A table grows with rows and columns inserted inside it, so a shift may resize it.</summary>
		internal bool IsResizing { get { return true; } }

		#endregion // Properties

		#region Methods

		/// <summary>Adds the next column of a table being read, with the id the file gives it.</summary>
		internal WorksheetTableColumn InsertColumn(uint id)
		{
			WorksheetTableColumn column = new WorksheetTableColumn(this, _columns.Count);
			column.Id = id;
			_columns.Add(column);
			return column;
		}

		/// <summary>The whole table's area takes borders only; the other areas any setting of a differential format.</summary>
		internal static bool CanAreaFormatValueBeSet(WorksheetTableArea area, CellFormatValue value)
		{
			return area != WorksheetTableArea.WholeTable || WorksheetCellFormatData.GetAssociatedFormatOption(value) == WorksheetCellFormatOptions.ApplyBorderFormatting;
		}

		internal bool Contains(int rowIndex, short columnIndex)
		{
			return _worksheet != null && _wholeTableAddress.Contains(rowIndex, columnIndex);
		}

		/// <summary>Gives the cell the format of the table style's area it is in.</summary>
		internal void ApplyStyleAreaFormatsToCell(int rowIndex, short columnIndex, WorksheetCellFormatProxy proxy)
		{
			if (_style == null || this.Contains(rowIndex, columnIndex) == false)
				return;

			bool isHeader = _isHeaderRowVisible && rowIndex == _wholeTableAddress.FirstRowIndex;
			WorksheetCellFormatData areaFormat = _style.GetAreaFormat(isHeader);
			if (areaFormat == null)
				return;

			foreach (CellFormatValue value in new[] { CellFormatValue.Fill, CellFormatValue.TopBorderStyle, CellFormatValue.BottomBorderStyle })
			{
				object areaValue = areaFormat.GetValue(value);
				if (WorksheetCellFormatData.IsValueDefault(value, proxy.Element.GetValue(value)) && WorksheetCellFormatData.IsValueDefault(value, areaValue) == false)
					proxy.SetValue(value, areaValue);
			}
		}

		/// <summary>
		/// A table whose cells are all about to be deleted leaves the worksheet; true where it did.
		/// A table partly on deleted cells keeps the cells that stay.
		/// </summary>
		internal bool OnBeforeShift(CellShiftOperation shiftOperation, WorksheetRegionAddress deletedRegionAddress)
		{
			if (deletedRegionAddress.Contains(_wholeTableAddress))
			{
				_collection.RemoveInternal(this);
				return true;
			}

			return false;
		}

		/// <summary>Moves and resizes the table with a shift of cells.</summary>
		internal ShiftAddressResult ShiftTable(CellShiftOperation shiftOperation, ICellShiftOperationOverride operationOverride, bool canResize)
		{
			if (_worksheet != shiftOperation.Worksheet)
				return ShiftAddressResult.NoShiftResult;

			WorksheetRegionAddress address = _wholeTableAddress;
			ShiftAddressResult result = shiftOperation.ShiftRegionAddress(ref address, canResize == false);
			if (result.DidShift == false)
				return result;

			if (result.IsDeleted)
			{
				_collection.RemoveInternal(this);
				return result;
			}

			_wholeTableAddress = address;
			this.SyncColumns();
			return result;
		}

		private void SyncColumns()
		{
			int count = _wholeTableAddress.Width;
			while (_columns.Count > count)
				_columns.RemoveAt(_columns.Count - 1);
			while (_columns.Count < count)
				_columns.Add(new WorksheetTableColumn(this, _columns.Count));
		}

		/// <summary>
		/// The table's worksheet left the workbook. Table names are looked up through the
		/// workbook's worksheets, so the name is free again without more to do.
		/// </summary>
		internal void OnRemovedFromWorkbook(Workbook workbook)
		{
		}

		internal void OnAddedToWorksheet(WorksheetTableCollection collection, Worksheet worksheet)
		{
			_collection = collection;
			_worksheet = worksheet;
		}

		internal void OnRemovedFromWorksheet()
		{
			_worksheet = null;
		}

		public override string ToString()
		{
			return _name;
		}

		#endregion // Methods
	}

	/// <summary>A column of a table.</summary>
	public class WorksheetTableColumn : IFilterable, ISortable
	{
		private readonly WorksheetTable _table;
		private readonly int _index;
		private int _suspendCount;
		private Filter _filter;

		/// <summary>The filter of the column's data; null where it has none.</summary>
		public Filter Filter
		{
			get { return _filter; }
			internal set
			{
				_filter = value;
				if (value != null)
					value.SetOwner(this);
				this.OnFilterModified();
			}
		}

		Worksheet IWorksheetProvider.Worksheet { get { return _table.Worksheet; } }

		short IFilterable.ColumnIndex { get { return (short)(_table.WholeTableAddress.FirstColumnIndex + _index); } }

		/// <summary>The rows of the table's data, below its header row.</summary>
		public void GetDataAreaRowIndexes(out int dataAreaTopRowIndex, out int dataAreaBottomRowIndex)
		{
			WorksheetRegionAddress address = _table.WholeTableAddress;
			dataAreaTopRowIndex = address.FirstRowIndex + (_table.IsHeaderRowVisible ? 1 : 0);
			dataAreaBottomRowIndex = address.LastRowIndex;
		}

		/// <summary>Hides the data rows that a filter of the table's columns does not keep.</summary>
		public void OnFilterModified()
		{
			Worksheet worksheet = _table.Worksheet;
			if (worksheet == null || worksheet.Workbook == null || worksheet.Workbook.IsLoading)
				return;

			List<IFilterable> filters = new List<IFilterable>();
			foreach (WorksheetTableColumn column in _table.Columns)
			{
				if (column.Filter != null)
					filters.Add(column);
			}

			int top, bottom;
			this.GetDataAreaRowIndexes(out top, out bottom);
			worksheet.ReapplyFilters(top, bottom, filters);
		}

		internal WorksheetTableColumn(WorksheetTable table, int index)
		{
			_table = table;
			_index = index;
			this.Id = (uint)(index + 1);
		}

		public WorksheetTable Table { get { return _table; } }

		public int Index { get { return _index; } }

		/// <summary>The name a loaded file gives the column, for a table without a header row.</summary>
		internal string NameInternal { get; set; }

		/// <summary>The column's cells a sort of the table orders: its data rows.</summary>
		internal WorksheetRegion SortRegion
		{
			get
			{
				WorksheetRegion rows = ((ISortSettingsOwner)_table).SortRegion;
				return rows == null ? null : _table.Worksheet.GetCachedRegion(rows.FirstRow, rows.FirstColumn + _index, rows.LastRow, rows.FirstColumn + _index);
			}
		}

		/// <summary>The formats of the column's areas.</summary>
		internal WorksheetTableAreaFormatsCollection<WorksheetTableColumnArea> AreaFormats { get; } = new WorksheetTableAreaFormatsCollection<WorksheetTableColumnArea>();

		/// <summary>A column's area takes any setting of a differential format.</summary>
		internal static bool CanAreaFormatValueBeSet(WorksheetTableColumnArea area, CellFormatValue value)
		{
			return true;
		}

		/// <summary>The id of the column among the table's columns, as a file numbers them.</summary>
		internal uint Id { get; set; }

		/// <summary>The text the totals row shows for the column where it has no formula.</summary>
		public string TotalLabel { get; set; }

		/// <summary>The formula the totals row calculates for the column; null for none.</summary>
		public Formula TotalFormula { get; set; }

		/// <summary>The formula every data cell of the column calculates; null for none.</summary>
		public Formula ColumnFormula { get; private set; }

		/// <summary>Sets the column's formula; with applyToCells it is also put in the column's data cells.</summary>
		internal void SetColumnFormula(Formula formula, bool applyToCells)
		{
			this.ColumnFormula = formula;
			if (applyToCells && formula != null)
			{
				WorksheetRegion dataArea = _table.DataAreaRegion;
				if (dataArea != null)
					formula.ApplyTo(_table.Worksheet.GetCachedRegion(dataArea.FirstRow, dataArea.FirstColumn + _index, dataArea.LastRow, dataArea.FirstColumn + _index));
			}
		}

		/// <summary>
		/// The column's name: the text of its header cell, else the name the file gave it, or
		/// "Column" and its number.
		/// </summary>
		public string Name
		{
			get
			{
				if (_table.IsHeaderRowVisible && _table.Worksheet != null)
				{
					WorksheetRegionAddress address = _table.WholeTableAddress;
					WorksheetRow row = _table.Worksheet.Rows.GetIfCreated(address.FirstRowIndex);
					object value = row != null ? row.GetCellValue(address.FirstColumnIndex + _index) : null;
					if (value != null)
						return value.ToString();
				}
				return this.NameInternal ?? "Column" + (_index + 1).ToString(CultureInfo.InvariantCulture);
			}
			internal set { this.NameInternal = value; }
		}

		/// <summary>True while changes of the column's cells are not taken over into its formula.</summary>
		internal bool AreCellValueSynchronizationsSuspended { get { return _suspendCount > 0; } }

		internal void SuspendCellValueSynchronizations()
		{
			_suspendCount++;
		}

		internal void ResumeCellValueSynchronizations()
		{
			if (_suspendCount > 0)
				_suspendCount--;
		}
	}

	/// <summary>The tables of a worksheet.</summary>
	public class WorksheetTableCollection : IEnumerable<WorksheetTable>
	{
		private readonly Worksheet _worksheet;
		private readonly List<WorksheetTable> _tables = new List<WorksheetTable>();

		internal WorksheetTableCollection(Worksheet worksheet)
		{
			_worksheet = worksheet;
		}

		public int Count { get { return _tables.Count; } }

		public WorksheetTable this[int index] { get { return _tables[index]; } }

		/// <summary>
		/// Makes a table over the region. Without headers in the region, a header row is taken
		/// above it. A source table gives the new one its column names.
		/// </summary>
		internal WorksheetTable Add(WorksheetRegion region, bool tableHasHeaders, WorksheetTableStyle style, WorksheetTable source, bool keepSourceFormatting)
		{
			if (region == null)
				throw new ArgumentNullException("region");

			WorksheetRegionAddress address = region.Address;
			if (tableHasHeaders == false)
			{
				if (address.FirstRowIndex == 0)
					throw new ArgumentException(Utilities.GetString("LE_ArgumentException_NoRoomForTableHeader"), "region");

				address = address.WithFirstRowIndex(address.FirstRowIndex - 1);
			}

			foreach (WorksheetTable table in _tables)
			{
				if (table.WholeTableAddress.IntersectsWith(address))
					throw new InvalidOperationException(Utilities.GetString("LE_InvalidOperationException_TablesOverlap"));
			}

			WorksheetTable newTable = new WorksheetTable(this, _worksheet, this.GetNewTableName(), address, true, style);
			if (_worksheet.Workbook != null)
				newTable.Id = _worksheet.Workbook.NextTableId++;
			if (tableHasHeaders == false)
			{
				WorksheetRow headerRow = _worksheet.Rows[address.FirstRowIndex];
				for (int i = 0; i < address.Width; i++)
				{
					string name = source != null && i < source.Columns.Count ? source.Columns[i].Name : newTable.Columns[i].Name;
					headerRow.SetCellValue(address.FirstColumnIndex + i, name);
				}
			}

			_tables.Add(newTable);
			return newTable;
		}

		// "Table1", "Table2"...: the first number no table of the workbook has.
		private string GetNewTableName()
		{
			Workbook workbook = _worksheet.Workbook;
			for (int number = 1; ; number++)
			{
				string name = "Table" + number.ToString(CultureInfo.InvariantCulture);
				bool exists = false;
				if (workbook != null)
				{
					foreach (Worksheet worksheet in workbook.Worksheets)
					{
						foreach (WorksheetTable table in worksheet.Tables)
							exists |= string.Equals(table.Name, name, StringComparison.OrdinalIgnoreCase);
					}
				}
				if (exists == false)
					return name;
			}
		}

		/// <summary>The table of the id; null where the worksheet has none.</summary>
		internal WorksheetTable GetTableById(uint id)
		{
			return _tables.Find(table => table.Id == id);
		}

		/// <summary>Adds a table read from a file.</summary>
		internal void InternalAdd(WorksheetTable table)
		{
			table.OnAddedToWorksheet(this, _worksheet);
			_tables.Add(table);
		}

		internal void RemoveInternal(WorksheetTable table)
		{
			if (_tables.Remove(table))
				table.OnRemovedFromWorksheet();
		}

		internal bool IsCellInTable(int rowIndex, int columnIndex)
		{
			foreach (WorksheetTable table in _tables)
			{
				if (table.Contains(rowIndex, (short)columnIndex))
					return true;
			}
			return false;
		}

		public IEnumerator<WorksheetTable> GetEnumerator()
		{
			return _tables.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
	}

	/// <summary>The look of a table: the formats of its areas (header row, stripes, the whole table...).</summary>
	public class WorksheetTableStyle
	{
		private readonly string _name;
		private readonly bool _isCustom;
		private readonly WorksheetTableAreaFormatsCollection<WorksheetTableStyleArea> _areaFormats = new WorksheetTableAreaFormatsCollection<WorksheetTableStyleArea>();

		internal WorksheetTableStyle(string name, bool isCustom)
		{
			_name = name;
			_isCustom = isCustom;
			this.RowStripeHeight = 1;
			this.AlternateRowStripeHeight = 1;
			this.ColumnStripeWidth = 1;
			this.AlternateColumnStripeWidth = 1;
		}

		internal WorksheetTableStyle(string name, bool isCustom, WorksheetCellFormatData headerRowFormat, WorksheetCellFormatData wholeTableFormat)
			: this(name, isCustom)
		{
			_areaFormats.SetFormat(WorksheetTableStyleArea.HeaderRow, headerRowFormat);
			_areaFormats.SetFormat(WorksheetTableStyleArea.WholeTable, wholeTableFormat);
		}

		public string Name { get { return _name; } }

		/// <summary>True for a style of the workbook; false for one Excel has built in.</summary>
		public bool IsCustom { get { return _isCustom; } }

		/// <summary>The formats of the style's areas.</summary>
		internal WorksheetTableAreaFormatsCollection<WorksheetTableStyleArea> AreaFormats { get { return _areaFormats; } }

		/// <summary>How many rows a row stripe spans.</summary>
		public int RowStripeHeight { get; set; }

		public int AlternateRowStripeHeight { get; set; }

		/// <summary>How many columns a column stripe spans.</summary>
		public int ColumnStripeWidth { get; set; }

		public int AlternateColumnStripeWidth { get; set; }

		/// <summary>The rows or columns a stripe area spans; null for the other areas.</summary>
		internal uint? GetAreaSize(WorksheetTableStyleArea area)
		{
			switch (area)
			{
				case WorksheetTableStyleArea.RowStripe: return (uint)this.RowStripeHeight;
				case WorksheetTableStyleArea.AlternateRowStripe: return (uint)this.AlternateRowStripeHeight;
				case WorksheetTableStyleArea.ColumnStripe: return (uint)this.ColumnStripeWidth;
				case WorksheetTableStyleArea.AlternateColumnStripe: return (uint)this.AlternateColumnStripeWidth;
				default: return null;
			}
		}

		/// <summary>
		/// True for the settings a table style's area can have: the font's style, colour, underline
		/// and strikeout, the fill and the borders; not the font's name or size, the number format,
		/// the alignment or the protection.
		/// </summary>
		internal static bool CanAreaFormatValueBeSet(CellFormatValue value)
		{
			switch (value)
			{
				case CellFormatValue.FontBold:
				case CellFormatValue.FontItalic:
				case CellFormatValue.FontStrikeout:
				case CellFormatValue.FontUnderlineStyle:
				case CellFormatValue.FontColorInfo:
				case CellFormatValue.Fill:
					return true;
				default:
					return WorksheetCellFormatData.GetAssociatedFormatOption(value) == WorksheetCellFormatOptions.ApplyBorderFormatting;
			}
		}

		internal WorksheetCellFormatData GetAreaFormat(bool isHeaderRow)
		{
			WorksheetCellFormatData header = isHeaderRow ? _areaFormats.GetFormat(WorksheetTableStyleArea.HeaderRow) : null;
			return header ?? _areaFormats.GetFormat(WorksheetTableStyleArea.WholeTable);
		}

		/// <summary>A custom copy of the style under the name; the formats are copied where asked, else left empty.</summary>
		internal WorksheetTableStyle Clone(string name, bool keepSourceFormatting)
		{
			WorksheetTableStyle clone = new WorksheetTableStyle(name, true);
			if (keepSourceFormatting)
			{
				foreach (KeyValuePair<WorksheetTableStyleArea, WorksheetCellFormatData> pair in _areaFormats)
					clone._areaFormats.SetFormat(pair.Key, pair.Value.CloneInternal());
				clone.RowStripeHeight = this.RowStripeHeight;
				clone.AlternateRowStripeHeight = this.AlternateRowStripeHeight;
				clone.ColumnStripeWidth = this.ColumnStripeWidth;
				clone.AlternateColumnStripeWidth = this.AlternateColumnStripeWidth;
			}
			return clone;
		}

		public override string ToString()
		{
			return _name;
		}
	}

	/// <summary>The areas of a table that can have their own format.</summary>
	internal enum WorksheetTableArea
	{
		WholeTable,
		DataArea,
		HeaderRow,
		TotalsRow,
	}

	/// <summary>The areas of a table column that can have their own format.</summary>
	internal enum WorksheetTableColumnArea
	{
		DataArea,
		HeaderCell,
		TotalCell,
	}

	/// <summary>The formats of the areas of a table, a table column or a table style, by area.</summary>
	internal sealed class WorksheetTableAreaFormatsCollection<TArea> : IEnumerable<KeyValuePair<TArea, WorksheetCellFormatData>>
	{
		private readonly SortedDictionary<TArea, WorksheetCellFormatData> _formats = new SortedDictionary<TArea, WorksheetCellFormatData>();

		/// <summary>The area's format; null where it has none.</summary>
		internal WorksheetCellFormatData GetFormat(TArea area)
		{
			WorksheetCellFormatData format;
			return _formats.TryGetValue(area, out format) ? format : null;
		}

		internal void SetFormat(TArea area, WorksheetCellFormatData format)
		{
			if (format == null)
				_formats.Remove(area);
			else
				_formats[area] = format;
		}

		/// <summary>The area's format to be changed, made (a differential format of the workbook) where it has none.</summary>
		internal WorksheetCellFormatData GetFormatProxy(Workbook workbook, TArea area)
		{
			WorksheetCellFormatData format = this.GetFormat(area);
			if (format == null)
			{
				format = new WorksheetCellFormatData(workbook, WorksheetCellFormatType.DifferentialFormat);
				_formats[area] = format;
			}
			return format;
		}

		public IEnumerator<KeyValuePair<TArea, WorksheetCellFormatData>> GetEnumerator()
		{
			return _formats.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
	}

	/// <summary>The table styles a workbook defines itself.</summary>
	public class CustomTableStyleCollection : IEnumerable<WorksheetTableStyle>
	{
		private readonly Workbook _workbook;
		private readonly List<WorksheetTableStyle> _styles = new List<WorksheetTableStyle>();

		internal CustomTableStyleCollection(Workbook workbook)
		{
			_workbook = workbook;
		}

		/// <summary>The style of the name, ignoring case; null where there is none.</summary>
		public WorksheetTableStyle this[string name]
		{
			get
			{
				foreach (WorksheetTableStyle style in _styles)
				{
					if (StringUtilities.StringCompare(style.Name, name, _workbook.CultureResolved, CompareOptions.IgnoreCase) == 0)
						return style;
				}
				return null;
			}
		}

		public void Add(WorksheetTableStyle style)
		{
			if (style == null)
				throw new ArgumentNullException("style");

			if (this[style.Name] != null)
				throw new ArgumentException(Utilities.GetString("LE_ArgumentException_TableStyleNameAlreadyExists", style.Name), "style");

			_styles.Add(style);
		}

		public int Count { get { return _styles.Count; } }

		public IEnumerator<WorksheetTableStyle> GetEnumerator()
		{
			return _styles.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
	}
}
