/*
 * Worksheet upkeep that keeps column blocks, rows, cell comments, shared formula groups, filters
 * and merged regions in step when columns are loaded, inserted, removed, reapplied or resized,
 * when the workbook format changes, and around cell shift operations. Columns are held as a list
 * of WorksheetColumnBlock ranges sorted by column, found by binary search, which these methods
 * split, trim, renumber and merge. A shift is bracketed in a fixed order, as RotateCellsVertically
 * shows: OnOperationWithShiftBegin sets _isInShiftOperation, OnOperationWithShiftEnd re-keys or
 * drops cell comments and tells hyperlinks, and ProcessShiftOperationFinalCleanup restores pending
 * comments and clears the flag. While the flag is set, OnSharedFormulaRemoved keeps group regions
 * and adds no undo unit. Row and column resizes turn off undo unit creation while they edit each
 * item, then report the whole change once through a change info entry.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Infragistics.Documents.Excel.Filtering;
using Infragistics.Documents.Excel.Sorting;

namespace Infragistics.Documents.Excel
{
    /// <summary>
    /// Represents a worksheet.
    /// </summary>
    public partial class Worksheet
        : Sheet, IWorksheetShapeOwner, ISheetProvider, ISortSettingsOwner, IWorkbookProvider, IWorksheetProvider, ISheetBackground
    {
        #region Internal

        internal WorksheetCellShiftResult InsertCellsAndShiftDown(
          int rowIndex,
          short firstColumnIndex,
          short lastColumnIndex,
          CellShiftInitializeFormatType initializeFormatType)
        {
            // Shifts the rows from rowIndex through the second-to-last row down by one. The source
            // range stops one row short of the end so the shifted rows end on the last row. For
            // example, with MaxCount 1048576 the rows rowIndex..1048574 move to
            // rowIndex+1..1048575.
            return this.ShiftCellsVertically(rowIndex, this.Rows.MaxCount - 2, firstColumnIndex, lastColumnIndex, 1, initializeFormatType);
        }

        /// <summary>
        /// Hidden state is stored per column block, so the answer comes from whichever block covers
        /// the index.
        /// </summary>
        internal bool IsColumnHidden(short columnIndex) => this.GetColumnBlock(columnIndex).Hidden;

        /// <summary>
        /// Returns true at the first cell in the rectangle that holds a value. Only rows and cells
        /// yielded by the range and data queries are visited, so a range with none of them returns
        /// false.
        /// </summary>
        internal bool IsDataPresentInRow(int firstRowIndex, int lastRowIndex, short firstColumnIndex, short lastColumnIndex)
        {
            foreach (WorksheetRow row in this.Rows.GetItemsInRange(firstRowIndex, lastRowIndex))
            {
                foreach (CellDataContext dataHolder in row.GetCellsWithData(firstColumnIndex, lastColumnIndex, true))
                {
                    if (dataHolder.HasValue)
                        return true;
                }
            }

            return false;
        }

        internal bool IsRowHidden(int rowIndex)
        {
            // A row that was never created is passed on as null and takes the sheet default.
            WorksheetRow row = this.Rows.GetIfCreated(rowIndex);
            return IsRowHidden(row);
        }

        /// <summary>
        /// A missing row has no state of its own, so DefaultRowHidden decides; otherwise the row's
        /// own Hidden flag does.
        /// </summary>
        internal bool IsRowHidden(WorksheetRow row) => row == null ? this.DefaultRowHidden : row.Hidden;

        internal void OnColumnBlockLoaded(short firstColumnIndex,
            short lastColumnIndex, int width, bool hidden,
            byte outlineLevel, WorksheetCellFormatData cellFormat, bool isCustomWidth = false)
        {
            // Splitting first gives the loaded range a block of its own, so the settings below
            // change only these columns and not neighbouring ones.
            WorksheetColumnBlock columnBlock = this.SplitColumnBlock(firstColumnIndex, lastColumnIndex);

            // A null or empty format leaves the block's current format as it is. Only the layout
            // values below are applied in every case.
            if (cellFormat != null && !cellFormat.IsEmpty)
            {
                // The old format's reference is released before the cached replacement is looked
                // up. The released collection is passed along so the lookup can use it.
                GenericCachedCollection<WorksheetCellFormatData> oldCollection = columnBlock.CellFormat.ReleaseEx();
                columnBlock.CellFormat = cellFormat.FindExistingOrAddToCacheEx(oldCollection);
                // A new column format can change how rows are measured, so cached measured heights
                // are marked dirty.
                this.DirtyMeasuredRowHeight();
            }

            columnBlock.Hidden = hidden;
            columnBlock.OutlineLevel = outlineLevel;
            columnBlock.Width = width;
            columnBlock.IsCustomWidth = isCustomWidth;
        }

        internal void OnColumnsInserted(short columnIndex, short count)
        {
            // Gets the block index and block for the insert point. The blocks after it are then
            // renumbered from the column right after that block's last column.
            int blockIndex = this.GetBlockIndexHelper(columnIndex, count, true, out WorksheetColumnBlock column);

            short sheetMaxColCount = this.Workbook.MaxColumnCountInternal;
            // Saved before blockIndex is reused below, so the index fixup starts at the insert
            // point.
            int blockCount = blockIndex;
            short nextColIndex = (short)(column.LastColumnIndex + 1);
            int chunksToRemove = 0;
            for (int i = blockIndex + 1; i < this.columnBlocks.Count; i++)
            {
                // Once the running start reaches the sheet's column limit, every later block has
                // no room left. nextColIndex stops advancing, so each remaining block is counted
                // for removal.
                if (nextColIndex >= sheetMaxColCount)
                {
                    chunksToRemove++;
                    continue;
                }

                WorksheetColumnBlock followingChunk = this.columnBlocks[i];
                int colChunkCount = followingChunk.LastColumnIndex + 1 - followingChunk.FirstColumnIndex;

                followingChunk.FirstColumnIndex = nextColIndex;
                // Each block keeps its width but is clamped at the last valid column. For example,
                // with a 16384-column limit, a 5-column block starting at 16382 becomes
                // 16382-16383; nextColIndex becomes 16384 and all later blocks are dropped.
                followingChunk.LastColumnIndex = (short)Math.Min(nextColIndex + colChunkCount - 1, sheetMaxColCount - 1);

                nextColIndex = (short)(followingChunk.LastColumnIndex + 1);
            }

            // Blocks pushed past the limit are removed from the end of the list, which matches the
            // order they were counted in.
            while (chunksToRemove > 0)
            {
                blockIndex = this.columnBlocks.Count - 1;
                this.RemoveBlockHelper(blockIndex, this.columnBlocks[blockIndex]);
                chunksToRemove--;
            }

            this.FixupColumnBlockIndices(blockCount);
        }

        internal void OnColumnsRemoved(short columnIndex, short count)
        {
            // A negative result is the bitwise complement of the insertion point. Subtracting one
            // from that point gives the block that starts before columnIndex and so contains it.
            int fromIndex = this.BinarySearchForColumnBlock(columnIndex);

            if (fromIndex < 0)
                fromIndex = ~fromIndex - 1;

            WorksheetColumnBlock column = this.columnBlocks[fromIndex];

            int remainingToDeleteCount = count;
            int prevFromIndex = fromIndex;

            // The deletion starts at this block's first column and covers all of it. For example,
            // a block of 5-9 with count 5 or more is removed outright.
            if (column.FirstColumnIndex == columnIndex &&
                column.FirstColumnIndex + count >= column.LastColumnIndex + 1)
            {
                remainingToDeleteCount -= column.CountOfColumns;
                this.RemoveBlockHelper(fromIndex, column);

                if (fromIndex < this.columnBlocks.Count)
                {
                    WorksheetColumnBlock block = this.columnBlocks[fromIndex];

                    int csCount = block.CountOfColumns;

                    // The block that slides into the removed block's slot is renumbered to start
                    // at the deleted column and keeps its width. The loop below then keeps
                    // deleting from this same slot.
                    block.FirstColumnIndex = columnIndex;
                    block.LastColumnIndex = (short)(columnIndex + csCount - 1);
                }

                // Moves the fixup start back one block so the block before the removed one is
                // included when indices are fixed.
                if (prevFromIndex > 0)
                    prevFromIndex--;
            }
            else
            {
                // The deletion starts inside this block or only partly covers it, so the block
                // loses columns from its end. For example, block 5-9 with columnIndex 7 and count
                // 5 loses min(3, 5) = 3 columns and becomes 5-6, leaving 2 to delete from the next
                // block.
                int columnsAffected = Math.Min(column.LastColumnIndex + 1 - columnIndex, count);
                column.LastColumnIndex = (short)(column.LastColumnIndex - columnsAffected);
                remainingToDeleteCount -= columnsAffected;
                fromIndex++;
            }

            // Each later block is removed if the remaining count covers all of its columns.
            // Otherwise it loses the remaining count from its width and keeps its first column
            // index. Continuing the example, a block of 10-12 with 2 still to delete becomes
            // 10-10.
            while (remainingToDeleteCount > 0)
            {
                column = this.columnBlocks[fromIndex];
                int columnCount = column.CountOfColumns;

                if (columnCount <= remainingToDeleteCount)
                {
                    remainingToDeleteCount -= columnCount;
                    this.RemoveBlockHelper(fromIndex, column);
                }
                else
                {
                    columnCount -= remainingToDeleteCount;
                    remainingToDeleteCount = 0;

                    column.LastColumnIndex = (short)(column.FirstColumnIndex + columnCount - 1);
                }
            }

            // Removing every block would leave no column settings at all, so a default block
            // starting at column 0 is added back.
            if (this.columnBlocks.Count == 0)
                this.AddDefaultColumnBlock(0);

            this.FixupColumnBlockIndices(prevFromIndex);
        }

        internal override void OnCurrentFormatChanged(WorkbookFormat oldFormat)
        {
            // The new format may allow fewer or more columns. The block list must end exactly at
            // the new last column.
            WorksheetColumnBlock mostRightBlock = this.columnBlocks[this.columnBlocks.Count - 1];
            short maxCols = (short)(this.Workbook.MaxColumnCountInternal - 1);
            // Trailing blocks that reach past the limit are dropped, and their format references
            // are released. The last remaining block is clamped instead of removed, so the list is
            // never empty.
            while (mostRightBlock.LastColumnIndex > maxCols)
            {
                if (this.columnBlocks.Count == 1)
                {
                    mostRightBlock.LastColumnIndex = maxCols;
                    break;
                }

                mostRightBlock.CellFormat.ReleaseEx();
                this.columnBlocks.RemoveAt(this.columnBlocks.Count - 1);
                mostRightBlock = this.columnBlocks[this.columnBlocks.Count - 1];
            }

            if (mostRightBlock.LastColumnIndex < maxCols)
            {
                // An empty last block is stretched to the new limit. A block with settings gets a
                // new default-format block for the gap after it, so its settings do not spread
                // over the new columns.
                if (mostRightBlock.IsEmpty)
                {
                    mostRightBlock.LastColumnIndex = maxCols;
                }
                else
                {
                    WorksheetCellFormatData format = this.Workbook.CellFormats.DefaultElement;
                    WorksheetColumnBlock defaultBlock = new WorksheetColumnBlock((short)(mostRightBlock.LastColumnIndex + 1), maxCols, format);
                    // The new block holds a reference to the shared default format, matching the
                    // ReleaseEx calls made when blocks are dropped.
                    defaultBlock.CellFormat.IncrementReferenceCount();
                    this.columnBlocks.Add(defaultBlock);
                }
            }

            // Rows and columns are always told of the change. The parts below that are created
            // only when needed are notified only if they exist, and the base class is notified
            // last.
            this.Rows.OnCurrentFormatChanged();
            this.Columns.OnCurrentFormatChanged();

            if (this.displayOptions != null)
                this.displayOptions.OnCurrentFormatChanged();

            if (this._conditionalFormats != null)
                this._conditionalFormats.OnCurrentFormatChanged(oldFormat);

            if (this._filterSettings != null)
                this._filterSettings.OnCurrentFormatChanged(oldFormat);

            if (this._sortSettings != null)
                this._sortSettings.OnCurrentFormatChanged(oldFormat);

            base.OnCurrentFormatChanged(oldFormat);
        }

        internal void OnOperationWithShiftBegin(bool calledFromCellInsertDelete)
        {
            // The flag stays set until ProcessShiftOperationFinalCleanup clears it.
            // OnOperationWithShiftEnd leaves it alone, so shared formula removals during the whole
            // bracket see it.
            this._isInShiftOperation = true;
        }

        internal void OnOperationWithShiftEnd()
        {
            // Comments are re-keyed to the cells' new addresses first; the hyperlink collection is
            // then told the shift has ended.
            this.ProcessCellOwnedCommentsAfterShift();

            if (this._hyperlinks != null)
                this._hyperlinks.OnAfterShiftOperationEnded();
        }

        internal override void OnRemovedFromCollection()
        {
            // Everything the sheet holds in workbook-wide stores is let go: cell strings in the
            // shared string table, column block formats, merged region formats, strings in shapes
            // and tables.
            Workbook wb = this.Workbook;
            SharedStringTable sst = wb.SharedStringTable;

            foreach (WorksheetRow row in this.Rows)
                row.UnhookCells(sst, null);

            foreach (WorksheetColumnBlock chunk in this.columnBlocks)
                chunk.CellFormat.ReleaseEx();

            foreach (WorksheetMergedCellsRegion region in this.MergedCellsRegions)
            {
                if (region.HasCellFormat)
                    region.CellFormatInternal.OnUnrooted();
            }

            UnrootStringsInShapes(this);

            foreach (WorksheetTable table in this.Tables)
                table.OnRemovedFromWorkbook(wb);

            // A pending zoom-to-selection region belongs to this sheet, so it is dropped.
            this._pendingZoomToSelectionRegion = default(WorksheetRegionAddress?);

            base.OnRemovedFromCollection();
        }

        internal void OnSharedFormulaApplied(Formula formula, WorksheetRegion region)
        {
            // A null region is stored as InvalidReference, so the group key is still tracked. A
            // later call for the same key overwrites the stored region.
            WorksheetRegionAddress regionAddress = region != null ? region.Address : WorksheetRegionAddress.InvalidReference;
            this._sharedFormulaRegionsBySharedGroupKey[formula.SharedGroupKey] = regionAddress;
        }

        internal void OnSharedFormulaRemoved(Formula formula, bool allowUndoUnitCreation = true)
        {
            object groupKey = formula.SharedGroupKey;

            // Only groups recorded by OnSharedFormulaApplied are checked; an unknown key does
            // nothing.
            if (this._sharedFormulaRegionsBySharedGroupKey.TryGetValue(groupKey, out WorksheetRegionAddress groupRegion))
            {
                bool isGroupUsed = false;
                // Scans the group's recorded region for any other formula instance that is still
                // shared under the same key. Finding one means the group is still in use, and both
                // loops stop.
                foreach (WorksheetRow row in this.Rows.GetItemsInRange(groupRegion.FirstRowIndex, groupRegion.LastRowIndex))
                {
                    for (int col = groupRegion.FirstColumnIndex; col <= groupRegion.LastColumnIndex; col++)
                    {
                        // The checked cast throws OverflowException rather than wrapping if a
                        // region column does not fit in a short.
                        Formula existingFormula = row.GetCellFormula(checked((short)col));
                        if (existingFormula != null &&
#pragma warning disable CA2013, PC002 // Possible unintended reference comparison. Review compatibility of operand types used in this reference equality check.
                            !object.ReferenceEquals(existingFormula, formula) &&
#pragma warning restore CA2013 // Possible unintended reference comparison. Review compatibility of operand types used in this reference equality check.
                            existingFormula.IsSharedFormula && existingFormula.SharedGroupKey == groupKey)
                        {
                            isGroupUsed = true;
                            break;
                        }
                    }

                    if (isGroupUsed)
                        break;
                }

                if (!isGroupUsed)
                {
                    // During a shift the region entry is kept, and only removed once no shift is
                    // running.
                    if (!this._isInShiftOperation)
                        this._sharedFormulaRegionsBySharedGroupKey.Remove(groupKey);

                    // free any allocated memory
                    formula.DisconnectReferences();

                    // The group removal is recorded for undo only when the caller allows it, a
                    // workbook exists and no shift is running.
                    if (allowUndoUnitCreation && this.Workbook != null && !_isInShiftOperation)
                    {
                        ChangeInfo<SharedFormulaGroupChangeContext, object> changeInfo = (ChangeInfo<SharedFormulaGroupChangeContext, object>)_ChangeInfos[SharedFormulaGroupRemovedID];
                        SharedFormulaGroupChangeContext context = new SharedFormulaGroupChangeContext(groupRegion, groupKey, this);

                        changeInfo.OnChange(context);
                    }
                }
            }
        }

        internal object OnTransactionalChangeBegin(ExcelChangeAction changeType, string name = null)
        {
            // Returns null when there is no workbook or it has no owner. OnTransactionalChangeEnd
            // ignores null, so the begin and end calls can always be paired.
            return this.Workbook == null || !this.Workbook.HasOwner ? null : this.Workbook.OnTransactionalChangeBegin(this, changeType, name);
        }

        internal void OnTransactionalChangeEnd(object beginReturnValue)
        {
            // Only a non-null token from OnTransactionalChangeBegin is handed back to the
            // workbook.
            if (beginReturnValue != null && this.Workbook != null)
                this.Workbook.OnTransactionalChangeEnd(beginReturnValue);
        }

        internal void ProcessCellOwnedCommentsAfterShift()
        {
            // cleanup deleted/moved comments
            List<KeyValuePair<WorksheetCellAddress, WorksheetCellComment>> commentsToDelete = null;
            // Changes are collected first and applied after the loop, because CellOwnedComments is
            // being enumerated and cannot be modified during it.
            List<KeyValuePair<WorksheetCellAddress, WorksheetCellComment>> commentsToChangeExpectedCellAdress = null;

            foreach (KeyValuePair<WorksheetCellAddress, WorksheetCellComment> commentPair in this.CellOwnedComments)
            {
                // A comment whose cell is gone, or whose cell address is no longer valid after the
                // shift, is deleted. A comment whose cell moved is re-keyed under the new address.
                if (commentPair.Value.Cell == null || !commentPair.Value.Cell.Address.IsValid)
                {
                    commentsToDelete ??= [];

                    commentsToDelete.Add(commentPair);
                }
                else if (commentPair.Value.Cell.Address != commentPair.Key)
                {
                    commentsToChangeExpectedCellAdress ??= [];

                    commentsToChangeExpectedCellAdress.Add(commentPair);
                }
            }

            if (commentsToChangeExpectedCellAdress != null)
            {
                foreach (KeyValuePair<WorksheetCellAddress, WorksheetCellComment> commentPair in commentsToChangeExpectedCellAdress)
                {
                    this.CellOwnedComments.Remove(commentPair.Key);
                    // The old key is removed before the entry is stored under the cell's current
                    // address.
                    this.CellOwnedComments[commentPair.Value.Cell.Address] = commentPair.Value;
                }
            }

            if (commentsToDelete != null)
            {
                foreach (KeyValuePair<WorksheetCellAddress, WorksheetCellComment> commentPair in commentsToDelete)
                {
                    this.CellOwnedComments.Remove(commentPair.Key);
                    commentPair.Value.Cell = null; // we need to null the cell so it doesn't prevent the collection of the shift operation cell references
                }
            }

            if (commentsToDelete != null)
            {
                // The deletions are reported as one change covering the whole range of deleted
                // comments. OnAfterChange runs only when OnBeforeChange returned a token.
                var comments_changeInfo = _ChangeInfos[3];
                var comments_context = new CellCommentDeleteChangeContext(this, commentsToDelete);
                object token = comments_changeInfo.OnBeforeChange(this.Workbook, this, null);
                comments_changeInfo.OnChangeProcessed
                    <CellCommentDeleteChangeContext, int>(comments_context, 0, comments_context._deletedComments.Length);

                if (token != null)
                    comments_changeInfo.OnAfterChange(this.Workbook, token);
            }
        }

        internal void ProcessShiftOperationFinalCleanup()
        {
            // Comments whose deletion was undone during the shift are restored without caching.
            // They are re-anchored and stored again under their snapshot addresses.
            if (this._pendingCellComments != null)
            {
                this.ProcessPendingUndoCellCommentDeletions(this._pendingCellComments, false);
                this._pendingCellComments = null;
            }

            if (this._undoneCommentsDeletions != null)
            {
                foreach (KeyValuePair<WorksheetCellAddress, WorksheetCellComment> commentPair in this._undoneCommentsDeletions)
                {
                    // A restored comment whose cell ended up away from its recorded key is
                    // re-anchored to the cell at that key. The cell is found by formatting the key
                    // as an absolute A1 reference and looking it up.
                    if (commentPair.Value.Cell != null && commentPair.Value.Cell.Address != commentPair.Key)
                    {
                        WorksheetCellComment comment = commentPair.Value;
                        WorksheetCell cell = this.GetCell(commentPair.Key.ToString(true, true, this.Workbook.CurrentFormat, CellReferenceMode.A1), CellReferenceMode.A1);

                        comment.ReinitializeAnchors(cell, comment.TopLeftCornerCellSnapshot, comment.BottomRightCornerCellSnapshot);
                    }
                }

                this._undoneCommentsDeletions = null;
            }

            // Clearing the flag last ends the shift bracket that OnOperationWithShiftBegin opened.
            this._isInShiftOperation = false;
        }

        private void ProcessPendingUndoCellCommentDeletions(KeyValuePair<WorksheetCellAddress, WorksheetCellComment>[] pendingComments, bool cache)
        {
            if (pendingComments != null)
            {
                // When caching, the array is kept so ProcessShiftOperationFinalCleanup can later
                // check whether these comments moved again.
                if (cache)
                    this._undoneCommentsDeletions = pendingComments;

                foreach (KeyValuePair<WorksheetCellAddress, WorksheetCellComment> commentPair in pendingComments)
                {
                    WorksheetCellComment comment = commentPair.Value;
                    // Each comment goes back to the cell at its snapshot address, rebuilt from an
                    // absolute A1 reference. Its anchors are rebuilt from the corner snapshots,
                    // and it is stored under that address, replacing any entry there.
                    WorksheetCell cell = this.GetCell(comment.CellAddressSnapshot.ToString(true, true, this.Workbook.CurrentFormat, CellReferenceMode.A1), CellReferenceMode.A1);

                    comment.ReinitializeAnchors(cell, comment.TopLeftCornerCellSnapshot, comment.BottomRightCornerCellSnapshot);
                    this.CellOwnedComments[comment.CellAddressSnapshot] = comment;
                }
            }
        }

        internal void ReapplyColumnBlocks(WorksheetColumnBlock[] oldColumnBlocks)
        {
            // Blocks are applied one at a time in array order, each against the list as it was
            // left by the previous one.
            foreach (WorksheetColumnBlock block in oldColumnBlocks)
                this.ReapplyColumnBlock(block);
        }

        private void ReapplyColumnBlock(WorksheetColumnBlock oldColumnBlock)
        {
            short firstColIndex = oldColumnBlock.FirstColumnIndex;
            short lastColIndex = oldColumnBlock.LastColumnIndex;

            int affectedCount = lastColIndex - (firstColIndex + 1);

            // Finds the current block where the old block's first column falls. The cases below
            // put the old block instance back over its column range.
            int blockIndex = this.GetBlockIndexHelper(firstColIndex, (short)affectedCount, false, out WorksheetColumnBlock firstAffectedBlock);

            bool blockHasSamestart = object.ReferenceEquals(firstAffectedBlock, oldColumnBlock);

            int remainingToRemove = 0;
            // The same instance is still in the list. If it already reaches the old last column
            // nothing changes; otherwise it is widened and the extra columns are taken from the
            // blocks after it.
            if (blockHasSamestart)
            {
                if (firstAffectedBlock.LastColumnIndex >= oldColumnBlock.LastColumnIndex)
                    return;

                remainingToRemove = oldColumnBlock.LastColumnIndex - firstAffectedBlock.LastColumnIndex;

                firstAffectedBlock.LastColumnIndex = oldColumnBlock.LastColumnIndex;
            }
            else
            {
                // A different block starts at the same column. If it has the same end, it is
                // swapped for the old block. If it is longer, the old block goes in front and the
                // existing one starts after it. If it is shorter, it is replaced and the rest is
                // taken from later blocks.
                if (firstAffectedBlock.FirstColumnIndex == oldColumnBlock.FirstColumnIndex)
                {
                    if (firstAffectedBlock.LastColumnIndex == oldColumnBlock.LastColumnIndex)
                    {
                        this.columnBlocks[blockIndex] = oldColumnBlock;
                        return;
                    }
                    
                    if (firstAffectedBlock.LastColumnIndex > oldColumnBlock.LastColumnIndex)
                    {
                        this.columnBlocks.Insert(blockIndex, oldColumnBlock);
                        firstAffectedBlock.FirstColumnIndex = (short)(oldColumnBlock.LastColumnIndex + 1);
                        return;
                    }

                    remainingToRemove = oldColumnBlock.LastColumnIndex - firstAffectedBlock.LastColumnIndex;
                    this.columnBlocks[blockIndex] = oldColumnBlock;
                }
                else
                {
                    // The existing block starts before the old block's range. It is cut off just
                    // before that range, and the old block is inserted right after it.
                    if (oldColumnBlock.LastColumnIndex >= firstAffectedBlock.LastColumnIndex)
                    {
                        remainingToRemove = oldColumnBlock.LastColumnIndex - firstAffectedBlock.LastColumnIndex;

                        // adjust the affected block's lastColumn to be the fc of the new block
                        firstAffectedBlock.LastColumnIndex = (short)(oldColumnBlock.FirstColumnIndex - 1);

                        // Add the new block after the first one (blockIndex + 1)
                        this.columnBlocks.Insert(blockIndex + 1, oldColumnBlock);
                    }
                    else
                    {
                        // store the last column affected in the first block
                        short lastColumn = firstAffectedBlock.LastColumnIndex;

                        // adjust the affected block's lastColumn to be the fc of the new block
                        firstAffectedBlock.LastColumnIndex = (short)(oldColumnBlock.FirstColumnIndex - 1);

                        // Add the new block after the first one (blockIndex + 1)
                        this.columnBlocks.Insert(blockIndex + 1, oldColumnBlock);

                        // The old block lies inside the existing one, which is split in three:
                        // head, old block, and a clone for the tail when columns remain. For
                        // example, existing 0-9 and old 3-5 give 0-2, 3-5 and a clone of 6-9.
                        if (lastColumn > oldColumnBlock.LastColumnIndex)
                            this.columnBlocks.Insert(blockIndex + 2,
                                firstAffectedBlock.Clone(this.Workbook,
                                (short)(oldColumnBlock.LastColumnIndex + 1),
                                lastColumn));

                        return;
                    }
                }
            }

            // Blocks after blockIndex that are wholly covered by the leftover count are removed;
            // the first one only partly covered starts later. For example, old 3-9 replacing
            // existing 3-5 leaves 4 columns, so a next block of 6-20 becomes 10-20.
            while (remainingToRemove > 0)
            {
                blockIndex++;
                firstAffectedBlock = this.columnBlocks[blockIndex];

                if (remainingToRemove >= firstAffectedBlock.CountOfColumns)
                {
                    remainingToRemove -= firstAffectedBlock.CountOfColumns;
                    this.columnBlocks.RemoveAt(blockIndex);
                }
                else
                {
                    firstAffectedBlock.FirstColumnIndex += (short)remainingToRemove;
                    remainingToRemove = 0;
                }
            }
        }

        #region RaisePropertyChanged
        internal override void RaisePropertyChanged(string propname)
        {
            // The tab colour is shown through the display options, so their listeners are told as
            // well as the sheet's own.
            if (propname == "TabColorInfo")
                ((IRaisePropChangeEvent)this.DisplayOptions).RaisePropertyChanged(propname);

            base.RaisePropertyChanged(propname);
        } 
        #endregion //RaisePropertyChanged

        internal void ReapplyFilters(int firstRowIndex, int lastRowIndex, List<IFilterable> filterableItems)
        {
            // Filtering is skipped while the workbook is loading.
            if (this.Workbook != null && this.Workbook.IsLoading)
                return;

            // With no filters left, every row in the range is unhidden. When rows default to
            // hidden, each row in the range is fetched through the indexer so the unhide also
            // reaches rows that IsRowHidden would otherwise report as hidden by default.
            if (filterableItems.Count == 0)
            {
                if (this.DefaultRowHidden)
                {
                    for (int rowIndex = firstRowIndex; rowIndex <= lastRowIndex; rowIndex++)
                        this.Rows[rowIndex].Hidden = false;
                }
                else
                {
                    foreach (WorksheetRow row in this.Rows.GetItemsInRange(firstRowIndex, lastRowIndex))
                        row.Hidden = false;
                }
                return;
            }

            for (int i = 0; i < filterableItems.Count; i++)
            {
                IFilterable filterable = filterableItems[i];

                // Every filter is prepared for this row range before any row is tested. If any
                // filter returns false, the whole reapply stops and no row visibility changes.
                if (!filterable.Filter.OnBeforeFilterColumn(this, firstRowIndex, lastRowIndex, filterable.ColumnIndex))
                    return;
            }

            for (int rowIndex = firstRowIndex; rowIndex <= lastRowIndex; rowIndex++)
            {
                WorksheetRow row = this.Rows.GetIfCreated(rowIndex);

                // A row is hidden as soon as one filter rejects it, so filters combine as AND. A
                // row is shown only if it meets every filter.
                bool shouldHide = false;
                for (int i = 0; i < filterableItems.Count; i++)
                {
                    IFilterable filterable = filterableItems[i];

                    if (!filterable.Filter.MeetsCriteria(this, row, rowIndex, filterable.ColumnIndex))
                    {
                        shouldHide = true;
                        break;
                    }
                }

                // Rows are written only when their visibility must change. A missing row is
                // created only then; for example, with DefaultRowHidden false, a missing row that
                // passes every filter stays uncreated.
                if (shouldHide != this.IsRowHidden(row))
                {
                    if (row == null)
                        row = this.Rows[rowIndex];

                    row.Hidden = shouldHide;
                }
            }
        }

        /// <summary>
        /// Reduce the range so that it doesn't intersect merged cells.
        /// Usually if the range is input by the user, it is assumed that he knows what he is doing and it is preferred not to override his input,
        /// but in some cases the range is used for merging, hiding rows/columns and insert/delete cell operations where intersecting merged cells causes issues.
        /// </summary>
        internal void ReduceRangeForIntersectingMergedCells(ref WorksheetRegionAddress range)
        {
            // Regions are checked one by one against the range as reduced so far. A region checked
            // before a later reduction is not checked again.
            if (this.HasMergedCellRegions)
            {
                foreach (WorksheetMergedCellsRegion mergedRegion in this.MergedCellsRegions)
                {
                    WorksheetRegionAddress mergedRegionAddress = mergedRegion.Address;

                    // Only regions that overlap the range without lying fully inside it are
                    // handled. On each side where the region sticks out, the range edge is pulled
                    // in past the region.
                    if (mergedRegionAddress.IntersectsWith(range) && !range.Contains(mergedRegionAddress))
                    {
                        // start with new reduced values equal to the current range
                        short reducedFC = range.FirstColumnIndex;
                        int reducedFR = range.FirstRowIndex;
                        short reducedLC = range.LastColumnIndex;
                        int reducedLR = range.LastRowIndex;

                        // adjust the reduced extents by the intersecting merged cell extents
                        if (mergedRegionAddress.FirstColumnIndex < reducedFC)
                            reducedFC = (short)(mergedRegionAddress.LastColumnIndex + 1);

                        // Example: rows 0-9 by columns 0-4 against a merged region of rows 8-12 by
                        // columns 2-3. Only the last-row test fires, giving rows 0-7.
                        if (mergedRegionAddress.FirstRowIndex < reducedFR)
                            reducedFR = mergedRegionAddress.LastRowIndex + 1;

                        if (mergedRegionAddress.LastColumnIndex > reducedLC)
                            reducedLC = (short)(mergedRegionAddress.FirstColumnIndex - 1);

                        if (mergedRegionAddress.LastRowIndex > reducedLR)
                            reducedLR = mergedRegionAddress.FirstRowIndex - 1;

                        // if the reduced range results in a negative count of rows/columns
                        if (reducedFC > reducedLC || reducedFR > reducedLR)
                        {
                            // make the range invalid
                            range = WorksheetRegionAddress.InvalidReference;
                            return;
                        }

                        // set the new range
                        range = new WorksheetRegionAddress(reducedFR, reducedLR, reducedFC, reducedLC);
                    }
                }
            }
        }

        internal bool RemoveCellWithInvalidValueCircle(int rowIndex, short columnIndex)
        {
            // With no tracked cells there is nothing to remove, so false is returned. Otherwise
            // the row may be null when it was never created.
            if (this._cellsWithInvalidValueCircles != null && this._cellsWithInvalidValueCircles.Count > 0)
            {
                WorksheetRow row = this.Rows.GetIfCreated(rowIndex);
                return Utilities.RemoveCell(this._cellsWithInvalidValueCircles, row, columnIndex);
            }

            return false;
        }

        /// <summary>
        /// Because of the Conditional attribute, calls to this method are compiled only when the
        /// DATA_VALIDATION_UI symbol is defined where they are made.
        /// </summary>
        [Conditional("DATA_VALIDATION_UI")]
        internal void RemoveDisconnectedCellsWithInvalidCircles()
        {
            Utilities.RemoveDisconnectedCells(this._cellsWithInvalidValueCircles);
        }

        internal void RemoveDisconnectedVisitedHyperlinks()
        {
            Utilities.RemoveDisconnectedCells(this._visitedHyperlinkCells);
        }

        internal void RemoveIntersectingMergedCellRegions(WorksheetRegionAddress range, HashSet<WorksheetMergedCellsRegion> regionsToSkip = null)
        {
            if (this.HasMergedCellRegions)
            {
                // Walking backward means RemoveAt does not shift the indices still to be visited.
                // Regions in regionsToSkip stay even when they intersect.
                for (int i = this.MergedCellsRegions.Count - 1; i >= 0; i--)
                {
                    WorksheetMergedCellsRegion item = this.mergedCells[i];

                    if (regionsToSkip == null || !regionsToSkip.Contains(item))
                    {
                        if (range.IntersectsWith(item.Address))
                            this.mergedCells.RemoveAt(i);
                    }
                }
            }
        }

        internal void RemoveVisitedHyperlink(WorksheetRow row, short columnIndex)
        {
            Utilities.RemoveCell(this._visitedHyperlinkCells, row, columnIndex);
        }

        private void ResizeColumnsImpl(List<WorksheetElementResizeState> newExtents, WorksheetResizeInfo oldResizeInfo)
        {
            bool isConsecutive = false;
            List<WorksheetElementResizeState> oldExtents = null;

            WorksheetElementResizeContext sortChangeNotificationContext = null;
            // Three modes. If a resize info is passed in, notifications are turned off with no
            // sort or filter context. Otherwise, if sort or filter notification is needed, the old
            // widths are captured and a context is built before any change. In all other cases
            // nothing is turned off.
            if (oldResizeInfo != null)
                this.SetDisableColumnResizeNotifications(true, false);
            else if (this.DoesNeedElementResizeNotification(false))
            {
                oldExtents ??= WorksheetElementResizeContext.GetMultiColumnsWidthChanges(this, newExtents, out isConsecutive);

                sortChangeNotificationContext = WorksheetElementResizeContext.CreateForMultiItemExtentChange(this, oldExtents, false, this.DefaultColumnWidth);

                this.SetDisableColumnResizeNotifications(true, false);
            }

            // The old widths must be read before the blocks change. The change context keeps them
            // together with isConsecutive.
            oldExtents ??= WorksheetElementResizeContext.GetMultiColumnsWidthChanges(this, newExtents, out isConsecutive);

            ChangeInfo<ResizeItemChangeContext, object> changeInfo = (ChangeInfo<ResizeItemChangeContext, object>)_ChangeInfos[ResizeColumnsID];
            WorksheetResizeInfo resizeInfoToApply = oldResizeInfo ?? new WorksheetResizeInfo();
            ResizeItemChangeContext context = new ResizeItemChangeContext(this, oldExtents, false, resizeInfoToApply, isConsecutive);
            // The whole resize is announced here; the matching OnChangeProcessed and OnAfterChange
            // calls come at the end.
            object token = changeInfo.OnBeforeChange(this.Workbook, this);

            this.SetResizeInfo(resizeInfoToApply, false);
            bool initialPreventUndo = false;
            if (this.Workbook != null)
            {
                initialPreventUndo = this.Workbook.PreventUndoUnitCreation;
                // Undo unit creation is turned off so the per-block property changes below do not
                // each add undo units. The whole resize is reported once through changeInfo.
                this.Workbook.PreventUndoUnitCreation = true;
            }

            for (int i = 0; i < newExtents.Count; i++)
            {
                WorksheetElementResizeState newStateInfo = newExtents[i];
                short index1 = (short)newStateInfo.FirstIndex;
                short index2 = (short)newStateInfo.LastIndex;

                int blockIndex1 = this.GetColumnBlockIndex(index1);
                WorksheetColumnBlock processingBlock = this.ColumnBlocks[blockIndex1];
                // When the range starts inside a block, that block is split so the range starts on
                // a block boundary. blockIndex1 then moves to the split-off part. For example,
                // block 0-9 resized at 3-5 becomes 0-2, 3-5 and 6-9, and blockIndex1 points at
                // 3-5.
                if (processingBlock.FirstColumnIndex < index1)
                {
                    this.SplitColumnBlock(index1, Math.Min(processingBlock.LastColumnIndex, index2));
                    blockIndex1++;
                }

                int blockIndex2 = this.GetColumnBlockIndex(index2);
                processingBlock = this.ColumnBlocks[blockIndex2];
                // When the range ends inside a block, that block is split so the range ends on a
                // block boundary too, and no column outside the range is touched.
                if (processingBlock.LastColumnIndex > index2)
                    this.SplitColumnBlock(
                        Math.Max(processingBlock.FirstColumnIndex, index1), index2);

                for (int j = blockIndex1; j <= blockIndex2; j++)
                {
                    processingBlock = this.columnBlocks[j];
                    processingBlock.Width = newStateInfo.Extent;
                    processingBlock.IsCustomWidth = newStateInfo.IsCustomExtent;
                    processingBlock.Hidden = newStateInfo.IsHidden;
                }

                // After the new values are set, the blocks at both ends may now match their
                // neighbours, so merging is tried at each end.
                this.TryMergeColumnBlock(index2);
                this.TryMergeColumnBlock(index1);
            }

            // Notifications are turned back on in the same mode that turned them off. Only a
            // context built at the start is closed, which sends the collected notification.
            if (oldResizeInfo != null)
                this.SetDisableColumnResizeNotifications(false, false);
            else if (sortChangeNotificationContext != null)
            {
                this.SetDisableColumnResizeNotifications(false, false);
                sortChangeNotificationContext.Close();
            }

            if (this.Workbook != null)
                this.Workbook.PreventUndoUnitCreation = initialPreventUndo;

            this.SetResizeInfo(null, false);
            changeInfo.OnChangeProcessed(context);
            if (token != null)
                changeInfo.OnAfterChange(this.Workbook, token);
        }

        internal void ResizeColumns(List<IndexRange> columnRanges, int newWidth)
        {
            // A width of zero hides the columns instead of resizing them, one range at a time.
            if (newWidth == 0)
            {
                foreach (IndexRange columnRange in columnRanges)
                    this.HideColumns(columnRange.FirstIndex, columnRange.LastIndex - columnRange.FirstIndex + 1);

                return;
            }

            List<WorksheetElementResizeState> columnsResizeData = WorksheetElementResizeContext.CreateResizeChanges(columnRanges, newWidth, 65535);

            this.ResizeColumnsImpl(columnsResizeData, null);
        }

        private void ResizeRowsImpl(List<WorksheetElementResizeState> newExtents, WorksheetResizeInfo oldResizeInfo)
        {
            // capture the data for Sort/Filter Notifications before resizing because it gets lost
            //  do it only when needed.

            List<WorksheetElementResizeState> oldRowExtents = null;
            bool isConsecutive = false;

            WorksheetElementResizeContext sortChangeNotificationContext = null;
            // Same three modes as ResizeColumnsImpl. The old heights are captured before any row
            // is changed, because the changes overwrite them.
            if (oldResizeInfo != null)
                this.SetDisableRowResizeNotifications(true, false);
            else if (this.DoesNeedElementResizeNotification(true))
            {
                oldRowExtents ??= WorksheetElementResizeContext.GetMultiRowsHeightChanges(this, newExtents, out isConsecutive);

                sortChangeNotificationContext = WorksheetElementResizeContext.CreateForMultiItemExtentChange(this, oldRowExtents, true, this.DefaultRowHeight);

                this.SetDisableRowResizeNotifications(true, false);
            }

            if (oldRowExtents == null)
                oldRowExtents = WorksheetElementResizeContext.GetMultiRowsHeightChanges(this, newExtents, out isConsecutive);

            // Create the change info object
            ChangeInfo<ResizeItemChangeContext, object> changeInfo = (ChangeInfo<ResizeItemChangeContext, object>)_ChangeInfos[ResizeRowsID];

            // Pre-process
            WorksheetResizeInfo resizeInfoToApply = oldResizeInfo ?? new WorksheetResizeInfo();
            ResizeItemChangeContext context = new ResizeItemChangeContext(this, oldRowExtents, true, resizeInfoToApply, isConsecutive);
            object token = changeInfo.OnBeforeChange(this.Workbook, this);

            // Apply ResizeInfo
            this.SetResizeInfo(resizeInfoToApply, false);
            bool initialPreventUndo = false;
            if (this.Workbook != null)
            {
                initialPreventUndo = this.Workbook.PreventUndoUnitCreation;
                // Undo unit creation is turned off while rows are edited one by one. The resize is
                // recorded once through changeInfo at the end.
                this.Workbook.PreventUndoUnitCreation = true;
            }

            for (int i = 0; i < newExtents.Count; i++)
            {
                WorksheetElementResizeState info = newExtents[i];

                // When the new state is an Extent of -1, not custom, and hidden matches the sheet
                // default, only rows returned by GetItemsInRange are updated. Rows outside that
                // set are not created.
                bool useMoreEfficientMethod = info.Extent == -1 &&
                                              !info.IsCustomExtent &&
                                              info.IsHidden == this.DefaultRowHidden;

                if (useMoreEfficientMethod)
                {
                    foreach (WorksheetRow row in this.Rows.GetItemsInRange(info.FirstIndex, info.LastIndex))
                    {
                        row.HeightInternal = (short)info.Extent;
                        row.HasCustomHeight = info.IsCustomExtent;
                        row.HiddenInternal = info.IsHidden;
                    }
                }
                else
                {
                    // Otherwise every row in the range is fetched through the indexer, so each one
                    // gets the new height and hidden state.
                    for (int row = info.FirstIndex; row <= info.LastIndex; row++)
                    {
                        WorksheetRow tmp = this.Rows[row];
                        // The extent is narrowed to a short with an unchecked cast when stored.
                        tmp.HeightInternal = (short)info.Extent;
                        tmp.HasCustomHeight = info.IsCustomExtent;
                        tmp.HiddenInternal = info.IsHidden;
                    }
                }
            }

            if (oldResizeInfo != null)
                this.SetDisableRowResizeNotifications(false, false);
            else if (sortChangeNotificationContext != null)
            {
                this.SetDisableRowResizeNotifications(false, false);
                sortChangeNotificationContext.Close();
            }

            if (this.Workbook != null)
                this.Workbook.PreventUndoUnitCreation = initialPreventUndo;

            // Clean Up
            this.SetResizeInfo(null, false);

            // Change processed
            changeInfo.OnChangeProcessed(context);
            if (token != null)
                changeInfo.OnAfterChange(this.Workbook, token);
        }

        internal void ResizeRows(List<IndexRange> rowRanges, int newHeight)
        {
            // A height of zero hides the rows instead of resizing them, one range at a time.
            if (newHeight == 0)
            {
                foreach (IndexRange rowRange in rowRanges)
                    this.HideRows(rowRange.FirstIndex, rowRange.LastIndex - rowRange.FirstIndex + 1);

                return;
            }

            List<WorksheetElementResizeState> rowsResizeData = WorksheetElementResizeContext.CreateResizeChanges(rowRanges, newHeight, 8192);

            this.ResizeRowsImpl(rowsResizeData, null);
        }

        internal WorksheetCellShiftResult RotateCellsVertically(
          int firstRowIndex,
          int lastRowIndex,
          short firstColumnIndex,
          short lastColumnIndex,
          int shiftAmount)
        {
            // Rotates the cell rectangle vertically by shiftAmount instead of shifting it out of
            // range.
            CellShiftOperation recalc = new CellShiftOperation(this,
                CellShiftType.Rotatevert,
                firstRowIndex,
                lastRowIndex,
                firstColumnIndex,
                lastColumnIndex,
                shiftAmount);

            // The shift runs inside the full bracket. Begin sets the shift flag, End re-keys
            // comments and notifies hyperlinks, and final cleanup restores pending comments and
            // clears the flag. Changing this order would let OnSharedFormulaRemoved drop group
            // regions in the middle of the operation.
            this.OnOperationWithShiftBegin(true);
            WorksheetCellShiftResult result = this.ShiftCells(
                recalc,
                CellShiftInitializeFormatType.UseDefaultFormat,
                null,
                false,
                CellFormatValueChangedOptions.DefaultBehavior);
            this.OnOperationWithShiftEnd();
            this.ProcessShiftOperationFinalCleanup();

            return result;
        }

        #endregion // Internal
    }
}
