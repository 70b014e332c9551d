using System;
using System.Collections;
using System.Collections.Generic;

namespace Infragistics.Documents.Excel
{
	/// <summary>
	/// Cells shown as one: the top left cell's value fills the region. The region has a format
	/// of its own and can't be split by a shift.
	/// </summary>
	public class WorksheetMergedCellsRegion : WorksheetRegion
	{
		private WorksheetCellFormatData _cellFormat;

		internal WorksheetMergedCellsRegion(Worksheet worksheet, int firstRow, int firstColumn, int lastRow, int lastColumn)
			: base(worksheet, firstRow, firstColumn, lastRow, lastColumn, false)
		{
		}

		internal bool HasCellFormat { get { return _cellFormat != null && _cellFormat.IsEmpty == false; } }

		/// <summary>The region's format as changes are made through it.</summary>
		internal WorksheetCellFormatProxy CellFormatInternal
		{
			get { return new WorksheetOwnedFormatProxy(this.Worksheet, this, () => _cellFormat, format => _cellFormat = format); }
		}
	}

	/// <summary>The merged regions of a worksheet; a cell is in one merged region at most.</summary>
	public class WorksheetMergedCellsRegionCollection : IEnumerable<WorksheetMergedCellsRegion>
	{
		private readonly Worksheet _worksheet;
		private readonly List<WorksheetMergedCellsRegion> _regions = new List<WorksheetMergedCellsRegion>();

		internal WorksheetMergedCellsRegionCollection(Worksheet worksheet)
		{
			_worksheet = worksheet;
		}

		public int Count { get { return _regions.Count; } }

		public WorksheetMergedCellsRegion this[int index] { get { return _regions[index]; } }

		/// <summary>Merges the cells; the region may not overlap another merged region or part of a table.</summary>
		public WorksheetMergedCellsRegion Add(int firstRow, int firstColumn, int lastRow, int lastColumn)
		{
			WorksheetMergedCellsRegion region = new WorksheetMergedCellsRegion(_worksheet, firstRow, firstColumn, lastRow, lastColumn);
			foreach (WorksheetMergedCellsRegion existing in _regions)
			{
				if (existing.IntersectsWith(region.Address))
					throw new InvalidOperationException(Utilities.GetString("LE_InvalidOperationException_MergedRegionsOverlap"));
			}

			_regions.Add(region);
			this.AssociateCells(region);
			return region;
		}

		public void RemoveAt(int index)
		{
			WorksheetMergedCellsRegion region = _regions[index];
			_regions.RemoveAt(index);
			this.DissociateCells(region);
		}

		/// <summary>Moves the merged regions the shift moves, the outer ones first.</summary>
		internal void OnShiftRegion(CellShiftOperation shiftOperation, ICellShiftOperationOverride operationOverride, List<WorksheetMergedCellsRegion> regionsToShift)
		{
			foreach (WorksheetMergedCellsRegion region in regionsToShift)
			{
				this.DissociateCells(region);
				ShiftAddressResult result = region.ShiftRegion(shiftOperation, true);
				if (result.IsDeleted)
					_regions.Remove(region);
				else
					this.AssociateCells(region);
			}
		}

		/// <summary>Reports merged regions past the last row or column the format allows.</summary>
		internal void VerifyFormatLimits(FormatLimitErrors limitErrors, WorkbookFormat testFormat)
		{
			foreach (WorksheetMergedCellsRegion region in _regions)
			{
				if (region.LastRow >= Workbook.GetMaxRowCount(testFormat) || region.LastColumn >= Workbook.GetMaxColumnCount(testFormat))
				{
					limitErrors.AddError(Utilities.GetString("LE_FormatLimitError_MergedRegion", region.ToString()));
					return;
				}
			}
		}

		// Each cell of the region knows it.
		private void AssociateCells(WorksheetMergedCellsRegion region)
		{
			for (int row = region.FirstRow; row <= region.LastRow; row++)
			{
				for (int column = region.FirstColumn; column <= region.LastColumn; column++)
					_worksheet.CellOwnedAssociatedMergedCellsRegions[new WorksheetCellAddress(row, (short)column)] = region;
			}
		}

		private void DissociateCells(WorksheetMergedCellsRegion region)
		{
			if (_worksheet.HasCellOwnedAssociatedMergedCellsRegions == false)
				return;

			for (int row = region.FirstRow; row <= region.LastRow; row++)
			{
				for (int column = region.FirstColumn; column <= region.LastColumn; column++)
					_worksheet.CellOwnedAssociatedMergedCellsRegions.Remove(new WorksheetCellAddress(row, (short)column));
			}
		}

		public IEnumerator<WorksheetMergedCellsRegion> GetEnumerator()
		{
			return _regions.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
	}

	/// <summary>
	/// Orders regions for a shift: those furthest along the shift's direction first, so a region
	/// never moves onto one that has yet to move.
	/// </summary>
	internal sealed class RegionShiftComparer<T> : IComparer<T> where T : WorksheetRegion
	{
		private readonly CellShiftOperation _shiftOperation;

		internal RegionShiftComparer(CellShiftOperation shiftOperation)
		{
			_shiftOperation = shiftOperation;
		}

		public int Compare(T x, T y)
		{
			int positionX = _shiftOperation.IsVertical ? x.FirstRow : x.FirstColumn;
			int positionY = _shiftOperation.IsVertical ? y.FirstRow : y.FirstColumn;
			int result = positionX.CompareTo(positionY);
			return _shiftOperation.ShiftAmount > 0 ? -result : result;
		}
	}
}
