/*
 * A WPF control that shows reports by building one model, view model, application context and API
 * wrapper in its constructor and forwarding loading, printing, exporting, rendering and parameter
 * calls to them. Model subscriptions copy the selected pane's zoom, view type and selection back
 * into the Zoom, ViewType and TargetView dependency properties. Most other dependency properties
 * push their new value into the model through static change callbacks. OnApplyTemplate fetches the
 * named template parts, and the size handlers then limit the height of the secondary (split) row.
 * Dispose removes the subscriptions and disposes every disposable element in the control's visual
 * tree.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Export;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;
using GrapeCity.QuaveRen.Viewer.Win;
using GrapeCity.QuaveRen.Viewer.Win.Internal;
using GrapeCity.QuaveRen.Viewer.Win.Rdlx;
using GrapeCity.QuaveRen.Viewer.Wpf.View;
using GrapeCity.Licenses;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.Interactivity;
using GrapeCity.Viewer.Common.ViewModel;
using GrapeCity.Viewer.WinformsSpecific;

namespace GrapeCity.QuaveRen.Viewer.Wpf
{
    // The Open XML package's root namespace DocumentFormat would be found first.
    using DocumentFormat = GrapeCity.Viewer.Common.DocumentFormat;
    using IAction = GrapeCity.Viewer.Common.Model.Interactivity.IAction;
    using DrillthroughAction = GrapeCity.Viewer.Common.Model.Interactivity.DrillthroughAction;
    using Border = System.Windows.Controls.Border;
    [LicenseProvider(typeof(QuaveRenViewerLicenseProvider))]
    [TemplatePart(Name = "Sidebar", Type = typeof(TabControl))]
    [TemplatePart(Name = "TocPanel", Type = typeof(TocPanel))]
    [TemplatePart(Name = "ThumbnailPanel", Type = typeof(ThumbnailPanel))]
    [TemplatePart(Name = "ViewerBorder", Type = typeof(Border))]
    [TemplatePart(Name = "Toolbar", Type = typeof(MainToolbar))]
    [TemplatePart(Name = "ReportGrid", Type = typeof(Grid))]
    [TemplatePart(Name = "SecondaryViewRow", Type = typeof(RowDefinition))]
    [TemplatePart(Name = "SecondaryView", Type = typeof(ReportViewer))]
    [TemplatePart(Name = "ViewSplitter", Type = typeof(GridSplitter))]
    [TemplatePart(Name = "PrimaryView", Type = typeof(ReportViewer))]
    [DescriptionRes("Desc_Viewer")]
    [System.Drawing.ToolboxBitmap(typeof(WpfResources), "GrapeCity.QuaveRen.Viewer.Wpf.Viewer.bmp")]
    [ToolboxItem(true)]
    public partial class Viewer : Control, IDisposable
    {
        #region Template Parts

        /// <summary>
        /// These names must match the TemplatePart attributes and the control template.
        /// OnApplyTemplate looks each part up by this exact string, so a part renamed in only one
        /// place comes back null.
        /// </summary>
        private const string SidebarPanel = "Sidebar";
        private const string TocPanel = "TocPanel";
        private const string ThumbnailPanel = "ThumbnailPanel";
        private const string ViewerBorder = "ViewerBorder";
        private const string Toolbar = "Toolbar";
        private const string ReportGrid = "ReportGrid";
        private const string SecondaryViewRow = "SecondaryViewRow";
        private const string SecondaryView = "SecondaryView";
        private const string ViewSplitter = "ViewSplitter";
        private const string PrimaryView = "PrimaryView";

        /// <summary>
        /// Created once in the constructor from a single ViewerModel instance, so the API, view
        /// model, context and sidebar all observe and change the same model state.
        /// </summary>
        private readonly ViewerViewModel _viewerViewModel;
        private readonly ViewerModel _viewerModel;
        private readonly WpfApplicationContext _context;
        private readonly Sidebar _sidebarApi;

        /// <summary>
        /// Template parts assigned in OnApplyTemplate. They stay null until the template is
        /// applied, and also when the template lacks the part or it has another type, because the
        /// lookups use `as` casts.
        /// </summary>
        private TabControl _sidebarPanel;
        private View.TocPanel _tocPanel;
        private ThumbnailPanel _thumbnailPanel;
        private Border _viewerBorder;
        private MainToolbar _toolbar;
        private Grid _reportGrid;
        private RowDefinition _secondaryRow;
        private ReportViewer _secondary;
        private GridSplitter _viewSplitter;
        private ReportViewer _primary;

        #endregion

        /// <summary>
        /// Facade that receives document loading, export, render and PreviewPages calls. It was
        /// built with the license level derived in the constructor.
        /// </summary>
        private readonly ViewerApi _api;

        /// <summary>
        /// True while the control itself copies the current pane's zoom into Zoom. OnZoom checks it
        /// and returns early, so the value read from the model is not written back and cannot
        /// switch the pane's mode to Free.
        /// </summary>
        private bool _internalUpdate;

        /// <summary>
        /// Mirrors the AllowSplitter dependency property (default true). When false, both size
        /// handlers pin the secondary row's min and max height to its current height, so the
        /// splitter cannot resize it.
        /// </summary>
        private bool _allowSplitter = true;
        /// <summary>
        /// Set by OnSplitView when SplitView is switched on while the report grid still has no
        /// height. OnReportGridSizeChanged performs the pending half-height split once the grid has
        /// a positive height, then clears the flag.
        /// </summary>
        private bool _forceSplitView;
        /// <summary>
        /// Makes a repeated Dispose call return at once. CanExport also reads it, so a disposed
        /// viewer reports that it cannot export.
        /// </summary>
        private bool _isDisposed;

        /// <summary>
        /// Collects the IDisposable subscriptions registered in the constructor; disposing it
        /// detaches all of them together.
        /// </summary>
        private readonly DisposablesCollection _disposables = new DisposablesCollection();

        public Viewer()
        {
            // LicenseManager.Validate throws when validation fails. The returned license is
            // disposed straight away, and only the level computed from it is kept and handed to
            // ViewerApi.
            var license = LicenseManager.Validate(typeof (Viewer), this) as License;
            if (license != null)
            {
                license.Dispose();
            }
            var licenseLevel = ViewerLicenseHelper.GetLicenseLevel(license);
            // Makes WPF look up this control's theme style by the Viewer type. Without it no
            // Viewer template is applied, so OnApplyTemplate would find none of the parts.
            DefaultStyleKey = typeof (Viewer);
            // The document action handler is attached before the context, view model and API are
            // built, so actions routed through the model reach Viewer.Action from the start.
            _viewerModel = new ViewerModel();
            _viewerModel.AddActionHandler(new DocumentActionHandler(this));
            _context = WpfApplicationContext.CreateViewerContext(_viewerModel);
            _viewerViewModel = new ViewerViewModel(_context, _viewerModel);
            _api = new ViewerApi(_viewerModel, _viewerViewModel, _context, licenseLevel, () => { });
            _sidebarApi = new Sidebar(_viewerViewModel, _context.Context);
            // In a designer the constructor stops here. No model subscriptions, hyperlink command
            // or Loaded/SizeChanged handlers are attached, so design-time instances hold only the
            // constructed models.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            // Every argument is an IDisposable returned by Listen or BindLocateDataSourceEvents.
            // Storing them in _disposables lets Dispose detach all of them with one call.
            _disposables.Add(
                _viewerModel
                    .Listen(m => m.Document, () =>
                                                 {
                                                     // A switch to the shared null placeholder document
                                                     // does not raise LoadCompleted; only a real document
                                                     // starts the load-completed handling.
                                                     if (_viewerModel.Document == DocumentModel.NullInstance) return;
                                                     // The report and the RaiseLoadCompleted callback are
                                                     // passed to the API, which decides when
                                                     // LoadCompleted is raised for that report.
                                                     ViewerApi.OnLoadCompleted(_viewerModel.Report, RaiseLoadCompleted);
                                                 }),
                BindLocateDataSourceEvents(_viewerModel),
                _viewerModel.Listen(m => m.CurrentPane, r => r.ZoomMode, () =>
                                                                             {
                                                                                 // Runs when the current pane or its zoom mode
                                                                                 // changes. The flag brackets the assignment so
                                                                                 // OnZoom ignores it. The Zoom setter still maps
                                                                                 // FitWidth and FitPage to -1 and -2, so the property
                                                                                 // shows the mode's sentinel rather than the numeric
                                                                                 // zoom.
                                                                                 _internalUpdate = true;
                                                                                 Zoom =
                                                                                     (float)
                                                                                     _viewerModel.CurrentPane.ZoomValue;
                                                                                 _internalUpdate = false;
                                                                             }),
                _viewerModel.Listen(m => m.ActiveSidebarPane, () => Sidebar.RaiseSelectedIndexChanged(this)),
                _viewerModel.Listen(m => m.IsPrimaryPaneSelected, () =>
                                                                      {
                                                                          // Context.Send runs the callback through the
                                                                          // application context synchronously with null state.
                                                                          // The dependency property is therefore set on the
                                                                          // context's thread even when the model notifies from
                                                                          // elsewhere.
                                                                          _context.Context.Send(_ =>
                                                                                                    {
                                                                                                        _internalUpdate =
                                                                                                            true;
                                                                                                        Zoom =
                                                                                                            (float)
                                                                                                            _viewerModel
                                                                                                                .
                                                                                                                CurrentPane
                                                                                                                .
                                                                                                                ZoomValue;
                                                                                                        _internalUpdate =
                                                                                                            false;
                                                                                                    }, null);
                                                                      }),
                _viewerModel.PrimaryPane.Listen(m => m.ZoomValue, () =>
                                                                      {
                                                                          // A primary-pane zoom change reaches Zoom only while
                                                                          // that pane is selected. The secondary listener
                                                                          // below applies the opposite test, so Zoom always
                                                                          // follows the selected pane and ignores the other
                                                                          // pane's changes.
                                                                          _context.Context.Send(_ =>
                                                                                                    {
                                                                                                        _internalUpdate =
                                                                                                            true;
                                                                                                        if (
                                                                                                            _viewerModel
                                                                                                                .
                                                                                                                IsPrimaryPaneSelected)
                                                                                                            Zoom =
                                                                                                                (float)
                                                                                                                _viewerModel
                                                                                                                    .
                                                                                                                    CurrentPane
                                                                                                                    .
                                                                                                                    ZoomValue;
                                                                                                        _internalUpdate
                                                                                                            =
                                                                                                            false;
                                                                                                    }, null);
                                                                      }),
                _viewerModel.SecondaryPane.Listen(m => m.ZoomValue, () =>
                                                                        {
                                                                            // Mirror of the primary-pane zoom listener: a
                                                                            // secondary-pane zoom change updates Zoom only while
                                                                            // the primary pane is not selected.
                                                                            _context.Context.Send(_ =>
                                                                                                      {
                                                                                                          _internalUpdate
                                                                                                              =
                                                                                                              true;
                                                                                                          if (
                                                                                                              !_viewerModel
                                                                                                                   .
                                                                                                                   IsPrimaryPaneSelected
                                                                                                              )
                                                                                                              Zoom
                                                                                                                  =
                                                                                                                  (float
                                                                                                                      )
                                                                                                                  _viewerModel
                                                                                                                      .
                                                                                                                      CurrentPane
                                                                                                                      .
                                                                                                                      ZoomValue;
                                                                                                          _internalUpdate
                                                                                                              =
                                                                                                              false;
                                                                                                      }, null);
                                                                        }),
                _viewerModel.Listen(m => m.IsPrimaryPaneSelected, () =>
                                                                      {
                                                                          // Switching panes copies the newly selected pane's
                                                                          // view type into ViewType. OnViewType then
                                                                          // re-executes SetViewType with that pane's row and
                                                                          // column counts.
                                                                          _context.Context.Send(_ =>
                                                                                                    {
                                                                                                        ViewType =
                                                                                                            _viewerModel
                                                                                                                .
                                                                                                                CurrentPane
                                                                                                                .
                                                                                                                ViewType;
                                                                                                    }, null);
                                                                      }),
                _viewerModel.PrimaryPane.Listen(m => m.ViewType, () =>
                                                                     {
                                                                         // A primary-pane view type change updates ViewType
                                                                         // only while that pane is selected. Assigning the
                                                                         // value ViewType already holds raises no
                                                                         // property-changed callback in WPF, so no command
                                                                         // runs in that case.
                                                                         _context.Context.Send(_ =>
                                                                                                   {
                                                                                                       if (
                                                                                                           _viewerModel
                                                                                                               .
                                                                                                               IsPrimaryPaneSelected
                                                                                                           )
                                                                                                           ViewType
                                                                                                               =
                                                                                                               _viewerModel
                                                                                                                   .CurrentPane
                                                                                                                   .
                                                                                                                   ViewType;
                                                                                                   }, null);
                                                                     }),
                _viewerModel.SecondaryPane.Listen(m => m.ViewType, () =>
                                                                       {
                                                                           // The secondary-pane counterpart runs only while the
                                                                           // primary pane is not selected, so ViewType never
                                                                           // shows the unselected pane's layout.
                                                                           _context.Context.Send(_ =>
                                                                                                     {
                                                                                                         if (
                                                                                                             !_viewerModel
                                                                                                                  .
                                                                                                                  IsPrimaryPaneSelected
                                                                                                             )
                                                                                                             ViewType
                                                                                                                 =
                                                                                                                 _viewerModel
                                                                                                                     .
                                                                                                                     CurrentPane
                                                                                                                     .
                                                                                                                     ViewType;
                                                                                                     }, null);
                                                                       }),
                _viewerModel.Listen(m => m.IsPrimaryPaneSelected, () =>
                                                                      {
                                                                          _context.Context.Send(_ =>
                                                                                                    {
                                                                                                        // Keeps TargetView in step with the pane selection.
                                                                                                        // OnTargetView then sets IsActive on the pane that
                                                                                                        // was just selected.
                                                                                                        TargetView = _viewerModel.IsPrimaryPaneSelected ? TargetView.Primary : TargetView.Secondary;
                                                                                                    }, null);
                                                                      }));




            // Only hyperlink actions are handled; any other action returns without touching
            // Handled. Subscribers to HyperLink may change the link and set Handled, and both are
            // copied back. For example, a handler that replaces the link with another address
            // leaves hyperlink.Url holding that new address.
            _viewerModel.OnAction = new DelegateCommand<GenericActionEventArgs>((GenericActionEventArgs args) =>
            {
                var hyperlink = args.Action as HyperlinkAction;
                if (hyperlink == null) return;
                var raw = new HyperLinkEventArgs(args.Button, hyperlink.Url);
                RaiseHyperLink(raw);
                args.Handled = raw.Handled;
                hyperlink.Url = raw.HyperLink;
            });

            // Keyboard shortcuts are bound on Loaded. SizeChanged keeps the secondary row's height
            // limits in step with the control's own height.
            Loaded += OnLoaded;
            SizeChanged += OnSizeChanged;
        }

        /// <summary>
        /// Errors passed in go through the model's error handling, the same path the model uses for
        /// its own failures.
        /// </summary>
        public void HandleError(Exception ex)
        {
            _viewerModel.HandleError(ex);
        }

        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            // WPF can raise Loaded again when the control is re-attached to a visual tree, so this
            // binding runs on each such load, not only the first.
            Shortcuts.BindShortcuts(this, _viewerViewModel);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Each lookup uses an `as` cast, so a missing or differently typed part leaves its
            // field null rather than throwing here.
            _sidebarPanel = GetTemplateChild(SidebarPanel) as TabControl;
            _tocPanel = GetTemplateChild(TocPanel) as View.TocPanel;
            _thumbnailPanel = GetTemplateChild(ThumbnailPanel) as ThumbnailPanel;
            _viewerBorder = GetTemplateChild(ViewerBorder) as Border;
            _toolbar = GetTemplateChild(Toolbar) as MainToolbar;
            _reportGrid = GetTemplateChild(ReportGrid) as Grid;
            _secondaryRow = GetTemplateChild(SecondaryViewRow) as RowDefinition;
            _secondary = GetTemplateChild(SecondaryView) as ReportViewer;
            _viewSplitter = GetTemplateChild(ViewSplitter) as GridSplitter;
            _primary = GetTemplateChild(PrimaryView) as ReportViewer;

            // ReportGrid is required: the handler is attached without a null check, so a template
            // without this part throws at this line.
            _reportGrid.SizeChanged += OnReportGridSizeChanged;

            // The sidebar API only gets its table-of-contents view here, so TableOfContents has
            // nothing to return until the template is applied.
            _sidebarApi.TocView = _tocPanel;

            // DataContext is set last, after every part has been looked up, so template bindings
            // resolve against the view model with all parts in place.
            DataContext = _viewerViewModel;
        }

        private IDisposable BindLocateDataSourceEvents(ViewerModel viewerModel)
        {
            // For each report the model holds, the callback subscribes the viewer's forwarders
            // when the report implements IDataSourceEvents. It returns a disposable that removes
            // them again, or null when the report does not expose those events.
            return viewerModel.Observe(model => model.Report, report =>
            {
                var dse = report as IDataSourceEvents;
                if (dse != null)
                {
                    dse.LocateDataSource += OnLocateDataSource;
                    dse.LocateCredentials += OnLocateCredentials;
                    // Unsubscribing is wrapped as a disposable tied to this particular report
                    // instance, so disposing it detaches the handlers from exactly the object they
                    // were attached to.
                    return DisposablesCollection.From(new System.Action[]
                    {
                        () =>
                        {
                            dse.LocateDataSource -= OnLocateDataSource;
                            dse.LocateCredentials -= OnLocateCredentials;
                        }
                    });
                }
                return null;
            });
        }

        /// <summary>
        /// Ignored until the template is applied, because _secondaryRow stays null before
        /// OnApplyTemplate.
        /// </summary>
        private void OnSizeChanged(object sender, EventArgs e)
        {
            if (_secondaryRow == null)
            {
                return;
            }
            // Available height for the secondary row: the control height minus the border's
            // vertical padding and margin, the toolbar, the splitter and the primary view, never
            // below 0. For example, 800 high with padding 2+2, no margin, a 30 toolbar, a 5
            // splitter and a 400 primary view leaves 800 - 4 - 30 - 5 - 400 = 361.
            var bottom = Math.Max(0, ActualHeight - _viewerBorder.Padding.Bottom - _viewerBorder.Padding.Top - _viewerBorder.Margin.Bottom - _viewerBorder.Margin.Top - _toolbar.ActualHeight - _viewSplitter.ActualHeight - _primary.ActualHeight);
            // With the splitter disabled, min and max are both set to the smaller of the row's
            // current height and the available height, which freezes the row. With it enabled the
            // row may range from 0 up to the available height.
            if (!_allowSplitter)
            {
                var max = Math.Min(_secondaryRow.ActualHeight, bottom);
                _secondaryRow.MinHeight = max;
                _secondaryRow.MaxHeight = max;
            }
            else
            {
                _secondaryRow.MinHeight = 0;
                _secondaryRow.MaxHeight = bottom;
            }
        }

        private void OnReportGridSizeChanged(object sender, EventArgs e)
        {
            if (_secondaryRow == null)
            {
                return;
            }
            // Here the space is measured from the grid itself: the grid height less the splitter.
            // For example, a 600 grid with a 5 splitter allows at most 595.
            var bottom = Math.Max(0, _reportGrid.ActualHeight - _viewSplitter.ActualHeight);
            if (_forceSplitView)
            {
                // A pending split is applied only once the grid has a positive height. It pins the
                // row to half the grid, and UpdateLayout forces a layout pass so the ActualHeight
                // values read below include the new row size. The flag is cleared only after that,
                // so a zero-height pass keeps the split pending.
                var secondaryHeight = _reportGrid.ActualHeight / 2;
                if (secondaryHeight > 0)
                {
                    _secondaryRow.MinHeight = secondaryHeight;
                    _secondaryRow.MaxHeight = secondaryHeight;
                    _secondaryRow.Height = new GridLength(secondaryHeight, GridUnitType.Pixel);
                    UpdateLayout();
                    _forceSplitView = false;
                }
            }
            // The normal limits are applied after any forced split. With the splitter allowed, min
            // 0 and max bottom replace the pinning while the row's Height stays at the half. For
            // example, a 600 grid gives Height 300 within 0..595.
            if (!_allowSplitter)
            {
                var max = Math.Min(_secondaryRow.ActualHeight, bottom);
                _secondaryRow.MinHeight = max;
                _secondaryRow.MaxHeight = max;
            }
            else
            {
                _secondaryRow.MinHeight = 0;
                _secondaryRow.MaxHeight = bottom;
            }
        }

        internal ViewerViewModel ViewModel
        {
            get { return _viewerViewModel; }
        }

        /// <summary>
        /// Teardown order: the API, the sidebar, the model subscriptions, the view model, then the
        /// disposable elements of the visual tree. _isDisposed is set only after all of these steps
        /// succeed.
        /// </summary>
        public void Dispose()
        {
            if (_isDisposed)
            {
                return;
            }

            _api.Dispose();
            _sidebarApi.Dispose();
            _disposables.Dispose();

            if (_viewerViewModel != null)
            {
                _viewerViewModel.Dispose();
            }

            // The enumeration includes the viewer itself. The ReferenceEquals filter excludes it,
            // because _isDisposed is not yet set and a call to this.Dispose here would re-enter
            // this method.
            foreach (var control in this.GetAllVisualChildrenAndSelf<DependencyObject>().OfType<IDisposable>().Where(c => !ReferenceEquals(c, this)))
            {
                control.Dispose();
            }

            _isDisposed = true;
        }

        public void SetParametersValues(IEnumerable<IParameter> parameters)
        {
            _viewerModel.SetParameters(parameters);
        }

        /// <summary>
        /// The shorter Print overloads default both the progress dialog and the printing thread to
        /// true.
        /// </summary>
        public bool Print(bool showPrintDialog)
        {
            return Print(showPrintDialog, true, true);
        }

        public bool Print(bool showPrintDialog, bool showPrintProgressDialog)
        {
            return Print(showPrintDialog, showPrintProgressDialog, true);
        }

        public bool Print(bool showPrintDialog, bool showPrintProgressDialog, bool usePrintingThread)
        {
            // Throws only when a report exists and its LoadState is not Completed. With no report
            // the call goes on to the service checks, and it returns false when no IPrintService
            // is registered or the service cannot print.
            if (_viewerModel != null && _viewerModel.Report != null && _viewerModel.Report.LoadState != LoadState.Completed)
            {
                throw new InvalidOperationException(WpfResources.PrintInvalidOperation);
            }

            // The print service is resolved on each call from the context's service container, so
            // a service registered later is picked up.
            var printService = _context.ServiceContainer.GetService<IPrintService>();
            return _viewerModel != null && printService != null && printService.CanPrint
                && printService.Print(_viewerModel.Document, _viewerModel.Report, _context, showPrintDialog, showPrintProgressDialog, usePrintingThread);
        }

        /// <summary>
        /// Same preconditions as the other Print overloads. The given settings replace the dialog
        /// and thread flags in the call to the service.
        /// </summary>
        public bool Print(PrintingSettings settings)
        {
            if (_viewerModel != null && _viewerModel.Report != null && _viewerModel.Report.LoadState != LoadState.Completed)
            {
                throw new InvalidOperationException(WpfResources.PrintInvalidOperation);
            }

            var printService = _context.ServiceContainer.GetService<IPrintService>();
            return _viewerModel != null && printService != null && printService.CanPrint
                   && printService.Print(_viewerModel.Document, _viewerModel.Report, _context, settings);
        }

        /// <summary>
        /// The stream and file overloads wrap their input in a document loader. They end in the
        /// same API call as the IDocumentLoader overload.
        /// </summary>
        public void LoadDocument(Stream stream, DocumentFormat format)
        {
            LoadDocument(new StreamDocumentLoader(stream, format));
        }

        public void LoadDocument(string filePath)
        {
            // The path is turned into a FileInfo first, so a null or malformed path throws from
            // the FileInfo constructor before any loading starts.
            LoadDocument(new FileDocumentLoader(new FileInfo(filePath)));
        }

        public void LoadDocument(IDocumentLoader parameter)
        {
            _api.LoadDocument(parameter);
        }

        public void LoadDocument(PageDocument pageDocument)
        {
            _api.LoadDocument(pageDocument);
        }

        public void LoadDocument(SectionReport report)
        {
            _api.LoadDocument(report);
        }

        public void LoadDocument(SectionDocument document)
        {
            _api.LoadDocument(document);
        }

        #region Export

        [Browsable(false)]
        public bool CanExport
        {
            // Export needs a live viewer, a current page (CurrentPage is 0 when the pane has no
            // page index) and the API's agreement. The checks short-circuit in that order.
            get { return !_isDisposed && CurrentPage > 0 && _api.CanExport; }
        }

        public void Export(IDocumentExportEx filter, FileInfo file)
        {
            // The overloads without a range pass string.Empty. How an empty range is read is left
            // to the API's Export.
            Export(filter, file, string.Empty);
        }

        public void Export(IDocumentExportEx filter, FileInfo file, string pageRange)
        {
            _api.Export(filter, file, pageRange);
        }

        public void Export(IDocumentExportEx filter, Stream stream)
        {
            Export(filter, stream, string.Empty);
        }

        public void Export(IDocumentExportEx filter, Stream stream, string pageRange)
        {
            _api.Export(filter, stream, pageRange);
        }

        /// <summary>
        /// Rendering through an extension goes straight to the API. The settings collection and
        /// stream provider are passed unchanged.
        /// </summary>
        public void Render(IRenderingExtension extension, StreamProvider streamProvider, NameValueCollection settings)
        {
            _api.Render(extension, streamProvider, settings);
        }
        #endregion


        /// <summary>
        /// Cancelable arguments for the Action event. PageNumber is -1 when built from an action
        /// alone, and 0 with Action null when built with the parameterless constructor, since the
        /// fields keep their defaults.
        /// </summary>
        public class ActionEventArgs : CancelEventArgs
        {
            private readonly int _pageNumber;
            private readonly IAction _action;

            public int PageNumber
            {
                get { return _pageNumber; }
            }

            public IAction Action
            {
                get { return _action; }
            }

            public ActionEventArgs()
            {
            }

            /// <summary>
            /// -1 is used as the page number when no page is supplied.
            /// </summary>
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
        /// Registered with the model in the Viewer constructor. ProcessAction raises Viewer.Action
        /// for each action and reports the subscribers' Cancel flag back to the model. Drillthrough
        /// always returns false.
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
                // Built without a page, so subscribers see PageNumber -1 for actions arriving
                // through this handler.
                var args = new ActionEventArgs(action);
                _viewer.OnAction(_viewer, args);
                return args.Cancel;
            }

            /// <summary>
            /// Drillthrough actions are never claimed here; this handler returns false for every
            /// one.
            /// </summary>
            public bool Drillthrough(DrillthroughAction action)
            {
                return false;
            }
        }

        #region PreviewPages dependency property

        /// <summary>
        /// Default 0. Each change is passed to the API's PreviewPages.
        /// </summary>
        public static readonly DependencyProperty PreviewPagesProperty =
            DependencyProperty.Register("PreviewPages", typeof(int), typeof(Viewer), new PropertyMetadata(0, OnPreviewPages));

        private static void OnPreviewPages(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var viewer = ((Viewer)d);
            var newValue = (int)e.NewValue;
            viewer._api.PreviewPages = newValue;
        }

        [DefaultValue(0)]
        public int PreviewPages
        {
            get { return (int)GetValue(PreviewPagesProperty); }
            set { SetValue(PreviewPagesProperty, value); }
        }
        #endregion

        #region AllowSplitter dependency property

        /// <summary>
        /// Default true, matching the _allowSplitter field's initial value, so the field and the
        /// property agree before any change.
        /// </summary>
        public static readonly DependencyProperty AllowSplitterProperty =
            DependencyProperty.Register("AllowSplitter", typeof(bool), typeof(Viewer), new PropertyMetadata(true, OnAllowSplitter));

        private static void OnAllowSplitter(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var viewer = ((Viewer)d);
            var newValue = (bool)e.NewValue;
            viewer._allowSplitter = newValue;
            // The row limits are recomputed straight away so the change takes effect without a
            // resize. Before the template is applied _reportGrid is null, but the handler ignores
            // its sender and returns early because _secondaryRow is also null.
            viewer.OnReportGridSizeChanged(viewer._reportGrid, EventArgs.Empty);
        }

        [DefaultValue(true)]
        public bool AllowSplitter
        {
            get { return (bool)GetValue(AllowSplitterProperty); }
            set { SetValue(AllowSplitterProperty, value); }
        }

        #endregion

        #region SplitView dependency property

        public static readonly DependencyProperty SplitViewProperty =
            DependencyProperty.Register("SplitView", typeof(bool), typeof(Viewer), new PropertyMetadata(false, OnSplitView));

        /// <summary>
        /// Turning SplitView on with a measured grid pins the secondary row to half the grid. For
        /// example, a 700 grid gives 350, and OnReportGridSizeChanged then relaxes the limits to
        /// 0..(700 - splitter height) when the splitter is allowed. Turning it off sets the row to
        /// 0.
        /// </summary>
        private static void OnSplitView(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var viewer = ((Viewer)d);
            var newValue = (bool)e.NewValue;
            double height = 0;
            if (newValue && viewer._reportGrid != null)
            {
                height = viewer._reportGrid.ActualHeight / 2;
            }
            // double.Epsilon is the smallest positive double, so this is true only when the split
            // was requested and the computed height is 0. That happens when the grid is missing or
            // not yet measured, and the size handler then finishes the split later.
            viewer._forceSplitView = newValue && height < double.Epsilon;
            // Before the template is applied only the pending flag is recorded. Once the grid
            // exists, _secondaryRow is assumed to exist too.
            if (viewer._reportGrid == null)
            {
                return;
            }
            // When SplitView is turned off, height is 0 and the row collapses. The size handler
            // called below then sets MinHeight 0 and MaxHeight to the available space but leaves
            // Height at 0.
            viewer._secondaryRow.MinHeight = height;
            viewer._secondaryRow.MaxHeight = height;
            viewer._secondaryRow.Height = new GridLength(height, GridUnitType.Pixel);
            viewer.UpdateLayout();
            viewer.OnReportGridSizeChanged(viewer._reportGrid, EventArgs.Empty);
        }

        [Browsable(false)]
        public bool GalleyMode
        {
            get { return _viewerModel.Report.GalleyMode; }
            // The assigned value is not read. Any assignment executes the toolbar's SetGalleyMode
            // command when it can execute, and the command decides the resulting mode, so the
            // getter shows the outcome.
            set
            {
                if (_viewerViewModel.Toolbar.SetGalleyMode.CanExecute(null))
                {
                    _viewerViewModel.Toolbar.SetGalleyMode.Execute(null);
                }
            }
        }

        [DefaultValue(false)]
        public bool SplitView
        {
            get { return (bool)GetValue(SplitViewProperty); }
            set { SetValue(SplitViewProperty, value); }
        }

        #endregion

        #region AnnotationDropDownVisible dependency property

        /// <summary>
        /// Default false. Each change is copied into the view model's AnnotationDropDownVisible.
        /// </summary>
        internal static readonly DependencyProperty AnnotationDropDownVisibleProperty =
            DependencyProperty.Register("AnnotationDropDownVisible", typeof(bool), typeof(Viewer), new PropertyMetadata(false, OnAnnotationDropDownVisible));

        private static void OnAnnotationDropDownVisible(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var viewer = ((Viewer)d);
            var newValue = (bool)e.NewValue;

            viewer._viewerViewModel.AnnotationDropDownVisible = newValue;
        }

        [DefaultValue(false)]
        internal bool AnnotationDropDownVisible
        {
            get { return (bool)GetValue(AnnotationDropDownVisibleProperty); }
            set { SetValue(AnnotationDropDownVisibleProperty, value); }
        }

        #endregion


        #region MouseModeButtonsVisible dependency property

        /// <summary>
        /// Default true. Each change is copied into the view model's MouseModeButtonsVisible.
        /// </summary>
        internal static readonly DependencyProperty MouseModeButtonsVisibleProperty =
            DependencyProperty.Register("MouseModeButtonsVisible", typeof(bool), typeof(Viewer), new PropertyMetadata(true, OnMouseModeButtonsVisible));

        private static void OnMouseModeButtonsVisible(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var viewer = ((Viewer)d);
            var newValue = (bool)e.NewValue;
            viewer._viewerViewModel.MouseModeButtonsVisible = newValue;
        }

        [DefaultValue(true)]
        internal bool MouseModeButtonsVisible
        {
            get { return (bool)GetValue(MouseModeButtonsVisibleProperty); }
            set { SetValue(MouseModeButtonsVisibleProperty, value); }
        }

        #endregion

        /// <summary>
        /// Returns the control itself and is hidden from the property grid and IntelliSense.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public Viewer ReportViewer { get { return this; } }

        /// <summary>
        /// Specifies the history used by the viewer.
        /// </summary>
        [Browsable(false)]
        public IHistoryApi History
        {
            get { return _viewerModel.History; }
        }

        /// <summary>
        /// Always returns the Sidebar object created in the constructor. Content serialization lets
        /// a designer write out its settings rather than replacing the object.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Sidebar Sidebar
        {
            get
            {
                return _sidebarApi;
            }
        }

        /// <summary>
        /// Returns the sidebar's TOC panel, which is only assigned in OnApplyTemplate.
        /// </summary>
        [Browsable(false)]
        public TocPanel TableOfContents
        {
            get { return _sidebarApi.TocPanel; }
        }

        [Browsable(false)]
        public int CurrentPage
        {
            // Exposes the current pane's 0-based, nullable page index as a 1-based number, with 0
            // meaning no page. An index of 4 reads as 5, and no index reads as 0.
            get
            {
                var p = _viewerModel.CurrentPane.CurrentPageIndex;
                return !p.HasValue ? 0 : p.Value + 1;
            }

            set
            {
                // Writing 5 stores index 4, and writing 0 clears the index to null. Other values
                // are shifted by one without a range check.
                _viewerModel.CurrentPane.CurrentPageIndex = value != 0 ? value - 1 : (int?)null;
            }
        }

        #region Zoom dependency property

        /// <summary>
        /// Values above 0 are free zoom factors. -1 and -2 are sentinels for FitWidth and FitPage,
        /// and the default is 1.
        /// </summary>
        public static readonly DependencyProperty ZoomProperty =
            DependencyProperty.Register("Zoom", typeof(float), typeof(Viewer), new PropertyMetadata(1f, OnZoom));

        private static void OnZoom(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var viewer = ((Viewer)d);
            var newValue = (float)e.NewValue;

            // Skips updates that the control makes while copying zoom out of the model, so they do
            // not change the pane's mode.
            if (viewer._internalUpdate)
            {
                return;
            }

            var pane = viewer._viewerModel.CurrentPane;

            // Applies to the currently selected pane. Zoom = 1.5 sets mode Free with ZoomValue
            // 1.5, -1 and -2 select the fit modes, and 0, -3 or any other value not above zero
            // throws ArgumentOutOfRangeException.
            if (newValue == -1)
            {
                pane.ZoomMode = ZoomMode.FitWidth;
            }
            else if (newValue == -2)
            {
                pane.ZoomMode = ZoomMode.FitPage;
            }
            else if (newValue > 0)
            {
                pane.ZoomMode = ZoomMode.Free;
                pane.ZoomValue = newValue;
            }
            else
            {
                throw new ArgumentOutOfRangeException("value");
            }
        }

        [DefaultValue(1f)]
        public float Zoom
        {
            get { return (float)GetValue(ZoomProperty); }
            // While the current pane is in FitWidth or FitPage, any assigned value is replaced by
            // that mode's sentinel, so assigning 1.5 in FitWidth stores -1. Bindings and XAML call
            // SetValue on ZoomProperty directly and skip this mapping.
            set
            {
                switch (_viewerModel.CurrentPane.ZoomMode)
                {
                    case ZoomMode.FitWidth:
                        value = -1;
                        break;
                    case ZoomMode.FitPage:
                        value = -2;
                        break;
                }
                SetValue(ZoomProperty, value);
            }
        }

        #endregion

        #region ViewType dependency property

        /// <summary>
        /// Internal; the default is SinglePage. It is kept in sync with the selected pane by the
        /// constructor's listeners.
        /// </summary>
        internal static readonly DependencyProperty ViewTypeProperty =
            DependencyProperty.Register("ViewType", typeof(ViewType), typeof(Viewer), new PropertyMetadata(ViewType.SinglePage, OnViewType));

        private static void OnViewType(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var viewer = (Viewer)d;
            var viewType = (ViewType)e.NewValue;

            // Each change runs the toolbar's SetViewType command with the current pane's row and
            // column counts. MultiplePageRows and MultiplePageCols therefore affect layout only
            // when set before the view type changes or when the view type is set again.
            viewer._viewerViewModel.Toolbar.SetViewType.Execute(new ViewTypeParameters(viewType, viewer._viewerModel.CurrentPane.RowsCount, viewer._viewerModel.CurrentPane.ColumnsCount));
        }

        internal ViewType ViewType
        {
            get { return (ViewType)GetValue(ViewTypeProperty); }
            set { SetValue(ViewTypeProperty, value); }
        }

        /// <summary>
        /// Follows the ShouldSerialize/Reset naming convention that designers use for non-public
        /// defaults: the value is written out only when it differs from SinglePage.
        /// </summary>
        private bool ShouldSerializeViewType()
        {
            var v = (ViewType)GetValue(ViewTypeProperty);
            return ViewType.SinglePage != v;
        }

        /// <summary>
        /// Resets to SinglePage through SetValue, so OnViewType runs and the toolbar command is
        /// executed with SinglePage.
        /// </summary>
        private void ResetViewType()
        {
            SetValue(ViewTypeProperty, ViewType.SinglePage);
        }

        #endregion

        #region PagesBackColor dependency property

        /// <summary>
        /// Defaults to the system AppWorkspace color. Each change is converted with ToColor into
        /// the model's color type.
        /// </summary>
        public static readonly DependencyProperty PagesBackColorProperty =
            DependencyProperty.Register("PagesBackColor", typeof(System.Windows.Media.Color), typeof(Viewer),
                new PropertyMetadata(System.Windows.SystemColors.AppWorkspaceColor, OnPagesBackColor));

        private static void OnPagesBackColor(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var viewer = (Viewer)d;
            var newValue = (System.Windows.Media.Color)e.NewValue;
            viewer._viewerModel.PagesBackColor = newValue.ToColor();
        }

        public System.Windows.Media.Color PagesBackColor
        {
            get { return (System.Windows.Media.Color)GetValue(PagesBackColorProperty); }
            set { SetValue(PagesBackColorProperty, value); }
        }

        #endregion

        #region ScrollbarEnabled dependency property

        public static readonly DependencyProperty ScrollbarEnabledProperty =
            DependencyProperty.Register("ScrollbarEnabled", typeof(bool), typeof(Viewer),
                new PropertyMetadata(true, OnScrollbarEnabled));

        private static void OnScrollbarEnabled(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var viewer = (Viewer)d;
            var newValue = (bool)e.NewValue;
            viewer._viewerModel.ScrollbarEnabled = newValue;
        }

        [DefaultValue(true)]
        public bool ScrollbarEnabled
        {
            get { return (bool)GetValue(ScrollbarEnabledProperty); }
            set { SetValue(ScrollbarEnabledProperty, value); }
        }

        #endregion

        #region HyperlinkForeColor dependency property

        public static readonly DependencyProperty HyperlinkForeColorProperty =
            DependencyProperty.Register("HyperlinkForeColor", typeof(System.Windows.Media.Color), typeof(Viewer),
                new PropertyMetadata(System.Windows.Media.Colors.Blue, OnHyperlinkForeColor));

        private static void OnHyperlinkForeColor(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var viewer = (Viewer)d;
            var newValue = (System.Windows.Media.Color)e.NewValue;
            viewer._viewerModel.HyperlinkForeColor = newValue.ToColor();
        }

        public System.Windows.Media.Color HyperlinkForeColor
        {
            get { return (System.Windows.Media.Color)GetValue(HyperlinkForeColorProperty); }
            set { SetValue(HyperlinkForeColorProperty, value); }
        }

        #endregion

        #region HyperlinkBackColor dependency property

        public static readonly DependencyProperty HyperlinkBackColorProperty =
            DependencyProperty.Register("HyperlinkBackColor", typeof(System.Windows.Media.Color), typeof(Viewer),
                new PropertyMetadata(System.Windows.Media.Colors.Transparent, OnHyperlinkBackColor));

        private static void OnHyperlinkBackColor(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var viewer = (Viewer)d;
            var newValue = (System.Windows.Media.Color)e.NewValue;
            viewer._viewerModel.HyperlinkBackColor = newValue.ToColor();
        }

        public System.Windows.Media.Color HyperlinkBackColor
        {
            get { return (System.Windows.Media.Color)GetValue(HyperlinkBackColorProperty); }
            set { SetValue(HyperlinkBackColorProperty, value); }
        }

        #endregion

        #region HyperlinkUnderline dependency property

        public static readonly DependencyProperty HyperlinkUnderlineProperty =
            DependencyProperty.Register("HyperlinkUnderline", typeof(bool), typeof(Viewer),
                new PropertyMetadata(true, OnHyperlinkUnderline));

        private static void OnHyperlinkUnderline(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var viewer = (Viewer)d;
            var newValue = (bool)e.NewValue;
            viewer._viewerModel.HyperlinkUnderline = newValue;
        }

        [DefaultValue(true)]
        public bool HyperlinkUnderline
        {
            get { return (bool)GetValue(HyperlinkUnderlineProperty); }
            set { SetValue(HyperlinkUnderlineProperty, value); }
        }

        #endregion

        #region UseHyperlinkSettings dependency property

        public static readonly DependencyProperty UseHyperlinkSettingsProperty =
            DependencyProperty.Register("UseHyperlinkSettings", typeof(bool), typeof(Viewer),
                new PropertyMetadata(true, OnUseHyperlinkSettings));

        private static void OnUseHyperlinkSettings(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var viewer = (Viewer)d;
            var newValue = (bool)e.NewValue;
            viewer._viewerModel.UseHyperlinkSettings = newValue;
        }

        [DefaultValue(true)]
        public bool UseHyperlinkSettings
        {
            get { return (bool)GetValue(UseHyperlinkSettingsProperty); }
            set { SetValue(UseHyperlinkSettingsProperty, value); }
        }

        #endregion

        #region PrintingSettings

        /// <summary>
        /// Registered under the name "DesignPrintingSettings", which matches the CLR property below
        /// even though the field is named PrintingSettingsProperty. XAML and bindings resolve the
        /// property by that registered name.
        /// </summary>
        public static readonly DependencyProperty PrintingSettingsProperty =
            DependencyProperty.Register("DesignPrintingSettings", typeof(DesignPrintingSettings), typeof(Viewer),
                new PropertyMetadata(DesignPrintingSettings.Default, OnPrintingSettings));

        private static void OnPrintingSettings(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var viewer = (Viewer)d;
            var newValue = (DesignPrintingSettings)e.NewValue;
            viewer._viewerModel.PrintingSettings = newValue;
        }

        [Browsable(true)]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [DisplayName("PrintingSettings")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public DesignPrintingSettings DesignPrintingSettings
        {
            get { return (DesignPrintingSettings)GetValue(PrintingSettingsProperty); }
            set { SetValue(PrintingSettingsProperty, value); }
        }

        [Browsable(false)]
        public PrintingSettings PrintingSettings
        {
            // Both properties share one dependency property. PrintingSettings converts to and from
            // DesignPrintingSettings with casts, so setting either one runs OnPrintingSettings and
            // updates the model.
            get { return (PrintingSettings)DesignPrintingSettings; }
            set { DesignPrintingSettings = (DesignPrintingSettings)value; }
        }

        #endregion

        #region MultiplePageRows dependency property
        /// <summary>
        /// Default 2 rows. The value is written to the current pane only, so the other pane keeps
        /// its own row count.
        /// </summary>
        internal static readonly DependencyProperty MultiplePageRowsProperty =
            DependencyProperty.Register("MultiplePageRows", typeof(int), typeof(Viewer),
                new PropertyMetadata(2, OnMultiplePageRows));

        private static void OnMultiplePageRows(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var viewer = ((Viewer)d);
            var newValue = (int)e.NewValue;
            viewer._viewerModel.CurrentPane.RowsCount = newValue;
        }

        [DefaultValue(2)]
        internal int MultiplePageRows
        {
            get { return (int)GetValue(MultiplePageRowsProperty); }
            set { SetValue(MultiplePageRowsProperty, value); }
        }
        #endregion

        #region MultiplePageCols dependency property

        /// <summary>
        /// Default 3 columns. Like the row count, it is applied to the current pane alone.
        /// </summary>
        internal static readonly DependencyProperty MultiplePageColsProperty =
            DependencyProperty.Register("MultiplePageCols", typeof(int), typeof(Viewer),
                new PropertyMetadata(3, OnMultiplePageCols));

        private static void OnMultiplePageCols(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var viewer = ((Viewer)d);
            var newValue = (int)e.NewValue;
            viewer._viewerModel.CurrentPane.ColumnsCount = newValue;
        }

        [DefaultValue(3)]
        internal int MultiplePageCols
        {
            get { return (int)GetValue(MultiplePageColsProperty); }
            set { SetValue(MultiplePageColsProperty, value); }
        }
        #endregion

        #region RepositionPage dependency property

        public static readonly DependencyProperty RepositionPageProperty =
            DependencyProperty.Register("RepositionPage", typeof(bool), typeof(Viewer),
                new PropertyMetadata(false, OnRepositionPage));

        private static void OnRepositionPage(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var viewer = ((Viewer)d);
            var newValue = (bool)e.NewValue;
            viewer._viewerModel.RepositionPage = newValue;
        }

        [DefaultValue(false)]
        public bool RepositionPage
        {
            get
            {
                return (bool)GetValue(RepositionPageProperty);
            }
            set { SetValue(RepositionPageProperty, value); }
        }

        #endregion

        #region SearchResultsForeColor dependency property

        /// <summary>
        /// The default is dark blue with alpha 128 out of 255, about half transparent, converted to
        /// a WPF color. The background default below uses blue with the same alpha.
        /// </summary>
        public static readonly DependencyProperty SearchResultsForeColorProperty =
            DependencyProperty.Register("SearchResultsForeColor", typeof(System.Windows.Media.Color), typeof(Viewer),
                new PropertyMetadata(Color.FromArgb(128, Color.DarkBlue).ToWpfSystem(),
                    OnSearchResultsForeColor));

        private static void OnSearchResultsForeColor(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var viewer = (Viewer)d;
            var newValue = (System.Windows.Media.Color)e.NewValue;
            viewer._viewerModel.SearchResultForeColor = newValue.ToColor();
        }

        public System.Windows.Media.Color SearchResultsForeColor
        {
            get { return (System.Windows.Media.Color)GetValue(SearchResultsForeColorProperty); }
            set { SetValue(SearchResultsForeColorProperty, value); }
        }

        #endregion

        #region SearchResultsBackColor dependency property

        public static readonly DependencyProperty SearchResultsBackColorProperty =
            DependencyProperty.Register("SearchResultsBackColor", typeof(System.Windows.Media.Color), typeof(Viewer),
                new PropertyMetadata(Color.FromArgb(128, Color.Blue).ToWpfSystem(),
                    OnSearchResultsBackColor));

        private static void OnSearchResultsBackColor(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var viewer = (Viewer)d;
            var newValue = (System.Windows.Media.Color)e.NewValue;
            viewer._viewerModel.SearchResultBackColor = newValue.ToColor();
        }

        public System.Windows.Media.Color SearchResultsBackColor
        {
            get { return (System.Windows.Media.Color)GetValue(SearchResultsBackColorProperty); }
            set { SetValue(SearchResultsBackColorProperty, value); }
        }

        #endregion

        #region TargetView dependency property

        public static readonly DependencyProperty TargetViewProperty =
            DependencyProperty.Register("TargetView", typeof(TargetView), typeof(Viewer),
                new PropertyMetadata(TargetView.Primary, OnTargetView));

        /// <summary>
        /// Activates the pane named by the new value; a value outside the two enum members throws.
        /// The pane not chosen is not changed here.
        /// </summary>
        private static void OnTargetView(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var viewer = (Viewer)d;
            var newValue = (TargetView)e.NewValue;
            switch (newValue)
            {
                case TargetView.Primary:
                    viewer._viewerModel.PrimaryPane.IsActive = true;
                    break;
                case TargetView.Secondary:
                    viewer._viewerModel.SecondaryPane.IsActive = true;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("value");
            }
        }

        [DefaultValue(TargetView.Primary)]
        public TargetView TargetView
        {
            get { return (TargetView)GetValue(TargetViewProperty); }
            set { SetValue(TargetViewProperty, value); }
        }

        #endregion

        #region PageOffset dependency property

        /// <summary>
        /// Converted with ToPoint and applied to the current pane only, so switching panes does not
        /// carry the offset over.
        /// </summary>
        public static readonly DependencyProperty PageOffsetProperty =
            DependencyProperty.Register("PageOffset", typeof(System.Windows.Point), typeof(Viewer),
                new PropertyMetadata(new System.Windows.Point(), OnPageOffset));

        private static void OnPageOffset(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var viewer = (Viewer)d;
            var newValue = (System.Windows.Point)e.NewValue;
            viewer._viewerModel.CurrentPane.PageOffset = newValue.ToPoint();
        }

        public System.Windows.Point PageOffset
        {
            get { return (System.Windows.Point)GetValue(PageOffsetProperty); }
            set { SetValue(PageOffsetProperty, value); }
        }

        #endregion

        #region MouseMode dependency property

        /// <summary>
        /// Internal; the default is Pan. Each change is applied to the current pane only.
        /// </summary>
        internal static readonly DependencyProperty MouseModeProperty =
            DependencyProperty.Register("MouseMode", typeof(MouseMode), typeof(Viewer),
                new PropertyMetadata(MouseMode.Pan, OnMouseMode));

        private static void OnMouseMode(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var viewer = (Viewer)d;
            var newValue = (MouseMode)e.NewValue;
            viewer._viewerModel.CurrentPane.MouseMode = newValue;
        }

        [DefaultValue(MouseMode.Pan)]
        internal MouseMode MouseMode
        {
            get { return (MouseMode)GetValue(MouseModeProperty); }
            set { SetValue(MouseModeProperty, value); }
        }

        #endregion

        #region Events

        [Obsolete("Use PageReport.LocateDataSource event instead. Use LoadDocument(PageDocument) to load report to viewer.")]
        public event LocateDataSourceEventHandler LocateDataSource;

        [Obsolete("Use PageReport.LocateCredentials event instead. Use LoadDocument(PageDocument) to load report to viewer.")]
        public event LocateCredentialsEventHandler LocateCredentials;

        /// <summary>
        /// Raised for the report the model currently holds, through the subscription made in
        /// BindLocateDataSourceEvents. The general EventArgs is cast to the specific type, which
        /// throws InvalidCastException if the report passes another type.
        /// </summary>
        private void OnLocateDataSource(object sender, EventArgs args)
        {
            if (LocateDataSource != null)
                LocateDataSource(sender, (LocateDataSourceEventArgs)args);
        }

        private void OnLocateCredentials(object sender, EventArgs args)
        {
            if (LocateCredentials != null)
                LocateCredentials(sender, (LocateCredentialsEventArgs)args);
        }



        public event EventHandler<ActionEventArgs> Action;

        /// <summary>
        /// Called by DocumentActionHandler with the viewer as sender. An override that skips the
        /// base call suppresses the Action event, and the Cancel flag then stays false.
        /// </summary>
        protected virtual void OnAction(object sender, ActionEventArgs e)
        {
            var handler = Action;
            if (handler != null) handler(sender, e);
        }

        public event HyperLinkEventHandler HyperLink;

        public event LoadCompletedEventHandler LoadCompleted;

        /// <summary>
        /// Called from the model's OnAction command for hyperlink actions. With no subscribers the
        /// link and Handled flag are left as they were.
        /// </summary>
        private void RaiseHyperLink(HyperLinkEventArgs args)
        {
            if (HyperLink == null) return;
            HyperLink(this, args);
        }

        /// <summary>
        /// Passed to ViewerApi.OnLoadCompleted when a non-placeholder document is set. The event is
        /// raised with the viewer as sender and empty arguments.
        /// </summary>
        private void RaiseLoadCompleted()
        {
            if (LoadCompleted != null)
                LoadCompleted(this, EventArgs.Empty);
        }

        #endregion

    }
}
