/*
 * Holds the state of one worksheet and implements the owner and provider interfaces that its
 * shapes, sort settings and other parts call back into. The state covers cell values keyed by row
 * and column, comments, merged regions, column blocks, default sizes, tables, validation,
 * conditional formats, filtering and sorting. InsertCells and DeleteCells build a
 * CellShiftOperation over the cells beside the target region. They wrap the shift in paired
 * conditional-format snapshot and shift begin/end calls, then report the change through an entry
 * of the static ChangeInfo table. GetCell, GetRegion and GetRegions all parse through one helper
 * and differ only in which result they prefer. GetCellConditionalFormat merges every matching
 * condition for a cell into one format, reusing a per-thread list between calls.
 */
namespace Infragistics.Documents.Excel
{
    using Infragistics.Documents.Core;
    using Infragistics.Documents.Excel.ConditionalFormatting;
    using Infragistics.Documents.Excel.Filtering;
    using Infragistics.Documents.Excel.FormulaUtilities;
    using Infragistics.Documents.Excel.Serialization;
    using Infragistics.Documents.Excel.Sorting;
    using Infragistics.Documents.Excel.Sparklines;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Globalization;
    using System.Security;
    using System.Text;

    public partial class Worksheet : Sheet,
        IWorksheetShapeOwner, ISheetProvider, Infragistics.Documents.Excel.Sorting.ISortSettingsOwner,
        IWorkbookProvider, IWorksheetProvider, ISheetBackground
    {
        #region Constants

        /// <summary>
        /// Each ID below indexes into _ChangeInfos; DeleteCells and InsertCells read their entries
        /// through DeleteCellsID and InsertCellsID.
        /// </summary>
        private const int DefaultColumnWidthID = (int)0;
        private const int DefaultRowHeightID = (int)1;
        private const int DefaultRowHiddenID = (int)2;
        private const int DeleteCellCommentsID = (int)3;
        private const int DeleteCellsID = (int)4;
        private const int HideColumnsID = (int)5;
        private const int HideRowsID = (int)6;
        private const int ImageBackgroundID = (int)7;
        private const int InsertCellsID = (int)8;
        private const int UnhideColumnsID = (int)9;
        private const int UnhideRowsID = (int)10;
        private const int ValidationInputMessagePositionID = (int)11;
        private const int SharedFormulaGroupRemovedID = (int)12;
        private const int SharedFormulasShiftID = (int)13;
        private const int ResizeColumnsID = (int)14;
        private const int ResizeRowsID = (int)15;
        private const int ResizeInfoID = (int)16;
        private const int DisableRowResizeNotificationsID = (int)17;
        private const int DisableColumnResizeNotificationsID = (int)18;

        /// <summary>
        /// Built once for the type by CreateChangeInfos and read only through the ID constants
        /// above.
        /// </summary>
        private  static readonly ChangeInfo[] _ChangeInfos = CreateChangeInfos();

        /// <summary>
        /// One more than the highest ID above (18), so it is the next unused ID value.
        /// </summary>
        private const int NextID = (int)19;

        #endregion Constants

        #region Fields

        #region Private Fields

        /// <summary>
        /// Kept sorted by WorksheetRegion.HorizontalSorter, because AddCachedRegion binary-searches
        /// it and inserts at the complement of the search result. Holding weak references means the
        /// list itself does not keep the regions alive.
        /// </summary>
        private List<WeakReference> cachedRegions = new List<WeakReference>();

        // SIMPLE STORAGE FIELDS
        private Dictionary<WorksheetCellAddress, WorksheetMergedCellsRegion> cellOwnedAssociatedMergedCellsRegions;
        private Dictionary<WorksheetCellAddress, WorksheetCellComment> cellOwnedComments;
        /// <summary>
        /// Keyed by the row object together with the column index, so a value is found by its row
        /// instance rather than by row number.
        /// </summary>
        private Dictionary<ValueTuple<WorksheetRow, short>, object> cellValues;
        /// <summary>
        /// The constructor adds a default block starting at column 0 before any width is set.
        /// </summary>
        private List<WorksheetColumnBlock> columnBlocks = new List<WorksheetColumnBlock>();
        internal bool hasExplicitlyLoadedDefaultColumnWidth = false;
        private WorksheetColumnCollection columns;
        private bool shouldSaveDefaultColumnWidths256th = true;
        /// <summary>
        /// Held in the integer unit produced by ConvertToCharacter256thsIntHorizontal;
        /// GetDefaultColumnWidth converts back out of that unit.
        /// </summary>
        private int defaultColumnWidth;

        /// <summary>
        /// Records the value, units and alignment flag exactly as passed to the latest
        /// SetDefaultColumnWidth call, before conversion or rounding to 8 pixels.
        /// </summary>
        private SetColumnWidthInfo _lastSetDefaultColumnWidthInfo = null;

        private int measuredRowHeight;
        private int measuredRowHeight_DefaultFontVersion;
        /// <summary>
        /// Starts at -1 in the constructor.
        /// </summary>
        private int defaultRowHeight;
        private bool defaultRowHidden;
        private WorksheetDisplayOptions displayOptions;

        private WorksheetCellFormatData defaultColumnFormat;

        private ExcelImage imageBackground;

        private WorksheetMergedCellsRegionCollection mergedCells;
        private WorksheetDataTableCollection dataTables;
        private PrintOptions printOptions;
        private readonly WorksheetRowCollection rows;

        private object _legacyDrawingHFInfo;

        private List<PivotTableInfo> _pivotTables;
        private List<BinaryData> _slicers;

        private WorksheetShapeCollection shapes;
        private BiffSheetType biffType;

        private bool showExpansionIndicatorBelowGroup;

        private bool _defaultRowHasThickBottom;
        private bool _defaultRowHasThickTop;
        private DataValidationRuleCollection dataValidationRules;

        private KeyValuePair<WorksheetCellAddress, WorksheetCellComment>[] _pendingCellComments;

        private KeyValuePair<WorksheetCellAddress, WorksheetCellComment>[] _undoneCommentsDeletions;

        private bool _isInShiftOperation;

        internal WorksheetRegionAddress? _pendingZoomToSelectionRegion;

        private WorksheetHyperlinkCollection _hyperlinks;
        private List<WorksheetCell> _visitedHyperlinkCells;

        private WorksheetTableCollection tables;

        private List<CellShiftOperation> cellShiftHistory;
        
        private readonly WorksheetProtection _protection;

        private PointF? _validationInputMessagePosition;

        private List<WorksheetCell> _cellsWithInvalidValueCircles;

        /// <summary>
        /// Maps a shared formula group key to the region that group covers.
        /// </summary>
        private readonly Dictionary<object, WorksheetRegionAddress> _sharedFormulaRegionsBySharedGroupKey;

        private bool _bypassFormulaVerification;


        #region Filtering

        #region Fields

        private WorksheetFilterSettings _filterSettings;

        #endregion Fields

        #endregion Filtering

        #region Sorting

        private WorksheetSortSettings _sortSettings;

        #endregion Sorting

        #region Shapes Region Lookup Table

        /// <summary>
        /// Indexed by each shape's top-left and bottom-right cells; the IWorksheetShapeOwner
        /// callbacks below keep it matched to the shapes' current bounds.
        /// </summary>
        internal readonly RegionLookupTable<WorksheetShape> ShapesRegionLookupTable;

        #endregion // Shapes Region Lookup Table

        #region Conditional Formats

        private Infragistics.Documents.Excel.ConditionalFormatting.ConditionalFormatCollection _conditionalFormats;

        #endregion Conditional Formats


        #region SparklineGroup

        private Infragistics.Documents.Excel.Sparklines.SparklineGroupCollection _sparklineGroups;

        #endregion SparklineGroup



        #region Static/Thread Fields

        /// <summary>
        /// Per-thread scratch list for GetCellConditionalFormat. Each thread gets its own copy, so
        /// concurrent calls on different threads never share it.
        /// </summary>
        [ThreadStatic]
        private static List<ConditionBase> _tempSharedConditions;
        #endregion Thread Fields

        #endregion Private Fields

        #region Unpublished

        #region Resizing

        #region Fields

        private bool _disableColumnResizeNotifications;
        private bool _disableRowResizeNotifications;
        private WorksheetResizeInfo _resizeInfo;

        #endregion Fields

        #endregion Resizing

        #region Searching

        #region Static/Thread Fields

        /// <summary>
        /// Per-thread work list; like the conditional-format buffer, each thread sees its own
        /// instance.
        /// </summary>
        [ThreadStatic]
        private static List<Tuple<Worksheet, WorksheetRegionAddress, string>> _tempRegionAddressWorkList;
        #endregion Thread Fields

        #endregion Searching

        #endregion Unpublished

        #endregion Fields

        #region Constructor

        internal Worksheet(string name, Workbook workbook, ushort sheetId)
            : base(name, workbook, sheetId)
        {
            this._filterSettings = new WorksheetFilterSettings(this, false);

            // The lambda reads this._sortSettings when it runs, not when it is created, so it can
            // refer to the object that this same statement assigns. Items are checked against the
            // settings' current Region and SortType.
            this._sortSettings = new WorksheetSortSettings(this, item => item.ValidateInRegion(this._sortSettings.Region, this._sortSettings.SortType));

            // The default row height begins at -1.
            this.defaultRowHeight = -1;

            // A default column block starting at column 0 is created before the default width is
            // applied on the next line.
            this.AddDefaultColumnBlock(0);

            // Initial default width is 8 characters without padding, rounded up to a multiple of 8
            // pixels. No undo unit is made because createUndo is false.
            this.SetDefaultColumnWidth(8, WorksheetColumnWidthUnit.CharacterPaddingExcluded, true, false);

            this._protection = new WorksheetProtection(this);

            this._sharedFormulaRegionsBySharedGroupKey = new Dictionary<object, WorksheetRegionAddress>();

            this.ShapesRegionLookupTable = new RegionLookupTable<WorksheetShape>(this);

            this.rows = new WorksheetRowCollection(this);


            this._sparklineGroups = new SparklineGroupCollection(this);
        }

        #endregion Constructor

        #region Base Class Overrides

        #region OnSortSettingsModified

        void ISortSettingsOwner.OnSortSettingsModified()
        {
            // Any change to the sort settings makes them apply their sort conditions again.
            this._sortSettings.ReapplySortConditions();
        }

        #endregion // OnSortSettingsModified

        #region SortSettings

        CultureInfo ISortSettingsOwner.Culture
        {
            get { return this.Culture; }
        }

        WorksheetRegion ISortSettingsOwner.SortRegion
        {
            get { return this._sortSettings.Region; }
        }

        #endregion SortSettings

        #region Workbook

        Worksheet IWorksheetProvider.Worksheet { get { return this; } }

        #endregion Workbook

        #endregion Base Class Overrides

        #region IWorksheetShapeOwner Members


        #region AreChildrenTopMost

        /// <summary>
        /// Shapes owned directly by the worksheet always report themselves as top-most.
        /// </summary>
        bool IWorksheetShapeOwner.AreChildrenTopMost { get { return true; } }

        #endregion // AreChildrenTopMost

        #region OnChildShapeBoundsChanged

        void IWorksheetShapeOwner.OnChildShapeBoundsChanged(WorksheetShape childShape, WorksheetCellAddress oldTopLeftCell, WorksheetCellAddress oldBottomRightCell, bool isNotifyOnly)
        {
            // We need to update the shape's location in the lookup table if any of the cells it spans
            // over have changed.
            WorksheetCellAddress newTopLeftCell = childShape.TopLeftCornerCellInternal;
            WorksheetCellAddress newBottomRightCell = childShape.BottomRightCornerCellInternal;

            // The lookup table is keyed by corner cells, so it only needs updating when either
            // corner cell has changed. Removal must use the old corners, since those are the keys
            // the shape was stored under. Re-adding then uses the new corners.
            if (oldTopLeftCell != newTopLeftCell || oldBottomRightCell != newBottomRightCell)
            {
                this.ShapesRegionLookupTable.Remove(
                    oldTopLeftCell.ColumnIndex, oldTopLeftCell.RowIndex,
                    oldBottomRightCell.ColumnIndex, oldBottomRightCell.RowIndex,
                    childShape);
                this.ShapesRegionLookupTable.Add(
                    newTopLeftCell.ColumnIndex, newTopLeftCell.RowIndex,
                    newBottomRightCell.ColumnIndex, newBottomRightCell.RowIndex,
                    childShape);
            }
        }

        #endregion // OnChildShapeBoundsChanged

        #region OnShapeAdded

        void IWorksheetShapeOwner.OnShapeAdded(WorksheetShape shape)
        {
            // Add the added shape to the lookup table by its bounds.
            WorksheetCellAddress topLeft = shape.TopLeftCornerCellInternal;
            WorksheetCellAddress bottomRight = shape.BottomRightCornerCellInternal;

            // The shape is stored under its current corner cells, which are the same keys
            // OnShapeRemoved later uses to remove it.
            this.ShapesRegionLookupTable.Add(topLeft.ColumnIndex, topLeft.RowIndex, bottomRight.ColumnIndex, bottomRight.RowIndex, shape);
        }

        #endregion // OnShapeAdded

        #region OnShapeRemoved

        void IWorksheetShapeOwner.OnShapeRemoved(WorksheetShape shape)
        {
            // Remove the removed shape from the lookup table
            WorksheetCellAddress topLeft = shape.TopLeftCornerCellInternal;
            WorksheetCellAddress bottomRight = shape.BottomRightCornerCellInternal;

            // Removal uses the shape's current corners. These match the stored keys because
            // OnChildShapeBoundsChanged re-keys the shape whenever its corners move.
            this.ShapesRegionLookupTable.Remove(topLeft.ColumnIndex, topLeft.RowIndex, bottomRight.ColumnIndex, bottomRight.RowIndex, shape);
        }

        #endregion // OnShapeRemoved

        #endregion

        #region ISheetProvider Members

        Sheet ISheetProvider.Sheet { get { return this; } }

        #endregion

        #region ISheetBackground

        ExcelImage ISheetBackground.SheetBackground
        {
            get { return this.imageBackground; }
            // Getter and setter work on the background image field directly, with no undo or
            // change notification.
            set { imageBackground = value; }
        }
        #endregion ISheetBackground

        #region Methods

        #region Public Methods

        #region Protect

        public void Protect(string password,
            bool? allowDeletingColumns = null, bool? allowDeletingRows = null, bool? allowEditObjects = null,
            bool? allowEditScenarios = null, bool? allowFiltering = null, bool? allowFormattingCells = null,
            bool? allowFormattingColumns = null, bool? allowFormattingRows = null, bool? allowInsertingColumns = null,
            bool? allowInsertingHyperlinks = null, bool? allowInsertingRows = null, bool? allowSorting = null,
            bool? allowUsingPivotTables = null)
        {
            // Passes the plain-text password and each nullable permission flag through unchanged
            // to the protection object.
            this.Protection.Protect(password,
                allowDeletingColumns, allowDeletingRows, allowEditObjects,
                allowEditScenarios, allowFiltering, allowFormattingCells,
                allowFormattingColumns, allowFormattingRows, allowInsertingColumns,
                allowInsertingHyperlinks, allowInsertingRows, allowSorting,
                allowUsingPivotTables);
        }

        public void Protect(SecureString password,
            bool? allowDeletingColumns = null, bool? allowDeletingRows = null, bool? allowEditObjects = null,
            bool? allowEditScenarios = null, bool? allowFiltering = null, bool? allowFormattingCells = null,
            bool? allowFormattingColumns = null, bool? allowFormattingRows = null, bool? allowInsertingColumns = null,
            bool? allowInsertingHyperlinks = null, bool? allowInsertingRows = null, bool? allowSorting = null,
            bool? allowUsingPivotTables = null)
        {
            // Same as the string overload, but forwards the SecureString password.
            this.Protection.Protect(password,
                allowDeletingColumns, allowDeletingRows, allowEditObjects,
                allowEditScenarios, allowFiltering, allowFormattingCells,
                allowFormattingColumns, allowFormattingRows, allowInsertingColumns,
                allowInsertingHyperlinks, allowInsertingRows, allowSorting,
                allowUsingPivotTables);
        }

        public void Protect(
            bool? allowDeletingColumns = null, bool? allowDeletingRows = null, bool? allowEditObjects = null,
            bool? allowEditScenarios = null, bool? allowFiltering = null, bool? allowFormattingCells = null,
            bool? allowFormattingColumns = null, bool? allowFormattingRows = null, bool? allowInsertingColumns = null,
            bool? allowInsertingHyperlinks = null, bool? allowInsertingRows = null, bool? allowSorting = null,
            bool? allowUsingPivotTables = null)
        {
            // A typed null local selects the string overload of Protection.Protect. A bare null
            // literal would be ambiguous between the string and SecureString overloads.
            string noPassword = null;
            this.Protection.Protect(noPassword,
                allowDeletingColumns, allowDeletingRows, allowEditObjects,
                allowEditScenarios, allowFiltering, allowFormattingCells,
                allowFormattingColumns, allowFormattingRows, allowInsertingColumns,
                allowInsertingHyperlinks, allowInsertingRows, allowSorting,
                allowUsingPivotTables);
        }

        #endregion // Protect

        #region ClearConditionalFormattingData


        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Obsolete - Use the Worksheet.ConditionalFormats.Clear() method instead")]
        public void ClearConditionalFormattingData()
        {
            // Kept only as a hidden, obsolete alias for clearing the conditional format
            // collection.
            this.ConditionalFormats.Clear();
        }

        #endregion ClearConditionalFormattingData

        #region DeleteCells

        public void DeleteCells(WorksheetRegion region, bool shiftCellsLeft)
        {
            // A null region fails here, before its Address is read.
            if (region == null)
                throw new ArgumentNullException("region");

            this.DeleteCells(region.Address, shiftCellsLeft);
        }

        public void DeleteCells(string address, bool shiftCellsLeft)
        {
            // Null or empty text, or text that GetRegion cannot resolve to a region, ends in
            // ArgumentException. GetRegion may also throw on its own for references that are not
            // cells or regions.
            WorksheetRegion addressRegion = string.IsNullOrEmpty(address) ? null : this.GetRegion(address);
            if (addressRegion == null)
                throw new ArgumentException("address");

            this.DeleteCells(addressRegion.Address, shiftCellsLeft);
        }

        internal void DeleteCells(WorksheetRegionAddress address, bool shiftCellsLeft)
        {
            this.DeleteCells(address, shiftCellsLeft, null);
        }

        /// <summary>
        /// Core delete. The cells after the removed block are shifted back over it, within the
        /// block's rows or columns, and undo and change notification are handled around the shift.
        /// A non-null undoContext only sets a flag on the operation wrapper.
        /// </summary>
        private void DeleteCells(
            WorksheetRegionAddress address, bool shiftCellsLeft, CellInsertDeleteChangeContext? undoContext)
        {
            ChangeInfo changeInfo = Worksheet._ChangeInfos[Worksheet.DeleteCellsID];

            CellInsertDeleteChangeContext context = new CellInsertDeleteChangeContext(
                this, address, shiftCellsLeft);

            InsertRemoveOperationWrapper operation = new InsertRemoveOperationWrapper(
                changeInfo, context, false, undoContext != null);

            // Begins a conditional-format region snapshot that must be ended after the shift; it
            // is closed by SnapshotRegionEnd below.
            this.ConditionalFormats.SnapshotRegionBegin(true);

            CellShiftOperation shiftOperation;
            if (shiftCellsLeft)
            {
                // Horizontal case: within the deleted rows, every column from just past the block
                // to the last column of the format moves left by the block width. For example,
                // deleting C2:D5 (columns 2–3, width 2) moves columns 4 onward in rows 1–4 two
                // places left.
                shiftOperation = new CellShiftOperation(
                    this, CellShiftType.Horizontal, null, address.FirstRowIndex, address.LastRowIndex,
                    (short)(address.LastColumnIndex + 1),
                    (short)(Workbook.GetMaxColumnCount(this.CurrentFormat) - 1), -(address.Width), false);
            }
            else
            {
                // Vertical case: within the deleted columns, every row from just below the block
                // to the last row of the format moves up by the block height.
                shiftOperation = new CellShiftOperation(
                    this, CellShiftType.Vertical, null,
                    address.LastRowIndex + 1,
                    Workbook.GetMaxRowCount(this.CurrentFormat) - 1,
                    address.FirstColumnIndex, address.LastColumnIndex, -(address.Height), false);
            }

            // Paired with OnOperationWithShiftEnd after the row collection has processed the shift
            // result; the calls in between must stay between this pair.
            this.OnOperationWithShiftBegin(true);

            WorksheetCellShiftResult result = this.ShiftCells(shiftOperation,
                CellShiftInitializeFormatType.FromStationaryCellsAdjacentToInsertRegion,
                operation,
                true,
                CellFormatValueChangedOptions.DefaultBehavior);

            // The rows collection is updated from the shift result before the shift operation is
            // ended.
            this.Rows.ProcessCellShiftResult(result.Result);

            this.OnOperationWithShiftEnd();

            this.ProcessShiftOperationFinalCleanup();

            this.ConditionalFormats.SnapshotRegionEnd();

            // The change is always reported as processed. OnAfterChange runs only when the
            // wrapper's begin step returned a value.
            changeInfo.OnChangeProcessed(context, null, address.ToString());
            if (operation.BeginReturnValue != null)
                changeInfo.OnAfterChange(this.Workbook, operation.BeginReturnValue);

            // After a delete, cells that are no longer connected are removed from the
            // invalid-value circle list and the visited hyperlink list; InsertCells skips these
            // two steps.
            this.RemoveDisconnectedCellsWithInvalidCircles();

            this.RemoveDisconnectedVisitedHyperlinks();
        }

        #endregion DeleteCells

        #region GetCell

        public WorksheetCell GetCell(string address)
        {
            return this.GetCell(address, this.CellReferenceMode, null);
        }

        public WorksheetCell GetCell(string address, CellReferenceMode cellReferenceMode)
        {
            return this.GetCell(address, cellReferenceMode, null);
        }

        public WorksheetCell GetCell(string address, WorksheetCell originCell)
        {
            return this.GetCell(address, this.CellReferenceMode, originCell);
        }

        /// <summary>
        /// Prefers a single cell result. If the address names regions instead, it returns the
        /// top-left cell of the first region, so "B2:C4" yields B2. Text that resolves to something
        /// other than a cell or region throws. Otherwise the result is null.
        /// </summary>
        public WorksheetCell GetCell(string address, CellReferenceMode cellReferenceMode, WorksheetCell originCell)
        {
            WorksheetRegion[] regions;
            WorksheetCell cell;
            bool isNonCellOrRegionReference;
            this.GetCellOrRegionHelper(address, cellReferenceMode, originCell, out cell, out regions, out isNonCellOrRegionReference);

            if (cell != null)
                return cell;

            if (regions != null && regions.Length > 0)
            {
                WorksheetRegion region = regions[0];
                return region.TopRow.Cells[region.FirstColumnInternal];
            }

            if (isNonCellOrRegionReference)
                throw new ArgumentException(Utilities.GetString("LE_ArgumentException_InvalidCellAddress"), "address");

            return null;
        }

        /// <summary>
        /// Returns the cell conditional format.
        /// </summary>
        public CellConditionalFormat GetCellConditionalFormat(int rowIndex, int columnIndex)
        {
            return this.GetCellConditionalFormat(rowIndex, (short)columnIndex, false);
        }

        /// <summary>
        /// Walks the conditions that apply to the cell in the order GetFormatsForCell returns them
        /// and merges every match into a single result. Earlier matches win for data bars, icons
        /// and explicit format values. It returns null when no condition applies and
        /// NoConditonalFormatting when some apply but none match.
        /// </summary>
        internal CellConditionalFormat GetCellConditionalFormat(int rowIndex, short columnIndex, bool formatStringOnly)
        {
            Utilities.VerifyRowIndex(this, rowIndex, "rowIndex");
            Utilities.VerifyColumnIndex(this, columnIndex, "columnIndex");

            // Don't bother doing any work if we are evaluating just for format strings and there are no rules with
            // format strings.
            if (formatStringOnly && !ConditionalFormats.HasFormatsWithFormatStrings(rowIndex, columnIndex))
                return null;

            // Takes the thread's scratch list and clears the static slot. A nested call on the
            // same thread then allocates its own list instead of sharing this one. The finally
            // block hands the list back once it is cleared.
            List<ConditionBase> sharedConditions = _tempSharedConditions;
            _tempSharedConditions = null;
            if (sharedConditions == null)
                sharedConditions = new List<ConditionBase>();

            this.ConditionalFormats.GetFormatsForCell(sharedConditions, rowIndex, columnIndex);
            try
            {
                if (sharedConditions == null || sharedConditions.Count == 0)
                    return null;

                int sharedConditionsCount = sharedConditions.Count;

                // The row may be null; the cell value is then treated as null.
                WorksheetRow row = this.Rows.GetItem(rowIndex, false);

                object cellValue = row != null ? row.GetCellValueInternal(columnIndex) : null;

                // Merge all condition matches into one object
                WorksheetCellFormatData cellFormatMatch = null;
                CellDataBarInfo dataBarMatch = null;
                CellIconInfo iconMatch = null;

                FormulaUtilities.CalcEngine.RefBase cellRefForMatchEval = null;

                bool anyMatches = false;

                for (int i = 0; i < sharedConditionsCount; i++)
                {
                    ConditionBase sharedCondition = sharedConditions[i];

                    // The temporary cell reference is built at most once per call, and only when
                    // some condition needs one.
                    if (cellRefForMatchEval == null && (sharedCondition.RequiresCellReference || sharedCondition.RequiresWorksheetRow))
                    {
                        // Only allow null cell values into rules that can evaulate on blank cells.
                        if (row == null && !sharedCondition.CanMatchOnBlanks)
                            continue;

                        if (sharedCondition.RequiresCellReference)
                            cellRefForMatchEval = new FormulaUtilities.CalcEngine.TempCellCalcReference(true, this, new WorksheetCellAddress(rowIndex, columnIndex));
                    }

                    ConditionMatchResult formatValuesFromMatch = sharedCondition.MeetsCriteria(cellValue, rowIndex, columnIndex, cellRefForMatchEval);
                    if (formatValuesFromMatch.Matches)
                    {
                        // Only the first match that yields a data bar or an icon contributes it;
                        // later ones are ignored.
                        if (dataBarMatch == null && formatValuesFromMatch.DatabarInfo != null)
                            dataBarMatch = formatValuesFromMatch.DatabarInfo;

                        if (iconMatch == null && formatValuesFromMatch.IconInfo != null)
                            iconMatch = formatValuesFromMatch.IconInfo;

                        // Every match that returns a color sets the fill again, so the last such
                        // match decides the solid fill.
                        if (formatValuesFromMatch.Color != null)
                        {
                            // If we don't have a cell format match yet, create one
                            if (cellFormatMatch == null)
                                cellFormatMatch = this.Workbook.CreateNewWorksheetCellFormatInternal(WorksheetCellFormatType.CellFormat);

                            cellFormatMatch.Fill = CellFill.CreateSolidFill(formatValuesFromMatch.Color);
                        }

                        // If this match requires a format, check if there were any attributes from the formula we still need and set it
                        anyMatches = true;
                        ConditionalFormatBase conditionBase = sharedCondition as ConditionalFormatBase;
                        if (conditionBase != null)
                        {
                            // We'll check to see if we had a previous match before merging in the current format
                            bool haveMatch = cellFormatMatch != null;

                            if (cellFormatMatch == null)
                                cellFormatMatch = this.Workbook.CreateNewWorksheetCellFormatInternal(WorksheetCellFormatType.CellFormat);

                            WorksheetCellFormatData formatFromConditionBase = conditionBase.CellFormatData;

                            // Visits each format value flag by doubling from Alignment until
                            // _EndValue is reached.
                            for (CellFormatValue cfv = CellFormatValue.Alignment; cfv != CellFormatValue._EndValue; cfv = (CellFormatValue)((int)cfv << 1))
                            {
                                if (haveMatch == false || WorksheetCellFormatData.IsValueDefault(cfv, cellFormatMatch.GetValue(cfv)))
                                {
                                    // If we still don't have one and the attribute in the format for this match is explicity set, use that 
                                    // setting for the attibute.
                                    object attributeValueFromCurrentMatch = formatFromConditionBase.GetValue(cfv);
                                    if (WorksheetCellFormatData.IsValueDefault(cfv, attributeValueFromCurrentMatch) == false)
                                        cellFormatMatch.SetValue(cfv, attributeValueFromCurrentMatch);
                                }
                            }
                        }

                        // A matching rule with StopIfTrue ends the walk, so no later rule can add
                        // to the result.
                        if (sharedCondition.StopIfTrue)
                        {
                            break;
                        }
                    }
                }

                // anyMatches is set by any match, even one that added no format, data bar or icon,
                // so the result object can hold only nulls.
                if (anyMatches)
                    return new CellConditionalFormat(cellFormatMatch, dataBarMatch, iconMatch);
                else
                    return CellConditionalFormat.NoConditonalFormatting;
            }
            finally
            {
                // The list must be cleared before it is stored back so the next call on this
                // thread starts empty.
                sharedConditions.Clear();
                _tempSharedConditions = sharedConditions;
            }
        }


        #endregion

        #region GetDefaultColumnWidth

        public double GetDefaultColumnWidth(WorksheetColumnWidthUnit units)
        {
            // Converts from the stored integer width; a NaN result from the conversion is reported
            // as 0.
            double result = this.ConvertFromCharacter256thsIntHorizontal(this.DefaultColumnWidth, units, true);

            if (double.IsNaN(result))
                return 0;

            return result;
        }

        #endregion GetDefaultColumnWidth

        #region GetRegion

        public WorksheetRegion GetRegion(string address)
        {
            return this.GetRegion(address, this.CellReferenceMode, null);
        }

        public WorksheetRegion GetRegion(string address, CellReferenceMode cellReferenceMode)
        {
            return this.GetRegion(address, cellReferenceMode, null);
        }

        public WorksheetRegion GetRegion(string address, WorksheetCell originCell)
        {
            return this.GetRegion(address, this.CellReferenceMode, originCell);
        }

        /// <summary>
        /// Prefers the first parsed region. A single-cell result becomes a one-cell region taken
        /// from the region cache. Other valid references that are not cells or regions throw, and
        /// anything else returns null.
        /// </summary>
        public WorksheetRegion GetRegion(string address, CellReferenceMode cellReferenceMode, WorksheetCell originCell)
        {
            WorksheetRegion[] regions;
            WorksheetCell cell;
            bool isNonCellOrRegionReference;
            this.GetCellOrRegionHelper(address, cellReferenceMode, originCell, out cell, out regions, out isNonCellOrRegionReference);

            if (regions != null && regions.Length > 0)
                return regions[0];

            if (cell != null)
                return this.GetCachedRegion(cell.RowIndex, cell.ColumnIndexInternal, cell.RowIndex, cell.ColumnIndexInternal);

            if (isNonCellOrRegionReference)
                throw new ArgumentException(Utilities.GetString("LE_ArgumentException_InvalidRegionAddress"), "address");

            return null;
        }

        public WorksheetRegion[] GetRegions(string address)
        {
            return this.GetRegions(address, this.CellReferenceMode, null);
        }

        public WorksheetRegion[] GetRegions(string address, CellReferenceMode cellReferenceMode)
        {
            return this.GetRegions(address, cellReferenceMode, null);
        }

        public WorksheetRegion[] GetRegions(string address, WorksheetCell originCell)
        {
            return this.GetRegions(address, this.CellReferenceMode, originCell);
        }

        /// <summary>
        /// Returns the parsed region array as-is whenever it is non-null, even when it is empty. A
        /// single cell becomes a one-element array holding a cached one-cell region.
        /// </summary>
        public WorksheetRegion[] GetRegions(string address, CellReferenceMode cellReferenceMode, WorksheetCell originCell)
        {
            WorksheetRegion[] regions;
            WorksheetCell cell;
            bool isNonCellOrRegionReference;
            this.GetCellOrRegionHelper(address, cellReferenceMode, originCell, out cell, out regions, out isNonCellOrRegionReference);

            if (regions != null)
                return regions;

            if (cell != null)
                return new WorksheetRegion[] { this.GetCachedRegion(cell.RowIndex, cell.ColumnIndexInternal, cell.RowIndex, cell.ColumnIndexInternal) };

            if (isNonCellOrRegionReference)
                throw new ArgumentException(Utilities.GetString("LE_ArgumentException_InvalidRegionAddress"), "address");

            return null;
        }

        #endregion

        #region InsertCells

        public void InsertCells(WorksheetRegion region, bool shiftCellsRight)
        {
            if (region == null)
                throw new ArgumentNullException("region");

            this.InsertCells(region.Address, shiftCellsRight);
        }

        public void InsertCells(string address, bool shiftCellsRight)
        {
            WorksheetRegion addressRegion = string.IsNullOrEmpty(address) ? null : this.GetRegion(address);
            if (addressRegion == null)
                throw new ArgumentException("address");

            this.InsertCells(addressRegion.Address, shiftCellsRight);
        }

        internal void InsertCells(WorksheetRegionAddress address, bool shiftCellsRight)
        {
            this.InsertCells(address, shiftCellsRight, null);
        }

        /// <summary>
        /// Core insert. It mirrors DeleteCells but shifts cells starting at the block itself
        /// forward by its size, so the block becomes empty space. It does not run the
        /// disconnected-cell cleanup that deletion does.
        /// </summary>
        private void InsertCells(
            WorksheetRegionAddress address, bool shiftCellsRight, CellInsertDeleteChangeContext? undoContext)
        {
            ChangeInfo changeInfo = Worksheet._ChangeInfos[Worksheet.InsertCellsID];

            CellInsertDeleteChangeContext context = new CellInsertDeleteChangeContext(
                this, address, shiftCellsRight);

            InsertRemoveOperationWrapper operation = new InsertRemoveOperationWrapper(
                changeInfo, context, true, undoContext != null);

            this.ConditionalFormats.SnapshotRegionBegin(true);

            CellShiftOperation shiftOperation;
            if (shiftCellsRight)
            {
                // With N columns in the format, columns from the block start up to N-1-width move
                // right by width. For a width of 2, the last moved column is N-3, which lands on
                // N-1, the final column; cells beyond it are not part of the shift.
                shiftOperation = new CellShiftOperation(
                    this, CellShiftType.Horizontal, null, address.FirstRowIndex, address.LastRowIndex,
                    address.FirstColumnIndex,
                    (short)(Workbook.GetMaxColumnCount(this.CurrentFormat) - (1 + address.Width)), address.Width, false);
            }
            else
            {
                // Same bound applied to rows: rows from the block start up to maxRows-1-height
                // move down by height, within the block's columns.
                shiftOperation = new CellShiftOperation(
                    this, CellShiftType.Vertical, null, address.FirstRowIndex,
                    Workbook.GetMaxRowCount(this.CurrentFormat) - (1 + address.Height),
                    address.FirstColumnIndex, address.LastColumnIndex, address.Height, false);
            }

            this.OnOperationWithShiftBegin(true);

            WorksheetCellShiftResult result = this.ShiftCells(shiftOperation,
                CellShiftInitializeFormatType.FromStationaryCellsAdjacentToInsertRegion,
                operation,
                true,
                CellFormatValueChangedOptions.DefaultBehavior);

            this.Rows.ProcessCellShiftResult(result.Result);

            this.OnOperationWithShiftEnd();

            this.ProcessShiftOperationFinalCleanup();

            this.ConditionalFormats.SnapshotRegionEnd();

            changeInfo.OnChangeProcessed(context, null, address.ToString());
            if (operation.BeginReturnValue != null)
                changeInfo.OnAfterChange(this.Workbook, operation.BeginReturnValue);
        }

        #endregion InsertCells

        #region HideColumns

        public void HideColumns(int? startIndex = null, int? count = null)
        {
            // Third argument false selects columns and fourth true selects hiding; null start and
            // count are passed through unchanged.
            this.HideUnhideItemsCore(startIndex, count, false, true);
        }

        #endregion HideColumns

        #region HideRows

        public void HideRows(int? startIndex = null, int? count = null)
        {
            // Rows, hiding.
            this.HideUnhideItemsCore(startIndex, count, true, true);
        }

        #endregion HideRows

        #region MoveToIndex

        public void MoveToIndex(int index)
        {
            // A worksheet with no workbook cannot be moved.
            if (this.Workbook == null)
            {
                throw new InvalidOperationException(Utilities.GetString("LE_InvalidOperationException_CannotMoveDisconnectedWorksheet"));
            }

            // The target index must lie within 0 to Count-1 of the workbook's worksheets.
            if (index < 0 || this.Workbook.Worksheets.Count <= index)
                throw new ArgumentOutOfRangeException("index");

            this.Workbook.Worksheets.MoveWorksheet(this.Index, index);
        }

        #endregion MoveToIndex

        #region SetDefaultColumnWidth

        public void SetDefaultColumnWidth(double value, WorksheetColumnWidthUnit units)
        {
            this.SetDefaultColumnWidth(value, units, false, true);
        }

        /// <summary>
        /// Converts the value to the stored integer unit and applies it. When alignTo8Pixels is
        /// set, it applies the width a second time rounded up to a whole multiple of 8 pixels. All
        /// of this sits inside one transactional change when createUndo is set and a workbook is
        /// attached.
        /// </summary>
        internal void SetDefaultColumnWidth(
            double value, WorksheetColumnWidthUnit units, bool alignTo8Pixels, bool createUndo)
        {
            // NaN is rejected; no other range check happens here.
            if (double.IsNaN(value))
            {
                throw new ArgumentException(
                    Utilities.GetString("LE_ArgumentException_NaNDefaultColumnWidth"), "value");
            }

            object undoUnit = null;
            // An undo unit exists only when createUndo is true and the worksheet belongs to a
            // workbook; it is ended at the bottom of this method.
            if (createUndo == true && this.Workbook != null)
                undoUnit = this.Workbook.OnTransactionalChangeBegin(this,
                    ExcelChangeAction.Worksheet, "ColumnWidth");

            this.SetDefaultColumnWidthHelper(this.ConvertToCharacter256thsIntHorizontal(value, units, true), createUndo);

            // The save flag is set only outside workbook loading; during loading its value is left
            // alone.
            if (this.Workbook != null && this.Workbook.IsLoading == false)
                this.ShouldSaveDefaultColumnWidths256th = true;

            if (alignTo8Pixels)
            {
                double defaultColumnWidthInPixels = this.GetDefaultColumnWidth(WorksheetColumnWidthUnit.Pixel);

                // Rounds up to the next multiple of 8 pixels, e.g. 70 pixels becomes ceil(70 / 8)
                // * 8 = 72. A value already on a multiple, such as 64, stays the same.
                defaultColumnWidthInPixels = Math.Ceiling(defaultColumnWidthInPixels / 8) * 8;

                this.SetDefaultColumnWidthHelper(this.ConvertToCharacter256thsIntHorizontal(defaultColumnWidthInPixels, WorksheetColumnWidthUnit.Pixel, true), createUndo);
            }

            // Stores the caller's original value and units, not the rounded one.
            this._lastSetDefaultColumnWidthInfo = new SetColumnWidthInfo(value, units, alignTo8Pixels);

            if (undoUnit != null)
                this.Workbook.OnTransactionalChangeEnd(undoUnit);
        }

        #endregion SetDefaultColumnWidth

        #region UnhideColumns

        public void UnhideColumns(int? startIndex = null, int? count = null)
        {
            // Columns, unhiding.
            this.HideUnhideItemsCore(startIndex, count, false, false);
        }

        #endregion UnhideColumns

        #region UnhideRows

        public void UnhideRows(int? startIndex = null, int? count = null)
        {
            // Rows, unhiding.
            this.HideUnhideItemsCore(startIndex, count, true, false);
        }

        #endregion UnhideRows

        #endregion Public Methods

        #region Internal Methods

        #region AddCachedRegion

        /// <summary>
        /// Binary-searches the sorted cache. A negative result is the complement of the insertion
        /// point, so the new region is inserted there as a weak reference and the order is kept.
        /// When a match is found, nothing is inserted and the match is returned through
        /// foundRegion.
        /// </summary>
        internal void AddCachedRegion(WorksheetRegion region, out WorksheetRegion foundRegion, bool allowDuplicates = false)
        {
            int index = Utilities.BinarySearch(this.cachedRegions, region,
                WorksheetRegion.HorizontalSorter.Instance, allowDuplicates, out foundRegion);

            if (index < 0)
                this.cachedRegions.Insert(~index, new WeakReference(region));
        }

        #endregion AddCachedRegion

        #region AreCellsNonTrivial

        /// <summary>
        /// Checks one row across a column range, with the shift-only exemptions turned off.
        /// </summary>
        internal bool AreCellsNonTrivial(int rowIndex, short firstColumnIndex, short lastColumnIndex)
        {
            return this.AreCellsNonTrivial(rowIndex, rowIndex, firstColumnIndex, lastColumnIndex, false);
        }

        /// <summary>
        /// Returns true as soon as any cell in the block is found to matter. A cell matters when it
        /// is referenced by a formula, overlaps a merged region, table or data table, holds data,
        /// or carries a validation rule. During a shift, the formula reference check and the
        /// validation check are skipped.
        /// </summary>
        private bool AreCellsNonTrivial(
            int firstRowIndex, int lastRowIndex, short firstColumnIndex, short lastColumnIndex,
            bool isPerformingShift)
        {
            WorksheetRegionAddress addressOfCellsToCheck = new WorksheetRegionAddress(firstRowIndex, lastRowIndex, firstColumnIndex, lastColumnIndex);

            Workbook workbook = this.Workbook;
            if (workbook != null)
            {
                // The calc network is verified before IsReferenced is queried for each cell.
                workbook.CalcEngine.VerifyCalcNetwork();

                foreach (WorksheetRow row in this.Rows.GetItemsInRange(firstRowIndex, lastRowIndex))
                {
                    if (row != null)
                    {
                        for (short column = firstColumnIndex; column <= lastColumnIndex; column++)
                        {
                            FormulaUtilities.CalcEngine.CellCalcReference cellCalcReference = row.TryGetCellCalcReference(column, false);
                            if (cellCalcReference != null)
                            {
                                if (!isPerformingShift && workbook.CalcEngine.IsReferenced(cellCalcReference))
                                    return true;
                            }
                        }
                    }
                }
            }

            if (this.HasMergedCellRegions)
            {
                for (int i = 0; i < this.MergedCellsRegions.Count; i++)
                {
                    WorksheetMergedCellsRegion regionToCheck = this.MergedCellsRegions[i];

                    // Two ranges overlap when each one starts at or before the other ends on both
                    // axes. For example, rows 3–5 against a merged region on rows 5–8 overlap
                    // because 5 <= 5 and 3 <= 8.
                    if (regionToCheck.FirstRow <= lastRowIndex &&
                        firstRowIndex <= regionToCheck.LastRow &&
                        firstColumnIndex <= regionToCheck.LastColumnInternal &&
                        regionToCheck.FirstColumnInternal <= lastColumnIndex)
                    {
                        return true;
                    }
                }
            }

            // Check the tables
            for (int i = 0; i < this.Tables.Count; i++)
            {
                WorksheetTable tableToCheck = this.Tables[i];
                WorksheetRegionAddress tableAddress = tableToCheck.WholeTableAddress;

                if (tableAddress.FirstRowIndex <= lastRowIndex &&
                    firstRowIndex <= tableAddress.LastRowIndex &&
                    firstColumnIndex <= tableAddress.LastColumnIndex &&
                    tableAddress.FirstColumnIndex <= lastColumnIndex)
                {
                    return true;
                }
            }

            // Check the data tables
            for (int i = 0; i < this.DataTables.Count; i++)
            {
                WorksheetDataTable dataTableToCheck = this.DataTables[i];

                WorksheetRegion dataTableCellsRegion = dataTableToCheck.CellsInTable;
                // Data tables whose cell region is null or detached from a worksheet are not
                // counted.
                if (dataTableCellsRegion != null &&
                    dataTableCellsRegion.Worksheet != null &&
                    dataTableCellsRegion.FirstRow <= lastRowIndex &&
                    firstRowIndex <= dataTableCellsRegion.LastRow &&
                    firstColumnIndex <= dataTableCellsRegion.LastColumnInternal &&
                    dataTableCellsRegion.FirstColumnInternal <= lastColumnIndex)
                {
                    return true;
                }
            }

            if (this.IsDataPresentInRow(firstRowIndex, lastRowIndex, firstColumnIndex, lastColumnIndex))
                return true;

            if (!isPerformingShift && this.HasDataValidationRules && this.DataValidationRules.Contains(addressOfCellsToCheck))
                return true;

            return false;
        }

        #endregion AreCellsNonTrivial

        #region AddPivotTable

        internal void AddPivotTable(PivotTableInfo pivotTable)
        {
            // The pivot table list is created on first use, so it stays null on sheets that have
            // no pivot tables.
            if (this._pivotTables == null)
                this._pivotTables = new List<PivotTableInfo>();

            this._pivotTables.Add(pivotTable);
        }

        #endregion AddPivotTable

        #endregion Internal Methods

        #endregion Methods
    }
}
