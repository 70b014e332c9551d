/*
 * Supplies a single-page view of the current document, giving the view layer the rendered page,
 * scroll area, page offset and background colour. Rendered pages are held in a small
 * PageViewCache. Its fetch handler creates a renderer per document, and its purge handler disposes
 * evicted views. Listeners on the viewer model, the report pane model and this view model purge
 * the cache and raise property changes when the document, zoom, load state, page index or
 * annotations change. The listeners are released together in Dispose.
 */
using System;
using System.Windows.Input;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Implementation;
using GrapeCity.QuaveRen.Viewer.Common.Chromes.Thumbnails;
using System.Linq.Expressions;
using GrapeCity.Viewer.Common.Utilities;
using GrapeCity.QuaveRen.Viewer.Common.Internal;
using Gc = GrapeCity.QuaveRen.Viewer.Common;
using GrapeCity.QuaveRen.Viewer.Common.Chromes.Document;

namespace GrapeCity.Viewer.Common.ViewModel
{
    public sealed class SinglePageViewModel : ViewTypeViewModel, IDisposable
    {
        private readonly DisposablesCollection _disposables;

        private bool _verticallyCentered;
        private readonly Func<PageView> _getPageView;
        private readonly Func<Rect> _getScrollArea;
        private readonly ReportPaneModel _reportPaneModel;

        private readonly PageViewCache _pageViewCache;

        public SinglePageViewModel(ViewerModel viewerModel, ReportPaneModel reportPaneModel, IApplicationContext context)
            : base(viewerModel, reportPaneModel)
        {
            if (context == null)
                throw new ArgumentNullException("context");

            _reportPaneModel = reportPaneModel;

            // WPF keeps at most one rendered page cached; other hosts keep up to four.
            var capacity = viewerModel.IsWpf ? 1 : 4;
            _pageViewCache = new PageViewCache(capacity);
            // Pairs the renderer with the document it was made for. Starting with NullRenderer and
            // a null document means a fetch while no document is loaded keeps NullRenderer,
            // because null equals null and no renderer is created.
            var rendererCache = Tuple.Create((IDocumentRenderer)NullRenderer.Instance, (DocumentModel)null);

            EventHandler<PageViewCache.FetchItemEventArgs> pageFetch = (sender, args) =>
            {
                var document = viewerModel.Document;
                // The renderer is rebuilt only when the document object changes, so consecutive
                // fetches for the same document share one renderer.
                if (rendererCache.Item2 != document)
                    rendererCache = Tuple.Create(context.CreateRenderer(viewerModel.Document), document);
                var renderer = rendererCache.Item1;
                // Rastered renderers render for the current Zoom, so their output depends on zoom;
                // other renderers render the page from its key alone.
                args.Value = renderer is IRasteredRenderer ? ((IRasteredRenderer)renderer).RenderPage(args.Key, Zoom) : renderer.RenderPage(args.Key);
            };

            EventHandler<PageViewCache.PurgeItemEventArgs> pagePurge = (sender, args) =>
            {
                // Evicted views that implement IDisposable are disposed here, which is why this
                // handler must still be attached when the cache is purged during disposal.
                if (args.Node.Value is IDisposable)
                    ((IDisposable)args.Node.Value).Dispose();
            };
            // Yields null when no page is current (index -1) or another view type is active, so
            // pages are only rendered while single-page view is shown.
            _getPageView = () => CurrentPageIndex != -1 && ViewType == ViewType.SinglePage ? _pageViewCache[CurrentPageIndex] : null;
            _getScrollArea = () => reportPaneModel.ScrollArea;

            _pageViewCache.FetchItem += pageFetch;
            _pageViewCache.PurgeItem += pagePurge;

            // In a design tool no listeners are registered and _disposables is left unset.
            if (DesignHelper.IsInDesignTool) return;

            _disposables = new DisposablesCollection
            {
                new Action(_pageViewCache.PurgeAll),
                new Action(() =>
                {
                    _pageViewCache.FetchItem -= pageFetch;
                    _pageViewCache.PurgeItem -= pagePurge;
                }),

                reportPaneModel.Listen(m => m.CurrentPageIndex,() =>
                {
                    RaisePropertyChanged(() => PageView);
                    RaisePropertyChanged(() => AnnotationLayer);
                }),

                reportPaneModel.Listen(m => m.ScrollArea, () =>
                {
                    RaisePropertyChanged(() => ScrollArea);
                }),

                viewerModel.Listen(m => m.Report, r => r.GalleyMode, () =>
                {
                    VerticallyCentered = viewerModel.Report.GalleyMode;
                }),

                viewerModel.Listen(m => m.Document, () =>
                {
                    // Cached views belong to the previous document's renderer, so a new document
                    // empties the cache before PageView is republished.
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
                    // Only rastered views were rendered at the old zoom, so only they are purged;
                    // other cached views are kept.
                    foreach (var key in _pageViewCache.GetKeys())
                    {
                        if (_pageViewCache.GetValue(key) is IRasteredPageView)
                            _pageViewCache.Purge(key);
                    }
                    // PageView is republished only when the active renderer is rastered, since
                    // other views are unaffected by zoom.
                    if (rendererCache.Item1 is IRasteredRenderer)
                        RaisePropertyChanged(() => PageView);
                }),
                viewerModel.Listen(m => m.Report, r => r.LoadState, () =>
                {
                    switch (viewerModel.Report.LoadState)
                    {
                        // Only a failed or cancelled load empties the cache and republishes
                        // PageView; other load states leave cached pages untouched.
                        case LoadState.Failed:
                        case LoadState.Cancelled:
                            _pageViewCache.PurgeAll();
                            RaisePropertyChanged(() => PageView);
                            break;
                    }
                }),
                reportPaneModel.Listen(m => m.PageOffset, () => RaisePropertyChanged(() => PageOffset)),
                _viewerModel.Listen(m => m.PagesBackColor, () => RaisePropertyChanged(() => BackgroundColor)),
            };
        }

        /// <summary>
        /// Empties the cache without raising a PageView change, so the current page is rendered
        /// again on the next PageView read.
        /// </summary>
        public void InvalidateCache()
        {
            _pageViewCache.PurgeAll();
        }

        public bool VerticallyCentered
        {
            get { return _verticallyCentered; }
            set
            {
                SetProperty(() => VerticallyCentered, ref _verticallyCentered, value);
            }
        }

        public PageView PageView
        {
            get
            {
                // Evaluated on every read rather than stored, so the result always reflects the
                // current page index and view type.
                return _getPageView();
            }
        }

        public Color BackgroundColor
        {
            get { return _viewerModel.PagesBackColor; }
        }

        public Rect ScrollArea
        {
            get
            {
                return _getScrollArea();
            }
        }

        public void Dispose()
        {
            _disposables.Dispose();
        }

        public bool RepositionPage => _viewerModel.RepositionPage;

        public Point PageOffset
        {
            get
            {
                return _reportPaneModel.PageOffset;
            }
            set
            {
                _reportPaneModel.PageOffset = value;
            }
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
