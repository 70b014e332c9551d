using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.Annotations;
using GrapeCity.Viewer.Common.Implementation;
using System.Linq.Expressions;

namespace GrapeCity.Viewer.Common.ViewModel
{
    /// <summary> A view model representing all <see cref="AnnotationItem"/> on page. </summary>
    public sealed class AnnotationLayerViewModel : ActiveModel, IDisposable
    {
        /// <summary>
        /// An empty annottation layer.
        /// </summary>
        public static readonly AnnotationLayerViewModel EmptyPage = new AnnotationLayerViewModel();

        /// <summary> Represents result of hit-test operation. </summary>
        public sealed class HitTestInfo
        {
            /// <summary> Creates an instance of this class, with <see cref="Handle"/> is <see cref="AdornerHandleType.None"/>. </summary>
            public static HitTestInfo CreateEmpty()
            {
                // An empty result has no item; IsEmpty depends only on Handle.
                return new HitTestInfo() { Handle = AdornerHandleType.None };
            }

            /// <summary> Gets a value indicating whether empty or not. </summary>
            /// <returns> The retrieved value. </returns>
            public bool IsEmpty { get { return (Handle == AdornerHandleType.None); } }

            AnnotationItem _item = null;
            /// <summary> Gets an item under mouse cursor. </summary>
            public AnnotationItem Item
            {
                get { return _item; }
                internal set { _item = value; }
            }
            /// <summary> Gets adorner's handle under mouse cursor (if any, otherwise <see cref="AdornerHandleType"/> <c>None</c>). </summary>
            public AdornerHandleType Handle
            {
                get;
                internal set;
            }
        }

        private readonly AnnotationsPage _page;
        private readonly DisposablesCollection _disposables = new DisposablesCollection();

        /// <summary>
        /// Only for EmptyPage: empty lists, no subscriptions, and the null page instance, so
        /// hit-testing always returns None.
        /// </summary>
        private AnnotationLayerViewModel()
        {
            _adorners = new BorderedAdornerViewModel[0];
            _items = new AnnotationItemViewModel[0];

            _page = AnnotationsPage.NullInstance;
        }

        internal AnnotationLayerViewModel(AnnotationBook book, int pageIndex) : this(book, pageIndex, null) { }

        internal AnnotationLayerViewModel(AnnotationBook book, int pageIndex, ReportPaneModel reportPaneModel)
        {
            _page = book.Pages[pageIndex];

            // Without a pane model the view counts as always active, so adorners show whenever its
            // page is selected.
            Func<bool> isViewActive = () => (reportPaneModel == null) || reportPaneModel.IsActive;

            if (DesignModeDetector.NotInDesignTool)
            {
                _disposables.Add(
                    book.Listen(b => b.Selection, () => CreateAdorners(book, pageIndex, isViewActive())),
                    _page.ListenCollection(p => p.Items, args =>
                        {
                            // The whole list is rebuilt on any change; the old item view models
                            // are disposed.
                            var oldItems = _items;
                            Items = _page.Items.Select(item => new AnnotationItemViewModel(item)).ToList().AsReadOnly();
                            foreach (var oldItem in oldItems) oldItem.Dispose();
                        })
                    );

                if (reportPaneModel != null)
                {
                    _disposables.Add(
                        reportPaneModel.Listen(p => p.IsActive, () => CreateAdorners(book, pageIndex, reportPaneModel.IsActive)));
                }
            }

            // Run once directly so adorners exist without a selection change; the constructor's
            // SetProperty sets them first.
            CreateAdorners(book, pageIndex, isViewActive());

            // Assigned to the field directly, so no change event is raised during construction.
            _items = _page.Items.Select(item => new AnnotationItemViewModel(item)).ToList().AsReadOnly();
        }

        private void CreateAdorners(AnnotationBook book, int pageIndex, bool isPaneActive)
        {
            // Old adorners are disposed before being replaced; null only on the first call from
            // the constructor.
            if (Adorners != null)
                Adorners.ForEach(a => a.Dispose());

            // Adorners show only when the selection is on this page and the pane is active.
            if (book.Selection.IsEmpty || book.Selection.PageIndex != pageIndex || !isPaneActive)
            {
                // An empty list is not replaced by another empty one, so no needless change event
                // is raised.
                if (Adorners == null || Adorners.Count != 0)
                    Adorners = new BorderedAdornerViewModel[0];
            }
            else
                Adorners = book.Selection.Items.Select(item => new BorderedAdornerViewModel(item)).ToList().AsReadOnly();
        }

        private IList<BorderedAdornerViewModel> _adorners;

        /// <summary> Gets a collection of view models for each selected item. </summary>
        public IList<BorderedAdornerViewModel> Adorners
        {
            get { return _adorners; }
            private set { SetProperty(() => Adorners, ref _adorners, value); }
        }

        private IList<AnnotationItemViewModel> _items;

        /// <summary> Gets a collection of view models for each item on page. </summary>
        public IList<AnnotationItemViewModel> Items
        {
            get { return _items; }
            private set { SetProperty(() => Items, ref _items, value); }
        }

        /// <summary> Performs hit-test on this view for specified coordinates. </summary>
        public HitTestInfo HitTest(double x, double y)
        {
            // Adorner handles are tested before item bounds, so a handle over another item still
            // wins.
            foreach (var adorner in _adorners)
            {
                var handle = adorner.HitTest(x, y);
                if (handle != AdornerHandleType.None)
                {
                    return new HitTestInfo() { Item = adorner.HostItem, Handle = handle };
                }
            }

            // The first item in page order whose bounds contain the point wins, and hitting an
            // item body means Move.
            foreach (var item in _page.Items)
            {
                if (item.Bounds.Contains(x, y))
                {
                    return new HitTestInfo() { Item = item, Handle = AdornerHandleType.Move };
                }
            }

            // Same as CreateEmpty: no item, and Handle None.
            return new HitTestInfo() { Handle = AdornerHandleType.None };
        }

        /// <summary> Disposes the object and unsubscribes from all events. </summary>
        public void Dispose()
        {
            _disposables.Dispose();
            foreach (var item in _items) item.Dispose();
        }
    }
}
