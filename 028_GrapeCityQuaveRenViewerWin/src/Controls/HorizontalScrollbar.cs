/*
 * Draws a thin custom thumb that scrolls a ScrollableControl horizontally by setting the X of its
 * AutoScrollPosition. SetScrolledControl must be called before the mouse and resize handlers can
 * run. It hooks mouse enter, mouse leave and visibility events on the scrolled control and all its
 * descendants. It also recomputes the content width (_moMaximum) whenever children are added,
 * removed or shown. Entering shows the bar at ThumbHeight, and leaving starts a 200 ms timer whose
 * tick collapses Height to 0. Dragging, the mouse wheel and resizing all convert between thumb
 * pixels and scroll pixels by the ratio Width / _moMaximum.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
	/// <summary>
	/// Horizontal Scroll Bar.
	/// </summary>
	[ToolboxItem(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class HorizontalScrollbar : System.Windows.Forms.UserControl
	{
		#region Private Members
		private ScrollableControl _scrolledControl;
		/// <summary>
		/// Total content width in pixels and the divisor of every thumb-to-scroll conversion; it
		/// stays 100 until SetScrolledControl recomputes it.
		/// </summary>
		private int _moMaximum = 100;
		/// <summary>
		/// Left edge of the thumb in this control's pixels, kept between 0 and Width minus the
		/// thumb width.
		/// </summary>
		private int _moThumbLeft;
		/// <summary>
		/// Distance from the press point to the thumb's left edge, so the thumb keeps the same grip
		/// point while dragged.
		/// </summary>
		private int _nClickPoint;
		private bool _moThumbDown;
		private bool _moThumbDragging;
		/// <summary>
		/// While true, Height is 0 and painting and wheel scrolling do nothing.
		/// </summary>
		private bool _hidden = true;
		private Color _thumbColor = Color.Red;
		private int _thumbHeight = 6;
		/// <summary>
		/// Delays hiding; an enter event within 200 ms disables it, so moving between children or
		/// onto the bar does not collapse the bar.
		/// </summary>
		private Timer _leavingTimer = null;
		#endregion

		#region Public properties
		/// <summary>
		/// Style.
		/// </summary>
		public Color ThumbColor
		{
			set { _thumbColor = value; }
			get { return _thumbColor; }
		}

		/// <summary>
		/// Gets or sets a numeric thickness of thumb
		/// </summary>
		public int ThumbHeight
		{
			set { _thumbHeight = value; }
			get { return _thumbHeight; }
		}

		#endregion

		#region Constructor and disposal method
		/// <summary>
		/// Constructor.
		/// </summary>
		public HorizontalScrollbar()
		{
			SetStyle(ControlStyles.ResizeRedraw, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
			_leavingTimer = new Timer();
			_leavingTimer.Interval = 200;
			_leavingTimer.Tick += LeavingTimerEventHandler;
			_leavingTimer.Enabled = false;
		}
		/// <summary>
		/// Disposal method.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Unsubscribes before disposing so a late tick cannot reach a disposed control.
				_leavingTimer.Tick -= LeavingTimerEventHandler;
				_leavingTimer.Dispose();
				MouseWheelRedirector.Detach(this);
			}
			base.Dispose(disposing);
		}
		#endregion

		/// <summary>
		/// Thumb width is Width² / _moMaximum, clamped to between 5 and Width, or 0 when the
		/// maximum is 0. Example: Width 200 and content 800 give 40000 / 800 = 50, a quarter of the
		/// track for a quarter of the content.
		/// </summary>
		private int GetThumbWidth()
		{
			if (_moMaximum == 0)
			{
				return 0;
			}

			int nLength = (Width * Width) / _moMaximum;
			if (nLength > Width)
			{
				nLength = Width;
			}
			if (nLength < 5)
			{
				nLength = 5;
			}

			return nLength;
		}

		/// <summary>
		/// Adds up the widths of visible direct children as if they sat in one row, plus a 5 px
		/// margin, so the result is never 0; it requires _scrolledControl to be set.
		/// </summary>
		private int GetScrollableControlWidth()
		{
			int result = 0;
			foreach (Control c in _scrolledControl.Controls)
			{
				if (c.Visible)
				{
					result += c.Width;
				}
			}

			return result + 5;
		}

		
		#region Public method

		/// <summary>
		/// Set the Scrolled control.
		/// </summary>
		/// <param name="scrolledControl">Scrolled control.</param>
		public void SetScrolledControl(ScrollableControl scrolledControl)
		{
			_scrolledControl = scrolledControl;
			// Width is copied once here; Control_Resize does not change it.
			Width = _scrolledControl.Width;
			HandleEvents(_scrolledControl);

			// A newly added child gets the hover hooks on its whole subtree, and the content width
			// is recomputed.
			_scrolledControl.ControlAdded += (_, e) => {
				HandleEvents(e.Control);
				_moMaximum = GetScrollableControlWidth();
			};

			_scrolledControl.ControlRemoved += (_, e) => {
				UnHandleEvents(e.Control);
				_moMaximum = GetScrollableControlWidth();
			};

			_scrolledControl.Resize += Control_Resize;

			// Thumb mouse handling is wired only here, so dragging does nothing before a scrolled
			// control is set.
			MouseDown += OnThumbMouseDown;
			MouseMove += OnThumbMouseMove;
			MouseUp += OnThumbMouseUp;
			_moMaximum = GetScrollableControlWidth();
			MouseWheel += ScrollByMouseWheel;
			MouseWheelRedirector.Attach(this);
		}

		/// <summary>
		/// Subscribes recursively so that hovering any nested child counts as hovering the scrolled
		/// area.
		/// </summary>
		private void HandleEvents(Control control)
		{
			control.MouseEnter += OnMouseEnter;
			control.MouseLeave += OnMouseLeave;
			control.VisibleChanged += Control_VisibleChanged;
			foreach (Control c in control.Controls)
			{
				HandleEvents(c);
			}
		}

		private void UnHandleEvents(Control control)
		{
			control.MouseEnter -= OnMouseEnter;
			control.MouseLeave -= OnMouseLeave;
			control.VisibleChanged -= Control_VisibleChanged;
			foreach (Control c in control.Controls)
			{
				UnHandleEvents(c);
			}
		}

		/// <summary>
		/// Repositions the thumb after a resize. AutoScrollPosition reads back as negative, hence
		/// Math.Abs, but is set with positive values. If the content fits, the bar hides and
		/// scrolling resets to 0. If the view now runs past the content's end, the thumb pins right
		/// and the scroll goes to its maximum. Otherwise thumb = scroll × width / max: scroll −300,
		/// width 200 and max 800 give 75.
		/// </summary>
		private void Control_Resize(object sender, EventArgs e)
		{
			var moThumbWidth = _scrolledControl.Width * _scrolledControl.Width / _moMaximum;
			if (moThumbWidth > _scrolledControl.Width)
			{
				moThumbWidth = _scrolledControl.Width;
			}

			// Not required
			if (_scrolledControl.Width <= moThumbWidth || _moMaximum <= _scrolledControl.Width)
			{
				Height = 0;
				_hidden = true;
				_moThumbLeft = 0;
				_scrolledControl.AutoScrollPosition = new Point(0, _scrolledControl.AutoScrollPosition.Y);
			}
			else if (_moMaximum - Math.Abs(_scrolledControl.AutoScrollPosition.X) < _scrolledControl.Width)
			{
				_moThumbLeft = (_scrolledControl.Width - moThumbWidth);
				_scrolledControl.AutoScrollPosition = new Point(_moMaximum - _scrolledControl.Width, _scrolledControl.AutoScrollPosition.Y);
			}
			else
			{
				_moThumbLeft = Math.Abs(_scrolledControl.AutoScrollPosition.X) * _scrolledControl.Width / _moMaximum;
			}
		}

		/// <summary>
		/// Showing or hiding any hooked child changes the content width.
		/// </summary>
		private void Control_VisibleChanged(object sender, EventArgs e)
		{
			_moMaximum = GetScrollableControlWidth();
		}

		/// <summary>
		/// MouseLeave also fires when the pointer moves between children, so the hide is scheduled
		/// only if the pointer has left the scrolled control's client area.
		/// </summary>
		private void OnMouseLeave(object sender, EventArgs e)
		{
			var clientRect = _scrolledControl.ClientRectangle;
			if (!clientRect.Contains(_scrolledControl.PointToClient(Control.MousePosition)))
			{
				HideScrollbar();
				MouseWheelRedirector.Active = false;
			}
			base.OnMouseEnter(e);
		}

		/// <summary>
		/// Any hooked child entering cancels a pending hide and shows the bar.
		/// </summary>
		private void OnMouseEnter(object sender, EventArgs e)
		{
			_leavingTimer.Enabled = false;
			ShowScrollbar();
			MouseWheelRedirector.Active = true;
			base.OnMouseEnter(e);
		}

		#endregion

		#region Event Handlers
		/// <summary>
		/// Works as a one-shot: it stops itself, then collapses the bar unless it is already
		/// hidden.
		/// </summary>
		private void LeavingTimerEventHandler(object sender, EventArgs e)
		{
			if (_leavingTimer.Enabled)
			{
				_leavingTimer.Enabled = false;
			}
			if (_hidden)
			{
				return;
			}
			Height = 0;
			_hidden = true;
			Invalidate();
		}

		/// <summary>
		/// Override OnMouseEnter.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseEnter(EventArgs e)
		{
			_leavingTimer.Enabled = false;
			ShowScrollbar();
			MouseWheelRedirector.Active = true;
			base.OnMouseEnter(e);
		}

		/// <summary>
		/// Override OnMouseLeave.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseLeave(EventArgs e)
		{
			HideScrollbar();
			MouseWheelRedirector.Active = false;
			base.OnMouseEnter(e);
		}

		/// <summary>
		/// Show the scrollbar.
		/// </summary>
		private void ShowScrollbar()
		{
			if (_leavingTimer.Enabled)
			{
				_leavingTimer.Enabled = false;
			}
			if (_hidden)
			{
				// Shows the bar only when the thumb is narrower than the track, that is, when the
				// content is wider than the view.
				if (Width > GetThumbWidth())
				{
					Height = ThumbHeight;
					_hidden = false;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Scroll icon of render.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPaint(PaintEventArgs e)
		{
			if (_hidden)
			{
				return;
			}
			// Setting interpolation mode.
			e.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;

			// Draw scroll icon in the box.
			using (var br = new SolidBrush(ThumbColor))
			{

				// The thumb is a solid rectangle at _moThumbLeft, ThumbHeight tall; a press
				// elsewhere on the track is ignored.
				var width = GetThumbWidth();
				if (width > 0)
				{
					e.Graphics.FillRectangle(br, new Rectangle(_moThumbLeft, 0, width, ThumbHeight));
				}
			}
		}

		/// <summary>
		/// Move thumb by mouse down.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnThumbMouseDown(object sender, MouseEventArgs e)
		{
			// A drag starts only when the press lands inside the thumb.
			Point cp = PointToClient(Cursor.Position);
			Rectangle r = new Rectangle(new Point(_moThumbLeft, 0), new Size(GetThumbWidth(), Height));
			if (r.Contains(cp))
			{
				_nClickPoint = cp.X - _moThumbLeft;
				_moThumbDown = true;
			}
		}

		/// <summary>
		/// Release mouse button operation.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnThumbMouseUp(object sender, MouseEventArgs e)
		{
			_moThumbDown = false;
			_moThumbDragging = false;
		}

		/// <summary>
		/// Move thumb.
		/// </summary>
		/// <param name="x"></param>
		private void MoveThumb(int x)
		{
			// Clamps the thumb to the range 0 to maxLeft. At the right end the scroll is pinned to
			// _moMaximum minus the view width. Elsewhere scroll = thumb × max / Width, applied
			// only while the view stays inside the content: thumb 50, max 800 and Width 200 give
			// 200. DoEvents lets the scrolled control repaint during the drag.
			int maxLeft = Width - GetThumbWidth();
			if (_moMaximum > 0 && _moThumbDown && maxLeft > 0)
			{
				int pos = x - _nClickPoint;
				if (pos < 0)
				{
					pos = 0;
					_moThumbLeft = pos;
				}
				else if (pos > maxLeft)
				{
					pos = maxLeft;
					_moThumbLeft = pos;
					_scrolledControl.AutoScrollPosition = new Point(_moMaximum - _scrolledControl.Width, _scrolledControl.AutoScrollPosition.Y);
					Application.DoEvents();
					Invalidate();
					return;
				}
				else
				{
					_moThumbLeft = x - _nClickPoint;
				}
				int position = _moThumbLeft * _moMaximum / Width;

				if (position + _scrolledControl.Width < _moMaximum)
				{
					_scrolledControl.AutoScrollPosition = new Point(position, _scrolledControl.AutoScrollPosition.Y);
				}
				Application.DoEvents();
				Invalidate();
			}
		}

		/// <summary>
		/// Move thumb by mouse move.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnThumbMouseMove(object sender, MouseEventArgs e)
		{
			if (_moThumbDown)
			{
				// The first move after a press on the thumb turns the press into a drag.
				_moThumbDragging = true;
			}
			if (_moThumbDragging)
			{
				MoveThumb(e.X);
			}
		}
		#endregion

		#region Internal methods
		/// <summary>
		/// Starts the delay timer instead of hiding at once, and does nothing if the bar is hidden
		/// or a hide is already pending.
		/// </summary>
		private void HideScrollbar()
		{
			if (!_hidden && !_leavingTimer.Enabled)
			{
				_leavingTimer.Enabled = true;
			}
		}
		/// <summary>
		/// Each wheel notch moves the thumb 10 px: right for a negative Delta, left otherwise. The
		/// step is clamped to the room left, so it cannot pass either end. The scroll is then thumb
		/// × max / Width, so with Width 200 and max 800 one step scrolls 40 px.
		/// </summary>
		private void ScrollByMouseWheel(object sender, MouseEventArgs e)
		{
			if (_hidden) return;
			int moScroll;
			if (e.Delta < 0)
			{
				moScroll = 10;
			}
			else
			{
				moScroll = -10;
			}

			int thumbWidth = GetThumbWidth();
			int mouseWheelDelta = Math.Min(Math.Abs(moScroll),
				Math.Abs(e.Delta < 0 ? Width - _moThumbLeft - thumbWidth : _moThumbLeft)) * (e.Delta < 0 ? 1 : -1);

			if (_moThumbLeft + mouseWheelDelta + thumbWidth > Width)
			{
				return;
			}
			_moThumbLeft += mouseWheelDelta;
			_scrolledControl.AutoScrollPosition = new Point(_moThumbLeft * _moMaximum / Width, _scrolledControl.AutoScrollPosition.Y);
			Application.DoEvents();
			Invalidate();
		}
		#endregion
	}
}
