using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen
{
	/// <summary>
	/// Windows printing.
	/// </summary>
	/// <remarks>
	/// <para>
	/// This .NET class permits using GDI printing and various
	/// GDI printer features that are unavailable
	/// in the .NET Framework printing class library.
	/// </para>
	/// </remarks>
	public sealed class SystemPrinter
	{
	/// <summary>
	/// Get or set the printer settings.
	/// </summary>
		private PrinterSettings _printerSettings;
		/// <summary>
		/// Graphics class to dimension text.
		/// </summary>
		private Graphics _graphics;
		/// <summary>
		/// Printer device context.
		/// </summary>
		private IntPtr _hdc;
		/// <summary>
		/// Get or set the target print output file name.
		/// </summary>
		private string _fileName;


	/// <summary>
	/// Get or set the printer settings.
	/// </summary>
		public PrinterSettings PrinterSettings
		{
			// The settings are created on first use and kept, so the dialogs and setters below all
			// change this one instance.
			get
			{
				if (_printerSettings == null)
					_printerSettings= new PrinterSettings();
				return _printerSettings;
			}
		}


	/// <summary>
	/// Get or set whether copies should be collated.  
	/// </summary>
		public bool Collate
		{
			get { return PrinterSettings.Collate; }
			set { PrinterSettings.Collate= value; }
		}


	/// <summary>
	/// Get or set whether this is a color printer.  
	/// </summary>
		public bool Color
		{
			get { return PrinterSettings.DefaultPageSettings.Color; }
			set { PrinterSettings.DefaultPageSettings.Color= value; }
		}


	/// <summary>
	/// Get or set the printer copy count.  
	/// </summary>
		public short Copies
		{
			get { return PrinterSettings.Copies; }
			set { PrinterSettings.Copies= value; }
		}


	/// <summary>
	/// Get the printer graphics x dpi.  
	/// </summary>
		public int DpiX
		{
			get { return PrinterSettings.DefaultPageSettings.PrinterResolution.X; }
		}


	/// <summary>
	/// Get the printer graphics y dpi.  
	/// </summary>
		public int DpiY
		{
			get { return PrinterSettings.DefaultPageSettings.PrinterResolution.Y; }
		}


	/// <summary>
	/// Get whether this printer can duplex.  
	/// </summary>
		public bool CanDuplex
		{
			get { return PrinterSettings.CanDuplex; }
		}


	/// <summary>
	/// Get or set how this printer should duplex.  
	/// </summary>
		public Duplex Duplex
		{
			get { return PrinterSettings.Duplex; }
			set { PrinterSettings.Duplex= value; }
		}


	/// <summary>
	/// Printer graphics to void system printer module dimensioning text.  
	/// </summary>
		public Graphics Graphics
		{
			get
			{
				if (_graphics == null)
					throw new Exception("Graphics not initialized, only valid after StartJob is called.");
				return _graphics;
			}
		}


	/// <summary>
	/// Get or set portrait/landscape status.  
	/// </summary>
		public bool Landscape
		{
			get { return PrinterSettings.DefaultPageSettings.Landscape; }
			set {
				// The orientation goes into DefaultPageSettings, so a device context created later
				// uses it, and into the DEVMODE and a live device context when one exists.
				PrinterSettings.DefaultPageSettings.Landscape = value;
				SetDevmode(devmode => {
						devmode.dmOrientation= (short)(value ? SafeNativeMethods.DMORIENT_LANDSCAPE : SafeNativeMethods.DMORIENT_PORTRAIT);
						devmode.dmFields|= SafeNativeMethods.DM_ORIENTATION;
					});
			}
		}


	/// <summary>
	/// Collection of available paper sizes.  
	/// </summary>
		public PrinterSettings.PaperSizeCollection PaperSizes
		{
			get { return PrinterSettings.PaperSizes; }
		}


	/// <summary>
	/// Get or set current paper size.  
	/// </summary>
		public PaperSize PaperSize
		{
			get { return PrinterSettings.DefaultPageSettings.PaperSize; }
			set { 	PrinterSettings.DefaultPageSettings.PaperSize= value; }
		}


	/// <summary>
	/// Collection of available paper sources.  
	/// </summary>
		public PrinterSettings.PaperSourceCollection PaperSources
		{
			get { return PrinterSettings.PaperSources; }
		}


	/// <summary>
	/// Get or set the current paper source.  Not all printers permit this action!
	/// </summary>
		public PaperSource PaperSource
		{
			get { return PrinterSettings.DefaultPageSettings.PaperSource; }
			// The source is set in both places: in PageSettings for the managed side, and in
			// DEVMODE dmDefaultSource so the driver sees it.
			set {
				PrinterSettings.DefaultPageSettings.PaperSource= value;
				SetDevmode(devmode => {
						devmode.dmDefaultSource= (short)value.RawKind;
						devmode.dmFields|= SafeNativeMethods.DM_DEFAULTSOURCE;
					});
			}
		}


	/// <summary>
	/// Paper width.  
	/// </summary>
		public float PaperWidth
		{
			// Bounds are in hundredths of an inch, so this gives inches. For example, a Bounds
			// width of 850 gives 8.5.
			get { return PrinterSettings.DefaultPageSettings.Bounds.Width / 100f; }
			set { throw new NotSupportedException(); }
		}


	/// <summary>
	/// Paper height.  
	/// </summary>
		public float PaperHeight
		{
			get { return PrinterSettings.DefaultPageSettings.Bounds.Height / 100f; }
			set { throw new NotSupportedException(); }
		}


	/// <summary>
	/// Printer non-printable area offset x, whether its scaled well.  
	/// </summary>
		public long PhysicalOffsetX
		{
			// This needs a live device context, so it throws before StartJob or after EndJob.
			get { return GetDeviceCaps((int)DeviceCapability.PHYSICALOFFSETX); }
		}


	/// <summary>
	/// Printer non-printable area offset y, whether its scaled well.  
	/// </summary>
		public long PhysicalOffsetY
		{
			get { return GetDeviceCaps((int)DeviceCapability.PHYSICALOFFSETY); }
		}


		/// <summary>
		/// The Graphics is disposed before ResetDC and recreated after it, so that it matches the
		/// new device mode. The sequence is lock, read, mutate, write back, reset, then unlock and
		/// free the copy returned by GetHdevmode.
		/// </summary>
		private void SetDevmode(Action<SafeNativeMethods.DEVMODE> update)
		{
			if (_hdc != IntPtr.Zero && _graphics != null)
				_graphics.Dispose();

			IntPtr hDevmode = PrinterSettings.GetHdevmode();
			if (hDevmode == IntPtr.Zero)
				throw new Exception("Could not get the devmode");
			try
			{
				IntPtr ptr= SafeNativeMethods.GlobalLock(hDevmode);
				SafeNativeMethods.DEVMODE devmode= (SafeNativeMethods.DEVMODE)Marshal.PtrToStructure(ptr, typeof(SafeNativeMethods.DEVMODE));
				update(devmode);
				// DEVMODE is a struct passed to the callback by value. The callback's changes
				// therefore land only if it writes through the copy it receives.
				Marshal.StructureToPtr(devmode, ptr, true);
				if (_hdc != IntPtr.Zero)
					UnsafeNativeMethods.ResetDC(_hdc, ptr);
			}
			finally
			{
				SafeNativeMethods.GlobalUnlock(hDevmode);
				SafeNativeMethods.GlobalFree(hDevmode);
			}
			// With no device context open, the change lives only in the freed DEVMODE copy.
			if (_hdc != IntPtr.Zero)
				_graphics= Graphics.FromHdc(_hdc);
		}


		private long GetDeviceCaps(int capability)
		{
			if (_hdc == IntPtr.Zero)
				throw new Exception("Graphics not initialized");
			return UnsafeNativeMethods.GetDeviceCaps(new HandleRef(null, _hdc), capability);
		}


	/// <summary>
	/// Collection of installed printer names.  
	/// </summary>
		public PrinterSettings.StringCollection PrinterNames
		{
			get { return PrinterSettings.InstalledPrinters; }
		}


	/// <summary>
	/// Get or set the selected printer name.  
	/// </summary>
		public string PrinterName
		{
			get {	return PrinterSettings.PrinterName; }
			set { PrinterSettings.PrinterName= value; }
		}


	/// <summary>
	/// Get or set the target print output file name.  
	/// </summary>
		public string FileName
		{
			get { return _fileName; }
			set { _fileName= value; }
		}


	/// <summary>
	/// Collection of available printer resolutions.  
	/// </summary>
		public PrinterSettings.PrinterResolutionCollection PrinterResolutions
		{
			get { return PrinterSettings.PrinterResolutions; }
		}


	/// <summary>
	/// Get or set current printer resolution.  
	/// </summary>
		public PrinterResolution PrinterResolution
		{
			get { return PrinterSettings.DefaultPageSettings.PrinterResolution; }
			set { PrinterSettings.DefaultPageSettings.PrinterResolution= value; }
		}


	/// <summary>
	/// Get or set the end of print page range marker.
	/// </summary>
		public int ToPage
		{
			get { return PrinterSettings.ToPage; }
			set { PrinterSettings.ToPage= value; }
		}


	/// <summary>
	/// Get or set the start of print page range marker.
	/// </summary>
		public int FromPage
		{
			get { return PrinterSettings.FromPage; }
			set { PrinterSettings.FromPage= value; }
		}


	/// <summary>
	/// Get or set the page maximum for the print page range.
	/// </summary>
		public int MaxPage
		{
			get { return PrinterSettings.MaximumPage; }
			set { PrinterSettings.MaximumPage= value; }
		}


	/// <summary>
	/// Get or set the selected printer port name.  
	/// </summary>
		public string Port
		{
			get {
				// Each access opens and closes its own printer handle, so every read is a fresh
				// query to the spooler.
				using (PrinterInternal  printer= new PrinterInternal(PrinterSettings.PrinterName, SafeNativeMethods.PRINTER_ACCESS_USE))
					return printer.PrinterInfo.Port;
			}
			// Changing the port needs full printer access, so this throws a Win32Exception for
			// callers without admin rights on the printer.
			set {
				// PRINTER_ALL_ACCESS
				using (PrinterInternal  printer= new PrinterInternal(PrinterSettings.PrinterName, 0xF000C))
					printer.PrinterInfo.Port= value;
			}
		}


	/// <summary>
	/// Collection of available printer port names.  
	/// </summary>
		public StringCollection Ports
		{
			get {
				StringCollection list= new StringCollection();
				int bytesNeeded;
				int itemCount;
				// The first call with a zero buffer is expected to fail and report the size
				// needed. If it succeeds, there are no ports and the list is returned empty.
				if (!SafeNativeMethods.EnumPorts(null, 1, IntPtr.Zero, 0, out bytesNeeded, out itemCount))
				{
					IntPtr ptr= Marshal.AllocHGlobal(bytesNeeded);
					if (SafeNativeMethods.EnumPorts(null, 1, ptr, bytesNeeded, out bytesNeeded, out itemCount))
					{
						int itemSize= Marshal.SizeOf(typeof(SafeNativeMethods.PORT_INFO_1));
						long current= ptr.ToInt64();
						// PORT_INFO_1 records are contiguous in the buffer, so each one is read by
						// advancing the address by the struct size. The 64-bit arithmetic keeps
						// this correct in both 32-bit and 64-bit processes.
						for (int n= 0; n < itemCount; n++)
						{
							SafeNativeMethods.PORT_INFO_1 port= (SafeNativeMethods.PORT_INFO_1)Marshal.PtrToStructure(new IntPtr(current), typeof(SafeNativeMethods.PORT_INFO_1));
							list.Add(port.pName);
							current+= itemSize;
						}
					}
					Marshal.FreeHGlobal(ptr);
				}
				return list;
			}
		}


	/// <summary>
	/// Initializes new instance of the <see cref="SystemPrinter"/> class.  
	/// </summary>
		public SystemPrinter()
		{
		}


	/// <summary>
	/// Create a printer device context and Graphics object.  
	/// </summary>
	/// <param name="printJob">Print job (file) name.</param>
		public void StartJob(string printJob)
		{
			// An invalid printer name is caught here, before any device context is created.
			if (!PrinterSettings.IsValid)
				throw new InvalidPrinterException(PrinterSettings);

			CreateHdc();

			SafeNativeMethods.DOCINFO docInformation= new SafeNativeMethods.DOCINFO();
			// An explicit FileName takes priority. Otherwise a printer bound to the FILE: port
			// gets FILE: as output, so the spooler asks where to save.
			if (!String.IsNullOrEmpty(FileName))
				docInformation.lpszOutput= FileName;
			else if (Port == "FILE:")
				docInformation.lpszOutput= "FILE:";
			docInformation.lpszDocName= printJob;
			// StartDoc returns a job id greater than zero on success, so zero or a negative value
			// is a failure.
			if (SafeNativeMethods.StartDoc(new HandleRef(null, Hdc), docInformation) <= 0)
				throw new Win32Exception();
		}


	/// <summary>
	/// Create a printer device context and Graphics object.  
	/// </summary>
		internal void CreateHdc() {
			// The device context is created from the current settings' DEVMODE, so settings
			// changed after this point need SetDevmode to take effect.
			IntPtr hDevmode= PrinterSettings.GetHdevmode();
			IntPtr ptrDevmode= SafeNativeMethods.GlobalLock(hDevmode);
			this._hdc= UnsafeNativeMethods.CreateDC(null, PrinterSettings.PrinterName, null, new HandleRef(null, ptrDevmode));
			SafeNativeMethods.GlobalUnlock(hDevmode);
			_graphics= Graphics.FromHdc(_hdc);
		}


	/// <summary>
	/// Terminate a printer print job.  
	/// </summary>
		public void AbortJob()
		{
			SafeNativeMethods.AbortDoc(new HandleRef(null, Hdc));
			ReleaseDc();
		}


	/// <summary>
	/// End a printer print job.  
	/// </summary>
		public void EndJob()
		{
			SafeNativeMethods.EndDoc(new HandleRef(null, Hdc));
			ReleaseDc();
			// AbortJob does not dispose the Graphics, only EndJob does, so after an abort it stays
			// non-null.
			_graphics.Dispose();
			_graphics= null;
		}


		private void ReleaseDc()
		{
			// The handle is zeroed after deletion, so later calls fail through Hdc instead of
			// using a dead context.
			SafeNativeMethods.DeleteDC(new HandleRef(null, Hdc));
			_hdc= IntPtr.Zero;
		}


	/// <summary>
	/// Start a printer page.
	/// </summary>
		public void StartPage() {
			SafeNativeMethods.StartPage(new HandleRef(null, Hdc));
		}


		private IntPtr Hdc
		{
			get {
				if (_hdc == IntPtr.Zero)
					throw new Exception("Null device context, you must call StartJob first");
				return _hdc;
			}
		}


	/// <summary>
	/// End a printer page.
	/// </summary>
		public void EndPage() {
			SafeNativeMethods.EndPage(new HandleRef(null, Hdc));
		}


	/// <summary>
	/// Send print job data to the printer port, so that the printer can act on it.
	/// </summary>
		public void Escape(string code) {
			// The buffer size is the text length plus a 2-byte length prefix plus one. For
			// example, "ABC" gives 3 + 2 + 1 = 6; the prefix holds the text length, 3.
			byte[] data= System.Text.Encoding.Default.GetBytes(code);
			int nBytes= data.Length + Marshal.SizeOf(typeof(short)) + 1;
			IntPtr ptr= Marshal.AllocHGlobal(nBytes);

			Marshal.WriteInt16(ptr, (short)data.Length);
			Marshal.Copy(data, 0, new IntPtr(ptr.ToInt64() + Marshal.SizeOf(typeof(short))), data.Length);
			SafeNativeMethods.Escape(new HandleRef(null, Hdc), 19, nBytes - 1, ptr, IntPtr.Zero);  

			Marshal.FreeHGlobal(ptr);
		}


	/// <summary>
	/// Show the print page setup dialog box.
	/// </summary>
		public void SetupDialog()
			// NOTE: user can change selection, which affects _printerSettings.
		{
			using (PageSetupDialog dialog= new PageSetupDialog())
			{
				// The dialog edits DefaultPageSettings in place, so choices apply even though the
				// result of ShowDialog is ignored.
				dialog.PageSettings= PrinterSettings.DefaultPageSettings;
				dialog.ShowDialog();
			}
		}


	/// <summary>
	/// Show the print dialog box.
	/// </summary>
	/// <returns>Whether the print operation was initiated.</returns>
		public DialogResult PrintDialog()
			// NOTE: user can change selection, which affects _printerSettings.
		{
			using (PrintDialog dialog= new PrintDialog())
				{
				dialog.UseEXDialog= true;
				// Assigning the shared settings means the user's printer, copies and page range
				// are written back into this object.
				dialog.PrinterSettings= PrinterSettings;
				if (!dialog.PrinterSettings.IsValid)
					throw new Exception("Invalid printer settings");
				dialog.AllowPrintToFile= true;
				dialog.AllowSelection= true;
				dialog.AllowSomePages= true;
				dialog.ShowNetwork= true;

				return dialog.ShowDialog();
			}
		}


		class PrinterInternal : IDisposable
		{
			private readonly IntPtr _handle;
			private PrinterInfo _printerInfo;

			public PrinterInternal(string printerName, int desiredAccess)
			{
				SafeNativeMethods.PRINTER_DEFAULTS defaults= new SafeNativeMethods.PRINTER_DEFAULTS();
				defaults.DesiredAccess= desiredAccess;
				// The handle opened here is owned by this object and closed in Dispose.
				if (!SafeNativeMethods.OpenPrinter(printerName, out _handle, defaults))
					throw new Win32Exception(SafeNativeMethods.GetLastError(), "Failed to open printer, you do not have the proper permissions");
			}


			public PrinterInfo PrinterInfo
			{
				get {
					if (_printerInfo == null)
						_printerInfo= new PrinterInfo(_handle);
					return _printerInfo;
				}
			}


			public void Dispose()
			{
				SafeNativeMethods.ClosePrinter(new HandleRef(null, _handle));
				if (_printerInfo != null)
					_printerInfo.Dispose();
			}
		}


		class PrinterInfo : IDisposable
		{
			private readonly IntPtr _handle;
			private SafeNativeMethods.PRINTER_INFO_2 _printerInfo;
			private readonly IntPtr _data;

			public PrinterInfo(IntPtr handle)
			{
				_handle= handle;
				int bytesNeeded;
				// This first call only measures. The second call fills a buffer of that size.
				SafeNativeMethods.GetPrinter(new HandleRef(null, _handle), 2, NativeMethods.NullHandleRef, 0, out bytesNeeded);
				_data= Marshal.AllocHGlobal(bytesNeeded);

				if (SafeNativeMethods.GetPrinter(new HandleRef(null, _handle), 2, new HandleRef(null, _data), bytesNeeded, out bytesNeeded) == 0)
					throw new Win32Exception(SafeNativeMethods.GetLastError());

				// The string fields in PRINTER_INFO_2 point into _data, so _data must stay
				// allocated while this object is in use.
				_printerInfo= (SafeNativeMethods.PRINTER_INFO_2) Marshal.PtrToStructure(_data, typeof(SafeNativeMethods.PRINTER_INFO_2));
			}


			public string Port
			{
				get { return _printerInfo.pPortName; }
				set
				{
					// The old port is restored in the cached struct if SetPrinter fails, so Port
					// keeps matching the spooler.
					string oldValue= Port;
					_printerInfo.pPortName= value;
					Marshal.StructureToPtr(_printerInfo, _data, false);
					var result = SafeNativeMethods.SetPrinter(new HandleRef(null, _handle), 2, new HandleRef(null, _data), 0);
					var error = SafeNativeMethods.GetLastError();
					// StructureToPtr allocated new strings for the buffer; they are freed here.
					Marshal.DestroyStructure(_data, typeof(SafeNativeMethods.PRINTER_INFO_2));
					if (result == 0)
					{
						_printerInfo.pPortName= oldValue;
						throw new Win32Exception(error);
					}
				}
			}


			public void Dispose()
			{
				Marshal.FreeHGlobal(_data);
			}
		}
	}
}
