/*
 * Holds the view state of one report pane: the current page with its navigation history, a zoom
 * for each view type, the view type, the mouse mode, the selection frame and scroll hooks supplied
 * by the view. The constructor binds the pane to a ViewerModel. Outside design tools it also
 * listens to that model, so a new document clears the history and the page, page count changes
 * bring the current page back into range, and pane selection changes re-raise IsActive. Setters
 * validate or clamp input before storing it and raising property change notifications.
 */
using System;
using System.Linq.Expressions;
using GrapeCity.Viewer.Common.Implementation;
using GrapeCity.Viewer.Common.Model.Annotations;


namespace GrapeCity.Viewer.Common.Model
{
    public sealed class ReportPaneModel : ActiveModel
	{
        /// <summary>
        /// Lower and upper bounds that ZoomValue clamps to.
        /// </summary>
        public const double MinZoomValue = 0.1;

        public const double MaxZoomValue = 8d;

        private readonly ViewerModel _viewerModel;

        private readonly HistoryService _history=new HistoryService();

        private int? _currentPageIndex;

        private ZoomMode _zoomMode;

	    private ViewType _viewType;

	    private int _rowsCount = 2;

		private int _columnsCount = 3;
        
        private Rect _scrollArea;

        private MouseMode _mouseMode = Model.MouseMode.Pan;

        private Frame _selectionFrame = Frame.Empty;

        /// <summary>
        /// Zoom is kept separately for each view type, and each starts at 1.0, so switching
        /// ViewType brings back that type's last zoom. ZoomValue reads and writes the entry for the
        /// current ViewType.
        /// </summary>
        private readonly System.Collections.Generic.IDictionary<ViewType, double> _zooms = new System.Collections.Generic.Dictionary<ViewType, double>
			{
                { Model.ViewType.SinglePage, 1.0 }, 
                { Model.ViewType.Continuous, 1.0 }, 
                { Model.ViewType.MultiPage, 1.0 }
			};

        public ReportPaneModel(ViewerModel viewerModel)
        {
            if (viewerModel == null) throw new System.ArgumentNullException(nameof(viewerModel));
            _viewerModel = viewerModel;

            _history.ChangeHandler = () => this.RaisePropertyChanged(() => History);
            // Keeps the current page consistent with the page count. With pages but no current
            // page it selects the first one, and when the count drops to or below the current
            // index it clears it. Example: index 4 and a new count of 3 give null; no index and a
            // count of 5 give 0.
            Action setCurrentPageIndex = () =>
            {
                var newPageCount = _viewerModel.Document.PageCount;
                if (newPageCount > 0 && !CurrentPageIndex.HasValue)
                {
                    CurrentPageIndex = 0;
                }
                else if (CurrentPageIndex.HasValue && CurrentPageIndex >= newPageCount)
                {
                    CurrentPageIndex = null;
                }
            };
            // In design tools no listeners are attached, but the page index is still set once from
            // the current document.
            if (DesignModeDetector.NotInDesignTool)
                SubscribeToModelChanges(setCurrentPageIndex);
            setCurrentPageIndex();
        }

	    private void SubscribeToModelChanges(Action setCurrentPageIndex)
        {
            // A new document invalidates both the navigation history and the page index, so both
            // are reset.
            _viewerModel.Listen(m => m.Document, () =>
                {
                    _history.Clear();
                    CurrentPageIndex = null;
                });
            _viewerModel.Listen(m => m.Document, d => d.PageCount, setCurrentPageIndex);
            // IsActive is derived from the ViewerModel, so its change notification is raised here
            // and not by its own setter.
            _viewerModel.Listen(m => m.IsPrimaryPaneSelected, () => this.RaisePropertyChanged(() => IsActive));
        }

        public HistoryService History
        {
            get
            {
                return _history;
            }
        }

        public int? CurrentPageIndex
        {
            get { return _currentPageIndex; }
            set
            {
                if (value.HasValue)
                {
                    // A page cannot be set while the document has no page count; clearing with
                    // null is still allowed.
                    if (_viewerModel.Document.PageCount == null)
                        throw new ArgumentOutOfRangeException("Invalid page index: " + value);
                    // Out-of-range indices become null instead of throwing: with 5 pages, both 5
                    // and -1 clear the current page.
                    if ((value < 0) || (value >= _viewerModel.Document.PageCount))
                        value = null;
                    if (value != null)
                    {
                        // Setting the same page several times in a row adds only one history
                        // entry.
                        if (History.IsEmpty || History.Current != value.Value)
                            History.Add(value.Value);
                    }
                }
                this.SetProperty(() => this.CurrentPageIndex, ref _currentPageIndex, value);
            }
        }

        public ZoomMode ZoomMode
        {
            get { return _zoomMode; }
            set
            {
                // Enum.IsDefined rejects cast integers that name no member.
                if (!Enum.IsDefined(typeof(ZoomMode), value)) {
                    throw new ArgumentOutOfRangeException("value");
                }
                this.SetProperty(() => this.ZoomMode, ref _zoomMode, value);
            }
        }

	    public ViewType ViewType
	    {
            get
            {
                return _viewType;
            }
            set
            {
                if (!Enum.IsDefined(typeof(ViewType), value))
				{
					throw new ArgumentOutOfRangeException("value");
				}
                // ZoomValue is also reported as changed, because it now reads the zoom of the new
                // view type.
                this.SetProperty(() => this.ViewType, ref _viewType, value, t => this.RaisePropertyChanged(() => ZoomValue));
	        }
	    }

        public double ZoomValue {
            get { return _zooms[ViewType]; }
            set {
                // Values are clamped, not rejected: 12 becomes 8 and 0.05 becomes 0.1.
                if (value < MinZoomValue)
                    value = MinZoomValue;
                if (value > MaxZoomValue)
                    value = MaxZoomValue;

                // Notification is raised only when the stored zoom for the current view type
                // actually changes.
                if (_zooms[ViewType] != value)
                {
                    _zooms[ViewType] = value;
                    this.RaisePropertyChanged(() => ZoomValue);
                } 
            }
        }

        public Rect ScrollArea
        {
            get
            {
                return _scrollArea;
            }
            // Raises a change on every set, even when the new value is equal to the old one.
            internal set
            {
                _scrollArea = value;
                this.RaisePropertyChanged(() => ScrollArea);
            }
        }

	    /// <summary>
	    /// No range checks are applied to the rows or columns counts.
	    /// </summary>
	    public int RowsCount {
			get { return _rowsCount; }
			set { this.SetProperty(() => RowsCount, ref _rowsCount, value); }
	    }

	    public int ColumnsCount {
			get { return _columnsCount; }
			set { this.SetProperty(() => ColumnsCount, ref _columnsCount, value); }
	    }

	    public bool IsActive
	    {
            get
            {
                // The pane is active when the viewer's selection flag points at the slot, primary
                // or secondary, that holds this instance.
                if ((_viewerModel.IsPrimaryPaneSelected) && (ReferenceEquals(_viewerModel.PrimaryPane, this)))
                    return true;
                if ((!_viewerModel.IsPrimaryPaneSelected) && (ReferenceEquals(_viewerModel.SecondaryPane, this)))
                    return true;
                return false;
            }
            set
            {
                // For the secondary pane the flag is inverted, so activating it sets
                // IsPrimaryPaneSelected to false. A pane in neither slot cannot be toggled.
                if (ReferenceEquals(_viewerModel.PrimaryPane, this))
                    _viewerModel.IsPrimaryPaneSelected = value;
                else if (ReferenceEquals(_viewerModel.SecondaryPane, this))
                    _viewerModel.IsPrimaryPaneSelected = !value;
                else
                    throw new NotSupportedException("ReportPaneViewModel.IsActive");
            }
	    }

        public MouseMode MouseMode
        {
            get
            {
                return _mouseMode;
            }
            set
            {
                this.SetProperty(() => this.MouseMode, ref _mouseMode, value);
                // Any mode other than Pan ends annotation work: the annotation kind is reset and,
                // when annotations exist, their selection is cleared.
                if (value != MouseMode.Pan)
                {
                    _viewerModel.AnnotationKind = AnnotationKind.None;
                    if (_viewerModel.Annotations != null)
                        _viewerModel.Annotations.ClearSelection();
                }
            }
        }

        public Frame SelectionFrame
        {
            get
            {
                return _selectionFrame;
            }
            set
            {
                this.SetProperty(() => this.SelectionFrame, ref _selectionFrame, value);
            }
        }

	    /// <summary>
	    /// Supplied by the view so the model can read and move the scroll position; outside this
	    /// class both can only be set.
	    /// </summary>
	    public Func<Point> ScrollPositionGetter
        {
            private get;
            set;
        }

        public Action<Point> ScrollPositionSetter
        {
            private get;
            set;
        }

        public Point PageOffset
        {
            get
            {
                // The offset applies only in single page view. Other view types, or a missing
                // hook, return Point.Empty and ignore sets.
                if (_viewType != Common.Model.ViewType.SinglePage || ScrollPositionGetter == null)
                    return Point.Empty;
                return ScrollPositionGetter();
            }
            set
            {
                if (_viewType != Common.Model.ViewType.SinglePage || ScrollPositionSetter == null)
                    return;
                ScrollPositionSetter(value);
            }
        }
	}
}
