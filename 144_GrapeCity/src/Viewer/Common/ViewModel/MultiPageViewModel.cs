/*
 * Exposes a document's pages and annotation pages as two lazily rendered collections for a
 * multi-page view, along with the report pane's rows, columns and scroll area. Both collections
 * share one page sequence, so a page count change resizes them together. Renderers are held in
 * captured locals that the change listeners swap or reset, and each listener then clears the
 * matching cache so pages are rendered again on next access. Disposing clears both caches and
 * detaches every listener.
 */
using System;
using System.Linq.Expressions;
using GrapeCity.Viewer.Common.Implementation;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.Annotations;

namespace GrapeCity.Viewer.Common.ViewModel
{
	public sealed class MultiPageViewModel : ViewTypeViewModel, IDisposable
	{
		/// <summary>
		/// Each of the two maps gets this capacity on its own, so up to 40 page views and 40
		/// annotation views can be cached at once.
		/// </summary>
		private const int CacheCapacity = 40;
		private readonly CachedMap<SequenceCollection, PageView> _pages;
		private readonly CachedMap<SequenceCollection, PageView> _annotationPages;
		private readonly ReportPaneModel _reportPaneModel;
		private readonly DisposablesCollection _disposables;
		private Size _maxPageSize;

		internal MultiPageViewModel(ViewerModel viewerModel, ReportPaneModel reportPaneModel, IApplicationContext context)
			: base(viewerModel, reportPaneModel)
		{
			if (viewerModel == null) throw new ArgumentNullException("viewerModel");
			if (reportPaneModel == null) throw new ArgumentNullException("reportPaneModel");
			if (context == null) throw new ArgumentNullException("context");

			this._reportPaneModel = reportPaneModel;

			// The page map's lambda captures this variable, so it renders with whichever renderer
			// the Document listener last assigned, and with NullRenderer before that listener
			// runs.
			IDocumentRenderer renderer = NullRenderer.Instance;
			// Created on the first annotation render and falls back to NullRenderer if the
			// annotations document returns null. Setting it back to null makes the next render
			// create a fresh one.
			IDocumentRenderer annoRenderer = null;
			// A missing page count gives zero pages.
			var pagesSeq = new SequenceCollection(viewerModel.Document.PageCount ?? 0);
			this._pages =
				new CachedMap<SequenceCollection, PageView>(CacheCapacity, pagesSeq, i =>
				{
					// Only raster renderers take the current Zoom; other renderers produce the
					// same view at any zoom.
					var rasteredRenderer = renderer as IRasteredRenderer;
					return rasteredRenderer != null ? rasteredRenderer.RenderPage(i, Zoom) : renderer.RenderPage(i);
				}, (i, view) => { using (view as IDisposable) { } });
			this._annotationPages =
				new CachedMap<SequenceCollection, PageView>(CacheCapacity, pagesSeq, i => (annoRenderer = annoRenderer ?? viewerModel.Document.AnnotationsDocument.CreateAnnotationsRenderer() ?? NullRenderer.Instance).RenderPage(i), (i, view) => { using (view as IDisposable) { } });

			this._maxPageSize = viewerModel.Document.MaxPageSize;

			// In a design tool no listeners are attached and _disposables stays null.
			if (DesignModeDetector.IsInDesignTool) return;

			_disposables = new DisposablesCollection
			               	{
			               		() => _pages.ClearCache(),
			               		() => _annotationPages.ClearCache(),
			               		reportPaneModel.Listen(m => m.RowsCount, () => RaisePropertyChanged(() => Rows)),
			               		reportPaneModel.Listen(m => m.ColumnsCount, () => RaisePropertyChanged(() => Columns)),
			               		reportPaneModel.Listen(m => m.ScrollArea, () => RaisePropertyChanged(() => ScrollArea)),
			               		viewerModel.Listen(m => m.Document,
			               			() =>
			               			{
			               				renderer = context.CreateRenderer(viewerModel.Document);
			               				annoRenderer = null;
			               				// Both caches are cleared before the page count changes,
			               				// so no view rendered by the old renderer survives into
			               				// the new document.
			               				_pages.ClearCache();
			               				_annotationPages.ClearCache();
			               				pagesSeq.Count = viewerModel.Document.PageCount ?? 0;
			               				RaisePropertyChanged(() => Pages);
			               			}),
			               		this.Listen(vm => vm.Zoom, () => { _pages.Refresh(); RaisePropertyChanged(() => Pages); }),
			               		viewerModel.Listen(m => m.Annotations,
			               			() =>
			               			{
			               				annoRenderer = null;
			               				_annotationPages.ClearCache();
			               			}),
			               		viewerModel.Listen(m => m.Document, d => d.MaxPageSize, () => MaxPageSize = viewerModel.Document.MaxPageSize),
			               		viewerModel.Listen(m => m.Document, d => d.PageCount, () => pagesSeq.Count = (viewerModel.Document.PageCount ?? 0)),
			               		viewerModel.Listen(
			               			m => m.Report,
			               			r => r.LoadState,
			               			() =>
			               				{
			               					// Pages are re-rendered only once loading has finished
			               					// as Completed or Cancelled, not on intermediate
			               					// states.
			               					if (viewerModel.Report.LoadState != LoadState.Completed && viewerModel.Report.LoadState != LoadState.Cancelled) return;
			               					_pages.ClearCache();
			               					RaisePropertyChanged(() => IsActive);
			               				})
			               	};
		}

		/// <summary>
		/// Invalidates cached pages.
		/// </summary>
		public void InvalidateCache()
		{
			_pages.ClearCache();
			_annotationPages.ClearCache();
		}

		/// <summary>
		/// Gets collection of document pages.
		/// </summary>
		public INotificationCollection<PageView> Pages
		{
			get { return _pages; }
		}

		/// <summary>
		/// Gets collection of annotation pages.
		/// </summary>
		public INotificationCollection<PageView> AnnotationPages
		{
			get { return _annotationPages; }
		}

		/// <summary>
		/// Gets maximum dimensions among the maximum dimensions of document pages.
		/// </summary>
		public Size MaxPageSize
		{
			get { return _maxPageSize; }
			private set { SetProperty(() => this.MaxPageSize, ref _maxPageSize, value); }
		}

		/// <summary>
		/// Gets the number of rows.
		/// </summary>
		public int Rows
		{
			get { return _reportPaneModel.RowsCount; }
		}

		/// <summary>
		/// Gets the number of columns.
		/// </summary>
		public int Columns
		{
			get { return _reportPaneModel.ColumnsCount; }
		}

		/// <summary>
		/// Gets the scroll area.
		/// </summary>
		public Rect ScrollArea
		{
			get { return _reportPaneModel.ScrollArea; }
		}

		/// <summary>
		/// Does nothing for an instance built in a design tool, since no listeners were attached.
		/// </summary>
		public void Dispose()
		{
			if (_disposables != null) _disposables.Dispose();
		}
	}
}
