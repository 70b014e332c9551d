namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Options for saving a workbook or sheet as PDF: the document's properties, security and
    /// viewer preferences, the script run on opening, image quality, and whether background
    /// pictures and transparent cells are printed.
    /// </summary>
    public class PdfSaveOptions : SaveOptionsBase
    {
        public PdfSaveOptions()
        {
            this.FileFormat = SaveFileFormat.Pdf;
            this.ShrinkToFitSettings = new DefaultShrinkToFitSettings();
            // the PDF document's own default JPEG quality
            this.ImageQuality = 75;
        }

        public DocumentProperties DocumentProperties { get; set; }

        /// <summary>The font size the last shrink-to-fit drawing used (PrintManager.GetShrinkToFitFontSize).</summary>
        internal double ShrinkToFitFontSize { get; set; }

        /// <summary>Occurs before each page is written; a handler can skip the page.</summary>
        public event System.EventHandler<PagePrintingEventArgs> PagePrinting;

        /// <summary>Occurs after each page is written; a handler can stop after it.</summary>
        public event System.EventHandler<PagePrintedEventArgs> PagePrinted;

        internal void OnPagePrinting(PagePrintingEventArgs e)
        {
            PagePrinting?.Invoke(this, e);
        }

        internal void OnPagePrinted(PagePrintedEventArgs e)
        {
            PagePrinted?.Invoke(this, e);
        }

        /// <summary>Border line styles drawn with their own dashes and weight instead of the built-in ones.</summary>
        public System.Collections.Generic.Dictionary<BorderLineStyle, CustomBorderStyle> BorderOptions { get; set; }

        /// <summary>Form controls are written as PDF form fields.</summary>
        public bool FormFields { get; set; }

        public PdfSecurityOptions SecurityOptions { get; set; }

        public ViewerPreferences ViewerPreferences { get; set; }

        /// <summary>JavaScript run when the document is opened; null for none.</summary>
        public string OpenActionScript { get; set; }

        /// <summary>JPEG quality (0 to 100) of the pictures written to the document.</summary>
        public int ImageQuality { get; set; }

        public bool PrintBackgroundPicture { get; set; }

        public bool PrintTransparentCell { get; set; }

        public IShrinkToFitSettings ShrinkToFitSettings { get; private set; }
    }
}
