/*
 * Presents the viewer model's pages as a thumbnail strip: a list of page items, a clamped zoom
 * value and a current page index, with zoom and page index read from and written to the shared
 * model rather than kept here. The constructor builds the zoom commands and runs the page-list
 * setup once. Outside a design tool it also subscribes to model changes, so a new document swaps
 * the renderer and starts an empty list, and each page-count change appends item view models.
 * Items render through a rasterizing renderer, wrapping one that lacks that interface. The
 * selection highlight is tracked locally and refreshed only on the old and new items.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.QuaveRen.ViewerBase;
using Size=GrapeCity.QuaveRen.Drawing.Size;
using System.Drawing;

namespace GrapeCity.Viewer.Common.ViewModel
{
  /// <summary>
  /// Thumbnails View Model.
  /// </summary>
  public sealed class ThumbnailsViewModel : ActiveModel
  {
    private readonly ViewerModel _model;

    /// <summary>
    /// Zoom stays between 0.06 and 0.25 through the ZoomValue setter, and each zoom command moves
    /// it by 0.02.
    /// </summary>
    public const double MinZoomFactor = 0.06;
    public const double MaxZoomFactor = 0.25;
    public const double ZoomCommandIncrement = 0.02;

    /// <summary>
    /// Lets any document renderer act as IRasteredRenderer; the DPI factor is dropped, so pages
    /// render exactly as the wrapped renderer renders them.
    /// </summary>
    private class RasteredDocumentRenderer : IRasteredRenderer, IDocumentRenderer
    {
      private readonly IDocumentRenderer _renderer;
      public RasteredDocumentRenderer(IDocumentRenderer renderer)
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

    private IRasteredRenderer _renderer;
    private object _contextMenu;
    private string _text;
    /// <summary>
    /// A value of -1 means no thumbnail is highlighted.
    /// </summary>
    private int _selectedPageIndex = -1;

    internal ThumbnailsViewModel(ViewerModel model, IApplicationContext context)
    {
      if (model == null)
        throw new ArgumentNullException("model");
      if (context == null)
        throw new ArgumentNullException("context");
      _model = model;

      Action initializePagesCollection = () =>
      {
        var documentRenderer = context.CreateRenderer(model.Document);
        // Uses the renderer directly if it already rasterizes, otherwise wraps it.
        _renderer = documentRenderer as IRasteredRenderer
          ?? new RasteredDocumentRenderer(documentRenderer);
        // Runs before Pages is replaced, so the old collection's highlighted item is told to
        // clear; on the first call Pages is null and only the field is reset.
        UpdateSelectedPageIndex(-1);
        Pages = new ObservableCollection<ThumbnailItemViewModel>();
        RaisePropertyChanged(() => Pages);
      };

      if (GrapeCity.QuaveRen.Viewer.Common.Internal.DesignHelper.NotInDesignTool)
        SubscribeToModelChanges(initializePagesCollection);

      ZoomIn = new DelegateCommand(() => ZoomValue += ZoomCommandIncrement, () => ZoomValue < MaxZoomFactor);
      ZoomOut = new DelegateCommand(() => ZoomValue -= ZoomCommandIncrement, () => ZoomValue > MinZoomFactor);

      // Called directly so Pages and the renderer exist even when no model listeners were
      // registered.
      initializePagesCollection();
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
      _model.Listen(m => m.Document, d => d.MaxPageSize, () => RaisePropertyChanged(() => MaxPageSize));
      _model.Listen(m => m.PaperColor, () => RaisePropertyChanged(() => PaperColor));

      _model.Listen(m => m.Report, d => d.LoadState, () =>
      {
        switch (_model.Report.LoadState)
        {
          case LoadState.Completed: 
          case LoadState.Loading:
            RaisePropertyChanged(() => PaperColor);
            RaisePropertyChanged(() => Pages);
            break;
        }
      });

      _model.Listen(m => m.Document, d => d.PageCount, () =>
      {
        var pageCount = _model.Document.PageCount;
        if (pageCount.HasValue)
        {
          // Starts at the current count so only new pages are added, e.g. a count going from 3 to
          // 5 adds items 3 and 4; items are never removed here.
          for (int i = Pages.Count; i < pageCount.Value; ++i)
          {
            // The item renders through this callback, using the zoom value current when it
            // renders.
            var viewModel = new ThumbnailItemViewModel(i, this, i1 => _renderer.RenderPage(i1, ZoomValue));
            Pages.Add(viewModel);

            // Selects the first page automatically only for a one-page document with no current
            // page.
            if (Pages.Count == 1 && pageCount.Value == 1 && CurrentPageIndex == -1)
            {
              CurrentPageIndex = 0;
            }
          }
        }
      });

      _model.Listen(m => m.CurrentPane, p => p.CurrentPageIndex, () =>
      {
        UpdateSelectedPageIndex(CurrentPageIndex);
        RaisePropertyChanged(() => CurrentPageIndex);
      });
    }

    /// <summary>
    /// Stores the index even when Pages is null or the index is out of range, but raises change
    /// only for items that exist.
    /// </summary>
    internal void UpdateSelectedPageIndex(int newSelection)
    {
      if (_selectedPageIndex == newSelection)
        return;

      int prevSelection = _selectedPageIndex;
      _selectedPageIndex = newSelection;

      if (Pages == null)
        return;

      if (prevSelection >= 0 && prevSelection < Pages.Count)
        Pages[prevSelection].RaiseIsSelectedChange();

      if (newSelection >= 0 && newSelection < Pages.Count)
        Pages[newSelection].RaiseIsSelectedChange();
    }

    public ObservableCollection<ThumbnailItemViewModel> Pages
    {
      get; private set;
    }

    public double ZoomValue
    {
      get
      {
        return _model.ThumbZoomValue;
      }
      set
      {
        // Clamps before storing, e.g. 0.24 + 0.02 becomes 0.25 and 0.05 becomes 0.06; the model
        // listener then raises the property change and refreshes both commands.
        _model.ThumbZoomValue = Math.Min(Math.Max(value, MinZoomFactor), MaxZoomFactor); 
      }
    }

    /// <summary>
    /// Zoom In..
    /// </summary>
    public IDelegateCommand ZoomIn
    {
      get; private set;
    }

    /// <summary>
    /// Zoom Out..
    /// </summary>
    public IDelegateCommand ZoomOut
    {
      get; private set;
    }

    public int CurrentPageIndex
    {
      get
      {
        // The model's null page index maps to -1 here, and the setter maps any negative value back
        // to null.
        return _model.CurrentPane.CurrentPageIndex ?? -1;
      }
      set
      {
        _model.CurrentPane.CurrentPageIndex = value < 0 ? null : (int?)value;
      }
    }

    /// <summary>
    /// Document MaxPageSize.
    /// </summary>
    public Size MaxPageSize
    {
      get { return _model.Document.MaxPageSize; }
    }

    /// <summary>
    /// Document PaperColor.
    /// </summary>
    public Color PaperColor
    {
      get { return _model.PaperColor; }
    }

    /// <summary>
    /// Gets Section Paper color.
    /// </summary>
    public Color GetSectionPaperColor(int index)
    {
      return _model.GetSectionPaperColor(index);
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
      get { return _text; }
      set
      {
        _text = value;
        RaisePropertyChanged(() => Text);
      }
    }

    public void PickModels(Action<ViewerModel> picker)
    {
      // Hands the caller the underlying viewer model itself.
      picker(_model);
    }
  }
}
