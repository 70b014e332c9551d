using System;
using System.Collections.Generic;

namespace Infragistics.Documents.Excel
{
	/// <summary>
	/// One move of a block of cells along rows (vertical) or columns (horizontal). The block
	/// <see cref="RegionAddressBeforeShift"/> moves by <see cref="ShiftAmount"/>; the cells it
	/// lands on that were not part of it are <see cref="DeletedRegionAddress"/>, and the cells it
	/// leaves are <see cref="InsertedRegionAddress"/>. A rotate moves the cells of the block
	/// around inside it and neither deletes nor inserts cells.
	/// </summary>
	internal sealed class CellShiftOperation
	{
		#region Member Variables

		private readonly Worksheet _worksheet;
		private readonly CellShiftType _shiftType;
		private readonly WorksheetRegionAddress _regionAddressBeforeShift;
		private readonly int _shiftAmount;
		private readonly bool _rowInstancesShift;
		private List<WorksheetRegion> _tempRegionWorkList;

		#endregion // Member Variables

		#region Constructors

		internal CellShiftOperation(Worksheet worksheet, CellShiftType shiftType,
			int firstRowIndex, int lastRowIndex, short firstColumnIndex, short lastColumnIndex, int shiftAmount)
			: this(worksheet, shiftType, null, firstRowIndex, lastRowIndex, firstColumnIndex, lastColumnIndex, shiftAmount, false)
		{
		}

		/// <param name="rowInstancesShift">
		/// True where whole rows are inserted or removed: the row objects themselves move, so the
		/// cells keep their rows and only the rows' indexes change.
		/// </param>
		internal CellShiftOperation(Worksheet worksheet, CellShiftType shiftType, object context,
			int firstRowIndex, int lastRowIndex, short firstColumnIndex, short lastColumnIndex, int shiftAmount, bool rowInstancesShift)
		{
			_worksheet = worksheet;
			_shiftType = shiftType;
			_regionAddressBeforeShift = new WorksheetRegionAddress(firstRowIndex, lastRowIndex, firstColumnIndex, lastColumnIndex);
			_shiftAmount = shiftAmount;
			_rowInstancesShift = rowInstancesShift;
		}

		#endregion // Constructors

		#region Properties

		internal Worksheet Worksheet { get { return _worksheet; } }

		internal CellShiftType ShiftType { get { return _shiftType; } }

		internal int ShiftAmount { get { return _shiftAmount; } }

		internal bool IsVertical { get { return _shiftType != CellShiftType.HorizontalShift; } }

		internal bool IsRotate { get { return _shiftType == CellShiftType.VerticalRotate; } }

		internal bool RowInstancesShift { get { return _rowInstancesShift; } }

		internal WorksheetRegionAddress RegionAddressBeforeShift { get { return _regionAddressBeforeShift; } }

		/// <summary>The block once moved; a rotate leaves the block where it is.</summary>
		internal WorksheetRegionAddress RegionAddressAfterShift
		{
			get
			{
				if (this.IsRotate)
					return _regionAddressBeforeShift;

				WorksheetRegionAddress before = _regionAddressBeforeShift;
				if (this.IsVertical)
					return new WorksheetRegionAddress(before.FirstRowIndex + _shiftAmount, before.LastRowIndex + _shiftAmount, before.FirstColumnIndex, before.LastColumnIndex);

				return new WorksheetRegionAddress(before.FirstRowIndex, before.LastRowIndex, (short)(before.FirstColumnIndex + _shiftAmount), (short)(before.LastColumnIndex + _shiftAmount));
			}
		}

		/// <summary>The cells the moved block covers that were not part of it, clipped to the sheet.</summary>
		internal WorksheetRegionAddress? DeletedRegionAddress
		{
			get
			{
				if (_shiftAmount == 0 || this.IsRotate)
					return null;

				int first, last;
				this.GetBandBounds(out first, out last);

				int deletedFirst = _shiftAmount > 0 ? last + 1 : first + _shiftAmount;
				int deletedLast = _shiftAmount > 0 ? last + _shiftAmount : first - 1;

				deletedFirst = Math.Max(deletedFirst, 0);
				deletedLast = Math.Min(deletedLast, this.MaxIndex);
				if (deletedFirst > deletedLast)
					return null;

				return this.CreateBandAddress(deletedFirst, deletedLast);
			}
		}

		/// <summary>The cells the block leaves behind; they are empty after the shift.</summary>
		internal WorksheetRegionAddress? InsertedRegionAddress
		{
			get
			{
				if (_shiftAmount == 0 || this.IsRotate)
					return null;

				int first, last;
				this.GetBandBounds(out first, out last);

				int insertedFirst = _shiftAmount > 0 ? first : Math.Max(first, last + _shiftAmount + 1);
				int insertedLast = _shiftAmount > 0 ? Math.Min(last, first + _shiftAmount - 1) : last;

				if (insertedFirst > insertedLast)
					return null;

				return this.CreateBandAddress(insertedFirst, insertedLast);
			}
		}

		/// <summary>A list that callers fill while they shift many regions, kept to spare allocations.</summary>
		internal List<WorksheetRegion> TempRegionWorkList
		{
			get
			{
				if (_tempRegionWorkList == null)
					_tempRegionWorkList = new List<WorksheetRegion>();
				else
					_tempRegionWorkList.Clear();

				return _tempRegionWorkList;
			}
		}

		private int MaxIndex
		{
			get
			{
				return this.IsVertical
					? Workbook.GetMaxRowCount(_worksheet.CurrentFormat) - 1
					: Workbook.GetMaxColumnCount(_worksheet.CurrentFormat) - 1;
			}
		}

		#endregion // Properties

		#region Methods

		#region ProcessCellShift

		/// <summary>
		/// Moves the data of the cells. An override that performs the shift itself (such as a row
		/// insert, which moves whole rows) does the work; otherwise the values and formats of
		/// the cells are carried from their old to their new addresses.
		/// </summary>
		internal void ProcessCellShift(ICellShiftOperationOverride operationOverride)
		{
			if (operationOverride != null && operationOverride.PerformsShift && operationOverride.PerformShift(this))
				return;

			if (_shiftAmount == 0)
				return;

			WorksheetRegionAddress before = _regionAddressBeforeShift;
			WorksheetRowCollection rows = _worksheet.Rows;

			if (this.IsRotate)
			{
				this.RotateCells(before);
				return;
			}

			if (this.IsVertical)
			{
				// Cells are carried in the order that never overwrites a cell still to be moved.
				List<WorksheetRow> sourceRows = new List<WorksheetRow>(rows.GetItemsInRange(before.FirstRowIndex, before.LastRowIndex, _shiftAmount < 0));
				foreach (WorksheetRow sourceRow in sourceRows)
				{
					int targetIndex = sourceRow.Index + _shiftAmount;
					if (targetIndex < 0 || targetIndex > this.MaxIndex)
						continue;

					WorksheetRow targetRow = rows[targetIndex];
					for (int column = before.FirstColumnIndex; column <= before.LastColumnIndex; column++)
						WorksheetRow.MoveCell(sourceRow, (short)column, targetRow, (short)column);
				}
			}
			else
			{
				foreach (WorksheetRow row in rows.GetItemsInRange(before.FirstRowIndex, before.LastRowIndex))
				{
					if (_shiftAmount > 0)
					{
						for (int column = before.LastColumnIndex; column >= before.FirstColumnIndex; column--)
							WorksheetRow.MoveCell(row, (short)column, row, (short)(column + _shiftAmount));
					}
					else
					{
						for (int column = before.FirstColumnIndex; column <= before.LastColumnIndex; column++)
							WorksheetRow.MoveCell(row, (short)column, row, (short)(column + _shiftAmount));
					}
				}
			}
		}

		// Each row of the block moves down by the amount; the rows pushed past its end come back
		// at its top.
		private void RotateCells(WorksheetRegionAddress block)
		{
			int height = block.Height;
			int amount = ((_shiftAmount % height) + height) % height;
			if (amount == 0)
				return;

			WorksheetRowCollection rows = _worksheet.Rows;
			for (int column = block.FirstColumnIndex; column <= block.LastColumnIndex; column++)
			{
				WorksheetRow.CellData[] cells = new WorksheetRow.CellData[height];
				for (int i = 0; i < height; i++)
				{
					WorksheetRow row = rows.GetIfCreated(block.FirstRowIndex + i);
					cells[i] = row == null ? null : row.TakeCell((short)column);
				}

				for (int i = 0; i < height; i++)
				{
					WorksheetRow.CellData cell = cells[i];
					if (cell == null)
						continue;

					int target = block.FirstRowIndex + (i + amount) % height;
					rows[target].PutCell((short)column, cell);
				}
			}
		}

		#endregion // ProcessCellShift

		#region ShiftCellAddress

		internal ShiftAddressResult ShiftCellAddress(ref WorksheetCellAddress address)
		{
			int rowIndex = address.RowIndex;
			short columnIndex = address.ColumnIndex;
			ShiftAddressResult result = this.ShiftCellAddress(ref rowIndex, ref columnIndex);

			if (result.IsDeleted)
				address = WorksheetCellAddress.InvalidReference;
			else if (result.DidShift)
				address = new WorksheetCellAddress(rowIndex, columnIndex);

			return result;
		}

		/// <summary>
		/// Moves the address with the block when it lies in it. A cell that the block lands on is
		/// deleted.
		/// </summary>
		internal ShiftAddressResult ShiftCellAddress(ref int rowIndex, ref short columnIndex)
		{
			if (_shiftAmount == 0)
				return ShiftAddressResult.NoShiftResult;

			WorksheetRegionAddress before = _regionAddressBeforeShift;
			int index = this.IsVertical ? rowIndex : columnIndex;
			int cross = this.IsVertical ? columnIndex : rowIndex;
			int crossFirst = this.IsVertical ? before.FirstColumnIndex : before.FirstRowIndex;
			int crossLast = this.IsVertical ? before.LastColumnIndex : before.LastRowIndex;

			if (cross < crossFirst || crossLast < cross)
				return ShiftAddressResult.NoShiftResult;

			int first, last;
			this.GetBandBounds(out first, out last);

			int newIndex;
			if (first <= index && index <= last)
			{
				if (this.IsRotate)
				{
					int height = last - first + 1;
					newIndex = first + (((index - first + _shiftAmount) % height) + height) % height;
				}
				else
				{
					newIndex = index + _shiftAmount;
				}

				if (newIndex < 0 || newIndex > this.MaxIndex)
					return new ShiftAddressResult(true, CellShiftDeleteReason.ShiftedOffWorksheetBottom);
			}
			else
			{
				WorksheetRegionAddress? deleted = this.DeletedRegionAddress;
				if (deleted != null && deleted.Value.Contains(rowIndex, columnIndex))
					return new ShiftAddressResult(true, CellShiftDeleteReason.ShiftUpCoveredAddress);

				return ShiftAddressResult.NoShiftResult;
			}

			if (newIndex == index)
				return ShiftAddressResult.NoShiftResult;

			if (this.IsVertical)
				rowIndex = newIndex;
			else
				columnIndex = (short)newIndex;

			return ShiftAddressResult.DidShiftResult;
		}

		#endregion // ShiftCellAddress

		#region ShiftRegionAddress

		/// <summary>
		/// Adjusts a region to the shift. A region whose cells across the shift lie inside the
		/// block moves with it: its edges in the block move, an edge on deleted cells is pulled
		/// back to the cells that remain, and a region left with no cells is deleted. A region
		/// that crosses the block's side is not changed.
		/// </summary>
		/// <param name="keepSize">
		/// True for a region that keeps its size: it moves as a whole with its first cell and is
		/// deleted when its first cell is.
		/// </param>
		internal ShiftAddressResult ShiftRegionAddress(ref WorksheetRegionAddress address, bool keepSize = false)
		{
			if (_shiftAmount == 0 || address.IsValid == false)
				return ShiftAddressResult.NoShiftResult;

			WorksheetRegionAddress before = _regionAddressBeforeShift;
			bool vertical = this.IsVertical;
			int crossFirst = vertical ? address.FirstColumnIndex : address.FirstRowIndex;
			int crossLast = vertical ? address.LastColumnIndex : address.LastRowIndex;
			int blockCrossFirst = vertical ? before.FirstColumnIndex : before.FirstRowIndex;
			int blockCrossLast = vertical ? before.LastColumnIndex : before.LastRowIndex;

			if (crossFirst < blockCrossFirst || blockCrossLast < crossLast)
				return ShiftAddressResult.NoShiftResult;

			int first, last;
			this.GetBandBounds(out first, out last);

			int regionFirst = vertical ? address.FirstRowIndex : address.FirstColumnIndex;
			int regionLast = vertical ? address.LastRowIndex : address.LastColumnIndex;
			int newFirst = regionFirst;
			int newLast = regionLast;

			if (keepSize || this.IsRotate)
			{
				int index = regionFirst;
				short dummyColumn = (short)crossFirst;
				int row = vertical ? index : crossFirst;
				short column = vertical ? dummyColumn : (short)index;
				ShiftAddressResult firstResult = this.ShiftCellAddress(ref row, ref column);
				if (firstResult.DidShift == false || firstResult.IsDeleted)
					return firstResult;

				int delta = (vertical ? row : column) - regionFirst;
				newFirst = regionFirst + delta;
				newLast = Math.Min(regionLast + delta, this.MaxIndex);
			}
			else if (_shiftAmount > 0)
			{
				int deletedLast = Math.Min(last + _shiftAmount, this.MaxIndex);

				// The block pushes the cells after it away: those are lost.
				if (last < regionFirst && regionLast <= deletedLast)
					return new ShiftAddressResult(true, CellShiftDeleteReason.ShiftedOffWorksheetBottom);

				if (first <= regionFirst && regionFirst <= last)
					newFirst = regionFirst + _shiftAmount;

				if (first <= regionLast && regionLast <= last)
					newLast = regionLast + _shiftAmount;
				else if (last < regionLast && regionLast <= deletedLast && regionFirst <= last)
					newLast = deletedLast;
			}
			else
			{
				int deletedFirst = Math.Max(first + _shiftAmount, 0);

				if (deletedFirst <= regionFirst && regionLast < first)
					return new ShiftAddressResult(true, CellShiftDeleteReason.ShiftUpCoveredAddress);

				if (first <= regionFirst && regionFirst <= last)
					newFirst = regionFirst + _shiftAmount;
				else if (deletedFirst <= regionFirst && regionFirst < first)
					newFirst = deletedFirst;

				if (first <= regionLast && regionLast <= last)
					newLast = regionLast + _shiftAmount;
				else if (deletedFirst <= regionLast && regionLast < first)
					newLast = deletedFirst - 1;
			}

			if (newFirst > newLast)
				return new ShiftAddressResult(true, CellShiftDeleteReason.ShiftUpCoveredAddress);

			if (newFirst == regionFirst && newLast == regionLast)
				return ShiftAddressResult.NoShiftResult;

			address = vertical
				? new WorksheetRegionAddress(newFirst, newLast, address.FirstColumnIndex, address.LastColumnIndex)
				: new WorksheetRegionAddress(address.FirstRowIndex, address.LastRowIndex, (short)newFirst, (short)newLast);

			return ShiftAddressResult.DidShiftResult;
		}

		#endregion // ShiftRegionAddress

		#region VerifyShiftForNonSplittableItem

		/// <summary>
		/// An item such as a merged region or a table must move whole or not at all. Returns false
		/// when the shift would move part of it; an item that moves whole is added to the list of
		/// items to shift, when one is given.
		/// </summary>
		internal bool VerifyShiftForNonSplittableItem<T>(ICellShiftOperationOverride operationOverride, List<T> itemsToShift, T item, WorksheetRegionAddress itemAddress)
		{
			if (itemAddress.IsValid == false || _shiftAmount == 0)
				return true;

			WorksheetRegionAddress before = _regionAddressBeforeShift;
			bool vertical = this.IsVertical;

			bool intersectsBlock = before.IntersectsWith(itemAddress);
			WorksheetRegionAddress? deleted = this.DeletedRegionAddress;
			bool intersectsDeleted = deleted != null && deleted.Value.IntersectsWith(itemAddress);

			if (intersectsBlock == false)
			{
				// An item entirely in the deleted cells goes with them; one only partly there
				// would be cut.
				if (intersectsDeleted && deleted.Value.Contains(itemAddress) == false)
					return false;

				return true;
			}

			int crossFirst = vertical ? itemAddress.FirstColumnIndex : itemAddress.FirstRowIndex;
			int crossLast = vertical ? itemAddress.LastColumnIndex : itemAddress.LastRowIndex;
			int blockCrossFirst = vertical ? before.FirstColumnIndex : before.FirstRowIndex;
			int blockCrossLast = vertical ? before.LastColumnIndex : before.LastRowIndex;

			// Cells move beside the item but not all of its cells move.
			if (crossFirst < blockCrossFirst || blockCrossLast < crossLast)
				return false;

			if (this.IsRotate)
				return before.Contains(itemAddress);

			int itemFirst = vertical ? itemAddress.FirstRowIndex : itemAddress.FirstColumnIndex;
			int itemLast = vertical ? itemAddress.LastRowIndex : itemAddress.LastColumnIndex;
			int first, last;
			this.GetBandBounds(out first, out last);

			// The item starts before the block: an insert widens it, which only resizable items allow.
			if (itemFirst < first || last < itemLast)
				return false;

			if (itemsToShift != null && itemsToShift.Contains(item) == false)
				itemsToShift.Add(item);

			return true;
		}

		#endregion // VerifyShiftForNonSplittableItem

		#region Private Methods

		private void GetBandBounds(out int first, out int last)
		{
			WorksheetRegionAddress before = _regionAddressBeforeShift;
			first = this.IsVertical ? before.FirstRowIndex : before.FirstColumnIndex;
			last = this.IsVertical ? before.LastRowIndex : before.LastColumnIndex;
		}

		private WorksheetRegionAddress CreateBandAddress(int first, int last)
		{
			WorksheetRegionAddress before = _regionAddressBeforeShift;
			if (this.IsVertical)
				return new WorksheetRegionAddress(first, last, before.FirstColumnIndex, before.LastColumnIndex);

			return new WorksheetRegionAddress(before.FirstRowIndex, before.LastRowIndex, (short)first, (short)last);
		}

		#endregion // Private Methods

		#endregion // Methods
	}
}
