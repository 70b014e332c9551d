/*
 * Base for thread-local Windows hooks: Install registers the virtual CoreHookProc for the current
 * thread, and Uninstall or disposal removes it, with the finalizer as a fallback. Subclasses
 * override CoreHookProc and call the base version to hand the message on to the next hook.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
using System.Windows.Forms;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Forms
{
    using Keys = System.Windows.Forms.Keys;
    using Control = System.Windows.Forms.Control;

    /// <summary>
    /// Represents a Windows hook.
    /// </summary>
    internal abstract class LocalHookBase : IDisposable
    {
        // Fields
        private IntPtr _hHook = IntPtr.Zero;
        private HookType _hookType;
        /// <summary>
        /// Kept in a field so the delegate given to native code stays referenced as long as this
        /// object lives.
        /// </summary>
        private HookProc _hookProc;

        // Constructors
        public LocalHookBase(HookType hookType)
        {
            _hookType = hookType;
            _hookProc = CoreHookProc;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~LocalHookBase()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (Installed)
                Uninstall();
        }

        // Properties
        public bool Installed
        {
            get { return _hHook != IntPtr.Zero; }
        }

        // Methods
        public void Install()
        {
            // Hooks only the calling thread, so Install must run on the thread whose messages are
            // to be watched.
            _hHook = UnsafeNativeMethods.SetWindowsHookEx(
                _hookType,
                _hookProc,
                IntPtr.Zero,
                UnsafeNativeMethods.GetCurrentThreadId());

            if (_hHook == IntPtr.Zero)
            {
                int errorCode = Marshal.GetLastWin32Error();
                // A failed install leaves the hook unset and raises the Win32 error code as an
                // exception.
                throw new Win32Exception(errorCode, "SetWindowsHookEx failed.");
            }
        }

        public void Uninstall()
        {
            if (!Installed)
                return;

            UnsafeNativeMethods.UnhookWindowsHookEx(_hHook);
            // Clearing the handle makes Installed false, so repeated Uninstall or Dispose calls do
            // nothing.
            _hHook = IntPtr.Zero;
        }

        protected virtual int CoreHookProc(
            int code, IntPtr wParam, IntPtr lParam)
        {
            return UnsafeNativeMethods.CallNextHookEx(
                _hHook, code, wParam, lParam);
        }
    }
}
