/*
 * Defines the worksheet's undo contexts, small structs that each record what a change altered and
 * reverse it in Undo: hidden rows or columns, row or column sizes, and shared formula group
 * regions. Each one exposes the worksheet, its workbook and a Source object to the change-tracking
 * code through IChangeInfoContext and the provider interfaces. The hide/unhide and resize contexts
 * also report the affected region address and whether visibility changed. The hide/unhide and
 * shift undos set the workbook's PreventUndoUnitCreation around their edits and put the original
 * value back afterwards. The shift undo builds an inverse context and reports it through the
 * registered ChangeInfo, so the reversal can itself be reversed.
 */
using System;
using System.Collections.Generic;

using Infragistics.Documents.Excel.Serialization.Biff8;
using Infragistics.Documents.Excel.Filtering;
using Infragistics.Documents.Excel.Filtering.Internal;
using Infragistics.Documents.Excel.Filtering.CustomExcel;

using Infragistics.Documents.Excel.Serialization.Xlsx;
using Infragistics.Documents.Excel.Serialization.Xlsx.Structures;
using Infragistics.Documents.Excel.Shapes;
using Infragistics.Documents.Excel.Serialization.Xlsx.DrawingML;
using Infragistics.Documents.Excel.Serialization.Xlsx.StructureTypes;
using Infragistics.Documents.Excel.Styles;
using Infragistics.Shared.Serialization;
using Infragistics.Documents.Excel.Serialization.Xlsx.SpreadsheetML.Encoders;
using Infragistics.Documents.Excel.Sorting;
using Infragistics.Documents.Excel.Sorting.Internal;
using Infragistics.Documents.Excel.Serialization.Excel1997_2003.Serializers;
using Infragistics.Documents.Excel.Serialization.Excel1997_2003;
using Infragistics.Documents.Excel.Serialization;
using Infragistics.Documents.Excel.Serialization.Xlsx.SpreadsheetML;
using Infragistics.Shared;
using Infragistics.Documents.Excel.Serialization.External;
using Infragistics.Documents.Excel.Calculations.External.XLL;

namespace Infragistics.Documents.Excel
{
	/// <summary>
	/// Represents a worksheet within a workbook.
	/// </summary>
    public partial class Worksheet : Sheet, IWorksheetShapeOwner, ISheetProvider, Sorting.ISortSettingsOwner, IWorkbookProvider, IWorksheetProvider, ISheetBackground
    {
        #region Nested Types

        #region HideUnhideChangeContext struct

        private partial struct HideUnhideChangeContext : IChangeInfoContext, IWorkbookProvider, ISheetProvider, IWorksheetRegionAddressContext, IWorksheetElementResizeContext
        {
            /// <summary>
            /// Reverses a hide or unhide by toggling the hidden state of each row, or each column
            /// block, inside _changedRanges. It relies on every one of those items having been
            /// flipped by the original change, so running it twice brings back the first state.
            /// When it finishes, this context is reported through oppositeChangeInfo.
            /// </summary>
            public void Undo(ChangeInfo oppositeChangeInfo, bool isHiding)
            {
                bool isRows = _isRows;

                // The state captured here is handed to OnAfterChange at the end; a null result
                // skips that call.
                object oppositeState = oppositeChangeInfo.OnBeforeChange(_worksheet.Workbook, _worksheet, null);

                bool origUndoState = false;
                // A worksheet that is not in a workbook has no undo setting to suppress, so
                // origUndoState stays false and is never written back.
                if (_worksheet.Workbook != null)
                {
                    origUndoState = this.Workbook.PreventUndoUnitCreation;
                    // Undo unit creation is blocked while toggling, so the SetHidden calls and
                    // block changes below do not create undo units of their own.
                    _worksheet.Workbook.PreventUndoUnitCreation = true;
                }

                // Restore the  resize info state on the collection.
                _worksheet.SetResizeInfo(_resizeInfo, false);

                // Resize notifications for the affected axis stay disabled for the whole toggle
                // pass and are switched back on afterwards. The stored resize info is set for the
                // same window and cleared at the end.
                if (isRows)
                    _worksheet.SetDisableRowResizeNotifications(true, false);
                else
                    _worksheet.SetDisableColumnResizeNotifications(true, false);

                if (isRows)
                {
                    // The default row hidden flag is flipped back only when the original change
                    // flipped it.
                    if (_flippedDefaultRowHidden)
                        _worksheet.SetDefaultRowHidden(!_worksheet.DefaultRowHidden, false);

                    foreach (IndexRange range in _changedRanges)
                    {
                        foreach (WorksheetRow row in _worksheet.Rows.GetItemsInRange(range.FirstIndex, range.LastIndex))
                        {
                            //
                            // Toggle the "hidden" state of the row. 
                            //
                            row.SetHidden(!row.Hidden, false);
                        }
                    }
                }
                else
                {
                    // Splitting at both ends of each range makes sure no column block reaches past
                    // a changed range, so toggling a whole block touches only columns inside the ranges.
                    // Splitting the first index and then the last index covers both the start edge
                    // and the end edge.
                    foreach (IndexRange range in _changedRanges)
                    {
                        _worksheet.SplitColumnBlock((short)range.FirstIndex, (short)range.FirstIndex);
                        _worksheet.SplitColumnBlock((short)range.LastIndex, (short)range.LastIndex);
                    }

                    foreach (WorksheetColumnBlock block in _worksheet.ColumnBlocks)
                    {
                        bool inRange = false;
                        foreach (IndexRange range in _changedRanges)
                        {
                            // This is an overlap test on inclusive bounds. Range 3..5 and block
                            // 5..8 overlap because 3 <= 8 and 5 <= 5; block 6..8 does not, because
                            // 6 > 5.
                            if (range.FirstIndex <= block.LastColumnIndex &&
                                block.FirstColumnIndex <= range.LastIndex)
                            {
                                inRange = true;
                                break;
                            }
                        }

                        // A block that overlaps several ranges is still toggled only once, because
                        // the range loop breaks on the first match.
                        if (inRange)
                        {
                            //
                            // Toggle the "hidden" state of the column block. 
                            //
                            block.Hidden = !block.Hidden;
                        }
                    }
                }

                if (isRows)
                    _worksheet.SetDisableRowResizeNotifications(false, false);
                else
                    _worksheet.SetDisableColumnResizeNotifications(false, false);

                _worksheet.SetResizeInfo(null, false);

                if (_worksheet.Workbook != null)
                    _worksheet.Workbook.PreventUndoUnitCreation = origUndoState;

                // The opposite change is reported with the address from GetAddress, after every
                // toggle and the restored undo setting are in place.
                oppositeChangeInfo.OnChangeProcessed<HideUnhideChangeContext, string>(this, null, GetAddress());


				if(oppositeState != null)
					oppositeChangeInfo.OnAfterChange(_worksheet.Workbook, oppositeState);
            }

            public Workbook Workbook
            {
                get { return _worksheet.Workbook; }
            }

            public Sheet Sheet
            {
                get { return _worksheet; }
            }

            public object Source
            {
                get { return _worksheet; }
            }

            WorksheetRegionAddress IWorksheetRegionAddressContext.GetRegionAddress()
            {
                return GetAddressImpl();
            }

            /// <summary>
            /// Hiding or unhiding always changes visibility, so this context reports hidden changes
            /// unconditionally.
            /// </summary>
            bool IWorksheetElementResizeContext.HasHiddenChanges
            {
                get { return true; }
            }
        }

        #endregion // HideUnhideChangeContext struct

        #region ResizeItemChangeContext struct

        /// <summary>
        /// Undo record for a batch of row or column size changes; _isVertical selects rows when
        /// true and columns when false.
        /// </summary>
        private struct ResizeItemChangeContext : IChangeInfoContext, IWorkbookProvider, ISheetProvider, IWorksheetRegionAddressContext, IWorksheetElementResizeContext
        {
            private readonly Worksheet _worksheet;
            /// <summary>
            /// Only the list reference is stored, so later edits to the caller's list show up in
            /// Undo and GetRegionAddress.
            /// </summary>
            private readonly List<WorksheetElementResizeState> _changes;
            private readonly bool _isVertical;
            private readonly WorksheetResizeInfo _resizeInfo;
            private readonly bool _hasVisibilityChanges;

            public ResizeItemChangeContext(Worksheet worksheet, List<WorksheetElementResizeState> changes,
                bool isVertical, WorksheetResizeInfo resizeInfo, bool hasVisibilityChanges)
            {
                _worksheet = worksheet;

                _changes = changes;
                _isVertical = isVertical;
                _resizeInfo = resizeInfo;
                _hasVisibilityChanges = hasVisibilityChanges;
            }

            /// <summary>
            /// Reapplies the stored resize states through the same Impl methods used for resizing,
            /// passing the stored resize info, so _changes must hold the sizes to return to.
            /// </summary>
            public void Undo()
            {
                if (_isVertical)
                    _worksheet.ResizeRowsImpl(_changes, _resizeInfo);
                else
                    _worksheet.ResizeColumnsImpl(_changes, _resizeInfo);
            }

            public Workbook Workbook
            {
                get { return _worksheet.Workbook; }
            }

            public Sheet Sheet
            {
                get { return _worksheet; }
            }

            public object Source
            {
                get { return _worksheet; }
            }

            /// <summary>
            /// The address runs from the first change's FirstIndex to the last change's LastIndex
            /// across the whole other axis, so _changes must be non-empty and ordered. For row
            /// changes covering 4..6 and 9..9, the address is rows 4 to 9 in every column,
            /// including the untouched rows 7 and 8.
            /// </summary>
            WorksheetRegionAddress IWorksheetRegionAddressContext.GetRegionAddress()
            {
                if (_isVertical)
                    return new WorksheetRegionAddress(_changes[0].FirstIndex, _changes[_changes.Count - 1].LastIndex, (short)0, (short)(_worksheet.Columns.MaxCount - 1));

                return new WorksheetRegionAddress(0, _worksheet.rows.MaxCount - 1, (short)_changes[0].FirstIndex, (short)_changes[_changes.Count - 1].LastIndex);
            }

            /// <summary>
            /// Reports the visibility flag given by whoever built the context.
            /// </summary>
            bool IWorksheetElementResizeContext.HasHiddenChanges
            {
                get { return _hasVisibilityChanges; }
            }
        }

        #endregion // ResizeItemChangeContext struct

        #region SharedFormulaGroupChangeContext struct

        /// <summary>
        /// Undo record for one shared formula group's region, stored under the group's key object.
        /// </summary>
        private struct SharedFormulaGroupChangeContext : IChangeInfoContext, IWorkbookProvider, ISheetProvider
        {
            private readonly object _sharedGroupKey;
            private readonly Worksheet _worksheet;
            private readonly WorksheetRegionAddress _sharedGroupRegionAddress;

            public SharedFormulaGroupChangeContext(WorksheetRegionAddress sharedGroupRegion, object sharedGroupKey, Worksheet worksheet)
            {
                _worksheet = worksheet;
                _sharedGroupKey = sharedGroupKey;
                _sharedGroupRegionAddress = sharedGroupRegion;
            }

            /// <summary>
            /// Writes the saved region back under the key, adding the entry if it was removed or
            /// overwriting it if it changed. A null worksheet ends the undo with no effect.
            /// </summary>
            public void Undo()
            {
                Worksheet worksheet = (Worksheet)this.Sheet;
                if (null == worksheet)
                    return;

                worksheet._sharedFormulaRegionsBySharedGroupKey[_sharedGroupKey] = _sharedGroupRegionAddress;
            }

            public Workbook Workbook
            {
                get { return _worksheet.Workbook; }
            }

            public Sheet Sheet
            {
                get { return _worksheet; }
            }

            /// <summary>
            /// Unlike the other contexts, Source here is the saved region address rather than the
            /// worksheet.
            /// </summary>
            public object Source
            {
                get { return _sharedGroupRegionAddress; }
            }
        }

        #endregion // SharedFormulaGroupChangeContext struct

        #region SharedFormulasShiftChangeContext struct

        /// <summary>
        /// Undo record for a batch of shared formula region changes: deleted keys with their
        /// regions, modified keys with their earlier regions, and added keys.
        /// </summary>
        private struct SharedFormulasShiftChangeContext : IChangeInfoContext, IWorkbookProvider, ISheetProvider
        {
            private readonly Worksheet _worksheet;
            private readonly KeyValuePair<object, WorksheetRegionAddress>[] _deleted;
            private readonly KeyValuePair<object, WorksheetRegionAddress>[] _modified;
            private readonly object[] _added;

            public SharedFormulasShiftChangeContext(Worksheet worksheet,
                List<KeyValuePair<object, WorksheetRegionAddress>> deleted,
                List<KeyValuePair<object, WorksheetRegionAddress>> modified,
                List<object> added)
            {
                _worksheet = worksheet;
                // Each list is copied into an array, so later edits to the caller's lists do not
                // change what Undo restores. A null list stays null, and its step is skipped.
                _deleted = deleted != null ? deleted.ToArray() : null;
                _modified = modified != null ? modified.ToArray() : null;
                _added = added != null ? added.ToArray() : null;
            }

            /// <summary>
            /// Reverses each recorded change against the live map and collects the inverse of each,
            /// then reports a new context built from them so that this undo can itself be undone.
            /// </summary>
            public void Undo()
            {
                Worksheet worksheet = (Worksheet)this.Sheet;
                if (null == worksheet)
                    return;

                bool origUndoState = this.Workbook.PreventUndoUnitCreation;
                // Undo unit creation is switched on for the OnChange call below, and the earlier
                // value is put back at the end.
                this.Workbook.PreventUndoUnitCreation = false;

                // An inverse list is created only for a kind that was recorded, so a null kind
                // stays null in the new context.
                List<object> deleted = _deleted != null ? new List<object>(_deleted.Length) : null;
                List<KeyValuePair<object, WorksheetRegionAddress>> added = _added != null ? new List<KeyValuePair<object, WorksheetRegionAddress>>(_added.Length) : null;
                List<KeyValuePair<object, WorksheetRegionAddress>> modified = _modified != null ? new List<KeyValuePair<object, WorksheetRegionAddress>>(_modified.Length) : null;

                if (_added != null)
                {
                    // Added keys are removed, and the region each one held is saved so that the
                    // inverse can restore it. A key that is already gone is skipped.
                    foreach (object groupkey in _added)
                    {
                        WorksheetRegionAddress oldRegion;
                        if (worksheet._sharedFormulaRegionsBySharedGroupKey.TryGetValue(groupkey, out oldRegion))
                        {
                            worksheet._sharedFormulaRegionsBySharedGroupKey.Remove(groupkey);
                            added.Add(new KeyValuePair<object, WorksheetRegionAddress>(groupkey, oldRegion));
                        }
                    }
                }

                if (_deleted != null)
                {
                    // Deleted keys are written back with their saved regions whether or not the
                    // key exists now. They become the added keys of the inverse.
                    foreach (KeyValuePair<object, WorksheetRegionAddress> deletedItem in _deleted)
                    {
                        worksheet._sharedFormulaRegionsBySharedGroupKey[deletedItem.Key] = deletedItem.Value;
                        deleted.Add(deletedItem.Key);
                    }
                }

                if (_modified != null)
                {
                    foreach (KeyValuePair<object, WorksheetRegionAddress> modifiedItem in _modified)
                    {
                        WorksheetRegionAddress oldRegion;
                        // A modified key is reverted only if it is still present. Its current
                        // region is saved as the value the inverse will restore.
                        if (worksheet._sharedFormulaRegionsBySharedGroupKey.TryGetValue(modifiedItem.Key, out oldRegion))
                        {
                            worksheet._sharedFormulaRegionsBySharedGroupKey[modifiedItem.Key] = modifiedItem.Value;
                            modified.Add(new KeyValuePair<object, WorksheetRegionAddress>(modifiedItem.Key, oldRegion));
                        }
                    }
                }

                var ci = (ChangeInfo<SharedFormulasShiftChangeContext, object>)_ChangeInfos[SharedFormulasShiftID];
                // The constructor takes deleted, modified, added, so passing added, modified,
                // deleted swaps their roles. Keys removed here become the inverse's deleted
                // entries, and keys restored here become its added keys.
                var context = new SharedFormulasShiftChangeContext(_worksheet, added, modified, deleted);

                ci.OnChange(context, null, null);

                this.Workbook.PreventUndoUnitCreation = origUndoState;
            }

            public Workbook Workbook
            {
                get { return _worksheet.Workbook; }
            }

            public Sheet Sheet
            {
                get { return _worksheet; }
            }

            public object Source
            {
                get { return _worksheet; }
            }
        }

        #endregion // SharedFormulasShiftChangeContext struct

        #region IterateCachedRegionCallback Delegate

        /// <summary>
        /// Signature for visiting a cached region; the callee sets modified to tell the caller
        /// whether it changed the region.
        /// </summary>
        private delegate void IterateCachedRegionCallback(WorksheetRegion region, out bool modified);

        #endregion // IterateCachedRegionCallback Delegate

        #endregion 

    }
}
