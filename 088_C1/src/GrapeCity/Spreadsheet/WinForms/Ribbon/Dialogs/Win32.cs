using System;
using System.Runtime.InteropServices;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon.Dialogs;

/// <summary>
/// The user32 calls of the dialogs' native list box (ListBoxNative), written from its calls: the cursor position of
/// the last message, the client rectangle in screen coordinates, and repainting an item's rectangle.
/// </summary>
internal static class Win32
{
	[DllImport("user32.dll")]
	internal static extern int GetMessagePos();

	[DllImport("user32.dll")]
	[return: MarshalAs(UnmanagedType.Bool)]
	internal static extern bool GetClientRect(IntPtr hWnd, ref RECT lpRect);

	[DllImport("user32.dll")]
	[return: MarshalAs(UnmanagedType.Bool)]
	internal static extern bool ClientToScreen(IntPtr hWnd, ref PointStruct lpPoint);

	/// <summary>A null rectangle repaints the whole client area.</summary>
	[DllImport("user32.dll")]
	[return: MarshalAs(UnmanagedType.Bool)]
	internal static extern bool InvalidateRect(IntPtr hWnd, COMRECT lpRect, bool bErase);

	[DllImport("user32.dll")]
	[return: MarshalAs(UnmanagedType.Bool)]
	internal static extern bool UpdateWindow(IntPtr hWnd);
}

/// <summary>The Win32 RECT passed by reference (left, top, right, bottom), null for none.</summary>
[StructLayout(LayoutKind.Sequential)]
internal sealed class COMRECT
{
	public int left;
	public int top;
	public int right;
	public int bottom;

	public COMRECT(int left, int top, int right, int bottom)
	{
		this.left = left;
		this.top = top;
		this.right = right;
		this.bottom = bottom;
	}
}

/// <summary>The window messages ListBoxNative's WndProc tests (Windows' values).</summary>
internal enum Msg
{
	WM_LBUTTONDOWN = 0x0201,
	WM_LBUTTONDBLCLK = 0x0203,
}
