/*
 * Installs a Win32 windows hook on the current thread and removes it on Uninstall or disposal.
 * Install passes CoreHookProc to SetWindowsHookEx and keeps the returned handle, which
 * CoreHookProc and Uninstall then use; subclasses override CoreHookProc.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using HookType = GrapeCity.Framework.Views.HookType;
using HookPriority = GrapeCity.Framework.Views.HookPriority;
using km = GrapeCity.Framework.Views.km;
using MessageFilterHandler2 = GrapeCity.Framework.Views.MessageFilterHandler2;

internal abstract partial class HookBase : IDisposable
{
    private HookType _hookType;
    private readonly km _hookProc;
    private IntPtr _hookHandle = IntPtr.Zero;

    public HookBase(HookType hookType)
    {
        _hookType = hookType;
        // Holding the delegate in a readonly field keeps it alive while native code may still call
        // it.
        _hookProc = CoreHookProc;
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    ~HookBase()
    {
        Dispose(false);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (Installed)
            Uninstall();
    }

    public void Install()
    {
        _hookHandle = NativeMethods.SetWindowsHookEx(
            _hookType,
            _hookProc,
            IntPtr.Zero,
            NativeMethods.GetCurrentThreadId());

        // A zero handle means registration failed; the Win32 error is read right after the call.
        if (_hookHandle == IntPtr.Zero)
            throw new Win32Exception(Marshal.GetLastWin32Error(), "SetWindowsHookEx failed.");
    }

    public void Uninstall()
    {
        if (!Installed)
            return;

        NativeMethods.UnhookWindowsHookEx(_hookHandle);
        // Clearing the handle lets Uninstall and Dispose run again without unhooking twice.
        _hookHandle = IntPtr.Zero;
    }

    protected virtual int CoreHookProc(int code, IntPtr wParam, IntPtr lParam)
    {
        return NativeMethods.CallNextHookEx(_hookHandle, code, wParam, lParam);
    }
}
