/*
 * Gathers Win32 and OLE constants, P/Invoke declarations and marshaling layouts used for GDI
 * drawing, rich edit character formatting, OLE storage and printing. The layout types are classes,
 * so the marshaler passes them by reference to native code, and their field order must match the
 * native structures exactly.
 */
using System;
using System.Runtime.InteropServices;

namespace GrapeCity.QuaveRen
{
	/// <summary>
	/// Contains only a subset of what in .Net is a Global class
	/// </summary>
	internal sealed class NativeMethods
	{
		/// <summary>
		/// Picture type codes as used by OLE picture descriptions.
		/// </summary>
		public const short PICTYPE_UNINITIALIZED = -1;
		public const short PICTYPE_NONE = 0;
		public const short PICTYPE_BITMAP = 1;
		public const short PICTYPE_METAFILE = 2;
		public const short PICTYPE_ICON = 3;
		public const short PICTYPE_ENHMETAFILE = 4;

		/// <summary>
		/// GDI escape code for sending data straight to a printer driver.
		/// </summary>
		public const int PASSTHROUGH = 19;

		public const int STANDARD_RIGHTS_REQUIRED = 0x000F0000;
		public const int PRINTER_ACCESS_ADMINISTER = 0x00000004;
		public const int PRINTER_ACCESS_USE = 0x00000008;
		/// <summary>
		/// Combines to 0x000F0000 | 0x4 | 0x8 = 0x000F000C.
		/// </summary>
		public const int PRINTER_ALL_ACCESS = (STANDARD_RIGHTS_REQUIRED | PRINTER_ACCESS_ADMINISTER | PRINTER_ACCESS_USE);


		/// <summary>
		/// Shared handle reference with no wrapper object and a zero handle, for APIs that accept
		/// an absent handle.
		/// </summary>
		public static HandleRef NullHandleRef = new HandleRef(null, IntPtr.Zero);


		/// <summary>
		/// The private constructor prevents instances; all members are static or constants.
		/// </summary>
		private NativeMethods()
		{
		}


		/// <summary>
		/// CHARFORMATW
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		public class CHARFORMATW
		{
			/// <summary>
			/// The native side reads cbSize to recognize the structure, so it is computed from the
			/// marshaled size rather than fixed.
			/// </summary>
			public int cbSize = Marshal.SizeOf(typeof(CHARFORMATW));
			public int dwMask = 0;
			public int dwEffects = 0;
			public int yHeight = 0;
			public int yOffset = 0;
			public int crTextColor = 0;
			public byte bCharSet = 0;
			public byte bPitchAndFamily = 0;

			/// <summary>
			/// 64 bytes hold 32 UTF-16 characters, the same character count as the 32-byte ANSI
			/// face name below.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
			public byte[] szFaceName = new byte[64];
		}

		/// <summary>
		/// CHARFORMATA
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		public class CHARFORMATA
		{
			public int cbSize = Marshal.SizeOf(typeof(CHARFORMATA));
			public int dwMask = 0;
			public int dwEffects = 0;
			public int yHeight = 0;
			public int yOffset = 0;
			public int crTextColor = 0;
			public byte bCharSet = 0;
			public byte bPitchAndFamily = 0;

			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
			public byte[] szFaceName = new byte[32];
		}



		/// <summary>
		/// The last argument receives the previous viewport origin; SIZE is used because its two
		/// ints share the layout of a POINT.
		/// </summary>
		[DllImport("gdi32.dll")]
		public static extern bool SetViewportOrgEx(IntPtr hDC, int x, int y, [In, Out] SIZE size);

		[StructLayout(LayoutKind.Sequential)]
		public class STATSTG
		{
			[MarshalAs(UnmanagedType.LPWStr)]
			public string pwcsName = null;
			public int type = 0;
			/// <summary>
			/// The three time fields hold 64-bit FILETIME values marshaled as plain longs.
			/// </summary>
			[MarshalAs(UnmanagedType.I8)]
			public long cbSize = 0;
			[MarshalAs(UnmanagedType.I8)]
			public long mtime = 0;
			[MarshalAs(UnmanagedType.I8)]
			public long ctime = 0;
			[MarshalAs(UnmanagedType.I8)]
			public long atime = 0;
			[MarshalAs(UnmanagedType.I4)]
			public int grfMode = 0;
			[MarshalAs(UnmanagedType.I4)]
			public int grfLocksSupported = 0;
			/// <summary>
			/// The class identifier is split into its parts so that the sequential layout
			/// reproduces a GUID field by field.
			/// </summary>
			public int clsid_data1 = 0;
			[MarshalAs(UnmanagedType.I2)]
			public short clsid_data2 = 0;
			[MarshalAs(UnmanagedType.I2)]
			public short clsid_data3 = 0;
			[MarshalAs(UnmanagedType.U1)]
			public byte clsid_b0 = 0;
			[MarshalAs(UnmanagedType.U1)]
			public byte clsid_b1 = 0;
			[MarshalAs(UnmanagedType.U1)]
			public byte clsid_b2 = 0;
			[MarshalAs(UnmanagedType.U1)]
			public byte clsid_b3 = 0;
			[MarshalAs(UnmanagedType.U1)]
			public byte clsid_b4 = 0;
			[MarshalAs(UnmanagedType.U1)]
			public byte clsid_b5 = 0;
			[MarshalAs(UnmanagedType.U1)]
			public byte clsid_b6 = 0;
			[MarshalAs(UnmanagedType.U1)]
			public byte clsid_b7 = 0;
			[MarshalAs(UnmanagedType.I4)]
			public int grfStateBits = 0;
			[MarshalAs(UnmanagedType.I4)]
			public int reserved = 0;
		}

		/// <summary>
		/// Flags for the DEVMODE dmFields mask, telling the driver which members are set.
		/// </summary>
		public const int DM_DEFAULTSOURCE = 0x00000200;
		public const int DM_ORIENTATION = 0x00000001;

		[StructLayout(LayoutKind.Sequential)]
		public class SIZE
		{
			public int cx;
			public int cy;

			public SIZE()
			{
			}

			public SIZE(int cx, int cy)
			{
				this.cx = cx;
				this.cy = cy;
			}
		}

		[StructLayout(LayoutKind.Sequential)]
		public class OLEOBJECTHEADER
		{
			public short type;
			public short cbHdr;
			public int lobjType;
			public short cchName;
			public short cchClass;
			public short ibName;
			public short ibClass;
			/// <summary>
			/// Two 16-bit coordinates, declared as a struct so they are stored inline in the
			/// header.
			/// </summary>
			public NativeMethods.POINTS ptSize;
		}

		public struct POINTS
		{
			public short x;
			public short y;
		}

		/// <summary>
		/// GetDeviceCaps indexes for the printable area's offset from the physical page edge, in
		/// device units.
		/// </summary>
		public const int PHYSICALOFFSETX = 112;
		public const int PHYSICALOFFSETY = 113;
	}
}
