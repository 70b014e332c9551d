/*
 * Section-based document whose text layout and image persistence services depend on its
 * compatibility mode, GDI or cross-platform, and whose printing relies on a print controller
 * factory found once per process. SetServices picks the services for the current mode; the
 * constructors, the CompatibilityMode setter and the load-completed handler call it whenever the
 * mode may have changed, and OnNewPage hands those services to each new page. The Printer is
 * created lazily, and its progress, abort and thread-error callbacks are re-raised as this
 * document's events. Content, PrinterSettings, Name and CompatibilityMode together form the
 * serialized state, written by GetObjectData and read back by the protected constructor.
 */
using System;
using System.ComponentModel;
using System.Drawing.Printing;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;
using System.Text;
using System.Xml.Serialization;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gc;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gdi;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Extensibility.Printing;

namespace GrapeCity.QuaveRen.Document
{
    /// <summary>
    /// Represents a document composed of sections.
    /// </summary>
    [TypeConverter(typeof(DocumentTypeConverter))]
    public class SectionDocument : GenericDocument<Page, PagesCollection>
    {
        /// <summary>
        /// Bit flags reported through RenderingInformation: the low bits name the renderer and the
        /// 0x100 to 0x800 bits name the platform. One flag from each group is combined.
        /// </summary>
        [Flags]
        private enum RenderingModes
        {
            GDI = 0x01,
            RenriNo = 0x02,
            Windows = 0x100,
            Unix = 0x200,
            MacOSx = 0x0400,
            Other = 0x800,
            /// <summary>
            /// Equals 0x01 | 0x100 = 0x101. The RenderingInformation setter treats only this exact
            /// value as GDI.
            /// </summary>
            Default = RenderingModes.GDI | RenderingModes.Windows
        }

        /// <summary>
        /// Stays null unless the static constructor finds and reads the factory. The Printer lambda
        /// uses ?. so that a null factory yields a null controller instead of throwing.
        /// </summary>
        private static readonly IPrintControllerFactory
            PrintControllerFactory;

        #region Fields 
        private readonly PrintOptions _printOptions = PrintOptions.CreateDefault();
        private Printer printer;
        private bool disposed;
        private DocumentDebugConfigurationReader configReader;
        private CompatibilityModes _compatibilityMode;
        #endregion

        #region Constructors
        /// <summary>
        /// A static constructor.
        /// </summary>
        static SectionDocument()
        {
            // The factory lookup runs only on Windows NT platforms; on any other platform
            // PrintControllerFactory remains null.
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                return;

            try
            {
                const string assemblyName = "GrapeCity.QuaveRen.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";

                Assembly vista = null;
                var assemblies = AppDomain.CurrentDomain.GetAssemblies();
                foreach (Assembly assembly in assemblies)
                {
                    // Spaces are removed from both names and the comparison ignores case, so a
                    // full name that differs only in spacing or letter case still counts as a
                    // match.
                    if (assemblyName.Replace(" ", string.Empty)
                       .Equals(assembly.FullName.Replace(" ", string.Empty), StringComparison.InvariantCultureIgnoreCase))
                    {
                        vista = assembly;
                        break;
                    }
                }

                // If no matching assembly is already loaded, the code tries to load it. If that
                // fails, it falls back to this document's own assembly and searches there for the
                // same type name.
                if (vista == null)
                {
                    try
                    {
                        vista = Assembly.Load(assemblyName);
                    }
                    catch
                    {
                        vista = typeof(SectionDocument).Assembly;
                    }
                }

                if (vista != null)
                {
                    // The type lookup ignores case and returns null instead of throwing when the
                    // type is missing, which leaves the factory null.
                    var type = vista.GetType("GrapeCity.QuaveRen.PrintControllerFactory", false, true);
                    if (type != null)
                    {
                        // Reads the public static Instance field. A value that is not an
                        // IPrintControllerFactory becomes null through the as cast, and a missing
                        // field throws, which the outer catch swallows.
                        PrintControllerFactory =
                            type.GetField("Instance", BindingFlags.Static | BindingFlags.Public).GetValue(null)
                                as IPrintControllerFactory;
                    }
                }
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SectionDocument"/> class.
        /// </summary>
        public SectionDocument()
        {
            // Services are chosen for the default compatibility mode at this point; loading a file
            // can switch them later in _coreDocument_LoadCompleted.
            SetServices();

            this.configReader = new DocumentDebugConfigurationReader();
            this.configReader.ReadSettings();
            // Only this constructor and the one chained to it subscribe the handler. The
            // serialization constructor does not chain here, so it has no debug reader and no
            // load-completed handler.
            LoadCompleted += _coreDocument_LoadCompleted;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SectionDocument"/> class with the specified name.
        /// </summary>
        /// <param name="name">A string representing the document name.</param>
        public SectionDocument(string name)
            : this()
        {
            // Setting Name also goes through the Printer property, which creates the Printer right
            // away.
            Name = name;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SectionDocument"/> class with the specified serialization information and context.
        /// </summary>
        /// <param name="info">Serialization information.</param>
        /// <param name="context">Serialization context.</param>
        protected SectionDocument(SerializationInfo info, StreamingContext context)
        {
            // The mode is assigned to the field before SetServices and before Content is loaded,
            // so the stored content is read with the services of its saved mode.
            _compatibilityMode = (CompatibilityModes)info.GetValue("CompatibilityMode", typeof(CompatibilityModes));
            SetServices();
            Content = (byte[])info.GetValue("Content", typeof(byte[]));
            PrinterSettings = (byte[])info.GetValue("Printer", typeof(byte[]));
            Name = (string)info.GetValue("Name", typeof(string));
            // Services of the stored mode are set before Content loads, so this assignment keeps
            // the same mode and services.
            CompatibilityMode = (CompatibilityModes)info.GetValue("CompatibilityMode", typeof(CompatibilityModes));
        }

        /// <summary>
        /// Releases the object resources.
        /// </summary>
        /// <param name="disposing">Whether the object is disposing.</param>
        protected override void Dispose(bool disposing)
        {
            // The base class is disposed first. The flag is set only on a disposing call, so a
            // finalizer-path call leaves the printer untouched.
            base.Dispose(disposing);
            if (!this.disposed)
            {
                if (disposing)
                {
                    this.configReader = null;

                    if (printer != null)
                    {
                        printer.Dispose();
                    }

                    this.disposed = true;
                }
            }
        }
        #endregion

        /// <summary>
        /// The file version decides the mode. For example, version 12 or lower gives GDI and 13
        /// gives CrossPlatform, matching the values DocumentVersion writes. Services are rebuilt
        /// only when the mode actually changes.
        /// </summary>
        private void _coreDocument_LoadCompleted(object sender, EventArgs e)
        {
            if (PagesInternal.FileVersion != null)
            {
                var oldCompatibilityMode = _compatibilityMode;
                _compatibilityMode = PagesInternal.FileVersion.GetValueOrDefault() <= 12
                    ? CompatibilityModes.GDI
                    : CompatibilityModes.CrossPlatform;
                if (oldCompatibilityMode != _compatibilityMode)
                {
                    SetServices();
                }
            }

            // The reader is null after Dispose and in documents built by the serialization
            // constructor; in those cases no debug dump is written.
            if (this.configReader == null)
                return;
            if (this.configReader.Log)
            {
                //create debug file
                try
                {
                    // Writes every page's ToStrings lines as UTF-16 text to the configured file
                    // while still letting other processes read it. Only a SecurityException is
                    // caught, so other I/O errors propagate out of the handler.
                    using (var stream = new FileStream
                        (
                        this.configReader.Filename,
                        FileMode.OpenOrCreate,
                        FileAccess.Write,
                        FileShare.Read
                        )
                        )
                    {
                        using (var writer = new StreamWriter(stream, Encoding.Unicode))
                        {
                            foreach (Page p in Pages)
                            {
                                foreach (string str in p.ToStrings())
                                {
                                    writer.WriteLine(str);
                                }
                            }
                            writer.Flush();
                        }
                    }
                }
                catch (SecurityException sex)
                {
                    _ = sex;
                }
            }
        }

        [Browsable(false)]
        public CompatibilityModes CompatibilityMode
        {
            get
            {
                return _compatibilityMode;
            }
            set
            {
                // Assigning the current value does nothing. A real change updates the field first,
                // so SetServices sees the new mode.
                if (_compatibilityMode == value)
                    return;
                _compatibilityMode = value;
                SetServices();
            }
        }

        /// <summary>
        /// The font resolver.
        /// </summary>
        /// <remarks>If this member is set then <see cref="Core.Document.FontsLookup"/> is ignored.</remarks>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IFontResolver FontResolver { get; set; }

        protected internal override short DocumentVersion
        {
            // Ties the written document version to the mode: GDI writes 12 and cross-platform
            // writes 13, the same threshold that _coreDocument_LoadCompleted applies when reading.
            get { return _compatibilityMode == CompatibilityModes.GDI ? (short)12 : (short)13; }
        }

        /// <summary>
        /// Combines one renderer flag with one platform flag. For example, cross-platform mode on
        /// Unix gives 0x02 | 0x200 = 0x202, and GDI mode always gives 0x101 whatever the platform.
        /// </summary>
        protected internal override int RenderingInformation
        {
            get
            {
                // Default: GDI
                if (_compatibilityMode == CompatibilityModes.GDI)
                    return (int)(RenderingModes.Default);
                switch (_compatibilityMode)
                {
                    case CompatibilityModes.CrossPlatform:
                        {
                            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                            {
                                return (int)(RenderingModes.RenriNo | RenderingModes.Windows);
                            }
                            if (Environment.OSVersion.Platform == PlatformID.Unix)
                            {
                                return (int)(RenderingModes.RenriNo | RenderingModes.Unix);
                            }
                            if (Environment.OSVersion.Platform == PlatformID.MacOSX)
                            {
                                return (int)(RenderingModes.RenriNo | RenderingModes.MacOSx);
                            }
                            return (int)(RenderingModes.RenriNo | RenderingModes.Other);
                        }
                    default:
                        return (int)(RenderingModes.RenriNo | RenderingModes.Other);
                }
            }
            set
            {
                // Any value other than exactly 0x101 selects CrossPlatform. For example, 0x01 on
                // its own, without the Windows bit, is read as cross-platform.
                if (value == (int)RenderingModes.Default)
                    _compatibilityMode = CompatibilityModes.GDI;
                else
                    _compatibilityMode = CompatibilityModes.CrossPlatform;
            }
        }

        public ITextLayoutService TextLayoutService { get; private set; }

        public IImagePersistenceService ImagePersistenceService { get; private set; }

        /// <summary>
        /// The GDI services are shared singleton instances. The cross-platform branch creates a new
        /// text layout service on each call, built from DeviceInfo.Default.
        /// </summary>
        private void SetServices()
        {
            if (_compatibilityMode == CompatibilityModes.GDI)
            {
                TextLayoutService = GdiTextLayoutService.Instance;
                ImagePersistenceService = GdiImagePersistenceService.Instance;
            }
            else
            {
                TextLayoutService = new GcTextLayoutService(DeviceInfo.Default);
                ImagePersistenceService = GcImagePersistenceService.Instance;
            }
        }

        /// <summary>
        /// Each new page gets the services in effect when it is created, so the mode should be
        /// settled before pages are added.
        /// </summary>
        protected override void OnNewPage(Page page)
        {
            page.TextLayoutService = TextLayoutService;
            page.ImagePersistenceService = ImagePersistenceService;
        }

        [Browsable(false)]
        [DataMember]
        public byte[] Content
        {
            // Serializes the whole document in the ARNet format into memory and returns the bytes.
            // Each read performs a complete save.
            get
            {
                using (MemoryStream memory = new MemoryStream())
                {
                    Save(memory, RdfFormat.ARNet);
                    return memory.ToArray();
                }
            }
            set
            {
                // Loading from bytes goes through Load(Stream), which uses the current
                // ImagePersistenceService. The mode therefore needs to be set before this
                // assignment.
                using (MemoryStream memory = new MemoryStream(value))
                {
                    Load(memory);
                }
            }
        }

        /// <summary>
        /// Gets the printer object associated with this document.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public Printer Printer
        {
            get
            {
                if (printer == null)
                {
                    // Created on first access. The controller is requested through the lambda each
                    // time it is needed, so it uses the factory resolved by the static
                    // constructor.
                    printer = new Printer(
                        () => PrintControllerFactory?.CreatesPrintController(),
                        PrintProgressEventHandler,
                        PrintAbortedEventHandler,
                        PrintingThreadErrorHandler);

                    // The printer starts with the document's current name, and the Name setter
                    // keeps the two in sync from then on.
                    printer.DocumentName = Name;
                }
                return printer;
            }
        }

        /// <summary>
        /// Gets the print options.
        /// </summary>
        public PrintOptions PrintOptions
        {
            get { return
                    _printOptions; }
        }

        /// <summary>
        /// Gets or sets the array of bytes representing the serialized printer settings.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [DataMember]
        public override byte[] PrinterSettings
        {
            // Reading this property creates the Printer if it does not exist yet. The settings are
            // written through a BinaryWriter and returned as a byte array.
            get
            {
                MemoryStream ms = new MemoryStream();
                using (BinaryWriter writer = new BinaryWriter(ms))
                {
                    Printer.SaveSettings(writer);
                    return ms.ToArray();
                }
            }
            set
            {
                // A null array is ignored. Otherwise the settings are loaded into the Printer
                // first and then stored in the base class.
                if (value == null) return;
                using (BinaryReader reader = new BinaryReader(new MemoryStream(value)))
                {
                    Printer.LoadSettings(reader);
                }
                base.PrinterSettings = value;
            }
        }

        public override string Name
        {
            get => base.Name;
            set
            {
                base.Name = value;
                // Goes through the Printer property, so renaming a document also creates its
                // Printer if none exists.
                Printer.DocumentName = value;
            }
        }

        /// <summary>
        /// Enables/disables on-disk caching of page contents images.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public bool CacheToDisk
        {
            get
            {
                return CacheToDiskEnabled;
            }
            set
            {
                // Enabling caching passes the current image persistence service, so the cache
                // follows the active compatibility mode.
                if (value)
                    EnableCacheToDisk(ImagePersistenceService);
                else
                    DisableCacheToDisk();
            }
        }

        public event PrintAbortedEventHandler PrintAborted;
        public event PrintProgressEventHandler PrintProgress;
        public event PrintingThreadErrorEventHandler PrintingThreadErrorEvent;

        /// <summary>
        /// Populates the serialization information with the data of this document.
        /// </summary>
        /// <param name="info">Serialization information.</param>
        /// <param name="context">Serialization context.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // These four keys must match the names read by the serialization constructor.
            info.AddValue("Content", Content);
            info.AddValue("Printer", PrinterSettings);
            info.AddValue("Name", Name);
            info.AddValue("CompatibilityMode", CompatibilityMode);
        }

        /// <summary>
        /// Each forwarder copies the delegate into a local before testing and invoking it, so a
        /// handler removed in between cannot cause a null call. The document, not the Printer, is
        /// passed as sender.
        /// </summary>
        private void PrintProgressEventHandler(object sender, PrintProgressEventArgs e)
        {
            var handler = PrintProgress;
            if (handler != null)
                handler(this, e);
        }

        private void PrintAbortedEventHandler(object sender, EventArgs e)
        {
            var handler = PrintAborted;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        private void PrintingThreadErrorHandler(Exception e)
        {
            var handler = PrintingThreadErrorEvent;
            if (handler != null)
                handler(this, new PrintingThreadErrorEventArgs(e));
        }

        /// <summary>
        /// Forces to use reloaded printer from default printers when printing. Changes made in <see cref="SectionDocument.PrintOptions"/> are kept. 
        /// </summary>
        public void ResetPrinter()
        {
            // The old printer's name is kept, and the instance is disposed and cleared. The
            // Printer getter then builds a fresh one that is given the kept name. If no printer
            // existed, the new one receives an empty name. PrintOptions is a separate field, so it
            // is unaffected.
            var printerName = string.Empty;
            if (printer != null)
            {
                printerName = printer.PrinterName;
                printer.Dispose();
                printer = null;
            }
            Printer.PrinterName = printerName;
        }

        /// <summary>
        /// Loads a document from the specified <see cref="Stream"/>.
        /// </summary>
        /// <param name="stream">The specified <see cref="Stream"/> to load document from.</param>
        public void Load(Stream stream)
        {
            // Both Load overloads pass the current ImagePersistenceService, so images are restored
            // with the services of the mode active before the load.
            Load(stream, ImagePersistenceService);
        }

        /// <summary>
        /// Loads a document in the specified file.
        /// </summary>
        /// <param name="fileName">The file to load document from.</param>
        [FileIOPermission(SecurityAction.Demand)]
        public void Load(string fileName)
        {
            Load(fileName, ImagePersistenceService);
        }
    }
}
