/*
 * Extends PrintDocument to track page setup (printer name, paper size and kind, orientation) for
 * both installed printers and virtual ones. A printer is virtual when its name is null, empty,
 * begins with '<', or is not accepted by the system as a valid printer. For real printers, most
 * values are cached behind dirty flags: setting PrinterName or calling Reinitialize clears them,
 * and getters reload from DefaultPageSettings only while the printer settings are valid. Virtual
 * printers keep their own chosen paper and use a static built-in table of sizes in hundredths of
 * an inch. SaveSettings and LoadSettings share one flag-led binary layout, and the print
 * controller is created lazily from a supplied factory, with its events routed through an events
 * provider.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.ComponentModel;
using GrapeCity.QuaveRen.Extensibility;

namespace GrapeCity.QuaveRen.Extensibility.Printing
{
    [ToolboxItem(false)]
    public class Printer : PrintDocument
    {
        /// <summary>
        /// These are bits of the header word written by SaveSettings, and each set bit means its
        /// value follows. Values are written in the order PrinterName, Landscape, Paperkind,
        /// Papersize, which is not the order of the bit values.
        /// </summary>
        private enum SaveFlags : uint
        {
            Landscape = 1,
            Paperkind = 2,
            Papersize = 4,
            PrinterName = 8
        }

        //Fields
        bool _landscape;
        /// <summary>
        /// This table is static, so it is shared by every instance and built once, on the first
        /// PaperSizes read from any virtual printer.
        /// </summary>
        static PrinterSettings.PaperSizeCollection __paperSizes;
        /// <summary>
        /// This is the paper chosen for a virtual printer, while real printers use
        /// DefaultPageSettings instead. It starts as Letter, 850 by 1100 hundredths of an inch.
        /// </summary>
        PaperSize _paperSize;
        /// <summary>
        /// Reflects the settings only after EnsurePrinterSettingsValid has run while
        /// _printerSettingsDirty was set.
        /// </summary>
        bool _isPrinterSettingsValid;
        bool _printerSettingsDirty;
        string _printerName;
        bool _isVirtual;
        PaperSize _defaultPaperSize;

        /// <summary>
        /// Cached until PaperSize is set on a real printer, the printer name changes or Reinitialize
        /// is called; a virtual printer takes the first table entry, Letter.
        /// </summary>
        PaperSize DefaultPaperSize
        {
            get
            {
                if (_defaultPaperSize == null)
                {
                    // PaperSizes returns the built-in table on this branch, so index 0 is its
                    // Letter entry.
                    _defaultPaperSize = IsVirtual ? PaperSizes[0] : DefaultPageSettings.PaperSize;
                }
                return _defaultPaperSize;
            }
        }

        /// <summary>
        /// No controller factory is passed, so PrintController keeps the base default. The null
        /// event handlers are handed to the events provider unchanged.
        /// </summary>
        public Printer() : this(null, null, null, null)
        {
        }

        PrintControllerEventsProvider _eventsProvider;
        bool _isPrintControllerInitialized;
        /// <summary>
        /// Invoked at most once, on the first read of PrintController, and cleared on Dispose.
        /// </summary>
        Func<PrintController> _printControllerInitializer;
        Action<Exception> _asyncPrintingErrorHandler;

        public Printer(Func<PrintController> printControllerInitializer, PrintProgressEventHandler printProgress, PrintAbortedEventHandler printAborted, Action<Exception> printingThreadErrorEventHandler)
        {
            _eventsProvider = new PrintControllerEventsProvider(printProgress, printAborted);
            DefaultPageSettings = DefaultPageSettings;
            // Letter is 850 by 1100 hundredths, which is 8.5 by 11 inches, matching the fallback
            // values of _paperWidth and _paperHeight.
            _paperSize = new DDPaperSize(PaperKind.Letter, "Letter", 850, 1100);
            // Setting this forces the first EnsurePrinterSettingsValid call to compute validity
            // instead of trusting the field's default of false.
            _printerSettingsDirty = true;
            _printControllerInitializer = printControllerInitializer;
            _asyncPrintingErrorHandler = printingThreadErrorEventHandler;
        }

        /// <summary>
        /// Marks every cached value stale without contacting the printer. Each value is reloaded on
        /// its next read, including the virtual check and the settings validity.
        /// </summary>
        public void Reinitialize()
        {
            _paperSizeDirty = true;
            _defaultPaperSize = null;
            _landscapeDirty = true;
            _printerSettingsDirty = true;
            _isVirtualDirty = true;
        }

        bool _landscapeDirty = true;
        bool _paperSizeDirty = true;
        /// <summary>
        /// This is the fallback page size in inches, 8.5 by 11. A real printer returns it while its
        /// settings are invalid and no size has been loaded yet.
        /// </summary>
        float _paperHeight = 11.0f;
        float _paperWidth = 8.5f;
        /// <summary>
        /// These are the page bounds cached by VisibleBounds, where Empty means stale. Setting
        /// Landscape or PaperSize resets them, because both change the bounds.
        /// </summary>
        RectangleF _defaultBounds = RectangleF.Empty;
        bool _isVirtualDirty = true;

        /// <summary>
        /// Recomputes validity only when the dirty flag is set. A virtual name is never treated as
        /// valid, so PrinterSettings is not consulted for it.
        /// </summary>
        void EnsurePrinterSettingsValid()
        {
            if (_printerSettingsDirty)
            {
                _isPrinterSettingsValid = !IsVirtualName && PrinterSettings.IsValid;
                _printerSettingsDirty = false;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public bool IsVirtual
        {
            get
            {
                // A real name counts as virtual when a fresh PrintDocument set to that name
                // reports invalid settings, which means no such printer is installed.
                if (_isVirtualDirty)
                {
                    _isVirtual = IsVirtualName;
                    if (!_isVirtual)
                    {
                        // The throwaway document is disposed right after the check, so the test
                        // never changes this instance's own PrinterSettings.
                        using (PrintDocument printDoc = new PrintDocument())
                        {
                            printDoc.PrinterSettings.PrinterName = PrinterName;
                            _isVirtual = !printDoc.PrinterSettings.IsValid;
                        }
                    }
                    // The result is cached until PrinterName changes or Reinitialize runs, so the
                    // system lookup happens once per name.
                    _isVirtualDirty = false;
                }
                return _isVirtual;
            }
        }

        bool IsVirtualName
        {
            get
            {
                // A null or empty name, or one beginning with '<', counts as virtual without
                // asking the system.
                return string.IsNullOrEmpty(PrinterName) || PrinterName.StartsWith("<");
            }
        }

        public string PrinterName
        {
            get
            {
                // The name is read lazily from PrinterSettings only when SafeGraphics.IsFullTrust
                // is true. Otherwise it becomes empty, which makes this printer virtual.
                if (_printerName == null)
                    _printerName = DataDynamics.QuaveRen.SafeGraphics.IsFullTrust ? PrinterSettings.PrinterName : "";
                return this._printerName;
            }
            set
            {
                // Assigning the same name does nothing, so the cached paper and orientation values
                // survive.
                if (_printerName != value)
                {
                    _printerName = value;
                    _isVirtualDirty = true;

                    // Virtual names are never copied to PrinterSettings, which keeps the last real
                    // printer name there.
                    if (!IsVirtualName)
                    {
                        PrinterSettings.PrinterName = value;
                    }

                    // Validity is recomputed for the new name.
                    _printerSettingsDirty = true;
                    EnsurePrinterSettingsValid();

                    //Invalidating settings. They will be initialized a bit later
                    _paperSizeDirty = true;
                    _defaultPaperSize = null;
                    _landscapeDirty = true;
                }
            }
        }

        /// <summary>
        /// Returns the width in inches. A virtual printer divides its chosen paper's hundredths by
        /// 100, so A4's 827 becomes 8.27. A real printer with valid settings reloads both width and
        /// height from DefaultPaperSize when they are stale. A real printer with invalid settings
        /// returns the last cached width, which starts at 8.5.
        /// </summary>
        public float PaperWidth
        {
            get
            {
                if (IsVirtual)
                    return this._paperSize.Width / 100f;

                EnsurePrinterSettingsValid();
                if (_isPrinterSettingsValid)
                {
                    if (_paperSizeDirty)
                    {
                        _paperWidth = DefaultPaperSize.Width / 100f;
                        _paperHeight = DefaultPaperSize.Height / 100f;
                        _paperSizeDirty = false;
                    }
                    return _paperWidth;
                }
                return _paperWidth;
            }
        }

        /// <summary>
        /// Mirrors PaperWidth, and both getters refresh width and height together, so reading
        /// either one clears the stale flag for the pair.
        /// </summary>
        public float PaperHeight
        {
            get
            {
                if (IsVirtual)
                    return _paperSize.Height / 100.0f;

                EnsurePrinterSettingsValid();
                if (_isPrinterSettingsValid)
                {
                    if (_paperSizeDirty)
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
                // With invalid settings this returns the last stored value, which starts as false,
                // and leaves the dirty flag set so that a later read with valid settings still
                // reloads from the printer.
                EnsurePrinterSettingsValid();
                if (_landscapeDirty && _isPrinterSettingsValid)
                {
                    _landscape = DefaultPageSettings.Landscape;
                    _landscapeDirty = false;
                }
                return _landscape;
            }
            set
            {
                // The value is always stored locally, even when an invalid printer can't take it.
                // The cached bounds are dropped because orientation changes them.
                EnsurePrinterSettingsValid();
                if (_isPrinterSettingsValid)
                {
                    DefaultPageSettings.Landscape = value;
                    _landscape = value;
                }
                _landscape = value;
                _defaultBounds = RectangleF.Empty;
            }
        }

        public PrinterSettings.PaperSizeCollection PaperSizes
        {
            get
            {
                // Virtual printers share the static table, built on first use, while real printers
                // return the list the driver reports through PrinterSettings.
                return IsVirtual
                    ? __paperSizes ?? (__paperSizes = new PrinterSettings.PaperSizeCollection(InitVirtualPaperSizes()))
                    : PrinterSettings.PaperSizes;
            }
        }

        /// <summary>
        /// Sizes are in hundredths of an inch, width before height. Letter comes first because
        /// DefaultPaperSize and PaperSize take index 0 for a virtual printer. The C, D and E sheet
        /// entries have zero size, and the last entry is the Custom kind.
        /// </summary>
        static PaperSize[] InitVirtualPaperSizes()
        {
            return new PaperSize[] {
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
                if (IsVirtual)
                {
                    // Kind is read through the DDPaperSize type when the chosen paper is one, and
                    // from PaperSize.Kind for any other PaperSize.
                    DDPaperSize dd = PaperSize as DDPaperSize;
                    return dd != null ? dd.Kind : PaperSize.Kind;
                }
                return DefaultPaperSize.Kind;
            }
            set
            {
                // Searches PaperSizes in order and assigns the first entry whose kind matches,
                // through the PaperSize setter. If no entry matches, it throws
                // ApplicationException and nothing changes.
                foreach (PaperSize ps in PaperSizes)
                {
                    if (IsVirtual)
                    {
                        // Entries in the virtual table are all DDPaperSize, so the cast holds, and
                        // the comparison uses the Kind read through that type.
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

        public PaperSize PaperSize
        {
            get
            {
                // For a virtual printer, a null choice falls back to the first table entry,
                // Letter, and is then kept.
                if (IsVirtual)
                    return this._paperSize ?? (this._paperSize = PaperSizes[0]);

                // Reading the paper of a real printer also refreshes the cached width and height
                // in inches when they are stale.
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
                // Both the inch cache and the bounds cache are marked stale before the paper is
                // stored.
                _paperSizeDirty = true;
                _defaultBounds = RectangleF.Empty;
                if (IsVirtual)
                    _paperSize = value;
                else
                {
                    // A real printer receives the paper through DefaultPageSettings, and the
                    // cached default is dropped so the next read picks up the new paper from
                    // there.
                    DefaultPageSettings.PaperSize = value;
                    _defaultPaperSize = null;
                }
            }
        }

        /// <summary>
        /// Converts the page bounds from hundredths of an inch to device units using the
        /// measurement graphics DPI, then centres them over the visible clip. For example, a width
        /// of 850 at 600 DPI is 5100 units, and with a clip 4800 wide the rectangle shifts left by
        /// 150.
        /// </summary>
        public RectangleF VisibleBounds
        {
            get
            {
                // A new measurement Graphics is created on each read and disposed before the
                // result is returned.
                Graphics g = PrinterSettings.CreateMeasurementGraphics();

                // Taken once and refreshed after a paper size or orientation change.
                if (_defaultBounds == RectangleF.Empty)
                {
                    _defaultBounds = DefaultPageSettings.Bounds;
                }

                RectangleF reportBounds = new RectangleF(_defaultBounds.X / 100 * g.DpiX, _defaultBounds.Y / 100 * g.DpiY,
                    _defaultBounds.Width / 100 * g.DpiX, _defaultBounds.Height / 100 * g.DpiY);
                reportBounds.Offset(-((reportBounds.Width - g.VisibleClipBounds.Width) / 2),
                    -((reportBounds.Height - g.VisibleClipBounds.Height) / 2));
                g.Dispose();
                return reportBounds;
            }
        }

        /// <summary>
        /// Hides the base property so that every controller swap passes through the events
        /// provider. The getter runs the factory once, on first read, and a null factory leaves the
        /// base default in place.
        /// </summary>
        public new PrintController PrintController
        {
            get
            {
                if (!_isPrintControllerInitialized)
                {
                    if (_printControllerInitializer != null)
                        PrintController = _printControllerInitializer();
                    _isPrintControllerInitialized = true;
                }
                return base.PrintController;
            }
            set
            {
                // The provider detaches from the old controller before the swap and attaches to
                // the new one after it. SyncEvents receives both controllers while the old one is
                // still in place.
                this.PrintControllerEventsProvider.Detach(base.PrintController);
                this.PrintControllerEventsProvider.SyncEvents(base.PrintController, value);
                base.PrintController = value;
                this.PrintControllerEventsProvider.Attach(base.PrintController);
            }
        }

        internal PrintControllerEventsProvider PrintControllerEventsProvider
        {
            get { return _eventsProvider; }
        }

        /// <summary>
        /// The layout is a uint of SaveFlags, then the name for a virtual printer, true when
        /// landscape, the PaperKind as an int every time, and width and height as ints only for
        /// Custom paper. For example, a virtual landscape A4 printer writes flags 1|2|8 = 11, then
        /// its name, true, and (int)PaperKind.A4. A real printer's name is never written.
        /// </summary>
        public void SaveSettings(BinaryWriter binWriter)
        {
            uint flags = 0;
            if (Landscape)
                flags |= (uint) SaveFlags.Landscape;
            // Width and height are flagged only for Custom paper, since any other kind is restored
            // from the kind alone.
            if (PaperKind == PaperKind.Custom)
                flags |= (uint)SaveFlags.Papersize;
            flags |= (uint)SaveFlags.Paperkind;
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
        /// Reads the values in the same order SaveSettings writes them. A clear Landscape bit
        /// leaves the current orientation unchanged rather than resetting it to false.
        /// </summary>
        public void LoadSettings(BinaryReader binReader)
        {
            uint flags = binReader.ReadUInt32();

            // The name is applied first because it resets the paper and orientation caches and
            // decides which table the loaded kind is matched against.
            if ((flags & (uint)SaveFlags.PrinterName) != 0)
                PrinterName = binReader.ReadString();
            if ((flags & (uint)SaveFlags.Landscape) != 0)
                Landscape = binReader.ReadBoolean();
            // If the current printer lacks this kind, the PaperKind setter throws
            // ApplicationException, and the remaining values are left unread.
            if ((flags & (uint)SaveFlags.Paperkind) != 0)
                PaperKind = (PaperKind)binReader.ReadInt32();
            // Width and height are always read when flagged, and applied only when the loaded kind
            // is Custom, so the stream stays in step.
            if ((flags & (uint)SaveFlags.Papersize) != 0)
            {
                int width = binReader.ReadInt32();
                int height = binReader.ReadInt32();
                if (PaperKind == PaperKind.Custom)
                    PaperSize = new PaperSize("Custom", width, height);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The null check on the events provider means a second Dispose call does not dispose
            // it again.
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
        /// Forwards an error from the printing thread to the handler given at construction. If
        /// there is no handler, or after Dispose, the error is dropped without notice.
        /// </summary>
        public void HandleAsyncPrintingError(Exception error)
        {
            if (_asyncPrintingErrorHandler != null)
            {
                _asyncPrintingErrorHandler(error);
            }
        }
    }
}
