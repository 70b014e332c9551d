/*
 * Wraps a PrintDocument so that one printer object serves both the GDI printing API and the
 * library's common printing interfaces. Paper size and paper kind go through a lazily built
 * backend, which is virtual or tied to a real printer depending on the printer name. Orientation
 * and printer-settings validity are cached behind dirty flags. Reinitialize or a new PrinterName
 * clears these caches so the next read probes the system again. The print-lifecycle overrides
 * forward events to the common-interface handlers when any are attached, and SaveSettings and
 * LoadSettings store the page setup in a flag-prefixed binary format.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using GrapeCity.QuaveRen.ComponentModel;
using GrapeCity.QuaveRen.Win.Internal;

namespace GrapeCity.QuaveRen.Win.Printing
{
    using Printing = GrapeCity.QuaveRen.Printing;

    [ToolboxItem(false)]
    public class Printer : PrintDocument, IWinPrinter
    {
        /// <summary>
        /// Paper backend, built on first use by PrinterImpl; Reinitialize and the PrinterName
        /// setter clear it so the next access picks again between the virtual and the real
        /// provider.
        /// </summary>
        private Internal.PrinterBackend _printerImpl;
        private bool _landscape;
        /// <summary>
        /// Result of the last EnsurePrinterSettingsValid run; false for virtual names even when the
        /// underlying PrinterSettings would report valid.
        /// </summary>
        private bool _isPrinterSettingsValid;
        private string _printerName;
        private bool _isVirtual;
        private bool _isPrintControllerInitialized;
        /// <summary>
        /// Optional factory for the print controller; the PrintController getter falls back to
        /// CreateController when it is null or returns null.
        /// </summary>
        private Func<PrintController> _printControllerInitializer;
        private Action<Exception> _asyncPrintingErrorHandler;
        private Internal.PrinterSettingsAdapter _printerSettings;
        private Internal.PageSettingsAdapter _pageSettings;
        private Printing.PrintEventHandler BeginPrintEventHandler;
        private Printing.PrintEventHandler EndPrintEventHandler;
        private Printing.PrintPageEventHandler PrintPageEventHandler;
        private Printing.QueryPageSettingsEventHandler QueryPageSettingsEventHandler;

        private Internal.PrinterBackend PrinterImpl
        {
            get => _printerImpl ?? (_printerImpl = CreatePrinterImpl());
        }

        /// <summary>
        /// PaperKind reads the kind from this value when the printer is not virtual.
        /// </summary>
        private PaperSize DefaultPaperSize => PrinterImpl.DefaultPaperSize;

        public Printer() :
            this(null, null, null, null)
        { }

        /// <summary>
        /// The dirty flags start true, so the first read of Landscape, IsVirtual and the settings
        /// validity always probes instead of trusting the default field values.
        /// </summary>
        private bool _landscapeDirty = true;
        private bool _printerSettingsDirty = true;
        /// <summary>
        /// Page bounds in hundredths of an inch, cached by VisibleBounds on its first call;
        /// Reinitialize does not reset it.
        /// </summary>
        private RectangleF _defaultBounds = RectangleF.Empty;
        private bool _isVirtualDirty = true;

        /// <summary>
        /// Any of the four arguments may be null: the forwarder receives the progress and abort
        /// handlers as given, and a null error handler makes HandleAsyncPrintingError do nothing.
        /// </summary>
        public Printer(Func<PrintController> printControllerInitializer, Printing.PrintProgressEventHandler printProgress, Printing.PrintAbortedEventHandler printAborted, Action<Exception> printingThreadErrorEventHandler)
        {
            PrintControllerEventsProvider = new Internal.PrintEventForwarder(printProgress, printAborted);
            DefaultPageSettings = DefaultPageSettings;
            // PrinterSettings computed property depends on DefaultPageSettings. This is workaround:
            // silly setting brings complex state to it's PrintDocument object in reasult of which PrinterSettings property has correct value

            _printControllerInitializer = printControllerInitializer;
            _asyncPrintingErrorHandler = printingThreadErrorEventHandler;
        }

        /// <summary>
        /// Drops the backend and marks orientation, validity and virtual status for re-probing on
        /// next access; PrinterName and the cached bounds are kept.
        /// </summary>
        public void Reinitialize()
        {
            _printerImpl = null;
            _landscapeDirty = true;
            _printerSettingsDirty = true;
            _isVirtualDirty = true;
        }

        /// <summary>
        /// Recomputes validity only after something has set _printerSettingsDirty, so repeated
        /// Landscape calls do not query the printer each time.
        /// </summary>
        private void EnsurePrinterSettingsValid()
        {
            if (!_printerSettingsDirty)
                return;

            _isPrinterSettingsValid = !IsVirtualName && PrinterSettings.IsValid;
            _printerSettingsDirty = false;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool IsVirtual
        {
            get
            {
                // The cached answer holds until the PrinterName setter or Reinitialize sets
                // _isVirtualDirty.
                if (!_isVirtualDirty)
                    return _isVirtual;

                _isVirtual = IsVirtualName;

                // For other names, the printer counts as virtual when a fresh PrintDocument set
                // to that name reports its printer settings as invalid.
                if (!_isVirtual)
                    using (var pd = new PrintDocument())
                    {
                        pd.PrinterSettings.PrinterName = PrinterName;
                        _isVirtual = !pd.PrinterSettings.IsValid;
                    }

                _isVirtualDirty = false;

                return _isVirtual;
            }
        }

        private bool IsVirtualName => String.IsNullOrEmpty(PrinterName) || PrinterName.StartsWith("<");

        public string PrinterName
        {
            get
            {
                // Under partial trust the name falls back to an empty string, which IsVirtualName
                // classes as virtual, so the object then works entirely through the virtual
                // backend.
                return _printerName ?? (_printerName = Internal.TrustState.IsFullTrust ? PrinterSettings.PrinterName : "");
            }

            set
            {
                // Assigning the current name again returns early, so no caches are invalidated.
                if (_printerName == value)
                    return;

                _printerName = value;
                _isVirtualDirty = true;

                // Virtual names are kept only in _printerName and never pushed into
                // PrinterSettings.
                if (!IsVirtualName)
                    PrinterSettings.PrinterName = value;

                _printerSettingsDirty = true;
                // Validity is recomputed at once rather than lazily, so _isPrinterSettingsValid
                // already reflects the new name when the Landscape getter runs next.
                EnsurePrinterSettingsValid();

                _landscapeDirty = true;
                // Clearing the backend makes the next paper access call CreatePrinterImpl, which
                // re-evaluates IsVirtual for the new name.
                _printerImpl = null;
            }
        }

        private Internal.PrinterBackend CreatePrinterImpl()
        {
            // Reading IsVirtual here may create a temporary PrintDocument to probe the name, on
            // the first backend creation after a name change.
            return IsVirtual ?
                new Internal.VirtualPaperSizeProvider() as Internal.PrinterBackend :
                new Internal.PrintDocumentPaperSizeProvider(this);
        }

        public float PaperWidth => PrinterImpl.PaperWidth;

        public float PaperHeight => PrinterImpl.PaperHeight;

        public bool Landscape
        {
            get
            {
                EnsurePrinterSettingsValid();

                if (_landscapeDirty)
                {
                    // When the settings are invalid, the previously cached value is returned
                    // unchanged; that is false if nothing was ever set.
                    if (_isPrinterSettingsValid)
                        _landscape = DefaultPageSettings.Landscape;

                    _landscapeDirty = false;
                }

                return _landscape;
            }

            set
            {
                // The setter leaves _landscapeDirty alone. With valid settings, a later get
                // re-reads DefaultPageSettings.Landscape, which now holds this value. With invalid
                // settings, it returns the cached value.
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

        public Printing.IPrinterSettings CommonPrinterSettings
        {
            // The adapter is built once around the PrinterSettings object current at first access.
            get { return _printerSettings ?? (_printerSettings = new Internal.PrinterSettingsAdapter(base.PrinterSettings)); }
            set
            {
                var ps = value as Internal.PrinterSettingsAdapter;
                // Values of any other IPrinterSettings implementation, and null, are silently
                // ignored, because only the adapter exposes the GDI settings to assign to the base
                // document.
                if (ps == null)
                    return;

                _printerSettings = ps;
                base.PrinterSettings = ps.InternalPrinterSettings;
            }
        }

        public Printing.IPageSettings CommonDefaultPageSettings { get { return _pageSettings ?? (_pageSettings = new Internal.PageSettingsAdapter(base.DefaultPageSettings)); } }

        public event Printing.PrintEventHandler CommonBeginPrint
        {
            add
            {
                var prev = BeginPrintEventHandler;
                Printing.PrintEventHandler curr;

                do
                {
                    curr = prev;
                    // Lock-free add: if another thread changed the field between the read and
                    // CompareExchange, the returned value differs from curr and the combine is
                    // retried on the fresh delegate.
                    prev = System.Threading.Interlocked.CompareExchange<Printing.PrintEventHandler>(ref BeginPrintEventHandler, (Printing.PrintEventHandler)Delegate.Combine(curr, value), curr);
                }
                while (prev != curr);
            }

            remove
            {
                var prev = BeginPrintEventHandler;
                Printing.PrintEventHandler curr;

                do
                {
                    curr = prev;
                    prev = System.Threading.Interlocked.CompareExchange<Printing.PrintEventHandler>(ref BeginPrintEventHandler, (Printing.PrintEventHandler)Delegate.Remove(curr, value), curr);
                }
                while (prev != curr);
            }
        }

        protected override void OnBeginPrint(System.Drawing.Printing.PrintEventArgs e)
        {
            // When common handlers are attached, base.OnBeginPrint is skipped, so subscribers to
            // PrintDocument's own BeginPrint event are not raised; the same holds in the other
            // three overrides.
            if (BeginPrintEventHandler != null)
            {
                var args = new Printing.PrintEventArgs(e.PrintAction);
                BeginPrintEventHandler(this, args);
                // Cancellation chosen by a common handler is copied back so the GDI print job
                // honours it.
                e.Cancel = args.Cancel;
            }
            else
            {
                base.OnBeginPrint(e);
            }
        }

        public event Printing.PrintEventHandler CommonEndPrint
        {
            add
            {
                var prev = EndPrintEventHandler;
                Printing.PrintEventHandler curr;

                do
                {
                    curr = prev;
                    prev = System.Threading.Interlocked.CompareExchange<Printing.PrintEventHandler>(ref EndPrintEventHandler, (Printing.PrintEventHandler)Delegate.Combine(curr, value), curr);
                }
                while (prev != curr);
            }

            remove
            {
                var prev = EndPrintEventHandler;
                Printing.PrintEventHandler curr;

                do
                {
                    curr = prev;
                    prev = System.Threading.Interlocked.CompareExchange<Printing.PrintEventHandler>(ref EndPrintEventHandler, (Printing.PrintEventHandler)Delegate.Remove(curr, value), curr);
                }
                while (prev != curr);
            }
        }

        protected override void OnEndPrint(System.Drawing.Printing.PrintEventArgs e)
        {
            if (EndPrintEventHandler != null)
            {
                var args = new Printing.PrintEventArgs(e.PrintAction);
                EndPrintEventHandler(this, args);
                e.Cancel = args.Cancel;
            }
            else
            {
                base.OnEndPrint(e);
            }
        }

        public event Printing.PrintPageEventHandler CommonPrintPage
        {
            add
            {
                var prev = PrintPageEventHandler;
                Printing.PrintPageEventHandler curr;

                do
                {
                    curr = prev;
                    prev = System.Threading.Interlocked.CompareExchange<Printing.PrintPageEventHandler>(ref PrintPageEventHandler, (Printing.PrintPageEventHandler)Delegate.Combine(curr, value), curr);
                }
                while (prev != curr);
            }

            remove
            {
                var prev = PrintPageEventHandler;
                Printing.PrintPageEventHandler curr;

                do
                {
                    curr = prev;
                    prev = System.Threading.Interlocked.CompareExchange<Printing.PrintPageEventHandler>(ref PrintPageEventHandler, (Printing.PrintPageEventHandler)Delegate.Remove(curr, value), curr);
                }
                while (prev != curr);
            }
        }

        protected override void OnPrintPage(System.Drawing.Printing.PrintPageEventArgs e)
        {
            if (PrintPageEventHandler != null)
            {
                // Page settings are converted to the common form for the handler, while Graphics
                // and bounds are passed through as they are.
                var args = new Printing.PrintPageEventArgs(e.Graphics, e.MarginBounds, e.PageBounds, Printing.PrinterExtensions.FromGdi(e.PageSettings));
                PrintPageEventHandler(this, args);
                e.Cancel = args.Cancel;
                // HasMorePages decides whether the print loop calls this override again for
                // another page, so it must be copied back on every call.
                e.HasMorePages = args.HasMorePages;
            }
            else
            {
                base.OnPrintPage(e);
            }
        }

        public event Printing.QueryPageSettingsEventHandler CommonQueryPageSettings
        {
            add
            {
                var prev = QueryPageSettingsEventHandler;
                Printing.QueryPageSettingsEventHandler curr;

                do
                {
                    curr = prev;
                    prev = System.Threading.Interlocked.CompareExchange<Printing.QueryPageSettingsEventHandler>(ref QueryPageSettingsEventHandler, (Printing.QueryPageSettingsEventHandler)Delegate.Combine(curr, value), curr);
                }
                while (prev != curr);
            }

            remove
            {
                var prev = QueryPageSettingsEventHandler;
                Printing.QueryPageSettingsEventHandler curr;

                do
                {
                    curr = prev;
                    prev = System.Threading.Interlocked.CompareExchange<Printing.QueryPageSettingsEventHandler>(ref QueryPageSettingsEventHandler, (Printing.QueryPageSettingsEventHandler)Delegate.Remove(curr, value), curr);
                }
                while (prev != curr);
            }
        }

        protected override void OnQueryPageSettings(QueryPageSettingsEventArgs e)
        {
            if (QueryPageSettingsEventHandler != null)
            {
                var args = new Printing.QueryPageSettingsEventArgs(Printing.PrinterExtensions.FromGdi(e.PageSettings), e.PrintAction);
                QueryPageSettingsEventHandler(this, args);
                e.Cancel = args.Cancel;
                // The handler's page settings, possibly replaced, are converted back and assigned
                // to the GDI event, so changes made per page take effect.
                e.PageSettings = Printing.PrinterExtensions.ToGdi(args.PageSettings);
            }
            else
            {
                base.OnQueryPageSettings(e);
            }
        }

        public PrinterSettings.PaperSizeCollection PaperSizes => PrinterImpl.PaperSizes;

        private PaperSize GetPaperSizeByKind(PaperKind paperKind)
        {
            // Returns the first entry whose kind matches, reading Kind through DDPaperSize when
            // the entry is of that type and through PaperSize otherwise.
            foreach (PaperSize ps in PaperSizes)
            {
                var ds = (ps as DDPaperSize);
                var kind = (ds == null) ? ps.Kind : ds.Kind;

                if (kind == paperKind)
                    return ps;
            }

            // A kind missing from the backend's list makes the PaperKind setter, and so
            // LoadSettings, throw.
            throw new ApplicationException("Printer does not support the given paper size");
        }

        public PaperKind PaperKind
        {
            // Virtual printers report the kind of the current PaperSize; real printers report the
            // backend's DefaultPaperSize kind.
            get { return IsVirtual ? (PaperSize as DDPaperSize)?.Kind ?? PaperSize.Kind : DefaultPaperSize.Kind; }
            set { PaperSize = GetPaperSizeByKind(value); }
        }

        public PaperSize PaperSize
        {
            get { return PrinterImpl.PaperSize; }
            set { PrinterImpl.PaperSize = value; }
        }

        public RectangleF VisibleBounds
        {
            get
            {
                // Bounds are in hundredths of an inch, so dividing by 100 and multiplying by DPI
                // gives device pixels: a width of 850 at 600 DPI gives 5100.
                var gr = PrinterSettings.CreateMeasurementGraphics();

                if (_defaultBounds == RectangleF.Empty)
                    _defaultBounds = DefaultPageSettings.Bounds;

                var rc = new RectangleF(
                    _defaultBounds.X / 100 * gr.DpiX,
                    _defaultBounds.Y / 100 * gr.DpiY,
                    _defaultBounds.Width / 100 * gr.DpiX,
                    _defaultBounds.Height / 100 * gr.DpiY);

                // Centres the rectangle on the graphics' visible clip area: with a width of 5100
                // and a clip width of 4900, the rectangle moves left by 100.
                rc.Offset(
                    -(rc.Width - gr.VisibleClipBounds.Width) / 2,
                    -(rc.Height - gr.VisibleClipBounds.Height) / 2);

                gr.Dispose();
                return rc;
            }
        }

        public new PrintController PrintController
        {
            get
            {
                if (!_isPrintControllerInitialized)
                {
                    // The controller is created once, on first read; after that only an explicit
                    // set replaces it.
                    PrintController = _printControllerInitializer?.Invoke() ?? CreateController();
                    _isPrintControllerInitialized = true;
                }

                return base.PrintController;
            }
            set
            {
                var oldController = base.PrintController;
                // Detaching before the swap stops the old controller from still forwarding events;
                // SyncEvents receives the old and new controllers before the base property
                // changes.
                PrintControllerEventsProvider.Detach(oldController);
                PrintControllerEventsProvider.SyncEvents(base.PrintController, value);
                base.PrintController = value;
                PrintControllerEventsProvider.Attach(base.PrintController);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static PrintController CreateController()
        {
            try
            {
                // Any exception raised while creating the controller is swallowed, and null is
                // returned instead.
                return CreateControllerImpl();
            }
            catch
            {

            }
            return null;
        }

        /// <summary>
        /// Kept as a separate non-inlined method so that a failure to load the controller type
        /// occurs at the call inside CreateController's try block, not while CreateController
        /// itself is being compiled.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static PrintController CreateControllerImpl()
        {
            return new ActiveReportPrintController();
        }

        internal Internal.PrintEventForwarder PrintControllerEventsProvider { get; private set; }

        #region Printing.IPrinter
        public Printing.PaperSize CommonPaperSize { get => GdiConverter.ToCommon(PaperSize); set => PaperSize = GdiConverter.ToGdi(value); }
        public Printing.PaperKind CommonPaperKind { get => GdiConverter.ToCommon(PaperKind); set => PaperKind = GdiConverter.ToGdi(value); }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _printControllerInitializer = null;
                _asyncPrintingErrorHandler = null;
                // The null check keeps a second Dispose call from touching an already released
                // forwarder.
                if (PrintControllerEventsProvider != null)
                {
                    PrintControllerEventsProvider.Dispose();
                    PrintControllerEventsProvider = null;
                }
            }
            base.Dispose(disposing);
        }

        public void HandleAsyncPrintingError(Exception error)
        {
            // Does nothing when no handler was given at construction or after Dispose has cleared
            // it.
            _asyncPrintingErrorHandler?.Invoke(error);
        }

        /// <summary>
        /// Bit flags written first by SaveSettings; each set bit marks a field that follows in the
        /// stream.
        /// </summary>
        private enum SaveFlags : uint
        {
            Landscape = 0x01,
            PaperKind = 0x02,
            PaperSize = 0x04,
            PrinterName = 0x08
        }

        public void SaveSettings(BinaryWriter binWriter)
        {
            SaveFlags flags = 0;
            if (Landscape)
                flags |= SaveFlags.Landscape;
            // Paper kind is always written; width and height are added only for custom paper, and
            // the name only when the printer is virtual.
            flags |= SaveFlags.PaperKind;
            if (PaperKind == PaperKind.Custom)
                flags |= SaveFlags.PaperSize;
            if (IsVirtual)
                flags |= SaveFlags.PrinterName;
            // Layout: uint flags, then name string, landscape bool, kind int, width and height
            // ints, each present only when its flag is set. A landscape custom page on a real
            // printer gives flags 0x07 followed by true, the kind, the width and the height.
            binWriter.Write((uint)flags);
            if ((flags & SaveFlags.PrinterName) != 0)
                binWriter.Write(PrinterName);
            if ((flags & SaveFlags.Landscape) != 0)
                binWriter.Write(Landscape);
            if ((flags & SaveFlags.PaperKind) != 0)
                binWriter.Write((int)PaperKind);
            if ((flags & SaveFlags.PaperSize) != 0)
            {
                binWriter.Write(PaperSize.Width);
                binWriter.Write(PaperSize.Height);
            }
        }

        public void LoadSettings(BinaryReader binReader)
        {
            // Fields are read in the order they were written. The name comes first, so the right
            // backend exists before the paper kind is looked up in its PaperSizes.
            var flags = (SaveFlags)binReader.ReadUInt32();
            if ((flags & SaveFlags.PrinterName) != 0)
                PrinterName = binReader.ReadString();
            if ((flags & SaveFlags.Landscape) != 0)
                Landscape = binReader.ReadBoolean();
            if ((flags & SaveFlags.PaperKind) != 0)
                PaperKind = (PaperKind)binReader.ReadInt32();
            // C# evaluates the arguments left to right, so width is read before height, matching
            // the write order.
            if ((flags & SaveFlags.PaperSize) != 0 && PaperKind == PaperKind.Custom)
                PaperSize = new PaperSize("Custom", binReader.ReadInt32(), binReader.ReadInt32());
        }

        #region IWinPrinter
        /// <summary>
        /// Explicit interface members that pass straight through to the PrintDocument members of
        /// the same name.
        /// </summary>
        string IWinPrinter.DocumentName { get => DocumentName; set => DocumentName = value; }
        void IWinPrinter.Print() => Print();
        bool IWinPrinter.OriginAtMargins { get => OriginAtMargins; set => OriginAtMargins = value; }
        #endregion
    }
}
