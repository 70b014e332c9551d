/*
 * Wraps a Windows hook on the current thread: the constructor fixes its type and callback
 * delegate, Install registers it, and Uninstall or disposal removes it. The base callback passes
 * each event on to the next hook, and subclasses can override it.
 */
using System.Windows.Forms;
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Security.Cryptography;
using System.Configuration.Provider;
using System.Security.Permissions;
using System.Diagnostics.CodeAnalysis;
using System.Reflection.Emit;

internal abstract partial class HookBase : IDisposable
{
    private HookType hookType;
    /// <summary>
    /// Held in a field so the delegate stays reachable while native code keeps its pointer.
    /// </summary>
    private HookProcedure hookProc;

    /// <summary>
    /// Zero means no hook is registered; Uninstall sets it back to zero after unhooking.
    /// </summary>
    private IntPtr hookHandle = IntPtr.Zero;

    public HookBase(HookType hook)
    {
        hookType = hook;
        this.hookProc = this.HookCallback;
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
        if (IsInstalled)
        {
            Uninstall();
        }
    }

    public void Install()
    {
        // A zero module handle with the current thread id gives a hook for this thread only.
        hookHandle = NativeMethods.SetWindowsHookEx(hookType, this.hookProc, IntPtr.Zero,
       NativeMethods.GetCurrentThreadId());
        if (hookHandle == IntPtr.Zero)
        {
            throw new Win32Exception(Marshal.GetLastWin32Error(), "SetWindowsHookEx failed.");
        }
    }

    public void Uninstall()
    {
        if (!IsInstalled)
        {
            return;
        }
        NativeMethods.UnhookWindowsHookEx(hookHandle);
        hookHandle = IntPtr.Zero;
    }

    protected virtual int HookCallback(int nCode, IntPtr wParam, IntPtr lParam)
    {
        return NativeMethods.CallNextHookEx(hookHandle, nCode, wParam, lParam);
    }
}
