/*
 * Presents an annotation book as an indexed collection of per-page layer view models. Each layer
 * is built by a factory that captures the book and the optional report pane. Built layers are
 * cached by page index: the indexer fills the cache on demand, and ObserveRange fills it for each
 * page its range callback reports and removes and disposes that layer when the page's handle is
 * disposed. Only one ObserveRange subscription may be live at a time. Disposing the view model
 * disposes every cached layer and clears the cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Viewer.Common.Implementation;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.Annotations;
using Range = GrapeCity.Viewer.Common.Model.Range;

namespace GrapeCity.Viewer.Common.ViewModel
{
	public sealed class AnnotationBookViewModel : ActiveModel, IItemCollection<AnnotationLayerViewModel>, IDisposable
	{
		private readonly AnnotationBook _book;
		private readonly Func<int,AnnotationLayerViewModel> _layerFactory;

		private readonly DisposablesCollection _disposables = new DisposablesCollection();

		/// <summary>
		/// Maps a page index to its layer view and is written by both the indexer and ObserveRange.
		/// </summary>
		private readonly Dictionary<int, AnnotationLayerViewModel> _cachedViews;

		/// <summary>
		/// True while an ObserveRange subscription is live; the returned disposable resets it.
		/// </summary>
		private bool _subscribed;

		internal AnnotationBookViewModel(AnnotationBook book)
			: this(book, null) { }


		public AnnotationBookViewModel(AnnotationBook book, ReportPaneModel? reportPaneModel)
		{
			if (book == null)
			{
				throw new ArgumentNullException("book");
			}

			_book = book;
			_cachedViews = new Dictionary<int, AnnotationLayerViewModel>();
			_layerFactory = pageIndex => new AnnotationLayerViewModel(book, pageIndex, reportPaneModel);
			_disposables.Add(() =>
			{
				_cachedViews.Values.Where(v => v != null).ForEach(v => v.Dispose());
				_cachedViews.Clear();
			});
		}

		public IDisposable ObserveRange(
			Observable<Range> range,
			Func<AnnotationLayerViewModel,int,IDisposable> subscribeItem)
		{
			// A second call before the first result is disposed throws.
			if (_subscribed)
			{
				throw new InvalidOperationException("View already has a subscriber");
			}
			_subscribed = true;

			var disposables = new DisposablesCollection();

			disposables.Add(_book.Pages.ObserveRangeOnStaticCollection(range, (page, i) =>
			{
				var view = _layerFactory(i);
				_cachedViews[i] = view;
				var disposable = new DisposablesCollection();
				disposable.Add(subscribeItem(view, i));
				// Disposing the per-page handle first disposes the item subscription, then drops
				// the page from the cache and disposes its view.
				disposable.Add(() =>
				{
					_cachedViews.Remove(i);
					view.Dispose();
				});
				return disposable;
			}));
			disposables.Add(() => _subscribed = false);
			return disposables;
		}

		public int PageCount => _book.Pages.Count;

		public int Count => _book.Pages.Count;

		public AnnotationLayerViewModel this[int pageIndex]
		{
			get
			{
				// Valid indices run from 0 to Count-1, so with 3 pages, index 3 throws.
				if (pageIndex < 0 || pageIndex >= PageCount)
				{
					throw new ArgumentOutOfRangeException("pageIndex");
				}

				if (!_cachedViews.TryGetValue(pageIndex, out var result))
				{
					_cachedViews[pageIndex] = result = _layerFactory(pageIndex);
				}

				return result;
			}
		}

		[Obsolete("For internal use only")]
		public AnnotationBook Book => _book;

		public void Dispose()
		{
			_disposables.Dispose();
		}
	}
}
