using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using GrapeCity.SharpCells.Implementation;

namespace GrapeCity.SharpCells.MSApi
{
	/// <summary>
	/// A range of a worksheet: one cell (CellRange), a block (AreaRange), whole rows or columns
	/// (RowsRange, ColumnsRange), the whole sheet (WorksheetRange), several areas (Composite) or a
	/// view of another range (Proxy). What a kind does not change itself works here on the cells of
	/// the block that Row, Column, Height and Width give.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public abstract class Range : IEnumerable
	{
		#region Position

		public abstract WorksheetData Worksheet { get; }

		public abstract int Row { get; }

		public abstract int Column { get; }

		public abstract int Height { get; }

		public abstract int Width { get; }

		public abstract int Count { get; }

		public abstract IEnumerator GetEnumerator();

		public abstract string Address(bool rowAbsolute, bool columnAbsolute, ReferenceStyle ReferenceStyle, bool External, Range RelativeTo);

		public virtual IList Areas
		{
			get { return new Range[] { this }; }
		}

		/// <summary>The block of the range, with absolute parts.</summary>
		internal virtual CellReference CellReference
		{
			get
			{
				return new CellReference(new CellReference.Cell(Column, Row),
					new CellReference.Cell(Column + Width - 1, Row + Height - 1));
			}
		}

		/// <summary>The block of each area of the range.</summary>
		internal IList CellReferences
		{
			get
			{
				ArrayList result = new ArrayList();
				foreach (Range area in Areas)
				{
					result.Add(area.CellReference);
				}
				return result;
			}
		}

		public virtual Range Cells
		{
			get { return this; }
		}

		public virtual Range Rows
		{
			get { return new Rows(this); }
		}

		public virtual Range Columns
		{
			get { return new Columns(this); }
		}

		internal Range EntireRow
		{
			get { return new RowsRange(Worksheet, Row, Row + Height - 1); }
		}

		internal Range EntireColumn
		{
			get { return new ColumnsRange(Worksheet, Column, Column + Width - 1); }
		}

		/// <summary>
		/// The cell at a zero-based row and column from the range's first cell.
		/// </summary>
		public virtual Range this[int rowIndex, int columnIndex]
		{
			get { return GetRange(Worksheet, Row + rowIndex, Column + columnIndex, Row + rowIndex, Column + columnIndex); }
		}

		/// <summary>
		/// The range an A1 address gives, taken from the range's first cell ("A1" is that cell).
		/// </summary>
		internal Range this[string address]
		{
			get
			{
				CellReference reference = CellReference.Parse(address, ReferenceStyle.A1, CellReference.Cell.TopLeft);
				CellReference.Cell last = reference.Cell2.Equals(CellReference.Cell.Empty) ? reference.Cell1 : reference.Cell2;
				return GetRange(Worksheet, Row + reference.Cell1.Row.Index, Column + reference.Cell1.Col.Index,
					Row + last.Row.Index, Column + last.Col.Index);
			}
		}

		internal Range Offset(int rowOffset, int columnOffset)
		{
			return GetRange(Worksheet, Row + rowOffset, Column + columnOffset, Row + rowOffset + Height - 1, Column + columnOffset + Width - 1);
		}

		internal Range Resize(int height, int width)
		{
			return GetRange(Worksheet, Row, Column, Row + height - 1, Column + width - 1);
		}

		/// <summary>
		/// The block of filled cells around the range: it grows by a row or column as long as a
		/// cell next to it holds a value.
		/// </summary>
		public virtual Range CurrentRegion
		{
			get
			{
				int top = Row, left = Column, bottom = Row + Height - 1, right = Column + Width - 1;
				bool grown = true;
				while (grown)
				{
					grown = false;
					if (top > 0 && AnyFilled(top - 1, left, top - 1, right)) { top--; grown = true; }
					if (bottom < WorksheetLimits.MaxRowNumber && AnyFilled(bottom + 1, left, bottom + 1, right)) { bottom++; grown = true; }
					if (left > 0 && AnyFilled(top, left - 1, bottom, left - 1)) { left--; grown = true; }
					if (right < WorksheetLimits.MaxColumnNumber && AnyFilled(top, right + 1, bottom, right + 1)) { right++; grown = true; }
				}
				return GetRange(Worksheet, top, left, bottom, right);
			}
		}

		private bool AnyFilled(int top, int left, int bottom, int right)
		{
			foreach (Cell cell in Worksheet.GetCells(top, bottom - top + 1, left, right - left + 1, false))
			{
				if (cell.CellType != CellType.Blank)
					return true;
			}
			return false;
		}

		#endregion

		#region Cells

		/// <summary>The cells of the range's block, created where missing.</summary>
		private IEnumerable<Cell> BlockCells
		{
			get { return Worksheet.GetCells(Row, Height, Column, Width, true); }
		}

		private Cell FirstCell
		{
			get { return Worksheet.GetCell(Row, Column); }
		}

		private Area Area
		{
			get { return new Area(Worksheet, Row, Column, Width, Height); }
		}

		/// <summary>
		/// The value all cells share, or null when they differ; setting gives every cell the value.
		/// </summary>
		public virtual object Value
		{
			get { return Area.Value; }
			set { Area.Value = value; }
		}

		public virtual string Formula
		{
			get { return FirstCell.Formula; }
			set
			{
				foreach (Cell cell in BlockCells)
					cell.Formula = value;
			}
		}

		public virtual string FormulaR1C1
		{
			get { return FirstCell.FormulaR1C1; }
			set
			{
				foreach (Cell cell in BlockCells)
					cell.FormulaR1C1 = value;
			}
		}

		public virtual BooleanWrapper HasFormula
		{
			get { return Agree(cell => cell.HasFormula); }
		}

		/// <summary>The text of the first cell as it is shown.</summary>
		public virtual string Text
		{
			get { return FirstCell.Text; }
		}

		internal void Clear()
		{
			foreach (Cell cell in BlockCells)
				cell.Clear();
		}

		private BooleanWrapper Agree(Func<Cell, bool> flag)
		{
			bool? result = null;
			foreach (Cell cell in BlockCells)
			{
				bool value = flag(cell);
				if (result == null)
					result = value;
				else if (result.Value != value)
					return BooleanWrapper.Undefined;
			}
			return result ?? false;
		}

		private T Agree<T>(Func<Cell, T> value, T mixed)
		{
			bool first = true;
			T result = mixed;
			foreach (Cell cell in BlockCells)
			{
				T current = value(cell);
				if (first)
				{
					result = current;
					first = false;
				}
				else if (!Equals(result, current))
					return mixed;
			}
			return result;
		}

		#endregion

		#region Format

		public virtual IFont Font
		{
			get { return Area.Font; }
		}

		public virtual IInterior Interior
		{
			get { return Area.Interior; }
		}

		public virtual IBorders Borders
		{
			get { return Area.Borders; }
		}

		public virtual string NumberFormat
		{
			get { return Agree(cell => cell.CellXf.NumberFormat.Format, null); }
			set
			{
				foreach (Cell cell in BlockCells)
					cell.CellXf.NumberFormat.Format = value;
			}
		}

		internal virtual HAlign HorizontalAlignment
		{
			get { return Agree(cell => cell.CellXf.HAlign, HAlign.Undefined); }
			set
			{
				foreach (Cell cell in BlockCells)
					cell.CellXf.HAlign = value;
			}
		}

		internal virtual VAlign VerticalAlignment
		{
			get { return Agree(cell => cell.CellXf.VAlign, VAlign.Undefined); }
			set
			{
				foreach (Cell cell in BlockCells)
					cell.CellXf.VAlign = value;
			}
		}

		public virtual int IndentLevel
		{
			get { return Agree(cell => cell.CellXf.Indent, -1); }
			set
			{
				foreach (Cell cell in BlockCells)
					cell.CellXf.Indent = value;
			}
		}

		internal virtual IntegerWrapper Orientation
		{
			get
			{
				int? orientation = Agree<int?>(cell => cell.CellXf.Orientation, null);
				return orientation.HasValue ? (IntegerWrapper)orientation.Value : IntegerWrapper.Undefined;
			}
			set
			{
				foreach (Cell cell in BlockCells)
					cell.CellXf.Orientation = value;
			}
		}

		internal virtual ReadingOrder ReadingOrder
		{
			get { return Agree(cell => cell.CellXf.ReadingOrder, ReadingOrder.Context); }
			set
			{
				foreach (Cell cell in BlockCells)
					cell.CellXf.ReadingOrder = value;
			}
		}

		/// <summary>The reading order of the cells' text.</summary>
		internal ReadingOrder Direction
		{
			get { return ReadingOrder; }
			set { ReadingOrder = value; }
		}

		public virtual BooleanWrapper WrapText
		{
			get { return Agree(cell => cell.CellXf.WrapText); }
			set
			{
				foreach (Cell cell in BlockCells)
					cell.CellXf.WrapText = value;
			}
		}

		public virtual BooleanWrapper ShrinkToFit
		{
			get { return Agree(cell => cell.CellXf.ShrinkToFit); }
			set
			{
				foreach (Cell cell in BlockCells)
					cell.CellXf.ShrinkToFit = value;
			}
		}

		public virtual BooleanWrapper Locked
		{
			get { return Agree(cell => cell.CellXf.Locked); }
			set
			{
				foreach (Cell cell in BlockCells)
					cell.CellXf.Locked = value;
			}
		}

		public virtual BooleanWrapper FormulaHidden
		{
			get { return Agree(cell => cell.CellXf.Hidden); }
			set
			{
				foreach (Cell cell in BlockCells)
					cell.CellXf.Hidden = value;
			}
		}

		/// <summary>
		/// Cells can be changed unless the sheet is protected and a cell of the range is locked.
		/// </summary>
		public virtual bool AllowEdit
		{
			get { return !Worksheet.Protected || (bool)Agree(cell => !cell.CellXf.Locked); }
		}

		internal virtual StyleData Style
		{
			get { return FirstCell.CellXf.Parent.Style; }
		}

		/// <summary>Gives the cells the format of a style.</summary>
		internal void SetParent(StyleXf style)
		{
			foreach (Cell cell in BlockCells)
				cell.SetParent(style);
		}

		/// <summary>Gives the range the cell formats of another range of the same size.</summary>
		internal void CopyStyle(Range origin)
		{
			for (int i = 0; i < Height; i++)
			{
				for (int j = 0; j < Width; j++)
				{
					Cell source = origin.Worksheet.GetCell(origin.Row + i % origin.Height, origin.Column + j % origin.Width);
					Worksheet.GetCell(Row + i, Column + j).CopyFormat(source);
				}
			}
		}

		/// <summary>Gives the cells the default cell format back.</summary>
		internal void RemoveStyle()
		{
			foreach (Cell cell in BlockCells)
				cell.RemoveFormat();
		}

		public virtual FormatConditions FormatConditions
		{
			get { return new FormatConditions(Worksheet, CellReferences); }
		}

		#endregion

		#region Merge

		public virtual void Merge(bool across)
		{
			if (across)
			{
				for (int i = 0; i < Height; i++)
					new AreaRange(Worksheet, Row + i, Column, Row + i, Column + Width - 1).Merge(false);
			}
			else
			{
				new AreaRange(Worksheet, Row, Column, Row + Height - 1, Column + Width - 1).Merge(false);
			}
		}

		public virtual void Unmerge()
		{
			new AreaRange(Worksheet, Row, Column, Row + Height - 1, Column + Width - 1).Unmerge();
		}

		/// <summary>The merged area the first cell belongs to, or the range when there is none.</summary>
		public virtual Range MergeArea
		{
			get
			{
				foreach (KeyValuePair<WorksheetData.CellAddress, WorksheetData.AreaAddress> merged in Worksheet.MergedAreas)
				{
					WorksheetData.AreaAddress area = merged.Value;
					if (area.FirstRow <= Row && area.LastRow >= Row && area.FirstColumn <= Column && area.LastColumn >= Column)
						return GetRange(Worksheet, area.FirstRow, area.FirstColumn, area.LastRow, area.LastColumn);
				}
				return this;
			}
		}

		public virtual BooleanWrapper MergeCells
		{
			get { return Agree(cell => cell.CellXf.MergeCells); }
			set
			{
				if (value)
					Merge(false);
				else
					Unmerge();
			}
		}

		#endregion

		#region Rows and columns

		public virtual BooleanWrapper Hidden
		{
			get { return EntireRow.Hidden; }
			set { EntireRow.Hidden = value; }
		}

		public virtual double RowHeight
		{
			get { return EntireRow.RowHeight; }
			set { EntireRow.RowHeight = value; }
		}

		public virtual double ColumnWidth
		{
			get { return EntireColumn.ColumnWidth; }
			set { EntireColumn.ColumnWidth = value; }
		}

		public virtual BooleanWrapper UseStandardHeight
		{
			get { return EntireRow.UseStandardHeight; }
			set { EntireRow.UseStandardHeight = value; }
		}

		public virtual BooleanWrapper UseStandardWidth
		{
			get { return EntireColumn.UseStandardWidth; }
			set { EntireColumn.UseStandardWidth = value; }
		}

		public virtual int OutlineLevel
		{
			get { return EntireRow.OutlineLevel; }
			set { EntireRow.OutlineLevel = value; }
		}

		public virtual void Group()
		{
			EntireRow.Group();
		}

		public virtual void Ungroup()
		{
			EntireRow.Ungroup();
		}

		public virtual BooleanWrapper Summary
		{
			get { return EntireRow.Summary; }
		}

		public virtual bool ShowDetail
		{
			get { return EntireRow.ShowDetail; }
			set { EntireRow.ShowDetail = value; }
		}

		internal virtual PageBreak PageBreak
		{
			get { return EntireRow.PageBreak; }
			set { EntireRow.PageBreak = value; }
		}

		/// <summary>The number of header rows of a list; a plain range has none.</summary>
		public virtual int ListHeaderRows
		{
			get { return 0; }
		}

		#endregion

		#region Insert and delete

		/// <summary>
		/// Inserts cells of the range's size, moving the cells there right or down; with
		/// copyOrigin the new cells take the format of the cells before them. Without rangeOnly
		/// whole rows (Down) or columns (Right) are inserted.
		/// </summary>
		internal void Insert(ShiftDirection shift, bool copyOrigin, bool rangeOnly)
		{
			Insert(shift, copyOrigin, rangeOnly, false);
		}

		/// <summary>
		/// As Insert; with skipShift the cells are not moved, only formulas and names follow.
		/// </summary>
		internal void Insert(ShiftDirection shift, bool copyOrigin, bool rangeOnly, bool skipShift)
		{
			CellReference block = rangeOnly ? CellReference : WholeBlock(shift);
			Worksheet.Insert(block, shift, copyOrigin, skipShift);
		}

		internal void Delete(ShiftDirection shift)
		{
			Worksheet.Delete(CellReference, shift);
		}

		private CellReference WholeBlock(ShiftDirection shift)
		{
			if (shift == ShiftDirection.Down || shift == ShiftDirection.Up)
				return new CellReference(new CellReference.Cell(0, Row), new CellReference.Cell(WorksheetLimits.MaxColumnNumber, Row + Height - 1));
			return new CellReference(new CellReference.Cell(Column, 0), new CellReference.Cell(Column + Width - 1, WorksheetLimits.MaxRowNumber));
		}

		#endregion

		#region Names and links

		/// <summary>The defined name that refers to this range, or null.</summary>
		public virtual Name Name
		{
			get
			{
				foreach (Name name in new WorkbookNames(Worksheet.Workbook))
				{
					Range target = name.RefersToRange;
					if (target != null && target.Worksheet == Worksheet && target.Row == Row && target.Column == Column
						&& target.Height == Height && target.Width == Width)
						return name;
				}
				return null;
			}
		}

		/// <summary>The hyperlinks of the worksheet whose anchor lies in the range.</summary>
		public virtual IList Hyperlinks
		{
			get
			{
				ArrayList result = new ArrayList();
				foreach (Implementation.Hyperlink link in Worksheet.Hyperlinks)
				{
					CellReference anchor = link.Location;
					if (anchor.Cell1.Row.Index >= Row && anchor.Cell1.Row.Index < Row + Height
						&& anchor.Cell1.Col.Index >= Column && anchor.Cell1.Col.Index < Column + Width)
						result.Add(link);
				}
				return result;
			}
		}

		#endregion

		#region Creation

		/// <summary>
		/// The range of a block given by its first and last row and column: a cell, whole rows,
		/// whole columns, the whole sheet or a plain block.
		/// </summary>
		public static Range GetRange(WorksheetData worksheet, int top, int left, int bottom, int right)
		{
			bool allRows = top == 0 && bottom >= WorksheetLimits.MaxRowNumber;
			bool allColumns = left == 0 && right >= WorksheetLimits.MaxColumnNumber;
			if (top == bottom && left == right)
				return new CellRange(worksheet, top, left);
			if (allRows && allColumns)
				return new WorksheetRange(worksheet);
			if (allColumns)
				return new RowsRange(worksheet, top, bottom);
			if (allRows)
				return new ColumnsRange(worksheet, left, right);
			return new AreaRange(worksheet, top, left, bottom, right);
		}

		/// <summary>
		/// The range a reference such as "Sheet1!$A$1:$B$2" gives; several references separated
		/// by commas give a range of several areas. A reference that is no range of the workbook
		/// throws ArgumentException.
		/// </summary>
		internal static Range Parse(WorkbookData workbook, string text, CellReference.Cell baseCell)
		{
			if (string.IsNullOrEmpty(text))
				throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, Resources.GetString("InvalidFormat"), "range"));
			string[] parts = text.Split(',');
			if (parts.Length > 1)
			{
				ArrayList ranges = new ArrayList();
				foreach (string part in parts)
					ranges.Add(Parse(workbook, part.Trim(), baseCell));
				return new Composite(ranges);
			}
			int separator = text.LastIndexOf('!');
			if (separator < 0)
				throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, Resources.GetString("InvalidFormat"), "range " + text));
			string sheetName = text.Substring(0, separator).Trim('\'');
			WorksheetData worksheet = workbook.GetWorksheet(sheetName);
			if (worksheet == null)
				throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, Resources.GetString("NotFound"), "Sheet", sheetName));
			CellReference reference;
			try
			{
				reference = CellReference.Parse(text.Substring(separator + 1), ReferenceStyle.A1, baseCell);
			}
			catch (FormatException e)
			{
				throw new ArgumentException(e.Message, e);
			}
			CellReference.Cell last = reference.Cell2.Equals(CellReference.Cell.Empty) ? reference.Cell1 : reference.Cell2;
			return GetRange(worksheet, reference.Cell1.Row.Index, reference.Cell1.Col.Index, last.Row.Index, last.Col.Index);
		}

		/// <summary>
		/// The range of a defined name, looked up with the sheet's name first and then alone;
		/// null when there is no such name.
		/// </summary>
		internal static Range FindNamedRange(string sheetName, string rangeName, Names names)
		{
			if (names.Contains(sheetName + "!" + rangeName))
				return names[sheetName + "!" + rangeName].RefersToRange;
			if (names.Contains(rangeName))
				return names[rangeName].RefersToRange;
			return null;
		}

		#endregion
	}
}
