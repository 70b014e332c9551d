/*
 * Works out, for each page, which rectangles the viewer should highlight: the current search hit,
 * the items of the current text selection, and the pane's selection frame. The indexer calls a
 * factory built once in the constructor. That factory reads the document and pane state again on
 * every call, so a page always reflects what is current. Three listeners remember which page last
 * held each kind of highlight and raise collection-change notifications for the old and the new
 * page, so views re-query those pages. Disposing the model drops the listeners.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace GrapeCity.Viewer.Common.Model
{
    /// <summary>
    /// Immutable pair of a rectangle and the reason it is highlighted; a default(HighlightArea) has
    /// AreaType Selection, because that is the first enum member.
    /// </summary>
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
        };

        public readonly Rect Bounds;
        public readonly Type AreaType;
    }

    public class HighlightDocumentViewModel : ActiveModel, INotifyCollectionChanged, IDisposable
    {
        /// <summary>
        /// Listeners are subscribed first; then the three last-page trackers are seeded from the
        /// current document and pane state, which replaces their -1 field defaults.
        /// </summary>
        public HighlightDocumentViewModel(DocumentModel doc, ReportPaneModel pane)
        {
            if (doc == null)
                throw new ArgumentNullException("doc");

            _disposables.Add(doc.Listen(d => d.HighlightSearchResult,
                                        () => UpdateHighlightPage(doc.HighlightSearchResult.PageIndex,
                                                                  ref _lastHighlightPage)));
            _disposables.Add(doc.Listen(d => d.CurrentSelection,
                                        () => UpdateHighlightPage(doc.CurrentSelection.PageIndex, ref _lastSelectionPage)));
            _disposables.Add(pane.Listen(p => p.SelectionFrame,
                                        () => UpdateHighlightPage(pane.SelectionFrame.PageIndex, ref _lastSelectionFramePage)));

            _createHighlightPage = CreateHighlightPageFactory(doc, pane);
            _lastHighlightPage = doc.HighlightSearchResult.PageIndex;
            _lastSelectionPage = doc.CurrentSelection.PageIndex;
            _lastSelectionFramePage = pane.SelectionFrame.PageIndex;
        }

        /// <summary>
        /// Example: lastPage 3 and newPage 5 notify page 3, set lastPage to 5, then notify page 5.
        /// With newPage -1 (the highlight is gone), only page 3 is notified and lastPage stays 3,
        /// so later updates still refresh page 3. With newPage equal to lastPage there is a single
        /// notification.
        /// </summary>
        private void UpdateHighlightPage(int newPage, ref int lastPage)
        {
            if (lastPage >= 0)
            {
                RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(
                                           NotifyCollectionChangedAction.Replace, null, lastPage));
            }

            if (lastPage != newPage && newPage >= 0)
            {
                lastPage = newPage;
                if (lastPage >= 0)
                {
                    RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(
                                               NotifyCollectionChangedAction.Replace, null, lastPage));
                }
            }
        }

        /// <summary>
        /// Each read builds a new HighlightPage from current state; nothing is cached.
        /// </summary>
        public HighlightPage this[int pageIndex]
        {
            get { return _createHighlightPage(pageIndex); }
        }

        private static Func<int, HighlightPage> CreateHighlightPageFactory(DocumentModel document, ReportPaneModel pane)
        {
            // Documents that are not IPageDocument get a factory that always returns the shared
            // empty page.
            var pageDocument = document as IPageDocument;
            if (pageDocument == null)
                return i => HighlightPage.Empty;

            return pageIndex =>
                {
                    // An index that is negative or at or beyond PageCount gets the empty page
                    // instead of a GetPage call.
                    if (pageIndex < 0 || pageIndex >= document.PageCount)
                        return HighlightPage.Empty;

                    var page = pageDocument.GetPage(pageIndex);

                    // The Concat chain is lazy and is evaluated by HighlightPage's constructor, so
                    // item bounds are looked up while the page is built. Areas come out in this
                    // order: search hit, then selection items, then frame.
                    IEnumerable<HighlightArea> highlightAreas = new HighlightArea[0];

                    var search_res = document.HighlightSearchResult;
                    if (search_res.IsValid && search_res.PageIndex == pageIndex)
                    {
                        highlightAreas = highlightAreas.Concat(new[]
                        {
                            new HighlightArea(search_res.ItemArea, HighlightArea.Type.Search)
                        });
                    }

                    var selection = document.CurrentSelection;
                    if (!selection.IsEmpty && selection.PageIndex == pageIndex)
                    {
                        // Each selected item is turned into its bounds on this page by looking it
                        // up by its ItemIndex.
                        highlightAreas = highlightAreas.Concat(
                            selection.Items.Select(pageItem => new HighlightArea(
                                                       page.GetItem(pageItem.ItemIndex).Bounds,
                                                       HighlightArea.Type.Selection)));
                    }

                    var frame = pane.SelectionFrame;
                    if (!frame.IsEmpty && frame.PageIndex == pageIndex)
                    {
                        highlightAreas = highlightAreas.Concat(new[]
                        {
                            new HighlightArea(frame.Bounds, HighlightArea.Type.SelectionFrame)
                        });
                    }

                    return new HighlightPage(highlightAreas);
                };
        }

        private void RaiseCollectionChanged(NotifyCollectionChangedEventArgs args)
        {
            // The delegate is copied to a local before the null check, so a subscriber leaving
            // between the check and the call cannot cause a null invocation.
            var handler = CollectionChanged;

            if (handler != null) handler(this, args);
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        private readonly Func<int, HighlightPage> _createHighlightPage;
        private readonly DisposablesCollection _disposables = new DisposablesCollection();

        /// <summary>
        /// A value of -1 means no page is recorded; UpdateHighlightPage sends no notification for
        /// the old page while the value is negative.
        /// </summary>
        private int _lastHighlightPage = -1;
        private int _lastSelectionPage = -1;
        private int _lastSelectionFramePage = -1;

        #region IDisposable

        private bool _isDisposed;

        public void Dispose()
        {
            // Later calls do nothing once the listeners have been disposed.
            if (_isDisposed) return;
            _disposables.Dispose();
            _isDisposed = true;
        }
        #endregion
    }

    public class HighlightPage
    {
        internal HighlightPage(IEnumerable<HighlightArea> areas)
        {
            if (areas == null)
                throw new ArgumentNullException("areas");

            // The areas are copied into a read-only list, so later changes to the source sequence
            // are not seen and a lazy sequence is evaluated only once, here.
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

        private readonly IList<HighlightArea> _areas;
        /// <summary>
        /// Shared instance with no areas, whose IsEmpty is true.
        /// </summary>
        public static readonly HighlightPage Empty = new HighlightPage(new HighlightArea[0]);
    }
}
