/*
 * Builds the view model for one page's annotation layer: read-only lists of item view models for
 * the page's annotations, and of selection adorners that exist only when the book's selection is
 * on this page and the pane is active. Outside a design tool it listens to the book's Selection,
 * the page's Items and, when a pane is given, the pane's IsActive, and rebuilds Adorners or Items
 * on each change. Replaced adorners and item view models are disposed. HitTest checks adorner
 * handles before item bodies. Dispose drops the subscriptions and then disposes the current items.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.Annotations;

namespace GrapeCity.Viewer.Common.ViewModel
{
	public sealed class AnnotationLayerViewModel : ActiveModel, IDisposable
	{
		private readonly AnnotationsPage _page;
		/// <summary>
		/// Shared instance with empty Adorners and Items lists, no subscriptions and
		/// AnnotationsPage.NullInstance as its page.
		/// </summary>
		public static readonly AnnotationLayerViewModel EmptyPage = new AnnotationLayerViewModel();

		private readonly DisposablesCollection _disposables = new DisposablesCollection();

		private AnnotationLayerViewModel()
		{
			_adorners = new BorderedAdornerViewModel[] { };
			_items = new AnnotationItemViewModel[] { };
			_page = AnnotationsPage.NullInstance;
		}

		internal AnnotationLayerViewModel(AnnotationBook book, int pageIndex)
			: this(book, pageIndex, null)
		{
		}

		internal AnnotationLayerViewModel(AnnotationBook book, int pageIndex, ReportPaneModel reportPaneModel)
		{
			_page = book.Pages[pageIndex];
			// A missing pane counts as always active, so the two-argument constructor shows
			// adorners whenever the selection is on this page.
			Func<bool> isViewActive = () => reportPaneModel == null || reportPaneModel.IsActive;
			if (DesignModeProperties.NotInDesignTool)
			{
				_disposables.Add(new IDisposable[]
								 {
									 book.Listen(b => b.Selection,
												 () => CreateAdorners(book, pageIndex, isViewActive())),
									 _page.ListenCollection(p => p.Items, (NotifyCollectionChangedEventArgs args) =>
									 {
										 // The old list is captured so its view models are
										 // disposed only after the new list is in place.
										 var oldItems = _items;
										 Items = (from item in _page.Items
										 select new AnnotationItemViewModel(item)).ToList().AsReadOnly();
										 foreach (var oldItem in oldItems) oldItem.Dispose();
									 })
								 });
				if (reportPaneModel != null)
				{
					_disposables.Add(reportPaneModel.Listen(p => p.IsActive, () => CreateAdorners(book, pageIndex, reportPaneModel.IsActive)));
				}
			}
			// Adorners is still null here, which is why CreateAdorners checks for null before
			// disposing.
			CreateAdorners(book, pageIndex, isViewActive());
			_items = (from item in _page.Items
			select new AnnotationItemViewModel(item)).ToList().AsReadOnly();
		}

		private void CreateAdorners(AnnotationBook book, int pageIndex, bool isPaneActive)
		{
			if (Adorners != null)
			{
				foreach (var adorner in Adorners)
				{
					adorner.Dispose();
				}
			}

			// An empty selection, a selection on another page or an inactive pane yields no
			// adorners; an existing empty list is kept rather than replaced.
			if (book.Selection.IsEmpty || book.Selection.PageIndex != pageIndex || !isPaneActive)
			{
				if (Adorners == null || Adorners.Count != 0)
				{
					Adorners = new BorderedAdornerViewModel[] { };
				}
			}
			else
			{
				// One adorner per selected item, so a multi-item selection gets one bordered frame
				// each.
				Adorners = (from item in book.Selection.Items
				select new BorderedAdornerViewModel(item)).ToList().AsReadOnly();
			}
		}

		private IList<BorderedAdornerViewModel> _adorners;

		public IList<BorderedAdornerViewModel> Adorners
		{
			get => _adorners;
			private set => SetProperty(() => Adorners, ref _adorners, value);
		}

		private IList<AnnotationItemViewModel> _items;

		public IList<AnnotationItemViewModel> Items
		{
			get => _items;
			private set => SetProperty(() => Items, ref _items, value);
		}

		public sealed class HitTestInfo
		{
			public static HitTestInfo CreateEmpty()
			{
				return new HitTestInfo
				{
					Handle = AdornerHandleType.None
				};
			}

			public bool IsEmpty => Handle == AdornerHandleType.None;

			public AnnotationItem Item { get; internal set; }
			public AdornerHandleType Handle { get; internal set; }
		}


		/// <summary>
		/// Adorner handles win over item bodies: the first adorner whose handle contains the point
		/// is returned, otherwise the first page item in order whose Bounds contains it, mapped to
		/// Move. A miss gives Handle None with a null Item, the same state as CreateEmpty.
		/// </summary>
		public HitTestInfo HitTest(double x, double y)
		{
			foreach (var adorner in _adorners)
			{
				var handleType = adorner.HitTest(x, y);
				if (handleType != AdornerHandleType.None)
					return new HitTestInfo { Item = adorner.HostItem, Handle = handleType };
			}
			foreach (var item in _page.Items)
			{
				if (item.Bounds.Contains(x, y))
					return new HitTestInfo { Item = item, Handle = AdornerHandleType.Move };
			}
			return new HitTestInfo { Handle = AdornerHandleType.None };
		}

		/// <summary>
		/// Subscriptions go first so the Items listener cannot rebuild items while they are being
		/// disposed.
		/// </summary>
		public void Dispose()
		{
			_disposables.Dispose();
			foreach (var item in _items) item.Dispose();
		}
	}
}
