/*
 * Represents a rectangular block of worksheet cells, stored as its top-left corner plus a width
 * and a height, and builds address text, merging, enumeration and borders on top of the
 * worksheet's per-cell data. Merge and Unmerge keep the worksheet's merged-area map, keyed by the
 * top-left cell, in step with the per-cell merge flags. Borders returns a nested object built on
 * first use. Its whole-area properties scan every cell. Its per-edge calls pick an executor by
 * BordersIndex, which walks only the cell sides that form that edge and hands each side to an
 * operation object that either writes a value or checks that all visited values agree.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GrapeCity.SharpCells.Implementation;
using GrapeCity.SharpCells.Implementation.Biff;
using System.Collections;

namespace GrapeCity.SharpCells.MSApi
{
	/// <summary>
	/// Callers pass inclusive bounds, and every later corner calculation uses only row, column,
	/// width and height.
	/// </summary>
	internal class AreaRange : WorksheetRange
	{
		int row, column;
		/// <summary>
		/// Counts of columns and rows, computed once from the inclusive bounds given to the
		/// constructor.
		/// </summary>
		int width, height;

        /// <summary>
        /// Created on first access to Borders and reused afterwards, so every caller gets the same
        /// wrapper.
        /// </summary>
        BordersImpl borders;

		public AreaRange(WorksheetData worksheet, int top, int left, int bottom, int right)
			: base(worksheet)
		{
			this.row = top;
			this.column = left;
			// Bounds are inclusive: top 2 and bottom 4 give height 3, and left and right give
			// width the same way.
			this.height = bottom - top + 1;
			this.width = right - left + 1;
		}

		public override string Address(bool rowAbsolute, bool columnAbsolute, ReferenceStyle ReferenceStyle, bool External, Range RelativeTo)
		{
			// The text is built from the addresses of the two corner cells, so the absolute flags
			// and reference style apply to each corner as a single-cell range formats them.
			// External is passed as false for the corners so the sheet prefix is added only once,
			// below.
			string begin = Range.GetRange(Worksheet, row, column, row, column).Address(rowAbsolute, columnAbsolute, ReferenceStyle, false, RelativeTo);
			// The bottom-right corner is row + height - 1 and column + width - 1; for example, row
			// 2 with height 3 gives row 4.
			string end = Range.GetRange(Worksheet, row + height - 1, column + width - 1, row + height - 1, column + width - 1).Address(rowAbsolute, columnAbsolute, ReferenceStyle, false, RelativeTo);

			string result = begin + ":" + end;

			// With External set, the sheet name is put in front of the whole pair, giving
			// Name!begin:end rather than a prefix on each corner.
			if (External)
			{
				result = Worksheet.Name + "!" + result;
			}
			return result;
		}

		public override void Unmerge()
		{
			// The merged-area map is keyed by the top-left cell only, so the entry is found from
			// the corner alone.
			var address = new WorksheetData.CellAddress(row, column);
			Worksheet.MergedAreas.Remove(address);

			// Every cell, the key cell included, has its merge link cleared and its MergeCells
			// flag reset.
			foreach (Cell cell in this)
			{
				cell.Unmerge();
				cell.CellXf.MergeCells = false;
			}
		}

		public override int Width
		{
			get
			{
				return width;
			}
		}

		public override int Height
		{
			get
			{
				return height;
			}
		}

		public override void Merge(bool across)
		{
			// AreaAddress takes top, bottom, left and right, the same order GetAddress uses. It is
			// stored through the indexer under the top-left cell.
			var address = new WorksheetData.AreaAddress(row, height + row - 1, column, column + width - 1);
			var startAddress = new WorksheetData.CellAddress(row, column);
			Worksheet.MergedAreas[startAddress] = address;
			// Fetched once so that every other cell is linked to the same top-left cell object.
			var keyCell = Worksheet.GetCell(row, column);
			foreach (Cell cell in this)
			{
				// The key cell is skipped. Only the other cells are linked, flagged with
				// MergeCells and centred horizontally, so the key cell keeps its own format.
				if ((cell.Row != row) || (cell.Column != column))
				{
					cell.Merge(keyCell);
					cell.CellXf.MergeCells = true;
					cell.CellXf.HAlign = HAlign.Center;
				}
			}
		}

		public override int Row
		{
			get { return row; }
		}

		public override int Column
		{
			get { return column; }
		}

		public override int Count
		{
			get
			{
				// Number of cells spanned, worked out without touching the worksheet; for example,
				// an area 3 wide and 4 high counts 12.
				return width * height;
			}
		}

		public override IBorders Borders
		{
			get
			{
				// The wrapper holds only a back reference and reads cell data on each call, so
				// reusing the cached instance still reflects current cell formats.
				if (borders == null)
					borders = new BordersImpl(this);

				return borders;
			}
		}
		
		/// <summary>
		/// The conditional formats of this block (the whole-sheet range asks a block for its own).
		/// </summary>
		public override FormatConditions FormatConditions
		{
			// A new FormatConditions is built on each read from the worksheet and this area's
			// CellReferences; nothing is cached here.
			get { return new FormatConditions(Worksheet, CellReferences); }
		}

        internal WorksheetData.AreaAddress GetAddress()
		{
			// Inclusive corner coordinates in the same top, bottom, left, right order that Merge
			// stores. For example, row 2, height 3, column 1 and width 2 give (2, 4, 1, 2).
			return new WorksheetData.AreaAddress(row, row + height - 1, column, column + width - 1);
		}

		public override IEnumerator GetEnumerator()
		{
			// Enumeration is handed to the worksheet by start row, row count, start column and
			// column count. Merge and Unmerge depend on it to visit each cell of the area.
			return Worksheet.GetCells(row, height, column, width, true).GetEnumerator();
		}

        /// <summary>
        /// The plain Color, ColorIndex, LineStyle and Weight properties treat all the area's cells
        /// as one unit and read each cell's own Borders. The indexed Get and Set methods act only
        /// on the cell sides that make up the requested edge or inner line.
        /// </summary>
        private sealed class BordersImpl : IBorders
        {
            /// <summary>
            /// The executors read this area's row, column, width and height fields directly.
            /// </summary>
            private readonly AreaRange range;

            public BordersImpl(AreaRange range)
            {
                this.range = range;
            }

            #region IBorders Members

            public System.Drawing.Color Color
            {
                get
                {
                    int index = this.ColorIndex;
                    // -1 means the cells disagree, and it maps to Color.Empty instead of a palette
                    // lookup.
                    if (index == -1)
                        return System.Drawing.Color.Empty;
                    return range.Worksheet.Workbook.Colors[index];
                }
                set
                {
                    // The colour is turned into a workbook palette index, which is then written to
                    // every cell through the ColorIndex setter.
                    this.ColorIndex = range.Worksheet.Workbook.Colors.GetColorIndex(value);
                }
            }

            public int ColorIndex
            {
                get
                {
                    var worksheetData = range.Worksheet;
                    // The top-left cell supplies the reference value. The loop then checks every
                    // cell, the first one included, and returns -1 at the first mismatch.
                    var firstCellIndex = worksheetData.GetCell(range.row, range.column).CellXf.Borders.ColorIndex;
                    for (int i = range.row; i < range.row + range.height; i++)
                    {
                        for (int j = range.column; j < range.column + range.width; j++)
                        {
                            if (worksheetData.GetCell(i, j).CellXf.Borders.ColorIndex != firstCellIndex)
                            {
                                return -1;
                            }
                        }
                    }
                    return firstCellIndex;
                }
                set
                {
                    // Writes the same index into the borders of every cell, row by row.
                    for (int i = range.row; i < range.row + range.height; i++)
                    {
                        for (int j = range.column; j < range.column + range.width; j++)
                        {
                            range.Worksheet.GetCell(i, j).CellXf.Borders.ColorIndex = value;
                        }
                    }
                }
            }

            public BorderLineStyle LineStyle
            {
                get
                {
                    var worksheetData = range.Worksheet;
                    // The same scan as ColorIndex, with Undefined signalling that the cells
                    // disagree.
                    var firstCellIndex = worksheetData.GetCell(range.row, range.column).CellXf.Borders.LineStyle;
                    for (int i = range.row; i < range.row + range.height; i++)
                    {
                        for (int j = range.column; j < range.column + range.width; j++)
                        {
                            if (worksheetData.GetCell(i, j).CellXf.Borders.LineStyle != firstCellIndex)
                            {
                                return BorderLineStyle.Undefined;
                            }
                        }
                    }
                    return firstCellIndex;
                }
                set
                {
                    // Overwrites the line style of every cell in the area.
                    for (int i = range.row; i < range.row + range.height; i++)
                    {
                        for (int j = range.column; j < range.column + range.width; j++)
                        {
                            range.Worksheet.GetCell(i, j).CellXf.Borders.LineStyle = value;
                        }
                    }
                }
            }

            public BorderWeight Weight
            {
                get
                {
                    var worksheetData = range.Worksheet;
                    // Undefined is returned as soon as one cell's weight differs from the top-left
                    // cell's weight.
                    var firstCellIndex = worksheetData.GetCell(range.row, range.column).CellXf.Borders.Weight;
                    for (int i = range.row; i < range.row + range.height; i++)
                    {
                        for (int j = range.column; j < range.column + range.width; j++)
                        {
                            if (worksheetData.GetCell(i, j).CellXf.Borders.Weight != firstCellIndex)
                            {
                                return BorderWeight.Undefined;
                            }
                        }
                    }
                    return firstCellIndex;
                }
                set
                {
                    // Sets the weight on every cell in the area.
                    for (int i = range.row; i < range.row + range.height; i++)
                    {
                        for (int j = range.column; j < range.column + range.width; j++)
                        {
                            range.Worksheet.GetCell(i, j).CellXf.Borders.Weight = value;
                        }
                    }
                }
            }

            public System.Drawing.Color GetColor(BordersIndex index)
            {
                // -1 covers two cases, mixed colours along the edge and an index that has no
                // executor; either one gives Color.Empty.
                var colorIndex = this.GetColorIndex(index);
                if (colorIndex == -1)
                    return System.Drawing.Color.Empty;
                return range.Worksheet.Workbook.Colors[colorIndex];
            }

            public void SetColor(BordersIndex index, System.Drawing.Color color)
            {
                // The palette index is computed once and then applied to each cell side of the
                // edge.
                this.SetColorIndex(index, range.Worksheet.Workbook.Colors.GetColorIndex(color));
            }

            public int GetColorIndex(BordersIndex index)
            {
                // An index missing from the executor table yields an executor that visits no
                // cells, so the operation keeps its starting value of -1.
                var executor = Executor.GetExecutor(index);
                var op = new CompareColorIndexOperation();
                try
                {
                    // The compare operation throws NotSupportedException at the first side that
                    // differs; catching it turns mixed values into -1.
                    executor.Execute(range, op);
                    return op.firstColorIndex;
                }
                catch (NotSupportedException)
                {
                    return -1;
                }
            }

            public void SetColorIndex(BordersIndex index, int colorIndex)
            {
                var executor = Executor.GetExecutor(index);
                var op = new SetColorIndexOperation(colorIndex);
                // Every visited side gets the index, because the set operations never stop the
                // walk early.
                executor.Execute(range, op);
            }

            public BorderLineStyle GetLineStyle(BordersIndex index)
            {
                
                var executor = Executor.GetExecutor(index);
                // Mixed styles along the edge come out as NotSupportedException and are returned
                // as Undefined, as is an index without an executor.
                var op = new CompareLineStyleOperation();
                try
                {
                    executor.Execute(range, op);
                    return op.firstLineStyle;
                }
                catch (NotSupportedException)
                {
                    return BorderLineStyle.Undefined;
                }
            }

            public void SetLineStyle(BordersIndex index, BorderLineStyle lineStyle)
            {
                var executor = Executor.GetExecutor(index);
                var op = new SetLineStyleOperation(lineStyle);
                // Applies the style to every side the executor visits for this index.
                executor.Execute(range, op);
            }

            public BorderWeight GetWeight(BordersIndex index)
            {
                
                var executor = Executor.GetExecutor(index);
                // Same pattern as GetLineStyle: Undefined for mixed weights or for an index
                // without an executor.
                var op = new CompareWeightOperation();
                try
                {
                    executor.Execute(range, op);
                    return op.firstWeight;
                }
                catch (NotSupportedException)
                {
                    return BorderWeight.Undefined;
                }
            }

            public void SetWeight(BordersIndex index, BorderWeight borderWeight)
            {
                var executor = Executor.GetExecutor(index);
                var op = new SetWeightOperation(borderWeight);
                // Writes the weight on each side the executor visits.
                executor.Execute(range, op);
            }

            #endregion

            #region Operations
            /// <summary>
            /// Writes a fixed colour index into one cell side; returning false tells the executor
            /// to keep walking.
            /// </summary>
            private class SetColorIndexOperation : Operation
            {
                public int Value;

                public SetColorIndexOperation(int value)
                {
                    this.Value = value;
                }

                public override bool Run(IBorders borders, BordersIndex index)
                {
                    borders.SetColorIndex(index, Value);
                    return false;
                }
            }

            private class SetLineStyleOperation : Operation
            {
                public BorderLineStyle Value;

                public SetLineStyleOperation(BorderLineStyle value)
                {
                    this.Value = value;
                }

                public override bool Run(IBorders borders, BordersIndex index)
                {
                    borders.SetLineStyle(index, Value);
                    return false;
                }
            }

            private class SetWeightOperation : Operation
            {
                public BorderWeight Value;

                public SetWeightOperation(BorderWeight value)
                {
                    this.Value = value;
                }

                public override bool Run(IBorders borders, BordersIndex index)
                {
                    borders.SetWeight(index, Value);
                    return false;
                }
            }

            /// <summary>
            /// Holds state across one walk: the first visited side sets the reference value and
            /// each later side must match it. A fresh instance is needed for each call because
            /// isFirstCell is never reset.
            /// </summary>
            private class CompareColorIndexOperation : Operation
            {
                bool isFirstCell = true;
                internal int firstColorIndex = -1;

                public override bool Run(IBorders borders, BordersIndex index)
                {
                    if (isFirstCell)
                    {
                        firstColorIndex = borders.GetColorIndex(index);
                        isFirstCell = false;
                    }
                    // On the first side the value is compared with itself, so only later sides can
                    // throw. If no side is visited, firstColorIndex stays -1.
                    if (firstColorIndex != borders.GetColorIndex(index))
                    {
                        throw new NotSupportedException(string.Format(System.Globalization.CultureInfo.InvariantCulture, Resources.GetString("Unsupported"), " border colors"));
                    }
                    return false;
                }
            }

            private class CompareLineStyleOperation : Operation
            {
                bool isFirstCell = true;
                internal BorderLineStyle firstLineStyle = BorderLineStyle.Undefined;

                public override bool Run(IBorders borders, BordersIndex index)
                {
                    if (isFirstCell)
                    {
                        firstLineStyle = borders.GetLineStyle(index);
                        isFirstCell = false;
                    }
                    // Throws on the first style that differs from the first side's style, which
                    // ends the walk; the caller maps this to Undefined.
                    if (firstLineStyle != borders.GetLineStyle(index))
                    {
                        throw new NotSupportedException(string.Format(System.Globalization.CultureInfo.InvariantCulture, Resources.GetString("Unsupported"), " border line styles"));
                    }
                    return false;
                }
            }

            private class CompareWeightOperation : Operation
            {
                bool isFirstCell = true;
                internal BorderWeight firstWeight = BorderWeight.Undefined;

                public override bool Run(IBorders borders, BordersIndex index)
                {
                    if (isFirstCell)
                    {
                        firstWeight = borders.GetWeight(index);
                        isFirstCell = false;
                    }
                    // Any weight that differs from the first side's weight stops the walk with
                    // NotSupportedException.
                    if (firstWeight != borders.GetWeight(index))
                    {
                        throw new NotSupportedException(string.Format(System.Globalization.CultureInfo.InvariantCulture, Resources.GetString("Unsupported"), " border colors"));
                    }
                    return false;
                }
            }

            /// <summary>
            /// Run receives one cell's borders and the side to act on; returning true stops the
            /// executor's walk early.
            /// </summary>
            private abstract class Operation
            {
                public abstract bool Run(IBorders borders, BordersIndex index);
            }
            #endregion
            #region Executors
            /// <summary>
            /// Maps each BordersIndex to a strategy that visits the cell sides forming that border
            /// of an area and hands each side to an operation.
            /// </summary>
            private abstract class Executor
            {
                /// <summary>
                /// Built once by the static constructor and shared by all areas. The executors keep
                /// no per-call state, so one instance serves every area.
                /// </summary>
                static IDictionary<BordersIndex, Executor> _executors;

                static Executor()
                {
                    _executors = CreateExecutors();
                }

                public static Executor GetExecutor(BordersIndex index)
                {
                    // An unmapped index gets a new EmptyExecutor instead of an exception, so
                    // getters return their starting values and setters do nothing.
                    if (!_executors.TryGetValue(index, out var result))
                        return new EmptyExecutor();
                    return result;
                }

                private static IDictionary<BordersIndex, Executor> CreateExecutors()
                {
                    // Both diagonals share one class, set up with the diagonal to pass on to each
                    // cell.
                    Dictionary<BordersIndex, Executor> result = new Dictionary<BordersIndex, Executor>
                    {
                        [BordersIndex.EdgeTop] = new TopExecutor(),
                        [BordersIndex.EdgeBottom] = new BottomExecutor(),
                        [BordersIndex.EdgeLeft] = new LeftExecutor(),
                        [BordersIndex.EdgeRight] = new RightExecutor(),
                        [BordersIndex.InsideHorizontal] = new InsideHorizontalExecutor(),
                        [BordersIndex.InsideVertical] = new InsideVerticalExecutor(),
                        [BordersIndex.DiagonalDown] = new DiagonalExecutor(BordersIndex.DiagonalDown),
                        [BordersIndex.DiagonalUp] = new DiagonalExecutor(BordersIndex.DiagonalUp)
                    };

                    return result;
                }

                public abstract void Execute(AreaRange range, Operation op);

                private class EmptyExecutor : Executor
                {
                    /// <summary>
                    /// Visits no cells and leaves the operation unchanged.
                    /// </summary>
                    public override void Execute(AreaRange range, Operation op)
                    {
                    }
                }

                private class LeftExecutor : Executor
                {
                    public override void Execute(AreaRange range, Operation op)
                    {
                        var worksheetData = range.Worksheet;
                        // Walks the first column from top to bottom, passing the left side of each
                        // cell.
                        for (int i = range.row; i < range.row + range.height; i++)
                        {
                            if (op.Run(worksheetData.GetCell(i, range.column).CellXf.Borders, BordersIndex.EdgeLeft))
                                return;
                        }
                    }
                }

                private class RightExecutor : Executor
                {
                    public override void Execute(AreaRange range, Operation op)
                    {
                        var worksheetData = range.Worksheet;
                        // The last column is column + width - 1; for example, column 3 with width
                        // 2 gives column 4.
                        var column = range.column + range.width - 1;
                        for (int i = range.row; i < range.row + range.height; i++)
                        {
                            if (op.Run(worksheetData.GetCell(i, column).CellXf.Borders, BordersIndex.EdgeRight))
                                return;
                        }
                    }
                }

                private class TopExecutor : Executor
                {
                    public override void Execute(AreaRange range, Operation op)
                    {
                        var worksheetData = range.Worksheet;
                        // Walks the first row from left to right, passing the top side of each
                        // cell.
                        for (int i = range.column; i < range.column + range.width; i++)
                        {
                            if (op.Run(worksheetData.GetCell(range.row, i).CellXf.Borders, BordersIndex.EdgeTop))
                                return;
                        }
                    }
                }

                private class BottomExecutor : Executor
                {
                    public override void Execute(AreaRange range, Operation op)
                    {
                        var worksheetData = range.Worksheet;
                        // The last row is row + height - 1, and each cell in it contributes its
                        // bottom side.
                        var row = range.row + range.height - 1;
                        for (int i = range.column; i < range.column + range.width; i++)
                        {
                            if (op.Run(worksheetData.GetCell(row, i).CellXf.Borders, BordersIndex.EdgeBottom))
                                return;
                        }
                    }
                }

                private class InsideHorizontalExecutor : Executor
                {

                    public override void Execute(AreaRange range, Operation op)
                    {
                        // An inner horizontal line is stored on both cells next to it. The walk
                        // covers the first row's bottom side, the last row's top side, and both
                        // sides of each row in between. For rows 1 to 4 that means row 1 bottom,
                        // row 4 top, and rows 2 and 3 top and bottom.
                        var worksheetData = range.Worksheet;
                        for (int i = range.column; i < range.column + range.width; i++)
                        {
                            if (op.Run(worksheetData.GetCell(range.row, i).CellXf.Borders, BordersIndex.EdgeBottom))
                                return;
                        }
                        var lastrow = range.row + range.height - 1;
                        for (int i = range.column; i < range.column + range.width; i++)
                        {
                            if (op.Run(worksheetData.GetCell(lastrow, i).CellXf.Borders, BordersIndex.EdgeTop))
                                return;
                        }
                        // Middle rows run from row + 1 to row + height - 2, so an area two rows
                        // high has none.
                        for (int i = range.row + 1; i < range.row + range.height - 1; i++)
                        {
                            for (int j = range.column; j < range.column + range.width; j++)
                            {
                                IBorders borders = worksheetData.GetCell(i, j).CellXf.Borders;
                                // Because of short-circuit evaluation, a true from the top side
                                // skips that cell's bottom side and ends the walk.
                                if (op.Run(borders, BordersIndex.EdgeTop) || op.Run(borders, BordersIndex.EdgeBottom))
                                    return;
                            }
                        }
                    }
                }

                private class InsideVerticalExecutor : Executor
                {

                    public override void Execute(AreaRange range, Operation op)
                    {
                        // Mirrors the horizontal case: the first column's right side, the last
                        // column's left side, then both sides of each column in between.
                        var worksheetData = range.Worksheet;
                        for (int i = range.row; i < range.row + range.height; i++)
                        {
                            if (op.Run(worksheetData.GetCell(i, range.column).CellXf.Borders, BordersIndex.EdgeRight))
                                return;
                        }

                        var lastcolumn = range.column + range.width - 1;
                        for (int i = range.row; i < range.row + range.height; i++)
                        {
                            if (op.Run(worksheetData.GetCell(i, lastcolumn).CellXf.Borders, BordersIndex.EdgeLeft))
                                return;
                        }

                        for (int i = range.row; i < range.row + range.height; i++)
                        {
                            // Inner columns run from column + 1 to column + width - 2, so an area
                            // two columns wide has none.
                            for (int j = range.column + 1; j < range.column + range.width - 1; j++)
                            {
                                IBorders borders = worksheetData.GetCell(i, j).CellXf.Borders;
                                if (op.Run(borders, BordersIndex.EdgeLeft) || op.Run(borders, BordersIndex.EdgeRight))
                                    return;
                            }
                        }
                    }
                }

                private class DiagonalExecutor : Executor
                {
                    /// <summary>
                    /// The diagonal this instance passes on; each of the two diagonal entries in
                    /// the table holds its own instance.
                    /// </summary>
                    protected BordersIndex index;

                    public DiagonalExecutor(BordersIndex index)
                    {
                        this.index = index;
                    }

                    public override void Execute(AreaRange range, Operation op)
                    {
                        var worksheetData = range.Worksheet;
                        // A diagonal belongs to each cell on its own, so every cell of the area is
                        // visited.
                        for (int i = range.row; i < range.row + range.height; i++)
                        {
                            for (int j = range.column; j < range.column + range.width; j++)
                            {
                                if (op.Run(worksheetData.GetCell(i, j).CellXf.Borders, index))
                                    return;
                            }
                        }
                    }
                }
            }
            #endregion
        }
	}
}
