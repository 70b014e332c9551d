/*
 * Extends Worksheet with its hyperlink, pane, selection, sparkline and cell-fill lookups.
 * Overlapping hyperlink ranges are found through _hyperlinkRanges, and the most recently inserted
 * link wins, both for reading and for marking a link visited. Selection, ActiveCell and the pane
 * indexer turn the view's stored selection and split state into range and pane objects. The
 * sparkline storage is created on first use, and GetCellFill reads a fill from flattened style
 * data through a FillLookupContext.
 */
using System;
using System.Runtime.InteropServices;
using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet
{
    public partial class Worksheet
    {
        private void ApplyNamedStyleToRange(Reference range)
        {
            WorksheetStyleStorage storage = _styleStorage;
            API.NamedStyleImpl.NamedStyleModifier modifier = new API.NamedStyleImpl.NamedStyleModifier(storage, 0);
            // Apply takes the range's corners, (Row, Column) and (Row2, Column2).
            modifier.Apply(range.Row, range.Column, range.Row2, range.Column2);
        }

        public Hyperlink GetHyperlink(int row, int column)
        {
            // A single cell is looked up as a range whose two corners are the same cell.
            return GetHyperlink(row, column, row, column);
        }

        public bool IsHyperlinkAvailable(int row, int column, int row2, int column2)
        {
            // A null _hyperlinkRanges means no hyperlink ranges are stored, so the result is
            // false.
            return _hyperlinkRanges != null && _hyperlinkRanges.IsIntersectWith(row, column, row2, column2);
        }

        public Hyperlink GetHyperlink(int row, int column, int row2, int column2)
        {
            Reference[] arr = null;
            int count = 0;
            // FindInternal fills arr and count with the stored ranges that meet the requested
            // rectangle; without a match the result is null.
            if (_hyperlinkRanges != null && _hyperlinkRanges.FindInternal(row, column, row2, column2, ref arr, ref count))
            {
                Reference refer;
                return FindTopmostHyperlink(arr, count, out refer);
            }
            return null;
        }

        /// <summary>
        /// Hyperlinks are keyed by the top-left cell of their range. The first range sets the
        /// starting order, or -1 if it has no link, so any later link beats it. The comparison is
        /// strict, so on a tie the earlier entry in arr is kept. For example, orders 3, 7, 5 give
        /// the link with order 7. The caller must pass count of at least 1.
        /// </summary>
        private Hyperlink FindTopmostHyperlink(Reference[] arr, int count, out Reference refer)
        {
            refer = arr[0];
            Hyperlink link = _hyperlinks[refer.Row, refer.Column];
            int order = link == null ? -1 : link._insertedOrder;
            for (int i = 1; i < count; ++i)
            {
                Reference tmpRef = arr[i];
                Hyperlink tmpLink = _hyperlinks[tmpRef.Row, tmpRef.Column];
                if (tmpLink != null && tmpLink._insertedOrder > order)
                {
                    link = tmpLink;
                    refer = tmpRef;
                    order = tmpLink._insertedOrder;
                }
            }
            return link;
        }

        public void VisitHyperlink(int row, int column)
        {
            Reference[] arr = null;
            int count = 0;
            if (_hyperlinkRanges != null && _hyperlinkRanges.FindInternal(row, column, row, column, ref arr, ref count))
            {
                Hyperlink tmpLink;
                Reference tmpRef;
                tmpLink = FindTopmostHyperlink(arr, count, out tmpRef);
                // The UI is notified over the whole range of the chosen link, not just the visited
                // cell.
                tmpLink._visited = true;
                NotifyUIManager(tmpRef.Row, tmpRef.Column, tmpRef.Row2, tmpRef.Column2, ActionCategory.Layout | ActionCategory.NumberFormats, true, false);
            }
        }

        public IPanes Panes
        {
            get
            {
                return this;
            }
        }

        public IPane this[int index]
        {
            get
            {
                // An index outside 0..Count-1 gives null rather than an exception, and each call
                // builds a new PaneImpl.
                if (index < 0 || index >= (this as IPanes).Count) return null;
                return new PaneImpl(this, index);
            }
        }

        int IPanes.Count
        {
            get
            {
                // A row split and a column split each double the count, so it is 1, 2 or 4; for
                // example, SplitRow 3 with SplitColumn 0 gives 2.
                return ((_view.SplitRow != 0) ? 2 : 1) * ((_view.SplitColumn != 0) ? 2 : 1);
            }
        }

        public IRange Selection
        {
            get
            {
                switch (_view.SelectionCount)
                {
                    case 0:
                        return ActiveCell;
                    case 1:
                        {
                            Reference tmp = _view.GetSelection(0);
                            // Reversed bounds mark whole lines. Row greater than Row2 means whole
                            // columns, and Column greater than Column2 means whole rows. When both
                            // are reversed, the whole sheet is returned as all rows, for example
                            // rows 0 to 99 when _rowCount is 100. If there are no rows it is
                            // returned as all columns, and if there are neither, the result is
                            // null.
                            if (tmp.Row > tmp.Row2)
                            {
                                if (tmp.Column > tmp.Column2)
                                {
                                    int lastRow = _rowCount;
                                    if (lastRow > 0)
                                        tmp = new Reference(0, -1, lastRow - 1, -1);
                                    else
                                    {
                                        int lastCol = _columnCount;
                                        if (lastCol > 0)
                                            tmp = new Reference(-1, 0, -1, lastCol - 1);
                                        else
                                            return null;
                                    }
                                }
                                else
                                    tmp.Row = tmp.Row2 = -1;
                            }
                            else if (tmp.Column > tmp.Column2)
                                tmp.Column = tmp.Column2 = -1;

                            // A -1 row marks whole columns and a -1 column marks whole rows;
                            // otherwise an ordinary rectangle is returned.
                            if (tmp.Row == -1)
                                return new API.ColumnsRange(this, -1, tmp.Column, -1, tmp.Column2);
                            if (tmp.Column == -1)
                                return new API.RowsRange(this, tmp.Row, -1, tmp.Row2, -1);
                            return new API.Range(this, tmp);
                        }
                    default:
                        {
                            // The active pane's stored array can differ in length from
                            // SelectionCount; in that case ArrayHelper.Clone is called with that
                            // count before the MultiRange is built.
                            Reference[] sqref = _view._selections[_view._activePane]._sqref;
                            if (sqref.Length != _view.SelectionCount)
                                sqref = GrapeCity.CalcEngine.ArrayHelper.Clone(sqref, _view.SelectionCount);
                            return new API.MultiRange(this, sqref, 0, 0);
                        }
                }
            }
        }

        public IRange ActiveCell
        {
            get
            {
                int r, c;
                _view.GetActiveCell(out r, out c);
                // Only the upper bounds are checked, and an active cell past the sheet's row or
                // column count gives null.
                if (r < _rowCount && c < _columnCount)
                    return new API.Range(this, r, c, true);
                return null;
            }
        }

        /// <summary>
        /// The base sheet maps view rows and columns to themselves; derived sheets may override
        /// these mappings.
        /// </summary>
        internal virtual int GetModelRowFromViewRow(int row)
        {
            return row;
        }

        internal virtual int GetModelColumnFromViewColumn(int column)
        {
            return column;
        }

        public SparklineStorage Sparklines
        {
            get
            {
                // The storage is created on first read and reused afterwards.
                SparklineStorage ret = sparklines;
                if (ret == null)
                    return sparklines = new SparklineStorage(this);
                return ret;
            }
        }

        /// <summary>The sparkline groups with a sparkline in the view's selections (as the sparkline commands find them); none: empty.</summary>
        public System.Collections.Generic.IEnumerable<ISparklineGroup> GetSelectedSparklines()
        {
            // The cast needs a non-null result to implement IEnumerable<ISparklineGroup>; a null
            // result becomes an empty array.
            return (System.Collections.Generic.IEnumerable<ISparklineGroup>)SparklineGroupsImpl.GetSparklineGroups(this, View.GetSelections())
                ?? Array.Empty<ISparklineGroup>();
        }

        public bool IsSparklineAvailable()
        {
            // The field is read directly, so asking this never creates the storage.
            return sparklines != null && sparklines.IsAvailable();
        }
        private int FindNearestNonEmptyRow(int col, int start, int end)
        {
            int prevRow = start - 1;
            // If the row above start is empty, start is returned when the next row is at or past
            // end or is also empty. Otherwise the search continues from start, and a non-empty row
            // above makes the search start from that row. For example, with start 5 and end 10, an
            // empty row 4 and a filled row 6 lead to NextNonEmptyRow from row 5.
            if (IsEmpty(prevRow, col))
            {
                int nextRow = start + 1;
                if (nextRow >= end || IsEmpty(nextRow, col))
                    return start;
                else
                    return NextNonEmptyRow(col, col, start, true);
            }
            else
            {
                return NextNonEmptyRow(col, col, prevRow, true);
            }
        }

        internal enum CopyType : byte
        {
            General,
            Undoing,
            SaveState,
            SaveStateMoving,
            /// <summary>
            /// Copy sheet 
            /// </summary>
            CopySheet,
            CloneSheet,
            /// <summary>
            /// Clipboard Insert
            /// </summary>
            ClipboardInsert,
            /// <summary>
            /// Clipboard paste
            /// </summary>
            ClipboardPaste,
            LegacyClipboardPaste,
            /// <summary>
            /// Moving..CopySheet is the range WorksheetActions_Copy skips comments for.
            /// </summary>
            Moving = SaveStateMoving,
            /// <summary>
            /// Numbering restarts at 9, just after LegacyClipboardPaste (8), and runs up to
            /// NoOptions at 24.
            /// </summary>
            Normal = 9,
            Move,
            Copy,
            Cut,
            Duplicate,
            ComplementarilyCopy,
            UndoRedo,
            Backup,
            Cell,
            Selection,
            ActualValues,
            MergeFormattingOnly,
            ClipboardPasteUpdateParentSheet,
            SourceRowsAndTargetColumns,
            SourceColumnsAndTargetRows,
            NoOptions,
            /// <summary>
            /// Flags (RangeActionsCommand passes Action | IncTable).
            /// </summary>
            Action = 0x20,
            IncTable = 0x40,
        }

        private static Fill GetCellFill(bool ignoreNormalStyle, ref FillLookupContext context)
        {
            StyleData styleData;
            // With ignoreNormalStyle, only the manually set flattened style id is used, and a
            // negative id falls back to StyleData.Empty.
            if (ignoreNormalStyle)
            {
                int id = context.StyleStorage.GetManualFlattenStyleDataId(context.Row, context.Column);
                if (id >= 0)
                    styleData = context.StyleDataTable.Get(id);
                else
                    styleData = StyleData.Empty;
                // A _fillID of int.MinValue means no fill id; this branch then returns
                // EmptyInternal, while the other branch returns NoFillInternal.
                if (styleData._fillID != int.MinValue)
                    return context.FillTable.Get(styleData._fillID);
#pragma warning disable CS0618 // Type or member is obsolete
                return Fill.EmptyInternal;
#pragma warning restore CS0618 // Type or member is obsolete
            }
            else
            {
                styleData = StyleData.Empty;
                // The flattened style info is written into styleData, which starts out as
                // StyleData.Empty.
                context.StyleStorage.GetFlattenStyleInfo(context.Row, context.Column, ref styleData);
                if (styleData._fillID != int.MinValue)
                    return context.FillTable.Get(styleData._fillID);
#pragma warning disable CS0618 // Type or member is obsolete
                return Fill.NoFillInternal;
#pragma warning restore CS0618 // Type or member is obsolete
            }
        }

        /// <summary>
        /// These static delegate fields are shared by every Worksheet instance and stay null until
        /// something assigns them.
        /// </summary>
        private static class CopyDelegateCache
        {
            public static Func<int, int, int, int, int, WorkbookStyleStorage, Worksheet, bool, bool> StyleCopyFilter;
            public static Func<int, int, int, int, int, WorkbookStyleStorage, Worksheet, bool, bool> ValueCopyFilter;
            public static Func<int, int, int, int, int, WorkbookStyleStorage, Worksheet, bool, bool> FormatCopyFilter;
            public static Func<int, int, int, int, int, WorkbookStyleStorage, Worksheet, bool, bool> FillCopyFilter;
            public static Func<int, int, int, int, int, WorkbookStyleStorage, Worksheet, bool, bool> BorderCopyFilter;
        }

        /// <summary>
        /// GetCellFill reads all five fields. StyleStorage with Row and Column finds the cell's
        /// style, StyleDataTable resolves a style id, and FillTable resolves a fill id.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        private struct FillLookupContext
        {
            public WorksheetStyleStorage StyleStorage;
            public int Row;
            public int Column;
            public StyleDataStorage StyleDataTable;
            public FillStorage FillTable;
        }
    }
}
