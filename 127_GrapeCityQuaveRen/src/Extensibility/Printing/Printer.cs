/*
 * Wraps PrintDocument with a printer model that serves both installed printers and a virtual mode,
 * used when the printer name is empty, starts with "<", or names a printer whose settings are
 * invalid. In virtual mode the paper size, orientation and list of sizes come from locally held
 * values and a built-in table. Otherwise they are read from and written to DefaultPageSettings and
 * PrinterSettings. Reads are cached behind dirty flags raised by the PrinterName setter, the
 * PaperSize setter and Reinitialize, so the settings checks run again only after a change. The
 * print controller is created lazily and wired to an event forwarder, and SaveSettings and
 * LoadSettings round-trip the main choices through a flag-prefixed binary record.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Security;

using System.ComponentModel;

using System.Runtime.CompilerServices;
using System.Security.Permissions;
using GrapeCity.QuaveRen.Document.Internal;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Document.Section.Printing;

namespace GrapeCity.QuaveRen.Extensibility.Printing
{
	[ToolboxItem(false)]
	public class Printer : PrintDocument
	{
		#region Public Constructors This mimics the PrintDocument class

		/// <summary>
		/// Passing nulls leaves no initializer, so PrintController falls back to its default
		/// controller, and HandleAsyncPrintingError becomes a no-op.
		/// </summary>
		public Printer() : this(null, null, null, null)
		{
		}

		/// <summary>
		/// The progress and aborted handlers go to the event forwarder, which later attaches to
		/// whichever controller is current. The initializer and error handler are only stored here.
		/// </summary>
		public Printer(Func<PrintController> printControllerInitializer, PrintProgressEventHandler printProgress, PrintAbortedEventHandler printAborted, Action<Exception> printingThreadErrorEventHandler)
		{
			// Created before anything else so the PrintController setter always has a forwarder to
			// detach and attach.
			_eventsProvider = new PrintEventForwarder(printProgress, printAborted);

			DefaultPageSettings = DefaultPageSettings; // init DefaultPageSettings

			// initial paper size
			_paperSize = new DDPaperSize(PaperKind.Letter, "Letter", 850, 1100);

			// Forces the first EnsurePrinterSettingsValid call to compute validity instead of
			// trusting the field's default of false.
			_printerSettingsDirty = true;
			_printControllerInitializer = printControllerInitializer;
			_asyncPrintingErrorHandler = printingThreadErrorEventHandler;
		}

		/// <summary>
		/// Marks every cached value stale and drops the cached default paper size, so the next read
		/// of any property queries the printer again.
		/// </summary>
		public void Reinitialize()
		{
			_paperSizeDirty = _landscapeDirty = _printerSettingsDirty = _isVirtualDirty = true;
			_defaultPaperSize = null;
		}

		/// <summary>
		/// Recomputes validity only when dirty. A virtual name is never valid, which keeps the
		/// later paper and landscape reads on their cached values.
		/// </summary>
		private void EnsurePrinterSettingsValid()
		{
			if (_printerSettingsDirty)
			{
				_isPrinterSettingsValid = !IsVirtualName && PrinterSettings.IsValid;
				_printerSettingsDirty = false;
			}
		}

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool IsVirtual
		{
			get
			{
				if (_isVirtualDirty)
				{
					// The check uses a fresh PrintDocument set to the named printer. A non-virtual
					// name still counts as virtual when those settings are invalid.
					_isVirtual = IsVirtualName;

					if (!_isVirtual)
					{
						using (var doc = new PrintDocument())
						{
							doc.PrinterSettings.PrinterName = PrinterName;
							_isVirtual = !doc.PrinterSettings.IsValid;
						}
					}

					// The result is reused until the PrinterName setter or Reinitialize raises the
					// flag again, so the temporary PrintDocument is built once per name.
					_isVirtualDirty = false;
				}

				return _isVirtual;
			}
		}

		/// <summary>
		/// Treats null, empty and any name beginning with "&lt;" as virtual without touching the
		/// printer subsystem.
		/// </summary>
		private bool IsVirtualName => string.IsNullOrEmpty(PrinterName) || PrinterName.StartsWith("<");

		public string PrinterName
		{
			// Read lazily from the installed default only under full trust. Otherwise the name
			// stays empty, which IsVirtualName counts as virtual.
			get => _printerName ?? (_printerName = IsFullTrust ? PrinterSettings.PrinterName : "");
			set
			{
				// Setting the same name does nothing, so cached sizes and orientation survive
				// redundant assignments.
				if (_printerName != value)
				{
					_printerName = value;
					_isVirtualDirty = true;
					// Virtual names are never pushed into PrinterSettings, so the base keeps the
					// last real printer.
					if (!IsVirtualName)
						PrinterSettings.PrinterName = value;

					_printerSettingsDirty = true;
					// Validity is recomputed at once, and paper and orientation are marked stale
					// so the next reads come from the new printer.
					EnsurePrinterSettingsValid();

					_paperSizeDirty = true;
					_defaultPaperSize = null;
					_landscapeDirty = true;
				}
			}
		}

		private static bool IsFullTrust
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Only a denied demand is stored here, so later calls in a restricted domain skip
				// the demand.
				if (__isFullTrust != null)
				{
					return __isFullTrust.Value;
				}

				try
				{
					var perms = new PermissionSet(PermissionState.Unrestricted);
					// Demand throws SecurityException when any permission is missing, which the
					// catch below turns into false.
					perms.Demand();

					// If this does not throw, we are running under FullTrust (either without
					// AppDomain trust level reduction in place, or MBR evaluated and elevated
					// privileges)
					return AppDomain.CurrentDomain.IsFullyTrusted;
				}
				catch (SecurityException)
				{
					__isFullTrust = false;
				}

				return __isFullTrust.Value;
			}
		}


		/// <summary>The width of the paper, in inches.  Portrait orientation.</summary>
		public float PaperWidth
		{
			get
			{
				// Virtual mode reads the current size directly. For example, the constructor's
				// Letter size of 850 gives 8.5 inches.
				if (IsVirtual)
				{
					return _paperSize.Width / 100f;
				}

				EnsurePrinterSettingsValid();
				// Width and height are refreshed together from DefaultPaperSize when valid and
				// stale. With invalid settings, the last cached pair is returned, initially 8.5 by
				// 11.
				if (_isPrinterSettingsValid && _paperSizeDirty)
				{
					_paperWidth = DefaultPaperSize.Width / 100f;
					_paperHeight = DefaultPaperSize.Height / 100f;
					_paperSizeDirty = false;
				}

				return _paperWidth;
			}
		}

		/// <summary>The height of the paper, in inches.  Portrait orientation.</summary>
		public float PaperHeight
		{
			get
			{
				// Mirrors PaperWidth. Either getter refreshes both cached dimensions, so reading
				// one clears the dirty flag for the other.
				if (IsVirtual)
				{
					return _paperSize.Height / 100f;
				}

				EnsurePrinterSettingsValid();
				if (_isPrinterSettingsValid && _paperSizeDirty)
				{
					_paperWidth = DefaultPaperSize.Width / 100f;
					_paperHeight = DefaultPaperSize.Height / 100f;
					_paperSizeDirty = false;
				}

				return _paperHeight;
			}
		}

		public bool Landscape
		{
			get
			{
				EnsurePrinterSettingsValid();
				// With invalid settings, the value from the last setter call or load is kept
				// rather than read from DefaultPageSettings.
				if (_landscapeDirty && _isPrinterSettingsValid)
				{
					_landscape = DefaultPageSettings.Landscape;
					_landscapeDirty = false;
				}

				return _landscape;
			}
			set
			{
				// The local copy is always updated, so the getter returns the new value even when
				// the printer cannot take it.
				EnsurePrinterSettingsValid();
				if (_isPrinterSettingsValid)
					DefaultPageSettings.Landscape = value;

				_landscape = value;
			}
		}

		public virtual PrinterSettings PrinterSettings
		{
			get { return base.PrinterSettings; }
			set { base.PrinterSettings = value; }
		}

		public PrinterSettings.PaperSizeCollection PaperSizes
		{
			get
			{
				if (IsVirtual)
				{
					// The virtual table lives in a static field, so all instances share one
					// collection built on first use.
					var sizes = __paperSizes;
					if (sizes == null)
						__paperSizes = sizes = new PrinterSettings.PaperSizeCollection(InitVirtualPaperSizes());

					return sizes;
				}

				return PrinterSettings.PaperSizes;
			}
		}

		private static PaperSize[] InitVirtualPaperSizes()
		{
			// Sizes are in hundredths of an inch, as PaperSize expects. Letter must stay first
			// because PaperSize and DefaultPaperSize use index 0 as the virtual default.
			return new PaperSize[]
			{
				new DDPaperSize(PaperKind.Letter, PrintingResources.Letter, 850, 1100),
				new DDPaperSize(PaperKind.LetterSmall, PrintingResources.LetterSmall, 850, 1100),
				new DDPaperSize(PaperKind.Tabloid, PrintingResources.Tabloid, 1100, 1700),
				new DDPaperSize(PaperKind.Ledger, PrintingResources.Ledger, 1700, 1100),
				new DDPaperSize(PaperKind.Legal, PrintingResources.Legal, 850, 1400),
				new DDPaperSize(PaperKind.Statement, PrintingResources.Statement, 550, 850),
				new DDPaperSize(PaperKind.Executive, PrintingResources.Executive, 725, 1050),
				new DDPaperSize(PaperKind.A3, PrintingResources.A3, 1169, 1654),
				new DDPaperSize(PaperKind.A4, PrintingResources.A4, 827, 1169),
				new DDPaperSize(PaperKind.A4Small, PrintingResources.A4Small, 827, 1169),
				new DDPaperSize(PaperKind.A5, PrintingResources.A5, 583, 827),
				new DDPaperSize(PaperKind.B4, PrintingResources.B4, 1012, 1433),
				new DDPaperSize(PaperKind.B5, PrintingResources.B5, 717, 1012),
				new DDPaperSize(PaperKind.Folio, PrintingResources.Folio, 850, 1300),
				new DDPaperSize(PaperKind.Quarto, PrintingResources.Quarto, 846, 1083),
				new DDPaperSize(PaperKind.Standard10x14, PrintingResources.Standard10x14, 1000, 1400),
				new DDPaperSize(PaperKind.Standard11x17, PrintingResources.Standard11x17, 1100, 1700),
				new DDPaperSize(PaperKind.Note, PrintingResources.Note, 850, 1100),
				new DDPaperSize(PaperKind.Number9Envelope, PrintingResources.Number9Envelope, 388, 888),
				new DDPaperSize(PaperKind.Number10Envelope, PrintingResources.Number10Envelope, 413, 950),
				new DDPaperSize(PaperKind.Number11Envelope, PrintingResources.Number11Envelope, 450, 1038),
				new DDPaperSize(PaperKind.Number12Envelope, PrintingResources.Number12Envelope, 450, 1100),
				new DDPaperSize(PaperKind.Number14Envelope, PrintingResources.Number14Envelope, 500, 1150),
				new DDPaperSize(PaperKind.CSheet, PrintingResources.CSheet, 0, 0),
				new DDPaperSize(PaperKind.DSheet, PrintingResources.DSheet, 0, 0),
				new DDPaperSize(PaperKind.ESheet, PrintingResources.ESheet, 0, 0),
				new DDPaperSize(PaperKind.DLEnvelope, PrintingResources.DLEnvelope, 433, 866),
				new DDPaperSize(PaperKind.C5Envelope, PrintingResources.C5Envelope, 638, 902),
				new DDPaperSize(PaperKind.C3Envelope, PrintingResources.C3Envelope, 1276, 1803),
				new DDPaperSize(PaperKind.C4Envelope, PrintingResources.C4Envelope, 902, 1276),
				new DDPaperSize(PaperKind.C6Envelope, PrintingResources.Envelope6, 449, 638),
				new DDPaperSize(PaperKind.C65Envelope, PrintingResources.Envelope65, 449, 902),
				new DDPaperSize(PaperKind.B4Envelope, PrintingResources.B4Envelope, 984, 1390),
				new DDPaperSize(PaperKind.B5Envelope, PrintingResources.B5Envelope, 693, 984),
				new DDPaperSize(PaperKind.B6Envelope, PrintingResources.B6Envelope, 693, 492),
				new DDPaperSize(PaperKind.ItalyEnvelope, PrintingResources.ItalyEnvelope, 433, 906),
				new DDPaperSize(PaperKind.MonarchEnvelope, PrintingResources.MonarchEnvelope, 388, 750),
				new DDPaperSize(PaperKind.PersonalEnvelope, PrintingResources.PersonalEnvelope, 362, 650),
				new DDPaperSize(PaperKind.USStandardFanfold, PrintingResources.USStandardFanfold, 1487, 1100),
				new DDPaperSize(PaperKind.GermanStandardFanfold, PrintingResources.GermanStandardFanfold, 850, 1200),
				new DDPaperSize(PaperKind.GermanLegalFanfold, PrintingResources.GermanLegalFanfold, 850, 1300),
				new DDPaperSize(PaperKind.IsoB4, PrintingResources.IsoB4, 984, 1390),
				new DDPaperSize(PaperKind.JapanesePostcard, PrintingResources.JapanesePostcard, 394, 583),
				new DDPaperSize(PaperKind.JapanesePostcardRotated, PrintingResources.JapanesePostcardRotated, 583, 394),
				new DDPaperSize(PaperKind.Standard9x11, PrintingResources.Standard9x11, 900, 1100),
				new DDPaperSize(PaperKind.Standard10x11, PrintingResources.Standard10x11, 1000, 1100),
				new DDPaperSize(PaperKind.Standard15x11, PrintingResources.Standard15x11, 1500, 1100),
				new DDPaperSize(PaperKind.InviteEnvelope, PrintingResources.InviteEnvelope, 866, 866),
				new DDPaperSize(PaperKind.LetterExtra, PrintingResources.LetterExtra, 950, 1200),
				new DDPaperSize(PaperKind.LegalExtra, PrintingResources.LegalExtra, 950, 1500),
				new DDPaperSize(PaperKind.TabloidExtra, PrintingResources.TabloidExtra, 1169, 1800),
				new DDPaperSize(PaperKind.A4Extra, PrintingResources.A4Extra, 927, 1269),
				new DDPaperSize(PaperKind.LetterTransverse, PrintingResources.LetterTransverse, 850, 1100),
				new DDPaperSize(PaperKind.A4Transverse, PrintingResources.A4Transverse, 827, 1169),
				new DDPaperSize(PaperKind.LetterExtraTransverse, PrintingResources.LetterExtraTransverse, 950, 1200),
				new DDPaperSize(PaperKind.APlus, PrintingResources.APlus, 893, 1401),
				new DDPaperSize(PaperKind.BPlus, PrintingResources.BPlus, 1200, 1917),
				new DDPaperSize(PaperKind.LetterPlus, PrintingResources.LetterPlus, 850, 1269),
				new DDPaperSize(PaperKind.A4Plus, PrintingResources.A4Plus, 826, 1300),
				new DDPaperSize(PaperKind.A5Transverse, PrintingResources.A5Transverse, 583, 827),
				new DDPaperSize(PaperKind.B5Transverse, PrintingResources.B5Transverse, 717, 1012),
				new DDPaperSize(PaperKind.A3Extra, PrintingResources.A3Extra, 1269, 1753),
				new DDPaperSize(PaperKind.A3Rotated, PrintingResources.A3Rotated, 1654, 1169),
				new DDPaperSize(PaperKind.A5Extra, PrintingResources.A5Extra, 683, 926),
				new DDPaperSize(PaperKind.B5Extra, PrintingResources.B5Extra, 793, 1085),
				new DDPaperSize(PaperKind.A2, PrintingResources.A2, 1653, 2339),
				new DDPaperSize(PaperKind.A3Transverse, PrintingResources.A3Transverse, 1169, 1654),
				new DDPaperSize(PaperKind.A3ExtraTransverse, PrintingResources.A3ExtraTransverse, 1269, 1753),
				new DDPaperSize(PaperKind.A6, PrintingResources.A6, 413, 582),
				new DDPaperSize(PaperKind.A6Rotated, PrintingResources.A6Rotated, 582, 413),
				new DDPaperSize(PaperKind.A5Rotated, PrintingResources.A5Rotated, 827, 583),
				new DDPaperSize(PaperKind.B4JisRotated, PrintingResources.B4JisRotated, 1433, 1012),
				new DDPaperSize(PaperKind.B5JisRotated, PrintingResources.B5JisRotated, 1012, 717),
				new DDPaperSize(PaperKind.B6Jis, PrintingResources.B6Jis, 504, 717),
				new DDPaperSize(PaperKind.B6JisRotated, PrintingResources.B6JisRotated, 717, 504),
				new DDPaperSize(PaperKind.Standard12x11, PrintingResources.Standard12x11, 1200, 1100),
				new DDPaperSize(PaperKind.Custom, "ARCustomForm", 1200, 1100),
			};
		}

		public PaperKind PaperKind
		{
			// In virtual mode the kind comes from the current size, preferring the DDPaperSize
			// Kind. Otherwise it comes from the printer's default size.
			get => IsVirtual ? (PaperSize as DDPaperSize)?.Kind ?? PaperSize.Kind : DefaultPaperSize.Kind;
			set
			{
				// The first entry with a matching kind wins. In virtual mode every entry comes
				// from InitVirtualPaperSizes, which makes the DDPaperSize cast hold.
				foreach (PaperSize ps in PaperSizes)
				{
					if (IsVirtual)
					{
						if (((DDPaperSize)(object)ps).Kind == value)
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

				// Reached when no entry in PaperSizes has the requested kind, for example a kind
				// the installed printer does not list.
				throw new ApplicationException("Printer does not support the given paper size");
			}
		}

		public PaperSize PaperSize
		{
			get
			{
				if (IsVirtual)
				{
					// Falls back to the first table entry, Letter, when no size has been chosen.
					return _paperSize ?? (_paperSize = PaperSizes[0]);
				}

				// Uses whatever validity was last computed, and refreshes the cached inch values
				// used by PaperWidth and PaperHeight.
				if (_paperSizeDirty && _isPrinterSettingsValid)
				{
					_paperWidth = DefaultPaperSize.Width / 100f;
					_paperHeight = DefaultPaperSize.Height / 100f;
					_paperSizeDirty = false;
				}

				return DefaultPaperSize;
			}
			set
			{
				// Marked stale before either branch so the inch values are recomputed on the next
				// read.
				_paperSizeDirty = true;
				if (IsVirtual)
				{
					_paperSize = value;
					return;
				}

				// Clearing the cached default makes DefaultPaperSize read the newly assigned size
				// back from DefaultPageSettings.
				DefaultPageSettings.PaperSize = value;
				_defaultPaperSize = null;
			}
		}

		public RectangleF VisibleBounds
		{
			get
			{
				// The measurement graphics supplies the printer's DPI and printable clip. It is
				// disposed below once the rectangle is built.
				var g = PrinterSettings.CreateMeasurementGraphics();

				if (_defaultBounds == RectangleF.Empty)
					_defaultBounds = (RectangleF)DefaultPageSettings.Bounds;

				// Converts hundredths of an inch to device pixels. A width of 850 at 600 DPI gives
				// 5100.
				var rect = new RectangleF(_defaultBounds.X / 100f * g.DpiX, _defaultBounds.Y / 100f * g.DpiY,
										  _defaultBounds.Width / 100f * g.DpiX, _defaultBounds.Height / 100f * g.DpiY);
				// Centers the page over the printable area. With a clip width of 4800, the offset
				// is -(5100 - 4800) / 2 = -150.
				rect.Offset(-((rect.Width - g.VisibleClipBounds.Width) / 2f),
							-((rect.Height - g.VisibleClipBounds.Height) / 2f));

				g.Dispose();

				return rect;
			}
		}

		public new PrintController PrintController
		{
			get
			{
				// The initializer runs at most once. Assigning through this class's setter, rather
				// than the base property, is what wires the forwarder to the new controller.
				if (!_isPrintControllerInitialized)
				{
					var pc = _printControllerInitializer?.Invoke() ?? null;
					pc = pc ?? new ActiveReportPrintController();

					if (pc != null)
						PrintController = pc;

					_isPrintControllerInitialized = true;
				}

				return base.PrintController;
			}
			// Order matters: the forwarder detaches from the old controller, copies event state to
			// the new one, and attaches only after the base holds the new controller.
			set
			{
				var eventsProvider = PrintControllerEventsProvider;
				var oldController = base.PrintController;
				eventsProvider.Detach(oldController);

				PrintControllerEventsProvider.SyncEvents(base.PrintController, value);
				base.PrintController = value;

				PrintControllerEventsProvider.Attach(base.PrintController);
			}
		}

		internal PrintEventForwarder PrintControllerEventsProvider => _eventsProvider;

		/// <summary>
		/// Record layout is a uint of SaveFlags, then in order an optional name string, landscape
		/// bool, kind int, and width and height ints. Paperkind is always set, while Papersize is
		/// set only for Custom and PrinterName only in virtual mode. A virtual Letter portrait save
		/// writes flags 0x0A.
		/// </summary>
		public void SaveSettings(BinaryWriter binWriter)
		{
			uint flags = 0;
			if (Landscape)
				flags |= (uint)SaveFlags.Landscape;
			flags |= (uint)SaveFlags.Paperkind;
			if (PaperKind == PaperKind.Custom)
				flags |= (uint)SaveFlags.Papersize;

			if (IsVirtual)
				flags |= (uint)SaveFlags.PrinterName;

			binWriter.Write(flags);

			if ((flags & (uint)SaveFlags.PrinterName) != 0)
				binWriter.Write(PrinterName);
			if ((flags & (uint)SaveFlags.Landscape) != 0)
				binWriter.Write(Landscape);
			if ((flags & (uint)SaveFlags.Paperkind) != 0)
				binWriter.Write((int)PaperKind);
			if ((flags & (uint)SaveFlags.Papersize) != 0)
			{
				binWriter.Write(PaperSize.Width);
				binWriter.Write(PaperSize.Height);
			}
		}

		/// <summary>
		/// Fields must be read in the order SaveSettings wrote them. The name is applied first
		/// because its setter marks paper and orientation stale before they are set.
		/// </summary>
		public void LoadSettings(BinaryReader binReader)
		{
			var flags = binReader.ReadUInt32();

			if ((flags & (uint)SaveFlags.PrinterName) != 0)
				PrinterName = binReader.ReadString();
			if ((flags & (uint)SaveFlags.Landscape) != 0)
				Landscape = binReader.ReadBoolean();
			if ((flags & (uint)SaveFlags.Paperkind) != 0)
				PaperKind = (PaperKind)binReader.ReadInt32();

			// Width is read before height, matching the write order, and the pair is applied only
			// when the loaded kind is Custom.
			if ((flags & (uint)SaveFlags.Papersize) != 0 && PaperKind == PaperKind.Custom)
				PaperSize = new PaperSize("Custom", binReader.ReadInt32(), binReader.ReadInt32());
		}

		/// <summary>
		/// Dropping the delegates and the forwarder releases handlers supplied by the caller. After
		/// this, HandleAsyncPrintingError does nothing.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_printControllerInitializer = null;
				_asyncPrintingErrorHandler = null;

				if (_eventsProvider != null)
				{
					_eventsProvider.Dispose();
					_eventsProvider = null;
				}
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Invokes the handler given to the constructor, if any. The exception is neither rethrown
		/// nor logged here.
		/// </summary>
		public void HandleAsyncPrintingError(Exception error)
		{
			if (_asyncPrintingErrorHandler != null)
				_asyncPrintingErrorHandler(error);
		}
		#endregion Public Methods

		#region Fields

		// Printer settings
		private bool _landscape;
		/// <summary>
		/// Cached until the PaperSize setter, a new printer name or Reinitialize clears it. In virtual
		/// mode it is the first built-in size, Letter.
		/// </summary>
		private PaperSize DefaultPaperSize => _defaultPaperSize ?? (_defaultPaperSize = IsVirtual ? PaperSizes[0] : DefaultPageSettings.PaperSize);
		/// <summary>
		/// Static and shared by all instances, filled once from InitVirtualPaperSizes.
		/// </summary>
		private static PrinterSettings.PaperSizeCollection __paperSizes;
		/// <summary>
		/// The size in use while virtual. It is set to Letter by the constructor and replaced by
		/// the PaperSize setter.
		/// </summary>
		private PaperSize _paperSize;
		/// <summary>
		/// Meaningful only after EnsurePrinterSettingsValid has run with the dirty flag cleared.
		/// </summary>
		private bool _isPrinterSettingsValid;
		private bool _printerSettingsDirty;
		/// <summary>
		/// Null means not yet read; PrinterName then fills it from the installed default or an
		/// empty string.
		/// </summary>
		private string _printerName;
		private bool _isVirtual;
		private PaperSize _defaultPaperSize;

		// Printing Event related
		private bool _landscapeDirty = true;
		/// <summary>
		/// Starts dirty so the first non-virtual read takes dimensions from the printer instead of
		/// the 8.5 by 11 inch defaults below.
		/// </summary>
		private bool _paperSizeDirty = true;

		private PrintEventForwarder _eventsProvider;
		private bool _isPrintControllerInitialized;
		private Func<PrintController> _printControllerInitializer;

		private float _paperHeight = 11.0f;
		private float _paperWidth = 8.5f;

		/// <summary>
		/// Filled on the first VisibleBounds read and then reused by later reads.
		/// </summary>
		private RectangleF _defaultBounds = RectangleF.Empty;
		private bool _isVirtualDirty = true;

		private Action<Exception> _asyncPrintingErrorHandler;

		/// <summary>
		/// Null until a demand has been denied. Static, so the result covers the whole process.
		/// </summary>
		private static bool? __isFullTrust;

		#endregion Fields

		/// <summary>
		/// These bit values are written into saved records, so changing them breaks reading earlier
		/// saves.
		/// </summary>
		private enum SaveFlags : uint
		{
			Landscape = 0x01,
			Paperkind = 0x02,
			Papersize = 0x04,
			PrinterName = 0x08,
		}
	}
}
