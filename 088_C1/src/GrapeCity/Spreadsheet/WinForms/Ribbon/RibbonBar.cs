/*
 * Builds and runs a ribbon bar's application menu (new, open, save, print, recent documents,
 * properties, about, exit) against an attached spreadsheet control. BuildApplicationMenu creates
 * the items once, and every drop-down of the menu runs UpdateApplicationMenuState, which enables
 * items for the active sheet and rebuilds the recent-document entries from commandHost. Command
 * handlers share commandHost, currentFilePath and IsUpdatingState with the rest of the bar.
 * OpenDocument loads from a dialog, a path or an in-memory stream, then records the file and
 * refreshes the galleries and ribbon state. Dispose unhooks the spreadsheet and stops the refresh
 * timer before the base control is released.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using GrapeCity.Common;
using GrapeCity.Spreadsheet.UI;
using C1.Win.Ribbon;
using FarPoint.Excel;
using FarPoint.Win.DPISupporting;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Controls;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
  using Font = System.Drawing.Font; // not GrapeCity.Spreadsheet.Font
  using Color = System.Drawing.Color; // not GrapeCity.Spreadsheet.Color
  using DrawItemEventArgs = System.Windows.Forms.DrawItemEventArgs; // the ribbon button's, not C1.Win.Ribbon's
  [DesignerSerializer("GrapeCity.Win.Ribbon.Design.Surface.Core.GrapeCityRibbonBarSerializer, GrapeCity.Win.Ribbon.Design.Surface.Core, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
  [Designer("GrapeCity.Win.Ribbon.Design.Surface.Core.GrapeCityRibbonBarDesigner, GrapeCity.Win.Ribbon.Design.Surface.Core, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457")]
  [System.ComponentModel.LicenseProvider(typeof (SpreadLicenseProvider))]
  [ToolboxItem(true)]
  [System.Drawing.ToolboxBitmap(typeof (RibbonBar), "Resources.RibbonBar.png")]
  [global::ResourceDescriptionAttribute("RibbonBar")]
  public partial class RibbonBar : Control, IC1RibbonHolder
  {
    /// <summary>
    /// Width of the application menu's left pane, read once from the resources by
    /// RebuildRecentDocuments; zero means it has not been read yet.
    /// </summary>
    private int leftPanelWidth;
    /// <summary>
    /// Path of the last file OpenDocument loaded as Excel, native or XML; set to null when such a
    /// load fails and when a text or CSV file is imported.
    /// </summary>
    private string currentFilePath;
    private string commandName;
    /// <summary>The application menu's recent documents (loaded and saved by the menu's commands).</summary>
    private global::RecentDocumentList commandHost = new global::RecentDocumentList();
    private ExcelSaveFlags saveFlags;
    private bool isLayoutSuspended;
    private bool hasPendingUpdate;
    private bool isDesignMode;
    /// <summary>Raised while the bar sets its items' states in code, so the items run no command.</summary>
    internal bool IsUpdatingState { get; set; }
    private const string ChartDesignImagePath = "GrapeCity.Spreadsheet.WinForms.Ribbon.Resources.Images.ChartDesign";
    private GrapeCity.Spreadsheet.Charts.ChartType chartType;
    private ContextMenuStripEx spreadContextMenu;
    private ContextMenuStripEx contextMenu;
    private const int DefaultMaxItems = 100;
    private const int FlagOne = 1;
    private const int BorderWidth = 2;
    private const int FlagFour = 4;
    private const int FlagEight = 8;
    private const int BuilderCapacity = 16;
    private const int IconSize = 32;
    private const int HotLightState = 64;
    private const int BorderStyleNone = 128;
    private const int AllFlagsMask = 191;
    private const int NoColorIndex = -1;
    private const int HotLightFill = -657931;
    private const int HotBorderColor = -3684409;
    private const int NoColorIndexAlt = -1;
    private const int FillColor = -1315861;
    private const int AccentColorArgb = -10395295;
    private const int DefaultBorderWidth = 3;
    private const int BandedRowsActionId = 10;
    private const int BorderColor = -8355712;
    private static string defaultFontName;
    private static string defaultThemeName;
    /// <summary>
    /// Cleared by Dispose after its events are unhooked, so the bar holds no reference to a
    /// spreadsheet it no longer serves.
    /// </summary>
    private RalraNo spreadControl;

    /// <summary>The spreadsheet the ribbon is attached to (Attach/Detach set it).</summary>
    public RalraNo Spread => spreadControl;

    /// <summary>Disables (false) or restores (true) the groups of every tab; the calls nest as the tabs' BeginUpdate/EndUpdate do.</summary>
    internal void SetRibbonGroupsEnabled(bool enabled)
    {
      // Each false call puts every tab into an update, and each true call ends one, so callers
      // should balance the two.
      foreach (RibbonTab tab in this.tabs)
      {
        if (enabled)
          tab.EndUpdate();
        else
          tab.BeginUpdate();
      }
    }

    /// <summary>True while the contextual tabs wait for a refresh (the ribbon refreshes them before it paints).</summary>
    internal bool Pending => this.isStateStale;

    /// <summary>Shows and hides the contextual tabs for the current selection.</summary>
    internal void RefreshStateContextualTabs()
    {
      // The flag is cleared before the update, so a request that marks the tabs stale again while
      // UpdateTabsForSelection runs is kept and not lost.
      this.isStateStale = false;
      this.UpdateTabsForSelection();
    }

    /// <summary>The attached grid's workbook and active sheet as the spreadsheet engine's; null when none is attached.</summary>
    internal GrapeCity.Spreadsheet.Workbook Workbook => spreadControl == null ? null : (GrapeCity.Spreadsheet.Workbook)(object)spreadControl.AsWorkbook();

    /// <summary>
    /// Reads the grid's active sheet and casts the result of AsWorksheet to the engine's worksheet
    /// type.
    /// </summary>
    internal GrapeCity.Spreadsheet.Worksheet ActiveWorksheet => spreadControl == null ? null : (GrapeCity.Spreadsheet.Worksheet)spreadControl.ActiveSheet.AsWorksheet();

    private global::C1ThemeController2 commandState;
    private SpreadC1Ribbon ribbonHost;
    private RibbonTabCollection tabs;
    private RibbonTabGroupCollection contextualTabGroupsCollection;
    /// <summary>
    /// State arguments held for a later refresh of the ribbon.
    /// </summary>
    private StateEventArgs pendingState;
    /// <summary>
    /// Stopped and disposed in Dispose and set to null there.
    /// </summary>
    private System.Windows.Forms.Timer refreshTimer;
    private global::RibbonStateFlags commandRouter;
    /// <summary>
    /// Set when the contextual tabs need a refresh; Pending reports it and
    /// RefreshStateContextualTabs clears it.
    /// </summary>
    private bool isStateStale;
    private FormulaBar formulaBar;
    private int lastStateCode;
    private bool isExecutingCommand;
    private bool? pendingRefreshLock;
    private bool? pendingRefreshFlag;
    /// <summary>
    /// When true, OpenDocument rebuilds the whole ribbon if the load changed the lowest bit of the
    /// spreadsheet's legacy behaviors.
    /// </summary>
    private bool shouldResetOnLoad;
    private int ribbonWidth;
    private float scaleFactor;
    private global::InteractionState themeManager;
    private static GrapeCity.Core.ThemeFontScheme[] customFontSchemes;
    private static GrapeCity.Core.ThemeColorScheme[] colorSchemes;
    private static GrapeCity.Core.Theme[] customThemes;
    private EventHandler<StateEventArgs> beforeRefreshStateHandler;
    private EventHandler<CancelEventArgs> closingHandler;
    private EventHandler<ExecuteCommandEventArgs> beforeCommandHandler;
    private EventHandler<ExecuteCommandEventArgs> afterCommandHandler;
    private RalraNo editorSpread;
    private IRichTextEditor richTextEditor;
    private global::RibbonGroup2 activeGroup;
    private ArrayList cellTypePlugins;
    private RibbonToolBar fontToolBar;
    private const string Indent = "    ";
    private SheetView activeSheetView;
    private FarPoint.Win.Spread.Model.CellRange cameraRange;
    private bool isCameraPlacing;
    private static PrintMargin MarginsNormal;
    private static PrintMargin MarginsWide;
    private static PrintMargin MarginsNarrow;
    private bool? landscapeDefault;
    private const int AreaChartCode = 60;
    private static Stream resourceStream;

    /// <summary>
    /// Win32 GDI entry points for a memory device context, a DIB section created for it, selecting
    /// a GDI object into it, and releasing the object and the context.
    /// </summary>
    [DllImport("gdi32.dll", EntryPoint = "CreateCompatibleDC")]
    private static extern IntPtr CreateCompatibleDC(IntPtr hdc);

    [DllImport("gdi32.dll", EntryPoint = "CreateDIBSection")]
    private static extern IntPtr CreateDIBSection(IntPtr hdc, [In] [MarshalAs(UnmanagedType.LPStruct)] RibbonBar.BitmapData2 bitmapInfo, uint usage, out IntPtr bits, IntPtr section, uint offset);

    [DllImport("gdi32.dll", EntryPoint = "SelectObject")]
    private static extern IntPtr SelectObject(IntPtr hdc, IntPtr gdiObject);

    [DllImport("gdi32", EntryPoint = "DeleteObject")]
    private static extern bool DeleteObject(IntPtr gdiObject);

    [DllImport("gdi32.dll", EntryPoint = "DeleteDC")]
    private static extern IntPtr DeleteDC(IntPtr hdc);

    /// <summary>
    /// The spreadsheet is unhooked only if it is still alive; the timer is stopped before it is
    /// disposed so no tick reaches a bar being torn down.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (this.spreadControl != null && !this.spreadControl.IsDisposed)
      {
        this.UnhookSpread(this.spreadControl);
        this.spreadControl = (RalraNo) null;
      }
      if (this.refreshTimer != null)
      {
        this.refreshTimer.Stop();
        this.refreshTimer.Dispose();
        this.refreshTimer = (System.Windows.Forms.Timer) null;
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Existing pane items are cleared and disposed first, so the menu holds only the items created
    /// here.
    /// </summary>
    private void BuildApplicationMenu(global::RibbonResourceManager resources)
    {
      RibbonApplicationMenu applicationMenu = this.ApplicationMenu;
      applicationMenu.LeftPaneItems.ClearAndDisposeItems();
      applicationMenu.RightPaneItems.ClearAndDisposeItems();
      applicationMenu.BottomPaneItems.ClearAndDisposeItems();
      applicationMenu.Visible = true;
      applicationMenu.DropDown += new EventHandler(this.UpdateApplicationMenuState);
      applicationMenu.Appearance = AppMenuAppearance.Compact;
      int result;
      // The drop-down width changes only when the resource string parses as an integer; otherwise
      // the current width stays.
      if (int.TryParse(resources.GetString("ApplicationMenu.DropDownWidth"), out result))
        applicationMenu.DropDownWidth = result;
      RibbonButton ribbonButton1 = new RibbonButton("New");
      RibbonButton ribbonButton2 = new RibbonButton("Open");
      RibbonButton ribbonButton3 = new RibbonButton("Save");
      RibbonButton ribbonButton4 = new RibbonButton("SaveAs");
      // The Print split button holds a title label, a separator, then the Print, PrintPdf and
      // PrintPreview buttons.
      RibbonSplitButton ribbonSplitButton = new RibbonSplitButton("Print");
      RibbonButton ribbonButton5 = new RibbonButton("Print");
      RibbonButton ribbonButton6 = new RibbonButton("PrintPdf");
      RibbonButton ribbonButton7 = new RibbonButton("PrintPreview");
      RibbonLabel ribbonLabel = new RibbonLabel("PrintPanelTitle");
      ribbonSplitButton.Items.Add((RibbonItem) ribbonLabel);
      ribbonSplitButton.Items.AddSeparator();
      ribbonSplitButton.Items.Add((RibbonItem) ribbonButton5);
      ribbonSplitButton.Items.Add((RibbonItem) ribbonButton6);
      ribbonSplitButton.Items.Add((RibbonItem) ribbonButton7);
      RibbonButton ribbonButton8 = new RibbonButton("Properties");
      RibbonButton ribbonButton9 = new RibbonButton("About");
      RibbonButton ribbonButton10 = new RibbonButton("Exit");
      applicationMenu.LeftPaneItems.Add((RibbonItem) ribbonButton1);
      applicationMenu.LeftPaneItems.Add((RibbonItem) ribbonButton2);
      applicationMenu.LeftPaneItems.Add((RibbonItem) ribbonButton3);
      applicationMenu.LeftPaneItems.Add((RibbonItem) ribbonButton4);
      applicationMenu.LeftPaneItems.Add((RibbonItem) new RibbonSeparator());
      applicationMenu.LeftPaneItems.Add((RibbonItem) ribbonSplitButton);
      applicationMenu.LeftPaneItems.Add((RibbonItem) new RibbonSeparator());
      applicationMenu.LeftPaneItems.Add((RibbonItem) ribbonButton8);
      applicationMenu.BottomPaneItems.Add((RibbonItem) ribbonButton9);
      applicationMenu.BottomPaneItems.Add((RibbonItem) ribbonButton10);
      ribbonButton1.ShortcutKeys = Keys.Control | Keys.N;
      ribbonButton2.ShortcutKeys = Keys.Control | Keys.O;
      ribbonButton3.ShortcutKeys = Keys.Control | Keys.S;
      ribbonSplitButton.ShortcutKeys = Keys.Control | Keys.P;
      // Header of the recent-document list; it is disabled and owner-drawn through
      // DrawRecentDocumentItem, so it shows text but runs no command.
      RibbonButton ribbonButton11 = new RibbonButton();
      ribbonButton11.Enabled = false;
      ribbonButton11.OwnerDraw = true;
      ribbonButton11.DrawItem += new EventHandler<DrawItemEventArgs>(this.DrawRecentDocumentItem);
      ribbonButton11.Name = "RecentDocuments";
      // The clear entry can be selected inside the list, and the same draw handler paints it in
      // red.
      RibbonButton ribbonButton12 = new RibbonButton();
      ribbonButton12.SelectableInListItem = true;
      ribbonButton12.OwnerDraw = true;
      ribbonButton12.DrawItem += new EventHandler<DrawItemEventArgs>(this.DrawRecentDocumentItem);
      ribbonButton12.Name = "ClearRecentDocuments";
      // Right pane index 0 is this list item (header plus clear entry) and index 1 is the
      // separator; RebuildRecentDocuments keeps both and appends files after them.
      RibbonListItem ribbonListItem1 = new RibbonListItem((RibbonItem) ribbonButton11);
      ribbonListItem1.Name = "RecentDocumentList";
      RibbonListItem ribbonListItem2 = new RibbonListItem((RibbonItem) new RibbonSeparator());
      ribbonListItem1.Name = "RecentDocumentList";
      ribbonListItem1.AllowSelection = false;
      ribbonListItem1.Items.Add((RibbonItem) ribbonButton12);
      applicationMenu.RightPaneItems.Add((RibbonItem) ribbonListItem1);
      applicationMenu.RightPaneItems.Add((RibbonItem) ribbonListItem2);
      // Resources are applied after all items are in the menu; icons are then set by name and
      // index for each button that gets one.
      resources.ApplyItemResources(applicationMenu.AppMenu, (string) null);
      ribbonButton1.IconSet.SetIcon("BlankPage", 14, (object) null, false);
      ribbonButton2.IconSet.SetIcon("Open", 185, (object) null, false);
      ribbonButton3.IconSet.SetIcon("Save", 244, (object) null, false);
      ribbonButton4.IconSet.SetIcon("SaveAs", 245, (object) null, false);
      ribbonSplitButton.IconSet.SetIcon("Print", 211, (object) null, false);
      ribbonButton5.IconSet.SetIcon("Print", 211, (object) null, false);
      ribbonButton7.IconSet.SetIcon("PrintPreview", 214, (object) null, false);
      ribbonButton9.IconSet.SetIcon("Help1", 132, (object) null, false);
      ribbonButton10.IconSet.SetIcon("Close1", 38, (object) null, false);
    }

    private bool HandleUndoCommand(BuiltInCommands command, object parameter)
    {
      this.commandHost.Save();
      return true;
    }

    private bool HandleRedoCommand(BuiltInCommands command, object parameter)
    {
      this.commandHost.Load();
      return true;
    }

    /// <summary>
    /// Runs on every drop-down of the application menu, so item states and recent files reflect the
    /// moment the menu opens.
    /// </summary>
    private void UpdateApplicationMenuState(object sender, EventArgs e)
    {
      RibbonApplicationMenu applicationMenu = this.ApplicationMenu;
      Worksheet sheet = this.ActiveWorksheet;
      // Saving and printing need an active sheet that is visible, or the DesignerBehaviors flag
      // EditSheetHidden; a hidden sheet without that flag disables Save, SaveAs and the Print
      // split button.
      bool canSaveOrPrint = sheet != null && (sheet.Visible == SheetVisibility.Visible || ((int) this.Spread.DesignerBehaviors & (int) DesignerBehaviors.EditSheetHidden) != 0);
      foreach (RibbonItem leftPaneItem in (IEnumerable<RibbonItem>) applicationMenu.LeftPaneItems)
      {
        switch (leftPaneItem.Name)
        {
          case "New":
          case "Open":
            // New and Open are disabled while the spreadsheet reports EditMode2.
            leftPaneItem.Enabled = !this.Spread.EditMode2;
            continue;
          case "Save":
          case "SaveAs":
          case "Print":
            leftPaneItem.Enabled = canSaveOrPrint;
            continue;
          default:
            continue;
        }
      }
      List<global::RecentDocument> fileItems = this.commandHost.Items;
      this.RebuildRecentDocuments(applicationMenu, fileItems);
      // The clear entry is enabled only when at least one recent document exists.
      if (applicationMenu.RightPaneItems[0] is RibbonListItem)
        this.SetNamedItemEnabled(((RibbonListItem) applicationMenu.RightPaneItems[0]).LegacyName.Items, "ClearRecentDocuments", fileItems.Count > 0, (string) null);
    }

    /// <summary>
    /// Removes every right pane item from the end down to index 2, keeping the list header and
    /// separator, then appends one numbered entry per document.
    /// </summary>
    private void RebuildRecentDocuments(RibbonApplicationMenu menu, List<global::RecentDocument> documents)
    {
      ResourceManager resource = CreateRibbonResources();
      for (int index = menu.RightPaneItems.Count - 1; index > 1; --index)
        menu.RightPaneItems.Remove(menu.RightPaneItems[index]);
      int itemNumber = 1;
      foreach (global::RecentDocument fileItem in documents)
      {
        RibbonButton ribbonButton = new RibbonButton();
        RibbonListItem ribbonListItem = new RibbonListItem((RibbonItem) ribbonButton);
        // Entries are numbered from 1 in list order, for example "1 Budget.xlsx".
        string text = string.Format("{0} {1}", (object) itemNumber, (object) fileItem.DisplayName);
        Graphics graphics = Graphics.FromHwnd(IntPtr.Zero);
        // The left pane width is loaded from the resources on first use and cached in
        // leftPanelWidth.
        if (this.leftPanelWidth == 0)
        {
          this.leftPanelWidth = 135;
          int.TryParse(resource.GetString("ApplicationMenu.LeftPanelWidth").ToString(), out this.leftPanelWidth);
        }
        // Text is shortened to fit the drop-down width less the left pane and 5 pixels; with a
        // width of 400 and a left pane of 135 the path gets 260 pixels.
        string str = this.commandHost.EllipsizePath(text, menu.DropDownWidth - this.leftPanelWidth - 5, graphics);
        // The screen graphics object serves only for measuring and is disposed right after.
        graphics.Dispose();
        // The leading ampersand makes the entry's first character, its number, the access key.
        ribbonButton.Text = "&" + str;
        ribbonListItem.Items.Add((RibbonItem) ribbonButton);
        ribbonListItem.Name = "OpenRecentDocument";
        // The file path travels as the command parameter, which HandleOpenFromRecent passes on to
        // OpenDocument as a path string.
        ribbonListItem.CommandParameter = (object) fileItem.FilePath;
        menu.RightPaneItems.Add((RibbonItem) ribbonListItem);
        ++itemNumber;
      }
    }

    /// <summary>
    /// Draws the item's text at 7.5 points, aligned right and near the bottom; the clear entry is
    /// red and the header black.
    /// </summary>
    private void DrawRecentDocumentItem(object sender, DrawItemEventArgs e)
    {
      RibbonApplicationMenu applicationMenu = this.ApplicationMenu;
      RibbonButton ribbonButton = (RibbonButton) sender;
      SolidBrush solidBrush = (SolidBrush) null;
      Font font = new Font(Control.DefaultFont.Name, 7.5f);
      solidBrush = new SolidBrush(ribbonButton.Name == "ClearRecentDocuments" ? Color.Red : Color.Black);
      float height = e.Graphics.MeasureString(ribbonButton.Text, font).Height;
      float width = e.Graphics.MeasureString(ribbonButton.Text, font).Width;
      // The right edge is the lesser of the DPI-scaled drop-down width and the item's right bound;
      // with a width of 300 at scale 1.5 and bounds ending at 510, the edge is 450, so text 60
      // pixels wide starts at 386.
      float rightEdge = Math.Min((float) applicationMenu.DropDownWidth * DPIUtils.ScaleFactor, (float) (e.Bounds.X + e.Bounds.Width));
      e.Graphics.DrawString(ribbonButton.Text, font, (Brush) solidBrush, rightEdge - width - 4f, (float) (e.Bounds.Y + e.Bounds.Height) - height - 2f);
      solidBrush.Dispose();
      font.Dispose();
    }

    /// <summary>
    /// The pane is rebuilt at once so the open menu shows the emptied list.
    /// </summary>
    private bool HandleClearRecentDocuments(BuiltInCommands command, object parameter)
    {
      this.commandHost.Items.Clear();
      this.RebuildRecentDocuments(this.ApplicationMenu, this.commandHost.Items);
      return true;
    }

    /// <summary>
    /// Asks for confirmation with No as default; only a Yes resets the grid and returns true.
    /// </summary>
    private bool HandleResetCommand(BuiltInCommands command, object parameter)
    {
      ResourceManager resourceManager = GetResourceManager();
      DialogResult dialogResult = MessageBox.Show(resourceManager.GetString("ResetPrompt"), this.spreadControl.MessageBoxCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);
      if (dialogResult == DialogResult.Yes)
      {
        // IsUpdatingState stays true during the reset so items changed by it run no command.
        this.IsUpdatingState = true;
        this.Spread.StopEditing();
        // Calculation features, feature switches and legacy behaviors are captured before Reset
        // and written back after it, so the reset keeps them.
        CalcFeatures calcFeatures = this.spreadControl.AsWorkbook().WorkbookSet.CalculationEngine.CalcFeatures;
        IFeatures features = this.spreadControl.Features;
        LegacyBehaviors legacyBehaviors = this.spreadControl.LegacyBehaviors;
        // Layout stays suspended across the reset and the restore, and resumes before the ribbon
        // state is refreshed.
        this.spreadControl.SuspendLayout();
        this.spreadControl.Reset(false);
        this.spreadControl.LegacyBehaviors = legacyBehaviors;
        this.spreadControl.Features.RichClipboard = features.RichClipboard;
        this.spreadControl.Features.RichText = features.RichText;
        this.spreadControl.Features.RichTextEdit = features.RichTextEdit;
        this.spreadControl.Features.EnhancedShapeEngine = features.EnhancedShapeEngine;
        this.spreadControl.Features.ExcelCompatibleKeyboardShortcuts = features.ExcelCompatibleKeyboardShortcuts;
        this.spreadControl.Features.ExcelCompatiblePrinting = features.ExcelCompatiblePrinting;
        this.spreadControl.Features.AutoCreateHyperlink = features.AutoCreateHyperlink;
        this.spreadControl.Features.AutoExpandTable = features.AutoExpandTable;
        this.spreadControl.Features.AutoCreateCalculatedTableColumns = features.AutoCreateCalculatedTableColumns;
        this.spreadControl.AsWorkbook().WorkbookSet.CalculationEngine.CalcFeatures = calcFeatures;
        this.spreadControl.ResumeLayout();
        this.IsUpdatingState = false;
        this.RefreshAllState();
        this.RefreshState(false);
      }
      return dialogResult == DialogResult.Yes;
    }

    private bool HandleOpenFromRecent(BuiltInCommands command, object parameter)
    {
      return this.OpenDocument(parameter);
    }

    /// <summary>
    /// Rebuilds the cell style, table style and quick style galleries, which depend on the loaded
    /// workbook; used after a reset or a load.
    /// </summary>
    private void RefreshAllState()
    {
      this.RefreshCellStylesGallery();
      this.RefreshTableStyleGalleries();
      this.RebuildQuickStyles();
    }

    private bool HandleOpenCommand(BuiltInCommands command, object parameter)
    {
      return this.OpenDocument(parameter);
    }

    private void InitializeLayoutPlaceholder()
    {
    }

    /// <summary>
    /// A null source shows the open dialog, a string is taken as a file path, a tuple is a stream
    /// held in memory, and any other value goes on as accepted with no file name and no stream.
    /// </summary>
    private bool OpenDocument(object source)
    {
      this.Spread.StopEditing();
      bool loadFailed = false;
      DialogResult dialogResult = DialogResult.None;
      global::OpenFlagsFileDialog obj = new global::OpenFlagsFileDialog();
      OpenFileDialog openFileDialog = (OpenFileDialog) (object) obj.InnerDialog;
      Form form = this.FindForm();
      bool fromMemory = false;
      switch (source)
      {
        case null:
          form.Activate();
          dialogResult = obj.ShowDialog(form);
          break;
        case string _:
          openFileDialog.FileName = (string) source;
          dialogResult = DialogResult.OK;
          break;
        case Tuple<GrapeCity.Core.ChunkedMemoryStream, bool, CalcFeatures> _:
          fromMemory = true;
          dialogResult = DialogResult.OK;
          break;
        default:
          dialogResult = DialogResult.OK;
          break;
      }
      if (dialogResult == DialogResult.OK)
      {
        LegacyBehaviors legacyBehaviors = this.spreadControl.LegacyBehaviors;
        // A value of -1 means no position was read; only indexes above zero are written back after
        // the load.
        int activeRow = -1;
        int activeColumn = -1;
        ResourceManager resource = GetResourceManager();
        // Layout stays suspended during the load; the text import branch resumes it before its
        // options dialog and suspends it again afterwards, so the single ResumeLayout below stays
        // balanced.
        this.spreadControl.SuspendLayout();
        try
        {
          Cursor.Current = Cursors.WaitCursor;
          if (openFileDialog.FileName != null && openFileDialog.FileName.Length > 0)
          {
            // Formats are tried in order: Excel, native binary, native XML, then text or CSV by
            // extension, and any other file through the generic Open.
            if (this.spreadControl.IsExcelFile(openFileDialog.FileName))
            {
              if (!this.spreadControl.OpenExcel(openFileDialog.FileName, obj.SelectedFlags))
              {
                loadFailed = true;
              }
              else
              {
                activeColumn = this.spreadControl.ActiveSheet.ActiveColumnIndex;
                activeRow = this.spreadControl.ActiveSheet.ActiveRowIndex;
              }
              this.currentFilePath = loadFailed ? (string) null : openFileDialog.FileName;
            }
            else if (this.spreadControl.IsSpreadSSFile(openFileDialog.FileName))
            {
              loadFailed = !this.spreadControl.Open(openFileDialog.FileName);
              this.currentFilePath = loadFailed ? (string) null : openFileDialog.FileName;
            }
            else if (this.spreadControl.IsSpreadXmlFile(openFileDialog.FileName))
            {
              if (!this.spreadControl.Open(openFileDialog.FileName))
                loadFailed = true;
              this.currentFilePath = loadFailed ? (string) null : openFileDialog.FileName;
              if (!loadFailed && this.spreadControl.ActiveSheet != null)
              {
                activeColumn = this.spreadControl.ActiveSheet.ActiveColumnIndex;
                activeRow = this.spreadControl.ActiveSheet.ActiveRowIndex;
              }
            }
            else
            {
              this.currentFilePath = (string) null;
              // Text and CSV files are imported into the active sheet, and no current file path is
              // kept for them.
              if (openFileDialog.FileName.EndsWith(".txt", StringComparison.OrdinalIgnoreCase) || openFileDialog.FileName.EndsWith(".csv", StringComparison.OrdinalIgnoreCase))
              {
                GrapeCity.Spreadsheet.WinForms.Ribbon.Dialogs.LegacyStyle.TextOptionsDlg dlg = new GrapeCity.Spreadsheet.WinForms.Ribbon.Dialogs.LegacyStyle.TextOptionsDlg();
                this.spreadControl.Invalidate();
                // CSV and text files get their own default delimiters from the resources; both use
                // a double quote as the cell delimiter.
                if (openFileDialog.FileName.EndsWith(".csv", StringComparison.OrdinalIgnoreCase))
                {
                  dlg.ColumnDelimTextBox.Text = resource.GetString("txtOptions.ColumnDelim.Text");
                  dlg.RowDelimTextBox.Text = resource.GetString("txtOptions.RowDelim.Text");
                  dlg.CellDelimTextBox.Text = "\"";
                  dlg.NoteAreaLabel.Text = resource.GetString("TextOptionsNoteAreaA");
                }
                else
                {
                  dlg.ColumnDelimTextBox.Text = resource.GetString("txtOptions.ColumnDelim.Text_1");
                  dlg.RowDelimTextBox.Text = resource.GetString("txtOptions.RowDelim.Text_1");
                  dlg.CellDelimTextBox.Text = "\"";
                  dlg.NoteAreaLabel.Text = resource.GetString("TextOptionsNoteAreaB");
                }
                this.spreadControl.ResumeLayout();
                if (dlg.ShowDialog((IWin32Window) form) == DialogResult.OK)
                {
                  string quoteText = (string) null;
                  string separators = (string) null;
                  string text = (string) null;
                  FarPoint.Win.Spread.Model.IncludeHeaders headers = FarPoint.Win.Spread.Model.IncludeHeaders.None;
                  // Both header boxes checked give BothCustomOnly, one box gives the matching
                  // column or row setting, and neither leaves None.
                  if (dlg.IncludeColumnHeaderCheckBox.Checked && dlg.IncludeRowHeaderCheckBox.Checked)
                    headers = FarPoint.Win.Spread.Model.IncludeHeaders.BothCustomOnly;
                  else if (dlg.IncludeColumnHeaderCheckBox.Checked && !dlg.IncludeRowHeaderCheckBox.Checked)
                    headers = FarPoint.Win.Spread.Model.IncludeHeaders.ColumnHeadersCustomOnly;
                  else if (!dlg.IncludeColumnHeaderCheckBox.Checked && dlg.IncludeRowHeaderCheckBox.Checked)
                    headers = FarPoint.Win.Spread.Model.IncludeHeaders.RowHeadersCustomOnly;
                  // The tokens "<tab>", "<cr>", "<lf>" and "<cr><lf>" become the matching control
                  // characters, for example "<cr><lf>" gives "\r\n"; other text is used as typed
                  // and an empty box leaves the value null.
                  if (dlg.RowDelimTextBox.Text.Length != 0)
                    text = !(dlg.RowDelimTextBox.Text == "<tab>") ? (!(dlg.RowDelimTextBox.Text == "<cr>") ? (!(dlg.RowDelimTextBox.Text == "<lf>") ? (!(dlg.RowDelimTextBox.Text == "<cr><lf>") ? dlg.RowDelimTextBox.Text : "\r\n") : Convert.ToString('\n')) : Convert.ToString('\r')) : Convert.ToString('\t');
                  if (dlg.ColumnDelimTextBox.Text.Length != 0)
                    separators = !(dlg.ColumnDelimTextBox.Text == "<tab>") ? (!(dlg.ColumnDelimTextBox.Text == "<cr>") ? (!(dlg.ColumnDelimTextBox.Text == "<lf>") ? (!(dlg.ColumnDelimTextBox.Text == "<cr><lf>") ? dlg.ColumnDelimTextBox.Text : "\r\n") : '\n'.ToString()) : '\r'.ToString()) : '\t'.ToString();
                  if (dlg.CellDelimTextBox.Text.Length != 0)
                    quoteText = !(dlg.CellDelimTextBox.Text == "<tab>") ? (!(dlg.CellDelimTextBox.Text == "<cr>") ? (!(dlg.CellDelimTextBox.Text == "<lf>") ? (!(dlg.CellDelimTextBox.Text == "<cr><lf>") ? dlg.CellDelimTextBox.Text : "\r\n") : '\n'.ToString()) : '\r'.ToString()) : '\t'.ToString();
                  // An unchecked Formatted box loads the text unformatted.
                  this.spreadControl.ActiveSheet.LoadTextFile(openFileDialog.FileName, !dlg.FormattedCheckBox.Checked ? TextFileFlags.UnFormatted : TextFileFlags.None, headers, text, separators, quoteText);
                }
                this.spreadControl.SuspendLayout();
              }
              else
              {
                // A false result or any exception from the generic Open counts as a failed load.
                try
                {
                  if (!this.spreadControl.Open(openFileDialog.FileName))
                  {
                    loadFailed = true;
                    this.currentFilePath = (string) null;
                  }
                }
                catch
                {
                  loadFailed = true;
                }
              }
            }
          }
          else if (fromMemory)
          {
            // Item1 is the stream; Item2 true opens it as Excel and then restores the calculation
            // features from Item3, false opens it in the native format.
            Tuple<GrapeCity.Core.ChunkedMemoryStream, bool, CalcFeatures> tuple = (Tuple<GrapeCity.Core.ChunkedMemoryStream, bool, CalcFeatures>) source;
            if (tuple.Item2)
            {
              loadFailed = !this.spreadControl.OpenExcel((Stream) tuple.Item1, (ExcelOpenFlags) 1073741824);
              this.spreadControl.AsWorkbook().WorkbookSet.CalculationEngine.CalcFeatures = tuple.Item3;
            }
            else
              loadFailed = !this.spreadControl.Open((Stream) tuple.Item1, false);
          }
        }
        catch
        {
          // Any exception from the loading steps resets the cursor and marks the load failed.
          Cursor.Current = Cursors.Default;
          loadFailed = true;
        }
        this.spreadControl.ResumeLayout();
        // A failed load shows the error message, yet the method still returns true because the
        // open was accepted.
        if (loadFailed)
        {
          MessageBox.Show(resource.GetString("LoadFileErrorReset"), this.spreadControl.MessageBoxCaption);
          dialogResult = DialogResult.No;
        }
        else
        {
          if (activeColumn > 0)
            this.spreadControl.ActiveSheet.ActiveColumnIndex = activeColumn;
          if (activeRow > 0)
            this.spreadControl.ActiveSheet.ActiveRowIndex = activeRow;
          // The recent-document list and workbook path are updated only when a file name was set.
          if (!string.IsNullOrEmpty(openFileDialog.FileName))
          {
            this.commandHost.Add(openFileDialog.FileName);
            this.UpdateWorkbookPath(openFileDialog.FileName);
          }
          // The XOR of the legacy behaviors before and after the load tests whether their lowest
          // bit changed; before 0 and after 1 gives 1, so with shouldResetOnLoad the whole ribbon
          // is rebuilt, otherwise only the galleries are refreshed.
          if (this.shouldResetOnLoad && ((int) (this.spreadControl.LegacyBehaviors ^ legacyBehaviors) & 1) != 0)
            this.RebuildRibbon(false);
          else
            this.RefreshAllState();
          this.RefreshState(false);
        }
        return true;
      }
      return false;
    }

    private bool HandleSaveOrSaveAs(BuiltInCommands command, object parameter)
    {
      // Passes true when the workbook has no path yet; HandleSaveAs below always passes true.
      return this.ShowSaveAsDialog(this.Workbook.Path == null);
    }

    private bool HandleSaveAs(BuiltInCommands command, object parameter)
    {
      return this.ShowSaveAsDialog(true);
    }
  }
}
