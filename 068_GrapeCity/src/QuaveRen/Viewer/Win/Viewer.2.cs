/*
 * Provides a WinForms control that displays and drives report documents by wiring one ViewerModel
 * to its view model, two report pane views, a sidebar, a find dialog, two toolstrips and their
 * context menus, and an error panel. The constructor must run in order: InitializeComponent,
 * license validation, then model, context and view model, then the views that consume them. After
 * that it registers model listeners that turn model changes into this control's public events.
 * Most public properties forward to the model, to its current pane or to the view model, while
 * loading, exporting and rendering go through ViewerApi and printing through IPrintService. The
 * shared _refreshCalled flag makes sure RefreshReport is raised before LoadCompleted or
 * ErrorOccured when it has not already fired since the previous one.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Configuration;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Export;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;
using GrapeCity.QuaveRen.Tools;
using GrapeCity.QuaveRen.Viewer.Common.Internal;
using GrapeCity.QuaveRen.Viewer.Win.Behaviors;
using GrapeCity.QuaveRen.Viewer.Win.Controls;
using GrapeCity.QuaveRen.Viewer.Win.Globalization;
using GrapeCity.QuaveRen.Viewer.Win.Properties;
using GrapeCity.QuaveRen.Viewer.Win.Theming;
using GrapeCity.QuaveRen.Viewer.Win.Views;
using GrapeCity.Licenses;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.Interactivity;
using GrapeCity.Viewer.Common.Tools;
using GrapeCity.Viewer.Common.ViewModel;
using Color = System.Drawing.Color;
using Point = System.Drawing.Point;
using Font = System.Drawing.Font;

namespace GrapeCity.QuaveRen.Viewer.Win
{
  /// <summary>
  /// UserControl for displaying QuaveRen documents.
  /// </summary>
  [ToolboxItem(true)]
  [ToolboxBitmap(typeof(Resources), "resources.Viewer.bmp")]
  [DescriptionRes("Desc_Viewer")]
  [LicenseProvider(typeof(QuaveRenViewerLicenseProvider))]
  public class Viewer : UserControl, IUserInputConsumer, IObservableColorableControl, IColorableControl
  {
    /// <summary>
    /// Runs once, before the first Viewer instance is built or any static member is used, so the
    /// InjectTo call against the strings type has finished before any constructor body runs.
    /// </summary>
    static Viewer()
    {
      EmbeddedResourceManager.InjectTo(typeof(strings));
    }

    /// <summary>
    /// Toggles only the mouse-mode strip, not the touch-mode strip. It is hidden from the property
    /// grid and editors and is never serialized by the designer.
    /// </summary>
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    internal bool ToolStripVisibility { get => mainToolstrip.Visible; set => mainToolstrip.Visible = value; }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public IEnumerable<ColorableElement> GetElements()
    {
      // Both viewer entries have ControlType.Viewer and ElementType.Background and differ only in
      // the model property their ApplyColor sets (GrayedAreaColor or PagesBackColor). The
      // toolstrip container's own elements are appended after them.
      return new[]{
          new ColorableElement
          {
            ControlType = ControlType.Viewer,
            ElementType = ElementType.Background,
            ApplyColor = color => _viewerModel.GrayedAreaColor = ToGcColor(color)
          },
          new ColorableElement
          {
            ControlType = ControlType.Viewer,
            ElementType = ElementType.Background,
            ApplyColor = color => _viewerModel.PagesBackColor = ToGcColor(color)
          },
        }.Concat(toolStripContainer1.GetComponentElements());
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public IEnumerable<IColorableControl> GetChildControls()
    {
      // The cast requires ContextMenuStrip to be null or to implement IMouseModeContextMenu, as
      // the MouseModeContextMenu installed by the constructor does. The touch-mode menu is not
      // part of this list.
      return new IColorableControl[] { _sidebarView, (IMouseModeContextMenu)ContextMenuStrip, mainToolstrip, _errorPanel };
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Action<IColorableControl> ReApplyColors { get; set; }

    /// <summary>
    /// Name of the configuration setting that the constructor parses into a PrintDialogStyle.
    /// </summary>
    private const string printDialogStyleKey = "PrintDialogStyle";

    #region Initialization and disposing

    public Viewer()
    {
      // Must run first, because the rest of the constructor adds views to the split containers and
      // binds the toolstrips created here.
      InitializeComponent();

      // ColorsChanged is an Action property, so += combines with any delegate already stored
      // there. Invalidate(true) repaints this control and all its children.
      ColorsChanged += () => Invalidate(true);

      // LicenseManager.Validate throws a LicenseException when no valid license is available,
      // which stops construction. The License it returns is kept in _license, which LicenseLevel
      // inspects.
      using (var license = _license = LicenseManager.Validate(typeof(Viewer), this)) { }

      // The model has to exist before the context and the view model, since both are built from
      // it, and every later view binds to one of the three.
      _viewerModel = new ViewerModel();
      // Report actions raised by the model reach the public Action event through this handler.
      _viewerModel.AddActionHandler(new DocumentActionHandler(this));
      // A lambda, so the property is read each time it is asked for, and setting
      // RunningInsideVisualStudio after construction still takes effect.
      _viewerModel.IsRunningInsideVisualStudio = () => RunningInsideVisualStudio;
      _viewerModel.IsWpf = false;
      _context = WindowsApplicationContext.CreateViewerContext(_viewerModel);
      _viewerViewModel = new ViewerViewModel(_context, _viewerModel);

      // Two panes share one model. The secondary pane goes into Panel1 and the primary into
      // Panel2, so while SplitterDistance is 0 (SplitView false) only the primary pane has room.
      _primary = new ReportPaneView(_context, _viewerViewModel.PrimaryReportPane, this) { Dock = DockStyle.Fill };
      _secondary = new ReportPaneView(_context, _viewerViewModel.SecondaryReportPane, this) { Dock = DockStyle.Fill };

      // RefreshToolbar is handed over as a callback, so the API can ask this control to repaint
      // its toolstrips and menus.
      _api = new ViewerApi(_viewerModel, _viewerViewModel, _context, RefreshToolbar);
      _sidebarApi = new Sidebar(_viewerViewModel, this, displayAreaSplitContainer);

      _reportPanesContainer.Panel1.Controls.Add(_secondary);
      _reportPanesContainer.Panel2.Controls.Add(_primary);
      var mouseModeContextMenu = new MouseModeContextMenu
      {
        Name = "contextMenuStrip",
      };
      // Installed as the standard ContextMenuStrip. WndProc shows the touch menu stored in
      // TouchContextMenuStrip instead when the menu request comes from touch input.
      ContextMenuStrip = mouseModeContextMenu;
      var touchModeContextMenu = new TouchModeContextMenu
      {
        Name = "_touchModeContextMenuStrip",
      };
      TouchContextMenuStrip = touchModeContextMenu;
      _sidebarView = new SidebarView(_viewerViewModel.Sidebar)
      {
        Dock = DockStyle.Fill,
      };
      _findDialog = new FindDialogForm { OwnerControl = this };
      // Each shortcut captures its command from the toolbar view model now. Whether it may execute
      // is checked only when the key is pressed.
      _shortcutsTable = CreateShortcutsTable(_viewerViewModel.Toolbar);
      displayAreaSplitContainer.Panel1.Controls.Add(_sidebarView);
      // The wait view shares Panel2 with the report panes and the error panel, which is why the
      // ShowWaitMessage listener brings it to the front.
      displayAreaSplitContainer.Panel2.Controls.Add(_waitNotificationView);
      // The sidebar starts at the smallest width its panel allows.
      _viewerViewModel.SidebarWidth = displayAreaSplitContainer.Panel1MinSize;
      // Needs _viewerViewModel, so it cannot move above the view model's creation.
      CreateErrorPanel(_context, _viewerModel);
      Toolbar = new ViewerToolbar(mainToolstrip);
      TouchModeToolbar = new ViewerToolbar(_touchModeToolstrip);

      // In design mode only the toolstrip choice is applied, and the constructor returns before
      // any model listeners, bindings or print-dialog configuration are set up.
      if (DesignMode)
      {
        SwitchTouchMode();
        return;
      }

      // Watches HighlightSearchResult through the current Document. It hides any error shown
      // earlier, so a new search highlight or document clears the error panel.
      _viewerModel.Listen(m => m.Document, d => d.HighlightSearchResult, () =>
      {
        _errorPanel.Visible = false;
        // This stupidness is made to full repaint the report control when report is loaded.
        _primary.Invalidate();
        _secondary.Invalidate();
      });
      // Both strips bind to the same toolbar view model, so buttons, states and commands stay in
      // step whichever strip is visible.
      mainToolstrip.BindToModel(_viewerViewModel.Toolbar, IsTouchSupported);
      _touchModeToolstrip.BindToModel(_viewerViewModel.Toolbar, IsTouchSupported);
      mouseModeContextMenu.BindToModel(_viewerViewModel.Toolbar);
      touchModeContextMenu.BindToModel(_viewerViewModel.Toolbar);

      // One-way binding, model to view. Collapsing the sidebar in the model hides Panel1 of the
      // display split container.
      _viewerViewModel.Bind(p => p.SidebarCollapsed, displayAreaSplitContainer, (sc, b) => sc.Panel1Collapsed = b);
      _findDialog.BindToModel(_viewerViewModel.FindDialog);
      // Two-way binding, so dragging the splitter updates SidebarWidth in the view model, which
      // WndProc then uses to tell whether a right-click landed over the sidebar.
      displayAreaSplitContainer.TwoWayBind(_viewerViewModel, m => m.SidebarWidth, (m, w) => m.SidebarWidth = w, new SplitContainerAdapter(displayAreaSplitContainer));

      _viewerModel.Listen(m => m.Errors, () =>
      {
        // Only the latest entry with severity Error counts, and warnings are ignored. Nothing is
        // shown or raised unless that entry carries an Exception.
        var lastError = _viewerModel.Errors.LastOrDefault(info => info.Severity == ErrorInfo.Level.Error);
        if (lastError.Exception != null)
        {
          _errorPanel.ShowError(lastError.Exception);
          RaiseErrorOccured(lastError);
        }
      });
      _viewerModel.Listen(m => m.ShowWaitMessage, () =>
      {
        // BringToFront is needed because the wait view and the report panes share one panel, and
        // without it the message could be drawn behind them.
        _waitNotificationView.Visible = _viewerModel.ShowWaitMessage;
        if (_viewerModel.ShowWaitMessage)
          _waitNotificationView.BringToFront();
      });
      // A load entering InProgress raises RefreshReport and sets _refreshCalled, so the
      // LoadCompleted or ErrorOccured that follows does not raise it again.
      _viewerModel.Listen(m => m.Report, r => r.LoadState, () =>
      {
        if (_viewerModel.Report.LoadState == LoadState.InProgress)
        {
          RaiseRefreshReport();
        }
      });
      _viewerModel.Listen(m => m.Document, () =>
      {
        // The null-object document stands for "no document", so clearing the viewer does not count
        // as a completed load.
        if (_viewerModel.Document == DocumentModel.NullInstance)
          return;
        ViewerApi.OnLoadCompleted(_viewerModel.Report, RaiseLoadCompleted);
      });

      // Captured by the lambda below and shared across its calls, so it always holds the
      // subscription to the current document.
      IDisposable token = null;
      _viewerModel.Listen(m => m.Document, () =>
      {
        // Drops the subscription to the previous document before subscribing to the new one, so
        // only the displayed document's search results raise Find.
        if (token != null) token.Dispose();
        token = _viewerModel.Document.Listen(m => m.NotifySearchResult, () => RaiseFind(_viewerModel.Document.NotifySearchResult));
      });
      _viewerModel.OnAction = new DelegateCommand<GenericActionEventArgs>(args =>
      {
        // Only hyperlink actions are handled here. For any other action type args.Handled is left
        // as it was.
        var linkAction = args.Action as HyperlinkAction;
        if (linkAction == null) return;

        var linkVal = linkAction.Url;
        
        bool handled;

        // With no HyperLink subscribers, handled comes back false and the model keeps its own
        // handling of the link.
        RaiseHyperLink(args.Button, linkVal, out handled);
        args.Handled = handled;
      });
      // Only zoom changes on the pane that is current at that moment raise ZoomChanged.
      _viewerModel.Listen(m => m.CurrentPane, r => r.ZoomValue, () => RaiseZoomChanged(_viewerModel.CurrentPane.ZoomValue));
      _viewerModel.Listen(m => m.ThumbZoomValue, () => Sidebar.ThumbnailsPanel.RaiseZoomChanged(_viewerModel.ThumbZoomValue));
      _viewerModel.Listen(m => m.ActiveSidebarPane, RaiseTableOfContentsSelectedIndexChanged);
      _viewerModel.Listen(m => m.ActiveSidebarPane, () => Sidebar.RaiseSelectedIndexChanged(this));
      // Changing TouchMode at run time re-applies the toolstrip and splitter layout.
      _viewerModel.Listen(m => m.TouchMode, SwitchTouchMode);

      // PrintingSettings is changed with |=, so these flags are added to the settings the model
      // already has.
      var configurationProvider = new ReportingConfiguration(new DefaultConfigurationProvider());
      // It is an obsolete feature so here we keep it as is.
      PrintDialogStyle printDialogStyle = PrintDialogStyle.Advanced;
      Enum.TryParse(configurationProvider.Settings[printDialogStyleKey], out printDialogStyle);
      // Only Standard and XpStyle add a flag. Any other parsed style leaves PrintingSettings as it
      // is.
      switch (printDialogStyle)
      {
        case PrintDialogStyle.Standard:
          PrintingSettings |= PrintingSettings.UseStandardDialog;
          break;
        case PrintDialogStyle.XpStyle:
          PrintingSettings |= PrintingSettings.UseXpStyleDialog;
          break;
      }
      // Applies the initial toolstrip and splitter widths once everything is bound.
      SwitchTouchMode();
    }

    internal ViewerApi Api => _api;

    [Browsable(false)]
    private LicenseLevel LicenseLevel
    {
      get
      {
        // Trial is checked before the pro/standard split. For example, a licensed, pro, trial
        // license gives ProfessionalTrial, and a licensed, non-pro, non-trial one gives Standard.
        if (!QuaveRenEngineLicenseProvider.IsLicensed(_license))
          return LicenseLevel.None;
        var isPro = QuaveRenEngineLicenseProvider.IsProLicensed(_license);
        if (QuaveRenEngineLicenseProvider.IsTrial(_license))
          return isPro ? LicenseLevel.ProfessionalTrial : LicenseLevel.StandardTrial;
        return isPro ? LicenseLevel.Professional : LicenseLevel.Standard;
      }
    }

    /// <summary>
    /// Virtual, so a derived type can replace the native query that tells whether the current mouse
    /// message came from touch.
    /// </summary>
    internal virtual bool IsMouseEventFromTouch => NativeMethods.IsMouseEventFromTouch;

    internal virtual bool IsTouchSupported => NativeMethods.IsMultiTouchReady;

    /// <summary>
    /// For WM_CONTEXTMENU, a right-click over the expanded sidebar is swallowed, with no base call.
    /// For example, with SidebarWidth 200 a click at client X 150 shows no viewer menu.
    /// Touch-originated requests show the touch menu and also return without the base call. All
    /// other requests fall through to base.WndProc, which shows ContextMenuStrip.
    /// </summary>
    protected override void WndProc(ref Message m)
    {
      const int wmGestureNotify = 0x11A;
      if (m.Msg == (int)WinMessage.WM_CONTEXTMENU)
      {
        // LParam carries the screen position packed into one int.
        var menuPosition = NativeMethods.GetPointFromLParam((int)m.LParam);
        var isMenuOpenedWithKeyboard = IsContextMenuLocationFromKeyboard(menuPosition);
        if (!isMenuOpenedWithKeyboard)
        {
          if (!_viewerViewModel.SidebarCollapsed)
          {
            // SidebarWidth is measured from the control's left edge, so the screen point must
            // first be made client-relative.
            var controlPosition = PointToClient(menuPosition);
            if (controlPosition.X < _viewerViewModel.SidebarWidth)
              return;
          }

        }
        if (IsMouseEventFromTouch)
        {
          // With no touch menu assigned, a touch request shows no menu at all, because returning
          // here also skips base.WndProc.
          if (TouchContextMenuStrip == null)
            return;
          if (isMenuOpenedWithKeyboard)
            menuPosition = PointToScreen(Point.Empty);
          TouchContextMenuStrip.Show(menuPosition);
          return;
        }
      }
      else if (m.Msg == wmGestureNotify)
      {
        if (TouchContextMenuStrip != null && TouchContextMenuStrip.Visible)
          TouchContextMenuStrip.Close();
        if (ContextMenuStrip != null && ContextMenuStrip.Visible)
          ContextMenuStrip.Close();
      }

      base.WndProc(ref m);
    }

    /// <summary>
    /// Windows reports (-1, -1) as the position when the context menu is requested from the
    /// keyboard, for example with Shift+F10.
    /// </summary>
    private static bool IsContextMenuLocationFromKeyboard(Point location)
    {
      const int keyboardPositionMarker = -1;
      return location.X == keyboardPositionMarker && location.Y == keyboardPositionMarker;
    }

    /// <summary>
    /// Goes through the model. If the model records an entry of Error severity with an exception,
    /// the Errors listener shows it in the error panel and raises ErrorOccured.
    /// </summary>
    public void HandleError(Exception ex)
    {
      _viewerModel.HandleError(ex);
    }

    private void CreateErrorPanel(WindowsApplicationContext context, ViewerModel viewerModel)
    {
      // Docked to the top of the report area and hidden until an error is shown.
      _errorPanel = new ErrorPanel(context, viewerModel) { Dock = DockStyle.Top, Visible = false };
      _errorPanel.BindToModel(_viewerViewModel.ErrorPane);
      displayAreaSplitContainer.Panel2.Controls.Add(_errorPanel);
    }

    protected override void OnFontChanged(EventArgs e)
    {
      base.OnFontChanged(e);
      // Only the mouse-mode strip that Toolbar wraps takes the control's font.
      Toolbar.Font = Font;
    }

    private static Action SafeExecuteCommand(IDelegateCommand command)
    {
      return SafeExecuteCommand(command, null);
    }

    private static Action SafeExecuteCommand(IDelegateCommand command, object param)
    {
      // CanExecute is checked at each key press, not when the table is built, so a command that is
      // disabled at that moment is silently skipped.
      return () =>
      {
        if (command.CanExecute(param))
          command.Execute(param);
      };
    }

    private static Dictionary<Keys, Action> CreateShortcutsTable(ToolbarViewModel model)
    {
      return new Dictionary<Keys, Action>
      {
        { Keys.Control | Keys.P, SafeExecuteCommand(model.Print) },
        { Keys.PageUp, SafeExecuteCommand(model.GoPreviousPage) },
        { Keys.PageDown, SafeExecuteCommand(model.GoNextPage) },
        { Keys.Control | Keys.T, SafeExecuteCommand(model.ToggleTOC) },
        { Keys.Control | Keys.F, SafeExecuteCommand(model.DisplayFindDialog) },
        { Keys.Control | Keys.Home, SafeExecuteCommand(model.GoFirstPage) },
        { Keys.Control | Keys.End, SafeExecuteCommand(model.GoLastPage) },
        { Keys.Control | Keys.Right, SafeExecuteCommand(model.GoHistoryNext) },
        { Keys.Control | Keys.Left, SafeExecuteCommand(model.GoHistoryBack) },
        { Keys.Control | Keys.Add, SafeExecuteCommand(model.ZoomIn) },
        { Keys.Control | Keys.Oemplus, SafeExecuteCommand(model.ZoomIn) },
        { Keys.Control | Keys.Subtract, SafeExecuteCommand(model.ZoomOut) },
        { Keys.Control | Keys.OemMinus, SafeExecuteCommand(model.ZoomOut) },
        { Keys.Control | Keys.D0, SafeExecuteCommand(model.ZoomReset) },
        { Keys.Control | Keys.NumPad0, SafeExecuteCommand(model.ZoomReset) },
        { Keys.Control | Keys.M, SafeExecuteCommand(model.SetViewType, new ViewTypeParameters(ViewType.Continuous)) },
        { Keys.Control | Keys.S, SafeExecuteCommand(model.SetViewType, new ViewTypeParameters(ViewType.SinglePage)) },
        { Keys.Control | Keys.I, SafeExecuteCommand(model.SetViewType, new ViewTypeParameters(ViewType.MultiPage, 2, 2)) },
        { Keys.Control | Keys.O, SafeExecuteCommand(model.OpenReport) },
        { Keys.F5, SafeExecuteCommand(model.RefreshReport) },
        { Keys.Control | Keys.G, SafeExecuteCommand(model.FocusOnPageNumber) },
        { Keys.Control | Keys.C, SafeExecuteCommand(model.CopySelection) },
      };
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
      Action shortcutAction;
      // The action runs for every key in the table. Only the cases below report the key as
      // consumed, so for example PageDown moves to the next page and is still handed on to base
      // processing.
      if (_shortcutsTable.TryGetValue(keyData, out shortcutAction))
      {
        shortcutAction();
        switch (keyData)
        {
          case Keys.Control | Keys.F:
          case Keys.Control | Keys.T:
          case Keys.Control | Keys.P:
          case Keys.Control | Keys.C:
          case Keys.Control | Keys.V:
            return true;
        }
      }
      return base.ProcessCmdKey(ref msg, keyData);
    }

    protected override void Dispose(bool disposing)
    {
      // Repeated calls do nothing, and CanExport also reads _isDisposed to refuse export after
      // disposal.
      if (_isDisposed)
        return;
      _isDisposed = true;
      try
      {
        // On the finalizer path only the base class is disposed, and no managed children are
        // touched.
        if (!disposing)
        {
          base.Dispose(false);
          return;
        }
        ColorsChanged -= () => Invalidate(true);
        components?.Dispose();
        _api?.Dispose();
        _primary?.Dispose();
        _secondary?.Dispose();
        _findDialog?.Dispose();
        _viewerViewModel?.Dispose();
        _waitNotificationView?.Dispose();
        toolStripContainer1?.Dispose();
        base.Dispose(true);
      }
      catch (Exception ex)
      {
        Trace.TraceError(ex.StackTrace);
      }
    }

    #endregion Initialization and disposing

    #region ToolBar
    void SwitchTouchMode()
    {
      // Layout is suspended so that hiding one strip, showing the other and resizing the splitters
      // cost one layout pass.
      SuspendLayout();

      // TouchMode is turned into a bool here, with IsTouchSupported passed to ToBool as well.
      var isTouch = Utility.ToBool(TouchMode, IsTouchSupported);

      // currentTool is the strip being hidden. In touch mode that is mainToolstrip, otherwise
      // _touchModeToolstrip.
      var currentTool = (isTouch ? (ToolStrip)mainToolstrip : _touchModeToolstrip);
      var newTool = (!isTouch ? (Control)mainToolstrip : _touchModeToolstrip);

      currentTool.Visible = false;
      // Puts the shown strip at the start of the top toolstrip panel.
      newTool.Left = 0;
      newTool.Visible = true;
      // Both split containers get the same splitter width: 20 pixels in touch mode, otherwise 4.
      displayAreaSplitContainer.SplitterWidth = _reportPanesContainer.SplitterWidth = isTouch ? TouchModeSplitterWidth : MouseModeSplitterWidth;
      ResumeLayout();
    }

    private void RefreshToolbar()
    {
      if (DesignMode)
        return;  // it causes a lot of exceptions, and we don't need to refresh the toolbar in that mode anyway
      mainToolstrip.Refresh();
      if (ContextMenuStrip != null)
        this.ContextMenuStrip.Refresh();

        _touchModeToolstrip.Refresh();
      if (TouchContextMenuStrip != null)
        TouchContextMenuStrip.Refresh();
    }

    /// <summary>
    /// Wraps the touch-mode strip in the same way Toolbar wraps the mouse-mode strip.
    /// </summary>
    public ViewerToolbar TouchModeToolbar { get; private set; }

    /// <summary>
    /// Gets or sets a Touch Mode value that indicates whether the control should optimize UI for touch/pen use.
    /// </summary>
    [DefaultValue(TouchMode.False)]
    [DescriptionRes("Desc_Viewer_TouchMode")]
    public TouchMode TouchMode
    {
      // Writing the model raises the TouchMode listener, which calls SwitchTouchMode.
      get => _viewerModel.TouchMode;
      set => _viewerModel.TouchMode = value;
    }

    [Browsable(false)]
    public ToolStripDropDown TouchContextMenuStrip { get; set; }

    [DefaultValue(TouchModeButtonVisibility.Auto)]
    [DescriptionRes("Desc_Viewer_TouchModeButtonVisibility")]
    public TouchModeButtonVisibility TouchModeButtonVisibility
    {
      get => _viewerViewModel.TouchModeButtonVisibility;
      set => _viewerViewModel.TouchModeButtonVisibility = value;
    }

    #endregion ToolBar

    #region Sidebar

    [Browsable(false)]
    public IHistoryApi History => _viewerModel.History;

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public Sidebar Sidebar => _sidebarApi;

    [Browsable(false)]
    public TocPanel TableOfContents => _sidebarApi.TocPanel;

    #endregion Sidebar

    #region Report

    public ViewerToolbar Toolbar { get; private set; }

    [DefaultValue(true)]
    [DescriptionRes("Desc_Viewer_AllowSplitter")]
    public bool AllowSplitter
    {
      // Inverse of IsSplitterFixed. False locks the splitter between the two report panes.
      get => !_reportPanesContainer.IsSplitterFixed;
      set => _reportPanesContainer.IsSplitterFixed = !value;
    }

    [Browsable(false)]
    public int CurrentPage
    {
      // Converts the pane's zero-based index to a one-based page number, with 0 meaning "no
      // current page". For example, index 4 reads as 5, and writing 0 clears the index to null.
      get => _viewerModel.CurrentPane.CurrentPageIndex.HasValue ? _viewerModel.CurrentPane.CurrentPageIndex.Value + 1 : 0;
      set => _viewerModel.CurrentPane.CurrentPageIndex = value != 0 ? value - 1 : (int?)null;
    }

    [Browsable(false)]
    [DefaultValue(false)]
    public bool GalleyMode
    {
      get => _viewerModel.Report.GalleyMode;

      set
      {
        // The requested value is never passed on. When it differs from the current one, the
        // SetGalleyMode command is run without an argument, and only if it can execute.
        if (GalleyMode == value)
          return;

        if (_viewerViewModel.Toolbar.SetGalleyMode.CanExecute(null))
          _viewerViewModel.Toolbar.SetGalleyMode.Execute(null);
      }
    }

    [DefaultValue(false)]
    [DescriptionRes("Desc_Viewer_SplitView")]
    public bool SplitView
    {
      // Any non-zero splitter distance counts as split, because the secondary pane lives in
      // Panel1.
      get => _reportPanesContainer.SplitterDistance != 0;
      set
      {
        if (value)
        {
          // Turning split on halves the size along the split axis. For example, a vertical
          // container 800 pixels wide gets a distance of 400.
          var secondSize = _reportPanesContainer.Orientation == Orientation.Vertical ?
            _reportPanesContainer.ClientSize.Width :
            _reportPanesContainer.ClientSize.Height;
          _reportPanesContainer.SplitterDistance = secondSize / 2;
        }
        else
        {
          _reportPanesContainer.SplitterDistance = 0;
        }
      }
    }

    [DefaultValue(1.0f)]
    [DescriptionRes("Desc_Viewer_Zoom")]
    public float Zoom
    {
      get
      {
        // -1 and -2 are sentinels for FitWidth and FitPage. Free and FitGrid both report the
        // numeric ZoomValue.
        switch (_viewerModel.CurrentPane.ZoomMode)
        {
          case ZoomMode.FitWidth:
            return -1;
          case ZoomMode.FitPage:
            return -2;
          case ZoomMode.Free:
          case ZoomMode.FitGrid:
            return (float)_viewerModel.CurrentPane.ZoomValue;
          default:
            throw new ArgumentOutOfRangeException();
        }
      }
      set
      {
        var reportPane = _viewerModel.CurrentPane;
        // Only -1, -2 or a positive value is accepted. For example, 1.5 switches the pane to Free
        // mode at 1.5, while 0 or -3 throws. FitGrid cannot be chosen through this setter.
        if (value == -1)
        {
          _viewerViewModel.Toolbar.SetZoomMode.Execute(ZoomMode.FitWidth);
        }
        else if (value == -2)
        {
          _viewerViewModel.Toolbar.SetZoomMode.Execute(ZoomMode.FitPage);
        }
        else if (value > 0)
        {
          reportPane.ZoomMode = ZoomMode.Free;
          reportPane.ZoomValue = value;
        }
        else
          throw new ArgumentOutOfRangeException(nameof(value));
      }
    }

    [DefaultValue(ViewType.SinglePage)]
    [DescriptionRes("Desc_Viewer_ViewType")]
    public ViewType ViewType
    {
      get => _viewerModel.CurrentPane.ViewType;
      // The current rows and columns go with the view type, so switching to MultiPage keeps the
      // configured grid.
      set => _viewerViewModel.Toolbar.SetViewType.Execute(new ViewTypeParameters(value, MultiplePageRows, MultiplePageCols));
    }

    #endregion Report

    #region Viewer settings

    [ColorDefaultValue(null)]
    [DescriptionRes("Desc_Viewer_PagesBackColor")]
    public Color PagesBackColor
    {
      // Colors pass between the model and WinForms as packed ARGB, so alpha is preserved.
      get => _viewerModel.PagesBackColor.ToSystem();
      set => _viewerModel.PagesBackColor = ToGcColor(value);
    }

    [DefaultValue(true)]
    [DescriptionRes("Desc_Viewer_ScrollEnabled")]
    public bool ScrollbarEnabled
    {
      get => _viewerModel.ScrollbarEnabled;
      set => _viewerModel.ScrollbarEnabled = value;
    }

    [ColorDefaultValue("Blue")]
    [DescriptionRes("Desc_Viewer_HyperLinkForeColor")]
    public Color HyperlinkForeColor
    {
      get => _viewerModel.HyperlinkForeColor.ToSystem();
      set => _viewerModel.HyperlinkForeColor = ToGcColor(value);
    }

    [ColorDefaultValue("Transparent")]
    [DescriptionRes("Desc_Viewer_HyperLinkBackColor")]
    public Color HyperlinkBackColor
    {
      get => _viewerModel.HyperlinkBackColor.ToSystem();
      set => _viewerModel.HyperlinkBackColor = ToGcColor(value);
    }

    [DefaultValue(true)]
    [DescriptionRes("Desc_Viewer_HyperLinkUnderline")]
    public bool HyperlinkUnderline
    {
      get => _viewerModel.HyperlinkUnderline;
      set => _viewerModel.HyperlinkUnderline = value;
    }

    [DefaultValue(true)]
    [DescriptionRes("Desc_Viewer_UseHyperlinkSettings")]
    public bool UseHyperlinkSettings
    {
      get => _viewerModel.UseHyperlinkSettings;
      set => _viewerModel.UseHyperlinkSettings = value;
    }

    /// <summary>
    /// Gets or sets a PrintSettings value that indicates settings for printing.
    /// </summary>
    [Editor(typeof(FlagEnumUiEditor), typeof(UITypeEditor))]
    [DefaultValue(PrintingSettings.ShowPrintDialog | PrintingSettings.ShowPrintProgressDialog | PrintingSettings.UsePrintingThread)]
    [DescriptionRes("Desc_Viewer_PrintingSettings")]
    public PrintingSettings PrintingSettings
    {
      // Read and written directly on the model. The constructor may already have added a
      // dialog-style flag from configuration.
      get => _viewerModel.PrintingSettings;
      set => _viewerModel.PrintingSettings = value;
    }

    [DefaultValue(2)]
    [DescriptionRes("Desc_Viewer_MultiplePagesRows")]
    public int MultiplePageRows
    {
      get => _viewerModel.CurrentPane.RowsCount;
      set
      {
        // Only positive counts are accepted. Zero or negative throws.
        if (value > 0)
          _viewerModel.CurrentPane.RowsCount = value;
        else
          throw new ArgumentOutOfRangeException(nameof(value), value, Resources.InvalidPositiveInteger);
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Obsolete("Use MultiplePageRows")]
    public int MultiPageRows
    {
      // Alias that forwards to MultiplePageRows, including its validation.
      get => MultiplePageRows;
      set => MultiplePageRows = value;
    }

    [DefaultValue(3)]
    [DescriptionRes("Desc_Viewer_MultiplePagesCols")]
    public int MultiplePageCols
    {
      get => _viewerModel.CurrentPane.ColumnsCount;
      set
      {
        // Same rule as rows: zero or negative throws.
        if (value > 0)
          _viewerModel.CurrentPane.ColumnsCount = value;
        else
          throw new ArgumentOutOfRangeException(nameof(value), value, Resources.InvalidPositiveInteger);
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Obsolete("Use MultiplePageCols")]
    public int MultiPageCols
    {
      // Alias that forwards to MultiplePageCols, including its validation.
      get => MultiplePageCols;
      set => MultiplePageCols = value;
    }

    [DefaultValue(false)]
    [DescriptionRes("Desc_Viewer_RepositionPage")]
    public bool RepositionPage
    {
      get => _viewerModel.RepositionPage;
      set => _viewerModel.RepositionPage = value;
    }

    [ColorDefaultValue(128, "DarkBlue")]
    [DescriptionRes("Desc_Viewer_SearchResultForeColor")]
    public Color SearchResultsForeColor
    {
      get => _viewerModel.SearchResultForeColor.ToSystem();
      set => _viewerModel.SearchResultForeColor = ToGcColor(value);
    }

    [ColorDefaultValue(128, "Blue")]
    [DescriptionRes("Desc_Viewer_SearchResultBackColor")]
    public Color SearchResultsBackColor
    {
      get => _viewerModel.SearchResultBackColor.ToSystem();
      set => _viewerModel.SearchResultBackColor = ToGcColor(value);
    }

    [Category("Behavior")]
    [DefaultValue(TargetView.Primary)]
    [DescriptionRes("Desc_Viewer_TargetView")]
    public TargetView TargetView
    {
      // The getter reflects IsPrimaryPaneSelected. The setter only marks the chosen pane active.
      get => _viewerModel.IsPrimaryPaneSelected ? TargetView.Primary : TargetView.Secondary;
      set
      {
        switch (value)
        {
          case TargetView.Primary:
            _viewerModel.PrimaryPane.IsActive = true;
            break;
          case TargetView.Secondary:
            _viewerModel.SecondaryPane.IsActive = true;
            break;
          default:
            throw new ArgumentOutOfRangeException(nameof(value));
        }
      }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Point PageOffset
    {
      // The offset is reported only in SinglePage view and is Point.Empty otherwise, while the
      // setter always writes the current pane.
      get => _viewerModel.CurrentPane.ViewType == ViewType.SinglePage ?
               _viewerModel.CurrentPane.PageOffset.ToSystemI() :
               Point.Empty;
      set => _viewerModel.CurrentPane.PageOffset = value.ToPoint();
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Viewer ReportViewer => this;

    [Category("Viewer")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public SectionDocument Document
    {
      // Reads and writes go through ViewerApi, not straight to the model.
      get => _api.Document;
      set => _api.Document = value;
    }

    /// <summary>
    /// Gets or sets the value indicating the mouse mode working in report area.
    /// </summary>
    [DefaultValue(MouseMode.Pan)]
    [DescriptionRes("Desc_Viewer_MouseMode")]
    public MouseMode MouseMode
    {
      // Applies to the current pane only, so the other pane of a split view keeps its own mode.
      get => _viewerModel.CurrentPane.MouseMode;
      set => _viewerModel.CurrentPane.MouseMode = value;
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Obsolete("Not used anymore")]
    public int TabTitleLength { get; set; }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Obsolete("Not used anymore")]
    public DisplayUnits DisplayUnits { get; set; }

    #endregion Viewer settings

    #region Public methods


    public void CancelRender()
    {
      _viewerModel.CancelRender();
    }

    public void ShowFindDialog()
    {
      // Does nothing while the toolbar UI is disabled or the dialog is already shown. The dialog
      // appears through its binding to this view model.
      if (_viewerViewModel.Toolbar.IsUIEnabled && !_viewerViewModel.FindDialog.IsVisible)
        _viewerViewModel.FindDialog.IsVisible = true;
    }

    public bool Print(bool showPrintDialog)
    {
      // The shorter overloads default the progress dialog and the printing thread to true.
      return Print(showPrintDialog, true, true);
    }

    public bool Print(bool showPrintDialog, bool showPrintProgressDialog)
    {
      return Print(showPrintDialog, showPrintProgressDialog, true);
    }

    public bool Print(bool showPrintDialog, bool showPrintProgressDialog, bool usePrintingThread)
    {
      // Printing while a report is still loading throws. With no print service, or one that cannot
      // print, the method returns false instead.
      if (_viewerModel != null && _viewerModel.Report != null && _viewerModel.Report.LoadState != LoadState.Completed)
        throw new InvalidOperationException(Resources.PrintInvalidOperation);
      var service = _context.ServiceContainer.GetService<IPrintService>();
      return _viewerModel != null &&
             service != null &&
             service.CanPrint &&
             service.Print(_viewerModel.Document, _viewerModel.Report, _context, showPrintDialog, showPrintProgressDialog, usePrintingThread);
    }

    /// <summary>
    /// Same preconditions as the flag overloads, but the PrintingSettings value is passed to the
    /// service as is.
    /// </summary>
    public bool Print(PrintingSettings settings)
    {
      if (_viewerModel != null && _viewerModel.Report != null && _viewerModel.Report.LoadState != LoadState.Completed)
        throw new InvalidOperationException(Resources.PrintInvalidOperation);
      var service = _context.ServiceContainer.GetService<IPrintService>();
      return _viewerModel != null &&
             service != null &&
             service.CanPrint &&
             service.Print(_viewerModel.Document, _viewerModel.Report, _context, settings);
    }

    /// <summary>
    /// Displays the specified report.
    /// </summary>
    /// <param name="stream">The <see cref="Stream"/> containing the report</param>
    /// <param name="format">The <see cref="DocumentFormat"/> of the report.</param>
    public void LoadDocument(Stream stream, DocumentFormat format)
    {
      // Every LoadDocument overload ends in ViewerApi. The stream and file forms first wrap their
      // input in a document loader.
      LoadDocument(new StreamDocumentLoader(stream, format));
    }

    public void LoadDocument(string filePath)
    {
      LoadDocument(new GrapeCity.Viewer.WinformsSpecific.FileDocumentLoader(new FileInfo(filePath)));
    }

    public void LoadDocument(IDocumentLoader parameter)
    {
      _api.LoadDocument(parameter);
    }

    /// <summary>
    /// Loads the specified pageDocument into the viewer.
    /// </summary>
    /// <param name="pageDocument">An QuaveRen 9 PageDocument to display in the viewer.</param>
    public void LoadDocument(PageDocument pageDocument)
    {
      _api.LoadDocument(pageDocument);
    }

    /// <summary>
    /// Loads the specified report into the viewer.
    /// </summary>
    /// <param name="report">The SectionReport to load into the viewer.</param>
    public void LoadDocument(SectionReport report)
    {
      _api.LoadDocument(report);
    }

    /// <summary>
    /// Loads the specified document into the viewer.
    /// </summary>
    /// <param name="document">An QuaveRen 9 SectionDocument to display in the viewer.</param>
    public void LoadDocument(SectionDocument document)
    {
      _api.LoadDocument(document);
    }

    public void SetParametersValues(IEnumerable<IParameter> parameters)
    {
      // Hands the parameter values to the model.
      _viewerModel.SetParameters(parameters);
    }

    [Browsable(false)]
    public int PreviewPages
    {
      get => _api.PreviewPages;
      set => _api.PreviewPages = value;
    }

    [Browsable(false)]
    internal ViewerViewModel ViewModel => _viewerViewModel;


    [Obsolete("Use AnnotationDropDownVisible property instead"),
    DefaultValue(true),
    Browsable(false),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool AnnotationToolbarVisible
    {
      get => AnnotationDropDownVisible;
      set => AnnotationDropDownVisible = value;
    }

    [DefaultValue(false),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
    DescriptionRes("Desc_Viewer_AnnotationDropDownVisible")]
    public bool AnnotationDropDownVisible
    {
      get => _viewerViewModel.AnnotationDropDownVisible;
      set => _viewerViewModel.AnnotationDropDownVisible = value;
    }

    [DefaultValue(true),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
    DescriptionRes("Desc_Viewer_MouseModeButtonsVisible")]
    public bool MouseModeButtonsVisible
    {
      get => _viewerViewModel.MouseModeButtonsVisible;
      set => _viewerViewModel.MouseModeButtonsVisible = value;
    }

    [Browsable(false)]
    public bool CanExport => !_isDisposed && CurrentPage > 0 && _api.CanExport;

    public bool IsFplDocumentOpened()
    {
      // Only RdlReport instances can be FPL. Any other report type returns false.
      var report = _viewerModel.Report as RdlReport;
      return report != null && report.IsFplReport();
    }

    public void Export(IDocumentExport filter, FileInfo file)
    {
      // An empty page range is passed through to ViewerApi unchanged.
      Export(filter, file, String.Empty);
    }

    public void Export(IDocumentExport filter, FileInfo file, string pageRange)
    {
      _api.Export(filter, file, pageRange);
    }

    public void Export(IDocumentExport filter, Stream stream)
    {
      Export(filter, stream, String.Empty);
    }

    public void Export(IDocumentExport filter, Stream stream, string pageRange)
    {
      _api.Export(filter, stream, pageRange);
    }

    public void Render(IRenderingExtension extension, StreamProvider streamProvider, NameValueCollection settings)
    {
      // Forwards the extension, stream provider and settings to ViewerApi.
      _api.Render(extension, streamProvider, settings);
    }
    #endregion Public Methods

    #region Public events

    /// <summary>
    /// The event is raised when the <see cref="Viewer"/> requests the user to refresh the report to proceed.
    /// </summary>
    public event EventHandler RefreshReport;

    /// <summary>
    /// Raised from RaiseErrorOccured after RefreshReport has been made to fire if it had not yet.
    /// </summary>
    public event EventHandler<ErrorInfo> ErrorOccured;

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("Use RefreshReport instead")]
    public event Action RefreshReportEvent;

    /// <summary>
    /// Appers when report contains actions.
    /// </summary>
    public event EventHandler<ActionEventArgs> Action;

    /// <summary>
    /// Raises when action is fired and information about fired acton is required.
    /// </summary>
    /// <param name="sender">Sender of the event</param>
    /// <param name="e">Action informaion (action type, result of action)</param>
    protected virtual void OnAction(object sender, ActionEventArgs e)
    {
      // DocumentActionHandler calls this for every report action. Setting Cancel on the arguments
      // is what the handler returns to the model.
      Action?.Invoke(sender, e);
    }

    /// <summary>
    /// The event is raised when the <see cref="Viewer"/> performs the Find operation.
    /// </summary>
    public event FindEventHandler Find;

    /// <summary>
    /// The event is raised when the user clicks on some <see cref="Viewer"/> control throughout the report.
    /// </summary>
    public event HyperLinkEventHandler HyperLink;

    /// <summary>
    /// The event is raised when the zoom value of the <see cref="Viewer"/> changes.
    /// </summary>
    public event ZoomChangedEventHandler ZoomChanged;

    /// <summary>
    /// The event is raised when the loading of <see cref="Viewer"/> is complete.
    /// </summary>
    public event LoadCompletedEventHandler LoadCompleted;

    /// <summary>
    /// The event is raised when the node is selected in the table of contents.
    /// </summary>
    public event TreeViewEventHandler TableOfContentsAfterSelect
    {
      // Handlers are stored on the sidebar view, so they follow its TOC tree, not this control.
      add => _sidebarView.TocAfterSelect += value;
      remove => _sidebarView.TocAfterSelect -= value;
    }

    /// <summary>
    /// The event is raised when the node is clicked in the table of contents.
    /// </summary>
    public event EventHandler TableOfContentsClick
    {
      add => _sidebarView.TocClick += value;
      remove => _sidebarView.TocClick -= value;
    }

    /// <summary>
    /// Raised whenever the model's ActiveSidebarPane changes.
    /// </summary>
    [Obsolete("Use Sidebar.SelectedIndexChanged")]
    public event EventHandler TableOfContentsSelectedIndexChanged;

    #endregion Public events

    private void RaiseFind(SearchResult result)
    {
      // Reports only whether the result is valid and its page index.
      Find?.Invoke(this, new FindEventArgs(result.IsValid, result.PageIndex));
    }

    private void RaiseHyperLink(MouseButtons button, string hyperLink, out bool handled)
    {
      // Defaults to not handled, so with no subscribers the model keeps its own link handling.
      handled = false;
      if (HyperLink == null)
        return;
      var args = new HyperLinkEventArgs(button, hyperLink);
      HyperLink(this, args);
      handled = args.Handled;
    }

    private void RaiseRefreshReport()
    {
      RefreshReport?.Invoke(this, EventArgs.Empty);
      // The flag is set after invoking, so a handler that throws leaves it unset.
      _refreshCalled = true;
    }

    private void RaiseErrorOccured(ErrorInfo error)
    {
      // Example: if a load fails without ever entering InProgress, RefreshReport is raised here
      // first. The flag is then cleared so the next load starts fresh.
      if (!_refreshCalled)
        RaiseRefreshReport();
      _refreshCalled = false;
      ErrorOccured?.Invoke(this, error);
    }

    private void RaiseLoadCompleted()
    {
      // Same ordering as for errors. A load that did pass through InProgress has already raised
      // RefreshReport, so subscribers get it only once before LoadCompleted.
      if (!_refreshCalled)
        RaiseRefreshReport();
      _refreshCalled = false;
      LoadCompleted?.Invoke(this, EventArgs.Empty);
    }

    private void RaiseZoomChanged(double zoom)
    {
      ZoomChanged?.Invoke(this, new ZoomChangedEventArgs(zoom));
    }

    private void RaiseTableOfContentsSelectedIndexChanged()
    {
      TableOfContentsSelectedIndexChanged?.Invoke(this, EventArgs.Empty);
    }

    private readonly ReportPaneView _primary;
    private readonly ReportPaneView _secondary;
    private readonly SidebarView _sidebarView;
    private readonly ViewerViewModel _viewerViewModel;
    private readonly FindDialogForm _findDialog;
    private readonly Dictionary<Keys, Action> _shortcutsTable;
    private readonly WindowsApplicationContext _context;
    private readonly ViewerModel _viewerModel;
    private readonly Sidebar _sidebarApi;
    private readonly ViewerApi _api;
    /// <summary>
    /// Created at field initialization, so it exists before the constructor body adds it to Panel2.
    /// </summary>
    private readonly WaitNotificationView _waitNotificationView = new WaitNotificationView();
    /// <summary>
    /// Set when RefreshReport fires and cleared after each LoadCompleted or ErrorOccured.
    /// </summary>
    private bool _refreshCalled;
    private ErrorPanel _errorPanel;
    private bool _isDisposed;
    private const int MouseModeSplitterWidth = 4;
    /// <summary>
    /// Splitter width in pixels for touch mode, wide enough to drag with a finger; mouse mode uses
    /// 4.
    /// </summary>
    private const int TouchModeSplitterWidth = 20;
    /// <summary>
    /// Set once in the constructor and read by LicenseLevel.
    /// </summary>
    private volatile License _license;

    /// <summary>
    /// Cancel is inherited from CancelEventArgs. PageNumber is -1 when only an action is given, and
    /// the parameterless form leaves Action null and PageNumber 0.
    /// </summary>
    public class ActionEventArgs : CancelEventArgs
    {
      private readonly int _pageNumber;
      private readonly IAction _action;

      /// <summary>
      /// Get the page number
      /// </summary>
      public int PageNumber => _pageNumber;

      /// <summary>
      /// Get the action
      /// </summary>
      public IAction Action => _action;



      public ActionEventArgs()
      {
      }

      public ActionEventArgs(IAction action)
      {
        _action = action;
        _pageNumber = -1;
      }

      public ActionEventArgs(IAction action, int pageNumber)
      {
        _action = action;
        _pageNumber = pageNumber;
      }
    }
    /// <summary>
    /// Bridges model actions to the Viewer's Action event. The model receives the event's Cancel
    /// flag as the result.
    /// </summary>
    private sealed class DocumentActionHandler : IActionHandler
    {
      private readonly Viewer _viewer;

      public DocumentActionHandler(Viewer viewer)
      {
        _viewer = viewer;
      }

      public bool ProcessAction(IAction action)
      {
        var args = new ActionEventArgs(action);
        _viewer.OnAction(_viewer, args);
        return args.Cancel;
      }
      public bool Drillthrough(DrillthroughAction action)
      {
        // Always reports drillthrough as not handled.
        return false;
      }
    }

    /// <summary>
    /// Thin wrapper around one ToolStrip. Its obsolete NavigationBar and MouseModeBar members are
    /// compile errors and return null.
    /// </summary>
    [Browsable(false)]
    public class ViewerToolbar
    {
      private readonly ToolStrip _toolStrip;

      internal ViewerToolbar(ToolStrip toolStrip)
      {
        _toolStrip = toolStrip;
      }

      [Obsolete("Use ToolStrip property instead")]
      public ToolStrip MainBar => ToolStrip;

      public ToolStrip ToolStrip => _toolStrip;

      [Obsolete("NavigationBar is deprecated", true)]
      public ToolStrip NavigationBar => null;

      [Obsolete("MouseModeBar is deprecated, use MouseModeButtonsVisible instead", true)]
      public ToolStrip MouseModeBar => null;

      [Browsable(false)]
      [EditorBrowsable(EditorBrowsableState.Never)]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public Font Font
      {
        get => ToolStrip.Font;
        set => ToolStrip.Font = value;
      }

      public override string ToString()
      {
        return "ViewerToolbar";
      }
    }

    #region IUserInputConsumer implementation

    /// <summary>
    /// Each Consume method raises this control's own public input event through the base On*
    /// method, so input taken by inner views reaches handlers attached to the Viewer.
    /// </summary>
    void IUserInputConsumer.ConsumeClick(EventArgs e) { base.OnClick(e); }
    void IUserInputConsumer.ConsumeDoubleClick(EventArgs e) { base.OnDoubleClick(e); }
    void IUserInputConsumer.ConsumeMouseUp(MouseEventArgs e) { base.OnMouseUp(e); }
    void IUserInputConsumer.ConsumeMouseMove(MouseEventArgs e) { base.OnMouseMove(e); }
    void IUserInputConsumer.ConsumeMouseDown(MouseEventArgs e) { base.OnMouseDown(e); }
    void IUserInputConsumer.ConsumeKeyUp(KeyEventArgs e) { base.OnKeyUp(e); }
    void IUserInputConsumer.ConsumeKeyPress(KeyPressEventArgs e) { base.OnKeyPress(e); }
    void IUserInputConsumer.ConsumeKeyDown(KeyEventArgs e) { base.OnKeyDown(e); }
    #endregion IUserInputConsumer implementation

    private static GrapeCity.Viewer.Common.Color ToGcColor(Color color)
    {
      // Converts through the packed 32-bit ARGB value. For example, Color.FromArgb(128, 0, 0, 255)
      // keeps alpha 128.
      return GrapeCity.Viewer.Common.Color.FromArgb(color.ToArgb());
    }

    #region ColorableControl Implementation

    /// <summary>
    /// Indicates whether <see cref="Viewer"/> was created within a Visual Studio process.
    /// </summary>
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool RunningInsideVisualStudio { get; set; }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    internal void SetFlatDesignerStyle()
    {
      // Needs the error panel, which the constructor always creates, so this must not be called
      // before construction finishes.
      _viewerModel.IsRunningInsideFlatEUD = true;
      _errorPanel.SetFlatDesignerStyle();
      _sidebarView.SwitchToFlatStyle();
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Action ColorsChanged { get; set; }

    #endregion ColorableControl Implementation End
    internal static void SafeWin32Call(Action action)
    {
      try
      {
        // Only Win32Exception is swallowed, and any other exception propagates.
        action();
      }
      catch (Win32Exception)
      {
        // This method is used to escape a VS layout engine problem:
        // when additional Win32 controls (in our case, the scroll bars inside
        // of FreeScrollPanel) are added late enough, they become a source of
        // exceptions in .NET Winforms layout engine.
      }
    }

    internal void FocusPrimaryView()
    {
      _primary.FocusVisibleView();
    }

    internal int GetPageCount()
    {
      // Returns -1 when the document does not know its page count yet.
      return _viewerModel.Document.PageCount ?? -1;
    }

    internal Control GetPrimarySinglePageView()
    {
      // Returns the single-page view of the primary pane.
      return _primary.GetSinglePageView();
    }

    private IContainer components;
    /// <summary>
    /// Panel1 holds the sidebar, and Panel2 holds the report panes, the error panel and the wait
    /// view.
    /// </summary>
    private TouchSplitContainer displayAreaSplitContainer;
    private TouchSplitContainer _reportPanesContainer;
    private ToolStripContainer toolStripContainer1;
    private MainToolstrip mainToolstrip;
    private TouchModeToolstrip _touchModeToolstrip;

    /// <summary>
    /// Builds the fixed layout, pulling sizes and other settings from the control's resources.
    /// FixedPanel.Panel1 keeps the sidebar width when the control resizes. Panel2 gets tab index 0,
    /// so tabbing reaches the report area before the sidebar. Both toolstrips are added here, and
    /// SwitchTouchMode later decides which one is visible.
    /// </summary>
    private void InitializeComponent()
    {
      var resources = new ComponentResourceManager(typeof(Viewer));
      displayAreaSplitContainer = new TouchSplitContainer();
      _reportPanesContainer = new TouchSplitContainer();
      toolStripContainer1 = new ToolStripContainer();
      mainToolstrip = new MainToolstrip();
      _touchModeToolstrip = new TouchModeToolstrip();
      displayAreaSplitContainer.Panel2.SuspendLayout();
      displayAreaSplitContainer.SuspendLayout();
      _reportPanesContainer.SuspendLayout();
      toolStripContainer1.ContentPanel.SuspendLayout();
      toolStripContainer1.TopToolStripPanel.SuspendLayout();
      toolStripContainer1.SuspendLayout();
      SuspendLayout();
      // 
      // displayAreaSplitContainer
      // 
      resources.ApplyResources(displayAreaSplitContainer, "displayAreaSplitContainer");
      displayAreaSplitContainer.FixedPanel = FixedPanel.Panel1;
      displayAreaSplitContainer.Name = "displayAreaSplitContainer";
      displayAreaSplitContainer.Panel2.TabIndex = 0;
      displayAreaSplitContainer.Panel1.TabIndex = 1;
      displayAreaSplitContainer.Panel2.Controls.Add(_reportPanesContainer);
      // 
      // _reportPanesContainer
      // 
      resources.ApplyResources(_reportPanesContainer, "_reportPanesContainer");
      _reportPanesContainer.Name = "_reportPanesContainer";
      // 
      // toolStripContainer1
      // 
      toolStripContainer1.ContentPanel.Controls.Add(displayAreaSplitContainer);
      resources.ApplyResources(toolStripContainer1.ContentPanel, "toolStripContainer1.ContentPanel");
      resources.ApplyResources(toolStripContainer1, "toolStripContainer1");
      toolStripContainer1.LeftToolStripPanelVisible = false;
      toolStripContainer1.Name = "toolStripContainer1";
      toolStripContainer1.RightToolStripPanelVisible = false;
      toolStripContainer1.TopToolStripPanel.Controls.Add(mainToolstrip);
      toolStripContainer1.TopToolStripPanel.Controls.Add(_touchModeToolstrip);
      // 
      // mainToolstrip
      // 
      resources.ApplyResources(mainToolstrip, "mainToolstrip");
      mainToolstrip.Name = "mainToolstrip";
      // 
      // _touchModeToolstrip
      // 
      resources.ApplyResources(_touchModeToolstrip, "touchModeToolstrip");
      _touchModeToolstrip.Name = "touchModeToolstrip";
      // 
      // Viewer
      // 
      resources.ApplyResources(this, "$this");
      AutoScaleMode = AutoScaleMode.Inherit;
      Controls.Add(toolStripContainer1);
      Name = "Viewer";
      displayAreaSplitContainer.Panel2.ResumeLayout(false);
      displayAreaSplitContainer.ResumeLayout(false);
      _reportPanesContainer.ResumeLayout(false);
      toolStripContainer1.ContentPanel.ResumeLayout(false);
      toolStripContainer1.TopToolStripPanel.ResumeLayout(false);
      toolStripContainer1.TopToolStripPanel.PerformLayout();
      toolStripContainer1.ResumeLayout(false);
      toolStripContainer1.PerformLayout();
      ResumeLayout(false);
    }
  }
}
