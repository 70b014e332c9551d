using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Xml.Serialization;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.FontResolver;
using GrapeCity.QuaveRen.Configuration;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gc;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gdi;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Extensibility.Printing;
using Printer = GrapeCity.QuaveRen.Extensibility.Printing.Printer;

namespace GrapeCity.QuaveRen.Document
{
	/// <summary>
	/// Represents complied reports (rdf files) which could serialized and deserialized.
	/// </summary>
	/// <remarks>
	/// An instance of this class represents complied reports (rdf files) which could serialized and deserialized.
	/// You can save an instance of this class to a stream, byte array or database.
	/// You can build a custom preview for a report based on an instance of this class, and also you can process its content (pages).
	/// </remarks>
	[TypeConverter(typeof(DocumentTypeConverter))]
	public partial class SectionDocument : GenericDocument<Page, PagesCollection>
	{
		private static readonly bool IsWindows = Environment.OSVersion.Platform == PlatformID.Win32NT;
		private readonly PrintOptions _printOptions = PrintOptions.CreateDefault();
		private static readonly object _lock = new object();
        private static IFontsFactory _fonts;
        private static IPrintControllerFactory _printControllerFactory;
        private static LineBreakingAlgorithm _lineBreakingGlobal;
        private LineBreakingAlgorithm _lineBreaking = _lineBreakingGlobal;
        private Printer printer;
        private bool disposed;
        /// <summary>
        /// Bit flags stored as the document's rendering information: one renderer bit, an optional
        /// legacy line-breaking bit and one OS bit. Default is 1|256 = 257.
        /// </summary>
        [Flags]
		private enum RenderingModes
		{
			GDI = 1,
			RenriNo = 2,
            GcDocsWithLegacyLineBreaking=16,
			Windows = 256,
			Unix = 512,
			MacOSx = 1024,
			Other = 2048,

			Default = GDI | Windows
		}

        static SectionDocument()
        {
            //https://docs.microsoft.com/en-us/dotnet/framework/app-domains/best-practices-for-assemblies-and-appdomains
            //Until there is a way to load assemblies into the appropriate AppDomains, they should avoid causing the default AppDomain to load either Windows Forms or ASP.NET. We therefore recommend that none of the extension assemblies provided by the Common Language Runtime be used.
            try
            {
                System.Reflection.Assembly ardAssembly = null;
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    if (assembly == null || assembly.FullName == null) continue;
                    // Spaces are stripped and case is ignored, so display names formatted
                    // differently still match. Loaded assemblies are checked before Load is
                    // attempted, and this assembly is the final fallback.
                    if ("GrapeCity.QuaveRen, Version=16.3.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff".Replace(" ", string.Empty).Equals(assembly.FullName.Replace(" ", string.Empty),StringComparison.InvariantCultureIgnoreCase))
                    {
                        ardAssembly = assembly;
                        break;
                    }
                }
                if (ardAssembly == null)
                {
                    try
                    {
                        ardAssembly = System.Reflection.Assembly.Load("GrapeCity.QuaveRen, Version=16.3.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff");
                    }
                    catch
                    {
                        ardAssembly = typeof(SectionDocument).Assembly;
                    }
                }
                if (ardAssembly != null)
                {
                    var settingsType = ardAssembly.GetType("GrapeCity.QuaveRen.Configuration.SettingsExtensions", false, true);
                    if (settingsType != null)
                    {
                        // The global setting is read once, when the type is initialized. Each new
                        // instance copies it into _lineBreaking. On any failure the default enum
                        // value is kept.
                        _lineBreakingGlobal = (LineBreakingAlgorithm) settingsType.GetProperty("LineBreaking", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public).GetValue(null);
                    }
                }
            }
            catch
            {
                //pass null;
            }
        }
        private static IPrintControllerFactory PrintControllerFactory
        {
	        get
	        {
		        // Printing through the factory needs Windows and full trust. Otherwise null is
		        // returned and the printer gets no controller.
		        if (!IsWindows) return null;
		        if (!AppDomain.CurrentDomain.IsFullyTrusted) return null;
                // Double-checked lock. A failed lookup leaves the field null, so the assembly
                // search runs again on every call until it succeeds.
                if (_printControllerFactory != null) return _printControllerFactory;
                lock (_lock)
                {
	                if (_printControllerFactory != null) return _printControllerFactory;
                    try
                    {
                        System.Reflection.Assembly win = null;
                        foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                        {
                            if (assembly == null || assembly.FullName == null) continue;
                            if ("GrapeCity.QuaveRen.Win, Version=16.3.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff".Replace(" ", string.Empty).Equals(assembly.FullName.Replace(" ", string.Empty), StringComparison.InvariantCultureIgnoreCase))
                            {
                                win = assembly;
                                break;
                            }
                        }
                        if (win == null)
                        {
                            try
                            {
                                win = System.Reflection.Assembly.Load("GrapeCity.QuaveRen.Win, Version=16.3.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff");
                            }
                            catch
                            {
                                win = typeof(SectionDocument).Assembly;
                            }
                        }
                        if (win != null)
                        {
                            var factoryType = win.GetType("GrapeCity.QuaveRen.PrintControllerFactory", false, true);
                            if (factoryType != null)
                            {
                                _printControllerFactory = factoryType.GetField("Instance", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public).GetValue(null) as IPrintControllerFactory;
                            }
                        }
                    }
                    catch
                    {
	                    //pass null
                    }
                }
                return _printControllerFactory;
	        }
        }

        private static IFontsFactory Fonts
        {
	        get
	        {
		        // Same lookup and null-retry behaviour as PrintControllerFactory.
		        if (_fonts != null) return _fonts;
                lock (_lock)
                {
	                if (_fonts != null) return _fonts;
                    try
                    {
                        System.Reflection.Assembly ardAssembly = null;
                        foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                        {
                            if (assembly == null || assembly.FullName == null) continue;
                            if ("GrapeCity.QuaveRen, Version=16.3.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff".Replace(" ", string.Empty).Equals(assembly.FullName.Replace(" ", string.Empty), StringComparison.InvariantCultureIgnoreCase))
                            {
                                ardAssembly = assembly;
                                break;
                            }
                        }
                        if (ardAssembly == null)
                        {
                            try
                            {
                                ardAssembly = System.Reflection.Assembly.Load("GrapeCity.QuaveRen, Version=16.3.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff");
                            }
                            catch
                            {
                                ardAssembly = typeof(SectionDocument).Assembly;
                            }
                        }
                        if (ardAssembly != null)
                        {
                            var factoryType = ardAssembly.GetType("GrapeCity.QuaveRen.GlobalFonts", false, true);
                            if (factoryType != null)
                            {
                                _fonts = factoryType.GetProperty("Fonts", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public).GetValue(null) as IFontsFactory;
                            }
                        }
                    }
                    catch
                    {
                        //pass null
                    }
                }
                return _fonts;
	        }
        }
		/// <summary>
		/// Applied only when CompatibilityMode=GcDocuments.
		/// Defines a line break algorithms.
		/// </summary>
		/// <remarks>Defaults to <see cref="LineBreakingAlgorithm.Modern"/>, unless global <see cref="SettingsExtensions.LineBreaking">GlobalSettings.LineBreaking</see> overrides it.</remarks>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public LineBreakingAlgorithm LineBreaking => _lineBreaking;

		/// <summary>
		/// Required for deserializing to set line break algorithm.
		/// </summary>
		[Browsable(false)]
		public void SetLineBreaking(LineBreakingAlgorithm lineBreaking) => _lineBreaking = lineBreaking;
		/// <summary>
		/// Applied for hierarchical serialized document (cross-platform).
		/// Defines the <see cref="ITextLayoutService"/> which should be used to calculate text.<br/>
		/// Defaults to <see cref="CompatibilityModes.GdiText"/>.<br/>
		/// <b>Warning</b>: When <see cref="SectionDocument"/> instance was loaded from a stream or from an rdf file, this property is applied to this document immediately and will overwrite settings from the stream or from the rdf file, so you need to set it after file loading.
		/// </summary>
		[Browsable(false)]
		public CompatibilityModes CompatibilityMode
		{
			get => _compatibilityMode;
			set
			{
				// Services are rebuilt only when the value actually changes.
				if (_compatibilityMode == value) return;
				_compatibilityMode = value;
				SetServices();
			}
		}
		private CompatibilityModes _compatibilityMode;


		/// <summary>
		/// Defines the custom font resolver which should be used to load fonts by font family and style.<br/>
		/// The default is <see langword="null" /><br/>
		/// <b>Warning</b>: When <see cref="SectionDocument"/> instance was loaded from a stream or from an rdf file, the font resolver should be set before a call to Load method.
		/// If the font resolver is not set prior to the load operation, <see cref="InvalidOperationException"/> could be thrown by GcTextLayoutService.
		/// The behavior depends on fonts requested by the deserialized document.
		/// The document is designed to use pre-installed fonts - system fonts (in E1 compatibility mode), GlobalFonts, or own fonts embedded into a document (see <see cref="DataDynamicsReport.ResourceLoader"/>). The font resolver is used to additionally resolve other fonts that are not installed.
		/// <br/>
		/// <b>Important</b>: The reports saved with 16.x versions using GdiText, will use system fonts to resolve all the report fonts, and keep font references in the saved style object. On load, the document will use <see cref="FontResolver"/> to resolve these fonts if the system ones are not available.
		/// If the document is saved with GcText, it will keep the font family and style in the style object. The FontResolver will be used to resolve all the fonts to be embedded into the document.
		///	</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[XmlIgnore]
		public IFontResolver FontResolver
		{
			get => _fontResolver;
			set
			{
				// The resolver is compared by reference, and any new instance rebuilds the
				// services.
				if (ReferenceEquals(_fontResolver, value)) return;
				_fontResolver = value;
				SetServices();
			}
		}
		private IFontResolver _fontResolver;
		/// <summary>
		/// This pairs with the load handler: version 12 or lower is read back as GdiText, and
		/// anything higher as GcText.
		/// </summary>
		protected override short DocumentVersion => _compatibilityMode switch
		{
			CompatibilityModes.GdiText => 12,
			_ => 13
		};

		protected override int RenderingInformation
		{
			get
			{
				if (_compatibilityMode == CompatibilityModes.GdiText) return (int)RenderingModes.Default;
				// Worked values: GdiText always gives 1|256 = 257; GcText on Windows gives 2|256 =
				// 258 with Modern line breaking and 2|16|256 = 274 with Standard. On Linux the OS
				// bit is 512 instead of 256.
				return (int)((RenderingModes.RenriNo | (_lineBreaking == LineBreakingAlgorithm.Standard ? RenderingModes.GcDocsWithLegacyLineBreaking : 0)) | (Environment.OSVersion.Platform switch
				{
					PlatformID.Win32NT => RenderingModes.Windows,
					PlatformID.Unix => RenderingModes.Unix,
					PlatformID.MacOSX => RenderingModes.MacOSx,
					_ => RenderingModes.Other
				}));
			}
			set
			{
				// Line breaking is read from bit 16 and assigned before the mode, so a mode change
				// rebuilds the text service with the loaded algorithm. For example, 274 gives
				// Standard and, on Windows, GcText, because only exactly 257 maps to GdiText.
				var previousLineBreaking = _lineBreaking;
				var previousMode = _compatibilityMode;
				_lineBreaking = (value & (int)RenderingModes.GcDocsWithLegacyLineBreaking) == 0 ? LineBreakingAlgorithm.Modern :LineBreakingAlgorithm.Standard;
				// Off Windows the compatibility mode is left as it is, so a document saved on
				// Windows with GDI rendering does not switch this instance to GDI services.
				if(IsWindows) CompatibilityMode = value == (int)RenderingModes.Default ? CompatibilityModes.GdiText : CompatibilityModes.GcText;
				if (_lineBreaking != previousLineBreaking && _compatibilityMode == previousMode) SetServices();
			}
		}
        /// <summary>
        /// Applied for hierarchical serialized document (cross-platform) and read-only.
        /// Returns a text layout service based on a current <see cref="CompatibilityMode"/>.
        /// </summary>
        [Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[XmlIgnore]
		public ITextLayoutService TextLayoutService { get; private set; }

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[XmlIgnore]
		public IImagePersistenceService ImagePersistenceService { get; private set; }

		private void SetServices()
		{
			switch (_compatibilityMode)
			{
				case CompatibilityModes.GdiText:
					TextLayoutService = GdiTextLayoutService.Instance;
					ImagePersistenceService = GdiImagePersistenceService.Instance;
					break;
				default:
					try
					{
						SetCrossPlatformServices();
					}
					catch
					{
						// Assigns the field directly rather than through the property, so the
						// setter does not call SetServices again. After any failure the document
						// reports and uses GdiText.
						_compatibilityMode = CompatibilityModes.GdiText;
						TextLayoutService = GdiTextLayoutService.Instance;
						ImagePersistenceService = GdiImagePersistenceService.Instance;
					}
					break;
			}
		}

		private void SetCrossPlatformServices()
		{
			// A custom resolver wins. Otherwise the global fonts are used, and the built-in
			// factory only when those could not be found.
			IDocumentFontsFactory fonts = FontResolver != null
				? new CustomDocumentFontsFactory(FontResolver)
				: new CustomDocumentFontsFactory(Fonts ?? FontsFactory.Instance);

			TextLayoutService = new GcTextLayoutService(fonts, new GcTextLayoutService.TextSettings
			{
				LineBreaking = LineBreaking,
			});
			ImagePersistenceService = GcImagePersistenceService.Instance;
		}

		protected override void OnNewPage(Page page)
		{
			// Services are attached when the page is added, so the mode and font resolver must be
			// set before pages are created or loaded.
			page.TextLayoutService = TextLayoutService;
			page.ImagePersistenceService = ImagePersistenceService;
		}
		/// <summary>
		/// Represents the content of the document as a byte array.
		/// </summary>
		[Browsable(false)]
		[DataMember]
		public byte[] Content
		{
			get
			{
				using (var ms = new MemoryStream())
				{
					// Each read serializes the whole document again in Native format.
					Save(ms, RdfFormat.Native);
					return ms.ToArray();
				}
			}
			set
			{
				// A null value makes the MemoryStream constructor throw ArgumentNullException.
				using (var ms = new MemoryStream(value))
				{
					Load(ms);
				}
			}
		}

		/// <summary>
		/// Gets printer wrapper instance that used to print the document to the printer.
		/// </summary>
		[Browsable(false), XmlIgnore]
		public Printer Printer => printer ??= new Printer(
			() => PrintControllerFactory?.CreatesPrintController(),
			PrintProgressEventHandler,
			PrintAbortedEventHandler,
			PrintingThreadErrorHandler)
		{ DocumentName = Name };

		/// <summary>
		/// Gets instance of <see cref="PrintOptions"/> associated with document.
		/// </summary>
		public PrintOptions PrintOptions => _printOptions;

		[Browsable(false)]
		[DataMember, EditorBrowsable(EditorBrowsableState.Never)]
		public override byte[] PrinterSettings
		{
			get
			{
				// Reading this property creates the printer if it does not yet exist.
				var stream = new MemoryStream();
				using (var binaryWriter = new BinaryWriter(stream))
					Printer.SaveSettings(binaryWriter);
				return stream.ToArray();
			}
			set
			{
				// Null keeps the current printer settings instead of resetting them.
				if (value == null) return;
				using (var reader = new BinaryReader(new MemoryStream(value)))
					Printer.LoadSettings(reader);
				base.PrinterSettings = value;
			}
		}

		/// <summary>
		/// Name of the document.
		/// </summary>
		/// <remarks>
		/// Name of the rdf file for a report which is loaded from a rdf file.
		/// </remarks>
		public override string Name
		{
			get => base.Name;
			set
			{
				base.Name = value;
				// Setting the name also creates the printer, so the name-taking constructor always
				// creates one.
				Printer.DocumentName = value;
			}
		}

		[Browsable(false), XmlIgnore]
		public bool CacheToDisk
		{
			get => CacheToDiskEnabled;
			set
			{
				// Caching uses the image service current at this moment, so set CompatibilityMode
				// first.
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
		/// Initializes a new instance of the <see cref="SectionDocument"/> class with a given name.
		/// </summary>
		/// <remarks>
		/// Name of the rdf file for a report which is loaded from a rdf file.
		/// </remarks>
		public SectionDocument(string name) : this() => Name = name;
		
		protected SectionDocument(SerializationInfo info, StreamingContext context)
		{
			Content = (byte[])info.GetValue("Content", typeof(byte[]));
			PrinterSettings = (byte[])info.GetValue("Printer", typeof(byte[]));
			Name = (string)info.GetValue("Name", typeof(string));
			// The mode is applied after Content is loaded so the saved mode overrides the one that
			// load derived from the file version. The key names must match those written in
			// GetObjectData.
			CompatibilityMode = (CompatibilityModes)info.GetValue("CompatibilityMode", typeof(CompatibilityModes));
		}

		protected override void Dispose(bool disposing)
		{
			// The flag stops the printer being disposed twice. The base class is always called.
			if (disposing && !disposed)
			{
				printer?.Dispose();
			}

			base.Dispose(disposing);
			disposed = true;
		}

		private void _coreDocument_LoadCompleted(object sender, EventArgs e)
		{
			//set SectionDocument compatibility mode according to deserialized document version
			if (IsWindows && PagesInternal.FileVersion != null)
				CompatibilityMode = (int?)PagesInternal.FileVersion <= 12 ? CompatibilityModes.GdiText : CompatibilityModes.GcText;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("Content", Content);
			info.AddValue("Printer", PrinterSettings);
			info.AddValue("Name", Name);
			info.AddValue("CompatibilityMode", CompatibilityMode);
		}

		/// <summary>
		/// These handlers re-raise the printer's events with this document as sender.
		/// </summary>
		private void PrintProgressEventHandler(object sender, PrintProgressEventArgs e) => PrintProgress?.Invoke(this, e);
		private void PrintAbortedEventHandler(object sender, EventArgs e) => PrintAborted?.Invoke(this, EventArgs.Empty);
		private void PrintingThreadErrorHandler(Exception e) => PrintingThreadErrorEvent?.Invoke(this, new PrintingThreadErrorEventArgs(e));

		/// <summary>
		/// Reset printer to a default system printer.
		/// </summary>
		public void ResetPrinter()
		{
			// The old printer name is kept and given to a freshly created printer, which resets
			// its other settings. With no printer yet, the name is empty.
			var name = printer == null ? string.Empty : printer.PrinterName;
			printer?.Dispose();
			printer = null;
			Printer.PrinterName = name;
		}

		/// <summary>
		/// Deserializes a document from a stream.
		/// </summary>
		/// <param name="stream"></param>
		public void Load(Stream stream) => Load(stream, ImagePersistenceService);

		/// <summary>
		/// Deserializes a document from a file.
		/// </summary>
		/// <param name="fileName"></param>
		[FileIOPermission(SecurityAction.Demand)]
		public void Load(string fileName) => Load(fileName, ImagePersistenceService);


	}
}
