/*
 * Toolbar button that repeats its Changed event while the left mouse button is held: one event
 * fires on press, then a timer keeps raising it on each tick until release. Leaving the button
 * disposes the timer, and re-entering while still pressed enables it again.
 */
using System;
using System.Windows.Forms;

namespace FarPoint.Win.Chart.Design
{
    internal class FpToolStripButton : ToolStripButton
    {
        #region Field
        private Timer timer;
        #endregion

        public event EventHandler Changed;
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                if (Changed != null)
                    Changed(this, EventArgs.Empty);
                InitTimer();
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            if (this.Pressed)
            {
                if (timer == null)
                {
                    InitTimer();
                }

                if (!timer.Enabled)
                {
                    timer.Enabled = true;
                }
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (timer != null) 
            {
                // Releasing disposes the timer and clears the field, so the next press builds a
                // fresh one with a new Tick subscription.
                timer.Dispose();
                timer = null;
            }
        }

        private void InitTimer()
        {
            if (timer == null)
            {
                timer = new Timer();
                // A fifth of the double-click time, falling back to 500 ms when that is not
                // positive; with 500 ms the event repeats every 100 ms.
                timer.Interval = (SystemInformation.DoubleClickTime > 0 ? SystemInformation.DoubleClickTime : 500) / 5; //update speed
                timer.Tick += new EventHandler(Timer_Tick);
            }
            timer.Start();
        }

        private void Timer_Tick(object obj, EventArgs arg)
        {
            if (Changed != null)
                Changed(this, EventArgs.Empty);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            if (timer != null)
            {
                timer.Dispose();
            }
        }
    }
}
