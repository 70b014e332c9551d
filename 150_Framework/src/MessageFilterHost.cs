using System;
using System.Collections.Generic;

internal class MessageFilterHost : IFilterRegistry, System.Windows.Forms.IWin32Window, System.Windows.Forms.IMessageFilter, System.IDisposable
{
    private System.Windows.Forms.IWin32Window window;
    private System.Collections.Generic.List<IFilterHandler> handlers = new System.Collections.Generic.List<IFilterHandler>();

    public MessageFilterHost()
    {
        // Registered for the whole application at construction; Dispose must be called to remove
        // it, or the host stays referenced.
        System.Windows.Forms.Application.AddMessageFilter(this);
    }

    /// <summary> Gets or sets the window whose messages are filtered </summary>
    public System.Windows.Forms.IWin32Window Owner
    {
        get
        {
            return window;
        }
        set
        {
            // The event fires only on a real change of owner.
            if (this.window != value)
            {
                this.window = value;
                this.OnOwnerChanged(System.EventArgs.Empty);
            }
        }
    }

    /// <summary> Raises the OwnerChanged event </summary>
    /// <param name="e"> The event arguments </param>
    protected virtual void OnOwnerChanged(System.EventArgs e)
    {
        if (this.OwnerChanged != null)
        {
            this.OwnerChanged(this, e);
        }
    }

    /// <summary> Occurs when the owner is changed </summary>
    public event System.EventHandler OwnerChanged;

    /// <summary> Registers a message handler </summary>
    /// <param name="hook"> The handler </param>
    void IFilterRegistry.gj(IFilterHandler hook)
    {
        this.handlers.Add(hook);
    }

    /// <summary> Unregisters a message handler </summary>
    /// <param name="hook"> The handler </param>
    void IFilterRegistry.gk(IFilterHandler hook)
    {
        this.handlers.Remove(hook);
    }

    IntPtr System.Windows.Forms.IWin32Window.Handle
    {
        get
        {
            if (this.window != null)
            {
                return this.window.Handle;
            }
            return System.IntPtr.Zero;
        }
    }

    /// <summary> Provides explicit filtering of window messages </summary>
    /// <param name="m"> The message to filter </param>
    /// <returns> True if message is eaten, otherwise false </returns>
    bool System.Windows.Forms.IMessageFilter.PreFilterMessage(ref System.Windows.Forms.Message m)
    {
        // With no owner the handle is zero, so only messages with a zero HWnd reach the handlers.
        if (m.HWnd == (this as System.Windows.Forms.IWin32Window).Handle)
        {
            // Handlers are called in registration order, and the first that returns true eats the
            // message. A copy is walked, so a handler may register or remove handlers during this
            // call.
            foreach (IFilterHandler hook in this.handlers.ToArray())
            {
                if (hook.mh(ref m))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary> Disposes the this receiver </summary>
    public void Dispose()
    {
        System.Windows.Forms.Application.RemoveMessageFilter(this);
    }
}
