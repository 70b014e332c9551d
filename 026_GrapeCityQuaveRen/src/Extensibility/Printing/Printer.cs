/*
 * Wraps PrintDocument so callers can work with either a real installed printer or a virtual one,
 * chosen by the printer name: empty or "<"-prefixed names, and names whose settings do not
 * validate, are virtual. For a virtual printer, paper size and orientation live in fields and the
 * paper list is a built-in static table; for a real one they are read from and written to
 * DefaultPageSettings. Dirty flags cache each derived value until PrinterName, PaperSize or
 * Reinitialize invalidates it, so reads after those calls query the printer again. SaveSettings
 * and LoadSettings round-trip name, orientation and paper choice behind a flag word, and
 * PrintOptions, Margin and WatermarkOptions hold page layout choices.
 */
using GrapeCity.QuaveRen.Document.Section.Printing;

using Resources=GrapeCity.QuaveRen.Document.Section.Printing.PrintingResources;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System;
using System.Drawing.Printing;
using System.Security.Permissions;
using GrapeCity.QuaveRen.Drawing.Gdi;
using System.Drawing;
using GrapeCity.QuaveRen.Native;
using System.IO;

#pragma warning disable 1591

namespace GrapeCity.QuaveRen.Extensibility.Printing
{
    [ToolboxItem(false)]
	public class Printer : PrintDocument
	{
        bool _landscape;
		/// <summary>
		/// Shared by every Printer instance; built on the first PaperSizes read made by a virtual
		/// printer and reused afterwards.
		/// </summary>
		static PrinterSettings.PaperSizeCollection __paperSizes;
		PaperSize _paperSize;
		/// <summary>
		/// Set by EnsurePrinterSettingsValid; always false for a virtual name.
		/// </summary>
		bool _isPrinterSettingsValid;
		/// <summary>
		/// Dirty flags start true, or are set true by the constructor, so the first read of each
		/// value pulls it from the printer.
		/// </summary>
		bool _landscapeDirty = true;
		bool _paperSizeDirty = true;
		bool _printerSettingsDirty;
		string _printerName;
		bool _isVirtual;
        private PaperSize _defaultPaperSize;
		/// <summary>
		/// Paper dimensions in inches, cached from DefaultPaperSize for a valid real printer; the
		/// initial 8.5 by 11 is what is returned while settings are invalid.
		/// </summary>
		float _paperHeight = 11;
		float _paperWidth = 8.5f;
		/// <summary>
		/// Page bounds in hundredths of an inch used by VisibleBounds; Empty means re-read on next
		/// use, and PaperSize and Landscape changes reset it.
		/// </summary>
		RectangleF _defaultBounds = RectangleF.Empty;
		bool _isVirtualDirty = true;
        /// <summary>
        /// Cached until PaperSize is set on a real printer, the printer name changes or Reinitialize
        /// is called. For a virtual printer it is the first built-in entry, Letter, not the current
        /// _paperSize.
        /// </summary>
        private PaperSize DefaultPaperSize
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

        /// <summary>
        /// Built from the progress and abort handlers and attached to whichever PrintController is
        /// current.
        /// </summary>
        PrintControllerEventsProvider _eventsProvider;
        bool _isPrintControllerInitialized;
        /// <summary>
        /// Called at most once, on the first PrintController read, to supply the controller.
        /// </summary>
        Func<PrintController> _printControllerInitializer;
        Action<Exception> _asyncPrintingErrorHandler;

		/// <summary>
		/// The parameterless constructor passes null for all four arguments; virtual-printer paper
		/// starts as Letter, 850 by 1100 hundredths of an inch, which is 8.5 by 11 inches.
		/// </summary>
		public Printer(System.Func<System.Drawing.Printing.PrintController> printControllerInitializer, PrintProgressEventHandler printProgress, PrintAbortedEventHandler printAborted, System.Action<Exception> printingThreadErrorEventHandler)
		{
            _eventsProvider = new PrintControllerEventsProvider(printProgress, printAborted);
			DefaultPageSettings = DefaultPageSettings;
            _paperSize = new DDPaperSize(PaperKind.Letter, "Letter", 850, 1100);
			_printerSettingsDirty = true;
            _printControllerInitializer = printControllerInitializer;
            _asyncPrintingErrorHandler = printingThreadErrorEventHandler;
		}

        public Printer() : this(null, null, null, null)
        {
        }

		/// <summary>
		/// Only marks caches stale; nothing is re-read until the next property access, and
		/// PrinterName and _paperSize are kept.
		/// </summary>
		public void Reinitialize()
		{
			_paperSizeDirty = true;
			_defaultPaperSize = null;
			_landscapeDirty = true;
			_printerSettingsDirty = true;
			_isVirtualDirty = true;
		}

		/// <summary>
		/// Recomputes validity at most once per dirty mark; with a virtual name the &amp;&amp;
		/// stops before PrinterSettings.IsValid is evaluated.
		/// </summary>
		void EnsurePrinterSettingsValid()
		{
			if(_printerSettingsDirty)
			{
				_isPrinterSettingsValid = !IsVirtualName && PrinterSettings.IsValid;
				_printerSettingsDirty = false;
			}
		}

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public bool IsVirtual
		{
			get
			{
				// Cached result, reset by the PrinterName setter and by Reinitialize.
				if(_isVirtualDirty)
				{
					_isVirtual = IsVirtualName;
					if(!_isVirtual)
					{
						// due to performance reason last access to PrinterSettings.IsValid checks printer settings file (.spl) 
						// for the presence of printer.
						// http://msdn.microsoft.com/en-us/library/system.drawing.printing.printersettings.isdefaultprinter.aspx
						// This method must access and analyze the file that contains the format of the printer settings 
						// in order to verify that it contains IsValid, and is often time-consuming.
using(PrintDocument doc = new PrintDocument())
{
						// The new PrintDocument is pointed at the named printer. If that is not
						// valid, no real printer is assumed.
						doc.PrinterSettings.PrinterName = PrinterName;
						_isVirtual = !doc.PrinterSettings.IsValid;
}
					}
					_isVirtualDirty = false;
				}
				return _isVirtual;
			}
		}

		bool IsVirtualName
		{
			get
            {
                // Null, empty, or a name beginning with "<" counts as virtual without any printer
                // lookup.
                return string.IsNullOrEmpty(PrinterName) || PrinterName.StartsWith("<");
			}
		}

        public string PrinterName
        {
            get
            {
				// Lazily taken from PrinterSettings only under full trust; otherwise "", which
				// IsVirtualName treats as virtual.
				if (_printerName == null)
					_printerName =
                        SafeGraphics.IsFullTrust ? PrinterSettings.PrinterName : "";
                return _printerName;
            }
            set
            {
				// Assigning the current name again is a no-op, so every cache survives.
				if(_printerName != value)
				{
					_printerName = value;
					_isVirtualDirty = true;
					// A virtual name is kept only in the field and never passed to
					// PrinterSettings.
					if(!IsVirtualName)
						PrinterSettings.PrinterName = value;
					// Validity is recomputed for the new name.
					_printerSettingsDirty = true;
					EnsurePrinterSettingsValid();
					// Paper size, default size and orientation belonged to the old printer, so
					// each is re-read on next access.
					_paperSizeDirty = true;
					_defaultPaperSize = null;
					_landscapeDirty = true;
				}
            }
        }

		public float PaperWidth
		{
			get
			{
				// Virtual: hundredths of an inch to inches, e.g. the A4 width 827 gives 8.27.
				if(IsVirtual)
					return _paperSize.Width / 100f;

				EnsurePrinterSettingsValid();
				if(_isPrinterSettingsValid)
				{
					// Width and height refresh together, so a later PaperHeight read needs no
					// printer query.
					if(_paperSizeDirty)
					{
						_paperWidth = DefaultPaperSize.Width / 100f;
						_paperHeight = DefaultPaperSize.Height / 100f;
						_paperSizeDirty = false;
					}
					return _paperWidth;
				}
				// With invalid settings the last cached width is returned, initially 8.5.
				return _paperWidth;
			}
		}

		public float PaperHeight
		{
			get
			{
				// Same path as PaperWidth; Letter's 1100 gives 11.
				if(IsVirtual)
					return _paperSize.Height / 100f;

				EnsurePrinterSettingsValid();
				if(_isPrinterSettingsValid)
				{
					if(_paperSizeDirty)
					{
						_paperWidth = DefaultPaperSize.Width / 100f;
						_paperHeight = DefaultPaperSize.Height / 100f;
						_paperSizeDirty = false;
					}
					return _paperHeight;
				}
				return _paperHeight;
			}
		}

		public bool Landscape
        {
            get
            {
				EnsurePrinterSettingsValid();
				// Pulled from DefaultPageSettings once per dirty mark; with invalid settings the
				// last assigned value, initially false, is returned.
				if(_landscapeDirty && _isPrinterSettingsValid)
				{
					_landscape = DefaultPageSettings.Landscape;
					_landscapeDirty = false;
				}
                return _landscape;
            }
            set
            {
				// The field always takes the value, so a virtual or invalid printer still reports
				// it; only a valid printer's DefaultPageSettings is updated.
				EnsurePrinterSettingsValid();
				if(_isPrinterSettingsValid)
				{
					DefaultPageSettings.Landscape = value;
					_landscape = value;
				}
                _landscape = value;
                // Orientation changes the page bounds, so VisibleBounds must read them again.
                _defaultBounds = RectangleF.Empty;
            }
        }

		/// <summary>
		/// Hides the base property with a virtual one that subclasses can override; both accessors
		/// only forward to the base.
		/// </summary>
		public new virtual PrinterSettings PrinterSettings
        {
			set
			{
				base.PrinterSettings = value;
			}
			get
			{
				return base.PrinterSettings;
			}
        }

		public PrinterSettings.PaperSizeCollection PaperSizes
		{
            get
            {
				// Virtual printers share one static list from InitVirtualPaperSizes; real printers
				// return the printer's own list.
				if(IsVirtual)
					return __paperSizes ?? (__paperSizes = new PrinterSettings.PaperSizeCollection(InitVirtualPaperSizes()));
				return PrinterSettings.PaperSizes;
            }
		}
    
        /// <summary>
        /// Sizes are in hundredths of an inch, width then height; index 0, Letter, is the fallback
        /// used by PaperSize and DefaultPaperSize, every entry is a DDPaperSize as the PaperKind
        /// setter's cast requires, and the C, D and E sheets carry zero size.
        /// </summary>
        private static PaperSize[] InitVirtualPaperSizes()
        {
            return new PaperSize[] 
            {
                new DDPaperSize(PaperKind.Letter, Resources.Letter, 850, 1100),
                new DDPaperSize(PaperKind.LetterSmall, Resources.LetterSmall, 850, 1100),
                new DDPaperSize(PaperKind.Tabloid, Resources.Tabloid, 1100, 1700),
                new DDPaperSize(PaperKind.Ledger, Resources.Ledger, 1700, 1100),
                new DDPaperSize(PaperKind.Legal, Resources.Legal, 850, 1400),
                new DDPaperSize(PaperKind.Statement, Resources.Statement, 550, 850),
                new DDPaperSize(PaperKind.Executive, Resources.Executive, 725, 1050),
                new DDPaperSize(PaperKind.A3, Resources.A3, 1169, 1654),
                new DDPaperSize(PaperKind.A4, Resources.A4, 827, 1169),
                new DDPaperSize(PaperKind.A4Small, Resources.A4Small, 827, 1169),
                new DDPaperSize(PaperKind.A5, Resources.A5, 583, 827),
                new DDPaperSize(PaperKind.B4, Resources.B4, 1012, 1433),
                new DDPaperSize(PaperKind.B5, Resources.B5, 717, 1012),
                new DDPaperSize(PaperKind.Folio, Resources.Folio, 850, 1300),
                new DDPaperSize(PaperKind.Quarto, Resources.Quarto, 846, 1083),
                new DDPaperSize(PaperKind.Standard10x14, Resources.Standard10x14, 1000, 1400),
                new DDPaperSize(PaperKind.Standard11x17, Resources.Standard11x17, 1100, 1700),
                new DDPaperSize(PaperKind.Note, Resources.Note, 850, 1100),
                new DDPaperSize(PaperKind.Number9Envelope, Resources.Number9Envelope, 388, 888),
                new DDPaperSize(PaperKind.Number10Envelope, Resources.Number10Envelope, 413, 950),
                new DDPaperSize(PaperKind.Number11Envelope, Resources.Number11Envelope, 450, 1038),
                new DDPaperSize(PaperKind.Number12Envelope, Resources.Number12Envelope, 450, 1100),
                new DDPaperSize(PaperKind.Number14Envelope, Resources.Number14Envelope, 500, 1150),
                new DDPaperSize(PaperKind.CSheet, Resources.CSheet, 0, 0),
                new DDPaperSize(PaperKind.DSheet, Resources.DSheet, 0, 0),
                new DDPaperSize(PaperKind.ESheet, Resources.ESheet, 0, 0),
                new DDPaperSize(PaperKind.DLEnvelope, Resources.DLEnvelope, 433, 866),
                new DDPaperSize(PaperKind.C5Envelope, Resources.C5Envelope, 638, 902),
                new DDPaperSize(PaperKind.C3Envelope, Resources.C3Envelope, 1276, 1803),
                new DDPaperSize(PaperKind.C4Envelope, Resources.C4Envelope, 902, 1276),
                new DDPaperSize(PaperKind.C6Envelope, Resources.Envelope6, 449, 638),
                new DDPaperSize(PaperKind.C65Envelope, Resources.Envelope65, 449, 902),
                new DDPaperSize(PaperKind.B4Envelope, Resources.B4Envelope, 984, 1390),
                new DDPaperSize(PaperKind.B5Envelope, Resources.B5Envelope, 693, 984),
                new DDPaperSize(PaperKind.B6Envelope, Resources.B6Envelope, 693, 492),
                new DDPaperSize(PaperKind.ItalyEnvelope, Resources.ItalyEnvelope, 433, 906),
                new DDPaperSize(PaperKind.MonarchEnvelope, Resources.MonarchEnvelope, 388, 750),
                new DDPaperSize(PaperKind.PersonalEnvelope, Resources.PersonalEnvelope, 362, 650),
                new DDPaperSize(PaperKind.USStandardFanfold, Resources.USStandardFanfold, 1487, 1100),
                new DDPaperSize(PaperKind.GermanStandardFanfold, Resources.GermanStandardFanfold, 850, 1200),
                new DDPaperSize(PaperKind.GermanLegalFanfold, Resources.GermanLegalFanfold, 850, 1300),
                new DDPaperSize(PaperKind.IsoB4, Resources.IsoB4, 984, 1390),
                new DDPaperSize(PaperKind.JapanesePostcard, Resources.JapanesePostcard, 394, 583),
                new DDPaperSize(PaperKind.JapanesePostcardRotated, Resources.JapanesePostcardRotated, 583, 394),
                new DDPaperSize(PaperKind.Standard9x11, Resources.Standard9x11, 900, 1100),
                new DDPaperSize(PaperKind.Standard10x11, Resources.Standard10x11, 1000, 1100),
                new DDPaperSize(PaperKind.Standard15x11, Resources.Standard15x11, 1500, 1100),
                new DDPaperSize(PaperKind.InviteEnvelope, Resources.InviteEnvelope, 866, 866),
                new DDPaperSize(PaperKind.LetterExtra, Resources.LetterExtra, 950, 1200),
                new DDPaperSize(PaperKind.LegalExtra, Resources.LegalExtra, 950, 1500),
                new DDPaperSize(PaperKind.TabloidExtra, Resources.TabloidExtra, 1169, 1800),
                new DDPaperSize(PaperKind.A4Extra, Resources.A4Extra, 927, 1269),
                new DDPaperSize(PaperKind.LetterTransverse, Resources.LetterTransverse, 850, 1100),
                new DDPaperSize(PaperKind.A4Transverse, Resources.A4Transverse, 827, 1169),
                new DDPaperSize(PaperKind.LetterExtraTransverse, Resources.LetterExtraTransverse, 950, 1200),
                new DDPaperSize(PaperKind.APlus, Resources.APlus, 893, 1401),
                new DDPaperSize(PaperKind.BPlus, Resources.BPlus, 1200, 1917),
                new DDPaperSize(PaperKind.LetterPlus, Resources.LetterPlus, 850, 1269),
                new DDPaperSize(PaperKind.A4Plus, Resources.A4Plus, 826, 1300),
                new DDPaperSize(PaperKind.A5Transverse, Resources.A5Transverse, 583, 827),
                new DDPaperSize(PaperKind.B5Transverse, Resources.B5Transverse, 717, 1012),
                new DDPaperSize(PaperKind.A3Extra, Resources.A3Extra, 1269, 1753),
                new DDPaperSize(PaperKind.A3Rotated, Resources.A3Rotated, 1654, 1169),
                new DDPaperSize(PaperKind.A5Extra, Resources.A5Extra, 683, 926),
                new DDPaperSize(PaperKind.B5Extra, Resources.B5Extra, 793, 1085),
                new DDPaperSize(PaperKind.A2, Resources.A2, 1653, 2339),
                new DDPaperSize(PaperKind.A3Transverse, Resources.A3Transverse, 1169, 1654),
                new DDPaperSize(PaperKind.A3ExtraTransverse, Resources.A3ExtraTransverse, 1269, 1753),
                new DDPaperSize(PaperKind.A6, Resources.A6, 413, 582),
                new DDPaperSize(PaperKind.A6Rotated, Resources.A6Rotated, 582, 413),
                new DDPaperSize(PaperKind.A5Rotated, Resources.A5Rotated, 827, 583),
                new DDPaperSize(PaperKind.B4JisRotated, Resources.B4JisRotated, 1433, 1012),
                new DDPaperSize(PaperKind.B5JisRotated, Resources.B5JisRotated, 1012, 717),
                new DDPaperSize(PaperKind.B6Jis, Resources.B6Jis, 504, 717),
                new DDPaperSize(PaperKind.B6JisRotated, Resources.B6JisRotated, 717, 504),
                new DDPaperSize(PaperKind.Standard12x11, Resources.Standard12x11, 1200, 1100),
                new DDPaperSize(PaperKind.Custom, "ARCustomForm", 1200, 1100)
            };
        }

		public PaperKind PaperKind
		{
            get
            {
				// On a virtual printer the kind of the chosen PaperSize is returned.
				if(IsVirtual)
				{
					// A size assigned through LoadSettings' Custom branch is a plain PaperSize, so
					// the as-cast can yield null and PaperSize.Kind is used instead.
					DDPaperSize dd = PaperSize as DDPaperSize;
					return dd != null ? dd.Kind : PaperSize.Kind;
				}
				// Real printer: the kind of the cached default page paper.
				return DefaultPaperSize.Kind;
            }
			set
			{
				// Linear search where the first entry with the requested kind wins; e.g.
				// PaperKind.A4 on a virtual printer selects the 827 by 1169 entry.
				foreach(PaperSize ps in PaperSizes)
				{
					if(IsVirtual)
					{
						if(((DDPaperSize)ps).Kind != value)
							continue;

						PaperSize = ps;
						_paperSizeDirty = true;
						return;
					}
					if(ps.Kind == value)
					{
						PaperSize = ps;
						return;
					}
				}
				// Reached when no listed size has the requested kind; LoadSettings does not catch
				// it.
				throw new ApplicationException("Printer does not support the given paper size");
			}
		}

		public PaperSize PaperSize
        {
            get
            {
				// Falls back to the first table entry, Letter, if _paperSize is null.
				if(IsVirtual)
					return _paperSize ?? (_paperSize = PaperSizes[0]);

				// Uses the validity flag as last computed; EnsurePrinterSettingsValid is not
				// called here.
				if(_paperSizeDirty && _isPrinterSettingsValid)
				{
					_paperWidth = DefaultPaperSize.Width / 100f;
					_paperHeight = DefaultPaperSize.Height / 100f;
					_paperSizeDirty = false;
				}
				return DefaultPaperSize;
            }
            set
            {
				// Both size caches and the page bounds go stale before either branch runs.
				_paperSizeDirty = true;
				_defaultBounds = RectangleF.Empty;
				if(IsVirtual)
				{
					_paperSize = value;
					return;
				}
					// Real printer: written through to DefaultPageSettings, and the cached default
					// cleared so DefaultPaperSize reads the new value.
					DefaultPageSettings.PaperSize = value;
				    _defaultPaperSize = null;
            }
		}

		public RectangleF VisibleBounds
		{
			get
			{
				// A new measurement Graphics on every read, disposed before returning; its DPI
				// scales the bounds.
				var measurementGraphics = PrinterSettings.CreateMeasurementGraphics();

				// Page bounds are read once and reused until the paper size or orientation changes.
				if (_defaultBounds == RectangleF.Empty)
					_defaultBounds = DefaultPageSettings.Bounds;

				// Hundredths of an inch times DPI: e.g. a width of 850 at DpiX 600 gives 5100.
				RectangleF bounds = new RectangleF(_defaultBounds.X / 100f * measurementGraphics.DpiX,
                                            _defaultBounds.Y / 100f * measurementGraphics.DpiY,
                                            _defaultBounds.Width / 100f * measurementGraphics.DpiX,
                                            _defaultBounds.Height / 100f * measurementGraphics.DpiY);

				// Shifts the rectangle by half the gap between its size and the visible clip
				// bounds in each direction; e.g. width 5100 against clip width 4900 moves X by
				// -100.
				bounds.Offset(-(bounds.Width - measurementGraphics.VisibleClipBounds.Width) / 2, -(bounds.Height - measurementGraphics.VisibleClipBounds.Height) / 2);
				measurementGraphics.Dispose();

				return bounds;
			}
		}


		public new PrintController PrintController
		{
			get
			{
                // The initializer runs only once; assigning through this.PrintController sends the
                // new controller through the event wiring in the setter.
                if (!_isPrintControllerInitialized && _printControllerInitializer != null)
                {
                    this.PrintController = _printControllerInitializer();
                    _isPrintControllerInitialized = true;
                }
				return base.PrintController;
			}
            set
            {
                // Order matters: events come off the old controller, are copied to the new one,
                // and are attached only once the base holds it.
                PrintControllerEventsProvider.Detach(base.PrintController);
                PrintControllerEventsProvider.SyncEvents(base.PrintController, value);
                base.PrintController = value;
                PrintControllerEventsProvider.Attach(base.PrintController);
            }
		}

        internal PrintControllerEventsProvider PrintControllerEventsProvider
        {
            get { return _eventsProvider; }
        }

		/// <summary>
		/// Bit flags written as one uint ahead of the settings; e.g. a virtual, landscape printer
		/// with Custom paper writes 1|2|4|8 = 15.
		/// </summary>
		[Flags]
		enum SaveFlags : uint { Landscape = 1, Paperkind = 2, Papersize = 4, PrinterName = 8 };

		public void SaveSettings(BinaryWriter binWriter)
		{
			uint saveFlags = 0;
			if(Landscape)
				saveFlags |= (uint)SaveFlags.Landscape;
			// Paper kind is always stored; explicit width and height only for Custom, and the name
			// only for a virtual printer.
			saveFlags |= (uint)SaveFlags.Paperkind;
			if(PaperKind == PaperKind.Custom)
				saveFlags |= (uint)SaveFlags.Papersize;
			if(IsVirtual)
				saveFlags |= (uint)SaveFlags.PrinterName;
			
			// Fields follow the flags in a fixed order, name, landscape, kind, width, height,
			// which LoadSettings reads back in the same order.
			binWriter.Write(saveFlags);
			if((saveFlags & (uint)SaveFlags.PrinterName) != 0)
				binWriter.Write(PrinterName);
			// Landscape is written only when true, so loading a portrait save leaves Landscape as
			// it was.
			if((saveFlags & (uint)SaveFlags.Landscape) != 0)
				binWriter.Write(Landscape);
			if((saveFlags & (uint)SaveFlags.Paperkind) != 0)
				binWriter.Write(((int)(PaperKind)));
			if((saveFlags & (uint)SaveFlags.Papersize) != 0)
			{
				binWriter.Write(PaperSize.Width);
				binWriter.Write(PaperSize.Height);
			}
		}

		public void LoadSettings(BinaryReader binReader)
		{
			// PrinterName is applied first so the later Landscape and PaperKind setters act on
			// that printer's settings and paper list.
			uint saveFlags = binReader.ReadUInt32();
			if((saveFlags & (uint)SaveFlags.PrinterName) != 0)
				PrinterName = binReader.ReadString();
			if((saveFlags & (uint)SaveFlags.Landscape) != 0)
				Landscape = binReader.ReadBoolean();
			// The PaperKind setter throws ApplicationException if the loaded kind is not in
			// PaperSizes.
			if((saveFlags & (uint)SaveFlags.Paperkind) != 0)
				PaperKind = (PaperKind)binReader.ReadInt32();
			// The two size ints are always read when flagged, and applied only if the loaded
			// kind is Custom.
			if((saveFlags & (uint)SaveFlags.Papersize) != 0)
			{
				int width = binReader.ReadInt32();
				int height = binReader.ReadInt32();
				if(PaperKind == PaperKind.Custom)
					PaperSize = new PaperSize("Custom", width, height);
			}
		}

        /// <summary>
        /// Drops both delegates and disposes the events provider before base disposal; a later
        /// HandleAsyncPrintingError then does nothing.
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
        /// Passes the error to the handler given at construction; with none, or after Dispose, the
        /// error is dropped.
        /// </summary>
        public void HandleAsyncPrintingError(Exception error)
        {
            if (_asyncPrintingErrorHandler != null)
                _asyncPrintingErrorHandler(error);
        }
    }


	/// <summary>
	/// Instances come only from CreateDefault because the constructor is private; Margin starts as
	/// the shared Margin.Empty.
	/// </summary>
	public sealed class PrintOptions
	{
        private PrintOptions()
        {
            Margin = Margin.Empty;
        }

        public static PrintOptions CreateDefault()
        {
            // Defaults: two pages per sheet in horizontal order, no scaling, no border, and a gray
            // 45-degree Arial 72 watermark with an empty title; DrawOver stays false and a new
            // Font is created on each call.
            return new PrintOptions()
            {
                AutoRotate = false,
                PageOrder = PageOrder.Horizontal,
                PageScaling = PageScaling.None,
                PagesPerSheet = 2,
                PrintPageBorder = false,
                Watermark = new WatermarkOptions()
                {
                    Angle = 45,
                    Color = Color.Gray,
                    Font = new Font("Arial", 72),
                    Title = ""
                }
            };
        }

        public PageScaling PageScaling { get; set; }

        public int PagesPerSheet { get; set; }
        
        public PageOrder PageOrder { get; set; }

        public bool PrintPageBorder { get; set; }

        public bool AutoRotate { get; set; }

        public Margin Margin { get; set; }

        public WatermarkOptions Watermark { get; set; }
	}

    /// <summary>Describes the margin specification.</summary>
    public sealed class Margin
    {
        /// <summary>Returns the top margin length.</summary>
        public float Top { get; private set; }

        /// <summary>Returns the bottom margin length.</summary>
        public float Bottom { get; private set; }

        /// <summary>Returns the left margin length.</summary>
        public float Left { get; private set; }

        /// <summary>Returns the right margin length.</summary>
        public float Right { get; private set; }

        /// <summary>Initialize an instance of the <see cref="GrapeCity.QuaveRen.Extensibility.Printing.Margin"/> class.</summary>
        /// <param name="left">Length of left margin.</param>
        /// <param name="right">Length of right margin.</param>
        /// <param name="top">Length of top margin.</param>
        /// <param name="bottom">Length of bottom margin.</param>
        public Margin(float left, float right, float top, float bottom)
        {
            // Arguments arrive left, right, top, bottom; the setters are private, so an instance,
            // Empty included, keeps these values after construction.
            this.Left = left;
            this.Right = right;
            this.Top = top;
            this.Bottom = bottom;
        }

        /// <summary>Empty margin specification (0).</summary>
        public static readonly Margin Empty = new Margin(0f, 0f, 0f, 0f);
    }

    /// <summary>Describes watermark specification.</summary>
    public sealed class WatermarkOptions
    {
        /// <summary>Returns or sets watermark text.</summary>
        public string Title { get; set; }

        /// <summary>Returns or sets watermark font.</summary>
        public Font Font { get; set; }

        /// <summary>Returns or sets watermark color.</summary>
        public Color Color { get; set; }

        /// <summary>Returns or sets watermark angle.</summary>
        public float Angle { get; set; }

        /// <summary>Returns or sets whether watermark should be drawn above the report's content.</summary>
        public bool DrawOver { get; set; }
    }
}
