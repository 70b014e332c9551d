/*
 * Presents the current page of a single-page view as a PageView that is rendered on demand and
 * kept in a small cache keyed by page index. The constructor connects the cache's fetch event to a
 * renderer that is rebuilt whenever the viewer's document instance changes, and connects its purge
 * event to disposing of evicted views. Listeners on the pane, the viewer model and this object
 * raise property changes and purge the cache when the document, zoom or load state changes. These
 * listeners are gathered so that Dispose can remove them. Scroll area, page offset and scroll
 * position accessors pass through to the report pane model.
 */
using System;
using System.Linq.Expressions;
using GrapeCity.Viewer.Common.Implementation;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.QuaveRen.Rendering.Page;

namespace GrapeCity.Viewer.Common.ViewModel
{
    public sealed class SinglePageViewModel : ViewTypeViewModel, IDisposable
    {
        readonly DisposablesCollection _disposables;
        bool _verticallyCentered;
        readonly Func<PageView> _getPageView;
        readonly Func<Rect> _getScrollArea;
        readonly ReportPaneModel _reportPaneModel;
        readonly PageViewCache _pageViewCache;

        public SinglePageViewModel(ViewerModel viewerModel,
            ReportPaneModel reportPaneModel,
            IApplicationContext context)
            : base(viewerModel, reportPaneModel)
        {
            if (context == null)
                throw new ArgumentNullException(nameof(context));

            _reportPaneModel = reportPaneModel;

            // The cache keeps one rendered page under WPF and four otherwise, and any view it
            // evicts goes through the purge handler below.
            int cacheSize = viewerModel.IsWpf ? 1 : 4;
            _pageViewCache = new PageViewCache(cacheSize);
            // Pairs a renderer with the document it was created for. It starts with NullRenderer
            // and a null document, so while the viewer has no document, fetches use NullRenderer.
            // The first real document causes CreateRenderer to be called. The Zoom listener also
            // reads this captured variable.
            var rendererCache = Tuple.Create(NullRenderer.Instance, default(DocumentModel));
            EventHandler<GenericCache<int, PageView, PageViewCache.PageViewPoolNodeFactory>.FetchItemEventArgs> pageFetch = (sender, args) =>
            {
                var document = viewerModel.Document;
                if (!ReferenceEquals(rendererCache.Item2, document))
                    rendererCache = Tuple.Create(context.CreateRenderer(viewerModel.Document), document);

                var renderer = rendererCache.Item1;
                // A rastered renderer receives the current Zoom so the bitmap matches it, while
                // other renderers produce zoom-independent views.
                args.Value = renderer is IRasteredRenderer rasteredRenderer
                    ? rasteredRenderer.RenderPage(args.Key, Zoom)
                    : renderer.RenderPage(args.Key);
            };
            EventHandler<GenericCache<int, PageView, PageViewCache.PageViewPoolNodeFactory>.PurgeItemEventArgs> pagePurge = (sender, args) =>
            {
                // Evicted views that hold resources are disposed here, whether they leave through
                // eviction, Purge or PurgeAll.
                if (args.Node.Value is IDisposable disposable)
                    disposable.Dispose();
            };
            // Returns null when no page is current (-1) or when the view type is not SinglePage,
            // so nothing is rendered for an inactive view.
            _getPageView = () => CurrentPageIndex != -1 && ViewType == ViewType.SinglePage ? _pageViewCache[CurrentPageIndex] : null;
            _getScrollArea = () => reportPaneModel.ScrollArea;
            _pageViewCache.FetchItem += pageFetch;
            _pageViewCache.PurgeItem += pagePurge;

            // In a design tool no listeners are attached and _disposables stays unset.
            if (DesignModeDetector.IsInDesignTool)
                return;

            _disposables = new DisposablesCollection
            {
                _pageViewCache.PurgeAll,
                () =>
                {
                    _pageViewCache.FetchItem -= pageFetch;
                    _pageViewCache.PurgeItem -= pagePurge;
                },
                _reportPaneModel.Listen(m => m.CurrentPageIndex, () =>
                {
                    RaisePropertyChanged(() => PageView);
                    RaisePropertyChanged(() => AnnotationLayer);
                }),
                _reportPaneModel.Listen(m => m.ScrollArea, () => RaisePropertyChanged(() => ScrollArea)),
                viewerModel.Listen(m => m.Report, r => r.GalleyMode, () => VerticallyCentered = viewerModel.Report.GalleyMode),
                viewerModel.Listen(m => m.Document, () =>
                {
                    // Cached views belong to the old document, so they are dropped here. The
                    // renderer is replaced lazily on the next fetch, when the reference check sees
                    // the new document.
                    _pageViewCache.PurgeAll();
                    RaisePropertyChanged(() => PageView);
                    RaisePropertyChanged(() => AnnotationLayer);
                }),
                this.Listen(vm => vm.Annotations, () =>
               {
                   RaisePropertyChanged(() => AnnotationLayer);
               }),
                this.Listen(vm => vm.Zoom, () =>
                {
                    // Only rastered views depend on zoom, so vector views stay cached across zoom
                    // changes.
                    foreach (var key in _pageViewCache.GetKeys())
                    {
                        if (_pageViewCache.GetValue(key) is IRasteredPageView)
                            _pageViewCache.Purge(key);
                    }

                    // A non-rastered renderer gives the same view at any zoom, so no PageView
                    // change is raised for it.
                    if (rendererCache.Item1 is IRasteredRenderer)
                        RaisePropertyChanged(() => PageView);
                }),
                viewerModel.Listen(m => m.Report, r => r.LoadState, () =>
                {
                    // Pages cached while the report was still loading are dropped once loading
                    // ends, whether it completed or was cancelled.
                    if (viewerModel.Report.LoadState == LoadState.Completed 
                        || viewerModel.Report.LoadState == LoadState.Cancelled)
                    {
                        _pageViewCache.PurgeAll();
                        RaisePropertyChanged(()=>PageView);
                    }
                }),
                reportPaneModel.Listen(m => m.PageOffset, () => RaisePropertyChanged(() => PageOffset))
            };
        }

        /// <summary>
        /// Drops every cached view so the next PageView read renders again; no property change is
        /// raised here.
        /// </summary>
        public void InvalidateCache()
        {
            _pageViewCache.PurgeAll();
        }

        public bool VerticallyCentered
        {
            get => _verticallyCentered;
            set => SetProperty(() => VerticallyCentered, ref _verticallyCentered, value);
        }

        /// <summary>
        /// Evaluated on each read, so it reflects the current page and view type without a backing
        /// field.
        /// </summary>
        public PageView PageView => _getPageView();

        public Rect ScrollArea => _getScrollArea();

        public void Dispose()
        {
            _disposables.Dispose();
        }

        public bool RepositionPage => _viewerModel.RepositionPage;

        public Point PageOffset
        {
            get => _reportPaneModel.PageOffset;
            set => _reportPaneModel.PageOffset = value;
        }

        public void SetScrollPositionGetter(Func<Point> value)
        {
            _reportPaneModel.ScrollPositionGetter = value;
        }

        public void SetScrollPositionSetter(Action<Point> value)
        {
            _reportPaneModel.ScrollPositionSetter = value;
        }
    }
}
