/*
 * Draws a thin, thumb-only scrollbar for the selected group of a GroupListbar; it appears on
 * demand and collapses after the pointer leaves. moMaximum holds the group height reported by the
 * listbar. The thumb height is the ratio of the listbar's background height to moMaximum, scaled
 * to the control height, and moThumbTop maps the listbar's top offset the same way. Show widens
 * the control and paints the thumb. Hide starts a 200 ms timer that sets the width to zero and
 * raises the listbar's mouse leave. Dragging the thumb turns its movement into whole-tool ScrollUp
 * and ScrollDown calls.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing.Drawing2D;

namespace GrapeCity.QuaveRen.Design.Toolbox
{
	internal class HidingScrollbar : UserControl
	{
		internal Color ThumbColor { get; set; } = Color.LightGray;
		internal int ThumbWidth { get; set; } = 6;
		private GroupListbar _groupListbar = null;

		/// <summary>
		/// Example: background height 200, moMaximum 800 and control height 400 give 200 / 800 *
		/// 400 = 100 pixels. The result is capped at the control height and raised to at least 5,
		/// and it is 0 when moMaximum is 0.
		/// </summary>
		private int GetThumbHeight()
		{
			if(moMaximum == 0)
				return 0;
			int thumbHeight= (int)(_groupListbar.GetBackgroundHeight() / moMaximum * (float)this.Height);
			if(thumbHeight > this.Height)
				thumbHeight = this.Height;
			if(thumbHeight < 5)
				thumbHeight = 5;
			return thumbHeight;
		}

		internal HidingScrollbar(GroupListbar groupListbar)
		{
			_groupListbar = groupListbar;

			_leavingTimer = new Timer();
			_leavingTimer.Interval = 200;
			_leavingTimer.Tick += new EventHandler(LeavingTimerEventHandler);
			_leavingTimer.Enabled = false;
			this.MouseDown+= new MouseEventHandler(OnThumbMouseDown);
			this.MouseMove+= new MouseEventHandler(OnThumbMouseMove);
			this.MouseUp+= new MouseEventHandler(OnThumbMouseUp);
			this.SizeChanged+= new EventHandler(OnSizeChanged);
			this.SetStyle( ControlStyles.ResizeRedraw, true);
			this.SetStyle( ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle( ControlStyles.DoubleBuffer, true);
			this.Width = ThumbWidth;
			this.Height = _groupListbar.Height;

			// A new selection refreshes moMaximum and marks the bar hidden, so the next Show call
			// draws it again.
			_groupListbar.SelectedGroupChanged += (_, __) =>
			{
				moMaximum = _groupListbar.GetGroupHeight();
				_hidden = true;
			};
			// Without a selected group, moMaximum keeps its default of 100 and the thumb top stays
			// 0.
			if(_groupListbar.Selected == null)
				return;
			moMaximum = (int)_groupListbar.GetGroupHeight();
			this.moThumbTop = moMaximum > 0 ? (int)((float)_groupListbar.GetTopOffset() / moMaximum * (float)this.Height) : 0;
		}

		protected override void Dispose(bool disposing)
		{
			if( disposing )
			{
				_leavingTimer.Tick -= new EventHandler(LeavingTimerEventHandler);
				_leavingTimer.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Acts as a one-shot timer by disabling itself on the first tick. If the bar is already
		/// hidden nothing more happens; otherwise the width collapses to 0 and the listbar is told
		/// the mouse has left.
		/// </summary>
		private void LeavingTimerEventHandler(object sender, EventArgs e)
		{
			if(_leavingTimer.Enabled)
				_leavingTimer.Enabled = false;
			if(_hidden)
				return;
			this.Width = 0;
			_hidden = true;
			_groupListbar.RaiseMouseLeave();
			this.Invalidate();
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			_leavingTimer.Enabled = false;
			base.OnMouseEnter(e);
		}

		/// <summary>
		/// Calls this class's Hide, which only starts the delay timer; entering again before it
		/// fires stops the timer and keeps the bar.
		/// </summary>
		protected override void OnMouseLeave(EventArgs e)
		{
			this.Hide();
			base.OnMouseLeave(e);
		}
		
		internal void Show()
		{
			if(_leavingTimer.Enabled)
				_leavingTimer.Enabled = false;
			// Does nothing when the bar is already showing, or when the thumb would be at least as
			// tall as the bar.
			if(_hidden == false || this.Height <= this.GetThumbHeight())
				return;
			this.Width = ThumbWidth;
			_hidden = false;
			this.Invalidate();
		}

		/// <summary>
		/// The offset is in listbar units; offset 300, moMaximum 800 and height 400 put the thumb
		/// top at 150 pixels.
		/// </summary>
		internal void SetTopOffset( float offset )
		{
			this.moThumbTop = moMaximum > 0 ? (int)(offset / moMaximum * (float)this.Height) : 0;
			this.Invalidate();
		}

		protected override void OnPaint( PaintEventArgs e )
		{
			if (_hidden)
				return;
			e.Graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
			using ( SolidBrush brush = new SolidBrush(ThumbColor) )
			{
				int h = GetThumbHeight();
				if(h > 0)
					e.Graphics.FillRectangle(brush, 0, moThumbTop, ThumbWidth, h);
			}
		}

		/// <summary>
		/// Recomputes the thumb after a resize, but only when a group with visible tools is
		/// selected. The bar collapses when the thumb would fill it or the group height is no
		/// greater than the bar.
		/// </summary>
		private void OnSizeChanged(object sender, EventArgs e)
		{
			if(_groupListbar.Selected == null || _groupListbar.Selected.VisibleTools.Count == 0)
				return;
			moMaximum = _groupListbar.GetGroupHeight();
			SetTopOffset(_groupListbar.GetTopOffset());
			if(this.Height <= this.GetThumbHeight() || this.moMaximum <= this.Height)
			{
				this.Width = 0;
				_hidden = true;
				this.moThumbTop = 0;
			}
		}

		// Track mouse down events.
		private int nClickPoint;
		/// <summary>
		/// moThumbTop is in control pixels, while moMaximum is in listbar units and stays 100 until
		/// a selected group provides a height.
		/// </summary>
		private int moThumbTop;
		private bool moThumbDown = false;
		private bool moThumbDragging = false;
		private bool _hidden  = true;
		private float moMaximum = 100;
		private Timer _leavingTimer;

		private void OnThumbMouseDown( object sender, MouseEventArgs e )
		{
			Point pt = this.PointToClient(Cursor.Position);
			Rectangle rc = new Rectangle(new Point(0,moThumbTop), new Size(this.Width, GetThumbHeight()));
			if(rc.Contains(pt))
			{
				this.nClickPoint = pt.Y - moThumbTop;
				this.moThumbDown = true;
			}
		}

		private void OnThumbMouseUp(object sender, MouseEventArgs e)
		{
			this.moThumbDown = false;
			this.moThumbDragging = false;
		}

		/// <summary>
		/// The thumb follows y minus the grab offset, clamped to 0 through Height minus the thumb
		/// height. Its distance from the listbar's real offset is divided by one tool's height in
		/// pixels to get whole tools to scroll. Example: tool height 40, moMaximum 800 and bar
		/// height 400 give 20 pixels per tool, so a 50 pixel gap scrolls 2 tools.
		/// </summary>
		private void MoveThumb(int y)
		{
			int nPos = this.nClickPoint;
			int nThumbHeight = GetThumbHeight();
			float ToolHeight = _groupListbar.Selected.VisibleTools[0].Bounds.Height * (float)this.Height / moMaximum;
			float fMoThumbTop = moMaximum > 0 ? (float)_groupListbar.GetTopOffset() / moMaximum * (float)this.Height : 0;
			int nMaxScrollHeight = this.Height - nThumbHeight;
			if(this.moThumbDown && nMaxScrollHeight > 0)
			{
				int nNewPos = y - nPos;
				if(nNewPos < 0)
					this.moThumbTop = nNewPos = 0;
				else if(nNewPos > nMaxScrollHeight)
					this.moThumbTop = nNewPos = nMaxScrollHeight;
				else
					this.moThumbTop = y - nPos;
				int nScrollDifference = (int)(Math.Abs(fMoThumbTop-this.moThumbTop)/ToolHeight);
				if(nScrollDifference > 0)
				{
					if(this.moThumbTop > fMoThumbTop)
						_groupListbar.ScrollDown(nScrollDifference);
					else
						_groupListbar.ScrollUp(nScrollDifference);
				}
				else if(this.Height - this.moThumbTop - nThumbHeight < 1	&& this.moThumbTop > fMoThumbTop )
				{
					if(_groupListbar.Selected.VisibleTools[_groupListbar.Selected.VisibleTools.Count-1].Bounds.Bottom > this.moThumbTop + nThumbHeight )
						_groupListbar.ScrollDown(1);
				}
				// Lets pending messages, such as the listbar's repaint after scrolling, run during
				// the drag before the thumb is invalidated.
				Application.DoEvents();
				this.Invalidate();
			}
		}

		private void OnThumbMouseMove( object sender, MouseEventArgs e )
		{
			// A drag begins with the first move after a press inside the thumb and lasts until
			// mouse-up.
			if(moThumbDown == true)
				moThumbDragging = true;
			if(this.moThumbDragging)
				MoveThumb(e.Y);
		}

		internal void Hide()
		{
			if(_leavingTimer.Enabled == false)
				_leavingTimer.Enabled = true;
		}
	}
}
