using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Collections.Specialized;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using GrapeCity.QuaveRen.Internal;
using static GrapeCity.QuaveRen.Internal.NativeMethods;

namespace GrapeCity.QuaveRen
{
    /// <summary>
    /// This is a wrapper for the printerSettings and pageSettings object
    /// It exposes properites and methods that these base objects have
    /// </summary>
    public sealed class SystemPrinter
    {
        /// <summary>
        /// Read this only through the PrinterSettings property, which creates it on first use.
        /// </summary>
        private PrinterSettings _printerSettings;
        private Graphics _graphics;
        private IntPtr _hdc;
        private string _fileName;

        /// <summary>
        /// Create a new printer that uses the printerSettings and pageSettings object
        /// underneith.
        /// </summary>
        public SystemPrinter()
        {
        }

        public PrinterSettings PrinterSettings
        {
            get
            {
                // A new PrinterSettings starts out pointing at the system default printer.
                if (_printerSettings == null)
                    _printerSettings = new PrinterSettings();

                return _printerSettings;
            }
        }

        /// <summary>
        /// Indicates for multiple page printing if the copies should be collated into sets
        /// </summary>
        /// <value name = "Collate">Indicates if the copies should be collated</value>
        public bool Collate
        {
            get { return PrinterSettings.Collate; }
            set { PrinterSettings.Collate = value; }
        }

        /// <summary>
        /// Gets or sets whether the document should be printed in color or monochrome
        /// </summary>
        /// <value name = "Color">Specifies if the document should be printed in color</value>
        public bool Color
        {
            get { return PrinterSettings.DefaultPageSettings.Color; }
            set { PrinterSettings.DefaultPageSettings.Color = value; }
        }

        /// <summary>
        /// Specifies the number of copies to print
        /// </summary>
        /// <value name = "Copies">Specifies the number of copies</value>
        public short Copies
        {
            get { return PrinterSettings.Copies; }
            set { PrinterSettings.Copies = value; }
        }

        /// <summary>
        /// DPI in the X direction
        /// </summary>
        public int DpiX { get { return PrinterSettings.DefaultPageSettings.PrinterResolution.X; } }

        /// <summary>
        /// DPI in the Y direction
        /// </summary>
        public int DpiY { get { return PrinterSettings.DefaultPageSettings.PrinterResolution.Y; } }

        /// <summary>
        /// Indicates if this printer can print on both sides of the paper
        /// </summary>
        /// <value name = "CanDuplex">Indicates if the printer is able to print on both sides of the paper</value>
        public bool CanDuplex { get { return PrinterSettings.CanDuplex; } }

        /// <summary>
        /// Specifies on which sides of the paper the printer should print
        /// </summary>
        /// <value name = "Duplex">Specifies which sides of the paper should be printed on</value>
        public Duplex Duplex
        {
            get { return PrinterSettings.Duplex; }
            set { PrinterSettings.Duplex = value; }
        }

        /// <summary>
        /// Returns the Grahpics object for use with printing
        /// </summary>
        /// <value name = "Graphics">Graphics object used for printing</value>
        /// <example>printer.Graphics.DrawString(...);</example>
        /// <exception cref="System.Exception">Graphics is not available until StartJob is called.</exception>
        public Graphics Graphics
        {
            get
            {
                // Non-null only from StartJob until EndJob; the settings properties work without
                // it.
                if (_graphics == null)
                    throw new Exception("Graphics not initialized, only valid after StartJob is called.");

                return _graphics;
            }
        }

        /// <summary>
        /// Specifies the orientation of the page
        /// </summary>
        /// <value name = "Landscape">Specifies if the page is in landscape mode</value>
        public bool Landscape
        {
            get { return PrinterSettings.DefaultPageSettings.Landscape; }
            set
            {
                // Orientation goes into DefaultPageSettings, so a device context created later uses
                // it, and through a DEVMODE so that, while a device context is live, it is reset
                // and the change applies to the job in progress.
                PrinterSettings.DefaultPageSettings.Landscape = value;
                SetDevmode(
                    delegate(DEVMODE devmode)
                    {
                        devmode.dmOrientation = (short)(value ? DMORIENT.LANDSCAPE : DMORIENT.PORTRAIT);
                        // The driver reads only the DEVMODE members whose DM bit is set, so
                        // without this flag the new orientation is not applied.
                        devmode.dmFields |= (int)DM.ORIENTATION;
                    });
            }
        }

        /// <summary>
        /// Gets the paper sizes that are natively supported
        /// </summary>
        /// <value name = "PaperSizes">The natively support paper sizes</value>
        public PrinterSettings.PaperSizeCollection PaperSizes { get { return PrinterSettings.PaperSizes; } }

        /// <summary>
        /// Specifies the paper size for printing
        /// </summary>
        /// <value name = "PaperSize">Paper size used for printing</value>
        public PaperSize PaperSize
        {
            get { return PrinterSettings.DefaultPageSettings.PaperSize; }
            set { PrinterSettings.DefaultPageSettings.PaperSize = value; }
        }

        /// <summary>
        /// Gets the available paper sources for use with printing
        /// </summary>
        /// <value name = "PaperSources">Contains the available paper sources for printing</value>
        public PrinterSettings.PaperSourceCollection PaperSources { get { return PrinterSettings.PaperSources; } }

        /// <summary>
        /// Specifies the paper source for printing
        /// </summary>
        /// <value name = "PaperSource">Specifies the paper source that should be used</value>
        public PaperSource PaperSource
        {
            get { return PrinterSettings.DefaultPageSettings.PaperSource; }
            set
            {
                // Copied to a local so the delegate uses the value passed to this setter.
                var psource = value;
                PrinterSettings.DefaultPageSettings.PaperSource = psource;
                SetDevmode(
                    delegate(DEVMODE devmode)
                    {
                        // RawKind is the driver's bin number, the value dmDefaultSource expects.
                        devmode.dmDefaultSource = (short)psource.RawKind;
                        devmode.dmFields |= (int)DM.DEFAULTSOURCE;
                    });
            }
        }

        /// <summary>
        /// Specifies the width of the paper in Inches
        /// </summary>
        /// <value name = "PaperWidth">Paper width in Inches</value>
        public float PaperWidth
        {
            // Bounds is in hundredths of an inch, so a width of 850 gives 8.5. Paper size is
            // changed through PaperSize, not here.
            get { return ((float)PrinterSettings.DefaultPageSettings.Bounds.Width / (float)100); }
            set { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Specifies the height of the paper in Inches
        /// </summary>
        /// <value name = "PaperHeight">The height of the paper in Inches</value>
        public float PaperHeight
        {
            get { return ((float)PrinterSettings.DefaultPageSettings.Bounds.Height / (float)100); }
            set { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Specifies the offset of the non-printable area in the X direction
        /// </summary>
        /// <value name = "PhysicalOffsetX">Specifies the offset in the X direction</value>
        public long PhysicalOffsetX { get { return GetDeviceCaps((int)DeviceCap.PHYSICALOFFSETX); } }

        /// <summary>
        /// Specifies the offset of the non-printable area in the Y direction
        /// </summary>
        /// <value name = "PhysicalOffsetY">Specifies the offset in the Y direction</value>
        public long PhysicalOffsetY { get { return GetDeviceCaps((int)DeviceCap.PHYSICALOFFSETY); } }

        /// <summary>
        /// Reads the current DEVMODE, lets the caller edit it, writes it back and, if a device
        /// context exists, applies it with ResetDC. Throws if the settings give no DEVMODE.
        /// </summary>
        private void SetDevmode(Action<DEVMODE> update)
        {
            // The Graphics wraps the device context, so it is released before the reset and
            // recreated from the same handle afterwards.
            if (_hdc != IntPtr.Zero)
            {
                _graphics?.Dispose();
            }

            // GetHdevmode returns a new global block owned by the caller; it is freed in the
            // finally block.
            var hdevmode = PrinterSettings.GetHdevmode();
            if (hdevmode == IntPtr.Zero)
            {
                throw new Exception("Could not get the devmode");
            }

            try
            {
                var hglobal = NativeMethods.GlobalLock(hdevmode);
                var devmode = (DEVMODE)Marshal.PtrToStructure(hglobal, typeof(DEVMODE));
                update(devmode);
                // The edited fields go back into the locked block that ResetDC reads.
                Marshal.StructureToPtr(devmode, hglobal, true);
                if (_hdc != IntPtr.Zero)
                {
                    Gdi32.ResetDC(_hdc, hglobal);
                }
            }
            finally
            {
                // Unlock comes before free; the block is freed even if the update or the reset
                // throws.
                NativeMethods.GlobalUnlock(hdevmode);
                NativeMethods.GlobalFree(hdevmode);
            }

            if (_hdc != IntPtr.Zero)
            {
                _graphics = Graphics.FromHdc(_hdc);
            }
        }

        /// <summary>
        /// Device caps need a live device context, so these offsets are only available between
        /// StartJob and EndJob or AbortJob, in device units.
        /// </summary>
        private long GetDeviceCaps(int capability)
        {
            if (_hdc == IntPtr.Zero)
                throw new Exception("Graphics not initialized");

            return Gdi32.GetDeviceCaps(new HandleRef(null, _hdc), capability);
        }

        /// <summary>
        /// Returns a list of printer names
        /// </summary>
        public PrinterSettings.StringCollection PrinterNames => PrinterSettings.InstalledPrinters;

        /// <summary>
        /// Specifies the name of the printer
        /// </summary>
        /// <value name = "PrinterName">Printer name to be used for printing</value>
        public string PrinterName
        { 
            get { return PrinterSettings.PrinterName; } 
            set { PrinterSettings.PrinterName = value; } 
        }

        /// <summary>
        /// If the printer is a file device specifies the filename to use when printing
        /// </summary>
        /// <value name = "FileName">File name for the output document</value>
        public string FileName
        { 
            get { return _fileName; }
            set
            { 
                _fileName = value;
            } 
        }

        /// <summary>
        /// Gets the document resolutions availavle for this printer
        /// </summary>
        public PrinterSettings.PrinterResolutionCollection PrinterResolutions
        {
            get
            {
                return PrinterSettings.PrinterResolutions;
            }
        }

        /// <summary>
        /// Specifies the document resolution used for printing
        /// </summary>
        /// <value name = "PrinterResolution">The document resolution used for printing</value>
        /// <note>This value only has effect for non-manual resolution settings</note>
        public PrinterResolution PrinterResolution
        {
            get { return PrinterSettings.DefaultPageSettings.PrinterResolution; }
            set { PrinterSettings.DefaultPageSettings.PrinterResolution = value; }
        }

        /// <summary>
        /// Specifies the ending page number for a page range
        /// </summary>
        /// <value name = "ToPage">Specifies the ending page number</value>
        public int ToPage { get { return PrinterSettings.ToPage; }
            set { PrinterSettings.ToPage = value; } }

        /// <summary>
        /// Specifies the starting page number for a page range
        /// </summary>
        /// <value name = "FromPage">Specifies the starting page number</value>
        public int FromPage { get { return PrinterSettings.FromPage;} 
            set { PrinterSettings.FromPage = value; } }

        /// <summary>
        /// Gets or Sets the maximum allowable pages that may be selected
        /// </summary>
        public int MaxPage { get { return PrinterSettings.MaximumPage; }
            set { PrinterSettings.MaximumPage = value; } }

        /// <summary>
        /// IP address or name of the system attached printer 
        /// <para>Ex:  REMOTESERVER/Printer$</para>
        /// </summary>
        public string Port
        {
            get
            {
                // Reading needs only use access. OpenPrinter throws a Win32Exception if the
                // printer cannot be opened.
                using (PrinterHandle handle = new PrinterHandle(PrinterSettings.PrinterName, (int)PrinterConstants.PRINTER_ACCESS_USE))
                {
                    return handle.PrinterInfo.Port;
                }
            }
            set
            {
                // Changing the port needs administer rights on the printer, so this setter fails
                // for ordinary users.
                using (
                    PrinterHandle handle = new PrinterHandle(PrinterSettings.PrinterName, (int)(NativeMethods.STANDARD_RIGHTS_REQUIRED|(uint)PRINTER_ACCESS.ADMINISTER|(uint)PrinterConstants.PRINTER_ACCESS_USE)))
                {
                    handle.PrinterInfo.Port = value;
                }
            }
        }

        /// <summary>
        /// Gets the available ports for the system
        /// </summary>
        public StringCollection Ports
        {
            get
            {
                var collection = new StringCollection();
                var size = 0;
                var count = 0;
                // The first call passes no buffer; it fails and reports the byte count needed in
                // size. If it succeeds, no buffer is needed and the list is empty.
                if (!NativeMethods.EnumPorts(null, 1, IntPtr.Zero, 0, out size, out count))
                {
                    var ptr = Marshal.AllocHGlobal(size);
                    try
                    {
                        IntPtr offset = ptr;
                        if (NativeMethods.EnumPorts(null, 1, offset, size, out size, out count))
                        {
                            // Level 1 returns count PORT_INFO_1 records back to back, so each step
                            // advances by one record size.
                            long iOffset = offset.ToInt64();
                            for (var i = 0; i < count; i++)
                            {
                                var info = (PORT_INFO_1)Marshal.PtrToStructure(new IntPtr(iOffset), typeof(PORT_INFO_1));
                                collection.Add(info.pName);
                                iOffset += Marshal.SizeOf(typeof(PORT_INFO_1));
                            }
                        }
                    }
                    finally
                    {
                        // Freed only after every name has been copied into a managed string.
                        Marshal.FreeHGlobal(ptr);
                    }
                }
                return collection;
            }
        }

        /// <summary>
        /// Order matters: validate the printer, create the device context from the current
        /// settings, then StartDoc.
        /// </summary>
        public void StartJob(string printJob)
        {
            // IsValid is false when PrinterName is not an installed printer.
            if (!PrinterSettings.IsValid)
                throw new InvalidPrinterException(PrinterSettings);

            CreateHdc();

            DOCINFO info = new DOCINFO();
            // An explicit FileName takes precedence. Otherwise a printer on the FILE: port gets
            // FILE: as the output. Reading Port opens the printer and can throw.
            if (!string.IsNullOrEmpty(FileName))
                info.lpszOutput = FileName;
            else if (Port == "FILE:")
                info.lpszOutput = "FILE:";
            info.lpszDocName = printJob;

            // StartDoc returns a job id greater than zero on success; Win32Exception picks up the
            // last Win32 error.
            if (NativeMethods.StartDoc(new HandleRef(null, Hdc), info) <= 0)
                throw new Win32Exception();
        }

        /// <summary>
        /// The device context is created from the printer's current DEVMODE, so page settings made
        /// before StartJob apply to the job.
        /// </summary>
        internal void CreateHdc()
        {
            IntPtr hdevmode = PrinterSettings.GetHdevmode();
            IntPtr pdev = NativeMethods.GlobalLock(hdevmode);

            _hdc = Gdi32.CreateDC(null, PrinterSettings.PrinterName, null, new HandleRef(null, pdev));

            NativeMethods.GlobalUnlock(hdevmode);

            _graphics = Graphics.FromHdc(_hdc);
        }

        /// <summary>
        /// Aborts the print job and releases the device context.
        /// </summary>
        public void AbortJob()
        {
            NativeMethods.AbortDoc(new HandleRef(null, Hdc));
            ReleaseDc();
        }

        /// <summary>
        /// Ends the print job. This may also cause the printer to begin printing if it needs a trigger
        /// to spool to the printer.
        /// </summary>
        public void EndJob()
        {
            // EndDoc must run while the device context still exists; ReleaseDc deletes it
            // afterwards.
            NativeMethods.EndDoc(new HandleRef(null, Hdc));
            ReleaseDc();
            _graphics.Dispose();
            _graphics = null;
        }

        /// <summary>
        /// Clearing the handle makes later Hdc access throw and stops SetDevmode from resetting a
        /// deleted context.
        /// </summary>
        private void ReleaseDc()
        {
            NativeMethods.DeleteDC(new HandleRef(null, Hdc));
            _hdc = IntPtr.Zero;
        }

        /// <summary>
        /// StartPage is called to begin printing a new page. Call this before getting 
        /// the Graphics object. StartJob must be called before calling StartPage.
        /// </summary>
        public void StartPage()
        {
            NativeMethods.StartPage(new HandleRef(null, Hdc));
        }

        /// <summary>
        /// The guard turns use before StartJob, or after EndJob or AbortJob, into an explicit
        /// exception.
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

        /// <summary>
        /// Must be called after printing each page to output the data to the printer. This
        /// call does not necessarily send the data to the printer as some printers require multiple
        /// document feeds to print. Call EndJob to assure all data gets sent to the printer.
        /// </summary>
        public void EndPage()
        {
            NativeMethods.EndPage(new HandleRef(null, Hdc));
        }

        /// <summary>
        /// Specifies an quasi-device independant setting
        /// </summary>
        public void Escape(string code)
        {
            // Code length plus a two-byte count plus one; for a 3-character code that is 6, and 5
            // is passed as the input size.
            var size = code.Length + Marshal.SizeOf(typeof(short)) + 1;
            var ptr = Marshal.AllocHGlobal(size);
            try
            {
                IntPtr position = ptr;
                Marshal.WriteInt16(position, (short)code.Length);
                byte[] codeBytes = System.Text.Encoding.ASCII.GetBytes(code);
                Marshal.Copy(codeBytes, 0, IntPtr.Add(position, Marshal.SizeOf(typeof(short))), codeBytes.Length);
                NativeMethods.Escape(new HandleRef(null, Hdc), (int)Escape_Commands.PASSTHROUGH, size - 1, position, IntPtr.Zero);
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            } 
        }

        /// <summary>
        /// Called to bring up a page setup dialog box useful for setting page margins.
        /// The changes affect the default page settings of the printer settings.
        /// </summary>
        public void SetupDialog()
        {
            using (PageSetupDialog dlg = new PageSetupDialog())
            {
                // The dialog edits DefaultPageSettings in place, so the dialog result is not
                // needed to pick up the changes.
                dlg.PageSettings = PrinterSettings.DefaultPageSettings;
                dlg.ShowDialog();
            }
        }

        /// <summary>
        /// Called when it is desirable to have printable output from your plot or drawings. This
        /// function will give the page capabilities of the printer.
        /// </summary>
        public DialogResult PrintDialog()
        {
            using (PrintDialog dlg = new PrintDialog())
            {
                dlg.UseEXDialog = true;
                // The dialog edits this printer's settings directly; the selected printer and page
                // range land in PrinterSettings.
                dlg.PrinterSettings = PrinterSettings;

                // Checked before showing, so an uninstalled printer name fails here and not inside
                // the dialog.
                if (!dlg.PrinterSettings.IsValid)
                    throw new Exception("Invalid printer settings");

                dlg.AllowPrintToFile = true;
                dlg.AllowSelection = true;
                dlg.AllowSomePages = true;
                dlg.ShowNetwork = true;

                return dlg.ShowDialog();
            }
        }

        /// <summary>
        /// Owns one OpenPrinter handle and the PrinterInfo read through it; Dispose releases both.
        /// </summary>
        private class PrinterHandle : IDisposable
        {
            private readonly IntPtr _handle;
            private PrinterInfo _printerInfo;
            
            public PrinterHandle(string printerName, int desiredAccess)
            {
                var defaults = new PrinterDefaults
                               {
                                   DesiredAccess = desiredAccess
                               };
                Boolean ok = NativeMethods.OpenPrinter(printerName, out _handle, defaults);
                if (!ok)
                {
                    throw new Win32Exception(NativeMethods.GetLastError(), "Failed to open printer, you do not have the proper permissions");
                }
            }

            public PrinterInfo PrinterInfo
            {
                get
                {
                    // Read once per handle on first access.
                    if (_printerInfo == null)
                        _printerInfo = new PrinterInfo(_handle);
                    return _printerInfo;
                }
            }

            public void Dispose()
            {
                NativeMethods.ClosePrinter(new HandleRef(null, _handle));
                if (_printerInfo != null)
                    _printerInfo.Dispose();
            }
        }

        /// <summary>
        /// Holds a PRINTER_INFO_2 read at level 2. The buffer in _data belongs to this object and
        /// is freed in Dispose.
        /// </summary>
        private class PrinterInfo : IDisposable
        {
            private readonly IntPtr _handle;

            private PRINTER_INFO_2 _printerInfo;

            private readonly IntPtr _data;

            public PrinterInfo(IntPtr handle)
            {
                _handle = handle;
                int needed;
                // Size query only; the result is ignored and needed receives the byte count for
                // the real call.
                NativeMethods.GetPrinter(new HandleRef(null, _handle), 2, NativeHandles.NullHandleRef, 0, out needed);

                _data = Marshal.AllocHGlobal(needed);
                var ok = NativeMethods.GetPrinter(new HandleRef(null, _handle), 2, new HandleRef(null, _data), needed, out needed);
                if (ok == 0)
                    throw new Win32Exception(NativeMethods.GetLastError());

                // Marshalling copies the string members into managed strings.
                _printerInfo = (PRINTER_INFO_2)Marshal.PtrToStructure(_data, typeof(PRINTER_INFO_2));
            }
            public string Port
            {
                get { return _printerInfo.pPortName; }
                set
                {
                    string old = Port;
                    _printerInfo.pPortName = value;

                    // SetPrinter reads from the buffer, not from the managed structure, so the
                    // edit is written back first.
                    Marshal.StructureToPtr(_printerInfo, _data, false);

                    // A command of 0 applies the level-2 data in the buffer.
                    var ok = NativeMethods.SetPrinter(new HandleRef(null, _handle), 2, new HandleRef(null, _data), 0);//change settings.
                    var error = NativeMethods.GetLastError();
                    // StructureToPtr allocated new strings for the buffer; they are freed here.
                    Marshal.DestroyStructure(_data, typeof(PRINTER_INFO_2));
                    if (ok == 0)
                    {
                        // On failure the managed field goes back to the old port before throwing.
                        _printerInfo.pPortName = old;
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
