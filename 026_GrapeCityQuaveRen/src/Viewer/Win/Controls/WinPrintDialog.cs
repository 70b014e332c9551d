using System;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using System.Text;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
	/// <summary>
	/// The Windows print dialog (comdlg32 PrintDlg), its PRINTDLG data, the printer properties
	/// dialog (winspool) and the window calls the custom print dialog's hook makes (user32).
	/// </summary>
	internal static class WinPrintDialog
	{
		/// <summary>
		/// The hook procedure the print dialog calls with each of its messages.
		/// </summary>
		public delegate IntPtr PrintHookProc(IntPtr hdlg, int msg, IntPtr wparam, IntPtr lparam);

		public enum ShowWindowCommands
		{
			Hide = 0,
			Normal = 1,
			Show = 5,
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct RECT
		{
			public int left;
			public int top;
			public int right;
			public int bottom;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct POINT
		{
			public int x;
			public int y;
		}

		/// <summary>
		/// The fields of the PRINTDLG structure the dialog reads and writes.
		/// </summary>
		public interface IPrintDlgSettings
		{
			IntPtr Owner { get; set; }
			IntPtr DevMode { get; set; }
			IntPtr DevNames { get; set; }
			int Flags { get; set; }
			short FromPage { get; set; }
			short ToPage { get; set; }
			short MinPage { get; set; }
			short MaxPage { get; set; }
			short Copies { get; set; }
			PrintHookProc PrintHook { get; set; }
		}

		public static readonly HandleRef NullHandleRef = new HandleRef(null, IntPtr.Zero);

		private const int DM_OUT_BUFFER = 2;
		private const int DM_IN_PROMPT = 4;
		private const int DM_IN_BUFFER = 8;
		private const int IDOK = 1;

		/// <summary>
		/// Creates the PRINTDLG data in the layout of this process (packed on 32-bit Windows).
		/// </summary>
		public static IPrintDlgSettings CreatePrintDlgSettings()
		{
			return IntPtr.Size == 4 ? (IPrintDlgSettings)new PrintDlg32() : new PrintDlg64();
		}

		/// <summary>
		/// Shows the print dialog; true when the user chose Print.
		/// </summary>
		public static bool PrintDlg(IPrintDlgSettings settings)
		{
			var dlg32 = settings as PrintDlg32;
			return dlg32 != null ? PrintDlg32Native(dlg32) : PrintDlg64Native((PrintDlg64)settings);
		}

		/// <summary>
		/// Shows the driver's properties dialog for the settings' printer over the print dialog and
		/// takes the chosen device mode into the settings and their default page settings.
		/// </summary>
		public static void OpenPrinterPropertiesDialog(IntPtr hdlg, PrinterSettings settings, IntPtr printDlg)
		{
			IntPtr printer;
			if (!OpenPrinter(settings.PrinterName, out printer, IntPtr.Zero))
				return;
			var devMode = settings.GetHdevmode(settings.DefaultPageSettings);
			try
			{
				var devModeIn = GlobalLock(devMode);
				var size = DocumentProperties(hdlg, printer, settings.PrinterName, IntPtr.Zero, IntPtr.Zero, 0);
				if (size <= 0)
					return;
				var devModeOut = Marshal.AllocHGlobal(size);
				try
				{
					if (DocumentProperties(hdlg, printer, settings.PrinterName, devModeOut, devModeIn, DM_IN_BUFFER | DM_IN_PROMPT | DM_OUT_BUFFER) != IDOK)
						return;
					var result = GlobalAlloc(0x42 /* GHND */, (UIntPtr)size);
					CopyMemory(GlobalLock(result), devModeOut, (UIntPtr)size);
					GlobalUnlock(result);
					settings.SetHdevmode(result);
					settings.DefaultPageSettings.SetHdevmode(result);
					GlobalFree(result);
				}
				finally
				{
					Marshal.FreeHGlobal(devModeOut);
				}
			}
			finally
			{
				GlobalUnlock(devMode);
				GlobalFree(devMode);
				ClosePrinter(printer);
			}
		}

		public static int HiWord(uint value)
		{
			return (int)((value >> 16) & 0xFFFF);
		}

		public static uint GetDlgItemInt(IntPtr hdlg, int id, bool translated, bool signed)
		{
			// The dialog's own check of the text is not asked for: no result flag is passed.
			return GetDlgItemIntNative(hdlg, id, IntPtr.Zero, signed);
		}

		[DllImport("comdlg32.dll", EntryPoint = "PrintDlgW", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern bool PrintDlg32Native([In, Out] PrintDlg32 lppd);

		[DllImport("comdlg32.dll", EntryPoint = "PrintDlgW", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern bool PrintDlg64Native([In, Out] PrintDlg64 lppd);

		[DllImport("winspool.drv", EntryPoint = "OpenPrinterW", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern bool OpenPrinter(string printerName, out IntPtr printer, IntPtr defaults);

		[DllImport("winspool.drv", SetLastError = true)]
		private static extern bool ClosePrinter(IntPtr printer);

		[DllImport("winspool.drv", EntryPoint = "DocumentPropertiesW", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern int DocumentProperties(IntPtr hwnd, IntPtr printer, string deviceName, IntPtr devModeOutput, IntPtr devModeInput, int mode);

		[DllImport("kernel32.dll", SetLastError = true)]
		private static extern IntPtr GlobalLock(IntPtr mem);

		[DllImport("kernel32.dll", SetLastError = true)]
		private static extern bool GlobalUnlock(IntPtr mem);

		[DllImport("kernel32.dll", SetLastError = true)]
		private static extern IntPtr GlobalAlloc(int flags, UIntPtr bytes);

		[DllImport("kernel32.dll", SetLastError = true)]
		private static extern IntPtr GlobalFree(IntPtr mem);

		[DllImport("kernel32.dll", EntryPoint = "RtlMoveMemory")]
		private static extern void CopyMemory(IntPtr destination, IntPtr source, UIntPtr length);

		[DllImport("user32.dll")]
		public static extern IntPtr GetDlgItem(IntPtr hdlg, int id);

		[DllImport("user32.dll", EntryPoint = "GetDlgItemInt")]
		private static extern uint GetDlgItemIntNative(IntPtr hdlg, int id, IntPtr translated, bool signed);

		[DllImport("user32.dll")]
		public static extern bool SetDlgItemInt(IntPtr hdlg, int id, uint value, bool signed);

		[DllImport("user32.dll")]
		public static extern uint IsDlgButtonChecked(IntPtr hdlg, int id);

		[DllImport("user32.dll")]
		public static extern bool CheckDlgButton(IntPtr hdlg, int id, uint check);

		[DllImport("user32.dll")]
		public static extern bool ShowWindow(IntPtr hwnd, ShowWindowCommands command);

		[DllImport("user32.dll", SetLastError = true)]
		public static extern IntPtr SetParent(IntPtr child, IntPtr newParent);

		[DllImport("user32.dll")]
		public static extern bool GetWindowRect(IntPtr hwnd, ref RECT rect);

		[DllImport("user32.dll")]
		public static extern bool ScreenToClient(IntPtr hwnd, ref POINT point);

		[DllImport("user32.dll", CharSet = CharSet.Unicode)]
		public static extern int GetWindowText(IntPtr hwnd, StringBuilder text, int maxCount);

		[DllImport("user32.dll", CharSet = CharSet.Unicode)]
		public static extern int GetWindowTextLength(IntPtr hwnd);

		[DllImport("user32.dll")]
		public static extern IntPtr SetFocus(HandleRef hwnd);

		[DllImport("user32.dll", CharSet = CharSet.Unicode)]
		public static extern bool PostMessage(HandleRef hwnd, int msg, int wparam, int lparam);

		[DllImport("user32.dll")]
		public static extern bool SetWindowPos(HandleRef hwnd, HandleRef insertAfter, int x, int y, int cx, int cy, int flags);

		/// <summary>
		/// PRINTDLGW as 32-bit Windows lays it out (byte-packed).
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
		private sealed class PrintDlg32 : IPrintDlgSettings
		{
			public int lStructSize = Marshal.SizeOf(typeof(PrintDlg32));
			public IntPtr hwndOwner;
			public IntPtr hDevMode;
			public IntPtr hDevNames;
			public IntPtr hDC;
			public int flags;
			public short nFromPage;
			public short nToPage;
			public short nMinPage;
			public short nMaxPage;
			public short nCopies;
			public IntPtr hInstance;
			public IntPtr lCustData;
			public PrintHookProc lpfnPrintHook;
			public IntPtr lpfnSetupHook;
			public string lpPrintTemplateName;
			public string lpSetupTemplateName;
			public IntPtr hPrintTemplate;
			public IntPtr hSetupTemplate;

			public IntPtr Owner { get { return hwndOwner; } set { hwndOwner = value; } }
			public IntPtr DevMode { get { return hDevMode; } set { hDevMode = value; } }
			public IntPtr DevNames { get { return hDevNames; } set { hDevNames = value; } }
			public int Flags { get { return flags; } set { flags = value; } }
			public short FromPage { get { return nFromPage; } set { nFromPage = value; } }
			public short ToPage { get { return nToPage; } set { nToPage = value; } }
			public short MinPage { get { return nMinPage; } set { nMinPage = value; } }
			public short MaxPage { get { return nMaxPage; } set { nMaxPage = value; } }
			public short Copies { get { return nCopies; } set { nCopies = value; } }
			public PrintHookProc PrintHook { get { return lpfnPrintHook; } set { lpfnPrintHook = value; } }
		}

		/// <summary>
		/// PRINTDLGW as 64-bit Windows lays it out (naturally aligned).
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		private sealed class PrintDlg64 : IPrintDlgSettings
		{
			public int lStructSize = Marshal.SizeOf(typeof(PrintDlg64));
			public IntPtr hwndOwner;
			public IntPtr hDevMode;
			public IntPtr hDevNames;
			public IntPtr hDC;
			public int flags;
			public short nFromPage;
			public short nToPage;
			public short nMinPage;
			public short nMaxPage;
			public short nCopies;
			public IntPtr hInstance;
			public IntPtr lCustData;
			public PrintHookProc lpfnPrintHook;
			public IntPtr lpfnSetupHook;
			public string lpPrintTemplateName;
			public string lpSetupTemplateName;
			public IntPtr hPrintTemplate;
			public IntPtr hSetupTemplate;

			public IntPtr Owner { get { return hwndOwner; } set { hwndOwner = value; } }
			public IntPtr DevMode { get { return hDevMode; } set { hDevMode = value; } }
			public IntPtr DevNames { get { return hDevNames; } set { hDevNames = value; } }
			public int Flags { get { return flags; } set { flags = value; } }
			public short FromPage { get { return nFromPage; } set { nFromPage = value; } }
			public short ToPage { get { return nToPage; } set { nToPage = value; } }
			public short MinPage { get { return nMinPage; } set { nMinPage = value; } }
			public short MaxPage { get { return nMaxPage; } set { nMaxPage = value; } }
			public short Copies { get { return nCopies; } set { nCopies = value; } }
			public PrintHookProc PrintHook { get { return lpfnPrintHook; } set { lpfnPrintHook = value; } }
		}
	}
}
