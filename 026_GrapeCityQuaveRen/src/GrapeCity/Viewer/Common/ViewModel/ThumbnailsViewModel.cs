/*
 * Builds the thumbnail list for the viewer's document, one item per page, and maps thumbnail
 * selection and zoom onto the viewer model. The constructor defines a renderer-setup action that
 * runs once at the end and again on each Document change outside a design tool. That action
 * creates a rastered renderer, wrapping a non-rastered one, and replaces Pages with an empty
 * collection. PageCount changes then append items from Pages.Count up to the new count, each
 * rendering its page at ZoomValue. _selectedPageIndex remembers the last selection, so only the
 * old and new items receive IsSelected notifications.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq.Expressions;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.Viewer.Common.ViewModel
{
    public sealed class ThumbnailsViewModel : ActiveModel
    {
        private readonly ViewerModel _model;
        public ObservableCollection<ThumbnailItemViewModel> Pages { get; private set; }
        public const double MinZoomFactor = 0.06;
        public const double MaxZoomFactor = 0.25;
        public const double ZoomCommandIncrement = 0.02;

        /// <summary>
        /// Stored on the viewer model and clamped to the allowed range: setting 0.3 stores 0.25,
        /// and setting 0.01 stores 0.06.
        /// </summary>
        public double ZoomValue
        {
            get { return _model.ThumbZoomValue; }
            set { _model.ThumbZoomValue = Math.Min(Math.Max(value, MinZoomFactor), MaxZoomFactor); }
        }

        private IRasteredRenderer _renderer;
        private int _selectedPageIndex = -1;


        /// <summary>
        /// -1 stands for no selection and maps to a null page index on the pane; any negative value
        /// set here clears the selection.
        /// </summary>
        public Int32 CurrentPageIndex
        {
            get { return _model.CurrentPane.CurrentPageIndex ?? -1; }
            set { _model.CurrentPane.CurrentPageIndex = value >= 0 ? value : (int?)null; }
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
                throw new ArgumentNullException(nameof(model));
            if (context == null)
                throw new ArgumentNullException(nameof(context));
            _model = model;
            var initializeRenderer = new Action(() =>
                                                {
                                                    var r = context.CreateRenderer(model.Document);
                                                    _renderer = r as IRasteredRenderer ??
                                                                new RasteredRendererAdapter(r);
                                                    // Clears the remembered selection before Pages is
                                                    // replaced. On the first run Pages is still null, so
                                                    // the index is only stored.
                                                    UpdateSelectedPageIndex(-1);
                                                    Pages = new ObservableCollection<ThumbnailItemViewModel>();
                                                    RaisePropertyChanged(() => Pages);
                                                });
            if (DesignModeDetector.NotInDesignTool)  
            SubscribeToModelChanges(initializeRenderer);
            // Each step is 0.02 and the setter clamps: from 0.24, ZoomIn gives 0.26, stored as
            // 0.25, after which ZoomIn can no longer execute.
            ZoomIn = new DelegateCommand(() => ZoomValue += ZoomCommandIncrement, () => ZoomValue < MaxZoomFactor);
            ZoomOut = new DelegateCommand(() => ZoomValue -= ZoomCommandIncrement, () => ZoomValue > MinZoomFactor);
            initializeRenderer();
        }

        private void SubscribeToModelChanges(Action initializePagesCollection)
        {
            _model.Listen(m => m.ThumbZoomValue, () =>
                                        {
                                            RaisePropertyChanged(() => ZoomValue);
                                            ZoomIn.RaiseCanExecuteChanged();
                                            ZoomOut.RaiseCanExecuteChanged();
                                        });
            _model.Listen(m => m.Document, initializePagesCollection);
            _model.Listen(m => m.Document, d=>d.MaxPageSize, () => RaisePropertyChanged(()=> MaxPageSize));
            _model.Listen(m => m.PaperColor, () => RaisePropertyChanged(() => PaperColor));
            _model.Listen(m => m.Report, d => d.LoadState, () =>
                {
                    if (_model.Report.LoadState == LoadState.Cancelled ||
                        _model.Report.LoadState == LoadState.Completed)
                    {
                        RaisePropertyChanged(() => PaperColor);
                        RaisePropertyChanged(() => Pages);
                    }
                });
            _model.Listen(m => m.Document, d => d.PageCount,
                          () =>
                          {
                              var pageCount = _model.Document.PageCount;
                              // Appends only the pages not yet present, keeping existing items.
                              // With 3 items and a page count of 5, items for indices 3 and 4 are
                              // added.
                              for (var i = Pages.Count; i<pageCount; i++)
                              {
                                  var pageItemVm = new ThumbnailItemViewModel(i, this,
                                      i1 => _renderer.RenderPage(i1, ZoomValue));
                                  Pages.Add(pageItemVm);
                                  // Selects page 0 automatically only when the document has
                                  // exactly one page and nothing is selected yet.
                                  if (Pages.Count == 1 && pageCount == 1 && CurrentPageIndex == -1)
                                  {
                                      CurrentPageIndex = 0;
                                  }
                              }
                          });
            _model.Listen(m => m.CurrentPane, p => p.CurrentPageIndex,
                () =>
                {
                    // Keeps the remembered selection in step with the pane before re-announcing
                    // CurrentPageIndex, so the affected items refresh IsSelected.
                    UpdateSelectedPageIndex(CurrentPageIndex);
                    RaisePropertyChanged(()=>CurrentPageIndex);
                });
        }

        /// <summary>
        /// Does nothing when the selection is unchanged, and only stores the value while Pages is
        /// null. Moving from 2 to 5 raises IsSelected on items 2 and 5, skipping indices outside
        /// the list.
        /// </summary>
        internal void UpdateSelectedPageIndex(int newSelection)
        {
            if (_selectedPageIndex == newSelection)
                return;
            var oldSelection = _selectedPageIndex;
            _selectedPageIndex = newSelection;
            if (Pages == null)
                return;
            if (oldSelection >= 0 && oldSelection < Pages.Count)
                Pages[oldSelection].RaiseIsSelectedChange();
            if (newSelection >= 0 && newSelection < Pages.Count)
                Pages[newSelection].RaiseIsSelectedChange();
        }

        private object _contextMenu;
        public object ContextMenu
        {
            get { return _contextMenu; }
            set
            {
                _contextMenu = value;
                RaisePropertyChanged(() => ContextMenu);
            }
        }

        private string _text;
        public string Text
        {
            get { return _text; }
            set
            {
                _text = value;
                RaisePropertyChanged(() => Text);
            }
        }

        /// <summary>
        /// Hands the underlying viewer model to the caller's callback.
        /// </summary>
        public void PickModels(Action<ViewerModel> picker)
        {
            picker(_model);
        }

        /// <summary>
        /// Lets a non-rastered renderer serve thumbnails. The zoom factor is ignored, so such
        /// thumbnails do not change with ZoomValue.
        /// </summary>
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

            public PageView RenderPage(int index, double screenDpiFactor)
            {
                return _renderer.RenderPage(index);
            }
        }
    }
}
