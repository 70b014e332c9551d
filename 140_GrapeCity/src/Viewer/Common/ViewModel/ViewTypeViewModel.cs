/*
 * Exposes one report pane's view state to a view. Most properties forward to a shared viewer model
 * and a per-pane model, and the class re-raises those models' change notifications under its own
 * property names. The constructor checks both models, builds a lookup of the current page's
 * annotation layer, and creates a highlight model bound to a null document. Outside the design
 * tool it then subscribes to model changes and rebuilds the highlight once. The subscriptions keep
 * derived values in step with the models: UI enablement, the highlight and annotation wrappers,
 * and the mouse-mode flags.
 */
using GrapeCity.QuaveRen.Viewer.Common.Internal;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.Annotations;
using GrapeCity.Viewer.Common.Model.Interactivity;
using System;
using System.Drawing;
using System.Linq;

namespace GrapeCity.Viewer.Common.ViewModel
{
    public abstract class ViewTypeViewModel : ActiveModel
    {
        /// <summary>
        /// Per-pane source of the view type, zoom, page index, mouse mode, scrolling and active
        /// state.
        /// </summary>
        private readonly ReportPaneModel _reportPaneModel;
        protected readonly ViewerModel _viewerModel;
        /// <summary>
        /// Assigned only in the Annotations listener; while it is null, AnnotationLayer returns
        /// AnnotationLayerViewModel.EmptyPage.
        /// </summary>
        private AnnotationBookViewModel _annotations;
        private bool _areBehaviorsEnabled;
        private HighlightDocumentViewModel _highlight;
        private Size _currentPaperSize;
        /// <summary>
        /// Set only by the page-count listener, so it stays false in the design tool, where no
        /// subscriptions are made.
        /// </summary>
        private bool _isUIEnabled;
        /// <summary>
        /// Evaluated on every read of AnnotationLayer rather than cached, so it always reflects the
        /// current page index and annotation book.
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

            // Behaviors start enabled only for a document with at least one page, e.g. PageCount 0
            // gives false.
            _areBehaviorsEnabled = _viewerModel.Document.PageCount > 0;

            // Falls back to EmptyPage for a null index, a missing book, or an index outside
            // 0..PageCount-1, e.g. index 5 of a 5-page book.
            _getAnnoLayer = () => _reportPaneModel.CurrentPageIndex == null || Annotations == null ||
                _reportPaneModel.CurrentPageIndex < 0 || _reportPaneModel.CurrentPageIndex >= Annotations.PageCount
                ? AnnotationLayerViewModel.EmptyPage
                : Annotations[_reportPaneModel.CurrentPageIndex.Value];

            // Disposes the old highlight before replacing it; an inactive pane gets
            // DocumentModel.NullInstance, so only the active pane highlights the real document.
            Action refreshHighlightModel = () =>
            {
                if (Highlight != null)
                    Highlight.Dispose();
                Highlight = new HighlightDocumentViewModel(_reportPaneModel.IsActive ? viewerModel.Document : DocumentModel.NullInstance, reportPaneModel);
            };

            // Ensures Highlight is non-null even when the constructor returns early in the design
            // tool.
            Highlight = new HighlightDocumentViewModel(DocumentModel.NullInstance, _reportPaneModel);

            // In the design tool no listeners are attached and the highlight stays bound to the
            // null document.
            if (DesignHelper.IsInDesignTool)
                return;

            // Listeners are attached before the first refresh, so later document or active-state
            // changes rebuild the highlight.
            SubscribeToModelChange(refreshHighlightModel);

            // Binds the highlight to the real document if the pane is already active.
            refreshHighlightModel();
        }


        public bool IsUIEnabled
        {
            get => _isUIEnabled;
            private set => SetProperty(() => IsUIEnabled, ref _isUIEnabled, value);
        }

        /// <summary>
        /// The getter reads this pane's mouse mode, but the setter writes through the viewer's
        /// current pane. Assigning false does nothing, so the three mode flags act like radio
        /// buttons.
        /// </summary>
        public bool IsPanMode
        {
            get => MouseMode == MouseMode.Pan;
            set
            {
                if (value)
                    _viewerModel.CurrentPane.MouseMode = MouseMode.Pan;
            }
        }

        public bool IsCopySelectMode
        {
            get => MouseMode == MouseMode.CopySelect;
            set
            {
                if (value)
                    _viewerModel.CurrentPane.MouseMode = MouseMode.CopySelect;
            }
        }

        public bool IsSnapshotMode
        {
            get => MouseMode == MouseMode.Snapshot;
            set
            {
                if (value)
                    _viewerModel.CurrentPane.MouseMode = MouseMode.Snapshot;
            }
        }


        public IActionHandler ActionHandler =>
            _viewerModel.ActionHandler;

        public Color PaperColor =>
            _viewerModel.PaperColor;

        /// <summary>
        /// Change notifications for this come from the page-index and annotation listeners, since
        /// the value has no backing field.
        /// </summary>
        public AnnotationLayerViewModel AnnotationLayer =>
            _getAnnoLayer.Invoke();

        public Color GrayedAreaColor =>
            _viewerModel.GrayedAreaColor;

        public Margin Margin =>
            _viewerModel.Margin;

        public bool IsDashboard =>
            _viewerModel.IsDashboard;

        public ViewType ViewType
        {
            get => _reportPaneModel.ViewType;
            set => _reportPaneModel.ViewType = value;
        }

        /// <summary>
        /// Gets or sets current paper zoom ratio.
        /// </summary>
        public double Zoom
        {
            get => _reportPaneModel.ZoomValue;
            set => _reportPaneModel.ZoomValue = value;
        }

        /// <summary>
        /// Gets or sets current page index. 
        /// </summary>
        public int CurrentPageIndex
        {
            // A null pane index is reported as -1, meaning no current page.
            get => _reportPaneModel.CurrentPageIndex ?? -1;
            set
            {
                // Writing -1 is ignored, so a view reporting no page cannot clear the pane's
                // index.
                if (value != -1)
                    _reportPaneModel.CurrentPageIndex = value;
            }
        }

        /// <summary>
        /// Gets or sets type of zooming.
        /// </summary>
        public ZoomMode ZoomMode
        {
            get => _reportPaneModel.ZoomMode;
            set => _reportPaneModel.ZoomMode = value;
        }

        /// <summary>
        /// Gets whether paged scrolling is active.
        /// </summary>
        public bool IsPagedScrolling =>
            _reportPaneModel.IsPagedScrolling;

        /// <summary>
        /// Gets or sets whether the report pane is active.
        /// </summary>
        public bool IsActive
        {
            get => _reportPaneModel.IsActive;
            set => _reportPaneModel.IsActive = value;
        }

        /// <summary>
        /// Gets or sets the mouse mode.
        /// </summary>
        public MouseMode MouseMode
        {
            get => _reportPaneModel.MouseMode;
            set => _reportPaneModel.MouseMode = value;
        }

        public ScrollingMode ScrollingMode
        {
            get => _reportPaneModel.ScrollingMode;
            set => _reportPaneModel.ScrollingMode = value;
        }

        public HighlightDocumentViewModel Highlight
        {
            get => _highlight;
            private set
            {
                // HighlightPage is derived from Highlight, so it is re-raised whenever the
                // highlight model is replaced.
                SetProperty(() => Highlight, ref _highlight, value);
                RaisePropertyChanged(() => HighlightPage);
            }
        }

        public HighlightPage HighlightPage
        {
            get
            {
                var empty = HighlightPage.Empty;
                // A negative index (no page) yields HighlightPage.Empty; otherwise the page is
                // taken from the current highlight model.
                return
                    CurrentPageIndex >= 0
                    ? Highlight[CurrentPageIndex]
                    : empty;
            }
            // The assigned value is discarded; the setter only makes bindings re-read the page
            // from Highlight.
            set
            {
                //Do not change an HighlightPage, get it from Highlight[CurrentPageIndex].
                RaisePropertyChanged(() => HighlightPage);
            }
        }


        public AnnotationKind AnnotationKind =>
            _viewerModel.AnnotationKind;

        public AnnotationBookViewModel Annotations
        {
            get => _annotations;
            private set => SetProperty(() => Annotations, ref _annotations, value);
        }

        public DocumentModel Document
            => _viewerModel.Document;

        public bool AreBehaviorsEnabled
        {
            get => _areBehaviorsEnabled;
            set => SetProperty(() => AreBehaviorsEnabled, ref _areBehaviorsEnabled, value);
        }

        public Color SearchResultForeColor =>
            _viewerModel.SearchResultForeColor;

        public Color SearchResultBackColor =>
            _viewerModel.SearchResultBackColor;

        public Color PagesBackColor =>
            _viewerModel.PagesBackColor;

        public bool ScrollbarEnabled =>
            _viewerModel.ScrollbarEnabled;

        public Size PaperSize =>
            _viewerModel.Document.PaperSize;


        /// <summary>
        /// Subscribes to all models that affects report view.
        /// </summary>
        /// <param name="refreshHighlightModel">Action to update highlighting VM.</param>
        /// <returns>An object to remove all subscriptions.</returns>
        private IDisposable SubscribeToModelChange(Action refreshHighlightModel)
        {
            // Gathers every subscription so that a single Dispose of the returned object removes
            // them all.
            var disposables = new DisposablesCollection();

            // Page-count changes drive both IsUIEnabled here and AreBehaviorsEnabled below, each
            // true only when PageCount is above zero.
            disposables.Add(_viewerModel.Listen(m => m.Document, d => d.PageCount, () =>
                          IsUIEnabled = _viewerModel.Document.PageCount > 0));
            disposables.Add(_viewerModel.Listen(m => m.Margin, () => RaisePropertyChanged(() => Margin)));
            disposables.Add(_viewerModel.Listen(m => m.PaperColor, () => RaisePropertyChanged(() => PaperColor)));
            disposables.Add(_viewerModel.Listen(m => m.GrayedAreaColor, () => RaisePropertyChanged(() => GrayedAreaColor)));
            // The search colors have no property of their own here; raising Highlight makes views
            // redraw search highlights with the new colors.
            disposables.Add(_viewerModel.Listen(m => m.SearchResultForeColor, () => RaisePropertyChanged(() => Highlight)));
            disposables.Add(_viewerModel.Listen(m => m.SearchResultBackColor, () => RaisePropertyChanged(() => Highlight)));
            disposables.Add(_viewerModel.Listen(m => m.PagesBackColor, () => RaisePropertyChanged(() => PagesBackColor)));
            disposables.Add(_viewerModel.Listen(m => m.Document, d => d.PageCount,
                          () => AreBehaviorsEnabled = _viewerModel.Document.PageCount > 0));
            // Replacing the document also changes PaperSize, and the highlight is rebuilt so it
            // tracks the new document.
            disposables.Add(_viewerModel.Listen(m => m.Document, () =>
            {
                RaisePropertyChanged(() => Document);
                RaisePropertyChanged(() => PaperSize);
                refreshHighlightModel.Invoke();
            }));
            // Disposes the previous wrapper and wraps the new book, or AnnotationBook.NullInstance
            // when it is null; AnnotationLayer is raised because its lookup reads Annotations.
            disposables.Add(_viewerModel.Listen(m => m.Annotations, () =>
            {
                if (Annotations != null)
                    Annotations.Dispose();
                Annotations = new AnnotationBookViewModel(
                    _viewerModel.Annotations ?? AnnotationBook.NullInstance, _reportPaneModel);
                RaisePropertyChanged(() => AnnotationLayer);
            }));
            disposables.Add(_viewerModel.Listen(m => m.ScrollbarEnabled, () => RaisePropertyChanged(() => ScrollbarEnabled)));
            disposables.Add(_viewerModel.Listen(m => m.ShowWaitMessage, () => RaisePropertyChanged(() => ShowWaitMessage)));

            disposables.Add(_reportPaneModel.Listen(m => m.ZoomMode, () => RaisePropertyChanged(() => ZoomMode)));
            // A page change also changes which highlight page and annotation layer are current.
            disposables.Add(_reportPaneModel.Listen(m => m.CurrentPageIndex, () =>
            {
                RaisePropertyChanged(() => CurrentPageIndex);
                RaisePropertyChanged(() => HighlightPage);
                RaisePropertyChanged(() => AnnotationLayer);
            }));
            disposables.Add(_reportPaneModel.Listen(m => m.ViewType, () =>
            {
                RaisePropertyChanged(() => ViewType);
                // Switching the view type clears any selection in the document.
                _viewerModel.Document.ClearSelection();
            }));
            disposables.Add(_reportPaneModel.Listen(m => m.ZoomValue, () => RaisePropertyChanged(() => Zoom)));
            // The active flag decides whether the highlight uses the real or the null document, so
            // it is rebuilt first.
            disposables.Add(_reportPaneModel.Listen(m => m.IsActive,
                           () =>
                           {
                               refreshHighlightModel.Invoke();
                               RaisePropertyChanged(() => IsActive);
                           }));
            // All three mode flags are derived from MouseMode, so each is re-raised on every mode
            // change.
            disposables.Add(_reportPaneModel.Listen(m => m.MouseMode,
                           () =>
                           {
                               RaisePropertyChanged(() => MouseMode);
                               RaisePropertyChanged(() => IsPanMode);
                               RaisePropertyChanged(() => IsCopySelectMode);
                               RaisePropertyChanged(() => IsSnapshotMode);
                           }));
            return disposables;
        }

        /// <summary>
        /// Gives the caller direct access to both underlying models without exposing them as
        /// properties.
        /// </summary>
        public void PickModels(Action<ViewerModel, ReportPaneModel> picker)
        {
            picker.Invoke(_viewerModel, _reportPaneModel);
        }

        /// <summary>
        /// Gets whether a wait message is shown on top of the view.
        /// </summary>
        public bool ShowWaitMessage =>
            _viewerModel.ShowWaitMessage;


        #region Rendering of annotations
        /// <summary>
        /// Returns NullRenderer.Instance when the document supplies no renderer, so callers always
        /// receive a renderer.
        /// </summary>
        public IDocumentRenderer CreateAnnotationsRenderer(DocumentModel document) =>
            document.CreateAnnotationsRenderer() ?? NullRenderer.Instance;
        #endregion


        public void HandleError(Exception ex)
        {
            _viewerModel.HandleError(ex);
        }

        /// <summary>
        /// False when the error list is null or empty.
        /// </summary>
        public bool HasError =>
            _viewerModel.Errors != null && _viewerModel.Errors.Count > 0;
    }
}
