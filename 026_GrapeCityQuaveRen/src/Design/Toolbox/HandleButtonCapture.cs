/*
 * Uses an invisible, transparent control to hold mouse capture while a ScrollButton is held down,
 * so mouse moves and the release still arrive after the pointer leaves the button. Show raises one
 * click at once and starts the button's timer, whose ticks repeat the click. A mouse-up or Escape
 * stops the timer, clears the pressed state and hides the capture.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.Toolbox
{
	internal class HandleButtonCapture : Control
	{
		private ScrollButton m_theButton = null;
		private RectangleF m_rcButton;

		public HandleButtonCapture(ScrollButton theButton)
		{
			m_theButton = theButton;
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			BackColor = System.Drawing.Color.Transparent;
			// Subscribed once for the life of this object; every tick raises another ButtonClick
			// on the button.
			m_theButton.ScrollTimer.Tick += new EventHandler(TimerEventProcessor);
			CreateControl();
		}

		public void Show(RectangleF rcButton)
		{
			this.m_rcButton = rcButton;
			base.Show();
			Capture = true;
			m_theButton.RaiseButton();
			m_theButton.ScrollTimer.Enabled = true;
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			Point ptTest = new Point(e.X, e.Y);
			ptTest = PointToScreen(ptTest);
			// Mouse points arrive relative to this control. Passing them through screen
			// coordinates puts them in the button's client space, where m_rcButton lies.
			ptTest = m_theButton.PointToClient(ptTest);

			if (m_theButton != null)
			{
				// Only the pressed look follows the pointer; the timer keeps firing while the
				// pointer is outside the button.
				if (m_rcButton.Contains(ptTest))
				{
					if (m_theButton.Pressed == false)
						m_theButton.Pressed = true;
				}
				else
				{
					if (m_theButton.Pressed)
						m_theButton.Pressed = false;
				}
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			Point ptTest = m_theButton.PointToClient(PointToScreen(new Point(e.X, e.Y)));
			m_theButton.Pressed = false;
			Capture = false;
			m_theButton.ScrollTimer.Enabled = false;
			Hide();
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (e.KeyData == Keys.Escape)
			{
				m_theButton.Pressed = false;
				Capture = false;
				m_theButton.ScrollTimer.Enabled = false;
				Hide();
			}
		}

		private void TimerEventProcessor(object sender, EventArgs e)
		{
			m_theButton.RaiseButton();
		}
	}
}
