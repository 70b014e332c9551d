/*
 * Opens a split-button drop-down after a hover delay. SetContext arms a one-shot timer for a new
 * drop-down; setting the same one again leaves the running countdown alone. TakeContext cancels
 * the timer and returns whatever was pending. The tick consumes the context, then either opens the
 * drop-down or closes the parent's items.
 */
using System;
using System.Windows.Forms;

internal class DropDownController : IDisposable
{
    private ISplitButtonDropDown context;
    private bool isPending;
    private readonly Timer timer = new Timer();

    public DropDownController()
    {
        this.timer.Tick += new EventHandler(this.OnTimerTick);
    }

    public void SetContext(ISplitButtonDropDown dropDown)
    {
        if (dropDown == null)
        {
            this.TakeContext();
            return;
        }
        // A repeated call for the drop-down already pending does not restart the timer, so the
        // delay counts from the first call.
        if (!object.ReferenceEquals(this.context, dropDown))
        {
            this.Start(dropDown);
        }
        this.isPending = true;
    }

    public ISplitButtonDropDown TakeContext()
    {
        ISplitButtonDropDown current = this.context;
        this.Stop();
        this.isPending = false;
        return current;
    }

    private void Start(ISplitButtonDropDown dropDown)
    {
        this.Stop();
        if (dropDown != null)
        {
            this.context = dropDown;
            // The delay follows the system menu show delay but never drops below 100 ms.
            this.timer.Interval = Math.Max(100, SystemInformation.MenuShowDelay);
            this.timer.Enabled = true;
        }
    }

    private void Stop()
    {
        this.timer.Enabled = false;
        this.context = null;
    }

    private void OnTimerTick(object sender, EventArgs e)
    {
        // Taking the context first stops the timer, so each arming yields at most one tick.
        ISplitButtonDropDown dropDown = this.TakeContext();
        // Nothing happens once the parent's own list has been closed.
        if (dropDown.Parent != null && !dropDown.Parent.DroppedDown)
        {
            return;
        }
        C1.Framework.Element element = dropDown.ContentElement;
        if (element != null && element.IsVisible && element.Enabled && !dropDown.HasItems)
        {
            Control host = dropDown.HostControl;
            if (host != null && !host.IsDisposed && host.Visible && !dropDown.IsOpen && !dropDown.DroppedDown)
            {
                dropDown.DroppedDown = true;
                return;
            }
            // If the host is missing, disposed or hidden, or the drop-down is already open, every
            // item of the parent is closed instead.
            if (dropDown.Parent != null)
            {
                foreach (C1.Win.Input.SplitButtonItem item in dropDown.Parent.Items)
                {
                    item.DroppedDown = false;
                }
            }
        }
    }

    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            this.timer.Tick -= new EventHandler(this.OnTimerTick);
            this.timer.Dispose();
        }
    }

    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }
}
