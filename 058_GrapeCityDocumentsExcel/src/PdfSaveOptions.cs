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
