using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.SharpCells.Implementation.ExternalData;

namespace GrapeCity.SharpCells.Implementation
{
	/// <summary>
	/// The data of a worksheet: its cells by row and column, row and column settings, merged
	/// areas, hyperlinks, drawing objects, page breaks, conditional formats and protection.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class WorksheetData : SheetData
	{
		private readonly SortedList<int, SortedList<int, Cell>> rows = new SortedList<int, SortedList<int, Cell>>();
		private MsoDrawingContainer msoDrawingContainer;

		public WorksheetData(WorkbookData workbook, int index, string name) : base(workbook)
		{
			this.index = index;
			this.type = SheetType.Worksheet;
			this.Name = name;
			this.codeName = name;
		}

		#region Cells

		/// <summary>The rows that hold cells, each a list of its cells by column.</summary>
		internal IList<SortedList<int, Cell>> InternalRows
		{
			get { return rows.Values; }
		}

		/// <summary>The cells of a row by column, or null when the row has none.</summary>
		internal SortedList<int, Cell> GetRow(int row)
		{
			SortedList<int, Cell> result;
			return rows.TryGetValue(row, out result) ? result : null;
		}

		/// <summary>The cell at a place, created when there is none yet.</summary>
		public Cell GetCell(int row, int column)
		{
			return GetCell(row, column, true);
		}

		/// <summary>The cell at a place; without create, null when there is none.</summary>
		public Cell GetCell(int row, int column, bool create)
		{
			SortedList<int, Cell> cells;
			if (!rows.TryGetValue(row, out cells))
			{
				if (!create)
					return null;
				cells = new SortedList<int, Cell>();
				rows.Add(row, cells);
			}
			Cell cell;
			if (!cells.TryGetValue(column, out cell))
			{
				if (!create)
					return null;
				cell = new Cell(this, row, column);
				cells.Add(column, cell);
			}
			return cell;
		}

		/// <summary>
		/// The cells of a block row by row; with create every cell of the block, without it only
		/// the cells there are.
		/// </summary>
		internal IEnumerable<Cell> GetCells(int row, int height, int column, int width, bool create)
		{
			List<Cell> result = new List<Cell>();
			if (create)
			{
				for (int i = row; i < row + height; i++)
					for (int j = column; j < column + width; j++)
						result.Add(GetCell(i, j, true));
				return result;
			}
			foreach (KeyValuePair<int, SortedList<int, Cell>> r in rows)
			{
				if (r.Key < row || r.Key >= row + height)
					continue;
				foreach (KeyValuePair<int, Cell> c in r.Value)
				{
					if (c.Key >= column && c.Key < column + width)
						result.Add(c.Value);
				}
			}
			return result;
		}

		/// <summary>Gives the cells that use a removed number format the General format.</summary>
		internal void DeleteNumberFormat(int numberFormatIndex)
		{
			foreach (SortedList<int, Cell> cells in rows.Values)
			{
				foreach (Cell cell in cells.Values)
				{
					if (cell.CellXf.NumberFormat.Index == numberFormatIndex)
						cell.CellXf.NumberFormat = Workbook.NumberFormatTable[0];
				}
			}
		}

		#endregion

		#region Rows and columns

		internal RowInfoCollection RowInfos { get; } = new RowInfoCollection();

		internal ColumnInfoCollection ColumnInfos { get; } = new ColumnInfoCollection();

		internal WsBoolData WsBoolData { get; } = new WsBoolData();

		/// <summary>Manual page breaks before rows (HPageBreak) and columns (VPageBreak).</summary>
		internal ArrayList HPageBreaks { get; } = new ArrayList();

		internal ArrayList VPageBreaks { get; } = new ArrayList();

		#endregion

		#region Areas, links and drawings

		/// <summary>The merged areas by their first cell.</summary>
		internal Dictionary<CellAddress, AreaAddress> MergedAreas { get; } = new Dictionary<CellAddress, AreaAddress>();

		/// <summary>The hyperlinks (Hyperlink) of the sheet.</summary>
		internal IList Hyperlinks { get; } = new ArrayList();

		/// <summary>The drawing objects (Shape) of the sheet.</summary>
		internal ArrayList Shapes { get; } = new ArrayList();

		internal MsoDrawingContainer MsoDrawingContainer
		{
			get
			{
				if (msoDrawingContainer == null)
					msoDrawingContainer = new MsoDrawingContainer();
				return msoDrawingContainer;
			}
		}

		/// <summary>The conditional formats (FormatConditions) of the sheet.</summary>
		internal ArrayList FormatConditions { get; } = new ArrayList();

		#endregion

		#region Protection

		/// <summary>Whether the sheet is protected.</summary>
		public bool Protected { get; set; }

		internal bool ProtectScenarios { get; private set; }

		/// <summary>Protection of the user interface only, so that code may still change the sheet.</summary>
		internal bool ProtectionMode { get; private set; }

		internal Protection Protection { get; private set; } = new Protection(false, false, false, false, false, false, false, false, false, false, false);

		/// <summary>
		/// Protects the sheet with what it protects and what it still allows, in the order of a
		/// worksheet's Protect method; a null password keeps the password the sheet has.
		/// </summary>
		internal void SetProtection(string password, bool drawingObjects, bool contents, bool scenarios, bool userInterfaceOnly,
			bool allowFormattingCells, bool allowFormattingColumns, bool allowFormattingRows, bool allowInsertingColumns,
			bool allowInsertingRows, bool allowInsertingHyperlinks, bool allowDeletingColumns, bool allowDeletingRows,
			bool allowSorting, bool allowFiltering, bool allowUsingPivotTables)
		{
			if (password != null)
				passwordHash = password.Length == 0 ? (ushort)0 : Hash(password);
			protectDrawingObjects = drawingObjects;
			protectContents = contents;
			ProtectScenarios = scenarios;
			ProtectionMode = userInterfaceOnly;
			Protection = new Protection(allowFormattingCells, allowFormattingColumns, allowFormattingRows, allowInsertingColumns,
				allowInsertingRows, allowInsertingHyperlinks, allowDeletingColumns, allowDeletingRows, allowSorting, allowFiltering,
				allowUsingPivotTables);
			Protected = contents || drawingObjects || scenarios;
		}

		#endregion

		#region Insert and delete

		/// <summary>
		/// Inserts a block, moving the cells beside it down or right by its size, together with
		/// row or column settings (for whole rows or columns), merged areas, hyperlinks and the
		/// references of formulas and names. With copyOrigin the new cells take the formats of the
		/// cells before them; with skipShift only the references follow.
		/// </summary>
		internal void Insert(CellReference block, ShiftDirection shift, bool copyOrigin, bool skipShift)
		{
			if (shift != ShiftDirection.Down && shift != ShiftDirection.Right)
				throw new ArgumentOutOfRangeException(nameof(shift));
			if (!skipShift)
			{
				Move(block, shift, Size(block, shift));
				if (copyOrigin)
					CopyOriginFormats(block, shift);
			}
			UpdateReferences(block, shift, true);
		}

		/// <summary>
		/// Deletes a block: its cells go, and the cells beside it move up or left by its size.
		/// </summary>
		internal void Delete(CellReference block, ShiftDirection shift)
		{
			if (shift != ShiftDirection.Up && shift != ShiftDirection.Left)
				throw new ArgumentOutOfRangeException(nameof(shift));
			int r1 = block.Cell1.Row.Index, r2 = block.Cell2.Row.Index, c1 = block.Cell1.Col.Index, c2 = block.Cell2.Col.Index;
			foreach (Cell cell in GetCells(r1, r2 - r1 + 1, c1, c2 - c1 + 1, false))
				GetRow(cell.Row).Remove(cell.Column);
			Move(block, shift, -Size(block, shift));
			UpdateReferences(block, shift, false);
		}

		private static int Size(CellReference block, ShiftDirection shift)
		{
			return shift == ShiftDirection.Down || shift == ShiftDirection.Up
				? block.Cell2.Row.Index - block.Cell1.Row.Index + 1
				: block.Cell2.Col.Index - block.Cell1.Col.Index + 1;
		}

		/// <summary>
		/// Moves the cells below (down, up) or to the right (right, left) of the block's first
		/// row or column, within the block's columns or rows, by count rows or columns.
		/// </summary>
		private void Move(CellReference block, ShiftDirection shift, int count)
		{
			bool vertical = shift == ShiftDirection.Down || shift == ShiftDirection.Up;
			int r1 = block.Cell1.Row.Index, r2 = block.Cell2.Row.Index, c1 = block.Cell1.Col.Index, c2 = block.Cell2.Col.Index;
			int from = vertical ? (count > 0 ? r1 : r2 + 1) : (count > 0 ? c1 : c2 + 1);
			List<Cell> moved = new List<Cell>();
			foreach (SortedList<int, Cell> cells in rows.Values)
			{
				foreach (Cell cell in cells.Values)
				{
					if (vertical ? cell.Row >= from && cell.Column >= c1 && cell.Column <= c2
						: cell.Column >= from && cell.Row >= r1 && cell.Row <= r2)
						moved.Add(cell);
				}
			}
			foreach (Cell cell in moved)
				GetRow(cell.Row).Remove(cell.Column);
			foreach (Cell cell in moved)
			{
				int row = vertical ? cell.Row + count : cell.Row;
				int column = vertical ? cell.Column : cell.Column + count;
				cell.MoveTo(row, column);
				SortedList<int, Cell> cells;
				if (!rows.TryGetValue(row, out cells))
				{
					cells = new SortedList<int, Cell>();
					rows.Add(row, cells);
				}
				cells[column] = cell;
			}
			foreach (int empty in new List<int>(rows.Keys))
			{
				if (rows[empty].Count == 0)
					rows.Remove(empty);
			}
			bool wholeRows = c1 == 0 && c2 >= WorksheetLimits.MaxColumnNumber;
			bool wholeColumns = r1 == 0 && r2 >= WorksheetLimits.MaxRowNumber;
			if (vertical && wholeRows)
				RowInfos.Shift(from, count);
			if (!vertical && wholeColumns)
				ColumnInfos.Shift(from, count);
			MoveMergedAreas(vertical, from, count, vertical ? c1 : r1, vertical ? c2 : r2);
		}

		private void MoveMergedAreas(bool vertical, int from, int count, int first, int last)
		{
			List<KeyValuePair<CellAddress, AreaAddress>> moved = new List<KeyValuePair<CellAddress, AreaAddress>>();
			foreach (KeyValuePair<CellAddress, AreaAddress> merged in MergedAreas)
			{
				AreaAddress area = merged.Value;
				bool inside = vertical ? area.FirstColumn >= first && area.LastColumn <= last && area.FirstRow >= from
					: area.FirstRow >= first && area.LastRow <= last && area.FirstColumn >= from;
				if (inside)
					moved.Add(merged);
			}
			foreach (KeyValuePair<CellAddress, AreaAddress> merged in moved)
				MergedAreas.Remove(merged.Key);
			foreach (KeyValuePair<CellAddress, AreaAddress> merged in moved)
			{
				AreaAddress area = merged.Value;
				AreaAddress shifted = vertical
					? new AreaAddress(area.FirstRow + count, area.LastRow + count, area.FirstColumn, area.LastColumn)
					: new AreaAddress(area.FirstRow, area.LastRow, area.FirstColumn + count, area.LastColumn + count);
				MergedAreas[new CellAddress(shifted.FirstRow, shifted.FirstColumn)] = shifted;
			}
		}

		private void CopyOriginFormats(CellReference block, ShiftDirection shift)
		{
			int r1 = block.Cell1.Row.Index, r2 = block.Cell2.Row.Index, c1 = block.Cell1.Col.Index, c2 = block.Cell2.Col.Index;
			for (int i = r1; i <= r2; i++)
			{
				for (int j = c1; j <= c2; j++)
				{
					Cell origin = shift == ShiftDirection.Down ? (r1 > 0 ? GetCell(r1 - 1, j, false) : null)
						: (c1 > 0 ? GetCell(i, c1 - 1, false) : null);
					if (origin != null)
						GetCell(i, j).CopyFormat(origin);
				}
			}
		}

		/// <summary>
		/// The formulas of every sheet, the names and the hyperlink anchors follow the moved cells.
		/// </summary>
		private void UpdateReferences(CellReference block, ShiftDirection shift, bool inserted)
		{
			foreach (WorksheetData sheet in Workbook.Worksheets)
			{
				foreach (SortedList<int, Cell> cells in sheet.rows.Values)
				{
					foreach (Cell cell in cells.Values)
					{
						Formula formula = cell.FormulaInternal;
						if (formula == null)
							continue;
						if (sheet == this)
						{
							if (inserted)
								formula.Insert(block, shift);
							else
								formula.Delete(block, shift);
						}
						if (inserted)
							formula.Insert3d(block, shift, this);
						else
							formula.Delete3d(block, shift, this);
					}
				}
			}
			foreach (object value in Workbook.Names.Values)
			{
				Name name = value as Name;
				if (name == null || name.Formula == null)
					continue;
				if (inserted)
					name.Formula.Insert3d(block, shift, this);
				else
					name.Formula.Delete3d(block, shift, this);
			}
			foreach (Hyperlink link in Hyperlinks)
			{
				link.Location.Cell1.Update(block, shift, false);
				link.Location.Cell2.Update(block, shift, false);
			}
		}

		#endregion

		#region Nested types

		/// <summary>The place of a cell.</summary>
		internal struct CellAddress : IEquatable<CellAddress>
		{
			public readonly int Row;
			public readonly int Column;

			public CellAddress(int row, int column)
			{
				Row = row;
				Column = column;
			}

			public bool Equals(CellAddress other)
			{
				return other.Row == Row && other.Column == Column;
			}

			public override bool Equals(object obj)
			{
				return obj is CellAddress && Equals((CellAddress)obj);
			}

			public override int GetHashCode()
			{
				return (Row << 8) ^ Column;
			}
		}

		/// <summary>A block of cells by its first and last row and column (all inclusive).</summary>
		internal struct AreaAddress
		{
			public readonly int FirstRow;
			public readonly int LastRow;
			public readonly int FirstColumn;
			public readonly int LastColumn;

			public AreaAddress(int firstRow, int lastRow, int firstColumn, int lastColumn)
			{
				FirstRow = firstRow;
				LastRow = lastRow;
				FirstColumn = firstColumn;
				LastColumn = lastColumn;
			}
		}

		/// <summary>
		/// Settings of one row: height in twentieths of a point (255 when the row has the default
		/// height), outline level, hidden and collapsed, and its cell format.
		/// </summary>
		internal sealed class RowInfo
		{
			public const int DefaultHeight = 0xFF;

			public RowInfo(WorksheetData worksheet)
			{
				Xf = worksheet.Workbook.XfTable.CreateCellXf();
			}

			public CellXf Xf { get; }
			public int Height { get; set; } = DefaultHeight;
			public int OutLevel { get; set; }
			public bool Hidden { get; set; }
			public bool Collapsed { get; set; }
			/// <summary>Marks the row that ends a collapsed group and shows its button.</summary>
			public bool Toggle { get; set; }
		}

		/// <summary>
		/// Settings of one column: width in 1/256 of a character, outline level, hidden and
		/// collapsed, and its cell format.
		/// </summary>
		internal sealed class ColumnInfo
		{
			/// <summary>The width of 8.43 characters, a new sheet's column width.</summary>
			public const int DefaultWidth = 2340;

			public ColumnInfo(WorksheetData worksheet)
			{
				Xf = worksheet.Workbook.XfTable.CreateCellXf();
			}

			public CellXf Xf { get; }
			public int Width { get; set; } = DefaultWidth;
			public int OutLevel { get; set; }
			public bool Hidden { get; set; }
			public bool Collapsed { get; set; }
		}

		/// <summary>
		/// Settings by row or column number; a number without settings gives null.
		/// </summary>
		internal class InfoCollection<T> : IEnumerable<KeyValuePair<int, T>> where T : class
		{
			private readonly SortedList<int, T> infos = new SortedList<int, T>();

			public T this[int index]
			{
				get
				{
					T info;
					return infos.TryGetValue(index, out info) ? info : null;
				}
				set { infos[index] = value; }
			}

			public ICollection<int> Keys
			{
				get { return infos.Keys; }
			}

			public int Count
			{
				get { return infos.Count; }
			}

			/// <summary>Gives the number these settings; settings it had are replaced.</summary>
			public void Add(int index, T info)
			{
				infos[index] = info;
			}

			public bool Contains(int index)
			{
				return infos.ContainsKey(index);
			}

			public void Remove(int index)
			{
				infos.Remove(index);
			}

			/// <summary>Moves the settings from a number on by count.</summary>
			internal void Shift(int from, int count)
			{
				List<KeyValuePair<int, T>> moved = new List<KeyValuePair<int, T>>();
				foreach (KeyValuePair<int, T> info in infos)
				{
					if (info.Key >= from)
						moved.Add(info);
				}
				foreach (KeyValuePair<int, T> info in moved)
					infos.Remove(info.Key);
				foreach (KeyValuePair<int, T> info in moved)
				{
					if (info.Key + count >= 0)
						infos[info.Key + count] = info.Value;
				}
			}

			public IEnumerator<KeyValuePair<int, T>> GetEnumerator()
			{
				return infos.GetEnumerator();
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}
		}

		internal sealed class RowInfoCollection : InfoCollection<RowInfo>
		{
		}

		internal sealed class ColumnInfoCollection : InfoCollection<ColumnInfo>
		{
		}

		#endregion
	}
}
