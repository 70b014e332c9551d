/*
 * Per-pane view model that exposes viewer-wide settings from ViewerModel and pane state from
 * ReportPaneModel, mostly as pass-through properties. The constructor subscribes to changes on
 * both models and re-raises PropertyChanged under this class's property names, so bindings refresh
 * when the underlying models change. It also owns derived objects: a highlight model, rebuilt when
 * the document or pane activity changes, and an annotation book, rebuilt when the viewer's
 * annotations change. Before each rebuild it disposes the old instance. The pane's current page
 * index picks the highlight page and annotation layer, and empty placeholders are used when the
 * index is out of range.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.Annotations;
using GrapeCity.Viewer.Common.Model.Interactivity;
using Color = System.Drawing.Color;
using Size = System.Drawing.Size;

namespace GrapeCity.Viewer.Common.ViewModel
{
    /// <summary>
    /// Immutable pairing of a view type with a grid of rows and columns; the one-argument
    /// constructor gives a 1x1 grid.
    /// </summary>
    public struct ViewTypeParameters
    {
        private readonly ViewType _viewType;
        private readonly int _rowsCount;
        private readonly int _columnsCount;

        public ViewTypeParameters(ViewType viewType, int rowsCount, int columnsCount)
        {
            _viewType = viewType;
            _rowsCount = rowsCount;
            _columnsCount = columnsCount;
        }

        public ViewTypeParameters(ViewType viewType) : this(viewType, 1, 1)
        {
        }

        public ViewType ViewType { get { return _viewType; } }
        public int RowsCount { get { return _rowsCount; } }
        public int ColumnsCount { get { return _columnsCount; } }
    }

    public abstract class ViewTypeViewModel : ActiveModel
    {
        private readonly ReportPaneModel _reportPaneModel;
        protected readonly ViewerModel _viewerModel;

        private AnnotationBookViewModel _annotations;

        private bool _areBehaviorsEnabled;

        private HighlightDocumentViewModel _highlight;

        private Size _currentPaperSize;
        private bool _isUIEnabled;

        /// <summary>
        /// Holds the current annotation-layer lookup, which is evaluated on every read of
        /// AnnotationLayer rather than cached.
        /// </summary>
        private readonly Func<AnnotationLayerViewModel> _getAnnoLayer;

        protected ViewTypeViewModel(ViewerModel viewerModel, ReportPaneModel reportPaneModel)
        {
            if (viewerModel == null)
                throw new ArgumentNullException("viewerModel");

            if (reportPaneModel == null)
                throw new ArgumentNullException("reportPaneModel");

            _viewerModel = viewerModel;
            _reportPaneModel = reportPaneModel;

            // Setup Properties that consists of complex logic

            _areBehaviorsEnabled = _viewerModel.Document.PageCount > 0;
            // Both flags start from the page count without raising events; the page-count
            // subscriptions keep them in step afterwards.
            _isUIEnabled = _viewerModel.Document.PageCount > 0;

            _getAnnoLayer = () =>
            {
                // A null page index becomes -1, so the range check falls to EmptyPage; with
                // PageCount 3, index 3 also yields EmptyPage.
                var index = reportPaneModel.CurrentPageIndex ?? -1;

                return (Annotations == null || index < 0 || index >= Annotations.PageCount)
                    ? AnnotationLayerViewModel.EmptyPage
                    : Annotations[index];
            };

            // Disposes the old highlight model and builds a new one, bound to the viewer's
            // document only while this pane is active; an inactive pane gets
            // DocumentModel.NullInstance.
            Action refreshHighlightModel = () =>
            {
                if (Highlight != null)
                    Highlight.Dispose();
                Highlight = new HighlightDocumentViewModel(
                    reportPaneModel.IsActive ? viewerModel.Document : DocumentModel.NullInstance, reportPaneModel);
            };
            // A placeholder keeps Highlight non-null even when the constructor returns early in a
            // design tool, where no subscriptions are made.
            Highlight = new HighlightDocumentViewModel(DocumentModel.NullInstance, _reportPaneModel);

            if (DesignModeDetector.IsInDesignTool) return;

            SubscribeToModelChange(refreshHighlightModel);

            // Replaces the placeholder with a model for the real document if the pane is active.
            refreshHighlightModel();
        }

        public bool IsUIEnabled
        {
            get { return _isUIEnabled; }
            private set { SetProperty(() => IsUIEnabled, ref _isUIEnabled, value); }
        }

        // Behaviors

        public bool IsPanMode
        {
            get { return MouseMode == MouseMode.Pan; }
            // Only true is acted on; the mode is written to the viewer's current pane, while the
            // getter reads this view model's pane.
            set { if (value) _viewerModel.CurrentPane.MouseMode = MouseMode.Pan; }
        }
        public bool IsCopySelectMode
        {
            get { return MouseMode == MouseMode.CopySelect; }
            set { if (value) _viewerModel.CurrentPane.MouseMode = MouseMode.CopySelect; }
        }
        public bool IsSnapshotMode
        {
            get { return MouseMode == MouseMode.Snapshot; }
            set { if (value) _viewerModel.CurrentPane.MouseMode = MouseMode.Snapshot; }
        }

        // Routed Data Accessors

        public IActionHandler ActionHandler
        {
            get { return _viewerModel.ActionHandler; }
        }
        public Color PaperColor
        {
            get { return _viewerModel.PaperColor; }
        }

        public AnnotationLayerViewModel AnnotationLayer
        {
            get { return _getAnnoLayer(); }
        }

        public Color GrayedAreaColor
        {
            get { return _viewerModel.GrayedAreaColor; }
        }

        public Margin Margin
        {
            get { return _viewerModel.Margin; }
        }

        // Pane Data Accessors

        public ViewType ViewType
        {
            get { return _reportPaneModel.ViewType; }
            set { _reportPaneModel.ViewType = value; }
        }

        public double Zoom
        {
            get { return _reportPaneModel.ZoomValue; }
            set { _reportPaneModel.ZoomValue = value; }
        }
        public int CurrentPageIndex
        {
            // A missing page index is reported as -1, and the setter ignores -1, so the view
            // cannot clear the pane's index through it.
            get { return _reportPaneModel.CurrentPageIndex ?? -1; }
            set { if (value != -1) _reportPaneModel.CurrentPageIndex = value; }
        }

        public ZoomMode ZoomMode
        {
            get { return _reportPaneModel.ZoomMode; }
            set { _reportPaneModel.ZoomMode = value; }
        }

        public bool IsActive
        {
            get { return _reportPaneModel.IsActive; }
            set { _reportPaneModel.IsActive = value; }
        }
        public MouseMode MouseMode
        {
            get { return _reportPaneModel.MouseMode; }
            set { _reportPaneModel.MouseMode = value; }
        }

        public HighlightDocumentViewModel Highlight
        {
            get { return _highlight; }
            private set
            {
                // HighlightPage depends on Highlight, so its change is raised after every
                // assignment, even when SetProperty found an equal value.
                SetProperty(() => Highlight, ref _highlight, value);
                RaisePropertyChanged(() => HighlightPage);
            }
        }
        public HighlightPage HighlightPage
        {
            // With CurrentPageIndex 2, this returns Highlight[2]; with -1 (no page), it returns
            // HighlightPage.Empty.
            get { return CurrentPageIndex >= 0 ? Highlight[CurrentPageIndex] : HighlightPage.Empty; }
            // The assigned value is discarded; setting only re-raises the notification so bindings
            // read the getter again.
            set { RaisePropertyChanged(() => HighlightPage);}
        }

        // Annotations
        public AnnotationKind AnnotationKind
        {
            get { return _viewerModel.AnnotationKind; }
        }

        public AnnotationBookViewModel Annotations
        {
            get { return _annotations; }
            private set
            {
                SetProperty(() => Annotations, ref _annotations, value);
            }
        }

        // Document
        public DocumentModel Document
        {
            get { return _viewerModel.Document; }
        }
        public bool AreBehaviorsEnabled
        {
            get { return _areBehaviorsEnabled; }
            set { SetProperty(() => AreBehaviorsEnabled, ref _areBehaviorsEnabled, value); }
        }

        // Search Colors
        public Color SearchResultForeColor
        {
            get { return _viewerModel.SearchResultForeColor; }
        }
        public Color SearchResultBackColor
        {
            get { return _viewerModel.SearchResultBackColor; }
        }
        public Color PagesBackColor
        {
            get { return _viewerModel.PagesBackColor; }
        }

        // Viewport
        public bool ScrollbarEnabled
        {
            get { return _viewerModel.ScrollbarEnabled; }
        }

        public Size PaperSize
        {
            get { return _viewerModel.Document.PaperSize; }
        }

        /// <summary>
        /// Collects every listener registration into one DisposablesCollection, one entry for each
        /// model property watched.
        /// </summary>
        private IDisposable SubscribeToModelChange(Action refreshHighlightModel)
        {
            var result = new DisposablesCollection();

            // from ViewerModel

            result.Add(_viewerModel.Listen(m => m.Document, d => d.PageCount, () =>
            {
                // Listens to PageCount on whichever document is current, so the UI is disabled
                // when a document has no pages.
                IsUIEnabled = _viewerModel.Document.PageCount > 0;
            }));

            result.Add(_viewerModel.Listen(m => m.Margin, () => RaisePropertyChanged(() => Margin)));
            result.Add(_viewerModel.Listen(m => m.PaperColor, () => RaisePropertyChanged(() => PaperColor)));
            result.Add(_viewerModel.Listen(m => m.GrayedAreaColor, () => RaisePropertyChanged(() => GrayedAreaColor)));

            // Search colours are drawn by the highlight model, so a colour change is reported as a
            // Highlight change.
            result.Add(_viewerModel.Listen(m => m.SearchResultForeColor, () => RaisePropertyChanged(() => Highlight)));
            result.Add(_viewerModel.Listen(m => m.SearchResultBackColor, () => RaisePropertyChanged(() => Highlight)));
            result.Add(_viewerModel.Listen(m => m.PagesBackColor, () => RaisePropertyChanged(() => PagesBackColor)));

            result.Add(_viewerModel.Listen(m => m.Document, d => d.PageCount, () =>
            {
                AreBehaviorsEnabled = _viewerModel.Document.PageCount > 0;
            }));
            // Swapping the document changes Document and PaperSize and needs a new highlight model
            // for the new document.
            result.Add(_viewerModel.Listen(m => m.Document, () =>
            {
                RaisePropertyChanged(() => Document);
                RaisePropertyChanged(() => PaperSize);
                refreshHighlightModel();
            }));

            result.Add(_viewerModel.Listen(m => m.Annotations, () =>
            {
                // The previous annotation book is disposed before being replaced. A null model
                // value is wrapped as AnnotationBook.NullInstance, so Annotations stays non-null
                // from then on.
                if (Annotations != null)
                    Annotations.Dispose();
                Annotations = new AnnotationBookViewModel(
                    _viewerModel.Annotations ?? AnnotationBook.NullInstance, _reportPaneModel);
                // AnnotationLayer is computed from Annotations, so it must be re-announced after
                // the swap.
                RaisePropertyChanged(() => AnnotationLayer);
            }));
            result.Add(_viewerModel.Listen(m => m.ScrollbarEnabled, () => RaisePropertyChanged(() => ScrollbarEnabled)));

            result.Add(_viewerModel.Listen(m => m.ShowWaitMessage, () => RaisePropertyChanged(() => ShowWaitMessage)));

            // from ReportPaneModel

            result.Add(_reportPaneModel.Listen(m => m.ZoomMode, () => RaisePropertyChanged(() => ZoomMode)));
            result.Add(_reportPaneModel.Listen(m => m.CurrentPageIndex, () =>
            {
                // A page change affects the index and the two per-page properties, HighlightPage
                // and AnnotationLayer, that are derived from it.
                RaisePropertyChanged(() => CurrentPageIndex);
                RaisePropertyChanged(() => HighlightPage);
                RaisePropertyChanged(() => AnnotationLayer);
            }));

            result.Add(_reportPaneModel.Listen(m => m.ViewType, () =>
            {
                RaisePropertyChanged(() => ViewType);
                // Changing the view type clears any selection in the current document.
                _viewerModel.Document.ClearSelection();
            }));

            result.Add(_reportPaneModel.Listen(m => m.ZoomValue, () => RaisePropertyChanged(() => Zoom)));

            result.Add(_reportPaneModel.Listen(m => m.IsActive,
                () =>
                {
                    // The highlight model is rebuilt before IsActive is announced, so listeners
                    // reacting to activation already see the matching Highlight.
                    refreshHighlightModel();
                    RaisePropertyChanged(() => IsActive);
                }));

            result.Add(_reportPaneModel.Listen(m => m.MouseMode, () =>
            { 
                RaisePropertyChanged(() => MouseMode);

                // The three boolean mode flags are derived from MouseMode and are raised alongside
                // it.
                RaisePropertyChanged(() => IsPanMode);
                RaisePropertyChanged(() => IsCopySelectMode);
                RaisePropertyChanged(() => IsSnapshotMode);
            }));

            return result;
        }


        /// <summary>
        /// Hands both models to a callback without exposing the fields themselves.
        /// </summary>
        public void PickModels(Action<ViewerModel, ReportPaneModel> picker)
        {
            picker(_viewerModel, _reportPaneModel);
        }

        public bool ShowWaitMessage
        {
            get { return _viewerModel.ShowWaitMessage; }
        }

        public IDocumentRenderer CreateAnnotationsRenderer(DocumentModel document)
        {
            // A document without an annotations renderer yields NullRenderer.Instance, so callers
            // never receive null.
            return document.CreateAnnotationsRenderer() ?? NullRenderer.Instance;
        }

        public void HandleError(Exception ex)
        {
            _viewerModel.HandleError(ex);
        }

        public bool HasError
        {
            // A null error list counts as no error.
            get { return _viewerModel.Errors != null && _viewerModel.Errors.Count > 0; }
        }
    }
}
