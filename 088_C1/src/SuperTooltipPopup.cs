using System.Drawing;
using System.Windows.Forms;
using System;
using System.ComponentModel;
using C1.Framework;
using System.Runtime.InteropServices;

/// <summary>
/// This popup window displays the specified element.
/// </summary>
[ToolboxItem(false)]
internal class SuperTooltipPopup : System.Windows.Forms.Control
{
    // private members
    private XView _xview;
    private Element _parent;
    private PopupMessageFilter _filter;

    // window style constants
    private const int CS_DROPSHADOW = 0x00020000;
    private const int WS_EX_TOPMOST = 0x00000008;
    private const int WS_EX_TOOLWINDOW = 0x00000080;
    private const int WS_EX_NOACTIVATE = 0x08000000;

    /// <summary>
    /// Initialize a new instance foe the <see cref="SuperTooltipPopup"/> class.
    /// </summary>
    /// <param name="parent">Parent element.</param>
    /// <param name="content">Element to display.</param>
    public SuperTooltipPopup(Element parent, Element content)
    {
        this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
        this.Visible = false;

        _xview = new XView();
        _xview.BorderStyle = BorderStyle.None;
        // The window is sized to the laid-out content, so scrollbars would never be needed.
        _xview.ScrollBars = ScrollBars.None; // it's just a quick flyout - no need for scrollbars
        _xview.Element = content;
        _xview.Dock = DockStyle.Fill;
        this.Controls.Add(_xview);

        _parent = parent;
    }

    // display the popup control
    /// <summary>
    /// Display the popup control.
    /// </summary>
    public void ShowPopup()
    {
        // size and locate popup window before making it visible
        var xview = _xview.Element;
        // The content is laid out first, so its measured size sets the window size before it is
        // positioned and shown.
        using (Graphics _g = this.CreateGraphics())
        {
            xview.Layout(_g); // update size as desired
        }
        this.ClientSize = new Size(xview.Width, xview.Height);

        // Throws NullReferenceException when the parent has no XView host.
        XView host = _parent.HostControl as XView; // it must be a non-null parent
        var bounds = host.GetBounds(_parent);

        bounds = host.RectangleToScreen(bounds);
        this.Location = GetPopupLocation(bounds);
        // Detaching from any parent window makes the popup a top-level window, so it can extend
        // outside the host form.
        SetParent(this.Handle, System.IntPtr.Zero);
        this.Show();
    }

    // add handlers on become visible
    protected override void OnVisibleChanged(System.EventArgs e)
    {
        if (this.Visible)
        {
            if (HostForm != null)
            {
                HostForm.Deactivate += new EventHandler(OnParentDeactivate);
                HostForm.MouseCaptureChanged += new EventHandler(OnParentDeactivate);
            }
            // The message filter is installed only while the popup is visible and removed when it
            // hides.
            _filter = new PopupMessageFilter(this);
            Application.AddMessageFilter(_filter);
        }
        else
        {
            if (HostForm != null)
            {
                // A new delegate over the same instance method compares equal, so this removes the
                // handler added above.
                HostForm.Deactivate -= new EventHandler(OnParentDeactivate);
                HostForm.MouseCaptureChanged -= new EventHandler(OnParentDeactivate);
            }
            Application.RemoveMessageFilter(_filter);
            _filter = null;
        }
        base.OnVisibleChanged(e);
    }

    protected override CreateParams CreateParams
    {
        get
        {
            CreateParams cp = base.CreateParams;
            cp.ClassStyle |= CS_DROPSHADOW;
            // A tool window is kept out of the taskbar; topmost keeps it above the form, and
            // no-activate keeps focus on the host.
            cp.ExStyle |= WS_EX_TOOLWINDOW | WS_EX_TOPMOST | WS_EX_NOACTIVATE;
            return cp;
        }
    }

    // Gets the Form of the tooltip.
    internal System.Windows.Forms.Form HostForm
    {
        get
        {
            if (_parent != null && _parent.HostControl != null)
            {
                return _parent.HostControl.TopLevelControl as System.Windows.Forms.Form;
            }
            return null;
        }
    }

    // hide on deactivate 
    private void OnParentDeactivate(object sender, EventArgs e)
    {
        this.Hide();
    }


    // layout the flyout window
    private System.Drawing.Point GetPopupLocation(Rectangle bounds)
    {
        System.Drawing.Point point = new System.Drawing.Point(bounds.X, bounds.Bottom);
        // When the popup is narrower than the anchor, it is right-aligned with the anchor.
        if (this.Width < bounds.Width)
        {
            point.X = bounds.Right - this.Width;
        }
        Control parent = _parent.HostControl;
        if (parent != null && parent.TopLevelControl != null)
        {
            Rectangle screen = parent.TopLevelControl.Bounds;
            if (point.X >= screen.Right)
            {
                point.X = Math.Min(bounds.Left, screen.Right);
            }
            screen = Screen.FromControl(parent).Bounds;
            // Keeps the popup's right edge on the anchor's screen.
            point.X = Math.Min(point.X, screen.Right - this.Width);
            // If there is no room below the anchor, the popup opens above it, provided it then
            // stays below the screen top.
            if (point.Y + this.Height > screen.Bottom)
            {
                int num = bounds.Top - this.Height;
                if (num > screen.Top)
                {
                    point.Y = num;
                }
            }
        }
        return point;
    }

    [DllImport("user32", EntryPoint = "SetParent")]
    private static extern int SetParent(IntPtr hWnd, IntPtr hWndNewParent);

    // private class to implement message filter to hide window if off-screen
    private class PopupMessageFilter : IMessageFilter
    {
        // constants
        private const int WM_PAINT = 0x000F;
        private const int WM_NCACTIVATE = 0x0086;
        private const int WM_ACTIVATE = 0x0006;
        private const int WM_LBUTTONDOWN = 0x0201;
        private const int WM_RBUTTONDOWN = 0x0204;
        private const int WM_MBUTTONDOWN = 0x0207;
        private const int WM_NCLBUTTONDOWN = 0x00A1;
        private const int WM_NCRBUTTONDOWN = 0x00A4;
        private const int WM_NCMBUTTONDOWN = 0x00A7;

        // private members
        private Control _popup;

        // constructor
        public PopupMessageFilter(Control popup)
        {
            _popup = popup;
        }

        // implementation
        public bool PreFilterMessage(ref Message m)
        {
            switch (m.Msg)
            {
                // hide if the top level window no longer has the focus
                case WM_PAINT:
                    if (_popup != null && _popup.TopLevelControl != null && !_popup.TopLevelControl.ContainsFocus)
                    {
                        _popup.Hide();
                    }
                    break;

                // hide if control was deactivated
                case WM_ACTIVATE:
                case WM_NCACTIVATE:
                    // A zero WParam means the window is being deactivated.
                    if (m.WParam == IntPtr.Zero)
                    {
                        _popup.Hide();
                    }
                    break;

                // hide if mouse was clicked outside of popup window
                case WM_NCMBUTTONDOWN:
                case WM_NCRBUTTONDOWN:
                case WM_NCLBUTTONDOWN:
                case WM_MBUTTONDOWN:
                case WM_RBUTTONDOWN:
                case WM_LBUTTONDOWN:
                    // Clicks inside the popup's own bounds keep it open.
                    if (!_popup.Bounds.Contains(System.Windows.Forms.Control.MousePosition))
                    {
                        _popup.Hide();
                    }
                    break;
            }
            // Always returns false, so messages still reach their targets; the filter only watches
            // them.
            return false;
        }
    }
}
