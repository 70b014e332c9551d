/*
 * Wraps spreadsheet model objects in Range-style and collection classes. Proxy forwards every
 * Range member to an inner Range, so a subclass such as Rows can override only what differs, and
 * Rows enumerates one single-row Rows per row of its range. SheetWindow and SheetWindows expose a
 * sheet's Window2Data records as view settings, and the indexer pads the sheet's list to the
 * workbook's window count. Utility splits a rectangular cell reference into the pieces that
 * remain, and shows where they move, when a block of cells inside it shifts up, down, left or
 * right. VPageBreaks presents the vertical page breaks of every worksheet in a sheet list as one
 * flat collection, and Add places one shared break object on each worksheet.
 */
using System;
using System.Collections;
using WSE = GrapeCity.SharpCells.Implementation;

namespace GrapeCity.SharpCells.MSApi
{
  	#region Classes

	#region Proxy

	/// <summary>
	/// Base for Range views that change only a few members. Every member here reads or writes the
	/// wrapped range, so state lives only there. A subclass overrides what it needs, while
	/// addresses, formatting and values still act on the inner range.
	/// </summary>
	internal abstract class Proxy : Range
	{
		/// <summary>
		/// The wrapped range; every member below delegates to it.
		/// </summary>
		private Range range;

		public Proxy(Range range)
		{
			this.range = range;
		}

		public override string Address(bool rowAbsolute, bool columnAbsolute, ReferenceStyle ReferenceStyle, bool External, Range RelativeTo)
		{
			return range.Address(rowAbsolute, columnAbsolute, ReferenceStyle, External, RelativeTo);
		}

		public override bool AllowEdit
		{
			get
			{
				return range.AllowEdit;
			}
		}

		public override IList Areas
		{
			get
			{
				return range.Areas;
			}
		}

		public override WSE.IBorders Borders
		{
			get
			{
				return range.Borders;
			}
		}

		internal override WSE.CellReference CellReference
		{
			get
			{
				return range.CellReference;
			}
		}

		public override Range Cells
		{
			get
			{
				return range.Cells;
			}
		}

		public override int Column
		{
			get
			{
				return range.Column;
			}
		}

		public override Range Columns
		{
			get
			{
				return range.Columns;
			}
		}

		public override double ColumnWidth
		{
			get
			{
				return range.ColumnWidth;
			}
			set
			{
				range.ColumnWidth = value;
			}
		}

		public override int Count
		{
			get
			{
				return range.Count;
			}
		}

		public override Range CurrentRegion
		{
			get
			{
				return range.CurrentRegion;
			}
		}

		public override WSE.IFont Font
		{
			get
			{
				return range.Font;
			}
		}

		public override FormatConditions FormatConditions
		{
			get
			{
				return range.FormatConditions;
			}
		}

		public override string Formula
		{
			get
			{
				return range.Formula;
			}
			set
			{
				range.Formula = value;
			}
		}

		public override BooleanWrapper FormulaHidden
		{
			get
			{
				return range.FormulaHidden;
			}
			set
			{
				range.FormulaHidden = value;
			}
		}

		public override string FormulaR1C1
		{
			get
			{
				return range.FormulaR1C1;
			}
			set
			{
				range.FormulaR1C1 = value;
			}
		}

		public override void Group()
		{
			range.Group();
		}

		public override IEnumerator GetEnumerator()
		{
			return range.GetEnumerator();
		}

		public override BooleanWrapper HasFormula
		{
			get
			{
				return range.HasFormula;
			}
		}

		public override int Height
		{
			get
			{
				return range.Height;
			}
		}

		public override BooleanWrapper Hidden
		{
			get
			{
				return range.Hidden;
			}
			set
			{
				range.Hidden = value;
			}
		}

		internal override HAlign HorizontalAlignment
		{
			get
			{
				return range.HorizontalAlignment;
			}
			set
			{
				range.HorizontalAlignment = value;
			}
		}

		public override IList Hyperlinks
		{
			get
			{
				return range.Hyperlinks;
			}
		}

		public override int IndentLevel
		{
			get
			{
				return range.IndentLevel;
			}
			set
			{
				range.IndentLevel = value;
			}
		}

		public override WSE.IInterior Interior
		{
			get
			{
				return range.Interior;
			}
		}

		public override int ListHeaderRows
		{
			get
			{
				return range.ListHeaderRows;
			}
		}

		/// <summary>
		/// Equality and hashing are both delegated, so they stay consistent with each other. The
		/// result is whatever the inner range's Equals gives for obj.
		/// </summary>
		public override bool Equals(object obj)
		{
			return range.Equals(obj);
		}

		public override int GetHashCode()
		{
			return range.GetHashCode();
		}

		public override BooleanWrapper Locked
		{
			get
			{
				return range.Locked;
			}
			set
			{
				range.Locked = value;
			}
		}

		public override void Merge(bool across)
		{
			range.Merge(across);
		}

		public override Range this[int rowIndex, int columnIndex]
		{
			get
			{
				return range[rowIndex, columnIndex];
			}
		}

		public override void Unmerge()
		{
			range.Unmerge();
		}

		public override void Ungroup()
		{
			range.Ungroup();
		}

		public override Range MergeArea
		{
			get
			{
				return range.MergeArea;
			}
		}

		public override BooleanWrapper MergeCells
		{
			get
			{
				return range.MergeCells;
			}
			set
			{
				range.MergeCells = value;
			}
		}

		public override Name Name
		{
			get
			{
				return range.Name;
			}
		}

		public override string NumberFormat
		{
			get
			{
				return range.NumberFormat;
			}
			set
			{
				range.NumberFormat = value;
			}
		}

		internal override IntegerWrapper Orientation
		{
			get
			{
				return range.Orientation;
			}
			set
			{
				range.Orientation = value;
			}
		}

		public override int OutlineLevel
		{
			get
			{
				return range.OutlineLevel;
			}
			set
			{
				range.OutlineLevel = value;
			}
		}

		internal override PageBreak PageBreak
		{
			get
			{
				return range.PageBreak;
			}
			set
			{
				range.PageBreak = value;
			}
		}

		internal override ReadingOrder ReadingOrder
		{
			get
			{
				return range.ReadingOrder;
			}
			set
			{
				range.ReadingOrder = value;
			}
		}

		public override int Row
		{
			get
			{
				return range.Row;
			}
		}

		public override double RowHeight
		{
			get
			{
				return range.RowHeight;
			}
			set
			{
				range.RowHeight = value;
			}
		}

		public override Range Rows
		{
			get
			{
				return range.Rows;
			}
		}

		public override bool ShowDetail
		{
			get
			{
				return range.ShowDetail;
			}
			set
			{
				range.ShowDetail = value;
			}
		}

		public override BooleanWrapper ShrinkToFit
		{
			get
			{
				return range.ShrinkToFit;
			}
			set
			{
				range.ShrinkToFit = value;
			}
		}

		internal override WSE.StyleData Style
		{
			get
			{
				return range.Style;
			}
		}

		public override BooleanWrapper Summary
		{
			get
			{
				return range.Summary;
			}
		}

		public override string Text
		{
			get
			{
				return range.Text;
			}
		}

		public override BooleanWrapper UseStandardHeight
		{
			get
			{
				return range.UseStandardHeight;
			}
			set
			{
				range.UseStandardHeight = value;
			}
		}

		public override BooleanWrapper UseStandardWidth
		{
			get
			{
				return range.UseStandardWidth;
			}
			set
			{
				range.UseStandardWidth = value;
			}
		}

		public override object Value
		{
			get
			{
				return range.Value;
			}
			set
			{
				range.Value = value;
			}
		}

		internal override VAlign VerticalAlignment
		{
			get
			{
				return range.VerticalAlignment;
			}
			set
			{
				range.VerticalAlignment = value;
			}
		}

		public override int Width
		{
			get
			{
				return range.Width;
			}
		}

		public override BooleanWrapper WrapText
		{
			get
			{
				return range.WrapText;
			}
			set
			{
				range.WrapText = value;
			}
		}

		public override WSE.WorksheetData Worksheet
		{
			get
			{
				return range.Worksheet;
			}
		}

		public override string ToString()
		{
			return range.ToString();
		}
	}

	#endregion

	#region Rows

	/// <summary>
	/// Range view whose Count and enumeration work per row. Count is the row count (Height) rather
	/// than the inner range's Count, and each enumerated item is itself a Rows covering one row
	/// across the full column span.
	/// </summary>
	internal class Rows : Proxy
	{
		public Rows(Range range) : base(range)
		{
		}

		public override int Count
		{
			get
			{
				return Height;
			}
		}

		/// <summary>
		/// Returns a fresh enumerator on each call, so separate foreach loops do not share a
		/// position.
		/// </summary>
		public override IEnumerator GetEnumerator()
		{
			return new Enumerator(this);
		}

		/// <summary>
		/// Walks row numbers from Row to Row + Height - 1. The column span is captured once at
		/// construction, while Row, Height and Worksheet are read again on each call.
		/// </summary>
		private class Enumerator : IEnumerator
		{
			Rows range;
			int firstColumn, lastColumn;

			public Enumerator(Rows range)
			{
				this.range = range;
				firstColumn = range.Column;
				// The last column is inclusive: Column 2 with Width 3 gives columns 2 through 4.
				lastColumn = range.Width + range.Column - 1;
			}

			/// <summary>
			/// -1 marks the position before the first row, and Reset returns here. Reading Current
			/// in this state builds a range at row -1.
			/// </summary>
			int currentRow = -1;
			public void Reset()
			{
				currentRow = -1;
			}

			public object Current
			{
				get
				{
					// Builds a new one-row Rows on each read, spanning firstColumn through
					// lastColumn on the current row.
					return new Rows(Range.GetRange(range.Worksheet, currentRow, firstColumn, currentRow, lastColumn));
				}
			}

			public bool MoveNext()
			{
				// The first call jumps straight to range.Row and reports success without checking
				// Height.
				if(currentRow == -1)
				{
					currentRow = range.Row;
					return true;
				}

				// Later calls advance until the last row. With Row 3 and Height 4 the rows visited
				// are 3, 4, 5 and 6, and the fifth call returns false.
				if(currentRow < range.Row + range.Height - 1)
				{
					currentRow++;
					return true;
				}

				return false;
			}
		}
	}

	#endregion

	#region SheetWindow, SheetWindows

	/// <summary>
	/// View over one Window2Data record. Each property reads or writes a field of that record
	/// directly, so changes apply to the sheet's stored window settings at once.
	/// </summary>
	internal class SheetWindow
	{
		readonly SheetWindows windows;
		readonly WSE.Window2Data impl;
		public SheetWindow(WSE.Window2Data impl, SheetWindows windows)
		{
			this.impl = impl;
			this.windows = windows;
		}

		/// <summary>
		/// Outline display maps to the record's DisplayGuts flag.
		/// </summary>
		public bool DisplayOutline
		{
			get {return impl.DisplayGuts;}
			set {impl.DisplayGuts = value;}
		}

		public int Zoom
		{
			get {return impl.ZoomInNormalView;}
			set {impl.ZoomInNormalView = value;}
		}

		public bool DisplayFormulas
		{
			get {return impl.DisplayFormulas;}
			set {impl.DisplayFormulas = value;}
		}

		public bool DisplayGridlines
		{
			get {return impl.DisplayGridlines;}
			set {impl.DisplayGridlines = value;}
		}

		public bool DisplayHeadings
		{
			get {return impl.DisplayHeadings;}
			set {impl.DisplayHeadings = value;}
		}

		public bool DisplayZeros
		{
			get {return impl.DisplayZeros;}
			set {impl.DisplayZeros = value;}
		}

		/// <summary>
		/// Setting freeze panes also sets FrozenNoSplit to the same value, so the two flags stay in
		/// step. Reading returns FreezePanes only.
		/// </summary>
		public bool FreezePanes
		{
			get {return impl.FreezePanes;}
			set {impl.FreezePanes = value; impl.FrozenNoSplit = value;}
		}

		/// <summary>
		/// The split positions are the pane record's X and Y values: horizontal maps to X and
		/// vertical maps to Y.
		/// </summary>
		public int SplitHorizontal
		{
			get {return impl.PaneData.X;}
			set {impl.PaneData.X = value;}
		}

		public int SplitVertical
		{
			get {return impl.PaneData.Y;}
			set {impl.PaneData.Y = value;}
		}

		public int ScrollRow
		{
			get {return impl.TopVisibleRow;}
			set {impl.TopVisibleRow = value;}
		}

		public int ScrollColumn
		{
			get {return impl.LeftVisibleColumn;}
			set {impl.LeftVisibleColumn = value;}
		}

		/// <summary>
		/// Top row of the lower pane and left column of the right pane, kept in the same pane
		/// record as the split positions.
		/// </summary>
		public int SplitRow
		{
			get {return impl.PaneData.TopVisibleRowInBottomPane;}
			set {impl.PaneData.TopVisibleRowInBottomPane = value;}
		}

		public int SplitColumn
		{
			get {return impl.PaneData.LeftVisibleColumnInRightPane;}
			set {impl.PaneData.LeftVisibleColumnInRightPane = value;}
		}
	}

	/// <summary>
	/// Collection of a sheet's per-window view settings, backed directly by the sheet's Windows
	/// list.
	/// </summary>
	internal class SheetWindows : IEnumerable
	{
		readonly WSE.SheetData sheet;
		public SheetWindows(WSE.SheetData worksheet)
		{
			sheet = worksheet;
		}

		public SheetWindow this[int index]
		{
			get
			{
				// Pads the sheet's list with new default Window2Data records until it holds one
				// per workbook window. With 2 workbook windows and an empty sheet list, reading
				// any index first adds 2 records.
				while(Count < sheet.Workbook.Windows.Count)
					sheet.Windows.Add(new WSE.Window2Data());
				return new SheetWindow(sheet.Windows[index], this);
			}
		}

		/// <summary>
		/// Reports the stored count without padding, so it can be lower than the workbook's window
		/// count until the indexer has been used.
		/// </summary>
		public int Count
		{
			get
			{
				return sheet.Windows.Count;
			}
		}

		public IEnumerator GetEnumerator()
		{
			return new Enumerator(this);
		}

		/// <summary>
		/// Adapts the sheet list's enumerator and wraps each record in a new SheetWindow. Unlike
		/// the indexer, it does not pad the list.
		/// </summary>
		private class Enumerator : IEnumerator
		{
			readonly SheetWindows windows;
			IEnumerator parent;
			public Enumerator(SheetWindows windows)
			{
				this.windows = windows;

				parent = windows.sheet.Windows.GetEnumerator();
			}

			public void Reset()
			{
				parent.Reset();
			}

			public object Current
			{
				get
				{
					return new SheetWindow((WSE.Window2Data)parent.Current, windows);
				}
			}

			public bool MoveNext()
			{
				return parent.MoveNext();
			}
		}
	}

	#endregion

	#region Utility

	/// <summary>
	/// Rectangle arithmetic on cell references, used to work out where a referenced block ends up
	/// after cells are deleted or inserted. Every function reads Cell1 as the top-left corner and
	/// Cell2 as the bottom-right corner.
	/// </summary>
	internal class Utility
	{
		/// <summary>subContainer 가 parent 으로 잘려나감 (parent 안에 가둠)</summary>
		public static void Trunc(WSE.CellReference parent, ref WSE.CellReference subContainer)
		{
			// Clamps each edge on its own, which can leave an inverted rectangle. With parent rows
			// 5..10 and sub rows 12..15, only the bottom is pulled in, giving rows 12..10, which
			// IsValid then rejects.
			if (subContainer.Cell1.Row.Index < parent.Cell1.Row.Index)
				subContainer.Cell1.Row.Index = parent.Cell1.Row.Index;
			if (subContainer.Cell2.Row.Index > parent.Cell2.Row.Index)
				subContainer.Cell2.Row.Index = parent.Cell2.Row.Index;
			if (subContainer.Cell1.Col.Index < parent.Cell1.Col.Index)
				subContainer.Cell1.Col.Index = parent.Cell1.Col.Index;
			if (subContainer.Cell2.Col.Index > parent.Cell2.Col.Index)
				subContainer.Cell2.Col.Index = parent.Cell2.Col.Index;
		}

		/// <summary>
		/// A rectangle is valid when neither corner lies past the other on either axis. A single
		/// cell, where Cell1 equals Cell2, passes.
		/// </summary>
		public static bool IsValid(WSE.CellReference cr)
		{
			return !((cr.Cell1.Row.Index > cr.Cell2.Row.Index) || (cr.Cell1.Col.Index > cr.Cell2.Col.Index));
		}

		/// <summary>
		/// Splits location into up to four rectangles after the block changes is removed and the
		/// cells beneath it move up. The pieces are the part above changes, the strips left and
		/// right of its columns, and the part below it in its columns, shifted up by its row count.
		/// Pieces that clamp to nothing are dropped, so a location lying wholly inside changes
		/// yields an empty list.
		/// </summary>
		public static System.Collections.ArrayList UpdateLocationUp(WSE.CellReference changes, WSE.CellReference location)
		{
			ArrayList list = new System.Collections.ArrayList();

			// 오른편 위나 아래
			if ((changes.Cell2.Col.Index < location.Cell1.Col.Index) || (changes.Cell1.Col.Index > location.Cell2.Col.Index) ||
				(changes.Cell1.Row.Index > location.Cell2.Row.Index))
			{
				// Column ranges that do not overlap, or a change starting below location, leave
				// location as the only, unchanged entry.
				list.Add(location);
				return list;
			}

			// Worked case: location rows 1..10, cols 1..5, changes rows 4..5, cols 2..3. first is
			// rows 1..3 cols 1..5, second is rows 4..10 col 1, third is rows 4..10 cols 4..5, and
			// fourth is rows 6..10 cols 2..3, moved up 2 to rows 4..8.
			WSE.CellReference fourth, second;
			WSE.CellReference first = new GrapeCity.SharpCells.Implementation.CellReference(
				new GrapeCity.SharpCells.Implementation.CellReference.Cell(location.Cell1.Col.Index, location.Cell1.Row.Index),
				new GrapeCity.SharpCells.Implementation.CellReference.Cell(location.Cell2.Col.Index, changes.Cell1.Row.Index - 1));

			second = new GrapeCity.SharpCells.Implementation.CellReference(
				new GrapeCity.SharpCells.Implementation.CellReference.Cell(location.Cell1.Col.Index, changes.Cell1.Row.Index),
				new GrapeCity.SharpCells.Implementation.CellReference.Cell(changes.Cell1.Col.Index - 1, location.Cell2.Row.Index));

			WSE.CellReference third = new GrapeCity.SharpCells.Implementation.CellReference(
				new GrapeCity.SharpCells.Implementation.CellReference.Cell(changes.Cell2.Col.Index + 1, changes.Cell1.Row.Index),
				new GrapeCity.SharpCells.Implementation.CellReference.Cell(location.Cell2.Col.Index, location.Cell2.Row.Index));

			// Row count of the removed block, inclusive: rows 4..5 give 2.
			int srcNumOfRows = changes.Cell2.Row.Index + 1 - changes.Cell1.Row.Index;

			fourth = new GrapeCity.SharpCells.Implementation.CellReference(
				new GrapeCity.SharpCells.Implementation.CellReference.Cell(changes.Cell1.Col.Index, changes.Cell2.Row.Index + 1),
				new GrapeCity.SharpCells.Implementation.CellReference.Cell(changes.Cell2.Col.Index, location.Cell2.Row.Index));

			// Clamping must come before the shift, so each piece is limited to location's original
			// cells before fourth moves.
			Utility.Trunc(location, ref first);
			Utility.Trunc(location, ref second);
			Utility.Trunc(location, ref third);
			Utility.Trunc(location, ref fourth);

			// Only the piece under the removed block moves; the side strips keep their rows. When
			// changes lies above location, first clamps to nothing and fourth is all of location's
			// rows in those columns, moved up by the block height.
			fourth.Cell1.Row.Index -= srcNumOfRows;
			fourth.Cell2.Row.Index -= srcNumOfRows;

			// Pieces are added in the order above, below, left, right, so callers receive them in
			// that order.
			if (IsValid(first))
				list.Add(first);
			if (IsValid(fourth))
				list.Add(fourth);

			if (IsValid(second))
				list.Add(second);
			if (IsValid(third))
				list.Add(third);

			return list;
		}

		/// <summary>
		/// Mirror of UpdateLocationUp for inserted rows. The piece in the changes columns from the
		/// insertion row down moves down by the inserted row count, while the part above and the
		/// side strips stay.
		/// </summary>
		public static System.Collections.ArrayList UpdateLocationDown(WSE.CellReference changes, WSE.CellReference location)
		{
			ArrayList list = new System.Collections.ArrayList();

			// 오른 편 위나 아래 
			if ((changes.Cell2.Col.Index < location.Cell1.Col.Index) || (changes.Cell1.Col.Index > location.Cell2.Col.Index) ||
				(changes.Cell1.Row.Index > location.Cell2.Row.Index))
			{
				// Same early exit as UpdateLocationUp: location is returned unchanged.
				list.Add(location);
				return list;
			}

			WSE.CellReference first = new GrapeCity.SharpCells.Implementation.CellReference(
				new GrapeCity.SharpCells.Implementation.CellReference.Cell(location.Cell1.Col.Index, location.Cell1.Row.Index),
				new GrapeCity.SharpCells.Implementation.CellReference.Cell(location.Cell2.Col.Index, changes.Cell1.Row.Index - 1));

			WSE.CellReference second = new GrapeCity.SharpCells.Implementation.CellReference(
				new GrapeCity.SharpCells.Implementation.CellReference.Cell(location.Cell1.Col.Index, changes.Cell1.Row.Index),
				new GrapeCity.SharpCells.Implementation.CellReference.Cell(changes.Cell1.Col.Index - 1, location.Cell2.Row.Index));

			WSE.CellReference third = new GrapeCity.SharpCells.Implementation.CellReference(
				new GrapeCity.SharpCells.Implementation.CellReference.Cell(changes.Cell2.Col.Index + 1, changes.Cell1.Row.Index),
				new GrapeCity.SharpCells.Implementation.CellReference.Cell(location.Cell2.Col.Index, location.Cell2.Row.Index));

			int srcNumOfRows = changes.Cell2.Row.Index + 1 - changes.Cell1.Row.Index;

			// Unlike the removal case, fourth starts at changes' top row, because cells at the
			// insertion row are pushed down too. With location rows 1..10 cols 1..5 and changes
			// rows 4..5 cols 2..3, fourth is rows 4..10 cols 2..3, moved to rows 6..12.
			WSE.CellReference fourth = new GrapeCity.SharpCells.Implementation.CellReference(
				new GrapeCity.SharpCells.Implementation.CellReference.Cell(changes.Cell1.Col.Index, changes.Cell1.Row.Index),
				new GrapeCity.SharpCells.Implementation.CellReference.Cell(changes.Cell2.Col.Index, location.Cell2.Row.Index));

			Utility.Trunc(location, ref first);
			Utility.Trunc(location, ref second);
			Utility.Trunc(location, ref third);
			Utility.Trunc(location, ref fourth);

			// The shift happens after clamping, so the moved piece can extend past location's
			// bottom row, as rows 6..12 do above.
			fourth.Cell1.Row.Index += srcNumOfRows;
			fourth.Cell2.Row.Index += srcNumOfRows;

			if (IsValid(first))
				list.Add(first);
			if (IsValid(fourth))
				list.Add(fourth);

			if (IsValid(second))
				list.Add(second);
			if (IsValid(third))
				list.Add(third);

			return list;
		}

		/// <summary>
		/// Column counterpart of UpdateLocationUp, for a removed block whose right-hand neighbours
		/// move left. The pieces are the part left of changes, the strips above and below its rows,
		/// and the part right of it within its rows, shifted left by its column count.
		/// </summary>
		public static System.Collections.ArrayList UpdateLocationLeft(WSE.CellReference changes, WSE.CellReference location)
		{
			ArrayList list = new System.Collections.ArrayList();

			// Row ranges that do not overlap, or a change starting right of location, leave
			// location unchanged.
			if ((changes.Cell2.Row.Index < location.Cell1.Row.Index) || (changes.Cell1.Row.Index > location.Cell2.Row.Index) ||
				(changes.Cell1.Col.Index > location.Cell2.Col.Index))
			{
				list.Add(location);
				return list;
			}

			WSE.CellReference first = new GrapeCity.SharpCells.Implementation.CellReference(
				new GrapeCity.SharpCells.Implementation.CellReference.Cell(location.Cell1.Col.Index, location.Cell1.Row.Index),
				new GrapeCity.SharpCells.Implementation.CellReference.Cell(changes.Cell1.Col.Index - 1, location.Cell2.Row.Index));

			WSE.CellReference second = new GrapeCity.SharpCells.Implementation.CellReference(
				new GrapeCity.SharpCells.Implementation.CellReference.Cell(changes.Cell1.Col.Index, location.Cell1.Row.Index),
				new GrapeCity.SharpCells.Implementation.CellReference.Cell(location.Cell2.Col.Index, changes.Cell1.Row.Index - 1));

			WSE.CellReference third = new GrapeCity.SharpCells.Implementation.CellReference(
				new GrapeCity.SharpCells.Implementation.CellReference.Cell(changes.Cell1.Col.Index, changes.Cell2.Row.Index + 1),
				new GrapeCity.SharpCells.Implementation.CellReference.Cell(location.Cell2.Col.Index, location.Cell2.Row.Index));

			WSE.CellReference fourth;
			// Worked case: location cols 1..10, rows 1..5, changes cols 3..4, rows 2..3 give
			// srcNumOfCols 2. first is cols 1..2 rows 1..5, second is cols 3..10 row 1, third is
			// cols 3..10 rows 4..5, and fourth is cols 5..10 rows 2..3, moved to cols 3..8.
			int srcNumOfCols = changes.Cell2.Col.Index + 1 - changes.Cell1.Col.Index;

			fourth = new GrapeCity.SharpCells.Implementation.CellReference(
				new GrapeCity.SharpCells.Implementation.CellReference.Cell(changes.Cell2.Col.Index + 1, changes.Cell1.Row.Index),
				new GrapeCity.SharpCells.Implementation.CellReference.Cell(location.Cell2.Col.Index, changes.Cell2.Row.Index));

			// The four Trunc calls touch separate references, so their order has no effect, but
			// the shift must still come after them.
			Utility.Trunc(location, ref second);
			Utility.Trunc(location, ref first);
			Utility.Trunc(location, ref fourth);
			Utility.Trunc(location, ref third);

			fourth.Cell1.Col.Index -= srcNumOfCols;
			fourth.Cell2.Col.Index -= srcNumOfCols;

			// Added in the order: strip above, strip below, part to the left, moved part.
			if (IsValid(second))
				list.Add(second);
			if (IsValid(third))
				list.Add(third);

			if (IsValid(first))
				list.Add(first);
			if (IsValid(fourth))
				list.Add(fourth);

			return list;
		}

		/// <summary>
		/// Column counterpart of UpdateLocationDown. The part at and right of the inserted columns,
		/// within changes' rows, moves right by the inserted column count, while the part to the
		/// left and the strips above and below stay.
		/// </summary>
		public static System.Collections.ArrayList UpdateLocationRight(WSE.CellReference changes, WSE.CellReference location)
		{
			ArrayList list = new System.Collections.ArrayList();
			
			// 오른 편 위나 아래 
			if ((changes.Cell2.Row.Index < location.Cell1.Row.Index) || (changes.Cell1.Row.Index > location.Cell2.Row.Index) ||
				(changes.Cell1.Col.Index > location.Cell2.Col.Index))
			{
				list.Add(location);
				return list;
			}

			WSE.CellReference first = new GrapeCity.SharpCells.Implementation.CellReference(
				new GrapeCity.SharpCells.Implementation.CellReference.Cell(location.Cell1.Col.Index, location.Cell1.Row.Index),
				new GrapeCity.SharpCells.Implementation.CellReference.Cell(changes.Cell1.Col.Index - 1, location.Cell2.Row.Index));

			WSE.CellReference second = new GrapeCity.SharpCells.Implementation.CellReference(
				new GrapeCity.SharpCells.Implementation.CellReference.Cell(changes.Cell1.Col.Index, location.Cell1.Row.Index),
				new GrapeCity.SharpCells.Implementation.CellReference.Cell(location.Cell2.Col.Index, changes.Cell1.Row.Index - 1));

			WSE.CellReference third = new GrapeCity.SharpCells.Implementation.CellReference(
				new GrapeCity.SharpCells.Implementation.CellReference.Cell(changes.Cell1.Col.Index, changes.Cell2.Row.Index + 1),
				new GrapeCity.SharpCells.Implementation.CellReference.Cell(location.Cell2.Col.Index, location.Cell2.Row.Index));

			WSE.CellReference fourth;
			int srcNumOfCols = changes.Cell2.Col.Index + 1 - changes.Cell1.Col.Index;

			// Starts at changes' left column, so the cells at the insertion column move too. After
			// clamping, the shift can carry this piece past location's right edge.
			fourth = new GrapeCity.SharpCells.Implementation.CellReference(
				new GrapeCity.SharpCells.Implementation.CellReference.Cell(changes.Cell1.Col.Index, changes.Cell1.Row.Index),
				new GrapeCity.SharpCells.Implementation.CellReference.Cell(location.Cell2.Col.Index, changes.Cell2.Row.Index));

			Utility.Trunc(location, ref second);
			Utility.Trunc(location, ref first);
			Utility.Trunc(location, ref fourth);
			Utility.Trunc(location, ref third);

			fourth.Cell1.Col.Index += srcNumOfCols;
			fourth.Cell2.Col.Index += srcNumOfCols;

			if (IsValid(second))
				list.Add(second);
			if (IsValid(third))
				list.Add(third);

			if (IsValid(first))
				list.Add(first);
			if (IsValid(fourth))
				list.Add(fourth);

			return list;
		}
	}

	#endregion

	#region VPageBreak, VPageBreaks

	/// <summary>
	/// View of one vertical page break on a worksheet. Extent and Type are fixed values rather than
	/// stored ones.
	/// </summary>
	internal class VPageBreak
	{
		private WSE.WorksheetData ws;
		/// <summary>
		/// The shared break object; VPageBreaks.Remove matches on this reference.
		/// </summary>
		public GrapeCity.SharpCells.Implementation.VPageBreak impl;
		private VPageBreaks owner;

		public VPageBreak(GrapeCity.SharpCells.Implementation.VPageBreak impl, VPageBreaks owner, WSE.WorksheetData ws)
		{
			this.impl = impl;
			this.owner = owner;
			this.ws = ws;
		}

		public PageBreakExtent Extent
		{
			get { return PageBreakExtent.Full; }
		}

		public Range Location
		{
			// A single-column range from the break's first row to its last row, at its column.
			get { return Range.GetRange(ws, impl.FirstRow, impl.Column, impl.LastRow, impl.Column); }
			// Only the column is taken from the assigned range; its rows are ignored.
			set { impl.Column = value.Column; }
		}

		public PageBreak Type
		{
			get { return PageBreak.Manual; }
			// Assigning None removes the break from its owner; assigning any other value changes
			// nothing.
			set
			{
				if (value == PageBreak.None)
					Delete();
			}
		}

		/// <summary>
		/// Removal goes through the owning collection, so the break leaves every worksheet that
		/// holds it.
		/// </summary>
		public void Delete()
		{
			owner.Remove(this);
		}
	}

	/// <summary>
	/// Flat view over the vertical page breaks of every worksheet in a sheet list. Sheets that are
	/// not worksheets are skipped throughout, and indices, counts and enumeration follow the list's
	/// sheet order.
	/// </summary>
	internal class VPageBreaks : IEnumerable
	{
		System.Collections.Generic.IList<GrapeCity.SharpCells.Implementation.SheetData> _sheets;

		public VPageBreaks(System.Collections.Generic.IList<GrapeCity.SharpCells.Implementation.SheetData> sheets)
		{
			_sheets = sheets;
		}

		/// <summary>
		/// Removes the break from every worksheet that holds it, since Add put the same object on
		/// every worksheet.
		/// </summary>
		public void Remove(VPageBreak vPageBreak)
		{
			foreach (GrapeCity.SharpCells.Implementation.SheetData sheet in _sheets)
			{
				if (sheet is GrapeCity.SharpCells.Implementation.WorksheetData)
				{
					WSE.WorksheetData ws = (WSE.WorksheetData)sheet;
					if (ws.VPageBreaks.Contains(vPageBreak.impl))
					{
						ws.VPageBreaks.Remove(vPageBreak.impl);
					}
				}
			}
		}

		/// <summary>
		/// Sums each worksheet's list. Because the shared break sits in each list, one Add on three
		/// worksheets counts 3.
		/// </summary>
		public int Count
		{
			get
			{
				int i = 0;
				foreach (GrapeCity.SharpCells.Implementation.SheetData sheet in _sheets)
				{
					if (sheet is GrapeCity.SharpCells.Implementation.WorksheetData)
					{
						WSE.WorksheetData ws = (WSE.WorksheetData)sheet;
						i += ws.VPageBreaks.Count;
					}
				}
				return i;
			}
		}

		/// <summary>
		/// Maps a flat index onto one worksheet by subtracting each earlier worksheet's count. With
		/// 2 breaks on the first worksheet and 3 on the second, index 3 skips the first worksheet
		/// (the index becomes 1) and returns the second worksheet's break 1.
		/// </summary>
		public VPageBreak this[int index]
		{
			get
			{
				foreach (GrapeCity.SharpCells.Implementation.SheetData sheet in _sheets)
				{
					if (sheet is GrapeCity.SharpCells.Implementation.WorksheetData)
					{
						WSE.WorksheetData ws = (WSE.WorksheetData)sheet;
						if ((ws.VPageBreaks.Count - 1) >= index)
						{
							return new VPageBreak((GrapeCity.SharpCells.Implementation.VPageBreak)ws.VPageBreaks[index], this, ws);
						}
						else
						{
							index -= ws.VPageBreaks.Count;
						}
					}
				}
				// An index at or past the total reaches here. The message is formatted with the
				// reduced index left after the subtractions.
				throw new ArgumentOutOfRangeException(string.Format(System.Globalization.CultureInfo.InvariantCulture, Resources.GetString("NotFound"), "HPageBreak", index));
			}
		}

		/// <summary>
		/// Creates one break at the range's column and adds the same instance to every worksheet in
		/// the list. The returned view is bound to the first worksheet, and the range's own
		/// worksheet is used only in the error message.
		/// </summary>
		public VPageBreak Add(Range location)
		{
			WSE.WorksheetData ws = null;

			GrapeCity.SharpCells.Implementation.VPageBreak vpb = new GrapeCity.SharpCells.Implementation.VPageBreak(location.Column);
			foreach (GrapeCity.SharpCells.Implementation.SheetData sheet in _sheets)
			{
				if (sheet is GrapeCity.SharpCells.Implementation.WorksheetData)
				{
					WSE.WorksheetData _ws = (WSE.WorksheetData)sheet;
					if (ws == null)
						ws = _ws;
					_ws.VPageBreaks.Add(vpb);
				}
			}
			if (ws != null)
				return new VPageBreak(vpb, this, ws);
			// Thrown when the list has no worksheet, in which case nothing was added.
			throw new ArgumentOutOfRangeException(String.Format(System.Globalization.CultureInfo.InvariantCulture, Resources.GetString("NotFound"), "Sheet", location.Worksheet.Name));
		}

		public System.Collections.IEnumerator GetEnumerator()
		{
			return new Enumerator(this);
		}

		/// <summary>
		/// Two-level walk: over the sheets, and within each worksheet over its breaks. Worksheets
		/// with no breaks and sheets that are not worksheets are skipped.
		/// </summary>
		class Enumerator : System.Collections.IEnumerator
		{
			System.Collections.IEnumerator sheetEnumerator;
			System.Collections.IEnumerator breaksEnumerator;
			VPageBreaks breaks;
			/// <summary>
			/// breaksEnumerator is unset until the first worksheet is reached, so the first
			/// MoveNext must go straight to the sheet loop.
			/// </summary>
			bool firstTime = true;
			public Enumerator(VPageBreaks breaks)
			{
				this.breaks = breaks;
				Reset();
			}

			public bool MoveNext()
			{
				// Stays within the current worksheet first. When its breaks run out, control falls
				// through to find the next worksheet that has a break.
				if (!firstTime && breaksEnumerator.MoveNext())
					return true;

				firstTime = false;
				while (sheetEnumerator.MoveNext())
				{
					if (sheetEnumerator.Current is GrapeCity.SharpCells.Implementation.WorksheetData)
					{
						WSE.WorksheetData ws = (WSE.WorksheetData)sheetEnumerator.Current;
						breaksEnumerator = ws.VPageBreaks.GetEnumerator();
						if (breaksEnumerator.MoveNext())
							return true;
					}
				}
				return false;
			}

			public void Reset()
			{
				// Restarts from the first sheet; firstTime stops the stale breaks enumerator from
				// being used.
				sheetEnumerator = breaks._sheets.GetEnumerator();
				firstTime = true;
			}

			public object Current
			{
				get
				{
					// The paired worksheet is the sheet enumerator's current item, which is the
					// worksheet whose breaks are being walked.
					return new VPageBreak((GrapeCity.SharpCells.Implementation.VPageBreak)breaksEnumerator.Current, breaks, (WSE.WorksheetData)sheetEnumerator.Current);
				}
			}
		}
	}

	#endregion

	#endregion
}
