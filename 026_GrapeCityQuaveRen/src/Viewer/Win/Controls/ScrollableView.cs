/*
 * Provides a custom-painted control that creates, lays out and removes its own horizontal and
 * vertical scroll bars by comparing the client size with the abstract ScrollableArea.
 * ScrollPosition exposes the content offset as the negated bar values, so scrolling down gives
 * negative coordinates. Right-to-left layout mirrors the horizontal axis and puts the vertical bar
 * on the left. When CanOverscroll is set and the view is active, positions past either end are
 * accepted with square-root damping. That excess is stored as a stretched bar Maximum (past the
 * end) or as a separate correction (before the start), and the bouncing timers step it back 5
 * pixels per tick. RecalcScrollBars, run on every resize, rebuilds each bar's range and records
 * the unstretched limit that the overscroll code measures against.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Behaviors;
using GrapeCity.QuaveRen.Viewer.Win.Views;
using System.ComponentModel;
using System.Drawing.Drawing2D;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
	// The engine's own GrapeCity.QuaveRen.NativeMethods would be found first.
	using NativeMethods = GrapeCity.QuaveRen.Viewer.Win.Behaviors.NativeMethods;
	/// <summary>
	/// Subclasses supply the content size in ScrollableArea and say through IsActive whether
	/// overscroll may be applied.
	/// </summary>
	abstract internal class ScrollableView : Control
	{
		/// <summary>
		/// Full content size in pixels; each recalculation compares it with the client size to
		/// decide which bars exist, and uses it as the bar Maximum.
		/// </summary>
		abstract protected Size ScrollableArea
		{
			get;
		}

		private const int BorderWidth = 0;

		private const int WM_LBUTTONDOWN = 0x0201;
		private const int WM_RBUTTONDOWN = 0x0204;

		private HScrollBarEx _hscroll;
		private VScrollBarEx _vscroll;
		/// <summary>
		/// Filler for the corner square where both bars meet; InvalidateInternal sizes it and shows
		/// it only while both bars exist and the view is visible.
		/// </summary>
		private readonly Control _pad;

		public Color PadBackColor
		{
			get
			{
				return _pad.BackColor;
			}
			set
			{
				_pad.BackColor = value;
			}
		}
		public Rectangle? SnapshotRectangle { get; set; }

		/// <summary>
		/// Dashed frame that UpdateSnapshotRectangle draws around SnapshotRectangle.
		/// </summary>
		private readonly Pen _bordersPen = new Pen(HighlightView.SelectionFrameColor, 1.5f) { DashStyle = DashStyle.Dash };

		protected ScrollableView()
		{
			// The view handles mouse input and all of its painting itself, double-buffered so that
			// full repaints on every scroll step do not flicker.
			SetStyle(ControlStyles.UserMouse, true);
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);

			_pad = new Panel
			{
				BackColor = SystemColors.Control,
				Cursor = Cursors.Default,
				Visible = false
			};
			Controls?.Add(_pad);
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);

			if (disposing)
			{
				if (_hscroll != null)
					_hscroll.Dispose();
				if (_vscroll != null)
					_vscroll.Dispose();
				if (_pad != null)
					_pad.Dispose();
			}
		}

		/// <summary>
		/// Any movement of either bar raises Scroll and requests a repaint at the new offset.
		/// </summary>
		private void OnVerticalScrollValueChanged(object sender, EventArgs e)
		{
			OnScrollChanged(EventArgs.Empty);
			Invalidate();
		}

		private void OnHorizontalScrollValueChanged(object sender, EventArgs e)
		{
			OnScrollChanged(EventArgs.Empty);
			Invalidate();
		}

		protected virtual void OnScrollChanged(EventArgs args)
		{
			Scroll?.Invoke(this, args);
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);

			RecalcScrollBars();
		}

		public override Cursor Cursor
		{
			get
			{
				return base.Cursor;
			}
			set
			{
				// Child controls take on the parent's cursor unless they set their own, so the
				// bars are kept on the default arrow.
				base.Cursor = value;
				if (_hscroll != null)
					_hscroll.Cursor = Cursors.Default;
				if (_vscroll != null)
					_vscroll.Cursor = Cursors.Default;
			}
		}

		public event EventHandler Scroll;

		/// <summary>
		/// Content offset, the negation of the bar values: a vertical bar at Value 300 gives Y =
		/// -300, and setting Y = -300 moves it back there. During overscroll before the start, the
		/// getter can return a small positive value.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public virtual Point ScrollPosition
		{
			get
			{
				var x = GetScrollPosition(ScrollBarDirection.Horizontal);
				var y = GetScrollPosition(ScrollBarDirection.Vertical);
				return new Point(x, y);
			}
			set
			{
				SetScrollPosition(ScrollBarDirection.Horizontal, value.X);
				SetScrollPosition(ScrollBarDirection.Vertical, value.Y);
			}
		}

		internal bool CanOverscroll { get; set; }
		internal bool IsVOverscrolled { get; set; }
		internal bool IsHOverscrolled { get; set; }
		internal bool DisableActionOnInertiaStopping
		{
			get => _disableAction;
			set => _disableAction = value;
		}

		/// <summary>
		/// Truncated square root of the distance, ignoring its sign: 16 gives 4, 100 gives 10 and 3
		/// gives 1, so the content follows a pull less and less the further it goes.
		/// </summary>
		private static int DampPosition(int value)
		{
			return (int)Math.Pow(Math.Abs(value), 0.5);
		}

		private void SetScrollPosition(ScrollBarDirection scrollbarDirection, int value)
		{
			var scrollBar = scrollbarDirection == ScrollBarDirection.Vertical ? (ScrollBar)_vscroll : (ScrollBar)_hscroll;
			if (scrollBar != null)
			{
				// With overscroll allowed and the view active, clamping is skipped and the damped
				// path takes over.
				if (CanOverscroll && IsActive)
				{
					SetScrollPositionCanOverscroll(value, scrollbarDirection);
					return;
				}

				var maxScrollPosition = Math.Max(0, scrollBar.Maximum - scrollBar.LargeChange);
				// Clamp to 0..Maximum-LargeChange: with Maximum 1000 and LargeChange 400, a
				// requested Y of -750 gives Value 600, and a Y of 50 gives 0.
				value = Math.Max(0, Math.Min(-value, maxScrollPosition));
				if (scrollbarDirection == ScrollBarDirection.Horizontal && RightToLeft == RightToLeft.Yes)
				{
					// The horizontal bar runs mirrored in right-to-left layout, so with max 600 an
					// offset of -100 becomes Value 500, and the getter maps it back.
					value = maxScrollPosition - value;
				}
				scrollBar.Value = value;
				return;
			}
			// Case for positioning to the beginning.
			if (CanOverscroll && IsActive)
			{
				// With no bar the content fits, so any request is pure overscroll: value -16
				// stores +4 and value 16 stores -4, and the getter returns the negation.
				var scrollValue = -value;
				var dampingScrollPosition = DampPosition(scrollValue);
				SetScrollPositionForOverscroll(scrollbarDirection, scrollValue > 0 ? dampingScrollPosition : -dampingScrollPosition);
				SetOverscrolled(scrollbarDirection);
				// Refresh paints immediately, so the content follows the drag without waiting for
				// the message queue.
				Refresh();
			}
		}

		private int GetScrollPosition(ScrollBarDirection scrollbarDirection)
		{
			var scrollPosition = 0;
			var scrollBar = (scrollbarDirection == ScrollBarDirection.Vertical) ? (ScrollBar)_vscroll : (ScrollBar)_hscroll;
			// A negative correction means the content is pulled past the start, and it replaces
			// the bar value; past-end overscroll lives in the bar's Value and stretched Maximum
			// instead.
			var scrollOverCorrection = GetScrollPositionForOverscroll(scrollbarDirection);
			if (scrollBar != null)
			{
				if (scrollOverCorrection < 0)
					scrollPosition = -scrollOverCorrection;
				else
					scrollPosition = -scrollBar.Value;
			}
			else
			{
				if (CanOverscroll)
					scrollPosition = -scrollOverCorrection;
			}
			// Hack - use overscroll work as in case with RightToLeft yes
			if (scrollbarDirection == ScrollBarDirection.Horizontal &&
				RightToLeft == RightToLeft.Yes &&
				scrollBar != null)
			{
				// In right-to-left layout the mirrored bar value replaces everything above, so the
				// start reads 0 and the far end reads -max.
				var maxScrollPosition = Math.Max(0, scrollBar.Maximum - scrollBar.LargeChange);
				scrollPosition = scrollBar.Value - maxScrollPosition;
			}
			return scrollPosition;
		}

		/// <summary>
		/// The stored limit is the unstretched Maximum-LargeChange, recorded by each bar
		/// recalculation and used when overscroll stretches Maximum and bouncing shrinks it back.
		/// </summary>
		private void SetOriginMaxScroll(ScrollBarDirection scrollbarDirection, int maxScroll)
		{
			if (scrollbarDirection == ScrollBarDirection.Vertical)
				_originMaxVScroll = maxScroll;
			else
				_originMaxHScroll = maxScroll;
		}
		private void SetOverscrolled(ScrollBarDirection scrollbarDirection)
		{
			if (scrollbarDirection == ScrollBarDirection.Vertical)
				IsVOverscrolled = true;
			else
				IsHOverscrolled = true;
		}

		private int GetOriginMaxScroll(ScrollBarDirection scrollbarDirection)
			=> (scrollbarDirection == ScrollBarDirection.Vertical) ? _originMaxVScroll : _originMaxHScroll;

		private int GetScrollPositionForOverscroll(ScrollBarDirection scrollbarDirection)
			=> (scrollbarDirection == ScrollBarDirection.Vertical) ? _scrollPositionVForOverscroll : _scrollPositionHForOverscroll;

		private void SetScrollPositionForOverscroll(ScrollBarDirection scrollbarDirection, int scrollPosition)
		{
			if (scrollbarDirection == ScrollBarDirection.Vertical)
				_scrollPositionVForOverscroll = scrollPosition;
			else
				_scrollPositionHForOverscroll = scrollPosition;
		}

		private bool IsOverscrolled(ScrollBarDirection scrollbarDirection)
			=> (scrollbarDirection == ScrollBarDirection.Vertical) ? IsVOverscrolled : IsHOverscrolled;

		private void ResetOverscrolled(ScrollBarDirection scrollbarDirection)
		{
			if (scrollbarDirection == ScrollBarDirection.Vertical)
				IsVOverscrolled = false;
			else
				IsHOverscrolled = false;
		}

		/// <summary>
		/// Expects the bar for this direction to exist; SetScrollPosition checks that before
		/// calling.
		/// </summary>
		private void SetScrollPositionCanOverscroll(int value, ScrollBarDirection scrollbarDirection)
		{
			var scrollBar = (scrollbarDirection == ScrollBarDirection.Vertical) ? (ScrollBar)_vscroll : (ScrollBar)_hscroll;
			// This limit uses the current Maximum, which may already be stretched, while
			// originMaxScroll below is the unstretched one.
			var maxScrollPosition = Math.Max(0, scrollBar.Maximum - scrollBar.LargeChange);

			if (scrollbarDirection == ScrollBarDirection.Horizontal &&
				RightToLeft == RightToLeft.Yes)
			{
				// Brings a right-to-left offset onto the same scale before negation: with max 600,
				// offset -100 gives -500, so scrollValue is 500.
				value = Math.Abs(value) - maxScrollPosition;
			}

			var scrollValue = -value;
			if (scrollValue > maxScrollPosition)
			{
				if (!IsOverscrolled(scrollbarDirection))
					SetOverscrolled(scrollbarDirection);

				// Past the end, only the excess over the original limit is damped, and Maximum is
				// stretched to hold it. With origin max 100 and LargeChange 50, scrollValue 116
				// gives increment 4, Maximum 154 and Value 104.
				var originMaxScroll = GetOriginMaxScroll(scrollbarDirection);

				var dampingIncrement = 0;
				if (scrollValue > originMaxScroll)
					dampingIncrement = DampPosition(scrollValue - originMaxScroll);

				scrollBar.Maximum = dampingIncrement + originMaxScroll + scrollBar.LargeChange;
				scrollValue = originMaxScroll + dampingIncrement;
			}
			else if (scrollValue < 0)
			{
				if (!IsOverscrolled(scrollbarDirection))
					SetOverscrolled(scrollbarDirection);

				// Before the start, the bar stays at 0 and the damped distance is kept as a
				// negative correction that GetScrollPosition reports as a positive offset:
				// scrollValue -16 stores -4, which reads back as 4.
				scrollValue = DampPosition(scrollValue);
				scrollBar.Maximum = scrollValue + GetOriginMaxScroll(scrollbarDirection) + scrollBar.LargeChange;
				SetScrollPositionForOverscroll(scrollbarDirection, -scrollValue);
				scrollValue = 0;
				Refresh();
			}
			else if (IsOverscrolled(scrollbarDirection))
			{
				// Back inside the range after an overscroll: restore the original Maximum and
				// clear the correction and flag.
				scrollBar.Maximum = GetOriginMaxScroll(scrollbarDirection) + scrollBar.LargeChange;

				SetScrollPositionForOverscroll(scrollbarDirection, 0);
				ResetOverscrolled(scrollbarDirection);
			}
			scrollBar.Value = scrollValue;
		}

		/// <summary>
		/// Drops any overscroll at once, without bouncing. RecalcScrollBars runs first, while the
		/// flags are still set, to rebuild each Maximum from ScrollableArea and clamp Value; then
		/// the corrections and flags are zeroed.
		/// </summary>
		public void ResetOverscrollCalc()
		{
			if (IsHOverscrolled || IsVOverscrolled)
				RecalcScrollBars();

			SetScrollPositionForOverscroll(ScrollBarDirection.Vertical, 0);
			SetScrollPositionForOverscroll(ScrollBarDirection.Horizontal, 0);
			ResetOverscrolled(ScrollBarDirection.Vertical);
			ResetOverscrolled(ScrollBarDirection.Horizontal);
		}

		private Timer _timerVerticalBouncing;

		/// <summary>
		/// Created on first use, so the Tick handler is attached only once.
		/// </summary>
		private Timer TimerVerticalBouncing
		{
			get
			{
				if (_timerVerticalBouncing == null)
				{
					_timerVerticalBouncing = new Timer { Interval = 1 };
					_timerVerticalBouncing.Tick += TimerVerticalBouncing_Tick;
				}
				return _timerVerticalBouncing;
			}
		}

		private Timer _timerHorizontalBouncing;

		private Timer TimerHorizontalBouncing
		{
			get
			{
				if (_timerHorizontalBouncing == null)
				{
					_timerHorizontalBouncing = new Timer { Interval = 1 };
					_timerHorizontalBouncing.Tick += TimerHorizontalBouncing_Tick;
				}
				return _timerHorizontalBouncing;
			}
		}
		internal bool HorizontalBouncingTimerEnabled
		{
			get
			{
				return _timerHorizontalBouncing != null && _timerHorizontalBouncing.Enabled;
			}
		}
		internal bool VerticalBouncingTimerEnabled
		{
			get
			{
				return _timerVerticalBouncing != null && _timerVerticalBouncing.Enabled;
			}
		}
		internal ScrollBar HScrollbar => _hscroll;

		internal ScrollBar VScrollbar => _vscroll;

		/// <summary>
		/// Stops any running animation and starts the timer again; each tick steps the overscroll
		/// back, and the tick handler stops the timer once the flag clears.
		/// </summary>
		internal void VerticalBouncing()
		{
			if (TimerVerticalBouncing.Enabled)
				TimerVerticalBouncing.Stop();
			TimerVerticalBouncing.Start();
		}

		internal void HorizontalBouncing()
		{
			if (TimerHorizontalBouncing.Enabled)
				TimerHorizontalBouncing.Stop();
			TimerHorizontalBouncing.Start();
		}

		private void TimerVerticalBouncing_Tick(object sender, EventArgs e)
		{
			if (!IsVOverscrolled)
			{
				_timerVerticalBouncing.Stop();
				return;
			}

			Bouncing(ScrollBarDirection.Vertical);
		}

		private void TimerHorizontalBouncing_Tick(object sender, EventArgs e)
		{
			if (!IsHOverscrolled)
			{
				_timerHorizontalBouncing.Stop();
				return;
			}

			Bouncing(ScrollBarDirection.Horizontal);
		}

		private int _scrollPositionVForOverscroll;
		private int _originMaxVScroll;

		private int _scrollPositionHForOverscroll;
		private int _originMaxHScroll;

		private const double DampFactor = 0.5;
		private const int BouncingStep = 5;
		private bool _disableAction = false;

		private void Bouncing(ScrollBarDirection scrollBarDirection)
		{
			var currentScrollPositionForOverscroll = GetScrollPositionForOverscroll(scrollBarDirection);
			var originalMaximum = GetOriginMaxScroll(scrollBarDirection);
			var scrollBar = (scrollBarDirection == ScrollBarDirection.Vertical) ? (ScrollBar)_vscroll : (ScrollBar)_hscroll;

			// Before-start overscroll moves the correction 5 pixels toward zero per tick and
			// shrinks Maximum to match. Within 5 it snaps to 0, Maximum returns to the original
			// and the flag clears, so the next tick stops the timer. A correction of -12 goes to
			// -7, then -2, then 0.
			if (currentScrollPositionForOverscroll != 0)
			{
				if (Math.Abs(currentScrollPositionForOverscroll) <= BouncingStep)
				{
					SetScrollPositionForOverscroll(scrollBarDirection, 0);
					if (scrollBar != null)
						scrollBar.Maximum = originalMaximum + scrollBar.LargeChange;
					ResetOverscrolled(scrollBarDirection);
				}
				else
				{
					var step = (currentScrollPositionForOverscroll > 0) ? -BouncingStep : BouncingStep;
					currentScrollPositionForOverscroll += step;
					SetScrollPositionForOverscroll(scrollBarDirection, currentScrollPositionForOverscroll);

					if (scrollBar != null)
						scrollBar.Maximum -= BouncingStep;
				}
				Refresh();
			}
			else
			{
				// Past-end overscroll shrinks the stretched Maximum by 5 per tick and keeps Value
				// pinned at the new end. It snaps to the original limit once the stretch is within
				// 5.
				if (scrollBar != null)
				{
					if (Math.Abs(scrollBar.Maximum - originalMaximum - scrollBar.LargeChange) <= BouncingStep)
					{
						scrollBar.Maximum = originalMaximum + scrollBar.LargeChange;
						scrollBar.Value = originalMaximum;
						ResetOverscrolled(scrollBarDirection);
					}
					else
					{
						scrollBar.Maximum -= BouncingStep;
						scrollBar.Value = scrollBar.Maximum - scrollBar.LargeChange;
					}
				}
			}
		}

		/// <summary>
		/// Client area left for content after the bars are subtracted; in right-to-left layout the
		/// vertical bar is on the left, so X shifts right by its width.
		/// </summary>
		public override Rectangle DisplayRectangle
		{
			get
			{
				var r = base.DisplayRectangle;
				if (_vscroll != null)
				{
					r.Width -= _vscroll.Width;
					if (RightToLeft == RightToLeft.Yes)
						r.X += _vscroll.Width;
				}
				if (_hscroll != null)
					r.Height -= _hscroll.Height;
				return r;
			}
		}

		internal virtual bool IsMouseEventFromTouch => NativeMethods.IsMouseEventFromTouch;
		
		private bool _scrollsVisible = true;

		/// <summary>
		/// Reports whether the bar exists, not its Visible state.
		/// </summary>
		public bool IsHorizontalScrollVisible => _hscroll != null;

		public bool IsVerticalScrollVisible => _vscroll != null;

		/// <summary>
		/// Reads true only when the flag is set and both bars exist. Setting it runs a
		/// recalculation, which hides any existing bars when the flag is false.
		/// </summary>
		protected bool ScrollsVisible
		{
			get
			{
				return _scrollsVisible && IsHorizontalScrollVisible && IsVerticalScrollVisible;
			}
			set
			{
				_scrollsVisible = value;
				RecalcScrollBars();
			}
		}

		/// <summary>
		/// Page size per direction, equal to the visible extent set during recalculation, or 0 when
		/// that bar is absent.
		/// </summary>
		protected Size ScrollingChange
		{
			get
			{
				var width = IsHorizontalScrollVisible ? _hscroll.LargeChange : 0;
				var height = IsVerticalScrollVisible ? _vscroll.LargeChange : 0;
				return new Size(width, height);
			}
		}

		/// <summary>
		/// Pass one tests the bar-free client size, so bars that are no longer needed are removed.
		/// Pass two repeats the test against the reduced DisplayRectangle, because one bar can make
		/// the other necessary. With client 500x400 and content 490x450, pass one adds only the
		/// vertical bar; the width then left, 500 minus that bar, is below 490, so the horizontal
		/// bar is added too.
		/// </summary>
		protected void RecalcScrollBars()
		{
			// While the bars are hidden they are kept as they are: not removed, laid out or
			// re-ranged.
			if (!_scrollsVisible)
			{
				if (_hscroll != null && _hscroll.Visible)
					_hscroll.Visible = false;
				if (_vscroll != null && _vscroll.Visible)
					_vscroll.Visible = false;
				InvalidateInternal();
				return;
			}
			var client = base.DisplayRectangle.Size;
			if (client.Height < ScrollableArea.Height)
			{
				InsertVScrollBar();
			}
			else
			{
				if (_vscroll != null)
				{
					// The bar's handlers are detached before it is removed and disposed, so it
					// raises no further events into this view.
					var vscroll = _vscroll;
					_vscroll = null;
					vscroll.ValueChanged -= OnVerticalScrollValueChanged;
					vscroll.LeftMouseClicked -= OnScrollLeftMouseClicked;
					Controls.Remove(vscroll);
					vscroll.Dispose();
				}
			}
			if (client.Width < ScrollableArea.Width)
			{
				InsertHScrollBar();
			}
			else
			{
				if (_hscroll != null)
				{
					var hscroll = _hscroll;
					_hscroll = null;
					hscroll.ValueChanged -= OnHorizontalScrollValueChanged;
					hscroll.LeftMouseClicked -= OnScrollLeftMouseClicked;
					Controls.Remove(hscroll);
					hscroll.Dispose();
				}
			}

			// Check all over again with scroll bars taken into account
			client = DisplayRectangle.Size;
			if (client.Height < ScrollableArea.Height)
				InsertVScrollBar();
			if (client.Width < ScrollableArea.Width)
				InsertHScrollBar();
			// Both bars are laid out only after both passes, because the vertical bar's height
			// depends on whether the horizontal bar exists, and the reverse holds for the width.
			RecalcVScrollBar();
			RecalcHScrollBar();

			OnScrollChanged(EventArgs.Empty);
			InvalidateInternal();
		}

		/// <summary>
		/// BeginInvoke needs a window handle, so before one exists only a repaint is requested. The
		/// pad's bounds are set at once, while its visibility changes are posted to run later on
		/// the message loop.
		/// </summary>
		private void InvalidateInternal()
		{
			if (!IsHandleCreated)
			{
				Invalidate();
				return;
			}
			if (!IsHorizontalScrollVisible || !IsVerticalScrollVisible || !Visible)
			{
				BeginInvoke((MethodInvoker)(() =>
				{
					_pad.Visible = false;
				}));
			}
			else
			{
				_pad.Size = new Size(_vscroll.Width, _hscroll.Height);
				_pad.Location = new Point(_vscroll.Left, _hscroll.Top);
				BeginInvoke((MethodInvoker)(() =>
				{
					_pad.BringToFront();
					_pad.Visible = true;
				}));
			}
			Invalidate();
		}

		private void RecalcHScrollBar()
		{
			if (_hscroll == null)
				return;
			var x = 0;
			var width = ClientRectangle.Width;
			if (_vscroll != null)
			{
				if (RightToLeft == RightToLeft.Yes)
					x += _vscroll.Width;
				width -= _vscroll.Width;
			}
			var y = (ClientRectangle.Height - _hscroll.Height);
			_hscroll.Location = new Point(x, y);
			_hscroll.Width = width;
			_hscroll.Minimum = 0;
			// Maximum is the content width and LargeChange is the visible width (at least 5), so
			// the thumb travels over their difference: content 1000 and width 400 give positions
			// 0..600 and a small step of 80. This also undoes any overscroll stretch.
			_hscroll.Maximum = Math.Max(0, ScrollableArea.Width);
			_hscroll.LargeChange = Math.Max(5, width);
			_hscroll.SmallChange = _hscroll.LargeChange / 5;
			var maxScrollPosition = Math.Max(0, _hscroll.Maximum - _hscroll.LargeChange);

			// Adjust position.
			if (_hscroll.Value > maxScrollPosition)
			{
				_hscroll.Value = maxScrollPosition;
			}
			SetOriginMaxScroll(ScrollBarDirection.Horizontal, maxScrollPosition);
			_hscroll.BringToFront();
		}

		/// <summary>
		/// Mirrors the horizontal layout, except that the height shrinks by the horizontal bar when
		/// it exists.
		/// </summary>
		private void RecalcVScrollBar()
		{
			if (_vscroll == null)
				return;
			var height = ClientRectangle.Height;
			if (_hscroll != null)
				height -= _hscroll.Height;
			var x = (ClientRectangle.Width - _vscroll.Width);
			// Hack - vscroll always on left.
			if (RightToLeft == RightToLeft.Yes)
				x = 0;
			_vscroll.Location = new Point(x, 0);
			_vscroll.Height = height;
			_vscroll.Minimum = 0;
			_vscroll.Maximum = Math.Max(0, ScrollableArea.Height);
			_vscroll.LargeChange = Math.Max(5, height);
			_vscroll.SmallChange = _vscroll.LargeChange / 5;
			var maxScrollPosition = Math.Max(0, _vscroll.Maximum - _vscroll.LargeChange);
			if (_vscroll.Value > maxScrollPosition)
			{
				_vscroll.Value = maxScrollPosition;
			}
			SetOriginMaxScroll(ScrollBarDirection.Vertical, maxScrollPosition);
			_vscroll.BringToFront();
		}

		private void InsertHScrollBar()
		{
			if (_hscroll != null)
				return;
			// TabStop is off so the bar is skipped when tabbing; clicks pass focus to the view
			// through LeftMouseClicked instead.
			_hscroll = new HScrollBarEx { TabStop = false };
			_hscroll.ValueChanged += OnHorizontalScrollValueChanged;
			_hscroll.LeftMouseClicked += OnScrollLeftMouseClicked;
			_hscroll.Visible = _scrollsVisible;
			Controls.Add(_hscroll);
		}

		private void InsertVScrollBar()
		{
			if (_vscroll != null)
				return;
			_vscroll = new VScrollBarEx { TabStop = false };
			_vscroll.ValueChanged += OnVerticalScrollValueChanged;
			_vscroll.LeftMouseClicked += OnScrollLeftMouseClicked;
			_vscroll.Visible = _scrollsVisible;
			Controls.Add(_vscroll);
		}

		/// <summary>
		/// Runs on a left or right button press on either bar, before the bar handles the message:
		/// the view reports a click and takes focus.
		/// </summary>
		protected virtual void OnScrollLeftMouseClicked(object sender, EventArgs e)
		{
			OnClick(EventArgs.Empty);
			Focus();
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);

			// One wheel notch (delta 120) gives three times SystemInformation.MouseWheelScrollLines, as 40*3 is 120.
			var numberOfLinesToScroll = (e.Delta / 40) * SystemInformation.MouseWheelScrollLines;
			// Integer division means deltas smaller than 40 in size give 0 lines and are ignored.
			MoveScroll(numberOfLinesToScroll); // -down +up
		}

		protected void MoveScroll(int numberOfLinesToMove)
		{
			if (numberOfLinesToMove == 0)
				return;

			var scrollPosition = ScrollPosition;
			// Only the vertical offset moves, through the ScrollPosition setter, so clamping or
			// overscroll applies. With 3 lines per notch and a 13-pixel font, one notch down
			// (delta -120) adds -117 to Y, which moves the bar 117 further.
			var newVScrollPosition = scrollPosition.Y + (numberOfLinesToMove * Font.Height);
			ScrollPosition = new Point(scrollPosition.X, newVScrollPosition);
		}

		abstract protected bool IsActive
		{
			get;
		}

		/// <summary>
		/// For paint code: draws the dashed frame over what is already painted, or nothing when
		/// SnapshotRectangle is null.
		/// </summary>
		protected void UpdateSnapshotRectangle(Graphics g)
		{
			if(SnapshotRectangle == null)
				return;
			g.DrawRectangle(_bordersPen, SnapshotRectangle.Value);
		}

		private enum ScrollBarDirection
		{
			Horizontal,
			Vertical
		}

		/// <summary>
		/// Vertical bar that reports mouse-button presses to the view; LeftMouseClicked is raised
		/// for right-button presses too.
		/// </summary>
		private sealed class VScrollBarEx : VScrollBar
		{
			public event EventHandler LeftMouseClicked;

			protected override void WndProc(ref Message m)
			{
				if (m.Msg == WM_LBUTTONDOWN ||
				    m.Msg == WM_RBUTTONDOWN)
				{
					LeftMouseClicked?.Invoke(this, EventArgs.Empty);
				}
				base.WndProc(ref m);
			}

			/// <summary>
			/// When gestures are supported, passes NativeMethods.GestureConfigBlockPan for the new
			/// handle to SetHWndTouchInfo before the base handler runs.
			/// </summary>
			protected override void OnHandleCreated(EventArgs e)
			{
				if (NativeMethods.IsGestureSupported)
				{
					// Hack - need this to map X coord properly
					NativeMethods.SetHWndTouchInfo(NativeMethods.GestureConfigBlockPan, Handle);
				}

				base.OnHandleCreated(e);
			}
		}

		/// <summary>
		/// Horizontal counterpart of VScrollBarEx, with the same click reporting and handle setup.
		/// </summary>
		private sealed class HScrollBarEx : HScrollBar
		{
			public event EventHandler LeftMouseClicked;

			protected override void WndProc(ref Message m)
			{
				if (m.Msg == WM_LBUTTONDOWN ||
				    m.Msg == WM_RBUTTONDOWN)
				{
					LeftMouseClicked?.Invoke(this, EventArgs.Empty);
				}
				base.WndProc(ref m);
			}

			protected override void OnHandleCreated(EventArgs e)
			{
				if (NativeMethods.IsGestureSupported)
				{
					// Hack - need this to map X coord properly
					NativeMethods.SetHWndTouchInfo(NativeMethods.GestureConfigBlockPan, Handle);
				}

				base.OnHandleCreated(e);
			}
		}
	}
};
