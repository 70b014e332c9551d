using System.ComponentModel;
using System.IO;

namespace GrapeCity.QuaveRen.Printing
{
    /// <summary>
    /// Represents an output device, such as a printer or PDF, that can be used to print or view a document.
    /// </summary>
    [ToolboxItem(false)]
    public class Printer
    {
        #region Events

        /// <summary>
        /// Occurs when the <see cref="M:GrapeCity.QuaveRen.Printing.Printer.Print" /> method is called.
        /// </summary>
        public event PrintEventHandler BeginPrint
        {
            // With no platform printer the handler is dropped without error, and because
            // WinPrinter is fixed at construction it can never be raised later.
            add
            {
                if (WinPrinter != null)
                {
                    WinPrinter.CommonBeginPrint += value;
                }
            }
            // Removal is forwarded to the same platform event that add used, so unsubscribing
            // detaches a handler attached earlier.
            remove
            {
                if (WinPrinter != null)
                {
                    WinPrinter.CommonBeginPrint -= value;
                }
            }
        }

        /// <summary>
        /// Occurs when the printing of the document is complete.
        /// </summary>
        public event PrintEventHandler EndPrint
        {
            // Same forwarding rule as BeginPrint: without a platform printer, subscribers are
            // discarded and never notified.
            add
            {
                if (WinPrinter != null)
                {
                    WinPrinter.CommonEndPrint += value;
                }
            }
            remove
            {
                if (WinPrinter != null)
                {
                    WinPrinter.CommonEndPrint -= value;
                }
            }
        }

        /// <summary>
        /// Occurs when the <see cref="M:GrapeCity.QuaveRen.Printing.Printer.Print" /> method is called.
        /// </summary>
        public event PrintPageEventHandler PrintPage
        {
            // Page handlers attach straight to the platform printer's page event; this wrapper
            // never raises the event itself.
            add
            {
                if (WinPrinter != null)
                {
                    WinPrinter.CommonPrintPage += value;
                }
            }
            remove
            {
                if (WinPrinter != null)
                {
                    WinPrinter.CommonPrintPage -= value;
                }
            }
        }

        /// <summary>
        /// Occurs right before the PrintPage event, providing an opportunity to change the page settings of the page about to be printed.
        /// </summary>
        public event QueryPageSettingsEventHandler QueryPageSettings
        {
            // Handlers attached here see the platform printer's per-page settings query; with no
            // platform printer they are discarded.
            add
            {
                if (WinPrinter != null)
                {
                    WinPrinter.CommonQueryPageSettings += value;
                }
            }
            remove
            {
                if (WinPrinter != null)
                {
                    WinPrinter.CommonQueryPageSettings -= value;
                }
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Set only in the constructor and may be null; every member below checks for null and
        /// falls back to an empty default.
        /// </summary>
        internal IWinPrinter WinPrinter { get; }

        /// <summary>
        /// Gets a value indicating whether this <see cref="Printer"/> print to windows printer.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public bool IsVirtual => WinPrinter?.IsVirtual ?? true;

        /// <summary>
        /// Gets or sets a value indicating whether to use landscape orientation for printed pages.
        /// </summary>
        public bool Landscape
        {
            // Reads fall back to portrait, and writes through Update are lost when no platform
            // printer is present.
            get => WinPrinter?.Landscape ?? false;
            set => Update(p => p.Landscape = value);
        }

        /// <summary>
        /// Gets the height, in hundredths of an inch, of the paper to be printed on.
        /// </summary>
        public float PaperHeight => WinPrinter?.PaperHeight ?? 0;

        /// <summary>
        /// Gets the width, in hundredths of an inch, of the paper to be printed on.
        /// </summary>
        public float PaperWidth => WinPrinter?.PaperWidth ?? 0;

        /// <summary>
        /// Gets or sets the document name to display while printing the document.
        /// </summary>
        public string DocumentName
        {
            // Falls back to an empty string rather than null, so callers can use the name without
            // a null check.
            get => WinPrinter?.DocumentName ?? string.Empty;
            set => Update(p => p.DocumentName = value);
        }

        /// <summary>
        /// Gets or sets the name of the printer to use.
        /// </summary>
        public string PrinterName
        {
            get => WinPrinter?.PrinterName ?? string.Empty;
            set => Update(p => p.PrinterName = value);
        }

        /// <summary>
        /// Gets or sets the paper kind.
        /// </summary>
        /// <value>
        /// The paper kind.
        /// </value>
        public PaperKind PaperKind
        {
            // Falls back to Custom, which matches the kind of the empty PaperSize default below.
            get => WinPrinter?.CommonPaperKind ?? PaperKind.Custom;
            set => Update(p => p.CommonPaperKind = value);
        }

        /// <summary>
        /// Gets or sets the printer settings.
        /// </summary>
        /// <value>
        /// The printer settings.
        /// </value>
        public IPrinterSettings PrinterSettings
        {
            get
            {
                // A new empty settings object is built on each read, so changes made to it are not
                // kept between reads.
                return WinPrinter?.CommonPrinterSettings ??
                   new NullPrinterSettings();
            }
            set => Update(p => p.CommonPrinterSettings = value);
        }

        /// <summary>
        /// Gets the default page settings.
        /// </summary>
        /// <value>
        /// The default page settings.
        /// </value>
        public IPageSettings DefaultPageSettings
        {
            get
            {
                // As with PrinterSettings, each read without a platform printer returns a new,
                // disconnected empty object.
                return WinPrinter?.CommonDefaultPageSettings ?? new NullPageSettings();
            }
        }

        /// <summary>
        /// Gets or sets the size of the paper.
        /// </summary>
        /// <value>
        /// The size of the paper.
        /// </value>
        public PaperSize PaperSize
        {
            get
            {
                // The fallback is a Custom size of 0 by 0, so layout code sees a zero page rather
                // than null.
                return WinPrinter?.CommonPaperSize ?? new PaperSize(PaperKind.Custom, "Custom", 0, 0);
            }
            set => Update(p => p.CommonPaperSize = value);
        }

        /// <summary>
        /// Indicates whether print methods print starting at the printer's margin or the physical limit of the printer.
        /// </summary>
        public bool OriginAtMargins
        {
            get => WinPrinter?.OriginAtMargins ?? false;
            set => Update(p => p.OriginAtMargins = value);
        }

        #endregion

        #region Constructors and Initializers

        internal Printer(IWinPrinter winPrinter)
        {
            WinPrinter = winPrinter;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Saves printer settings to file.
        /// </summary>
        /// <param name="binWriter">BinaryWriter instance.</param>
        public void SaveSettings(BinaryWriter binWriter)
        {
            // Without a platform printer nothing is written, so the stream stays unchanged.
            Update(p => p.SaveSettings(binWriter));
        }

        /// <summary>
        /// Loads printer settings from file.
        /// </summary>
        /// <param name="binReader">BinaryReader instance.</param>
        public void LoadSettings(BinaryReader binReader)
        {
            // Without a platform printer nothing is read, so the reader's position does not move.
            Update(p => p.LoadSettings(binReader));
        }

        /// <summary>
        /// Prints the document. (Prints the controls inside this container.)
        /// </summary>
        public void Print()
        {
            // Does nothing when no platform printer is present, and no print events fire.
            WinPrinter?.Print();
        }

        /// <summary>
        /// Central guard for all setters and settings I/O: the action runs only when a platform
        /// printer exists.
        /// </summary>
        private void Update(System.Action<IWinPrinter> updateAction)
        {
            if (WinPrinter != null)
            {
                updateAction(WinPrinter);
            }
        }

        #endregion

        /// <summary>
        /// Empty settings used when no platform printer is present. Values set here are stored only
        /// on this instance and reach no device.
        /// </summary>
        private sealed class NullPrinterSettings : IPrinterSettings
        {
            #region Implementation of IPrinterSettings

            /// <summary>
            /// Printer settings are always valid (and can't be changed).
            /// </summary>
            public bool IsValid => true;

            /// <summary>
            /// Retrieves a value indicating whether the printer supports duplex printing. Is always false.
            /// </summary>
            public bool CanDuplex { get; }

            /// <summary>
            /// Gets or sets a value indicating whether
            /// the printed document will be collated.
            /// </summary>
            public bool Collate { get; set; }

            /// <summary>
            /// Gets or sets a number of copies.
            /// </summary>
            public short Copies { get; set; }

            /// <summary>
            /// Gets an object that represents default page settings.
            /// </summary>
            public IPageSettings DefaultPageSettings { get; }

            /// <summary>
            /// Gets or sets the printer setting for double-sided printing.
            /// </summary>
            public Duplex Duplex { get; set; }

            /// <summary>
            /// Retrieves a value indicating whether this is the default printer. Is always <c>false</c>.
            /// </summary>
            public bool IsDefaultPrinter { get; }

            /// <summary>
            /// Gets a value indicating whether the printer is a plotter. Is always <c>false</c>.
            /// </summary>
            public bool IsPlotter { get; }

            /// <summary>
            /// Retrieves the angle to rotate the page for landscape orientation.
            /// </summary>
            public int LandscapeAngle { get; }

            /// <summary>
            /// Retrieves the maximum number of copies the printer allows you to print at a time.
            /// </summary>
            public int MaximumCopies { get; }

            /// <summary>
            /// Gets or sets the maximum print page range number.
            /// </summary>
            public int MaximumPage { get; set; }

            /// <summary>
            /// Gets or sets the minimum print page range number.
            /// </summary>
            public int MinimumPage { get; set; }

            /// <summary>
            /// Retrieves a collection of sizes that are available for the current printer.
            /// </summary>
            public PaperSize[] PaperSizes { get; }

            /// <summary>
            /// Gets or sets a value indicating which pages to print.
            /// </summary>
            public PrintRange PrintRange { get; set; }

            /// <summary>
            /// Gets or sets the number of the first page to print.
            /// </summary>
            public int FromPage { get; set; }

            /// <summary>
            /// Gets or sets number of the last page to print.
            /// </summary>
            public int ToPage { get; set; }

            /// <summary>
            /// Gets a value indicating whether the printer is sending output to a file.
            /// </summary>
            public bool PrintToFile { get; set; }

            /// <summary>
            /// Gets or sets a name of the file that receives output from a <see cref="Printer" />.
            /// </summary>
            public string PrintFileName { get; set; }

            /// <summary>
            /// Gets or sets the name of the printer to use.
            /// </summary>
            public string PrinterName { get; set; }

            /// <summary>
            /// Gets a collection of <see cref="P:GrapeCity.QuaveRen.Printing.IPageSettings.PaperSource" />
            /// objects that represent the paper sources available for pages the printer is configured to print on.
            /// </summary>
            public PaperSourceCollection PaperSources
            {
                get
                {
                    // Each read returns a new collection with zero sources, so Count is always 0.
                    return new PaperSourceCollection(new PaperSource[] { });
                }
            }

            /// <summary>
            /// Gets a value indicating whether the printer supports color printing. Is always <c>false</c>.
            /// </summary>
            public bool SupportsColor { get; }
            #endregion
        }

        /// <summary>
        /// Empty page settings: bounds and printable area are empty, and hard margins are 0.
        /// </summary>
        private sealed class NullPageSettings : IPageSettings
        {
            #region Implementation of IPageSettings

            /// <summary>
            /// Gets the rectangle that represents the portion of the page between the margins.
            /// </summary>
            public System.Drawing.Rectangle Bounds => System.Drawing.Rectangle.Empty;
            /// <summary>
            /// Gets or sets a value indicating whether the page is printed in color.
            /// </summary>
            public bool Color { get; set; }
            /// <summary>
            /// Gets the horizontal distance, in hundredths of an inch, from the left edge of the printable area to the left edge of the paper.
            /// </summary>
            public float HardMarginX => 0;
            /// <summary>
            /// Gets the vertical distance, in hundredths of an inch, from the top of the printable area to the top edge of the paper.
            /// </summary>
            public float HardMarginY => 0;
            /// <summary>
            /// Gets or sets a value indicating whether the page is printed in landscape or portrait orientation.
            /// </summary>
            public bool Landscape { get; set; }
            /// <summary>
            /// Gets or sets the margins for this page.
            /// </summary>
            public Margins Margins { get; set; }
            /// <summary>
            /// Gets or sets the paper size.
            /// </summary>
            public PaperSize PaperSize { get; set; }
            /// <summary>
            /// Gets the rectangle that represents the portion of the page within the hard margins of the printer.
            /// </summary>
            public System.Drawing.RectangleF PrintableArea => System.Drawing.RectangleF.Empty;
            /// <summary>
            /// Gets the printer settings.
            /// </summary>
            public IPrinterSettings PrinterSettings => new NullPrinterSettings();
            /// <summary>
            /// Gets or sets the paper source.
            /// </summary>
            public PaperSource PaperSource { get; set; }

            #endregion
        }
    }

}
