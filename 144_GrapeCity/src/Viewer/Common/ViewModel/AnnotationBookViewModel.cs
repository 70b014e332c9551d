/*
 * Presents an AnnotationBook page by page as AnnotationLayerViewModel objects. Each layer is
 * created lazily through one factory and kept in a cache keyed by page index. The indexer and
 * ObserveRange both fill that cache. ObserveRange's per-page disposables remove and dispose their
 * own entry, and disposing the book view model disposes whatever is still cached. Only one range
 * observer may be active at a time; a flag tracks it and the returned disposable resets it.
 */
using GrapeCity.Viewer.Common.Implementation;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.Annotations;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace GrapeCity.Viewer.Common.ViewModel
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    [SuppressMessage("StyleCopGrp", "CA1506:AvoidExcessiveClassCoupling", Justification = "<pending>")]
    public sealed class AnnotationBookViewModel : ActiveModel, IItemCollection<AnnotationLayerViewModel>, IDisposable
    {
        private readonly AnnotationBook _book;
        /// <summary>
        /// Maps page index to layer view; the indexer and ObserveRange share it, and Dispose
        /// empties it.
        /// </summary>
        private readonly IDictionary<int, AnnotationLayerViewModel> _cachedViews;
        private readonly Func<int, AnnotationLayerViewModel> _layerFactory;
        private readonly DisposablesCollection _disposables = new DisposablesCollection();
        /// <summary>
        /// True while a subscription returned by ObserveRange is live; it rejects a second
        /// observer.
        /// </summary>
        private bool _subscribed;

        internal AnnotationBookViewModel(AnnotationBook book) : this(book, null)
        {
        }

        public AnnotationBookViewModel(AnnotationBook book, ReportPaneModel reportPaneModel)
        {
            if (book == null)
                throw new ArgumentNullException("book");

            _book = book;
            _cachedViews = new Dictionary<int, AnnotationLayerViewModel>();
            // Captures the book and the optional pane, so every layer built later watches the same
            // pane for activity.
            _layerFactory = pageIndex => new AnnotationLayerViewModel(book, pageIndex, reportPaneModel);
            // Cleanup run on Dispose: it disposes every non-null cached layer and then empties the
            // cache.
            _disposables.Add(() =>
                {
                    _cachedViews.Values
                        .Where(v => v != null)
                        .ForEach(v => v.Dispose());
                    _cachedViews.Clear();
                });
        }

        public IDisposable ObserveRange(Observable<Range> range, Func<AnnotationLayerViewModel, int, IDisposable> subscribeItem)
        {
            if (_subscribed)
                throw new InvalidOperationException("View already has a subscriber");

            _subscribed = true;
            return new DisposablesCollection()
            {
                _book.Pages.ObserveRangeOnStaticCollection(range, (page, i) =>
                    {
                        // A fresh layer is built for each observed page and replaces any cached
                        // entry for the same index.
                        var view = _layerFactory(i);
                        _cachedViews[i] = view;
                        return new DisposablesCollection()
                        {
                            subscribeItem(view, i),
                            () =>
                            {
                                // Remove returns false when the entry is already gone, for example
                                // after Dispose cleared the cache, so the view is not disposed a
                                // second time.
                                if (_cachedViews.Remove(i))
                                    view.Dispose();
                            }
                        };
                    }),
                () => _subscribed = false
            };
        }

        public int PageCount
        {
            get { return _book.Pages.Count; }
        }

        public int Count
        {
            get { return _book.Pages.Count; }
        }

        public AnnotationLayerViewModel this[int pageIndex]
        {
            get
            {
                // Example: with 3 pages, index 3 or -1 throws. Index 1 creates and caches a layer
                // on first access and returns that same instance afterwards.
                if (pageIndex < 0 || pageIndex >= PageCount)
                    throw new ArgumentOutOfRangeException("pageIndex");
                AnnotationLayerViewModel page;
                if (!_cachedViews.TryGetValue(pageIndex, out page))
                {
                    _cachedViews[pageIndex] = page = _layerFactory(pageIndex);
                }
                return page;
            }
        }

        #region Hack

        [Obsolete("For internal use only")]
        public AnnotationBook Book
        {
            get { return _book; }
        }

        #endregion

        /// <summary>
        /// Runs the cleanup registered in the constructor, which disposes the cached layers.
        /// </summary>
        public void Dispose()
        {
            _disposables.Dispose();
        }
    }
}
