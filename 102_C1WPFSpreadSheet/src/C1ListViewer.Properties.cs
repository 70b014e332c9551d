/*
 * Declares the dependency properties of C1ListViewer: item size, orientation, zoom value and
 * limits, zoom mode, scroll bar visibility and several appearance brushes. Each property that has
 * a change callback goes through a static handler. The handler casts the sender back to
 * C1ListViewer and calls an instance method with the old value. Those instance methods, in the
 * class's other partial files, remeasure or refresh the items panel or push settings into the
 * template's ScrollViewer. Properties without a callback only store a value, and a new value has
 * no immediate effect.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

using System.Windows.Media;

namespace C1.WPF.SpreadSheet    
{
    #region DependencyProperties

    public partial class C1ListViewer : C1ItemsControl
    {
        /// <summary>
        /// Defaults to NaN. A change goes through OnItemWidthChanged to UpdateViewport, which only
        /// invalidates the panel's measure, so nothing happens before the items panel exists.
        /// </summary>
        public double ItemWidth
        {
            get { return (double)GetValue(ItemWidthProperty); }
            set { SetValue(ItemWidthProperty, value); }
        }

        public static readonly DependencyProperty ItemWidthProperty =
            DependencyProperty.Register("ItemWidth", typeof(double), 
            typeof(C1ListViewer),
            new PropertyMetadata(double.NaN, 
                new PropertyChangedCallback(OnItemWidthPropertyChanged)));

        /// <summary>
        /// Callbacks of this shape only forward the old value; the instance method reads the new
        /// value from the property itself. The assertion runs only in debug builds.
        /// </summary>
        private static void OnItemWidthPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var owner = d as C1ListViewer;
            Debug.Assert(owner != null);

            var oldValue = (double)e.OldValue;
            owner.OnItemWidthChanged(oldValue);
        }

        /// <summary>
        /// Behaves like ItemWidth: defaults to NaN, and a change only invalidates the panel's
        /// measure once the panel exists.
        /// </summary>
        public double ItemHeight
        {
            get { return (double)GetValue(ItemHeightProperty); }
            set { SetValue(ItemHeightProperty, value); }
        }

        public static readonly DependencyProperty ItemHeightProperty =
            DependencyProperty.Register("ItemHeight", typeof(double), 
            typeof(C1ListViewer),
            new PropertyMetadata(double.NaN,
                new PropertyChangedCallback(OnItemHeightPropertyChanged)));

        private static void OnItemHeightPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var owner = d as C1ListViewer;
            Debug.Assert(owner != null);

            var oldValue = (double)e.OldValue;
            owner.OnItemHeightChanged(oldValue);
        }

        /// <summary>
        /// PrepareContainerForItemOverride sets this as each generated container's
        /// PreviewContentTemplate. When it is null, the container falls back to the template from
        /// ItemTemplateSelector or, failing that, ItemTemplate.
        /// </summary>
        public DataTemplate PreviewItemTemplate
        {
            get { return (DataTemplate)GetValue(PreviewItemTemplateProperty); }
            set { SetValue(PreviewItemTemplateProperty, value); }
        }
        
        public static readonly DependencyProperty PreviewItemTemplateProperty =
            DependencyProperty.Register("PreviewItemTemplate", typeof(DataTemplate), 
            typeof(C1ListViewer),
            null);
        
        /// <summary>
        /// Defaults to Vertical. It decides which scroll offset change triggers UpdateViewport,
        /// which axis OnScrollDelta scrolls, and on which axis BringIntoView centres the target
        /// area.
        /// </summary>
        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }
        
        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register("Orientation", typeof(Orientation), 
            typeof(C1ListViewer),
            new PropertyMetadata(Orientation.Vertical,
                new PropertyChangedCallback(OnOrientationPropertyChanged)));

        /// <summary>
        /// A change runs UpdatePanelOrientation, UpdateScrollViewer and then Panel.Refresh when the
        /// panel exists.
        /// </summary>
        private static void OnOrientationPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var owner = d as C1ListViewer;
            Debug.Assert(owner != null);

            var oldValue = (Orientation)e.OldValue;
            owner.OnOrientationChanged(oldValue);
        }

        /// <summary>
        /// Defaults to true and has no change callback.
        /// </summary>
        public bool RefreshWhileScrolling
        {
            get { return (bool)GetValue(RefreshWhileScrollingProperty); }
            set { SetValue(RefreshWhileScrollingProperty, value); }
        }
        
        public static readonly DependencyProperty RefreshWhileScrollingProperty =
            DependencyProperty.Register("RefreshWhileScrolling", typeof(bool), 
            typeof(C1ListViewer),
            new PropertyMetadata(true));

        /// <summary>
        /// Defaults to 0.5 and has no change callback, so a new value is seen only when other code
        /// reads it.
        /// </summary>
        public double ViewportGap
        {
            get { return (double)GetValue(ViewportGapProperty); }
            set { SetValue(ViewportGapProperty, value); }
        }
        
        public static readonly DependencyProperty ViewportGapProperty =
            DependencyProperty.Register("ViewportGap", typeof(double),
            typeof(C1ListViewer),
            new PropertyMetadata(0.5));
        
        /// <summary>
        /// Defaults to 5.0 and, like ViewportGap, has no change callback.
        /// </summary>
        public double ViewportPreviewGap
        {
            get { return (double)GetValue(ViewportPreviewGapProperty); }
            set { SetValue(ViewportPreviewGapProperty, value); }
        }

        public static readonly DependencyProperty ViewportPreviewGapProperty =
            DependencyProperty.Register("ViewportPreviewGap", typeof(double),
            typeof(C1ListViewer),
            new PropertyMetadata(5.0));

        /// <summary>
        /// This is the requested zoom; the panel's ActualZoom may differ. On change, OnZoomChanged
        /// copies the value into Panel.Zoom. Unless the value was set through SetZoom during a
        /// gesture or animation, it also rescales the scroll offsets. For example, an offset of 200
        /// at ActualZoom 1.0 becomes 400 at 2.0. ZoomChanged is raised even when no panel exists.
        /// </summary>
        public C1ZoomUnit Zoom
        {
            get { return (C1ZoomUnit)GetValue(ZoomProperty);}
            set { SetValue(ZoomProperty, value); }
        }
        
        public static readonly DependencyProperty ZoomProperty =
            DependencyProperty.Register("Zoom", typeof(C1ZoomUnit),
            typeof(C1ListViewer),
            new PropertyMetadata(new C1ZoomUnit(1.0),
                new PropertyChangedCallback(OnZoomPropertyChanged)));

        private static void OnZoomPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var owner = d as C1ListViewer;
            Debug.Assert(owner != null);

            var oldValue = (C1ZoomUnit)e.OldValue;
            owner.OnZoomChanged(oldValue);
        }

        /// <summary>
        /// Defaults to 0.3. ActualMinZoom maps NaN, infinity or a negative value to 0. Pinch,
        /// BringIntoView and animated zoom clamp to ActualMinZoom, and a change refreshes the
        /// panel.
        /// </summary>
        public double MinZoom
        {
            get { return (double)GetValue(MinZoomProperty); } 
            set { SetValue(MinZoomProperty, value); }
        }
        
        public static readonly DependencyProperty MinZoomProperty =
            DependencyProperty.Register("MinZoom", typeof(double), 
            typeof(C1ListViewer),
            new PropertyMetadata(0.3,
                new PropertyChangedCallback(OnMinZoomPropertyChanged)));

        private static void OnMinZoomPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var owner = d as C1ListViewer;
            Debug.Assert(owner != null);

            var oldValue = (double)e.OldValue;
            owner.OnMinZoomChanged(oldValue);
        }

        /// <summary>
        /// Defaults to 3.0. ActualMaxZoom maps NaN, infinity or a negative value to positive
        /// infinity. For example, a pinch that starts at 1.0 with a cumulative scale of 5 is
        /// clamped to 3.0.
        /// </summary>
        public double MaxZoom
        {
            get { return (double)GetValue(MaxZoomProperty); }
            set { SetValue(MaxZoomProperty, value); }
        }
        
        public static readonly DependencyProperty MaxZoomProperty =
            DependencyProperty.Register("MaxZoom", typeof(double), 
            typeof(C1ListViewer),
            new PropertyMetadata(3.0,
                new PropertyChangedCallback(OnMaxZoomPropertyChanged)));

        private static void OnMaxZoomPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var owner = d as C1ListViewer;
            Debug.Assert(owner != null);

            var oldValue = (double)e.OldValue;
            owner.OnMaxZoomChanged(oldValue);
        }

        /// <summary>
        /// Only ZoomMode.Enabled lets OnZoomStarted begin a pinch. BringIntoView and ZoomAnimation
        /// do not check it, and a change only reapplies scroll bar visibility.
        /// </summary>
        public ZoomMode ZoomMode
        {
            get { return (ZoomMode)GetValue(ZoomModeProperty); }
            set { SetValue(ZoomModeProperty, value); }
        }
        
        public static readonly DependencyProperty ZoomModeProperty =
            DependencyProperty.Register("ZoomMode", typeof(ZoomMode), 
            typeof(C1ListViewer),
            new PropertyMetadata(ZoomMode.Enabled,
                new PropertyChangedCallback(OnZoomModePropertyChanged)));

        private static void OnZoomModePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var owner = d as C1ListViewer;
            Debug.Assert(owner != null);

            var oldValue = (ZoomMode)e.OldValue;
            owner.OnZoomModeChanged(oldValue);
        }

        /// <summary>
        /// UpdateScrollViewer copies this into the template's ScrollViewer on change and when the
        /// ScrollViewer part is initialized. Before the template is applied, the value is only
        /// stored.
        /// </summary>
        public ScrollBarVisibility VerticalScrollBarVisibility
        {
            get { return (ScrollBarVisibility)GetValue(VerticalScrollBarVisibilityProperty); }
            set { SetValue(VerticalScrollBarVisibilityProperty, value); }
        }

        public static readonly DependencyProperty VerticalScrollBarVisibilityProperty =
            DependencyProperty.Register("VerticalScrollBarVisibility", typeof(ScrollBarVisibility),
            typeof(C1ListViewer),
            new PropertyMetadata(ScrollBarVisibility.Auto,
                new PropertyChangedCallback(OnVerticalScrollBarVisibilityPropertyChanged)));
        
        private static void OnVerticalScrollBarVisibilityPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var owner = d as C1ListViewer;
            Debug.Assert(owner != null);

            var oldValue = (ScrollBarVisibility)e.OldValue;
            owner.OnVerticalScrollBarVisibilityChanged(oldValue);
        }

        /// <summary>
        /// Follows the same path as VerticalScrollBarVisibility, through UpdateScrollViewer.
        /// </summary>
        public ScrollBarVisibility HorizontalScrollBarVisibility
        {
            get { return (ScrollBarVisibility)GetValue(HorizontalScrollBarVisibilityProperty); }
            set { SetValue(HorizontalScrollBarVisibilityProperty, value); }
        }
        
        public static readonly DependencyProperty HorizontalScrollBarVisibilityProperty =
            DependencyProperty.Register("HorizontalScrollBarVisibility", typeof(ScrollBarVisibility),
            typeof(C1ListViewer),
            new PropertyMetadata(ScrollBarVisibility.Auto,
                new PropertyChangedCallback(OnHorizontalScrollBarVisibilityPropertyChanged)));

        private static void OnHorizontalScrollBarVisibilityPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var owner = d as C1ListViewer;
            Debug.Assert(owner != null);

            var oldValue = (ScrollBarVisibility)e.OldValue;
            owner.OnHorizontalScrollBarVisibilityChanged(oldValue);
        }

        /// <summary>
        /// This property and the four brush properties below are registered in the second partial
        /// block with no metadata and no change callback.
        /// </summary>
        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        public Brush ButtonBackground
        {
            get { return (Brush)GetValue(ButtonBackgroundProperty); }
            set { SetValue(ButtonBackgroundProperty, value); }
        }

        public Brush ButtonForeground
        {
            get { return (Brush)GetValue(ButtonForegroundProperty); }
            set { SetValue(ButtonForegroundProperty, value); }
        }

        public Brush PressedBrush
        {
            get { return (Brush)GetValue(PressedBrushProperty); }
            set { SetValue(PressedBrushProperty, value); }
        }

        public Brush MouseOverBrush
        {
            get { return (Brush)GetValue(MouseOverBrushProperty); }
            set { SetValue(MouseOverBrushProperty, value); }
        }

        /// <summary>
        /// Defaults to true and has no change callback.
        /// </summary>
        public bool IsSwipeEnabled
        {
            get { return (bool)GetValue(IsSwipeEnabledProperty); }
            set { SetValue(IsSwipeEnabledProperty, value); }
        }
    }

    partial class C1ListViewer
    {
        /// <summary>
        /// Registering with null metadata gives the type's default value: a zero CornerRadius here,
        /// and null for the brushes below.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(C1ListViewer),
            null);

        public static readonly DependencyProperty ButtonBackgroundProperty =
            DependencyProperty.Register("ButtonBackground", typeof(Brush), typeof(C1ListViewer),
            null);

        public static readonly DependencyProperty ButtonForegroundProperty =
            DependencyProperty.Register("ButtonForeground", typeof(Brush), typeof(C1ListViewer),
            null);

        public static readonly DependencyProperty PressedBrushProperty =
            DependencyProperty.Register("PressedBrush", typeof(Brush), typeof(C1ListViewer),
            null);

        public static readonly DependencyProperty MouseOverBrushProperty =
            DependencyProperty.Register("MouseOverBrush", typeof(Brush), typeof(C1ListViewer),
            null);

        public static readonly DependencyProperty IsSwipeEnabledProperty =
            DependencyProperty.Register("IsSwipeEnabled", typeof(bool), typeof(C1ListViewer),
            new PropertyMetadata(true));
    }

    #endregion
}
