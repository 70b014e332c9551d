namespace GrapeCity.Documents.Excel
{
  /// <summary>
  /// Stores information about a cell.
  /// </summary>
  internal class CellRecord : ISummaryStatistics
  {
    /// <summary>
    /// Gets or sets the value of the cell.
    /// </summary>
    public object Value;

    /// <summary>
    /// Gets or sets the style of the cell.
    /// </summary>
    public GrapeCity.Documents.Excel.AutoIo.Styles.ColumnSpec Style;
    public ElementStyle StyleInfo;

    public int Row, Column;

    /// <summary>
    /// Outline positions default to 1, not 0.
    /// </summary>
    public int OutlineRow = 1, OutlineColumn = 1;

    public int RowSpan;

    public int ColumnSpan;

    /// <summary>
    /// Outline levels also default to 1.
    /// </summary>
    public int OutlineRowLevel = 1, OutlineColumnLevel = 1;

    public bool IsLocked;

    public CellFormat3 Format;
    public StyleOverride Borders;
    public DataBarRule Validation;
    public IconSetSelection? AlignmentInfo;
    public SparklineStyle LinkInfo;
    public string Comment;
    public bool IsHidden;
    public CellStyleData Annotation;
    public ImageExportOptions ShapeInfo;

    int
      ISummaryStatistics.FirstRow { get { return Row; } }

    int
      ISummaryStatistics.FirstColumn { get { return Column; } }

    object
      ISummaryStatistics.ColumnStart { get { return Value; } }

    object
      ISummaryStatistics.ColumnEnd { get { return Format; } }

    object
      ISummaryStatistics.HeaderStart { get { return Validation; } }

    /// <summary>
    /// A set nullable value is returned boxed; an unset one gives null.
    /// </summary>
    object
      ISummaryStatistics.HeaderEnd { get { if (AlignmentInfo != null) return AlignmentInfo; return null; } }

    object
      ISummaryStatistics.DataStart { get { return LinkInfo; } }

    string
      ISummaryStatistics.DisplayName { get { return Comment; } }

    bool
      ISummaryStatistics.HasHeaderRow { get { return IsHidden; } }
  }

  /// <summary>
  /// Represents a list of sheet cells.
  /// </summary>
  internal class SheetData
  {
    public int RowCount;

    public int ColumnCount;

    /// <summary>
    /// Gets the array of cell information objects.
    /// </summary>
    public CellRecord[,] Cells;

    public RangeMap3<CellFormat3> FormatList;

    public RangeMap3<StyleBase> ColumnList;

    public RangeMap3<BorderLine2> RowList;

    public RangeMap3<BorderLine2> RowHeightList;
  }

  /// <summary>
  /// Represents the worksheet options related to the rendering mode.
  /// </summary>
  internal class SheetOptions
  {
    public bool SyncHorizontal;

    public bool SyncVertical;

    public string SyncRef;

    public bool TransitionEvaluation;

    public bool TransitionEntry;

    public bool Published = true;

    public string CodeName;

    /// <summary>sheetPr filterMode.</summary>
    public bool HasFilter;

    public bool EnableConditionalCalculation = true;

    /// <summary>The tab colour.</summary>
    public ExcelColor Layout;

    /// <summary>The outline settings (outlinePr).</summary>
    public HeadingVisibility Headings;

    /// <summary>The page setup settings (pageSetUpPr).</summary>
    public DisplayFlags PageSetupProperties = new();

    public SheetOptions(Worksheet3 a)
    {
      sheet = a;
      // Headings reads and writes flags on this sheet, so it must be created after the sheet is
      // assigned.
      Headings = new HeadingVisibility(sheet);
    }

    /// <summary>
    /// Creates the copy of this instance.
    /// </summary>
    /// <param name="a">The new worksheet reference.</param>
    /// <returns>The copy of this instance.</returns>
    public SheetOptions CloneFor(Worksheet3 a)
    {
      // The clone is shallow. Headings and PageSetupProperties are replaced so the copy does not change the
      // original's. Other reference fields, such as Layout, stay shared.
      SheetOptions n = (SheetOptions)MemberwiseClone();
      n.sheet = a;
      if (Headings != null)
        n.Headings = Headings.CloneFor(a);
      if (PageSetupProperties != null)
        n.PageSetupProperties = PageSetupProperties.Copy();
      return n;
    }

    private Worksheet3 sheet;
  }

  /// <summary>
  /// Represents the heading options of the worksheet.
  /// </summary>
  internal class HeadingVisibility
  {
    public bool IsEnabled;

    /// <summary>
    /// There is no backing field; the value lives on the sheet's axis. Instances bound to the same
    /// sheet therefore see each other's changes.
    /// </summary>
    public bool RowHeadings
    {
      get
      {
        return sheet.ColumnAxis.IsSummaryAfter;
      }

      set
      {
        // Row headings are stored on ColumnAxis and column headings on ColumnAxis2.
        sheet.ColumnAxis.IsSummaryAfter = value;
      }
    }

    public bool ColumnHeadings
    {
      get
      {
        return sheet.ColumnAxis2.IsSummaryAfter;
      }

      set
      {
        sheet.ColumnAxis2.IsSummaryAfter = value;
      }
    }

    public bool IsPrinted = true;

    public HeadingVisibility(Worksheet3 a)
    {
      sheet = a;
    }

    /// <summary>
    /// Creates a copy of this instance.
    /// </summary>
    /// <param name="a">The new worksheet context.</param>
    /// <returns>The copy of this instance.</returns>
    public HeadingVisibility CloneFor(Worksheet3 a)
    {
      HeadingVisibility f = (HeadingVisibility)MemberwiseClone();
      // After rebinding, the copy's heading properties read and write the new sheet's axes.
      f.sheet = a;
      return f;
    }

    private Worksheet3 sheet;
  }

  /// <summary>
  /// Represents the worksheet settings for a sheet view.
  /// </summary>
  internal class DisplayFlags
  {
    /// <summary>pageSetUpPr fitToPage.</summary>
    public bool FitToPage;

    /// <summary>
    /// Creates the copy of this instance.
    /// </summary>
    /// <returns>The copy of this instance.</returns>
    public DisplayFlags Copy()
    {
      // All fields are value types, so this shallow copy is fully independent.
      return (DisplayFlags)MemberwiseClone();
    }

    /// <summary>pageSetUpPr autoPageBreaks.</summary>
    public bool AutoPageBreaks = true;
  }

  /// <summary>
  /// Represents the list of worksheet views.
  /// </summary>
  internal class SheetViewList
  {
    private readonly Worksheet3 sheet;

    public SheetViewList(Worksheet3 a)
    {
      sheet = a;
    }

    /// <summary>
    /// Creates a copy of this instance.
    /// </summary>
    /// <param name="a">A new worksheet reference.</param>
    /// <returns>The copy of the worksheet views.</returns>
    public SheetViewList CloneFor(Worksheet3 a)
    {
      var b = new SheetViewList(a);
      // Each view is cloned against the new sheet, so no view object is shared between the lists.
      foreach (var c in this.Views)
        b.Views.Add(c.CloneFor(a));
      return b;
    }

    /// <summary>
    /// Gets the list of worksheet views.
    /// </summary>
    public System.Collections.Generic.List<SheetView2> Views = new();
  }

  /// <summary>
  /// Represents the worksheet views.
  /// </summary>
  internal class SheetView2
  {
    private ViewMode mode;
    private Worksheet3 sheet;

    public bool ShowGridlines;

    public bool ShowHeaders;

    private bool? hasRowFreeze;

    /// <summary>
    /// Gets or sets whether horizontal gridlines are shown; null when the file does not say.
    /// </summary>
    public bool? ShowHorizontalGridlines { get { return hasRowFreeze; } set { hasRowFreeze = value; } }

    private bool? hasColumnFreeze;

    /// <summary>
    /// Gets or sets whether vertical gridlines are shown; null when the file does not say.
    /// </summary>
    public bool? ShowVerticalGridlines { get { return hasColumnFreeze; } set { hasColumnFreeze = value; } }

    /// <summary>
    /// Set while the workbook's windows are locked by its protection.
    /// </summary>
    public bool WindowProtected;

    public bool ShowZeros = true;

    public bool ShowRuler = true;

    public bool ShowWhitespace = true;

    /// <summary>
    /// Rows and columns frozen at the bottom and right edges (SpreadJS frozenTrailing*).
    /// </summary>
    public int FrozenTrailingRowCount, FrozenTrailingColumnCount;

    public bool FrozenTrailingRowStickToEdge, FrozenTrailingColumnStickToEdge;

    public bool IsRightToLeft;

    public bool IsSelected;

    public int CurrentRow;

    public int CurrentColumn;

    public int FrozenColumns;

    public FrozenPane PaneState;

    public bool AllowSelection
    {
      get
      {
        // True when either label kind is shown. Setting the value sets both.
        return ShowRowLabels || ShowColumnLabels;
      }

      set
      {
        ShowRowLabels = ShowColumnLabels = value;
      }
    }

    private int zoom = 100;

    private IntPair margins;

    public IntPair Margins
    {
      get
      {
        // When not frozen, the getter rewrites the stored margins through the sheet axes and keeps
        // the adjusted values.
        if (this.PaneState == null || this.PaneState.State != global::GrapeCity.Documents.Excel.PaneState.Frozen)
        {
          margins.First = sheet.ColumnAxis.SkipHidden(margins.First);
          margins.Second = sheet.ColumnAxis2.SkipHidden(margins.Second);
        }

        return margins;
      }

      set
      {
        // When frozen, the value goes to the pane's Anchor, and the stored margins are left
        // unchanged.
        if (this.PaneState != null && this.PaneState.State == global::GrapeCity.Documents.Excel.PaneState.Frozen)
          this.PaneState.Anchor = value;
        else
          margins = value;
      }
    }

    public bool ShowHeadings = true;

    public bool ShowFormulas = true;

    public bool ShowGrid = true;

    public bool ShowComments = true;

    public bool ShowObjects = true;

    public bool ShowBorders = true;

    public bool ShowScenarios = true;

    public bool ShowOutline = true;

    public Color2 PrintOrder = Color2.lop;

    public bool ShowRowLabels = true;

    public bool ShowColumnLabels = true;

    public int DefaultRowHeight = 64;

    /// <summary>
    /// Gets or sets the zoom level of the normal view.
    /// </summary>
    public int NormalZoom = 100;

    /// <summary>
    /// Gets or sets the zoom level of the page-break preview.
    /// </summary>
    public int PageBreakZoom = 60;

    /// <summary>
    /// Gets or sets the zoom level of the page-layout view.
    /// </summary>
    public int PageLayoutZoom = 100;

    public bool IsGridVisible = true;

    public System.Collections.Generic.List<SheetSelection> Selections = new();

    public System.Collections.Generic.List<ItemFilter> Filters = new();

    public SheetView2(Worksheet3 a)
    {
      sheet = a;
    }

    /// <summary>
    /// Creates a copy of this instance.
    /// </summary>
    /// <param name="a">The new worksheet reference.</param>
    /// <returns>The copy of this instance.</returns>
    public SheetView2 CloneFor(Worksheet3 a)
    {
      // The pane, the selections and the filters are copied so the clone shares none of them.
      // Other fields are copied member by member.
      SheetView2 bg = (SheetView2)MemberwiseClone();
      bg.sheet = a;
      if (this.PaneState != null)
        bg.PaneState = this.PaneState.Copy();
      bg.Selections = new();
      foreach (SheetSelection selection in this.Selections)
        bg.Selections.Add(selection.Copy());
      bg.Filters = new();
      foreach (ItemFilter filter in this.Filters)
        bg.Filters.Add(filter.Copy());

      return bg;
    }

    /// <summary>
    /// Gets or sets the type of this view.
    /// </summary>
    public ViewMode Mode
    {
      get { return mode; }

      set
      {
        // Setting the same mode again does nothing. A real change hides the grid and loads that
        // mode's saved zoom.
        if (mode != value)
        {
          mode = value;
          IsGridVisible = false;
          UpdateZoom();
        }
      }
    }

    private void UpdateZoom()
    {
      // Modes other than these three keep the current zoom.
      if (this.Mode == ViewMode.Normal)
        zoom = NormalZoom;
      else if (this.Mode == ViewMode.PageBreakPreview)
        zoom = PageBreakZoom;
      else if (this.Mode == ViewMode.PageLayout)
        zoom = PageLayoutZoom;
    }

    /// <summary>
    /// Gets or sets the worksheet zoom level.
    /// </summary>
    public int ZoomPercent
    {
      get
      {
        return zoom;
      }

      set
      {
        // The zoom is also saved into the current mode's slot, so switching back to that mode
        // restores it.
        zoom = value;
        IsGridVisible = false;
        if (this.Mode == ViewMode.Normal)
          NormalZoom = value;
        else if (this.Mode == ViewMode.PageBreakPreview)
          PageBreakZoom = value;
        else if (this.Mode == ViewMode.PageLayout)
          PageLayoutZoom = value;
      }
    }

    /// <summary>
    /// Resets the <see cref="ZoomPercent"/> property value without performing additional actions.
    /// </summary>
    /// <param name="a">The new <see cref="ZoomPercent"/> property value.</param>
    public void SetZoomRaw(int a)
    {
      // This bypasses the grid flag and the per-mode zoom slots.
      zoom = a;
    }

    /// <summary>
    /// Resets the <see cref="Mode"/> property value without performing additional actions.
    /// </summary>
    /// <param name="a">The new <see cref="Mode"/> property value.</param>
    public void SetModeRaw(ViewMode a)
    {
      // This bypasses the zoom reload and the grid flag change.
      mode = a;
    }

    internal int FrozenRowEnd
    {
      get
      {
        // PaneState must not be null here. The result is the offset plus the margin; for example,
        // RowOffset 3 with Margins.Second 10 gives 13. A zero offset gives 0, meaning no frozen
        // rows.
        if (this.PaneState.RowOffset != 0)
          return this.PaneState.RowOffset + Margins.Second;
        return 0;
      }
    }

    internal int FrozenColumnEnd
    {
      get
      {
        // This works like FrozenRowEnd, but for columns and using Margins.First.
        if (this.PaneState.ColumnOffset != 0)
          return this.PaneState.ColumnOffset + Margins.First;
        return 0;
      }
    }
  }

  /// <summary>
  /// Represents the frozen pane settings in the rendering mode.
  /// </summary>
  internal class FrozenPane
  {
    public int RowOffset;

    public int ColumnOffset;

    public IntPair Anchor;

    /// <summary>
    /// Gets or sets the active pane.
    /// </summary>
    public PaneRegion Corner = PaneRegion.TopLeft;


    public PaneState State;


    /// <summary>
    /// Creates a copy of this instance.
    /// </summary>
    /// <returns>The copy of this instance.</returns>
    public FrozenPane Copy()
    {
      // The clone is shallow; Anchor and the other fields are copied member by member.
      return (FrozenPane)MemberwiseClone();
    }
  }

  /// <summary>
  /// Represents a selection of a worksheet view.
  /// </summary>
  internal class SheetSelection
  {
    public PaneRegion Corner = PaneRegion.TopLeft;

    public IntPair Region;

    public int Index;

    /// <summary>
    /// The selected cells.
    /// </summary>
    public System.Collections.Generic.List<CellRange4> Cells = new() { new() { Row = 0, Column = 0, RowCount = 1, ColumnCount = 1 } };

    public ReferenceKind Mode = ReferenceKind.MultiRange;

    public RangeUnit ActivePane;

    /// <summary>
    /// Creates a copy of this instance.
    /// </summary>
    /// <returns>The copy of this instance.</returns>
    public SheetSelection Copy()
    {
      var g = (SheetSelection)MemberwiseClone();
      // A new list is created so that adding or removing ranges on the copy leaves the original's
      // list unchanged.
      g.Cells = new();
      foreach (var i in this.Cells)
        g.Cells.Add(i);
      return g;
    }
  }

  /// <summary>
  /// Represents filter information of a worksheet view.
  /// </summary>
  internal class ItemFilter
  {
    public bool IsEnabled;

    public bool IsTop;

    public bool IsBottom;

    public bool IsPercent;


    public PaneRegion Origin = PaneRegion.TopLeft;

    public int Rank;

    public int Start;

    public int End;


    public PivotFieldAxis Kind = PivotFieldAxis.AxisValues;

    public int StepCount;

    public int MinValue;

    public int MaxValue;


    public int Count;

    public int FirstIndex;

    public int LastIndex;


    public int Offset;

    public string Text;

    public FilterSettings Criteria;

    /// <summary>
    /// Creates a copy of this instance.
    /// </summary>
    /// <returns>The copy of this instance.</returns>
    public ItemFilter Copy()
    {
      var s = (ItemFilter)MemberwiseClone();
      // Criteria is cloned so the copied filter can be edited on its own.
      if (Criteria != null)
        s.Criteria = Criteria.Clone();
      return s;
    }
  }

  /// <summary>
  /// Represents the list of worksheet view options.
  /// </summary>
  internal class SheetViewOptionsList
  {
    private readonly Worksheet3 sheet;

    /// <summary>
    /// Gets a list of worksheet view options.
    /// </summary>
    public System.Collections.Generic.List<SheetViewOptions> Options = new();

    public SheetViewOptionsList(Worksheet3 a)
    {
      sheet = a;
    }

    /// <summary>
    /// Creates a copy of this instance.
    /// </summary>
    /// <param name="a">A new worksheet reference.</param>
    /// <returns>The copy of the worksheet view options.</returns>
    public SheetViewOptionsList CloneFor(Worksheet3 a)
    {
      var e = new SheetViewOptionsList(a);
      foreach (var g in this.Options)
        e.Options.Add(g.CloneFor(a));
      return e;
    }
  }

  /// <summary>
  /// Represents the view options of a worksheet.
  /// </summary>
  internal class SheetViewOptions
  {
    /// <summary>
    /// The defaults here differ from SheetView2 in places; for example, headings are off by default
    /// here.
    /// </summary>
    private int rowHeight = 64;
    private bool showHeadings;
    private bool showGridlines;
    private bool showFormulas;
    private string title;
    private bool showRowHeaders;
    private bool showColumnHeaders;
    private bool showObjects = true;
    private bool showComments;
    private int zoom = 100;
    private bool showScrollBars;
    private bool showTabs;
    private bool showRuler;
    private bool showFormulaBar = true;
    private bool showStatusBar = true;
    private bool showTitles = true;
    private bool selected = true;
    private Visibility viewVisibility = Visibility.Visible;
    private IntPair margins;
    private ViewMode viewMode;
    private AutoFilterColumn settings;
    private FrozenPane pane;
    private System.Collections.Generic.List<PageBreak> items;
    private System.Collections.Generic.List<PageBreak> secondaryItems;
    private PrintFlags printLayout;
    private PageSetup links;
    private HeaderFooterText theme;
    private PageMargins customization;
    private SheetSelection selection;

    public int RowHeight { get { return rowHeight; } set { rowHeight = value; } }

    public bool ShowHeadings { get { return showHeadings; } set { showHeadings = value; } }

    public bool ShowGridlines { get { return showGridlines; } set { showGridlines = value; } }

    public bool ShowFormulas { get { return showFormulas; } set { showFormulas = value; } }

    public string Title { get { return title; } set { title = value; } }

    public bool ShowRowHeaders { get { return showRowHeaders; } set { showRowHeaders = value; } }

    public bool ShowColumnHeaders { get { return showColumnHeaders; } set { showColumnHeaders = value; } }

    public bool ShowObjects { get { return showObjects; } set { showObjects = value; } }

    public bool ShowComments { get { return showComments; } set { showComments = value; } }

    public int Zoom { get { return zoom; } set { zoom = value; } }

    public bool ShowScrollBars { get { return showScrollBars; } set { showScrollBars = value; } }

    public bool ShowTabs { get { return showTabs; } set { showTabs = value; } }

    public bool ShowRuler { get { return showRuler; } set { showRuler = value; } }

    public bool ShowFormulaBar { get { return showFormulaBar; } set { showFormulaBar = value; } }

    public bool ShowStatusBar { get { return showStatusBar; } set { showStatusBar = value; } }

    public bool ShowTitles { get { return showTitles; } set { showTitles = value; } }

    public bool Selected { get { return selected; } set { selected = value; } }

    public Visibility ViewVisibility { get { return viewVisibility; } set { viewVisibility = value; } }

    public IntPair Margins
    {
      get
      {
        if (this.Pane == null || this.Pane.State != PaneState.Frozen)
        {
          margins.First = sheet.ColumnAxis.SkipHidden(margins.First);
          margins.Second = sheet.ColumnAxis2.SkipHidden(margins.Second);
        }

        return margins;
      }

      set
      {
        if (this.Pane != null && this.Pane.State == PaneState.Frozen)
          this.Pane.Anchor = value;
        else
          margins = value;
      }
    }

    public ViewMode ViewMode { get { return viewMode; } set { viewMode = value; } }

    public AutoFilterColumn Settings { get { return settings; } set { settings = value; } }

    public FrozenPane Pane { get { return pane; } set { pane = value; } }

    public System.Collections.Generic.List<PageBreak> Items { get { return items; } set { items = value; } }

    public System.Collections.Generic.List<PageBreak> SecondaryItems { get { return secondaryItems; } set { secondaryItems = value; } }

    public PrintFlags PrintLayout { get { return printLayout; } set { printLayout = value; } }

    public PageSetup Links { get { return links; } set { links = value; } }

    public HeaderFooterText Theme { get { return theme; } set { theme = value; } }

    public PageMargins Customization { get { return customization; } set { customization = value; } }

    public SheetSelection Selection { get { return this.selection; } set { this.selection = value; } }

    public SheetViewOptions(Worksheet3 a)
    {
      sheet = a;
    }

    /// <summary>
    /// Creates a copy of this instance.
    /// </summary>
    /// <param name="a">The new worksheet reference.</param>
    /// <returns>The copy of this instance.</returns>
    public SheetViewOptions CloneFor(Worksheet3 a)
    {
      // The clone is shallow. Items, SecondaryItems, Settings and the page settings stay shared
      // with the original; only Pane and Selection are copied.
      SheetViewOptions @do = (SheetViewOptions)MemberwiseClone();
      @do.sheet = a;
      if (this.Pane != null)
        @do.Pane = this.Pane.Copy();
      if (this.Selection != null)
        @do.Selection = this.Selection.Copy();
      return @do;
    }

    private Worksheet3 sheet;
  }

  /// <summary>
  /// Represents a worksheet protection policy. 
  /// </summary>
  internal class ProtectionOptions
  {
    /// <summary>
    /// The default count of hash iterations.
    /// </summary>
    private const int DefaultIterations = 100000;

    /// <summary>
    /// The default hash algorithm.
    /// </summary>
    private const string DefaultHashAlgorithm = "SHA-512";

    public string Password;

    public bool PasswordHashed;

    public bool AllowSelectLockedCells;

    public bool AllowSelectUnlockedCells;

    public bool AllowFormatCells;

    public bool AllowFormatColumns;

    public bool AllowFormatRows;

    public bool AllowInsertColumns;

    public bool AllowInsertRows;

    public bool AllowInsertHyperlinks;

    public bool AllowDeleteColumns;

    public bool AllowDeleteRows;

    public bool AllowSort;

    public bool LockCells = true;

    public bool AllowFilter;

    public bool AllowPivotTables;

    public bool AllowEditObjects;

    public bool LockWindows = true;

    public bool AllowEditScenarios;

    public bool AllowEditRanges;

    public bool AllowSelectObjects;

    public bool AllowFormatting;

    /// <summary>
    /// Gets or sets the hash iteration count.
    /// </summary>
    public int Iterations = 100000;

    /// <summary>
    /// Gets or sets the password hash.
    /// </summary>
    public string PasswordHash;

    /// <summary>
    /// Gets or sets the salt value used for generating the password hash.
    /// </summary>
    public string Salt;

    public bool UsePasswordHash;

    /// <summary>
    /// Gets or sets the type of hash algorithm used for generating the password hash.
    /// </summary>
    public string HashAlgorithm = "SHA-512";

    public bool AllowAutoFilter;

    public bool AllowPasswordChange;

    /// <summary>
    /// Gets whether the options are in the default state.
    /// </summary>
    public bool IsDefault
    {
      get
      {
        // This checks the same fields that Reset restores, and the two lists must be kept in step.
        return Password == null && !PasswordHashed && !AllowSelectLockedCells && !AllowSelectUnlockedCells && !AllowFormatCells && !AllowFormatColumns && !AllowFormatRows && !AllowInsertColumns && !AllowInsertRows && !AllowInsertHyperlinks && !AllowDeleteColumns && !AllowDeleteRows && !AllowSort && LockCells && !AllowFilter && !AllowPivotTables && !AllowEditObjects && LockWindows && Iterations == 100000 && PasswordHash == null && Salt == null && !UsePasswordHash && HashAlgorithm.Equals("SHA-512");
      }
    }

    /// <summary>
    /// Creates a copy of this instance.
    /// </summary>
    /// <returns>The copy of this instance.</returns>
    public ProtectionOptions Copy()
    {
      // All fields are value types or strings, so the shallow copy does not share mutable state.
      return (ProtectionOptions)MemberwiseClone();
    }

    /// <summary>
    /// Validates the specified password against the password protection hash.
    /// </summary>
    /// <param name="a">The password to validate.</param>
    /// <returns><see langword="true"/> if the password is valid; othewise <see langword="false"/>.</returns>
    public bool Verify(string a)
    {
      // Both the plain password and the hash settings are passed in, so either form of stored
      // protection can be checked.
      return HashHelper.VerifyHash(a, Password, HashAlgorithm, Salt, Iterations, PasswordHash);
    }

    /// <summary>
    /// Computes a new salt and the password hash for the specified password.
    /// </summary>
    /// <param name="a">The password to use.</param>
    public void SetPassword(string a)
    {
      // A new salt is made on every call, so the same password gives a different hash each time.
      // The salt must be set before the hash is computed.
      Salt = HashHelper.CreateToken();
      // The current HashAlgorithm and Iterations are used, so set those before calling this.
      PasswordHash = HashHelper.ComputeSaltedHash(a, HashAlgorithm, Salt, Iterations);
    }

    /// <summary>
    /// Resets the options to their default state.
    /// </summary>
    public void Reset()
    {
      Password = null;
      PasswordHashed = false;
      AllowSelectLockedCells = false;
      AllowSelectUnlockedCells = false;
      AllowFormatCells = false;
      AllowFormatColumns = false;
      AllowFormatRows = false;
      AllowInsertColumns = false;
      AllowInsertRows = false;
      AllowInsertHyperlinks = false;
      AllowDeleteColumns = false;
      AllowDeleteRows = false;
      AllowSort = false;
      LockCells = true;
      AllowFilter = false;
      AllowPivotTables = false;
      AllowEditObjects = false;
      LockWindows = true;
      // These values must match the defaults in the field initialisers and in IsDefault.
      Iterations = 100000;
      PasswordHash = null;
      Salt = null;
      UsePasswordHash = false;
      HashAlgorithm = "SHA-512";
    }
  }
}
