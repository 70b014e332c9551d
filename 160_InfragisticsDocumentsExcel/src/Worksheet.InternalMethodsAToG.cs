/*
 * Internal helpers of the worksheet cover several jobs: pivot-table and slicer bookkeeping,
 * cloning of column blocks, conversion between column-width units, and lookup of column blocks,
 * cell formats, hyperlinks, merged regions, tables and shapes. They also compute row and column
 * layout positions and the used range. Column widths are kept as integers in 256ths of the
 * zero-character width. The conversions route every other unit through characters and pixels,
 * scaling by ZeroCharacterWidth and the padding from GetColumnWidthPadding, and doubling pixel
 * widths while formulas are shown in cells. Column positions are measured in 256ths and row
 * positions in twips; the position helpers locate the first item through Columns or Rows and then
 * add up each item's extent. GetUsedRange grows a range from column blocks and rows, then tables,
 * comments, merged regions and shapes, and finally clamps it into the caller's bounds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infragistics.Documents.Core;
using Infragistics.Documents.Excel.Serialization;
using Infragistics.Documents.Excel.Serialization.BIFF8.EscherRecords;

namespace Infragistics.Documents.Excel
{
	/// <summary>
	/// Represents a worksheet object in a <see cref="Workbook"/>.
	/// </summary>
	/// <seealso cref="WorksheetCollection"/>
	/// <seealso cref="IWorkbookProvider.Workbook"/>
	public partial class Worksheet
	{
		#region Methods

		#region Internal Methods

		#region AddSlicer
		internal void AddSlicer(BinaryData slicer)
		{
			// The slicer list is only allocated on the first add, so GetSlicers and
			// ClearPivotTableData must treat a null list as empty.
			if (this._slicers == null)
				this._slicers = new List<BinaryData>();

			this._slicers.Add(slicer);
		}
		#endregion //AddSlicer

		#region ClearPivotTableData
		internal void ClearPivotTableData()
		{
			// Each collection is touched only if it was created; Clear empties the lists but keeps
			// them allocated for later adds.
			if (null != this._pivotTables)
				this._pivotTables.Clear();

			if (null != this._slicers)
				this._slicers.Clear();

			// Shapes hold their own pivot-table data, so the request is forwarded to the shape
			// collection rather than handled here.
			if (null != this.shapes)
				this.shapes.ClearPivotTableData();
		} 
		#endregion // ClearPivotTableData

		#region CloneColumnBlocks
		/// <summary>
		/// Returns clones that cover exactly the columns columnIndex through columnIndex + count -
		/// 1, split at block boundaries. For example, with blocks 0-4 and 5-9, columnIndex 3 and
		/// count 5 give clones 3-4 and 5-7.
		/// </summary>
		internal WorksheetColumnBlock[] CloneColumnBlocks(short columnIndex, short count)
		{
			WorksheetColumnBlock block;
			int blockIndex = this.GetBlockIndexHelper(columnIndex, count, false, out block);

			short firstColumnIndex = columnIndex;
			// Inclusive last column of the requested span.
			short lastColumnIndex = (short)(columnIndex + count - 1);

			// The whole span fits inside the first block, so a single clone is enough.
			if (block.LastColumnIndex >= lastColumnIndex)
			{
				// In this case, we can just one block and re-assign its values.
				return new WorksheetColumnBlock[] { 
					block.Clone(this.Workbook, firstColumnIndex, lastColumnIndex) };
			}
			else
			{
				var result = new List<WorksheetColumnBlock>();

				WorksheetColumnBlock clone = block.Clone(this.Workbook, 
					firstColumnIndex, block.LastColumnIndex);

				result.Add(clone);
				// The count is reduced by the columns actually cloned; in the example the first
				// clone has 2 columns, leaving 3.
				int countRemaining = count - clone.CountOfColumns;
				firstColumnIndex = (short)(firstColumnIndex + clone.CountOfColumns);
				
                // Each pass moves to the next entry of columnBlocks and starts its clone at
                // firstColumnIndex, whatever that block's own first index is, so consecutive
                // entries must cover adjacent columns.
                while (countRemaining > 0)
				{
					blockIndex++;
					block = this.columnBlocks[blockIndex];

					// Math.Min cuts the final block off at the requested last column; in the
					// example block 5-9 is cloned as 5-7.
					clone = block.Clone(this.Workbook, firstColumnIndex, (short)Math.Min(block.LastColumnIndex, lastColumnIndex));
					result.Add(clone);
					countRemaining -= clone.CountOfColumns;
					firstColumnIndex = (short)(firstColumnIndex + clone.CountOfColumns);
				}

				return result.ToArray();
			}
		}
		#endregion //CloneColumnBlocks

		#region ConvertCharactersPaddingExcludedToPixels
		/// <summary>
		/// Returns the converted value in pixels.
		/// </summary>
		/// <param name="displayWidth">The value in character widths.</param>
		internal double ConvertCharactersPaddingExcludedToPixels(double displayWidth)
		{
			// Below one character the padded character width is scaled proportionally; from one
			// character up each character counts zeroCharacterWidth and the padding is added once.
			// Both branches give zeroCharacterWidth + padding at exactly 1, so the curve has no
			// jump. For example, assuming a zero width of 7 and a padding of 5, 0.5 gives 6 pixels
			// and 2 gives 19.
			double zeroCharacterWidth = this.ZeroCharacterWidth;
			int padding = GetColumnWidthPadding(zeroCharacterWidth);
			double paddedZeroCharacterWidth = zeroCharacterWidth + padding;
			
			double result;
			if (displayWidth < 1)
				result = displayWidth * paddedZeroCharacterWidth;
			else
				result = displayWidth * zeroCharacterWidth + padding;

			// Results are whole pixels, with halves rounded away from zero (18.5 becomes 19).
			result = MathUtilities.MidpointRoundingAwayFromZero(result);

			// Showing formulas doubles the pixel width; ConvertPixelsToCharacters and
			// ConvertPixelsToCharactersPaddingExcluded halve and floor to undo this.
			if (this.DisplayOptions.ShowFormulasInCells)
				result *= 2;

			return result;
		} 
		#endregion // ConvertCharactersPaddingExcludedToPixels

		#region ConvertCharactersToPixels

		internal double ConvertCharactersToPixels(double width, bool snapToPixels)
		{
			// No padding is applied here, unlike the padding-excluded conversion.
			double result = width*this.ZeroCharacterWidth;

			// Snapping happens before the doubling, so with both active the result is always an
			// even whole number.
			if (snapToPixels)
				result = MathUtilities.MidpointRoundingAwayFromZero( result );

			if (this.DisplayOptions.ShowFormulasInCells)
				result *= 2;

			return result;
		} 
		#endregion // ConvertCharactersToPixels

		#region ConvertFromCharacter256thsIntHorizontal

		/// <summary>
		/// Converts a stored width in 256ths into the requested unit by cascading: 256ths, then
		/// characters (divide by 256), then pixels, then either padding-excluded characters or
		/// twips and finally points. For example, 2304 becomes 9 characters, which is 63 pixels for
		/// a zero width of 7.
		/// </summary>
		internal double ConvertFromCharacter256thsIntHorizontal(int character256ths, WorksheetColumnWidthUnit units, bool snapToPixels = true)
		{
			Utilities.VerifyWorksheetColumnWidthUnit(units);

			// 256th is also the minimum width so even if the integer version is negative return as we cannot convert
			if (character256ths < 0)
				return Double.NaN;

			// A negative value means the default width, matching
			// ConvertToCharacter256thsIntHorizontal, which stores NaN as -1.
			double result = (double)character256ths;

			if (units == WorksheetColumnWidthUnit.Character256th)
				return result;

			result /= 256;

			if (units == WorksheetColumnWidthUnit.Character)
				return result;

			// Pixels carry the snapping and the formula doubling of ConvertCharactersToPixels.
			result = this.ConvertCharactersToPixels(result, snapToPixels);

			if (units == WorksheetColumnWidthUnit.Pixel)
				return result;

			// The integer version doesn't seem to consider padded character width
			// set the column width to 9.28515625 then call ColumnWidthInPixels and it returns 67.285
			// if you subtract padding from that you get 66 and yet when you ask for this it returns
			// 9.29 which corresponds to 66.99609375
			if (units == WorksheetColumnWidthUnit.CharacterPaddingExcluded)
				return this.ConvertPixelsToCharactersPaddingExcluded(result);

			// The twips step uses the same false flag that GetColumnWidthInTwips labels
			// fromScreen.
			result = Workbook.ConvertPixelsToTwips(this.Workbook, result, false);

			if (units == WorksheetColumnWidthUnit.Twip)
				return result;

			if (units == WorksheetColumnWidthUnit.Point)
				return Workbook.ConvertTwipsToPoints(result);

			// Reached only by a unit that passes verification but matches none of the branches
			// above.
			return Double.NaN; // invalid units
		}

		#endregion // ConvertFromCharacter256thsIntHorizontal

		#region ConvertPixelsToCharacters

		/// <summary>
		/// Pixel widths are doubled when formulas are shown, so they are halved first and floored.
		/// For example, 127 pixels becomes 63 before the division. The result keeps its fraction.
		/// </summary>
		internal double ConvertPixelsToCharacters(double pixels)
		{
			if (this.DisplayOptions.ShowFormulasInCells)
				pixels = Math.Floor(pixels / 2);

			double result = pixels / this.ZeroCharacterWidth;

			return result;
		} 
		#endregion // ConvertPixelsToCharacters

		#region ConvertPixelsToCharactersPaddingExcluded

		/// <summary>
		/// Inverse of ConvertCharactersPaddingExcludedToPixels. Below one padded character the
		/// pixels are divided by the padded width; otherwise the padding is removed first. Assuming
		/// a zero width of 7 and a padding of 5, 6 pixels gives 0.5 and 19 gives 2.
		/// </summary>
		internal double ConvertPixelsToCharactersPaddingExcluded(double pixels)
		{
			if (this.DisplayOptions.ShowFormulasInCells)
				pixels = Math.Floor(pixels / 2);

			double zeroCharacterWidth = this.ZeroCharacterWidth;
			int padding = GetColumnWidthPadding(zeroCharacterWidth);
			double paddedZeroCharacterWidth = zeroCharacterWidth + padding;
			
			double result;

			if (pixels < paddedZeroCharacterWidth)
				result = pixels / paddedZeroCharacterWidth;
			else
				result = (pixels - padding) / zeroCharacterWidth;

			// Rounded to two decimals, so a value like 2.714 is reported as 2.71.
			result = MathUtilities.MidpointRoundingAwayFromZero(result, 2);

			return result;
		} 
		#endregion //ConvertPixelsToCharactersPaddingExcluded

		#region ConvertToCharacter256thsIntHorizontal

		/// <summary>
		/// Inverse of ConvertFromCharacter256thsIntHorizontal. Every unit is first turned into
		/// characters, then multiplied by 256 and truncated, so fractions of a 256th are dropped
		/// rather than rounded.
		/// </summary>
		internal int ConvertToCharacter256thsIntHorizontal(double value, WorksheetColumnWidthUnit units, bool snapToPixels = true)
		{
			if (Double.IsInfinity(value))
				throw new ArgumentException(Utilities.GetString("LE_ArgumentException_InfiniteColumnWidth"), "value");

			Utilities.VerifyWorksheetColumnWidthUnit(units);

			// This should really track NaN as a -1 as it is documented as the "default" 
			// value for a column block width.
			if (Double.IsNaN(value))
				return -1;

			// Character256th needs no scaling; it is only truncated at the end.
			switch (units)
			{
				case WorksheetColumnWidthUnit.Character256th:
					break;

				case WorksheetColumnWidthUnit.Character:
					value *= 256;
					break;

				case WorksheetColumnWidthUnit.CharacterPaddingExcluded:
					// The integer version doesn't seem to consider padded character width
					// set the column width to 9.28515625 then call ColumnWidthInPixels and it returns 67.285
					// if you subtract padding from that you get 66 and yet when you ask for this it returns
					// 9.29 which corresponds to 66.99609375
					value = this.ConvertCharactersPaddingExcludedToPixels(value);
					// Going through pixels makes padding-excluded widths include the rounding and
					// padding. Assuming a zero width of 7 and a padding of 5, 2 becomes 19 pixels,
					// then 2.714 characters, then 694 after truncation.
					value = this.ConvertPixelsToCharacters(value);
					value *= 256;
					break;

				case WorksheetColumnWidthUnit.Pixel:
					value = this.ConvertPixelsToCharacters(value);
					value *= 256;
					break;

				case WorksheetColumnWidthUnit.Point:
					// Points are converted to twips and then to pixels, honouring snapToPixels,
					// before the shared pixel-to-character step.
					value = Workbook.ConvertPointsToTwips(value);
					value = Workbook.ConvertTwipsToPixels(this.Workbook, value, false, snapToPixels);
					value = this.ConvertPixelsToCharacters(value);
					value *= 256;
					break;

				case WorksheetColumnWidthUnit.Twip:
					value = Workbook.ConvertTwipsToPixels(this.Workbook, value, false, snapToPixels);
					value = this.ConvertPixelsToCharacters(value);
					value *= 256;
					break;
			}

			// Truncation goes toward zero, so 694.86 is stored as 694.
			return (int)MathUtilities.Truncate(value);
		}

		#endregion // ConvertToCharacter256thsIntHorizontal

        #region CreateCustomViewDisplayOptions

        /// <summary>
        /// Custom views get display options bound to both this worksheet and the owning view.
        /// </summary>
        internal override DisplayOptionsBase CreateCustomViewDisplayOptions(CustomView owner)
        {
            return new CustomViewDisplayOptions(this, owner);
        }

        #endregion // CreateCustomViewDisplayOptions

        #region CreateCustomViewPrintOptions

        internal override PrintOptionsBase CreateCustomViewPrintOptions()
        {
            return new PrintOptions(this, true);
        }

        #endregion // CreateCustomViewPrintOptions


        #region DeleteCellsAndShiftUp

        /// <summary>
        /// Removes one row's cells in the column span by moving every row below it, up to the last
        /// allowed row, up by one. The freed cells at the bottom take the default format.
        /// </summary>
        internal WorksheetCellShiftResult DeleteCellsAndShiftUp(int rowIndex, short firstColumnIndex, short lastColumnIndex)
		{
            return this.ShiftCellsVertically(
                rowIndex + 1, Rows.MaxCount - 1, firstColumnIndex, lastColumnIndex, -1,
                CellShiftInitializeFormatType.UseDefaultFormat);
		}

        #endregion // DeleteCellsAndShiftUp

        #region DirtyMeasuredRowHeight
		internal void DirtyMeasuredRowHeight( )
		{
			// -1 is the dirty value for the version stamp recorded with the measured row height.
			this.measuredRowHeight_DefaultFontVersion = -1;
		}
		#endregion //DirtyMeasuredRowHeight

		#region ExtendRegionForMergedCells

		/// <summary>
		/// Grows range until it covers every merged region it touches. Within one pass later
		/// regions are tested against the already-grown range, but a region seen earlier may only
		/// intersect after the range grows, so another pass is run. For example, with range A1 and
		/// regions B2:C3 then A1:B2, pass one yields A1:B2 and pass two yields A1:C3.
		/// </summary>
		internal void ExtendRegionForMergedCells(ref WorksheetRegionAddress range, HashSet<WorksheetMergedCellsRegion> intersectingRegions = null)
		{
			if (this.HasMergedCellRegions)
			{
				// Kept to detect whether this pass changed anything; an unchanged pass ends the
				// recursion.
				var originalRange = range;

				foreach (WorksheetMergedCellsRegion mcr in this.MergedCellsRegions)
				{
					WorksheetRegionAddress mcrRange = mcr.Address;

					if (mcrRange.IntersectsWith(range) == false)
						continue;

					// Being a HashSet, regions met again in later passes are recorded once, so its
					// Count can be compared with the total number of merged regions.
					if (intersectingRegions != null)
						intersectingRegions.Add(mcr);

					short firstColumnIndex = range.FirstColumnIndex;
					int firstRowIndex = range.FirstRowIndex;
					short lastColumnIndex = range.LastColumnIndex;
					int lastRowIndex = range.LastRowIndex;

					if (mcrRange.FirstColumnIndex < firstColumnIndex)
						firstColumnIndex = mcrRange.FirstColumnIndex;

					if (mcrRange.FirstRowIndex < firstRowIndex)
						firstRowIndex = mcrRange.FirstRowIndex;

					if (mcrRange.LastColumnIndex > lastColumnIndex)
						lastColumnIndex = mcrRange.LastColumnIndex;

					if (mcrRange.LastRowIndex > lastRowIndex)
						lastRowIndex = mcrRange.LastRowIndex;

					// WorksheetRegionAddress takes its bounds in the order row, row, column,
					// column.
					range = new WorksheetRegionAddress(firstRowIndex, lastRowIndex, firstColumnIndex, lastColumnIndex);
				}

				if (range != originalRange &&
					// We need to ensure that we do not end up with an infinite recursion 
					// in that we only want to recurse if we did not already process 
					// all of the intersecting regions (from our first pass).
					(intersectingRegions == null || intersectingRegions.Count < this.MergedCellsRegions.Count))
				{
					// Without a set, recursion still ends because the range only grows and is
					// bounded by the union of the merged regions.
					this.ExtendRegionForMergedCells(ref range, intersectingRegions);
				}
			}
		}

		#endregion // ExtendRegionForMergedCells

		#region GetCachedRegion

		internal WorksheetRegion GetCachedRegion( WorksheetRegionAddress regionAddress )
		{
			return this.GetCachedRegion( regionAddress.FirstRowIndex,
				(int)regionAddress.FirstColumnIndex,
				regionAddress.LastRowIndex,
				(int)regionAddress.LastColumnIndex );
		}


		internal WorksheetRegion GetCachedRegion( int firstRow, int firstColumn, int lastRow, int lastColumn )
		{
			// The candidate is built first so AddCachedRegion can report an already cached region
			// instead.
			WorksheetRegion newRegion = new WorksheetRegion( this, firstRow, firstColumn, lastRow, lastColumn, false );

			WorksheetRegion existing;

			this.AddCachedRegion( newRegion, out existing, false );

			// An existing region reported by AddCachedRegion is returned in preference to the
			// candidate, which is then discarded.
			return existing ?? newRegion;
		}
		#endregion //GetCachedRegion

		#region GetCellAssociatedTableInternal
		/// <summary>
		/// The first table in collection order that contains the cell wins; returns null when none
		/// contains it.
		/// </summary>
		internal WorksheetTable GetCellAssociatedTableInternal(int rowIndex, short columnIndex)
		{
			WorksheetTableCollection tables = this.Tables;

			for (int i = 0; i < tables.Count; i++)
			{
				WorksheetTable table = tables[i];

				if (table.Contains(rowIndex, columnIndex))
					return table;
			}

			return null;
		}
		#endregion //GetCellAssociatedTableInternal

		#region GetCellFormatElementReadOnly

		/// <summary>
		/// Resolution order is the cell's own format stored on the row, then the row's format if it
		/// has one, then the format of the column block that holds the column. The column block is
		/// also the answer when no row is given.
		/// </summary>
		internal WorksheetCellFormatData GetCellFormatElementReadOnly(WorksheetRow row, short columnIndex)
		{
			if (row != null)
			{
				WorksheetCellFormatData rowValue = row.TryGetCellFormat(columnIndex);

				if (rowValue != null)
					return rowValue;

				if (row.HasCellFormat)
					return row.CellFormatInternal.Element;
			}

			return this.GetColumnBlock(columnIndex).CellFormat;
		} 
		#endregion // GetCellFormatElementReadOnly

		#region GetCellHyperlink
		/// <summary>
		/// Hyperlinks are scanned from last to first, so the last one in the collection wins when
		/// several cover the same cell.
		/// </summary>
		internal WorksheetHyperlink GetCellHyperlink(WorksheetRow row, int rowIndex, int columnIndex)
		{
			short c = (short)columnIndex;
			WorksheetMergedCellsRegion associatedMcr = this.GetCellAssociatedMergedCellsRegion(rowIndex, c);
			WorksheetHyperlinkCollection hyperlinks = this.Hyperlinks;

			for (int i = hyperlinks.Count - 1; i >= 0; i--)
			{
				WorksheetHyperlink hyperlink = hyperlinks[i];

				// In a merged cell every cell of the region resolves to a hyperlink that
				// intersects the region, not only one that contains the exact cell.
				if (associatedMcr != null)
				{
					// if a hyperlink falls in a merged cell, its 
					// actually over the top-left cell of the merged range
					if (associatedMcr.IntersectsWith(hyperlink.SourceRegion))
						return hyperlink;
				}
				else
				{

					if (hyperlink.SourceRegion.Contains(rowIndex, c))
						return hyperlink;
				}
			}

			// Like all cell-level properties, we should consider the value of the row.
			return (row != null) ? row.GetCellFormulaHyperlink(c) : null;
		}
		#endregion //GetCellHyperlink

		#region GetColumnBlock

		internal WorksheetColumnBlock GetColumnBlock(short columnIndex)
		{
			int blockIndex = this.GetColumnBlockIndex(columnIndex);

			return this.columnBlocks[blockIndex];
		}
		#endregion //GetColumnBlock

		#region GetColumnBlockIndex

		/// <summary>
		/// A negative search result is taken as the complement of the insertion point; subtracting
		/// one gives the block that starts before the column. For example, with blocks starting at
		/// 0 and 10, column 5 yields ~1, which becomes 0. A column before every block gives -1.
		/// </summary>
		internal int GetColumnBlockIndex(short columnIndex)
		{
			// In some cases when we just want to retrieve the last block prior 
			// to an item, we should not just track the exact block hit so that
			// we don't create une-necessary empty blocks on the end.
			// 
			int index = this.BinarySearchForColumnBlock(columnIndex);

			if (index < 0)
				index = ~index - 1;

			return index;
		}
		#endregion //GetColumnBlockIndex

		#region GetColumnPosition
		internal WorksheetItemPosition GetColumnPosition(int columnIndex)
		{
			int offset;
			
			// Column 0 sits at offset 0, so the distance call is skipped.
			if (columnIndex == 0)
				offset = 0;
			else
				this.Columns.GetDistanceToLeftOfColumnsIn256ths(0, columnIndex, out _, out offset);

			WorksheetColumnBlock block = this.GetColumnBlock((short)columnIndex);
			// The extent is the width of the block holding the column, in 256ths and rounded to a
			// whole number.
			int extent = (int)MathUtilities.MidpointRoundingAwayFromZero(block.GetWidth(this, WorksheetColumnWidthUnit.Character256th));

			return new WorksheetItemPosition(columnIndex, offset, extent);
		}
		#endregion // GetColumnPosition

		#region GetColumnPositionFromOffset

		internal WorksheetItemPosition GetColumnPositionFromOffset(int offsetInCharWidth256ths)
		{
			int offset = 0;
			int availableWidth256ths = offsetInCharWidth256ths;
			
			// The call finds the column at the requested offset and rewrites availableWidth256ths.
			this.Columns.GetIndexesOfColumnsIn256ths(ref offset, ref availableWidth256ths, out _, out int c);

			WorksheetColumnBlock block = this.GetColumnBlock((short)c);
			int extent = (int)MathUtilities.MidpointRoundingAwayFromZero(block.GetWidth(this, WorksheetColumnWidthUnit.Character256th));

			// The column's left edge is the requested offset minus the value the call left in
			// availableWidth256ths.
			return new WorksheetItemPosition(c, offsetInCharWidth256ths - availableWidth256ths, extent);
		}

		#endregion // GetColumnPositionFromOffset

		#region GetColumnPositionsFromOffset

		/// <summary>
		/// Lists positions of the columns that are visible in a window of availableExtent 256ths
		/// starting at the given offset, stopping at maxIndex.
		/// </summary>
		internal IList<WorksheetItemPosition> GetColumnPositionsFromOffset(int offsetInCharWidth256ths, int availableExtent, int maxIndex = Int32.MaxValue)
		{
			var result = new List<WorksheetItemPosition>();

			int offset = offsetInCharWidth256ths;
			// The second argument is the far edge of the window, not its width.
			int availableWidth256ths = offsetInCharWidth256ths + availableExtent;

			this.Columns.GetIndexesOfColumnsIn256ths(ref offset, ref availableWidth256ths, out int start, out int end);

			// Positions start from the requested offset minus the value the call left in offset,
			// then advance by each column's extent, so adjacent entries touch.
			int position = offsetInCharWidth256ths - offset;
			int lastIndex = Math.Min(end, maxIndex);

			for (int i = start; i <= lastIndex; i++)
			{
				WorksheetColumnBlock block = this.GetColumnBlock((short)i);
				int extent = (int)MathUtilities.MidpointRoundingAwayFromZero(block.GetWidth(this, WorksheetColumnWidthUnit.Character256th));

				// Zero-width columns are left out of the result but still advance position by
				// their zero extent.
				if (extent != 0)
					result.Add(new WorksheetItemPosition(i, position, extent));

				position += extent;
			}

			return result;
		}

		#endregion // GetColumnPositionsFromOffset

		#region GetColumnPositions

		internal IList<WorksheetItemPosition> GetColumnPositions(int startIndex, int availableExtent, int maxIndex = Int32.MaxValue)
		{
			// Converts the start index into its left offset and reuses the offset-based walk.
			return this.GetColumnPositionsFromOffset((int)this.GetColumnPosition(startIndex).Offset, availableExtent, maxIndex);
		}

		#endregion // GetColumnPositions

		#region GetColumnsInRange

		/// <summary>
		/// Columns are produced on demand through GetColumn.
		/// </summary>
		internal IEnumerable<WorksheetColumn> GetColumnsInRange(short startIndex, short endIndex, bool enumerateForwards)
		{
			return new WorksheetSheetElementEnumerator<WorksheetColumn>(this, startIndex, endIndex,
				delegate(WorksheetSheetElementEnumerator<WorksheetColumn> enumerator, int i)
				{
					return this.GetColumn((short)i);
				}, 
				(enumerator) =>
					{
						
						// Candidate indexes are maxColumnIterationCount consecutive values,
						// counting up from RangeStart or down from RangeEnd depending on
						// EnumerateForwards; the sequence itself is not cut at the other end of
						// the range.
						return enumerator.EnumerateForwards ?
							Enumerable.Range(0, Worksheet.maxColumnIterationCount).Select(i => (int)enumerator.RangeStart + i) :
							Enumerable.Range(0, Worksheet.maxColumnIterationCount).Select(i => (int)enumerator.RangeEnd - i);
					}, 
				enumerateForwards, 
				empty: false);
		}
		#endregion //GetColumnsInRange

		#region GetColumnWidthIn256ths
		internal int GetColumnWidthIn256ths(int columnIndex, bool treatAllAsVisible = false)
		{
			// A negative index has no block and so resolves to the default width.
			WorksheetColumnBlock block = columnIndex < 0 ? null : this.GetColumnBlock((short)columnIndex);
			return this.GetColumnWidthIn256ths(block, treatAllAsVisible);
		}
		#endregion //GetColumnWidthIn256ths

		#region GetColumnWidthIn256ths

		/// <summary>
		/// Hidden blocks report 0 unless treatAllAsVisible is set. A negative stored width, such as
		/// the -1 stored for NaN, falls back to DefaultColumnWidth, as does a null block.
		/// </summary>
		internal int GetColumnWidthIn256ths(WorksheetColumnBlock columnBlock, bool treatAllAsVisible = false)
		{
			if (columnBlock != null)
			{
				if (!treatAllAsVisible)
				{
					if (columnBlock.Hidden)
						return 0;
				}

				int width = columnBlock.Width;

				if (width >= 0)
					return width;
			}

			return this.DefaultColumnWidth;
		}

		#endregion // GetColumnWidthIn256ths

		#region GetColumnWidthInTwips

		internal int GetColumnWidthInTwips( int columnIndex, bool treatAllAsVisible = false )
		{
			double pixels = this.GetColumnWidthInPixels( columnIndex, treatAllAsVisible );
			// The int cast truncates, so the twips result is rounded down for positive widths.
			int result = (int)Workbook.ConvertPixelsToTwips( this.Workbook, pixels, /* fromScreen */ false );
			return result;
		}

		internal int GetColumnWidthInTwips(WorksheetColumnBlock column, bool treatAllAsVisible)
		{
			double pixels = this.GetColumnWidthInPixels( column, treatAllAsVisible );
			int result = (int)Workbook.ConvertPixelsToTwips( this.Workbook, pixels, /* fromScreen */ false );
			return result;
		}
		#endregion // GetColumnWidthInTwips

		#region GetColumnWidthInPixels

		internal double GetColumnWidthInPixels(int columnIndex, bool treatAllAsVisible = false)
		{
			WorksheetColumnBlock column = null;

			if (columnIndex >= 0)
				column = this.GetColumnBlock((short)columnIndex);

			return GetColumnWidthInPixels(column, treatAllAsVisible);
		}

		internal double GetColumnWidthInPixels(WorksheetColumnBlock column, bool treatAllAsVisible)
		{
			if (column != null)
			{
				// Width in pixels comes from the block itself, with hidden handling controlled by
				// treatAllAsVisible.
				return column.GetWidth(this, WorksheetColumnWidthUnit.Pixel, treatAllAsVisible);
			}

			// A null block, which is what a negative index gives, uses the sheet default width.
			return GetDefaultColumnWidth(WorksheetColumnWidthUnit.Pixel);
		}

		internal double GetColumnWidthInPixels(int startColumnIndex, int endColumnIndex, bool treatAllAsVisible = false)
		{
			// We should be consistent about the unit used to calculate the width across the range.
			//
			this.Columns.GetDistanceToLeftOfColumnsIn256ths(startColumnIndex, endColumnIndex + 1, out int left, out int right, treatAllAsVisible);
			// Summing in 256ths and converting once means rounding happens once for the whole
			// range. For example, three columns of 2.4 pixels give 7.2, which rounds to 7, where
			// rounding each column would give 6. endColumnIndex is inclusive because of the + 1
			// above.
			int width = right - left;
			return MathUtilities.MidpointRoundingAwayFromZero(this.ConvertFromCharacter256thsIntHorizontal(width, WorksheetColumnWidthUnit.Pixel));
				
		}
		#endregion //GetColumnWidthInPixels

		#region GetColumnWidthPadding

		internal int GetColumnWidthPadding()
		{
			return GetColumnWidthPadding((double)this.ZeroCharacterWidth);
		} 
		#endregion //GetColumnWidthPadding

		#region GetCellAssociatedMergedCellsRegion

		internal WorksheetMergedCellsRegion GetCellAssociatedMergedCellsRegion(int rowIndex, short columnIndex)
		{
			// Only cells that own a merged region have an entry, so any other cell gives null, and
			// so does a sheet with no entries at all.
			if (!this.HasCellOwnedAssociatedMergedCellsRegions)
				return null;

			WorksheetCellAddress address = new WorksheetCellAddress(rowIndex, columnIndex);
			if (this.CellOwnedAssociatedMergedCellsRegions.TryGetValue(address, out WorksheetMergedCellsRegion region))
				return region;

			return null;
		} 
		#endregion // GetCellAssociatedMergedCellsRegion

		#region GetPivotTables
		internal IEnumerable<PivotTableInfo> GetPivotTables()
		{
			// A null list, meaning no pivot table was ever added, is reported as empty rather than
			// null.
			if (null == this._pivotTables)
				return Enumerable.Empty<PivotTableInfo>();

			return this._pivotTables;
		} 
		#endregion // GetPivotTables

		#region GetRowHeightInTwips

		internal int GetRowHeightInTwips(int rowIndex, bool treatAllAsVisible = false, bool isForShapeSerialization = false)
		{
			WorksheetRow row = null;

			if (rowIndex >= 0 && this.rows != null)
			{
				// The row height may need to account for an adjacent row so we may need to recreate the row.
				//
				row = this.rows.GetIfCreated(rowIndex);

				// A row that does not exist may still need one because of its neighbours' borders.
				// VerifyThicknesses on the row above and below reports whether anything changed;
				// if so the row is looked up again, since it may now exist.
				if (row == null)
				{
					bool dirtyRow = false;

					if (0 < rowIndex)
					{
						var prevRow = this.rows.GetIfCreated(rowIndex - 1);

						if (prevRow != null)
							dirtyRow |= prevRow.VerifyThicknesses();
					}

					// The next row is checked only when one can exist under the current file
					// format's row limit.
					int maxRowIndex = Workbook.GetMaxRowCount(this.CurrentFormat) - 1;

					if (rowIndex < maxRowIndex)
					{
						WorksheetRow nextRow = this.rows.GetIfCreated(rowIndex + 1);

						if (nextRow != null)
							dirtyRow |= nextRow.VerifyThicknesses();
					}

					if (dirtyRow)
						row = this.rows.GetIfCreated(rowIndex);
				}
			}

			// A row that still does not exist resolves to the default height.
			int result = this.GetRowHeightInTwips(row, treatAllAsVisible);

			if (isForShapeSerialization && this.Workbook != null)
			{
				// enlarge the extent to account for dpi difference
				// unless the row has been resized since we'd loose data then
				if (row == null || (!row.HasCustomHeight && !this.HasCustomDefaultRowHeight))
					result = (int)MathUtilities.MidpointRoundingAwayFromZero(result * (this.Workbook.ScreenDpiResolved.Height / Workbook.ProcessDpi.Height));
			}

			return result;
		}

		internal int GetRowHeightInTwips(WorksheetRow row, bool treatAllAsVisible)
		{
			if (row == null)
			{
				// A missing row takes the sheet defaults: 0 when default rows are hidden and
				// hidden rows count, otherwise DefaultRowHeight.
				if (!treatAllAsVisible)
				{
					if (this.DefaultRowHidden)
						return 0;
				}

				return this.DefaultRowHeight;
			}

			return row.GetResolvedHeight(treatAllAsVisible);
		}

		internal double GetRowHeightInPixels( int rowIndex, bool treatAllAsVisible = false )
		{
			int heightInTwips = this.GetRowHeightInTwips( rowIndex, treatAllAsVisible );
			// Single rows use the resolved pixel DPI and snap to whole pixels.
			double heightInPixels = Workbook.ConvertTwipsToPixels( this.Workbook, heightInTwips, /* resolvePixelDpi */ true, 
				/* snapToPixels */ true );
			return heightInPixels;
		}

		internal double GetRowHeightInPixels(int startRowIndex, int endRowIndex, bool treatAllAsVisible)
		{
			using (Workbook.CacheMetricsProvider(this.Workbook))
			{
				// endRowIndex is inclusive. The distance is measured once across the range and
				// converted once, so rounding is not accumulated per row, all within one
				// metrics-cache scope.
				Rows.GetDistanceToTopOfRows(startRowIndex, endRowIndex + 1, out long top, out long bottom, treatAllAsVisible);
				return MathUtilities.MidpointRoundingAwayFromZero(Workbook.ConvertTwipsToPixels(this.Workbook, bottom - top, false, true));
			}
		}
		#endregion //GetRowHeightInTwips

		#region GetRowPosition
		internal WorksheetItemPosition GetRowPosition(int rowIndex)
		{
			using (Workbook.CacheMetricsProvider(this.Workbook))
			{
				long offset;

				// Row 0 sits at offset 0, so the distance walk is skipped.
				if (rowIndex == 0)
					offset = 0;
				else
					this.Rows.GetDistanceToTopOfRows(0, rowIndex, out _, out offset);

				// Row offsets and extents are in twips, unlike columns, which use 256ths.
				int extent = this.GetRowHeightInTwips(rowIndex);

				return new WorksheetItemPosition(rowIndex, offset, extent);
			}
		} 
		#endregion // GetRowPosition

		#region GetRowPositionFromOffset

		internal WorksheetItemPosition GetRowPositionFromOffset(long offsetTwips)
		{
			long offset = 0;
			long maxTwips = offsetTwips;
			
			this.Rows.GetIndexesOfRows(ref offset, ref maxTwips, out _, out int r);

			int extent = this.GetRowHeightInTwips(r);

			// The row's top is the requested offset minus the value the call left in maxTwips.
			return new WorksheetItemPosition(r, offsetTwips - maxTwips, extent);
		}

		#endregion // GetRowPositionFromOffset

		#region GetRowPositionsFromOffset

		internal IList<WorksheetItemPosition> GetRowPositionsFromOffset(long offsetTwips, long availableExtent, int maxIndex = Int32.MaxValue)
		{
			var result = new List<WorksheetItemPosition>();

			long offset = offsetTwips;
			// The second argument is the far edge of the window in twips.
			long maxTwips = offsetTwips + availableExtent;

			this.Rows.GetIndexesOfRows(ref offset, ref maxTwips, out int firstIndex, out int lastIndex);

			// Positions advance from here by each row's extent, so adjacent entries touch.
			long position = offsetTwips - offset;

			lastIndex = Math.Min(lastIndex, maxIndex);

			// When default rows are hidden, a row that does not exist has height 0, so only
			// existing rows need to be walked. Otherwise every index in the range is measured,
			// because rows that do not exist take the visible default height.
			if (this.DefaultRowHidden)
			{
				foreach (WorksheetRow row in this.Rows.GetItemsInRange(firstIndex, lastIndex))
				{
					int extent = this.GetRowHeightInTwips(row, false);

					// Zero-height rows are left out of the result but still advance position by 0.
					if (extent != 0)
						result.Add(new WorksheetItemPosition(row.Index, position, extent));

					position += extent;
				}
			}
			else
			{
				for (int r = firstIndex; r <= lastIndex; r++)
				{
					int extent = this.GetRowHeightInTwips(r);

					if (extent != 0)
						result.Add(new WorksheetItemPosition(r, position, extent));

					position += extent;
				}
			}

			return result;
		}

		#endregion // GetRowPositionsFromOffset

		#region GetRowPositions

		internal IList<WorksheetItemPosition> GetRowPositions(int startIndex, long availableExtent, int maxIndex = Int32.MaxValue)
		{
			// Converts the start row into its top offset and reuses the offset-based walk.
			return this.GetRowPositionsFromOffset(this.GetRowPosition(startIndex).Offset, availableExtent, maxIndex);
		}

		#endregion // GetRowPositions

		#region GetShapeById
		internal WorksheetShape GetShapeById(uint shapeId, out WorksheetShapeCollection ownerCollection)
		{
			return GetShapeById(this.shapes, shapeId, out ownerCollection);
		} 

		/// <summary>
		/// Depth-first search in collection order; the first shape with the id wins, whether it
		/// sits at the top level or inside a group. ownerCollection is the collection that directly
		/// holds the match: this collection for top-level shapes, otherwise whatever the group
		/// search reports. A null collection yields null.
		/// </summary>
		internal static WorksheetShape GetShapeById(WorksheetShapeCollection shapes, uint shapeId, out WorksheetShapeCollection ownerCollection)
		{
			ownerCollection = null;

			if (shapes == null)
				return null;

			foreach (WorksheetShape shape in shapes)
			{
				if (shape.ShapeId == shapeId)
				{
					ownerCollection = shapes;
					return shape;
				}

				WorksheetShapeGroupBase group = shape as WorksheetShapeGroupBase;

				if (group != null)
				{
					WorksheetShape matchingShape = group.GetShapeById(shapeId, out ownerCollection);

					if (matchingShape != null)
						return matchingShape;
				}
			}

			return null;
		} 
		#endregion //GetShapeById

		#region GetSharedFormulaRegion

		internal WorksheetRegion GetSharedFormulaRegion(Formula formula)
		{
			return this.GetSharedFormulaRegion(formula.SharedGroupKey);
		}

		internal WorksheetRegion GetSharedFormulaRegion(object sharedGroupKey)
		{
			// Shared formulas are tracked by key to a region address; a key with no entry gives
			// null.
			if (_sharedFormulaRegionsBySharedGroupKey.TryGetValue(sharedGroupKey, out WorksheetRegionAddress address))
			{
				// Going through the region cache lets repeated requests return an already cached
				// region.
				return this.GetCachedRegion(address);
			}

			return null;
		}

		#endregion // GetSharedFormulaRegion

		#region GetSlicers

		internal IEnumerable<BinaryData> GetSlicers()
		{
			// Like GetPivotTables, a null list is reported as empty.
			if (null == this._slicers)
				return Enumerable.Empty<BinaryData>();

			return this._slicers;
		}
		#endregion //GetSlicers

		#region GetSolverRecords
		internal List<IEscherRecord> GetSolverRecords()
		{
			List<IEscherRecord> records = new List<IEscherRecord>();
			GetSolverRecords(this.shapes, records);
			return records;
		}

		/// <summary>
		/// Gathers every shape's CalloutRule, adding a group's own rule before those of the shapes
		/// it contains. Shapes without a rule add nothing, and a null collection adds nothing.
		/// </summary>
		internal static void GetSolverRecords(WorksheetShapeCollection shapes, List<IEscherRecord> records)
		{
			if (shapes == null)
				return;

			foreach (WorksheetShape shape in shapes)
			{
				if (shape.CalloutRule != null)
					records.Add(shape.CalloutRule);

				WorksheetShapeGroupBase group = shape as WorksheetShapeGroupBase;
				if (group != null)
					group.GetSolverRecords(records);
			}
		}
		#endregion // GetSolverRecords

		#region GetTableCellFormatElementReadOnly
		internal WorksheetCellFormatData GetTableCellFormatElementReadOnly(WorksheetCellFormatData cellFormat, int rowIndex, short columnIndex)
		{
			WorksheetTable cellTable = this.GetCellAssociatedTableInternal(rowIndex, columnIndex);

			// Only cells inside a table that also have a format get a table-styled result;
			// otherwise null.
			if (cellTable == null || cellFormat == null)
				return null;

			// Make a clone of the format to satisfy the resolver.
			//
			WorksheetDummyCellFormatProxy proxy = new WorksheetDummyCellFormatProxy(cellFormat.CloneInternal(null, false));

			cellTable.ApplyStyleAreaFormatsToCell(rowIndex, columnIndex, proxy);

			return proxy.Element;
		}

		#endregion // GetTableCellFormatElementReadOnly

		#region GetUsedRange

		/// <summary>
		/// Starts with first bounds at the maxima and last bounds at the minima, so each used item
		/// pulls them toward each other. When nothing is found, the clamps at the end collapse the
		/// result to the single cell at minRow and minColumn.
		/// </summary>
		internal WorksheetRegionAddress GetUsedRange(int minRow, int maxRow, short minColumn, short maxColumn, bool includeShapes, bool includeTables = true)
		{
			int newFirstColumnIndex = maxColumn;
			int newFirstRowIndex = maxRow;
			int newLastColumnIndex = minColumn;
			int newLastRowIndex = minRow;

			var columnBlocks = this.ColumnBlocks;
			WorksheetCellFormatData defaultColumnFormat = this.DefaultColumnFormatResolved;

			// Scans blocks from the right for the last one with an outline level or a non-default
			// format. An outlined block sets the last column one past its end; a formatted block
			// sets it to its own end.
			for (int i = columnBlocks.Count - 1; i >= 0; i--)
			{
				WorksheetColumnBlock block = columnBlocks[i];

				if (block.OutlineLevel != 0)
				{
					newLastColumnIndex = block.LastColumnIndex + 1;
					break;
				}

				if (!object.Equals(block.CellFormat, defaultColumnFormat))
				{
					newLastColumnIndex = block.LastColumnIndex;
					break;
				}
			}

			// The matching scan from the left sets the first column from the first outlined or
			// formatted block.
			for (int i = 0; i < columnBlocks.Count; i++)
			{
				WorksheetColumnBlock block = columnBlocks[i];

				if (block.OutlineLevel != 0)
				{
					newFirstColumnIndex = block.FirstColumnIndex;
					break;
				}

				if (!object.Equals(block.CellFormat, defaultColumnFormat))
				{
					newFirstColumnIndex = block.FirstColumnIndex;
					break;
				}
			}

			// The column span found so far is handed to each row, which may widen it.
			var columnRange = new MutableItemRange(newFirstColumnIndex, newLastColumnIndex);

			// We should only iterate existing rows for the used range.
			//
			foreach(var row in this.Rows.GetItemsInRange(minRow, maxRow, true))
			{
				// A non-null result means the row contributes cells. It becomes the last row, and
				// it pulls the first row down to it if that is smaller.
				var updatedRange = row.UpdateUsedRange(columnRange, minColumn, maxColumn);

				if (updatedRange is not null)
				{
					columnRange = updatedRange;
					newLastRowIndex = row.Index;

					if (newFirstRowIndex > newLastRowIndex)
						newFirstRowIndex = newLastRowIndex;
				}
			}

			newFirstColumnIndex = columnRange.FirstItem;
			newLastColumnIndex = columnRange.LastItem;

			// Tables and merged regions count only if they intersect this rectangle; their bounds
			// may still reach past it until the clamps below.
			WorksheetRegionAddress clipRange = new WorksheetRegionAddress(minRow, maxRow, minColumn, maxColumn);

			if (includeTables)
			{
				foreach (WorksheetTable table in this.Tables)
				{
					var tableRange = table.WholeTableAddress;

					if (tableRange.IntersectsWith(clipRange))
					{
						if (tableRange.FirstRowIndex < newFirstRowIndex)
							newFirstRowIndex = tableRange.FirstRowIndex;

						if (tableRange.FirstColumnIndex < newFirstColumnIndex)
							newFirstColumnIndex = tableRange.FirstColumnIndex;

						if (tableRange.LastColumnIndex > newLastColumnIndex)
							newLastColumnIndex = tableRange.LastColumnIndex;

						if (tableRange.LastRowIndex > newLastRowIndex)
							newLastRowIndex = tableRange.LastRowIndex;
					}
				}
			}

			if (this.HasCellOwnedComments)
			{
				foreach (WorksheetCellAddress key in this.CellOwnedComments.Keys)
				{
					// Comments are filtered by row only; a column outside the bounds is corrected
					// by the clamps at the end.
					if (key.RowIndex >= minRow && key.RowIndex <= maxRow)
					{
						if (key.RowIndex < newFirstRowIndex)
							newFirstRowIndex = key.RowIndex;

						if (key.ColumnIndex < newFirstColumnIndex)
							newFirstColumnIndex = key.ColumnIndex;

						if (key.ColumnIndex > newLastColumnIndex)
							newLastColumnIndex = key.ColumnIndex;

						if (key.RowIndex > newLastRowIndex)
							newLastRowIndex = key.RowIndex;
					}
				}
			}

			if (this.HasCellOwnedAssociatedMergedCellsRegions)
			{
				foreach (var kvp in this.CellOwnedAssociatedMergedCellsRegions)
				{
					var range = kvp.Value.Address;

					if (range.IntersectsWith(clipRange))
					{
						if (range.FirstRowIndex < newFirstRowIndex)
							newFirstRowIndex = range.FirstRowIndex;

						if (range.FirstColumnIndex < newFirstColumnIndex)
							newFirstColumnIndex = range.FirstColumnIndex;

						if (range.LastColumnIndex > newLastColumnIndex)
							newLastColumnIndex = range.LastColumnIndex;

						if (range.LastRowIndex > newLastRowIndex)
							newLastRowIndex = range.LastRowIndex;
					}
				}
			}

			// If we already hit the extent for the columns and rows then we can skip 
			// determining the used range for shapes as its not going to 
			// expand it at all.
			//
			if (includeShapes)
			{
				if (newLastColumnIndex < maxColumn || newLastRowIndex < maxRow)
				{
					foreach (WorksheetShape shape in this.Shapes)
					{
						// A shape counts from the cell under its top-left corner to the cell under
						// its bottom-right corner.
						WorksheetCellAddress cellAddress = shape.TopLeftCornerCellInternal;

						if (cellAddress.RowIndex < newFirstRowIndex)
							newFirstRowIndex = cellAddress.RowIndex;

						if (cellAddress.ColumnIndex < newFirstColumnIndex)
							newFirstColumnIndex = cellAddress.ColumnIndex;

						cellAddress = shape.BottomRightCornerCellInternal;

						// We need to enforce the boundaries on the range - ie the worksheet max 
						// since shapes can be placed on rows and columns beyond the Excel limitations.
						//
						if (cellAddress.RowIndex > newLastRowIndex)
							newLastRowIndex = Math.Min(cellAddress.RowIndex, maxRow);

						if (cellAddress.ColumnIndex > newLastColumnIndex)
							newLastColumnIndex = Math.Min(cellAddress.ColumnIndex, maxColumn);
					}
				}
			}

			// ensure that the 'used range' didn't go out of the range specified by the user
			if (newFirstColumnIndex < minColumn)
				newFirstColumnIndex = minColumn;

			if (newFirstRowIndex < minRow)
				newFirstRowIndex = minRow;

			if (newLastColumnIndex > maxColumn)
				newLastColumnIndex = maxColumn;
			else if (newLastColumnIndex < minColumn)
				newLastColumnIndex = minColumn;

			if (newLastRowIndex > maxRow)
				newLastRowIndex = maxRow;
			else if (newLastRowIndex < minRow)
				newLastRowIndex = minRow;

			// Collapses an inverted span. For example, with nothing found the columns start as
			// first = maxColumn and last = minColumn, and end as minColumn to minColumn.
			if (newFirstColumnIndex > newLastColumnIndex)
				newFirstColumnIndex = newLastColumnIndex;

			if (newFirstRowIndex > newLastRowIndex)
				newFirstRowIndex = newLastRowIndex;

			// The short casts keep every value, since the columns were clamped between minColumn
			// and maxColumn.
			return new WorksheetRegionAddress(newFirstRowIndex, newLastRowIndex, (short)newFirstColumnIndex, (short)newLastColumnIndex);
		} 
		#endregion //GetUsedRange

		#region CopyTable

		internal WorksheetTable CopyTable(WorksheetTable source, bool tableHasHeaders, string region, CellReferenceMode? cellReferenceMode = null, bool keepSourceFormatting = false)
		{
			WorksheetRegion tableRange;
			// The region text is parsed in the given reference mode, or in the default mode when
			// none is passed.
			if ( cellReferenceMode.HasValue )
				tableRange = this.GetRegion( region, cellReferenceMode.Value );
			else
				tableRange = this.GetRegion( region );

			WorksheetTableStyle style = source.Style;

			if ( style != null )
			{
				// Custom styles are copied into this workbook under a free name, adding " 2" until
				// no custom style has it: "Blue" becomes "Blue 2", then "Blue 2 2".
				if ( style.IsCustom )
				{
					string builtInStyleName = style.Name;

					// is there already a custom style with the same name?
					while ( this.Workbook.CustomTableStyles[ builtInStyleName ] != null )
						builtInStyleName += " 2";

					//clone style 
					style = style.Clone( builtInStyleName , keepSourceFormatting);
					this.Workbook.CustomTableStyles.Add( style );
				}
				else
				{
					// Built-in styles are matched by name against this workbook's standard styles
					// rather than copied.
					style = this.Workbook.StandardTableStyles[ style.Name ];
				}
			}

			// The new table gets the resolved style, with the source table and
			// keepSourceFormatting passed along.
			WorksheetTable newTable = this.Tables.Add(tableRange, tableHasHeaders, style, source, keepSourceFormatting );
			return newTable;
		} 
		#endregion // CopyTable

		#region CircleCellsWithInvalidData

		/// <summary>
		/// Rebuilds the list of cells to circle. Each cell in every region of every data validation
		/// rule is checked, and a non-null result from ValidateCellValue adds that cell.
		/// </summary>
		internal void CircleCellsWithInvalidData()
		{
			List<WorksheetCell> cells = this.CellsWithInvalidValueCircles;

			// clear out anything currently held as cells for which a circle should be drawn/updated
			cells.Clear();

			if (this.HasDataValidationRules)
			{
				bool checkForMergedCells = this.HasMergedCellRegions;

				// iterate each rule that has a region
				foreach ( KeyValuePair<DataValidationRule, WorksheetReferenceCollection> r in this.DataValidationRules )
				{
					// get the rules collections and iterate each region

					
					foreach ( WorksheetRegionAddress range in r.Value.Regions )
					{
						for ( int i = range.FirstRowIndex; i <= range.LastRowIndex; i++ )
						{
							// j is an int so it can be jumped forward to a merged region's last
							// column.
							for ( int j = range.FirstColumnIndex; j <= range.LastColumnIndex; j++ )
							{
								if ( this.ValidateCellValue( i, j ) != null )
								{
									WorksheetCell cell = this.Rows[ i ].Cells[ j ];
									cells.Add( cell );

									if ( checkForMergedCells )
									{
										WorksheetMergedCellsRegion mergedRegion = cell.AssociatedMergedCellsRegion;

										// the associated merged region won't be created if its not necessary
										if ( mergedRegion != null )
											j = mergedRegion.Address.LastColumnIndex;
									}
								}
							}
						}
					}
				}
			}
		} 
		#endregion // CircleCellsWithInvalidData

		#endregion // Internal Methods
		#endregion // Methods
	}
}
