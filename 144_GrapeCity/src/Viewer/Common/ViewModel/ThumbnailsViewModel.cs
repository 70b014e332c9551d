/*
 * Builds the thumbnail strip for a viewer by mirroring the shared ViewerModel: zoom and current
 * page are stored on the model, and this class only clamps, converts and re-raises change
 * notifications for them. Thumbnail items are created lazily as the document's page count grows,
 * and each item renders through a renderer that is recreated whenever the document changes.
 * Selection is kept in _selectedPageIndex and pushed to the affected items through
 * UpdateSelectedPageIndex. Model subscriptions are made only outside a design tool, but the page
 * collection is initialized once in every case.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using GrapeCity.Viewer.Common.Model;
using System.Windows.Media;

namespace GrapeCity.Viewer.Common.ViewModel
{
    public sealed class ThumbnailsViewModel : ActiveModel
    {
        public const double MinZoomFactor = 0.06;
        public const double MaxZoomFactor = 0.25;
        public const double ZoomCommandIncrement = 0.02;

        private readonly ViewerModel _model;
        /// <summary>
        /// -1 means no thumbnail is selected; it is updated even before Pages exists, so the next
        /// comparison stays correct.
        /// </summary>
        private int _selectedPageIndex = -1;
        private IRasteredRenderer _renderer;
        private object _contextMenu;
        private string _text;

        public ObservableCollection<ThumbnailItemViewModel> Pages { get; private set; }

        public double ZoomValue
        {
            get { return _model.ThumbZoomValue; }
            // Clamps into [0.06, 0.25], e.g. 0.3 is stored as 0.25 and 0.04 as 0.06.
            set { _model.ThumbZoomValue = Math.Min(Math.Max(value, MinZoomFactor), MaxZoomFactor); }
        }

        public int CurrentPageIndex
        {
            get
            {
                int? index = _model.CurrentPane.CurrentPageIndex;
                // The model's null index (no current page) is exposed as -1 for bindings.
                return index.HasValue ? index.GetValueOrDefault() : -1;
            }

            // Any negative value, not only -1, clears the model's current page to null.
            set { _model.CurrentPane.CurrentPageIndex = (value < 0) ? null : (int?) value; }
        }

        public Size MaxPageSize
        {
            get { return _model.Document.MaxPageSize; }
        }

        public Color PaperColor
        {
            get { return _model.PaperColor; }
        }

        public IDelegateCommand ZoomIn { get; private set; }
        public IDelegateCommand ZoomOut { get; private set; }

        internal ThumbnailsViewModel(ViewerModel model, IApplicationContext context)
        {
            if (model == null)
                throw new ArgumentNullException("model");
            if (context == null)
                throw new ArgumentNullException("context");
            _model = model;

            // Rebuilds renderer, selection and an empty page list for the current document; it
            // runs at construction and again on every document change, and pages are refilled
            // later by the PageCount listener.
            Action initializePagesCollection = () =>
                                               	{
                                               		IDocumentRenderer renderer = context.CreateRenderer(model.Document);
                                               		_renderer = renderer as IRasteredRenderer
                                                                ?? new RasteredRendererAdapter(renderer);
                                               		// Runs before Pages is replaced, so items of the old
                                               		// collection are told to deselect; on the first call
                                               		// Pages is null and only the field is reset.
                                               		UpdateSelectedPageIndex(-1);
                                               		Pages = new ObservableCollection<ThumbnailItemViewModel>();
                                               		RaisePropertyChanged(() => Pages);
                                               	};
            if (DesignModeDetector.NotInDesignTool)
                SubscribeToModelChanges(initializePagesCollection);

            // Near the limit the step is clamped: from 0.24, ZoomIn sets 0.25 and then CanExecute
            // becomes false.
            ZoomIn = new DelegateCommand(() => ZoomValue += ZoomCommandIncrement, () => ZoomValue < MaxZoomFactor);
            ZoomOut = new DelegateCommand(() => ZoomValue -= ZoomCommandIncrement, () => ZoomValue > MinZoomFactor);

            // Called after the commands exist, since the pages setup raises notifications that
            // bindings may read commands through.
            initializePagesCollection();
        }

        private void SubscribeToModelChanges(Action initializePagesCollection)
        {
            _model.Listen(m => m.ThumbZoomValue, () =>
                                                     {
                                                         // Zoom changes affect both command availability
                                                         // states, so each is re-queried.
                                                         RaisePropertyChanged(() => ZoomValue); 
                                                         ZoomIn.RaiseCanExecuteChanged(); 
                                                         ZoomOut.RaiseCanExecuteChanged();
                                                     });
            _model.Listen(m => m.Document, initializePagesCollection);
            _model.Listen(m => m.Document, d => d.MaxPageSize, () => RaisePropertyChanged(() => MaxPageSize));
            _model.Listen(m => m.PaperColor, () => RaisePropertyChanged(() => PaperColor));
            _model.Listen(m => m.Report, d => d.LoadState, () =>
            {
                // Pages and PaperColor are re-announced only when loading finishes, whether
                // completed or cancelled.
                if (_model.Report.LoadState == LoadState.Cancelled || _model.Report.LoadState == LoadState.Completed)
                {
                    RaisePropertyChanged(() => PaperColor);
                    RaisePropertyChanged(() => Pages);
                }
             });
            _model.Listen(m => m.Document, d => d.PageCount, () =>
                                                         	{
                                                         		int? pageCount = _model.Document.PageCount;
                                                         		int n = Pages.Count;
                                                         		// Only appends items from Pages.Count up to the new
                                                         		// count, never removes; a null count adds nothing
                                                         		// because the comparison with null is false. With 3
                                                         		// items and a count of 5, items 3 and 4 are added.
                                                         		while (n < pageCount && pageCount.HasValue)
                                                         		{
                                                         			// The render callback reads ZoomValue when it runs,
                                                         			// so each render uses the zoom current at that time.
                                                         			var item = new ThumbnailItemViewModel(n, this, i => _renderer.RenderPage(i, ZoomValue));
                                                         			Pages.Add(item);
                                                         			var documentPages = pageCount.GetValueOrDefault();
                                                         			// A one-page document with no current page gets page
                                                         			// 0 selected automatically.
                                                         			if (Pages.Count == 1 && documentPages == 1 && CurrentPageIndex == -1)
                                                         				CurrentPageIndex = 0;
                                                         			n++;
                                                         		}
                                                         	});
            _model.Listen(m => m.CurrentPane, p => p.CurrentPageIndex, () =>
                                                                           {
                                                                               // Selection must be updated before the notification
                                                                               // so bound items already report the new IsSelected
                                                                               // state.
                                                                               UpdateSelectedPageIndex(CurrentPageIndex);
                                                                               RaisePropertyChanged(() => CurrentPageIndex);
                                                                           });
        }

        internal void UpdateSelectedPageIndex(int newSelection)
        {
            // Skipping an unchanged index avoids redundant notifications to the same item.
            if (_selectedPageIndex == newSelection)
                return;
            int oldIndex = _selectedPageIndex;
            _selectedPageIndex = newSelection;
            if (Pages == null)
                return; // Data may not be loaded yet.
            // Both indices are range-checked because the stored index may predate the current
            // Pages collection.
            if (oldIndex >= 0 && oldIndex < Pages.Count)
                Pages[oldIndex].RaiseIsSelectedChange();
            if (newSelection >= 0 && newSelection < Pages.Count)
                Pages[newSelection].RaiseIsSelectedChange();
        }

        public object ContextMenu
        {
            get { return _contextMenu; }
            set
            {
                _contextMenu = value;
                RaisePropertyChanged(() => ContextMenu);
            }
        }

        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                _text = value;
                RaisePropertyChanged(() => Text);
            }
        }

        /// <summary>
        /// Hands the underlying model to a caller-supplied callback without exposing it as a
        /// property.
        /// </summary>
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
            /// Ignores the factor and renders at the wrapped renderer's default size.
            /// </summary>
            public PageView RenderPage(int index, double screenDpiFactor)
            {
                return _renderer.RenderPage(index);
            }
        }


    }
}
