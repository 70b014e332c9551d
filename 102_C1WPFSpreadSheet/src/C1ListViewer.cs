using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Media.Animation;
using System.ComponentModel;
using System.Windows.Markup;
using System.Xaml;

namespace C1.WPF.SpreadSheet
{
    /// <summary>
    /// Represents a scrollable list of items. The item container for
    /// <see cref="C1ListViewer"/> is the <see cref="C1ListViewerItem"/> class.
    /// </summary>
    [LicenseProvider]
    [StyleTypedProperty(Property = "ItemContainerStyle", StyleTargetType = typeof(C1ListViewerItem))]
    [TemplatePart(Name = ScrollViewerElementName, Type = typeof(ScrollViewer))]
    public partial class C1ListViewer : C1ItemsControl, INotifyPropertyChanged
    {

        #region Animation

        /// <summary>
        /// Animated from 0 to 1 by the move storyboard; each new value drives one interpolation
        /// step between the stored start and end of a zoom or scroll move.
        /// </summary>
        internal static readonly DependencyProperty MoveAnimationProperty = DependencyProperty.Register("MoveAnimation", typeof(double), typeof(C1ListViewer), new PropertyMetadata(1.0, (d, a) =>
        {
            (d as C1ListViewer).MoveAnimationStep((double)a.NewValue);
        }));

        /// <summary>
        /// Sets up the storyboard once per instance so every move runs the same 0-to-1 curve over
        /// half a second, easing out so the motion slows near the target.
        /// </summary>
        private void SetCustomDefaultValues()
        {
            _moveAnimation.EasingFunction = new QuadraticEase() { EasingMode = EasingMode.EaseOut };
            _moveAnimation.Duration = TimeSpan.FromMilliseconds(500);
            _moveAnimation.From = 0;
            _moveAnimation.To = 1;
            Storyboard.SetTarget(_moveAnimation, this);
            Storyboard.SetTargetProperty(_moveAnimation, new PropertyPath("MoveAnimation"));
            // Completed runs cleanup and the caller's callback; subscribing here, before any
            // Begin, means no completion is missed.
            _moveStoryboard.Completed += OnMoveAnimationCompleted;
            _moveStoryboard.Children.Add(_moveAnimation);
        }
        #endregion

        #region Constants

        internal const string ScrollViewerElementName = "ScrollViewer";
        #endregion

        #region Fields

        /// <summary>
        /// Start values captured when a pinch begins; the start offsets are stored in unzoomed
        /// units so they can be rescaled to whatever zoom the gesture reaches.
        /// </summary>
        private double _startZoom, _startHorizontalOffset, _startVerticalOffset;
        private double _startManipulationX, _startManipulationY;
        private Point _initialScreenPosition, _initialPosition, _finalPosition;
        /// <summary>
        /// Callback for the running move; replaced by each new move, so a move that is interrupted
        /// never calls its own callback.
        /// </summary>
        private Action _moveCompleted;

        #endregion

        #region Properties

        private bool _isScrolling = false;

        /// <summary> 
        /// Gets whether the <see cref="C1ListViewer"/> is currently scrolling.
        /// </summary> 
        public bool IsScrolling
        {
            get { return _isScrolling; }
        }

        /// <summary>
        /// Gets the ScrollViewer that contains a children.
        /// </summary>
        protected internal ScrollViewer ScrollViewer
        {
            get { return _elementScrollViewer; }
        }

        /// <summary>
        /// Gets the actual zoom computed between <see cref="ActualMinZoom"/> and <see cref="ActualMaxZoom"/>
        /// depending on panel's value <see cref="C1ListViewerPanel.ActualZoom"/>.
        /// </summary>
        /// <returns>
        /// The zoom value for the current panel.
        /// </returns>
        public double ActualZoom
        {
            get
            {
                // Before the items panel exists the viewer reports a zoom of 1.
                return Panel == null ? 1.0 : Panel.ActualZoom;
            }
        }

        /// <summary>
        /// Gets the minimum zoom supported for the current panel,
        /// depending on the panel's value <see cref="MinZoom"/>.
        /// </summary>
        /// <returns>
        /// The minimum zoom amount supported for the current panel.
        /// </returns>
        public double ActualMinZoom
        {
            get
            {
                // NaN, infinite or negative minimums fall back to 0, which puts no lower bound on
                // zoom.
                return double.IsNaN(MinZoom) || double.IsInfinity(MinZoom) || MinZoom < 0
                    ? 0.0
                    : MinZoom;
            }
        }

        /// <summary>
        /// Gets maximum zoom supported for the current panel,
        /// depending on the panel's value <see cref="MaxZoom"/>.
        /// </summary>
        /// <returns>
        /// The maximum zoom amount supported for the current panel.
        /// </returns>
        public double ActualMaxZoom
        {
            get
            {
                // NaN, infinite or negative maximums fall back to positive infinity, which puts no
                // upper bound on zoom.
                return double.IsNaN(MaxZoom) || double.IsInfinity(MaxZoom) || MaxZoom < 0
                    ? double.PositiveInfinity
                    : MaxZoom;
            }
        }

        /// <summary>
        /// Returns a value indicating whether the current <see cref="C1ListViewer"/> is zooming or not.
        /// </summary>
        /// <returns>
        /// True if the current <see cref="C1ListViewer"/> is zooming, otherwise, false.
        /// </returns>
        public bool IsZooming
        {
            get
            {
                return _isZooming;
            }
            // Raises PropertyChanged on every set, even when the value does not change.
            private set
            {
                _isZooming = value;
                RaisePropertyChanged("IsZooming");
            }
        }

        private bool _isZooming = false;


        #endregion

        #region Zoom

        /// <summary>
        /// Sets Zoom without the offset rescaling in OnZoomChanged, for callers that compute the
        /// scroll offsets themselves right after.
        /// </summary>
        private void SetZoom(C1ZoomUnit zoom)
        {
            _updatePostionOnZoomChanged = false;
            Zoom = zoom;
            // Restored straight after the set because the property callback runs synchronously
            // inside the assignment.
            _updatePostionOnZoomChanged = true;
        }

        private void OnMinZoomChanged(double oldValue)
        {
            if (Panel != null) Panel.Refresh();
        }

        private void OnMaxZoomChanged(double oldValue)
        {
            if (Panel != null) Panel.Refresh();
        }

        /// <summary>
        /// Without the panel or scroll viewer only the event is raised; InitializePanel copies Zoom
        /// into the panel once it exists.
        /// </summary>
        private void OnZoomChanged(C1ZoomUnit oldValue)
        {
            if (ScrollViewer != null && Panel != null)
            {
                if (_updatePostionOnZoomChanged)
                {
                    double prevHorizontalOffset = ScrollViewer.HorizontalOffset;
                    double prevVerticalOffset = ScrollViewer.VerticalOffset;

                    double prevActualZoom = Panel.ActualZoom;
                    Panel.Zoom = Zoom;
                    // A forced layout pass is needed because ActualZoom is only recalculated by
                    // the panel's layout, and the ratio below must use the new value.
                    Panel.UpdateLayout(); //update ActualZoom
                    double actualZoom = Panel.ActualZoom;
                    // Scaling offsets by the zoom ratio keeps the same content at the top left;
                    // e.g. offset 200 at zoom 1 becomes 400 at zoom 2.
                    ScrollViewer.ScrollToHorizontalOffset(prevHorizontalOffset * actualZoom / prevActualZoom);
                    ScrollViewer.ScrollToVerticalOffset(prevVerticalOffset * actualZoom / prevActualZoom);
                }
                else
                {
                    Panel.Zoom = Zoom;
                }
            }

            if (ZoomChanged != null) ZoomChanged(this, new EventArgs());
        }

        /// <summary>
        /// Converts screen point to index of an underlying item.
        /// </summary>
        /// <param name="screenPoint">
        /// A location in screen coordinates relative to <see cref="C1ListViewer"/>.
        /// </param>
        /// <returns>
        /// Index of an item or -1 if point is out of boundaries.
        /// </returns>
        public int GetIndexAt(Point screenPoint)
        {
            if (Panel != null)
                return Panel.GetIndexAt(GetAbsolutePoint(screenPoint));

            return -1;
        }

        /// <summary>
        /// Adds the scroll offsets to turn a viewport point into a rendered-content point, then
        /// lets the panel remove the zoom. Needs both Panel and ScrollViewer to be set.
        /// </summary>
        private Point GetAbsolutePoint(Point screenPoint)
        {
            return Panel.ConvertToAbsoluteCoordinates(new Point(
                ScrollViewer.HorizontalOffset + screenPoint.X,
                ScrollViewer.VerticalOffset + screenPoint.Y));
        }
        #endregion

        #region Scroll

        /// <summary>
        /// Scrolls to the vertical offset.
        /// </summary>
        /// <param name="offset">
        /// The offset value in absolute coordinates to scroll to.
        /// </param>
        public void ScrollToVerticalOffset(double offset)
        {
            if (ScrollViewer != null)
            {
                ScrollViewer.ScrollToVerticalOffset(offset);
            }
        }

        /// <summary>
        /// Scrolls to the horizontal offset.
        /// </summary>
        /// <param name="offset">
        /// The offset value in absolute coordinates to scroll to.
        /// </param>
        public void ScrollToHorizontalOffset(double offset)
        {
            if (_elementScrollViewer != null)
            {
                _elementScrollViewer.ScrollToHorizontalOffset(offset);
            }
        }

        #endregion

        #region Orientation

        /// <summary>
        /// Leaves the panel untouched; callers still invoke it when orientation changes or the
        /// panel is set up.
        /// </summary>
        private void UpdatePanelOrientation()
        {
            if (Panel != null)
            {
            }
        }
        #endregion

        #region Layout, ScrollViewer

        private bool _updatePostionOnZoomChanged = true;

        /// <summary>
        /// Copies the viewer's scroll bar settings to the template's scroll viewer; it has to run
        /// again whenever the template part is attached.
        /// </summary>
        private void UpdateScrollViewer()
        {
            if (ScrollViewer != null)
            {
                ScrollViewer.HorizontalScrollBarVisibility = HorizontalScrollBarVisibility;
                ScrollViewer.VerticalScrollBarVisibility = VerticalScrollBarVisibility;
            }
        }

        private void OnOrientationChanged(Orientation oldValue)
        {
            UpdatePanelOrientation();

            UpdateScrollViewer();

            // A panel refresh is needed because the layout axis changed.
            if (Panel != null) Panel.Refresh();
        }

        private void OnZoomModeChanged(ZoomMode oldValue)
        {
            UpdateScrollViewer();
        }

        private void OnVerticalScrollBarVisibilityChanged(ScrollBarVisibility oldValue)
        {
            UpdateScrollViewer();
        }

        private void OnHorizontalScrollBarVisibilityChanged(ScrollBarVisibility oldValue)
        {
            UpdateScrollViewer();
        }

        private void OnItemWidthChanged(double oldValue)
        {
            UpdateViewport();
        }

        private void OnItemHeightChanged(double oldValue)
        {
            UpdateViewport();
        }

        #endregion

        #region ItemContainerGenerator

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is C1ListViewerItem;
        }

        /// <summary>
        /// Binding Style to ItemStyle makes containers follow later changes to ItemStyle.
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            C1ListViewerItem uie = new C1ListViewerItem();
            uie.SetBinding(StyleProperty, new Binding().From<C1ListViewer>(this, x => x.ItemStyle));
            return uie;
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);

            var container = element as C1ListViewerItem;

            // When the item is its own container there is nothing to wrap, so no preview content
            // or template is set.
            if (element != item)
            {
                var templateSelector = ItemTemplateSelector;
                // The selector takes precedence; ItemTemplate is used only when the selector is
                // missing or returns null.
                DataTemplate template = templateSelector != null ? templateSelector.SelectTemplate(item, element) : null;
                if (template == null)
                {
                    template = ItemTemplate;
                }
                DataTemplate contentTemplate = template;
                // Visual elements are not assigned as preview content, so one element never gets a
                // second parent.
                if (!(item is FrameworkElement)) container.PreviewContent = item;
                // PreviewItemTemplate, if set, overrides the chosen template for previews.
                container.PreviewContentTemplate = PreviewItemTemplate ?? contentTemplate;
            }

            if (ItemContainerLoaded != null) ItemContainerLoaded(container, new EventArgs());
        }

        protected override void ClearContainerForItemOverride(DependencyObject element, object item)
        {
            // The event fires before clearing so handlers still see the container's content.
            var container = element as C1ListViewerItem;

            if (ItemContainerUnloading != null) ItemContainerUnloading(container, new EventArgs());

            if (element != item)
            {
                container.PreviewContent = null;
                container.PreviewContentTemplate = null;

                container.ContentTemplate = null;
                container.Content = null;

                // Resets the recycled container to preview state so its next item starts in that
                // state.
                container.State = C1ListBoxItemState.Preview;
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// Occurs when the vertical offset is changed.
        /// </summary>
        public event EventHandler VerticalOffsetChanged;

        /// <summary>
        /// Occurs when the horizontal offset is changed.
        /// </summary>
        public event EventHandler HorizontalOffsetChanged;

        /// <summary>
        /// Occurs on change zoom event.
        /// </summary>
        public event EventHandler ZoomChanged;

        /// <summary>
        /// Occurs when an item container is loaded.
        /// </summary>
        public event EventHandler ItemContainerLoaded;

        /// <summary>
        /// Occurs when an item container is unloading.
        /// </summary>
        public event EventHandler ItemContainerUnloading;

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Occurs when an item is clicked.
        /// </summary>
        public event EventHandler<EventArgs> ItemClick;

#endregion


#region Actions

        private void OnVerticalOffsetChanged()
        {
            // Only the offset along the scroll axis changes which items are visible, so only that
            // offset triggers a re-measure.
            if (Orientation == Orientation.Vertical)
                UpdateViewport();

            RaiseVerticalOffsetChanged();
        }

        private void OnHorizontalOffsetChanged()
        {
            if (Orientation == Orientation.Horizontal)
                UpdateViewport();

            RaiseHorizontalOffsetChanged();
        }

        private void RaiseVerticalOffsetChanged()
        {
            if (VerticalOffsetChanged != null) VerticalOffsetChanged(this, new EventArgs());
        }

        private void RaiseHorizontalOffsetChanged()
        {
            if (HorizontalOffsetChanged != null) HorizontalOffsetChanged(this, new EventArgs());
        }

        /// <summary>
        /// A new viewport size makes cached one-item and fill zoom values wrong, so they are
        /// invalidated before the re-measure.
        /// </summary>
        private void OnScrollViewerSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (Panel != null)
            {
                Panel.InvalidateOneItemZoom();
                Panel.InvalidateFillZoom();
            }
            UpdateViewport();
        }
#endregion

#region Init

        /// <summary>
        /// Only marks the panel for re-measure; the work happens on the next layout pass.
        /// </summary>
        internal void UpdateViewport()
        {
            if (Panel != null)
            {
                Panel.InvalidateMeasure();
            }
        }
        #endregion

        #region Clicks

        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (Panel != null)
            {
                // A null argument returns the position relative to the root element, which is the
                // frame HitTest uses here.
                Point point = e.GetPosition(null);

                // The first C1ListViewerItem among the hit elements is the one clicked.
                C1ListViewerItem listBoxItem = Extensions.HitTest(this, point)
                    .FirstOrDefault(uie => uie is C1ListViewerItem)
                    as C1ListViewerItem;

                if (listBoxItem != null)
                {
                    OnItemClick(listBoxItem, e);
                }
            }
        }

        private void OnItemClick(C1ListViewerItem listBoxItem, RoutedEventArgs e)
        {
            if (ItemClick != null)
            {
                // The sender is the clicked container, not the viewer.
                ItemClick(listBoxItem, new EventArgs());
            }
        }

#endregion

#region Handlers

        private void OnScrollDelta(object sender, C1ScrollDeltaEventArgs e)
        {
            if (Orientation == Orientation.Vertical)
            {
                // The delta is subtracted, so a positive delta moves the content toward the start.
                ScrollViewer.ScrollToVerticalOffset(ScrollViewer.VerticalOffset - e.DeltaScroll);
            }
            else
            {
                ScrollViewer.ScrollToHorizontalOffset(ScrollViewer.HorizontalOffset - e.DeltaScroll);
            }
        }

        /// <summary>
        /// Pinches that begin while zooming is off are ignored, and since IsZooming stays false,
        /// their delta and completed events are ignored too.
        /// </summary>
        private void OnZoomStarted(object sender, C1ZoomStartedEventArgs e)
        {
            if (this.ZoomMode == ZoomMode.Enabled)
            {
                IsZooming = true;

                _startZoom = ActualZoom;

                Point pt = e.GetPosition(ScrollViewer);
                _startManipulationX = pt.X;
                _startManipulationY = pt.Y;

                // Stores the pinch point in unzoomed content units so the same content point can
                // stay under the fingers.
                _startVerticalOffset = (_startManipulationY + ScrollViewer.VerticalOffset) / ActualZoom;
                double ex = ScrollViewer.ExtentWidth;
                double vw = ScrollViewer.ViewportWidth;
                // When the content is narrower than the viewport it is centered, so its origin
                // sits (extent - viewport) / 2 from the viewport, which is negative; e.g. 400 wide
                // in 600 gives -100.
                double exOffsetX = ex >= vw ? ScrollViewer.HorizontalOffset : (ex - vw) / 2.0;
                _startHorizontalOffset = (_startManipulationX + exOffsetX) / ActualZoom;
            }
        }

        private void OnZoomDelta(object sender, C1ZoomDeltaEventArgs e)
        {
            if (IsZooming)
            {
                // The scale is cumulative, so it is applied to the zoom at the start of the
                // gesture, not the current one, and clamped to the allowed range.
                SetZoom(new C1ZoomUnit(Math.Max(ActualMinZoom, Math.Min(ActualMaxZoom, _startZoom * e.UniformCumulativeScale))));
                // A layout pass brings ActualZoom and the panel size up to date before the offsets
                // are computed.
                this.UpdateLayout();

                // Offset = anchor in content × new zoom - finger position + pan, so the pinched
                // point follows the fingers; clamped between 0 and the panel size.
                double vo = Math.Max(0, Math.Min(Panel.ActualHeight, _startVerticalOffset * ActualZoom - _startManipulationY + e.CumulativeTranslation.Y));
                double ho = Math.Max(0, Math.Min(Panel.ActualWidth, _startHorizontalOffset * ActualZoom - _startManipulationX + e.CumulativeTranslation.X));
                ScrollViewer.ScrollToVerticalOffset(vo);
                ScrollViewer.ScrollToHorizontalOffset(ho);
            }
        }

        private void OnZoomCompleted(object sender, C1ZoomCompletedEventArgs e)
        {
            if (IsZooming)
            {
                UpdateRenderAtScale();
                IsZooming = false;

                UpdateViewport();
            }
        }


#endregion

#region ZoomToScreenPosition

        private void UpdateRenderAtScale()
        {
        }

        private void BeginMoveStoryboard(
            Point? anchoredScreenPosition = null,
            Point? finalPosition = null,
            double? finalZoom = null,
            Action completed = null)
        {
            // With no move running, the move is anchored at the given screen point (or the top
            // left corner) and starts from the current view.
            if (_moveStoryboard.GetCurrentState() != ClockState.Active)
            {
                _initialScreenPosition = anchoredScreenPosition ?? new Point();
                _initialPosition = GetAbsolutePoint(_initialScreenPosition);
                _initialZoom = Math.Max(ActualMinZoom, Math.Min(ActualMaxZoom, ActualZoom));
            }
            else
            {
                // A running move is stopped and restarted from the current view, keeping the
                // previous move's screen anchor. Its completion callback is dropped when
                // _moveCompleted is overwritten below.
                _moveStoryboard.Stop();
                _initialPosition = GetAbsolutePoint(_initialScreenPosition);
                _initialZoom = Math.Max(ActualMinZoom, Math.Min(ActualMaxZoom, ActualZoom));
            }
            IsZooming = true;
            _moveCompleted = completed;

            // Without a target position the anchored content point stays where it is, so only the
            // zoom changes.
            _finalPosition = finalPosition ?? _initialPosition;
            _finalZoom = Math.Max(ActualMinZoom, Math.Min(ActualMaxZoom, finalZoom ?? ActualZoom));
            _moveStoryboard.Begin();
        }

        private void OnMoveAnimationCompleted(object sender, EventArgs e)
        {
            UpdateRenderAtScale();
            IsZooming = false;
            UpdateViewport();


            if (_moveCompleted != null)
            {
                _moveCompleted();
                _moveCompleted = null;
            }
        }

        private Storyboard _moveStoryboard = new Storyboard();
        private DoubleAnimation _moveAnimation = new DoubleAnimation();
        private double _initialZoom = 1.0, _finalZoom = 1.0;

        /// <summary>
        /// coef runs from 0 to 1. Zoom is interpolated on a log scale, so each equal step
        /// multiplies the zoom by the same factor; e.g. from 1 to 4, coef 0.5 gives 2. Position is
        /// interpolated linearly in content coordinates.
        /// </summary>
        private void MoveAnimationStep(double coef)
        {
            double zoom = _initialZoom;
            double targetCoef = _finalZoom / _initialZoom;
            // When the zoom does not change, the zoom set and the layout pass are skipped.
            if (targetCoef != 1)
            {
                zoom = _initialZoom * Math.Exp(Math.Log(targetCoef) * coef);
                SetZoom(new C1ZoomUnit(zoom));
                this.UpdateLayout();
            }

            double vo, ho;
            double approxX = _initialPosition.X + (_finalPosition.X - _initialPosition.X) * coef;
            double approxY = _initialPosition.Y + (_finalPosition.Y - _initialPosition.Y) * coef;

            // The panel's render size is converted into zoomed content size to give the upper
            // clamp for the offsets.
            var zoomSize = Panel.ConvertToRenderCoordinates(Panel.ConvertFromLayoutCoordinates(Panel.RenderSize));
            // Scrolls so that the interpolated content point lands under the anchored screen
            // point.
            ho = Math.Max(0, Math.Min(zoomSize.Width, Panel.ConvertToRenderCoordinates(approxX) - _initialScreenPosition.X));
            vo = Math.Max(0, Math.Min(zoomSize.Height, Panel.ConvertToRenderCoordinates(approxY) - _initialScreenPosition.Y));
            ScrollViewer.ScrollToHorizontalOffset(ho);
            ScrollViewer.ScrollToVerticalOffset(vo);
        }

        #region BringIntoView

        /// <summary>
        /// Scrolls the children so that the specified area is visible.
        /// </summary>
        /// <param name="area">
        /// Absolute coordinates of an area to make visible.
        /// </param>
        /// <param name="changeZoomIfNecessary">
        /// Indicates whether an area should fit to visible preview area.
        /// If true then zoom to fit an area maximum, otherwise animate only scroll position without scale.
        /// </param>
        /// <param name="completed">
        /// This action is called after animation is completed.
        /// </param>
        public void BringIntoView(Rect area, bool changeZoomIfNecessary = true, Action completed = null)
        {
            if (ScrollViewer != null)
            {
                double actualZoom = ActualZoom;
                Point point;
                double zoom = actualZoom;
                if (changeZoomIfNecessary)
                    zoom = Math.Max(ActualMinZoom, Math.Min(ActualMaxZoom, Math.Min(actualZoom, Panel.FillZoom)));
                double offsetX, offsetY;
                if (Orientation == Orientation.Vertical)
                {
                    // Centers the area along the scroll axis when it fits; if it is taller than
                    // the viewport the top edge goes to the top. The cross-axis offset is left as
                    // it is.
                    offsetY = Math.Max(0, (ScrollViewer.ActualHeight - area.Height) / 2.0);
                    offsetX = Panel.ConvertToAbsoluteCoordinates(ScrollViewer.HorizontalOffset);
                    offsetY = Panel.ConvertToAbsoluteCoordinates(area.Top - offsetY);
                    point = new Point(offsetX, offsetY);
                }
                else
                {
                    offsetX = Math.Max(0, (ScrollViewer.ActualWidth - area.Width) / 2.0);
                    offsetX = Panel.ConvertToAbsoluteCoordinates(area.Left - offsetX);
                    offsetY = Panel.ConvertToAbsoluteCoordinates(ScrollViewer.VerticalOffset);
                    point = new Point(offsetX, offsetY);
                }
                BeginMoveStoryboard(finalPosition: point, finalZoom: zoom, completed: completed);
            }
        }

        /// <summary>
        /// Scrolls the children so that the specified item is visible.
        /// </summary>
        /// <param name="index">
        /// The underlying index of an item to make visible.
        /// </param>
        /// <param name="subOffset">
        /// The offset on an item to make visible relatively to an item's left top corner.
        /// </param>
        /// <param name="changeZoomIfNecessary">
        /// Indicates whether an area should fit to visible preview area.
        /// If true then zoom to fit an area maximum, otherwise animate only scroll position without scale.
        /// </param>
        /// <param name="completed">
        /// This action is called after animation is completed.
        /// </param>
        public void BringIndexIntoView(int index, Rect subOffset = new Rect(),
            bool changeZoomIfNecessary = true, Action completed = null)
        {
            // Requires the panel to exist. An empty sub-rectangle (the default Rect()) brings the
            // whole item into view.
            Rect itemPosition = Panel.GetItemPosition(index);
            if (!subOffset.IsEmpty)
            {
                // subOffset is given in unzoomed item units, so it is scaled before being added to
                // the item's rendered position.
                subOffset = Panel.ConvertToRenderCoordinates(subOffset);   // apply zoom to suboffset
                itemPosition = new Rect(itemPosition.X + subOffset.X, itemPosition.Y + subOffset.Y,
                    subOffset.Width, subOffset.Height);
            }
            BringIntoView(itemPosition, changeZoomIfNecessary, completed);
        }

#endregion

#region Animation

        /// <summary>
        /// Animates zooming scale.
        /// </summary>
        /// <param name="targetZoom">
        /// The target zoom value.
        /// </param>
        /// <param name="screenPoint">
        /// In these screen coordinates the view will stay immobile.
        /// </param>
        /// <param name="completed">
        /// This action is called after animation is completed.
        /// </param>
        public void ZoomAnimation(double targetZoom, Point screenPoint, Action completed)
        {
            BeginMoveStoryboard(screenPoint, finalZoom: targetZoom, completed: completed);
        }

        #endregion

        #region PreviewZoom

        // PNG bitmap size limit is 2 Gb.
        // D3DImage maxim texture size with software implementation is 2048.
        // https://msdn.microsoft.com/en-us/library/windows/desktop/ff684177(v=vs.85).aspx
        private double CalculateMaxScaleForBitmapCache()
        {
            int bitmapMaxSize = 2048;
            Size maxSize = Panel.GetMaximumItemSize();
            double max = Math.Min(bitmapMaxSize / maxSize.Width, bitmapMaxSize / maxSize.Height);
            return Math.Min(ActualZoom, max);
        }

#endregion

#endregion

        /// <summary>
        /// Raises the <see cref="PropertyChanged"/> event. 
        /// </summary>
        /// <param name="propertyName">The name of the property that changed.</param>
        protected void RaisePropertyChanged(string propertyName)
        {
            // A null or empty name is passed on unchanged.
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

    }
}
