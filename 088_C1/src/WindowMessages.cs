using System;
using System.Runtime.InteropServices;

// Win32 window messages, SetWindowPos flags and the structures FileDialogBase's hooks read (values as in the
// Windows headers).

internal enum WindowMessages
{
    WM_SIZE = 0x0005,
    WM_ACTIVATE = 0x0006,
    WM_SHOWWINDOW = 0x0018,
    WM_MOUSEACTIVATE = 0x0021,
    WM_WINDOWPOSCHANGING = 0x0046,
    WM_WINDOWPOSCHANGED = 0x0047,
    WM_NOTIFY = 0x004E,
    WM_INITDIALOG = 0x0110,
    WM_COMMAND = 0x0111,
    WM_SIZING = 0x0214,
}

[Flags]
internal enum WindowPosFlags : uint
{
    SWP_NOSIZE = 0x0001,
    SWP_NOMOVE = 0x0002,
    SWP_NOACTIVATE = 0x0010,
    SWP_HIDEWINDOW = 0x0080,
    SWP_NOOWNERZORDER = 0x0200,
    SWP_DEFERERASE = 0x2000,
    SWP_ASYNCWINDOWPOS = 0x4000,
}

/// <summary>WINDOWPOS.</summary>
[StructLayout(LayoutKind.Sequential)]
internal struct WindowPos
{
    public IntPtr Hwnd;
    public IntPtr HwndInsertAfter;
    public int X;
    public int Y;
    public int Cx;
    public int Cy;
    public WindowPosFlags Flags;
}

/// <summary>RECT.</summary>
[StructLayout(LayoutKind.Sequential)]
internal struct WindowRect
{
    public int Left;
    public int Top;
    public int Right;
    public int Bottom;
}
