using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace GrapeCity.QuaveRen.Viewer.Win.Theming
{
	/// <summary>
	/// The window messages and user32/gdi32/uxtheme calls the colourable controls use to paint
	/// over their native parts.
	/// </summary>
	internal static class Win32
	{
		public const uint WM_CREATE = 0x0001;
		public const uint WM_DESTROY = 0x0002;
		public const uint WM_PAINT = 0x000F;
		public const uint WM_SETFONT = 0x0030;
		public const uint WM_FONTCHANGE = 0x001D;
		public const uint WM_NCPAINT = 0x0085;
		public const uint WM_CTLCOLORSTATIC = 0x0138;
		public const uint WM_MOUSEFIRST = 0x0200;
		public const uint WM_MOUSEHOVER = 0x02A1;
		public const uint WM_MOUSELEAVE = 0x02A3;
		public const uint CB_GETCOMBOBOXINFO = 0x0164;
		public const uint DTM_GETMONTHCAL = 0x1008;
		public const uint MCM_GETMINREQRECT = 0x1009;
		public const int GWL_STYLE = -16;

		[StructLayout(LayoutKind.Sequential)]
		public struct RECT
		{
			public int Left;
			public int Top;
			public int Right;
			public int Bottom;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct COMBOBOXINFO
		{
			public int cbSize;
			public RECT rcItem;
			public RECT rcButton;
			public int stateButton;
			public IntPtr hwndCombo;
			public IntPtr hwndItem;
			public IntPtr hwndList;
		}

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr SendMessage(IntPtr hwnd, uint msg, IntPtr wparam, IntPtr lparam);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr SendMessage(IntPtr hwnd, uint msg, int wparam, ref Rectangle lparam);

		[DllImport("user32.dll", CharSet = CharSet.Unicode)]
		public static extern IntPtr SendMessageW(IntPtr hwnd, uint msg, IntPtr wparam, out COMBOBOXINFO lparam);

		[DllImport("user32.dll")]
		public static extern int GetWindowLong(IntPtr hwnd, int index);

		[DllImport("user32.dll")]
		public static extern int SetWindowLong(IntPtr hwnd, int index, int value);

		[DllImport("user32.dll")]
		public static extern bool MoveWindow(IntPtr hwnd, int x, int y, int width, int height, bool repaint);

		[DllImport("user32.dll")]
		public static extern IntPtr GetParent(IntPtr hwnd);

		[DllImport("user32.dll")]
		public static extern IntPtr GetWindowDC(IntPtr hwnd);

		[DllImport("user32.dll")]
		public static extern int ReleaseDC(IntPtr hwnd, IntPtr hdc);

		[DllImport("gdi32.dll")]
		public static extern int SetBkColor(IntPtr hdc, int color);

		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateSolidBrush(int color);

		[DllImport("gdi32.dll")]
		public static extern bool DeleteObject(IntPtr gdiObject);

		[DllImport("uxtheme.dll", CharSet = CharSet.Unicode)]
		public static extern int SetWindowTheme(IntPtr hwnd, string subAppName, string subIdList);
	}
}
