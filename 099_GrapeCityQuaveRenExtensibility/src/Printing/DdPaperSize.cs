/*
 * A PaperSize whose Kind is stored rather than derived, and which can register a custom paper size
 * with a printer. The inch-based constructor passes hundredths of an inch to the base and then
 * calls AddCustomPaperSize. On Windows NT platforms that method opens the printer through
 * winspool, replaces any form of the same name with a full-page user-defined form sized in
 * thousandths of a millimetre, and closes the printer. On other platforms it creates a device
 * context for the printer, resets it with a user paper size and deletes it. The structs below are
 * sequential layouts passed to those native calls.
 */
using System;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using System.Text;

namespace GrapeCity.QuaveRen.Extensibility.Printing
{
	public class DDPaperSize : PaperSize
	{
		#region structure declaration

		/// <summary>
		/// Sequential layout handed to CreateDC and ResetDC; the two strings are inlined as fixed
		/// 32-character buffers, so the field order and sizes decide where every later field lands.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		internal struct structDevMode
		{
			// printer driver name
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string dmDeviceName;
			[MarshalAs(UnmanagedType.U2)] public short dmSpecVersion;
			[MarshalAs(UnmanagedType.U2)] public short dmDriverVersion;
			// size of this structure
			[MarshalAs(UnmanagedType.U2)] public short dmSize;
			// size of additional Printer Driver's info
			[MarshalAs(UnmanagedType.U2)] public short dmDriverExtra;
			// valid fields in this structure
			[MarshalAs(UnmanagedType.U4)] public int dmFields;
			// Portrait or Landscape
			[MarshalAs(UnmanagedType.I2)] public short dmOrientation;
			[MarshalAs(UnmanagedType.I2)] public short dmPaperSize;
			[MarshalAs(UnmanagedType.I2)] public short dmPaperLength;
			[MarshalAs(UnmanagedType.I2)] public short dmPaperWidth;
			[MarshalAs(UnmanagedType.I2)] public short dmScale;
			// count of copies
			[MarshalAs(UnmanagedType.I2)] public short dmCopies;
			// paperbin (tray)
			[MarshalAs(UnmanagedType.I2)] public short dmDefaultSource;
			// Draft or Quality; printer driver specific
			[MarshalAs(UnmanagedType.I2)] public short dmPrintQuality;
			// Color or Monochrome printing?
			[MarshalAs(UnmanagedType.I2)] public short dmColor;
			// single or Duplex (double); printer driver specific
			[MarshalAs(UnmanagedType.I2)] public short dmDuplex;
			// dpi (dot per inch) Resolution for Y axe
			[MarshalAs(UnmanagedType.I2)] public short dmYResolution;
			// how True-Type fonts are printed
			[MarshalAs(UnmanagedType.I2)] public short dmTTOption;
			// Whether use the CopyCount command of printer while printing multiple copies?
			[MarshalAs(UnmanagedType.I2)] public short dmCollate;
			// Form name
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string dmFormName;
			[MarshalAs(UnmanagedType.U2)] public short dmLogPixels;
			[MarshalAs(UnmanagedType.U4)] public int dmBitsPerPel;
			[MarshalAs(UnmanagedType.U4)] public int dmPelsWidth;
			[MarshalAs(UnmanagedType.U4)] public int dmPelsHeight;
			[MarshalAs(UnmanagedType.U4)] public int dmNup;
			[MarshalAs(UnmanagedType.U4)] public int dmDisplayFrequency;
			[MarshalAs(UnmanagedType.U4)] public int dmICMMethod;
			[MarshalAs(UnmanagedType.U4)] public int dmICMIntent;
			[MarshalAs(UnmanagedType.U4)] public int dmMediaType;
			[MarshalAs(UnmanagedType.U4)] public int dmDitherType;
			// Reserved for R the future
			[MarshalAs(UnmanagedType.U4)] public int dmReserved1;
			// Reserved for R the future
			[MarshalAs(UnmanagedType.U4)] public int dmReserved2;
		}

		/// <summary>
		/// Used as the form's imageable area; AddCustomPaperSize sets it to the whole sheet.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		internal struct structRect
		{
			// coordinates of the upper-left corner of the rectangle
			public int left;
			public int top;
			// coordinates of the lower-right corner of the rectangle
			public int right;
			public int bottom;
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		internal struct structSize
		{
			// the paper's width, in thousandths of a millimeter
			public int width;
			// the paper's height, in thousandths of a millimeter
			public int height;
		}

		/// <summary>
		/// Form description passed to AddForm with level 1; Size and ImageableArea are embedded by
		/// value, not by pointer.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		internal struct structFormInfo1
		{
			[MarshalAs(UnmanagedType.I4)] public int Flags;
			[MarshalAs(UnmanagedType.LPTStr)] public string pName;
			// the width and height of the form, in thousandths of millimeters
			public structSize Size;
			// the left margin, top margin, right margin, and bottom margin of the printable area of the form, in thousandths of millimeters
			public structRect ImageableArea;
		}

		/// <summary>
		/// Passed to OpenPrinter; AddCustomPaperSize leaves the data type and device mode empty and
		/// sets only the access mask.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		internal struct structPrinterDefaults
		{
			[MarshalAs(UnmanagedType.LPTStr)] public string pDatatype;
			public IntPtr pDevMode;
			[MarshalAs(UnmanagedType.I4)] public int DesiredAccess;
		}

		#endregion

		#region WIN API

		/// <summary>
		/// Returns false when the printer cannot be opened; a true result gives a handle that must
		/// be released with ClosePrinter.
		/// </summary>
		[DllImport("winspool.Drv", EntryPoint = "OpenPrinter", SetLastError = true, CharSet = CharSet.Unicode,
			ExactSpelling = false, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		internal static extern bool OpenPrinter([MarshalAs(UnmanagedType.LPTStr)] string printerName, out IntPtr phPrinter, ref structPrinterDefaults pd);

		[DllImport("winspool.Drv", EntryPoint = "ClosePrinter", SetLastError = true, CharSet = CharSet.Unicode,
			ExactSpelling = false, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		internal static extern bool ClosePrinter(IntPtr phPrinter);

		[DllImport("Winspool.Drv", EntryPoint = "AddForm", SetLastError = true, CharSet = CharSet.Unicode,
			ExactSpelling = false, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		internal static extern bool AddForm(IntPtr phPrinter, [MarshalAs(UnmanagedType.I4)] int level, ref structFormInfo1 form);

		/// <summary>
		/// Called before AddForm so that an existing form of the same name does not make AddForm
		/// fail; its own result is not checked.
		/// </summary>
		[DllImport("Winspool.Drv", EntryPoint = "DeleteForm", SetLastError = true, CharSet = CharSet.Unicode,
			ExactSpelling = false, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		internal static extern bool DeleteForm(IntPtr phPrinter, [MarshalAs(UnmanagedType.LPTStr)] string pName);

		/// <summary>
		/// Read right after a failed call to put its error number into the exception message.
		/// </summary>
		[DllImport("Kernel32.dll", EntryPoint = "GetLastError", SetLastError = false, ExactSpelling = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		internal static extern int GetLastError();

		/// <summary>
		/// Called with a zeroed device mode to get a device context for the named printer; a zero
		/// handle means failure, and the reset step is then skipped.
		/// </summary>
		[DllImport("Gdi32.dll", EntryPoint = "CreateDC", SetLastError = true, CharSet = CharSet.Unicode,
			ExactSpelling = false, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		internal static extern IntPtr CreateDC([MarshalAs(UnmanagedType.LPTStr)] string pDrive, [MarshalAs(UnmanagedType.LPTStr)] string pName,
			[MarshalAs(UnmanagedType.LPTStr)] string pOutput, ref structDevMode pDevMode);

		[DllImport("Gdi32.dll", EntryPoint = "ResetDC", SetLastError = true, CharSet = CharSet.Unicode,
			ExactSpelling = false, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		internal static extern IntPtr ResetDC(IntPtr hDC, ref structDevMode pDevMode);

		[DllImport("Gdi32.dll", EntryPoint = "DeleteDC", SetLastError = true, CharSet = CharSet.Unicode,
			ExactSpelling = false, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
		internal static extern bool DeleteDC(IntPtr hDC);

		#endregion

		/// <summary>
		/// Takes the size already in the base class's units and stores the given kind; nothing is
		/// sent to a printer.
		/// </summary>
		public DDPaperSize(PaperKind kind, string name, int width, int height) : base(name, width, height)
		{
			Kind = kind;
		}

		/// <summary>
		/// Width and height are in inches; the base receives hundredths of an inch rounded to
		/// nearest, so 2.125 gives 212.5 plus 0.5, which truncates to 213. Because
		/// AddCustomPaperSize runs inside the constructor, its exceptions make construction fail.
		/// </summary>
		public DDPaperSize(string printerName, string paperName, float width, float height) : base(paperName, (int)(width * 100 + 0.5f), (int)(height * 100 + 0.5f))
		{
			Kind = PaperKind.Custom;
			AddCustomPaperSize(printerName, paperName, width, height);
		}

		/// <summary>
		/// Hides PaperSize.Kind, so code holding this object as a plain PaperSize reads the base
		/// value instead of the stored one.
		/// </summary>
		public new PaperKind Kind { get; private set; }

		#region methods

		/// <summary>
		/// Failures to open the printer or to add the form are raised as ApplicationException; the
		/// non-NT branch reports nothing when the device context cannot be made.
		/// </summary>
		internal void AddCustomPaperSize(string printerName, string paperName, float width, float height)
		{
			try
			{
				// Demands permission to call unmanaged code before any native call; a
				// SecurityException is passed on to the caller.
				var perm = new SecurityPermission(SecurityPermissionFlag.UnmanagedCode);
				perm.Demand();
				// Only NT platforms use the form API; every other platform ID takes the
				// device-context path.
				if (PlatformID.Win32NT == Environment.OSVersion.Platform)
				{
					var pd = new structPrinterDefaults();
					pd.pDatatype = null;
					pd.pDevMode = IntPtr.Zero;
					pd.DesiredAccess = 10 + 2;
					if (OpenPrinter(printerName, out var hPrinter, ref pd))
					{
						try
						{
							try
							{
								DeleteForm(hPrinter, paperName);
								var formInfo = new structFormInfo1();
								formInfo.Flags = 0x00; //USER_DEFINED
								formInfo.pName = paperName;
								// Inches times 2.54 gives centimetres, and times 10000 gives
								// thousandths of a millimetre; 8.5 inches becomes about 215900,
								// with any fraction truncated.
								formInfo.Size.width = (int)(width * 2.54 * 10000); // width is in inches
								formInfo.Size.height = (int)(height * 2.54 * 10000); // height is in inches
								// The imageable area spans the whole sheet, so the form has no
								// unprintable margins.
								formInfo.ImageableArea.left = 0;
								formInfo.ImageableArea.right = formInfo.Size.width;
								formInfo.ImageableArea.top = 0;
								formInfo.ImageableArea.bottom = formInfo.Size.height;
								// A failed AddForm throws ApplicationException, which the
								// Win32Exception handler below does not catch, so it leaves the
								// method after the finally block closes the printer.
								if (!AddForm(hPrinter, 1, ref formInfo))
								{
									var strBuilder = new StringBuilder();
									strBuilder.AppendFormat(@"Failed to add the custom paper size to the printer {0}, " + "System error number: {1}", paperName, GetLastError());
									throw new ApplicationException(strBuilder.ToString());
								}
							}
							catch (Win32Exception) { }
						}
						finally
						{
							// Runs on both success and failure once OpenPrinter has succeeded, so
							// the handle is released before any exception leaves.
							ClosePrinter(hPrinter);
						}
					}
					else
					{
						var strBuilder = new StringBuilder();
						strBuilder.AppendFormat(@"Failed to open the {0} printer" + ", System error number: {1}", printerName, GetLastError());
						throw new ApplicationException(strBuilder.ToString());
					}
				}
				else
				{
					var newDevMode = new structDevMode();
					var hDc = CreateDC(null, printerName, null, ref newDevMode);
					if (hDc != IntPtr.Zero)
					{
						// The mask tells the driver which of the device mode fields below carry
						// values; all other fields stay zero.
						newDevMode.dmFields = 0x2 | //structDevMode.dmPaperSize
							0x4 | //structDevMode.dmPaperLength
							0x8; //structDevMode.dmPaperWidth
						newDevMode.dmPaperSize = 256; //DMPAPER_USER
						newDevMode.dmPaperWidth = (short)(width * 2.54 * 10000); // width is in inches
						newDevMode.dmPaperLength = (short)(height * 2.54 * 10000); // height is in inches
						// The device context is deleted right after ResetDC, whatever ResetDC
						// returns.
						ResetDC(hDc, ref newDevMode);
						DeleteDC(hDc);
					}
				}
			}
			catch (SecurityException sEx)
			{
				throw sEx;
			}
		}

		#endregion
	}
}
