using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.CalcEngine;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.PivotTables;
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;

namespace GrapeCity.Spreadsheet.UI
{
    /// <summary>
    /// Provides access to the UI environment.
    /// </summary>
    public abstract class UIManager
    {
        /// <summary>
        /// Occurs when shape changed.
        /// </summary>
        public event EventHandler<ShapeEventArgs> ShapeChanged;

        /// <summary>
        /// Occurs when the state changed.
        /// </summary>
        public event EventHandler<StateEventArgs> StateChanged;

        /// <summary>
        /// Set once by Init; every member that reaches the calc engine or workbooks through it
        /// assumes Init has already run.
        /// </summary>
        WorkbookSet _workbookSet;
        /// <summary>
        /// Queue of data-change notices not yet passed to the view. Only the first
        /// _dataChangedCount slots are live, and the array length equals _dataChangedMax.
        /// </summary>
        PendingChange[] _dataChanged = EmptyArray<PendingChange>.Instance;
        int _dataChangedCount;
        /// <summary>
        /// Capacity of _dataChanged. It grows 0, 4, 8, 16 and so on by doubling when an append
        /// finds the array full.
        /// </summary>
        int _dataChangedMax;
        /// <summary>
        /// Repaint requests held back until ResumeInvalidate replays them in the order they were
        /// queued.
        /// </summary>
        DynamicArray<PendingChange> _invalidated;
        /// <summary>
        /// While this is above zero, range change notices are queued instead of sent, and
        /// ResumeDataChanged and DataChangedInternal(bool) return at once. Enter and exit calls
        /// must stay paired.
        /// </summary>
        int _lockCount;

        /// <summary>
        /// One queued notice: a worksheet, a cell rectangle and a category. A start row or start
        /// column of -1 stands for the whole extent of that dimension.
        /// </summary>
        private struct PendingChange
        {
            public Worksheet TargetWorksheet;
            public object Context;
            public int StartRow;
            public int StartColumn;
            public int EndRow;
            public int EndColumn;
            public ActionCategory Category;
            public PendingChange(Worksheet worksheet, int row, int column, int row2, int column2, ActionCategory category = ActionCategory.General, object context = null)
            {
                this.TargetWorksheet = worksheet;
                this.StartRow = row;
                this.StartColumn = column;
                this.EndRow = row2;
                this.EndColumn = column2;
                this.Category = category;
                this.Context = context;
            }

            public void SetCell(Worksheet worksheet, int row, int column)
            {
                this.TargetWorksheet = worksheet;
                this.StartRow = this.EndRow = row;
                this.StartColumn = this.EndColumn = column;
                this.Category = ActionCategory.Data;
            }

            public void SetRange(Worksheet worksheet, int row, int column, int row2, int column2, ActionCategory category)
            {
                this.TargetWorksheet = worksheet;
                this.StartRow = row;
                this.StartColumn = column;
                this.EndRow = row2;
                this.EndColumn = column2;
                this.Category = category;
            }

            /// <summary>
            /// True when this entry already covers the given rectangle. A -1 start on this entry
            /// covers any value in that dimension. Example: entry rows 2..10 covers rows 3..5, but
            /// not rows 1..5.
            /// </summary>
            internal bool IsOverlap(int row, int column, int row2, int column2)
            {
                return
                   ((StartRow == -1) || (StartRow <= row && EndRow >= row2)) &&
                   ((StartColumn == -1) || (StartColumn <= column && EndColumn >= column2));
            }

            /// <summary>
            /// The reverse test: true when the given rectangle covers this entry, with -1 in the
            /// given row or column matching anything. A true result lets the caller drop or
            /// overwrite this entry.
            /// </summary>
            internal bool Isoverlapped(int row, int column, int row2, int column2)
            {
                return
                  ((row == -1) || (row <= StartRow && row2 >= EndRow)) &&
                  ((column == -1) || (column <= StartColumn && column2 >= EndColumn));

            }
        }

        /// <summary>
        /// Notify the UI environment that the data has changed in the specified worksheet.
        /// </summary>
        /// <param name="worksheet">The worksheet.</param>
        /// <param name="row">The row of the cell with the data to be notified.</param>
        /// <param name="column">The column of the cell with the data to be notified.</param>
        protected abstract void OnDataChanged(IWorksheet worksheet, int row, int column);

        /// <summary>
        /// Notify the UI environment that the data has changed in the specified worksheet.
        /// </summary>
        /// <param name="worksheet">The worksheet.</param>
        /// <param name="row">The top row of the cell range with the data to be notified.</param>
        /// <param name="column">The left column of the cell range with the data to be notified.</param>
        /// <param name="row2">The bottom row of the cell range with the data to be notified.</param>
        /// <param name="column2">The right column of the cell range with the data to be notified.</param>
        /// <param name="invalidateCategory">Element(s) that need to be updated.</param>
        protected abstract void OnDataChanged(IWorksheet worksheet, int row, int column, int row2, int column2, ActionCategory invalidateCategory = ActionCategory.General);

        /// <summary>
        /// Notify the UI environment that the evaluation result state is on/off circular reference.
        /// </summary>
        /// <param name="detected">The evaluation result contains detected the on/off circular reference.</param>
        protected internal abstract void OnCircularChanged(bool detected);

        /// <summary>
        /// Notify the UI environment that the cell is included/excluded the circle.
        /// </summary>
        /// <param name="reference">The cell reference that included/excluded the circle.</param>
        /// <param name="included">Indicates whether the cell is included/excluded the circle.</param>
        protected internal abstract void OnCircularCellChanged(ref WorksheetReference reference, bool included);

        /// <summary>
        /// Notify the UI environment that the visibility of rows in the specified range has changed in the specified worksheet.
        /// </summary>
        /// <param name="worksheet">The worksheet</param>
        /// <param name="row">The top row of the cell range with the row visibility changed.</param>
        /// <param name="row2">The bottom row of the cell range with the row visibility changed.</param>
        /// <param name="fireEvent">Indicates whether FireRepaint is necessary.</param>
        protected internal abstract void OnRowVisibilityChanged(IWorksheet worksheet, int row, int row2, bool fireEvent);

        /// <summary>
        /// Notify the UI environment that the visibility of columns in the specified range has changed in the specified worksheet.
        /// </summary>
        /// <param name="worksheet">The worksheet</param>
        /// <param name="column">The left column of the cell range with the column visibility changed.</param>
        /// <param name="column2">The right column of the cell range with the column visibility changed.</param>
        protected internal abstract void OnColumnVisibilityChanged(IWorksheet worksheet, int column, int column2);

        /// <summary>
        /// Initializes a new instance of the <see cref="UIManager"/> class.
        /// </summary>
        protected UIManager()
        {
            // Starts with no capacity. QueueInvalidate grows it as needed.
            this._invalidated = new DynamicArray<PendingChange>(0);
        }

        internal void EnterProcessing()
        {
            _lockCount++;
        }

        internal void ExitProcessing()
        {
            _lockCount--;
        }

        /// <summary>
        /// Gets the <see cref="WorkbookSet"/> associated with the current <see cref="UIManager" />.
        /// </summary>
        protected WorkbookSet WorkbookSet
        {
            get { return _workbookSet; }
        }

        /// <summary>
        /// 	<para>Notifies the UI environment that an exception that occurs in a formula that cannot be processed.</para>
        /// 	<para>Return <see langword="true" /> if the host environment handles it; otherwise <see langword="false" />.</para>
        /// </summary>
        /// <param name="errorData">Error information.</param>
        protected internal virtual bool ReportError(ref ActionResult<object> errorData)
        {
            return false;
        }

        /// <summary>
        /// Refreshes the pivot table.
        /// </summary>
        protected internal virtual void Awake()
        {
            // Refreshes every pivot cache of every workbook in the set. Null cache slots are
            // skipped.
            foreach (Workbook wb in _workbookSet.Workbooks)
            {
                PivotCaches caches = wb.PivotCaches;
                int size = caches.Count;
                for (int i = 0; i < size; i++)
                {
                    SpreadsheetPivotCacheDefinition cache = caches[i];
                    if (cache != null)
                        cache.RefreshIfNeeded();
                }
            }
        }

        /// <summary>
        /// Notify the UI environment that the evaluation result for circular reference has changed. 
        /// </summary>
        /// <param name="includedRefs">The cell array referenced by the outermost step in the circular reference.</param>
        /// <param name="excludedRefs">Cell reference array that needs to be recalculated to get the evaluation result.</param>
        protected internal virtual void OnCircularCellChanged(WorksheetReference[] includedRefs, WorksheetReference[] excludedRefs)
        {
        }

        internal virtual void OnRangeAutoFiltered(IWorksheet worksheet, int row, int column, int row2, int column2)
        {

        }

        /// <summary>
        /// Confirm whether the media resource given by the IMedia argument can be resolved by the UIManager, and obtain the width and height of the media.
        /// </summary>
        /// <param name="media">Media resources.</param>
        /// <param name="width">If the media resource can be resolved, you must reset it to the media width.</param>
        /// <param name="height">If the media resource can be resolved, you must reset it to the media height.</param>
        /// <returns><see langword="true" /> if the media resource can be resolved; otherwise <see langword="false" />.</returns>
        protected internal virtual bool ResolveImageData(IMedia media, out int width, out int height)
        {
            width = height = 0;
            return false;
        }
        /// <summary>
        /// Sets paths to resolve the media resource.
        /// </summary>
        /// <param name="path">The path of OOXML parts.</param>
        /// <returns>The resolved media resource stream.</returns>
        protected internal virtual Stream ResolveImageData(string path)
        {
            // A missing file yields null rather than an exception, so callers must check for null.
            if (File.Exists(path))
            {
                // FileShare.ReadWrite lets the image be read while another process holds the file
                // open for writing.
                using (FileStream inStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    // The data is copied into memory so the file handle is released when the using
                    // block ends. The int cast assumes the file is smaller than 2 GB.
                    MemoryStream outStream = new MemoryStream((int)inStream.Length);
                    inStream.CopyTo(outStream);
                    outStream.Position = 0;
                    return outStream;
                }
            }

            return null;
        }

        protected internal int RemainedDataChangedCount
        {
            get { return _dataChangedCount; }
        }

        internal void Init(WorkbookSet workbookSet)
        {
            _workbookSet = workbookSet;
        }

        /// <summary>
        /// Gets the unexecuted processing entry at the specified index.
        /// </summary>
        protected void GetRemainedDataChanged(int index, out IWorksheet worksheet, out int row, out int column, out int row2, out int column2, out ActionCategory invalidateCategory)
        {
            // Index must be below RemainedDataChangedCount. Slots beyond it hold stale data.
            ref PendingChange entry = ref _dataChanged[index];
            worksheet = entry.TargetWorksheet;
            row = entry.StartRow;
            column = entry.StartColumn;
            row2 = entry.EndRow;
            column2 = entry.EndColumn;
            invalidateCategory = entry.Category;
        }

        /// <summary>
        /// Single-cell path. It sends at once without checking the lock count, then drops every
        /// queued notice and flushes pending repaints.
        /// </summary>
        internal void DataChangedInternal(Worksheet worksheet, int row, int column)
        {
            if (worksheet == null) return;
            Workbook wb = worksheet._workbook;
            if (wb == null) return;
            bool notified = false;
            // Modern controls may widen a cell to a larger repaint range, for example a merged
            // area. Only a range that is not one cell is sent through the range overload.
            if (wb.CompatibleFeatures.IsModernControl)
            {
                var range = worksheet.GetRepaintRange(row, column, 1, 1);
                if (!range.IsOneCell())
                {
                    OnDataChanged(worksheet, range.Row, range.Column, range.Row2, range.Column2, ActionCategory.Data);
                    notified = true;
                }
            }
            if (!notified)
                OnDataChanged(worksheet, row, column);
            // Any queued notices are discarded here, not sent.
            _dataChangedCount = 0;
            ResumeInvalidate();
        }

        /// <summary>
        /// Range notice path. When locked it queues. Otherwise it merges with the queue and sends,
        /// then clears the queue and flushes pending repaints.
        /// </summary>
        internal void DataChangedInternal(Worksheet worksheet, int row, int column, int row2, int column2, ActionCategory invalidateCategory = ActionCategory.General)
        {
            if (worksheet == null) return;
            Workbook wb = worksheet._workbook;
            if (wb == null) return;
            if (this._lockCount != 0)
            {
                AppendDataChanged(worksheet, row, column, row2, column2, invalidateCategory);
                return;
            }
            // Raises the lock so that notices raised from inside OnDataChanged are queued instead
            // of re-entering this method.
            EnterProcessing();
            if (wb.CompatibleFeatures.IsModernControl)
            {
                // The row and column counts are inclusive. Example: rows 3..7 give 7 - 3 + 1 = 5.
                var range = worksheet.GetRepaintRange(row, column, row2 - row + 1, column2 - column + 1);
                row = range.Row;
                row2 = range.Row2;
                column = range.Column;
                column2 = range.Column2;
            }
            if (_dataChangedCount > 0)
            {
                var count = _dataChangedCount;
                if (count > 0)
                {
                    count--;
                    var dataChanged = _dataChanged;
                    bool merged = false;
                    // Scans from newest to oldest. Only entries on the same worksheet with no
                    // context take part in merging.
                    for (int i = count; i >= 0; i--)
                    {
                        ref var o = ref dataChanged[i];
                        if (o.TargetWorksheet == worksheet && o.Context == null)
                        {
                            // A queued entry that already covers the new range and holds all of
                            // its categories makes a separate send of the new range unnecessary.
                            // Instead, the last queued entry is sent and removed from the count.
                            if ((o.Category & invalidateCategory) == invalidateCategory && o.IsOverlap(row, column, row2, column2))
                            {
                                o = ref dataChanged[count];
                                _dataChangedCount = count;
                                OnDataChanged(o.TargetWorksheet, o.StartRow, o.StartColumn, o.EndRow, o.EndColumn, o.Category);
                                merged = true;
                                break;
                            }

                            else if ((o.Category & invalidateCategory) == o.Category && o.Isoverlapped(row, column, row2, column2))
                            {
                                if (i != count)
                                    System.Array.Copy(dataChanged, i + 1, dataChanged, i, count - i);
                                count--;
                            }
                        }
                    }
                    if (!merged)
                    {
                        // Keeps the surviving entries counted before the new range is sent. The
                        // count is reset to zero after ExitProcessing anyway.
                        this._dataChangedCount = count + 1;
                        OnDataChanged(worksheet, row, column, row2, column2, invalidateCategory);
                    }
                }
            }
            else
            {
                OnDataChanged(worksheet, row, column, row2, column2, invalidateCategory);
            }
            ExitProcessing();

            // Every call that was not queued ends with an empty queue, whether or not a merge
            // happened.
            _dataChangedCount = 0;
            ResumeInvalidate();
        }


        /// <summary>
        /// Flush path for a batch. Only the newest queued entry is sent, always with the Data
        /// category, and the older entries are dropped.
        /// </summary>
        internal void DataChangedInternal(bool notifyCircularCells = true)
        {
            if (this._lockCount != 0)
                return;
            EnterProcessing();
            var sn = _dataChangedCount;
            if (sn > 0)
            {
                sn--;
                this._dataChangedCount = sn;
                ref var entry = ref _dataChanged[sn];
                OnDataChanged(entry.TargetWorksheet, entry.StartRow, entry.StartColumn, entry.EndRow, entry.EndColumn, ActionCategory.Data);
                // The count is cleared after the send, so notices appended during OnDataChanged
                // are discarded too.
                this._dataChangedCount = 0;
            }

            ResumeInvalidate(notifyCircularCells);

            ExitProcessing();
        }

        /// <summary>
        /// Notify the UIManager that data awaiting changes.
        /// </summary>
        public void NotifyDataChanged()
        {
            ResumeDataChanged();
        }


        /// <summary>
        /// preprocess drops entries whose worksheet is detached or disposed. notifyUI controls the
        /// final repaint flush. foreProcessUntouched runs recalculation even when nothing is
        /// queued.
        /// </summary>
        internal void ResumeDataChanged(bool preprocess = false, bool notifyUI = true, bool foreProcessUntouched = false)
        {
            if (_lockCount > 0)
                return;

            var sn = this._dataChangedCount;
            // The non-short-circuit | has no side effect here. Either condition is enough to
            // enter.
            if (sn > 0 | foreProcessUntouched)
            {
                var workbookSet = this._workbookSet;
                var ce = workbookSet._calcEngine;
                // Recalculation runs first so the view receives the values that are already
                // recalculated. It is skipped while calculation is suspended or structure changes
                // are blocked.
                if (!ce.SuspendCalculation && !ce.IsPreventChangingExpressionRangeStructure)
                {
                    bool changeEventDisabled = ce.IsCalculationOnDemandDisabled();
                    bool trackChangedCells = workbookSet.IsCellValueChangedEventAvailable();

                    // Change tracking is started before recalculation and stopped after it, so
                    // that only cells changed by this recalculation are recorded. The start and
                    // stop branches must stay matched.
                    if (changeEventDisabled)
                        ce.StartTrackingDirtyCells();
                    else if (trackChangedCells)
                        workbookSet.StartTrackingValueChangedCells();

                    // When volatile cells need recalculation, that call replaces
                    // ExecutePendingFinalize.
                    if (ce._volatileCellsRecalculateRequired)
                        ce.TriggerCalculatingVolatileCells(false);
                    else
                        ce.ExecutePendingFinalize(false, false);

                    // Zero means there are no untouched expression ranges to process.
                    if (ce._untouchedCalcNode.HeadExpressionRangeIndex != 0)
                        ce.ProcessUntouchedExpressionRanges(true, false, false);

                    if (changeEventDisabled)
                        ce.StopTrackingDirtyCells();
                    else if (trackChangedCells)
                        workbookSet.StopTrackingValueChangedCells();
                }
                // The count is read again because recalculation may have appended more notices.
                sn = this._dataChangedCount;
                if (sn > 0)
                {
                    sn--;
                    var data = this._dataChanged;
                    if (preprocess)
                    {
                        for (int i = sn; i >= 0; i--)
                        {
                            var worksheet = data[i].TargetWorksheet;
                            if (worksheet._workbook == null || worksheet.IsDisposed)
                            {
                                // Removal shifts the later entries down. Walking downward keeps
                                // the indices not yet visited valid.
                                if (i != sn)
                                    System.Array.Copy(data, i + 1, data, i, sn - i);
                                sn--;
                            }
                        }
                    }

                    // All entries were dropped by preprocess.
                    if (sn < 0)
                    {
                        _dataChangedCount = 0;
                    }
                    else
                    {
                        ref var lastEntry = ref data[sn];
                        // The newest entry is passed to the range path, with the others still
                        // counted so they can merge with it. That path then clears the whole
                        // queue.
                        this._dataChangedCount = sn;
                        DataChangedInternal(lastEntry.TargetWorksheet, lastEntry.StartRow, lastEntry.StartColumn, lastEntry.EndRow, lastEntry.EndColumn, lastEntry.Category);
                    }
                }
            }
            if (notifyUI)
                ResumeInvalidate();
        }

        /// <summary>
        /// Queues a single cell with the Data category. It is compared only with the newest entry,
        /// not the whole queue.
        /// </summary>
        internal void AppendDataChanged(WorksheetBase worksheet, int row, int column)
        {
            int sn = this._dataChangedCount;
            bool replace = false;
            if (sn > 0)
            {
                var data = this._dataChanged[sn - 1];
                if (data.TargetWorksheet == worksheet && data.Context == null)
                {
                    // The newest entry already covers this cell with the Data category, so nothing
                    // is added.
                    if ((data.Category & ActionCategory.Data) == ActionCategory.Data && data.IsOverlap(row, column, row, column))
                        return;
                    // The newest entry lies inside this cell and holds only Data, so its slot is
                    // reused instead of appending a new one.
                    if ((data.Category & ActionCategory.Data) == data.Category && data.Isoverlapped(row, column, row, column))
                    {
                        sn--;
                        replace = true;
                    }
                }
            }

            if (!replace)
            {
                if (sn == _dataChangedMax)
                {
                    // Growth doubles the capacity with a minimum of 4, for example 0 to 4 to 8.
                    this._dataChangedMax = Math.Max(4, this._dataChangedMax << 1);
                    System.Array.Resize(ref this._dataChanged, this._dataChangedMax);
                }

                this._dataChangedCount = sn + 1;
            }
            // The count already includes slot sn. The code below only fills that slot, possibly
            // with the widened repaint range.
            if (worksheet._workbook.CompatibleFeatures.IsModernControl)
            {
                if (worksheet is Worksheet ws)
                {
                    var range = ws.GetRepaintRange(row, column, 1, 1);
                    row = range.Row;
                    int row2 = range.Row2;

                    int column2;
                    column = range.Column;
                    column2 = range.Column2;
                    this._dataChanged[sn].SetRange(ws, row, column, row2, column2, ActionCategory.Data);
                    return;
                }
            }
            // The cast assumes any non-Worksheet WorksheetBase passed here is still a Worksheet.
            this._dataChanged[sn].SetCell((Worksheet)worksheet, row, column);
        }

        /// <summary>
        /// Occurs when a Worksheet notify to start processing.
        /// </summary>
        /// <remarks>
        /// <para>This method is called at the start of a processing block for a single command or affecting multiple cells. This is used to track the event batches of the entire block.</para>
        /// <para>Use <see cref="EndAction(Worksheet)" /> and <see cref="StartAction(Worksheet)" />  to enclose a block of multiple commands that should be processed together.</para>
        /// </remarks>
        /// <param name="worksheet">A worksheet receiving notification that it is starting to process.</param>
        /// <seealso cref="EndAction(Worksheet)" />
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected internal virtual void StartAction(Worksheet worksheet)
        {
        }

        /// <summary>
        /// Occurs when a Worksheet notify to finish processing.
        /// </summary>
        /// <param name="worksheet">A worksheet receiving notification that it is finnishing to process.</param>
        /// <remarks>
        /// <para>This method is called at the end of a processing block for a single command or affecting multiple cells. This is used to track the event batches of the entire block.</para>
        /// <para>Use <see cref="EndAction(Worksheet)"/> and <see cref="StartAction(Worksheet)"/> to enclose a block of multiple commands that should be processed together.</para>
        /// </remarks>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected internal virtual void EndAction(Worksheet worksheet)
        {
        }

        /// <summary>
        /// Range form of the cell overload above. The same rules compare it with the newest entry
        /// only, using the given category.
        /// </summary>
        internal void AppendDataChanged(WorksheetBase worksheet, int row, int column, int row2, int column2, ActionCategory category = ActionCategory.Data)
        {
            int sn = this._dataChangedCount;
            bool replace = false;
            if (sn > 0)
            {
                var data = this._dataChanged[sn - 1];
                if (data.TargetWorksheet == worksheet && data.Context == null)
                {
                    if ((data.Category & category) == category && data.IsOverlap(row, column, row2, column2))
                        return;
                    if ((data.Category & category) == data.Category && data.Isoverlapped(row, column, row2, column2))
                    {
                        sn--;
                        replace = true;
                    }
                }
            }
            if (!replace)
            {
                // The range is widened only for a new slot. A reused slot keeps the rectangle
                // given by the caller.
                if (worksheet._workbook.CompatibleFeatures.IsModernControl)
                {
                    if (worksheet is Worksheet ws)
                    {
                        var range = ws.GetRepaintRange(row, column, row2 - row + 1, column2 - column + 1);
                        row = range.Row;
                        row2 = range.Row2;
                        column = range.Column;
                        column2 = range.Column2;
                    }
                }
                if (sn == _dataChangedMax)
                {
                    this._dataChangedMax = Math.Max(4, this._dataChangedMax << 1);
                    System.Array.Resize(ref this._dataChanged, this._dataChangedMax);
                }
            }
            // Both starts negative means the whole sheet. View is added so the entire view is
            // refreshed.
            if (row < 0 && column < 0)
            {
                this._dataChanged[sn].SetRange((Worksheet)worksheet, -1, -1, -1, -1, category | ActionCategory.View);
            }
            else
            {
                this._dataChanged[sn].SetRange((Worksheet)worksheet, row, column, row2, column2, category);
            }
            this._dataChangedCount = sn + 1;
        }

        /// <summary>
        /// Queues the areas of cleared spilled arrays. Entries with an expression range index of 0
        /// or less are skipped.
        /// </summary>
        internal void AppendDataChanged(ref DynamicArray<SpilledArrayRange> clearSpilledArrayExpressionRanges)
        {
            var ranges = _workbookSet._calcEngine._expressionRanges;
            var spilleds = clearSpilledArrayExpressionRanges._innerArray;
            for (int i = 0, ln = clearSpilledArrayExpressionRanges._size; i < ln; i++)
            {
                var eri = spilleds[i].ExpressionRangeIndex;
                if (eri > 0)
                {
                    var container = ranges[eri].Container;
                    int row = spilleds[i].Row;
                    // A spilled row of -1 means the full row span of the expression range, in the
                    // column of its container.
                    if (row == -1)
                    {
                        var column = container.GetColumnIndex();
                        AppendDataChanged((WorksheetBase)container.GetWorksheet(), ranges[eri]._startRow, column, ranges[eri]._endRow, column, ActionCategory.Data);
                    }
                    else
                        AppendDataChanged((WorksheetBase)container.GetWorksheet(), row, spilleds[i].Column, spilleds[i].Row2, spilleds[i].Column2, ActionCategory.Data);
                }
            }
        }

        /// <summary>
        /// Provides a way for you to prevent the user from selecting a new active sheet.
        /// </summary>
        /// <param name="worksheet">The worksheet about to become active.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected internal virtual bool BeforeActivateSheet(ISheet worksheet)
        {
            // Default allows every activation.
            return true;
        }

        /// <summary>
        /// Provides a way for you to track when the user selects a new active sheet, in order to refresh your UI view to match.
        /// </summary>
        /// <param name="sheet">The name of the new active sheet.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected internal virtual void AfterActivateSheet(ISheet sheet)
        {
            // The cast assumes the activated sheet is a Worksheet.
            Invalidate(((Worksheet)sheet)._workbook, ActionCategory.Layout | ActionCategory.FormulaBar | ActionCategory.View);
        }

        /// <summary>
        /// Provides a way for you to track when the user changes a sheet's visibility.
        /// </summary>
        /// <param name="sheet">The affected worksheet.</param>
        /// <param name="visibility">Visibility changed.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected internal virtual void BeforeVisibleSheet(ISheet sheet, SheetVisibility visibility)
        {
        }

        /// <summary>
        /// Notify the UIManager that a worksheet needs to be redrawn. (Row = -1/Column = -1 indicates the entire cell range)
        /// </summary>
        /// <param name="worksheet">The worksheet.</param>
        /// <param name="row">The top row of the cell range that needs to be updated.</param>
        /// <param name="column">The left column of the cell range that needs to be updated.</param>
        /// <param name="row2">The bottom row of the cell range that needs to be updated.</param>
        /// <param name="column2">The right column of the cell range that needs to be updated.</param>
        /// <param name="category">Element(s) need to be updated.</param>
        /// <param name="context">Additional data based on Category.</param>
        protected internal virtual void Invalidate(IWorksheet worksheet, int row, int column, int row2, int column2, ActionCategory category = ActionCategory.General, object context = null)
        {
        }

        /// <summary>
        /// Only records the request. Nothing is repainted until ResumeInvalidate runs.
        /// </summary>
        internal void QueueInvalidate(Worksheet worksheet, int row, int column, int row2, int column2, ActionCategory category = ActionCategory.General, object context = null)
        {
            _invalidated.Add(new PendingChange(worksheet, row, column, row2, column2, category, context));
        }

        /// <summary>
        /// Replays queued repaints oldest first, then may let the calc engine report circular
        /// cells.
        /// </summary>
        internal void ResumeInvalidate(bool notifyCircularCells = true)
        {
            int length = _invalidated._size;
            if (length != 0)
            {
                var array = _invalidated._innerArray;
                for (int i = 0; i < length; i++)
                {
                    ref var processingEntry = ref array[i];
                    this.Invalidate(
                        processingEntry.TargetWorksheet,
                        processingEntry.StartRow,
                        processingEntry.StartColumn,
                        processingEntry.EndRow,
                        processingEntry.EndColumn,
                        processingEntry.Category,
                        processingEntry.Context);
                }
                // Empties the queue after the replay, passing 16 to ClearIfNeeded.
                _invalidated.ClearIfNeeded(16);
            }

            // This runs even when no repaint was queued.
            if (notifyCircularCells)
                _workbookSet._calcEngine.NotifyCircularCells();
        }

        /// <summary>
        /// Provides a way for you to know that the circular reference of the worksheet is invalid.
        /// </summary>
        /// <param name="worksheet">The worksheet about to become circular reference invalid.</param>
        /// <param name="invalidCells">The circular reference cells.</param>
        protected internal virtual bool CircleInvalid(IWorksheet worksheet, CellReference[] invalidCells)
        {
            return false;
        }


        /// <summary>
        /// Provides a way for you to know that the workbook name is changed.
        /// </summary>
        /// <param name="workbook">The workbook with the worksheet about to change the name.</param>
        protected internal virtual void OnWorkbookNameChanged(IWorkbook workbook)
        {
        }

        /// <summary>
        /// Provides a way for you to know that the worksheet you want to draw graphic object is changed. 
        /// </summary>
        /// <param name="worksheet">The worksheet you want to draw the graphic object.</param>
        /// <param name="shape">The graphic object you need to draw.</param>
        protected internal virtual void Invalidate(Worksheet worksheet, DrawingObject shape)
        {
        }

        /// <summary>
        /// Provides a way for you to know that the workbook's settings has be changed.
        /// </summary>
        /// <param name="workbook">The workbook.</param>
        /// <param name="category">Element(s) need to be updated.</param>
        protected internal virtual void Invalidate(IWorkbook workbook, ActionCategory category)
        {
        }

        /// <summary>
        /// Provides a way for you to deal with the hyperlink was executed.
        /// </summary>
        /// <param name="sender">The hyperlink that was executed.</param>
        /// <param name="data">Additional data based on sender.</param>
        protected internal virtual void Execute(object sender, object data)
        {
        }

        /// <summary>
        /// Generates a corresponding type of the cell based on <paramref name="type" />.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>Cell type corresponding to type.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected internal virtual ICellType GenerateCellType(Type type)
        {
            return null;
        }

        /// <summary>
        /// Sets data source to be resolved by the current UIManager.
        /// </summary>
        /// <param name="source">Data source.</param>
        /// <returns>UIManager is able to parse the given data.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected internal virtual bool ResolveDataSource(object source)
        {
            return false;
        }

        /// <summary>
        /// Gets new data item in current data source provided by UIManager.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected internal virtual bool AddNewItem(Worksheet worksheet, out object newItem)
        {
            newItem = null;
            return false;
        }

        /// <summary>
        /// Gets data source which is resolved by current UIManager. 
        /// </summary>
        /// <param name="source">Data source.</param>
        /// <returns>Data items with source.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected internal virtual IList GetSourceCollectionList(object source)
        {
            return null;
        }

        /// <summary>
        /// Custom processing when the UIManager exists but is xml-only and the UI has changed.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected internal virtual void OnUIlessChanged()
        {
        }

        /// <summary>
        /// Custom processing when the defined name is changed.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected internal virtual void OnDefinedNameChanged(IWorkbook workbook, IName definedName)
        {
        }

        /// <summary>
        /// Custom processing when the selected cell is changed.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected internal virtual void OnActiveCellChanged(IWorksheet worksheet, int row, int column)
        {
        }

        /// <summary>
        /// Custom processing when the command result.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected internal virtual void OnExecutedCommand(ref CommandResult result)
        {
        }

        /// <summary>
        /// Default is 1 by 1, meaning no scaling.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected internal virtual Size GetScaleDimension(Worksheet worksheet)
        {
            return new Size(1, 1);
        }

        /// <summary>
        /// Gets the actual size of the viewing area.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected internal virtual GrapeCity.Drawing.Rectangle GetVisibleDrawingBounds(IWorkbook workbook)
        {
            return GrapeCity.Drawing.Rectangle.Empty;
        }

        /// <summary>
        /// Converts an image into an ImageBrush.
        /// </summary>
        /// <param name="stream">The stream to provide image.</param>
        /// <returns>The converted ImageBrush.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected internal virtual ImageBrush CreateImageBrush(System.IO.Stream stream)
        {
            return new ImageBrush(stream);
        }

        /// <summary>
        /// Executes a method that implements the <see cref="T:System.Func`3"/> delegate.
        /// </summary>
        /// <typeparam name="T">The return type of the method.</typeparam>
        /// <param name="action">The method that implements the <see cref="T:System.Func`3"/> delegate that you want to run under the <see cref="UIManager"/>.</param>
        /// <param name="workbook">The <see cref="IWorkbook"/> that uses the <see cref="UIManager"/>. You can specify null to use the active workbook.</param>
        /// <param name="param">The argument of the method .</param>
        /// <returns>The return value of the method</returns>
        public T Execute<T>(Func<IWorkbook, object, T> action, IWorkbook workbook, object param)
        {
            // Notices raised by the action are queued, not sent. After the lock is released,
            // ResumeDataChanged recalculates and delivers them. The lock is released even if the
            // action throws.
            EnterProcessing();
            T ret;
            try
            {
                ret = action(workbook, param);
            }
            finally
            {
                ExitProcessing();
            }
            ResumeDataChanged();
            return ret;
        }

        /// <summary>
        /// Indicates whether <see cref="ShapeChanged"/> can be fired.
        /// </summary>
        protected internal virtual bool CanFireShapeChanged(EventArgs incomingEvent = null)
        {
            // Overrides may filter on the incoming event. The default only checks that the event
            // has subscribers.
            return ShapeChanged != null;
        }

        /// <summary>
        /// Indicates whether <see cref="StateChanged"/> should be fired.
        /// </summary>
        /// <returns><c>true</c> if <see cref="StateChanged"/> has at least one registered listener; <c>false</c> otherwise.</returns>
        protected internal bool ShouldFireStateChanged()
        {
            return StateChanged != null;
        }

        /// <summary>
        /// Raises the <see cref="StateChanged"/> event. 
        /// </summary>
        /// <param name="e">The event data.</param>
        public virtual void OnStateChanged(StateEventArgs e)
        {
            // The sender is this manager, while ShapeChanged uses the worksheet as its sender.
            StateChanged?.Invoke(this, e);
        }

        internal void FireSelectionStateChanged()
        {
            if (ShouldFireStateChanged())
            {
                // Skipped when there are no listeners, so the args object is not allocated.
                var args = new WorksheetStateEventArgs();
                args.Selection = true;
                OnStateChanged(args);
            }
        }

        /// <summary>
        /// Performs additional custom processes when the shape was changed.
        /// </summary>
        protected internal virtual void OnShapeChanged(IWorksheet worksheet, ShapeEventArgs e)
        {
            // The worksheet, not the manager, is the sender.
            ShapeChanged?.Invoke(worksheet, e);
        }

        internal virtual int ScrollBarWidth
        {
            get { return 17; }
        }

        /// <summary>
        /// Notify the UIManager that the Activated Sheet has been changed.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void SheetActivateChanged()
        {
        }
    }

    /// <summary>
    /// Provides data for the <see cref="UIManager.StateChanged"/> event.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class UserStateEventArgs : StateEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the UserStateEventArgs class.
        /// </summary>
        public UserStateEventArgs() : base(false) { }

        /// <summary>
        /// Gets user event state type.
        /// </summary>
        public override StateType Type { get { return StateType.User; } }

        /// <summary>
        /// Gets or sets a value indicating whether range selecting dialog should be modeless (not block parent form when it is active).
        /// </summary>
        /// <value>
        /// <c>true</c> if range selecting dialog should be modeless; otherwise, <c>false</c>.
        /// </value>
        public bool ModelessSelecting { get { return _modelessSelecting; } set { _modelessSelecting = value; } }
        bool _modelessSelecting;

        /// <summary>
        /// Gets or sets a value indicating whether form dialogs should be modeless (not block parent form when it is active).
        /// </summary>
        /// <value>
        /// <c>true</c> if form dialogs should be modeless; otherwise, <c>false</c>.
        /// </value>
        public bool ModelessFormShowing { get { return _modelessFormShowing; } set { _modelessFormShowing = value; } }
        bool _modelessFormShowing;

        /// <summary>
        /// Gets or sets a value indicating whether legacy dialogs and task pane should restore original styles.
        /// </summary>
        /// <value>
        /// <c>true</c> if legacy dialogs and task pane should restore original styles; otherwise, <c>false</c>.
        /// </value>
        public bool LegacyStyles { get { return _legacyStyles; } set { _legacyStyles = value; } }
        bool _legacyStyles;

        /// <summary>
        /// Gets or sets a value indicating to refresh edit when changing sheet or range.
        /// </summary>
        public bool EditChange { get { return _editChange; } set { _editChange = value; } }
        bool _editChange;

        /// <inheritdoc/>
        public override bool Combinable
        {
            // Merging is allowed only while none of the modeless or legacy flags is set.
            get { return !ModelessSelecting && !ModelessFormShowing && !LegacyStyles; }
        }

        private protected override StateEventArgs Merge(StateEventArgs e)
        {
            if (e is UserStateEventArgs args)
            {
                // Merging ORs the flags, so once a flag is set, a merge never clears it.
                this.ModelessSelecting |= args.ModelessSelecting;
                this.ModelessFormShowing |= args.ModelessFormShowing;
                this.LegacyStyles |= args.LegacyStyles;
                this.EditChange |= args.EditChange;
                return this;
            }
            // Args of a different type cannot be combined, so the result falls back to a full
            // update.
            return GetFullUpdateEventArgs(StateType.Any);
        }
    }

    /// <summary>
    /// Provides data for the <see cref="UIManager.StateChanged"/> event.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class WorkbookStateEventArgs : StateEventArgs
    {
        /// <summary>
        /// A shared instance with every part set, built once by the static constructor.
        /// </summary>
        private static readonly WorkbookStateEventArgs s_fullArgs;
        private ChangedParts _states;
        static WorkbookStateEventArgs()
        {
            var args = new WorkbookStateEventArgs();
            args._states = ChangedParts.All;
            s_fullArgs = args;
        }

        /// <summary>
        /// Initializes a new instance of the WorkbookStateEventArgs class.
        /// </summary>
        public WorkbookStateEventArgs() : base(false) { }

        private protected override StateEventArgs Merge(StateEventArgs e)
        {
            if (e is WorkbookStateEventArgs args)
            {
                // Merged parts are the union of both sets of flags.
                this._states |= args._states;
                return this;
            }
            // A different args type forces a full update of any state.
            return GetFullUpdateEventArgs(StateType.Any);
        }

        /// <summary>
        /// Gets a <see cref="WorkbookStateEventArgs"/> object with all properties equal to <see langword="true"/>.
        /// </summary>
        public static WorkbookStateEventArgs FullUpdateEventArgs
        {
            get { return s_fullArgs; }
        }

        /// <summary>
        /// Gets state type.
        /// </summary>
        public sealed override StateType Type { get { return StateType.Workbook; } }

        /// <summary>
        /// Gets a value indicating whether any data in the workbook has changed.
        /// </summary>
        public bool DataChanged { get { return _states != 0; } }

        /// <summary>
        /// Gets or sets a value indicating whether styles, e.g. font, color, fill, border, of workbook has changed.
        /// </summary>
        public bool Style { get { return HasState(ChangedParts.Style2); } set { if (value) SetState(ChangedParts.Style2); else ClearState(ChangedParts.Style2); } }

        /// <summary>
        /// Gets or sets a value indicating whether styles, e.g. number format, alignment, protection, of workbook has changed.
        /// </summary>
        public bool Styles { get { return HasState(ChangedParts.Styles2); } set { if (value) SetState(ChangedParts.Styles2); else ClearState(ChangedParts.Styles2); } }

        /// <summary>
        /// Gets or sets a value indicating whether the document properties of workbook have been changed.
        /// </summary>
        public bool DocumentProperties { get { return HasState(ChangedParts.DocumentProperties2); } set { if (value) SetState(ChangedParts.DocumentProperties2); else ClearState(ChangedParts.DocumentProperties2); } }

        /// <summary>
        /// Gets or sets a value indicating whether the settings of workbook have been changed.
        /// </summary>
        public bool Settings { get { return HasState(ChangedParts.Settings2); } set { if (value) SetState(ChangedParts.Settings2); else ClearState(ChangedParts.Settings2); } }

        /// <summary>
        /// Gets or sets a value indicating whether the theme colors of workbook have been changed.
        /// </summary>
        public bool ThemeColors { get { return HasState(ChangedParts.ThemeColors2); } set { if (value) SetState(ChangedParts.ThemeColors2); else ClearState(ChangedParts.ThemeColors2); } }

        /// <summary>
        /// Gets or sets a value indicating whether the theme fonts of workbook have been changed.
        /// </summary>
        public bool ThemeFonts { get { return HasState(ChangedParts.ThemeFonts2); } set { if (value) SetState(ChangedParts.ThemeFonts2); else ClearState(ChangedParts.ThemeFonts2); } }

        private void SetState(ChangedParts s)
        {
            this._states |= s;
        }

        private void ClearState(ChangedParts s)
        {
            this._states &= ~s;
        }

        private bool HasState(ChangedParts s)
        {
            return (this._states & s) != 0;
        }

        [Flags]
        private enum ChangedParts
        {
            ThemeColors2 = 0x1,
            ThemeFonts2 = 0x2,
            Style2 = 0x4,
            Styles2 = 0x8,
            DocumentProperties2 = 0x10,
            Settings2 = 0x20,
            /// <summary>
            /// The union of all six bits above, 0x3F. A new part must be added here too, or the
            /// full-update args will not report it.
            /// </summary>
            All = 0x3F
        }
    }
}
