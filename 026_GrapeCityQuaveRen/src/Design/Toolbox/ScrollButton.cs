/*
 * Draws a small scroll arrow button itself and repeats its click while held. A left press marks it
 * pressed and hands the mouse to a HandleButtonCapture, which raises ButtonClick once and then
 * again on every scrollTimer tick until release. Hiding or disabling the button stops the timer.
 * ControlDraw paints the button from its direction and pressed state.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Design.Toolbox
{
	[ToolboxItem(false)]
	internal class ScrollButton : Control
	{
		private System.ComponentModel.IContainer components;
		private bool pressed;
		private ScrollDirection direction = ScrollDirection.Bottom;
		private System.Windows.Forms.Timer scrollTimer;
		public event System.EventHandler ButtonClick;
		
		public ScrollButton( ScrollDirection theDirection )	
		{
			// Selectable is turned off so the button cannot receive focus.
			SetStyle(ControlStyles.UserPaint|ControlStyles.AllPaintingInWmPaint|ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.Selectable, false);
			InitializeComponent();
			// The capture control is built after InitializeComponent because its constructor hooks
			// scrollTimer.Tick, which must already exist.
			buttonCapture = new HandleButtonCapture(this);
			direction = theDirection;
		}

		internal void RaiseButton()
		{
			if (ButtonClick != null)
				ButtonClick(this, EventArgs.Empty);
		}

		public ScrollDirection ScrollDirection
		{
			get {	return direction;}
			set
			{
				if (direction !=value)
				{
					direction = value;
					Invalidate();
				}
			}
		}

		public bool Pressed
		{
			get{  return pressed; }
			set
			{
				// Assigning the same value does nothing; a real change repaints so the pressed
				// look updates.
				if (pressed != value)
				{
					pressed = value;
					Invalidate();
				}
			}
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			// Stopping the timer here keeps clicks from repeating while the button is not visible.
			if (!Visible)
			{
				scrollTimer.Enabled = false;
			}
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			if (!Enabled)
			{
				scrollTimer.Enabled = false;
			}
		}

		protected override Size DefaultSize
		{
			get
			{
				return ControlDraw.ScrollButton.ToSize();
			}
		}
	    private HandleButtonCapture buttonCapture;

		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Exposed so HandleButtonCapture can hook its Tick and start or stop the repeat.
		/// </summary>
		internal Timer ScrollTimer { get { return scrollTimer; } }

		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				Pressed = true;
				// ClientRectangle is in this button's client space, which is where the capture
				// control maps mouse points before testing them.
				buttonCapture.Show(ClientRectangle);
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);
			Rectangle theRectangle = ClientRectangle;
			ControlDraw.DrawScrollButton(e.Graphics, theRectangle, direction, pressed);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.scrollTimer = new System.Windows.Forms.Timer(this.components);
		}
		#endregion// Component Designer generated code
	}
}
