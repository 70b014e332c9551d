/*
 * Exposes the annotations on a section document's pages as the viewer's annotation book. Pages are
 * built lazily by a caching factory keyed by page index. The page count is read live from the
 * document. Each page wraps its native annotations in AnnotationItemWrapper objects and keeps two
 * lists in step both ways. Native add, remove and clear events update the observable items, and
 * edits to the items add, remove or clear native annotations. Wrappers forward native property
 * changes as viewer notifications. Disposal unhooks every subscription, from the factory down
 * through the pages and wrappers.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Document.Section.Annotations;
using GrapeCity.Viewer.Common.Implementation;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.Annotations;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
    sealed class PagedAnnotationBook : GrapeCity.Viewer.Common.Model.Annotations.AnnotationBook
    {
        /// <summary>
        /// The same factory instance feeds the base page collection and is kept here only so
        /// Dispose can release it.
        /// </summary>
        private readonly CachingFactory<int, AnnotationsPage> _pagesFactory;

        public PagedAnnotationBook(RdfDocumentModel document) :
            this(CreateFactory(document), document)
        { }

        /// <summary>
        /// Chained constructor so one factory can be passed to the base call and also stored, which
        /// a base call alone cannot do with a local.
        /// </summary>
        private PagedAnnotationBook(CachingFactory<int, AnnotationsPage> pagesFactory, RdfDocumentModel document) :
            base(CreatePagesCollection(pagesFactory, document))
        {
            _pagesFactory = pagesFactory;
        }

        private static CachingFactory<int, AnnotationsPage> CreateFactory(RdfDocumentModel document)
        {
            // Indexes the document's page list when a page is first requested, so that page must
            // already exist at that moment.
            return new CachingFactory<int, AnnotationsPage>(i => new NativeAnnotationsPage(document.Document.Pages[i]));
        }

        protected override void Dispose(bool disposing)
        {
            // On the finalizer path nothing is released, including the base.
            if (!disposing) return;

            _pagesFactory.Dispose();
            base.Dispose(disposing);
        }

        private static IItemCollection<AnnotationsPage> CreatePagesCollection(CachingFactory<int, AnnotationsPage> factory, RdfDocumentModel document)
        {
            // Count is evaluated on each access, so pages added to the document later appear
            // without rebuilding the collection.
            return ItemCollectionExtensions.FromLambda(() => document.Document.Pages.Count, i => factory[i]);
        }

        public override AnnotationItem Create(AnnotationKind type, GrapeCity.Viewer.Common.Rect bounds)
        {
            // Creates a detached wrapper around a new native annotation; it reaches a page only
            // once inserted into that page's Items. Square maps to AnnotationRectangle.
            switch (type)
            {
                case AnnotationKind.Arrow:
                    return AnnotationItemWrapper.Create<AnnotationArrow>(bounds);
                case AnnotationKind.Balloon:
                    return AnnotationItemWrapper.Create<AnnotationBalloon>(bounds);
                case AnnotationKind.Circle:
                    return AnnotationItemWrapper.Create<AnnotationCircle>(bounds);
                case AnnotationKind.Image:
                    return AnnotationItemWrapper.Create<AnnotationImage>(bounds);
                case AnnotationKind.Line:
                    return AnnotationItemWrapper.Create<AnnotationLine>(bounds);
                case AnnotationKind.Square:
                    return AnnotationItemWrapper.Create<AnnotationRectangle>(bounds);
                case AnnotationKind.Text:
                    return AnnotationItemWrapper.Create<AnnotationText>(bounds);
                default:
                    // Only the seven kinds that CanCreate accepts are handled; callers can check
                    // CanCreate first to avoid this.
                    throw new NotImplementedException();
            }
        }

        public override bool CanCreate(AnnotationKind type)
        {
            switch (type)
            {
                case AnnotationKind.Arrow:
                case AnnotationKind.Balloon:
                case AnnotationKind.Circle:
                case AnnotationKind.Image:
                case AnnotationKind.Line:
                case AnnotationKind.Square:
                case AnnotationKind.Text:
                    return true;

                default:
                    return false;
            }
        }

        private class NativeAnnotationsPage : AnnotationsPage, IDisposable
        {
            private readonly AnnotationItemCollection _items;
            private readonly AnnotationCollection _annotations;

            public NativeAnnotationsPage(GrapeCity.QuaveRen.Document.Section.Page page)
            {
                if (page == null) throw new ArgumentNullException(nameof(page));

                // Existing annotations are wrapped before subscribing, so the initial list mirrors
                // the page.
                var items = page.Annotations.Cast<Annotation>().Select(a => new AnnotationItemWrapper(a));
                _items = new AnnotationItemCollection(page, items.Cast<AnnotationItem>().ToList());
                _annotations = page.Annotations;

                page.Annotations.AnnotationAdded -= OnNativeAnnotationAdded;
                page.Annotations.AnnotationRemoved -= OnNativeAnnotationRemoved;
                page.Annotations.CollectionCleared -= OnAnnotationsCollectionCleared;
                // These handlers keep this page reachable from the native collection until Dispose
                // removes them.
                page.Annotations.AnnotationAdded += OnNativeAnnotationAdded;
                page.Annotations.AnnotationRemoved += OnNativeAnnotationRemoved;
                page.Annotations.CollectionCleared += OnAnnotationsCollectionCleared;
            }

            public void Dispose()
            {
                _annotations.AnnotationAdded -= OnNativeAnnotationAdded;
                _annotations.AnnotationRemoved -= OnNativeAnnotationRemoved;
                _annotations.CollectionCleared -= OnAnnotationsCollectionCleared;

                _items.Dispose();
            }

            private void OnAnnotationsCollectionCleared()
            {
                // Clearing the items also clears the native collection. If that raises
                // CollectionCleared again, the handler sees an empty list and stops.
                if (_items.Count != 0) _items.Clear();
            }

            private void OnNativeAnnotationAdded(AnnotationCollection col, Annotation annotation)
            {
                // An add through Items inserts the wrapper before the native Add. The event raised
                // by that Add finds the wrapper by reference and does not wrap twice.
                if (_items.FirstOrDefault(ai => ai.NativeItem == (object)annotation) != null) return;
                _items.Add(new AnnotationItemWrapper(annotation));
            }

            private void OnNativeAnnotationRemoved(AnnotationCollection col, Annotation annotation)
            {
                // A removal through Items removes the wrapper before the native RemoveAt, so the
                // resulting event finds nothing and returns.
                var item = _items.FirstOrDefault(ai => ai.NativeItem == (object)annotation);
                if (item == null) return;
                _items.Remove(item);
            }

            public override ObservableCollection<AnnotationItem> Items => _items;
        }

        private class AnnotationItemCollection : ObservableCollection<AnnotationItem>, IDisposable
        {
            private readonly AnnotationCollection _annotations;

            public AnnotationItemCollection(GrapeCity.QuaveRen.Document.Section.Page page, System.Collections.Generic.IList<AnnotationItem> items) : base(items)
            {
                _annotations = page.Annotations;
            }

            public void Dispose()
            {
                // Disposes the wrappers and empties the list without touching the native
                // annotations, unlike ClearItems.
                DisposeItems();
                base.ClearItems();
            }

            private void DisposeItems()
            {
                foreach (var item in Items)
                {
                    ((AnnotationItemWrapper)item).Dispose();
                }
            }

            protected override void ClearItems()
            {
                // A Clear from the viewer disposes the wrappers, empties the list, then clears the
                // native annotations.
                DisposeItems();
                base.ClearItems();
                _annotations.Clear();
            }

            protected override void SetItem(int index, AnnotationItem item)
            {
                // Replacing an item by index is rejected.
                throw new NotImplementedException("Not allowed for Rdf document");
            }

            protected override void InsertItem(int index, AnnotationItem item)
            {
                // Only appending is allowed; index must equal Count, keeping positions aligned
                // with the native collection.
                if (index != Count) throw new NotImplementedException("Rdf document only allows adding annotations (no insertions)");
                base.InsertItem(index, item);

                var nativeItem = ((AnnotationItemWrapper)item).NativeItem;
                // Skips the native Add when the annotation is already there, as when this insert
                // came from OnNativeAnnotationAdded.
                if (_annotations.Cast<Annotation>().Contains(nativeItem)) return;
                _annotations.Add(nativeItem);
            }

            protected override void RemoveItem(int index)
            {
                int count = _annotations.Count;
                // Positional match: native and wrapper must be the same object at this index.
                // Example: after a native removal at position 2 of 3, native count is 2, so index
                // 2 fails. Only the wrapper list is updated then.
                bool itemFound = index < count && Items[index].NativeItem == (object)_annotations[index];
                if (itemFound) ((AnnotationItemWrapper)Items[index]).Dispose();

                base.RemoveItem(index);

                if (!itemFound) return;
                _annotations.RemoveAt(index);
            }
        }

        private class AnnotationItemWrapper : AnnotationItem, IDisposable
        {
            private readonly Annotation _nativeItem; //item which is contained in Rdf document

            /// <summary>
            /// Builds a native annotation of type T with the given bounds converted to the native
            /// rectangle type.
            /// </summary>
            public static AnnotationItem Create<T>(GrapeCity.Viewer.Common.Rect bounds) where T: Annotation, new ()
            {
                var nativeItem = new T()
                {
                    Bounds = bounds.ToSystem()
                };

                return new AnnotationItemWrapper(nativeItem);
            }

            public AnnotationItemWrapper(Annotation nativeItem) : base (
                Caps.Move | Caps.Resize | Caps.PropertiesAndDelete, nativeItem)
            {
                if (nativeItem == null) throw new ArgumentNullException(nameof(nativeItem));

                _nativeItem = nativeItem;
                // Subscription lasts until Dispose; the handler raises this wrapper's own
                // notifications.
                _nativeItem.PropertyChanged += NativeItemOnPropertyChanged;
            }

            public void Dispose()
            {
                _nativeItem.PropertyChanged -= NativeItemOnPropertyChanged;
            }

            private void NativeItemOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
            {
                // Bounds and its four parts collapse into Bounds and PaintBounds notifications
                // instead of the raw name.
                if (__boundProps.Contains(args.PropertyName))
                {
                    RaisePropertyChanged(() => Bounds);
                    RaisePropertyChanged(() => PaintBounds);
                    return;
                }

                RaisePropertyChanged(args.PropertyName);

                // A line's paint area depends on caps and text width, so any other property change
                // also refreshes PaintBounds.
                if (_nativeItem is AnnotationLine)
                    RaisePropertyChanged(() => PaintBounds);
            }

            public new Annotation NativeItem => _nativeItem;

            public override GrapeCity.Viewer.Common.Rect Bounds
            {
                get => NativeItem.Bounds.ToRect();
                set => NativeItem.Bounds = value.ToSystem();
            }

            public override GrapeCity.Viewer.Common.Rect PaintBounds
            {
                get
                {
                    var paintBounds = base.PaintBounds;
                    if (_nativeItem is AnnotationLine line)
                    {
                        if(line.ShowArrowCaps != AnnotationLine.ShowArrowCap.None)
                        {
                            // Example: cap width 10, line width 2, screen X resolution 96 gives
                            // about 0.21, and the bounds are inflated vertically by that amount.
                            float capsHeight = line.ArrowCapWidth * line.LineWidth / GraphicsPageView.ScreenResolution.X;

                            paintBounds = paintBounds.Inflate(0, capsHeight);
                        }

                        //extend on left\right (by text length)
                        var dx = line.TextWidth - Bounds.Width;
                        // Example: text width 120 over a width of 100 gives dx 20 and a horizontal
                        // inflate by 20.
                        if (dx > 0)
                            paintBounds = paintBounds.Inflate(dx, 0);
                    }
                    return paintBounds;
                }
            }

            /// <summary>
            /// Property names reported by the native annotation that all mean a change of position
            /// or size.
            /// </summary>
            private static readonly System.Collections.Generic.HashSet<string> __boundProps =
                new System.Collections.Generic.HashSet<string>(new [] { nameof(Bounds), "X", "Y", "Width", "Height" });
        }
    }
}
