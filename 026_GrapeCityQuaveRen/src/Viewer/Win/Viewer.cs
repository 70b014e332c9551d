namespace GrapeCity.QuaveRen.Viewer.Win
{
    // The engine's own GrapeCity.QuaveRen.NativeMethods would be found first.
    using NativeMethods = GrapeCity.QuaveRen.Viewer.Win.Behaviors.NativeMethods;
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.IO;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Windows.Forms;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Reflection;
    using Behaviors;
    using Configuration;
    using Controls;
    using Drawing;
    using Extensibility.Rendering;
    using Extensibility.Rendering.Components;
    using Extensibility.Rendering.IO;
    using Globalization;
    using GrapeCity.QuaveRen.Export;
    using GrapeCity.QuaveRen.Tools;
    using Licenses;
    using Properties;
    using Rdlx;
    using Theming;
    using GrapeCity.Viewer.Common;
    using GrapeCity.Viewer.Common.Model;
    using GrapeCity.Viewer.Common.Model.Interactivity;
    using GrapeCity.Viewer.Common.ViewModel;
    using GrapeCity.Viewer.WinformsSpecific;
    using Views;
    using Color = System.Drawing.Color;
    using Point = System.Drawing.Point;
    using IAction = GrapeCity.Viewer.Common.Model.Interactivity.IAction;
    using Cursor = System.Windows.Forms.Cursor;
    using DocumentFormat = GrapeCity.Viewer.Common.DocumentFormat;
    using KeyEventArgs = System.Windows.Forms.KeyEventArgs;
    using KeyPressEventArgs = System.Windows.Forms.KeyPressEventArgs;
    using SectionDocument = QuaveRen.Document.SectionDocument;
    using PageDocument = QuaveRen.Document.PageDocument;
    using MouseEventArgs = System.Windows.Forms.MouseEventArgs;
    // The engine's own GrapeCity.QuaveRen.Resources would be found first.
    using Resources = GrapeCity.QuaveRen.Viewer.Win.Properties.Resources;

    /// <summary>
    /// Shows a Windows Forms report viewer.
    /// </summary>
    [ToolboxBitmap(typeof(Properties.Resources), "resources.Viewer.bmp"), DescriptionRes("Desc_Viewer"), ToolboxItem(true),
     Obfuscation(Feature = "renaming", Exclude = true),
     LicenseProvider(typeof(QuaveRenViewerLicenseProvider))]
    public class Viewer : UserControl, IUserInputConsumer, IObservableColorableControl
    {
        #region fields
        private readonly ReportPaneView _primary;
        private readonly ReportPaneView _secondary;
        private readonly SidebarView _sidebarView;
        private readonly ViewerViewModel _viewerViewModel;
        private readonly FindDialogForm _findDialog;
        private readonly Dictionary<Keys, Action> _shortcutsTable;
        private readonly WindowsApplicationContext _context;
        private readonly ViewerModel _viewerModel;
        private readonly WaitNotificationView _waitNotificationView = new WaitNotificationView();
        private readonly Sidebar _sidebarApi;
        private const string printDialogStyleKey = "PrintDialogStyle";
        private readonly Internal.ViewerApi _api;
        private bool _refreshCalled;
        private ErrorPanel _errorPanel;
        private bool _isDisposed;
        private const int MouseModeSplitterWidth = 4;
        private const int TouchModeSplitterWidth = 20;
        private const int WmContextMenu = 0x007B;
        private const int WmGestureNotify = 0x011A;
        private volatile License _license;
        private IContainer components;
        private TouchSplitContainer displayAreaSplitContainer;
        private TouchSplitContainer _reportPanesContainer;
        private ToolStripContainer toolStripContainer1;
        private MainToolstrip mainToolstrip;
        private TouchModeToolstrip _touchModeToolstrip;
        #endregion

        #region internal properties
        internal Internal.ViewerApi Api
        {
            get
            {
                return _api;
            }
        }

        [Browsable(false)]
        internal ViewerViewModel ViewModel
        {
            get
            {
                return _viewerViewModel;
            }
        }
        #endregion

        /// <summary>
        /// Gets the license level for QuaveRen engine.
        /// </summary>
        [Browsable(false)]
        LicenseLevel LicenseLevel
        {
            get
            {
                // With no valid license the level is None, whatever the trial or edition checks
                // would return.
                if (!QuaveRenEngineLicenseProvider.IsLicensed(this._license))
                {
                    return LicenseLevel.None;
                }

                var isPro = QuaveRenEngineLicenseProvider.IsProLicensed(this._license);
                // A trial keeps its edition, so each trial maps to the matching edition's trial
                // level.
                if (QuaveRenEngineLicenseProvider.IsTrial(this._license))
                {
                    return isPro ? LicenseLevel.ProfessionalTrial : LicenseLevel.StandardTrial;
                }

                return isPro ? LicenseLevel.Professional : LicenseLevel.Standard;
            }
        }

        static Viewer()
        {
            // Resource strings are injected once per type, before any viewer instance reads them.
            EmbeddedResourceManager.InjectTo(typeof(strings));
        }

        /// <summary>
        /// Creates a new viewer.
        /// </summary>
        public Viewer()
        {
            InitializeComponent();

            ColorsChanged += () =>
            {
                Invalidate(true);
            };

            // The using block disposes the validated license at once. The field still keeps the
            // reference, and LicenseLevel later queries the provider with it.
            using (this._license = LicenseManager.Validate(typeof(Viewer), this))
            {
            }

            _viewerModel = new ViewerModel();
            _viewerModel.AddActionHandler(new DocumentActionHandler(this));

            _viewerModel.IsRunningInsideVisualStudio = () => RunningInsideVisualStudio;
            _context = WindowsApplicationContext.CreateViewerContext(_viewerModel);
            _viewerViewModel = new ViewerViewModel(_context, _viewerModel);

            _primary = new ReportPaneView(_context, _viewerViewModel.PrimaryReportPane, this) { Dock = DockStyle.Fill };
            _secondary = new ReportPaneView(_context, _viewerViewModel.SecondaryReportPane, this) { Dock = DockStyle.Fill };
            // RefreshToolbar is passed to the API so that API-driven changes can repaint both
            // toolbars and both context menus.
            _api = new Internal.ViewerApi(_viewerModel, _viewerViewModel, _context, RefreshToolbar);

            _sidebarApi = new Sidebar(_viewerViewModel, this, displayAreaSplitContainer);

            // The secondary pane sits in Panel1 and the primary pane in Panel2, so a splitter
            // distance of 0 leaves only the primary pane visible. SplitView relies on this.
            _reportPanesContainer.Panel1.Controls.Add(_secondary);
            _reportPanesContainer.Panel2.Controls.Add(_primary);

            var contextMenuStrip = new MouseModeContextMenu
            {
                Name = "contextMenuStrip"
            };
            ContextMenuStrip = contextMenuStrip;
            var toolStrip = new TouchModeContextMenu
            {
                Name = "_touchModeContextMenuStrip"
            };
            TouchContextMenuStrip = toolStrip;
            _sidebarView = new SidebarView(_viewerViewModel.Sidebar) { Dock = DockStyle.Fill };

            _findDialog = new FindDialogForm { OwnerControl = this };
            _shortcutsTable = CreateShortcutsTable(_viewerViewModel.Toolbar);

            displayAreaSplitContainer.Panel1.Controls.Add(_sidebarView);
            displayAreaSplitContainer.Panel2.Controls.Add(_waitNotificationView);

            // The sidebar starts at its minimum width. The two-way binding below then keeps the
            // model and the splitter in step.
            _viewerViewModel.SidebarWidth = displayAreaSplitContainer.Panel1MinSize;

            // The error panel must exist before the Errors listener below can show errors in it.
            CreateErrorPanel(_context, _viewerModel);

            Toolbar = new ViewerToolbar(mainToolstrip);
            TouchModeToolbar = new ViewerToolbar(_touchModeToolstrip);

            // In design mode only the toolbar layout is applied. No model listeners, bindings or
            // print settings are set up.
            if (DesignMode)
            {
                SwitchTouchMode();
                return;
            }

            // Any change to search highlighting hides the error panel and repaints both panes, so
            // stale highlight rectangles do not stay on screen.
            _viewerModel.Listen(m => m.Document, d => d.HighlightSearchResult, () =>
            {
                _errorPanel.Visible = false;
                _primary.Invalidate();
                _secondary.Invalidate();
            });

            mainToolstrip.BindToModel(_viewerViewModel.Toolbar, IsTouchSupported);
            _touchModeToolstrip.BindToModel(_viewerViewModel.Toolbar, IsTouchSupported);
            contextMenuStrip.BindToModel(_viewerViewModel.Toolbar);
            toolStrip.BindToModel(_viewerViewModel.Toolbar);

            _viewerViewModel.Bind(p => p.SidebarCollapsed, displayAreaSplitContainer, (sc, b) => sc.Panel1Collapsed = b);

            _findDialog.BindToModel(_viewerViewModel.FindDialog);

            displayAreaSplitContainer.TwoWayBind(_viewerViewModel, m => m.SidebarWidth,
                (m, w) => { m.SidebarWidth = w; },
                new SplitContainerAdapter(displayAreaSplitContainer));

            _viewerModel.Listen(m => m.Errors, () =>
            {
                // Only the most recent entry with Error severity is reported. Warnings never open
                // the error panel or raise ErrorOccured.
                var errorInfo = _viewerModel.Errors.LastOrDefault(info => info.Severity == ErrorInfo.Level.Error);
                // An entry without an exception raises no ErrorOccured and shows nothing.
                if (errorInfo.Exception != null)
                {
                    _errorPanel.ShowError(errorInfo.Exception);
                    RaiseErrorOccured(errorInfo);
                }
            });

            _viewerModel.Listen(m => m.ShowWaitMessage, () =>
            {
                _waitNotificationView.Visible = _viewerModel.ShowWaitMessage;
                if (_viewerModel.ShowWaitMessage)
                {
                    _waitNotificationView.BringToFront();
                }
            });

            _viewerModel.Listen(m => m.Report, r => r.LoadState, () =>
            {
                // Only the transition to InProgress raises RefreshReport. Other load states are
                // ignored here.
                if (_viewerModel.Report.LoadState == LoadState.InProgress)
                {
                    RaiseRefreshReport();
                }
            });

            _viewerModel.Listen(m => m.Document, () =>
            {
                // The placeholder document set while nothing is loaded must not raise
                // LoadCompleted.
                if (_viewerModel.Document == DocumentModel.NullInstance)
                {
                    return;
                }

                // The event is raised through the API helper, which decides when the report counts
                // as loaded.
                Internal.ViewerApi.OnLoadCompleted(_viewerModel.Report, RaiseLoadCompleted);
            });

            // The token lives across calls of the handler below. Each document change drops the
            // previous document's search subscription, so only the current document can raise
            // Find.
            IDisposable token = null;
            _viewerModel.Listen(m => m.Document, () =>
            {
                if (token != null)
                {
                    token.Dispose();
                }

                // The subscription is made on the new document instance. A listener on the old one
                // would keep reporting results for a document that is no longer shown.
                token = _viewerModel.Document.Listen(m => m.NotifySearchResult, () =>
                {
                    RaiseFind(_viewerModel.Document.NotifySearchResult);
                });
            });

            _viewerModel.OnAction = new DelegateCommand<GenericActionEventArgs>(args =>
                {
                    // Only hyperlink actions are sent to the HyperLink event. Any other action
                    // leaves Handled unchanged so the model handles it.
                    var hyperlinkAction = args.Action as HyperlinkAction;
                    if (hyperlinkAction == null)
                    {
                        return;
                    }

                    bool handled;
                    RaiseHyperLink(args.Button, hyperlinkAction.Url, out handled);
                    // Setting Handled here lets a host handler take over the link. When the flag
                    // stays false the model's own link behaviour applies.
                    args.Handled = handled;
                });

            _viewerModel.Listen(m => m.CurrentPane, r => r.ZoomValue, () => { RaiseZoomChanged(_viewerModel.CurrentPane.ZoomValue); });

            _viewerModel.Listen(m => m.ThumbZoomValue, () => { Sidebar.ThumbnailsPanel.RaiseZoomChanged(_viewerModel.ThumbZoomValue); });

            // Both the obsolete table-of-contents event and the sidebar event fire on every change
            // of the active sidebar pane.
            _viewerModel.Listen(m => m.ActiveSidebarPane, RaiseTableOfContentsSelectedIndexChanged);
            _viewerModel.Listen(m => m.ActiveSidebarPane, () => { Sidebar.RaiseSelectedIndexChanged(this); });

            _viewerModel.Listen(m => m.TouchMode, SwitchTouchMode);

            // The print dialog style comes from the reporting configuration and is only ever added
            // to PrintingSettings. Advanced adds no flag and keeps whatever flags are already set.
            var configuration = new ReportingConfiguration(new DefaultConfigurationProvider());
            var printDialogStyle = PrintDialogStyle.Advanced;
            Enum.TryParse(((IConfigurationManager)configuration).Settings[printDialogStyleKey], out printDialogStyle);
            switch (printDialogStyle)
            {
                case PrintDialogStyle.Standard:
                    PrintingSettings |= PrintingSettings.UseStandardDialog;
                    break;
                case PrintDialogStyle.XpStyle:
                    PrintingSettings |= PrintingSettings.UseXpStyleDialog;
                    break;
                case PrintDialogStyle.Advanced:
                    break;
            }

            // This runs last so the toolbar and splitter widths match the touch mode already
            // present in the model.
            SwitchTouchMode();
        }

        /// <summary>
        /// Only one of the two toolbars is visible at a time. Layout is suspended so the swap and
        /// the splitter resize are applied in a single pass.
        /// </summary>
        private void SwitchTouchMode()
        {
            SuspendLayout();
            // Auto and similar settings are resolved against whether the device actually supports
            // multi-touch.
            var useTouchMode = TouchMode.ToBool(IsTouchSupported);
            var oldControl = useTouchMode ? (ToolStrip)mainToolstrip : _touchModeToolstrip;
            var newControl = useTouchMode ? (Control)_touchModeToolstrip : mainToolstrip;
            oldControl.Visible = false;
            // The newly shown strip is pinned to the left edge of the top panel so the hidden
            // strip leaves no gap.
            newControl.Left = 0;
            newControl.Visible = true;
            // Touch mode uses 20-pixel splitters so they can be dragged with a finger, and mouse
            // mode uses 4 pixels. Both containers always share the same width.
            displayAreaSplitContainer.SplitterWidth = _reportPanesContainer.SplitterWidth = useTouchMode ? TouchModeSplitterWidth : MouseModeSplitterWidth;
            ResumeLayout();
        }

        /// <summary>
        /// Gets or sets the toolstrip visibility.
        /// </summary>
        /// <value>
        ///   <see langword="true" /> if the toolstrip should be visible; otherwise <see langword="false" />.
        /// </value>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never)]
        internal bool ToolStripVisibility
        {
            get { return mainToolstrip.Visible; }
            set { mainToolstrip.Visible = value; }
        }

        void RefreshToolbar()
        {
            if (DesignMode)
                return;
            mainToolstrip.Refresh();
            if (ContextMenuStrip != null)
                ContextMenuStrip.Refresh();
            _touchModeToolstrip.Refresh();
            if (TouchContextMenuStrip != null)
                TouchContextMenuStrip.Refresh();
        }

        /// <summary>
        /// Gets or sets whether or not the Touch toosltip and context menu are active.
        /// </summary>
        /// <remarks>
        /// If this property is set to <b>Auto</b>, the viewer will detect if the device has touch support,
        /// and switch to Touch Mode if that's the case.
        /// </remarks>
        [DescriptionRes("Desc_Viewer_TouchModeButtonVisibility"), DefaultValue(TouchModeButtonVisibility.Auto)]
        public TouchModeButtonVisibility TouchModeButtonVisibility
        {
            get { return _viewerViewModel.TouchModeButtonVisibility; }
            set { _viewerViewModel.TouchModeButtonVisibility = value; }
        }

        [DescriptionRes("Desc_Viewer_TouchMode"), DefaultValue(TouchMode.False)]
        public TouchMode TouchMode
        {
            get { return _viewerModel.TouchMode; }
            set { _viewerModel.TouchMode = value; }
        }

        /// <summary>
        /// Gets an API to discover the viewer component's toolbars
        /// </summary>
        /// <remarks>For a full description of the viewer's toolstrips and contextmenu please read the documentation page <seealso cref="Viewer_DescribingContextMenu">Discovering the Viewer's Toolstrip and Context Menu</seealso></remarks>
        public ViewerToolbar Toolbar { get; private set; }

        /// <summary>
        /// Gets an API to discover the viewer's touch mode toolbar
        /// </summary>
        public ViewerToolbar TouchModeToolbar { get; private set; }


        ///<summary>Gets the viewer toolstrip containing the viewer's context control.</summary>

        [Browsable(false)]
        public ToolStripDropDown TouchContextMenuStrip { get; set; }

        /// <summary>
        /// This object is used to invoke navigation events on the Viewer.
        /// </summary>
        [Browsable(false)]
        public IHistoryApi History
        {
            get { return _viewerModel.History; }
        }

        /// <summary>
        /// Gets the viewer sidebar. 
        /// </summary>
        /// <remarks>For a full description of the viewer's sidebar please read the documentation page <seealso cref="Viewer_DescribingSidebar">Viewer Sidebar and its Features</seealso>.</remarks>
        /// <value>The sidebar.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Sidebar Sidebar
        {
            get
            {
                return _sidebarApi;
            }
        }


        /// <summary>
        /// Gets the toc panel of viewer.
        /// </summary>
        /// <value>The toc panel of viewer.</value>
        [Browsable(false)]
        public TocPanel TableOfContents
        {
            get
            {
                return _sidebarApi.TocPanel;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the splitter between the report views can be moved.
        /// </summary>
        [DefaultValue(true), DescriptionRes("Desc_Viewer_AllowSplitter")]
        public bool AllowSplitter
        {
            get { return !_reportPanesContainer.IsSplitterFixed; }
            set { _reportPanesContainer.IsSplitterFixed = !value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show the dropdown for the annotation list.
        /// </summary>
        /// <remarks>For a full description of the viewer's annotations feature, please read the documentation on <seealso cref="Viewer_DescribingAnnotations">Viewer Annotations and their List view</seealso></remarks>
        [Obsolete("Use AnnotationDropDownVisible property instead"), DefaultValue(true), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AnnotationToolbarVisible
        {
            get { return AnnotationDropDownVisible; }
            set { AnnotationDropDownVisible = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show the dropdown for the annotation list.
        /// </summary>
        /// <remarks>For a full description of the viewer's annotations feature, please read the documentation on <seealso cref="Viewer_DescribingAnnotations">Viewer Annotations and their List view</seealso></remarks>
        [DefaultValue(false), DescriptionRes("Desc_Viewer_AnnotationDropDownVisible"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool AnnotationDropDownVisible
        {
            get { return _viewerViewModel.AnnotationDropDownVisible; }
            set { _viewerViewModel.AnnotationDropDownVisible = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show the dropdown for the mouse modes: Text Selection and Pan.
        /// </summary>
        [DefaultValue(true), DescriptionRes("Desc_Viewer_MouseModeButtonsVisible"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool MouseModeButtonsVisible
        {
            get { return _viewerViewModel.MouseModeButtonsVisible; }
            set { _viewerViewModel.MouseModeButtonsVisible = value; }
        }

        /// <summary>
        /// Gets a value indicating whether the viewer contains an exportable report.
        /// </summary>
        [Browsable(false)]
        public bool CanExport
        {
            get
            {
                // Export needs an undisposed viewer and at least one page, since CurrentPage is 0
                // when nothing is shown, and the API must agree as well.
                return !_isDisposed && CurrentPage > 0 && _api.CanExport;
            }
        }

        /// <summary>
        /// Indicates whether the opened document is Flow Page Layout format (fpl) style report. True if the upcoming document is an fpl document. 
        /// </summary>
        /// <returns>Returns <value>true</value> if the opened document is fpl style. Otherwise, returns <value>false</value></returns>
        public bool IsFplDocumentOpened()
        {
            var rdlReport = _viewerModel.Report as RdlReport;
            return rdlReport != null && rdlReport.IsFplReport();
        }

        /// <summary>
        /// Processes a filter for the given .NET file.
        /// </summary>
        /// <param name="filter">The filter for file.</param>
        /// <param name="file">The _file to filter report.</param>
        public void Export(IDocumentExportEx filter, FileInfo @file)
        {
            Export(filter, @file, string.Empty);
        }

        /// <summary>
        /// Processes a filter for the given .NET file.
        /// </summary>
        /// <param name="filter">The filter for file.</param>
        /// <param name="file">The _file to filter report.</param>
        /// <param name="pageRange">The report page range.</param>
        /// <exception cref="System.ArgumentNullException"></exception>
        /// <exception cref="System.ArgumentException"></exception>
        public void Export(IDocumentExportEx filter, FileInfo @file, string pageRange)
        {
            _api.Export(filter, @file, pageRange);
        }

        /// <summary>
        /// Processes a filter for the given stream of  .NET file.
        /// </summary>
        /// <param name="filter">The filter for file.</param>
        /// <param name="stream">The stream of .NET file, which is used to filter reports.</param>
        public void Export(IDocumentExportEx filter, Stream stream)
        {
            Export(filter, stream, string.Empty);
        }

        /// <summary>
        /// Processes a filter for the given stream of  .NET file.
        /// </summary>
        /// <param name="filter">The filter for file.</param>
        /// <param name="stream">The stream of .NET file, which is used to filter reports.</param>
        /// <param name="pageRange">The report page range.</param>
        /// <exception cref="System.ObjectDisposedException">stream</exception>
        public void Export(IDocumentExportEx filter, Stream stream, string pageRange)
        {
            _api.Export(filter, stream, pageRange);
        }

        /// <summary>
        /// Renders the document into user defined streams.
        /// </summary>
        /// <param name="extension">The extension.</param>
        /// <param name="streamProvider">The stream provider.</param>
        /// <param name="settings">The settings of Renders extension.</param>
        public void Render(IRenderingExtension extension, StreamProvider streamProvider, NameValueCollection settings)
        {
            _api.Render(extension, streamProvider, settings);
        }

        /// <summary>
        /// Refresh event handler.
        /// </summary>        
        /// <example>
        /// This example shows how to implement <see langword="RefreshReport" /> event.
        /// <code>
        /// Report.RefreshReport += ((sender, e) => {
        /// // Handling RefreshReport
        /// Report.LoadDocument(GetReport());
        /// });
        /// </code>
        /// </example>
        public event EventHandler RefreshReport;

        /// <summary>
        /// Error occured event handler.
        /// </summary>        
        /// <example>
        /// This example shows how to implement <see langword="ErrorOccured" /> event.
        /// <code>
        /// Report.ErrorOccured += ((sender, e) => {
        /// MessageBox.Show(e.Exception.ToString());
        /// });
        /// </code>
        /// </example>
        public event EventHandler<ErrorInfo> ErrorOccured;

        /// <summary>
        /// Refresh event handler.
        /// </summary>
        [Obsolete("Use RefreshReport instead")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public event Action RefreshReportEvent;

        /// <summary>
        /// Viewer.Action event handler.
        /// </summary>
        /// <example>
        /// This example shows how to implement <see langword="Action" /> event.
        /// <code>
        /// Report.Action += ((sender, e) => {
        /// // Handling Action
        /// });
        /// </code>
        /// </example>
        public event EventHandler<ActionEventArgs> Action;

        protected virtual void OnAction(object sender, ActionEventArgs e)
        {
            var handler = Action;
            if (handler != null) handler(sender, e);
        }

        /// <summary>
        /// Find event handler.
        /// </summary>        
        /// <remarks>Raises when the primary view triggered a search or selection of a word.</remarks>
        /// <example>
        /// This example shows how to implement <see langword="Find" /> event.
        /// <code>
        /// Report.Find += ((sender, e) => {
        /// // Handling Find
        /// });
        /// </code>
        /// </example>
        public event FindEventHandler Find;

        /// <summary>
        /// Hyperlink event handler.
        /// </summary>
        /// <example>
        /// This example shows how to implement <see langword="Hyperlink" /> event.
        /// <code>
        /// Report.Hyperlink += ((sender, e) => {
        /// // Handling HyperLink
        /// });
        /// </code>
        /// </example>
        public event HyperLinkEventHandler HyperLink;

        /// <summary>
        /// Zoom changed event handler.
        /// </summary>
        /// <example>
        /// This example shows how to implement <see langword="ZoomChanged" /> event.
        /// <code>
        /// Report.ZoomChanged += ((sender, e) => {
        /// // Handling ZoomChanged
        /// });
        /// </code>
        /// </example>
        public event ZoomChangedEventHandler ZoomChanged;

        /// <summary>
        /// LoadCompleted event handler.
        /// </summary>
        /// <example>
        /// This example shows how to implement <see langword="LoadCompleted" /> event.
        /// <code>
        /// Report.LoadCompleted += ((sender, e) => {
        /// // Handling LoadCompleted
        /// });
        /// </code>
        /// </example>
        public event QuaveRen.Document.LoadCompletedEventHandler LoadCompleted;

        /// <summary>
        /// Fires when the user tries to navigate to another section via the table of contents.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public event TreeViewEventHandler TableOfContentsAfterSelect
        {
            add { _sidebarView.TocAfterSelect += value; }
            remove { _sidebarView.TocAfterSelect -= value; }
        }

        /// <summary>
        /// Fires when a user clicks on the table of contents.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public event EventHandler TableOfContentsClick
        {
            add { _sidebarView.TocClick += value; }
            remove { _sidebarView.TocClick -= value; }
        }

        [Obsolete("Use Sidebar.SelectedIndexChanged"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public event EventHandler TableOfContentsSelectedIndexChanged;

        /// <summary>
        /// Gets or sets the number of preview pages.
        /// </summary>
        [Browsable(false)]
        public int PreviewPages
        {
            get { return _api.PreviewPages; }
            set { _api.PreviewPages = value; }
        }

        /// <summary>
        /// Gets the current page number of document.
        /// </summary>
        [Browsable(false)]
        public int CurrentPage
        {
            // The pane stores a zero-based nullable index, and the lifted "+ 1" keeps null as
            // null, so "no page" reads as 0. For example, index 4 gives page 5 and a null index
            // gives 0.
            get { return _viewerModel.CurrentPane.CurrentPageIndex + 1 ?? 0; }

            // 0 clears the current page (null index) and any other value is shifted to zero-based,
            // so page 5 becomes index 4. Negative values are not rejected here and pass on as
            // value - 1.
            set { _viewerModel.CurrentPane.CurrentPageIndex = value == 0 ? (int?)null : value - 1; }
        }

        /// <summary>
        /// Gets or sets whether or not to show a gray area around report pages.
        /// </summary>
        [Browsable(false), DefaultValue(false)]
        public bool GalleyMode
        {
            get { return _viewerModel.Report.GalleyMode; }

            set
            {
                // The toolbar command toggles galley mode rather than setting it, so it runs only
                // when the requested value differs from the current one.
                if (GalleyMode == value)
                    return;
                // When the command cannot execute, for example while the UI is disabled, the
                // assignment is ignored silently.
                if (_viewerViewModel.Toolbar.SetGalleyMode.CanExecute(null))
                    _viewerViewModel.Toolbar.SetGalleyMode.Execute(null);
            }
        }

        /// <summary>
        /// Opens both a primary and secondary view, so that the user can compare two views side by side.
        /// </summary>
        [DefaultValue(false), DescriptionRes("Desc_Viewer_SplitView")]
        public bool SplitView
        {
            // A distance of 0 collapses the secondary pane, so any other distance counts as split
            // view.
            get { return _reportPanesContainer.SplitterDistance != 0; }

            set
            {
                if (value)
                {
                    // The split runs along the container's orientation, so the width is used for
                    // vertical splits and the height for horizontal ones.
                    var newPosition = _reportPanesContainer.Orientation == Orientation.Vertical
                                           ? (_reportPanesContainer.ClientSize.Width)
                                           : (_reportPanesContainer.ClientSize.Height);
                    // This splits the panes evenly. For example, an 801-pixel width gives a
                    // distance of 400 because integer division rounds down.
                    _reportPanesContainer.SplitterDistance = newPosition / 2;
                }

                else _reportPanesContainer.SplitterDistance = 0;
            }
        }

        /// <summary>
        /// Sets or gets a value that sets the page zoom level.
        /// </summary>
        [DefaultValue(1f), DescriptionRes("Desc_Viewer_Zoom")]
        public float Zoom
        {
            get
            {
                // The getter encodes fit modes as sentinel values: -1 for fit width, -2 for fit
                // page. Free and FitGrid both return the actual factor, where 1 means 100%.
                switch (_viewerModel.CurrentPane.ZoomMode)
                {
                    case ZoomMode.FitWidth:
                        return -1;
                    case ZoomMode.FitPage:
                        return -2;
                    case ZoomMode.Free:
                        return (float)_viewerModel.CurrentPane.ZoomValue;
                    case ZoomMode.FitGrid:
                        return (float)_viewerModel.CurrentPane.ZoomValue;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

            set
            {
                var pane = _viewerModel.CurrentPane;
                // The setter accepts the same sentinels. Any positive value switches the pane to
                // free zoom, and 0 or any other negative value throws.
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
                    // The mode is set before the value so the new factor is not replaced by a fit
                    // mode's computed zoom.
                    pane.ZoomMode = ZoomMode.Free;
                    pane.ZoomValue = value;
                }
                else
                {
                    throw new ArgumentOutOfRangeException("value");
                }
            }
        }

        /// <summary>
        /// Sets or gets the type of page view.
        /// </summary>
        /// <value>A value specifying the type of page view: single page (default), multiple pages, or continuous.</value>
        /// <returns>One of the <see cref="ViewType">ViewType</see> values.</returns>
        [DefaultValue(ViewType.SinglePage), DescriptionRes("Desc_Viewer_ViewType")]
        public ViewType ViewType
        {
            get { return _viewerModel.CurrentPane.ViewType; }
            set
            {
                // Changing the view type also passes the current row and column counts, so a
                // switch to MultiPage keeps the existing grid.
                _viewerViewModel.Toolbar.SetViewType.Execute(new ViewTypeParameters(value, MultiplePageRows, MultiplePageCols));
            }
        }

        /// <summary>
        /// Gets or sets the page back color.
        /// </summary>
        /// <value>The pages background color.</value>
        [DescriptionRes("Desc_Viewer_PagesBackColor"), ColorDefaultValue(null)]
        public Color PagesBackColor
        {
            get { return _viewerModel.PagesBackColor.ToSystem(); }
            set { _viewerModel.PagesBackColor = ToGcColor(value); }
        }

        /// <summary>
        /// Gets or sets if the scroll is enabled.
        /// </summary>
        /// <value><c>true</c> if the scroll is anabled.</value>
        [DefaultValue(true), DescriptionRes("Desc_Viewer_ScrollEnabled")]
        public bool ScrollbarEnabled
        {
            get { return _viewerModel.ScrollbarEnabled; }
            set { _viewerModel.ScrollbarEnabled = value; }
        }

        /// <summary>
        /// Gets or sets the hyperlink fore color.
        /// </summary>
        /// <value>The color of the hyperlink fore.</value>
        [DescriptionRes("Desc_Viewer_HyperLinkForeColor"), ColorDefaultValue("Blue")]
        public Color HyperlinkForeColor
        {
            get { return _viewerModel.HyperlinkForeColor.ToSystem(); }
            set { _viewerModel.HyperlinkForeColor = ToGcColor(value); }
        }

        /// <summary>
        /// Gets or sets the hyperlink background color.
        /// </summary>
        /// <value>The color of the hyperlink background.</value>
        [DescriptionRes("Desc_Viewer_HyperLinkBackColor"), ColorDefaultValue("Transparent")]
        public Color HyperlinkBackColor
        {
            get { return _viewerModel.HyperlinkBackColor.ToSystem(); }
            set { _viewerModel.HyperlinkBackColor = ToGcColor(value); }
        }

        /// <summary>
        /// Indicates whether the hyperlink uses default or user specified formatting.
        /// </summary>
        /// <value>hyperlink use default settings or user settings.</value>
        [DefaultValue(true), DescriptionRes("Desc_Viewer_HyperLinkUnderline")]
        public bool HyperlinkUnderline
        {
            get { return _viewerModel.HyperlinkUnderline; }
            set { _viewerModel.HyperlinkUnderline = value; }
        }

        /// <summary>
        /// If indicates whether the hyperlink uses default or user specified formatting
        /// </summary>
        [DefaultValue(true), DescriptionRes("Desc_Viewer_UseHyperlinkSettings")]
        public bool UseHyperlinkSettings
        {
            get { return _viewerModel.UseHyperlinkSettings; }
            set { _viewerModel.UseHyperlinkSettings = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating how to print a Report.
        /// </summary>
        /// <value>The printing settings.</value>
        [DescriptionRes("Desc_Viewer_PrintingSettings")]
        [DefaultValue(PrintingSettings.ShowPrintDialog | PrintingSettings.ShowPrintProgressDialog | PrintingSettings.UsePrintingThread)]
        [Editor(typeof(FlagEnumUiEditor), typeof(UITypeEditor))]
        public PrintingSettings PrintingSettings
        {
            get { return _viewerModel.PrintingSettings; }
            set { _viewerModel.PrintingSettings = value; }
        }

        /// <summary>
        /// Gets or sets rows of multiple page views
        /// </summary>
        [DefaultValue(2), DescriptionRes("Desc_Viewer_MultiplePagesRows")]
        public int MultiplePageRows
        {
            get { return _viewerModel.CurrentPane.RowsCount; }
            set
            {
                // Rows and columns must be at least 1. Zero or a negative value throws before the
                // pane is touched.
                if (value > 0)
                {
                    _viewerModel.CurrentPane.RowsCount = value;
                    return;
                }
                throw new ArgumentOutOfRangeException("value", value, Resources.InvalidPositiveInteger);
            }
        }

        /// <summary>
        /// Gets or sets rows of multiple page views
        /// </summary>
        [Obsolete("Use MultiplePageRows"), EditorBrowsable(EditorBrowsableState.Never), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int MultiPageRows
        {
            get { return MultiplePageRows; }
            set { MultiplePageRows = value; }
        }

        /// <summary>
        /// Gets or sets cols of multiple page views
        /// </summary>
        [DefaultValue(3), DescriptionRes("Desc_Viewer_MultiplePagesCols")]
        public int MultiplePageCols
        {
            get { return _viewerModel.CurrentPane.ColumnsCount; }
            set
            {
                if (value > 0)
                {
                    _viewerModel.CurrentPane.ColumnsCount = value;
                    return;
                }

                throw new ArgumentOutOfRangeException("value", value, Resources.InvalidPositiveInteger);
            }
        }

        /// <summary>
        /// Gets or sets cols of multiple page views
        /// </summary>
        [Obsolete("Use MultiplePageCols"), EditorBrowsable(EditorBrowsableState.Never), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int MultiPageCols
        {
            get { return MultiplePageCols; }
            set { MultiplePageCols = value; }
        }

        /// <summary>
        /// Gets or sets the display unmerged reposition of multiple page fown.
        /// </summary>
        [DefaultValue(false), DescriptionRes("Desc_Viewer_RepositionPage")]
        public bool RepositionPage
        {
            get { return _viewerModel.RepositionPage; }
            set { _viewerModel.RepositionPage = value; }
        }

        /// <summary>
        /// Gets or sets the color of the search result fore color.
        /// </summary>
        /// <value>The color of the search result fore.</value>
        [DescriptionRes("Desc_Viewer_SearchResultForeColor"), ColorDefaultValue(128, "DarkBlue")]
        public Color SearchResultsForeColor
        {
            get { return _viewerModel.SearchResultForeColor.ToSystem(); }
            set { _viewerModel.SearchResultForeColor = ToGcColor(value); }
        }

        /// <summary>
        /// Gets or sets the color of the search result background.
        /// </summary>
        /// <value>The color of the search result background.</value>
        [DescriptionRes("Desc_Viewer_SearchResultBackColor"), ColorDefaultValue(128, "Blue")]
        public Color SearchResultsBackColor
        {
            get { return _viewerModel.SearchResultBackColor.ToSystem(); }
            set { _viewerModel.SearchResultBackColor = ToGcColor(value); }
        }

        /// <summary>
        /// Gets or sets the view row and views colls display mode in Viewer.
        /// </summary>
        [DefaultValue(TargetView.Primary), Category("Behavior"), DescriptionRes("Desc_Viewer_TargetView")]
        public TargetView TargetView
        {
            get { return _viewerModel.IsPrimaryPaneSelected ? TargetView.Primary : TargetView.Secondary; }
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
                        throw new ArgumentOutOfRangeException("value");
                }
            }
        }
        #region report panecontroller
        /// <summary>
        /// Gets or sets the the point at the upper-left corner of the scrolling area in client coordinates.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Point PageOffset
        {
            get
            {
                // Outside single-page view there is no single page to offset from, so Point.Empty
                // is returned whatever the pane stores.
                if (_viewerModel.CurrentPane.ViewType != ViewType.SinglePage)
                    return Point.Empty;

                return _viewerModel.CurrentPane.PageOffset.ToSystemI();
            }
            set
            {
                _viewerModel.CurrentPane.PageOffset = value.ToPoint();
            }
        }
        #endregion
        #region API
        /// <summary>
        /// Gets this viewer instance.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Viewer ReportViewer
        {
            get { return this; }
        }

        /// <summary>
        /// Gets the the current document to be displayed in QuaveRen Viewer.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), Category("Viewer")]
        public SectionDocument Document
        {
            get { return _api.Document; }
            set { _api.Document = value; }
        }
        #endregion

        /// <summary>
        /// Gets or sets MouseMode
        /// </summary>
        [DescriptionRes("Desc_Viewer_MouseMode"), DefaultValue(MouseMode.Pan)]
        public MouseMode MouseMode
        {
            get { return _viewerModel.CurrentPane.MouseMode; }
            set { _viewerModel.CurrentPane.MouseMode = value; }
        }

        #region Unimplemented and Hidden Components
        [Obsolete("Not used anymore"), EditorBrowsable(EditorBrowsableState.Never), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int TabTitleLength
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// Gets or sets the display units for Viewer.
        /// </summary>
        [Obsolete("Not used anymore"), EditorBrowsable(EditorBrowsableState.Never), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DisplayUnits DisplayUnits
        {
            get;
            set;
        }

        /// <summary>
        /// Returns the value indicating the availability of the Touch Support.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal virtual bool IsTouchSupported
        {
            get { return NativeMethods.IsMultiTouchReady; }
        }

        /// <summary>
        /// Gets a value indicating whether or not the viewer is running inside the Visual Studio IDE.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool RunningInsideVisualStudio
        {
            get;
            set;
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never)]
        internal void SetFlatDesignerStyle()
        {
            _viewerModel.IsRunningInsideFlatEUD = true;
            _errorPanel.SetFlatDesignerStyle();
            _sidebarView.SwitchToFlatStyle();
        }

        /// <summary>
        /// Win32 errors from the action are swallowed. Any other exception still propagates.
        /// </summary>
        internal static void SafeWin32Call(Action action)
        {
            try
            {
                action();
            }
            catch (Win32Exception)
            {
            }
        }

        /// <summary>
        /// Passes the exception to the viewer's error handling.
        /// </summary>
        /// <param name="ex">The exception to handle.</param>
        public void HandleError(Exception ex)
        {
            _viewerModel.HandleError(ex);
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            // The toolbar font follows the control font, but only for the mouse-mode toolbar.
            Toolbar.Font = Font;
        }

        private void CreateErrorPanel(WindowsApplicationContext context, ViewerModel viewerModel)
        {
            _errorPanel = new ErrorPanel(context, viewerModel) { Dock = DockStyle.Top, Visible = false };
            _errorPanel.BindToModel(_viewerViewModel.ErrorPane);
            // The error panel is docked at the top of the same panel as the wait view and the
            // report panes, so it pushes the panes down while it is visible.
            displayAreaSplitContainer.Panel2.Controls.Add(_errorPanel);
        }

        /// <summary>
        /// The returned action checks CanExecute each time it runs, so a shortcut always follows
        /// the command's current state, not its state when the table was built.
        /// </summary>
        private static Action SafeExecuteCommand(IDelegateCommand command)
        {
            return SafeExecuteCommand(command, null);
        }

        private static Action SafeExecuteCommand(IDelegateCommand command, object param)
        {
            return () =>
            {
                if (command.CanExecute(param))
                {
                    command.Execute(param);
                }
            };
        }

        /// <summary>
        /// Some commands are bound to two key combinations, such as zoom in, zoom out and zoom
        /// reset. Every key value must be unique, because the collection initializer throws on a
        /// duplicate key while the viewer is being constructed.
        /// </summary>
        private static Dictionary<Keys, Action> CreateShortcutsTable(ToolbarViewModel model)
        {
            var d = new Dictionary<Keys, Action>
            {
                {
                    Keys.Control | Keys.P, SafeExecuteCommand(model.Print)
                },
                {
                    Keys.PageUp, SafeExecuteCommand(model.GoPreviousPage)
                },
                {
                    Keys.PageDown, SafeExecuteCommand(model.GoNextPage)
                },
                {
                    Keys.Control | Keys.T, SafeExecuteCommand(model.ToggleTOC)
                },
                {
                    Keys.Control | Keys.F, SafeExecuteCommand(model.DisplayFindDialog)
                },
                {
                    Keys.Control | Keys.Space | Keys.MButton, SafeExecuteCommand(model.GoFirstPage)
                },
                {
                    Keys.Control | Keys.Space | Keys.LButton | Keys.RButton, SafeExecuteCommand(model.GoLastPage)
                },
                {
                    Keys.Control | Keys.Space | Keys.LButton | Keys.RButton | Keys.MButton, SafeExecuteCommand(model.GoHistoryNext)
                },
                {
                    Keys.Control | Keys.Space | Keys.LButton | Keys.MButton, SafeExecuteCommand(model.GoHistoryBack)
                },
                {
                    Keys.Control | Keys.Add, SafeExecuteCommand(model.ZoomIn)
                },
                {
                    Keys.Control | Keys.F17 | Keys.LButton | Keys.RButton | Keys.Back | Keys.ShiftKey | Keys.Space, SafeExecuteCommand(model.ZoomIn)
                },
                {
                    Keys.Control | Keys.Subtract, SafeExecuteCommand(model.ZoomOut)
                },
                {
                    Keys.Control | Keys.F17 | Keys.LButton | Keys.MButton | Keys.Back | Keys.ShiftKey | Keys.Space, SafeExecuteCommand(model.ZoomOut)
                },
                {
                    Keys.Control | Keys.Space | Keys.ShiftKey, SafeExecuteCommand(model.ZoomReset)
                },
                {
                    Keys.Control | Keys.NumPad0, SafeExecuteCommand(model.ZoomReset)
                },
                {
                    Keys.Control | Keys.M, SafeExecuteCommand(model.SetViewType, new ViewTypeParameters(ViewType.Continuous))
                },
                {
                    Keys.Control | Keys.S, SafeExecuteCommand(model.SetViewType, new ViewTypeParameters(ViewType.SinglePage))
                },
                {
                    Keys.Control | Keys.I, SafeExecuteCommand(model.SetViewType, new ViewTypeParameters(ViewType.MultiPage, 2, 2))
                },
                {
                    Keys.Control | Keys.O, SafeExecuteCommand(model.OpenReport)
                },
                {
                    Keys.F5, SafeExecuteCommand(model.RefreshReport)
                },
                {
                    Keys.Control | Keys.G, SafeExecuteCommand(model.FocusOnPageNumber)
                },
                {
                    Keys.Control | Keys.C, SafeExecuteCommand(model.CopySelection)
                },
            };
            return d;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            Action act;
            // The lookup needs an exact match on the full key data, modifiers included, so
            // Ctrl+Shift+P does not match the Ctrl+P entry.
            if (_shortcutsTable.TryGetValue(keyData, out act))
            {
                // The action checks CanExecute itself, so a shortcut for a disabled command does
                // nothing.
                act();

                // Only these shortcuts stop the message here. The others still go on to the base
                // handler after their command has run, so the focused child control also sees
                // them.
                switch (keyData)
                {
                    case Keys.F | Keys.Control:
                    case Keys.T | Keys.Control:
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
            // Dispose can be called more than once. Only the first call does any work, and the
            // flag is also read by CanExport.
            if (_isDisposed) return;
            _isDisposed = true;
            try
            {
                if (disposing)
                {
                    // The handler added in the constructor is detached here so the ColorsChanged
                    // delegate no longer refers back to the control.
                    ColorsChanged = (Action)Delegate.Remove(ColorsChanged, new Action(() => { Invalidate(true); }));

                    if (components != null)
                    {
                        components.Dispose();
                    }

                    if (_api != null)
                    {
                        _api.Dispose();
                    }

                    _primary?.Dispose();
                    _secondary?.Dispose();
                    _findDialog?.Dispose();
                    _viewerViewModel?.Dispose();
                    _waitNotificationView?.Dispose();
                    toolStripContainer1?.Dispose();

                    // The child views are disposed before the base control so they are released
                    // while their parent still exists.
                    base.Dispose(true);
                }
                else
                {
                    // The finalizer path touches no managed members and leaves them to their own
                    // finalizers.
                    base.Dispose(false);
                }
            }
            catch (Exception ex) { System.Diagnostics.Trace.TraceError(ex.StackTrace); }
        }

        /// <summary>
        /// Cancels the rendering started.
        /// </summary>
        public void CancelRender()
        {
            _viewerModel.CancelRender();
        }

        /// <summary>
        /// Shows the find text.
        /// </summary>
        public void ShowFindDialog()
        {
            // The find dialog opens only while the toolbar UI is enabled, and a dialog that is
            // already visible is left as it is.
            if (_viewerViewModel.Toolbar.IsUIEnabled && !_viewerViewModel.FindDialog.IsVisible) _viewerViewModel.FindDialog.IsVisible = true;
        }

        /// <summary>
        /// Begins printing of the report to the default printer.
        /// </summary>
        /// <param name="showPrintDialog">Specifies whether to show the print dialog box (true), or not (false).</param>
        /// <returns>
        /// True if the printing process completed normally; false otherwise.
        /// </returns>
        /// <remarks>
        /// <b>Print</b> shows print progress dialog and prints a document inside a separate thread. The <see cref="PrintingSettings"/> property can be used for changing this behaviour.
        /// </remarks>
        public bool Print(bool showPrintDialog)
        {
            return Print(showPrintDialog, true, true);
        }

        /// <summary>
        /// Begins printing of the report to the default printer.
        /// </summary>
        /// <param name="showPrintDialog">Specifies whether to show the print dialog box (true), or not (false).</param>
        /// <param name="showPrintProgressDialog">Specifies whether to show the print progress dialog box (true), or not (false).</param>
        /// <returns>
        /// True if the printing process completed normally; false otherwise.
        /// </returns>
        /// <remarks>
        /// <b>Print</b> prints a document inside a separate thread. The <see cref="PrintingSettings"/> property can be used for changing this behaviour.
        /// </remarks>
        public bool Print(bool showPrintDialog, bool showPrintProgressDialog)
        {
            return Print(showPrintDialog, showPrintProgressDialog, true);
        }

        /// <summary>
        /// Begins printing of the report to the default printer.
        /// </summary>
        /// <param name="showPrintDialog">Specifies whether to show the print dialog box.</param>
        /// <param name="showPrintProgressDialog">Specifies whether to show the print progress dialog box.</param>
        /// <param name="usePrintingThread">Specifies whether to use a separate thread to print a report (true); otherwise, false.</param>
        /// <returns>
        /// True if the printing process completed normally; false otherwise.
        /// </returns>
        public bool Print(bool showPrintDialog, bool showPrintProgressDialog, bool usePrintingThread)
        {
            // Printing while a report is still loading throws. When there is no model or no report
            // the call falls through and returns false.
            if (_viewerModel != null && _viewerModel.Report != null && _viewerModel.Report.LoadState != LoadState.Completed)
            {
                throw new InvalidOperationException(Resources.PrintInvalidOperation);
            }
            var service = _context.ServiceContainer.GetService<IPrintService>();
            // The method returns false instead of throwing when no print service is registered or
            // the service reports that it cannot print.
            return _viewerModel != null && service != null && service.CanPrint && service.Print(_viewerModel.Document, _viewerModel.Report, _context, showPrintDialog,
                showPrintProgressDialog, usePrintingThread);
        }

        /// <summary>
        /// Begins printing of the report to the default printer.
        /// </summary>
        /// <param name="settings">A <see cref="PrintingSettings"/> object representing print settings.</param>
        /// <returns>
        /// True if the printing process completed normally; false otherwise.
        /// </returns>
        public bool Print(PrintingSettings settings)
        {
            // This has the same loading-state precondition as the other Print overload.
            if (_viewerModel != null && _viewerModel.Report != null && _viewerModel.Report.LoadState != LoadState.Completed)
            {
                throw new InvalidOperationException(Resources.PrintInvalidOperation);
            }
            var service = _context.ServiceContainer.GetService<IPrintService>();
            return _viewerModel != null && service != null && service.CanPrint && service.Print(_viewerModel.Document, _viewerModel.Report, _context, settings);
        }

        /// <summary>
        /// Method to get page count.
        /// </summary>
        /// <returns>
        /// The number of pages.
        /// </returns>
        internal int GetPageCount()
        {
            var pageCount = _viewerModel.Document.PageCount;
            // -1 means the page count is not known yet, for example while the document is still
            // being generated.
            return pageCount != null ? (int)pageCount : -1;
        }

        /// <summary>
        /// Load Report from <see langword="Stream" /> with <see langword="DocumentFormat" />.
        /// </summary>
        /// <param name="stream"><see langword="Stream" />.</param> 
        /// <param name="format"><see langword="DocumentFormat" />.</param>
        public void LoadDocument(Stream stream, DocumentFormat format)
        {
            LoadDocument(new StreamDocumentLoader(stream, format));
        }

        /// <summary>
        /// Load Report from a physical file.
        /// </summary>
        /// <param name="filePath">The path of file</param>
        public void LoadDocument(string filePath)
        {
            LoadDocument(new FileDocumentLoader(new FileInfo(filePath)));
        }

        /// <summary>
        /// Loads the report from specified custom document loader.
        /// </summary>
        public void LoadDocument(IDocumentLoader parameter)
        {
            _api.LoadDocument(parameter);
        }

        /// <summary>
        /// Prepares and displays the report in the Viewer.
        /// </summary>
        /// <param name="pageDocument">Page report document.</param>
        /// <remarks>
        /// Call the <b>LoadDocument</b> method of the viewer to prepare and display the report in the Report Viewer.
        /// </remarks>
        public void LoadDocument(PageDocument pageDocument)
        {
            _api.LoadDocument(pageDocument);
        }

        /// <summary>
        /// Prepares and displays the report in the Viewer.
        /// </summary>
        /// <param name="report">Report to load.</param>        
        /// <remarks>
        /// Call the <b>LoadDocument</b> method of the viewer to prepare and display the report or report document in the Report Viewer.
        /// </remarks>
        /// <seealso cref="GrapeCity.QuaveRen.SectionReport">SectionReport</seealso>
        public void LoadDocument(SectionReport report)
        {
            _api.LoadDocument(report);
        }

        /// <summary>
        /// Prepares and displays the report in the Viewer.
        /// </summary>
        /// <param name="document">Section document to load.</param>        
        /// <remarks>
        /// Call the <b>LoadDocument</b> method of the viewer to prepare and display the report or report document in the Report Viewer.
        /// </remarks>
        /// <seealso cref="GrapeCity.QuaveRen.Document.SectionDocument">SectionDocument</seealso>
        public void LoadDocument(SectionDocument document)
        {
            _api.LoadDocument(document);
        }

        /// <summary>
        /// Sets the report parameters values.
        /// </summary>
        public void SetParametersValues(IEnumerable<IParameter> parameters)
        {
            _viewerModel.SetParameters(parameters);
        }

        private void RaiseFind(SearchResult result)
        {
            if (Find != null)
            {
                // Only the validity flag and the page index of the search result are passed on to
                // subscribers.
                Find(this, new FindEventArgs(result.IsValid, result.PageIndex));
            }
        }

        /// <summary>
        /// Raises the hyperlink, and returns whether custom behaviors are specified for this event (call this method consumes the <b>Hyperlink</b> event).
        /// </summary>
        private void RaiseHyperLink(MouseButtons button, string hyperLink, out bool handled)
        {
            // With no subscribers the link is reported as unhandled, so the default link behaviour
            // applies.
            handled = false;

            if (HyperLink == null) return;

            var args = new HyperLinkEventArgs(button, hyperLink);
            HyperLink(this, args);

            // A handler that sets Handled stops the viewer's own processing of the link.
            handled = args.Handled;
        }

        private void RaiseRefreshReport()
        {
            if (RefreshReport != null) RefreshReport(this, EventArgs.Empty);

            // The flag is set even when no handler is attached. This keeps the error and
            // load-completed paths from raising RefreshReport a second time.
            _refreshCalled = true;
        }

        private void RaiseErrorOccured(ErrorInfo error)
        {
            // RefreshReport is raised at most once per load cycle. If the load ended in an error
            // before a refresh was reported, it is raised here so handlers always see
            // RefreshReport before ErrorOccured.
            if (!_refreshCalled) RaiseRefreshReport();
            // Clearing the flag lets the next load cycle report its own refresh.
            _refreshCalled = false;

            if (ErrorOccured != null) ErrorOccured(this, error);
        }

        private void RaiseLoadCompleted()
        {
            // As with errors, a completed load that never reported InProgress still raises
            // RefreshReport first, so subscribers see the same order either way.
            if (!_refreshCalled) RaiseRefreshReport();
            _refreshCalled = false;

            if (LoadCompleted != null) LoadCompleted(this, EventArgs.Empty);
        }

        private void RaiseZoomChanged(double zoom)
        {
            if (ZoomChanged != null)
            {
                ZoomChanged(this, new ZoomChangedEventArgs(zoom));
            }
        }

        /// <summary>
        /// Designates and returns the underlying component for the control
        /// </summary>
        /// <returns>The underlying control.</returns>
        internal Control GetPrimarySinglePageView()
        {
            return _primary.GetSinglePageView();
        }

        /// <summary>
        /// For internal use only.
        /// </summary>
        internal void FocusPrimaryView()
        {
            _primary.FocusVisibleView();
        }

        /// <summary>
        /// method RaiseTableOfContentsSelectedIndexChanged
        /// </summary>
        private void RaiseTableOfContentsSelectedIndexChanged()
        {
            if (TableOfContentsSelectedIndexChanged != null) TableOfContentsSelectedIndexChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// These forward input from the panes to the base handlers, so host subscribers of Click,
        /// MouseDown, KeyDown and the other events receive it as if it came from the viewer.
        /// </summary>
        void IUserInputConsumer.ConsumeClick(EventArgs e)
        {
            base.OnClick(e);
        }

        void IUserInputConsumer.ConsumeDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
        }

        void IUserInputConsumer.ConsumeMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
        }

        void IUserInputConsumer.ConsumeMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
        }

        void IUserInputConsumer.ConsumeMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
        }

        void IUserInputConsumer.ConsumeKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
        }

        void IUserInputConsumer.ConsumeKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
        }

        void IUserInputConsumer.ConsumeKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WmContextMenu)
            {
                // The screen point is packed into LParam. When the menu key or Shift+F10 is used,
                // the point is (-1, -1).
                var location = NativeMethods.GetPointFromLParam((int)m.LParam);
                var isContextMenuLocationFromKeyboard = IsContextMenuLocationFromKeyboard(location);

                // A right-click over the expanded sidebar is swallowed so the viewer menu does not
                // cover the sidebar. Keyboard requests are exempt because they have no pointer
                // position.
                if (!isContextMenuLocationFromKeyboard && !_viewerViewModel.SidebarCollapsed)
                {
                    // The comparison uses client X against the sidebar width, which assumes the
                    // sidebar is docked at the left edge.
                    if (PointToClient(location).X < _viewerViewModel.SidebarWidth)
                    {
                        return;
                    }
                }

                // A context menu request that comes from touch shows the touch menu and never
                // reaches the base handler, so the mouse-mode menu is not shown as well.
                if (IsMouseEventFromTouch)
                {
                    // Without a touch menu the request is swallowed and no menu appears.
                    if (TouchContextMenuStrip == null)
                        return;
                    if (isContextMenuLocationFromKeyboard)
                    {
                        // A keyboard request has no position, so the touch menu is anchored at the
                        // control's top-left corner on screen.
                        location = PointToScreen(new Point(0, 0));
                    }
                    TouchContextMenuStrip.Show(location);
                    return;
                }
            }
            // A new gesture closes any open menu of either kind, and the message then still goes
            // to the base handler.
            if (m.Msg == WmGestureNotify)
            {
                if (TouchContextMenuStrip != null && TouchContextMenuStrip.Visible)
                    TouchContextMenuStrip.Close();
                if (ContextMenuStrip != null && ContextMenuStrip.Visible)
                    ContextMenuStrip.Close();
            }
            base.WndProc(ref m);
        }

        private static bool IsContextMenuLocationFromKeyboard(Point location)
        {
            // (-1, -1) is the position Windows sends with WM_CONTEXTMENU when the menu is opened
            // from the keyboard.
            return location.X == -1 && location.Y == -1;
        }

        internal virtual bool IsMouseEventFromTouch
        {
            get { return NativeMethods.IsMouseEventFromTouch; }
        }

        #region Color themes

        /// <summary>
        /// Gets or sets the color applying action. Viewer will invoke this action after changing any colors.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never)]
        public Action<IColorableControl> ReApplyColors { get; set; }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never)]
        public IEnumerable<ColorableElement> GetElements()
        {
            // Both entries use the same element type, so one theme colour is applied to both the
            // grayed area and the page background.
            return new[]
            {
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

        private static GrapeCity.Viewer.Common.Color ToGcColor(System.Drawing.Color color)
        {
            // The full ARGB value is copied, so alpha is kept. For example, a colour with alpha
            // 128 stays half-transparent.
            return GrapeCity.Viewer.Common.Color.FromArgb(color.ToArgb());
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never)]
        public IEnumerable<IColorableControl> GetChildControls()
        {
            // ContextMenuStrip must implement IMouseModeContextMenu. If a host assigns a menu of
            // any other type, this cast throws.
            return new IColorableControl[]
            {
                _sidebarView, (IMouseModeContextMenu)ContextMenuStrip, mainToolstrip, _errorPanel
            };
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never)]
        public Action ColorsChanged { get; set; }

        #endregion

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

        #region Nested types

        public class ActionEventArgs : CancelEventArgs
        {
            private readonly int _pageNumber;
            private readonly IAction _action;

            public int PageNumber { get { return _pageNumber; } }

            public IAction Action { get { return _action; } }

            public ActionEventArgs()
            {
            }

            public ActionEventArgs(IAction action)
            {
                _action = action;
                // -1 marks an action that has no associated page.
                _pageNumber = -1;
            }

            public ActionEventArgs(IAction action, int pageNumber)
            {
                _action = action;
                _pageNumber = pageNumber;
            }
        }

        private sealed class DocumentActionHandler : IActionHandler
        {
            private readonly Viewer _viewer;

            public DocumentActionHandler(Viewer viewer)
            {
                _viewer = viewer;
            }

            /// <summary>
            /// The action is offered to the host through the Action event. Returning Cancel as the
            /// result tells the model the host has handled it.
            /// </summary>
            public bool ProcessAction(IAction action)
            {
                var e = new ActionEventArgs(action);
                _viewer.OnAction(_viewer, e);
                return e.Cancel;
            }

            /// <summary>
            /// Drillthrough is never handled here and is always left to the model.
            /// </summary>
            public bool Drillthrough(DrillthroughAction action)
            {
                return false;
            }
        }

        /// <summary>
        /// Used to expose the tool strips of the Viewer component.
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
            public ToolStrip MainBar
            {
                get { return ToolStrip; }
            }

            public ToolStrip ToolStrip
            {
                get { return _toolStrip; }
            }

            [Obsolete("NavigationBar is deprecated", true)]
            public ToolStrip NavigationBar
            {
                get { return null; }
            }

            [Obsolete("MouseModeBar is deprecated, use MouseModeButtonsVisible instead", true)]
            public ToolStrip MouseModeBar
            {
                get { return null; }
            }

            [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never)]
            public Font Font
            {
                get { return ToolStrip.Font; }
                set { ToolStrip.Font = value; }
            }

            public override string ToString()
            {
                return "ViewerToolbar";
            }
        }

        #endregion
    }
}
