/*
 * Represents one or more rectangular blocks of a Worksheet3 as an IRange2 and as a collection of
 * single-block ranges. Constructors that take blocks store them in ranges and call
 * NormalizeRanges. It turns negative indexes or counts into whole-row or whole-column spans,
 * checks bounds and fills normalizedRanges with copies capped at the sheet limits. RowCount,
 * ColumnCount, FirstRow, FirstColumnIndex and Address look only at the first normalized block,
 * while the indexer builds and caches one range per block. EntireRows and EntireColumns write -1
 * markers into copies of the blocks and let the new instance's normalization widen them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Resources;

namespace GrapeCity.Documents.Excel
{
	internal class CellRange3 : IRange2, IRangeCollection, IEnumerable<IRange2>
    {
        /// <summary>
        /// Blocks as passed in; NormalizeRanges overwrites entries that carry negative markers.
        /// Hidden, IsMerged, Rows, Columns and the indexer read this list rather than the capped
        /// one.
        /// </summary>
        private readonly IList<CellRange4> ranges;

        /// <summary>
        /// Capped copies of ranges, rebuilt by NormalizeRanges; the count and position properties
        /// read from it.
        /// </summary>
        private IList<CellRange4> normalizedRanges;
        private IList<CellRange3> items;

        /// <summary>
        /// Decides what CellCount returns: for Row or Column, the first block's row or column
        /// count; otherwise the cells summed over all blocks.
        /// </summary>
        private readonly ResizeUnit resizeUnit;
        private readonly Worksheet3 sheet;
        private readonly string address;
        private Worksheet3 owner;

        public CellRange3(Worksheet3 ws, CellRange4 range, ResizeUnit unit = ResizeUnit.Cell) 
        : this(ws, new List<CellRange4> { range }, unit)
        {
        }
		
		public CellRange3(Worksheet3 ws, int row, int col, int rowCount, int colCount)
		{
			this.Owner = ws;
			var range = new CellRange4(row, col, rowCount, colCount);
			this.ranges = new List<CellRange4>() { range };
			NormalizeRanges();
        }
		
        public CellRange3(Worksheet3 ws, IEnumerable<CellRange4> ranges, ResizeUnit unit = ResizeUnit.Cell)
        {
            this.Owner = ws;
			// ToList makes a private list, so normalization can rewrite entries without touching
			// the caller's sequence.
			this.ranges = ranges.ToList();
            NormalizeRanges();
            this.resizeUnit = unit;
        }

        /// <summary>
        /// Stores only the sheet and the address text; ranges, normalizedRanges and Owner are not
        /// filled here.
        /// </summary>
        public CellRange3(Worksheet3 ws, string address)
        {
            this.sheet = ws;
            this.address = address;
        }

        /// <summary>
        /// A negative index or count in a dimension becomes index 0 with int.MaxValue as count,
        /// meaning the whole dimension. Other blocks need positive counts and must end within
        /// 1048576 rows and 16384 columns, or ArgumentOutOfRangeException is thrown. E.g. row -1,
        /// column 2, size 1 × 3 becomes row 0 with int.MaxValue rows and column 2 with 3 columns.
        /// </summary>
        void NormalizeRanges()
        {
			if (this.normalizedRanges == null)
			{
				this.normalizedRanges = new List<CellRange4>();
            }
            else
			{
				this.normalizedRanges.Clear();
            }
            for (var index = 0; index < ranges.Count; ++index)
            {
                var range = ranges[index];
                int rowIndex = range.Row, columnIndex = range.Column, rowCount = range.RowCount, columnCount = range.ColumnCount;

                if (rowIndex < 0 || rowCount < 0 || columnIndex < 0 || columnCount < 0)
                {
                    if (rowIndex < 0 || rowCount < 0)
                    {
                        rowIndex = 0;
                        rowCount = int.MaxValue;
                    }

                    if (columnIndex < 0 || columnCount < 0)
                    {
                        columnIndex = 0;
                        columnCount = int.MaxValue;
                    }

                    ranges[index] = new CellRange4()
                    {
                        Row = rowIndex, Column = columnIndex, RowCount = rowCount, ColumnCount = columnCount
                    };
                }

                // The whole-dimension marker skips the bounds check, whose index plus count test
                // would reject int.MaxValue; e.g. row 1048570 with 10 rows ends at 1048580 and
                // throws.
                if (rowIndex != 0 || rowCount != int.MaxValue)
				{
					if (rowIndex < 0 || rowCount <= 0 || rowIndex + rowCount > 1048576)
						throw new ArgumentOutOfRangeException("rowCount",ResourceStrings.ExceptionRangeInvalid2);
                }

                if (columnIndex != 0 || columnCount != int.MaxValue)
				{
					if (columnIndex < 0 || columnCount <= 0 || columnIndex + columnCount > 16384)
						throw new ArgumentOutOfRangeException("columnCount",ResourceStrings.ExceptionRangeInvalid2);
                }
            }

            // Second pass over the rewritten blocks: each end is capped at 1048576 rows and 16384
            // columns, so a whole-dimension block stops at the sheet edge.
            foreach (var range in ranges)
                this.normalizedRanges.Add(new CellRange4(range.Row, range.Column,
                    Math.Min(range.EndRow, 1048576) - range.FirstRow,
                    Math.Min(range.EndColumn, 16384) - range.FirstColumn));
        }

		public IRange2 Rows
		{
			// Only the first block is used; the Row unit makes CellCount report its row count.
			get { return new CellRange3(Owner, ranges[0], ResizeUnit.Row); }
		}

		public IRange2 Columns
		{
			get { return new CellRange3(Owner, ranges[0], ResizeUnit.Column); }
		}

		public IRange2 EntireRows
		{
			get
			{
				var list = new List<CellRange4>();
				for (var index = 0; index < this.normalizedRanges.Count; index++)
				{
					var range = this.normalizedRanges[index];
					// -1 for column index and count makes the new range span all columns while
					// keeping these rows, e.g. rows 3–5 of a two-column block become rows 3–5
					// across the sheet.
					range.Column = -1; range.ColumnCount = -1;
					list.Add(range);
				}
				return new CellRange3(Owner, list);
			}
		}

		public IRange2 EntireColumns
		{
			get
			{
				var list = new List<CellRange4>();
				for (var index = 0; index < this.normalizedRanges.Count; index++)
				{
					var range = this.normalizedRanges[index];
					range.Row = -1; range.RowCount = -1;
					list.Add(range);
				}
				return new CellRange3(Owner, list);
			}
		}

		/// <summary>
		/// As the public range's Hidden: the sheet's hidden state of the first range, true only when
		/// it is hidden throughout.
		/// </summary>
		public bool Hidden
		{
			get
			{
				bool? hidden = this.Owner.GetBooleanRangeResult(this.ranges);
				return hidden.HasValue && hidden.Value;
			}
		}

		public IRangeCollection Collection
		{
			get { return this; }
		}

		/// <summary>
		/// Counts blocks, not cells; the indexer and enumerator use it as their bound.
		/// </summary>
		int IRangeCollection.CellCount
		{
			get { return this.normalizedRanges.Count; }
		}
		
		public int CellCount
		{
			get
			{
				if (this.resizeUnit == ResizeUnit.Row)
					return this.normalizedRanges[0].RowCount;
				if (this.resizeUnit == ResizeUnit.Column)
					return this.normalizedRanges[0].ColumnCount;
				
				// Sums cells over all blocks, e.g. 2 × 3 plus 4 × 1 gives 10. A total past
				// int.MaxValue, such as a whole-sheet block of 1048576 × 16384, makes checked
				// arithmetic throw, and -1 is returned.
				int sum = 0;
				try
				{
					foreach (var range in this.normalizedRanges)
						sum = checked(sum + range.RowCount * range.ColumnCount);
				}
				catch (OverflowException)
				{
					return -1;
				}
				return sum;
			}
		}
        
        public int RowCount
        {
            get
            {
                int rowCount = this.normalizedRanges[0].RowCount, rowIndex = this.normalizedRanges[0].Row;
                if (rowCount < 0 || rowIndex < 0)
                    return 1048576;
                return rowCount;
            }
        }
        
        public int ColumnCount
        {
            get
            {
                int columnCount = this.normalizedRanges[0].ColumnCount, columnIndex = this.normalizedRanges[0].Column;
                if (columnCount < 0 || columnIndex < 0)
                    return 16384;
                return columnCount;
            }
        }
        
        public int FirstRow
        {
            get
            {
                int rowIndex = this.normalizedRanges[0].Row;
                if (rowIndex < 0)
                    return 0;
                return rowIndex;
            }
        }
        
        public int FirstColumnIndex
        {
            get
            {
                int columnIndex = this.normalizedRanges[0].Column;
                if (columnIndex < 0)
                    return 0;
                return columnIndex;
            }
        }
		
        public IRange2 this[int index]
        {
            get
            {

                if (index < 0 || index >= Collection.CellCount)
                    throw new ArgumentOutOfRangeException();
                // A single block returns this instance itself; with several, each item is a new
                // Cell-unit range over one uncapped block, created on first access and then
                // reused.
                if (Collection.CellCount == 1)
                    return this;
                if (this.items == null)
			    {
			        this.items = new List<CellRange3>();
                    foreach (var range in this.ranges)
					{
						this.items.Add(new CellRange3(Owner, range));
                    }
                }
                return this.items[index];
            }
        }
		
		public bool IsMerged
		{
			get
			{
				bool? contain = Owner.GetBooleanRangeResult(this.ranges);
				return contain != null && contain.Value;
			}
		}
		
        public string Address
        {
            get
            {
                // Uses the first block only, so a multi-block range reports its first block's
                // address.
                return Owner.GetDisplayString(FirstRow, FirstColumnIndex, RowCount, ColumnCount);
            }
        }

		IEnumerator<IRange2> IEnumerable<IRange2>.GetEnumerator()
		{
			// Goes through the collection indexer once per block, so a single-block range yields
			// itself.
			for (var index = 0; index < this.Collection.CellCount; ++index)
	            yield return ((IRangeCollection)this)[index];
		}
		
		public IEnumerator GetEnumerator()
		{
			return ((IEnumerable<IRange2>)this).GetEnumerator();
		}
		
		public DrawingContext SheetOwner { get { return Owner; } }

	    /// <summary>
	    /// Gets the internal worksheet that owns this object.
	    /// </summary>
	    internal Worksheet3 Owner { get { return owner; } private set { owner = value; } }
	}
}
