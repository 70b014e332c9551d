using System;
using System.Runtime.InteropServices;

namespace GrapeCity.QuaveRen
{
	/// <summary>
	/// The window-manager declarations of the designer's drop shadow (Design/ShadowForm.cs): a
	/// layered window redrawn with UpdateLayeredWindow, its hit test, sizing and min/max messages.
	/// Windows only.
	/// </summary>
	internal sealed partial class NativeMethods
	{
		[Flags]
		public enum ExtendedWindowStyles : uint
		{
			WS_EX_LAYERED = 0x00080000,
		}

		public enum HitTestValues
		{
			HTCLIENT = 1,
			HTLEFT = 10,
			HTRIGHT = 11,
			HTTOP = 12,
			HTTOPLEFT = 13,
			HTTOPRIGHT = 14,
			HTBOTTOM = 15,
			HTBOTTOMLEFT = 16,
			HTBOTTOMRIGHT = 17,
		}

		/// <summary>The edge being dragged, as WM_SIZING passes it in wParam.</summary>
		public enum SizingWindowSide
		{
			Left = 1,
			Right = 2,
			Top = 3,
			TopLeft = 4,
			TopRight = 5,
			Bottom = 6,
			BottomLeft = 7,
			BottomRight = 8,
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct POINT
		{
			public int x;
			public int y;

			public POINT(int x, int y)
			{
				this.x = x;
				this.y = y;
			}
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct RECT
		{
			public int Left;
			public int Top;
			public int Right;
			public int Bottom;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct MINMAXINFO
		{
			public POINT ptReserved;
			public POINT ptMaxSize;
			public POINT ptMaxPosition;
			public POINT ptMinTrackSize;
			public POINT ptMaxTrackSize;
		}

		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public struct BLENDFUNCTION
		{
			public byte BlendOp;
			public byte BlendFlags;
			public byte SourceConstantAlpha;
			public byte AlphaFormat;
		}

		/// <summary>Alpha blending values of BLENDFUNCTION.</summary>
		public static class AC
		{
			public const byte SRC_OVER = 0x00;
			public const byte SRC_ALPHA = 0x01;
		}

		/// <summary>UpdateLayeredWindow flags.</summary>
		public static class ULW
		{
			public const int ALPHA = 0x00000002;
		}

		[DllImport("user32.dll")]
		public static extern bool PostMessage(IntPtr hWnd, int msg, int wParam, IntPtr lParam);

		/// <summary>Shows a window without activating it (the designer's tooltips).</summary>
		public const int SW_SHOWNOACTIVATE = 4;

		[DllImport("user32.dll")]
		public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

		[DllImport("user32.dll")]
		public static extern IntPtr GetDC(IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateCompatibleDC(IntPtr hDC);

		[DllImport("gdi32.dll")]
		public static extern bool DeleteDC(IntPtr hDC);

		[DllImport("gdi32.dll")]
		public static extern IntPtr SelectObject(IntPtr hDC, IntPtr hObject);

		[DllImport("gdi32.dll")]
		public static extern bool DeleteObject(IntPtr hObject);

		/// <summary>SIZE is this class's sequential class, so it goes by reference as it is.</summary>
		[DllImport("user32.dll")]
		public static extern bool UpdateLayeredWindow(IntPtr hWnd, IntPtr hdcDst, ref POINT pptDst, [In] SIZE psize,
			IntPtr hdcSrc, ref POINT pptSrc, int crKey, ref BLENDFUNCTION pblend, int dwFlags);
	}
}

namespace GrapeCity.QuaveRen.Design
{
	/// <summary>The window messages the shadow window and the designer's tooltips handle.</summary>
	internal enum WM : uint
	{
		SIZING = 0x0214,
		GETMINMAXINFO = 0x0024,
		NCCALCSIZE = 0x0083,
		NCHITTEST = 0x0084,
		NCLBUTTONDBLCLK = 0x00A3,
		// The keys and clicks that close the designer's tooltips (Design/Controls/TooltipForm, ErrorTooltipForm).
		KEYFIRST = 0x0100,
		KEYDOWN = 0x0100,
		SYSKEYDOWN = 0x0104,
		MOUSEFIRST = 0x0200,
		LBUTTONDOWN = 0x0201,
		RBUTTONDOWN = 0x0204,
		MBUTTONDOWN = 0x0207,
		MOUSEWHEEL = 0x020A,
	}
}
