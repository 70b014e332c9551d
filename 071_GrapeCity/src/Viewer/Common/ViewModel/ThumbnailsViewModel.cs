using System;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using GrapeCity.Viewer.Common.Model;

using IRasteredRenderer = GrapeCity.Core.Viewer.Common.Rendering.IRasteredRenderer;

namespace GrapeCity.Viewer.Common.ViewModel
{
	public sealed class ThumbnailsViewModel : ActiveModel
	{
		private readonly ViewerModel _model;

		/// <summary>
		/// ZoomValue stays within 0.06 to 0.25, and the commands step by 0.02. For example, 0.24 +
		/// 0.02 is clamped to 0.25, and ZoomIn is then disabled.
		/// </summary>
		public const double MinZoomFactor = 0.06;
		public const double MaxZoomFactor = 0.25;
		public const double ZoomCommandIncrement = 0.02;

		public ObservableCollection<ThumbnailItemViewModel> Pages { get; private set; }

		public double ZoomValue
		{
			get { return _model.ThumbZoomValue; }
			set { _model.ThumbZoomValue = Math.Min(Math.Max(value, MinZoomFactor), MaxZoomFactor); }
		}

		public int CurrentPageIndex
		{
			get { return _model.CurrentPane.CurrentPageIndex ?? -1; }
			// A null page in the pane reads as -1, and any negative value is stored as null, so -1
			// means no current page.
			set { _model.CurrentPane.CurrentPageIndex = value < 0 ? default(int?) : value; }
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
			// -1 means no thumbnail is selected.
			_selectedPageIndex = -1;
			if (model == null) throw new ArgumentNullException("model");
			if (context == null) throw new ArgumentNullException("context");
			_model = model;
			Action initializePagesCollection = () =>
			{
				var renderer = context.CreateRenderer(_model.Document);
				// Renderers that cannot scale are wrapped. The wrapper ignores the zoom, so those
				// thumbnails come at the renderer's own size.
				_renderer = renderer as IRasteredRenderer ?? new Renderer(renderer);
			    // Runs before Pages is replaced, so the previously selected old item still gets
			    // its change notice.
			    UpdateSelectedPageIndex(-1);
				Pages = new ObservableCollection<ThumbnailItemViewModel>();
				// DataBinding fails to work on the very first ViewModel's binding,
				// so if Pages field is initialized with an object straight in declaration,
				// this object will not be bound to DataContext of thumbnails view, thus, showing nothing.
				// As far as I can tell, if ViewModel object appears in DataContext as a result of re-binding that object again,
				// it always works. That is the reason why Pages object CAN NOT be initialized with field initializer - 
				// it should be reassigned anew when new ViewModel appears in DataContext of the view.
				RaisePropertyChanged(() => Pages);
			};
			// Only outside the design tool. In the designer, the collection is built once below
			// and never follows the document.
			if (_model.NotInDesignTool)
			{
				SubscribeToModelChanges(initializePagesCollection);
			}
			ZoomIn = new DelegateCommand(() => ZoomValue = ZoomValue + ZoomCommandIncrement, () => ZoomValue < MaxZoomFactor);
			ZoomOut = new DelegateCommand(() => ZoomValue = ZoomValue - ZoomCommandIncrement, () => ZoomValue > MinZoomFactor);
			// Initializing the bindable properties in any case, because user can drag the control onto the form in Visual Studio designer,
			// and if the designer for ReportViewer fails to set specific properties for this bindable controls or any other views,
			// the controls will be empty.
			initializePagesCollection();
		}

		private void SubscribeToModelChanges(Action initializePages)
		{
			_model.Listen(m => m.ThumbZoomValue, () =>
			{
				RaisePropertyChanged(() => ZoomValue);
				ZoomIn.RaiseCanExecuteChanged();
				ZoomOut.RaiseCanExecuteChanged();
			});
			// A new document rebuilds the renderer and starts an empty Pages, which the PageCount
			// listener then refills.
			_model.Listen(m => m.Document, initializePages);
			_model.Listen(m => m.Document, d => d.MaxPageSize, () => RaisePropertyChanged(() => MaxPageSize));
			_model.Listen(m => m.PaperColor, () => RaisePropertyChanged(() => PaperColor));
			_model.Listen(m => m.Report, d => d.LoadState, () =>
			{
				// Re-announced once loading ends, whether it completed or failed.
				if (_model.Report.LoadState == LoadState.Error || _model.Report.LoadState == LoadState.Completed)
				{
					RaisePropertyChanged(() => PaperColor);
					RaisePropertyChanged(() => Pages);
				}
			});
			_model.Listen(m => m.Document, d => d.PageCount, () =>
			{
				var pageCount = _model.Document.PageCount;
				// Items are only appended from the current count; a drop in PageCount removes
				// nothing.
				for (var i = Pages.Count; i < pageCount; i++)
				{
				    // Reads _renderer and ZoomValue on each call, so items use the current
				    // renderer and zoom rather than those present at creation.
				    ThumbnailItemViewModel item = new ThumbnailItemViewModel(i, this, i1 => _renderer.RenderPage(i1, ZoomValue));
					Pages.Add(item);
					// A page is selected automatically only for a single-page document with
					// nothing selected yet.
					if (Pages.Count == 1 && pageCount == 1 && CurrentPageIndex == -1)
						CurrentPageIndex = 0;
				}
			});
			_model.Listen(m => m.CurrentPane, p => p.CurrentPageIndex, () =>
			{
				UpdateSelectedPageIndex(CurrentPageIndex);
				RaisePropertyChanged(() => CurrentPageIndex);
			});
		}

        internal void UpdateSelectedPageIndex(int newSelection)
        {
            // Reselecting the same index is a no-op, so no duplicate notices are sent.
            if (_selectedPageIndex == newSelection) return;

            var old = _selectedPageIndex;
            _selectedPageIndex = newSelection;

            if (Pages == null) return;
            // Notifying both old and new thumbail selected elements about change.
            if (old >= 0 && old < Pages.Count)
                Pages[old].RaiseIsSelectedChange();

		    // Indexes outside Pages are recorded but notify no item.
		    if (newSelection >= 0 && newSelection < Pages.Count)
                Pages[newSelection].RaiseIsSelectedChange();
		}

		private int _selectedPageIndex;
		private IRasteredRenderer _renderer;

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
			get { return _text; }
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

		private class Renderer : IRasteredRenderer, IDocumentRenderer
		{
			private readonly IDocumentRenderer _renderer;

			public Renderer(IDocumentRenderer renderer)
			{
				_renderer = renderer;
			}

			public PageView RenderPage(int index)
			{
				return _renderer.RenderPage(index);
			}

			/// <summary>
			/// The scale factor is dropped.
			/// </summary>
			public PageView RenderPage(int index, double screenDpiFactor)
			{
				return _renderer.RenderPage(index);
			}
		}

		private object _contextMenu; 
		private string _text;

	}
}
