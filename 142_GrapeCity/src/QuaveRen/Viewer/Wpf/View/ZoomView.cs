/*
 * Zooms hosted content inside a templated ScrollViewer by putting a uniform MatrixTransform on the
 * template Grid's LayoutTransform. Percentage mode uses Zoom as given, while FitWidth and FitPage
 * derive a factor from ItemSize and the padded viewport, clamp it to 0.1–8 and later write it back
 * into Zoom. Property changes, resizes and OnApplyTemplate all lead into ApplyLayoutTransform,
 * which does nothing until the template parts exist. Scroll helpers shift the offsets or bring a
 * scaled rectangle into view.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using GrapeCity.QuaveRen.Viewer.Wpf.Internal;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using Point = GrapeCity.Viewer.Common.Point;
using Rect = GrapeCity.Viewer.Common.Rect;
using Size = System.Windows.Size;

namespace GrapeCity.QuaveRen.Viewer.Wpf.View
{
	[DesignTimeVisible(false)]
	[TemplatePart(Name = "Grid", Type = typeof(Grid))]
	[TemplatePart(Name = "Presenter", Type = typeof(ContentPresenter))]
	[TemplatePart(Name = "ScrollView", Type = typeof(ScrollViewer))]
	public sealed class ZoomView : ContentControl
	{
		#region Properties/Variables
		/// <summary>
		/// Looked up in OnApplyTemplate; these must match the part names in the control template.
		/// </summary>
		private const string ElementLt = "Grid";
		private const string ElementPresenter = "Presenter";
		private const string ElementScrollView = "ScrollView";
		/// <summary>
		/// True during the deferred fit-mode write to Zoom, so the change callback that write
		/// raises skips recomputing.
		/// </summary>
		private bool _internalUpdate;
		/// <summary>
		/// Viewport size recorded after that write; a different viewport clears a set
		/// _internalUpdate.
		/// </summary>
		private Size _lastScrollViewerSize;

		public static readonly DependencyProperty ZoomModeProperty =
			DependencyProperty.Register("ZoomMode", typeof(ZoomMode), typeof(ZoomView), new PropertyMetadata(ZoomMode.Percentage, OnZoomModeChanged));

		public static readonly DependencyProperty ZoomProperty =
			DependencyProperty.Register("Zoom", typeof(double), typeof(ZoomView), new PropertyMetadata(1.0, OnZoomChanged));

		public static readonly DependencyProperty ScrollbarEnabledProperty =
			DependencyProperty.Register("ScrollbarEnabled", typeof(bool), typeof(ZoomView), new PropertyMetadata(true, OnScrollbarEnabledChanged));

		public static readonly DependencyProperty ItemSizeProperty = DependencyProperty.Register("ItemSize", typeof(Size), typeof(ZoomView),
			new PropertyMetadata(Size.Empty, OnItemSizeChanged));

		public static readonly DependencyProperty VerticalPaddingProperty = DependencyProperty.Register("VerticalPadding", typeof(double),
			typeof(ZoomView), new PropertyMetadata(0d, OnVerticalPaddingChanged));

		public static readonly DependencyProperty HorizontalPaddingProperty = DependencyProperty.Register("HorizontalPadding", typeof(double),
			typeof(ZoomView), new PropertyMetadata(0d, OnHorizontalPaddingChanged));

		private Grid _grid;
		private ContentPresenter _content;
		private ScrollViewer _scrollViewer;
		/// <summary>
		/// Factor currently in _transform; a new factor within 0.001 of it is not applied.
		/// </summary>
		private double _lastZoom;
		private MatrixTransform _transform;

		public EventHandler ApplyTemplate;
		/// <summary>
		/// Raised with the template Grid as sender after each new zoom matrix.
		/// </summary>
		public EventHandler ApplyTransform;

		public ZoomView()
		{
			DefaultStyleKey = typeof(ZoomView);

			//Subscribe the SizeChanged event
			if (DesignerProperties.GetIsInDesignMode(this))
				return;

			SizeChanged += OnSizeChanged;
		}

		private void OnSizeChanged(object sender, SizeChangedEventArgs sizeChangedEventArgs)
		{
			// Queued on the dispatcher rather than run inside the SizeChanged callback.
			Dispatcher.BeginInvoke((Action) ApplyLayoutTransform);
		}

		//Re-Caculate when Zoom mode changed
		private static void OnZoomModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var thisControl = (ZoomView) d;

			var mode = (ZoomMode) e.NewValue;
			// Visibility comes first because ApplyLayoutTransform reads the viewport size and
			// computed scrollbar visibility, which these settings change.
			thisControl.AdjustScrollbarVisibility(mode);
			thisControl.ApplyLayoutTransform();
		}

		public ZoomMode ZoomMode
		{
			get => (ZoomMode) GetValue(ZoomModeProperty);
			set => SetValue(ZoomModeProperty, value);
		}

		private static void OnZoomChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((ZoomView) d).ApplyLayoutTransform();
		}

		public double Zoom
		{
			get => (double) GetValue(ZoomProperty);
			set => SetValue(ZoomProperty, value);
		}

		private static void OnScrollbarEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var thisControl = (ZoomView) d;
			thisControl.AdjustScrollbarVisibility(thisControl.ZoomMode);
			thisControl.ApplyLayoutTransform();
		}

		public bool ScrollbarEnabled
		{
			get => (bool) GetValue(ScrollbarEnabledProperty);
			set => SetValue(ScrollbarEnabledProperty, value);
		}

		public Size ItemSize
		{
			get => (Size) GetValue(ItemSizeProperty);
			set => SetValue(ItemSizeProperty, value);
		}

		private static void OnItemSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((ZoomView) d).ApplyLayoutTransform();
		}

		public double VerticalPadding
		{
			get => (double) GetValue(VerticalPaddingProperty);
			set => SetValue(VerticalPaddingProperty, value);
		}

		private static void OnVerticalPaddingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var c = (ZoomView) d;
			c.ApplyLayoutTransform();
		}

		public double HorizontalPadding
		{
			get => (double) GetValue(HorizontalPaddingProperty);
			set => SetValue(HorizontalPaddingProperty, value);
		}

		private static void OnHorizontalPaddingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var c = (ZoomView) d;
			c.ApplyLayoutTransform();
		}
		#endregion

		/// <summary>
		/// FitPage hides both bars, FitWidth hides only the horizontal one, and other modes keep
		/// Auto; ScrollbarEnabled false hides both.
		/// </summary>
		private void AdjustScrollbarVisibility(ZoomMode mode)
		{
			var verticalVisibility = ScrollBarVisibility.Auto;
			var horizontalVisibility = ScrollBarVisibility.Auto;
			switch (mode)
			{
				case ZoomMode.Percentage:
					verticalVisibility = ScrollBarVisibility.Auto;
					horizontalVisibility = ScrollBarVisibility.Auto;
					break;
				case ZoomMode.FitPage:
					verticalVisibility = ScrollBarVisibility.Hidden;
					horizontalVisibility = ScrollBarVisibility.Hidden;
					break;
				case ZoomMode.FitWidth:
					verticalVisibility = ScrollBarVisibility.Auto;
					horizontalVisibility = ScrollBarVisibility.Hidden;
					break;
			}

			if (!ScrollbarEnabled)
			{
				verticalVisibility = ScrollBarVisibility.Hidden;
				horizontalVisibility = ScrollBarVisibility.Hidden;
			}

			_scrollViewer?.SetValue(ScrollViewer.VerticalScrollBarVisibilityProperty, verticalVisibility);
			_scrollViewer?.SetValue(ScrollViewer.HorizontalScrollBarVisibilityProperty, horizontalVisibility);
			// Forces layout so the viewport sizes already reflect the new visibility when they are
			// read.
			_scrollViewer?.UpdateLayout();
		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			// The template must provide all three parts with these types, or the casts or the use
			// of _grid fail.
			_grid = (Grid) GetTemplateChild(ElementLt);
			_content = (ContentPresenter) GetTemplateChild(ElementPresenter);
			_scrollViewer = (ScrollViewer) GetTemplateChild(ElementScrollView);

			_transform = new MatrixTransform();
			_grid.LayoutTransform = _transform;

			AdjustScrollbarVisibility(ZoomMode);
			ApplyLayoutTransform();

			ApplyTemplate?.Invoke(this, EventArgs.Empty);
		}

		internal ScrollViewer ScrollViewer => _scrollViewer;

		internal void ScrollTo(Rect rc)
		{
			// After scaling by 96 and by Zoom, the rectangle is shifted by the child's left and
			// top margin.
			var margin = Child != null ? new Point(Child.Margin.Left, Child.Margin.Top) : Point.Empty;

			var view = _scrollViewer;
			var itemRect = rc.Scale(96d);
			itemRect = itemRect.Scale(Zoom);
			ScrollIntoView(view, itemRect.Offset(margin));
		}

		/// <summary>
		/// Viewport in scroll coordinates, narrowed by the actual size of each visible scrollbar
		/// found by name; a bar that is not found subtracts nothing.
		/// </summary>
		private static Rect GetActualViewportRect(ScrollViewer view)
		{
			double barH = 0, barW = 0;

			FrameworkElement GetScrollBar(string s) => view.GetVisualChildren().OfType<FrameworkElement>().FirstOrDefault(element => element.Name == s);

			if (view.ComputedVerticalScrollBarVisibility == Visibility.Visible)
			{
				var scroll = GetScrollBar("VerticalScrollBar");
				if (scroll != null)
					barW = scroll.ActualWidth;
			}

			if (view.ComputedHorizontalScrollBarVisibility == Visibility.Visible)
			{
				var scroll = GetScrollBar("HorizontalScrollBar");
				if (scroll != null)
					barH = scroll.ActualHeight;
			}

			return new Rect(view.HorizontalOffset, view.VerticalOffset, view.ViewportWidth - barW, view.ViewportHeight - barH);
		}

		private static void ScrollIntoView(ScrollViewer view, Rect itemRect)
		{
			if (itemRect.IsEmpty)
				return;

			var viewportRect = GetActualViewportRect(view);

			//If the Item is already in view, don't do anything.
			if (viewportRect.Contains(itemRect))
			{
				return;
			}

			// Horizontal Corrections
			double dx = 0;
			// Align left edges when the item starts left of the viewport or is at least as wide,
			// else align right edges if it sticks out on the right: viewport 100–500 and item
			// 450–550 give dx 50.
			if (viewportRect.Left > itemRect.Left || itemRect.Width >= viewportRect.Width)
			{
				dx = itemRect.Left - viewportRect.Left;
			}
			else if (itemRect.Right > viewportRect.Right)
			{
				dx = itemRect.Right - viewportRect.Right;
			}

			// The int cast truncates toward zero, so dx 49.7 scrolls by 49.
			view.ScrollToHorizontalOffset(view.HorizontalOffset + (int) dx);

			// Vertical Corrections
			double dy = 0;
			// Same rule for top and bottom edges.
			if (viewportRect.Top > itemRect.Top || itemRect.Height >= viewportRect.Height)
			{
				dy = itemRect.Top - viewportRect.Top;
			}
			else if (itemRect.Bottom > viewportRect.Bottom)
			{
				dy = itemRect.Bottom - viewportRect.Bottom;
			}

			view.ScrollToVerticalOffset(view.VerticalOffset + (int) dy);
		}

		/// <summary>
		/// Turns the viewport into available space and passes it to the overload below; before
		/// OnApplyTemplate it returns at once.
		/// </summary>
		private void ApplyLayoutTransform()
		{
			if (_scrollViewer == null)
				return;

			//Updating the layout so the actual values are present
			_scrollViewer.UpdateLayout();

			//Get Viewport size
			double width = _scrollViewer.ViewportWidth;
			double height = _scrollViewer.ViewportHeight;

			var controlSize = new Size(width, height);

			//Margin
			controlSize.Width = Math.Max(0, controlSize.Width - HorizontalPadding);
			controlSize.Height = Math.Max(0, controlSize.Height - VerticalPadding);

			// Padding is split evenly around the grid: a viewport of 800×600 with padding 40 and
			// 20 leaves 760×580, with margins of 20 and 10.
			_grid.Margin = new Thickness(HorizontalPadding / 2, VerticalPadding / 2, HorizontalPadding / 2, VerticalPadding / 2);

			//adjust available size because of scrollbars
			if (ZoomMode == ZoomMode.FitWidth && ScrollbarEnabled && _scrollViewer.ComputedVerticalScrollBarVisibility == Visibility.Collapsed)
			{
				controlSize.Width = Math.Max(0, controlSize.Width - SystemParameters.VerticalScrollBarWidth);
			}

			// Reset the internal update flag when the viewport size differs from the one stored by the latest zoom update
			if ((_lastScrollViewerSize.Width != _scrollViewer.ViewportWidth
				|| _lastScrollViewerSize.Height != _scrollViewer.ViewportHeight)
				&& _internalUpdate)
			{
				_internalUpdate = false;
			}

			ApplyLayoutTransform(controlSize);
		}

		/// <summary>
		/// Skipped during the write-back. A disabled control or ZoomMode.None collapses the child
		/// to 0×0 and keeps the transform.
		/// </summary>
		private void ApplyLayoutTransform(Size controlSize)
		{
			if (_internalUpdate)
				return;
			if (!IsEnabled || ZoomMode == ZoomMode.None)
			{
				if (Child != null)
				{
					Child.Width = 0;
					Child.Height = 0;
				}

				return;
			}

			//Reset the value
			if (Child != null)
			{
				// NaN restores automatic sizing after a collapse to 0×0.
				Child.Width = double.NaN;
				Child.Height = double.NaN;
			}

			var newZoom = 0d;
			if (ZoomMode == ZoomMode.Percentage)
			{
				newZoom = Zoom;
			}
			else
			{
				var itemSize = ItemSize;
				// Fit modes need at least 1×1 for both item and area; the default Size.Empty has
				// negative-infinity dimensions and fails this check.
				if (itemSize.Width < 1 || itemSize.Height < 1)
					return;
				if (controlSize.Width < 1 || controlSize.Height < 1)
					return;

				switch (ZoomMode)
				{
					case ZoomMode.FitWidth:
						{
							newZoom = controlSize.Width / itemSize.Width;
							break;
						}

					case ZoomMode.FitPage:
						// E.g. 760×580 available for an 800×1000 item gives 0.95 against 0.58, so
						// FitPage takes 0.58.
						newZoom = Math.Min(controlSize.Width / itemSize.Width, controlSize.Height / itemSize.Height);
						break;
				}

				// Clamped, so an item 10000 wide fitted into 760 gets 0.1 instead of 0.076.
				newZoom = Math.Min(8, newZoom);
				newZoom = Math.Max(0.1, newZoom);

				if (Math.Abs(_lastZoom - newZoom) > 0.001)
				{
					// Written to Zoom later on the dispatcher, only if the control is still
					// enabled and not in Percentage; _internalUpdate makes the synchronous change
					// callback return early.
					Dispatcher.BeginInvoke((Action) (() =>
					{
						if (IsEnabled)
						{
							if (ZoomMode != ZoomMode.Percentage)
							{
								_internalUpdate = true;
								Zoom = newZoom;
								_internalUpdate = false;
								_lastScrollViewerSize.Width = _scrollViewer.ViewportWidth;
								_lastScrollViewerSize.Height = _scrollViewer.ViewportHeight;
							}
						}
					}));
				}
			}

			// The matrix is set now, before Zoom holds the fitted value.
			if (Math.Abs(_lastZoom - newZoom) <= 0.001)
				return;
			_lastZoom = newZoom;
			_transform.Matrix = new System.Windows.Media.Matrix(newZoom, 0, 0, newZoom, 0, 0);

			ApplyTransform?.Invoke(_grid, EventArgs.Empty);
		}

		/// <summary>
		/// Null before the template is applied or when the content is not a FrameworkElement.
		/// </summary>
		internal FrameworkElement Child => _content?.Content as FrameworkElement;

		/// <summary>
		/// These scroll helpers dereference _scrollViewer, so OnApplyTemplate must have run.
		/// </summary>
		internal void ResetScroll()
		{
			_scrollViewer.ScrollToHorizontalOffset(0);
			_scrollViewer.ScrollToVerticalOffset(0);
		}

		internal void ScrollVertically(int delta) => _scrollViewer.ScrollToVerticalOffset(_scrollViewer.VerticalOffset + delta);

		internal void ScrollHorizontally(int delta) => _scrollViewer.ScrollToHorizontalOffset(_scrollViewer.HorizontalOffset + delta);

		/// <summary>
		/// Offsets are negated: HorizontalOffset 120 reads as X -120, and setting X -120 scrolls to
		/// 120.
		/// </summary>
		internal Point ScrollOffset
		{
			get => new Point(-_scrollViewer.HorizontalOffset, -_scrollViewer.VerticalOffset);
			set
			{
				_scrollViewer.ScrollToHorizontalOffset(-value.X);
				_scrollViewer.ScrollToVerticalOffset(-value.Y);
			}
		}
	}
}
