/*
 * Builds the thumbnail strip, which holds one item per page; each item renders its page at the
 * thumbnail zoom whenever its view is read. Each time the document instance changes, the renderer
 * is recreated (wrapped in an adapter if it cannot raster) and Pages is replaced with an empty
 * collection. Items are then appended as the document's page count grows. Selection lives in the
 * current pane's CurrentPageIndex: items read it for IsSelected, and UpdateSelectedPageIndex
 * notifies the old and new item when it moves. Zoom in and zoom out commands step the thumbnail
 * zoom within fixed bounds.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq.Expressions;

using GrapeCity.QuaveRen.Rendering.Page;

using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.Viewer.Common.ViewModel
{
    public class ThumbnailItemViewModel : ActiveModel
    {
        private readonly ThumbnailsViewModel _tvm;
        private readonly Func<int, PageView> _getView;
        private readonly int _pageIndex;

        internal ThumbnailItemViewModel(int pageIndex, ThumbnailsViewModel tvm, Func<int, PageView> getView)
        {
            if (tvm == null)
                throw new ArgumentNullException(nameof(tvm));
            if (getView == null)
                throw new ArgumentNullException(nameof(getView));
            _tvm = tvm;
            _getView = getView;
            _pageIndex = pageIndex;
            // The caption is one-based, so page index 0 shows "1".
            Caption = (_pageIndex + 1).ToString();
        }

        /// <summary>
        /// The page is rendered again on every read, using the renderer and zoom current at that
        /// moment.
        /// </summary>
        public PageView View => _getView(_pageIndex);

        public Color PaperColor => _tvm.PaperColor;

        public string Caption { get; private set;  }

        public bool IsSelected
        {
            get => _pageIndex == _tvm.CurrentPageIndex;
            set
            {
                // Setting false clears the selection only if this item holds it, so deselecting
                // some other item leaves the current page alone.
                if (value) 
                    _tvm.CurrentPageIndex = _pageIndex;
                else if (IsSelected)
                    _tvm.CurrentPageIndex = -1;
            }
        }

        internal void RaiseIsSelectedChange()
        {
            RaisePropertyChanged(() => IsSelected);
        }
    }

    public sealed class ThumbnailsViewModel : ActiveModel
    {
        readonly ViewerModel _model;
        /// <summary>
        /// Records the index whose item was last told about a selection change, with -1 meaning
        /// none; the change raised later depends on it.
        /// </summary>
        int _selectedPageIndex = -1; 

        public ObservableCollection<ThumbnailItemViewModel> Pages { get; private set; }

        public const double MinZoomFactor = 0.06;
        public const double MaxZoomFactor = 0.25;
        public const double ZoomCommandIncrement = 0.02;

        public double ZoomValue
        {
            get => _model.ThumbZoomValue;
            // Clamps to the allowed range, so 0.3 becomes 0.25 and 0.01 becomes 0.06.
            set => _model.ThumbZoomValue = Math.Min(Math.Max(value, MinZoomFactor), MaxZoomFactor);
        }

        public int CurrentPageIndex
        {
            get => _model.CurrentPane.CurrentPageIndex ?? -1;
            // A null pane index is read as -1, and any negative value written is stored as null.
            set => _model.CurrentPane.CurrentPageIndex = value >= 0 ? value : new int?();
        }

        IRasteredRenderer _renderer;

        public Size MaxPageSize => _model.Document.MaxPageSize;

        public Color PaperColor => _model.PaperColor;

        public IDelegateCommand ZoomIn { get; private set; }

        public IDelegateCommand ZoomOut { get; private set; }

        internal ThumbnailsViewModel(ViewerModel model, IApplicationContext context)
        {
            if (model == null)
                throw new ArgumentNullException(nameof(model));
            if (context == null)
                throw new ArgumentNullException(nameof(context));
            
            _model = model;
            Action initializePagesCollection = () =>
            {
                IDocumentRenderer renderer = context.CreateRenderer(model.Document);
                // Renderers that cannot raster are wrapped so thumbnails can always call the
                // overload that takes a zoom factor.
                _renderer = renderer as IRasteredRenderer ?? new RasteredRendererAdapter(renderer);
                
                // The selection is reset before Pages is replaced, so the item that was selected
                // in the old collection is the one notified.
                UpdateSelectedPageIndex(-1);
                Pages = new ObservableCollection<ThumbnailItemViewModel>();
                RaisePropertyChanged(() => Pages);
            };

            if (DesignModeDetector.NotInDesignTool)
                SubscribeToModelChanges(initializePagesCollection);

            // Each step is 0.02 and the setter clamps the result. From 0.24, ZoomIn gives 0.25
            // rather than 0.26, and CanExecute then turns false.
            ZoomIn = new DelegateCommand(() => ZoomValue += ZoomCommandIncrement, () => ZoomValue < MaxZoomFactor);
            ZoomOut = new DelegateCommand(() => ZoomValue -= ZoomCommandIncrement, () => ZoomValue > MinZoomFactor);

            // Runs after subscribing, so the initial collection exists before any page-count
            // change appends items to it.
            initializePagesCollection();
        }

        void SubscribeToModelChanges(Action initializePagesCollection)
        {
            _model.Listen(m => m.ThumbZoomValue, () =>
            {
                RaisePropertyChanged(() => ZoomValue);
                ZoomIn.RaiseCanExecuteChanged();
                ZoomOut.RaiseCanExecuteChanged();
            });

            _model.Listen(m => m.Document, initializePagesCollection);

            _model.Listen(m => m.Document, d => d.MaxPageSize, () => RaisePropertyChanged(() => MaxPageSize));

            _model.Listen(m => m.PaperColor, () => RaisePropertyChanged(() => PaperColor));

            _model.Listen(m => m.Report, d => d.LoadState, () =>
            {
                if (_model.Report.LoadState == LoadState.Cancelled
                 || _model.Report.LoadState == LoadState.Completed)
                {
                    RaisePropertyChanged(() => PaperColor);
                    RaisePropertyChanged(() => Pages);
                }
            });

            _model.Listen(m => m.Document, d => d.PageCount, () =>
            {
                int? pageCount = _model.Document.PageCount;
                // Starts at the current count so only new pages are appended; while pageCount is
                // null the lifted comparison is false and nothing is added.
                for (int i = Pages.Count; i < pageCount; i++)
                {
                    var thumbnail = new ThumbnailItemViewModel(i, this, i1 => _renderer.RenderPage(i1, ZoomValue));
                    Pages.Add(thumbnail);

                    // A document with exactly one page and no selection gets page 0 selected
                    // automatically.
                    if (Pages.Count == 1 &&  pageCount == 1 && CurrentPageIndex == -1)
                        CurrentPageIndex = 0;
                }
            });

            _model.Listen(m => m.CurrentPane, p => p.CurrentPageIndex, () =>
            {
                // The stored selection is updated before CurrentPageIndex is raised, so items are
                // notified before listeners of the index.
                UpdateSelectedPageIndex(CurrentPageIndex);
                RaisePropertyChanged(() => CurrentPageIndex);
            });
        }

        internal void UpdateSelectedPageIndex(int newSelection)
        {
            if (_selectedPageIndex == newSelection)
                return;

            int formerSelection = _selectedPageIndex;
            _selectedPageIndex = newSelection;

            // Before the first collection exists, only the stored index changes.
            if (Pages == null)
                return;

            // The bounds checks skip indices whose items have not been appended yet or belong to a
            // collection that was replaced.
            if (formerSelection >= 0 && formerSelection < Pages.Count)
                Pages[formerSelection].RaiseIsSelectedChange();

            if (newSelection >= 0 && newSelection < Pages.Count)
                Pages[newSelection].RaiseIsSelectedChange();
        }

        object _contextMenu;
        string _text;

        public object ContextMenu
        {
            get => _contextMenu;
            set
            {
                _contextMenu = value;
                RaisePropertyChanged(() => ContextMenu);
            }
        }

        public string Text
        {
            get => _text;
            set
            {
                _text = value;
                RaisePropertyChanged(() => Text);
            }
        }

        public void PickModels(Action<ViewerModel> picker)
        {
            picker(_model);
        }

        private class RasteredRendererAdapter : IRasteredRenderer
        {
            private readonly IDocumentRenderer _renderer;

            public RasteredRendererAdapter(IDocumentRenderer renderer)
            {
                _renderer = renderer;
            }

            public PageView RenderPage(int index)
            {
                return _renderer.RenderPage(index);
            }

            /// <summary>
            /// The adapter drops the factor, so thumbnails from such a renderer do not change with
            /// zoom.
            /// </summary>
            public PageView RenderPage(int index, double screenDpiFactor)
            {
                return _renderer.RenderPage(index);
            }
        }
    }
}
