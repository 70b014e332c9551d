/*
 * Subclasses an existing native window by swapping its window procedure for a managed callback, so
 * derived classes can see each message in WndProc and pass it on through DefWndProc. AssignHandle
 * saves the previous procedure and installs the callback. ReleaseHandle, or the callback after
 * message 130, drops the handle. Releasing also suppresses finalization, and a later AssignHandle
 * re-enables it. A weak reference to the object itself decides whether messages reach the
 * overridable WndProc and which procedure is written back when unsubclassing.
 */
namespace GrapeCity.Framework.Spread.InputMan.CellType.Forms
{
    using System;
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    using System.Security;
    using System.Security.Permissions;
    using System.Windows.Forms;
    using GrapeCity.Framework.Spread.InputMan.CellType.Platform;

    internal class SubclassNativeWindow : MarshalByRefObject, IWin32Window
    {
        /// <summary>
        /// Procedure that was installed before subclassing. DefWndProc chains to it, and UnSubclass
        /// restores it.
        /// </summary>
        private IntPtr _defWindowProc;
        private IntPtr _handle;
        private bool _suppressedGC;
        /// <summary>
        /// Address of the system default window procedure, looked up once and used as the fallback
        /// when the saved procedure is not restored.
        /// </summary>
        private IntPtr _userDefWindowProc;
        /// <summary>
        /// Pointer read back after installing the callback. UnSubclass compares against it to tell
        /// whether the callback is still the installed procedure.
        /// </summary>
        private IntPtr _windowProcPtr;
        /// <summary>
        /// Held in a field so the delegate handed to native code stays referenced as long as this
        /// object does.
        /// </summary>
        private GrapeCity.Framework.Spread.InputMan.CellType.Platform.NativeMethods.WndProc _windowProc;
        /// <summary>
        /// When this reference no longer yields the object, the callback skips WndProc and
        /// UnSubclass installs the system default procedure.
        /// </summary>
        private WeakReference _weakReferenceThis;

        public SubclassNativeWindow()
        {
            _weakReferenceThis = new WeakReference(this);
        }

        public void AssignHandle(IntPtr handle)
        {
            lock (this)
            {
                // Only one handle at a time: ReleaseHandle must run before another handle is
                // assigned.
                if (_handle != IntPtr.Zero)
                {
                    throw new InvalidOperationException("Handle is not been released yet.");
                }
                _handle = handle;
                if (_userDefWindowProc == IntPtr.Zero)
                {
                    // Chooses the ANSI or Unicode export from the platform character size.
                    string procName = (Marshal.SystemDefaultCharSize == 1) ? "DefWindowProcA" : "DefWindowProcW";
                    _userDefWindowProc = UnsafeNativeMethods.GetProcAddress(new HandleRef(null, UnsafeNativeMethods.GetModuleHandle("user32.dll")), procName);
                    if (_userDefWindowProc == IntPtr.Zero)
                    {
                        throw new Win32Exception();
                    }
                }
                // The previous procedure must be read before SetWindowLong replaces it, or there
                // is nothing to chain to or restore.
                _defWindowProc = UnsafeNativeMethods.GetWindowLong(new HandleRef(this, handle), -4);
                _windowProc = new GrapeCity.Framework.Spread.InputMan.CellType.Platform.NativeMethods.WndProc(this.Callback);
                UnsafeNativeMethods.SetWindowLong(new HandleRef(this, handle), -4, _windowProc);
                _windowProcPtr = UnsafeNativeMethods.GetWindowLong(new HandleRef(this, handle), -4);
                // When style bit 0x40000000 is set and the value at -12 is zero, the window's own
                // handle is written there.
                if ((((int)((long)UnsafeNativeMethods.GetWindowLong(new HandleRef(this, handle), -16))) & 0x40000000) != 0)
                {
                    int windowId = (int)((long)UnsafeNativeMethods.GetWindowLong(new HandleRef(this, handle), -12));
                    if (windowId == 0)
                    {
                        UnsafeNativeMethods.SetWindowLong(new HandleRef(this, handle), -12, new HandleRef(this, handle));
                    }
                }
                // An earlier release suppressed finalization, so it is turned back on now that a
                // handle is held again.
                if (_suppressedGC)
                {
                    new SecurityPermission(SecurityPermissionFlag.UnmanagedCode).Assert();
                    try
                    {
                        GC.ReRegisterForFinalize(this);
                    }
                    finally
                    {
                        CodeAccessPermission.RevertAssert();
                    }
                    _suppressedGC = false;
                }
                OnHandleChange();
            }
        }

        public void ReleaseHandle()
        {
            ReleaseHandle(true);
        }

        protected virtual void OnHandleChange()
        {
        }

        protected virtual void OnThreadException(Exception e)
        {
        }

        protected virtual void WndProc(ref Message m)
        {
            DefWndProc(ref m);
        }

        /// <summary>
        /// Passes the message to the saved previous procedure, or to DefWindowProc when none was
        /// saved, storing the result in m.Result.
        /// </summary>
        public void DefWndProc(ref Message m)
        {
            if (_defWindowProc != IntPtr.Zero)
            {
                m.Result = UnsafeNativeMethods.CallWindowProc(_defWindowProc, m.HWnd, m.Msg, m.WParam, m.LParam);
            }
            else
            {
                m.Result = UnsafeNativeMethods.DefWindowProc(m.HWnd, m.Msg, m.WParam, m.LParam);
            }
        }

        /// <summary>
        /// Checks the handle both outside and inside the lock, so concurrent releases run the
        /// teardown only once. The callback passes false because, after message 130, the window
        /// procedure is not rewritten.
        /// </summary>
        private void ReleaseHandle(bool unSubclass)
        {
            if (_handle != IntPtr.Zero)
            {
                lock (this)
                {
                    if (_handle != IntPtr.Zero)
                    {
                        if (unSubclass)
                        {
                            UnSubclass();
                        }
                        _handle = IntPtr.Zero;
                        // OnHandleChange and finalization suppression happen only while the weak
                        // reference still yields this object.
                        if (_weakReferenceThis.IsAlive && (_weakReferenceThis.Target != null))
                        {
                            OnHandleChange();
                            new SecurityPermission(SecurityPermissionFlag.UnmanagedCode).Assert();
                            try
                            {
                                GC.SuppressFinalize(this);
                            }
                            finally
                            {
                                CodeAccessPermission.RevertAssert();
                            }
                            _suppressedGC = true;
                        }
                    }
                }
            }
        }

        private void UnSubclass()
        {
            HandleRef hWnd = new HandleRef(this, _handle);
            IntPtr windowLong = UnsafeNativeMethods.GetWindowLong(hWnd, -4);
            // The saved procedure is restored only if the callback is still the installed
            // procedure. If something else has been installed since, the system default procedure
            // is written instead.
            if (windowLong == _windowProcPtr)
            {
                if (!_weakReferenceThis.IsAlive || (_weakReferenceThis.Target == null))
                {
                    UnsafeNativeMethods.SetWindowLong(hWnd, -4, new HandleRef(this, _userDefWindowProc));
                }
                else
                {
                    UnsafeNativeMethods.SetWindowLong(hWnd, -4, new HandleRef(this, _defWindowProc));
                }
            }
            else
            {
                UnsafeNativeMethods.SetWindowLong(hWnd, -4, new HandleRef(this, _userDefWindowProc));
            }
        }

        private IntPtr Callback(IntPtr hWnd, int msg, IntPtr wparam, IntPtr lparam)
        {
            // Exceptions from message handling go to OnThreadException instead of propagating back
            // into the native caller, and whatever m.Result holds is returned.
            Message m = Message.Create(hWnd, msg, wparam, lparam);
            try
            {
                if (_weakReferenceThis.IsAlive && (_weakReferenceThis.Target != null))
                {
                    WndProc(ref m);
                }
                else
                {
                    DefWndProc(ref m);
                }
            }
            catch (Exception exception)
            {
                OnThreadException(exception);
            }
            finally
            {
                // Runs in finally so the handle is dropped after message 130 even if handling
                // threw.
                if (msg == 130)
                {
                    ReleaseHandle(false);
                }
            }
            return m.Result;
        }

        /// <summary>
        /// Zero when no window is currently assigned.
        /// </summary>
        public IntPtr Handle
        {
            get
            {
                return _handle;
            }
        }
    }
}
