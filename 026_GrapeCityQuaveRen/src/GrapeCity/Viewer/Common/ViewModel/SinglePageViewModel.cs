/*
 * Exposes the current page of a single-page view as a rendered PageView. The page comes from a
 * small cache that renders pages on demand through the document's renderer. The constructor wires
 * a fetch handler, which renders with the current Zoom when the renderer is rastered, and a purge
 * handler, which disposes evicted views. It then subscribes to pane, viewer and own property
 * changes that purge cache entries and raise notifications. The renderer lives in a captured local
 * that the Document listener replaces, and outside a design tool every subscription is collected
 * in _disposables for Dispose to release.
 */
using System;
using System.Drawing;
using System.Linq.Expressions;
using GrapeCity.Viewer.Common.Implementation;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.Viewer.Common.ViewModel
{
    public sealed class SinglePageViewModel:ViewTypeViewModel, IDisposable
    {
        /// <summary>
        /// Capacity handed to the PageViewCache when it is created.
        /// </summary>
        private const int CacheCapacity = 4;
        /// <summary>
        /// Disposing this collection purges the cache, detaches the fetch and purge handlers and
        /// ends each Listen subscription made in the constructor.
        /// </summary>
        private readonly DisposablesCollection _disposables;
        private bool _verticallyCentered;
        /// <summary>
        /// Evaluated on every PageView read, so the result follows the current page index and view
        /// type without any stored copy.
        /// </summary>
        private readonly Func<PageView> _getPageView;
        private readonly Func<Rect> _getScrollArea;

        private readonly ReportPaneModel _reportPaneModel;
        private readonly PageViewCache _pageViewCache;

        public SinglePageViewModel(ViewerModel viewerModel, ReportPaneModel reportPaneModel,
            IApplicationContext context) : base(viewerModel, reportPaneModel)
        {
            if (context == null)
                throw new ArgumentNullException(nameof(context));
            _reportPaneModel = reportPaneModel;
            _pageViewCache = new PageViewCache(CacheCapacity);
            // Starts as NullRenderer until the Document listener creates a real one. Both the
            // fetch lambda and the Zoom listener capture this local, so reassigning it changes how
            // later cache misses render.
            IDocumentRenderer pageRender = NullRenderer.Instance;
            // Called by the cache on a miss for args.Key. A rastered renderer gets the current
            // Zoom so the bitmap matches the zoom level; any other renderer renders without it.
            EventHandler<PageViewCache.FetchItemEventArgs> pageFetch = (sender, args) =>
            {
                var rasteredRenderer = pageRender as IRasteredRenderer;
                args.Value = rasteredRenderer != null
                    ? rasteredRenderer.RenderPage(args.Key, Zoom)
                    : pageRender.RenderPage(args.Key);
            };
            // Views that hold resources are disposed when the cache evicts them, so purging also
            // frees rendered pages.
            EventHandler<PageViewCache.PurgeItemEventArgs> pagePurge = (sender, args) =>
            {
                if (args.Node.Value is IDisposable)
                    ((IDisposable)args.Node.Value).Dispose();
            };
            // Yields null when no page is selected (index -1) or the view type is not SinglePage;
            // otherwise indexing the cache may trigger the fetch handler.
            _getPageView = ()=>CurrentPageIndex!= -1 && ViewType==ViewType.SinglePage?_pageViewCache[CurrentPageIndex]:null;
            _getScrollArea = ()=> reportPaneModel.ScrollArea;
            _pageViewCache.FetchItem += pageFetch;
            _pageViewCache.PurgeItem += pagePurge;
            // In a design tool no model subscriptions are made and _disposables is left
            // unassigned.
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
                               this._reportPaneModel.Listen(m => m.CurrentPageIndex,
                                                            () =>
                                                            {
                                                                // A new current page changes both the rendered page
                                                                // and its annotations, so both are announced for
                                                                // re-reading.
                                                                RaisePropertyChanged(() => PageView);
                                                                RaisePropertyChanged(() => AnnotationLayer); 
                                                            }),
                               this._reportPaneModel.Listen(m => m.ScrollArea,
                                                             () => RaisePropertyChanged(() => ScrollArea)),
                               viewerModel.Listen(m => m.Report, r => r.GalleyMode,
                                                  () => VerticallyCentered = viewerModel.Report.GalleyMode),
                               viewerModel.Listen(m => m.Document, () =>
                               {
                                   // A new document needs a new renderer. Views cached from the
                                   // old document are purged so the next PageView read renders
                                   // with the new renderer.
                                   pageRender = context.CreateRenderer(viewerModel.Document);
                                   _pageViewCache.PurgeAll();
                                   RaisePropertyChanged(() => PageView);
                                   RaisePropertyChanged(()=>AnnotationLayer);
                               }),
                               this.Listen(vm=>vm.Annotations, () => RaisePropertyChanged(()=>AnnotationLayer)),
                               this.Listen(vm => vm.Zoom, () =>
                                   {
                                       // Only rastered views depend on the zoom they were rendered
                                       // at, so only those are purged and other cached views are
                                       // kept.
                                       foreach (var pageIndex in _pageViewCache.GetKeys())
                                       {
                                           if (_pageViewCache.GetValue(pageIndex) is IRasteredPageView)
                                           {
                                               _pageViewCache.Purge(pageIndex);
                                           }
                                       }
                                       // PageView is re-announced only for a rastered renderer,
                                       // since output from other renderers does not change with
                                       // Zoom.
                                       if(pageRender is IRasteredRenderer)
                                       {
                                       RaisePropertyChanged(()=>PageView);
                                       }

                                   }),
                                   viewerModel.Listen(m => m.Report, r => r.LoadState, () =>
                                       {
                                        // When loading ends, whether completed or cancelled, views
                                        // cached during loading are dropped and PageView is
                                        // re-announced so it renders again.
                                        if (viewerModel.Report.LoadState == LoadState.Completed ||
                                        viewerModel.Report.LoadState == LoadState.Cancelled)
                                        {
                                        _pageViewCache.PurgeAll();
                                       RaisePropertyChanged(() => PageView);
                                        }
                                       }),
                               this._reportPaneModel.Listen(m => m.PageOffset, () => RaisePropertyChanged(() => PageOffset))
                           };            
        }

        /// <summary>
        /// Forces pages to re-render on their next read; it raises no change notification itself.
        /// </summary>
        public void InvalidateCache()
        {
            _pageViewCache.PurgeAll();
        }

        public bool VerticallyCentered
        {
            get { return _verticallyCentered; }
            set { SetProperty(() => VerticallyCentered, ref _verticallyCentered, value); }
        }

        public PageView PageView
        {
            get { return _getPageView();}
        }

        public Rect ScrollArea
        {
            get { return _getScrollArea(); }
        }

        public void Dispose()
        {
            _disposables.Dispose();
        }

        /// <summary>
        /// Hides the base member and reads straight through to the viewer model.
        /// </summary>
        public new bool RepositionPage
        {
            get { return _viewerModel.RepositionPage; }
        }

        /// <summary>
        /// Stored on the report pane model; the pane's PageOffset listener raises this property's
        /// change notification.
        /// </summary>
        public new Point PageOffset
        {
            get { return _reportPaneModel.PageOffset; }
            set { _reportPaneModel.PageOffset = value; }
        }

        /// <summary>
        /// The view supplies how to read its scroll position; the delegate is kept on the pane
        /// model, not here.
        /// </summary>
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
