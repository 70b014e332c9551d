using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.Annotations;
using GrapeCity.Viewer.Common.Implementation;

namespace GrapeCity.Viewer.Common.ViewModel
{
    /// <summary> A view model that holds <see cref="AnnotationsPage">pages</see> of all <see cref="AnnotationBook"/>. </summary>
    public sealed class AnnotationBookViewModel : ActiveModel, IItemCollection<AnnotationLayerViewModel>, IDisposable
    {
        private readonly DisposablesCollection _disposables = new DisposablesCollection();

        private readonly AnnotationBook _book;
        private readonly Func<int, AnnotationLayerViewModel> _layerFactory;
        private readonly Dictionary<int, AnnotationLayerViewModel> _cachedViews;
        private bool _subscribed;

        internal AnnotationBookViewModel(AnnotationBook book) : this(book, null) { }

        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="book">Annotation book.</param>
        /// <param name="reportPaneModel">Report pane model (used in multi-pane scenario to highlight noly active pane).</param>
        public AnnotationBookViewModel(AnnotationBook book, ReportPaneModel reportPaneModel)
        {
            // Checked first so a null book fails here rather than later inside the factory or an
            // index lookup.
            if (book == null) throw new ArgumentNullException("book");

            _book = book;

            _cachedViews = new Dictionary<int, AnnotationLayerViewModel>();
            // Views are created on demand; reportPaneModel is captured so each layer knows when
            // its pane is active.
            _layerFactory = pageIndex => new AnnotationLayerViewModel(book, pageIndex, reportPaneModel);

            // On dispose, every cached view is disposed and then the cache is emptied, so a view
            // created later is not disposed by this.
            _disposables.Add(() =>
            {
                _cachedViews.Values.Where(v => v != null).ForEach(v => v.Dispose());
                _cachedViews.Clear();
            });
        }

        /// <summary> Subscribe to range of heterogenous items. </summary>
        public IDisposable ObserveRange(Observable<Range> range, Func<AnnotationLayerViewModel, int, IDisposable> subscribeItem)
        {
            // Only one range subscription at a time, since each page index has one cache slot that
            // the subscriber fills.
            if (_subscribed) throw new InvalidOperationException("View already has a subscriber");
            _subscribed = true;

            var result = new DisposablesCollection();

            result.Add(_book.Pages.ObserveRangeOnStaticCollection(range, (page, i) =>
            {
                var view = _layerFactory(i);
                // Replaces any view the indexer cached for this page, and the old view is not
                // disposed.
                _cachedViews[i] = view;
                var disp = new DisposablesCollection();
                disp.Add(subscribeItem(view, i));
                // When the subscription for a page ends, its view leaves the cache and is
                // disposed.
                disp.Add(() => { if (_cachedViews.Remove(i)) view.Dispose(); });

                return disp;
            }));

            // Added last, so a new subscriber is allowed only after the per-page cleanups have
            // run.
            result.Add(() => _subscribed = false);

            return result;
        }

        /// <summary> Gets a number of annotation pages. </summary>
        public int PageCount
        {
            get { return _book.Pages.Count; }
        }

        /// <summary> Gets a number of annotation pages. </summary>
        public int Count
        {
            get { return _book.Pages.Count; }
        }

        /// <summary> Gets an annotation layer view for specified page index. </summary>
        /// <param name="pageIndex">The specified page index.</param>
        /// <returns>Requested annotation layer (in case when page is not serialized, return empty view <see cref="AnnotationLayerViewModel.EmptyPage"/>.</returns>
        public AnnotationLayerViewModel this[int pageIndex]
        {
            get
            {
                // Valid indexes are 0 to PageCount - 1; anything else throws before the cache is
                // touched.
                if (pageIndex < 0 || pageIndex >= PageCount) throw new ArgumentOutOfRangeException("pageIndex");

                AnnotationLayerViewModel view;
                // A missing view is created once and cached, so repeated reads return the same
                // instance.
                if (!_cachedViews.TryGetValue(pageIndex, out view))
                    _cachedViews[pageIndex] = view = _layerFactory(pageIndex);
                return view;
            }
        }

        [Obsolete("For internal use only")]
        public AnnotationBook Book
        {
            get { return _book; }
        }

        /// <summary> Disposes the object and unsubscribes from all events. </summary>
        public void Dispose()
        {
            _disposables.Dispose();
        }
    }
}
