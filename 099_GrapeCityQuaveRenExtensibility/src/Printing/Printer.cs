using System;
using System.Drawing;
using System.Drawing.Printing;
using System.ComponentModel;
using System.IO;
using DataDynamics.QuaveRen;


namespace GrapeCity.QuaveRen.Extensibility.Printing
{
	/// <summary>
	/// Represents a printer to which the rendered document can be printed.
	/// </summary>
	/// <remarks>
	///		<para>
	///			Use this class to specify printing settings. For example, set the <see cref="System.Drawing.Printing.PrintDocument.PrintController"/>
	///			property to a non-standard value to perform printing in a non-standard way (by default, the <see cref="StandardPrintController"/> is used).
	///		</para>
	///		<para>
	///			Check the <see cref="HandleAsyncPrintingError"/> method to see if can be useful for advanced programming scenarios.
	///		</para>
	/// </remarks>
	[ToolboxItem(false)]
    public class Printer: PrintDocument
	{
		/// <summary>
		/// Orientation and paper size are cached, and these flags mark the caches as stale. They
		/// start true so that the first read takes its values from the printer's page settings.
		/// </summary>
		private bool _landscapeDirty = true;
		private bool _paperSizeDirty = true;
		/// <summary>
		/// Fallback paper size in inches (8.5 x 11). These values are returned while the printer
		/// settings are not valid, until a valid printer fills the cache.
		/// </summary>
		private float _paperHeight = 11;
		private float _paperWidth = 8.5f;
		private bool _landscape;
        /// <summary>
        /// Static, so every Printer instance shares the one virtual paper list, which is built once
        /// on first use.
        /// </summary>
        private static PrinterSettings.PaperSizeCollection __paperSizes;
		private PaperSize _paperSize;
		private bool _isPrinterSettingsValid;
		private bool _printerSettingsDirty;
		private string _printerName;
		private bool _isVirtual;
		private bool _isVirtualDirty = true;
        private PaperSize _defaultPaperSize;

        /// <summary>
        /// Cached once it is read. A virtual printer uses the first virtual entry (Letter), and a
        /// real printer uses its default page settings. The PaperSize setter clears the cache for a
        /// real printer so the next read picks up the new size.
        /// </summary>
        PaperSize DefaultPaperSize
        {
            get
            {
                if (_defaultPaperSize == null)
                {
                    _defaultPaperSize = IsVirtual ? PaperSizes[0] : DefaultPageSettings.PaperSize;
                }
                return _defaultPaperSize;
            }
        }

        private PrintControllerEventsProvider _eventsProvider;

		/// <summary>
		/// Initializes a new instance of the <see cref="Printer"/> class.
		/// </summary>
        public Printer()
            : this(null, null, null, null)
		{

		}

	    /// <summary>
	    /// Bit flags written at the start of SaveSettings output. They tell LoadSettings which
	    /// fields follow. The values must stay stable, or settings saved earlier will be read
	    /// wrongly.
	    /// </summary>
	    private enum SaveFlags : uint
		{
			Landscape = 1,
			Paperkind = 2,
			Papersize = 4
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="Printer"/> class.
        /// </summary>
        /// <param name="printControllerInitializer">callback to be used to create print controller in the instance of Printer.</param>
        /// <param name="printProgress">Event handler for the Progress event.</param>
        /// <param name="printAborted">Event handler for the Aborted event.</param>
        /// <param name="printingThreadErrorEventHandler">event handler for errors that occur in printing thread.
        /// This handler are invoked before print controller events are sent.
        /// It's useful for applications that require both to handle error in print thread and to log them.</param>
	    public Printer(Func<PrintController> printControllerInitializer, 
            PrintProgressEventHandler printProgress, 
            PrintAbortedEventHandler printAborted, 
            Action<Exception> printingThreadErrorEventHandler)
	    {
            // The events provider has to exist before any PrintController is assigned, because the
            // PrintController setter detaches and attaches through it.
            _eventsProvider = new PrintControllerEventsProvider(printProgress, printAborted);
			// create and initialize PrintDocument to gain most of its properties initialized as they are default
			DefaultPageSettings = DefaultPageSettings;
			// Sizes are in hundredths of an inch, so 850 x 1100 is 8.5 x 11 inches (Letter).
			_paperSize = new DDPaperSize(PaperKind.Letter, "Letter", 850, 1100);
			_printerSettingsDirty = true;

		    _printControllerInitializer = printControllerInitializer;

			_asyncPrintingErrorHandler = printingThreadErrorEventHandler;

        }

		/// <summary>
		/// Reinitializes the properties.
		/// </summary>
		/// <remarks>
		/// 	You should invoke this method if you are accessing Printer instance from the one thread, while printing is done in
		/// 	another.
		/// </remarks>
		public void Reinitialize()
		{
			_paperSizeDirty = true;
			_defaultPaperSize = null;
			_landscapeDirty = true;
	
			_printerSettingsDirty = true;
			_isVirtualDirty = true;
		}

	    /// <summary>
	    /// Computes the validity flag once per invalidation and caches it. A virtual printer always
	    /// counts as invalid, so real printer settings are never touched for it.
	    /// </summary>
	    private void EnsurePrinterSettingsValid()
		{
			if(_printerSettingsDirty )
			{
				_isPrinterSettingsValid = !IsVirtual && PrinterSettings.IsValid;
				_printerSettingsDirty = false;
			}


		}

        /// <summary>
        /// indicates if printer is virtual.
        /// </summary>
		private bool IsVirtual
		{
			get
			{
				if (_isVirtualDirty)
				{
					// An empty name, or a name that starts with "<", is treated as virtual without
					// querying any printer.
					_isVirtual = PrinterName.Length == 0 || PrinterName.StartsWith("<");
					
					if (!_isVirtual)
					{
						// A name that looks real is still treated as virtual when a fresh
						// PrintDocument reports its printer settings as not valid.
						using (PrintDocument doc = new PrintDocument())
						{
							doc.PrinterSettings.PrinterName = PrinterName;
							_isVirtual = !doc.PrinterSettings.IsValid;
						}
					}
					_isVirtualDirty = false;
				}
				return _isVirtual;
			}
		}

		/// <summary>
		/// Gets or sets the printer name.
		/// </summary>
		/// <value>The name of the printer.</value>
		/// <remarks>
		/// If printer name doesn't exists this class use default virtual printer. Virtual printer is created internally by
		/// ActiveReport and used to create real printer as QuaveRen isolate from printer driver.
		/// </remarks>
		public string PrinterName
		{
			get
			{
				if (_printerName == null)
				{
					// When the code is not running with full trust, the name falls back to "",
					// which makes the printer virtual.
					_printerName = SafeGraphics.IsFullTrust ? PrinterSettings.PrinterName : "";
				}
				return _printerName;
			}
			set
			{
				if (_printerName != value)
				{
					_printerName = value;
					// IsVirtual must be recomputed before PrinterSettings is touched, so that a
					// virtual name is never passed to the system printer settings.
					_isVirtualDirty = true;
					if (!IsVirtual)
						PrinterSettings.PrinterName = value;
					// invalidate flags
					_printerSettingsDirty = true;
					EnsurePrinterSettingsValid();
					_paperSizeDirty = true;
					_defaultPaperSize = null;
					_landscapeDirty = true;
				}
			}
		}

		/// <summary>
		/// Returns the width of the paper (in inches) uses for printing.
		/// </summary>
		public float PaperWidth
		{
			get
			{
				if (IsVirtual)
				{
					// Converts hundredths of an inch to inches, for example 850 / 100 = 8.5.
					return (float)_paperSize.Width / 100f;
				}

				EnsurePrinterSettingsValid();

				if (_isPrinterSettingsValid)
				{
					if (_paperSizeDirty)
					{
						// Width and height are refreshed together so the pair stays consistent.
						// PaperHeight repeats the same logic.
						_paperWidth = (float)DefaultPaperSize.Width / 100f;
						_paperHeight = (float)DefaultPaperSize.Height / 100f;
						_paperSizeDirty = false;
					}
					return _paperWidth;
				}
				else
				{
					// Without valid printer settings, this returns the last cached value, or the
					// 8.5-inch default.
					return _paperWidth;
				}
			}
		}

		/// <summary>
		/// Returns the height of the paper (in inches) uses for printing.
		/// </summary>
		public float PaperHeight
		{
			get
			{
				if (IsVirtual)
				{
					return (float)_paperSize.Height / 100F;
				}
				EnsurePrinterSettingsValid();

				if (_isPrinterSettingsValid)
				{
					if (_paperSizeDirty)
					{
						_paperWidth = (float)DefaultPaperSize.Width / 100f;
						_paperHeight = (float)DefaultPaperSize.Height / 100f;
						_paperSizeDirty = false;
					}
					return _paperHeight;
				}
				else
				{
					return _paperHeight;
				}
			}
		}

		/// <summary>
		/// Gets or sets whether to use a landscape (True) or portrait (False) orientation.
		/// </summary>
		public bool Landscape
		{
			get
			{
				EnsurePrinterSettingsValid();
				if (_landscapeDirty)
				{
					// The dirty flag is cleared only after a successful read from a valid printer,
					// so an invalid printer keeps retrying until the settings become valid.
					if (_isPrinterSettingsValid)
					{
						_landscape = DefaultPageSettings.Landscape;
						_landscapeDirty = false;
					}
				}
				return _landscape;
			}
			set
			{
				EnsurePrinterSettingsValid();
				// Only a valid real printer receives the orientation. Otherwise it is kept locally
				// and returned by the getter.
				if (_isPrinterSettingsValid)
				{
					DefaultPageSettings.Landscape = value;
					_landscape = value;
				}
				else
				{
					_landscape = value;
				}
			}
		}

		/// <summary>
		/// Collection of a available papersize in the printer.
		/// </summary>
		public PrinterSettings.PaperSizeCollection PaperSizes
		{
			get
			{
				if (IsVirtual)
					return __paperSizes ?? (__paperSizes = new PrinterSettings.PaperSizeCollection(InitVirtualPaperSizes()));
				else
					return PrinterSettings.PaperSizes;
			}
		}

		private static PaperSize[] InitVirtualPaperSizes()
		{
			// Fixed list of 77 virtual sizes in hundredths of an inch. Index 0 must stay Letter,
			// because DefaultPaperSize and PaperSize use PaperSizes[0] as the default.
			PaperSize[] A = new PaperSize[77];
			A[0] = new DDPaperSize(PaperKind.Letter, Resources.Letter, 850, 1100);
			A[1] = new DDPaperSize(PaperKind.LetterSmall, Resources.LetterSmall, 850, 1100);
			A[2] = new DDPaperSize(PaperKind.Tabloid, Resources.Tabloid, 1100, 1700);
			A[3] = new DDPaperSize(PaperKind.Ledger, Resources.Ledger, 1700, 1100);
			A[4] = new DDPaperSize(PaperKind.Legal, Resources.Legal, 850, 1400);
			A[5] = new DDPaperSize(PaperKind.Statement, Resources.Statement, 550, 850);
			A[6] = new DDPaperSize(PaperKind.Executive, Resources.Executive, 725, 1050);
			A[7] = new DDPaperSize(PaperKind.A3, Resources.A3, 1169, 1654);
			A[8] = new DDPaperSize(PaperKind.A4, Resources.A4, 827, 1169);
			A[9] = new DDPaperSize(PaperKind.A4Small, Resources.A4Small, 827, 1169);
			A[10] = new DDPaperSize(PaperKind.A5, Resources.A5, 583, 827);
			A[11] = new DDPaperSize(PaperKind.B4, Resources.B4, 1012, 1433);
			A[12] = new DDPaperSize(PaperKind.B5, Resources.B5, 717, 1012);
			A[13] = new DDPaperSize(PaperKind.Folio, Resources.Folio, 850, 1300);
			A[14] = new DDPaperSize(PaperKind.Quarto, Resources.Quarto, 846, 1083);
			A[15] = new DDPaperSize(PaperKind.Standard10x14, Resources.Standard10x14, 1000, 1400);
			A[16] = new DDPaperSize(PaperKind.Standard11x17, Resources.Standard11x17, 1100, 1700);
			A[17] = new DDPaperSize(PaperKind.Note, Resources.Note, 850, 1100);
			A[18] = new DDPaperSize(PaperKind.Number9Envelope, Resources.Number9Envelope, 388, 888);
			A[19] = new DDPaperSize(PaperKind.Number10Envelope, Resources.Number10Envelope, 413, 950);
			A[20] = new DDPaperSize(PaperKind.Number11Envelope, Resources.Number11Envelope, 450, 1038);
			A[21] = new DDPaperSize(PaperKind.Number12Envelope, Resources.Number12Envelope, 450, 1100);
			A[22] = new DDPaperSize(PaperKind.Number14Envelope, Resources.Number14Envelope, 500, 1150);
			A[23] = new DDPaperSize(PaperKind.CSheet, Resources.CSheet, 0, 0);
			A[24] = new DDPaperSize(PaperKind.DSheet, Resources.DSheet, 0, 0);
			A[25] = new DDPaperSize(PaperKind.ESheet, Resources.ESheet, 0, 0);
			A[26] = new DDPaperSize(PaperKind.DLEnvelope, Resources.DLEnvelope, 433, 866);
			A[27] = new DDPaperSize(PaperKind.C5Envelope, Resources.C5Envelope, 638, 902);
			A[28] = new DDPaperSize(PaperKind.C3Envelope, Resources.C3Envelope, 1276, 1803);
			A[29] = new DDPaperSize(PaperKind.C4Envelope, Resources.C4Envelope, 902, 1276);
			A[30] = new DDPaperSize(PaperKind.C6Envelope, Resources.Envelope6, 449, 638);
			A[31] = new DDPaperSize(PaperKind.C65Envelope, Resources.Envelope65, 449, 902);
			A[32] = new DDPaperSize(PaperKind.B4Envelope, Resources.B4Envelope, 984, 1390);
			A[33] = new DDPaperSize(PaperKind.B5Envelope, Resources.B5Envelope, 693, 984);
			A[34] = new DDPaperSize(PaperKind.B6Envelope, Resources.B6Envelope, 693, 492);
			A[35] = new DDPaperSize(PaperKind.ItalyEnvelope, Resources.ItalyEnvelope, 433, 906);
			A[36] = new DDPaperSize(PaperKind.MonarchEnvelope, Resources.MonarchEnvelope, 388, 750);
			A[37] = new DDPaperSize(PaperKind.PersonalEnvelope, Resources.PersonalEnvelope, 362, 650);
			A[38] = new DDPaperSize(PaperKind.USStandardFanfold, Resources.USStandardFanfold, 1487, 1100);
			A[39] = new DDPaperSize(PaperKind.GermanStandardFanfold, Resources.GermanStandardFanfold, 850, 1200);
			A[40] = new DDPaperSize(PaperKind.GermanLegalFanfold, Resources.GermanLegalFanfold, 850, 1300);
			A[41] = new DDPaperSize(PaperKind.IsoB4, Resources.IsoB4, 984, 1390);
			A[42] = new DDPaperSize(PaperKind.JapanesePostcard, Resources.JapanesePostcard, 394, 583);
			A[43] = new DDPaperSize(PaperKind.JapanesePostcardRotated, Resources.JapanesePostcardRotated, 583, 394);
			A[44] = new DDPaperSize(PaperKind.Standard9x11, Resources.Standard9x11, 900, 1100);
			A[45] = new DDPaperSize(PaperKind.Standard10x11, Resources.Standard10x11, 1000, 1100);
			A[46] = new DDPaperSize(PaperKind.Standard15x11, Resources.Standard15x11, 1500, 1100);
			A[47] = new DDPaperSize(PaperKind.InviteEnvelope, Resources.InviteEnvelope, 866, 866);
			A[48] = new DDPaperSize(PaperKind.LetterExtra, Resources.LetterExtra, 950, 1200);
			A[49] = new DDPaperSize(PaperKind.LegalExtra, Resources.LegalExtra, 950, 1500);
			A[50] = new DDPaperSize(PaperKind.TabloidExtra, Resources.TabloidExtra, 1169, 1800);
			A[51] = new DDPaperSize(PaperKind.A4Extra, Resources.A4Extra, 927, 1269);
			A[52] = new DDPaperSize(PaperKind.LetterTransverse, Resources.LetterTransverse, 850, 1100);
			A[53] = new DDPaperSize(PaperKind.A4Transverse, Resources.A4Transverse, 827, 1169);
			A[54] = new DDPaperSize(PaperKind.LetterExtraTransverse, Resources.LetterExtraTransverse, 950, 1200);
			A[55] = new DDPaperSize(PaperKind.APlus, Resources.APlus, 893, 1401);
			A[56] = new DDPaperSize(PaperKind.BPlus, Resources.BPlus, 1200, 1917);
			A[57] = new DDPaperSize(PaperKind.LetterPlus, Resources.LetterPlus, 850, 1269);
			A[58] = new DDPaperSize(PaperKind.A4Plus, Resources.A4Plus, 826, 1300);
			A[59] = new DDPaperSize(PaperKind.A5Transverse, Resources.A5Transverse, 583, 827);
			A[60] = new DDPaperSize(PaperKind.B5Transverse, Resources.B5Transverse, 717, 1012);
			A[61] = new DDPaperSize(PaperKind.A3Extra, Resources.A3Extra, 1269, 1753);
			A[62] = new DDPaperSize(PaperKind.A3Rotated, Resources.A3Rotated, 1654, 1169);
			A[63] = new DDPaperSize(PaperKind.A5Extra, Resources.A5Extra, 683, 926);
			A[64] = new DDPaperSize(PaperKind.B5Extra, Resources.B5Extra, 793, 1085);
			A[65] = new DDPaperSize(PaperKind.A2, Resources.A2, 1653, 2339);
			A[66] = new DDPaperSize(PaperKind.A3Transverse, Resources.A3Transverse, 1169, 1654);
			A[67] = new DDPaperSize(PaperKind.A3ExtraTransverse, Resources.A3ExtraTransverse, 1269, 1753);
			A[68] = new DDPaperSize(PaperKind.A6, Resources.A6, 413, 582);
			A[69] = new DDPaperSize(PaperKind.A6Rotated, Resources.A6Rotated, 582, 413);
			A[70] = new DDPaperSize(PaperKind.A5Rotated, Resources.A5Rotated, 827, 583);
			A[71] = new DDPaperSize(PaperKind.B4JisRotated, Resources.B4JisRotated, 1433, 1012);
			A[72] = new DDPaperSize(PaperKind.B5JisRotated, Resources.B5JisRotated, 1012, 717);
			A[73] = new DDPaperSize(PaperKind.B6Jis, Resources.B6Jis, 504, 717);
			A[74] = new DDPaperSize(PaperKind.B6JisRotated, Resources.B6JisRotated, 717, 504);
			A[75] = new DDPaperSize(PaperKind.Standard12x11, Resources.Standard12x11, 1200, 1100);
			// The last entry, PaperKind.Custom, is 12 x 11 inches.
			A[76] = new DDPaperSize(PaperKind.Custom, "ARCustomForm", 1200, 1100);
			return A;
		}

		/// <summary>
		/// Specifies the predefined size of the paper in the Printer instance.
		/// </summary>
		public PaperKind PaperKind
		{
			get
			{
				if (IsVirtual)
				{
					DDPaperSize dd = PaperSize as DDPaperSize;
					return dd != null ? dd.Kind : PaperSize.Kind;
				}
				return DefaultPaperSize.Kind;
			}

			set
			{
				// Returns the first entry whose Kind matches, so duplicate kinds resolve to the
				// earliest one. An unsupported kind throws ApplicationException.
				foreach (PaperSize ps in PaperSizes)
				{
					if (IsVirtual)
					{
						if (((DDPaperSize)ps).Kind == value)
						{
							PaperSize = ps;
							_paperSizeDirty = true;
							return;
						}
					}
					else
					{
						if (ps.Kind == value)
						{
							PaperSize = ps;
							return;
						}
					}
				}

				throw new ApplicationException("Printer does not support the given paper size");
			}
		}

		/// <summary>
		/// Gets or sets the size of the paper for the page.
		/// </summary>
		/// <value>A <see cref="PaperSize"/> that represents the size of the paper to use as defined by its <see cref="PaperKind"/>
		/// enumeration, or the height and width specified as a custom paper size.</value>
		/// <remarks>The default size of paper in the given printer.
		/// This can be the Width and Height or a PaperKind enumerated value. PaperKind.Letter
		/// is the default size in the printer.</remarks>
		public PaperSize PaperSize
		{
			get
			{
				if (IsVirtual)
				{
					return _paperSize ?? (_paperSize = PaperSizes[0]);
				}

				if (_paperSizeDirty && _isPrinterSettingsValid)
				{
					_paperWidth = (float)DefaultPaperSize.Width / 100f;
					_paperHeight = (float)DefaultPaperSize.Height / 100f;
					_paperSizeDirty = false;
				}
				return DefaultPaperSize;
			}

			set
			{
				// Marks the cache stale so the next read recomputes width and height from the new
				// size.
				_paperSizeDirty = true;
				if (IsVirtual)
				{
					_paperSize = value;
				}
				else
				{
					DefaultPageSettings.PaperSize = value;
					// Clears the cached default so the next read reflects the new page settings.
					_defaultPaperSize = null;
				}

			}
		}

		private RectangleF _defaultBounds = RectangleF.Empty;

		/// <summary>
		/// Gets the bounds of the printable area of the page.
		/// </summary>
		public RectangleF VisibleBounds
		{
			get
			{
				// Measurement graphics supply the printer DPI and the printable clip area. They
				// are released before the property returns.
				Graphics g = PrinterSettings.CreateMeasurementGraphics();

				// The default bounds are read once and cached. Later changes to the page settings
				// are not picked up.
				if (_defaultBounds == RectangleF.Empty)
				{
					_defaultBounds = (RectangleF)DefaultPageSettings.Bounds;
				}

				// Converts bounds from hundredths of an inch to device pixels. For example, 850 /
				// 100 * 600 DPI = 5100 pixels.
				RectangleF visibleBounds =
					new RectangleF((_defaultBounds.X / 100f) * g.DpiX,
							(_defaultBounds.Y / 100f) * g.DpiY,
							(_defaultBounds.Width / 100f) * g.DpiX,
							(_defaultBounds.Height / 100f) * g.DpiY);

				// Shifts the rectangle by half the difference from the visible clip, which centers
				// the clip area within the page.
				visibleBounds.Offset(-((visibleBounds.Width - g.VisibleClipBounds.Width) / 2),
							-((visibleBounds.Height - g.VisibleClipBounds.Height) / 2));
				g.Dispose();

				return visibleBounds;
			}
		}

        private Func<PrintController> _printControllerInitializer;
        bool _isPrintControllerInitialized;

		/// <summary>
		/// Gets or sets the <see cref="System.Drawing.Printing.PrintController"/> that guides the printing process.
		/// </summary>
		public new System.Drawing.Printing.PrintController PrintController
		{
			get
			{
				// The initializer runs lazily and at most once. The flag is set even when no
				// initializer exists, so the base controller is kept.
				if (!_isPrintControllerInitialized)
				{
					if (_printControllerInitializer != null)
						this.PrintController = _printControllerInitializer();
					_isPrintControllerInitialized = true;
				}
				return base.PrintController;
			}

			set
			{
                // The order matters: detach from the old controller, copy its event subscriptions
                // onto the new one, assign it, then attach. This keeps handlers from being lost or
                // counted twice.
                this.PrintControllerEventsProvider.Detach(base.PrintController); // detach old controller
                this.PrintControllerEventsProvider.SyncEvents(base.PrintController, value); // sync events
				base.PrintController = value; // perform base class assignment
                this.PrintControllerEventsProvider.Attach(base.PrintController); // attach new controller
			}
		}

        internal PrintControllerEventsProvider PrintControllerEventsProvider { get { return _eventsProvider; } }

		/// <summary>
		/// Method to override for saving user settings.
		/// </summary>
		/// <param name="binWriter">The <see cref="BinaryWriter"/> stream object to write settings to.</param>
		public void SaveSettings(System.IO.BinaryWriter binWriter)
		{
			uint flags = 0;
			if (Landscape)
			{
				flags |= (uint)SaveFlags.Landscape;
			}
			// Paper kind is always written. The explicit size is added only for Custom, because a
			// standard kind is enough to restore its size.
			flags |= (uint)SaveFlags.Paperkind;
			if (PaperKind == PaperKind.Custom)
			{
				flags |= (uint)SaveFlags.Papersize;
			}

			// Layout: uint flags, then a bool when landscape, then an int kind, then int width and
			// height (hundredths of an inch) for Custom only. LoadSettings must read fields in
			// this same order.
			binWriter.Write(flags);
			if ((flags & (uint)SaveFlags.Landscape) != 0)
			{
				binWriter.Write(this.Landscape);
			}
			if ((flags & (uint)SaveFlags.Paperkind) != 0)
			{
				binWriter.Write((int)this.PaperKind);
			}
			if ((flags & (uint)SaveFlags.Papersize) != 0)
			{
				binWriter.Write(this.PaperSize.Width);
				binWriter.Write(this.PaperSize.Height);
			}
		}

		/// <summary>
		/// Method to override for loading user settings.
		/// </summary>
		/// <param name="binReader">The <see cref="BinaryReader"/> stream object to read settings from.</param>
		public void LoadSettings(System.IO.BinaryReader binReader)
		{
			uint flags = binReader.ReadUInt32();
			if ((flags & (uint)SaveFlags.Landscape) != 0)
			{
				// Landscape is written only when true, so when its flag is missing the current
				// orientation stays as it is.
				this.Landscape = binReader.ReadBoolean();
			}
			if ((flags & (uint)SaveFlags.Paperkind) != 0)
			{
				// Throws ApplicationException if the current printer does not offer the saved
				// kind, and then the remaining fields are not read.
				this.PaperKind = (PaperKind)binReader.ReadInt32();
			}
			if ((flags & (uint)SaveFlags.Papersize) != 0)
			{
				// The saved width and height are read only when the current kind is Custom.
				// Otherwise those bytes are left unread in the stream.
				if (this.PaperKind == PaperKind.Custom)
				{
					// The arguments are evaluated left to right, so the width is read before the
					// height, matching the write order.
					this.PaperSize = new PaperSize("Custom", binReader.ReadInt32(), binReader.ReadInt32());
				}
			}
		}

		#region IDisposable
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
                // Releases the initializer and the events provider before the base class is
                // disposed.
                _printControllerInitializer = null;
                if (_eventsProvider != null)
                {
                    _eventsProvider.Dispose();
                    _eventsProvider = null;
                }
			}
			base.Dispose(disposing);
		}
		#endregion

        private readonly Action<Exception> _asyncPrintingErrorHandler;

        /// <summary>
        /// Passes an error that occurred in the printing thread to the registered handler.
        /// </summary>
        /// <param name="error">error that occured.</param>
        public void HandleAsyncPrintingError(Exception error)
        {
            // Errors are dropped silently when no handler was given.
            if(_asyncPrintingErrorHandler != null)
                _asyncPrintingErrorHandler(error);
        }
	}
}
