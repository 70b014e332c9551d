using System;
using System.Collections.Generic;
using System.Linq;

namespace Infragistics.Documents.Excel.Sorting
{
	/// <summary>
	/// Encapsulates settings for a sort that uses RelativeIndexes.
	/// </summary>
	public class RelativeIndexSortSettings : SortSettings<RelativeIndex>
	{
		#region Member Variables

		private bool _isShiftingRegion;

		#endregion // Member Variables

		#region Constructor

		internal RelativeIndexSortSettings(ISortSettingsOwner owner, Action<RelativeIndex> validateItem)
			: base(owner, validateItem)
		{
		}

		#endregion // Constructor

		#region Base Class Overrides

		#region OnSortSettingsModified

		internal override void OnSortSettingsModified()
		{
			if (_isShiftingRegion == false)
				base.OnSortSettingsModified();
		}

		#endregion // OnSortSettingsModified
	
		#endregion // Base Class Overrides

		#region Methods

		#region InitializeRegion
		/// <summary>
		/// Called when the sort settings are first instantiated to allow the implementing class to initialize the sort conditions collection.
		/// </summary>
		protected virtual void InitializeRegion()
		{
		}

		#endregion // InitializeRegion

		#region OnShiftRegion

		internal void OnShiftRegion(WorksheetRegionAddress newAddress, WorksheetRegionAddress oldAddress, CellShiftOperation shiftOperation)
		{
			bool isSortingRows = this.SortTypeInternal == WorksheetSortType.Rows;

			int oldFirstEntirelyRowOrColumn, oldLastEntirelyRowOrColumn;
			int newFirstEntirelyRowOrColumn, newLastEntirelyRowOrColumn;

			int insertedEntirelyRowOrColumnIndex = -1;
			int deletedEntirelyRowOrColumnIndex = -1;
			int deletedLastEntirelyRowOrColumnIndex = -1;

			if (isSortingRows)
			{
				// When sorting rows, conditions are keyed by column offset, so only a change in
				// width can affect them.
				if (newAddress.Width == oldAddress.Width)
					return;

				oldFirstEntirelyRowOrColumn = oldAddress.FirstColumnIndex;
				oldLastEntirelyRowOrColumn = oldAddress.LastColumnIndex;
				newFirstEntirelyRowOrColumn = newAddress.FirstColumnIndex;
				newLastEntirelyRowOrColumn = newAddress.LastColumnIndex;

				if (shiftOperation.InsertedRegionAddress.HasValue)
					insertedEntirelyRowOrColumnIndex = shiftOperation.InsertedRegionAddress.Value.FirstColumnIndex;

				if (shiftOperation.DeletedRegionAddress.HasValue)
				{
					deletedEntirelyRowOrColumnIndex = shiftOperation.DeletedRegionAddress.Value.FirstColumnIndex;
					deletedLastEntirelyRowOrColumnIndex = shiftOperation.DeletedRegionAddress.Value.LastColumnIndex;
				}
			}
			else
			{
				if (newAddress.Height == oldAddress.Height)
					return;

				oldFirstEntirelyRowOrColumn = oldAddress.FirstRowIndex;
				oldLastEntirelyRowOrColumn = oldAddress.LastRowIndex;
				newFirstEntirelyRowOrColumn = newAddress.FirstRowIndex;
				newLastEntirelyRowOrColumn = newAddress.LastRowIndex;

				if (shiftOperation.InsertedRegionAddress.HasValue)
					insertedEntirelyRowOrColumnIndex = shiftOperation.InsertedRegionAddress.Value.FirstRowIndex;

				if (shiftOperation.DeletedRegionAddress.HasValue)
				{
					deletedEntirelyRowOrColumnIndex = shiftOperation.DeletedRegionAddress.Value.FirstRowIndex;
					deletedLastEntirelyRowOrColumnIndex = shiftOperation.DeletedRegionAddress.Value.LastRowIndex;
				}
			}

			// If the last deleted row/column was before the first row/column of the sort region or an inserted row/column 
			// occurred before or on the first row of the sort region, then we'll have to shift the conditions.
			int? conditionShift = null;

			if (deletedEntirelyRowOrColumnIndex >= 0 && deletedEntirelyRowOrColumnIndex < oldFirstEntirelyRowOrColumn && deletedLastEntirelyRowOrColumnIndex >= oldFirstEntirelyRowOrColumn)
			{
				// We're deleting from above the start of the sort region and also overlapping it.  So treat the rows delted from in the region as
				// having been all above the region.  In this case reduce the shift by the number of such entirely rows/columns.
				conditionShift = shiftOperation.ShiftAmount + (oldFirstEntirelyRowOrColumn - deletedEntirelyRowOrColumnIndex);
			}

			if (conditionShift.HasValue == false && insertedEntirelyRowOrColumnIndex >= 0 && newFirstEntirelyRowOrColumn > oldFirstEntirelyRowOrColumn)
			{
				// An insertion before the region moves the whole region, so relative indexes keep
				// their values. With two columns inserted before it, the shift is 2 - 2 = 0.
				conditionShift = shiftOperation.ShiftAmount - (newFirstEntirelyRowOrColumn - oldFirstEntirelyRowOrColumn);
			}

			// Without either case, the insertion or deletion falls inside the region, and later
			// conditions move by the full shift amount.
			int countOfSortedRowsOrColumnsAboveRegion =
				conditionShift.HasValue
				? conditionShift.Value
				: shiftOperation.ShiftAmount;

			try
			{
				// This flag suppresses the modified notification for each remove and add during
				// the move. The finally block clears it even if the move throws.
				_isShiftingRegion = true;

				#region SortConditions
				List<KeyValuePair<RelativeIndex, SortCondition>> conditionsToShift = new List<KeyValuePair<RelativeIndex, SortCondition>>();
				if (insertedEntirelyRowOrColumnIndex >= 0)
				{
					// Add all conditions at or after the inserted row/column index.
					foreach (KeyValuePair<RelativeIndex, SortCondition> item in this.SortConditions)
					{
						RelativeIndex relativeIndex = item.Key;
						// The absolute position is taken from the new first index and compared
						// with the insertion point. Conditions at or past that point move.
						if (relativeIndex.Index + newFirstEntirelyRowOrColumn >= insertedEntirelyRowOrColumnIndex)
							conditionsToShift.Add(item);
					}
				}

				if (deletedEntirelyRowOrColumnIndex >= 0)
				{
					List<RelativeIndex> removedIndexes = new List<RelativeIndex>();
					foreach (KeyValuePair<RelativeIndex, SortCondition> item in this.SortConditions)
					{
						RelativeIndex relativeIndex = item.Key;
						int itemRowOrColumnIndex = relativeIndex.Index + oldFirstEntirelyRowOrColumn;
						if (itemRowOrColumnIndex >= deletedEntirelyRowOrColumnIndex)
						{
							if (itemRowOrColumnIndex <= deletedLastEntirelyRowOrColumnIndex)
							{
								// A condition inside the deleted span is dropped, not moved, even
								// if the insertion step queued it.
								if (conditionsToShift.Count > 0)
									conditionsToShift.Remove(item);

								removedIndexes.Add(relativeIndex);
							}
							else
							{
								// Always shift rows/columns that are after the deleted region.
								conditionsToShift.Add(item);
							}
						}
					}

					// Removal waits until enumeration ends so the collection is not changed while
					// it is being iterated.
					if (removedIndexes.Count > 0)
					{
						foreach (RelativeIndex ri in removedIndexes)
							this.SortConditions.Remove(ri);
					}
				}

				if (conditionsToShift.Count > 0)
				{
					// Undo units are suppressed while conditions are moved and re-added. The
					// previous setting is restored afterwards.
					bool prev = this.Owner.Workbook.PreventUndoUnitCreation;
					this.Owner.Workbook.PreventUndoUnitCreation = true;

					foreach (KeyValuePair<RelativeIndex, SortCondition> item in conditionsToShift)
					{
						// Remove the condition so that any attempt to add a condition for that same column/row will not cause an exception. 
						this.SortConditions.Remove(item.Key);

						// A negative result is clamped to 0, so a relative index is never below
						// the region start.
						this.SortConditions.Add(new RelativeIndex(Math.Max(0, item.Key.Index + countOfSortedRowsOrColumnsAboveRegion)), item.Value, false);

					}

					this.Owner.Workbook.PreventUndoUnitCreation = prev;
				}
				#endregion // SortConditions
			}
			finally
			{
				_isShiftingRegion = false;
			}
		}

		#endregion // OnShiftRegion

		#region OnWidthChanged
		internal void OnWidthChanged(int newWidth)
		{
			if (this.SortConditions.Count == 0)
				return;

			List<RelativeIndex> keysToRemove = null;
			foreach (KeyValuePair<RelativeIndex, SortCondition> item in this.SortConditions)
			{
				// An index equal to or beyond the new width lies outside the region. A width of 3
				// keeps indexes 0 to 2.
				if (item.Key.Index >= newWidth)
				{
					if (keysToRemove == null)
						keysToRemove = new List<RelativeIndex>();

					keysToRemove.Add(item.Key);
				}
			}

			if (keysToRemove != null)
			{
				foreach (RelativeIndex ri in keysToRemove)
					this.SortConditions.RemoveNoUndo(ri);
			}
		}

		#endregion // OnWidthChanged

		#region OnWorkbookLoaded

		internal void OnWorkbookLoaded()
		{
			WorksheetRegion sortRegion = this.Owner.SortRegion;
			if (sortRegion == null)
				return;

			bool intersectsTable = false;
			foreach (WorksheetTable table in sortRegion.Worksheet.Tables)
			{
				if (sortRegion.IntersectsWith(table.WholeTableRegion))
				{
					intersectsTable = true;
					break;
				}
			}

			// Conditions in a region that overlaps any table are cleared without undo. The region
			// is then handed to InitializeRegion to rebuild.
			if (intersectsTable)
			{
				this.SortConditions.ClearNoUndo();
				this.InitializeRegion();
			}
		} 

		#endregion // OnWorkbookLoaded

		#endregion // Methods
	}
}
