/*
 * Draws a thin, auto-hiding vertical scrollbar for a ScrollableControl whose content height is
 * taken as the sum of its visible direct children. SetScrolledControl must be called first. It
 * links the control, hooks mouse enter, leave and visibility on the whole child tree, and computes
 * _moMaximum. Control_Resize, dragging and the wheel all use that value to map between the thumb's
 * pixel top and the document offset as offset = thumbTop * maximum / height. Entering a hooked
 * control widens the bar to ThumbWidth, and leaving starts a 200 ms timer that collapses it to
 * zero width. Drag and wheel handlers move _moThumbTop first, then set AutoScrollPosition from it
 * and repaint.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;
using System.Linq;
using System.Runtime.InteropServices;

namespace GrapeCity.QuaveRen.Design.Advanced.Controls
{
	[ToolboxItem(false), EditorBrowsable(EditorBrowsableState.Never)]
	class VerticalScrollbar : UserControl
	{
		/// <summary>
		/// Set by SetScrolledControl, which also subscribes every handler that reads this field.
		/// </summary>
		private ScrollableControl _scrolledControl;
		/// <summary>
		/// _moMaximum is the content height in pixels, and stays 100 until the first recount.
		/// _moThumbTop is the thumb's top in this control's pixels. _nClickPoint is how far below
		/// the thumb top the press landed, which keeps the grip point under the cursor while
		/// dragging.
		/// </summary>
		private int _moMaximum = 100, _moThumbTop, _nClickPoint;
		/// <summary>
		/// _moThumbDown is set by a press on the thumb, _moThumbDragging turns on at the first move
		/// after it, and mouse up clears both.
		/// </summary>
		private bool _moThumbDown, _moThumbDragging;
		private Timer _leavingTimer;
		/// <summary>
		/// True while Width is zero; the bar starts hidden, so nothing is painted until the first
		/// mouse enter.
		/// </summary>
		private bool _hidden = true;
		public Color ThumbColor { get; set; } = Color.Red;
		public int ThumbWidth { get; set; } = 6;

		/// <summary>
		/// The timer is created disabled. HideScrollbar enables it and the show paths disable it,
		/// which gives the cursor 200 ms to move between the content and the bar.
		/// </summary>
		public VerticalScrollbar()
		{
			SetStyle(ControlStyles.ResizeRedraw, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
			_leavingTimer = new Timer();
			_leavingTimer.Interval = 200;
			_leavingTimer.Tick += LeavingTimerEventHandler;
			_leavingTimer.Enabled = false;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_leavingTimer.Tick -= LeavingTimerEventHandler;
				_leavingTimer.Dispose();
				GrapeCity.QuaveRen.Viewer.Win.Controls.MouseWheelRedirector.Detach(this);
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Thumb length is the visible fraction of the content scaled to the bar: 200*200/800 = 50.
		/// It is capped at the bar height when the content fits and kept at 5 pixels or more so it
		/// can still be grabbed. A zero maximum gives 0, which OnPaint skips.
		/// </summary>
		private int GetThumbHeight()
		{
			if (_moMaximum == 0)
				return 0;

			var thumbHeight = this.Height * this.Height / _moMaximum;
			if (thumbHeight > this.Height)
				thumbHeight = this.Height;

			if (thumbHeight < 5)
				thumbHeight = 5;
			return thumbHeight;
		}

		/// <summary>
		/// Adds up the heights of visible direct children as if they were stacked; nested children,
		/// gaps and margins are not counted. The extra 5 keeps the result at 5 or more, so later
		/// divisions by _moMaximum do not divide by zero once this has run.
		/// </summary>
		private int GetScrollableControlHeight()
		{
			var height = 0;

			foreach (Control control in _scrolledControl.Controls)
			{
				if (control.Visible != false)
					height += control.Height;
			}

			return height + 5;
		}

		/// <summary>
		/// Sizes the bar to the scrolled control and keeps _moMaximum current as children are
		/// added, removed or shown and hidden.
		/// </summary>
		public void SetScrolledControl(ScrollableControl scrolledControl)
		{
			_scrolledControl = scrolledControl;
			this.Height = _scrolledControl.Height;
			HandleEvents(_scrolledControl);

			_scrolledControl.ControlAdded += (_, e) => 
			{
				HandleEvents(e.Control);
				this._moMaximum = GetScrollableControlHeight();
			};

			_scrolledControl.ControlRemoved += (_, e) => 
			{
				UnHandleEvents(e.Control);
				this._moMaximum = GetScrollableControlHeight();
			};

			_scrolledControl.Resize += Control_Resize;
			this.MouseDown += OnThumbMouseDown;
			this.MouseMove += OnThumbMouseMove;
			this.MouseUp += OnThumbMouseUp;
			this._moMaximum = GetScrollableControlHeight();
			this.MouseWheel += ScrollByMouseWheel;
			GrapeCity.QuaveRen.Viewer.Win.Controls.MouseWheelRedirector.Attach(this);
		}

		/// <summary>
		/// Recurses over the whole subtree, so hovering any nested control counts as being over the
		/// scrolled area; UnHandleEvents mirrors this for removed controls.
		/// </summary>
		private void HandleEvents(Control control)
		{
			control.MouseEnter += OnMouseEnter;
			control.MouseLeave += OnMouseLeave;
			control.VisibleChanged += Control_VisibleChanged;
			foreach (Control child in control.Controls)
				HandleEvents(child);
		}
		private void UnHandleEvents(Control control)
		{
			control.MouseEnter -= OnMouseEnter;
			control.MouseLeave -= OnMouseLeave;
			control.VisibleChanged -= Control_VisibleChanged;
			foreach (Control child in control.Controls)
				UnHandleEvents(child);
		}
		/// <summary>
		/// Recomputes the thumb from the scrolled control's height. If the content fits (for
		/// example maximum 150 in a 200-pixel view), the bar collapses and the view returns to the
		/// top. Otherwise the thumb either follows the current offset or is pinned to the bottom
		/// when the view now reaches past the end.
		/// </summary>
		private void Control_Resize(object sender, EventArgs e)
		{
			var height = _scrolledControl.Height * _scrolledControl.Height / _moMaximum;
			if (height > _scrolledControl.Height)
				height = _scrolledControl.Height;

			if ((_scrolledControl.Height <= height) || (this._moMaximum <= _scrolledControl.Height))
			{
				this.Width = 0;
				_hidden = true;
				_moThumbTop = 0;
				_scrolledControl.AutoScrollPosition = new Point(_scrolledControl.AutoScrollPosition.X, 0);
			}
			else
			{
				// The AutoScrollPosition getter returns the offset as a negative Y, so Math.Abs
				// recovers the distance scrolled. For example, maximum 800, offset 700 and height
				// 200 leave 100 below, which is less than 200, so the offset is pulled back to
				// 600.
				if (this._moMaximum - Math.Abs(_scrolledControl.AutoScrollPosition.Y) < _scrolledControl.Height)
				{
					_moThumbTop = _scrolledControl.Height - height;
                    _scrolledControl.AutoScrollPosition = new Point(_scrolledControl.AutoScrollPosition.X,
                        _moMaximum - _scrolledControl.Height);
				}
				else
				{
                    // Thumb follows the offset: 300*200/800 = 75.
                    _moThumbTop = Math.Abs(_scrolledControl.AutoScrollPosition.Y) * _scrolledControl.Height / _moMaximum;
				}
			}
		}
		private void Control_VisibleChanged(object sender, EventArgs e)
		{
			this._moMaximum = GetScrollableControlHeight();
		}

		/// <summary>
		/// Raised by the scrolled control and its children. Moving from one child to another stays
		/// inside the client rectangle, so the bar hides and wheel redirection switches off only
		/// once the cursor has left the whole area.
		/// </summary>
		private void OnMouseLeave(object sender, EventArgs e)
		{
		   if (!_scrolledControl.ClientRectangle.Contains(_scrolledControl.PointToClient(Control.MousePosition)))
			{
				HideScrollbar();
				GrapeCity.QuaveRen.Viewer.Win.Controls.MouseWheelRedirector.Active = false;
			}
			base.OnMouseLeave(e);
		}

		/// <summary>
		/// Entering any hooked control cancels a pending hide, shows the bar and turns wheel
		/// redirection on.
		/// </summary>
		private void OnMouseEnter(object sender, EventArgs e)
		{
			_leavingTimer.Enabled = false;
			ShowScrollbar();
			GrapeCity.QuaveRen.Viewer.Win.Controls.MouseWheelRedirector.Active = true;
			base.OnMouseEnter(e);
		}

		/// <summary>
		/// Disables itself and collapses the bar only if the bar is still showing.
		/// </summary>
		private void LeavingTimerEventHandler(object sender, EventArgs e)
		{
			if (_leavingTimer.Enabled)
				_leavingTimer.Enabled = false;
			if (!_hidden)
			{
				this.Width = 0;
				_hidden = true;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Entering the bar within 200 ms of leaving the content cancels the pending hide, so the
		/// bar stays up while the cursor crosses over to it.
		/// </summary>
		protected override void OnMouseEnter(EventArgs e)
		{
			_leavingTimer.Enabled = false;
			ShowScrollbar();
			GrapeCity.QuaveRen.Viewer.Win.Controls.MouseWheelRedirector.Active = true;
			base.OnMouseEnter(e);
		}

		/// <summary>
		/// Leaving the bar schedules a hide rather than collapsing it at once.
		/// </summary>
		protected override void OnMouseLeave(EventArgs e)
		{
			HideScrollbar();
			GrapeCity.QuaveRen.Viewer.Win.Controls.MouseWheelRedirector.Active = false;
			base.OnMouseLeave(e);
		}

		/// <summary>
		/// Shows the bar only when the content is taller than the thumb. With a 200-pixel bar and
		/// maximum 150 the thumb is 200, so the bar stays hidden.
		/// </summary>
		private void ShowScrollbar()
		{
			if (_leavingTimer.Enabled)
				_leavingTimer.Enabled = false;

			if (_hidden && this.Height > this.GetThumbHeight())
			{
				this.Width = this.ThumbWidth;
				_hidden = false;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Paints only the thumb, as a flat ThumbColor rectangle at _moThumbTop; the track is left
		/// to the background.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			if (_hidden)
				return;
			e.Graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
			using (var fb = new SolidBrush(ThumbColor))
			{
				var height = GetThumbHeight();
				if (height > 0)
					e.Graphics.FillRectangle(fb, new Rectangle(0, _moThumbTop, ThumbWidth, height));
			}
		}

		/// <summary>
		/// Reads the cursor position instead of e.Location and starts a drag only when the press
		/// lands on the thumb; a press on the track does nothing.
		/// </summary>
		private void OnThumbMouseDown(object sender, MouseEventArgs e)
		{
			Point sbPos = this.PointToClient(Cursor.Position);
			var thumbRect = new Rectangle(new Point(0, _moThumbTop), new Size(this.Width, GetThumbHeight()));
			if (thumbRect.Contains(sbPos))
			{
				_nClickPoint = sbPos.Y - _moThumbTop;
				_moThumbDown = true;
			}
		}

		private void OnThumbMouseUp(object sender, MouseEventArgs e)
		{
			_moThumbDown = false;
			_moThumbDragging = false;
		}

		/// <summary>
		/// Clamps y minus the grip offset into the range 0 to Height minus thumb height, then maps
		/// the result to a document offset. DoEvents lets the scrolled content repaint while the
		/// mouse is still moving.
		/// </summary>
		private void MoveThumb(int y)
		{
			var FPos = _nClickPoint;
			var maxThumbPos = this.Height - GetThumbHeight();
			// Nothing moves when the thumb fills the bar (maxThumbPos is 0), since there is no
			// room to drag.
			if ((this._moThumbDown == true) && (this._moMaximum > 0) && (maxThumbPos > 0))
			{
				int value = (y - FPos);
				if (value < 0)
				{
					this._moThumbTop = value = 0;
				}
				else if (value > maxThumbPos)
				{
					this._moThumbTop = value = maxThumbPos;
				}
				else
				{
					this._moThumbTop = y - FPos;
				}
				// Converts the thumb top back to a document offset: 75*800/200 = 300. The offset
				// is clamped so that the view stops at the end.
				var newDocPosition = Math.Min(_moThumbTop * _moMaximum / this.Height, _moMaximum - _scrolledControl.Height);
				if (newDocPosition + _scrolledControl.Height <= _moMaximum)
					_scrolledControl.AutoScrollPosition = new Point(_scrolledControl.AutoScrollPosition.X, newDocPosition);

				System.Windows.Forms.Application.DoEvents();
				this.Invalidate();
			}
		}

		/// <summary>
		/// Dragging begins on the first move after a press on the thumb; moves without such a press
		/// are ignored.
		/// </summary>
		private void OnThumbMouseMove(object sender, MouseEventArgs e)
		{
			if (this._moThumbDown)
				this._moThumbDragging = true;

			if (this._moThumbDragging)
				this.MoveThumb(e.Y);
		}

		/// <summary>
		/// Starts the delayed hide only when the bar is showing and no hide is already pending.
		/// </summary>
		private void HideScrollbar()
		{
			if (!_hidden && !_leavingTimer.Enabled)
				_leavingTimer.Enabled = true;
		}

		/// <summary>
		/// Each wheel event moves the thumb 10 pixels whatever Delta's size, downward for a
		/// negative Delta, and the step shrinks near the ends. With a 200-pixel bar, a 50-pixel
		/// thumb and top 145, a downward step is min(10, 200-145-50) = 5. That takes the top to 150
		/// and the offset to 150*800/200 = 600.
		/// </summary>
		private void ScrollByMouseWheel(object sender, MouseEventArgs e)
		{
			if (_hidden)
				return;
			var step = e.Delta < 0 ? 10 : -10;
			var height = GetThumbHeight();
			var actualStep = Math.Min(Math.Abs(step), Math.Abs(e.Delta < 0 ? this.Height - _moThumbTop - height : _moThumbTop)) * (e.Delta < 0 ? 1 : -1);

			if (_moThumbTop + actualStep + height <= this.Height)
			{
				_moThumbTop += actualStep;
				_scrolledControl.AutoScrollPosition = new Point(_scrolledControl.AutoScrollPosition.X, _moThumbTop * _moMaximum / this.Height);
				System.Windows.Forms.Application.DoEvents();
				this.Invalidate();
			}
		}
	}
}
