/*
 * Wraps a replaceable target window so that registered message processors can observe its
 * messages. Setting FactWindow subclasses the new window's handle once, keeps one SubclassWindow
 * per window in a dictionary, and raises FactWindowChanged. Each subclass's WndProc runs the
 * processors' PreProcess, then the default procedure, then PostProcess. This is skipped for
 * windows that are no longer the current FactWindow. On NCDESTROY a subclass removes its own entry
 * and releases its handle, and Dispose detaches and releases all remaining hooks. ImeHost is an
 * IWin32Window with a handle fixed at construction.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Forms;

namespace C1.Win.Input.GrapeCity.Framework.Input
{
    /// <summary>
    /// Wrapper of window for IMEHandle when working as ActiveX.
    /// </summary>
    internal class WindowWrapper : IMessageWindow, IWin32Window, IDisposable
    {
        #region WindowWrapper

        /// <summary>
        /// The current target window; only the FactWindow setter and Dispose change it.
        /// </summary>
        private IWin32Window del;
        /// <summary>
        /// Holds one subclass per window ever assigned, so switching back to an earlier window
        /// reuses its hook instead of subclassing it twice. Entries leave only on that window's
        /// NCDESTROY or on Dispose.
        /// </summary>
        private Dictionary<IWin32Window, SubclassWindow> hooks = new Dictionary<IWin32Window, SubclassWindow>();
        /// <summary>
        /// Processors are consulted in insertion order for both pre and post processing.
        /// </summary>
        private List<IMessageProcessor> preProcessors = new List<IMessageProcessor>();

        public WindowWrapper() {}

        public IWin32Window FactWindow
        {
            get 
			{
				return del;
			}
            set 
			{
                // Assigning the same window again does nothing, not even raising the event.
                if (del != value)
                {
                    del = value;

                    // Setting null keeps existing hooks; they stay until their window is destroyed
                    // or Dispose runs.
                    if (value != null && !hooks.ContainsKey(value))
                    {
                        // GetHookHandle reads del, so del must be assigned first. A window whose
                        // handle is still zero gets no hook and no entry, so assigning it again
                        // later retries.
                        IntPtr ip = this.GetHookHandle();

                        if (ip != IntPtr.Zero)
                        {
                            SubclassWindow sw = new SubclassWindow(this);
                            sw.AssignHandle(ip);
                            hooks.Add(value, sw);
                        }
					}

                    this.OnFactWindowChanged(EventArgs.Empty);
                }
			}
        }

        /// <summary>
        /// Returns the handle of the subclass for the current window, which SubclassWindow compares
        /// with its own handle to decide whether processors run. Returns zero when there is no
        /// current window or no hook for it.
        /// </summary>
        public IntPtr GetAssociatedWindowHandle()
        {
            if (del == null) return IntPtr.Zero;

            SubclassWindow sw = null;
            if (hooks.TryGetValue(this.del, out sw))
            {
                return sw.Handle;
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Virtual so a derived class can subclass a handle other than the window's own.
        /// </summary>
        protected virtual IntPtr GetHookHandle()
        {
            if (this.del != null) return this.del.Handle;
            return IntPtr.Zero;
        }

        protected virtual void OnFactWindowChanged(EventArgs e)
        {
            if (this.FactWindowChanged != null)
            {
                this.FactWindowChanged(this, e);
            }
        }

        public event EventHandler FactWindowChanged;
        #endregion

        #region IMessageWindow
        void IMessageWindow.AddMessageProcessor(IMessageProcessor processor)
        {
            preProcessors.Add(processor);
        }
        void IMessageWindow.RemoveMessageProcessor(IMessageProcessor processor)
        {
            preProcessors.Remove(processor);
        }
        #endregion

        #region IWin32Window Members
        IntPtr IWin32Window.Handle
        {
            get 
			{
				if (this.del != null) return this.del.Handle;
				return IntPtr.Zero;
			}
        }
        #endregion

        #region IWindowsMessageProcessor
        /// <summary>
        /// Copying to an array lets a processor add or remove processors during the call without
        /// breaking enumeration. The first processor returning true consumes the message, and later
        /// processors, the default window procedure and all post processing are skipped.
        /// </summary>
        protected virtual bool PreProcessMessage(ref Message m)
        {
            IMessageProcessor[] arr = this.preProcessors.ToArray();
            foreach (IMessageProcessor proc in arr)
            {
                if (proc.PreProcess(ref m))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Runs PostProcess on every processor after the default procedure, with no early exit.
        /// </summary>
        protected virtual void PostProcessMessage(ref Message m)
        {
            IMessageProcessor[] arr = this.preProcessors.ToArray();
            foreach (IMessageProcessor proc in arr)
            {
                proc.PostProcess(ref m);
            }
        }

        #endregion

        #region IDisposable Members
        /// <summary>
        /// Hooks from earlier windows are released even when FactWindow is already null.
        /// </summary>
        public void Dispose()
        {
            // This guard makes a second Dispose a no-op.
            if (this.del != null || hooks.Count > 0)
            {
                this.preProcessors.Clear();
				del = null;
                foreach (KeyValuePair<IWin32Window, SubclassWindow> kv in hooks)
                {
                    // Detach clears the back-reference first, so a message arriving afterwards
                    // takes the first WndProc branch and is passed straight through.
                    kv.Value.Detach();
                    kv.Value.ReleaseHandle();
                }
                hooks.Clear();
            }
        }
        #endregion

        #region SubclassWindow
        private class SubclassWindow : SubclassNativeWindow
        {
            #region fields
            private WindowWrapper wrapper;
            #endregion

            #region ctor
            public SubclassWindow(WindowWrapper wrapper)
            {
                this.wrapper = wrapper;
            }
            #endregion

            #region callback

            /// <summary>
            /// Branch order matters. A detached subclass only forwards. NCDESTROY is the last
            /// message a window gets, so the hook removes itself. Messages for a window other than
            /// the current FactWindow bypass processors. Otherwise processors wrap the default
            /// procedure.
            /// </summary>
            protected override void WndProc(ref Message msg)
            {
                if (this.wrapper == null)
                {
                    if (msg.Msg == MessageType.NCDESTROY)
                        this.ReleaseHandle();
                    GC.KeepAlive(this);
                    base.WndProc(ref msg);
                }
                else if (msg.Msg == MessageType.NCDESTROY)
                {
                    GC.KeepAlive(this);
                    base.WndProc(ref msg);
                    if (this.wrapper == null)
                    {
                        this.ReleaseHandle();
                    }
                    else
                    {
                        // Matches by handle because the dictionary is keyed by window object. The
                        // break after Remove stops enumeration of the modified dictionary.
                        foreach (IWin32Window win in this.wrapper.hooks.Keys)
                        {
                            if (win.Handle == this.Handle)
                            {
                                this.wrapper.hooks.Remove(win);
                                break;
                            }
                        }
                        this.ReleaseHandle();
                    }
                }
                else if (this.wrapper != null && this.wrapper.del != null && this.wrapper.GetAssociatedWindowHandle() != this.Handle)
                {
                    // this construct is made so that we never get fact window messages (scrolling, enable/disable), if the DOM Focus is out
                    GC.KeepAlive(this);
                    base.WndProc(ref msg);
                }
                else if (this.wrapper != null && !this.wrapper.PreProcessMessage(ref msg))
                {
                    GC.KeepAlive(this);
                    base.WndProc(ref msg);
                    // Rechecked because a processor or the default procedure may have triggered
                    // Dispose, which detaches this subclass.
                    if (this.wrapper != null)
                    {
                        this.wrapper.PostProcessMessage(ref msg);
                    }
                }
            }

            #endregion

            /// <summary>
            /// Called by Dispose before ReleaseHandle.
            /// </summary>
            public void Detach()
            {
                this.wrapper = null;
            }
        }
        #endregion
    }

    /// <summary>
    /// Represents the host of IME composition.
    /// </summary>
    internal class ImeHost : IWin32Window
    {
        /// <summary>
        /// Fixed at construction and not updated if the window's handle later changes.
        /// </summary>
        private IntPtr handle;
        /// <summary>
        /// Initialize a new instance of the ImeHost class with an IntPtr argument.
        /// </summary>
        /// <param name="handle">The handle of the associated window of the composition window.</param>
        public ImeHost(IntPtr handle)
        {
            this.handle = handle;
        }

        /// <summary>
        /// Initialize a new instance of the ImeHost class with a NativeWindow argument.
        /// </summary>
        /// <param name="window">The window relative with the composition window.</param>
        public ImeHost(NativeWindow window) : this(window == null ? IntPtr.Zero : window.Handle) { }

        #region IWin32Window Members

        /// <summary>
        /// Gets the handle to the associated window.
        /// </summary>
        public IntPtr Handle
        {
            get { return this.handle; }
        }

        #endregion
    }
}
