using System;
using System.Runtime.InteropServices;

namespace C1.Util.Win
{
	/// <summary>
	/// The user32, gdi32, dwmapi and ntdll calls of 088's ribbon, ribbon form, status bar, key tips and input controls
	/// (window frame and caption, system menu, mouse tracking, carets, OS version), written from their callers.
	/// </summary>
	internal static partial class Win32
	{
		internal const int WM_NCACTIVATE = 0x0086;
		internal const int WM_UPDATEUISTATE = 0x0128;
		internal const int UIS_SET = 1;
		internal const int UIS_CLEAR = 2;
		internal const uint WS_MAXIMIZE = 0x01000000;
		internal const uint WS_MINIMIZE = 0x20000000;

		[StructLayout(LayoutKind.Sequential)]
		internal struct POINT
		{
			public int x;
			public int y;

			public POINT(System.Drawing.Point pt)
			{
				x = pt.X;
				y = pt.Y;
			}
		}

		[StructLayout(LayoutKind.Sequential)]
		internal struct WINDOWINFO
		{
			public uint cbSize;
			public RECT rcWindow;
			public RECT rcClient;
			public uint dwStyle;
			public uint dwExStyle;
			public uint dwWindowStatus;
			public uint cxWindowBorders;
			public uint cyWindowBorders;
			public ushort atomWindowType;
			public ushort wCreatorVersion;

			public static WINDOWINFO CreateInitialized()
			{
				WINDOWINFO info = default(WINDOWINFO);
				info.cbSize = (uint)Marshal.SizeOf(typeof(WINDOWINFO));
				return info;
			}
		}

		[StructLayout(LayoutKind.Sequential)]
		internal struct TITLEBARINFOEX
		{
			public int cbSize;
			public RECT rcTitleBar;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
			public int[] rgstate;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
			public RECT[] rgrect;
		}

		[StructLayout(LayoutKind.Sequential)]
		internal struct NCCALCSIZE_PARAMS
		{
			public RECT windowNewRect;
			public RECT windowOldRect;
			public RECT clientOldRect;
			public IntPtr lppos;
		}

		[StructLayout(LayoutKind.Sequential)]
		internal struct WINDOWPOS
		{
			public IntPtr hwnd;
			public IntPtr hwndInsertAfter;
			public int x;
			public int y;
			public int cx;
			public int cy;
			public uint flags;
		}

		[StructLayout(LayoutKind.Sequential)]
		internal struct TRACKMOUSEEVENT
		{
			public uint cbSize;
			public uint dwFlags;
			public IntPtr hwndTrack;
			public uint dwHoverTime;

			/// <summary>Size set, system default hover time (HOVER_DEFAULT).</summary>
			public static TRACKMOUSEEVENT CreateInitialized()
			{
				TRACKMOUSEEVENT evt = default(TRACKMOUSEEVENT);
				evt.cbSize = (uint)Marshal.SizeOf(typeof(TRACKMOUSEEVENT));
				evt.dwHoverTime = 0xFFFFFFFF;
				return evt;
			}
		}

		[StructLayout(LayoutKind.Sequential)]
		internal struct ANIMATIONINFO
		{
			public int cbSize;
			public int iMinAnimate;
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		internal struct OSVERSIONINFOEX
		{
			public uint dwOSVersionInfoSize;
			public uint dwMajorVersion;
			public uint dwMinorVersion;
			public uint dwBuildNumber;
			public uint dwPlatformId;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
			public string szCSDVersion;
			public ushort wServicePackMajor;
			public ushort wServicePackMinor;
			public ushort wSuiteMask;
			public byte wProductType;
			public byte wReserved;
		}

		/// <summary>Signed x coordinate in the low word of a mouse message's lParam.</summary>
		internal static int GET_X_LPARAM(IntPtr lParam)
		{
			return (short)(lParam.ToInt64() & 0xFFFF);
		}

		/// <summary>Signed y coordinate in the high word of a mouse message's lParam.</summary>
		internal static int GET_Y_LPARAM(IntPtr lParam)
		{
			return (short)((lParam.ToInt64() >> 16) & 0xFFFF);
		}

		internal static int LOWORDU(IntPtr value)
		{
			return (int)(value.ToInt64() & 0xFFFF);
		}

		internal static int HIWORDU(IntPtr value)
		{
			return (int)((value.ToInt64() >> 16) & 0xFFFF);
		}

		/// <summary>Windows 11 is Windows NT 10 from build 22000 on; any other system is not.</summary>
		internal static bool IsWin11()
		{
			if (Environment.OSVersion.Platform != PlatformID.Win32NT)
				return false;
			OSVERSIONINFOEX version = new OSVERSIONINFOEX();
			version.dwOSVersionInfoSize = (uint)Marshal.SizeOf(typeof(OSVERSIONINFOEX));
			return RtlGetVersion(ref version) == 0 && version.dwMajorVersion >= 10 && version.dwBuildNumber >= 22000;
		}

		/// <summary>Whether desktop composition (DWM) is on.</summary>
		internal static bool DwmIsCompositionEnabled()
		{
			bool enabled;
			return DwmIsCompositionEnabled(out enabled) == 0 && enabled;
		}

		[DllImport("dwmapi.dll")]
		private static extern int DwmIsCompositionEnabled(out bool enabled);

		/// <summary>SetWindowLongPtr on 64-bit processes, SetWindowLong on 32-bit ones.</summary>
		internal static IntPtr SetWindowLongPtr(IntPtr hWnd, int index, IntPtr value)
		{
			if (IntPtr.Size == 8)
				return SetWindowLongPtr64(hWnd, index, value);
			return new IntPtr(SetWindowLong(hWnd, index, value.ToInt32()));
		}

		[DllImport("user32.dll", EntryPoint = "SetWindowLongPtr")]
		private static extern IntPtr SetWindowLongPtr64(IntPtr hWnd, int index, IntPtr value);

		[DllImport("ntdll.dll")]
		internal static extern int RtlGetVersion(ref OSVERSIONINFOEX versionInfo);

		[DllImport("user32.dll")]
		internal static extern int SetWindowLong(IntPtr hWnd, int index, int value);

		[DllImport("user32.dll")]
		internal static extern int GetClassLong(IntPtr hWnd, int index);

		[DllImport("user32.dll")]
		internal static extern IntPtr CallWindowProc(IntPtr wndProc, IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

		[DllImport("user32.dll")]
		internal static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);

		[DllImport("user32.dll")]
		internal static extern bool PostMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

		[DllImport("user32.dll")]
		internal static extern bool ReleaseCapture();

		[DllImport("user32.dll")]
		internal static extern IntPtr SetCapture(IntPtr hWnd);

		[DllImport("user32.dll")]
		internal static extern IntPtr SetFocus(IntPtr hWnd);

		[DllImport("user32.dll")]
		internal static extern bool ShowWindow(IntPtr hWnd, int command);

		[DllImport("user32.dll")]
		internal static extern bool MoveWindow(IntPtr hWnd, int x, int y, int width, int height, bool repaint);

		[DllImport("user32.dll")]
		internal static extern bool RedrawWindow(IntPtr hWnd, IntPtr updateRect, IntPtr updateRegion, uint flags);

		[DllImport("user32.dll")]
		internal static extern IntPtr GetParent(IntPtr hWnd);

		[DllImport("user32.dll")]
		internal static extern IntPtr GetWindow(IntPtr hWnd, uint command);

		[DllImport("user32.dll")]
		internal static extern IntPtr WindowFromPoint(POINT point);

		[DllImport("user32.dll")]
		internal static extern IntPtr GetForegroundWindow();

		[DllImport("user32.dll")]
		internal static extern int GetWindowThreadProcessId(IntPtr hWnd, ref int processId);

		[DllImport("user32.dll")]
		internal static extern bool GetWindowInfo(IntPtr hWnd, ref WINDOWINFO info);

		[DllImport("user32.dll")]
		internal static extern IntPtr GetWindowDC(IntPtr hWnd);

		[DllImport("user32.dll")]
		internal static extern int ReleaseDC(IntPtr hWnd, IntPtr hdc);

		[DllImport("user32.dll")]
		internal static extern IntPtr GetSystemMenu(IntPtr hWnd, bool revert);

		[DllImport("user32.dll")]
		internal static extern int EnableMenuItem(IntPtr menu, uint item, uint enable);

		[DllImport("user32.dll")]
		internal static extern int TrackPopupMenu(IntPtr menu, uint flags, int x, int y, int reserved, IntPtr hWnd, IntPtr rect);

		[DllImport("user32.dll")]
		internal static extern bool TrackMouseEvent(ref TRACKMOUSEEVENT eventTrack);

		[DllImport("user32.dll")]
		internal static extern int GetSystemMetrics(int index);

		[DllImport("user32.dll")]
		internal static extern int GetSystemMetricsForDpi(int index, uint dpi);

		[DllImport("user32.dll")]
		internal static extern bool SystemParametersInfo(int action, int param, ref ANIMATIONINFO info, int winIni);

		[DllImport("user32.dll")]
		internal static extern bool SetLayeredWindowAttributes(IntPtr hWnd, int colorKey, byte alpha, int flags);

		[DllImport("user32.dll")]
		internal static extern bool ShowCaret(IntPtr hWnd);

		[DllImport("user32.dll")]
		internal static extern bool HideCaret(IntPtr hWnd);

		[DllImport("user32.dll")]
		internal static extern short GetKeyState(int virtualKey);

		[DllImport("user32.dll")]
		internal static extern int MapVirtualKey(int code, int mapType);

		[DllImport("user32.dll")]
		internal static extern bool MessageBeep(int type);

		[DllImport("user32.dll")]
		internal static extern void DisableProcessWindowsGhosting();

		[DllImport("gdi32.dll")]
		internal static extern IntPtr CreateCompatibleDC(IntPtr hdc);

		[DllImport("gdi32.dll")]
		internal static extern IntPtr SelectObject(IntPtr hdc, IntPtr obj);

		[DllImport("gdi32.dll")]
		internal static extern bool DeleteObject(IntPtr obj);

		[DllImport("gdi32.dll")]
		internal static extern bool BitBlt(IntPtr hdcDest, int xDest, int yDest, int width, int height, IntPtr hdcSrc, int xSrc, int ySrc, uint rop);

		[DllImport("gdi32.dll")]
		internal static extern IntPtr CreateRectRgnIndirect(ref RECT rect);

		[DllImport("gdi32.dll")]
		internal static extern int SelectClipRgn(IntPtr hdc, IntPtr region);
	}
}
