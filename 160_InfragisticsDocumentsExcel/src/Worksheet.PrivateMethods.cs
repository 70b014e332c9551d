/*
 * Private helpers for a worksheet: clearing cells row by row during insert and delete shifts,
 * building the static table of ChangeInfo records that drives undo and change notification,
 * keeping the sorted list of column blocks consistent, turning address strings into cells or
 * regions, and hiding or unhiding ranges of rows or columns. The column block helpers share the
 * columnBlocks list, and they rely on its blocks being sorted, contiguous and reaching the last
 * column. HideUnhideItemsCore picks its ChangeInfo by the fixed slot numbers that
 * CreateChangeInfos assigns. While it runs, it turns off undo unit creation and sets temporary
 * resize info, and it restores both before reporting the change. Cached regions are held as weak
 * references and are pruned whenever they are iterated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Reflection;

using Infragistics.Documents.Excel.Serialization;
using Infragistics.Documents.Excel.Serialization.OpenXml;
using Infragistics.Documents.Excel.Serialization.Xls;
using Infragistics.Documents.Excel.Sorting;
using Infragistics.Documents.Excel.Charts;
using Infragistics.Documents.Excel.Filtering;

using T = Infragistics.Documents.Excel;

namespace Infragistics.Documents.Excel
{
    #region Worksheet Class

	public partial class Worksheet : Sheet, IWorksheetShapeOwner
	{
		#region Private Members

			#region CellComment.Delete Change and Columns/Rows Undo

        /// <summary>
        /// Clears the given columns in each row of the region. The first branch visits every row
        /// index in the range through the Rows indexer. The other branch only handles the rows that
        /// GetItemsInRange yields. On a vertical shift, the row to copy formats from is passed as
        /// applicableRow. On a horizontal shift, the index is passed on as a column index instead.
        /// </summary>
        private void ClearCells( WorksheetRegionAddress regionAddressToClear, bool isInsertingOrDeletingCells, bool isVerticalShift, bool shiftsRows, int? indexOfRowOrColumnForInitializingCellFormat, bool useRowFormatForReset, int? indexOfRowOrColumnForOldFormat = null, CellFormatValueChangedOptions resetCellFormatOptions = CellFormatValueChangedOptions.DefaultBehavior )
        {

            // The non-short-circuit & still evaluates both sides, but .Value is only read when the
            // condition is true. The result is null when there is no index, when the shift is
            // horizontal, or when that row was never created. For example, a vertical shift with
            // index 5, where row 5 exists, yields row 5.
            var applicableRow = indexOfRowOrColumnForInitializingCellFormat.HasValue & isVerticalShift ? this.Rows.GetIfCreated( indexOfRowOrColumnForInitializingCellFormat.Value ) : null;

            // Only a source row that has cells triggers the visit of every row index. Without one,
            // rows that were never created have nothing to clear or copy.
            if (applicableRow != null && applicableRow.Cells.Count > 0)
            {
                for (int rowIndex = regionAddressToClear.FirstRowIndex; rowIndex <= regionAddressToClear.LastRowIndex; rowIndex++)
                {
                    var rowToClear = this.Rows[ rowIndex ];
                    rowToClear.ClearCells( regionAddressToClear.FirstColumnIndex,
                                           regionAddressToClear.LastColumnIndex,
                                           isInsertingOrDeletingCells,
                                           applicableRow,
                                           null,
                                           useRowFormatForReset,
                                           shiftsRows,
                                           indexOfRowOrColumnForOldFormat,
                                           resetCellFormatOptions );
                }
            }
            else
            {
                // The vertical branch passes applicableRow, which is null here unless it exists
                // with no cells. The horizontal branch passes the raw index so each row can take
                // its format from that column.
                foreach (var row in this.Rows.GetItemsInRange(regionAddressToClear.FirstRowIndex, regionAddressToClear.LastRowIndex))
                {
                    if (isVerticalShift)
                    {
                        row.ClearCells( regionAddressToClear.FirstColumnIndex,
                                        regionAddressToClear.LastColumnIndex,
                                        isInsertingOrDeletingCells,
                                        applicableRow,
                                        null,
                                        useRowFormatForReset,
                                        shiftsRows,
                                        indexOfRowOrColumnForOldFormat,
                                        resetCellFormatOptions );
                    }
                    else
                    {
                        row.ClearCells( regionAddressToClear.FirstColumnIndex,
                                        regionAddressToClear.LastColumnIndex,
                                        isInsertingOrDeletingCells,
                                        null,
                                        indexOfRowOrColumnForInitializingCellFormat,
                                        useRowFormatForReset,
                                        shiftsRows,
                                        indexOfRowOrColumnForOldFormat,
                                        resetCellFormatOptions );
                    }
                }
            }
        }

		#endregion //CellComment.Delete Change and Columns/Rows Undo
		
			#region Create My ChangeInfo Records

		/// <summary>
		/// This and the following Create*ChangeInfo methods only fix the context type argument of
		/// ChangeInfo. Their parameters list isTransactional before permissionsRequired, but the
		/// constructor takes them in the reverse order, so each wrapper swaps them when it
		/// forwards.
		/// </summary>
		private static ChangeInfo CreateCellChangeInfo<TValue>(string name,
			ExcelChangeAction action,
			Func<CellInsertDeleteChangeContext, TValue> getter,
			Action<CellInsertDeleteChangeContext, TValue> setter,
			Action<CellInsertDeleteChangeContext, TValue> setterCore = null,
			bool isUndoable = true,
			bool isTransactional = true,
			WorksheetPermissions permissionsRequired = WorksheetPermissions.None)
		{
			return new ChangeInfo<CellInsertDeleteChangeContext, TValue>(name, action, getter, setter, setterCore, isUndoable, permissionsRequired, isTransactional);
		}

		private static ChangeInfo CreateCellCommentChangeInfo<TValue>( string name,
			ExcelChangeAction action,
			Func<CellCommentDeleteChangeContext, TValue> getter,
			Action<CellCommentDeleteChangeContext, TValue> setter,
			Action<CellCommentDeleteChangeContext, TValue> setterCore = null,
			bool isUndoable = true,
			bool isTransactional = true,
			WorksheetPermissions permissionsRequired = WorksheetPermissions.None )
		{
			return new ChangeInfo<CellCommentDeleteChangeContext, TValue>(name, action, getter, setter, setterCore, isUndoable, permissionsRequired, isTransactional);
		}

		private static ChangeInfo CreateHideUnhideRowsAndColumnsChangeInfo<TValue>( string name,
			ExcelChangeAction action,
			Func<HideUnhideChangeContext, TValue> getter,
			Action<HideUnhideChangeContext, TValue> setter,
			Action<HideUnhideChangeContext, TValue> setterCore = null,
			bool isUndoable = true,
			bool isTransactional = true,
			WorksheetPermissions permissionsRequired = WorksheetPermissions.None )
		{
			return new ChangeInfo<HideUnhideChangeContext, TValue>(name, action, getter, setter, setterCore, isUndoable, permissionsRequired, isTransactional);
		}

		/// <summary>
		/// Resize changes are always of action Worksheet and always undoable. The transactional
		/// flag is not passed, so the constructor's own default applies.
		/// </summary>
		private static ChangeInfo CreateResizeItemsChangeInfo<TValue>( string name,
			Func<ResizeItemChangeContext, TValue> getter,
			Action<ResizeItemChangeContext, TValue> setter,
			Action<ResizeItemChangeContext, TValue> setterCore = null,
			WorksheetPermissions permissionsRequired = WorksheetPermissions.None )
		{
			return new ChangeInfo<ResizeItemChangeContext, TValue>( name, ExcelChangeAction.Worksheet, getter, setter, setterCore, true, permissionsRequired );
		}

		private static ChangeInfo CreateSharedFormulaGroupChangeInfo<TValue>(string name, 
			Func<SharedFormulaGroupChangeContext, TValue> getter, 
			Action<SharedFormulaGroupChangeContext, TValue> setter, 
			Action<SharedFormulaGroupChangeContext, TValue> setterCore = null, 
			bool isUndoable = true, 
			bool isTransactional = true,
			WorksheetPermissions permissionsRequired = WorksheetPermissions.None)
		{
			return new ChangeInfo<SharedFormulaGroupChangeContext, TValue>(name,
				ExcelChangeAction.Worksheet, getter, setter, setterCore, isUndoable, permissionsRequired, isTransactional);
		}

		/// <summary>
		/// Unlike the other wrappers, the transactional flag defaults to false here. The table
		/// below also passes false explicitly for this entry.
		/// </summary>
		private static ChangeInfo CreateSharedFormulasShiftChangeInfo<TValue>(string name, 
			Func<SharedFormulasShiftChangeContext, TValue> getter, 
			Action<SharedFormulasShiftChangeContext, TValue> setter, 
			Action<SharedFormulasShiftChangeContext, TValue> setterCore = null, 
			bool isUndoable = true, 
			bool isTransactional = false,
			WorksheetPermissions permissionsRequired = WorksheetPermissions.None)
		{
			return new ChangeInfo<SharedFormulasShiftChangeContext, TValue>(name,
				ExcelChangeAction.Worksheet, getter, setter, setterCore, isUndoable, permissionsRequired, isTransactional);
		}

		/// <summary>
		/// Builds one ChangeInfo per change ID in an array of NextID slots. Each getter captures
		/// the value shown as the old value, and each setter is what runs on undo.
		/// HideUnhideItemsCore reads slots 5, 6, 9 and UnhideRowsID by number, so moving any entry
		/// changes which undo handler that method uses.
		/// </summary>
		private static ChangeInfo[] CreateChangeInfos()
		{
			ChangeInfo[] changeInfos = new ChangeInfo[NextID];

			// The setter calls SetDefaultColumnWidthImpl with true, and the core setter calls it
			// with false. The difference between the two paths lies only in that flag.
			ChangeInfo.PopulateArray(changeInfos, 0, SheetChangeInfoContext.Create<Worksheet, int>("DefaultColumnWidth", ExcelChangeAction.WorksheetPropertyChange,
				worksheet => worksheet.DefaultColumnWidth,
				(worksheet, value) => worksheet.SetDefaultColumnWidthImpl(value, true),
				(worksheet, value) => worksheet.SetDefaultColumnWidthImpl(value, false),
				true, false, WorksheetPermissions.None));

			ChangeInfo.PopulateArray(changeInfos, 1, SheetChangeInfoContext.Create<Worksheet, int>("DefaultRowHeight", ExcelChangeAction.WorksheetPropertyChange,
				worksheet => worksheet.DefaultRowHeight,
				(worksheet, value) => worksheet.SetDefaultRowHeightImpl(value, true),
				(worksheet, value) => worksheet.SetDefaultRowHeightImpl(value, false),
				true, false, WorksheetPermissions.None));

			// Unlike the width and height entries, the setter goes through the public
			// DefaultRowHidden property. The core setter calls SetDefaultRowHidden with true.
			ChangeInfo.PopulateArray(changeInfos, 2, SheetChangeInfoContext.Create<Worksheet, bool>("DefaultRowHidden", ExcelChangeAction.WorksheetPropertyChange,
				worksheet => worksheet.DefaultRowHidden,
				(worksheet, value) => worksheet.DefaultRowHidden = value,
				(worksheet, value) => worksheet.SetDefaultRowHidden(value, true),
				true, true, WorksheetPermissions.None));

			// The getter reports how many comments were deleted. Undo hands the context's stored
			// comments to UndoCellCommentDelete.
			ChangeInfo.PopulateArray(changeInfos, 3, CreateCellCommentChangeInfo<int>("DeleteCellComments", ExcelChangeAction.DeleteComment,
				context => context._deletedComments.Length,
				(context, value) => UndoCellCommentDelete(context, value),
				null, true, true, WorksheetPermissions.None));

			ChangeInfo.PopulateArray(changeInfos, 4, CreateCellChangeInfo<string>("DeleteCells", ExcelChangeAction.DeleteCells,
				context => context.Address.ToString(),
				(context, value) => UndoCellDelete(context, value),
				null, true, true, WorksheetPermissions.None));

			// All four hide and unhide entries share the name "Hidden". They differ in action and
			// undo handler: slot 5 hides columns, slot 6 hides rows, slot 9 unhides columns, and
			// UnhideRowsID unhides rows.
			ChangeInfo.PopulateArray(changeInfos, 5, CreateHideUnhideRowsAndColumnsChangeInfo<string>("Hidden", ExcelChangeAction.HideColumns,
				context => context.GetAddress(),
				(context, value) => UndoHideColumns(context, value),
				null, true, true, WorksheetPermissions.None));

			ChangeInfo.PopulateArray(changeInfos, 6, CreateHideUnhideRowsAndColumnsChangeInfo<string>("Hidden", ExcelChangeAction.HideRows,
				context => context.GetAddress(),
				(context, value) => UndoHideRows(context, value),
				null, true, true, WorksheetPermissions.None));

			ChangeInfo.PopulateArray(changeInfos, 7, SheetChangeInfoContext.Create<Worksheet, Bitmap>("ImageBackground", ExcelChangeAction.WorksheetPropertyChange,
				worksheet => worksheet.ImageBackground,
				(worksheet, value) => worksheet.ImageBackground = value,
				(worksheet, value) => worksheet.SetImageBackgroundImpl(value),
				true, true, WorksheetPermissions.None));

			ChangeInfo.PopulateArray(changeInfos, 8, CreateCellChangeInfo<string>("InsertCells", ExcelChangeAction.InsertCells,
				context => context.Address.ToString(),
				(context, value) => UndoCellInsert(context, value),
				null, true, true, WorksheetPermissions.None));

			// Unhiding columns is still reported with the HideColumns action. Only the undo
			// handler differs from slot 5.
			ChangeInfo.PopulateArray(changeInfos, 9, CreateHideUnhideRowsAndColumnsChangeInfo<string>("Hidden", ExcelChangeAction.HideColumns,
				context => context.GetAddress(),
				(context, value) => UndoUnhideColumns(context, value),
				null, true, true, WorksheetPermissions.None));

			ChangeInfo.PopulateArray(changeInfos, UnhideRowsID, CreateHideUnhideRowsAndColumnsChangeInfo<string>("Hidden", ExcelChangeAction.HideRows,
				context => context.GetAddress(),
				(context, value) => UndoUnhideRows(context, value),
				null, true, true, WorksheetPermissions.None));

			// No core setter is given and both flags are false, so this entry has only a getter
			// and a plain property setter.
			ChangeInfo.PopulateArray(changeInfos, ValidationInputMessagePositionID, SheetChangeInfoContext.Create<Worksheet, PointF?>("ValidationInputMessagePosition", ExcelChangeAction.WorksheetPropertyChange,
				worksheet => worksheet.ValidationInputMessagePosition,
				(worksheet, value) => worksheet.ValidationInputMessagePosition = value,
				null, false, false, WorksheetPermissions.None));

			// The getter returns null because the context object itself holds everything needed to
			// reverse the change. Undo simply calls context.Undo().
			ChangeInfo.PopulateArray(changeInfos, SharedFormulaGroupRemovedID, CreateSharedFormulaGroupChangeInfo<object>("SharedFormulaGroupRemoved",
				context => null,
				(context, value) => context.Undo(),
				null, true, true, WorksheetPermissions.None));

			ChangeInfo.PopulateArray(changeInfos, SharedFormulasShiftID, CreateSharedFormulasShiftChangeInfo<object>("SharedFormulasShift",
				context => null,
				(context, value) => context.Undo(),
				null, true, false, WorksheetPermissions.None));

			// Column and row resizes use the same pattern: null old value, with undo delegated to
			// the context.
			ChangeInfo.PopulateArray(changeInfos, ResizeColumnsID, CreateResizeItemsChangeInfo<object>("ResizeColumns",
				context => null,
				(context, value) => context.Undo(),
				null, WorksheetPermissions.None));

			ChangeInfo.PopulateArray(changeInfos, ResizeRowsID, CreateResizeItemsChangeInfo<object>("ResizeRows",
				context => null,
				(context, value) => context.Undo(),
				null, WorksheetPermissions.None));

			// ResizeInfo is saved and restored like a property. HideUnhideItemsCore sets it and
			// clears it through SetResizeInfo with false.
			ChangeInfo.PopulateArray(changeInfos, ResizeInfoID, SheetChangeInfoContext.Create<Worksheet, WorksheetResizeInfo>("ResizeInfo", ExcelChangeAction.WorksheetPropertyChange,
				worksheet => worksheet.ResizeInfo,
				(worksheet, value) => worksheet.SetResizeInfo(value, true),
				(worksheet, value) => worksheet.SetResizeInfoCore(value),
				true, false, WorksheetPermissions.None));

			ChangeInfo.PopulateArray(changeInfos, DisableRowResizeNotificationsID, SheetChangeInfoContext.Create<Worksheet, bool>("DisableRowResizeNotifications", ExcelChangeAction.WorksheetPropertyChange,
				worksheet => worksheet.DisableRowResizeNotifications,
				(worksheet, value) => worksheet.SetDisableRowResizeNotifications(value, true),
				(worksheet, value) => worksheet.SetDisableRowResizeNotificationsCore(value),
				true, false, WorksheetPermissions.None));

			ChangeInfo.PopulateArray(changeInfos, DisableColumnResizeNotificationsID, SheetChangeInfoContext.Create<Worksheet, bool>("DisableColumnResizeNotifications", ExcelChangeAction.WorksheetPropertyChange,
				worksheet => worksheet.DisableColumnResizeNotifications,
				(worksheet, value) => worksheet.SetDisableColumnResizeNotifications(value, true),
				(worksheet, value) => worksheet.SetDisableColumnResizeNotificationsCore(value),
				true, false, WorksheetPermissions.None));

			return changeInfos;
		}
		
			#endregion  //CreateAllChangeInfos

			#region Column Blocks

		/// <summary>
		/// Appends a block that runs from startIndex to the last column and uses the resolved
		/// default column format. Because the block is added at the end of the list, startIndex
		/// must follow the current last block. For example, with 16384 columns, startIndex 10 gives
		/// a block covering 10..16383.
		/// </summary>
		private WorksheetColumnBlock AddDefaultColumnBlock(short startIndex = 0)
		{
			WorksheetCellFormatData defaultFormatData = this.DefaultColumnFormatResolved;

			WorksheetColumnBlock block = new WorksheetColumnBlock(startIndex, (short)(this.Workbook.MaxColumnCountInternal - 1), defaultFormatData);

			// The block now holds a reference to the shared format, so the count is raised.
			// RemoveBlockHelper releases it again.
			block.CellFormat.IncrementReferenceCount();
			columnBlocks.Add(block);

			return block;
		}

		/// <summary>
		/// Binary search over the sorted, non-overlapping columnBlocks. It returns the index of the
		/// block containing the column, or the bitwise complement of the insertion point. For
		/// example, with blocks [0-4], [5-9] and [10-16383], searching 7 hits index 1 on the first
		/// probe.
		/// </summary>
		private int BinarySearchForColumnBlock(short columnIndex)
		{
			if (columnBlocks == null)
			{
				Debug.Assert(false, "No columnBlocks?");
				return -1;
			}
			int low = 0;
			int high = columnBlocks.Count - 1;
			while (low <= high)
			{
				// Computing the midpoint this way keeps low + high from overflowing.
				int index = low + (high - low) / 2;
				WorksheetColumnBlock block = columnBlocks[index];
				if (block == null)
				{
					Debug.Assert(false, "No block?");
					// A null entry is treated as lying above the target, so the search narrows to
					// the lower half.
					high = index - 1;
					continue;
				}
				if (block.ContainsColumn(columnIndex))
					return index;
				int diff = block.FirstColumnIndex - columnIndex;
				if (diff < 0)
					low = index + 1;
				else
					high = index - 1;
			}

			// The complement is negative, and callers recover the insertion point with ~index.
			return ~low;
		}



		/// <summary>
		/// Lays the blocks out again after a change starting at firstModifiedBlockIndex. Each later
		/// block keeps its column count and starts right after its predecessor, and the last block
		/// is stretched to the final column. For example, [0-4] followed by [9-11] becomes [0-4]
		/// followed by [5-7].
		/// </summary>
		private void FixupColumnBlockIndices(int firstModifiedBlockIndex)
		{
			Debug.Assert(0 <= firstModifiedBlockIndex && firstModifiedBlockIndex < columnBlocks.Count, "Bad index");

			WorksheetColumnBlock previousBlock = columnBlocks[firstModifiedBlockIndex];
			if (firstModifiedBlockIndex == 0)
			{
				// If the first block was modified, it is slid back to start at column 0 without
				// changing its width.
				previousBlock.LastColumnIndex -= previousBlock.FirstColumnIndex;
				previousBlock.FirstColumnIndex = 0;
			}
			for (int i = firstModifiedBlockIndex + 1; i < columnBlocks.Count; i++)
			{
				WorksheetColumnBlock block = columnBlocks[i];
				int count = block.CountOfColumns;
				block.FirstColumnIndex = (short)(previousBlock.LastColumnIndex + 1);
				block.LastColumnIndex = (short)(block.FirstColumnIndex + count - 1);
				previousBlock = block;
			}
			// When the last block stops short of the final column and is not empty, a default
			// block is appended to cover the rest. That block may then merge with its neighbour.
			if (previousBlock.LastColumnIndex < this.Workbook.MaxColumnCountInternal - 1 && !previousBlock.IsEmpty)
			{
				previousBlock = this.AddDefaultColumnBlock((short)(previousBlock.LastColumnIndex + 1));
				// TryMergeColumnBlock may return a different block than the one just added. In
				// that case the list's last entry is taken as the block to stretch.
				if (previousBlock != this.TryMergeColumnBlock(previousBlock.FirstColumnIndex))
					previousBlock = this.ColumnBlocks[this.ColumnBlocks.Count - 1];
			}
			// This keeps the invariant that the blocks reach the last column.
			previousBlock.LastColumnIndex = (short)(this.Workbook.MaxColumnCountInternal - 1);
		}

		/// <summary>
		/// Finds the block for columnIndex. For an insert, it widens that block by count, capped at
		/// the last column, so the inserted columns join it. For example, inserting 3 columns at 5
		/// into block [0-6] searches column 4 and stretches the block to [0-9].
		/// </summary>
		private int GetBlockIndexHelper(short columnIndex, short count, bool isInsertOperation, out WorksheetColumnBlock block)
		{
			int index;
			int maxColumnCount = this.Workbook.MaxColumnCountInternal;
			if (columnIndex == 0)
			{
				block = columnBlocks[0];
				if (isInsertOperation)
				{
					// An empty first block simply absorbs the inserted columns. Otherwise a new
					// block with the workbook's default format is put in front, covering
					// 0..count-1.
					if (block.IsEmpty)
					{
						block.LastColumnIndex = (short)Math.Min(block.LastColumnIndex + count, maxColumnCount - 1);
					}
					else
					{
						Debug.Assert(block.FirstColumnIndex == 0, "We should have created the first column block with index 0");
						block = new WorksheetColumnBlock(columnIndex, (short)(columnIndex + count - 1), this.Workbook.CellFormats.DefaultElement);
						columnBlocks.Insert(0, block);
					}
				}
				index = 0;
			}
			else
			{
				if (isInsertOperation)
				{
					// For an insert, the column to the left of the insertion point is searched, so
					// the new columns take that block's settings.
					index = this.BinarySearchForColumnBlock((short)(columnIndex - 1));
				}
				else
					index = this.BinarySearchForColumnBlock(columnIndex);
				// When no block contains the column, ~index - 1 selects the block before the
				// insertion point. For example, a result of ~2 gives index 1.
				if (index < 0)
					index = ~index - 1;
				block = columnBlocks[index];
				if (isInsertOperation)
				{
					block.LastColumnIndex = (short)Math.Min(block.LastColumnIndex + count, maxColumnCount - 1);
				}
			}
			return index;
		}

		/// <summary>
		/// Undoing an insert deletes the same address with the same shift direction. The context is
		/// passed along to DeleteCells.
		/// </summary>
		private static void UndoCellInsert(CellInsertDeleteChangeContext context, string oldAddress)
		{
			WorksheetRegionAddress address = context.Address;
			Worksheet worksheet = (Worksheet)context.Sheet;

			worksheet.DeleteCells(address, context.ShiftCellsHorizontally, context);
		}

		/// <summary>
		/// During a shift operation, the deleted comments are parked in _pendingCellComments to be
		/// handled later. Otherwise they are restored at once through
		/// ProcessPendingUndoCellCommentDeletions.
		/// </summary>
		private static void UndoCellCommentDelete( CellCommentDeleteChangeContext context, int count )
		{
			if ( context._worksheet._isInShiftOperation )
			{
				context._worksheet._pendingCellComments = context._deletedComments;
			}
			else
				context._worksheet.ProcessPendingUndoCellCommentDeletions( context._deletedComments, true );
		}

			#endregion //Column Blocks

			#region ClearIterationCache

		/// <summary>
		/// With a null callback, the iteration only drops cached regions whose weak references have
		/// died.
		/// </summary>
		internal void CleanCachedRegions()
		{
			this.IterateCachedRegions(null);
		}

			#endregion //ClearIterationCache 	

			#region FitWidthToDpi

        /// <summary>
        /// Reapplies the last default column width, with its stored units and 8-pixel alignment, so
        /// the width is worked out again for the new DPI. If no width was ever recorded, it does
        /// nothing.
        /// </summary>
        internal void OnScreenDpiChanged()
        {
            if (this._lastSetDefaultColumnWidthInfo == null) 
            {
                return;
            }
            this.SetDefaultColumnWidth(this._lastSetDefaultColumnWidthInfo.Value, this._lastSetDefaultColumnWidthInfo.Units, this._lastSetDefaultColumnWidthInfo.AlignTo8Pixels, false);
        }

			#endregion //FitWidthToDpi

			#region GetCell

		/// <summary>
		/// Resolves an address to either one cell or a set of regions on this worksheet. It tries a
		/// plain parse first, then falls back to a reference parse, which can also yield named
		/// references. If neither matches, both outputs stay null.
		/// </summary>
		private void GetCellOrRegionHelper(string address, CellReferenceMode cellReferenceMode, WorksheetCell originCell,
			out WorksheetCell cell, out WorksheetRegion[] regions, out bool throwOnError)
		{
			if (originCell != null && originCell.Worksheet == null)
				throw new ArgumentException(Utilities.GetString("LE_ArgumentException_CellShiftedOffWorksheet"), "originCell");
            
			throwOnError = true;

			if (address == null)
				throw new ArgumentNullException("address");

			// Leading blanks are removed before the plain parse. The reference parse below trims
			// both ends.
			address = address.TrimStart();

			int firstRowIndex;
			short firstColumnIndex, lastColumnIndex;
			int lastRowIndex;
			this.GetCellOrRegionHelper(address, cellReferenceMode, originCell,
				out firstRowIndex, out firstColumnIndex, out lastRowIndex, out lastColumnIndex);
			cell = null;
			regions = null;
			if (0 <= lastRowIndex)
			{
				// if more than one row, we are being asked for a region instead.
				regions = new WorksheetRegion[] { this.GetCachedRegion(firstRowIndex, firstColumnIndex, lastRowIndex, lastColumnIndex) };
				return;
			}
			if (0 <= firstRowIndex)
			{
				// just one cell
				cell = this.Rows[firstRowIndex].Cells[firstColumnIndex];
				return;
			}
			// might be a reference or a formula
			if (this.Workbook == null)
				return;
			cell = null;
			regions = null;

			// The origin cell supplies the row and column that relative references are resolved
			// against.
			WorksheetRow currentRow = null;
			short currentColumnIndex = -1;
			if (originCell != null)
			{
				currentRow = originCell.Row;
				currentColumnIndex = originCell.ColumnIndexInternal;
			}

			bool throwIfError;

			Infragistics.Documents.Excel.FormulaUtilities.CalcEngine.RefBase refBase = this.Workbook.ParseReference(address.Trim(),
				cellReferenceMode,
				this,
				currentRow,
				currentColumnIndex,
				out throwIfError);
			if (throwIfError)
				throwOnError = false;

			if (refBase == null)
				return;

			// A direct cell reference yields a cell only when it points into this worksheet.
			// Otherwise both outputs stay null.
			Infragistics.Documents.Excel.FormulaUtilities.CalcEngine.CellCalcReference cellCalcRef = refBase as Infragistics.Documents.Excel.FormulaUtilities.CalcEngine.CellCalcReference;
			if (cellCalcRef != null)
			{
				if (refBase.Worksheet == this)
					cell = cellCalcRef.Row.Cells[cellCalcRef.ColumnIndex];
				return;
			}

			// Other references carry an internal context. That context can be a named reference,
			// which yields its cell, single region or region list, or it can be a raw cell, region
			// or sequence of regions.
			object refContext = Infragistics.Documents.Excel.CalcEngine.ExcelCalcEngine.GetInternalContext(refBase);
			NamedReference namedRef = refContext as NamedReference;
			if (namedRef != null)
			{
				cell = namedRef.ReferencedCell;

				if (cell == null)
				{
					WorksheetRegion region = namedRef.ReferencedRegion;

					if (region != null)
						regions = new WorksheetRegion[] { region };
					else
						regions = namedRef.ReferencedRegions;
				}
			}
			else
			{
				cell = refContext as WorksheetCell;

				if (cell == null)
				{
					WorksheetRegion region = refContext as WorksheetRegion;
					IEnumerable<WorksheetRegion> regionList = refContext as IEnumerable<WorksheetRegion>;

					if ( null != region )
						regions = new WorksheetRegion[] { region };
					else if ( null != regionList )
					{
						// The sequence is copied into an array so the caller gets a fixed
						// snapshot.
						List<WorksheetRegion> regionsList = new List<WorksheetRegion>(regionList);
						regions = regionsList.ToArray( );
					}
				}
			}

			// Results from another worksheet are dropped. For regions, only the first one is
			// checked.
			if (cell != null && cell.Worksheet != this)
				cell = null;
			if (regions != null && regions.Length != 0 && regions[0].Worksheet != this)
				regions = null;
		}

		/// <summary>
		/// Parses an A1 or R1C1 address into indexes. A negative firstRowIndex means nothing
		/// matched, and a negative lastRowIndex means the address was not a region.
		/// </summary>
		private void GetCellOrRegionHelper(string address, CellReferenceMode cellReferenceMode, WorksheetCell originCell,
			out int firstRowIndex, out short firstColumnIndex, out int lastRowIndex, out short lastColumnIndex)
		{
			// The enum value is checked first, so a cast integer outside the defined values throws
			// before parsing.
			if (!Enum.IsDefined(typeof(CellReferenceMode), cellReferenceMode))
				throw new InvalidEnumArgumentException("cellReferenceMode", (int)cellReferenceMode, typeof(CellReferenceMode));

			WorksheetRow currentRow = null;
			short currentColumnIndex = -1;
			if (originCell != null)
			{
				currentRow = originCell.Row;
				currentColumnIndex = originCell.ColumnIndexInternal;
			}

			WorkbookFormat format = this.CurrentFormat;
			System.Globalization.CultureInfo culture = this.Culture;

			Utilities.ParseRegionAddress(address, format, cellReferenceMode,
				culture, currentRow, currentColumnIndex, out firstRowIndex, out firstColumnIndex, out lastRowIndex, out lastColumnIndex);
			// A failed Default-mode parse with no origin is tried again using row 0 and column 0
			// as the origin. If it then succeeds, the address was a relative R1C1 reference, and
			// an exception explains that an origin cell is needed.
			if (firstRowIndex < 0 && cellReferenceMode == CellReferenceMode.Default && originCell == null)
			{
				Utilities.ParseRegionAddress(address, format, cellReferenceMode,
					culture, Rows[0], 0, out firstRowIndex, out firstColumnIndex, out lastRowIndex, out lastColumnIndex);
				if (0 <= firstRowIndex)
				{
					throw new InvalidOperationException(Utilities.GetString("LE_InvalidOperationException_RelativeR1C1AddressNeedsOriginCell"));
				}
			}
		}

		#endregion //GetCell

			#region GetColumnWidthPadding

		/// <summary>
		/// Computes ceil(width / 4) * 2 + 1. For example, a zero-character width of 7 gives 2 * 2 +
		/// 1 = 5, and a width of 9 gives 3 * 2 + 1 = 7.
		/// </summary>
		private static int GetColumnWidthPadding(double zeroCharacterWidth)
		{
			return (int)Math.Ceiling(zeroCharacterWidth / 4.0) * 2 + 1;
		}

			#endregion //GetColumnWidthPadding	

			#region HideUnhideItemsCore

		/// <summary>
		/// Sets the hidden state of a range of rows or columns as a single undoable change. A null
		/// start means index 0. A null count means 1 item when a start is given, and every item
		/// otherwise. For example, (null, null) covers 0..MaxCount-1, while (3, null) covers only
		/// index 3.
		/// </summary>
		private void HideUnhideItemsCore(int? startIndex, int? count, bool isRows, bool newHiddenState)
		{
			int maxCount = isRows ? this.Rows.MaxCount : this.Columns.MaxCount;

			int firstItemIndex = startIndex.GetValueOrDefault(0);
			int countOfItems = count.GetValueOrDefault(startIndex.HasValue ? 1 : maxCount);
			int lastItemIndex = firstItemIndex + countOfItems - 1;

			// A negative start or count, or an end past MaxCount - 1, is rejected.
			if (firstItemIndex < 0 || countOfItems < 0 || maxCount <= lastItemIndex)
				throw new ArgumentException(Utilities.GetString("LE_ArgumentException_InvalidRowOrColumnRange"));

			bool optimize = false;

			// For rows, when the target state differs from the default and the span is larger than
			// half of MaxCount, the default itself is flipped. After that, only the rows that
			// GetItemsInRange yields need to be set.
			if (isRows && this.DefaultRowHidden != newHiddenState)
			{
				// This is last minus first, which is one less than the item count.
				int numberOfItemsToShowOrHide = lastItemIndex - firstItemIndex;
				if (this.Rows.MaxCount / 2 < numberOfItemsToShowOrHide)
					optimize = true;
			}

			WorksheetElementResizeContext resizeContext = null;
			// A resize context is built only when notifications are needed. Per-item notifications
			// stay switched off while the items change and are switched back on before the context
			// is closed.
			if (this.DoesNeedElementResizeNotification(isRows))
			{
				resizeContext = isRows
					? WorksheetElementResizeContext.CreateForMultiRowsVisibilityChange(this, firstItemIndex, lastItemIndex, newHiddenState, optimize)
					: WorksheetElementResizeContext.CreateForMultiColumnsVisibilityChange(this, firstItemIndex, lastItemIndex, newHiddenState);

				if (isRows)
					this.SetDisableRowResizeNotifications(true, false);
				else
					this.SetDisableColumnResizeNotifications(true, false);
			}

			var indexRanges = resizeContext != null ? resizeContext.ChangedRanges :
				isRows ? WorksheetElementResizeContext.GetChangeRangesForMultiRowsVisibilityChange(this, firstItemIndex, lastItemIndex, newHiddenState, optimize) :
				WorksheetElementResizeContext.GetChangeRangesForMultiColumnsVisibilityChange(this, firstItemIndex, lastItemIndex, newHiddenState);

			// These numbers must match the slots filled in CreateChangeInfos: rows use 6 to hide
			// and UnhideRowsID to unhide, and columns use 5 to hide and 9 to unhide.
			var dataID = isRows ? newHiddenState ? 6 : UnhideRowsID :
				newHiddenState ? 5 : 9;

			var changeInfo = _ChangeInfos[dataID];
			WorksheetResizeInfo resizeInfo = new WorksheetResizeInfo();
			var context = new HideUnhideChangeContext(this, firstItemIndex, lastItemIndex, optimize, isRows, indexRanges, resizeInfo);

			// The old value is captured before anything changes. OnAfterChange runs only if this
			// returned something.
			object oldValue = changeInfo.OnBeforeChange(this.Workbook, this, null);
			bool wasPreventingUndoUnitCreation = false;

			// Since we're going to prevent undo units during this operation, we need to save off the previous value.
			if (this.Workbook != null)
			{
				wasPreventingUndoUnitCreation = this.Workbook.PreventUndoUnitCreation;
				this.Workbook.PreventUndoUnitCreation = true;
			}

			// The same resizeInfo object is held by the context. It stays set while the items
			// change and is cleared afterwards.
			this.SetResizeInfo(resizeInfo, false);

			if (optimize)
				this.SetDefaultRowHidden(newHiddenState, false);

			if (isRows)
			{
				if (this.DefaultRowHidden == newHiddenState)
				{
					foreach (WorksheetRow row in this.Rows.GetItemsInRange(firstItemIndex, lastItemIndex))
						row.SetHidden(newHiddenState, false);
				}
				else
				{
					// Here the default differs from the target, so every index in the range is
					// visited through the indexer, not only the rows that GetItemsInRange yields.
					for (int i = firstItemIndex; i <= lastItemIndex; ++i)
						this.Rows[i].SetHidden(newHiddenState, false);
				}
			}
			else
			{
				// split off blocks of columns at start and end indexes if necessary.
				this.SplitColumnBlock((short)firstItemIndex, (short)firstItemIndex);
				this.SplitColumnBlock((short)lastItemIndex, (short)lastItemIndex);

				// Only blocks lying wholly inside the range change state. Without the splits, a
				// block straddling either end would be skipped.
				foreach (var block in this.ColumnBlocks)
				{
					if (firstItemIndex <= block.FirstColumnIndex && block.LastColumnIndex <= lastItemIndex)
						block.Hidden = newHiddenState;
				}
			}

			if (resizeContext != null)
			{
				if (isRows)
					this.SetDisableRowResizeNotifications(false, false);
				else
					this.SetDisableColumnResizeNotifications(false, false);

				resizeContext.Close();
			}

			this.SetResizeInfo(null, false);

			if (this.Workbook != null)
				this.Workbook.PreventUndoUnitCreation = wasPreventingUndoUnitCreation;

			// The whole operation is recorded once, with the range's address as its value.
			changeInfo.OnChangeProcessed(context, null, context.GetAddress());

			if (oldValue != null)
				changeInfo.OnAfterChange(this.Workbook, oldValue);
		}

			#endregion //HideUnhideItemsCore

			#region IterateCachedRegions

		/// <summary>
		/// Walks the weak references from the end so that RemoveAt does not shift entries that are
		/// still unvisited. Dead references are removed. A region the callback asks to remove is
		/// taken out, and if it still belongs to a worksheet it is added back through
		/// AddCachedRegion after the walk.
		/// </summary>
		private void IterateCachedRegions(IterateCachedRegionCallback callback)
		{
			if (this.cachedRegions == null)
				return;

			List<WorksheetRegion> regionsToReadd = null;
			for (int i = this.cachedRegions.Count; 0 <= --i; )
			{
				WorksheetRegion region = (WorksheetRegion)Utilities.GetWeakReferenceTarget(this.cachedRegions[i]);
				if (region == null)
				{
					this.cachedRegions.RemoveAt(i);
				}
				else if (callback != null)
				{
					callback(region, out bool removeRegion);
					if (removeRegion)
					{
						this.cachedRegions.RemoveAt(i);
						if (region.Worksheet != null)
						{
							if (regionsToReadd == null)
								regionsToReadd = new List<WorksheetRegion>();
							regionsToReadd.Add(region);
						}
					}
				}
			}
			// Adding the regions back only after the loop keeps the list from growing while it is
			// being indexed.
			if (regionsToReadd != null)
			{
				for (int i = 0; i < regionsToReadd.Count; i++)
				{
					WorksheetRegion region = regionsToReadd[i];
					this.AddCachedRegion(region, out WorksheetRegion oldRegion, true);
				}
			}
		}

			#endregion //IterateCachedRegions		

			#region RemoveBlockHelper

		/// <summary>
		/// Releases the block's hold on its shared format before taking the block out of the list.
		/// If the format still has references after the release, the block gets its own clone, so
		/// it no longer points at the shared element.
		/// </summary>
		private void RemoveBlockHelper(int blockindex, WorksheetColumnBlock block)
		{
			WorksheetCellFormatData fmtData = block.CellFormat;
			if (fmtData != null)
			{
				GenericCacheElementEx.ReleaseEx<WorksheetCellFormatData>(fmtData);
				if (fmtData.ReferenceCount > 0)
				{
					block.CellFormat = fmtData.CloneInternal();
					Debug.Assert(fmtData.ReferenceCount == 0, "Error releasing cell format");
				}
			}

			this.columnBlocks.RemoveAt(blockindex);
		}

			#endregion //RemoveBlockHelper
		
		#endregion //Private Members
    }

	#endregion // Worksheet Class
}
