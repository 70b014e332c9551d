/*
 * Builds the view model for one annotation page. It holds an item view model per annotation and a
 * selection adorner per selected item, and the adorners appear only when the selection is on this
 * page and the owning pane is active. Outside a design tool it rebuilds adorners when the
 * selection or the pane's activity changes, and rebuilds items when the collection changes,
 * disposing the objects it replaces. HitTest checks adorners before items, so a selected
 * annotation's handles take precedence.
 */
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.Annotations;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Viewer.Common.ViewModel
{
    public sealed class AnnotationLayerViewModel : ActiveModel, IDisposable
    {
        private readonly AnnotationsPage _page;
        private readonly DisposablesCollection _disposables = new DisposablesCollection();

        private IList<BorderedAdornerViewModel> _adorners;
        private IList<AnnotationItemViewModel> _items;

        /// <summary>
        /// Shared placeholder with empty lists and the null page; it registers no listeners.
        /// </summary>
        public static readonly AnnotationLayerViewModel EmptyPage = new AnnotationLayerViewModel();

        private AnnotationLayerViewModel()
        {
            _adorners = new BorderedAdornerViewModel[0];
            _items = new AnnotationItemViewModel[0];
            _page = AnnotationsPage.NullInstance;
        }

        internal AnnotationLayerViewModel(AnnotationBook book, int pageIndex) : this(book, pageIndex, null)
        {
        }

        internal AnnotationLayerViewModel(AnnotationBook book, int pageIndex, ReportPaneModel reportPaneModel)
        {
            _page = book.Pages[pageIndex];
            // A missing pane counts as active, so the adorners then depend only on the selection.
            Func<bool> isViewActive = () => reportPaneModel == null || reportPaneModel.IsActive;

            if (DesignModeDetector.NotInDesignTool)
            {
                _disposables.Add(
                    book.Listen(b => b.Selection, () => CreateAdorners(book, pageIndex, isViewActive())),
                    _page.ListenCollection(p => p.Items, args =>
                    {
                        // The old item view models are disposed only after the replacement list
                        // has been assigned to Items.
                        var oldItems = _items;
                        Items = _page.Items.Select(item => new AnnotationItemViewModel(item)).ToList().AsReadOnly();
                        foreach (var oldItem in oldItems) oldItem.Dispose();
                    }));
                if (reportPaneModel != null)
                    _disposables.Add(reportPaneModel.Listen(p => p.IsActive,
                        () => CreateAdorners(book, pageIndex, reportPaneModel.IsActive)));
            }

            // Runs after the listeners are added. On this first call Adorners is still null, and
            // CreateAdorners handles that case.
            CreateAdorners(book, pageIndex, isViewActive());
            _items = _page.Items.Select(item => new AnnotationItemViewModel(item)).ToList().AsReadOnly();
        }

        private void CreateAdorners(AnnotationBook book, int pageIndex, bool isPaneActive)
        {
            // Existing adorners are disposed first, because each one holds listeners on its
            // annotation.
            if (Adorners != null)
                Adorners.ForEach(a => a.Dispose());
            if (book.Selection.IsEmpty || book.Selection.PageIndex != pageIndex || !isPaneActive)
            {
                // An empty list is assigned only when the current list is null or non-empty, so an
                // already empty list is not replaced needlessly.
                if (Adorners == null || Adorners.Count != 0)
                    Adorners = new BorderedAdornerViewModel[0];
                return;
            }

            Adorners = book.Selection.Items
                .Select(item => new BorderedAdornerViewModel(item))
                .ToList()
                .AsReadOnly();
        }

        public IList<BorderedAdornerViewModel> Adorners
        {
            get { return _adorners; }
            private set { SetProperty(() => Adorners, ref _adorners, value); }
        }

        public IList<AnnotationItemViewModel> Items
        {
            get { return _items; }
            private set { SetProperty(() => Items, ref _items, value); }
        }

        public sealed class HitTestInfo
        {
            public AnnotationItem Item { get; internal set; }
            public AdornerHandleType Handle { get; internal set; }

            /// <summary>
            /// Empty means Handle is None; Item stays null.
            /// </summary>
            public static HitTestInfo CreateEmpty()
            {
                return new HitTestInfo
                {
                    Handle = AdornerHandleType.None,
                };
            }

            public bool IsEmpty
            {
                get { return Handle == AdornerHandleType.None; }
            }
        }

        //HitTest will return selected item (if any), even if underlying item resides right over selected one.
        public HitTestInfo HitTest(double x, double y)
        {
            // Adorner handles are tested first. For example, a point inside a selected item's move
            // area returns that item even if another item lies over it.
            foreach (var adorner in _adorners)
            {
                var handle = adorner.HitTest(x, y);
                if (handle != AdornerHandleType.None)
                {
                    return new HitTestInfo {Item = adorner.HostItem, Handle = handle};
                }
            }

            // Otherwise the first page item in collection order whose bounds contain the point is
            // returned with Move. If nothing is hit, Handle is None.
            foreach (var item in _page.Items)
            {
                if (item.Bounds.Contains(x, y))
                {
                    return new HitTestInfo {Item = item, Handle = AdornerHandleType.Move};
                }
            }

            return new HitTestInfo {Handle = AdornerHandleType.None};
        }

        #region IDisposable implementation

        /// <summary>
        /// Disposes the page, selection and pane subscriptions, then the current item view models.
        /// </summary>
        public void Dispose()
        {
            _disposables.Dispose();
            foreach (var item in _items) item.Dispose();
        }

        #endregion IDisposable implementation
    }
}
