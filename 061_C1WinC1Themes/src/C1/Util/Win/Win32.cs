using System;
using System.Runtime.InteropServices;

namespace C1.Util.Win
{
	/// <summary>
	/// The user32 and gdi32 calls of the theme library (metafile bytes, drop-down list placement), written from their callers.
	/// </summary>
	internal static class Win32
	{
		[StructLayout(LayoutKind.Sequential)]
		internal struct RECT
		{
			public int left;
			public int top;
			public int right;
			public int bottom;
		}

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
