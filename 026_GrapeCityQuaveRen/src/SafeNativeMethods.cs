using System;
using System.Runtime.InteropServices;

namespace GrapeCity.QuaveRen
{
	/// <summary>
	/// OLE declarations that UnsafeNativeMethods.OleLoadPicture returns: the picture object of an
	/// OLE picture stream (Windows only), read by Picture for pictures of older layouts; and the
	/// printer declarations of SystemPrinter.
	/// </summary>
	internal static class SafeNativeMethods
	{
		/// <summary>The first members of the OLE IPicture interface, in their table order.</summary>
		[ComImport, Guid("7BF80980-BF32-101A-8BBB-00AA00300CAB"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface IPicture
		{
			IntPtr GetHandle();
			IntPtr GetHPal();
			short GetPictureType();
		}

		// Printer and print-job declarations that SystemPrinter calls (winspool, gdi32 and kernel32,
		// Unicode entry points).

		/// <summary>The DEVMODE record, a class so that an edit made through a delegate is kept.</summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public class DEVMODE
		{
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public string dmDeviceName;
			public short dmSpecVersion;
			public short dmDriverVersion;
			public short dmSize;
			public short dmDriverExtra;
			public int dmFields;
			public short dmOrientation;
			public short dmPaperSize;
			public short dmPaperLength;
			public short dmPaperWidth;
			public short dmScale;
			public short dmCopies;
			public short dmDefaultSource;
			public short dmPrintQuality;
			public short dmColor;
			public short dmDuplex;
			public short dmYResolution;
			public short dmTTOption;
			public short dmCollate;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public string dmFormName;
			public short dmLogPixels;
			public int dmBitsPerPel;
			public int dmPelsWidth;
			public int dmPelsHeight;
			public int dmDisplayFlags;
			public int dmDisplayFrequency;
			public int dmICMMethod;
			public int dmICMIntent;
			public int dmMediaType;
			public int dmDitherType;
			public int dmReserved1;
			public int dmReserved2;
			public int dmPanningWidth;
			public int dmPanningHeight;
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct PRINTER_INFO_2
		{
			public string pServerName;
			public string pPrinterName;
			public string pShareName;
			public string pPortName;
			public string pDriverName;
			public string pComment;
			public string pLocation;
			public IntPtr pDevMode;
			public string pSepFile;
			public string pPrintProcessor;
			public string pDatatype;
			public string pParameters;
			public IntPtr pSecurityDescriptor;
			public int Attributes;
			public int Priority;
			public int DefaultPriority;
			public int StartTime;
			public int UntilTime;
			public int Status;
			public int cJobs;
			public int AveragePPM;
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct PORT_INFO_1
		{
			public string pName;
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public class DOCINFO
		{
			public int cbSize = Marshal.SizeOf(typeof(DOCINFO));
			public string lpszDocName;
			public string lpszOutput;
			public string lpszDatatype;
			public int fwType;
		}

		[StructLayout(LayoutKind.Sequential)]
		public class PRINTER_DEFAULTS
		{
			public IntPtr pDatatype;
			public IntPtr pDevMode;
			public int DesiredAccess;
		}

		[DllImport("winspool.drv", EntryPoint = "EnumPortsW", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern bool EnumPorts(string pName, int level, IntPtr pPorts, int cbBuf, out int pcbNeeded, out int pcReturned);

		[DllImport("winspool.drv", EntryPoint = "OpenPrinterW", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern bool OpenPrinter(string pPrinterName, out IntPtr phPrinter, PRINTER_DEFAULTS pDefault);

		[DllImport("winspool.drv", SetLastError = true)]
		public static extern bool ClosePrinter(HandleRef hPrinter);

		[DllImport("winspool.drv", EntryPoint = "GetPrinterW", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern int GetPrinter(HandleRef hPrinter, int level, HandleRef pPrinter, int cbBuf, out int pcbNeeded);

		[DllImport("winspool.drv", EntryPoint = "SetPrinterW", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern int SetPrinter(HandleRef hPrinter, int level, HandleRef pPrinter, int command);

		[DllImport("gdi32.dll", EntryPoint = "StartDocW", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern int StartDoc(HandleRef hDC, DOCINFO lpDocInfo);

		[DllImport("gdi32.dll", SetLastError = true)]
		public static extern int EndDoc(HandleRef hDC);

		[DllImport("gdi32.dll", SetLastError = true)]
		public static extern int AbortDoc(HandleRef hDC);

		[DllImport("gdi32.dll", SetLastError = true)]
		public static extern int StartPage(HandleRef hDC);

		[DllImport("gdi32.dll", SetLastError = true)]
		public static extern int EndPage(HandleRef hDC);

		[DllImport("gdi32.dll", SetLastError = true)]
		public static extern bool DeleteDC(HandleRef hDC);

		[DllImport("gdi32.dll", SetLastError = true)]
		public static extern int Escape(HandleRef hDC, int nEscape, int cbInput, IntPtr lpvInData, IntPtr lpvOutData);

		[DllImport("kernel32.dll", SetLastError = true)]
		public static extern IntPtr GlobalLock(IntPtr hMem);

		[DllImport("kernel32.dll", SetLastError = true)]
		public static extern bool GlobalUnlock(IntPtr hMem);

		[DllImport("kernel32.dll", SetLastError = true)]
		public static extern IntPtr GlobalFree(IntPtr hMem);

		/// <summary>The error code that the last of these calls left.</summary>
		public static int GetLastError()
		{
			return Marshal.GetLastWin32Error();
		}
	}
}
