/*
 * Models one worksheet and the objects hung on it. It resolves its owning workbook, creates most
 * sub-objects lazily on first read, and applies or clears auto filters. Most lazily built members
 * (page setup, the two axes, cell stores, tables, pivots, slicer context) are made on first access
 * and then reused, and many of them read Workbook2 when they are built, so the sheet must already
 * be attached to its workbook. Filter calls first look for a table holding the area and otherwise
 * use the sheet-level filter in NamedRanges. The show/hide spans the filter returns are written to
 * ColumnAxis, and then the affected rectangle is reported through CalculationOptions. Naming,
 * sheet order and unique link names are kept consistent with the workbook's sheet collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Excel.AutoIo.Styles;
using GrapeCity.Documents.Excel.Core.Table;
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Resources;

namespace GrapeCity.Documents.Excel
{
    internal partial class Worksheet3 :
            TreeNode,
            Worksheet4,
            IWorksheet2,
            IFormulaContext,
            DrawingContext,
            IShapeInfo,
            CalcContext3
    {
        /// <summary>
        /// Decides how Workbook2 is found: only CellKind.Cell reads the inherited tree parent, and
        /// every other kind walks up through the Parent sheet link.
        /// </summary>
        private CellKind cellKind;
        private Worksheet5 sheetModel;
        private CellFormulas layout;
        private AxisLayout conditionalFormats;
        private AxisLayout columnOutline;
        private IPageSetup2 cellStore;
        private IWorksheetRange calculator;
        private IFormatConditions2 cellStore2;
        private DataValidationCollection dataService;
        private ISheetTables tableManager;
        private IAutoFilterOperations autoFilterState;
        private IHyperlinkCollection charts;
        private ICommentCollection printSettings;
        private INoteCollection drawingContext;
        private IShapeContainer layoutInfo;
        private IPivotTable2 calcEngine;
        private IDrawingSession drawingCollection;
        private IStyleCollection2 resolver;
        private ISparklineCollection filters;
        private IPivotCache2 autoFilter;
        private IOutlineHolder formulaContext;
        private AutoFilter PendingEdit;
        private RangeFactory cache;
        private ShapeCollection2 shapes;
        private ShapeCollection2 backgroundPictures;
        private ICellSelection rangeNames;
        private CellStoreSet<object> objectRefs;
        private CellStoreSet<object> formulaCells;
        private CellStoreSet<ColumnSpec> cellTypes;
        private CellStoreSet<StyleOverride> cellBorders;
        private CellStoreSet<int> cellIndices;
        private IBreakLayout cellFormats;
        private CellStoreSet<ElementStyle> cellFormulas;
        private CellStoreSet<IPointProperty> cellComments;
        private CellStoreSet<string> cellStrings;
        private CellStoreSet<TextStyleSettings> cellExtras;
        private CellStoreSet<bool> cellFlags;
        private PictureState outlineColumn;
        private SheetOptions rangeIndex;
        private SheetViewList sheetViews;
        private ProtectionOptions printOptions;
        private FilterCriteriaSet headerFooter;
        private const int MaxIndex = 65536;
        private int cachedRow;
        private int cachedColumn;
        private int cachedCount;
        private DrawingPartHolder cellCache;
        private const double DefaultRowHeight2 = 15d;
        private const double CharWidthFactor = 1.3;
        private const double CharWidthFactor2 = 1.4;
        private HashSet<string> reservedNames;
        internal RunList<string> namedValues;
        private object boxedValue;
        private object dataSource;
        private TemplateSourceBase dataAdapter;
        private SheetViewOptionsList exportState;
        public string identifier;
        private string caption;
        private Worksheet3 parentSheet;
        private Worksheet3 childSheet;
        private Worksheet3 linkedSheet;
        private int? firstRowIndex;
        private int? lastRowIndex;
        private int? cachedRow2;
        private int? maxColumnIndex;
        private string codeName;
        private string sheetId;
        private string externalName;
        private string relationId;
        private string partPath;
        private string tabColor;
        private int? defaultRowLevel;
        private int? defaultColumnLevel;
        private int? rowLevelLimit;
        private int? columnLevelLimit;
        private bool? summaryFlag;
        private int? optionalIndex;
        private string displayName;
        private string codeName2;
        private int zoomScale;
        private string themeName;
        private RenderMode viewState;
        private string comment;
        private string protectionKey;
        private string passwordHash;
        private bool rowsHidden;
        private bool isDirty;
        private bool headingsShown;
        private bool isDirty2;
        private RuleBinding cellsLayer;
        private RelationCollection graphics;
        private NameList styles;
        public ShapeInfo BackgroundPicture;
        private HashSet<string> hiddenNames;
        private HashSet<string> selectedNames;
        private object ResizeMode;
        private int version;
        private bool dirty;
        private string alias;
        private string description;

        public string Name2
        {
            get { return this.caption; }
            set { this.caption = value; }
        }

        public CellKind Cells
        {
            get { return cellKind; }
        }

        /// <summary>
        /// The setter does nothing when the same sheet is assigned again. A new non-null sheet gets
        /// this sheet as its Parent. Assigning null or another sheet does not reset the Parent of
        /// the sheet linked before.
        /// </summary>
        public Worksheet3 PreviousSheet
        {
            get { return this.parentSheet; }
            set
            {
                if (this.parentSheet != value)
                {
                    this.parentSheet = value;
                    if (this.parentSheet != null)
                    {
                        this.parentSheet.Parent = this;
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same rules as PreviousSheet: assigning a sheet makes this sheet its Parent,
        /// and the sheet it replaces keeps its old Parent.
        /// </summary>
        public Worksheet3 NextSheet
        {
            get { return this.childSheet; }
            set
            {
                if (this.childSheet != value)
                {
                    this.childSheet = value;
                    if (this.childSheet != null)
                    {
                        this.childSheet.Parent = this;
                    }
                }
            }
        }

        /// <summary>
        /// Hides the inherited tree Parent and keeps its own link in linkedSheet. Workbook2 follows
        /// this link for sheets whose kind is not Cell, while Cell sheets use base.Parent.
        /// </summary>
        public new Worksheet3 Parent
        {
            get { return this.linkedSheet; }
            set
            {
                if (this.linkedSheet != value)
                {
                    this.linkedSheet = value;
                }
            }
        }

        /// <summary>
        /// Stores the value as given, null included. IWorksheet2.RowLimit reads and writes through
        /// this property.
        /// </summary>
        public int? MaxRowCount
        {
            get { return this.firstRowIndex; }
            set { this.firstRowIndex = value; }
        }

        /// <summary>
        /// Stores the value as given, null included. IWorksheet2.ColumnLimit forwards here.
        /// </summary>
        public int? MaxColumnCount
        {
            get { return this.lastRowIndex; }
            set { this.lastRowIndex = value; }
        }

        int? IWorksheet2.RowLimit
        {
            get { return this.MaxRowCount; }
            set { this.MaxRowCount = value; }
        }

        int? IWorksheet2.ColumnLimit
        {
            get { return this.MaxColumnCount; }
            set { this.MaxColumnCount = value; }
        }

        internal int? RowHeaderColumnCount
        {
            get { return this.cachedRow2; }
            set { this.cachedRow2 = value; }
        }

        internal int? ColumnHeaderRowCount
        {
            get { return this.maxColumnIndex; }
            set { this.maxColumnIndex = value; }
        }

        internal string RowHeaderData
        {
            get { return this.codeName; }
            set { this.codeName = value; }
        }

        internal string ColumnHeaderData
        {
            get { return this.sheetId; }
            set { this.sheetId = value; }
        }

        internal string RowHeaderSpan
        {
            get { return externalName; }
            set { externalName = value; }
        }

        internal string ColumnHeaderSpan
        {
            get { return relationId; }
            set { relationId = value; }
        }

        internal string RowHeaderColumnInfos
        {
            get { return partPath; }
            set { partPath = value; }
        }

        internal string ColumnHeaderRowInfos
        {
            get { return tabColor; }
            set { tabColor = value; }
        }

        internal int? RowHeaderAutoText
        {
            get { return this.defaultRowLevel; }
            set { this.defaultRowLevel = value; }
        }

        internal int? RowHeaderAutoTextIndex
        {
            get { return defaultColumnLevel; }
            set { defaultColumnLevel = value; }
        }

        internal int? ColumnHeaderAutoText
        {
            get { return rowLevelLimit; }
            set { rowLevelLimit = value; }
        }

        internal int? ColumnHeaderAutoTextIndex
        {
            get { return columnLevelLimit; }
            set { columnLevelLimit = value; }
        }

        internal bool? SummaryFlag
        {
            get { return summaryFlag; }
            set { summaryFlag = value; }
        }

        internal Dictionary<string, object> ExtraOptions
        {
            get { return this.customData; }
            set { this.customData = value; }
        }

        internal int? ShapeSnapMode
        {
            get { return this.optionalIndex; }
            set { this.optionalIndex = value; }
        }

        internal string States
        {
            get { return this.displayName; }
            set { this.displayName = value; }
        }

        internal string DefaultData
        {
            get { return this.codeName2; }
            set { this.codeName2 = value; }
        }

        internal int SheetType
        {
            get { return zoomScale; }
            set { zoomScale = value; }
        }

        internal string ReportName
        {
            get { return themeName; }
            set { themeName = value; }
        }

        internal RenderMode RenderMode
        {
            get { return this.viewState; }
            set { this.viewState = value; }
        }

        internal string DirtyStyle
        {
            get { return this.comment; }
            set { this.comment = value; }
        }

        internal string ReportParameter
        {
            get { return protectionKey; }
            set { protectionKey = value; }
        }

        internal string ReportParameterUI
        {
            get { return passwordHash; }
            set { passwordHash = value; }
        }

        internal bool ReportPrintAllPages
        {
            get { return rowsHidden; }
            set { rowsHidden = value; }
        }

        /// <summary>
        /// Created on first read as a SheetDrawingHost bound to this sheet, and the same holder is
        /// returned after that.
        /// </summary>
        internal IOutlineHolder OutlineHolder
        {
            get
            {
                if (formulaContext == null)
                {
                    formulaContext = new SheetDrawingHost(this);
                }
                return formulaContext;
            }
        }

        public bool AutoRecalc
        {
            get { return this.isDirty; }
            set { this.isDirty = value; }
        }

        public bool IsVisible
        {
            get { return headingsShown; }
            set { headingsShown = value; }
        }

        /// <summary>
        /// Always false. No setter exists, so it cannot be changed.
        /// </summary>
        public bool IsLocked
        {
            get { return false; }
        }

        public bool ShowShapeDefaultValue
        {
            get { return this.isDirty2; }
            set { this.isDirty2 = value; }
        }

        // Declared nowhere; written for OpenXml's SheetDataElement, its one reader (styled cells kept
        // up to the viewer default of 200 rows by 20 columns). Nothing sets it: the computed size is kept.
        public bool UseMinimumSize { get; set; }

        /// <summary>
        /// Reads and writes the DefaultValue of the Pivots store, so the first access creates that
        /// store from the workbook's cell values.
        /// </summary>
        public object Tag
        {
            get { return this.Pivots.DefaultValue; }
            set { this.Pivots.DefaultValue = value; }
        }

        /// <summary>
        /// Backed by the DefaultValue of the CellStyles store, which is created on first use from
        /// the workbook's style values.
        /// </summary>
        public ColumnSpec CellType
        {
            get { return this.CellStyles.DefaultValue; }
            set { this.CellStyles.DefaultValue = value; }
        }

        /// <summary>
        /// Backed by the DefaultValue of the CellLinks store. IWorksheet2.DefaultElementStyle
        /// forwards here.
        /// </summary>
        public ElementStyle LinkStyle
        {
            get { return this.CellLinks.DefaultValue; }
            set { this.CellLinks.DefaultValue = value; }
        }

        ElementStyle IWorksheet2.DefaultElementStyle
        {
            get { return this.LinkStyle; }
            set { this.LinkStyle = value; }
        }

        /// <summary>
        /// Created empty on first read and reused afterwards. No setter exists, so the instance
        /// itself cannot be replaced.
        /// </summary>
        public ProtectionOptions Protection
        {
            get
            {
                if (this.printOptions == null)
                    this.printOptions = new ProtectionOptions();
                return this.printOptions;
            }
        }

        public FilterCriteriaSet ConditionalFormats
        {
            get
            {
                if (this.headerFooter == null)
                    this.headerFooter = new FilterCriteriaSet();
                return this.headerFooter;
            }
        }

        public SheetOptions SheetData
        {
            get
            {
                if (this.rangeIndex == null)
                    this.rangeIndex = new SheetOptions(this);
                return this.rangeIndex;
            }
        }

        public SheetViewList ColumnStore
        {
            get
            {
                if (this.sheetViews == null)
                    this.sheetViews = new SheetViewList(this);
                return this.sheetViews;
            }
        }

        /// <summary>
        /// Makes sure at least one view exists, then always returns the last view in the list. With
        /// several views, only the last one is read or changed by every view-based property here.
        /// </summary>
        public SheetView2 SheetView
        {
            get
            {
                if (this.ColumnStore.Views.Count == 0)
                {
                    this.ColumnStore.Views.Add(new SheetView2(this));
                }
                return this.ColumnStore.Views.Last();
            }
        }

        /// <summary>
        /// Adds an empty selection when the view has none. When the view has a pane state, the
        /// first selection matching IsDefaultView wins. Otherwise, or when no selection matches,
        /// the last selection is returned.
        /// </summary>
        public SheetSelection Selection
        {
            get
            {
                if (SheetView.Selections.Count == 0)
                {
                    SheetView.Selections.Add(new SheetSelection());
                }
                SheetSelection s = null;
                if (SheetView.PaneState != null)
                {
                    s = SheetView.Selections.Find(IsDefaultView);
                }
                if (s == null)
                {
                    return SheetView.Selections.Last();
                }
                return s;
            }
        }

        public SheetViewOptionsList ViewOptions
        {
            get
            {
                if (this.exportState == null)
                    this.exportState = new SheetViewOptionsList(this);
                return this.exportState;
            }
        }

        public RuleBinding DataValidation
        {
            get { return this.cellsLayer; }
            set { this.cellsLayer = value; }
        }

        public RelationCollection DrawingOptions
        {
            get { return this.graphics; }
            set { this.graphics = value; }
        }

        public NameList PrintSettings
        {
            get { return this.styles; }
            set { this.styles = value; }
        }

        /// <summary>
        /// Reading creates an empty set when none exists. IsProtected checks the field directly, so
        /// it does not create the set.
        /// </summary>
        public HashSet<string> HiddenNames
        {
            get
            {
                if (this.hiddenNames == null)
                {
                    this.hiddenNames = new HashSet<string>();
                }
                return this.hiddenNames;
            }
            set { this.hiddenNames = value; }
        }

        /// <summary>
        /// True only when the HiddenNames set exists and holds at least one entry. A null set and
        /// an empty set both give false.
        /// </summary>
        public bool IsProtected
        {
            get { return this.hiddenNames != null && this.hiddenNames.Count != 0; }
        }

        /// <summary>
        /// Checks the ExcludedNames backing set without creating it. It is true only when the set
        /// has at least one entry.
        /// </summary>
        public bool HasFilters
        {
            get { return this.selectedNames != null && this.selectedNames.Count != 0; }
        }

        public HashSet<string> ExcludedNames
        {
            get
            {
                if (this.selectedNames == null)
                    this.selectedNames = new HashSet<string>();
                return this.selectedNames;
            }
            set { this.selectedNames = value; }
        }

        /// <summary>
        /// For a Cell sheet the inherited parent is cast with as, which yields null when the parent
        /// is not a WorkbookDocument. For any other kind the call recurses through Parent, so
        /// Parent must be set along the whole chain up to a Cell sheet.
        /// </summary>
        public WorkbookDocument Workbook2
        {
            get
            {
                if (cellKind != CellKind.Cell)
                {
                    return Parent.Workbook2;
                }
                return base.Parent as WorkbookDocument;
            }
        }

        IWorkbookDrawing DrawingContext.Workbook => this.Workbook2;

        Workbook2 DrawingContext.WorkbookModel => this.Workbook2;

        public object Loader
        {
            get { return this.ResizeMode; }
            set { this.ResizeMode = value; }
        }

        public int Scale
        {
            get { return this.version; }
            set { this.version = value; }
        }

        public Visibility Visible
        {
            get { return this.visibility; }
            set { this.visibility = value; }
        }

        /// <summary>
        /// True when CellData reports at least one array range. Count() enumerates all of them to
        /// get the answer.
        /// </summary>
        public bool IsProtected2
        {
            get
            {
                return this.CellData.ArrayRanges.Count() > 0;
            }
        }

        /// <summary>
        /// Reading goes through CellValues, which calls ResetBook and resets the range's visibility
        /// and state before HasData is checked.
        /// </summary>
        public bool IsEmbedded
        {
            get
            {
                return this.CellValues.HasData;
            }
        }

        /// <summary>
        /// Shares SheetView.ShowHeadings with HideGridlines, which holds the inverted value, so
        /// setting one changes the other.
        /// </summary>
        public bool AutoRecalc2
        {
            get
            {
                return this.SheetView.ShowHeadings;
            }
            set
            {
                this.SheetView.ShowHeadings = value;
            }
        }

        /// <summary>
        /// A missing Margins object reads as false. Setting false leaves it missing, and setting
        /// true first creates a PrintFlags.
        /// </summary>
        public bool IsPrintHidden
        {
            get
            {
                if (this.PageSetup.Margins == null)
                {
                    return false;
                }
                return this.PageSetup.Margins.isHidden;
            }
            set
            {
                if (this.PageSetup.Margins == null)
                {
                    if (!value)
                    {
                        return;
                    }

                    this.PageSetup.Margins = new PrintFlags();
                }
                this.PageSetup.Margins.isHidden = value;
            }
        }

        public string PrintArea
        {
            get
            {
                return this.CalculationOptions.PrintArea;
            }
            set
            {
                this.CalculationOptions.PrintArea = value;
            }
        }

        public string PrintTitleRows
        {
            get
            {
                return this.CalculationOptions.PrintTitleRows;
            }
            set
            {
                this.CalculationOptions.PrintTitleRows = value;
            }
        }

        public string PrintTitleColumns
        {
            get
            {
                return this.CalculationOptions.PrintTitleColumns;
            }
            set
            {
                this.CalculationOptions.PrintTitleColumns = value;
            }
        }

        public bool HideGridlines
        {
            get
            {
                return !this.SheetView.ShowHeadings;
            }
            set
            {
                this.SheetView.ShowHeadings = !value;
            }
        }

        /// <summary>
        /// Returns -1 while the view's ShowObjects flag is on, and otherwise returns the view's
        /// DefaultRowHeight value as it is stored.
        /// </summary>
        public int VisibleCount
        {
            get
            {
                if (SheetView.ShowObjects)
                {
                    return -1;
                }
                return SheetView.DefaultRowHeight;
            }
        }

        public Color2 GridlineColor
        {
            // The getter passes the view's DefaultRowHeight to GetIndexedColor. The setter turns
            // ShowObjects off, so VisibleCount stops returning -1, and stores the palette index
            // that FindNearestPaletteIndex returns for the color.
            get { return this.Workbook2.RenderContext.Layout.GetIndexedColor(this.SheetView.DefaultRowHeight, 0d); }
            set
            {
                this.SheetView.ShowObjects = false;
                this.SheetView.DefaultRowHeight = this.Workbook2.RenderContext.Layout.FindNearestPaletteIndex(value, 64);
            }
        }

        /// <summary>
        /// The getter treats an addition sheet specially when hidden sheets exist: its index is
        /// placed after all listed sheets. For example, with 3 sheets and this sheet at position 1
        /// of HiddenSheets, the result is 3 + 1 = 4. Any other sheet returns its position in
        /// Sheets.
        /// </summary>
        public int Index
        {
            get
            {
                if (IsAddition && Workbook2.HiddenSheets.Count > 0)
                {
                    return Workbook2.Sheets.Count + Workbook2.HiddenSheets.IndexOf(this);
                }
                return Workbook2.Sheets.IndexOf(this);
            }
            set
            {
                // Out-of-range targets are clamped. With 3 sheets, 7 becomes 2 and -2 becomes 0.
                var max = Workbook2.Sheets.Count;
                if (value < 0)
                    value = 0;
                else if (value >= max)
                    value = max - 1;

                var now = Workbook2.Sheets.IndexOf(this);
                if (now != value)
                {
                    // Each sheet's ActiveRange is recorded by position before the shift and
                    // written back by position after it. The values therefore stay with the
                    // positions, not with the sheets: sheets A,B,C holding 1,2,3 become B,C,A
                    // still holding 1,2,3.
                    List<int> preIdList = new List<int>();
                    foreach (Worksheet3 sh in Workbook2.Sheets)
                    {
                        preIdList.Add(sh.ActiveRange);
                    }
                    Workbook2.Sheets.Shift(now, value);
                    // sheetのidを元に戻す。
                    for (int i = 0; i < Workbook2.Sheets.Count; i++)
                    {
                        Workbook2.Sheets[i].ActiveRange = preIdList[i];
                    }
                }
            }
        }

        public int Index2
        {
            get { return Workbook2.HiddenSheets.IndexOf(this); }
        }

        /// <summary>
        /// True when the options contain the "addition" key or SheetType equals 3. Index uses this
        /// to place the sheet after the listed sheets.
        /// </summary>
        public bool IsAddition
        {
            get
            {
                return ExtraOptions.ContainsKey("addition") || SheetType == 3;
            }
        }

        public bool IsVisible2
        {
            get { return this.Errors.IsEnabled; }
            set { this.Errors.IsEnabled = value; }
        }

        /// <summary>
        /// Setting false first clears the sheet-level filter through ClearAutoFilter, and only then
        /// stores the flag.
        /// </summary>
        public bool AutoFilterMode
        {
            get
            {
                return NamedRanges.AutoFilterMode;
            }
            set
            {
                if (!value)
                {
                    this.ClearAutoFilter();
                }
                NamedRanges.AutoFilterMode = value;
            }
        }

        /// <summary>
        /// Throws when colIndex is outside 0 to ColumnCount-1, or when the area partly overlaps a
        /// table without lying inside it. Nothing changes unless the chosen filter is in filter
        /// mode.
        /// </summary>
        public void ClearAutoFilterField(CellRange4 filterArea, int colIndex)
        {
            if (colIndex < 0 || colIndex >= filterArea.ColumnCount || !CanApplyFilter(filterArea))
            {
                throw new InvalidOperationException(ResourceStrings.ExceptionInvalidOperation2);
            }
            // Only the first table returned by FindTables is used. With no table, the sheet-level
            // filter state in NamedRanges decides.
            IList<TableModel> areas = this.Tables.FindTables(new List<CellRange4> { filterArea });
            bool isAutoFilter = areas.Count > 0
                ? areas[0].AutoFilter.FilterMode
                : this.NamedRanges.FilterMode;

            if (isAutoFilter)
            {
                IAutoFilterOperations ftable = areas.Count > 0 ? areas[0].AutoFilter : this.NamedRanges;
                // A table takes colIndex as the field directly. The sheet filter makes it relative
                // to its own range. For example, an area starting at column 5 with colIndex 2 and
                // a filter range starting at column 3 gives 5 + 2 - 3 = 4.
                int fieldId = areas.Count > 0
                        ? colIndex
                        : filterArea.FirstColumn + colIndex - ftable.AutoFilter.Range.FirstColumn;

                ftable.SortByColumn(fieldId, this);
                // Only the table path notifies listeners, and it redraws the area only once the
                // table has left filter mode.
                if (areas.Count > 0)
                {
                    areas[0].NotifyListeners();
                    if (!areas[0].AutoFilter.FilterMode)
                    {
                        CalculationOptions.NotifyRectChanged(filterArea);
                    }
                }
            }
        }

        /// <summary>
        /// Works on the sheet-level filter only. ResetDirtyState runs only when SortRange actually
        /// ended filter mode. HasFilter is cleared in every case, which also creates SheetData if
        /// it was not built yet.
        /// </summary>
        public void ClearAutoFilter()
        {
            bool isAutoFilter = NamedRanges.FilterMode;
            if (isAutoFilter)
            {
                NamedRanges.SortRange(this);
            }
            if (isAutoFilter && !NamedRanges.FilterMode)
            {
                CalculationOptions.ResetDirtyState();
            }
            this.SheetData.HasFilter = false;
        }

        // IWorksheet2's Sort pair is the overloaded clear of the first commit's Worksheet2 (ShowAllData
        // and ApplyFilter(range, column) call it); the bodies below sort through the same names.
        void IWorksheet2.Sort(CellRange4 filterArea, int colIndex) => this.ClearAutoFilterField(filterArea, colIndex);

        void IWorksheet2.Sort() => this.ClearAutoFilter();

        // Worksheet4 declares the same filter members under other names: ApplyStyle/ClearStyles pair/
        // ApplyTheme have the shapes of the letters its callers use (sv(range, column, criteria, bool),
        // sw()/sw(range, column), sx(table)).
        void Worksheet4.ApplyStyle(CellRange4 filterArea, int i, object c, bool autoFiltered) => this.ApplyAutoFilterField(filterArea, i, c as IPivotFilter2, autoFiltered, false);

        void Worksheet4.ClearStyles(CellRange4 filterArea, int colIndex) => this.ClearAutoFilterField(filterArea, colIndex);

        void Worksheet4.ClearStyles() => this.ClearAutoFilter();

        /// <summary>
        /// The owner is cast with as, and ClearTableFilter reads its AutoFilter at once, so callers
        /// must pass a TableModel.
        /// </summary>
        void Worksheet4.ApplyTheme(object autoFilterOwner) => this.ClearTableFilter(autoFilterOwner as TableModel);

        /// <summary>
        /// Follows the same steps as ClearAutoFilter, but for one table. Listeners are notified
        /// whenever the table was filtering, and the table range is redrawn only when filter mode
        /// actually ended.
        /// </summary>
        public void ClearTableFilter(TableModel table)
        {
            bool isAutoFilter = table.AutoFilter.FilterMode;
            if (isAutoFilter)
            {
                table.AutoFilter.SortRange(table.Sheet);
                table.NotifyListeners();
            }
            if (isAutoFilter && !table.AutoFilter.FilterMode)
            {
                CalculationOptions.NotifyRectChanged(table.Range);
            }
        }

        void Worksheet4.ClearTableFilter(object autoFilterOwner)
        {
            this.ClearTableFilter(autoFilterOwner as TableModel);
        }

        void IWorksheet2.RefreshTable(TableModel table)
        {
            this.ClearTableFilter(table);
        }

        /// <summary>
        /// Tables are checked in enumeration order, and the first one touching the area decides. A
        /// table containing the area allows the filter, and a table that only overlaps it refuses.
        /// When no table touches the area, the sheet-level filter may be used.
        /// </summary>
        private bool CanApplyFilter(CellRange4 filterArea)
        {
            foreach (TableModel t in this.Tables.Tables)
            {
                if (t.Range.Contains(filterArea))
                {
                    return true;
                }
                if (t.Range.Intersects(filterArea))
                {
                    return false;
                }
            }
            return true;
        }

        private bool IntersectsTable(CellRange4 filterArea)
        {
            foreach (TableModel t in this.Tables.Tables)
            {
                if (t.Range.Intersects(filterArea))
                {
                    return true;
                }
            }
            return false;
        }

        void Worksheet4.ApplyAutoFilterField(CellRange4 filterArea, int i, object c, bool autoFiltered)
        {
            this.ApplyAutoFilterField(filterArea, i, c as IPivotFilter2, autoFiltered, false);
        }

        /// <summary>
        /// Throws on a partial overlap with a table, as ClearAutoFilterField does. Exactly one
        /// matching table filters over its whole range and always passes false for continueFilter.
        /// Zero or several matches fall through to the sheet-level filter over filterArea.
        /// </summary>
        public void ApplyAutoFilterField(CellRange4 filterArea, int i, IPivotFilter2 c, bool autoFiltered, bool continueFilter)
        {
            if (!this.CanApplyFilter(filterArea))
            {
                throw new InvalidOperationException(ResourceStrings.ExceptionInvalidOperation2);
            }
            IEnumerable<IndexSpan> showInfo;
            IEnumerable<IndexSpan> hideInfo;
            var areas = this.Tables.FindTables(new List<CellRange4>() { filterArea });
            if (areas.Count == 1)
            {
                areas[0].AutoFilter.SortRangeWithResults(
                    this, areas[0].Range, i, c, autoFiltered,
                    out showInfo, out hideInfo, false);
            }
            else
            {
                this.NamedRanges.SortRangeWithResults(
                    this, filterArea, i, c, autoFiltered,
                    out showInfo, out hideInfo, continueFilter);
            }
            // Unhiding runs before hiding, so a row listed in both results ends up hidden.
            this.ColumnAxis.SetHidden(showInfo, false);
            this.ColumnAxis.SetHidden(hideInfo, true);

            // Only the single-table path notifies listeners, but the filter area is reported as
            // changed in both paths.
            if (areas.Count == 1)
            {
                areas[0].NotifyListeners();
            }
            this.CalculationOptions.NotifyRectChanged(filterArea);
        }

        /// <summary>
        /// Reruns the sheet-level filter with its stored criteria and applies the resulting show
        /// and hide spans to the rows.
        /// </summary>
        public void ApplyAutoFilter()
        {
            IEnumerable<IndexSpan> showInfo;
            IEnumerable<IndexSpan> hideInfo;
            NamedRanges.AutoFilter.ApplyFilter(this, out showInfo, out hideInfo);
            ColumnAxis.SetHidden(showInfo, false);
            ColumnAxis.SetHidden(hideInfo, true);
        }

        /// <summary>
        /// Reads the tableManager field rather than Tables, so tables that were never created are
        /// not built here. A null or empty id list does nothing, and only matching tables that are
        /// in filter mode are re-filtered.
        /// </summary>
        public void ApplyTableFilter(List<int> tableIds)
        {
            if (tableManager != null && tableIds != null && tableIds.Count > 0)
            {
                foreach (TableModel t in tableManager.Tables)
                {
                    if (tableIds.Contains(t.UniqueId) && t.AutoFilter.FilterMode)
                    {
                        IEnumerable<IndexSpan> showInfo = null;
                        IEnumerable<IndexSpan> hideInfo = null;
                        t.AutoFilter.AutoFilter.ApplyFilter(this, out showInfo, out hideInfo);
                        ColumnAxis.SetHidden(showInfo, false);
                        ColumnAxis.SetHidden(hideInfo, true);
                    }
                }
            }
        }

        public string Name
        {
            get { return CellData.Name; }
            set
            {
                // Null or empty names throw before any lookup is made.
                if (String.IsNullOrEmpty(value))
                    throw new ArgumentException(ResourceStrings.ExceptionNullArgument2);

                //同名チェック
                Worksheet3 sheet = Workbook2.Sheets[value];
                // The duplicate lookup uses the value before TrimAtNull runs. Finding this same
                // sheet is allowed, so reassigning the current name passes the check.
                if (sheet != null && sheet != this)
                {
                    throw new System.ArgumentException(string.Format(ResourceStrings.ExceptionInvalidArgumentDuplicate2, "worksheet", value));
                }

                value = TrimAtNull(value);

                ValidateSheetName(value);

                // The old name is read before SetName replaces it, because ChangeName needs it to
                // update the sheet collection.
                string oldname = this.CellData.Name;
                Workbook2.Sheets.ChangeName(oldname, value);
                CellData.SetName(value);
            }
        }

        /// <summary>
        /// Performs no validation or duplicate check. It updates the collection entry first and
        /// then the references held in CellData.
        /// </summary>
        public void RenameSheet(string oldName, string newName)
        {
            Workbook2.Sheets.ChangeName(oldName, newName);
            CellData.RenameReferences(oldName, newName);
        }

        /// <summary>
        /// With updateReferences the Name setter runs (duplicate check, name index, references);
        /// without it only the validated name is stored and the sheet collection rebuilt.
        /// </summary>
        public void Rename(string name, bool updateReferences = true)
        {
            if (updateReferences)
                this.Name = name;
            else
                this.SetSheetName(name, false);
        }

        /// <summary>
        /// Defines the sheet-scoped name, or gives an existing one the new formula.
        /// </summary>
        public void SetNamedFormula(string name, string formula)
        {
            // The name collection comes from the calculator reached through CellData. Contains
            // decides whether to update an existing name or add a new one.
            INameCollection names = this.CalculationOptions.Workbook;
            if (names.Contains(name))
                names.SetRefersTo(name, formula, false);
            else
                names.Add(name, formula);
        }

        /// <summary>
        /// Validation runs only when sanitize is false. Either way the name is written straight to
        /// CellData, and the sheet collection is rebuilt afterwards.
        /// </summary>
        public void SetSheetName(string name, bool sanitize = true)
        {
            if (!sanitize)
            {
                ValidateSheetName(name);
            }

            CellData.Name = name;
            this.Workbook2.Sheets.Rebuild();
        }

        public int ColumnCount
        {
            get
            {
                return this.CellData.ColumnCount;
            }
            set
            {
                this.CellData.ColumnCount = value;
            }
        }

        public int RowCount
        {
            get
            {
                return this.CellData.RowCount;
            }
            set
            {
                this.CellData.RowCount = value;
            }
        }

        /// <summary>
        /// Both break methods hand their arguments to PageSetup, which is created as a PageLayout
        /// on first use.
        /// </summary>
        public object AddRowBreak(int row, int col)
        {
            return PageSetup.AddRowBreak(row, col);
        }

        public object AddColumnBreak(int row, int col)
        {
            return PageSetup.AddColumnBreak(row, col);
        }

        public IPageSetup2 PageSetup
        {
            get
            {
                if (cellStore == null)
                {
                    cellStore = new PageLayout(this);
                }
                return cellStore;
            }
        }

        /// <summary>
        /// Built with true as its first argument. GetDispCol reads this axis, while GetDispRow
        /// reads ColumnAxis, which is built with false.
        /// </summary>
        public AxisLayout ColumnAxis2
        {
            get
            {
                if (conditionalFormats == null)
                {
                    conditionalFormats = new SheetAxis(true, this);
                }
                return conditionalFormats;
            }
        }

        public AxisLayout ColumnAxis
        {
            get
            {
                if (columnOutline == null)
                {
                    columnOutline = new SheetAxis(false, this);
                }
                return columnOutline;
            }
        }

        /// <summary>
        /// True when the row number is in the WrapRuns set of ColumnAxis.
        /// </summary>
        public bool GetDispRow(int row)
        {
            return ColumnAxis.WrapRuns.Contains(row);
        }

        public bool GetDispCol(int col)
        {
            return ColumnAxis2.WrapRuns.Contains(col);
        }

        /// <summary>
        /// A null map leaves that axis untouched. A given map replaces the axis's group levels
        /// completely, and the axis is then invalidated so the change takes effect.
        /// </summary>
        public void SetDispColRowToNone(RangeMap<int> rowArea = null, RangeMap<int> columnArea = null)
        {
            if (rowArea != null)
            {
                ColumnAxis.GroupLevels.Clear();
                ColumnAxis.GroupLevels.UnionWith(rowArea);
                ColumnAxis.Invalidate();
            }
            if (columnArea != null)
            {
                ColumnAxis2.GroupLevels.Clear();
                ColumnAxis2.GroupLevels.UnionWith(columnArea);
                ColumnAxis2.Invalidate();
            }
        }

        public PictureState OutlineColumn
        {
            get
            {
                if (this.outlineColumn == null)
                {
                    this.outlineColumn = new PictureState();
                }
                return this.outlineColumn;
            }
        }

        public bool ShowRowOutline
        {
            get { return this.calculateOnOpen; }
            set { this.calculateOnOpen = value; }
        }

        public bool ShowColumnOutline
        {
            get { return this.recalcEnabled; }
            set { this.recalcEnabled = value; }
        }

        public Worksheet5 CellData
        {
            get { return this.Calculator; }
        }

        /// <summary>
        /// Returns null when the store has no runs for the cell's text id. Each stored run is
        /// passed through Clone() before being added to the result, and a store that reports runs
        /// but returns a null list gives an empty list.
        /// </summary>
        public List<RichTextRun> GetRichTextRuns(int row, int col)
        {
            RichTextStore store = this.Workbook2.CellFormats;
            int id = CellData.GetTextId(row, col);
            if (store.HasRuns(id))
            {
                List<RichTextRun> data = new List<RichTextRun>();
                List<RichTextRun> runs = store.GetRuns(id);
                if (runs != null)
                {
                    foreach (var run in runs)
                    {
                        data.Add(run.Clone());
                    }
                }
                return data;
            }
            return null;
        }

        public void SetRichTextRuns(int row, int col, List<RichTextRun> list)
        {
            CellData.SetRichText(row, col, list);
        }

        public CellFormulas CellLayout
        {
            get { return this.Shapes4; }
        }

        public ICalcEngine CalculationOptions
        {
            get { return this.CellData.Calculator; }
        }

        /// <summary>
        /// Each read calls ResetBook and then ResetRange, which makes every part visible again and
        /// resets the range. Callers get a freshly reset range on every access.
        /// </summary>
        public IWorksheetRange CellValues
        {
            get
            {
                this.CellData.ResetBook();
                return GetWorksheetRange();
            }
        }

        /// <summary>
        /// The range is created once from the render context and then reused. ResetRange runs on
        /// every call, including the first one.
        /// </summary>
        private IWorksheetRange GetWorksheetRange()
        {
            if (calculator == null)
            {
                calculator = this.Workbook2.RenderContext.GetCellStyle(this);
            }
            ResetRange();
            return calculator;
        }

        public ICellSelection Filters
        {
            get
            {
                if (this.rangeNames == null)
                {
                    this.rangeNames = new CellRangeSet(this);
                }
                return this.rangeNames;
            }
        }

        /// <summary>
        /// Each cell store here is created on first use around the matching workbook-level store,
        /// so Workbook2 must resolve at that point.
        /// </summary>
        public CellStoreSet<object> Pivots
        {
            get
            {
                if (objectRefs == null)
                {
                    objectRefs = new CellStoreSet<object>(this.Workbook2.CellValues);
                }
                return objectRefs;
            }
        }

        public CellStoreSet<object> Sparklines
        {
            get
            {
                if (formulaCells == null)
                {
                    formulaCells = new CellStoreSet<object>(this.Workbook2.RowValues);
                }
                return formulaCells;
            }
        }

        public CellStoreSet<ColumnSpec> CellStyles
        {
            get
            {
                if (cellTypes == null)
                {
                    cellTypes = new CellStoreSet<ColumnSpec>(this.Workbook2.StyleValues);
                }
                return cellTypes;
            }
        }

        public CellStoreSet<StyleOverride> CellFills
        {
            get
            {
                if (cellBorders == null)
                {
                    cellBorders = new CellStoreSet<StyleOverride>(this.Workbook2.ColumnValues);
                }
                return cellBorders;
            }
        }

        public CellStoreSet<int> Borders
        {
            get
            {
                if (cellIndices == null)
                {
                    cellIndices = new CellStoreSet<int>(this.Workbook2.IntValues);
                }
                return cellIndices;
            }
        }

        /// <summary>
        /// Created on first read as a SheetCellFormats bound to this sheet.
        /// </summary>
        public IBreakLayout Cache
        {
            get
            {
                if (this.cellFormats == null)
                    this.cellFormats = new SheetCellFormats(this);
                return this.cellFormats;
            }
        }

        public CellStoreSet<ElementStyle> CellLinks
        {
            get
            {
                if (cellFormulas == null)
                {
                    cellFormulas = new CellStoreSet<ElementStyle>(this.Workbook2.ValidationValues);
                }
                return cellFormulas;
            }
        }

        public CellStoreSet<IPointProperty> ChartObjects
        {
            get
            {
                if (cellComments == null)
                {
                    cellComments = new CellStoreSet<IPointProperty>(this.Workbook2.ValueCache);
                }
                return cellComments;
            }
        }

        object Worksheet4.CellLinks => this.CellLinks;

        /// <summary>
        /// Table names share the uniqueness rules of link names, so a new table cannot take a name
        /// already used by a link style on any sheet.
        /// </summary>
        string Worksheet4.GetUniqueTableName(string name) => this.GetUniqueLinkName(name);

        string Worksheet4.CodeName
        {
            get { return this.SheetData.CodeName; }
            set { this.SheetData.CodeName = value; }
        }

        /// <summary>
        /// Collects every non-null link style from all sheets. A candidate clashes with a style's
        /// own Name or, for a LinkedElement, with its binding's name. A null request starts from
        /// "field 1".
        /// </summary>
        public string GetUniqueLinkName(string name)
        {
            string baseName = name ?? "field 1";

            List<ElementStyle> list = new List<ElementStyle>();
            foreach (Worksheet3 worksheet in this.Workbook2.Sheets)
            {
                CellStore<ElementStyle> store = worksheet.CellLinks.Cells;
                foreach (int key in store.Spans.DistinctValues())
                {
                    ElementStyle filter = store.ValueAt(key);
                    if (filter != null)
                    {
                        list.Add(filter);
                    }
                }
            }
            bool exitFlag;
            // A pass that renames the candidate is followed by another full pass, so the loop ends
            // only when no style matches. For example, with "field 1" and "field 2" taken, the
            // result is "field 3".
            do
            {
                exitFlag = false;
                foreach (ElementStyle filter in list)
                {
                    bool old = false;
                    if (filter is LinkedElement)
                    {
                        old = (filter as LinkedElement).Binding.Name == baseName;
                    }
                    if (filter.Name == baseName || old)
                    {
                        exitFlag = true;
                        baseName = IncrementName(baseName);
                    }
                }
            } while (exitFlag);
            return baseName;
        }

        /// <summary>
        /// Increments a trailing integer after the last space and otherwise appends " 1". For
        /// example, "Table 3" gives "Table 4" and "Total x" gives "Total x 1". A name without a
        /// space, with a space only at position 0, or ending in a space also gets " 1", so "Table "
        /// becomes "Table  1".
        /// </summary>
        public string IncrementName(string name)
        {
            int lastIndex = name.LastIndexOf(" ", StringComparison.Ordinal);
            if (lastIndex <= 0 || lastIndex >= name.Length - 1)
            {
                name += " 1";
            }
            else
            {
                string tmpStr = name.Substring(lastIndex + 1);
                int tmpNum = 0;

                if (Int32.TryParse(tmpStr, out tmpNum))
                {
                    tmpNum++;
                    name = name.Substring(0, lastIndex) + " " + tmpNum.ToString();
                }
                else
                {
                    name += " 1";
                }
            }
            return name;
        }

        /// <summary>
        /// Does nothing until GetWorksheetRange has created the range. After that it makes
        /// everything visible and then resets the range.
        /// </summary>
        public void ResetRange()
        {
            if (calculator != null)
            {
                calculator.SetAllVisible(true);
                calculator.ResetAll();
            }
        }

        public IFormatConditions2 Cells2
        {
            get
            {
                if (cellStore2 == null)
                    cellStore2 = new SheetConditionalFormats(this, this.Workbook2.RenderContext, this.Workbook2);
                return cellStore2;
            }
        }

        public DataValidationCollection Shapes2
        {
            get
            {
                if (dataService == null)
                    dataService = new ValidationCollection(this);
                return dataService;
            }
        }

        /// <summary>
        /// Created on first read with this sheet as its parent and the workbook's table style set.
        /// Every read, including later ones, also calls ResetBook.
        /// </summary>
        public ISheetTables Tables
        {
            get
            {
                if (tableManager == null)
                {
                    tableManager = new TableManager(this, this.Workbook2.RenderContext.Layout.NameStyleTable)
                        { Parent = this };
                }
                CellData.ResetBook();
                return tableManager;
            }
        }

        /// <summary>
        /// Reads the workbook's table style collection on every call, rather than a value stored on
        /// this sheet.
        /// </summary>
        public IStyleCollection2 Drawings2
        {
            get
            {
                return this.Workbook2.RenderContext.Layout.NameStyleTable;
            }
        }

        public IAutoFilterOperations NamedRanges
        {
            get
            {
                if (this.autoFilterState == null)
                {
                    this.autoFilterState = new SheetAutoFilter2();
                }
                return this.autoFilterState;
            }
        }

        public IPivotTable2 DataTables
        {
            get
            {
                if (this.calcEngine == null)
                    this.calcEngine = new PivotTableManager(this, this.Workbook2.RenderContext.Layout.NameStyleTable) { Parent = this };
                return this.calcEngine;
            }
        }

        /// <summary>
        /// True for a chart sheet: the reader sets it for a chartsheet part, the writers then write
        /// the sheet as one, and its chart fills the sheet.
        /// </summary>
        public bool IsChartSheet { get; set; }

        /// <summary>
        /// Shares the autoFilter field with SlicerContext, so whichever is read first creates the
        /// SlicerSheetContext and both return the same object.
        /// </summary>
        public IPivotCache2 SlicerCache
        {
            get
            {
                if (this.autoFilter == null)
                    this.autoFilter = new SlicerSheetContext(this);
                return this.autoFilter;
            }
        }

        IPivotCache2 IWorksheet2.PivotCache
        {
            get { return this.SlicerCache; }
        }

        /// <summary>
        /// Returns the shared object through an as cast, which yields null if that object does not
        /// implement ISheetDrawingCollection.
        /// </summary>
        public ISheetDrawingCollection SlicerContext
        {
            get
            {
                if (this.autoFilter == null)
                {
                    this.autoFilter = new SlicerSheetContext(this);
                }
                return this.autoFilter as ISheetDrawingCollection;
            }
        }
    }
}
