/*
 * Holds the viewer's observable state: the report and the document it produced, display colours,
 * panel visibility and enablement flags, two page panes, a drill-through history and an error
 * list. PushCurrentReport saves the report, the document and the current pane's page on a stack.
 * BackToParent pops that entry, reinstates it and disposes what it replaced. Outside a design tool
 * the constructor also subscribes to document changes, jumping to highlighted search results and
 * clearing errors. HandleError collects errors until ClearErrors or a document change empties the
 * list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq.Expressions;
using GrapeCity.Viewer.Common.Implementation;
using GrapeCity.Viewer.Common.Model.Annotations;
using GrapeCity.Viewer.Common.Model.Interactivity;

namespace GrapeCity.Viewer.Common.Model
{
    public sealed class ViewerModel : ActiveModel, IDocumentConsumer, IErrorHandler
    {
        private DocumentModel _document;
        private Color _paperColor = Color.White;
        /// <summary>
        /// Alpha 128 out of 255 makes these colours half transparent.
        /// </summary>
        private Color _grayedAreaColor = Color.FromArgb(128, Color.Gray);
        private Color _searchResultForeColor = Color.FromArgb(128, Color.DarkBlue);
        private Color _searchResultBackColor = Color.FromArgb(128, Color.Blue);
        /// <summary>
        /// Has no initializer, so it starts as the default Color, which is Color.Empty.
        /// </summary>
        private Color _pagesBackColor;
        private Color _hyperlinkForeColor = Color.Blue;
        private Color _hyperlinkBackColor = Color.Transparent;
        private bool _hyperlinkUnderline = true;
        private bool _useHyperlinkSettings = true;
        /// <summary>
        /// The three flags are combined, so all of them start set.
        /// </summary>
        private PrintingSettings _printingSettings = PrintingSettings.ShowPrintDialog | PrintingSettings.ShowPrintProgressDialog | PrintingSettings.UsePrintingThread;
        private Margin _margin = new Margin(10, 10, 10, 10);
        private bool _repositionPage;
        private bool _sidebarVisible;
        private bool _tocVisible = true;
        private bool _tocEnabled = true;
        private bool _searchVisible = true;
        private bool _searchEnabled = true;
        private bool _thumbnailPanelVisible = true;
        private bool _thumbnailPanelEnabled = true;
        private bool _paramsPanelVisible = true;
        private bool _paramsPanelEnabled = true;
        private bool _isPrimaryPaneSelected = true;
        private bool _scrollBarsEnabled = true;
        private bool _isFindDialogVisible;
        private double _thumbnailsZoomValue = 0.1;
        private ReportModelBase _report;
        private SidebarTabs _activeSidebarPane = SidebarTabs.Thumbs;
        /// <summary>
        /// The top of the stack is the most recent drill step. BackToParent pops from here, and
        /// CancelRender walks every entry.
        /// </summary>
        private Stack<ReportDrillInfo> _drillHistory = new Stack<ReportDrillInfo>();
        private AnnotationKind _currentAnnotationKind;
        private bool _annotationDropDownVisible;
        private bool _mouseModeButtonsVisible = true;
        private TouchModeButtonVisibility _touchModeButtonVisibility = TouchModeButtonVisibility.Auto;
        private TouchMode _touchMode = TouchMode.False;
        private bool _showWaitMessage;

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewerModel"/> class.
        /// </summary>
        public ViewerModel()
        {
            // Null objects are used instead of null references, so Report, Document and
            // Annotations can be read before anything is loaded.
            _report = ReportModelBase.NullReport;
            _document = DocumentModel.NullInstance;
            // Both panes receive this model and live as long as it does. CurrentPane only chooses
            // between them.
            PrimaryPane = new ReportPaneModel(this);
            SecondaryPane = new ReportPaneModel(this);

            // In a design tool no listeners are attached, so search-result navigation and error
            // clearing on document change do not happen there.
            if (DesignModeDetector.NotInDesignTool)
                SubscribeToChanges();

            // Enabled only while history exists and the current report has completed or been
            // cancelled, so going back never replaces a report that is still loading.
            BackToParent = new DelegateCommand(() =>
                                                   {
                                                       // The order matters: errors are cleared, the saved
                                                       // entry replaces Report and Document, and only then
                                                       // are the replaced report and document disposed.
                                                       // That way the model never exposes an
                                                       // already-disposed object.
                                                       ClearErrors();
                                                       var info = _drillHistory.Pop();
                                                       var oldReport = Report;
                                                       var oldDocument = Document;
                                                       Report = info.Report;
                                                       Document = info.Document;
                                                       // The saved page is restored only when it still lies
                                                       // within the document. A null index or a null page
                                                       // count makes the comparison false, so the pane
                                                       // keeps whatever page the document change left.
                                                       if (info.PageIndex < info.Document.PageCount)
                                                           CurrentPane.CurrentPageIndex = info.PageIndex;
                                                       oldReport.Dispose();
                                                       (oldDocument as IDisposable)?.Dispose();
                                                   }, () => _drillHistory.Count > 0 &&
                                                            (Report.LoadState == LoadState.Completed ||
                                                             Report.LoadState == LoadState.Cancelled));

            OnAction = new NullDelegateCommand();
            // The history API is built around this model instance.
            _historyApi = new HistoryApi(this);
            // Starts from the null handler so that AddActionHandler always has a chain to extend.
            ActionHandler = Interactivity.HandlerExtensions.Null;
        }

        internal IActionHandler ActionHandler { get; private set; }

        internal void ClearDrillHistory()
        {
            // Drops saved drill entries without disposing their reports or documents.
            _drillHistory.Clear();
        }

        /// <summary>
        /// Cancel the rendering of report.
        /// </summary>
        public void CancelRender()
        {
            // Cancels the current report, then each report still held in the drill history, each
            // only when its Cancel command says it can execute.
            if (Report.Cancel.CanExecute(null))
                Report.Cancel.Execute(null);
            foreach (ReportDrillInfo info in _drillHistory)
            {
                if (info.Report.Cancel.CanExecute(null))
                    info.Report.Cancel.Execute(null);
            }
        }

        /// <summary>
        /// Add a handler for action event.
        /// See <see cref="GrapeCity.Viewer.Common.Model.Interactivity.IActionHandler"/> for details.
        /// </summary>
        /// <param name="handler">The instance of IActionHandler interface.</param>
        public void AddActionHandler(IActionHandler handler)
        {
            // Each call chains the new handler onto the existing ones, so handlers accumulate.
            // Nothing here removes a handler.
            ActionHandler = ActionHandler.Chain(handler);
        }

        private void SubscribeToChanges()
        {
            // When the document's HighlightSearchResult changes to a valid result, the current
            // pane moves to that result's page. For documents implementing IPageDocument it also
            // scrolls to the result's area.
            this.Listen((m => m.Document), (DocumentModel d) => d.HighlightSearchResult,
                          () =>
                          {
                              SearchResult searchResult = Document.HighlightSearchResult;
                              if (searchResult.IsValid)
                              {
                                  CurrentPane.CurrentPageIndex = searchResult.PageIndex;
                                  if (Document is IPageDocument)
                                      CurrentPane.ScrollArea = searchResult.ItemArea;
                              }
                          });

            // Any change of Document empties the error list.
            this.Listen((m => m.Document), ClearErrors);
        }

        /// <summary>
        /// Gets an object that represents a model of the report.
        /// </summary>
        public ReportModelBase Report
        {
            get { return _report; }

            set 
            {
                // Null is rejected; ReportModelBase.NullReport stands for "no report".
                if(value == null) 
                    throw new ArgumentNullException("value");
                SetProperty(()=>Report, ref _report, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the wait message is shown.
        /// </summary>
        public bool ShowWaitMessage
        {
            get { return _showWaitMessage; }
            set
            {
                // Assigns the value and raises the change on every set, without going through
                // SetProperty.
                _showWaitMessage = value;
                RaisePropertyChanged(() => ShowWaitMessage);
            }
        }

        /// <summary>
        /// Gets an object that represents a viewable document.
        /// </summary>
        public DocumentModel Document
        {
            get { return _document; }

            set
            {
                if(value == null) 
                    throw new ArgumentNullException("value");
                // Annotations is read through Document, so its change is raised together with
                // Document's.
                SetProperty(() => Document, ref _document, value, 
                            model => 
                                {
                                    RaisePropertyChanged(() => Annotations);
                                });
            }
        }

        public AnnotationBook Annotations
        {
            // Follows whichever document is current, which is why the Document setter also raises
            // this property.
            get { return Document.AnnotationsDocument.Annotations; }
        }

        public Color PaperColor
        {
            get { return _paperColor; }
            set { SetProperty(() => PaperColor, ref _paperColor, value); }
        }

        public Color GrayedAreaColor
        {
            get { return _grayedAreaColor; }
            set { SetProperty(() => GrayedAreaColor, ref _grayedAreaColor, value); }
        }

        public Color SearchResultForeColor
        {
            get { return _searchResultForeColor; }
            set { SetProperty(() => SearchResultForeColor, ref _searchResultForeColor, value);
            }
        }

        public Color SearchResultBackColor
        {
            get { return _searchResultBackColor; }
            set { SetProperty(() => SearchResultBackColor, ref _searchResultBackColor, value); 
            }
        }

        public Color PagesBackColor
        {
            get { return _pagesBackColor; }
            set { SetProperty(() => PagesBackColor, ref _pagesBackColor, value); }
        }

        public Color HyperlinkForeColor
        {
            get { return _hyperlinkForeColor; }
            set { SetProperty(() => HyperlinkForeColor, ref _hyperlinkForeColor, value); }
        }

        public Color HyperlinkBackColor
        {
            get { return _hyperlinkBackColor; }
            set { SetProperty(() => HyperlinkBackColor, ref _hyperlinkBackColor, value); }
        }

        public bool HyperlinkUnderline
        {
            get { return _hyperlinkUnderline; }
            set { SetProperty(() => HyperlinkUnderline, ref _hyperlinkUnderline, value); }
        }

        public bool UseHyperlinkSettings
        {
            get { return _useHyperlinkSettings; }
            set { SetProperty(() => UseHyperlinkSettings, ref _useHyperlinkSettings, value); }
        }

        public PrintingSettings PrintingSettings
        {
            get { return _printingSettings; }
            set { SetProperty(() => PrintingSettings, ref _printingSettings, value); }
        }

        public bool RepositionPage
        {
            get { return _repositionPage; }
            set { SetProperty(() => RepositionPage, ref _repositionPage, value); }
        }

        public bool ScrollbarEnabled
        {
            get { return _scrollBarsEnabled; }
            set { SetProperty(() => ScrollbarEnabled, ref _scrollBarsEnabled, value); }
        }

        public Margin Margin
        {
            get { return _margin; }
            set { SetProperty(() => Margin, ref _margin, value); }
        }

        public bool IsSidebarVisible
        {
            get { return _sidebarVisible; }
            set { SetProperty(() => IsSidebarVisible, ref _sidebarVisible, value); }
        }

        public bool IsTocVisible
        {
            get { return _tocVisible; }
            set { SetProperty(() => IsTocVisible, ref _tocVisible, value); }
        }

        public bool IsTocEnabled
        {
            get { return _tocEnabled; }
            set { SetProperty(() => IsTocEnabled, ref _tocEnabled, value); }
        }

        public bool IsSearchPanelVisible
        {
            get { return _searchVisible; }
            set { SetProperty(() => IsSearchPanelVisible, ref _searchVisible, value); }
        }

        public bool IsSearchPanelEnabled
        {
            get { return _searchEnabled; }
            set { SetProperty(() => IsSearchPanelEnabled, ref _searchEnabled, value); }
        }

        public bool IsParamsPanelVisible
        {
            get { return _paramsPanelVisible; }
            set { SetProperty(() => IsParamsPanelVisible, ref _paramsPanelVisible, value); }
        }

        public bool IsParamsPanelEnabled
        {
            get { return _paramsPanelEnabled; }
            set { SetProperty(() => IsParamsPanelEnabled, ref _paramsPanelEnabled, value); }
        }

        public bool IsThumbnailPanelVisible
        {
            get { return _thumbnailPanelVisible; }
            set { SetProperty(() => IsThumbnailPanelVisible, ref _thumbnailPanelVisible, value); }
        }

        public bool IsThumbnailPanelEnabled
        {
            get { return _thumbnailPanelEnabled; }
            set { SetProperty(() => IsThumbnailPanelEnabled, ref _thumbnailPanelEnabled, value); }
        }

        public SidebarTabs ActiveSidebarPane
        {
            get { return _activeSidebarPane; }
            set { SetProperty(() => ActiveSidebarPane, ref _activeSidebarPane, value); }
        }

        /// <summary>
        /// Derived from IsPrimaryPaneSelected, whose setter raises the CurrentPane change as well.
        /// </summary>
        public ReportPaneModel CurrentPane => IsPrimaryPaneSelected ? PrimaryPane : SecondaryPane;

        public ReportPaneModel PrimaryPane { get; private set; }

        public ReportPaneModel SecondaryPane { get; private set; }

        public bool IsPrimaryPaneSelected
        {
            get { return _isPrimaryPaneSelected; }
            set
            {
                SetProperty(() => IsPrimaryPaneSelected, ref _isPrimaryPaneSelected, value,
                            b=> RaisePropertyChanged(()=> CurrentPane));
            }
        }

        public double ThumbZoomValue
        {
            get { return _thumbnailsZoomValue; }
            set { SetProperty(() => ThumbZoomValue, ref _thumbnailsZoomValue, value); }
        }

        public bool IsFindDialogVisible
        {
            get { return _isFindDialogVisible; }
            set { SetProperty(() => IsFindDialogVisible, ref _isFindDialogVisible, value); }
        }

        public AnnotationKind AnnotationKind
        {
            get { return _currentAnnotationKind; }
            set { SetProperty(()=>AnnotationKind, ref _currentAnnotationKind, value); }    
        }

        public bool AnnotationDropDownVisible
        {
            get { return _annotationDropDownVisible; }
            set {SetProperty(()=>AnnotationDropDownVisible, ref _annotationDropDownVisible, value); }
        }

        public bool MouseModeButtonsVisible
        {
            get { return _mouseModeButtonsVisible; }
            set { SetProperty(() => MouseModeButtonsVisible, ref _mouseModeButtonsVisible, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating the visibility of touch buttons.
        /// </summary>
        public TouchModeButtonVisibility TouchModeButtonVisibility
        {
            get { return _touchModeButtonVisibility; }
            set { SetProperty(() => TouchModeButtonVisibility, ref _touchModeButtonVisibility, value); }
        }

        public TouchMode TouchMode
        {
            get { return _touchMode; }
            set { SetProperty(() => TouchMode, ref _touchMode, value); }
        }

        public Func<bool> IsRunningInsideVisualStudio { get; set; }

        internal bool IsRunningInsideFlatEUD { get; set; }

        /// <summary>
        /// Snapshot of one drill step: the report, its document and the page index the current pane
        /// showed.
        /// </summary>
        private struct ReportDrillInfo
        {
            public ReportModelBase Report { get; set; }

            public DocumentModel Document { get; set; }

            public int? PageIndex { get; set; }
        }

        /// <summary>
        /// Push the current report into the report stack.
        /// </summary>
        public void PushCurrentReport()
        {
            // Captures the page of whichever pane is current now. BackToParent restores it on the
            // pane that is current when it pops, which is the other pane if the selection changed
            // in between.
            _drillHistory.Push(new ReportDrillInfo {Report = Report, Document = Document, PageIndex = CurrentPane.CurrentPageIndex});
            // Tells listeners to re-query CanExecute, which depends on the stack count that has
            // just grown.
            BackToParent.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Gets a command whose logic defines the actime when report model is switched back to parent.
        /// </summary>
        public IDelegateCommand BackToParent { get; private set; }

        /// <summary>
        /// Gets a command whose logic defines the actions during report drill-through or subreport.
        /// </summary>
        public ICommand OnAction { get; set; }

        public void SetParameters(IEnumerable<IParameter> reportParameters)
        {
            // Reports that do not implement IParameterizedReport ignore the call. Otherwise each
            // parameter is set by name with its values, in the order given.
            var parameterizedReport = Report as IParameterizedReport;
            if (parameterizedReport != null)
            {
                reportParameters.ForEach(p => parameterizedReport.SetParameter(p.Name, p.Values));
            }
        }

        public void HandleError(Exception exception)
        {
            // A null exception adds no entry.
            if (exception == null)
                return;

            HandleError(new ErrorInfo(exception));
        }

        public void HandleError(ErrorInfo error)
        {
            // The wait message is turned off before the entry is appended. An error equal to an
            // earlier one is still appended as a new entry.
            ShowWaitMessage = false;
            _errors.Add(error);
            RaisePropertyChanged(() => Errors);
        }

        public void ClearErrors()
        {
            _errors.Clear();
            RaisePropertyChanged(() => Errors);
        }

        /// <summary>
        /// AsReadOnly wraps the live list, so a view obtained earlier reflects later additions and
        /// clears.
        /// </summary>
        public IList<ErrorInfo> Errors => _errors.AsReadOnly();
        private List<ErrorInfo> _errors = new List<ErrorInfo>();
        private IHistoryApi _historyApi;
        public IHistoryApi History => _historyApi;

        public void RaiseDocumentChanged()
        {
            // Raises the Document change without replacing the instance, for when the document's
            // content changed in place.
            RaisePropertyChanged(() => Document);
        }
    }
}
