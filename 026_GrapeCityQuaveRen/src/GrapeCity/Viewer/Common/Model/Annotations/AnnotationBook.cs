/*
 * Models the annotation layer of a document: a collection of annotation pages plus the current
 * selection, which names one page index and the items chosen on it. Selection changes go through
 * SetProperty so observers are notified, and assigning null stores Selection.Empty. Subclasses
 * decide which annotation kinds can be created and how. The nested null book is an inert instance
 * with no pages that creates nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Viewer.Common.Implementation;

// ReSharper disable CheckNamespace
namespace GrapeCity.Viewer.Common.Model.Annotations
{
    using ItemCollection = IItemCollection<AnnotationsPage>;
    using ItemCollectionExt = ItemCollectionExtensions;

    public abstract class AnnotationBook : ActiveModel, IDisposable
    {
        private ItemCollection _pages;
        private Selection _selection = Selection.Empty;

        protected AnnotationBook(ItemCollection pages)
        {
            if (pages == null)
            {
                throw new ArgumentNullException("pages");
            }
            _pages = pages;
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
            {
                return;
            }

            // After disposal, Pages becomes an empty collection with count 0, so later GetPageSafe
            // calls return the null page instead of reaching the old pages.
            _pages = ItemCollectionExt.FromLambda<AnnotationsPage>(() => 0, i => null);
        }

        public ItemCollection Pages
        {
            get { return _pages; }
        }

        public IDisposable ObserveRange(Observable<Range> range, Func<AnnotationsPage, int, IDisposable> subscribeItem)
        {
            return Pages.ObserveRangeOnStaticCollection(range, subscribeItem);
        }

        public Selection Selection
        {
            get { return _selection; }
            set { SetProperty(() => Selection, ref _selection, value ?? Selection.Empty); }
        }

        /// <summary>
        /// Shared book with zero pages that creates no items and ignores property-change
        /// subscriptions.
        /// </summary>
        public static readonly AnnotationBook NullInstance = new NullAnnotationBook();

        private class NullAnnotationBook : AnnotationBook
        {
            public NullAnnotationBook()
                : base(ItemCollectionExt.FromLambda<AnnotationsPage>(() => 0, i => null))
            {
            }

            public override AnnotationItem Create(AnnotationKind type, Rect bounds)
            {
                return null;
            }

            public override bool CanCreate(AnnotationKind type)
            {
                return false;
            }

            protected override void AddPropertyChanged(System.ComponentModel.PropertyChangedEventHandler value)
            {
            }

            protected override void RemovePropertyChanged(System.ComponentModel.PropertyChangedEventHandler value)
            {
            }
        }

        public AnnotationsPage GetPageSafe(int pageIndex)
        {
            // Out-of-range indices, including negative ones and any index on an empty book, yield
            // AnnotationsPage.NullInstance rather than throwing.
            if (pageIndex < 0 || pageIndex >= Pages.Count)
            {
                return AnnotationsPage.NullInstance;
            }
            return Pages[pageIndex];
        }

        public void ReplaceSelection(int pageIndex, AnnotationItem item)
        {
            ReplaceSelection(pageIndex, new[] { item });
        }

        public void ReplaceSelection(int pageIndex, IEnumerable<AnnotationItem> items)
        {
            // The items are copied into a read-only list, so later changes to the caller's
            // sequence do not alter the selection.
            Selection = new Selection(pageIndex, items.ToList().AsReadOnly());
        }

        public void ClearSelection()
        {
            Selection = Selection.Empty;
        }

        public abstract AnnotationItem Create(AnnotationKind type, Rect bounds);

        public abstract bool CanCreate(AnnotationKind type);
    }
}
