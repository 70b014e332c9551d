/*
 * A WPF control that shows one page inside a templated zoom view, sizes that page from the bound
 * PageView, draws search highlight rectangles over it, and turns a fixed set of scroll behaviors
 * on or off. Two inputs drive it: the PageView dependency property recomputes the display size,
 * border and highlights, and a SinglePageViewModel taken from DataContext is subscribed to so that
 * its changes reset or move scrolling, redraw highlights and update behaviors. OnApplyTemplate has
 * to find the template parts before behaviors get a host, and most update methods return early
 * until then. The view model also gets delegates that read and write the zoom view's scroll
 * offset, and disposing releases the view-model subscriptions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using GrapeCity.QuaveRen.Framework.Behaviors;
using GrapeCity.QuaveRen.Framework.Implementation;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.ViewModel;
using Point = System.Windows.Point;
using Rect = System.Windows.Rect;
using Size = System.Windows.Size;

namespace GrapeCity.QuaveRen.Viewer.Wpf.View
{
    using Border = System.Windows.Controls.Border;
    [TemplatePart(Name = SinglePageViewer.ZoomView, Type = typeof(ZoomView))]
    [TemplatePart(Name = SinglePageViewer.PageBorder, Type = typeof(Border))]
    [TemplatePart(Name = SinglePageViewer.HighlightPage, Type = typeof(ContentControl))]
    [DesignTimeVisible(false)]
    public class SinglePageViewer : Control, IDisposable
    {
        /// <summary>
        /// One display unit on every side. It is the default PageBorderThickness, it is scaled by
        /// zoom in UpdateBorderThickness, and it is added to the page size in PageViewChanged.
        /// </summary>
        private static readonly Thickness PageViewBorderThickness = new Thickness(1);

        /// <summary>
        /// Names of the template parts looked up in OnApplyTemplate. "Content" is not declared as a
        /// TemplatePart; it only gets pixel-snapping render options when the template has it.
        /// </summary>
        private const string PageBorder = "PageBorder";
        private const string ZoomView = "ZoomView";
        private const string HighlightPage = "HighlightPage";
        private const string Content = "Content";
        private const double StrokeThickness = 1;
        private ZoomView _zoomView;
        private Border _border;

        /// <summary>
        /// Filled by AttachBehaviors in a fixed order and rebuilt on each template application.
        /// UpdateBehaviors walks it to set each behavior's host and enabled state.
        /// </summary>
        private readonly IList<ScrollBehavior> _behaviors = new List<ScrollBehavior>();
        private PageViewerRenderContext _renderContext;
        private ContentControl _highlightPage;
        private PanModeBehavior _panModeBehavior;
        private NavigationBehavior _navigationBehavior;
        private SinglePageViewModel _viewModel;
        /// <summary>
        /// Subscriptions to the current view model. The collection is disposed and replaced on
        /// every DataContext change and disposed again in Dispose.
        /// </summary>
        private DisposablesCollection _disposables = new DisposablesCollection();

        public SinglePageViewer()
        {
            DefaultStyleKey = typeof(SinglePageViewer);

            // In the designer no DataContext handler is attached, so _viewModel stays null and
            // every update method below returns early.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            DataContextChanged += OnDataContextChanged;
        }

        /// <summary>
        /// Created on first read and then kept for the life of the control.
        /// </summary>
        public PageViewerRenderContext RenderContext => _renderContext ?? (_renderContext = new PageViewerRenderContext());

        /// <summary>
        /// Gets or sets a <see cref="PageView"/> object bound to this SinglePageViewer.
        /// </summary>
        public PageView PageView
        {
            get { return (PageView)GetValue(PageViewProperty); }
            set { SetValue(PageViewProperty, value); }
        }

        /// <summary>
        /// The display size is the PageView size scaled by 96. For example, an 8.5 x 11 page with
        /// the border part present and the zoom view enabled gives 8.5*96+2 = 818 by 11*96+2 =
        /// 1058. Without the border part the 1-unit border is not added, and any other case gives
        /// Size.Empty.
        /// </summary>
        private static void PageViewChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var viewer = (SinglePageViewer)d;
            var pageView = (PageView)e.NewValue;

            // This reads _viewModel.Zoom; without a view model the border is left as it is.
            viewer.UpdateBorderThickness();

            // Highlights are redrawn only while the control is visible, so a hidden viewer keeps
            // its old rectangles until a later highlight change.
            if (viewer.Visibility == Visibility.Visible)
            {
                viewer.UpdateHighlightPage();
            }

            if (pageView != null && viewer._border != null)
            {
                double borderSize = 0;
                if (pageView.Size.Width > 0 && pageView.Size.Height > 0 && (viewer._zoomView != null) && viewer._zoomView.IsEnabled)
                {
                    // The two border edges are added to each dimension so that the outer box holds
                    // both the page and its 1-unit frame.
                    borderSize = PageViewBorderThickness.Bottom + PageViewBorderThickness.Top;
                    double borderHorizonSize = PageViewBorderThickness.Left + PageViewBorderThickness.Right;
                    viewer.PageViewSize = new Size(pageView.Size.Width * 96d + borderHorizonSize,
                        pageView.Size.Height * 96d + borderSize);
                    return;
                }
            }

            // Reached either when the border part is missing or when the size or zoom-view
            // conditions above failed. In the second case this test fails too, and PageViewSize
            // becomes Size.Empty.
            if (pageView != null && pageView.Size.Width > 0 && pageView.Size.Height > 0 && (viewer._zoomView != null) && viewer._zoomView.IsEnabled)
            {
                viewer.PageViewSize = new Size(pageView.Size.Width * 96d,
                    pageView.Size.Height * 96d);
            }
            else
            {
                viewer.PageViewSize = Size.Empty;
            }
        }

        /// <summary>
        /// Identifies the <see cref="PageView"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty PageViewProperty =
            DependencyProperty.Register(nameof(PageView), typeof(PageView), typeof(SinglePageViewer),
                new PropertyMetadata(PageViewChanged));

        /// <summary>
        /// Gets the size of the <see cref="PageView"/> in display coordinates.
        /// </summary>
        public Size PageViewSize
        {
            get { return (Size)GetValue(PageViewSizeProperty); }
            set { SetValue(PageViewSizeProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="PageViewSize"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty PageViewSizeProperty =
            DependencyProperty.Register(nameof(PageViewSize), typeof(Size), typeof(SinglePageViewer),
                new PropertyMetadata(Size.Empty));

        /// <summary>
        /// Gets the Border of the page in display coordinates.
        /// </summary>
        public Thickness PageBorderThickness
        {
            get => (Thickness)GetValue(PageBorderThicknessProperty);
            set => SetValue(PageBorderThicknessProperty, value);
        }

        /// <summary>
        /// Identifies the <see cref="PageBorderThickness"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty PageBorderThicknessProperty =
            DependencyProperty.Register(nameof(PageBorderThickness), typeof(Thickness), typeof(SinglePageViewer),
                new PropertyMetadata(PageViewBorderThickness));

        [Obsolete("Not used anymore")]
        public int CurrentPageIndex { get; set; }

        [Obsolete("Not used anymore")]
        public static readonly DependencyProperty CurrentPageIndexProperty =
            DependencyProperty.Register(nameof(CurrentPageIndex), typeof(int), typeof(SinglePageViewer), new PropertyMetadata(0));

        /// <summary>
        /// A template part that is missing or has the wrong type stays null, which is why every
        /// update method checks these fields first.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _zoomView = GetTemplateChild(ZoomView) as ZoomView;
            _border = GetTemplateChild(PageBorder) as Border;
            _highlightPage = GetTemplateChild(HighlightPage) as ContentControl;
            if (_highlightPage != null)
            {
                _highlightPage.Content = new Canvas();
            }

            if (_zoomView != null)
            {
                // The zoom view's ScrollViewer can appear only after its own template is applied,
                // so behaviors are reconnected at that point to pick up the real host.
                _zoomView.ApplyTemplate += OnZoomViewApplyTemplate;
            }

            // Each template application creates new behavior instances and drops the previous ones
            // from the list; the fields receive the new pan and navigation behaviors.
            AttachBehaviors(out _panModeBehavior, out _navigationBehavior);
            UpdateBehaviors();

            // Nearest-neighbour scaling and aliased edges keep the rendered page pixel-sharp
            // instead of smoothed when zoomed.
            if (GetTemplateChild(Content) is { } content)
            {
                RenderOptions.SetBitmapScalingMode(content, BitmapScalingMode.NearestNeighbor);
                RenderOptions.SetEdgeMode(content, EdgeMode.Aliased);
            }
        }

        private void OnZoomViewApplyTemplate(object sender, EventArgs e)
        {
            UpdateBehaviors();
        }

        /// <summary>
        /// The value is assigned only when it differs from the view model's, so an unchanged value
        /// is not written again to the zoom view.
        /// </summary>
        private void UpdateScrollbarEnabled()
        {
            if (_zoomView != null && _viewModel != null && _zoomView.ScrollbarEnabled != _viewModel.ScrollbarEnabled)
            {
                _zoomView.ScrollbarEnabled = _viewModel.ScrollbarEnabled;
            }
        }

        /// <summary>
        /// Old view-model subscriptions are disposed before new ones are made, so one model never
        /// drives this control twice. A DataContext that isn't a SinglePageViewModel releases the
        /// existing subscriptions and makes none.
        /// </summary>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            _viewModel = dependencyPropertyChangedEventArgs.NewValue as SinglePageViewModel;
            _disposables.Dispose();
            // A fresh empty collection stands in when the new DataContext is not a view model, so
            // a later Dispose has nothing stale to release.
            _disposables = new DisposablesCollection();
            if (_viewModel != null)
            {
                _disposables = new DisposablesCollection()
                {
                    _viewModel.Listen(m => m.ScrollbarEnabled, () =>
                    {
                        UpdateScrollbarEnabled();
                    }),
                    _viewModel.Listen(m => m.Document, () =>
                    {
                        _zoomView?.ResetScroll();
                    }),
                    _viewModel.Listen(m => m.PageView, () =>
                    {
                        // A new page moves the scroll position back only when the view model asks
                        // for repositioning; otherwise the current offset is kept.
                        if (_viewModel.RepositionPage)
                        {
                            _zoomView?.ResetScroll();
                        }
                    }),
                    _viewModel.Listen(m => m.MouseMode, UpdateBehaviors),
                    _viewModel.Listen(m => m.IsUIEnabled, UpdateBehaviors),
                    _viewModel.Observe(m => m.ScrollArea, null, r =>
                    {
                        _zoomView?.ScrollTo(r);
                    }),
                    _viewModel.ListenCollection(m => m.Highlight, args =>
                    {
                        UpdateHighlightPage();
                    }),
                };

                // The view model reads and writes the scroll position through these delegates,
                // which go straight to the zoom view's ScrollOffset.
                _viewModel.SetScrollPositionGetter(() => _zoomView.ScrollOffset);
                _viewModel.SetScrollPositionSetter(point => _zoomView.ScrollOffset = point);

                // The current view-model state is applied right away instead of waiting for the
                // first change notification.
                UpdateScrollbarEnabled();
                UpdateBehaviors();
            }
        }

        private void UpdateHighlightPage()
        {
            if (_highlightPage == null || _viewModel == null)
            {
                return;
            }

            // The canvas is put in by OnApplyTemplate; any other content means no highlights are
            // drawn.
            if (!(_highlightPage.Content is Canvas canvas))
            {
                return;
            }

            var highlight = _viewModel.HighlightPage;
            // When there is no highlight page, the rectangles already on the canvas are left in
            // place, not cleared.
            if (highlight != null)
            {
                canvas.Children.Clear();
                var foreground = new SolidColorBrush(_viewModel.SearchResultForeColor.ToWpfSystem());
                var background = new SolidColorBrush(_viewModel.SearchResultBackColor.ToWpfSystem());
                var isRtl = FlowDirection == FlowDirection.RightToLeft;

                foreach (var area in highlight.Areas)
                {
                    // The page rectangle starts at the origin and has the page's own size, so
                    // clipping below keeps each area inside the page.
                    var pageRect = new Rect(new Point(0, 0), _viewModel.PageView.Size.ToWpfSystem());
                    var bounds = area.Bounds.ToWpfSystem();
                    bounds.Intersect(pageRect);
                    if (isRtl)
                    {
                        // Mirrors the area horizontally for right-to-left layout. For example, on
                        // a page 8 wide, an area with left 1 and width 2 moves to X = 8 - 1 - 2 =
                        // 5.
                        bounds.X = pageRect.Width - bounds.Left - bounds.Width;
                    }

                    // The clipped page-space area is converted to render coordinates, and each
                    // coordinate is then multiplied by the current zoom.
                    var zoomedRect = bounds.ToWpfRenderSystem();

                    var rect = new Rectangle()
                    {
                        Height = zoomedRect.Height * _viewModel.Zoom,
                        Width = zoomedRect.Width * _viewModel.Zoom,
                        StrokeThickness = StrokeThickness,
                        Stroke = foreground,
                        Fill = background
                    };
                    var left = zoomedRect.Left * _viewModel.Zoom;
                    if (isRtl)
                    {
                        // In right-to-left layout the left edge is rounded down to a whole unit,
                        // for example 150.6 becomes 150.
                        left = Math.Floor(left);
                    }

                    Canvas.SetLeft(rect, left);
                    Canvas.SetTop(rect, zoomedRect.Top * _viewModel.Zoom);
                    canvas.Children.Add(rect);
                }
            }
        }

        /// <summary>
        /// The frame scales with zoom, for example zoom 2 gives a thickness of 2 on every side.
        /// Without the border part or a view model the current thickness is kept.
        /// </summary>
        private void UpdateBorderThickness()
        {
            if (_border == null || _viewModel == null)
            {
                return;
            }

            var zoom = _viewModel.Zoom;
            PageBorderThickness = new Thickness(PageViewBorderThickness.Left * zoom, PageViewBorderThickness.Top * zoom,
                PageViewBorderThickness.Right * zoom, PageViewBorderThickness.Bottom * zoom);
        }

        private void UpdateBehaviors()
        {
            if (_viewModel == null)
            {
                return;
            }
            // Behaviors can work only once the zoom view has built its ScrollViewer, which happens
            // after its template is applied.
            var viewerEnabled = _zoomView != null && _zoomView.ScrollViewer != null;
            foreach (var behavior in _behaviors)
            {
                if (_zoomView != null)
                {
                    ((IBehavior)behavior).HostObject = _zoomView.ScrollViewer;
                }

                if (behavior is PanModeBehavior)
                {
                    // Panning is active only in Pan mouse mode. All the other behaviors depend
                    // just on the UI being enabled and a ScrollViewer existing.
                    behavior.IsEnabled = viewerEnabled && _viewModel.IsUIEnabled && _viewModel.MouseMode == MouseMode.Pan;
                }
                else
                {
                    behavior.IsEnabled = viewerEnabled && _viewModel.IsUIEnabled;
                }
            }
        }

        /// <summary>
        /// Builds the behaviors in this order: copy/select, document, mouse-wheel zoom, navigation,
        /// pan. The pan and navigation instances are also returned through the out parameters.
        /// </summary>
        private void AttachBehaviors(out PanModeBehavior panModeBehavior, out NavigationBehavior navigationBehavior)
        {
            // Clearing first keeps repeated template applications from piling up duplicate
            // behaviors.
            _behaviors.Clear();

            var copySelectBehavior = new CopySelectBehavior();
            _behaviors.Add(copySelectBehavior);

            var documentBehavior = new DocumentBehavior();
            _behaviors.Add(documentBehavior);

            var mouseWheelZoomBehavior = new MouseWheelZoomBehavior();
            _behaviors.Add(mouseWheelZoomBehavior);

            navigationBehavior = new NavigationBehavior();
            _behaviors.Add(navigationBehavior);

            panModeBehavior = new PanModeBehavior();
            _behaviors.Add(panModeBehavior);
        }

        /// <summary>
        /// Releases the view-model subscriptions. The DataContextChanged handler stays attached, so
        /// a later DataContext change subscribes again.
        /// </summary>
        public void Dispose()
        {
            _disposables.Dispose();
        }
    }
}
