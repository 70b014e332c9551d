/*
 * Keeps a group of native windows showing one shared active or inactive caption state, as if they
 * were a single window. Each registered handle is wrapped in a NativeWindow subclass kept in a
 * dictionary. The subclass sends activation messages back to the manager, which rewrites them.
 * When a caption change comes from outside the group, the manager repeats it to the other members.
 * A member removes itself on WM_DESTROY.
 */
namespace GrapeCity.Framework.Spread.InputMan.CellType.Forms
{
    using GrapeCity.Framework.Spread.InputMan.CellType.Platform;

    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    internal class WindowsActivateManager : IDisposable
    {
        /// <summary>
        /// Maps each subclassed handle to its wrapper; a handle appears at most once.
        /// </summary>
        private Dictionary<IntPtr, Subclass> _managedWindows = new Dictionary<IntPtr, Subclass>();
        /// <summary>
        /// Set from the lParam of the custom prevent-deactivate message and read in OnActive.
        /// </summary>
        private bool _preventDeactiveMessage = false;

        public WindowsActivateManager()
        {
        }

        /// <summary>
        /// Returns false when the handle is already registered, so calling it twice subclasses a
        /// window only once.
        /// </summary>
        public bool Register(IntPtr windowHandle)
        {
            if (windowHandle == IntPtr.Zero)
            {
                throw new ArgumentException("window's handle was not created!", "window");
            }
            if (!_managedWindows.ContainsKey(windowHandle))
            {
                _managedWindows[windowHandle] = new Subclass(this, windowHandle);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Unlike the single-handle overload, zero handles are skipped silently; returns how many
        /// were newly added.
        /// </summary>
        public int Register(params IntPtr[] windowHandles)
        {
            if (windowHandles == null)
            {
                throw new ArgumentNullException("windows handles can not be null");
            }
            int registers = 0;
            foreach (IntPtr windowHandle in windowHandles)
            {
                if (windowHandle != IntPtr.Zero && !_managedWindows.ContainsKey(windowHandle))
                {
                    _managedWindows[windowHandle] = new Subclass(this, windowHandle);
                    registers++;
                }
            }
            return registers;
        }

        public void Unregister(IntPtr windowHandle)
        {
            if (_managedWindows.ContainsKey(windowHandle))
            {
                // The wrapper is removed from the dictionary before it is disposed, which releases
                // the window handle.
                Subclass w = _managedWindows[windowHandle];
                _managedWindows.Remove(windowHandle);
                w.Dispose();
            }
        }

        public void UnregisterAll()
        {
            foreach (Subclass w in _managedWindows.Values)
            {
                w.Dispose();
            }
            _managedWindows.Clear();
        }

        /// <summary>
        /// Called from WM_DESTROY; it only drops the entry, because the wrapper disposes itself
        /// after the base handler runs.
        /// </summary>
        internal void RemoveSubclassedWindow(IntPtr hwnd)
        {
            if (_managedWindows.ContainsKey(hwnd))
            {
                _managedWindows.Remove(hwnd);
            }
        }

        /// <summary>
        /// A nonzero lParam turns rewriting on, and a zero lParam turns it off.
        /// </summary>
        internal void OnPreventDeactivateMessage(Subclass window, ref Message m)
        {
            _preventDeactiveMessage = m.LParam != IntPtr.Zero;
        }

        internal void OnActive(Subclass window, ref Message m)
        {
            if (_preventDeactiveMessage)
            {
                // While rewriting is on, an inactive notice is turned into an active one and any
                // other state becomes zero.
                if (NumberTranslator.LowWord(m.WParam) == (int)NativeMethods.WA.WA_INACTIVE)
                {
                    m.WParam = new IntPtr(((long)NativeMethods.WA.WA_ACTIVE));
                }
                else
                {
                    m.WParam = IntPtr.Zero;
                }
            }
        }

        /// <summary>
        /// Example: A gets wParam 0 with lParam B, where B is registered; wParam is forced to 1 and
        /// nothing is sent, so A keeps an active caption. If lParam is an outside window, wParam
        /// stays 0 and the other members get the same inactive state.
        /// </summary>
        internal void OnNCActive(Subclass window, ref Message m)
        {
            IntPtr lPtr = m.LParam;
            bool wordParam = m.WParam != IntPtr.Zero;
            bool default_bool_return = true;
            if (_managedWindows.ContainsKey(lPtr))
            {
                wordParam = true;
                default_bool_return = false;
            }
            // A lParam of -1 marks a message this method sent itself; it is handled locally and
            // never sent on again, which stops the sends from looping.
            if (lPtr == new IntPtr(-1))
            {
                m.WParam = wordParam ? new IntPtr(1) : IntPtr.Zero;
                m.LParam = IntPtr.Zero;
                window.DefWndProc(ref m);
                return;
            }
            if (default_bool_return)
            {
                IntPtr result = IntPtr.Zero;
                // Sends go through a copy of the keys so that changes to the dictionary during a
                // send do not break the loop.
                IntPtr[] windowsArray = new IntPtr[_managedWindows.Keys.Count];
                _managedWindows.Keys.CopyTo(windowsArray, 0);
                foreach (IntPtr w in windowsArray)
                {
                    if (w != lPtr && w != m.HWnd)
                    {
                        // Each send waits at most 1000 ms for that window's reply.
                        UnsafeNativeMethods.SendMessageTimeout(w, (int)0x86, // WM_NCACTIVATE
                            wordParam ? new IntPtr(1) : IntPtr.Zero,
                            new IntPtr(-1),
                            0,
                            1000,
                            ref result);
                    }
                }
            }
            // The caption is drawn with the adjusted state.
            m.WParam = wordParam ? new IntPtr(1) : IntPtr.Zero;
            window.DefWndProc(ref m);
        }

        #region Dispose
        /// <summary>
        /// Releases every subclassed handle; the manager holds no handles afterward.
        /// </summary>
        public void Dispose()
        {
            foreach (Subclass w in _managedWindows.Values)
            {
                w.Dispose();
            }
            _managedWindows.Clear();
        }
        #endregion

        internal class Subclass : NativeWindow, IDisposable
        {
            /// <summary>
            /// Null once disposed, so WndProc then passes every message straight to the base
            /// handler.
            /// </summary>
            private WindowsActivateManager _ownerManager;

            public Subclass(WindowsActivateManager manager, IntPtr hWnd)
            {
                this._ownerManager = manager;
                this.AssignHandle(hWnd);
            }

            public void Dispose()
            {
                this.ReleaseHandle();
                this._ownerManager = null;
            }

            [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand)]
            protected override void WndProc(ref Message m)
            {
                if (_ownerManager != null)
                {
                    const int WM_DESTROY = 0x0002;
                    const int WM_NCACTIVATE = 0x86;
                    const int WM_ACTIVATE = 0x0006;
                    switch (m.Msg)
                    {
                        case WM_DESTROY:
                            this._ownerManager.RemoveSubclassedWindow(m.HWnd);
                            base.WndProc(ref m);
                            // Dispose runs only after the base handler has seen WM_DESTROY.
                            this.Dispose();
                            return;
                        case WM_NCACTIVATE:
                            this._ownerManager.OnNCActive(this, ref m);
                            // The manager has already called DefWndProc, so calling the base here
                            // would handle the message a second time.
                            return;
                        case WM_ACTIVATE:
                            this._ownerManager.OnActive(this, ref m);
                            // WM_ACTIVATE falls through to the base handler with the wParam that
                            // OnActive may have rewritten.
                            break;
                    }
                    if (m.Msg == NativeMethods.WM_PREVENTDEACTIVATEMESSAGE)
                    {
                        this._ownerManager.OnPreventDeactivateMessage(this, ref m);
                        return;
                    }
                }
                base.WndProc(ref m);
            }
        }
    }

}
