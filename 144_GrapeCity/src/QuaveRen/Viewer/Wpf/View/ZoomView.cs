/*
 * A WPF content control that scales its templated content uniformly and scrolls it: a
 * MatrixTransform on the template's Grid supplies the scale, and the template's ScrollViewer
 * supplies scrolling. Changes to ZoomMode, Zoom, ScrollbarEnabled, ItemSize, either padding, or
 * the control's size all end in ApplyLayoutTransform. That method measures the viewport and, in
 * the fit modes, derives a zoom from ItemSize, clamps it to 0.1–8, applies it at once and posts a
 * deferred write back to Zoom. The template must be applied before the scroll helpers are called,
 * because they use the ScrollViewer fetched in OnApplyTemplate.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.Annotations;
using Point = GrapeCity.Viewer.Common.Point;
using Rect = GrapeCity.Viewer.Common.Rect;
using Size = System.Windows.Size;

namespace GrapeCity.QuaveRen.Viewer.Wpf.View
{
	internal static class WinRenderControlExtension
	{
		public static void ShowAnnotationsDialog( AnnotationBook model, DependencyObject parent ) {
		}
	}

	/// <summary>
    /// Provides a zooming view support.
    /// 
    /// The main difference between ZoomMode FitPage and FitWidth is how the 
    /// scrollbar visibility is determined;
    ///
    ///              - for FitWidth, horizontal is hidden, because fitwidth is based on 
    ///              fitting the page to the width of the control, so a horizontal bar is not needed. 
    ///              
    ///              - for FitPage, both vertical and horizontal are hidden, because 
    ///              the page is fitted to the whole viewing area.
    /// </summary>
	[TemplatePart(Name = ElementPresenter, Type = typeof(ContentPresenter))]
	[TemplatePart(Name = ElementScrollView, Type = typeof(ScrollViewer))]
	[TemplatePart(Name = ElementLt, Type = typeof(Grid))]
    [DesignTimeVisible(false)]
	public sealed class ZoomView : ContentControl {
		#region Private vars

		/// <summary>
		/// Names of the template parts looked up in OnApplyTemplate; the control template must use
		/// these exact names.
		/// </summary>
		private const string ElementLt = "Grid";
		private const string ElementPresenter = "Presenter";
		private const string ElementScrollView = "ScrollView";

		private Grid _grid;
		private ContentPresenter _content;
		private ScrollViewer _scrollViewer;
		/// <summary>
		/// Scale currently in the matrix. It starts at 0, so the first nonzero zoom above
		/// ViewGlobals.MinZoomDelta is always applied.
		/// </summary>
		private double _lastZoom = 0;
		private MatrixTransform _transform;
		/// <summary>
		/// Set only while the posted callback writes a fitted zoom back into Zoom, so that the
		/// re-entrant OnZoomChanged call skips recomputing the scale.
		/// </summary>
		private bool _internalUpdate;
		/// <summary>
		/// Viewport size recorded after the last deferred Zoom write. A later mismatch lets a
		/// re-entrant layout pass run even while _internalUpdate is set.
		/// </summary>
		private Size _lastScrollViewerSize = default(Size);

		#endregion

		#region Public events

		/// <summary>
		/// Applies when the <see cref="ZoomView"/> component has its template all filled in.
		/// </summary>
		public EventHandler ApplyTemplate;
		/// <summary>
		/// Applies when a element has a transformation applied, like a zoom for instance.
		/// </summary>
		public EventHandler ApplyTransform;

		#endregion

		#region Public members

		/// <summary>
		/// Initializes a ZoomView class
		/// </summary>
		public ZoomView() {
			// Makes WPF look up the theme style, and so the template with the named parts, by this
			// type.
			DefaultStyleKey = typeof(ZoomView);
			// In the designer the control never subscribes to SizeChanged, so resizing it there
			// does not rescale the content.
			if (DesignerProperties.GetIsInDesignMode(this)) {
				return;
			}
			SizeChanged += OnSizeChanged;
		}

		void OnSizeChanged(object sender, SizeChangedEventArgs sizeChangedEventArgs) {
			// Posted rather than called directly, so the ScrollViewer's viewport reflects the new
			// size when the transform is recomputed.
			Dispatcher.BeginInvoke(new Action(ApplyLayoutTransform));
		}

		#region ZoomMode

		public static readonly DependencyProperty ZoomModeProperty =
			DependencyProperty.Register(
				"ZoomMode",
				typeof(ZoomMode),
				typeof(ZoomView), new PropertyMetadata(ZoomMode.Free, OnZoomModeChanged));

		private static void OnZoomModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var zoom = (ZoomView)d;
			var value = (ZoomMode)e.NewValue;
			// Visibility is set first because ApplyLayoutTransform reads the ScrollViewer's
			// computed scrollbar visibility.
			zoom.AdjustScrollbarVisibility(value);
			zoom.ApplyLayoutTransform();
		}

		/// <summary>
		/// Gets or sets a ZoomMode, which describes how control is rendered on the surface
		/// </summary>
		public ZoomMode ZoomMode
		{
			get { return (ZoomMode)GetValue(ZoomModeProperty); }
			set { SetValue(ZoomModeProperty, value); }
		}

		#endregion

		#region Zoom
		public static readonly DependencyProperty ZoomProperty =
			DependencyProperty.Register(
				"Zoom",
				typeof(double),
				typeof(ZoomView), new PropertyMetadata(1.0, OnZoomChanged));

		private static void OnZoomChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var zoom = (ZoomView)d;
			zoom.ApplyLayoutTransform();
		}

		/// <summary>
		/// Gets or sets a zoom percentage
		/// </summary>
		public double Zoom {
			get { return (double)GetValue(ZoomProperty); }
			set { SetValue(ZoomProperty, value); }
		}
		#endregion

		#region Scrollbar
		public static readonly DependencyProperty ScrollbarEnabledProperty =
			DependencyProperty.Register(
				"ScrollbarEnabled",
				typeof(bool),
				typeof(ZoomView), new PropertyMetadata(true, OnScrollbarEnabledChanged));

		private static void OnScrollbarEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var zoom = (ZoomView)d;
			zoom.AdjustScrollbarVisibility(zoom.ZoomMode);
			zoom.ApplyLayoutTransform();
		}

		/// <summary>
		/// Gets or sets a value that describes whether scrollbars are presented
		/// </summary>
		public bool ScrollbarEnabled {
			get { return (bool)GetValue(ScrollbarEnabledProperty); }
			set { SetValue(ScrollbarEnabledProperty, value); }
		}
		#endregion

		#region ItemSize
		public static readonly DependencyProperty ItemSizeProperty =
			DependencyProperty.Register(
				"ItemSize",
				typeof(Size),
				typeof(ZoomView), new PropertyMetadata(Size.Empty, OnItemSizeChanged));

		private static void OnItemSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var zoom = (ZoomView)d;
			zoom.ApplyLayoutTransform();
		}

		/// <summary>
		/// Gets or sets size of ZoomView item
		/// </summary>
		public Size ItemSize {
			get { return (Size)GetValue(ItemSizeProperty); }
			set { SetValue(ItemSizeProperty, value); }
		}
		#endregion

		#region VerticalPadding
		public static readonly DependencyProperty VerticalPaddingProperty =
			DependencyProperty.Register(
				"VerticalPadding",
				typeof(double),
				typeof(ZoomView), new PropertyMetadata(0.0, OnVerticalPaddingChanged));

		private static void OnVerticalPaddingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var zoom = (ZoomView)d;
			zoom.ApplyLayoutTransform();
		}

		/// <summary>
		/// Gets or sets vertical padding of component
		/// </summary>
		public double VerticalPadding {
			get { return (double)GetValue(VerticalPaddingProperty); }
			set { SetValue(VerticalPaddingProperty, value); }
		}
		#endregion

		#region HorizontalPadding
		public static readonly DependencyProperty HorizontalPaddingProperty =
			DependencyProperty.Register(
				"HorizontalPadding",
				typeof(double),
				typeof(ZoomView), new PropertyMetadata(0.0, OnHorizontalPaddingChanged));

		private static void OnHorizontalPaddingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var zoom = (ZoomView)d;
			zoom.ApplyLayoutTransform();
		}

		/// <summary>
		/// Gets or sets horizontal padding of element
		/// </summary>
		public double HorizontalPadding {
			get { return (double)GetValue(HorizontalPaddingProperty); }
			set { SetValue(HorizontalPaddingProperty, value); }
		}
		#endregion

		/// <summary>
		/// Free shows both bars as needed, FitWidth hides only the horizontal bar, and FitPage
		/// hides both. ScrollbarEnabled set to false hides both whatever the mode. Before the
		/// template is applied this does nothing.
		/// </summary>
		private void AdjustScrollbarVisibility(ZoomMode mode) {
			if (_scrollViewer != null) {
				var vertical = ScrollBarVisibility.Auto;
				var horizontal = ScrollBarVisibility.Auto;
				switch (mode)
				{
					case ZoomMode.Free:
						vertical = ScrollBarVisibility.Auto;
						horizontal = ScrollBarVisibility.Auto;
						break;
					case ZoomMode.FitPage:
						vertical = ScrollBarVisibility.Hidden;
						horizontal = ScrollBarVisibility.Hidden;
						break;
					case ZoomMode.FitWidth:
						vertical = ScrollBarVisibility.Auto;
						horizontal = ScrollBarVisibility.Hidden;
						break;
				}
				if(!ScrollbarEnabled)
				{
					vertical = ScrollBarVisibility.Hidden;
					horizontal = ScrollBarVisibility.Hidden;
				}
				_scrollViewer.VerticalScrollBarVisibility = vertical;
				_scrollViewer.HorizontalScrollBarVisibility = horizontal;
				// Forces a layout pass so the computed visibilities and viewport size are current
				// for the next transform.
				_scrollViewer.UpdateLayout();
			}
		}

		public override void OnApplyTemplate() {
			base.OnApplyTemplate();

			//Elements
			_content = (ContentPresenter)GetTemplateChild(ElementPresenter);
			// A part of the wrong type makes these casts throw, and a missing Grid part makes the
			// LayoutTransform assignment below throw.
			_scrollViewer = (ScrollViewer)GetTemplateChild(ElementScrollView);
			_grid = (Grid)GetTemplateChild(ElementLt);
			// A fresh identity transform is created on each template application;
			// ApplyLayoutTransform later replaces only its Matrix.
			_transform = new MatrixTransform();
			_grid.LayoutTransform = _transform;
			AdjustScrollbarVisibility(ZoomMode);
			ApplyLayoutTransform();

			if (ApplyTemplate != null) {
				ApplyTemplate(this, EventArgs.Empty);
			}
		}

		#endregion

		#region Internals

		internal ScrollViewer ScrollViewer {
			get { return _scrollViewer; }
		}

		internal void ScrollTo(Rect rc) {
			Point offset = Point.Empty;
			if (Child != null) {
				var margin = Child.Margin;
				offset = new Point(margin.Left, Child.Margin.Top);
			}
			// The rect is scaled by 96 and then by Zoom, and shifted by the child's left and top
			// margin, to bring it into the ScrollViewer's content coordinates.
			var itemRect = rc.Scale(96).Scale(Zoom).Offset(offset);
		    ScrollIntoView( _scrollViewer, itemRect );
		}

        // returns "actual" viewport rect; essentially viewport minus the visible scrollbars.
		private static Rect GetActualViewportRect(ScrollViewer view)
		{
			double hbarHeight = 0;
			double vbarWidth = 0;

            Func<string, FrameworkElement> getElementByName = s
				=> view.GetVisualChildren().OfType<FrameworkElement>().FirstOrDefault(element => element.Name == s);

			if (view.ComputedVerticalScrollBarVisibility == Visibility.Visible) {
				var vbar = getElementByName("VerticalScrollBar");
				if (vbar != null) {
					vbarWidth = vbar.ActualWidth;
				}
            }
			if (view.ComputedHorizontalScrollBarVisibility == Visibility.Visible) {
				var hbar = getElementByName("HorizontalScrollBar");
				if (hbar != null) {
					hbarHeight = hbar.ActualHeight;
				}
            }
			// The rect keeps the scroll offsets as its origin, so it is in content coordinates,
			// like the item rect it is compared with.
			Rect rc = new Rect(
				view.HorizontalOffset,
				view.VerticalOffset,

				view.ViewportWidth - vbarWidth,
				view.ViewportHeight - hbarHeight);

			return rc;
		}

		/// <summary>
		/// Each axis is handled on its own. For example, with a viewport from 100 to 500 and an
		/// item from 450 to 550, the item's right edge sticks out by 50, so the offset moves by 50
		/// and the right edges line up.
		/// </summary>
		private static void ScrollIntoView(ScrollViewer view, Rect itemRect) {
			if (itemRect.IsEmpty) {
				return;
			}
			var viewport = GetActualViewportRect( view );

			// no need to do anything if the rect is entirely within the viewport already.
			if( viewport.Contains(itemRect) ) {
				return;
			}

			double hOffset = 0;
			// An item that starts before the viewport, or that is at least as wide as the
			// viewport, is aligned to the left edge, so its start stays visible.
			if (viewport.Left > itemRect.Left || itemRect.Width >= viewport.Width) {
				hOffset = itemRect.Left - viewport.Left;
			} else if (itemRect.Right > viewport.Right) {
				hOffset = itemRect.Right - viewport.Right;
			} // else no scroll required

            // The shift is truncated to whole units before it is added.
            view.ScrollToHorizontalOffset( view.HorizontalOffset + (int)hOffset );

			double vOffset = 0;
			if (viewport.Top > itemRect.Top || itemRect.Height >= viewport.Height) {
				vOffset = itemRect.Top - viewport.Top;
			} else if (itemRect.Bottom > viewport.Bottom) {
				vOffset = itemRect.Bottom - viewport.Bottom;
			} // else no scroll offset required
            view.ScrollToVerticalOffset( view.VerticalOffset + (int)vOffset );
		}

		#region Zoom mode

		/// <summary>
		/// Method which accommodates Width and Height calculation; as well as
		/// setup/determine the rendering transformation needed to fit onto the 
		/// current render target.
		/// </summary>
		private void ApplyLayoutTransform() {
			// Until OnApplyTemplate runs there is nothing to measure or transform.
			if (_scrollViewer == null) {
				return;
			}
			_scrollViewer.UpdateLayout();
			var controlSize = new Size(_scrollViewer.ViewportWidth, _scrollViewer.ViewportHeight);
			// Padding is taken from the fitting area and clamped at zero. Half of it goes on each
			// side of the Grid as margin, so the scaled content is centred within the padding.
			controlSize.Width = Math.Max(0, controlSize.Width - HorizontalPadding);
			controlSize.Height = Math.Max(0, controlSize.Height - VerticalPadding);
			_grid.Margin = new Thickness(HorizontalPadding / 2, VerticalPadding / 2, HorizontalPadding / 2, VerticalPadding / 2);
			// In FitWidth the vertical bar is Auto, so while it is collapsed its width is reserved
			// anyway. The fitted width then does not change when zooming makes the bar appear.
			if (ZoomMode == ZoomMode.FitWidth && ScrollbarEnabled && _scrollViewer.ComputedVerticalScrollBarVisibility == Visibility.Collapsed) {
				controlSize.Width = Math.Max(0, controlSize.Width - SystemParameters.VerticalScrollBarWidth);
			}
            // If the viewport has changed since the last deferred Zoom write, the suppression flag
            // is cleared, so a resize during that write still refits the content.
            if (_lastScrollViewerSize.Width != _scrollViewer.ViewportWidth || _lastScrollViewerSize.Height != _scrollViewer.ViewportHeight) {
				if (_internalUpdate) {
					_internalUpdate = false;
				}
			}
			ApplyLayoutTransform(controlSize);
        }

		/// <summary>
		/// Method which accommodates Width and Height calculation; as well as
		/// setup/determine the rendering transformation needed to fit onto the 
		/// current render target.
		/// </summary>
		private void ApplyLayoutTransform(Size controlSize) {
			// Skips the pass that comes from the control's own write to Zoom; the matrix was
			// already set before that write was posted.
			if (_internalUpdate) {
				return;
			}
			// When the control is disabled or in FitGrid, the child is given zero size, which
			// hides it, and the scale is left as it is.
			if (!IsEnabled || ZoomMode == ZoomMode.FitGrid)
			{
				if(Child != null)
				{
					Child.Width = 0;
					Child.Height = 0;
				}
				return;
			}
			if (Child != null) {
				// NaN restores automatic sizing after an earlier zero-size pass.
				Child.Width = double.NaN;
				Child.Height = double.NaN;
			}
		    double newZoom = 0;
			if (ZoomMode == ZoomMode.Free) {
				newZoom = Zoom;
			} else {
				var size = ItemSize;
				// Fitting is skipped when the item or the available area is under one unit in
				// either dimension, which also avoids division by zero.
				if (size.Width < 1 || size.Height < 1) {
					return;
				}

                if (controlSize.Width < 1 || controlSize.Height < 1) {
					return;
				}
				// For example, a 600×500 area and an 800×1000 item give 0.75 in FitWidth and
				// min(0.75, 0.5) = 0.5 in FitPage.
				switch (ZoomMode) {
					case ZoomMode.FitWidth:
						newZoom = controlSize.Width / size.Width;
				        break;
					case ZoomMode.FitPage:
						newZoom = Math.Min( controlSize.Width/size.Width, controlSize.Height/size.Height );
                        break;
				}
				// Only fitted zooms are clamped to 0.1–8; a Free zoom is used as given.
				newZoom = Math.Min(8, newZoom);
				newZoom = Math.Max(0.1, newZoom);
				// The fitted value is written back to Zoom later, on the dispatcher, so binding
				// consumers see it. It is not written from inside the current property-change
				// callback.
				if (Math.Abs(_lastZoom - newZoom) > ViewGlobals.MinZoomDelta ) {
					Dispatcher.BeginInvoke(new Action( () => {
					    // The mode or enabled state may have changed before the posted callback
					    // runs, so both are checked again.
					    if (!IsEnabled) {
					        return;
					    }

					    if (ZoomMode == ZoomMode.Free || ZoomMode == ZoomMode.FitGrid) {
					        return;
					    }

					    _internalUpdate = true;
					    Zoom = newZoom;
					    _internalUpdate = false;

					    _lastScrollViewerSize.Width = _scrollViewer.ViewportWidth;
					    _lastScrollViewerSize.Height = _scrollViewer.ViewportHeight;
					}));
				}
			}

			// Changes of ViewGlobals.MinZoomDelta (0.001) or less leave the matrix alone and raise
			// no event.
			if (Math.Abs(_lastZoom - newZoom) <= ViewGlobals.MinZoomDelta ) {
				return;
			}
			_lastZoom = newZoom;
			// A uniform scale with no translation; as a LayoutTransform it also resizes the Grid's
			// layout slot, so the ScrollViewer's extent follows the zoom.
			_transform.Matrix = new System.Windows.Media.Matrix(newZoom, 0, 0, newZoom, 0, 0);

			// The event passes the Grid, not this control, as its sender.
			if (ApplyTransform != null) {
				ApplyTransform(_grid, EventArgs.Empty);
			}
		}

        /// <summary>
        /// The presenter's content when it is a FrameworkElement; otherwise null, and then size and
        /// margin handling are skipped.
        /// </summary>
        private FrameworkElement Child {
            get {
                return _content == null ? null : (_content.Content as FrameworkElement);
            }
        }
		#endregion

		/// <summary>
		/// Like the other scroll helpers below, this needs an applied template, since it uses the
		/// ScrollViewer directly.
		/// </summary>
		internal void ResetScroll() {
			_scrollViewer.ScrollToHorizontalOffset(0);
			_scrollViewer.ScrollToVerticalOffset(0);
		}

		internal void ScrollVertically(int delta) {
			_scrollViewer.ScrollToVerticalOffset(_scrollViewer.VerticalOffset + delta);
		}

		internal void ScrollHorizontally(int delta) {
			_scrollViewer.ScrollToHorizontalOffset(_scrollViewer.HorizontalOffset + delta);
		}

		/// <summary>
		/// The offsets are exposed negated, as the content's position relative to the viewport; the
		/// setter negates them back.
		/// </summary>
		internal Point ScrollOffset {
			get { return new Point(-_scrollViewer.HorizontalOffset, -_scrollViewer.VerticalOffset); }
			set {
				_scrollViewer.ScrollToHorizontalOffset(-value.X);
				_scrollViewer.ScrollToVerticalOffset(-value.Y);
			}
		}

		#endregion// Internals
	}
}
