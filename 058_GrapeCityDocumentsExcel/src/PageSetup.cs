namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Represents print settings of a worksheet.
    /// </summary>
    internal class PageSetup
    {
        /// <summary>
        /// Gets/Sets the paper size.
        /// </summary>
        public PaperSize paper = PaperSize.Letter;
        
        /// <summary>
        /// Gets/Sets the width of paper in inches when <see cref="paper" /> is <see cref="F:GrapeCity.Documents.Excel.PaperSize.User" />.
        /// </summary>
        public double width = 8.5;
        
        /// <summary>
        /// Gets/Sets the height of paper in inches when <see cref="paper" /> is <see cref="F:GrapeCity.Documents.Excel.PaperSize.User" />.
        /// </summary>
        public double height = 11;
        
        /// <summary>
        /// Gets/Sets the zoom factor by percentage.
        /// </summary>
        public int scale = 100;
        
        /// <summary>
        /// These hold page counts for fit-to-page printing.
        /// </summary>
        public int pagesWide = 1;
 
        public int pagesTall = 1;
  
        public int copies = 1;
       
        public PageOrder printOrder = PageOrder.DownThenOver;
        
        /// <summary>
        /// Gets/sets the page orientation.
        /// </summary>
        public PageOrientation2 orientation;
        
        public bool centered = true;
        
        public DpiResolution horizontalResolution = DpiResolution.Dpi600;
        
        public DpiResolution verticalResolution = DpiResolution.Dpi600;
        
        public int startPage = 1;

        /// <summary>
        /// A value of -1 stands for no page limit being set.
        /// </summary>
        public int maxPages = -1;
        
        public bool draftQuality;
        
        public bool blackAndWhite;
        
        public bool printErrors;
        
        public SpecialCellPlacement commentsMode;
        
        public ErrorDisplayMode errorMode;

        public string printArea;

        public bool fitToPage;

        public bool useFirstPageNumber;

        public bool printHeadings = true;

        public bool printGridlines = true;

        public int spacing = 2;

        /// <summary>
        /// Creates a clone.
        /// </summary>
        /// <returns>The clone.</returns>
        public PageSetup Clone()
        {
            // A shallow copy; printArea is a string, so sharing it does not matter.
            return (PageSetup)base.MemberwiseClone();
        }
    }
}
