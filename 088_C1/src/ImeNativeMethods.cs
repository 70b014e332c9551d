using System;
using System.Runtime.InteropServices;

/// <summary>
/// The user32, imm32, msctf and ole32 calls of the IME extender and ImeService (the class name is the one their
/// callers use; it is not the licence data NativeLicenseData&lt;T&gt;). Windows-only: off Windows the IME calls fail
/// with DllNotFoundException/EntryPointNotFoundException where a caller reaches them.
/// </summary>
internal static class NativeLicenseData
{
    [DllImport("imm32.dll")]
    internal static extern IntPtr ImmGetContext(IntPtr hWnd);

    [DllImport("imm32.dll")]
    [return: MarshalAs(UnmanagedType.Bool)]
    internal static extern bool ImmGetOpenStatus(IntPtr hIMC);

    [DllImport("imm32.dll")]
    internal static extern IntPtr ImmGetDefaultIMEWnd(IntPtr hWnd);

    [DllImport("user32.dll")]
    internal static extern IntPtr GetFocus();

    [DllImport("user32.dll", CharSet = CharSet.Unicode)]
    internal static extern int GetWindowTextLength(IntPtr hWnd);

    [DllImport("user32.dll", CharSet = CharSet.Unicode)]
    internal static extern int GetWindowText(IntPtr hWnd, System.Text.StringBuilder lpString, int nMaxCount);

    [DllImport("user32.dll")]
    [return: MarshalAs(UnmanagedType.Bool)]
    internal static extern bool IsWindow(IntPtr hWnd);

    [DllImport("user32.dll")]
    [return: MarshalAs(UnmanagedType.Bool)]
    internal static extern bool IsChild(IntPtr hWndParent, IntPtr hWnd);

    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    internal static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

    /// <summary>Returns the HRESULT (S_OK = zero).</summary>
    [DllImport("msctf.dll")]
    internal static extern IntPtr SetInputScope(IntPtr hWnd, ILicenseInfo.InputScopeKind inputScope);

    [DllImport("ole32.dll")]
    internal static extern int CoInitialize(IntPtr reserved);

    [DllImport("ole32.dll")]
    internal static extern void CoUninitialize();

    [DllImport("ole32.dll", CharSet = CharSet.Unicode)]
    internal static extern int CLSIDFromProgID(string progId, ref Guid classId);

    [DllImport("ole32.dll")]
    internal static extern int CoCreateInstance([In] ref Guid classId, [MarshalAs(UnmanagedType.IUnknown)] object outer,
        ILicenseInfo.ClassContext context, [In] ref Guid interfaceId, out IntPtr pointer);

    internal static int CoCreateInstance(Guid classId, object outer, ILicenseInfo.ClassContext context, Guid interfaceId, out IntPtr pointer)
    {
        return CoCreateInstance(ref classId, outer, context, ref interfaceId, out pointer);
    }
}
