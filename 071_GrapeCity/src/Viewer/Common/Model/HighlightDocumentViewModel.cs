/*
 * Tracks which pages carry highlights (the search hit, the current selection and the pane's
 * selection frame) and reports page-level changes to collection listeners. The constructor
 * subscribes to the three sources; each change goes through UpdateHighlightPage, which remembers
 * the last page per source and raises change notifications for the old and new pages. Consumers
 * then read the indexer, which rebuilds that page's highlight areas on demand from the current
 * document and pane state. Dispose drops the subscriptions.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Collections.Specialized;
using System.Threading;

namespace GrapeCity.Viewer.Common.Model
{
    /// <summary>
    /// The Document highlights view model.
    /// </summary>
    public class HighlightDocumentViewModel : ActiveModel, INotifyCollectionChanged, IDisposable
    {
        /// <summary>
        /// Built once in the constructor and consulted by every indexer read.
        /// </summary>
        private readonly Func<int, HighlightPage> _createHighlightPage;
        private readonly DisposablesCollection _disposables = new DisposablesCollection();
        /// <summary>
        /// Last page index per highlight source; -1 means no page has been recorded yet, so no
        /// notification is raised for it.
        /// </summary>
        private int _lastHighlightPage = -1;
        private int _lastSelectionPage = -1;
        private int _lastSelectionFramePage = -1;
        private NotifyCollectionChangedEventHandler _collectionChanged;
        private bool _isDisposed;

        public HighlightDocumentViewModel(DocumentModel doc, ReportPaneModel pane)
        {
            if (doc == null)
            {
                throw new ArgumentNullException("doc");
            }

            // Each source passes a ref to its own last-page field, so the three sources are
            // tracked independently.
            _disposables.Add(doc.Listen(d => d.HighlightSearchResult, () => UpdateHighlightPage(doc.HighlightSearchResult.PageIndex, ref _lastHighlightPage)));
            _disposables.Add(doc.Listen(d => d.CurrentSelection, () => UpdateHighlightPage(doc.CurrentSelection.PageIndex, ref _lastSelectionPage)));
            _disposables.Add(pane.Listen(d => d.SelectionFrame, () => UpdateHighlightPage(pane.SelectionFrame.PageIndex, ref _lastSelectionFramePage)));

            _createHighlightPage = CreateHighlightPageFactory(doc, pane);

            // Seeds the last pages from the current state without raising notifications.
            _lastHighlightPage = doc.HighlightSearchResult.PageIndex;
            _lastSelectionPage = doc.CurrentSelection.PageIndex;
            _lastSelectionFramePage = pane.SelectionFrame.PageIndex;
        }

        /// <summary>
        /// Example: lastPage 2, newPage 5 notifies page 2, then page 5, and stores 5. With equal
        /// pages only one notification is raised. A negative newPage notifies only the old page and
        /// leaves lastPage unchanged.
        /// </summary>
        private void UpdateHighlightPage(int newPage, ref int lastPage)
        {
            // The old page is notified even when the page does not change, so listeners redraw
            // after the highlight moves within a page.
            if (lastPage >= 0)
            {
                RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, null, lastPage));
            }
            if (lastPage == newPage)
            {
                return;
            }
            if (newPage < 0)
            {
                return;
            }
            lastPage = newPage;
            if (lastPage < 0)
            {
                return;
            }
            RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, null, lastPage));
        }

        /// <summary>
        /// No result is cached: each read builds a new HighlightPage from the state at that moment.
        /// </summary>
        public HighlightPage this[int pageIndex]
        {
            get
            {
                return _createHighlightPage.Invoke(pageIndex);
            }
        }

        private static Func<int, HighlightPage> CreateHighlightPageFactory(DocumentModel document, ReportPaneModel pane)
        {
            // Documents without page access never produce highlights, whatever the index.
            if (!(document is IPageDocument pageDocument))
            {
                return delegate { return HighlightPage.Empty; };
            }

            return delegate (int pageIndex)
            {
                // Out-of-range indexes yield the empty page instead of reaching GetPage.
                if (pageIndex < 0 || pageIndex >= document.PageCount)
                {
                    return HighlightPage.Empty;
                }
                var page = pageDocument.GetPage(pageIndex);
                // Areas are appended in a fixed order: search hit, then selected items, then
                // selection frame.
                IEnumerable<HighlightArea> highlightAreas = new HighlightArea[] { };

                var searchResult = document.HighlightSearchResult;
                if (searchResult.IsValid && searchResult.PageIndex == pageIndex)
                {
                    highlightAreas = highlightAreas.Concat(new[] { new HighlightArea(searchResult.ItemArea, HighlightArea.Type.Search) });
                }

                var currentSelection = document.CurrentSelection;
                if (!currentSelection.IsEmpty && currentSelection.PageIndex == pageIndex)
                {
                    // Selected items are mapped to their item bounds on this page; Select defers
                    // the GetItem lookups until the sequence is enumerated.
                    highlightAreas = highlightAreas.Concat(currentSelection.Items.Select(pageItem => new HighlightArea(page.GetItem(pageItem.ItemIndex).Bounds, HighlightArea.Type.Selection)));
                }

                var selectionFrame = pane.SelectionFrame;
                if (!selectionFrame.IsEmpty && selectionFrame.PageIndex == pageIndex)
                {
                    highlightAreas = highlightAreas.Concat(new[] { new HighlightArea(selectionFrame.Bounds, HighlightArea.Type.SelectionFrame) });
                }

                return new HighlightPage(highlightAreas);
            };
        }

        private void RaiseCollectionChanged(NotifyCollectionChangedEventArgs args)
        {
            _collectionChanged?.Invoke(this, args);
        }

        /// <summary>
        /// Lock-free subscription: if another thread replaced the handler between the read and the
        /// CompareExchange, the loop retries with the fresh value so no handler is lost.
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged
        {
            add
            {
                NotifyCollectionChangedEventHandler prevHandler, newHandler;
                do
                {
                    prevHandler = _collectionChanged;
                    newHandler = (NotifyCollectionChangedEventHandler)Delegate.Combine(prevHandler, value);
                }
                while (prevHandler != Interlocked.CompareExchange(ref _collectionChanged, newHandler, prevHandler));
            }
            remove
            {
                NotifyCollectionChangedEventHandler prevHandler, newHandler;
                do
                {
                    prevHandler = _collectionChanged;
                    newHandler = (NotifyCollectionChangedEventHandler)Delegate.Remove(prevHandler, value);
                }
                while (prevHandler != Interlocked.CompareExchange(ref _collectionChanged, newHandler, prevHandler));
            }
        }

        public void Dispose()
        {
            // Repeated calls return here, so the subscriptions are disposed at most once.
            if (_isDisposed)
            {
                return;
            }

            _disposables.Dispose();

            _isDisposed = true;
        }
    }
}
