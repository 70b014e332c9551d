/*
 * Exposes a single-page view's state to bindings. The current page view and scroll area come from
 * stored delegates, and the reposition flag comes from the viewer model. The page offset and the
 * scroll-position getter and setter pass straight through to the report pane model. Vertical
 * centering is the only value held here, and it raises change notification through SetProperty.
 */
using System;
using System.Linq.Expressions;
using GrapeCity.Viewer.Common.Implementation;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.Viewer.Common.ViewModel
{
	public sealed class SinglePageViewModel : ViewTypeViewModel, IDisposable
	{
		public void InvalidateCache()
		{
			_pageViewCache.PurgeAll();
		}
		private const int CacheCapacity = 4;

		private readonly DisposablesCollection _disposables = null;


		private bool _verticallyCentered;
		public bool VerticallyCentered
		{
			get { return _verticallyCentered; }
			set { this.SetProperty(() => VerticallyCentered, ref _verticallyCentered, value); }
		}

		/// <summary>
		/// Nothing is stored here, so each read invokes the delegate again.
		/// </summary>
		public PageView PageView
		{
			get { return _getPageView.Invoke(); }
		}

		public Rect ScrollArea
		{
			get { return _getScrollArea.Invoke(); }
		}

		public void Dispose()
		{
			_disposables.Dispose();
		}

		public bool RepositionPage
		{
			get { return _viewerModel.RepositionPage; }
		}

		/// <summary>
		/// Reads and writes go straight to the pane model, and no change notification is raised
		/// here.
		/// </summary>
		public Point PageOffset
		{
			get { return _reportPaneModel.PageOffset; }
			set { _reportPaneModel.PageOffset = value; }
		}

		/// <summary>
		/// A later call replaces the getter held by the pane model; the setter below works the same
		/// way.
		/// </summary>
		public void SetScrollPositionGetter(Func<Point> value)
		{
			_reportPaneModel.ScrollPositionGetter = value;
		}

		public void SetScrollPositionSetter(Action<Point> value)
		{
			_reportPaneModel.ScrollPositionSetter = value;
		}

		private readonly Func<PageView> _getPageView;
		private readonly Func<Rect> _getScrollArea;

		private readonly ReportPaneModel _reportPaneModel;

		private readonly PageViewCache _pageViewCache;
	}

}
