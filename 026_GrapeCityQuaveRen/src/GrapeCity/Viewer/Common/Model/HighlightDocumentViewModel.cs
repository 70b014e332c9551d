/*
 * Exposes, page by page, the highlight areas for the current search hit, the selected items and
 * the pane's selection frame. It raises Replace collection-change events for pages whose
 * highlights must be redrawn. The constructor listens to three properties, each with its own
 * last-page tracker, and keeps the subscriptions so Dispose can release them. The indexer builds a
 * fresh HighlightPage on every call from the current state of the document and pane; nothing is
 * cached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace GrapeCity.Viewer.Common.Model
{
	public class HighlightDocumentViewModel : ActiveModel, INotifyCollectionChanged, IDisposable
	{
		private readonly Func<int, HighlightPage> _createHighlightPage;
		private bool _isDisposed;
		private readonly DisposablesCollection _disposables = new DisposablesCollection();
		/// <summary>
		/// -1 means no page has been highlighted yet for that source.
		/// </summary>
		private int _lastHighlightPage = -1, _lastSelectionPage = -1, _lastSelectionFramePage = -1;

		public HighlightDocumentViewModel(DocumentModel doc, ReportPaneModel pane)
		{
			if (doc == null)
			{
				throw new ArgumentNullException("doc");
			}
			_disposables.Add(doc.Listen(d => d.HighlightSearchResult, () => UpdateHighlightPage(doc.HighlightSearchResult.PageIndex, ref _lastHighlightPage)));
			_disposables.Add(doc.Listen(d => d.CurrentSelection, () => UpdateHighlightPage(doc.CurrentSelection.PageIndex, ref _lastSelectionPage)));
			_disposables.Add(pane.Listen(d => d.SelectionFrame, () => UpdateHighlightPage(pane.SelectionFrame.PageIndex, ref _lastSelectionFramePage)));
			_createHighlightPage = CreateHighlightPageFactory(doc, pane);

			// Seeds each tracker with the current page, so the first change also repaints the page
			// that was highlighted at construction.
			_lastHighlightPage = doc.HighlightSearchResult.PageIndex;
			_lastSelectionPage = doc.CurrentSelection.PageIndex;
			_lastSelectionFramePage = pane.SelectionFrame.PageIndex;
		}

		/// <summary>
		/// Always re-announces the previous page, then moves the tracker only to a new non-negative
		/// page. For example, last 3 and new 5 announce page 3 and then page 5. Last 3 and new -1
		/// announce page 3 and keep 3, so page 3 is announced again on the next change.
		/// </summary>
		private void UpdateHighlightPage(int newPage, ref int lastPage)
		{
			if (lastPage >= 0)
			{
				RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, null, lastPage));
			}
			if (lastPage != newPage && newPage >= 0)
			{
				lastPage = newPage;
				if (lastPage >= 0)
				{
					RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, null, lastPage));
				}
			}
		}

		public HighlightPage this[int pageIndex]
		{
			get { return _createHighlightPage(pageIndex); }
		}

		private static Func<int, HighlightPage> CreateHighlightPageFactory(DocumentModel document, ReportPaneModel pane)
		{
			var pageDocument = document as IPageDocument;
			if (pageDocument == null)
			{
				// A document without page access never shows highlights.
				return i => HighlightPage.Empty;
			}
			return pageIndex =>
			{
				// When PageCount is null the comparison is false, so every page gets Empty.
				if (pageIndex < 0 || !(pageIndex < document.PageCount))
				{
					return HighlightPage.Empty;
				}
				var page = pageDocument.GetPage(pageIndex);

				// Areas are added in a fixed order: the search hit, then the selected items, then
				// the selection frame.
				IEnumerable<HighlightArea> areas = new HighlightArea[0];

				SearchResult r = document.HighlightSearchResult;
				if (r.IsValid && r.PageIndex == pageIndex)
				{
					areas = areas.Concat(new[] { new HighlightArea(r.ItemArea, HighlightArea.Type.Search) });
				}

				DocumentSelection s = document.CurrentSelection;
				if (!s.IsEmpty && s.PageIndex == pageIndex)
				{
					// Selection bounds are looked up again on the page by ItemIndex. This lazy
					// query runs when HighlightPage copies the areas.
					areas = areas.Concat(s.Items.Select(pageItem => new HighlightArea(page.GetItem(pageItem.ItemIndex).Bounds, HighlightArea.Type.Selection)));
				}

				Frame f = pane.SelectionFrame;
				if (!f.IsEmpty && f.PageIndex == pageIndex)
				{
					areas = areas.Concat(new[] { new HighlightArea(f.Bounds, HighlightArea.Type.SelectionFrame) });
				}

				return new HighlightPage(areas);
			};
		}

		public event NotifyCollectionChangedEventHandler CollectionChanged;

		private void RaiseCollectionChanged(NotifyCollectionChangedEventArgs args)
		{
			var h = CollectionChanged;
			if (h != null)
			{
				h(this, args);
			}
		}

		public void Dispose()
		{
			// Repeated calls do nothing once the subscriptions are released.
			if (_isDisposed)
			{
				return;
			}
			_disposables.Dispose();
			_isDisposed = true;
		}
	}

	public class HighlightPage
	{
		public static readonly HighlightPage Empty = new HighlightPage(new HighlightArea[0]);
		private readonly IList<HighlightArea> _areas;

		internal HighlightPage(IEnumerable<HighlightArea> areas)
		{
			if (areas == null)
			{
				throw new ArgumentNullException("areas");
			}
			// A snapshot is taken, so the page does not change when the document state moves on.
			// Null areas throw.
			_areas = areas.ToList().AsReadOnly();
		}

		public bool IsEmpty
		{
			get { return _areas.Count == 0; }
		}

		public IEnumerable<HighlightArea> Areas
		{
			get { return _areas; }
		}
	}

	public struct HighlightArea
	{
		internal HighlightArea(Rect bounds, Type areaType)
		{
			Bounds = bounds;
			AreaType = areaType;
		}

		public enum Type
		{
			Selection,
			Search,
			SelectionFrame

		}

		public readonly Rect Bounds;
		public readonly Type AreaType;
	}
}
