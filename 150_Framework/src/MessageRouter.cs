using System;
using System.Collections.Generic;

internal partial class MessageRouter : IFilterRegistry, System.Windows.Forms.IWin32Window, System.IDisposable
{
    private System.Windows.Forms.IWin32Window window;
    private System.Collections.Generic.Dictionary<System.Windows.Forms.IWin32Window, HandleWrapper> handleProvider;
    private System.Collections.Generic.List<IFilterHandler> handlers = new System.Collections.Generic.List<IFilterHandler>();

    /// <summary> Creates a new instance of the MessageRouter class </summary>
    public MessageRouter()
    {
        handleProvider = new System.Collections.Generic.Dictionary<System.Windows.Forms.IWin32Window, HandleWrapper>();
    }

    /// <summary> Gets the window associated with this router </summary>
    public System.Windows.Forms.IWin32Window Owner
    {
        get
        {
            return window;
        }
    }

    /// <summary> Removes the providers whose windows no longer have a handle </summary>
    private void OnRemove()
    {
        // Keys are collected first, because removing them while enumerating the dictionary would
        // throw.
        System.Collections.Generic.List<System.Windows.Forms.IWin32Window> ks = new System.Collections.Generic.List<System.Windows.Forms.IWin32Window>();
        foreach (System.Windows.Forms.IWin32Window key in handleProvider.Keys)
        {
            if (key.Handle == System.IntPtr.Zero)
            {
                ks.Add(key);
            }
        }
        foreach (System.Windows.Forms.IWin32Window hk in ks)
        {
            handleProvider.Remove(hk);
        }
    }

    /// <summary> Gets the cached handle of the window associated with this router </summary>
    /// <returns> A windows handle </returns>
    public System.IntPtr GetCachedHandle()
    {
        if (window == null)
        {
            return System.IntPtr.Zero;
        }

        HandleWrapper ret = null;
        if (handleProvider.TryGetValue(window, out ret))
        {
            return ret.Handle;
        }
        return System.IntPtr.Zero;
    }

    /// <summary> Gets the window's handle in a virtual method </summary>
    /// <returns> A window handle </returns>
    protected virtual System.IntPtr GetOwnerHandle()
    {
        if (window != null)
        {
            return window.Handle;
        }
        return System.IntPtr.Zero;
    }

    /// <summary> Raises the OwnerChanged event </summary>
    /// <param name="e"> The event arguments </param>
    protected virtual void OnOwnerChanged(System.EventArgs e)
    {
        if (OwnerChanged != null)
        {
            OwnerChanged.Invoke(this, e);
        }
    }

    public event System.EventHandler OwnerChanged;

    /// <summary> Registers a message handler </summary>
    /// <param name="hook"> The handler </param>
    void IFilterRegistry.gj(IFilterHandler hook)
    {
        handlers.Add(hook);
    }

    /// <summary> Unregisters a message handler </summary>
    /// <param name="hook"> The handler </param>
    void IFilterRegistry.gk(IFilterHandler hook)
    {
        handlers.Remove(hook);
    }

    System.IntPtr System.Windows.Forms.IWin32Window.Handle
    {
        get
        {
            if (window != null)
            {
                return window.Handle;
            }
            return System.IntPtr.Zero;
        }
    }

    /// <summary> Passes the message to the registered handlers until one of them takes it </summary>
    /// <param name="m"> The incoming message </param>
    /// <returns> True if message is wanted, otherwise false </returns>
    protected virtual bool FilterMessage(ref System.Windows.Forms.Message m)
    {
        // Iterates over a copy, so handlers may register or remove handlers while a message is
        // being processed.
        IFilterHandler[] arr = this.handlers.ToArray();
        foreach (IFilterHandler messageFilter in arr)
        {
            if (messageFilter.mh(ref m))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary> Passes the message to every registered handler </summary>
    /// <param name="m"> The message being processed </param>
    protected virtual void NotifyMessage(ref System.Windows.Forms.Message m)
    {
        IFilterHandler[] arr = this.handlers.ToArray();
        foreach (IFilterHandler messageFilter in arr)
        {
            messageFilter.mi(ref m);
        }
    }

    /// <summary> Unsubscribes all providers and cleans up the router </summary>
    public void Dispose()
    {
        // Cleanup runs only when an owner is set; with no owner, the handlers and providers are
        // left as they are.
        if (window != null)
        {
            handlers.Clear();
            window = null;
            foreach (System.Collections.Generic.KeyValuePair<System.Windows.Forms.IWin32Window, HandleWrapper> key in handleProvider)
            {
                // Each wrapper is cut off from the router before the providers are cleared.
                key.Value.Detach();
                key.Value.b();
            }
            handleProvider.Clear();
        }
    }

    private partial class HandleWrapper : HandleProvider
    {
        private MessageRouter watcher;

        // Creates a new instance of the HandleWrapper class
        public HandleWrapper(MessageRouter watcher)
        {
            this.watcher = watcher;
        }

        public void Detach()
        {
            this.watcher = null;
        }
    }
}
