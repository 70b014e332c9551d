using System;
using System.Runtime.InteropServices;

namespace C1.Util.Win
{
	/// <summary>
	/// The user32 and gdi32 calls of the theme library (metafile bytes, drop-down list placement) and of 088's element framework
	/// (the drop-down forms' parenting, focus and activation, ScrollableControl's frame refresh, the paragraphs' character
	/// spacing, DpiHelper's screen DPI), written from their callers.
	/// </summary>
	internal static partial class Win32
	{
		[StructLayout(LayoutKind.Sequential)]
		internal struct RECT
		{
			public int left;
			public int top;
			public int right;
			public int bottom;

			public RECT(int left, int top, int right, int bottom)
			{
				this.left = left;
				this.top = top;
				this.right = right;
				this.bottom = bottom;
			}

			public RECT(System.Drawing.Rectangle r)
				: this(r.Left, r.Top, r.Right, r.Bottom)
			{
			}

			public static explicit operator RECT(System.Drawing.Rectangle r)
			{
				return new RECT(r.Left, r.Top, r.Right, r.Bottom);
			}

			public System.Drawing.Rectangle ToRectangle()
			{
				return System.Drawing.Rectangle.FromLTRB(left, top, right, bottom);
			}

			/// <summary>Moves each side inwards by the given amount (the window frame taken off a window rectangle).</summary>
			public void Deflate(int leftSide, int topSide, int rightSide, int bottomSide)
			{
				left += leftSide;
				top += topSide;
				right -= rightSide;
				bottom -= bottomSide;
			}
		}

		internal const int EM_GETRECT = 0x00B2;

		internal const uint SWP_NOSIZE = 0x0001;
		internal const uint SWP_NOMOVE = 0x0002;
		internal const uint SWP_NOZORDER = 0x0004;
		internal const uint SWP_NOACTIVATE = 0x0010;
		internal const uint SWP_FRAMECHANGED = 0x0020;
		internal const uint SWP_NOREPOSITION = 0x0200;

		/// <summary>Header of a placeable (Aldus) Windows metafile.</summary>
		[StructLayout(LayoutKind.Sequential, Pack = 2)]
		internal struct WMF_SPECIAL_HEADER
		{
			public uint Key;
			public ushort Handle;
			public short Left;
			public short Top;
			public short Right;
			public short Bottom;
			public ushort Inch;
			public uint Reserved;
			public ushort Checksum;
		}

		[DllImport("user32.dll")]
		internal static extern bool GetWindowRect(IntPtr hWnd, ref RECT rect);

		[DllImport("user32.dll")]
		internal static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, uint flags);

		[DllImport("user32.dll")]
		internal static extern IntPtr GetFocus();

		[DllImport("user32.dll")]
		internal static extern bool IsChild(IntPtr hWndParent, IntPtr hWnd);

		[DllImport("user32.dll")]
		internal static extern IntPtr GetAncestor(IntPtr hWnd, int flags);

		[DllImport("user32.dll")]
		internal static extern int GetWindowLong(IntPtr hWnd, int index);

		[DllImport("user32.dll")]
		internal static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

		[DllImport("user32.dll")]
		internal static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

		[DllImport("user32.dll")]
		internal static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, ref RECT lParam);

		[DllImport("gdi32.dll")]
		internal static extern int GetTextCharacterExtra(IntPtr hdc);

		[DllImport("gdi32.dll")]
		internal static extern int SetTextCharacterExtra(IntPtr hdc, int extra);

		[DllImport("gdi32.dll", CharSet = CharSet.Auto)]
		internal static extern IntPtr CreateIC(string driver, IntPtr device, IntPtr output, IntPtr initData);

		[DllImport("gdi32.dll")]
		internal static extern int GetDeviceCaps(IntPtr hdc, int index);

		[DllImport("gdi32.dll")]
		internal static extern bool DeleteDC(IntPtr hdc);

		[DllImport("gdi32.dll")]
		internal static extern IntPtr SetEnhMetaFileBits(uint size, byte[] data);

		[DllImport("gdi32.dll")]
		internal static extern uint GetEnhMetaFileBits(IntPtr hemf, uint size, IntPtr buffer);

		[DllImport("gdi32.dll")]
		internal static extern uint GetEnhMetaFileBits(IntPtr hemf, uint size, byte[] buffer);

		[DllImport("gdi32.dll")]
		internal static extern bool DeleteEnhMetaFile(IntPtr hemf);

		[DllImport("gdi32.dll")]
		internal static extern uint GetMetaFileBitsEx(IntPtr hmf, uint size, IntPtr buffer);

		[DllImport("gdi32.dll")]
		internal static extern uint GetMetaFileBitsEx(IntPtr hmf, uint size, byte[] buffer);

		[DllImport("gdi32.dll")]
		internal static extern bool DeleteMetaFile(IntPtr hmf);
	}
}
