using System;
using GrapeCity.QuaveRen.Extensibility.Printing;
using System.Drawing.Printing;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen
{
    /// <summary>
    /// Represents printer settings such as: printer, print options 
    /// and delegates in case of advanced printing.
    /// </summary>
    public sealed class PrinterSettings : IDisposable
    {
        /// <summary>
        /// True only when this object created its own Printer, so Dispose never disposes a Printer
        /// supplied by the caller.
        /// </summary>
        private readonly bool _dispose;
        private Printer _printer;
        private readonly PrintOptions _printOptions;

        /// <summary>
        /// Flag indicating whether built-in print dialog should be shown or not.
        /// </summary>
        /// .Shown is set to TRUE by default. 
        public bool ShowPrintDialog { get; set; } = true;
        /// <summary>
        /// Flag indicating whether built-in print progress dialog should be shown or not.
        /// </summary>
        /// .Shown is set to TRUE by default.
        public bool ShowPrintProgressDialog { get; set; } = true;

        /// <summary>
        /// Defines if a separate thread should be use to send document to printer.
        /// </summary>
        /// .Thread is set to TRUE by default.
        public bool UsePrintingThread { get; set; } = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="PrinterSettings"/> class  
        /// with the default <see cref="Printer"/> and default <see cref="PrintOptions"/>.
        /// </summary>
        public PrinterSettings()
        {
            _printOptions = PrintOptions.CreateDefault();
            _dispose = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PrinterSettings"/> class  
        /// with the default <see cref="Printer"/> and report's page recommendations <see cref="PrintOptions"/>.
        /// </summary>
        /// <param name="report"><see cref="Report"/> used as a source for printer configuration.</param>
        /// <param name="reportName">Name of the report.</param>
        public PrinterSettings(Report report, string reportName = null) : this()
        {
            // The Printer getter lazily creates the default printer on first use.
            Printer.Landscape = report.PaperOrientation == PaperOrientation.Landscape;

            // Twips divided by 14.4 gives hundredths of an inch, the unit PaperSize uses. Example:
            // 8.5 in = 12240 twips gives 850.
            var widthMils = (int)Math.Round(report.PageWidth.ToTwips() / 14.4);
            var heightMils = (int)Math.Round(report.PageHeight.ToTwips() / 14.4);
            // For landscape the dimensions are swapped so the match is made against
            // portrait-ordered paper sizes.
            if (report.PaperOrientation == PaperOrientation.Landscape)
                (heightMils, widthMils) = (widthMils, heightMils);

            var paperSize = Printer.DefaultPageSettings.PrinterSettings.PaperSizes.Cast<PaperSize>().FirstOrDefault(ps => ps.Width == widthMils && ps.Height == heightMils);
            // When no installed paper matches exactly, a custom size with these dimensions is
            // used.
            Printer.PaperSize = paperSize ?? new PaperSize("ARCustomForm", widthMils, heightMils);

            if (!string.IsNullOrEmpty(reportName))
                Printer.DocumentName = reportName;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="PrinterSettings"/> class  
        /// with the custom <see cref="Printer"/> and custom <see cref="PrintOptions"/>.
        /// </summary>
        /// <param name="printer">Instance of the <see cref="Printer"/> class.</param>
        /// <param name="printOptions">Instance of the <see cref="PrintOptions"/> class.</param>
        public PrinterSettings(Printer printer, PrintOptions printOptions)
        {
            _printer = printer;
            _printOptions = printOptions;
            _dispose = false;
        }

        /// <summary>
        /// Gets the <see cref="Printer"/> object.
        /// </summary>
        public Printer Printer
        {
            get
            {
                // When a printer was supplied through the constructor it is returned as is;
                // otherwise one is built once and reused.
                if (_printer != null)
                    return _printer;

                _printer = new Printer(
                    () => new ActiveReportPrintController(),
                    PrintProgressEventHandler,
                    PrintAbortedEventHandler,
                    PrintingThreadErrorHandler);
                return _printer;
            }
        }

        private void PrintProgressEventHandler(object sender, PrintProgressEventArgs e)
        {
            PrintProgress?.Invoke(this, e);
        }

        private void PrintAbortedEventHandler(object sender, EventArgs e)
        {
            PrintAborted?.Invoke(this, new EventArgs());
        }

        private void PrintingThreadErrorHandler(Exception e)
        {
            PrintingThreadErrorEvent?.Invoke(this, new PrintingThreadErrorEventArgs(e));
        }
        /// <summary>
        /// Gets the <see cref="PrintOptions"/> object.
        /// </summary>
        public PrintOptions PrintOptions => _printOptions;
        /// <summary>
        /// Event raised when printing canceled.
        /// </summary>
        public event PrintAbortedEventHandler PrintAborted;
        /// <summary>
        /// Event raised when the print controller is printed.
        /// </summary>
        public event PrintProgressEventHandler PrintProgress;
        /// <summary>
        /// Event that generates when a printing thread generate error and have to stop.
        /// </summary>
        public event PrintingThreadErrorEventHandler PrintingThreadErrorEvent;
        /// <summary>
        /// Flag indicating whether print progress dialog should use default print progress dialog (printer native window) or not.
        /// </summary>
        public bool UseStandardDialog { get; set; }
        /// <summary>
        /// Flag indicating whether print progress dialog should use xp style print progress dialog or not.
        /// </summary>
        public bool UseXpDialog { get; set; }

        public void Dispose()
        {
            // Only a printer created here is disposed.
            if (!_dispose)
                return;
            _printer?.Dispose();
        }
    }
}
