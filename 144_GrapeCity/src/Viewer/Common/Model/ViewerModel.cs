/*
 * Holds the observable state of a report preview: the current report and document, two pane
 * models, colors, panel visibility flags, annotation and touch settings, plus an error list. UI
 * controls bind to it through the change notifications raised by SetProperty and
 * RaisePropertyChanged from the ActiveModel base. The constructor starts from null-object report
 * and document values and creates both panes. Outside design tools it also wires listeners that
 * follow highlighted search results and clear errors whenever Document changes. Drill-through
 * navigation uses a stack: PushCurrentReport saves the current report, document and page, and the
 * BackToParent command pops an entry, restores it and disposes the instances being left.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq.Expressions;
using GrapeCity.Viewer.Common.Implementation;
using GrapeCity.Viewer.Common.Model.Annotations;
using GrapeCity.Viewer.Common.Model.Interactivity;
using GrapeCity.Viewer.Common.Model.Interactivity.Commands;

namespace GrapeCity.Viewer.Common.Model
{
    /// <summary>
    /// This object serves for exposing report preview state to viewer UI controls, allowing to interact with it 
    /// (for example, specify an action when a user clicks at link in preview). The object is not meant to be instantiated 
    /// directly by client applications—‌it is an implementation detail of the <see cref="ReportViewer"/> control.
    /// </summary>
    public sealed class ViewerModel : ActiveModel, IDocumentConsumer, IErrorHandler
    {
        /// <summary>
        /// Set to HandlerExtensions.Null in the constructor, so AddActionHandler can call Chain on
        /// it before any custom handler has been registered; the private setter is written only
        /// there and in AddActionHandler.
        /// </summary>
        internal IActionHandler ActionHandler { get; private set; }

        /// <summary>
        /// Inserts the <see cref="IActionHandler"/> interface as first handler for given action (<see cref="HyperlinkAction"/>).
        /// Use this method to register custom action handlers to handle hyperlinks or implement other custom action.
        /// </summary>
        /// <param name="handler">Action handler.</param>
        public void AddActionHandler(IActionHandler handler)
        {
            // The result of Chain is stored back, so each call builds on the handlers registered
            // by earlier calls instead of replacing them.
            ActionHandler = ActionHandler.Chain(handler);
        }

        /// <summary>
        /// Called only from the constructor, and only when DesignModeDetector reports that the
        /// model is not running inside a design tool; both listeners are keyed on the Document
        /// property.
        /// </summary>
        private void SubscribeToChanges()
        {
            // Tracks HighlightSearchResult on whichever document is currently assigned to
            // Document, and moves the current pane to the highlighted hit.
            this.Listen(m => m.Document,
                   d => d.HighlightSearchResult,
                   () =>
                       {
                           var value = Document.HighlightSearchResult;
                           // A result that is not valid leaves the current page and scroll
                           // position unchanged.
                           if (value.IsValid)
                           {
                               // The page switch comes before the scroll assignment, so the item
                               // area is applied after the pane already shows the result's page.
                               CurrentPane.CurrentPageIndex = value.PageIndex;
                               var paged = Document as IPageDocument;
                               // Only documents implementing IPageDocument get their item area
                               // scrolled into view; other documents get just the page change.
                               if (paged != null)
                               {
                                   CurrentPane.ScrollArea = value.ItemArea;
                               }
                           }
                       });
            // Errors belong to the document that produced them, so replacing the document empties
            // the error list.
            this.Listen(m => m.Document, ClearErrors);
        }

        /// <summary>
        /// One entry of the drill-through history, holding everything BackToParent needs to restore
        /// the parent view.
        /// </summary>
        private struct ReportDrillInfo
        {
            public ReportModelBase Report { get; set; }

            public DocumentModel Document { get; set; }

            /// <summary>
            /// Nullable because it is copied from CurrentPane.CurrentPageIndex; a null value means
            /// BackToParent leaves the page alone.
            /// </summary>
            public int? PageIndex { get; set; }
        }

        private DocumentModel _document;
        /// <summary>
        /// An alpha of 128 out of 255 makes the grayed area and the search highlight colors roughly
        /// half transparent, so page content stays visible beneath them.
        /// </summary>
        private Color _paperColor = Color.White, _grayedAreaColor = Color.FromArgb(128, Color.Gray);
        private Color _searchResultForeColor = Color.FromArgb(128, Color.DarkBlue), _searchResultBackColor = Color.FromArgb(128, Color.Blue);
        /// <summary>
        /// Left at default(Color), which is Color.Empty, until a caller assigns a value.
        /// </summary>
        private Color _pagesBackColor;
        private bool _hyperlinkUnderline = true;
        private bool _useHyperlinkSettings = true;
        /// <summary>
        /// By default printing shows the print dialog and the progress dialog and runs on a
        /// printing thread.
        /// </summary>
        private PrintingSettings _printingSettings = PrintingSettings.ShowPrintDialog | PrintingSettings.ShowPrintProgressDialog | PrintingSettings.UsePrintingThread;
        private Color _hyperlinkForeColor = Color.Blue, _hyperlinkBackColor = Color.Transparent;
        /// <summary>
        /// The default margin is 10 for all four sides.
        /// </summary>
        private Margin _margin = new Margin(10f, 10f, 10f, 10f);

        #region Toolstrip buttons

        private bool _tocVisible = true;
        private bool _tocEnabled = true;
        private bool _searchVisible = true;
        private bool _searchEnabled = true;
        private bool _thumbnailPanelVisible = true;
        private bool _thumbnailPanelEnabled = true;
        private bool _paramsPanelVisible = true;
        private bool _paramsPanelEnabled = true;
        private bool _repositionPage;

        #endregion

        private bool _isPrimaryPaneSelected = true;
        private bool _scrollBarsEnabled = true;
        private bool _sidebarVisible;
        /// <summary>
        /// Thumbnails start at 0.1 of full page size.
        /// </summary>
        private double _thumbnailsZoomValue = 0.1;
        private bool _isFindDialogVisible;
        private ReportModelBase _report;
        private SidebarTabs _activeSidebarPane = SidebarTabs.Thumbs;
        /// <summary>
        /// The top entry is the immediate parent of the report now shown; BackToParent can execute
        /// only while the stack has entries.
        /// </summary>
        private readonly Stack<ReportDrillInfo> _drillHistory = new Stack<ReportDrillInfo>();
        private AnnotationKind _currentAnnotationKind;
        private bool _annotationDropDownVisible;
        private bool _showWaitMessage;
        private bool _mouseModeButtonsVisible = true;
        private TouchModeButtonVisibility _touchModeButtonVisibility = TouchModeButtonVisibility.Auto;
        private TouchMode _touchMode = TouchMode.False;

        public ViewerModel()
        {
            // Null objects are assigned here instead of null, because the Report and Document
            // setters reject null and Annotations dereferences Document without a null check.
            _report = ReportModelBase.NullReport;
            _document = DocumentModel.NullInstance;
            PrimaryPane = new ReportPaneModel(this);
            SecondaryPane = new ReportPaneModel(this);
            if(DesignModeDetector.NotInDesignTool)
            {
                SubscribeToChanges();
            }
            // Restores the most recently pushed parent and then disposes the drilled report and
            // document it replaces.
            BackToParent = new DelegateCommand(() =>
                                                 {
                                                     ClearErrors();
                                                     // The canExecute predicate passed below reports
                                                     // false on an empty stack; calling Pop on an empty
                                                     // Stack throws InvalidOperationException.
                                                     var lastReport = _drillHistory.Pop();
                                                     // The outgoing report and document are captured
                                                     // before being overwritten, so they can still be
                                                     // disposed once the parent is back in place.
                                                     var oldReport = Report;
                                                     var oldDocument = Document;
                                                     Report = lastReport.Report;
                                                     Document = lastReport.Document;
                                                     //Report may be changed during lastReport.Document setter call
                                                     //Thus "if" is needed for this
                                                     if (lastReport.PageIndex != null 
                                                         && lastReport.PageIndex < lastReport.Document.PageCount)
                                                     {
                                                         // The page is restored only when one was saved and
                                                         // still exists; for example, a saved index 5 against
                                                         // a document with 3 pages is skipped, and a null
                                                         // index also fails the comparison.
                                                         CurrentPane.CurrentPageIndex = lastReport.PageIndex;
                                                     }
                                                     // Disposal runs only after Report and Document
                                                     // already point to the restored instances, so the
                                                     // properties never expose disposed objects; the old
                                                     // document is disposed only if it implements
                                                     // IDisposable.
                                                     oldReport.Dispose();
                                                     (oldDocument as IDisposable)?.Dispose();
                                                 }, () => _drillHistory.Count > 0);
            // Starts as a NullDelegateCommand rather than null; the public setter lets the host
            // replace it.
            OnAction = new NullDelegateCommand();
            _historyApi = new HistoryApi(this);
            ActionHandler = HandlerExtensions.Null;//это лучше проинициализировать сразу; в противном случае будет crash при вызове Addhandler, если пользователь не читал документацию
        }

        public ReportModelBase Report
        {
            get { return _report; }
            set
            {
                // Null is rejected so that consumers of Report never need a null check;
                // ReportModelBase.NullReport stands for "no report".
                if (value == null)
                    throw new ArgumentNullException("value");
                SetProperty(() => Report, ref _report, value);
            }
        }

        public bool ShowWaitMessage
        {
            get { return _showWaitMessage; }
            // Assigns the field and raises the notification directly instead of going through
            // SetProperty; HandleError resets it to false so an error replaces the wait message.
            set
            {
                _showWaitMessage = value;
                RaisePropertyChanged(() => ShowWaitMessage);
            }
        }

        #region Document rendering

        public DocumentModel Document
        {
            get { return _document; }
            set
            {
                // Null is rejected here, as in Report; DocumentModel.NullInstance stands for "no
                // document".
                if (value == null)
                    throw new ArgumentNullException("value");
                SetProperty(() => Document,
                            ref _document,
                            value,
                            model =>
                            {
                                // Annotations is computed from Document, so a document change must
                                // also announce an Annotations change for bindings to refresh.
                                RaisePropertyChanged(() => Annotations);
                            });
            }
        }

        /// <summary>
        /// Has no backing field; change notifications for it come only from the Document setter.
        /// </summary>
        public AnnotationBook Annotations => Document.AnnotationsDocument.Annotations;

        public Color PaperColor
        {
            get { return _paperColor; }
            set
            {
                SetProperty(() => PaperColor, ref _paperColor, value);
            }
        }

        public Color GrayedAreaColor
        {
            get { return _grayedAreaColor; }
            set
            {
                SetProperty(() => GrayedAreaColor, ref _grayedAreaColor, value);
            }
        }

        public Color SearchResultForeColor
        {
            get { return _searchResultForeColor; }
            set
            {
                SetProperty(() => SearchResultForeColor, ref _searchResultForeColor, value);
            }
        }

        public Color SearchResultBackColor
        {
            get { return _searchResultBackColor; }
            set
            {
                SetProperty(() => SearchResultBackColor, ref _searchResultBackColor, value);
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
            set
            {
                SetProperty(() => HyperlinkForeColor, ref _hyperlinkForeColor, value);
            }
        }

        public Color HyperlinkBackColor
        {
            get { return _hyperlinkBackColor; }
            set
            {
                SetProperty(() => HyperlinkBackColor, ref _hyperlinkBackColor, value);
            }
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
        
        #region Side bar

        public Margin Margin
        {
            get { return _margin; }
            set { SetProperty(() => Margin, ref _margin, value); }
        }

        /// <summary>
        ///   Indicates whether sidebar panel (tree view of an hierarchy, thumbnails or parameters panel) is visible.
        /// </summary>
        public bool IsSidebarVisible
        {
            get { return _sidebarVisible; }
            set { SetProperty(() => IsSidebarVisible, ref _sidebarVisible, value); }
        }

        /// <summary>
        ///   Indicates whether document map panel is visible.
        /// </summary>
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

        /// <summary>
        ///   Indicates whether search panel is visible.
        /// </summary>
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

        /// <summary>
        ///   Indicates whether parameters panel is visible.
        /// </summary>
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

        /// <summary>
        ///   Indicates whether thumbnails panel is visible.
        /// </summary>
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

        /// <summary>
        ///   Gets or sets Bookmarks, TOC, thumbnails or parameter editor panel is shown. 
        /// </summary>
        public SidebarTabs ActiveSidebarPane
        {
            get { return _activeSidebarPane; }
            set
            {
                SetProperty(() => ActiveSidebarPane, ref _activeSidebarPane, value);
            }
        }

        #endregion


        /// <summary>
        /// Derived from IsPrimaryPaneSelected, which is why that setter also raises a change for
        /// CurrentPane.
        /// </summary>
        public ReportPaneModel CurrentPane => IsPrimaryPaneSelected ? PrimaryPane : SecondaryPane;

        /// <summary>
        /// Both panes are created once in the constructor with this model as owner, and their
        /// private setters keep them fixed afterwards.
        /// </summary>
        public ReportPaneModel PrimaryPane { get; private set; }

        public ReportPaneModel SecondaryPane { get; private set; }

        public bool IsPrimaryPaneSelected
        {
            get { return _isPrimaryPaneSelected; }
            set
            {
                SetProperty(() => IsPrimaryPaneSelected,
                            ref _isPrimaryPaneSelected,
                            value,
                            b => RaisePropertyChanged(() => CurrentPane));
            }
        }

        /// <summary>
        /// Gets or sets current zoom of thumbnails elements.
        /// </summary>
        public double ThumbZoomValue
        {
            get { return _thumbnailsZoomValue; }
            set { SetProperty(() => ThumbZoomValue, ref _thumbnailsZoomValue, value); }
        }

        /// <summary>
        ///   Indicates whether search area is displayed.
        /// </summary>
        public bool IsFindDialogVisible
        {
            get { return _isFindDialogVisible; }
            set { SetProperty(() => IsFindDialogVisible, ref _isFindDialogVisible, value); }
        }

        #endregion

        public AnnotationKind AnnotationKind
        {
            get { return _currentAnnotationKind; }
            set { SetProperty(() => AnnotationKind, ref _currentAnnotationKind, value); }
        }

        public bool AnnotationDropDownVisible
        {
            get { return _annotationDropDownVisible; }
            set { SetProperty(() => AnnotationDropDownVisible, ref _annotationDropDownVisible, value); }
        }

        public bool MouseModeButtonsVisible
        {
            get { return _mouseModeButtonsVisible; }
            set { SetProperty(() => MouseModeButtonsVisible, ref _mouseModeButtonsVisible, value); }
        }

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
        
        /// <summary>
        /// Must be called while Report and Document still hold the parent, before they are replaced
        /// by the drill target; otherwise the saved entry would describe the target.
        /// </summary>
        public void PushCurrentReport()
        {
            _drillHistory.Push(new ReportDrillInfo { Report = Report, Document = Document, PageIndex = CurrentPane.CurrentPageIndex });
            // Lets controls bound to BackToParent re-query canExecute, which turns true once the
            // stack is no longer empty.
            BackToParent.RaiseCanExecuteChanged();
        }

        public IDelegateCommand BackToParent { get; private set; }

        public ICommand OnAction { get; set; }

        public void SetParameters(IEnumerable<IParameter> reportParameters)
        {
            // Reports that do not implement IParameterizedReport silently ignore the parameters.
            var parameterizedReport = Report as IParameterizedReport;
            if (parameterizedReport != null)
                reportParameters.ForEach(p => parameterizedReport.SetParameter(p.Name, p.Values));
        }

        public void HandleError(Exception exception)
        {
            // A null exception is ignored, so no empty ErrorInfo is ever added.
            if (exception == null)
                return;
            HandleError(new ErrorInfo(exception));
        }

        public void HandleError(ErrorInfo error)
        {
            // Hides any wait message first, so the UI shows the error instead of a stalled
            // progress indicator.
            ShowWaitMessage = false;
            // Errors accumulate until ClearErrors runs, and duplicate entries are kept.
            _errors.Add(error);
            RaisePropertyChanged(() => Errors);
        }

        public void ClearErrors()
        {
            _errors.Clear();
            RaisePropertyChanged(() => Errors);
        }

        private readonly List<ErrorInfo> _errors = new List<ErrorInfo>();

        /// <summary>
        /// AsReadOnly creates a new read-only wrapper on each read; it reflects later changes to
        /// the list, but callers cannot modify it.
        /// </summary>
        public IList<ErrorInfo> Errors => _errors.AsReadOnly();

        private readonly IHistoryApi _historyApi;

        public IHistoryApi History => _historyApi;

        /// <summary>
        /// Announces a Document change without assigning a new instance, for cases where the
        /// current document changed internally.
        /// </summary>
        public void RaiseDocumentChanged()
        {
            RaisePropertyChanged(() => Document);
        }
    }
}
