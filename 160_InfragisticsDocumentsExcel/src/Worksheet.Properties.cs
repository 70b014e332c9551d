using System;
using System.Collections.Generic;
using System.Drawing;
using Infragistics.Documents.Core;
using Infragistics.Documents.Excel.Serialization;
using Infragistics.Documents.Excel.Filtering;
using Infragistics.Documents.Excel.Sorting;
using Infragistics.Documents.Excel.ConditionalFormatting;
using Infragistics.Documents.Excel.Sparklines;

namespace Infragistics.Documents.Excel
{
    /// <summary>
    /// Represents a worksheet that is a main place for storing and working with data.
    /// </summary>
    /// <remarks>
    /// <p class="body">The worksheet represents a grid of cells, columns and rows that can be accessed in a programmatic way and manipulated to load data for analysis and process it.</p>
    /// </remarks>
    public partial class Worksheet : Sheet, IWorksheetShapeOwner, ISheetProvider, ISortSettingsOwner, IWorkbookProvider, IWorksheetProvider, ISheetBackground
    {
        #region Nested Types

        /// <summary>
        /// Key for counting each distinct font name and height once while measuring the default row
        /// height.
        /// </summary>
        private struct FontNameHeightPair
        {
            #region Fields

            public readonly int Height;
            public readonly string Name;

            #endregion Fields

            #region Constructors

            public FontNameHeightPair(string name, int height)
            {
                this.Name = name;
                this.Height = height;
            }

            #endregion Constructors

            #region Methods

            public override bool Equals(object obj)
            {
                if (!(obj is FontNameHeightPair))
                    return false;

                FontNameHeightPair other = (FontNameHeightPair)obj;
                return this.Name == other.Name && this.Height == other.Height;
            }

            public override int GetHashCode()
            {
                // Assumes Name is not null; a null font name would throw here when the pair is
                // used as a dictionary key.
                return this.Name.GetHashCode() ^ this.Height.GetHashCode();
            }

            #endregion Methods
        }

        private class SetColumnWidthInfo
        {
            #region Fields

            public readonly bool AlignTo8Pixels;
            public readonly double Value;
            public readonly WorksheetColumnWidthUnit Units;

            #endregion Fields

            #region Constructors

            public SetColumnWidthInfo(double value, WorksheetColumnWidthUnit units, bool alignTo8Pixels)
            {
                this.Value = value;
                this.Units = units;
                this.AlignTo8Pixels = alignTo8Pixels;
            }

            #endregion Constructors
        }

        private class ShiftRegionHelper
        {
            #region Fields

            private CellShiftOperation _shiftOperation;

            #endregion Fields

            #region Constructors

            public ShiftRegionHelper(CellShiftOperation shiftOperation)
            {
                _shiftOperation = shiftOperation;
            }

            #endregion Constructors

            #region Methods

            public void RegionCallback(WorksheetRegion region, out bool modified)
            {
                ShiftAddressResult shiftResult = region.ShiftRegion(_shiftOperation, true);
                modified = shiftResult.DidShift;
            }

            #endregion Methods
        }

        /// <summary>
        /// Stands in as a shift override that shifts nothing: count zero, index -1, no rows or
        /// columns; it only triggers the change record's before-change step and keeps its return
        /// value.
        /// </summary>
        private class InsertRemoveOperationWrapper : ICellShiftOperationOverride
        {
            #region Fields

            internal readonly ChangeInfo ChangeInfo;
            internal readonly CellInsertDeleteChangeContext Context;
            private object _beginReturnValue;
            internal readonly bool IsInsert;
            internal readonly bool IsUndo;

            #endregion Fields

            #region Constructors

            internal InsertRemoveOperationWrapper(ChangeInfo changeInfo, CellInsertDeleteChangeContext context, bool isInsert, bool isUndo)
            {
                this.IsInsert = isInsert;
                this.IsUndo = isUndo;
                this.ChangeInfo = changeInfo;
                this.Context = context;
                _beginReturnValue = null;
            }

            #endregion Constructors

            #region Properties

            internal object BeginReturnValue
            {
                get
                {
                    return _beginReturnValue;
                }
            }

            int ICellShiftOperationOverride.Count
            {
                get
                {
                    return 0;
                }
            }

            int ICellShiftOperationOverride.Index
            {
                get
                {
                    return -1;
                }
            }

            bool ICellShiftOperationOverride.ShiftsColumns
            {
                get
                {
                    return false;
                }
            }

            bool ICellShiftOperationOverride.ShiftsRows
            {
                get
                {
                    return false;
                }
            }

            bool ICellShiftOperationOverride.IsRemoveOperation
            {
                get
                {
                    return !this.IsInsert;
                }
            }

            bool ICellShiftOperationOverride.IsUndoOperation
            {
                get
                {
                    return this.IsUndo;
                }
            }

            bool ICellShiftOperationOverride.PerformsShift
            {
                get
                {
                    return false;
                }
            }

            public Worksheet Worksheet
            {
                get
                {
                    return (Worksheet)this.Context.Sheet;
                }
            }

            #endregion Properties

            #region Methods

            void ICellShiftOperationOverride.OnBeforeShift(CellShiftOperation shiftOperation)
            {
                // The returned value is kept in BeginReturnValue for the caller to pass on when
                // the change completes.
                _beginReturnValue = this.ChangeInfo.OnBeforeChange(this.Context.Workbook, this.Context.Sheet, null);
            }

            bool ICellShiftOperationOverride.PerformShift(CellShiftOperation shiftOperation)
            {
                return false;
            }

            #endregion Methods
        }

        private struct CellCommentDeleteChangeContext : IChangeInfoContext
        {
            #region Fields

            internal readonly Worksheet _worksheet;
            internal readonly KeyValuePair<WorksheetCellAddress, WorksheetCellComment>[] _deletedComments;

            #endregion Fields

            #region Constructors

            /// <summary>
            /// The list is copied to an array so later changes to the caller's list do not alter
            /// what undo restores.
            /// </summary>
            internal CellCommentDeleteChangeContext(Worksheet worksheet, List<KeyValuePair<WorksheetCellAddress, WorksheetCellComment>> deletedComments)
            {
                _worksheet = worksheet;
                _deletedComments = deletedComments.ToArray();
            }

            #endregion Constructors

            #region Properties

            public Workbook Workbook
            {
                get
                {
                    return _worksheet.Workbook;
                }
            }

            public Sheet Sheet
            {
                get
                {
                    return _worksheet;
                }
            }

            public object Source
            {
                get
                {
                    return _worksheet;
                }
            }

            #endregion Properties
        }

        private struct CellInsertDeleteChangeContext : IChangeInfoContext
        {
            #region Fields

            internal readonly Worksheet _worksheet;
            internal readonly WorksheetRegionAddress Address;
            internal readonly bool ShiftCellsHorizontally;

            #endregion Fields

            #region Constructors

            internal CellInsertDeleteChangeContext(Worksheet worksheet, WorksheetRegionAddress address, bool shiftCellsHorizontally)
            {
                _worksheet = worksheet;
                this.Address = address;
                this.ShiftCellsHorizontally = shiftCellsHorizontally;
            }

            #endregion Constructors

            #region Properties

            public Workbook Workbook
            {
                get
                {
                    return _worksheet.Workbook;
                }
            }

            public Sheet Sheet
            {
                get
                {
                    return _worksheet;
                }
            }

            public object Source
            {
                get
                {
                    return _worksheet;
                }
            }

            #endregion Properties
        }

        private partial struct HideUnhideChangeContext : IChangeInfoContext, IWorksheetRegionAddressContext, IWorksheetElementResizeContext
        {
            #region Fields

            private readonly List<IndexRange> _changedRanges;
            private readonly int _firstIndex;
            private readonly bool _flippedDefaultRowHidden;
            private readonly bool _isRows;
            private readonly int _lastIndex;

            private WorksheetResizeInfo _resizeInfo;

            private readonly Worksheet _worksheet;

            #endregion Fields

            #region Constructors

            public HideUnhideChangeContext(Worksheet worksheet, int firstIndex, int lastIndex, bool flippedDefaultRowHidden, bool isRows, List<IndexRange> changedRanges, WorksheetResizeInfo resizeInfo)
            {
                _worksheet = worksheet;
                _firstIndex = firstIndex;
                _lastIndex = lastIndex;
                _flippedDefaultRowHidden = flippedDefaultRowHidden;
                _changedRanges = changedRanges;
                _resizeInfo = resizeInfo;
                _isRows = isRows;
            }

            #endregion Constructors

            #region Methods

            public string GetAddress()
            {
                return this.GetAddressImpl().ToString();
            }

            /// <summary>
            /// A row range spans every column and a column range spans every row, so the address
            /// covers whole rows or columns.
            /// </summary>
            private WorksheetRegionAddress GetAddressImpl()
            {
                if (_isRows)
                {
                    // Column bounds are cast to short, which WorksheetRegionAddress takes for
                    // columns.
                    return new WorksheetRegionAddress(_firstIndex, _lastIndex, (short)0, (short)(_worksheet.Columns.MaxCount - 1));
                }
                else
                {
                    return new WorksheetRegionAddress(0, _worksheet.rows.MaxCount - 1, (short)_firstIndex, (short)_lastIndex);
                }
            }

            #endregion Methods
        }

        #endregion Nested Types

        #region Methods

        /// <summary>
        /// Undoing a delete inserts cells back at the same region with the same shift direction,
        /// passing the context so the insert is tied to this change.
        /// </summary>
        static void UndoCellDelete(CellInsertDeleteChangeContext context, string oldAddress)
        {
            WorksheetRegionAddress oldRegion = context.Address;
            context._worksheet.InsertCells(oldRegion, context.ShiftCellsHorizontally, context);
        }

        /// <summary>
        /// Undoing a hide runs the matching unhide change, and undoing an unhide runs the matching
        /// hide.
        /// </summary>
        static void UndoHideColumns(HideUnhideChangeContext context, string oldAddress)
        {
            context.Undo(_ChangeInfos[9], isHiding: false);
        }

        static void UndoHideRows(HideUnhideChangeContext context, string oldAddress)
        {
            context.Undo(_ChangeInfos[UnhideRowsID], isHiding: false);
        }

        static void UndoUnhideColumns(HideUnhideChangeContext context, string oldAddress)
        {
            context.Undo(_ChangeInfos[5], isHiding: true);
        }

        static void UndoUnhideRows(HideUnhideChangeContext context, string oldAddress)
        {
            context.Undo(_ChangeInfos[6], isHiding: true);
        }

        /// <summary>
        /// Clears the sheet reference on text in every shape, descending into groups recursively so
        /// nested shapes are included.
        /// </summary>
        static void UnrootStringsInShapes(IWorksheetShapeOwner owner)
        {
            foreach (WorksheetShape shape in owner.Shapes)
            {
                WorksheetShapeWithText shapeWithText = shape as WorksheetShapeWithText;
                if (shapeWithText != null && shapeWithText.Text != null)
                    shapeWithText.Text.SetSheet(null);

                WorksheetShapeGroupBase group = shape as WorksheetShapeGroupBase;
                if (group != null)
                    UnrootStringsInShapes(group);
            }
        }

        #endregion Methods

        #region Worksheet Public Properties

        /// <summary>
        /// Collection of <b>WorksheetColumn</b> objects.
        /// </summary>
        /// <remarks>
        /// <p class="body">The <b>WorksheetColumn</b> type represents a worksheet column that provides access to the column settings and properties like width, format, visibility, etc.</p>
        /// <p class="body">This collection is the entry point to all columns in the worksheet.</p>
        /// </remarks>
        public WorksheetColumnCollection Columns
        {
            get
            {
                if (this.columns == null)
                {
                    this.columns = new WorksheetColumnCollection(this);
                }
                return this.columns;
            }
        }

        #region ConditionalFormatting

        /// <summary>
        /// Collection of <b>ConditionalFormat</b> objects that are used to define a custom formatting for given cell ranges according to specific conditions.
        /// </summary>
        /// <value>
        /// Read-only. Returns a <see cref="ConditionalFormatCollection"/> object that represents the collection of conditional formats.
        /// </value>
        public ConditionalFormatCollection ConditionalFormats
        {
            get
            {
                if (_conditionalFormats == null)
                    _conditionalFormats = new ConditionalFormatCollection(this);

                return _conditionalFormats;
            }
        }

        #endregion //ConditionalFormatting

        /// <summary>
        /// Gets the <see cref="WorksheetDataTableCollection"/> object used to manage the data tables in this worksheet.
        /// </summary>
        public WorksheetDataTableCollection DataTables
        {
            get
            {
                if (this.dataTables == null)
                    this.dataTables = new WorksheetDataTableCollection(this);

                return this.dataTables;
            }
        }

        internal bool HasDataTables
        {
            get { return this.dataTables != null && this.dataTables.Count > 0; }
        }

        /// <summary>
        /// Collection of <b>DataValidationRule</b> objects.
        /// </summary>
        /// <remarks>
        /// <p class="body">The <b>DataValidationRule</b> type represents a validation rule that is applied for each cell from the cells range containing this rule. </p>
        /// <p class="body">The collection provides methods for adding and removing rules.</p>
        /// </remarks>
        public DataValidationRuleCollection DataValidationRules
        {
            get
            {
                if (this.dataValidationRules == null)
                    this.dataValidationRules = new DataValidationRuleCollection(this);

                return this.dataValidationRules;
            }
        }

        internal bool HasDataValidationRules
        {
            get { return this.dataValidationRules != null && this.dataValidationRules.Count > 0; }
        }

        /// <summary>
        /// Gets or sets the column width that is applied to each worksheet column that does not have an individual width.
        /// </summary>
        /// <value>
        /// Read-write. Returns or sets an integer value that represents the default width for columns that don't have individual settings.
        /// </value>
        /// <remarks>
        /// <p class="body">The value is in 256ths of the width of the zero character and is limited to the range 0 through 65535.</p>
        /// </remarks>
        /// <seealso cref="WorksheetColumn.Width"/>
        public int DefaultColumnWidth
        {
            get
            {
                return defaultColumnWidth;
            }
            set
            {
                SetDefaultColumnWidthHelper(value, createUndo: true);
            }
        }

        private void SetDefaultColumnWidthHelper(int value, bool createUndo)
        {
            // Out-of-range widths are clamped to 0 through 65535 rather than rejected, unlike
            // DefaultRowHeight, which throws.
            if (value < 0)
                value = 0;
            if (65535 < value)
                value = 65535;

            // The comparison uses the clamped value, so setting a value above 65535 when the width
            // is already 65535 does nothing.
            if (this.DefaultColumnWidth != value)
            {
                WorksheetElementResizeContext context = null;

                if (this.DoesNeedElementResizeNotification(isRowResize: false))
                {
                    List<WorksheetElementResizeState> changeRanges =
                        WorksheetElementResizeContext.GetChangeRangesForMultiColumnsWidthChange(
                        this, 0, this.Columns.MaxCount - 1);

                    context = WorksheetElementResizeContext.CreateForMultiItemExtentChange(
                        this, changeRanges, isRowResize: false, newExtent: this.defaultColumnWidth);
                }

                object undoHandle = null;
                if (createUndo)
                {
                    undoHandle = this.OnTransactionalChangeBegin(ExcelChangeAction.Worksheet, "DefaultColumnWidth");
                    SetResizeInfo(new WorksheetResizeInfo(), true);
                }

                // Column notifications are suppressed only when a resize context exists, and
                // re-enabled only after that context closes, so the two calls always pair.
                if (context != null)
                    SetDisableColumnResizeNotifications(true, createUndo);

                this.SetDefaultColumnWidthImpl(value, createUndo);

                if (context != null)
                {
                    context.Close();
                    SetDisableColumnResizeNotifications(false, createUndo);
                }

                // With undo, change notification comes from the transaction end; without it,
                // PropertyChanged is raised directly so listeners are still informed.
                if (createUndo)
                {
                    SetResizeInfo(null, true);
                    this.OnTransactionalChangeEnd(undoHandle);
                }
                else
                {
                    this.RaisePropertyChanged("DefaultColumnWidth");
                }
            }
        }

        private void SetDefaultColumnWidthImpl(int value, bool useUndo)
        {
            if (useUndo)
            {
                // On the undo path the change record applies the value, so the field is not
                // written directly here.
                _ChangeInfos[0].UpdateProperty(_changeInfoContext, value);
            }
            else
            {
                this.defaultColumnWidth = value;
                // The last width setting is recorded in character 256ths without 8-pixel
                // alignment, matching the unit this property uses.
                _lastSetDefaultColumnWidthInfo = new SetColumnWidthInfo(value, WorksheetColumnWidthUnit.Character256th, alignTo8Pixels: false);
            }
        }

        /// <summary>
        /// Gets or sets the default height of rows in the worksheet. The height shall be specified in twips.
        /// </summary>
        /// <value>
        /// Read-write. Returns or sets an integer value representing the row height.
        /// </value>
        /// <exception cref="ArgumentOutOfRangeException">The value is less than -1 or greater than 8192.</exception>
        /// <remarks>
        /// <p class="body">The value must be in the range -1 through 8192 (twips). A negative value means the height is measured from the default font.</p>
        /// </remarks>
        /// <seealso cref="WorksheetRow.Height"/>
        public int DefaultRowHeight
        {
            get
            {
                // Any negative stored value reads as the measured height, so callers never see -1;
                // HasCustomDefaultRowHeight tells an explicit value apart from automatic.
                if (this.defaultRowHeight < 0)
                {
                    // A negative value means automatic, which we will calculate here
                    return this.MeasuredRowHeight;
                }

                return this.defaultRowHeight;
            }
            set
            {
                if (this.defaultRowHeight != value)
                {
                    // The range check runs only when the value differs, so assigning the current
                    // value never throws even if it is out of range.
                    if (value < -1 || 8192 < value)
                        throw Utilities.CreateArgumentOutOfRangeException("value", value, Utilities.GetString("LE_ArgumentOutOfRangeException_DefaultRowHeight"));

                    WorksheetElementResizeContext elementDimensionChangeContext = null;

                    if (this.DoesNeedElementResizeNotification(isRowResize: true))
                    {
                        List<WorksheetElementResizeState> changeRanges =
                            WorksheetElementResizeContext.GetChangeRangesForMultiRowsHeightChange(
                            this, 0, this.Rows.MaxCount - 1, null);

                        // The resize context is built before the value changes so it captures the
                        // existing extents of all rows; Close afterwards applies the difference to
                        // shapes and comments.
                        elementDimensionChangeContext = WorksheetElementResizeContext.CreateForMultiItemExtentChange(
                            this, changeRanges, isRowResize: true, newExtent: this.defaultRowHeight);
                    }

                    // Both the resize info and the notification flag go through undo-aware setters
                    // inside the transaction, so undo restores them in order alongside the default
                    // height.
                    object undoHandle = this.OnTransactionalChangeBegin(ExcelChangeAction.Worksheet, "DefaultRowHeight");
                    SetResizeInfo(new WorksheetResizeInfo(), true);

                    // Per-row resize notifications are turned off while rows are updated, because
                    // the multi-row context already covers every row and shapes would otherwise be
                    // adjusted twice.
                    if (elementDimensionChangeContext != null)
                        SetDisableRowResizeNotifications(true, true);

                    // We need to keep track of the old value since rows which use the old default height have to be changed as well.
                    int oldValue = this.defaultRowHeight;
                    this.SetDefaultRowHeightImpl(value, true);

                    // Rows whose height is automatic (negative) or equal to the old default follow
                    // the default and take the new value; rows with an explicit custom height keep
                    // it and only drop their cached resolved height.
                    foreach (WorksheetRow row in this.Rows)
                    {
                        if (row.Height < 0 || row.Height == oldValue)
                            row.Height = value;
                        else
                            row.ResetResolvedRowHeight(recurse: false);
                    }

                    if (elementDimensionChangeContext != null)
                    {
                        // Close must run before notifications are turned back on, so that the
                        // context's own adjustment is not repeated by per-row notifications.
                        elementDimensionChangeContext.Close();
                        SetDisableRowResizeNotifications(false, true);
                    }

                    SetResizeInfo(null, true);
                    this.OnTransactionalChangeEnd(undoHandle);
                }
            }
        }

        private void SetDefaultRowHeightImpl(int value, bool useUndo)
        {
            if (useUndo)
            {
                _ChangeInfos[1].UpdateProperty(_changeInfoContext, value);
            }
            else
            {
                // Rows are told about the new default so cached heights derived from it are
                // recalculated.
                this.defaultRowHeight = value;
                this.Rows.OnDefaultRowHeightChanged();
            }
        }

        internal bool HasCustomDefaultRowHeight
        {
            get { return 0 <= this.defaultRowHeight; }
        }

        /// <summary>
        /// Gets a <see cref="WorksheetDisplayOptions"/> that contains the display settings applied to this worksheet.
        /// </summary>
        /// <value>
        /// Read-only. Returns a <see cref="WorksheetDisplayOptions"/> object that represents the collection of display settings applied to this worksheet.
        /// </value>
        public WorksheetDisplayOptions DisplayOptions
        {
            get
            {
                if (this.displayOptions == null)
                {
                    this.displayOptions = new WorksheetDisplayOptions(this, true);
                }
                return this.displayOptions;
            }
        }

        /// <summary>
        /// Gets an object that provides functionality to configure the filtering settings on this worksheet.
        /// </summary>
        /// <value>Gets a <see cref="WorksheetFilterSettings"/> object containing the filter settings for this worksheet.</value>
        /// <remarks>
        /// <p class="body">See <see cref="WorksheetFilterSettings"/> for information on the filters that can be applied to a worksheet.</p>
        /// </remarks>
        public WorksheetFilterSettings FilterSettings
        {
            get { return _filterSettings; }
        }

        /// <summary>
        /// Gets a collection of object that specifies the properties of hyperlinks in this worksheet.
        /// </summary>
        public WorksheetHyperlinkCollection Hyperlinks
        {
            get
            {
                if (_hyperlinks == null)
                    _hyperlinks = new WorksheetHyperlinkCollection(this);

                return _hyperlinks;
            }
        }

        internal bool HasHyperlinks
        {
            get { return _hyperlinks != null && _hyperlinks.Count != 0; }
        }

        /// <summary>
        /// Gets or sets the worksheet background image.
        /// </summary>
        /// <remarks>
        /// <p class="body">
        /// Gets or sets the background image used for the worksheet. Setting this property to null will remove the background image.
        /// </p>
        /// </remarks>
        public Bitmap ImageBackground
        {
            get { return Utilities.InternalBitmapToPublicBitmap(this.imageBackground); }
            set
            {
                // The comparison is against the public form of the stored image, so assigning the
                // same instance records no change.
                if (value != Utilities.InternalBitmapToPublicBitmap(this.imageBackground))
                    _ChangeInfos[7].UpdateProperty(_changeInfoContext, value);
            }
        }

        /// <summary>
        /// Setting the image through here drops the preferred format, so a replaced image is not
        /// saved in the old image's format.
        /// </summary>
        private void SetImageBackgroundImpl(Bitmap value)
        {
            this.imageBackground = Utilities.InternalBitmapFromPublicBitmap(value);

            // When a user sets the ImageBackground property, we shouldn't preserve the old 
            // format of the image.
            this.PreferredImageBackgroundFormat = null;
        }

        /// <summary>
        /// Gets the index associated with the Worksheet in its Workbook.
        /// </summary>
        public int Index
        {
            get
            {
                // If the worksheet is orphaned, just return -1.
                if (this.Workbook == null)
                    return -1;

                return this.Workbook.Worksheets.IndexOf(this);
            }
        }

        #endregion Worksheet Public Properties

        #region IWorksheetShapeOwner Members

        /// <summary>
        /// Gets the collection of shapes owned by this <see cref="IWorksheetShapeOwner"/>.
        /// </summary>
        public WorksheetShapeCollection Shapes
        {
            get
            {
                if (this.shapes == null)
                    this.shapes = new WorksheetShapeCollection(this);

                return this.shapes;
            }
        }

        WorksheetShapeCollection IWorksheetShapeOwner.Shapes
        {
            get { return this.Shapes; }
        }

        #endregion

        #region Worksheet Public Read/Write Properties

        /// <summary>
        /// Gets the worksheet MergedCellsRegions collection.
        /// </summary>
        /// <value>
        /// Read-only. Returns a <see cref="WorksheetMergedCellsRegionCollection"/> object representing the collection of merged cell regions.
        /// </value>
        /// <remarks>
        /// <p class="body">A merged worksheet cells region is one that contains merged cells. This type represents a
        /// collection of <see cref="WorksheetMergedCellsRegion"/> objects for the worksheet.</p>
        /// </remarks>
        public WorksheetMergedCellsRegionCollection MergedCellsRegions
        {
            get
            {
                if (this.mergedCells == null)
                {
                    this.mergedCells = new WorksheetMergedCellsRegionCollection(this);
                }
                return this.mergedCells;
            }
        }

        internal bool HasMergedCellRegions
        {
            get
            {
                return this.mergedCells != null && this.mergedCells.Count > 0;
            }
        }

        /// <summary>
        /// Gets the <see cref="PrintOptions"/> that specify the page setup options.
        /// </summary>
        /// <value>
        /// <p class="body">Type: <see cref="PrintOptions"/></p>
        /// <p class="body">Read-Only. Returns a <see cref="PrintOptions"/> that specify the page setup options.</p>
        /// </value>
        public PrintOptions PrintOptions
        {
            get
            {
                if (this.printOptions == null)
                {
                    this.printOptions = new PrintOptions(this, false);
                }
                return this.printOptions;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the worksheet is protected.
        /// </summary>
        /// <value>
        /// Returns or sets a Boolean that determines if the worksheet is protected. True if the Worksheet is protected. Read/Write.
        /// </value>
        /// <seealso cref="Protect(Nullable&lt;Boolean&gt;, Nullable&lt;Boolean&gt;, Nullable&lt;Boolean&gt;, Nullable&lt;Boolean&gt;, Nullable&lt;Boolean&gt;, Nullable&lt;Boolean&gt;, Nullable&lt;Boolean&gt;, Nullable&lt;Boolean&gt;, Nullable&lt;Boolean&gt;, Nullable&lt;Boolean&gt;, Nullable&lt;Boolean&gt;, Nullable&lt;Boolean&gt;, Nullable&lt;Boolean&gt;)"/>
        /// <seealso cref="Unprotect()"/>
        [Obsolete("The Protected property has been deprecated. The IsProtected property will return the current protected state. The Protect and Unprotect methods are used to change the protection state.")]
        public bool Protected
        {
            get
            {
                return this.IsProtected;
            }
            set
            {
                if (value)
                    this.Protect(null, null, null, null, null, null, null, null, null, null, null, null, null);
                else
                    this.Unprotect();
            }
        }

        /// <summary>
        /// Gets an object that specifies the worksheet protection settings.
        /// </summary>
        /// <value>
        /// Read-only. Returns a <see cref="WorksheetProtection"/> object that represents the protection settings for this worksheet.
        /// </value>
        public WorksheetProtection Protection
        {
            get { return _protection; }
        }

        /// <summary>
        /// Collection of <b>WorksheetRow</b> objects that represent individual worksheet rows.
        /// </summary>
        public WorksheetRowCollection Rows
        {
            get
            {
                return this.rows;
            }
        }

        /// <summary>
        /// Gets the settings used to specify the sort order applied to the cells in this worksheet.
        /// </summary>
        /// <value>Returns a <see cref="WorksheetSortSettings"/> object containing the sort settings for this worksheet.</value>
        public WorksheetSortSettings SortSettings
        {
            get { return _sortSettings; }
        }

        #endregion Worksheet Public Read/Write Properties

        #region Sparklines

        /// <summary>
        /// Gets the collection of defined sparkline groups in this <see cref="Worksheet"/>.
        /// </summary>
        public SparklineGroupCollection SparklineGroups
        {
            get { return _sparklineGroups; }
        }

        #endregion //Sparklines

        #region Worksheet Public Read-Only Properties

        /// <summary>
        /// Gets the worksheet tables collection.
        /// </summary>
        /// <value>
        /// Read-only. Returns a <see cref="WorksheetTableCollection"/> object representing the collection of worksheet tables.
        /// </value>
        /// <remarks>
        /// <p class="body">A table is a structured range of worksheet cells that is defined in this collection by specific <see cref="WorksheetTable"/> objects.</p>
        /// </remarks>
        public WorksheetTableCollection Tables
        {
            get
            {
                if (this.tables == null)
                {
                    this.tables = new WorksheetTableCollection(this);
                }
                return this.tables;
            }
        }

        /// <summary>
        /// Gets the type of this sheet.
        /// </summary>
        public override SheetType Type
        {
            get { return SheetType.Worksheet; }
        }

        #endregion Worksheet Public Read-Only Properties

        #region BypassFormulaVerification

        internal bool BypassFormulaVerification
        {
            get { return _bypassFormulaVerification; }
            set { _bypassFormulaVerification = value; }
        }

        #endregion // BypassFormulaVerification

        #region Worksheet Internal Properties

        internal Dictionary<WorksheetCellAddress, WorksheetMergedCellsRegion> CellOwnedAssociatedMergedCellsRegions
        {
            get
            {
                if (cellOwnedAssociatedMergedCellsRegions == null)
                    cellOwnedAssociatedMergedCellsRegions = new Dictionary<WorksheetCellAddress, WorksheetMergedCellsRegion>();

                return cellOwnedAssociatedMergedCellsRegions;
            }
        }

        internal bool HasCellOwnedAssociatedMergedCellsRegions
        {
            get { return cellOwnedAssociatedMergedCellsRegions != null && cellOwnedAssociatedMergedCellsRegions.Count > 0; }
        }

        internal List<CellShiftOperation> CellShiftHistory
        {
            get
            {
                if (this.cellShiftHistory == null)
                    this.cellShiftHistory = new List<CellShiftOperation>();

                return this.cellShiftHistory;
            }
        }

        internal int CellShiftHistoryVersion
        {
            get
            {
                if (this.cellShiftHistory == null)
                    return 0;

                // The history count serves as a version, so any recorded shift changes it; zero
                // means no shift has been recorded.
                return this.cellShiftHistory.Count;
            }
        }

        internal Dictionary<WorksheetCellAddress, WorksheetCellComment> CellOwnedComments
        {
            get
            {
                if (cellOwnedComments == null)
                    cellOwnedComments = new Dictionary<WorksheetCellAddress, WorksheetCellComment>();

                return cellOwnedComments;
            }
        }

        internal bool HasCellOwnedComments
        {
            get { return cellOwnedComments != null && cellOwnedComments.Count > 0; }
        }

        internal Dictionary<ValueTuple<WorksheetRow, short>, object> CellValues
        {
            get
            {
                if (cellValues == null)
                    cellValues = new Dictionary<ValueTuple<WorksheetRow, short>, object>();

                return cellValues;
            }
        }

        internal bool HasCellValues
        {
            get { return cellValues != null && cellValues.Count > 0; }
        }

        internal List<WorksheetCell> CellsWithInvalidValueCircles
        {
            get
            {
                if (_cellsWithInvalidValueCircles == null)
                    _cellsWithInvalidValueCircles = new List<WorksheetCell>();

                return _cellsWithInvalidValueCircles;
            }
        }

        internal List<WorksheetColumnBlock> ColumnBlocks
        {
            get { return this.columnBlocks; }
        }

        internal WorksheetCellFormatData DefaultColumnFormat
        {
            get { return this.defaultColumnFormat; }
            set { this.defaultColumnFormat = value; }
        }

        internal WorksheetCellFormatData DefaultColumnFormatResolved
        {
            get
            {
                int maxColumnsInBlock = 0;

                WorksheetCellFormatData resolvedColumnFormat = null;
                // The format of the block with the most columns wins; the less-than-or-equal
                // comparison means the later block wins a tie.
                if (this.ColumnBlocks.Count > 0)
                    resolvedColumnFormat = this.ColumnBlocks[0].CellFormat;

                for (int i = 0; i < this.ColumnBlocks.Count; i++)
                {
                    WorksheetColumnBlock columnBlock = this.ColumnBlocks[i];
                    if (maxColumnsInBlock <= columnBlock.CountOfColumns)
                    {
                        maxColumnsInBlock = columnBlock.CountOfColumns;
                        resolvedColumnFormat = columnBlock.CellFormat;
                    }
                }

                // if still resolved column format is empty use the workbook default
                if (resolvedColumnFormat == null || resolvedColumnFormat.IsEmpty)
                    resolvedColumnFormat = this.Workbook != null ?
                        this.Workbook.CellFormats.DefaultElement : null;

                return resolvedColumnFormat;
            }
        }

        internal override DisplayOptionsBase DisplayOptionsInternal
        {
            get { return this.DisplayOptions; }
        }

        internal int MeasuredRowHeight
        {
            get
            {
                // We have to recalculate this if the default font version changes. This is because the measurement is based on rendering
                // text with the default font and settings, but those could change.
                if (this.measuredRowHeight == 0 || this.measuredRowHeight_DefaultFontVersion != this.Workbook.DefaultFontVersion)
                {
                    measuredRowHeight_DefaultFontVersion = Workbook.DefaultFontVersion;

                    WorksheetCellFormatData normalStyleFormatData = this.Workbook.Styles.NormalStyle.StyleFormatInternal;
                    string defaultFontName = normalStyleFormatData.FontNameResolved;
                    int defaultFontHeight = normalStyleFormatData.FontHeightResolved;

                    // We need to use the largest font when calculating the default height.
                    double maxCellHeight = 0.0;

                    Dictionary<FontNameHeightPair, bool> lookedAtFontNameHeightPairs = new Dictionary<FontNameHeightPair, bool>();
                    Workbook workbook = this.Workbook;
                    TextMetricsProviderBase metricsProvider = workbook != null ? workbook.CachedMetricsProvider : null;

                    TextMetricsProviderBase usedMetricsProvider = metricsProvider ?? Workbook.CreateDefaultTextMetricsProvider(workbook);
                    // Only a provider created here is disposed; when the workbook's cached
                    // provider is used, the using statement receives null and disposes nothing,
                    // leaving the shared provider alive for later callers.
                    using (metricsProvider == null ? usedMetricsProvider : null)
                    {
                        // The normal style font is measured first, so with no column blocks the
                        // height comes from that font, plus any thick-border pixels.
                        lookedAtFontNameHeightPairs.Add(new FontNameHeightPair(defaultFontName, defaultFontHeight), true);
                        maxCellHeight = usedMetricsProvider.GetDefaultRowHeight(normalStyleFormatData);

                        foreach (WorksheetColumnBlock columnBlock in this.ColumnBlocks)
                        {
                            WorksheetCellFormatData metricsToCheck = columnBlock.CellFormat;

                            string blockFontName = metricsToCheck.FontNameResolved;
                            int blockFontHeight = metricsToCheck.FontHeightResolved;

                            FontNameHeightPair pair = new FontNameHeightPair(blockFontName, blockFontHeight);
                            // Column blocks often share a font, so each distinct name/height pair
                            // is measured once; the largest measured height wins, and formats
                            // differing only in other settings do not add measurements.
                            if (lookedAtFontNameHeightPairs.ContainsKey(pair))
                                continue;

                            lookedAtFontNameHeightPairs.Add(pair, true);

                            double height = usedMetricsProvider.GetDefaultRowHeight(metricsToCheck);

                            maxCellHeight = Math.Max(maxCellHeight, height);
                        }
                    }

                    // A thick top or bottom border on the default row adds one pixel each before
                    // conversion, so both together add two pixels to the tallest font height.
                    if (this.DefaultRowHasThickTop == true)
                        maxCellHeight++;

                    if (this.DefaultRowHasThickBottom == true)
                        maxCellHeight++;

                    // Measured pixels are converted to twips and capped at 8192, the same upper
                    // bound DefaultRowHeight enforces on explicit values, so an oversized default
                    // font cannot yield a height outside the accepted range.
                    this.measuredRowHeight = Math.Min((int)Workbook.ConvertPixelsToTwips(this.Workbook, maxCellHeight, true), 8192);
                }

                return this.measuredRowHeight;
            }
        }

        /// <summary>
        /// Resets the MeasuredRowHeight property so that it is
        /// recalculated according to the current default font properties
        /// </summary>
        /// <remarks>
        /// <p class="body">
        /// This internal method resets the MeasuredRowHeight so that
        /// it can be recalculated lazily next time it is accessed.
        /// </p>
        /// </remarks>
        internal void ResetMeasuredRowHeight()
        {
            this.measuredRowHeight = 0;
        }

        internal bool DefaultRowHasThickBottom
        {
            get { return _defaultRowHasThickBottom; }
            set
            {
                if (_defaultRowHasThickBottom == value)
                    return;

                _defaultRowHasThickBottom = value;
                ResetMeasuredRowHeight();
            }
        }

        internal bool DefaultRowHasThickTop
        {
            get { return _defaultRowHasThickTop; }
            set
            {
                if (_defaultRowHasThickTop == value)
                    return;

                _defaultRowHasThickTop = value;
                ResetMeasuredRowHeight();
            }
        }

        internal bool DefaultRowHidden
        {
            get { return defaultRowHidden; }
            set
            {
                if (this.DefaultRowHidden == value)
                    return;

                _ChangeInfos[2].UpdateProperty(_changeInfoContext, value);
            }
        }

        private void SetDefaultRowHidden(bool value, bool notifyShapes = true)
        {
            if (this.DefaultRowHidden == value)
                return;

            WorksheetElementResizeContext context = null;
            // notifyShapes lets callers that already handle shape adjustment skip building a
            // second context.
            if (notifyShapes && this.DoesNeedElementResizeNotification(isRowResize: true))
            {
                // The context covers every row and passes a null visibility state because rows
                // without their own setting follow the default.
                context = WorksheetElementResizeContext.CreateForMultiRowsVisibilityChange(
                    this, 0, this.rows.MaxCount - 1, newIsHidden: null, shouldResetResolvedHeight: true, existingRegion: null);
            }


            // The field must change before the height cache resets, so recomputed heights see the
            // new hidden state; the context closes last to apply the shape adjustment.
            this.defaultRowHidden = value;
            this.Rows.ResetHeightCache(onlyVisibilityChanged: true);


            if (context != null)
                context.Close();
        }

        // We don't want to reapply resizing adjustment to shapes when we have already done it.
        internal bool DisableColumnResizeNotifications
        {
            get { return this._disableColumnResizeNotifications; }
        }

        internal void SetDisableColumnResizeNotifications(bool value, bool useUndo)
        {
            if (useUndo)
            {
                _ChangeInfos[DisableColumnResizeNotificationsID].UpdateProperty<SheetChangeInfoContext, bool>(_changeInfoContext, value);
            }
            else
            {
                SetDisableColumnResizeNotificationsCore(value);
            }
        }

        private void SetDisableColumnResizeNotificationsCore(bool value)
        {
            _disableColumnResizeNotifications = value;
        }

        // We don't want to reapply resizing adjustment to shapes when we have already done it.
        internal bool DisableRowResizeNotifications
        {
            get { return _disableRowResizeNotifications; }
        }

        internal void SetDisableRowResizeNotifications(bool value, bool useUndo)
        {
            if (useUndo)
            {
                _ChangeInfos[DisableRowResizeNotificationsID].UpdateProperty<SheetChangeInfoContext, bool>(_changeInfoContext, value);
            }
            else
            {
                SetDisableRowResizeNotificationsCore(value);
            }
        }

        private void SetDisableRowResizeNotificationsCore(bool value)
        {
            _disableRowResizeNotifications = value;
        }

        internal bool DoesNeedElementResizeNotification(RowColumnBase item)
        {
            if (!DoesNeedElementResizeNotificationCore)
            {
                return false;
            }

            // Any item that is not a row is treated as a column for choosing which suppression
            // flag applies.
            bool disableResizeNotifications = item is WorksheetRow ? this._disableRowResizeNotifications : this._disableColumnResizeNotifications;
            if (disableResizeNotifications)
            {
                return false;
            }

            return true;
        }

        internal bool DoesNeedElementResizeNotification(bool isRowResize)
        {
            if (!DoesNeedElementResizeNotificationCore)
                return false;

            bool disableResizeNotifications = isRowResize ? this._disableRowResizeNotifications : this._disableColumnResizeNotifications;
            if (disableResizeNotifications)
                return false;

            return true;
        }

        private bool DoesNeedElementResizeNotificationCore
        {
            get
            {
                // During load no notifications are needed, and outside load they are needed only
                // when shapes or cell comments exist that could be moved by a resize.
                if (IsLoading)
                    return false;

                // Either shapes or cell comments make notifications necessary, since both are
                // positioned relative to rows and columns.
                return (this.shapes != null && this.shapes.Count != 0) || (this.cellOwnedComments != null && this.cellOwnedComments.Count != 0);
            }
        }

        internal bool HasSharedFormulaRegions
        {
            get { return _sharedFormulaRegionsBySharedGroupKey.Count != 0; }
        }

        internal bool HasSlicers
        {
            get { return _slicers != null && _slicers.Count != 0; }
        }

        /// <summary>
        /// Returns the width of a single indent step.
        /// </summary>
        /// <value>
        /// Read only. Returns an integer representing the width of an indent step.
        /// </value>
        internal int IndentWidth
        {
            get { return 9; }
        }

        /// <summary>
        /// Indicates if the worksheet is in a shift operation.
        /// </summary>
        internal bool IsInShiftOperation
        {
            get { return _isInShiftOperation; }
        }

        internal bool IsFilterUIVisible
        {
            get { return _filterSettings.Region != null; }
        }

        internal object LegacyDrawingHFInfo
        {
            get { return _legacyDrawingHFInfo; }
            set { _legacyDrawingHFInfo = value; }
        }

        internal override PrintOptionsBase PrintOptionsBase
        {
            get { return this.PrintOptions; }
        }

        internal Infragistics.Imaging.ImageFormat PreferredImageBackgroundFormat { get; set; }

        internal bool PreventImplicitSetCellValueChanges { get; set; }

        internal WorksheetResizeInfo ResizeInfo
        {
            get { return _resizeInfo; }
        }

        void SetResizeInfo(WorksheetResizeInfo resizeInfo, bool useUndo)
        {
            if (useUndo)
            {
                _ChangeInfos[ResizeInfoID].UpdateProperty<SheetChangeInfoContext, WorksheetResizeInfo>(_changeInfoContext, resizeInfo);
            }
            else
            {
                SetResizeInfoCore(resizeInfo);
            }
        }

        void SetResizeInfoCore(WorksheetResizeInfo value)
        {
            // The previous resize info is ended before the new one starts, so at most one is
            // active at a time; passing null only ends the current one.
            if (_resizeInfo != null)
                _resizeInfo.OnEnded();

            _resizeInfo = value;

            if (_resizeInfo != null)
                _resizeInfo.OnStarting();
        }

        internal override WorksheetShapeCollection ShapesInternal
        {
            get { return this.Shapes; }
        }

        internal override SheetProtection SheetProtection
        {
            get { return this.Protection; }
        }

        internal bool ShouldSaveDefaultColumnWidths256th
        {
            get { return shouldSaveDefaultColumnWidths256th; }
            set { shouldSaveDefaultColumnWidths256th = value; }
        }

        internal bool ShowExpansionIndicatorBelowGroup
        {
            get { return this.showExpansionIndicatorBelowGroup; }
            set { this.showExpansionIndicatorBelowGroup = value; }
        }

        /// <summary>
        /// Static, so the work list is shared by every worksheet; each entry carries its worksheet.
        /// </summary>
        internal static List<Tuple<Worksheet, WorksheetRegionAddress, string>> TempRegionAddressWorkList
        {
            get
            {
                if (_tempRegionAddressWorkList == null)
                    _tempRegionAddressWorkList = new List<Tuple<Worksheet, WorksheetRegionAddress, string>>();

                return _tempRegionAddressWorkList;
            }
        }

        /// <summary>
        /// Gets or sets the sheet biff type.
        /// </summary>
        internal Serialization.BiffSheetType BiffType
        {
            get { return biffType; }
            set { biffType = value; }
        }

        internal override int WorksheetIndex
        {
            get { return this.Index; }
        }

        internal PointF? ValidationInputMessagePosition
        {
            get { return _validationInputMessagePosition; }
            set
            {
                // object.Equals compares the nullable points by value, so equal positions record
                // no change.
                if (object.Equals(ValidationInputMessagePosition, value))
                {
                    return;
                }

                _ChangeInfos[ValidationInputMessagePositionID].UpdateField(_changeInfoContext, ref _validationInputMessagePosition, value, false);
            }
        }

        internal List<WorksheetCell> VisitedHyperlinkCells
        {
            get
            {
                if (_visitedHyperlinkCells == null)
                    _visitedHyperlinkCells = new List<WorksheetCell>();

                return _visitedHyperlinkCells;
            }
        }

        /// <summary>
        /// Gets the default zero character width.
        /// </summary>
        /// <value>Returns <b>7</b> if the sheet does not have an associated workbook, otherwise the zero character width of the workbook.</value>
        internal int ZeroCharacterWidth
        {
            // Without a workbook a zero-character width of 7 is assumed.
            get { return this.Workbook == null ? 7 : this.Workbook.ZeroCharacterWidth; }
        }

        #endregion Worksheet Internal Properties
    }
}
