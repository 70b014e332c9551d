/*
 * Base control that adds scroll bars on demand for a content size that subclasses report through
 * ScrollableArea. RecalcScrollBars decides which bars are needed, places them along the bottom and
 * the right edge (left edge in right-to-left), sets ranges, clamps values, raises Scroll and
 * repaints. ScrollPosition gives the offset as non-positive coordinates of the content origin, and
 * DisplayRectangle excludes the space the bars take. Bar value changes and mouse-wheel turns both
 * end in the Scroll event and a repaint.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems
{
	internal abstract class ScrollableView : Control
	{
		#region Fields

		private HScrollBar _hscroll;

		private VScrollBar _vscroll;

		/// <summary>
		/// Delegate field invoked by OnScrollChanged after every recalculation or bar value change.
		/// </summary>
		public EventHandler<EventArgs> Scroll;

		#region Constants

		private const int BorderWidth = 0; //px

		private const int FixedAreaTop = 0; //px

		private const int FixedAreaLeft = 0; //px

		private const int FixedAreaBottom = 0; //px

		private const int FixedAreaRight = 0; //px

		#endregion

		#endregion

		#region Constructors

		protected ScrollableView()
		{
			// The control handles mouse input itself rather than leaving it to the system.
			SetStyle(ControlStyles.UserMouse, true);
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			if (disposing && _hscroll != null)
			{
				_hscroll.Dispose();
			}
			if (disposing && _vscroll != null)
			{
				_vscroll.Dispose();
			}
		}

		#endregion

		#region Properties

		protected abstract Size ScrollableArea
		{
			get;
		}

		[System.ComponentModel.Browsable(false), System.ComponentModel.DesignerSerializationVisibility
			(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		public Point ScrollPosition
		{
			get
			{
				// Without right-to-left, X is minus the bar value, e.g. 120 gives -120.
				int sx = 0;
				int sy = 0;

				if (_hscroll != null)
				{
					sx = -_hscroll.Value;
					if (this.RightToLeft == RightToLeft.Yes)
					{
						// In right-to-left the rightmost bar position is the origin: Maximum 1000
						// and LargeChange 400 give maxValue 600, so value 600 maps to 0 and value
						// 0 to -600.
						int maxValue = Math.Max(0, _hscroll.Maximum - _hscroll.LargeChange);
						sx = _hscroll.Value - maxValue;
					}
				}

				if (_vscroll != null)
				{
					sy = -_vscroll.Value;
				}

				return new Point(sx, sy);
			}

			set
			{
				if (_hscroll != null)
				{
					// The coordinate is negated and clamped to 0..maxValue, e.g. X -700 with
					// maxValue 600 gives 600 and X 50 gives 0; right-to-left then mirrors it.
					int maxValue = Math.Max(0, _hscroll.Maximum - _hscroll.LargeChange);
					value.X = Math.Max(0, Math.Min(-value.X, maxValue));
					if (this.RightToLeft == RightToLeft.Yes)
					{
						value.X = maxValue - value.X;
					}
					_hscroll.Value = value.X;
				}
				if (_vscroll != null)
				{
					int maxValue = Math.Max(0, _vscroll.Maximum - _vscroll.LargeChange);
					value.Y = Math.Max(0, Math.Min(-value.Y, maxValue));
					_vscroll.Value = value.Y;
				}
			}
		}

		public override Rectangle DisplayRectangle
		{
			get
			{
				// In right-to-left the vertical bar sits on the left, so the rectangle also shifts
				// right by its width.
				Rectangle clientRect = base.DisplayRectangle;

				if (_vscroll != null)
				{
					clientRect.Width -= _vscroll.Width;
					if (this.RightToLeft == RightToLeft.Yes)
					{
						clientRect.X += _vscroll.Width;
					}
				}

				if (_hscroll != null)
				{
					clientRect.Height -= _hscroll.Height;
				}

				return clientRect;
			}
		}

		#endregion

		#region Methods

		internal void RecalcScrollBars()
		{
			// Determine whether scrollbars are inserted in client area with the old sizes
			Size clientArea = base.DisplayRectangle.Size;
			if (clientArea.Height < ScrollableArea.Height)
			{
				InsertVScrollBar();
			}
			else if (_vscroll != null)
			{
				// The field is cleared before removal, then the handler is detached and the bar
				// disposed.
				ScrollBar sb = _vscroll;
				_vscroll = null;
				sb.ValueChanged -= new EventHandler(VScroll_ValueChanged);
				Controls.Remove(sb);
				sb.Dispose();
			}
			if (clientArea.Width < ScrollableArea.Width)
			{
				InsertHScrollBar();
			}
			else if (_hscroll != null)
			{
				ScrollBar sb = _hscroll;
				_hscroll = null;
				sb.ValueChanged -= new EventHandler(HScroll_ValueChanged);
				Controls.Remove(sb);
				sb.Dispose();
			}

			// Determine whether scrollbars are inserted in client area with the new sizes
			Size clientAreaNow = DisplayRectangle.Size;
			if (clientAreaNow.Height < ScrollableArea.Height)
			{
				InsertVScrollBar();
			}
			if (clientAreaNow.Width < ScrollableArea.Width)
			{
				InsertHScrollBar();
			}

			RecalcVScrollBar();
			RecalcHScrollBar();
			OnScrollChanged(EventArgs.Empty);
			Invalidate();
		}

		private void RecalcHScrollBar()
		{
			if (_hscroll != null)
			{
				int x = 0;
				// The horizontal bar leaves room for the vertical bar and, in right-to-left,
				// starts after it.
				int Width = ClientRectangle.Width;
				if (_vscroll != null)
				{
					if (this.RightToLeft == RightToLeft.Yes)
					{
						x += _vscroll.Width;
					}
					Width -= _vscroll.Width;
				}
				int y = ClientRectangle.Height - _hscroll.Height;

				_hscroll.Location = new Point(x, y);
				_hscroll.Width = Width;
				_hscroll.Minimum = 0;
				// Maximum is the content width and LargeChange the visible width (at least 5), so
				// the highest value is Maximum minus LargeChange; a value past it after shrinking
				// is pulled back. SmallChange is one fifth, e.g. width 400 gives 80.
				_hscroll.Maximum = Math.Max(0, ScrollableArea.Width);
				_hscroll.LargeChange = Math.Max(5, Width);
				_hscroll.SmallChange = _hscroll.LargeChange / 5;

				int maxValue = Math.Max(0, _hscroll.Maximum - _hscroll.LargeChange);
				if (_hscroll.Value > maxValue)
				{
					_hscroll.Value = maxValue;
				}
				_hscroll.BringToFront();
			}
		}

		private void RecalcVScrollBar()
		{
			if (_vscroll != null)
			{
				int x = 0;
				int y = 0;
				int Height = ClientRectangle.Height;
				if (_hscroll != null)
				{
					Height -= _hscroll.Height;
				}
				// The vertical bar goes at the right edge, or at x 0 in right-to-left, and stops
				// above the horizontal bar.
				x = ClientRectangle.Width - _vscroll.Width;
				if (this.RightToLeft == RightToLeft.Yes)
				{
					x = 0;
				}

				_vscroll.Location = new Point(x, y);
				_vscroll.Height = Height;
				_vscroll.Minimum = 0;
				_vscroll.Maximum = Math.Max(0, ScrollableArea.Height);
				_vscroll.LargeChange = Math.Max(5, Height);
				_vscroll.SmallChange = _vscroll.LargeChange / 5;

				int maxValue = Math.Max(0, _vscroll.Maximum - _vscroll.LargeChange);
				if (_vscroll.Value > maxValue)
				{
					_vscroll.Value = maxValue;
				}
				_vscroll.BringToFront();
			}
		}

		private void InsertHScrollBar()
		{
			if (_hscroll == null)
			{
				_hscroll = new HScrollBar();
				_hscroll.TabStop = false;
				_hscroll.ValueChanged += new EventHandler(HScroll_ValueChanged);
				Controls.Add(_hscroll);
			}
		}

		private void InsertVScrollBar()
		{
			if (_vscroll == null)
			{
				_vscroll = new VScrollBar();
				_vscroll.TabStop = false;
				_vscroll.ValueChanged += new EventHandler(VScroll_ValueChanged);
				Controls.Add(_vscroll);
			}
		}

		#endregion

		#region Event methods

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);

			try
			{
				// Integer division makes one notch of 120 count as one step, and a smaller delta
				// does nothing. Example: delta 120, 3 lines, font height 13 moves Y by +39, so Y
				// -100 becomes -61 and the bar value 61.
				int deltaLines = (e.Delta / 120) * SystemInformation.MouseWheelScrollLines;
				if (deltaLines != 0)
				{
					Point sp = ScrollPosition;
					int scrollPositionY = sp.Y + deltaLines * Font.Height;
					ScrollPosition = new Point(sp.X, scrollPositionY);
				}
			}
			catch
			{

			}
		}

		private void VScroll_ValueChanged(object sender, EventArgs e)
		{
			OnScrollChanged(EventArgs.Empty);
			Invalidate();
		}

		private void HScroll_ValueChanged(object sender, EventArgs e)
		{
			OnScrollChanged(EventArgs.Empty);
			Invalidate();
		}

		/// <summary>
		/// Subclasses may override to react to scrolling; the base raises Scroll.
		/// </summary>
		protected virtual void OnScrollChanged(EventArgs args)
		{
			if (Scroll != null)
				Scroll(this, args);
		}

		#endregion
	}
}
