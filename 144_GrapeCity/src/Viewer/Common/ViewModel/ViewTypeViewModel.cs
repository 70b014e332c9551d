/*
 * Exposes one report pane's view state (view type, zoom, current page, mouse mode, active flag)
 * and the viewer-wide appearance settings as bindable properties. Reads and writes are forwarded
 * to a shared ViewerModel and a per-pane ReportPaneModel. The constructor checks both models and
 * builds two closures: one for the current page's annotation layer and one for rebuilding
 * highlights. It then subscribes to model changes, so each model change is raised again here as
 * property-change notifications. Highlight and Annotations are derived view models; each is
 * disposed and replaced when the document, the active flag or the annotations change. In a design
 * tool the subscriptions are skipped and only a highlight over the null document exists.
 */
using System;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.Annotations;
using System.Reactive.Disposables;
using GrapeCity.Viewer.Common.Model.Interactivity;

namespace GrapeCity.Viewer.Common.ViewModel
{
    /// <summary>
    /// ViewModel class of ViewContainer
    /// </summary>
    public abstract class ViewTypeViewModel : ActiveModel
    {
        /// <summary>
        /// _reportPaneModel
        /// </summary>
        private readonly ReportPaneModel _reportPaneModel;
        /// <summary>
        /// _viewerModel
        /// </summary>
        protected readonly ViewerModel _viewerModel;

        /// <summary>
        /// _isUIEnabled
        /// </summary>
        private bool _isUIEnabled;
        /// <summary>
        /// IsUIEnabled
        /// </summary>
        public bool IsUIEnabled
        {
            get { return _isUIEnabled; }
            // The page-count listener is the only writer. It sets this to true once the document
            // reports at least one page.
            private set { SetProperty(() => IsUIEnabled, ref _isUIEnabled, value); }
        }

        /// <summary>
        /// MouseMode is Pan or not
        /// </summary>
        public bool IsPanMode
        {
            get { return MouseMode == MouseMode.Pan; }
            // Setting false is ignored; choosing another mode through its own setter is what
            // leaves this mode. The getter reads this pane's MouseMode, but the setter writes to
            // the viewer's CurrentPane.
            set { if (value) _viewerModel.CurrentPane.MouseMode = MouseMode.Pan; }
        }

        /// <summary>
        /// MouseMode is CopySelect or not
        /// </summary>
        public bool IsCopySelectMode
        {
            get { return MouseMode == MouseMode.CopySelect; }
            set { if (value) _viewerModel.CurrentPane.MouseMode = MouseMode.CopySelect; }
        }

        /// <summary>
        /// MouseMode is Snapshot or not
        /// </summary>
        public bool IsSnapshotMode
        {
            get { return MouseMode == MouseMode.Snapshot; }
            set { if (value) _viewerModel.CurrentPane.MouseMode = MouseMode.Snapshot; }
        }

        /// <summary>
        /// ActionHandler
        /// </summary>
        public IActionHandler ActionHandler
        {
            get { return _viewerModel.ActionHandler; }
        }

        /// <summary>
        /// PaperColor
        /// </summary>
        public System.Drawing.Color PaperColor
        {
            get { return _viewerModel.PaperColor; }
        }

        /// <summary>
        /// AnnotationLayer for current page
        /// </summary>
        public AnnotationLayerViewModel AnnotationLayer
        {
            get
            {
                // Uses the closure built in the constructor. It returns
                // AnnotationLayerViewModel.EmptyPage when there are no annotations or the page
                // index is out of range.
                return _getAnnoLayer();
            }
        }


        /// <summary>
        /// GrayedAreaColor
        /// </summary>
        public System.Drawing.Color GrayedAreaColor
        {
            get { return _viewerModel.GrayedAreaColor; }
        }

        /// <summary>
        /// Margin, e.g. around the papers in scroll view
        /// </summary>
        public Margin Margin
        {
            get { return _viewerModel.Margin; }
        }

        /// <summary>
        /// A ViewType of current report/document
        /// </summary>
        public ViewType ViewType
        {
            get { return _reportPaneModel.ViewType; }
            set { _reportPaneModel.ViewType = value; }
        }

        /// <summary>
        /// ZoomValue of current report/document
        /// </summary>
        public double Zoom
        {
            get { return _reportPaneModel.ZoomValue; }
            set { _reportPaneModel.ZoomValue = value; }
        }

        /// <summary>
        /// CurrentPageIndex of current report/document
        /// </summary>
        public int CurrentPageIndex
        {
            // A null page index in the model is shown as -1.
            get { return _reportPaneModel.CurrentPageIndex ?? -1; }
            set
            {
                // -1 is the "no page" value from the getter, so writing it back leaves the model's
                // index unchanged instead of clearing it.
                if (value != -1)
                    _reportPaneModel.CurrentPageIndex = value;
            }
        }

        /// <summary>
        /// ZoomMode of current report/document
        /// </summary>
        public ZoomMode ZoomMode
        {
            get { return _reportPaneModel.ZoomMode; }
            set { _reportPaneModel.ZoomMode = value; }
        }

        /// <summary>
        /// Assigned in the constructor because the closure captures the reportPaneModel argument.
        /// </summary>
        private readonly Func<AnnotationLayerViewModel> _getAnnoLayer;

        /// <summary>
        /// IsActive
        /// </summary>
        public bool IsActive
        {
            get { return _reportPaneModel.IsActive; }
            set { _reportPaneModel.IsActive = value ; }
        }

        /// <summary>
        /// MouseMode of current report/document
        /// </summary>
        public MouseMode MouseMode
        {
            get { return _reportPaneModel.MouseMode; }
            set { _reportPaneModel.MouseMode = value; }
        }

        private HighlightDocumentViewModel _highlight;
        /// <summary>
        /// Highlight
        /// </summary>
        public HighlightDocumentViewModel Highlight
        {
            get { return _highlight; }
            private set
            {
                SetProperty(() => Highlight, ref _highlight, value);
                // HighlightPage is computed from Highlight, so bindings to it must re-read
                // whenever Highlight is replaced.
                RaisePropertyChanged(() => HighlightPage);
            }
        }

        /// <summary>
        /// HighlightPage
        /// </summary>
        public HighlightPage HighlightPage
        {
            get
            {
                // Highlight is never null after construction, because the constructor assigns a
                // placeholder before anything else reads it.
                var highlightPage = HighlightPage.Empty;
                // For example, CurrentPageIndex 3 returns Highlight[3], while -1 (no page) returns
                // HighlightPage.Empty.
                if (CurrentPageIndex >= 0)
                    highlightPage = Highlight[CurrentPageIndex];
                return highlightPage;
            }
            set
            {
                // The assigned value is discarded; assigning only forces bindings to fetch the
                // computed page again.
                RaisePropertyChanged(() => HighlightPage);
            }
        }

        /// <summary>
        /// AnnotationKind
        /// </summary>
        public AnnotationKind AnnotationKind
        {
            get { return _viewerModel.AnnotationKind; }
        }
        
        private AnnotationBookViewModel _annotations;
        /// <summary>
        /// Annotation Layers of whole document
        /// </summary>
        public AnnotationBookViewModel Annotations
        {
            get { return _annotations; }
            private set { SetProperty(() => Annotations, ref _annotations, value); }
        }

        /// <summary>
        /// Document
        /// </summary>
        public DocumentModel Document
        {
            get { return _viewerModel.Document; }
        }

        private bool _areBehaviorsEnabled;

        /// <summary>
        /// AreBehaviorsEnabled
        /// </summary>
        public bool AreBehaviorsEnabled
        {
            get { return _areBehaviorsEnabled; }
            set { SetProperty(() => AreBehaviorsEnabled, ref _areBehaviorsEnabled, value); }
        }

        /// <summary>
        /// SearchResultForeColor
        /// </summary>
        public System.Drawing.Color SearchResultForeColor
        {
            get { return _viewerModel.SearchResultForeColor; }
        }

        /// <summary>
        /// SearchResultBackColor
        /// </summary>
        public System.Drawing.Color SearchResultBackColor
        {
            get { return _viewerModel.SearchResultBackColor; }
        }

        /// <summary>
        /// PagesBackColor
        /// </summary>
        public System.Drawing.Color PagesBackColor
        {
            get { return _viewerModel.PagesBackColor; }
        }

        /// <summary>
        /// ScrollbarEnabled
        /// </summary>
        public bool ScrollbarEnabled
        {
            get { return _viewerModel.ScrollbarEnabled; }
        }

        /// <summary>
        /// PaperSize of Document
        /// </summary>
        public Size PaperSize
        {
            get
            {
                return _viewerModel.Document.PaperSize;
            }
        }

        private Size _currentPaperSize;

        /// <summary>
        /// Use this method to subscribe to changes of ViewerModel and get notified using regular events
        /// </summary>
        private IDisposable SubscribeToModelChange(Action refreshHighlightModel)
        {
            // Collects every subscription so the whole set can be handled as one IDisposable.
            var list = new DisposablesCollection();

            // page count
            list.Add(_viewerModel.Listen(m => m.Document, d => d.PageCount, () =>
            {
                // A null PageCount counts as 0. Null or 0 gives false; for example, 5 gives true.
                IsUIEnabled = (_viewerModel.Document.PageCount ?? 0) > 0;
            }));

            list.Add(_viewerModel.Listen(m => m.Margin, () => RaisePropertyChanged(() => Margin)));

            list.Add(_viewerModel.Listen(m => m.PaperColor, () => RaisePropertyChanged(() => PaperColor)));

            list.Add(_viewerModel.Listen(m => m.GrayedAreaColor, () => RaisePropertyChanged(() => GrayedAreaColor)));

            // Highlight is raised, rather than a color property, so that highlight bindings pick
            // up the new search-result colors.
            list.Add(_viewerModel.Listen(m => m.SearchResultForeColor, () => RaisePropertyChanged(() => Highlight)));

            list.Add(_viewerModel.Listen(m => m.SearchResultBackColor, () => RaisePropertyChanged(() => Highlight)));

            list.Add(_viewerModel.Listen(m => m.PagesBackColor, () => RaisePropertyChanged(() => PagesBackColor)));

            list.Add(_viewerModel.Listen(m => m.Document, d => d.PageCount, () =>
            {
                // Uses the same page-count rule as IsUIEnabled. The constructor sets the initial
                // value from the document present at that time.
                AreBehaviorsEnabled = (_viewerModel.Document.PageCount ?? 0) > 0;
            }));

            // A new document changes PaperSize as well. The highlight must be rebuilt against the
            // new document.
            list.Add(_viewerModel.Listen(m => m.Document, () => {
                RaisePropertyChanged(() => Document);
                RaisePropertyChanged(() => PaperSize);
                refreshHighlightModel();
            }));

            list.Add(_viewerModel.Listen(m => m.Annotations, () =>
            {
                // The previous book view model is disposed before it is replaced, so it stops
                // listening to the old annotations.
                if (Annotations != null)
                {
                    Annotations.Dispose();
                }
                // A null model value is replaced by AnnotationBook.NullInstance, so Annotations is
                // non-null after this runs.
                Annotations = new AnnotationBookViewModel(_viewerModel.Annotations ?? AnnotationBook.NullInstance, _reportPaneModel);
                // The current page's layer comes from the new book, so the annotation layer
                // binding must refresh.
                RaisePropertyChanged(() => AnnotationLayer);
            }));

            list.Add(_viewerModel.Listen(m => m.ScrollbarEnabled, () => RaisePropertyChanged(() => ScrollbarEnabled)));

            list.Add(_viewerModel.Listen(m => m.ShowWaitMessage, () => RaisePropertyChanged(() => ShowWaitMessage)));

            list.Add(_reportPaneModel.Listen(m => m.ZoomMode, () => RaisePropertyChanged(() => ZoomMode)));

            // HighlightPage and AnnotationLayer are both indexed by the current page, so they are
            // raised along with it.
            list.Add(_reportPaneModel.Listen(m => m.CurrentPageIndex, () =>
            {
                RaisePropertyChanged(() => CurrentPageIndex);
                RaisePropertyChanged(() => HighlightPage);
                RaisePropertyChanged(() => AnnotationLayer);
            }));

            list.Add(_reportPaneModel.Listen(m => m.ViewType, () =>
            {
                RaisePropertyChanged(() => ViewType);
                // Switching the view type also clears any selection in the document.
                _viewerModel.Document.ClearSelection();
            }));

            list.Add(_reportPaneModel.Listen(m => m.ZoomValue, () => RaisePropertyChanged(() => Zoom)));

            list.Add(_reportPaneModel.Listen(m => m.IsActive, () =>
            {
                // The active flag decides whether the highlight is built from the real document or
                // the null document, so the highlight is rebuilt.
                refreshHighlightModel();
                RaisePropertyChanged(() => IsActive);
            }));

            list.Add(_reportPaneModel.Listen(m => m.MouseMode, () =>
            {
                // The three Is*Mode flags are derived from MouseMode, so each is raised along with
                // it.
                RaisePropertyChanged(() => MouseMode);
                RaisePropertyChanged(() => IsPanMode);
                RaisePropertyChanged(() => IsCopySelectMode);
                RaisePropertyChanged(() => IsSnapshotMode);
            }));

            return list;
        }

        /// <summary>
        /// ViewTypeViewModel
        /// </summary>
        protected ViewTypeViewModel(ViewerModel viewerModel, ReportPaneModel reportPaneModel)
        {
            // Both models are required; every property reads through one of them.
            if (viewerModel == null)
                throw new ArgumentNullException("viewerModel");
            if (reportPaneModel == null)
                throw new ArgumentNullException("reportPaneModel");
            _viewerModel = viewerModel;
            _reportPaneModel = reportPaneModel;

            // The field is written directly, so no change notification is raised during
            // construction.
            _areBehaviorsEnabled = (_viewerModel.Document.PageCount ?? 0) > 0;

            _getAnnoLayer = () =>
            {
                // For example, with a null index (which becomes -1), or index 2 in a book of 2
                // pages, the closure returns EmptyPage; index 1 returns Annotations[1].
                var pageIndex = reportPaneModel.CurrentPageIndex ?? -1;
                return (Annotations == null || pageIndex < 0 || pageIndex >= Annotations.PageCount)
                    ? AnnotationLayerViewModel.EmptyPage
                    : Annotations[pageIndex];
            };

            Action refreshHighlightModel = () => { 
                // The old highlight is disposed before it is replaced. An inactive pane gets a
                // highlight over DocumentModel.NullInstance, so only the active pane highlights
                // the real document.
                if(Highlight != null)
                    Highlight.Dispose();
                Highlight = new HighlightDocumentViewModel(
                    reportPaneModel.IsActive ? viewerModel.Document : DocumentModel.NullInstance,
                    reportPaneModel);
            };

            // Placeholder so that Highlight and HighlightPage work before any subscription fires,
            // and in design tools where none is made.
            Highlight = new HighlightDocumentViewModel(DocumentModel.NullInstance, _reportPaneModel);

            // In a design tool nothing is subscribed: IsUIEnabled stays false and Annotations
            // stays null.
            if (DesignModeDetector.IsInDesignTool)
                return;

            // Subscriptions are made before the first refresh, and the refresh then builds the
            // highlight for the current document and active state.
            SubscribeToModelChange(refreshHighlightModel);
            refreshHighlightModel();
        }

        /// <summary>
        /// PickModels
        /// </summary>
        public void PickModels(Action<ViewerModel, ReportPaneModel> picker)
        {
            // Gives a caller both underlying models at once through a callback.
            picker(_viewerModel, _reportPaneModel);
        }


        /// <summary>
        /// ShowWaitMessage
        /// </summary>
        public bool ShowWaitMessage
        {
            get { return _viewerModel.ShowWaitMessage; }
        }

        /// <summary>
        /// CreateAnnotationsRenderer
        /// </summary>
        public IDocumentRenderer CreateAnnotationsRenderer(DocumentModel document)
        {
            // A null renderer from the document is replaced by NullRenderer.Instance, so callers
            // never receive null.
            return document.CreateAnnotationsRenderer() ?? NullRenderer.Instance;
        }

        /// <summary>
        /// HandleError
        /// </summary>
        public void HandleError(Exception ex)
        {
            // Errors are passed to the viewer model, which holds the error list read by HasError.
            _viewerModel.HandleError(ex);
        }

        /// <summary>
        /// HasError
        /// </summary>
        public bool HasError
        {
            // True only when the error list exists and holds at least one entry.
            get { return _viewerModel.Errors != null && _viewerModel.Errors.Count > 0; }
        }
    }
}
