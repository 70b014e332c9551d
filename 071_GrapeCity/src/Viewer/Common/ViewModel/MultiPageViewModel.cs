using System;
using GrapeCity.QuaveRen.Viewer.Win.Internal;
using GrapeCity.Viewer.Common.Implementation;

namespace GrapeCity.Viewer.Common.ViewModel
{
	/// <summary>
	/// A view model that represents a report document in "MultiPage" view mode.
	/// </summary>
	public sealed class MultiPageViewModel : ViewTypeViewModel, IDisposable
	{
		/// <summary>
		/// Maximum number of page views each cached map keeps.
		/// </summary>
		private const int CacheCapacity = 40;

		private readonly CachedMap<SequenceCollection, PageView> _pages;
		private readonly CachedMap<SequenceCollection, PageView> _annotationPages; 
		private readonly GrapeCity.Viewer.Common.Model.ReportPaneModel _reportPaneModel;
		private readonly DisposablesCollection _disposables;

		private System.Drawing.Size _maxPageSize;

		/// <summary>
		/// Clears the cache of rendered pages.
		/// </summary>
		public void InvalidateCache()
		{
			// Both the main page cache and the annotation page cache are cleared.
			_pages.ClearCache();
			_annotationPages.ClearCache();
		}

		/// <summary>
		/// Gets all document pages.
		/// </summary>
		/// <value>The collection of all document pages.</value>
		public INotificationCollection<PageView> Pages => _pages;
		/// <summary>
		/// Annotation pages are kept in a separate cache from the document pages.
		/// </summary>
		public INotificationCollection<PageView> AnnotationPages => _annotationPages;

		/// <summary>
		/// Gets the size of the maximum page.
		/// </summary>
		public System.Drawing.Size MaxPageSize
		{
			get { return _maxPageSize; }
			private set { SetProperty(() => MaxPageSize, ref _maxPageSize, value); }
		}

		/// <summary>
		/// Gets the row count.
		/// </summary>
		public int Rows => _reportPaneModel.RowsCount;
		/// <summary>
		/// Gets the column count.
		/// </summary>
		public int Columns => _reportPaneModel.ColumnsCount;
		/// <summary>
		/// Gets the scroll area.
		/// </summary>
		public Rect ScrollArea => _reportPaneModel.ScrollArea;
		/// <summary>
		/// Gets a value indicating whether the model uses galley view mode.
		/// </summary>
		public bool GalleyMode => _viewerModel.Report.GalleyMode;

		/// <summary>
		/// Releases the resources used by the view-model.
		/// </summary>
		public void Dispose()
		{
			// Disposing the collection releases every resource it holds, so the instance should
			// not be used afterwards.
			_disposables.Dispose();
		}
	}
}
