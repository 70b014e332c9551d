/*
 * Wraps a Windows printer for direct GDI printing. A PrinterSettings object, created on first use,
 * holds every choice made through the properties and dialogs, and StartJob turns it into a device
 * context plus a Graphics to draw on. A job runs StartJob, then StartPage, drawing and EndPage for
 * each page, and finishes with EndJob or AbortJob, both of which delete the device context.
 * Orientation and paper source changes are also pushed into an open device context by rewriting
 * its DEVMODE. Port queries and changes go through the spooler API, with nested helper classes
 * owning the printer handle and the PRINTER_INFO_2 buffer.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Win.Internal;
using static GrapeCity.QuaveRen.Win.Internal.NativeMethods;

namespace GrapeCity.QuaveRen
{
    public sealed class SystemPrinter
    {
        #region Private fields

        private const int DMORIENT_PORTRAIT = 1;
        private const int DMORIENT_LANDSCAPE = 2;
        /// <summary>
        /// Bits for DEVMODE.dmFields that tell the driver which members carry valid values.
        /// </summary>
        private const int DM_ORIENTATION = 0x1;
        private const int DM_DEFAULTSOURCE = 0x200;
        private const int PHYSICALOFFSETX = 112;
        private const int PHYSICALOFFSETY = 113;
        private const int PASSTHROUGH = 19;
        private const int PRINTER_ACCESS_USE = 0x8;
        private const int PRINTER_ALL_ACCESS = 0xF000C;

        private PrinterSettings _printerSettings;
        private Graphics _graphics;
        /// <summary>
        /// Zero whenever no job is open. SetDevmode, GetDeviceCaps and Hdc all check it.
        /// </summary>
        private IntPtr _hdc = IntPtr.Zero;
        /// <summary>
        /// When set, StartJob sends output here instead of to the printer's port.
        /// </summary>
        private string _fileName;

        #endregion

        #region Construction

        public SystemPrinter()
        {
        }

        #endregion

        #region PrinterInfo collection wrapper

        /// <summary>
        /// Opens a spooler handle for a printer with the requested access and owns it until
        /// Dispose. The PRINTER_INFO_2 wrapper is created only on first access. The constructor
        /// throws Win32Exception if the printer cannot be opened with that access.
        /// </summary>
        private class EnsurePrinterInfo : IDisposable
        {
            private readonly IntPtr _handle;
            private PrinterInfo _printerInfo;

            public EnsurePrinterInfo(string printerName, int desiredAccess)
            {
                var description = new PrinterDefaults();

                description.DesiredAccess = desiredAccess;

                if (!NativeMethods.OpenPrinter(printerName, out _handle, description))
                    throw new Win32Exception(NativeMethods.GetLastError(), "Failed to open printer, you do not have the proper permissions");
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

            public void Dispose()
            {
                // The handle and the info buffer both belong to this object, so both are released
                // here.
                NativeMethods.ClosePrinter(new HandleRef(null, _handle));

                if (_printerInfo != null)
                    _printerInfo.Dispose();
            }
        }

        #endregion

        #region PrinterInfo wrapper

        /// <summary>
        /// Reads level-2 printer information into an unmanaged buffer and keeps that buffer for
        /// later SetPrinter calls; Dispose frees it.
        /// </summary>
        private class PrinterInfo : IDisposable
        {
            private readonly IntPtr _handle;
            private PRINTER_INFO_2 _printerInfo;
            private readonly IntPtr _data;

            public PrinterInfo(IntPtr handle)
            {
                _handle = handle;

                int printerInfoSize;

                // The first call passes no buffer and only learns the required byte count. The
                // second call fills a buffer of that size, and a zero return from it throws with
                // the spooler error.
                NativeMethods.GetPrinter(new HandleRef(null, _handle), 2, Interop.NullHandleRef, 0, out printerInfoSize);

                _data = Marshal.AllocHGlobal(printerInfoSize);

                int test = NativeMethods.GetPrinter(new HandleRef(null, _handle), 2, new HandleRef(null, _data), printerInfoSize,
                    out printerInfoSize);

                if (test == 0)
                    throw new Win32Exception(NativeMethods.GetLastError());

                _printerInfo = (PRINTER_INFO_2)Marshal.PtrToStructure(_data, typeof(PRINTER_INFO_2));
            }

            public string Port
            {
                get { return _printerInfo.pPortName; }
                set
                {
                    // Keeps the old name so that a failed SetPrinter restores the cached structure
                    // to what the printer still holds.
                    var oldpport = Port;
                    _printerInfo.pPortName = value;
                    Marshal.StructureToPtr(_printerInfo, _data, false);

                    var result = NativeMethods.SetPrinter(new HandleRef(null, _handle), 2, new HandleRef(null, _data), 0);
                    // Reads the last error right after SetPrinter, before DestroyStructure can
                    // overwrite it.
                    var error = NativeMethods.GetLastError();
                    // StructureToPtr allocated new strings for the buffer; they are freed here.
                    Marshal.DestroyStructure(_data, typeof(PRINTER_INFO_2));
                    if (result == 0)
                    {
                        _printerInfo.pPortName = oldpport;
                        throw new Win32Exception(error);
                    }
                }
            }

            public void Dispose()
            {
                Marshal.FreeHGlobal(_data);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Created on first use. A new PrinterSettings targets the system default printer, and
        /// every property wrapper below reads and writes this one instance.
        /// </summary>
        public PrinterSettings PrinterSettings
        {
            get
            {
                if (_printerSettings == null)
                {
                    _printerSettings = new PrinterSettings();
                }
                return _printerSettings;
            }
        }

        public bool Collate
        {
            get => PrinterSettings.Collate;
            set => PrinterSettings.Collate = value;
        }

        public bool Color
        {
            get => PrinterSettings.DefaultPageSettings.Color;
            set => PrinterSettings.DefaultPageSettings.Color = value;
        }

        public short Copies
        {
            get => PrinterSettings.Copies;
            set => PrinterSettings.Copies = value;
        }

        public int DpiX => PrinterSettings.DefaultPageSettings.PrinterResolution.X;

        public int DpiY => PrinterSettings.DefaultPageSettings.PrinterResolution.Y;

        public bool CanDuplex => PrinterSettings.CanDuplex;

        public Duplex Duplex
        {
            get => PrinterSettings.Duplex;
            set => PrinterSettings.Duplex = value;
        }

        public Graphics Graphics
        {
            get
            {
                if (_graphics == null)
                {
                    // The Graphics is null before StartJob and again after EndJob.
                    throw new Exception("Graphics not initialized, only valid after StartJob is called.");
                }
                return _graphics;
            }
        }

        public bool Landscape
        {
            get => PrinterSettings.DefaultPageSettings.Landscape;
            // Changing orientation goes into DefaultPageSettings, so a device context created later
            // uses it, and through the DEVMODE so an open device context is reset as well; the
            // DM_ORIENTATION flag tells the driver the field is valid.
            set
            {
                PrinterSettings.DefaultPageSettings.Landscape = value;
                SetDevmode(devmode =>
                {
                    devmode.dmOrientation = (short)(value ? DMORIENT_LANDSCAPE : DMORIENT_PORTRAIT);
                    devmode.dmFields |= DM_ORIENTATION;
                });
            }
        }

        public PrinterSettings.PaperSizeCollection PaperSizes => PrinterSettings.PaperSizes;

        public PaperSize PaperSize
        {
            get => PrinterSettings.DefaultPageSettings.PaperSize;
            set => PrinterSettings.DefaultPageSettings.PaperSize = value;
        }

        public PrinterSettings.PaperSourceCollection PaperSources => PrinterSettings.PaperSources;

        public PaperSource PaperSource
        {
            get => PrinterSettings.DefaultPageSettings.PaperSource;
            set
            {
                PrinterSettings.DefaultPageSettings.PaperSource = value;
                SetDevmode(devmode =>
                {
                    // RawKind is the driver's bin number. It goes into dmDefaultSource with its
                    // field flag, so an open job switches trays through ResetDC.
                    devmode.dmDefaultSource = (short)value.RawKind;
                    devmode.dmFields |= DM_DEFAULTSOURCE;
                });
            }
        }

        public float PaperWidth
        {
            // Bounds is in hundredths of an inch, so 850 becomes 8.5. The setter always throws
            // NotSupportedException.
            get => PrinterSettings.DefaultPageSettings.Bounds.Width / 100.0f;
            set => throw new NotSupportedException();
        }

        public float PaperHeight
        {
            get => PrinterSettings.DefaultPageSettings.Bounds.Height / 100.0f;
            set => throw new NotSupportedException();
        }

        /// <summary>
        /// Both offsets are read from the live device context in device units, so StartJob must
        /// come first or an exception is thrown.
        /// </summary>
        public long PhysicalOffsetX => GetDeviceCaps(PHYSICALOFFSETX);
        public long PhysicalOffsetY => GetDeviceCaps(PHYSICALOFFSETY);

        /// <summary>
        /// Applies an edit to the printer's DEVMODE. When a device context is open, its Graphics is
        /// disposed first because ResetDC changes the context underneath it, and a new Graphics is
        /// created at the end. GetHdevmode returns a new global copy, which is why it is unlocked
        /// and freed in the finally block.
        /// </summary>
        private void SetDevmode(Action<DEVMODE> update)
        {
            if (_hdc != IntPtr.Zero && _graphics != null)
            {
                _graphics.Dispose();
            }

            var hdevmode = PrinterSettings.GetHdevmode();
            if (hdevmode == IntPtr.Zero)
                throw new Exception("Could not get the devmode");

            try
            {
                var ptrDevmode = NativeMethods.GlobalLock(hdevmode);
                var devmode = (DEVMODE)Marshal.PtrToStructure(ptrDevmode, typeof(DEVMODE));
                update(devmode);
                // Passing true lets StructureToPtr release the old contents at the target before
                // writing the edited structure.
                Marshal.StructureToPtr(devmode, ptrDevmode, true);

                // With no job open, only the settings change. Otherwise ResetDC applies the new
                // mode to the current context.
                if (_hdc != IntPtr.Zero)
                {
                    NativePrinter.ResetDC(_hdc, ptrDevmode);
                }
            }
            finally
            {
                NativeMethods.GlobalUnlock(hdevmode);
                NativeMethods.GlobalFree(hdevmode);
            }
            if (_hdc != IntPtr.Zero)
            {
                _graphics = Graphics.FromHdc(_hdc);
            }
        }

        private long GetDeviceCaps(int capability)
        {
            if (_hdc == IntPtr.Zero)
                throw new Exception("Graphics not initialized");
            return NativePrinter.GetDeviceCaps(new HandleRef(null, _hdc), capability);
        }

        public PrinterSettings.StringCollection PrinterNames => PrinterSettings.InstalledPrinters;

        public string PrinterName
        {
            get => PrinterSettings.PrinterName;
            set => PrinterSettings.PrinterName = value;
        }

        public string FileName
        {
            get => _fileName;
            set => _fileName = value;
        }

        public PrinterSettings.PrinterResolutionCollection PrinterResolutions => PrinterSettings.PrinterResolutions;

        public PrinterResolution PrinterResolution
        {
            get => PrinterSettings.DefaultPageSettings.PrinterResolution;
            set => PrinterSettings.DefaultPageSettings.PrinterResolution = value;
        }

        public int ToPage
        {
            get => PrinterSettings.ToPage;
            set => PrinterSettings.ToPage = value;
        }

        public int FromPage
        {
            get => PrinterSettings.FromPage;
            set => PrinterSettings.FromPage = value;
        }

        public int MaxPage
        {
            get => PrinterSettings.MaximumPage;
            set => PrinterSettings.MaximumPage = value;
        }

        /// <summary>
        /// Each access opens a short-lived spooler handle. The setter asks for full access because
        /// it rewrites the printer's configuration. Both throw Win32Exception if the printer cannot
        /// be opened.
        /// </summary>
        public string Port
        {
            get
            {
                using (var pinfo = new EnsurePrinterInfo(PrinterSettings.PrinterName, PRINTER_ACCESS_USE))
                {
                    return pinfo.PrinterInfo.Port;
                }
            }
            set
            {
                using (var pinfo = new EnsurePrinterInfo(PrinterSettings.PrinterName, PRINTER_ALL_ACCESS))
                {
                    pinfo.PrinterInfo.Port = value;
                }
            }
        }

        public StringCollection Ports
        {
            get
            {
                StringCollection ports = new StringCollection();
                int bytesReturned, packages;
                // Two-call pattern: the first EnumPorts, given no buffer, fails and reports the
                // size needed. If it succeeds instead, nothing is read and the collection stays
                // empty.
                bool success = NativeMethods.EnumPorts(null, 1, IntPtr.Zero, 0, out bytesReturned, out packages);

                if (!success)
                {
                    var buffer = Marshal.AllocHGlobal(bytesReturned);
                    success = NativeMethods.EnumPorts(null, 1, buffer, bytesReturned, out bytesReturned, out packages);

                    if (success)
                    {
                        long ptr = buffer.ToInt64();
                        // The buffer holds the returned number of PORT_INFO_1 records back to
                        // back, so the pointer advances by the structure size each time. Each name
                        // is copied into a managed string before the buffer is freed.
                        for (int i = 0; i < packages; i++)
                        {
                            PORT_INFO_1 portInfo1 = (PORT_INFO_1)Marshal.PtrToStructure(new IntPtr(ptr), typeof(PORT_INFO_1));
                            ports.Add(portInfo1.pName);
                            ptr += Marshal.SizeOf(typeof(PORT_INFO_1));
                        }
                    }

                    Marshal.FreeHGlobal(buffer);
                }
                return ports;
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Validates the settings, opens the device context and Graphics, then starts the spooler
        /// document. StartPage and drawing are only valid after this.
        /// </summary>
        public void StartJob(string printJob)
        {
            if (!PrinterSettings.IsValid)
            {
                throw new InvalidPrinterException(PrinterSettings);
            }
            CreateHdc();

            DOCINFO docInfo = new DOCINFO();

            // An explicit FileName takes precedence. Otherwise a printer on the FILE: port gets
            // that port as output, and a null output sends the job to the printer's own port.
            // Reading Port opens the printer and can throw.
            if (!string.IsNullOrEmpty(FileName))
            {
                docInfo.lpszOutput = FileName;
            }
            else
            {
                if (Port == "FILE:")
                    docInfo.lpszOutput = "FILE:";
            }

            docInfo.lpszDocName = printJob;
            // StartDoc returns a job id greater than zero on success. Win32Exception with no
            // arguments picks up the last Win32 error.
            if (NativeMethods.StartDoc(new HandleRef(null, Hdc), docInfo) <= 0)
            {
                throw new Win32Exception();
            }
        }

        /// <summary>
        /// Builds the context from the DEVMODE of the current settings, so changes made before this
        /// call apply from the first page.
        /// </summary>
        internal void CreateHdc()
        {
            IntPtr hdevmode = PrinterSettings.GetHdevmode();
            IntPtr ptrDevmode = NativeMethods.GlobalLock(hdevmode);
            _hdc = NativePrinter.CreateDC(null, PrinterSettings.PrinterName, null, new HandleRef(null, ptrDevmode));
            NativeMethods.GlobalUnlock(hdevmode);
            _graphics = Graphics.FromHdc(_hdc);
        }

        public void AbortJob()
        {
            NativeMethods.AbortDoc(new HandleRef(null, Hdc));
            ReleaseDc();
        }

        /// <summary>
        /// Ends the spooled document, then deletes the context and disposes the Graphics, so a new
        /// StartJob can follow.
        /// </summary>
        public void EndJob()
        {
            NativeMethods.EndDoc(new HandleRef(null, Hdc));
            ReleaseDc();
            _graphics.Dispose();
            _graphics = null;
        }

        private void ReleaseDc()
        {
            // Going through Hdc means releasing with no context open throws instead of passing a
            // zero handle to DeleteDC.
            NativeMethods.DeleteDC(new HandleRef(null, Hdc));
            _hdc = IntPtr.Zero;
        }

        public void StartPage()
        {
            NativeMethods.StartPage(new HandleRef(null, Hdc));
        }

        private IntPtr Hdc
        {
            get
            {
                if (_hdc == IntPtr.Zero)
                {
                    throw new Exception("Null device context, you must call StartJob first");
                }
                return _hdc;
            }
        }

        public void EndPage()
        {
            NativeMethods.EndPage(new HandleRef(null, Hdc));
        }

        /// <summary>
        /// Sends raw printer codes with PASSTHROUGH. The buffer starts with a 16-bit count followed
        /// by one byte per character, so only the low byte of each char is sent. For example, "AB"
        /// gives a buffer of 2 + 2 + 1 = 5 bytes, a count of 2, and 4 is passed as the input size.
        /// </summary>
        public void Escape(string code)
        {
            int length = code.Length + Marshal.SizeOf(typeof(short)) + 1;
            IntPtr intPtr = Marshal.AllocHGlobal(length);

            Marshal.WriteInt16(intPtr, (short)code.Length);
            for (int i = 0; i < code.Length; i++)
                Marshal.WriteByte(intPtr, Marshal.SizeOf(typeof(short)) + i, (byte)code[i]);

            NativeMethods.Escape(new HandleRef(null, Hdc), PASSTHROUGH, length - 1, intPtr, IntPtr.Zero);
            Marshal.FreeHGlobal(intPtr);
        }

        /// <summary>
        /// Show the Windows Page Setup dialog
        /// </summary>
        public void SetupDialog()
        {
            using (var dlg = new PageSetupDialog())
            {
                // If the user clicks OK, the dialog writes straight into DefaultPageSettings; the
                // dialog result is not returned.
                dlg.PageSettings = PrinterSettings.DefaultPageSettings;
                dlg.ShowDialog();
            }
        }

        /// <summary>
        /// Show the Windows Print dialog
        /// </summary>
        public DialogResult PrintDialog()
        {
            using (PrintDialog dialog = new PrintDialog())
            {
                dialog.UseEXDialog = true;
                // Assigning the shared settings lets the printer, copies and page range the user
                // picks flow back into this object for StartJob. Invalid settings throw before the
                // dialog is shown.
                dialog.PrinterSettings = PrinterSettings;
                if (!dialog.PrinterSettings.IsValid)
                    throw new Exception("Invalid printer settings");
                dialog.AllowPrintToFile = true;
                dialog.AllowSelection = true;
                dialog.AllowSomePages = true;
                dialog.ShowNetwork = true;
                return dialog.ShowDialog();
            }
        }
        #endregion
    }
}
