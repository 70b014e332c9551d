namespace GrapeCity.Documents.Excel
{
  /// <summary>
  /// Print layout for a sheet. The margins are in inches.
  /// </summary>
  public interface IPageSetup
  {
		/// <summary>
		///  Gets a value that specifies the print quality.
		/// </summary>
		PrintQuality PrintQuality { get; set; }

		/// <summary>
		///  Gets or sets a value that specifies whether the sheet prints in black and white.
		/// </summary>
    bool BlackAndWhite { get; set; }

		/// <summary>
		///  Gets or sets the left margin of sheet, unit is inches.
		/// </summary>
    double LeftMargin { get; set; }

		/// <summary>
		///  Gets or sets the right margin of sheet, unit is inches.
		/// </summary>
    double RightMargin { get; set; }

		/// <summary>
		///  Gets or sets the top margin of sheet, unit is inches.
		/// </summary>
    double TopMargin { get; set; }

		/// <summary>
		///  Gets or sets the bottom margin of sheet, unit is inches. 
		/// </summary>
    double BottomMargin { get; set; }

		/// <summary>
		///  Gets or sets the header margin of sheet, unit is inches.
		/// </summary>
    double HeaderMargin { get; set; }

		/// <summary>
		///  Gets or sets the footer margin of sheet, unit is inches.
		/// </summary>
    double FooterMargin { get; set; }

		/// <summary>
		///  Gets or sets the center footer of sheet.
		/// </summary>
		string CenterFooter { get; set; }

		/// <summary>
		///  Gets or sets the center header of sheet.
		/// </summary>
		string CenterHeader { get; set; }

		/// <summary>
		///  Gets or sets the left footer of sheet.
		/// </summary>
		string LeftFooter { get; set; }

		/// <summary>
		///  Gets or sets the left header of sheet.
		/// </summary>
		string LeftHeader { get; set; }

		/// <summary>
		///  Gets or sets the right footer of sheet.
		/// </summary>
		string RightFooter { get; set; }

		/// <summary>
		///  Gets or sets the right header of sheet.
		/// </summary>
		string RightHeader { get; set; }

		/// <summary>
		///  Gets a value indicating whether the worksheet is centered horizontally when it's printed.
		/// </summary>
    bool CenterHorizontally { get; set; }

		/// <summary>
		///  Gets or sets whether the worksheet is centered vertically when it's printed.
		/// </summary>
    bool CenterVertically { get; set; }

		/// <summary>
		///  Gets or sets whether even and odd pages having different headers and footers.
		/// </summary>
    bool OddAndEvenPagesHeaderFooter { get; set; }

		/// <summary>
		///  Gets or sets whether the first page of the worksheet has a different header and footer than all of the other pages.
		/// </summary>
    bool DifferentFirstPageHeaderFooter { get; set; }

		/// <summary>
		///  Gets or sets whether headers and footers scale with the worksheet.
		/// </summary>
    bool ScaleWithDocHeaderFooter { get; set; }

		/// <summary>
		///  Gets or sets whether headers and footers are aligned to the page margins.
		/// </summary>
    bool AlignMarginsHeaderFooter { get; set; }

		/// <summary>
		///  Gets or sets whether to print set of print quality options 
		///  that includes features such as printing notes and diagrams when this value is set to true.
		/// </summary>
    bool Draft { get; set; }

		/// <summary>
		///  Gets or sets the first page number that appears on the page where pagination starts.
		/// </summary>
    int FirstPageNumber { get; set; }

		/// <summary>
		///  Gets a value that indicates whether a worksheet starts numbering pages on a user-specified page, or whether numbering automatically starts with 1.
		/// </summary>
    bool IsAutoFirstPageNumber { get; set; }

		/// <summary>
		///  Gets or sets how many vertical pages to fit the worksheet onto when the worksheet is being printed.
		/// </summary>
    int FitToPagesTall { get; set; }

		/// <summary>
		///  Gets or sets how many horizontal pages to fit the worksheet onto when the worksheet is being printed.
		/// </summary>
    int FitToPagesWide { get; set; }

		/// <summary>
		///  Gets or sets a value indicating whether the worksheet is printed in normal size or scaled.
		/// </summary>
    bool IsPercentScale { get; set; }

		/// <summary>
		///  Gets or sets the order of the down and over pagination options during printing.
		/// </summary>
		Order Order { get; set; }

		/// <summary>
		///  Gets or sets the page orientation of printing.
		/// </summary>
    PageOrientation Orientation { get; set; }

		/// <summary>
		///  Gets or sets the paper size.
		/// </summary>
    PaperSize PaperSize { get; set; }

		/// <summary>
		///  Allows changing the paper size to a custom size.
		/// </summary>
		/// <param name="width">
		///  Width of the custom size.
		/// </param>
		/// <param name="height">
		///  Height of the custom size.
		/// </param>
		void CustomPaperSize(double width, double height);

		/// <summary>
		///  Gets the width of paper.
		/// </summary>
		double PaperWidth { get; }

		/// <summary>
		///  Gets the height of paper.
		/// </summary>
		double PaperHeight { get; }

		/// <summary>
		///  Gets or sets whether gridlines appear on the printed page.
		/// </summary>
    bool PrintGridlines { get; set; }

		/// <summary>
		///  Gets or sets whether headings appear on the printed page.
		/// </summary>
    bool PrintHeadings { get; set; }

		/// <summary>
		///  Gets or sets whether sheet notes print on the printed page.
		/// </summary>
    bool PrintNotes { get; set; }

		/// <summary>
		///  Gets or sets the range in the sheet that should be printed wherever applicable.
		/// </summary>
    string PrintArea { get; set; }

		/// <summary>
		///  Gets or sets a range or columns or rows in the worksheet that should be printed and displayed at the left of the spreadsheet data on each page.
		///  This property also breaks the worksheet in between pages if needed.
		/// </summary>
    string PrintTitleColumns { get; set; }

		/// <summary>
		///  Gets or sets a range or columns or rows in the worksheet that should be printed and displayed at the top of the spreadsheet data on each page.
		///  This property also breaks the worksheet in between pages if needed.
		/// </summary>
    string PrintTitleRows { get; set; }

		/// <summary>
		///  Gets or sets a range or columns or rows in the worksheet that should be printed and displayed at the right of the spreadsheet data on each page.
		///  This property also breaks the worksheet in between pages if needed.
		/// </summary>
		string PrintTailColumns { get; set; }

		/// <summary>
		///  Gets or sets a range or columns or rows in the worksheet that should be printed and displayed at the bottom of the spreadsheet data on each page.
		///  This property also breaks the worksheet in between pages if needed.
		/// </summary>
		string PrintTailRows { get; set; }

		/// <summary>
		///  Gets or sets the number of copies to be printed.
		/// </summary>
        int PrintCopies { get; set; }

		/// <summary>
		///  Gets or sets the page range to be printed.
		/// </summary>
    string PrintPageRange { get; set; }

		/// <summary>
		///  Gets or sets the print zoom percent of the worksheet while printing.
		/// </summary>
    int Zoom { get; set; }

		/// <summary>
		///  Gets or sets whether the comments are displayed and where they are displayed on a printed document.
		/// </summary>
    PrintLocation PrintComments { get; set; }

		/// <summary>
		///  Gets or sets whether to print cell error values.
		/// </summary>
    PrintErrors PrintErrors { get; set; }

		/// <summary>
		///  Returns a IGraphic object that represents an image of the center header.
		/// </summary>
		IGraphic CenterHeaderPicture { get; }

		/// <summary>
		///  Returns a IGraphic object that represents an image of the center footer.
		/// </summary>
		IGraphic CenterFooterPicture { get; }

		/// <summary>
		///  Returns a IGraphic object that represents an image of the left header.
		/// </summary>
		IGraphic LeftHeaderPicture { get; }

		/// <summary>
		///  Returns a IGraphic object that represents an image of the left footer.
		/// </summary>
		IGraphic LeftFooterPicture { get; }

		/// <summary>
		///  Returns a IGraphic object that represents an image of the right header.
		/// </summary>
		IGraphic RightHeaderPicture { get; }

		/// <summary>
		///  Returns a IGraphic object that represents an image of the right footer.
		/// </summary>
		IGraphic RightFooterPicture { get; }

		/// <summary>
		///  Gets the IPage object of the even pages.
		/// </summary>
		IPage EvenPage { get; }

		/// <summary>
		///  Gets the IPage object of the first page.
		/// </summary>
		IPage FirstPage { get; }

		/// <summary>
		///  Gets or sets whether the worksheet prints the columns fit to 1 page.
		/// </summary>
		bool BestFitColumns { get; set; }

		/// <summary>
		///  Gets or sets whether the worksheet prints the rows fit to 1 page.
		/// </summary>
		bool BestFitRows { get; set; }

    /// <summary>
    /// Reads the page setup from a JSON string.
    /// </summary>
    void FromJson(string json);

    /// <summary>
    /// Writes the page setup to a JSON string.
    /// </summary>
    string ToJson();
  }
}
