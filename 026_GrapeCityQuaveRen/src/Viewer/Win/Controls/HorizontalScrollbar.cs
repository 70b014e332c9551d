/*
 * Provides a thin horizontal scrollbar for a ScrollableControl that shows while the pointer is
 * over that control or its descendants and collapses to zero height 200 ms after it leaves.
 * SetScrolledControl must be called first; it hooks events across the control tree and keeps
 * _moMaximum as the summed width of visible children. Thumb drags, wheel turns and resizes all map
 * the thumb's left edge to AutoScrollPosition.X in the ratio _moMaximum to Width.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
	/// <summary>
	/// External use is discouraged.
	/// Horizontal scrollbar for internal use.
	/// </summary>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	[System.ComponentModel.ToolboxItem(false)]
	public class HorizontalScrollbar : UserControl
	{
		/// <summary>
		/// Delays hiding, so moving from one child to another, which fires a leave and then an
		/// enter, does not make the bar flicker, because the enter stops the timer.
		/// </summary>
		private Timer _leavingTimer;
		private int _moThumbLeft;
		/// <summary>
		/// Offset of the press inside the thumb, kept so a drag moves the thumb without snapping
		/// its left edge to the pointer.
		/// </summary>
		private int _nClickPoint;
		private bool _moThumbDown, _moThumbDragging;
		private ScrollableControl _scrolledControl;
		private bool _hidden = true;

		private int _moMaximum = 100;

		public Color ThumbColor { get; set; } = Color.Red;

		public int ThumbHeight { get; set; } = 6;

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

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_leavingTimer.Tick -= LeavingTimerEventHandler;
				_leavingTimer.Dispose();
				MouseWheelRedirector.Detach(this);
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Scales the thumb by the visible-to-total width ratio and clamps it to 5..Width; for
		/// Width 200 and _moMaximum 800 it gives 200*200/800 = 50.
		/// </summary>
		private int GetThumbWidth()
		{
			if (_moMaximum == 0) return 0;
			int moThumbWidth = this.Width * this.Width / _moMaximum;
			if (moThumbWidth > this.Width) moThumbWidth = this.Width;
			if (moThumbWidth < 5) moThumbWidth = 5;
			return moThumbWidth;
		}

		/// <summary>
		/// Sums the widths of visible direct children only, plus 5, so two visible 300-pixel
		/// children give 605.
		/// </summary>
		private int GetScrollableControlWidth()
		{
			int totalWidth = 0;
			foreach (Control control in _scrolledControl.Controls)
			{
				if (control.Visible) totalWidth += control.Width;
			}
			return totalWidth + 5;
		}

		public void SetScrolledControl(ScrollableControl scrolledControl)
		{
			_scrolledControl = scrolledControl;
			Width = _scrolledControl.Width;

			HandleEvents(_scrolledControl);
			// Added or removed children get hover handlers hooked or unhooked, and _moMaximum is
			// recalculated so the thumb width follows the content.
			_scrolledControl.ControlAdded += (_, e) =>
			{
				HandleEvents(e.Control);
				_moMaximum = GetScrollableControlWidth();
			};
			_scrolledControl.ControlRemoved += (_, e) =>
			{
				UnHandleEvents(e.Control);
				_moMaximum = GetScrollableControlWidth();
			};
			_scrolledControl.Resize += Control_Resize;

			MouseDown += OnThumbMouseDown;
			MouseMove += OnThumbMouseMove;
			MouseUp += OnThumbMouseUp;
			_moMaximum = this.GetScrollableControlWidth();
			this.MouseWheel += this.ScrollByMouseWheel;
			// Paired with the Detach call in Dispose.
			MouseWheelRedirector.Attach(this);
		}

		/// <summary>
		/// Recurses so hover and visibility changes on every nested descendant reach this
		/// scrollbar.
		/// </summary>
		private void HandleEvents(Control control)
		{
			control.MouseEnter += OnMouseEnter;
			control.MouseLeave += OnMouseLeave;
			control.VisibleChanged += Control_VisibleChanged;

			foreach (Control child in control.Controls)
			{
				HandleEvents(child);
			}
		}

		private void UnHandleEvents(Control control)
		{
			control.MouseEnter -= OnMouseEnter;
			control.MouseLeave -= OnMouseLeave;
			control.VisibleChanged -= Control_VisibleChanged;

			foreach (Control child in control.Controls)
			{
				UnHandleEvents(child);
			}
		}

		/// <summary>
		/// Hides the bar and scrolls to the left edge when the content fits. If widening has left
		/// the view past the content end, the view is pinned to the end; otherwise the thumb is
		/// recomputed from the current scroll offset.
		/// </summary>
		private void Control_Resize(object sender, EventArgs e)
		{
			int moThumbWidth = _scrolledControl.Width * _scrolledControl.Width / _moMaximum;
			if (moThumbWidth > _scrolledControl.Width) moThumbWidth = _scrolledControl.Width;
			if (_scrolledControl.Width <= moThumbWidth || _moMaximum <= _scrolledControl.Width)
			{
				Height = 0;
				_hidden = true;
				_moThumbLeft = 0;
				_scrolledControl.AutoScrollPosition = new
					Point(0, _scrolledControl.AutoScrollPosition.Y);
			}
			else
			{
				if (_moMaximum - Math.Abs(_scrolledControl.AutoScrollPosition.X) < _scrolledControl.Width)
				{
					_moThumbLeft = _scrolledControl.Width - moThumbWidth;
					_scrolledControl.AutoScrollPosition = new
						Point(_moMaximum - _scrolledControl.Width, _scrolledControl.AutoScrollPosition.Y);
				}
				else
				{
					_moThumbLeft = Math.Abs(_scrolledControl.AutoScrollPosition.X) * _scrolledControl.Width / _moMaximum;
				}
			}
		}

		private void Control_VisibleChanged(object sender, EventArgs e)
		{
			_moMaximum = GetScrollableControlWidth();
		}

		private void OnMouseLeave(object sender, EventArgs e)
		{
			// Leaving one child for a sibling keeps the pointer inside the scrolled control, so
			// hiding starts only once the pointer is outside it.
			if (!_scrolledControl.ClientRectangle.Contains(_scrolledControl.PointToClient(Control.MousePosition)))
			{
				HideScrollbar();
				MouseWheelRedirector.Active = false;
			}
			base.OnMouseEnter(e);
		}

		private void OnMouseEnter(object sender, EventArgs e)
		{
			_leavingTimer.Enabled = false;
			ShowScrollbar();
			MouseWheelRedirector.Active = true;
			base.OnMouseEnter(e);
		}

		private void LeavingTimerEventHandler(object sender, EventArgs e)
		{
			if (_leavingTimer.Enabled)
			{
				_leavingTimer.Enabled = false;
			}
			// The timer fires once: it stops itself and then collapses the bar unless the bar is
			// already hidden.
			if (_hidden) return;
			Height = 0;
			_hidden = true;
			this.Invalidate();
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			_leavingTimer.Enabled = false;
			ShowScrollbar();
			MouseWheelRedirector.Active = true;
			base.OnMouseEnter(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			HideScrollbar();
			MouseWheelRedirector.Active = false;
			base.OnMouseLeave(e);
		}

		private void ShowScrollbar()
		{
			if (_leavingTimer.Enabled)
			{
				_leavingTimer.Enabled = false;
			}
			// Shows the bar only when the thumb is narrower than the track, meaning there is
			// content to scroll.
			if (_hidden && Width > GetThumbWidth())
			{
				Height = ThumbHeight;
				_hidden = false;
				this.Invalidate();
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			if (_hidden) return;
			e.Graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
			using (SolidBrush brush = new SolidBrush(ThumbColor))
			{
				int thumbWidth = GetThumbWidth();
				if (thumbWidth > 0) e.Graphics.FillRectangle(brush, new Rectangle(_moThumbLeft, 0, thumbWidth, ThumbHeight));
			}
		}

		private void OnThumbMouseDown(object sender, MouseEventArgs e)
		{
			Point p = PointToClient(Cursor.Position);
			Rectangle moRectangle = new Rectangle(
						new Point(_moThumbLeft, 0),
						new Size(GetThumbWidth(), Height));
			if (moRectangle.Contains(p))
			{
				// A press outside the thumb leaves _moThumbDown false, so dragging never starts
				// from the bare track.
				_nClickPoint = p.X - _moThumbLeft;
				_moThumbDown = true;
			}
		}

		private void OnThumbMouseUp(object sender, MouseEventArgs e)
		{
			_moThumbDown = false;
			_moThumbDragging = false;
		}

		private void MoveThumb(int x)
		{
			int nClickPoint = _nClickPoint;
			// delta is the thumb's travel range; with Width 200 and a thumb of 50 it is 150.
			int delta = Width - GetThumbWidth();
			if (_moThumbDown && _moMaximum > 0 && delta > 0)
			{
				int d = x - nClickPoint;
				if (d < 0)
				{
					_moThumbLeft = d = 0;
				}
				else
				{
					if (d > delta)
					{
						_moThumbLeft = d = delta;
					}
					else
					{
						_moThumbLeft = x - nClickPoint;
					}
				}
				// At the right end the view is set exactly to the content end so rounding cannot
				// leave it short. Otherwise the position is proportional: a thumb left of 100
				// gives 100*800/200 = 400 when _moMaximum is 800.
				int pos = d == delta ? _moMaximum - _scrolledControl.Width : _moThumbLeft * _moMaximum / Width;
				if (pos + _scrolledControl.Width <= _moMaximum) _scrolledControl.AutoScrollPosition = new Point(pos, _scrolledControl.AutoScrollPosition.Y);
				Application.DoEvents();
				Invalidate();
			}
		}

		private void OnThumbMouseMove(object sender, MouseEventArgs e)
		{
			if (_moThumbDown)
				_moThumbDragging = true;
			if (_moThumbDragging)
				MoveThumb(e.X);
		}

		private void HideScrollbar()
		{
			if (!_hidden && !_leavingTimer.Enabled)
			{
				_leavingTimer.Enabled = true;
			}
		}

		private void ScrollByMouseWheel(object sender, MouseEventArgs e)
		{
			if (_hidden) return;

			int delta = e.Delta < 0 ? 10 : -10;
			int thumbWidth = GetThumbWidth();
			// Moves 10 pixels right on a downward turn or 10 pixels left on an upward one, limited
			// to the room left. With Width 200, a thumb of 50 and a left of 145, a downward turn
			// moves only 5.
			int d = Math.Min(Math.Abs(delta), Math.Abs(e.Delta < 0 ? Width - _moThumbLeft - thumbWidth : _moThumbLeft)) * (e.Delta < 0 ? 1 : -1);

			if (_moThumbLeft + d + thumbWidth <= Width)
			{
				_moThumbLeft += d;
				_scrolledControl.AutoScrollPosition = new Point(_moThumbLeft * _moMaximum / Width, _scrolledControl.AutoScrollPosition.Y);
				Application.DoEvents();
				Invalidate();
			}
		}
	}
}
