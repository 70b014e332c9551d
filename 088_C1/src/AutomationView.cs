/*
 * Hosts drop-down content as an XView and adds UI Automation and mouse handling to it. The
 * automation provider is created lazily through the overridable CreateAutomationControl,
 * initialized on every read, answered from WndProc when the automation query arrives, and released
 * in Dispose. Mouse-wheel input bubbles from the hit element up through its parents until one
 * handles it. OwnerDropDown is set by the drop-down form that builds this view.
 */
using System;
using System.ComponentModel;
using System.Windows.Automation.Provider;
using System.Windows.Forms;
using C1.Framework;
using C1.Util.Win;
using C1.Win.Input.UIAutomation;

internal class AutomationView : XView
{
    private UiaControl automationControl;

    private DropDownForm2 ownerDropDown;

    /// <summary>
    /// Checking IsDisposed first makes a second Dispose call do nothing, and the automation control
    /// is released only on the managed (disposing) path.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!base.IsDisposed)
        {
            if (disposing)
            {
                automationControl?.Dispose();
            }

            base.Dispose(disposing);
        }
    }

    internal DropDownForm2 OwnerDropDown
    {
        get
        {
            return ownerDropDown;
        }
        set
        {
            ownerDropDown = value;
        }
    }

    protected override bool IsMouseInsideXView()
    {
        IntPtr window = Win32.WindowFromPoint(new Win32.POINT(Control.MousePosition));
        // Walks up the parent chain from the window under the cursor until it reaches this view or
        // runs out of parents, so a child window of the view also counts as inside.
        for (IntPtr handle = base.Handle; window != IntPtr.Zero && window != handle; window = Win32.GetParent(window))
        {
        }

        return window != IntPtr.Zero;
    }

    protected override void OnMouseWheel(MouseEventArgs e)
    {
        // Bubbles the wheel event from the deepest hit element toward the root, and the first
        // enabled element whose OnMouseWheel returns true consumes it.
        for (Element element = HitTest(e.Location); element != null; element = element.Parent)
        {
            if (element.Enabled && element.OnMouseWheel(e))
            {
                // Marking HandledMouseEventArgs as handled keeps the event from being passed on,
                // and the base handler is skipped by the return.
                if (e is HandledMouseEventArgs handledMouseEventArgs)
                {
                    handledMouseEventArgs.Handled = true;
                }

                return;
            }
        }

        base.OnMouseWheel(e);
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
        // Base mouse-up handling is skipped once the view is disposed.
        if (!base.IsDisposed)
        {
            base.OnMouseUp(e);
        }
    }

    protected override void WndProc(ref Message m)
    {
        // The provider null check lets the base window procedure answer the query when no
        // automation control exists, which is the default because CreateAutomationControl returns
        // null here.
        if (m.Msg == 61 && m.LParam == new IntPtr(-25) && !base.DesignMode && this.RawElementProvider != null)
        {
            m.Result = AutomationInteropProvider.ReturnRawElementProvider(base.Handle, m.WParam, m.LParam, this.RawElementProvider);
        }
        else
        {
            base.WndProc(ref m);
        }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    protected virtual UiaControl CreateAutomationControl()
    {
        return null;
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public IRawElementProviderSimple RawElementProvider
    {
        // Created once on first read, but Initialize runs on every read, and the getter can return
        // null.
        get
        {
            if (automationControl == null)
            {
                automationControl = CreateAutomationControl();
            }

            automationControl?.Initialize();
            return automationControl;
        }
    }

    protected override AccessibleObject CreateAccessibilityInstance()
    {
        return null;
    }
}
