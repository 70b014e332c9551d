/*
 * Builds the view model for one page's annotations: a read-only list of item view models, a list
 * of selection adorners, and hit testing over both. Outside a design tool it listens to the book's
 * selection, the page's item collection and, when a pane is given, the pane's IsActive flag, and
 * it rebuilds the adorners or items when these change. Adorners exist only when the selection is
 * non-empty, lies on this page and the pane is active; no pane counts as active. EmptyPage is a
 * shared instance over the null page with no items or adorners.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Viewer.Common.Internal;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.Annotations;

namespace GrapeCity.Viewer.Common.ViewModel
{
	public sealed class AnnotationLayerViewModel : ActiveModel, IDisposable
	{
		public static readonly AnnotationLayerViewModel EmptyPage = new AnnotationLayerViewModel();

		private readonly AnnotationsPage _page;

		private IList<BorderedAdornerViewModel> _adorners;
		private IList<AnnotationItemViewModel> _items;

		private readonly DisposablesCollection _disposables = new DisposablesCollection();

		private AnnotationLayerViewModel()
		{
			_adorners = new BorderedAdornerViewModel[0];
			_items = new AnnotationItemViewModel[0];
			_page = AnnotationsPage.NullInstance;
		}

		internal AnnotationLayerViewModel(AnnotationBook book, int pageIndex)
			: this(book, pageIndex, null) { }


		internal AnnotationLayerViewModel(AnnotationBook book, int pageIndex, ReportPaneModel? reportPaneModel)
		{
			_page = book.Pages[pageIndex];

			bool isViewActive()
				=> reportPaneModel == null || reportPaneModel.IsActive;

			if (DesignHelper.NotInDesignTool)
			{
				_disposables.Add(
					book.Listen(
						b => b.Selection,
						() => CreateAdorners(book, pageIndex, isViewActive()))
					, _page.ListenCollection(
							p => p.Items,
							args =>
							{
								// The old list is captured so its views are disposed only after
								// the new list has been published.
								var oldItems = _items;
								Items = _page.Items.Select(item => new AnnotationItemViewModel(item)).ToList().AsReadOnly();
								foreach (var oldItem in oldItems) oldItem.Dispose();
							})
				);
				if (reportPaneModel != null)
				{
					_disposables.Add(reportPaneModel.Listen(p => p.IsActive,
						() => CreateAdorners(book, pageIndex, reportPaneModel.IsActive)));
				}
			}
			CreateAdorners(book, pageIndex, isViewActive());
			_items = _page.Items.Select(item => new AnnotationItemViewModel(item)).ToList().AsReadOnly();
		}

		private void CreateAdorners(AnnotationBook book, int pageIndex, bool isPaneActive)
		{
			// On the first call Adorners is still null, so nothing is disposed.
			if (Adorners is { } adorners)
			{
				adorners.ForEach(a => a.Dispose());
			}
			// The loop body runs at most once and acts as an if with an early return.
			while (!book.Selection.IsEmpty)
			{
				if (book.Selection.PageIndex == pageIndex && isPaneActive)
				{
					Adorners = book.Selection.Items.Select(item => new BorderedAdornerViewModel(item)).ToList().AsReadOnly();
					return;
				}

				break;
			}
			// An adorner list that is already empty is left in place rather than replaced.
			if (Adorners != null && Adorners.Count == 0)
			{
				return;
			}
			Adorners = new BorderedAdornerViewModel[0];
		}

		public IList<BorderedAdornerViewModel> Adorners
		{
			get => _adorners;
			private set => SetProperty(() => Adorners, ref _adorners, value);
		}

		public IList<AnnotationItemViewModel> Items
		{
			get => _items;
			private set => SetProperty(() => Items, ref _items, value);
		}

		public HitTestInfo HitTest(
			double x,
			double y)
		{
			// Adorner handles are tested before item bounds, so a handle lying over an item wins.
			// Items are then checked in page order, and the first item that contains the point
			// gets Move.
			foreach (var a in _adorners)
			{
				var handle = a.HitTest(x, y);
				if (handle != AdornerHandleType.None)
				{
					return new HitTestInfo { Item = a.HostItem, Handle = handle };
				}
			}
			foreach (var item in _page.Items)
			{
				if (item.Bounds.Contains(x, y))
				{
					return new HitTestInfo { Item = item, Handle = AdornerHandleType.Move};
				}
			}
			// On a miss, Item is null and IsEmpty is true.
			return new HitTestInfo {  Handle = AdornerHandleType.None};
		}

		public sealed class HitTestInfo
		{
			public static HitTestInfo CreateEmpty()
			{
				return new HitTestInfo { Handle = AdornerHandleType.None };
			}

			public bool IsEmpty => Handle == AdornerHandleType.None;

			public AnnotationItem? Item { get; internal set; }

			public AdornerHandleType Handle { get; internal set; }
		}

		public void Dispose()
		{
			_disposables.Dispose();
			foreach (var item in _items) item.Dispose();
		}
	}
}
