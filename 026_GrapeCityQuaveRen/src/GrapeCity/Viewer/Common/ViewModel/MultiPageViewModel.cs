/*
 * Supplies a multi-page report view with two lazily filled page caches of 40 entries, one for
 * rendered pages and one for annotation overlays, both indexed by a shared page sequence. The
 * render lambdas read renderer variables captured in the constructor, so listeners can swap
 * renderers, clear caches and resize the sequence without rebuilding the maps. Pane properties
 * such as Rows and ScrollArea are passed through and raised again when the pane model changes.
 * Dispose detaches the listeners and clears both caches; in a design tool none are attached.
 */
using System;
using System.Windows;
using GrapeCity.Viewer.Common.Implementation;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.Annotations;

namespace GrapeCity.Viewer.Common.ViewModel
{
	public sealed class MultiPageViewModel : ViewTypeViewModel, IDisposable
	{
		private const int CacheCapacity = 40;
		private readonly CachedMap<SequenceCollection, PageView> _pages;
		private readonly CachedMap<SequenceCollection, PageView> _annotationPages;
		private readonly ReportPaneModel _reportPaneModel;
		private Size _maxPageSize;
		private readonly DisposablesCollection _disposables;

		internal MultiPageViewModel(ViewerModel viewerModel, ReportPaneModel reportPaneModel, IApplicationContext context) : base(viewerModel, reportPaneModel)
		{
			if (viewerModel == null) throw new ArgumentNullException("viewerModel");
			if (reportPaneModel == null) throw new ArgumentNullException("reportPaneModel");
			if (context == null) throw new ArgumentNullException("context");

			_reportPaneModel = reportPaneModel;
			// Starts as NullRenderer until a Document change supplies a real renderer; the page
			// lambda reads this variable on each render, so a reassignment affects later renders.
			IDocumentRenderer renderer = NullRenderer.Instance;
			IDocumentRenderer annoRenderer = null;
			// Both maps share this sequence, so setting its Count resizes both; a null PageCount
			// gives zero pages.
			var pagesSeq = new SequenceCollection( viewerModel.Document.PageCount.GetValueOrDefault() );
			// Both maps receive this for releasing views; the using block disposes a view only if
			// it implements IDisposable and does nothing for null.
			Action<int, PageView> disposeAction = (i, view) =>  { using(view as IDisposable) {} };
			_pages = new CachedMap<SequenceCollection, PageView>(CacheCapacity, pagesSeq, i =>
				{
					var rasteredRenderer = renderer as IRasteredRenderer;
					// Rastered renderers draw at the current Zoom, so a cached page keeps the zoom
					// in effect when it was rendered.
					return rasteredRenderer == null ? renderer.RenderPage(i) : rasteredRenderer.RenderPage(i, Zoom);
				}, disposeAction);
			_annotationPages = new CachedMap<SequenceCollection, PageView>(CacheCapacity, pagesSeq, i =>
			{
				// Created on first request and then reused; if no annotations renderer is
				// produced, NullRenderer is kept until a reset sets this back to null.
				annoRenderer = annoRenderer ?? viewerModel.Document.AnnotationsDocument.CreateAnnotationsRenderer() ?? NullRenderer.Instance;
				return annoRenderer.RenderPage(i);
			}, disposeAction);

			_maxPageSize = viewerModel.Document.MaxPageSize;

			// In a design tool no listeners are attached and _disposables stays null, which
			// Dispose checks.
			if( DesignModeDetector.IsInDesignTool )
				return;

			// ReSharper disable ExplicitCallerInfoArgument
			_disposables = new DisposablesCollection();
			_disposables.Add( () => _pages.ClearCache() );
			_disposables.Add( () => _annotationPages.ClearCache() );
			_disposables.Add( reportPaneModel.Listen( m => m.RowsCount, () => RaisePropertyChanged( () => Rows ) ) );
			_disposables.Add( reportPaneModel.Listen( m => m.ColumnsCount, () => RaisePropertyChanged( () => Columns ) ) );
			_disposables.Add( reportPaneModel.Listen( m => m.ScrollArea, () => RaisePropertyChanged( () => ScrollArea ) ) );
			_disposables.Add( viewerModel.Listen( m => m.Document, () =>
				{
					// The renderer is replaced before the caches are cleared, so pages rebuilt
					// after the clear come from the new document.
					renderer = context.CreateRenderer(viewerModel.Document);
					annoRenderer = null;
					_pages.ClearCache();
					_annotationPages.ClearCache();
					pagesSeq.Count = viewerModel.Document.PageCount.GetValueOrDefault();
					RaisePropertyChanged( () => Pages );
				} ) );
			_disposables.Add( viewerModel.Listen( m => m.Annotations, () =>
				{
					annoRenderer = null;
					_annotationPages.ClearCache();
				} ) );
			_disposables.Add( viewerModel.Listen( m => m.Document, d => d.MaxPageSize, () =>
				{
					MaxPageSize = viewerModel.Document.MaxPageSize;
				} ) );
			_disposables.Add( viewerModel.Listen( m => m.Document, d => d.PageCount, () =>
				{
					pagesSeq.Count = viewerModel.Document.PageCount.GetValueOrDefault();
				} ) );
			_disposables.Add( viewerModel.Listen( m => m.Report, r => r.GalleyMode, () =>
				{
					RaisePropertyChanged( () => GalleyMode );
				} ) );
			_disposables.Add( viewerModel.Listen( m => m.Report, r => r.LoadState, () =>
				{
					// Only the page cache is cleared here; annotation pages stay cached.
					if (viewerModel.Report.LoadState == LoadState.Completed || viewerModel.Report.LoadState == LoadState.Cancelled)
					{
						_pages.ClearCache();
						RaisePropertyChanged( () => IsActive );
					}
				} ) );
			// ReSharper restore ExplicitCallerInfoArgument
		}

		public void InvalidateCache()
		{
			_pages.ClearCache();
			_annotationPages.ClearCache();
		}

		public INotificationCollection<PageView> Pages
		{
			get { return _pages; }
		}

		public INotificationCollection<PageView> AnnotationPages
		{
			get { return _annotationPages; }
		}

		public Size MaxPageSize
		{
			get { return _maxPageSize; }
			private set { SetProperty(() => MaxPageSize, ref _maxPageSize, value); }
		}

		public int Rows
		{
			get { return _reportPaneModel.RowsCount; }
		}

		public int Columns
		{
			get { return _reportPaneModel.ColumnsCount; }
		}

		public Rect ScrollArea
		{
			get { return _reportPaneModel.ScrollArea; }
		}

		public bool GalleyMode
		{
			get { return _viewerModel.Report.GalleyMode; }
		}

		public void Dispose()
		{
			if (_disposables != null)
				_disposables.Dispose();
		}
	}
}
