/*
 * Declares Win32 and COM interop layouts, constants and one GDI import for calls into native code.
 * The layout types are classes with sequential layout, so the marshaler passes them by reference
 * and copies fields in declaration order, which must match the native structures exactly. The
 * private constructor keeps the class to static members.
 */
namespace GrapeCity.QuaveRen
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.Versioning;
    using System.Security;
    using System.Windows.Forms;
    using System.Windows.Forms.Layout;
    using System.Drawing.Printing;
    // This type is required for use in native methods.
#pragma warning disable CS0618, CS0660, CS0661, CS1591, CS3019
    internal sealed partial class NativeMethods
    {
        // Types
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public class CHARFORMATA
        {
            /// <summary>
            /// Native callers read cbSize to tell which structure version they were given, so it
            /// starts at the marshaled size of this class rather than zero.
            /// </summary>
            public int cbSize = Marshal.SizeOf(typeof(CHARFORMATA));
            public int dwMask;
            public int dwEffects;
            public int yHeight;
            public int yOffset;
            public int crTextColor;
            public byte bCharSet;
            public byte bPitchAndFamily;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public byte[] szFaceName = new byte[32];
        }

        /// <summary>
        /// Wide form: the face name holds 32 UTF-16 characters, so its buffer is 64 bytes against
        /// 32 in the ANSI form; the other fields are identical.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public class CHARFORMATW
        {
            public int cbSize = Marshal.SizeOf(typeof(CHARFORMATW));
            public int dwMask;
            public int dwEffects;
            public int yHeight;
            public int yOffset;
            public int crTextColor;
            public byte bCharSet;
            public byte bPitchAndFamily;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32 * 2)]
            public byte[] szFaceName = new byte[32 * 2];
        }

        /// <summary>
        /// The three times are 64-bit FILETIME values held as longs, and the class identifier is
        /// spread over one int, two shorts and eight bytes, the 16-byte layout of a GUID, which
        /// keeps every field a plain value.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class STATSTG
        {
            [MarshalAs(UnmanagedType.LPWStr)]
            public string pwcsName = null;

            public int type = 0;
            [MarshalAs(UnmanagedType.I8)]
            public long cbSize = 0;
            [MarshalAs(UnmanagedType.I8)]
            public long mtime = 0;
            [MarshalAs(UnmanagedType.I8)]
            public long ctime = 0;
            [MarshalAs(UnmanagedType.I8)]
            public long atime;
            [MarshalAs(UnmanagedType.I4)]
            public int grfMode = 0;
            [MarshalAs(UnmanagedType.I4)]
            public int grfLocksSupported = 0;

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

        [StructLayout(LayoutKind.Sequential)]
        public class OLEOBJECTHEADER
        {
            public short type;
            public short cbHdr;
            public int lobjType;
            public short cchName = 0;
            public short cchClass = 0;
            public short ibName = 0;
            public short ibClass = 0;
            public POINTS ptSize;
        }

        // PICTYPE constants
        public const short PICTYPE_UNINITIALIZED = -1;
        /// <summary>
        /// Picture type values for OLE picture descriptions, next to PICTYPE_UNINITIALIZED at -1.
        /// </summary>
        public const short PICTYPE_NONE = 0;
        public const short PICTYPE_BITMAP = 1;
        public const short PICTYPE_METAFILE = 2;
        public const short PICTYPE_ICON = 3;
        public const short PICTYPE_ENHMETAFILE = 4;

        public struct POINTS
        {
            public short x;
            public short y;
        }

        /// <summary>
        /// A class so it is passed by reference; its two ints match the layout of a native SIZE or
        /// POINT.
        /// </summary>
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

        /* Null Handle Ref */
        public static HandleRef NullHandleRef = new HandleRef(null, IntPtr.Zero);

        /// <summary>
        /// The last argument receives the previous viewport origin; [In,Out] copies the native
        /// result back into the SIZE object, and null passes a null pointer.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern bool SetViewportOrgEx(IntPtr hDC, int x, int y, [In,Out] SIZE size);

        
        private NativeMethods()
        {
        }

        /// <summary>
        /// GDI escape code for sending data straight to a printer driver.
        /// </summary>
        public const int PASSTHROUGH = 19;

        public const int STANDARD_RIGHTS_REQUIRED = 0xF0000;


        public const int PRINTER_ACCESS_ADMINISTER = 0x00000004, PRINTER_ACCESS_USE = 0x00000008;
        /// <summary>
        /// Combines the standard rights with both printer rights: 0xF0000 | 0x4 | 0x8 = 0xF000C.
        /// </summary>
        public const int PRINTER_ALL_ACCESS = (STANDARD_RIGHTS_REQUIRED | PRINTER_ACCESS_ADMINISTER |
                                               PRINTER_ACCESS_USE);

        /// <summary>
        /// Bit flags for the DEVMODE dmFields member, marking the default paper source and
        /// orientation fields as set.
        /// </summary>
        public const int DM_DEFAULTSOURCE = 0x00000200, DM_ORIENTATION = 0x00000001;
        /// <summary>
        /// GetDeviceCaps indices for the offset of the printable area from the physical page edge.
        /// </summary>
        public const int PHYSICALOFFSETX = 112, PHYSICALOFFSETY = 113;
    }
#pragma warning restore CS0618, CS0660, CS0661, CS1591, CS3019
}
