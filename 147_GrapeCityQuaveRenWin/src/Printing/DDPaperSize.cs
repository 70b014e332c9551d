using System;
using System.Drawing.Printing;
using System.Security;
using System.Runtime.InteropServices;

namespace GrapeCity.QuaveRen.Win.Printing
{
	/// <summary>
    /// This class extends the base PaperSize to allow setting the width/height
	/// of the page as well as setting the PaperKind value of the paper size.
	/// Specifying a PaperKind of Custom will allow the size of the page to
	/// be adjusted by setting the width/height.
	/// </summary>
	public partial class DDPaperSize : PaperSize
	{
		#region Win API Functions

		[DllImport("winspool.Drv", EntryPoint="OpenPrinter", SetLastError=true, CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall), SuppressUnmanagedCodeSecurityAttribute]
		internal static extern bool OpenPrinter([MarshalAs(UnmanagedType.LPTStr)] String printerName, out IntPtr phPrinter, ref PrinterDefaults pd);

		[DllImport("winspool.Drv", EntryPoint="ClosePrinter", SetLastError=true, CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall), SuppressUnmanagedCodeSecurityAttribute]
		internal static extern bool ClosePrinter(IntPtr phPrinter );

		[DllImport("Winspool.Drv", EntryPoint="AddForm", SetLastError=true, CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall), SuppressUnmanagedCodeSecurityAttribute]
		internal static extern bool AddForm(
			IntPtr phPrinter, 
			[MarshalAs(UnmanagedType.I4)] Int32 level, 
			ref FormInfo form 
			);

		[DllImport("Winspool.Drv", EntryPoint="DeleteForm", SetLastError=true, CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall), SuppressUnmanagedCodeSecurityAttribute]
		internal static extern bool DeleteForm(
			IntPtr phPrinter, 
			[MarshalAs(UnmanagedType.LPTStr)] String pName 
			);

		[DllImport("Kernel32.dll", EntryPoint="GetLastError", SetLastError=false, ExactSpelling=true, CallingConvention=CallingConvention.StdCall), SuppressUnmanagedCodeSecurityAttribute]
		internal static extern Int32 GetLastError();

		[DllImport("Gdi32.dll", EntryPoint="CreateDC", SetLastError=true, CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall), SuppressUnmanagedCodeSecurityAttribute]
		internal static extern IntPtr CreateDC(
			[MarshalAs(UnmanagedType.LPTStr)] String pDrive, 
			[MarshalAs(UnmanagedType.LPTStr)] String pName, 
			[MarshalAs(UnmanagedType.LPTStr)] String pOutput, 
			ref DeviceMode pDevMode);

		[DllImport("Gdi32.dll", EntryPoint="ResetDC", SetLastError=true, CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall), SuppressUnmanagedCodeSecurityAttribute]
		internal static extern IntPtr ResetDC(IntPtr hDC, ref DeviceMode pDevMode);

		[DllImport("Gdi32.dll", EntryPoint="DeleteDC", SetLastError=true, CharSet=CharSet.Unicode, CallingConvention=CallingConvention.StdCall), SuppressUnmanagedCodeSecurityAttribute]
		internal static extern bool DeleteDC(IntPtr hDC);
		#endregion

        /// <summary>
        /// Create a new instance of a PaperSize object.
        /// </summary>
        /// <param name="kind">Standard paper size kind.</param>
        /// <param name="name">Name of paper size.</param>
        /// <param name="width">Paper width.</param>
        /// <param name="height">Paper height.</param>
		public DDPaperSize(System.Drawing.Printing.PaperKind kind, string name, int width, int height)
			: base(name, width, height)
		{
			// Kind and RawKind are set together so code reading either the engine's Kind or the
			// base RawKind sees the same paper kind.
			Kind = kind;
			base.RawKind = (int)kind;
		}
		
		/// <summary>
		/// Create a new instance of a PaperSize representing a custom size.
        /// For this overload, we need to register the papersize since we can't pass
        /// custom vals to the constructor.
		/// </summary>
        /// <param name="printerName">The printer this paper size will be for.</param>
        /// <param name="paperName">The name of the paper size.</param>
        /// <param name="width">Width of the paper in inches.</param>
        /// <param name="height">Height of the paper in inches.</param>
		public DDPaperSize(string printerName, string paperName, float width, float height)
			: base(paperName, (int)(width*100+0.5), (int)(height*100+0.5))
		{
			// A paper size from this overload is always Custom, whatever its dimensions.
			Kind = System.Drawing.Printing.PaperKind.Custom;
			base.RawKind = (int)System.Drawing.Printing.PaperKind.Custom;
			// The form is registered with the printer after the base size is set, using the
			// original inch values rather than the rounded hundredths.
			AddCustomPaperSize(printerName, paperName,width, height );
		}

		#region members
        /// <summary>
        /// The paper kind represented by this PaperSize. If this is PaperKind.Custom, 
        /// the size of the paper can be changed by setting the width/height.
        /// </summary>
		public System.Drawing.Printing.PaperKind Kind { get; private set; }

		#endregion

		#region win structures

		/// <summary>
		/// These structures are passed to native spooler and GDI calls, so field order and types
		/// must match the native layout exactly; do not reorder or insert fields.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
		internal struct PrinterDefaults
		{
			[MarshalAs(UnmanagedType.LPTStr)]
			public String pDatatype;
			public IntPtr pDevMode;
			[MarshalAs(UnmanagedType.I4)]
			public Int32 DesiredAccess;
		}

		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
		internal struct SizeL
		{
			public Int32 width;
			public Int32 height;
		} 

		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
		internal struct PrintableRect
		{
			public Int32 left;
			public Int32 top;
			public Int32 right;
			public Int32 bottom;
		} 

		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
		internal struct FormInfo
		{
			/// <summary>
			/// Kept as a four-byte integer to match the native flags field.
			/// </summary>
			[MarshalAs(UnmanagedType.I4)]
			public Int32 Flags;
			[MarshalAs(UnmanagedType.LPTStr)]
			public String pName; 
			/// <summary>
			/// Form size and printable area are native long values; the units are those expected by
			/// the form API, not the hundredths of an inch used by the base class.
			/// </summary>
			public SizeL Size;
			public PrintableRect ImageableArea;
		} 

        /// <summary>
        /// Win32 DEVMODE structure.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        internal struct DeviceMode
        {
            /// <summary>
            /// Fixed 32-character buffers; names longer than that are truncated when marshaled.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string dmDeviceName;
            [MarshalAs(UnmanagedType.U2)]
            public short dmSpecVersion;
            [MarshalAs(UnmanagedType.U2)]
            public short dmDriverVersion;
            [MarshalAs(UnmanagedType.U2)]
            public short dmSize;
            [MarshalAs(UnmanagedType.U2)]
            public short dmDriverExtra;
            [MarshalAs(UnmanagedType.U4)]
            public int dmFields;
            [MarshalAs(UnmanagedType.I2)]
            public short dmOrientation;
            [MarshalAs(UnmanagedType.I2)]
            public short dmPaperSize;
            [MarshalAs(UnmanagedType.I2)]
            public short dmPaperLength;
            [MarshalAs(UnmanagedType.I2)]
            public short dmPaperWidth;
            [MarshalAs(UnmanagedType.I2)]
            public short dmScale;
            [MarshalAs(UnmanagedType.I2)]
            public short dmCopies;
            [MarshalAs(UnmanagedType.I2)]
            public short dmDefaultSource;
            [MarshalAs(UnmanagedType.I2)]
            public short dmPrintQuality;
            [MarshalAs(UnmanagedType.I2)]
            public short dmColor;
            [MarshalAs(UnmanagedType.I2)]
            public short dmDuplex;
            [MarshalAs(UnmanagedType.I2)]
            public short dmYResolution;
            [MarshalAs(UnmanagedType.I2)]
            public short dmTTOption;
            [MarshalAs(UnmanagedType.I2)]
            public short dmCollate;
            /// <summary>
            /// Also a fixed 32-character buffer, so the form name is limited to 32 characters
            /// including the terminator.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string dmFormName;
            [MarshalAs(UnmanagedType.U2)]
            public short dmLogPixels;
            [MarshalAs(UnmanagedType.U4)]
            public int dmBitsPerPel;
            [MarshalAs(UnmanagedType.U4)]
            public int dmPelsWidth;
            [MarshalAs(UnmanagedType.U4)]
            public int dmPelsHeight;
            [MarshalAs(UnmanagedType.U4)]
            public int dmNup;
            [MarshalAs(UnmanagedType.U4)]
            public int dmDisplayFrequency;
            [MarshalAs(UnmanagedType.U4)]
            public int dmICMMethod;
            [MarshalAs(UnmanagedType.U4)]
            public int dmICMIntent;
            [MarshalAs(UnmanagedType.U4)]
            public int dmMediaType;
            [MarshalAs(UnmanagedType.U4)]
            public int dmDitherType;
            [MarshalAs(UnmanagedType.U4)]
            public int dmReserved1;
            [MarshalAs(UnmanagedType.U4)]
            public int dmReserved2;
        }
        #endregion
    }
}
