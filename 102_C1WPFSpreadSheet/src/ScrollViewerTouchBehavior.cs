/*
 * Maps touch drags on a ScrollViewer's content to scroll offsets. Setting the TouchBehavior
 * attached property stores the viewer and calls OnAttached, which finds the content element; for
 * an ItemsPresenter with no element yet, it waits on LayoutUpdated. After each layout pass of the
 * content, a C1DragHelper is created when either axis can scroll and finalized when neither can.
 * DragStarted records start offsets and direction, and each DragDelta sets offsets from those
 * minus the cumulative translation. Changing HasInertia detaches and reattaches, so the next
 * helper is built with the new mode.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using C1.WPF;

namespace C1.WPF.SpreadSheet
{
	//////////////////////////////////////////////////////////////////////

	#region Typedefs

	/// <summary>
	/// Dragging direction of a drag gesture.
	/// </summary>
	internal enum C1DragDirection
	{
		Vertical,
		Horizontal,
		Diagonal,
		None
	}
	#endregion

	//////////////////////////////////////////////////////////////////////

	#region ScrollViewerTouchBehavior
	/// <summary>
	/// Interprets a drag gesture into a scrolling action in a ScrollViewer.
	/// </summary>
	public class ScrollViewerTouchBehavior : FrameworkElement
	{
		/// <summary>
		/// Passed to each C1DragHelper as its threshold argument.
		/// </summary>
		internal const double GESTURE_THRESHOLD = 10;

		//////////////////////////////////////////////////////////////////////

		#region Static attached property that is used to attach the ScrollBehavior to a ScrollViewer

		public static readonly DependencyProperty TouchBehaviorProperty = DependencyProperty.RegisterAttached("TouchBehavior", typeof(ScrollViewerTouchBehavior), typeof(ScrollViewerTouchBehavior), new PropertyMetadata(null, (d, a) =>
		{
			// A replaced behavior is detached first, so its LayoutUpdated handlers and drag helper
			// stop acting on this viewer.
			if (a.OldValue != null)
			{
				var behavior = (ScrollViewerTouchBehavior)a.OldValue;
				behavior.OnDetaching();
				behavior.ScrollViewer = d as ScrollViewer;
			}

			if (a.NewValue != null)
			{
				var behavior = (ScrollViewerTouchBehavior)a.NewValue;
				// The viewer must be set before OnAttached, which reads its Content right away.
				behavior.ScrollViewer = d as ScrollViewer;
				behavior.OnAttached();
			}
		}));

		public static ScrollViewerTouchBehavior GetTouchBehavior(ScrollViewer scrollViewer)
		{
			return (ScrollViewerTouchBehavior)scrollViewer.GetValue(TouchBehaviorProperty);
		}

		public static void SetTouchBehavior(ScrollViewer scrollViewer, ScrollViewerTouchBehavior value)
		{
			scrollViewer.SetValue(TouchBehaviorProperty, value);
		}
		#endregion

		//////////////////////////////////////////////////////////////////////

		#region HasInertia property that is used to enable the inertial movement

		public static readonly DependencyProperty HasInertiaProperty = DependencyProperty.Register("HasInertia", typeof(bool), typeof(ScrollViewerTouchBehavior), new PropertyMetadata(true, (d, a) =>
		{
			var t = d as ScrollViewerTouchBehavior;
			// Rebuilding matters only once attached; the mode, including Inertia, is read when the
			// next helper is created after a layout pass.
			if (t.ScrollViewer != null)
			{
				t.OnDetaching();
				t.OnAttached();
			}
		}));

		public bool HasInertia
		{
			get { return (bool)GetValue(HasInertiaProperty); }
			set { SetValue(HasInertiaProperty, value); }
		}
		#endregion

		//////////////////////////////////////////////////////////////////////

		#region PanningDirection property that is used to filter direction based on scrolling direction

		public static readonly DependencyProperty PanningDirectionProperty = DependencyProperty.Register("PanningDirection", typeof(Orientation), typeof(ScrollViewerTouchBehavior), new PropertyMetadata(Orientation.Vertical));

		public Orientation PanningDirection
		{
			get { return (Orientation)GetValue(PanningDirectionProperty); }
			set { SetValue(PanningDirectionProperty, value); }
		}
		#endregion

		//////////////////////////////////////////////////////////////////////

		#region IgnoreSwipe property that is used to enable/disable cross-slide gesture

		public static readonly DependencyProperty IgnoreSwipeProperty = DependencyProperty.Register("IgnoreSwipe", typeof(bool), typeof(ScrollViewerTouchBehavior), new PropertyMetadata(false));

		/// <summary>
		/// When true, drags across PanningDirection are ignored instead of scrolling; see
		/// IsCrossSlide.
		/// </summary>
		public bool IgnoreSwipe
		{
			get { return (bool)GetValue(IgnoreSwipeProperty); }
			set { SetValue(IgnoreSwipeProperty, value); }
		}
		#endregion

		//////////////////////////////////////////////////////////////////////

		private C1DragHelper _dragHelper;
		/// <summary>
		/// Viewer offsets captured at drag start; each delta is applied against these, because the
		/// helper reports cumulative translation rather than a step.
		/// </summary>
		private double _initialHorizontalOffset, _initialVerticalOffset;

		FrameworkElement _scrollViewerContent;
		ScrollViewer sz;
		private ScrollViewer ScrollViewer { get => sz; set => sz = value; }
		/// <summary>
		/// Direction reported at drag start, read by IsCrossSlide for the rest of that drag.
		/// </summary>
		C1DragDirection _direction;
		/// <summary>
		/// True when the content implements IScrollInfo; vertical offsets are then in the content's
		/// own units, and OnDragDelta rescales the drag.
		/// </summary>
		bool _discreteScrolling = false;
		/// <summary>
		/// Tracks whether a drag helper is active, so layout passes act only when scrollability
		/// changes.
		/// </summary>
		bool _listenDragGesture = false;

		private void OnAttached()
		{
			var scrollViewerContent = ScrollViewer.Content as FrameworkElement;
			// An ItemsPresenter's content is the first element from GetVisualChildren, which may
			// not exist yet; until it does, the behavior rechecks on each layout pass.
			if (ScrollViewer.Content is ItemsPresenter)
			{
				var itemsPresenter = ScrollViewer.Content as ItemsPresenter;
				scrollViewerContent = itemsPresenter.GetVisualChildren().FirstOrDefault();
				if (scrollViewerContent == null)
				{
					itemsPresenter.LayoutUpdated += OnItemsPresenterLayoutUpdated;
				}
			}

			if (scrollViewerContent != null)
			{
				SetScrollViewerContent(scrollViewerContent);
			}
		}

		private void OnItemsPresenterLayoutUpdated(object sender, EventArgs e)
		{
			var itemsPresenter = ScrollViewer.Content as ItemsPresenter;
			if (itemsPresenter != null)
			{
				var scrollViewerContent = itemsPresenter.GetVisualChildren().FirstOrDefault();
				if (scrollViewerContent != null)
				{
					// Unsubscribed once the element is found, so the lookup stops after it
					// succeeds.
					itemsPresenter.LayoutUpdated -= OnItemsPresenterLayoutUpdated;
					SetScrollViewerContent(scrollViewerContent);
				}
			}
		}

		private void SetScrollViewerContent(FrameworkElement scrollViewerContent)
		{
			_discreteScrolling = scrollViewerContent is System.Windows.Controls.Primitives.IScrollInfo;
			_scrollViewerContent = scrollViewerContent;
			_scrollViewerContent.LayoutUpdated += OnScrollViewerContentLayoutUpdated;
		}

		private void OnScrollViewerContentLayoutUpdated(object sender, EventArgs e)
		{
			bool shouldListen = ScrollViewer.ScrollableWidth > 0 || ScrollViewer.ScrollableHeight > 0;

			// Acting only when this value flips keeps repeated layout passes from stacking
			// helpers; ScrollableWidth and ScrollableHeight both 0 finalizes the current helper.
			if (_listenDragGesture != shouldListen)
			{
				_listenDragGesture = shouldListen;
				if (shouldListen)
				{
					// Rails on both axes plus free XY translation; Inertia is added only when
					// HasInertia is true.
					var mode = C1DragHelperMode.TranslateRailX | C1DragHelperMode.TranslateRailY | C1DragHelperMode.TranslateXY;
					if (HasInertia) mode |= C1DragHelperMode.Inertia;
					_dragHelper = new C1DragHelper(_scrollViewerContent, mode, GESTURE_THRESHOLD, false, true, false, false);
					_dragHelper.DragStarted += new EventHandler<C1DragStartedEventArgs>(OnDragStarted);
					_dragHelper.DragDelta += new EventHandler<C1DragDeltaEventArgs>(OnDragDelta);
				}
				else
				{
					_dragHelper.FinalizeDrag();
				}
			}
		}

		/// <summary>
		/// Finalizes the helper and drops both LayoutUpdated subscriptions; resetting
		/// _listenDragGesture lets the next attach create a fresh helper.
		/// </summary>
		private void OnDetaching()
		{
			if (_dragHelper != null)
			{
				_dragHelper.FinalizeDrag();
			}
			_listenDragGesture = false;

			if (ScrollViewer != null)
			{
				var itemsPresenter = ScrollViewer.Content as ItemsPresenter;
				if (itemsPresenter != null)
				{
					itemsPresenter.LayoutUpdated -= OnItemsPresenterLayoutUpdated;
				}
			}

			if (_scrollViewerContent != null)
			{
				_scrollViewerContent.LayoutUpdated -= OnScrollViewerContentLayoutUpdated;
			}
		}

		private void OnDragStarted(object sender, C1DragStartedEventArgs e)
		{
			_direction = e.Direction;
			_initialHorizontalOffset = ScrollViewer.HorizontalOffset;
			_initialVerticalOffset = ScrollViewer.VerticalOffset;
		}

		private void OnDragDelta(object sender, C1DragDeltaEventArgs e)
		{
			// Only touch input scrolls; with IgnoreSwipe set, a drag whose start direction crosses
			// PanningDirection is skipped for its whole length.
			if (e.PointerDeviceType == C1PointerDeviceType.Touch && ScrollViewer != null && (!IgnoreSwipe || !IsCrossSlide))
			{
				if (_discreteScrolling)
				{
					// Keeps the ratio below from being computed for a viewer that has no size yet.
					if (ScrollViewer.ActualWidth > 0 && ScrollViewer.ActualHeight > 0)
					{
						// Pixels per vertical offset unit: ActualHeight 400 over ViewportHeight 20
						// gives 20, so a 60-pixel upward drag (Y = -60) raises the offset by 3.
						// Horizontal offsets stay in pixels.
						var height = ScrollViewer.ActualHeight / ScrollViewer.ViewportHeight;
						ScrollViewer.ScrollToHorizontalOffset(_initialHorizontalOffset - e.CumulativeTranslation.X);
						ScrollViewer.ScrollToVerticalOffset(_initialVerticalOffset - e.CumulativeTranslation.Y / height);
					}
				}
				else
				{
					// Subtracting makes content follow the finger: start offset 100 and a 30-pixel
					// rightward drag give offset 70.
					ScrollViewer.ScrollToHorizontalOffset(_initialHorizontalOffset - e.CumulativeTranslation.X);
					ScrollViewer.ScrollToVerticalOffset(_initialVerticalOffset - e.CumulativeTranslation.Y);
				}
			}
		}

		/// <summary>
		/// True when the drag runs perpendicular to PanningDirection, e.g. a Horizontal drag while
		/// panning Vertical; Diagonal and None never count.
		/// </summary>
		private bool IsCrossSlide
		{
			get
			{
				return (PanningDirection == Orientation.Vertical && _direction == C1DragDirection.Horizontal)
					|| (PanningDirection == Orientation.Horizontal && _direction == C1DragDirection.Vertical);
			}
		}
	}
	#endregion
}
