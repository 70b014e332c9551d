namespace GrapeCity.Viewer.Common.Model
{
	using System;
	using GrapeCity.Viewer.Common.Implementation;
	using GrapeCity.Viewer.Common.Model.Annotations;

	/// <summary>Represents a single report pane.</summary>
	public sealed class ReportPaneModel : ActiveModel
	{
		private int? _currentPageIndex;
		private readonly HistoryService _history = new HistoryService();
		private ZoomMode _zoomMode;
		private ViewType _viewType;
		private ScrollingMode _scrollingMode;
		private bool _isPagedScrolling;
		private Rect _scrollArea;
		private readonly ViewerModel _viewerModel;
		private int _rowsCount = 2;
		private int _columnsCount = 3;
		private MouseMode _mouseMode = MouseMode.Pan;
		private Frame _selectionFrame = Frame.Empty;
		/// <summary>The minimum zoom value.</summary>
		public const double MinZoomValue = 0.1d;
		/// <summary>The maximum zoom value.</summary>
		public const double MaxZoomValue = 8.0d;
		private readonly System.Collections.Generic.IDictionary<ViewType, double> _zooms = new System.Collections.Generic.Dictionary<ViewType, double>
		{
			{ViewType.SinglePage, 1d},
			{ViewType.Continuous, 1d},
			{ViewType.MultiPage, 1d}
		};

		/// <summary>Initializes a new instance of the <see cref="ReportPaneModel"/> class.</summary>
		/// <param name="viewerModel">A <see cref="ViewerModel"/>.</param>
		public ReportPaneModel(ViewerModel viewerModel)
		{
			if (viewerModel == null) {
				throw new ArgumentNullException("viewerModel");
			}
			_viewerModel = viewerModel;
			// Any change in the page history is reported as a History property change, so anything
			// bound to History refreshes.
			_history.ChangeHandler = () => RaisePropertyChanged(() => History);
			// Selects the first page once the document has pages and none is selected, and drops
			// the index when the page count shrinks below it. For example, going from 5 pages to 3
			// with index 4 sets it to null. A null page count compares as false here, so nothing
			// changes.
			Action setCurrentPageIndex = () => {
				var pageCount = _viewerModel.Document.PageCount;
				if (pageCount > 0 && !CurrentPageIndex.HasValue) {
					CurrentPageIndex = 0;
					return;
				}
				if (CurrentPageIndex >= pageCount) {
					CurrentPageIndex = null;
				}
			};
			// The pane listens to the document only outside the design tool.
			if (GrapeCity.QuaveRen.Viewer.Common.Internal.DesignHelper.NotInDesignTool) {
				SubscribeToModelChanges(setCurrentPageIndex);
			}
			// Runs once now so the pane starts in step with the document it already has.
			setCurrentPageIndex();
		}

		/// <summary>Subcribes to the model changes.</summary>
		/// <param name="setCurrentPageIndex">The method that sets the current page index to the given page index.</param>
		private void SubscribeToModelChanges(Action setCurrentPageIndex)
		{
			// A new document makes the old history and page index meaningless, so both are reset.
			_viewerModel.Listen(m => m.Document, () => {
				_history.Clear();
				CurrentPageIndex = null;
			});
			_viewerModel.Listen(m => m.Document, d => d.PageCount, setCurrentPageIndex);
			// IsActive is worked out from IsPrimaryPaneSelected, so its change is raised here.
			_viewerModel.Listen(m => m.IsPrimaryPaneSelected, () => RaisePropertyChanged(() => IsActive));
		}

		/// <summary>Gets the history of processed pages.</summary>
		public HistoryService History
		{
			get { return _history; }
		}

		/// <summary>Gets or sets the current page index.</summary>
		public int? CurrentPageIndex
		{
			get { return _currentPageIndex; }
			set
			{
				if (value.HasValue) {
					// An index with no known page count throws. An index outside 0..PageCount-1
					// becomes null instead of throwing.
					if (!_viewerModel.Document.PageCount.HasValue) {
						throw new ArgumentOutOfRangeException("Invalid page index: " + value);
					}
					if (value < 0 || value >= _viewerModel.Document.PageCount.Value) {
						value = null;
					}
					// Setting the page already on top of the history adds no duplicate entry.
					if (value.HasValue && (History.IsEmpty || History.Current != value.Value)) {
						History.Add(value.Value);
					}
				}
				SetProperty(() => CurrentPageIndex, ref _currentPageIndex, value);
			}
		}

		/// <summary>Gets or sets the zooming mode.</summary>
		public ZoomMode ZoomMode
		{
			get { return _zoomMode; }
			set
			{
				if (!Enum.IsDefined(typeof(ZoomMode), value)) {
					throw new ArgumentOutOfRangeException("value");
				}
				SetProperty(() => ZoomMode, ref _zoomMode, value);
			}
		}

		/// <summary>Gets or sets the view type.</summary>
		public ViewType ViewType
		{
			get { return _viewType; }
			set
			{
				if (!Enum.IsDefined(typeof(ViewType), value)) {
					throw new ArgumentOutOfRangeException("value");
				}
				// ViewType still holds the old value here, so the new one is passed in.
				UpdatePagedScrolling(value, ScrollingMode);
				// Each view type keeps its own zoom, so switching views changes ZoomValue as well.
				SetProperty(() => ViewType, ref _viewType, value, t => RaisePropertyChanged(() => ZoomValue));
			}
		}

		/// <summary>Gets the zoom value.</summary>
		public double ZoomValue
		{
			get { return _zooms[ViewType]; }
			set
			{
				// Clamped to 0.1..8, so 10 is stored as 8 and 0.05 as 0.1.
				if (value < MinZoomValue) {
					value = MinZoomValue;
				}
				if (value > MaxZoomValue) {
					value = MaxZoomValue;
				}
				if (_zooms[ViewType] != value) {
					_zooms[ViewType] = value;
					RaisePropertyChanged(() => ZoomValue);
				}
			}
		}

		/// <summary>Gets or sets the scrolling mode.</summary>
		public ScrollingMode ScrollingMode
		{
			get { return _scrollingMode; }
			set
			{
				if (_scrollingMode == value) {
					return;
				}
				_scrollingMode = value;
				UpdatePagedScrolling(ViewType, value);
				RaisePropertyChanged(() => ScrollingMode);
			}
		}

		/// <summary>Gets a value indicating whether a scrolling is paged.</summary>
		public bool IsPagedScrolling
		{
			get { return _isPagedScrolling; }
			private set
			{
				// Raises even when the value has not changed.
				_isPagedScrolling = value;
				RaisePropertyChanged(() => IsPagedScrolling);
			}
		}

		/// <summary>Gets the scroll area.</summary>
		public Rect ScrollArea
		{
			get { return _scrollArea; }
			internal set
			{
				_scrollArea = value;
				RaisePropertyChanged(() => ScrollArea);
			}
		}

		/// <summary>Gets or sets the rows count.</summary>
		public int RowsCount
		{
			get { return _rowsCount; }
			set { SetProperty(() => RowsCount, ref _rowsCount, value); }
		}

		/// <summary>Gets or sets the columns count.</summary>
		public int ColumnsCount
		{
			get { return _columnsCount; }
			set { SetProperty(() => ColumnsCount, ref _columnsCount, value); }
		}

		/// <summary>Gets or sets a value indicating whether the pane is active.</summary>
		public bool IsActive
		{
			get
			{
				// The primary pane is active while it is selected, and the secondary pane is
				// active while it is not.
				if (_viewerModel.IsPrimaryPaneSelected)
				{
					var primaryPane = _viewerModel.PrimaryPane;
					var pane = this;
					if (primaryPane == pane)
					{
						return true;
					}
				}
				return !_viewerModel.IsPrimaryPaneSelected && _viewerModel.SecondaryPane == this;
			}
			set
			{
				var primaryPane = _viewerModel.PrimaryPane;
				var pane = this;
				// Activating the secondary pane deselects the primary pane. A pane that is neither
				// of the two throws.
				if (primaryPane == pane)
				{
					_viewerModel.IsPrimaryPaneSelected = value;
					return;
				}
				if (_viewerModel.SecondaryPane == this)
				{
					_viewerModel.IsPrimaryPaneSelected = !value;
					return;
				}
				throw new NotSupportedException("ReportPaneViewModel.IsActive");
			}
		}

		/// <summary>Gets or sets the mouse mode.</summary>
		public MouseMode MouseMode
		{
			get { return _mouseMode;}
			set
			{
				SetProperty(() => MouseMode, ref _mouseMode, value);
				// Any mode other than annotation selection resets the annotation kind and clears
				// the annotation selection, even when the mode is unchanged.
				if (value != MouseMode.AnnotationSelection)
				{
					_viewerModel.AnnotationKind = AnnotationKind.None;
					_viewerModel.Annotations?.ClearSelection();
				}
			}
		}

		/// <summary>Gets or sets the selection frame.</summary>
		public Frame SelectionFrame
		{
			get { return _selectionFrame; }
			set { SetProperty(() => SelectionFrame, ref _selectionFrame, value); }
		}

		/// <summary>Gets or sets the method to get the position of a page offset.</summary>
		public Func<Point> ScrollPositionGetter { private get; set; }

		/// <summary>Gets or sets the method to set the position of a page offset.</summary>
		public Action<Point> ScrollPositionSetter { private get; set; }
		/// <summary>Gets or sets the positon of a page offset.</summary>
		public Point PageOffset
		{
			get
			{
				// The offset exists only in single-page view. Other views read Point.Empty and
				// ignore writes.
				switch (ViewType)
				{
					case ViewType.SinglePage:
						if (ScrollPositionGetter != null)
						{
							return ScrollPositionGetter();
						}
						break;
				}
				return Point.Empty;
			}
			set
			{
				if (ViewType == ViewType.SinglePage && ScrollPositionSetter != null)
				{
					ScrollPositionSetter(value);
				}
			}
		}

		private void UpdatePagedScrolling(ViewType viewType, ScrollingMode scrollingMode)
		{
			// Scrolling is paged only in Paged mode and outside single-page view.
			IsPagedScrolling = scrollingMode == ScrollingMode.Paged && viewType != ViewType.SinglePage;
		}
	}
}
