/*
 * Drives a Windows printer directly through a GDI device context, with its settings held in a .NET
 * PrinterSettings object. Most properties pass straight through to PrinterSettings or its
 * DefaultPageSettings. Landscape and PaperSource also patch the native devmode and reset any live
 * device context. A print job must follow the order StartJob, then StartPage and EndPage around
 * each page drawn through Graphics, then EndJob or AbortJob. The nested PrinterInternal and
 * PrinterInfo classes open the printer through the spooler to read or change its port.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel; // Win32Exception
using System.Drawing; // Graphics
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using HandleRef = System.Runtime.InteropServices.HandleRef;

namespace GrapeCity.QuaveRen
{
	/// <summary>
	/// SystemPrinter wraps the Win32 printing API to give more control over print jobs:
	/// device context, pages, printer settings, ports and raw printer escapes.
	/// </summary>
	public sealed class SystemPrinter
	{
		/// <summary>
		/// Created on first use by the PrinterSettings property; every settings-backed property
		/// reads and writes through it.
		/// </summary>
		private PrinterSettings _printerSettings;
		private Graphics _graphics;
		/// <summary>
		/// Non-zero only between CreateHdc and ReleaseDc; Hdc, GetDeviceCaps and SetDevmode test it
		/// to decide whether a job is live.
		/// </summary>
		private IntPtr _hdc = IntPtr.Zero;
		/// <summary>
		/// When set, StartJob sends output to this name instead of the printer port.
		/// </summary>
		private string _fileName;

		public SystemPrinter()
		{
		}

		public PrinterSettings PrinterSettings
		{
			get
			{
				if (_printerSettings == null)
					_printerSettings = new PrinterSettings();
				return _printerSettings;
			}
		}

		public bool Collate
		{
			get { return PrinterSettings.Collate; }
			set
			{
				PrinterSettings.Collate = value;
			}
		}

		public bool Color
		{
			get { return PrinterSettings.DefaultPageSettings.Color; }
			set
			{
				PrinterSettings.DefaultPageSettings.Color = value;
			}
		}

		public short Copies
		{
			get { return PrinterSettings.Copies; }
			set
			{
				PrinterSettings.Copies = value;
			}
		}

		public int DpiX
		{
			get { return PrinterSettings.DefaultPageSettings.PrinterResolution.X; }
		}

		public int DpiY
		{
			get { return PrinterSettings.DefaultPageSettings.PrinterResolution.Y; }
		}

		public bool CanDuplex
		{
			get { return PrinterSettings.CanDuplex; }
		}

		public Duplex Duplex
		{
			get { return PrinterSettings.Duplex; }
			set
			{
				PrinterSettings.Duplex = value;
			}
		}

		/// <summary>
		/// Throws until CreateHdc has run and again once EndJob sets the field back to null.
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

		public bool Landscape
		{
			get { return PrinterSettings.DefaultPageSettings.Landscape; }
			set
			{
				// Orientation goes into DefaultPageSettings, so a DC created later uses it, and
				// into the devmode and the live DC.
				PrinterSettings.DefaultPageSettings.Landscape = value;
				// SetDevmode applies the orientation to the native devmode and resets the device
				// context if a job is running.
				SetDevmode(delegate (SafeNativeMethods.DEVMODE devmode)
				{
					devmode.dmOrientation = (short) (value ? SafeNativeMethods.DMORIENT_LANDSCAPE : SafeNativeMethods.DMORIENT_PORTRAIT);
					devmode.dmFields |= SafeNativeMethods.DM_ORIENTATION;
				});
			}
		}

		public PrinterSettings.PaperSizeCollection PaperSizes
		{
			get { return PrinterSettings.PaperSizes; }
		}

		public PaperSize PaperSize
		{
			get { return PrinterSettings.DefaultPageSettings.PaperSize; }
			set
			{
				PrinterSettings.DefaultPageSettings.PaperSize = value;
			}
		}

		public PrinterSettings.PaperSourceCollection PaperSources
		{
			get { return PrinterSettings.PaperSources; }
		}

		public PaperSource PaperSource
		{
			get { return PrinterSettings.DefaultPageSettings.PaperSource; }
			set
			{
				PrinterSettings.DefaultPageSettings.PaperSource = value;
				SetDevmode(delegate (SafeNativeMethods.DEVMODE devmode)
				{
					// The paper source's RawKind is narrowed to short to fit the devmode field.
					devmode.dmDefaultSource = (short) value.RawKind;
					devmode.dmFields |= SafeNativeMethods.DM_DEFAULTSOURCE;
				});
			}
		}

		/// <summary>
		/// Page bounds are in hundredths of an inch, so a width of 850 gives 8.5 inches; setting
		/// the size this way throws.
		/// </summary>
		public float PaperWidth
		{
			get { return PrinterSettings.DefaultPageSettings.Bounds.Width/100f; }
			set { throw new NotSupportedException(); }
		}

		public float PaperHeight
		{
			get { return PrinterSettings.DefaultPageSettings.Bounds.Height/100f; }
			set { throw new NotSupportedException(); }
		}

		/// <summary>
		/// Reads a device capability, so it throws unless a device context exists.
		/// </summary>
		public long PhysicalOffsetX
		{
			get { return GetDeviceCaps(SafeNativeMethods.PHYSICALOFFSETX); }
		}

		public long PhysicalOffsetY
		{
			get { return GetDeviceCaps(SafeNativeMethods.PHYSICALOFFSETY); }
		}

		/// <summary>
		/// Gets a devmode copy from PrinterSettings, locks it, marshals it to a managed DEVMODE and
		/// passes it to update. The result is written back and applied with ResetDC if a DC exists.
		/// The global block is then unlocked and freed, and Graphics is rebuilt on the reset DC.
		/// </summary>
		private void SetDevmode(Action<SafeNativeMethods.DEVMODE> update)
		{
			if (_hdc != IntPtr.Zero && _graphics != null)
				_graphics.Dispose(); // release the graphics as we are going to delete the dc

			//Safely copy the devmode
			var hdevmode = PrinterSettings.GetHdevmode();
			if (hdevmode == IntPtr.Zero)
				throw new Exception("Could not get the devmode");

			try
			{
				var ptrDevMode = SafeNativeMethods.GlobalLock(hdevmode);
				var devmode = (SafeNativeMethods.DEVMODE) Marshal.PtrToStructure(ptrDevMode, typeof(SafeNativeMethods.DEVMODE));
				update(devmode);

				Marshal.StructureToPtr(devmode, ptrDevMode, true);
				if (_hdc != IntPtr.Zero)
					UnsafeNativeMethods.ResetDC(_hdc, ptrDevMode);
			}
			finally
			{
				SafeNativeMethods.GlobalUnlock(hdevmode);
				SafeNativeMethods.GlobalFree(hdevmode);
			}

			if (_hdc != IntPtr.Zero)
				_graphics = Graphics.FromHdc(_hdc);
		}

		/// <summary>
		/// Returns the raw GetDeviceCaps value for the live DC; there is no DC before StartJob.
		/// </summary>
		private long GetDeviceCaps(int capability)
		{
			if (_hdc == IntPtr.Zero)
				throw new Exception("Graphics not initialized");
			return UnsafeNativeMethods.GetDeviceCaps(new HandleRef(null, _hdc), capability);
		}

		public PrinterSettings.StringCollection PrinterNames
		{
			get { return PrinterSettings.InstalledPrinters; }
		}

		public string PrinterName
		{
			get { return PrinterSettings.PrinterName; }
			set
			{
				// only valid before StartJob is called
				PrinterSettings.PrinterName = value;
			}
		}

		public string FileName
		{
			get { return _fileName; }
			set
			{
				// only valid before StartJob is called
				_fileName = value;
			}
		}

		public PrinterSettings.PrinterResolutionCollection PrinterResolutions
		{
			get { return PrinterSettings.PrinterResolutions; }
		}

		public PrinterResolution PrinterResolution
		{
			get { return PrinterSettings.DefaultPageSettings.PrinterResolution; }
			set
			{
				PrinterSettings.DefaultPageSettings.PrinterResolution = value;
			}
		}

		public int ToPage
		{
			get { return PrinterSettings.ToPage; }
			set
			{
				PrinterSettings.ToPage = value;
			}
		}

		public int FromPage
		{
			get { return PrinterSettings.FromPage; }
			set
			{
				PrinterSettings.FromPage = value;
			}
		}

		public int MaxPage
		{
			get { return PrinterSettings.MaximumPage; }
			set
			{
				PrinterSettings.MaximumPage = value;
			}
		}

		public string Port
		{
			get
			{
				// Opens the current printer for use only, to read its port from the level 2
				// printer information.
				using (var printer = new PrinterInternal(PrinterSettings.PrinterName, SafeNativeMethods.PRINTER_ACCESS_USE))
				{
					return printer.PrinterInfo.Port;
				}
			}
			set
			{
				// Opens the printer with the given access value and writes the new port through
				// SetPrinter; if the printer cannot be opened, Win32Exception is thrown.
				using (var printer = new PrinterInternal(PrinterSettings.PrinterName, 983052))
				{
					printer.PrinterInfo.Port = value;
				}
			}
		}

		public StringCollection Ports
		{
			get
			{
				var coll = new StringCollection();
				int bytesNeeded, count;
				// The first call passes no buffer only to learn the size needed; if it succeeds,
				// the list stays empty.
				var retVal = SafeNativeMethods.EnumPorts(null, 1, IntPtr.Zero, 0, out bytesNeeded, out count);

				if (!retVal)
				{
					var ptr = Marshal.AllocHGlobal(bytesNeeded);
					if (SafeNativeMethods.EnumPorts(null, 1, ptr, bytesNeeded, out bytesNeeded, out count))
					{
						var baseAddress = ptr.ToInt64();
						// Entries sit back to back in the buffer, so the address advances by one
						// PORT_INFO_1 size each time: entries at offsets 0, s and 2s for three
						// ports.
						for (var i = 0; i < count; i++)
						{
							var info = (SafeNativeMethods.PORT_INFO_1) Marshal.PtrToStructure(new IntPtr(baseAddress), typeof(SafeNativeMethods.PORT_INFO_1));
							coll.Add(info.pName);
							baseAddress += Marshal.SizeOf(typeof(SafeNativeMethods.PORT_INFO_1));
						}
					}
					Marshal.FreeHGlobal(ptr);
				}
				return coll;
			}
		}

		/// <summary>
		/// Throws InvalidPrinterException for invalid settings and Win32Exception if StartDoc
		/// returns zero or less. Output goes to FileName if set, else to "FILE:" if that is the
		/// printer's port, else to the printer itself.
		/// </summary>
		public void StartJob(string printJob)
		{
			if (!PrinterSettings.IsValid)
			{
				throw new InvalidPrinterException(PrinterSettings);
			}

			CreateHdc();

			var di = new SafeNativeMethods.DOCINFO();
			if (!string.IsNullOrEmpty(FileName))
			{
				di.lpszOutput = FileName;
			}
			else if (Port == "FILE:")
			{
				//Port property queries spooler so only do this if needed.
				di.lpszOutput = "FILE:";
			}
			di.lpszDocName = printJob;

			var result = SafeNativeMethods.StartDoc(new HandleRef(null, Hdc), di);
			if (result <= 0)
			{
				throw new Win32Exception();
			}
		}

		/// <summary>
		/// Builds the device context from a copy of the current devmode, so orientation, source and
		/// other settings made beforehand take effect; _hdc is replaced without deleting any
		/// earlier DC.
		/// </summary>
		internal void CreateHdc()
		{
			//safely copy the devmode
			var hdevmode = PrinterSettings.GetHdevmode();
			var ptrDevMode = SafeNativeMethods.GlobalLock(hdevmode);

			_hdc = UnsafeNativeMethods.CreateDC(null, PrinterSettings.PrinterName, null, new HandleRef(null, ptrDevMode));
			SafeNativeMethods.GlobalUnlock(hdevmode);
			_graphics = Graphics.FromHdc(_hdc);
		}

		/// <summary>
		/// Cancels the document and deletes the device context; throws if no job was started.
		/// </summary>
		public void AbortJob()
		{
			SafeNativeMethods.AbortDoc(new HandleRef(null, Hdc));
			ReleaseDc();
		}

		/// <summary>
		/// Ends the document, deletes the DC and disposes Graphics; the Graphics property throws
		/// again until the next StartJob.
		/// </summary>
		public void EndJob()
		{
			SafeNativeMethods.EndDoc(new HandleRef(null, Hdc));
			ReleaseDc();
			_graphics.Dispose();
			_graphics = null;
		}

		private void ReleaseDc()
		{
			SafeNativeMethods.DeleteDC(new HandleRef(null, Hdc));
			_hdc = IntPtr.Zero;
		}

		public void StartPage()
		{
			SafeNativeMethods.StartPage(new HandleRef(null, Hdc));
		}

		/// <summary>
		/// Every job call goes through this guard, so calling them before StartJob or after EndJob
		/// throws.
		/// </summary>
		private IntPtr Hdc
		{
			get
			{
				if (_hdc == IntPtr.Zero)
					throw new Exception("Null device context, you must call StartJob first");
				return _hdc;
			}
		}

		public void EndPage()
		{
			SafeNativeMethods.EndPage(new HandleRef(null, Hdc));
		}

		/// <summary>
		/// The PASSTHROUGH buffer is a 2-byte length, the ASCII bytes and a zero byte. For "AB":
		/// bufferSize is 2 + 2 + 1 = 5, the prefix holds 2, the bytes sit at offsets 2 and 3, the
		/// zero at 4, and 4 is passed as the count. Characters outside ASCII become '?', one byte
		/// each, so the lengths still agree.
		/// </summary>
		public void Escape(string code)
		{
			//Total the size = Size of short (2bytes) + Size of string + null terminator
			var bufferSize = code.Length + Marshal.SizeOf(typeof(short)) + 1;

			//Copy the code into a block of unmanaged memory
			var unmanagedMemory = Marshal.AllocHGlobal(bufferSize);
			// The length prefix stored in the buffer counts only the data bytes. The count passed
			// to Escape covers the prefix and the data and leaves out the terminator.
			Marshal.WriteInt16(unmanagedMemory, (short) code.Length);
			var codeBytes = Encoding.ASCII.GetBytes(code);
			Marshal.Copy(codeBytes, 0, IntPtr.Add(unmanagedMemory, Marshal.SizeOf(typeof(short))), codeBytes.Length);
			Marshal.WriteByte(unmanagedMemory, Marshal.SizeOf(typeof(short)) + codeBytes.Length, 0);
			SafeNativeMethods.Escape(new HandleRef(null, Hdc), SafeNativeMethods.PASSTHROUGH, ((bufferSize - 1)), unmanagedMemory, IntPtr.Zero);

			//Release the block of memory
			Marshal.FreeHGlobal(unmanagedMemory);
		}

		/// <summary>
		/// The dialog edits DefaultPageSettings in place; its result is not returned.
		/// </summary>
		public void SetupDialog()
		{
			using (var dialog = new PageSetupDialog())
			{
				dialog.PageSettings = PrinterSettings.DefaultPageSettings;
				dialog.ShowDialog();
			}
		}

		/// <summary>
		/// The dialog shares the PrinterSettings object, so the user's choices land in it directly;
		/// the caller gets the dialog result.
		/// </summary>
		public DialogResult PrintDialog()
		{
			using (var dialog = new PrintDialog())
			{
				dialog.UseEXDialog = true;
				dialog.PrinterSettings = PrinterSettings;

				// You have to make sure your printer settings are valid otherwise nothing works
				if (!dialog.PrinterSettings.IsValid)
				{
					throw new Exception("Invalid printer settings");
				}

				// Set the reasonable defaults
				dialog.AllowPrintToFile = true;
				dialog.AllowSelection = true;
				dialog.AllowSomePages = true;
				dialog.ShowNetwork = true;

				return dialog.ShowDialog();
			}
		}

		#region Nested type: PrinterInfo

		/// <summary>
		/// Holds an open spooler handle for one printer; PrinterInfo is fetched on first use, and
		/// Dispose closes the handle and frees any fetched info buffer.
		/// </summary>
		private class PrinterInternal : IDisposable
		{
			private readonly IntPtr _handle;
			private PrinterInfo _printerInfo;

			public PrinterInternal(string printerName, int desiredAccess)
			{
				var pd = new SafeNativeMethods.PRINTER_DEFAULTS();
				pd.DesiredAccess = desiredAccess;

				var result = SafeNativeMethods.OpenPrinter(printerName, out _handle, pd);

				if (!result)
				{
					throw new Win32Exception(SafeNativeMethods.GetLastError(), "Failed to open printer, you do not have the proper permissions");
				}
			}

			public PrinterInfo PrinterInfo
			{
				get
				{
					if (_printerInfo == null)
					{
						_printerInfo = new PrinterInfo(_handle);
					}
					return _printerInfo;
				}
			}

			#region IDisposable Members

			public void Dispose()
			{
				SafeNativeMethods.ClosePrinter(new HandleRef(null, _handle));
				if (_printerInfo != null)
				{
					_printerInfo.Dispose();
				}
			}

			#endregion
		}

		/// <summary>
		/// Keeps the unmanaged level 2 buffer alive so the Port setter can send it back through
		/// SetPrinter; Dispose frees it.
		/// </summary>
		private class PrinterInfo : IDisposable
		{
			private readonly IntPtr _handle;
			private SafeNativeMethods.PRINTER_INFO_2 _printerInfo;
			private readonly IntPtr _data;

			public PrinterInfo(IntPtr handle)
			{
				_handle = handle;

				int cbNeeded;
				// A first call with no buffer only reports the size needed; the second fills the
				// allocated buffer and throws on failure.
				SafeNativeMethods.GetPrinter(new HandleRef(null, _handle), 2, NativeMethods.NullHandleRef, 0, out cbNeeded);
				_data = Marshal.AllocHGlobal(cbNeeded);
				var result = SafeNativeMethods.GetPrinter(new HandleRef(null, _handle), 2, new HandleRef(null, _data), cbNeeded, out cbNeeded);
				if (result == 0)
				{
					throw new Win32Exception(SafeNativeMethods.GetLastError());
				}
				_printerInfo = (SafeNativeMethods.PRINTER_INFO_2) Marshal.PtrToStructure(_data, typeof(SafeNativeMethods.PRINTER_INFO_2));
			}

			public string Port
			{
				get { return _printerInfo.pPortName; }
				set
				{
					var orig = Port;
					_printerInfo.pPortName = value;
					// The managed struct, carrying the new port name, is copied over the same
					// buffer GetPrinter filled before it is sent back.
					Marshal.StructureToPtr(_printerInfo, _data, false);
					var result = SafeNativeMethods.SetPrinter(new HandleRef(null, _handle), 2, new HandleRef(null, _data), 0);
					// The error code is read at once, before DestroyStructure can change it.
					var error = SafeNativeMethods.GetLastError();
					// StructureToPtr allocated new strings for the buffer; they are freed here.
					Marshal.DestroyStructure(_data, typeof(SafeNativeMethods.PRINTER_INFO_2));
					if (result == 0)
					{
						// On failure only the managed copy is restored and the spooler error is
						// thrown.
						_printerInfo.pPortName = orig; //Restore to original value.
						throw new Win32Exception(error);
					}
				}
			}

			#region IDisposable Members

			public void Dispose()
			{
				Marshal.FreeHGlobal(_data);
			}

			#endregion
		}

		#endregion
	}
}
