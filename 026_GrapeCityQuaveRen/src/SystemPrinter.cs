using System;  
using System.Collections;  
using System.Collections.Generic;  
using System.Reflection;  
using System.Runtime.InteropServices;  
using System.Collections.Specialized;  
using System.ComponentModel;  
using System.Drawing;  
using System.Drawing.Printing;  
using System.Windows.Forms;  
  
namespace GrapeCity.QuaveRen  
{  
    /// <summary>Provides advanced access to a printer</summary>  
    public sealed class SystemPrinter  
    {  
        /// <summary>
        /// Settings are created lazily on first access through the PrinterSettings property; every
        /// other member reads them from there, so this field should not be touched directly.
        /// </summary>
        private PrinterSettings _printerSettings;  
        private Graphics _graphics;  
        /// <summary>
        /// Device context owned by this instance between StartJob and EndJob or AbortJob;
        /// IntPtr.Zero means no job is open, and Hdc, GetDeviceCaps and SetDevmode all test for it.
        /// </summary>
        private IntPtr _hdc;  
        private string _fileName;  
  
        /// <summary>  
        /// Creates a new instance of SystemPrinter object.  
        /// </summary>  
        public SystemPrinter()  
        {  
        }  
  
        /// <summary>Gets the BCL PrinterSettings object</summary>  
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
  
        /// <summary>Gets or sets whether the printer is printing copies as them come out.</summary>  
        public bool Collate  
        {  
            get  
            {  
                return PrinterSettings.Collate;  
            }  
            set  
            {  
                PrinterSettings.Collate = value;  
            }  
        }  
  
        /// <summary>Gets or sets whether the printer is printing in color</summary>  
        public bool Color  
        {  
            get  
            {  
                return PrinterSettings.DefaultPageSettings.Color;  
            }  
            set  
            {  
                PrinterSettings.DefaultPageSettings.Color = value;  
            }  
        }  
  
        /// <summary>Gets or sets the number of copies printed</summary>  
        public short Copies  
        {  
            get  
            {  
                return PrinterSettings.Copies;  
            }  
            set  
            {  
                PrinterSettings.Copies = value;  
            }  
        }  
  
        /// <summary>Gets the printer's horizontal resolution in dpi</summary>  
        public int DpiX  
        {  
            get  
            {  
                return PrinterSettings.DefaultPageSettings.PrinterResolution.X;  
            }  
        }  
  
        /// <summary>Gets the printer's vertial resolution in dpi</summary>  
        public int DpiY  
        {  
            get  
            {  
                return PrinterSettings.DefaultPageSettings.PrinterResolution.Y;  
            }  
        }  
  
        /// <summary>Gets whether the printer supports double sided printing modes</summary>  
        public bool CanDuplex  
        {  
            get  
            {  
                return PrinterSettings.CanDuplex;  
            }  
        }  
  
        /// <summary>Gets or sets the double sided printing mode</summary>  
        public Duplex Duplex  
        {  
            get  
            {  
                return PrinterSettings.Duplex;  
            }  
            set  
            {  
                PrinterSettings.Duplex = value;  
            }  
        }  
  
        /// <summary>Gets the graphics context for the printer</summary>  
        /// <remarks>Only valid after StartJob</remarks>  
        public Graphics Graphics  
        {  
            get  
            {  
                if (_graphics == null)  
                    throw new Exception("Graphics not initialized, only valid after StartJob is called.");  
                return _graphics;  
            }  
        }  
  
        /// <summary>Gets or sets whether the printer is printing in landscape mode</summary>  
        public bool Landscape  
        {  
            get  
            {  
                return PrinterSettings.DefaultPageSettings.Landscape;  
            }  
            set  
            {  
                // Orientation goes into DefaultPageSettings, so a DC created later uses it, and
                // into the native DEVMODE and the live DC.
                PrinterSettings.DefaultPageSettings.Landscape = value;
                SetDevmode(dm => {  
                    dm.dmOrientation = (short) (value ? 2 : 1); // 2 == Landscape, 1 == Portrait  
                    // Bit 0x1 in dmFields marks dmOrientation as valid; without it the driver
                    // ignores the new orientation.
                    dm.dmFields |= 1;  
                });  
            }  
        }  
  
        /// <summary>Gets all the valid paper sizes the printer supports</summary>  
        public PrinterSettings.PaperSizeCollection PaperSizes  
        {  
            get  
            {  
                return PrinterSettings.PaperSizes;  
            }  
        }  
  
        /// <summary>Gets or sets the size of the paper</summary>  
        public PaperSize PaperSize  
        {  
            get  
            {  
                return PrinterSettings.DefaultPageSettings.PaperSize;  
            }  
            set  
            {  
                PrinterSettings.DefaultPageSettings.PaperSize = value;  
            }  
        }  
  
        /// <summary>Gets all of the valid printer paper sources</summary>  
        public PrinterSettings.PaperSourceCollection PaperSources  
        {  
            get  
            {  
                return PrinterSettings.PaperSources;  
            }  
        }  
  
        /// <summary>Gets or sets paper source</summary>  
        public PaperSource PaperSource  
        {  
            get  
            {  
                return PrinterSettings.DefaultPageSettings.PaperSource;  
            }  
            set  
            {  
                PrinterSettings.DefaultPageSettings.PaperSource = value;  
                // The managed setting alone does not reach an open device context, so the source
                // is also pushed into the DEVMODE and applied with ResetDC.
                SetDevmode(dm => {  
                    dm.dmDefaultSource = (short) (value.RawKind);  
                    // Bit 0x200 in dmFields marks dmDefaultSource as valid for the driver.
                    dm.dmFields |= 0x200;  
                });  
            }  
        }  
  
        /// <summary>Gets the paper width in inches</summary>  
        public float PaperWidth  
        {  
            get  
            {  
                // Bounds are in hundredths of an inch, so a width of 850 gives 8.5 inches.
                return PrinterSettings.DefaultPageSettings.Bounds.Width / 100.0f;  
            }  
            set  
            {  
                throw new NotSupportedException();  
            }  
        }  
  
        /// <summary>Gets the paper height in inches</summary>  
        public float PaperHeight  
        {  
            get  
            {  
                return PrinterSettings.DefaultPageSettings.Bounds.Height / 100.0f;  
            }  
            set  
            {  
                throw new NotSupportedException();  
            }  
        }  
  
        /// <summary>Gets the horizontal printer offset in dots</summary>  
        public long PhysicalOffsetX  
        {  
            get  
            {  
                // Capability index 112 is passed straight to GetDeviceCaps; it needs an open
                // device context, so it throws before StartJob.
                return GetDeviceCaps(112);  
            }  
        }  
  
        /// <summary>Gets the vertical printer offset in dots</summary>  
        public long PhysicalOffsetY  
        {  
            get  
            {  
                return GetDeviceCaps(113);  
            }  
        }  
  
        // set field in D.M.  
        private void SetDevmode(Action<SafeNativeMethods.DEVMODE> update)  
        {  
            if (_hdc != IntPtr.Zero && _graphics != null)  
            {  
                _graphics.Dispose();  
            }  
  
            // GetHdevmode returns a fresh global copy owned by the caller, which is why the
            // finally block both unlocks and frees it.
            IntPtr hdevmode = PrinterSettings.GetHdevmode();  
            if (hdevmode == IntPtr.Zero)  
                throw new Exception("Could not get the devmode");  
  
            try  
            {  
                IntPtr ptrDevmode = SafeNativeMethods.GlobalLock(hdevmode);  
                SafeNativeMethods.DEVMODE devmode = (SafeNativeMethods.DEVMODE)Marshal.PtrToStructure(ptrDevmode, typeof(SafeNativeMethods.DEVMODE));  
                // The change is made on a copy of the struct and written back with StructureToPtr
                // afterwards; a change made only inside the delegate never reaches native memory.
                update(devmode);  
                Marshal.StructureToPtr(devmode, ptrDevmode, true);  
                if (_hdc != IntPtr.Zero)  
                    UnsafeNativeMethods.ResetDC(_hdc, ptrDevmode);  
            }  
            finally  
            {  
                SafeNativeMethods.GlobalUnlock(hdevmode);  
                SafeNativeMethods.GlobalFree(hdevmode);  
            }  
  
            // The Graphics is rebuilt only when a device context exists; without a job, the only
            // lasting result is the updated native DEVMODE.
            if (_hdc != IntPtr.Zero)  
                _graphics = Graphics.FromHdc(_hdc);  
        }  
  
        private long GetDeviceCaps(int capability)  
        {  
            if (_hdc == IntPtr.Zero)  
                throw new Exception("Graphics not initialized");  
            return UnsafeNativeMethods.GetDeviceCaps(new HandleRef(null, _hdc), capability);  
        }  
  
        /// <summary>Gets the names of the available printers</summary>  
        public PrinterSettings.StringCollection PrinterNames  
        {  
            get  
            {  
                return PrinterSettings.InstalledPrinters;  
            }  
        }  
  
        /// <summary>Gets or sets the name of the printer</summary>  
        public string PrinterName  
        {  
            get  
            {  
                return PrinterSettings.PrinterName;  
            }  
            set  
            {  
                PrinterSettings.PrinterName = value;  
            }  
        }  
  
        /// <summary>Gets or sets the name of the printer's file name for file based printers</summary>  
        public string FileName  
        {  
            get  
            {  
                return _fileName;  
            }  
            set  
            {  
                _fileName = value;  
            }  
        }  
  
        /// <summary>Gets the list of supported printer resolutions</summary>  
        public PrinterSettings.PrinterResolutionCollection PrinterResolutions  
        {  
            get  
            {  
                return PrinterSettings.PrinterResolutions;  
            }  
        }  
  
        /// <summary>Gets or sets the printer resolution.</summary>  
        public  PrinterResolution PrinterResolution  
        {  
            get  
            {  
                return PrinterSettings.DefaultPageSettings.PrinterResolution;  
            }  
            set  
            {  
                PrinterSettings.DefaultPageSettings.PrinterResolution = value;  
            }  
        }  
  
        /// <summary>Gets or sets the last page to print</summary>  
        public int ToPage  
        {  
            get  
            {  
                return PrinterSettings.ToPage;  
            }  
            set  
            {  
                PrinterSettings.ToPage = value;  
            }  
        }  
  
        /// <summary>Gets or sets the first page to print from</summary>  
        public int FromPage  
        {  
            get  
            {  
                return PrinterSettings.FromPage;  
            }  
            set  
            {  
                PrinterSettings.FromPage = value;  
            }  
        }  
  
        /// <summary>Gets or sets the maximum page number that can be selected</summary>  
        public int MaxPage  
        {  
            get  
            {  
                return PrinterSettings.MaximumPage;  
            }  
            set  
            {  
                PrinterSettings.MaximumPage = value;  
            }  
        }  
  
        /// <summary>Gets or sets the printer's port.</summary>  
        /// <example>USB001:</example>  
        public string Port  
        {  
            get  
            {  
                // Access 8 is enough to read printer information; the setter asks for 0xF000C so
                // that SetPrinter is allowed. Disposing closes the handle and frees the info
                // buffer.
                using (PrinterInternal printer = new PrinterInternal(PrinterSettings.PrinterName, 8))  
                {  
                    return printer.PrinterInfo.Port;  
                }  
            }  
            set  
            {  
                using (PrinterInternal printer = new PrinterInternal(PrinterSettings.PrinterName, 0xF000C))  
                {  
                    printer.PrinterInfo.Port = value;  
                }  
            }  
        }  
  
        /// <summary>Gets the list of available printer ports</summary>  
        /// <remarks>If you are printing to file, you can use this to get the filename</remarks>  
        public StringCollection Ports  
        {  
            get  
            {  
                StringCollection sc = new StringCollection();  
                int pcbNeeded;  
                int pcReturned;  
                // First call with a zero-size buffer only asks for the required byte count in
                // pcbNeeded; it returns false, and that is the path that enumerates. If it returns
                // true, the collection stays empty.
                if (!SafeNativeMethods.EnumPorts(null, 1, System.IntPtr.Zero, 0, out pcbNeeded, out pcReturned))  
                {  
                    IntPtr ptrEnumPorts = Marshal.AllocHGlobal(pcbNeeded);  
                    if (SafeNativeMethods.EnumPorts(null, 1, ptrEnumPorts, pcbNeeded, out pcbNeeded, out pcReturned))  
                    {  
                        // Entries are PORT_INFO_1 records packed one after another, so the pointer
                        // moves forward by the struct size for each of pcReturned entries.
                        long iPointer = ptrEnumPorts.ToInt32();  
                        for (int i = 0; i < pcReturned; ++i)  
                        {  
                            SafeNativeMethods.PORT_INFO_1 pi = (SafeNativeMethods.PORT_INFO_1)Marshal.PtrToStructure(new IntPtr(iPointer), typeof(SafeNativeMethods.PORT_INFO_1));  
                            sc.Add(pi.pName);  
                            iPointer += Marshal.SizeOf(typeof(SafeNativeMethods.PORT_INFO_1));  
                        }  
                    }  
                    Marshal.FreeHGlobal(ptrEnumPorts);  
                }  
                return sc;  
            }  
        }  
  
        /// <summary>Starts a new print job</summary>  
        /// <param name="printJob">The name of the print job as it will appear in the print queue</param>  
        public void StartJob(string printJob)  
        {  
            if (!PrinterSettings.IsValid)  
                throw new InvalidPrinterException(PrinterSettings);  
  
            // The device context has to exist before StartDoc, and Hdc throws while it is zero.
            CreateHdc();  
  
            SafeNativeMethods.DOCINFO docInfo = new SafeNativeMethods.DOCINFO();  
            // An explicit FileName takes priority over a printer whose port is FILE:; in that case
            // the output name FILE: is passed on instead.
            if (!string.IsNullOrEmpty(this.FileName))  
            {  
                docInfo.lpszOutput = this.FileName;  
            }  
            else if ("FILE:" == this.Port)  
            {  
                docInfo.lpszOutput = "FILE:"; // print to file  
            }  
            docInfo.lpszDocName = printJob;  
            // StartDoc reports failure as zero or a negative value; Win32Exception then picks up
            // the last Win32 error.
            if (SafeNativeMethods.StartDoc(new HandleRef(null, Hdc), docInfo) <= 0)  
                throw new System.ComponentModel.Win32Exception();  
        }  
  
        /// <summary>
        /// Builds the device context from the printer's current DEVMODE. The locked pointer is
        /// needed only while CreateDC runs, so it is unlocked straight after.
        /// </summary>
        internal void CreateHdc()  
        {  
            IntPtr devmode = PrinterSettings.GetHdevmode();  
            IntPtr ptrDevmode = SafeNativeMethods.GlobalLock(devmode);  
            _hdc = UnsafeNativeMethods.CreateDC(null, PrinterSettings.PrinterName, null, new HandleRef(null, ptrDevmode));  
            SafeNativeMethods.GlobalUnlock(devmode);  
            _graphics = Graphics.FromHdc(_hdc);  
        }  
  
        /// <summary>Aborts the current print job</summary>  
        public void AbortJob()  
        {  
            SafeNativeMethods.AbortDoc(new HandleRef(null, Hdc));  
            // Abort releases the device context but leaves _graphics set; a later access to
            // Graphics returns an object bound to a deleted context.
            ReleaseDc();  
        }  
  
        /// <summary>Ends the current print job</summary>  
        public void EndJob()  
        {  
            SafeNativeMethods.EndDoc(new HandleRef(null, Hdc));  
            ReleaseDc();  
            // Graphics is disposed only after the device context is deleted, and it is cleared so
            // that the Graphics property throws again until the next StartJob.
            _graphics.Dispose();  
            _graphics = null;  
        }  
  
        private void ReleaseDc()  
        {  
            SafeNativeMethods.DeleteDC(new HandleRef(null, Hdc));  
            _hdc = IntPtr.Zero;  
        }  
  
        /// <summary>Prepares the printer for drawing to.</summary>  
        public void StartPage()  
        {  
            SafeNativeMethods.StartPage(new HandleRef(null, Hdc));  
        }  
  
        private IntPtr Hdc  
        {  
            get  
            {  
                if (_hdc == IntPtr.Zero)  
                    throw new Exception("Null device context, you must call StartJob first");  
                return _hdc;  
            }  
        }  
  
        /// <summary>Ends the page being printed. Next call to StartPage will use the same page settings.</summary>  
        public void EndPage()  
        {  
            SafeNativeMethods.EndPage(new HandleRef(null, Hdc));  
        }  
  
        /// <summary>Sends the specified escape string to the printer</summary>  
        /// <param name="code">The escape code to send. Depends on the printer.</param>  
        public void Escape(string code)  
        {  
            // Layout is a 16-bit count of the code bytes followed by the code and one extra byte.
            // For example, a 3-character code gives 3 + 2 + 1 = 6 bytes, a count of 3, and 5 bytes
            // are passed as the input size.
            int msgSize = code.Length + Marshal.SizeOf(typeof(System.Int16)) + 1;  
            IntPtr ptrCode = Marshal.AllocHGlobal(msgSize);  
            Marshal.WriteInt16(ptrCode, (short)code.Length);  
            byte[] codeBytes = System.Text.Encoding.ASCII.GetBytes(code);
            Marshal.Copy(codeBytes, 0, IntPtr.Add(ptrCode, Marshal.SizeOf(typeof(System.Int16))), codeBytes.Length);
            Marshal.WriteByte(ptrCode, msgSize - 1, 0);
            // Escape function 19 is passed with the prefixed buffer as input and no output buffer.
            SafeNativeMethods.Escape(new HandleRef(null, Hdc), 19, msgSize - 1, ptrCode, IntPtr.Zero);  
            Marshal.FreeHGlobal(ptrCode);  
        }  
  
        // Popups a page setup dialog  
        public void SetupDialog()  
        {  
            using (PageSetupDialog dialog = new PageSetupDialog())  
            {  
                dialog.PageSettings = PrinterSettings.DefaultPageSettings;  
                dialog.ShowDialog();  
            }  
        }  
  
        // Popups a printer dialog  
        public DialogResult PrintDialog()  
        {  
            using (PrintDialog dialog = new PrintDialog())  
            {  
                dialog.UseEXDialog = true;  
                // The dialog edits the shared PrinterSettings instance, so choices made by the
                // user apply directly to later jobs.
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
  
        /// <summary>
        /// Opens a printer handle with the requested access rights and exposes its level 2
        /// information. Disposing it closes the handle and frees that information.
        /// </summary>
        private class PrinterInternal : IDisposable  
        {  
            private readonly IntPtr _handle;  
            private PrinterInfo _printerInfo;  
  
            public PrinterInternal(string printerName, int desiredAccess)  
            {  
                SafeNativeMethods.PRINTER_DEFAULTS prntdefs = new SafeNativeMethods.PRINTER_DEFAULTS();  
                prntdefs.DesiredAccess = desiredAccess;  
                // OpenPrinter fails when the caller lacks the requested access, for example when
                // the administer rights used by the Port setter are missing.
                bool result = SafeNativeMethods.OpenPrinter(printerName, out _handle, prntdefs);  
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
                        _printerInfo = new PrinterInfo(_handle);  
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
  
        private class PrinterInfo : IDisposable  
        {  
            private readonly IntPtr _handle;  
            private SafeNativeMethods.PRINTER_INFO_2 _printerInfo;  
            private readonly IntPtr _data;  
  
            public PrinterInfo(IntPtr handle)  
            {  
                _handle = handle;  
                int pcbNeeded;  
                // First call only reports the buffer size needed for level 2 data; its return
                // value is ignored on purpose.
                SafeNativeMethods.GetPrinter(new HandleRef(null, _handle), 2, NativeMethods.NullHandleRef, 0, out pcbNeeded);  
                _data = Marshal.AllocHGlobal(pcbNeeded);  
                if (0 == SafeNativeMethods.GetPrinter(new HandleRef(null, _handle), 2, new HandleRef(null, _data), pcbNeeded, out pcbNeeded))  
                {  
                    throw new Win32Exception(SafeNativeMethods.GetLastError());  
                }  
                // The string pointers inside the struct point into _data, so the buffer has to
                // stay allocated until Dispose.
                _printerInfo = (SafeNativeMethods.PRINTER_INFO_2)Marshal.PtrToStructure(_data, typeof(SafeNativeMethods.PRINTER_INFO_2));  
            }  
  
            public string Port  
            {  
                get  
                {  
                    return _printerInfo.pPortName;  
                }  
                set  
                {  
                    string oldValue = this.Port;  
                    _printerInfo.pPortName = value;  
                    // The changed struct is written back into the same buffer, and SetPrinter
                    // level 2 sends the whole record. If it fails, the managed copy is restored to
                    // the old port name.
                    Marshal.StructureToPtr(_printerInfo, _data, false);  
                    var result = SafeNativeMethods.SetPrinter(new HandleRef(null, _handle), 2, new HandleRef(null, _data), 0);
                    var error = SafeNativeMethods.GetLastError();
                    // StructureToPtr allocated new strings for the buffer; they are freed here.
                    Marshal.DestroyStructure(_data, typeof(SafeNativeMethods.PRINTER_INFO_2));
                    if (0 == result)  
                    {  
                        _printerInfo.pPortName = oldValue;  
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
    }  
  
    [EditorBrowsable(EditorBrowsableState.Never)]  
    public sealed class TypeResolutionService : System.ComponentModel.Design.ITypeResolutionService  
    {  
        /// <summary>
        /// Keys are the assemblies' full names, so a lookup with a new AssemblyName finds an assembly already referenced.
        /// </summary>
        private readonly IDictionary<string, System.Reflection.Assembly> _assemblies;  
  
        public TypeResolutionService()  
        {  
            _assemblies = new Dictionary<string, System.Reflection.Assembly>();  
            // Referenced assemblies whose names start with velneno, in any case, are left out by
            // FilterAssemblies and never loaded. This assembly holds the report model the designer's parts referenced.
            var refencedAssemblies = FilterAssemblies(System.Linq.Enumerable.Concat(System.Reflection.Assembly.GetExecutingAssembly().GetReferencedAssemblies(),
                new[] { System.Reflection.Assembly.GetExecutingAssembly().GetName() }));  
            foreach (AssemblyName name in refencedAssemblies)  
            {  
                try  
                {  
                    ((System.ComponentModel.Design.ITypeResolutionService)this).ReferenceAssembly(name);  
                }  
                catch (System.IO.FileLoadException)  
                {  
                    // some dlls is stored as fakes, but with valid metadata  
                    // so we can't ignore them  
                }  
                catch (System.IO.FileNotFoundException)
                {
                    // a reference this runtime doesn't hold (the WPF assemblies under Mono) is not offered
                }
            }  
        }  
  
        private static IEnumerable<AssemblyName> FilterAssemblies(IEnumerable<AssemblyName> names)  
        {  
            foreach (var name in names)  
            {  
                if (!name.Name.StartsWith("velneno", StringComparison.InvariantCultureIgnoreCase))  
                    yield return name;  
            }  
        }  
  
        internal System.Reflection.Assembly[] RefencedAssemblies  
        {  
            get  
            {  
                var assemblies = new List<System.Reflection.Assembly>(_assemblies.Values);  
                return assemblies.ToArray();  
            }  
        }  
  
        void System.ComponentModel.Design.ITypeResolutionService.ReferenceAssembly(AssemblyName name)  
        {  
            // sometimes you can call ReferenceAssembly with same dll but with different  
            // assembly OSes (for instance one is compiled for x86, but other for arbitrary cpu)  
            // it will lead to exception: System.IO.FileLoadException : Assembly with same  
            // name is already loaded  
              
            if(!_assemblies.ContainsKey(name.FullName))  
                _assemblies.Add(name.FullName, System.Reflection.Assembly.Load(name));  
        }  
  
        System.Reflection.Assembly System.ComponentModel.Design.ITypeResolutionService.GetAssembly(AssemblyName name, bool throwOnError)  
        {  
            System.Reflection.Assembly assembly;  
            // With throwOnError false, a missing assembly returns null.
            if (!_assemblies.TryGetValue(name.FullName, out assembly) && throwOnError)  
                throw new Exception("Assembly " + name.Name + " not found in referenced assemblies.");  
            return assembly;  
        }  
  
        System.Reflection.Assembly System.ComponentModel.Design.ITypeResolutionService.GetAssembly(AssemblyName name)  
        {  
            return ((System.ComponentModel.Design.ITypeResolutionService)this).GetAssembly(name, false);  
        }  
  
        Type System.ComponentModel.Design.ITypeResolutionService.GetType(string name, bool throwOnError, bool ignoreCase)  
        {  
            // The name is rewritten by ScriptUpdater before lookup, so both the error message and
            // the later lookups use the rewritten name.
            name = GrapeCity.QuaveRen.General.ScriptUpdater.ReplaceDataDynamicsNames(name);  
            Type type = Type.GetType(name, false, ignoreCase);  
            // The loaded and mscorlib assemblies are tried first through Type.GetType; after that,
            // each referenced assembly is searched in dictionary order and the first match wins.
            if (type == null && _assemblies != null)  
            {  
                foreach (System.Reflection.Assembly asm in _assemblies.Values)  
                {  
                    type = asm.GetType(name, false, ignoreCase);  
                    if (type != null)  
                        break;  
                }  
            }  
            if (type == null && throwOnError)  
            {  
                throw new Exception("The type " + name + " could not be found. If it is an unqualified name, then its assembly has not been referenced.");  
            }  
            return type;  
        }  
  
        Type System.ComponentModel.Design.ITypeResolutionService.GetType(string name, bool throwOnError)  
        {  
            return ((System.ComponentModel.Design.ITypeResolutionService)this).GetType(name, throwOnError, false);  
        }  
  
        Type System.ComponentModel.Design.ITypeResolutionService.GetType(string name)  
        {  
            return ((System.ComponentModel.Design.ITypeResolutionService)this).GetType(name, false, false);  
        }  
  
        string System.ComponentModel.Design.ITypeResolutionService.GetPathOfAssembly(AssemblyName name)  
        {  
            System.Reflection.Assembly asm = ((System.ComponentModel.Design.ITypeResolutionService)this).GetAssembly(name, false);  
            if (asm != null)  
                return asm.Location;  
            else  
                return null;  
        }  
    }  
}  
