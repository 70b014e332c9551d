namespace GrapeCity.QuaveRen.Document
{
	using Core.Document;
	using Document.Text;
	using GrapeCity.QuaveRen.Drawing.Core;
	using Printing;
	using Section;
	using System;
	using System.ComponentModel;
	using System.IO;
	using System.Runtime.Serialization;
	using System.Xml.Serialization;
	using Tools;
	using Core.Document.Drawing.Gc;
	using FontResolver;
	using Document.Drawing.Imaging;

	/// <summary>
	/// Represents an original section report done with the QuaveRen 
	/// engine. This is the core object of the report.
	/// </summary>
	[TypeConverter(typeof(DocumentTypeConverter))]
	public partial class SectionDocument : GenericDocument<Page, PagesCollection>
	{
		private static IFontsFactory _fonts;
		private Printer _printer;
		private readonly PrintOptions _printOptions;
		private CompatibilityModes _compatibilityMode;
		/// <summary>
		/// Gets or sets custom user font resolver 
		/// </summary>
		private IFontResolver _fontResolver;
		private LineBreakingAlgorithm _lineBreaking;

		private static IFontsFactory Fonts => _fonts ?? (_fonts = GlobalFonts.Fonts);

		/// <summary>
		/// Specifies the algorithm that will be used for line breaking.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public LineBreakingAlgorithm
		LineBreaking => _lineBreaking;

		/// <summary>
		/// Sets specified line breaking algorithm to the document.
		/// </summary>
		/// <param name="lineBreaking">Line breaking algorithm.</param>
		[Browsable(false)]
		public void SetLineBreaking(LineBreakingAlgorithm
		lineBreaking)
		{
			// Only stored. An existing text layout service keeps the line breaking it was built
			// with until SetServices runs again.
			_lineBreaking = lineBreaking;
		}

		/// <summary>
		/// Occurs when <see cref="SectionDocument.FontResolver">FontResolver</see> property value is changed.
		/// </summary>
		internal event Action FontResolverChanged;

		/// <summary>
		/// Gets or sets document compatibility mode. Affects line breaking algorithm and images conversion.
		/// </summary>
		[Browsable(false)]
		public CompatibilityModes CompatibilityMode
		{
			get => _compatibilityMode;
			set
			{
				if (_compatibilityMode == value) return;
				_compatibilityMode = value;
				SetServices();
			}
		}

		/// <summary>
		/// Gets or sets custom font resolver. Allows assign specific fonts in reports.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[XmlIgnore]
		public IFontResolver FontResolver
		{
			get => _fontResolver;
			set
			{
				if (_fontResolver == value) return;
				_fontResolver = value;
				SetServices();
				// Raised after the services are rebuilt, so handlers see the new ones.
				FontResolverChanged?.Invoke();
			}
		}

		/// <summary>
		/// Gets the version of the document format.
		/// </summary>
		protected override short DocumentVersion =>
			_compatibilityMode != CompatibilityModes.Default ? (short)13 : (short)12;

		/// <summary>
		/// Gets or sets the render algorithm that will be used to generate the content 
		/// of the report. The values of this property are the flags of 
		/// <see cref="RenderingModes">rendering modes</see>
		/// </summary>
		protected override int RenderingInformation
		{
			get
			{
				RenderingModes mode;
				switch (_compatibilityMode)
				{
					case CompatibilityModes.Default:
						// Default already includes the Windows bit (257), so it is returned
						// without the OS flag being appended.
						return (int)RenderingModes.Default;
					default:
						mode = RenderingModes.RenriNo;
						switch (LineBreaking)
						{
							case LineBreakingAlgorithm
							.LegacyWrapping:
								mode |= RenderingModes.GcDocsWithLegacyLineBreaking;
								break;
						}

						break;
				}

				// Example: CrossPlatform with legacy wrapping on Unix gives 2|16|512 = 530.
				if (Environment.OSVersion.Platform == PlatformID.Win32NT)
					return (int)mode | (int)RenderingModes.Windows;
				if (Environment.OSVersion.Platform == PlatformID.Unix)
					return (int)mode | (int)RenderingModes.Unix;
				if (Environment.OSVersion.Platform == PlatformID.MacOSX)
					return (int)mode | (int)RenderingModes.MacOSx;
				return (int)mode | (int)RenderingModes.Other;
			}
			set
			{
				// The switch has only a default branch, so every value takes it. Bit 16 alone
				// picks the line breaking. On Windows only an exact 257 (GDI|Windows) gives
				// Default mode; any other value, such as 530, gives CrossPlatform. On other
				// systems the mode is left as it is.
				switch (value & ~(int)(RenderingModes.Default))
				{
					default:
						_lineBreaking = (value & (int)RenderingModes.GcDocsWithLegacyLineBreaking) != 0
							? LineBreakingAlgorithm.LegacyWrapping
							: LineBreakingAlgorithm.UAX14Wrapping;
						if (Internal.ControlAttributeWriter.IsWindows)
							CompatibilityMode = value == (int)RenderingModes.Default
								? CompatibilityModes.Default
								: CompatibilityModes.CrossPlatform;
						break;
				}
			}
		}

		/// <summary>
		/// Gets the text layout service.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[XmlIgnore]
		public ITextLayoutService TextLayoutService { get; private set; }

		/// <summary>
		/// Gets the image converter service.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[XmlIgnore]
		public IImageConverterService ImageConverterService { get; private set; }

		/// <summary>
		/// Rebuilds both services from the mode and the font resolver. It runs again on every
		/// change to either of them.
		/// </summary>
		private void SetServices()
		{
			if (Internal.ControlAttributeWriter.IsWindows && _compatibilityMode == CompatibilityModes.Default)
			{
				try
				{
					// Null-conditional calls yield null when a factory is unavailable. Exceptions
					// are swallowed, so both cases end in the fallback below.
					TextLayoutService = WinCoreTools.GetGdiTextLayoutServiceFactory()?.Create();
					ImageConverterService = WinCoreTools.GetGdiImageConvertServiceFactory()?.Create();
				}
				catch (Exception)
				{
				}

				if (TextLayoutService == null || ImageConverterService == null)
					_compatibilityMode = CompatibilityModes.CrossPlatform;
			}

			if (_compatibilityMode != CompatibilityModes.CrossPlatform)
				return;

			// A custom resolver takes priority over the global fonts. FontsFactory.Instance is
			// used when the global fonts are null.
			Core.Document.Drawing.Gc.IDocumentFontsFactory docFonts =
				this.FontResolver != null ? new CustomDocumentFontsFactory(this.FontResolver) : new CustomDocumentFontsFactory(Fonts ?? FontsFactory.Instance);
			TextLayoutService = new GcTextLayoutService(docFonts,
				new GcTextLayoutService.TextSettings { LineBreaking = LineBreaking });

			if (Internal.ControlAttributeWriter.IsWindows)
			{
				try
				{
					ImageConverterService = WinCoreTools.GetGdiImageConvertServiceFactory()?.Create();
				}
				catch (Exception)
				{
				}
			}

			// A GDI converter obtained on Windows is kept even in cross-platform mode.
			if (ImageConverterService != null)
				return;

			IImageConverterService imageSvc = null;
			if (Internal.ControlAttributeWriter.IsWindows)
			{
				try
				{
					imageSvc = WinCoreTools.GetGdiImageConvertServiceFactory()?.Create();
				}
				catch (Exception)
				{
				}
			}
			// The fallback delegate returns null when no GDI converter exists, which is always the
			// case off Windows.
			ImageConverterService =
				new GcImageConverterService(docFonts,
					stream => imageSvc?.Convert(stream, new[] { ImageFormat.Png }, false).MemoryStream);
		}

		/// <summary>
		/// Called when new page is created
		/// </summary>
		protected override void OnNewPage(Page page)
		{
			// Pages keep the services current when they were created; later mode changes do not
			// update them.
			page.TextLayoutService = TextLayoutService;
			page.ImageConverterService = ImageConverterService;
		}

		/// <summary>
		/// Gets or sets the content of the report.
		/// </summary>
		[Browsable(false)]
		[DataMember]
		public byte[] Content
		{
			get
			{
				// Each read performs a full save in Rdlx format. Setting the property replaces the
				// document by loading the bytes.
				using var stream = new MemoryStream();
				Save(stream, RdfFormat.Rdlx);
				return stream.ToArray();
			}
			set
			{
				using var stream = new MemoryStream(value);
				Load(stream);
			}
		}

		/// <summary>
		/// Gets the printer object.
		/// </summary>
		[Browsable(false)]
		[XmlIgnore]
		public Printer Printer
		{
			get
			{
				if (_printer == null)
				{
					IWinPrinter winPrinter = null;
					// A Windows printer is used only on Windows in a fully trusted domain;
					// otherwise the Printer gets null.
					if (Internal.ControlAttributeWriter.IsWindows && AppDomain.CurrentDomain.IsFullyTrusted)
						winPrinter = WinCoreTools.GetWinPrinter();
					_printer = new Printer(winPrinter)
					{
						DocumentName = Name
					};
				}

				return _printer;
			}
		}

		/// <summary>
		/// Allows overriding general print behaviour by configuring some of the settings stored in the printer instance.
		/// </summary>
		public PrintOptions PrintOptions => _printOptions;

		/// <summary>
		/// Get or set the printer Windows settings from serialized object array.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[DataMember]
		public override byte[] PrinterSettings
		{
			get
			{
				var res = new MemoryStream();
				using (var bs = new BinaryWriter(res))
				{
					Printer.SaveSettings(bs);
					return res.ToArray();
				}
			}
			set
			{
				//this set might be called many times, especially when some 
				//serializer is used.
				if (value == null) return;
				using (var reader = new BinaryReader(new MemoryStream(value)))
				{
					Printer.LoadSettings(reader);
				}

				// The base copy is stored only after the printer has accepted the settings.
				base.PrinterSettings = value;
			}
		}

		/// <summary>
		/// Gets or sets the document name.
		/// </summary>
		public override string Name
		{
			get => base.Name;
			set
			{
				base.Name = value;
				// Reading Printer here creates it, so setting Name always creates the printer.
				Printer.DocumentName = value;
			}
		}

		/// <summary>
		/// Gets or sets value indicating whether to cache document pages to disk.
		/// </summary>
		[Browsable(false)]
		[XmlIgnore]
		public bool CacheToDisk
		{
			get => CacheToDiskEnabled;
			set
			{
				if (value)
				{
					// The cache gets the image converter current at the time it is enabled.
					EnableCacheToDisk(ImageConverterService);
				}
				else
				{
					DisableCacheToDisk();
				}
			}
		}

		/// <summary>
		/// Occurs when print operation is aborted.
		/// </summary>
		public event PrintAbortedEventHandler PrintAborted;

		/// <summary>
		/// Occurs when a print operation is running.
		/// </summary>
		public event PrintProgressEventHandler PrintProgress;

		/// <summary>
		/// Occurs when a print operation occurs an exception on the printing thread.
		/// </summary>
		public event PrintingThreadErrorEventHandler PrintingThreadErrorEvent;

		public SectionDocument(string name)
			: this()
		{
			Name = name;
		}
		/// <summary>
		/// The keys must match those written in GetObjectData.
		/// </summary>
		protected SectionDocument(SerializationInfo info, StreamingContext context)
		{
			Content = (byte[])info.GetValue("Content", typeof(byte[]));
			PrinterSettings = (byte[])info.GetValue("Printer", typeof(byte[]));
			Name = (string)info.GetValue("Name", typeof(string));
			CompatibilityMode = (CompatibilityModes)info.GetValue("CompatibilityMode", typeof(CompatibilityModes));
		}

		private void _coreDocument_LoadCompleted(object sender, EventArgs e)
		{
			// Files of version 12 or lower open in Default mode, newer ones in CrossPlatform. This
			// is applied only on Windows.
			if (PagesInternal.FileVersion.HasValue && Internal.ControlAttributeWriter.IsWindows)
				CompatibilityMode = PagesInternal.FileVersion <= 12
					? CompatibilityModes.Default
					: CompatibilityModes.CrossPlatform;
		}

		#region Serialization
		/// <summary>Sets object data for serialization.</summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("Content", Content);
			info.AddValue("Printer", PrinterSettings);
			info.AddValue("Name", Name);
			info.AddValue("CompatibilityMode", CompatibilityMode);
		}
		#endregion // Serialization

		/// <summary>
		/// Resets printer in the document to use default system printer.
		/// </summary>
		public void ResetPrinter()
		{
			// Keeps the chosen printer name across the reset; empty when no printer had been
			// created yet.
			var name = _printer?.PrinterName ?? string.Empty;
			_printer = null;
			Printer.PrinterName = name;
		}

		/// <summary>
		/// Loads document from a stream.
		/// </summary>
		public void Load(Stream stream)
		{
			Load(stream, ImageConverterService);
		}

		/// <summary>
		/// Loads document from the file.
		/// </summary>
		public void Load(string fileName)
		{
			Load(fileName, ImageConverterService);
		}

		[Flags]
		private enum RenderingModes
		{
			GDI = 1,
			RenriNo = 2,
			GcDocsWithLegacyLineBreaking = 16,
			//Runtime specific OS.
			Windows = 256,
			Unix = 512,
			MacOSx = 1024,
			Other = 2048,
			/// <summary>
			/// 257 is GDI | Windows.
			/// </summary>
			Default = 257,
		}
	}
}
