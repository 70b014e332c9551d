using System;
using GrapeCity.Viewer.Common.Implementation;
using GrapeCity.Viewer.Common.Model.Annotations;

namespace GrapeCity.Viewer.Common.Model
{
	/// <summary>
	/// Defines content that is bound to a tab in viewer.
	/// </summary>
	public sealed class ReportPaneModel : ActiveModel
	{
		/// <summary>
		/// Ascending and descending zoom levels values.
		/// </summary>
		public const double MinZoomValue = 0.1, MaxZoomValue = 8.0;

		/// <summary>
		/// Pane viewer model. Parent
		/// </summary>
		private readonly ViewerModel _viewerModel;

		/// <summary>
		/// Selected page index.
		/// </summary>
		private int? _currentPageIndex;

		/// <summary>
		/// Zoom mode.
		/// </summary>
		private ZoomMode _zoomMode;

		/// <summary>
		/// View mode.
		/// </summary>
		private ViewType _viewType;

		/// <summary>
		/// Scrollable area.
		/// </summary>
		private Rect _scrollArea;

		/// <summary>
		/// History.
		/// </summary>
		private readonly HistoryService _history = new HistoryService();

		/// <summary>
		/// Rows count.
		/// </summary>
		private int _rowsCount = 2;

		/// <summary>
		/// Columns count.
		/// </summary>
		private int _columnsCount = 3;

		/// <summary>
		/// Current mouse mode.
		/// </summary>
		private MouseMode _mouseMode = MouseMode.Pan;

		/// <summary>
		/// Selection frame.
		/// </summary>
		private Frame _selectionFrame = Frame.Empty;

    /// <summary>
    /// Saved zooms for each view type. We don't want to use ZoomValue as it is for the
    /// ZoomFactor property internally.
    /// </summary>
    private readonly System.Collections.Generic.IDictionary<ViewType, double> _zooms =
      new System.Collections.Generic.Dictionary<ViewType, double>
        {
          { ViewType.SinglePage, 1.0 },
          { ViewType.Continuous, 1.0 },
          { ViewType.MultiPage, 1.0 }
        };

		/// <summary>
		/// Initializes a new instance of <see cref="ReportPaneModel"/> class.
		/// </summary>
		/// <exception cref="ArgumentNullException">Thrown when <paramref name="viewerModel"/>
		/// is <c>null</c>.</exception>
		public ReportPaneModel(ViewerModel viewerModel)
		{
			if (viewerModel == null) throw new ArgumentNullException("viewerModel");
			_viewerModel = viewerModel;

			// History changes are reported as a change of the History property.
			_history.ChangeHandler = () => RaisePropertyChanged(() => History);
		  Action setCurrentPageIndex = () =>
		    {
		      // When pages appear and no page is selected yet, the first page is selected.
		      if (_viewerModel.Document.PageCount > 0 && !CurrentPageIndex.HasValue)
		      {
		        CurrentPageIndex = 0;
            return;
		      }

		      // If the document shrinks below the selected page, the selection is cleared.
		      if (CurrentPageIndex.HasValue && CurrentPageIndex >= _viewerModel.Document.PageCount)
		      {
		        CurrentPageIndex = null;
		      }
		    };
      // Subscriptions are skipped in design tools, but the initial page selection still runs.
      if (DesignModeDetector.NotInDesignTool)
        SubscribeToModelChanges(setCurrentPageIndex);
      setCurrentPageIndex();
    }

    /// <summary>
    /// Subscribe to viewer model's properties update event to apply certain changes 
    /// to view.
    /// </summary>
    private void SubscribeToModelChanges(Action setCurrentPageIndex)
    {
      // A new document resets the navigation history and the selection before the page count
      // handler picks a page.
      _viewerModel.Listen(m => m.Document, () =>
      {
        _history.Clear();
        CurrentPageIndex = null;
      });
      _viewerModel.Listen(m => m.Document, d => d.PageCount, setCurrentPageIndex);
      _viewerModel.Listen(m => m.IsPrimaryPaneSelected, () => RaisePropertyChanged(() => IsActive));
    }

		/// <summary>
		/// Returns history.
		/// </summary>
		public HistoryService History { get { return _history; } }

		/// <summary>
		/// Gets current page index.
		/// </summary>
		public int? CurrentPageIndex
		{
			get { return _currentPageIndex; }
			set
			{
        // An index can only be set once the page count is known; otherwise this throws.
        if (value.HasValue && !_viewerModel.Document.PageCount.HasValue)
          throw new ArgumentOutOfRangeException("Invalid page index: " + value);
        // An index outside [0, PageCount) becomes null instead of throwing.
        if (value.HasValue && (value < 0 || value >= _viewerModel.Document.PageCount))
          value = null;
        // Consecutive duplicates are kept out of the history.
        if (value.HasValue && (History.IsEmpty || History.Current != value.Value))
          History.Add(value.Value);
				SetProperty(() => CurrentPageIndex, ref _currentPageIndex, value);
			}
		}

		/// <summary>
		/// Gets a value indicating zoom mode.
		/// </summary>
		public ZoomMode ZoomMode
		{
			get { return _zoomMode; }
			set
			{
				if (!Enum.IsDefined(typeof(ZoomMode), value)) throw new ArgumentOutOfRangeException("value");
				SetProperty(() => ZoomMode, ref _zoomMode, value);
			}
		}

		/// <summary>
		/// Gets a value indication report view.
		/// </summary>
		public ViewType ViewType
		{
			get { return _viewType; }
			set
			{
				if (!Enum.IsDefined(typeof(ViewType), value)) throw new ArgumentOutOfRangeException("value");
        // Each view type keeps its own zoom, so changing the view changes ZoomValue as well.
        SetProperty(() => ViewType, ref _viewType, value, t => RaisePropertyChanged(() => ZoomValue));
			}
		}

		/// <summary>
		/// Gets a value indicating zoom value.
		/// </summary>
    public double ZoomValue
    {
      get { return _zooms[ViewType]; }
      set
      {
        // Values are clamped to [0.1, 8.0]; for example 12 is stored as 8.
        if (value < MinZoomValue)
          value = MinZoomValue;
        if (value > MaxZoomValue)
          value = MaxZoomValue;
        if (_zooms[ViewType] != value)
        {
          _zooms[ViewType] = value;
          RaisePropertyChanged(() => ZoomValue);
        }
      }
    }

		/// <summary>
		/// Gets scroll area.
		/// </summary>
		public Rect ScrollArea
		{
			get { return _scrollArea; }
			internal set
			{
				_scrollArea = value;
				RaisePropertyChanged(() => ScrollArea);
			}
		}

		/// <summary>
		/// Pages per column count.
		/// </summary>
		public int RowsCount
		{
			get { return _rowsCount; }
			set { SetProperty(() => RowsCount, ref _rowsCount, value); }
		}

		/// <summary>
		/// Pages per row count.
		/// </summary>
		public int ColumnsCount
		{
			get { return _columnsCount; }
			set { SetProperty(() => ColumnsCount, ref _columnsCount, value); }
		}

    /// <summary>
    /// Gets or sets this pane as active.
    /// </summary>
    /// <remarks>
    /// If required pane is set as active. Otherwise
    /// viewer model IsPrimaryPaneSelected property is set to arguments
    /// value.
    /// </remarks>
    public bool IsActive
    {
      get
      {
        // Exactly one pane is active, chosen by IsPrimaryPaneSelected.
        if (_viewerModel.IsPrimaryPaneSelected && (_viewerModel.PrimaryPane == this))
        {
          return true;
        }
        if ((!_viewerModel.IsPrimaryPaneSelected) && (_viewerModel.SecondaryPane == this))
        {
          return true;
        }
        return false;
      }
      set
      {
        // Deactivating one pane activates the other; a pane that belongs to neither slot throws.
        if (_viewerModel.PrimaryPane == this)
        {
          _viewerModel.IsPrimaryPaneSelected = value;
        }
        else if (_viewerModel.SecondaryPane == this)
        {
          _viewerModel.IsPrimaryPaneSelected = !value;
        }
        else 
          throw new NotSupportedException("ReportPaneViewModel.IsActive");
      }
    }

    /// <summary>
    /// Running report mouse mode.
    /// </summary>
    public MouseMode MouseMode
    {
      get { return _mouseMode; }
      set
      {
        SetProperty(() => MouseMode, ref _mouseMode, value);
        // Any mouse mode other than Pan turns off annotation creation and clears the annotation
        // selection.
        if (value != MouseMode.Pan)
        {
          _viewerModel.AnnotationKind = AnnotationKind.None;
          if (_viewerModel.Annotations != null)
            _viewerModel.Annotations.ClearSelection();
        }
      }
    }

    /// <summary>
    /// Selection area.
    /// </summary>
    public Frame SelectionFrame
    {
      get { return _selectionFrame; }
      set { SetProperty(() => SelectionFrame, ref _selectionFrame, value); }
    }

    /// <summary>
    /// Callback that supplies current scrolling position of the render UI control.
    /// </summary>
    public Func<Point> ScrollPositionGetter { private get; set; }

    /// <summary>
    /// Callback that sets current scrolling position of the render UI control.
    /// </summary>
    public Action<Point> ScrollPositionSetter { private get; set; }

    /// <summary>
    /// Page's offset inside view control.
    /// </summary>
    /// <value>View frame's upper left corner.</value>
    public Point PageOffset
    {
      set
      {
        // The scroll offset is used only in Continuous view; in other views it is ignored on set
        // and is Point.Empty on get.
        if (ViewType != ViewType.Continuous || ScrollPositionSetter == null)
          return;
        ScrollPositionSetter(value);
      }
      get
      {
        if (ViewType != ViewType.Continuous || ScrollPositionGetter == null)
          return Point.Empty;
        return ScrollPositionGetter();
      }
    }
	}
}
