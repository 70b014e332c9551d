/*
 * Shows one report page inside a ZoomView template part and keeps it in step with a
 * SinglePageViewModel taken from DataContext. OnApplyTemplate resolves the template parts and
 * builds the scroll behaviors. A DataContext change replaces the listeners on the view model. From
 * then on, model changes reset or move the scroll position, toggle the scrollbar, enable or
 * disable behaviors and redraw search-highlight rectangles on a canvas. Setting the PageView
 * dependency property recomputes the border thickness, redraws the highlight and sets
 * PageViewSize. Dispose releases the view model listeners.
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
using GrapeCity.QuaveRen.Viewer.Wpf.Internal;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.ViewModel;
using Rect = System.Windows.Rect;
using Point = System.Windows.Point;
using Size = System.Windows.Size;

namespace GrapeCity.QuaveRen.Viewer.Wpf.View
{
	/// <summary>
	/// Represents views with scroll pane, event model: zoom, scroll.
	/// </summary>
	[TemplatePart(Name = PageBorder, Type = typeof(Border))]
	[TemplatePart(Name = ZoomView, Type = typeof(ZoomView))]
	[TemplatePart(Name = HighlightPage, Type = typeof(ContentControl))]
	[DesignTimeVisible(false)]
	public class SinglePageViewer : Control, IDisposable
	{
		/// <summary>
		/// Template part names looked up in OnApplyTemplate; a missing part leaves its field null,
		/// and every use below checks for that.
		/// </summary>
		private const string PageBorder = "PageBorder";
		private const string ZoomView = "ZoomView";
		private const string HighlightPage = "HighlightPage";
		private const string Content = "Content";
		/// <summary>
		/// Shared by the highlight rectangle stroke and the unscaled page border, so changing it
		/// affects both.
		/// </summary>
		private const double StrokeThickness = 1;

		private ZoomView _zoomView;
		private Border _border;
		/// <summary>
		/// Unscaled border; UpdateBorderThickness multiplies each side by zoom, and PageViewChanged
		/// adds the side sums to PageViewSize.
		/// </summary>
		private static readonly Thickness PageViewBorderThickness = new Thickness(StrokeThickness);
		private static readonly Thickness DashboardPageViewBorderThickness = new Thickness(0);
		private PageViewerRenderContext _renderContext;
		private ContentControl _highlightPage;
		private PanModeBehavior _panModeBehavior;
		/// <summary>
		/// Rebuilt by AttachBehaviors; UpdateBehaviors walks it to set each behavior's host and
		/// enabled state.
		/// </summary>
		private readonly IList<ScrollBehavior> _behaviors = new List<ScrollBehavior>();
		private NavigationBehavior _navigationBehavior;
		private SinglePageViewModel _viewModel;
		/// <summary>
		/// Holds the subscriptions to the current view model, so they can be released as a group on
		/// DataContext change or Dispose.
		/// </summary>
		private DisposablesCollection _disposables = new DisposablesCollection();

		/// <summary>
		/// Initializes a new instance of the <see cref="SinglePageViewer"/> class.
		/// </summary>
		public SinglePageViewer()
		{
			DefaultStyleKey = typeof(SinglePageViewer);
			// In the designer no DataContext handler is attached, so no view model is ever bound
			// there.
			if (DesignerProperties.GetIsInDesignMode(this))
				return;
			DataContextChanged += OnDataContextChanged;
		}

		/// <summary>
		/// When overridden in a derived class, is invoked whenever application code or internal processes (such as a rebuilding layout pass) call ApplyTemplate. In simplest terms, this means the method is called just before a UI element displays in an application. For more information, see Remarks.
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			_zoomView = GetTemplateChild(ZoomView) as ZoomView;
			_border = GetTemplateChild(PageBorder) as Border;
			_highlightPage = GetTemplateChild(HighlightPage) as ContentControl;
			if (_highlightPage != null)
			{
				// UpdateHighlightPage draws only into a Canvas held as this content and returns if
				// it finds anything else.
				_highlightPage.Content = new Canvas();
			}

			if (_zoomView != null)
				_zoomView.ApplyTemplate += OnZoomViewApplyTemplate;
			AttachBehaviors(out _panModeBehavior, out _navigationBehavior);
			UpdateBehaviors();

			var child = GetTemplateChild(Content);
			if (child != null) {
				// Nearest-neighbor scaling and aliased edges keep the rendered page crisp instead
				// of smoothed when zoomed.
				RenderOptions.SetBitmapScalingMode(child, BitmapScalingMode.NearestNeighbor);
				RenderOptions.SetEdgeMode(child, EdgeMode.Aliased);
			}
		}

		private void OnZoomViewApplyTemplate(object sender, EventArgs e)
		{
			UpdateBehaviors();
		}

		private void UpdateScrollbarEnabled()
		{
			if (_zoomView != null && _viewModel != null)
				if (_zoomView.ScrollbarEnabled != _viewModel.ScrollbarEnabled)
					_zoomView.ScrollbarEnabled = _viewModel.ScrollbarEnabled;
		}

		private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
		{
			_viewModel = DataContext as SinglePageViewModel;
			// Listeners from the previous view model are disposed before new ones are made, so
			// an old model no longer drives this control. A DataContext that is not a
			// SinglePageViewModel releases the old listeners too.
			_disposables.Dispose();
			// Ensures a non-null collection when the new DataContext is not a view model, so the
			// next Dispose call works.
			_disposables = new DisposablesCollection();
			if (_viewModel != null)
			{
				_disposables = new DisposablesCollection
				{
					_viewModel.Listen(m => m.ScrollbarEnabled, () => { UpdateScrollbarEnabled(); } ),
					_viewModel.Listen(m => m.Document, () =>
					{
						if (_zoomView != null)
							_zoomView.ResetScroll();
					}),
					_viewModel.Listen(m => m.PageView, () =>
					{
						// A page change resets the scroll only when the model asks for
						// repositioning.
						if (_viewModel.RepositionPage && _zoomView != null)
							_zoomView.ResetScroll();
					}),
					_viewModel.Listen (m => m.MouseMode, UpdateBehaviors),
					_viewModel.Listen (m => m.IsUIEnabled, UpdateBehaviors),
					_viewModel.Observe(m => m.ScrollArea, null, r =>
					{
						if (_zoomView != null)
							_zoomView.ScrollTo(r);
					}),
					_viewModel.ListenCollection(m => m.Highlight, (NotifyCollectionChangedEventArgs args) => UpdateHighlightPage())
				};

				// These closures read _zoomView when invoked, so they reach whichever ZoomView the
				// current template supplied.
				_viewModel.SetScrollPositionGetter(() => _zoomView.ScrollOffset);
				_viewModel.SetScrollPositionSetter(point => _zoomView.ScrollOffset = point);
				// Applies the new model's current state right away instead of waiting for a change
				// notification.
				UpdateScrollbarEnabled();
				UpdateBehaviors();
			}
		}

		/// <summary>
		/// Clears the canvas and adds one rectangle per highlight area, clipped to the page and
		/// scaled by zoom. If the model has no HighlightPage, the method returns before clearing,
		/// so the rectangles already drawn stay.
		/// </summary>
		private void UpdateHighlightPage()
		{
			if (_highlightPage == null || _viewModel == null)
				return;
			var canvas = _highlightPage.Content as Canvas;
			if (canvas == null)
				return;
			var highlight = _viewModel.HighlightPage;
			if (highlight == null)
				return;
			canvas.Children.Clear();
			var page = _viewModel.PageView;
			if (page == null)
				return;
			var bgBrush = new SolidColorBrush(_viewModel.SearchResultForeColor.ToWpfSystem());
			var textBrush = new SolidColorBrush(_viewModel.SearchResultBackColor.ToWpfSystem());
			var isRtl = FlowDirection == FlowDirection.RightToLeft;
			foreach (var area in highlight.Areas)
			{
				var rect = new Rect(new Point(), page.Size.ToWpfSystem());
				var headerAreaRectangle = area.Bounds.ToWpfSystem();
				// Clips the area to the page rectangle at the origin, so the part of a highlight
				// that lies outside the page is not drawn.
				headerAreaRectangle.Intersect(rect);
				if (isRtl) {
					// vertical mirror
					headerAreaRectangle.X = rect.Width - headerAreaRectangle.Left - headerAreaRectangle.Width;
				}
				var renderSystemRect = headerAreaRectangle.ToWpfRenderSystem();
				var headerRectangle = new Rectangle()
				{
					Height = renderSystemRect.Height * _viewModel.Zoom,
					Width = renderSystemRect.Width * _viewModel.Zoom,
					StrokeThickness = StrokeThickness,
					Stroke = bgBrush,
					Fill = textBrush,
				};
				// At zoom 2 a left of 6.35 becomes 12.7; in right-to-left layout it is floored to
				// 12.
				var left = renderSystemRect.Left * _viewModel.Zoom;
				if (isRtl)
				{
					// Avoid showing background behind the rectangle for RTL
					left = Math.Floor(left);
				}

				Canvas.SetLeft(headerRectangle, left);
				Canvas.SetTop(headerRectangle, renderSystemRect.Top * _viewModel.Zoom);
				canvas.Children.Add(headerRectangle);
			}
		}

		public PageViewerRenderContext RenderContext
		{
			// Created on first access and reused afterwards.
			get { return _renderContext ?? (_renderContext = new PageViewerRenderContext()); }
		}

		/// <summary>
		/// Gets or sets a port to view the paged report instance.
		/// </summary>
		public PageView PageView
		{
			get { return (PageView)GetValue(PageViewProperty); }
			set { SetValue(PageViewProperty, value); }
		}

		public Size PageViewSize
		{
			get { return (Size)GetValue(PageViewSizeProperty); }
			set { SetValue(PageViewSizeProperty, value); }
		}

		/// <summary>
		/// Dashboards get a zero border. Otherwise each side is the base thickness times zoom, e.g.
		/// zoom 1.5 gives 1.5 on every side. This is only reached from PageViewChanged.
		/// </summary>
		private void UpdateBorderThickness()
		{
			if (_viewModel == null)
				return;
			if (_viewModel.IsDashboard)
			{
				PageBorderThickness = DashboardPageViewBorderThickness;
				return;
			}
			if (_border == null)
				return;
			var zoom = _viewModel.Zoom;
			PageBorderThickness = new Thickness(
				PageViewBorderThickness.Left * zoom, PageViewBorderThickness.Top * zoom, PageViewBorderThickness.Right * zoom, PageViewBorderThickness.Bottom * zoom);
		}

		/// <summary>
		/// Sets every behavior's host to the ZoomView's ScrollViewer. Pan is enabled only in Pan
		/// mouse mode; the others are enabled whenever a ScrollViewer exists and the UI is enabled.
		/// </summary>
		private void UpdateBehaviors()
		{
			if (_viewModel == null)
				return;
			var hasScrowViewer = _zoomView != null && _zoomView.ScrollViewer != null;
			foreach(var behavior in _behaviors)
			{
				if (_zoomView != null)
					((IBehavior)behavior).HostObject = _zoomView.ScrollViewer;
				if (behavior is PanModeBehavior)
					behavior.IsEnabled = hasScrowViewer && _viewModel.IsUIEnabled && _viewModel.MouseMode == MouseMode.Pan;
				else
					behavior.IsEnabled = hasScrowViewer && _viewModel.IsUIEnabled;
			}
		}

		/// <summary>
		/// Attaches <see cref="PanModeBehavior"/> and <see cref="NavigationBehavior"/> behaviors
		/// </summary>
		private void AttachBehaviors(out PanModeBehavior panModeBehavior, out NavigationBehavior navigationBehavior)
		{
			// Clearing first keeps a repeated template application from duplicating behaviors.
			_behaviors.Clear();
			var selectTextBehavior = new CopySelectBehavior();
			_behaviors.Add(selectTextBehavior);
			var zoomForSelectionBehavior = new DocumentBehavior();
			_behaviors.Add(zoomForSelectionBehavior);
			var mouseWheelZoomBehavior = new MouseWheelZoomBehavior();
			_behaviors.Add(mouseWheelZoomBehavior);
			var changePageTypeBehavior = new ChangeViewTypeBehavior();
			_behaviors.Add(changePageTypeBehavior);
			navigationBehavior = new NavigationBehavior();
			_behaviors.Add(navigationBehavior);
			panModeBehavior = new PanModeBehavior();
			_behaviors.Add(panModeBehavior);
		}

		public void Dispose()
		{
			// Releases the view model listeners.
			_disposables.Dispose();
		}

		/// <summary>
		/// Gets content for test purposes only.
		/// </summary>
		internal ContentControl HighlightPageForTests
		{
			get
			{
				return _highlightPage;
			}
		}

		internal ZoomView ZoomViewForTest
		{
			get
			{
				return _zoomView;
			}
		}

		internal SinglePageViewModel ViewModelForTest
		{
			get
			{
				return _viewModel;
			}
		}

		#region Dependency properties

		/// <summary>
		/// Changes run PageViewChanged, which updates the border, the highlight and PageViewSize.
		/// </summary>
		public static readonly DependencyProperty PageViewProperty = DependencyProperty.Register
		  ("PageView", typeof(PageView), typeof(SinglePageViewer), new PropertyMetadata(PageViewChanged));

		public static readonly DependencyProperty PageViewSizeProperty = DependencyProperty.Register
		  ("PageViewSize", typeof(Size), typeof(SinglePageViewer), new PropertyMetadata(Size.Empty));

		/// <summary>
		/// Defaults to the unscaled one-unit border.
		/// </summary>
		public static readonly DependencyProperty PageBorderThicknessProperty = DependencyProperty.Register
		  ("PageBorderThickness", typeof(Thickness), typeof(SinglePageViewer), new PropertyMetadata(PageViewBorderThickness));

		private static void PageViewChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var spv = (SinglePageViewer)d;
			var value = (PageView) e.NewValue;
			spv.UpdateBorderThickness();
			// The highlight is redrawn only while the control is visible.
			if (spv.Visibility == Visibility.Visible)
				spv.UpdateHighlightPage();
			// A size is set only for a page with positive width and height and an enabled
			// ZoomView; otherwise PageViewSize becomes Empty.
			if (value != null && value.Size.Width > 0.0 && value.Size.Height > 0.0 && spv._zoomView != null && spv._zoomView.IsEnabled) {
				if (spv._border != null) {
					var bt = PageViewBorderThickness.Bottom + PageViewBorderThickness.Top;
					var lr = PageViewBorderThickness.Left + PageViewBorderThickness.Right;
					// Example: width 8.5 and height 11 with a border part give 816 + 2 = 818 by
					// 1056 + 2 = 1058.
					spv.PageViewSize = new Size(value.Size.Width * 96.0 + lr,
						value.Size.Height * 96.0 + bt);
				} else {
					spv.PageViewSize = new Size(value.Size.Width * 96.0,
						value.Size.Height * 96.0);
				}
			} else {
				spv.PageViewSize = Size.Empty;
			}
		}

		/// <summary>
		/// Gets or sets the page border thickness.
		/// </summary>
		public Thickness PageBorderThickness
		{
			get { return (Thickness)GetValue(PageBorderThicknessProperty); }
			set { SetValue(PageBorderThicknessProperty, value); }
		}
		#endregion
	}
}
