/*
 * Shows one report page at a time. Pages are rendered on demand into a one-entry page cache keyed
 * by page index. The fetch handler renders through whichever renderer the current document
 * supplied, and the purge handler disposes evicted pages. Listeners on the pane model, the viewer
 * model and this view model re-raise property changes and purge the cache when the document, zoom
 * or load state changes. Dispose detaches these handlers and listeners, but they are registered
 * only outside a design tool.
 */
using System;
using GrapeCity.Viewer.Common.Implementation;
using GrapeCity.Viewer.Common.Model;
using Point = System.Windows.Point;
using Rect = System.Windows.Rect;
using RenderedViewPurgeItemEventArgs = GrapeCity.Viewer.Common.Implementation.GenericCache<int, GrapeCity.Viewer.Common.Model.PageView, GrapeCity.Viewer.Common.Implementation.PageViewCache.PageViewPoolNodeFactory>.PurgeItemEventArgs;

namespace GrapeCity.Viewer.Common.ViewModel
{
	public sealed class SinglePageViewModel : ViewTypeViewModel, IDisposable
	{
		private const int CacheCapacity = 1;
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
			_pageViewCache = new PageViewCache(CacheCapacity);
			// Starts as NullRenderer and is replaced when the Document changes. The fetch lambda
			// captures this variable, so every fetch uses the renderer that is current at that
			// moment.
			IDocumentRenderer pageRender = NullRenderer.Instance;
			// Renderers that implement IRasteredRenderer get the current Zoom, so their cached
			// pages depend on zoom. Other renderers render the page without a zoom.
			var pageFetch = new EventHandler<GenericCache<int, PageView, PageViewCache.PageViewPoolNodeFactory>.FetchItemEventArgs>((sender, args) =>
			{
				var renderer = pageRender as IRasteredRenderer;
				args.Value = renderer != null
					? renderer.RenderPage(args.Key, Zoom)
					: pageRender.RenderPage(args.Key);
			});
			// Evicted pages that implement IDisposable are disposed here.
			var pagePurge = new EventHandler<RenderedViewPurgeItemEventArgs>((sender, args) =>
			{
				var disposablePage = args.Node.Value as IDisposable;
				if (disposablePage != null)
					disposablePage.Dispose();
			});
			_getPageView = () =>
			{
				// An index of -1 means there is no current page, so null is returned instead of
				// reading the cache.
				if (CurrentPageIndex == -1)
				{
					return null;
				}
				else
				{
					return _pageViewCache[CurrentPageIndex];
				}
			};

			_getScrollArea = () => reportPaneModel.ScrollArea;
			_pageViewCache.FetchItem += pageFetch;
			_pageViewCache.PurgeItem += pagePurge;

			// In a design tool, the cache handlers stay attached, no listeners are registered and
			// _disposables is left unset.
			if (DesignModeDetector.IsInDesignTool)
				return;

			// Each entry is undone on Dispose: the cache is purged, the fetch and purge handlers
			// are detached, and every Listen subscription is released.
			_disposables = new DisposablesCollection
			{
				{ _pageViewCache.PurgeAll },
				{
					() =>
					{
						_pageViewCache.FetchItem -= pageFetch;
						_pageViewCache.PurgeItem -= pagePurge;
					}
				},
				reportPaneModel.Listen(
					m => m.CurrentPageIndex,
					() =>
					{
						RaisePropertyChanged(() => PageView);

						RaisePropertyChanged(() => AnnotationLayer);
					}
				),
				reportPaneModel.Listen(
					 m => m.ScrollArea,
					 () => RaisePropertyChanged(() => ScrollArea)
				 ),
				viewerModel.Listen(
					m => m.Report, r => r.GalleyMode,
					() =>
					{
						VerticallyCentered = viewerModel.Report.GalleyMode;
					}
				),
				viewerModel.Listen(
					m => m.Document,
					() =>
					{
						// The renderer is swapped before the purge, so pages are never served from
						// the old document's renderer. Bindings are then told to re-read.
						pageRender = context.CreateRenderer(viewerModel.Document);
						_pageViewCache.PurgeAll();
						RaisePropertyChanged(() => PageView);
						RaisePropertyChanged(() => AnnotationLayer);
					}
				),
				this.Listen(
					vm => vm.Annotations, () =>
					{
						RaisePropertyChanged(() => AnnotationLayer);
					}
				),
				this.Listen(
					vm => vm.Zoom,
					() =>
					{
						// Only rastered pages depend on zoom, so only they are purged and other
						// page views stay cached. PageView is re-announced only when the current
						// renderer rasterizes.
						foreach (int key in _pageViewCache.GetKeys())
						{
							PageView pg = _pageViewCache.GetValue(key);
							if (pg is IRasteredPageView)
							{
								_pageViewCache.Purge(key);
							}
						}
						if (pageRender is IRasteredRenderer)
						{
							RaisePropertyChanged(() => PageView);
						}
					}
				),
				viewerModel.Listen(
					m => m.Report, r => r.LoadState,
					() =>
					{
						// Once loading completes or is cancelled, pages cached while loading are
						// dropped and the current page is fetched again.
						if (viewerModel.Report.LoadState == LoadState.Completed || viewerModel.Report.LoadState == LoadState.Cancelled)
						{
							_pageViewCache.PurgeAll();
							RaisePropertyChanged(() => PageView);
						}
					}
				),
				reportPaneModel.Listen(
					 m => m.PageOffset,
					 () => RaisePropertyChanged(() => PageOffset)
				 ),

			};
		}

		/// <summary>
		/// Clears the page cache.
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
				SetProperty(() => VerticallyCentered,
					ref _verticallyCentered,
					value);
			}
		}

		public PageView PageView
		{
			// Read through the cache on every access, so reading this property can trigger a fetch
			// that renders the page.
			get { return _getPageView(); }
		}

		public Rect ScrollArea
		{
			get { return _getScrollArea(); }
		}

		public void Dispose()
		{
			_disposables.Dispose();
		}

		public bool RepositionPage
		{
			get { return _viewerModel.RepositionPage; }
		}

		public Point PageOffset
		{
			get { return _reportPaneModel.PageOffset; }
			set { _reportPaneModel.PageOffset = value; }
		}

		/// <summary>
		/// Both delegates are stored on the shared pane model, so that model can read and move the
		/// view's scroll position.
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
