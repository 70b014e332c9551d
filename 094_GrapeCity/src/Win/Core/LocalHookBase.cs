/*
 * Installs and removes a Windows hook on the calling thread and sends every callback to
 * CoreHookProc, which subclasses override and which by default passes the call down the hook
 * chain.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

using GrapeCity.Framework.Spread.InputMan.CellType.Platform;

namespace GrapeCity.Win.Core;

internal abstract class LocalHookBase : IDisposable
{
	private HookType _hookType;
	private HookProc _hookProc;
	private IntPtr _hHook = IntPtr.Zero;

	public LocalHookBase(HookType hookType)
	{
		_hookType = hookType;
		// Kept in a field so the delegate lives as long as this object while native code holds the
		// callback.
		_hookProc = this.CoreHookProc;
	}

	#region IDisposable Members

	public void Dispose()
	{
		this.Dispose(true);
		GC.SuppressFinalize(this);
	}

	~LocalHookBase()
	{
		this.Dispose(false);
	}

	protected virtual void Dispose(bool disposing)
	{
		if (this.Installed)
			this.Uninstall();
	}

	#endregion

	public bool Installed
	{
		get { return _hHook != IntPtr.Zero; }
	}

	public void Install()
	{
		// Hooks only the current thread; on failure the Win32 error is raised as Win32Exception.
		_hHook = UnsafeNativeMethods.SetWindowsHookEx(_hookType, _hookProc, IntPtr.Zero, UnsafeNativeMethods.GetCurrentThreadId());

		if (_hHook == IntPtr.Zero)
		{
			int errCode = Marshal.GetLastWin32Error();
			throw new Win32Exception(errCode, "SetWindowsHookEx failed.");
		}

	}

	public void Uninstall()
	{
		if (!this.Installed)
			return;

		UnsafeNativeMethods.UnhookWindowsHookEx(_hHook);

		_hHook = IntPtr.Zero;
	}

	protected virtual IntPtr CoreHookProc(int code, IntPtr wParam, IntPtr lParam)
	{
		return UnsafeNativeMethods.CallNextHookExPtr(_hHook, code, wParam, lParam);
	}
}
