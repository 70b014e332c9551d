/*
 * Adapts one worksheet's print settings to IPageSetup by reading and writing the parts of the
 * worksheet's PageSetup storage (Setup, HeaderFooter, HeaderFooter2, Margins, Picture) and a few
 * values in CalculationOptions and SheetData. Apart from the picture getters, reads create
 * nothing: when a part is null they report a fixed default, such as 100 for Zoom or Letter for
 * PaperSize. Most setters first call a CreateXIfNeeded helper so the part exists, then write one
 * field. All header text lives in one coded string and all footer text in another;
 * GetHeaderFooterInfo builds such a string from three sections and GetHeaderFooterText cuts one
 * section back out.
 */
using System;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Excel.Resources;

namespace GrapeCity.Documents.Excel
{
    internal class PageSetupAdapter : IPageSetup
    {
        /// <summary>
        /// Worksheet that every property reads and writes; it is fixed at construction and is not
        /// null-checked here.
        /// </summary>
        private readonly IWorksheet2 ws;
        /// <summary>
        /// Picture wrappers, one per header/footer slot, each built on the first read of its
        /// property and then reused.
        /// </summary>
        private IGraphic clsLHRaw;
        private IGraphic clsCHRaw;
        private IGraphic clsRHRaw;
        private IGraphic clsLFRaw;
        private IGraphic clsCFRaw;
        private IGraphic clsRFRaw;
        /// <summary>
        /// Section sets for even pages and for the first page, created lazily by EvenPage and
        /// FirstPage.
        /// </summary>
        private IPage evenPage;
        private IPage firstPage;

        public string SheetKey
        {
            // Sheet name followed by '!', so a sheet named "Sheet1" gives "Sheet1!".
            get => ws.Name + "!";
        }

        public PageSetupAdapter(IWorksheet2 sheet)
        {
            ws = sheet;
        }

        #region IPageSetup Members

        public PrintQuality PrintQuality
        {
            // A missing Setup reports Dpi600. The getter reads only the vertical resolution, while
            // the setter writes the same value to both axes. The casts rely on PrintQuality and
            // DpiResolution sharing numeric values.
            get => ws.PageSetup.Setup == null ? PrintQuality.Dpi600 : (PrintQuality)ws.PageSetup.Setup.verticalResolution;
            set
            {
                CreatePrintOptionsIfNeeded();
                ws.PageSetup.Setup.horizontalResolution = (DpiResolution)value;
                ws.PageSetup.Setup.verticalResolution = (DpiResolution)value;
            }
        }

        public bool BlackAndWhite
        {
            get => ws.PageSetup.Setup != null && ws.PageSetup.Setup.draftQuality;
            set
            {
                CreatePrintOptionsIfNeeded();
                ws.PageSetup.Setup.draftQuality = value;
            }
        }

        public double LeftMargin
        {
            // Margins are exposed in points and stored divided by 72: setting 36 stores 0.5, and
            // reading multiplies by 72 to give 36 again. HeaderFooter2 is dereferenced without a
            // null check and no helper here creates it, so it must already exist.
            get => ws.PageSetup.HeaderFooter2.Left * 72;
            set
            {
                // Negative values throw before anything is stored; zero is accepted. The same
                // check guards all six margin setters.
                if (value < 0)
                    throw new ArgumentException(ResourceStrings.ExceptionNegativeArgument2);
                ws.PageSetup.HeaderFooter2.Left = value / 72;
            }
        }

        public double RightMargin
        {
            get => ws.PageSetup.HeaderFooter2.Right * 72;
            set
            {
                if (value < 0)
                    throw new ArgumentException(ResourceStrings.ExceptionNegativeArgument2);
                ws.PageSetup.HeaderFooter2.Right = value / 72;
            }
        }

        public double TopMargin
        {
            get => ws.PageSetup.HeaderFooter2.Top * 72;
            set
            {
                if (value < 0)
                    throw new ArgumentException(ResourceStrings.ExceptionNegativeArgument2);
                ws.PageSetup.HeaderFooter2.Top = value / 72;
            }
        }

        public double BottomMargin
        {
            get => ws.PageSetup.HeaderFooter2.Bottom * 72;
            set
            {
                if (value < 0)
                    throw new ArgumentException(ResourceStrings.ExceptionNegativeArgument2);
                ws.PageSetup.HeaderFooter2.Bottom = value / 72;
            }
        }

        public double HeaderMargin
        {
            get => ws.PageSetup.HeaderFooter2.Header * 72;
            set
            {
                if (value < 0)
                    throw new ArgumentException(ResourceStrings.ExceptionNegativeArgument2);
                ws.PageSetup.HeaderFooter2.Header = value / 72;
            }
        }

        public double FooterMargin
        {
            get => ws.PageSetup.HeaderFooter2.Footer * 72;
            set
            {
                if (value < 0)
                    throw new ArgumentException(ResourceStrings.ExceptionNegativeArgument2);
                ws.PageSetup.HeaderFooter2.Footer = value / 72;
            }
        }

        public string CenterFooter
        {
            // The three footer sections share the single string in HeaderFooter.centerHeader. A
            // null object or null string reads as empty; otherwise the "&C" section is cut out of
            // it.
            get => ws.PageSetup.HeaderFooter == null || ws.PageSetup.HeaderFooter.centerHeader == null ? string.Empty : GetHeaderFooterText("&C", ws.PageSetup.HeaderFooter.centerHeader);
            set
            {
                // The whole footer string is rebuilt from the current left and right sections plus
                // the new center, so the other two survive. For example, left "A", right "C" and a
                // new center "B" give "&LA&CB&RC".
                var footerInfo = GetHeaderFooterInfo(LeftFooter, value, RightFooter);
                if (ws.PageSetup.HeaderFooter == null)
                    ws.PageSetup.HeaderFooter = new HeaderFooterText();
                ws.PageSetup.HeaderFooter.centerHeader = footerInfo;
            }
        }

        public string CenterHeader
        {
            // The three header sections share the single string in HeaderFooter.leftHeader and are
            // parsed the same way as the footer sections.
            get => ws.PageSetup.HeaderFooter == null || ws.PageSetup.HeaderFooter.leftHeader == null ? string.Empty : GetHeaderFooterText("&C", ws.PageSetup.HeaderFooter.leftHeader);
            set
            {
                var headerInfo = GetHeaderFooterInfo(LeftHeader, value, RightHeader);
                if (ws.PageSetup.HeaderFooter == null)
                    ws.PageSetup.HeaderFooter = new HeaderFooterText();
                // When all three sections end up empty, GetHeaderFooterInfo returns null and the
                // stored string is cleared, which the getters then read as empty.
                ws.PageSetup.HeaderFooter.leftHeader = headerInfo;
            }
        }

        public string LeftFooter
        {
            get => ws.PageSetup.HeaderFooter == null || ws.PageSetup.HeaderFooter.centerHeader == null ? string.Empty : GetHeaderFooterText("&L", ws.PageSetup.HeaderFooter.centerHeader);
            set
            {
                var footerInfo = GetHeaderFooterInfo(value, CenterFooter, RightFooter);
                if (ws.PageSetup.HeaderFooter == null)
                    ws.PageSetup.HeaderFooter = new HeaderFooterText();
                ws.PageSetup.HeaderFooter.centerHeader = footerInfo;
            }
        }

        public string LeftHeader
        {
            get => ws.PageSetup.HeaderFooter == null || ws.PageSetup.HeaderFooter.leftHeader == null ? string.Empty : GetHeaderFooterText("&L", ws.PageSetup.HeaderFooter.leftHeader);
            set
            {
                // The other sections are read through their getters before the field is
                // overwritten, so they come from the old string; reversing the order would lose
                // them.
                var headerInfo = GetHeaderFooterInfo(value, CenterHeader, RightHeader);
                if (ws.PageSetup.HeaderFooter == null)
                    ws.PageSetup.HeaderFooter = new HeaderFooterText();
                ws.PageSetup.HeaderFooter.leftHeader = headerInfo;
            }
        }

        public string RightFooter
        {
            get => ws.PageSetup.HeaderFooter == null || ws.PageSetup.HeaderFooter.centerHeader == null ? string.Empty : GetHeaderFooterText("&R", ws.PageSetup.HeaderFooter.centerHeader);
            set
            {
                var footerInfo = GetHeaderFooterInfo(LeftFooter, CenterFooter, value);
                if (ws.PageSetup.HeaderFooter == null)
                    ws.PageSetup.HeaderFooter = new HeaderFooterText();
                ws.PageSetup.HeaderFooter.centerHeader = footerInfo;
            }
        }

        public string RightHeader
        {
            get => ws.PageSetup.HeaderFooter == null || ws.PageSetup.HeaderFooter.leftHeader == null ? string.Empty : GetHeaderFooterText("&R", ws.PageSetup.HeaderFooter.leftHeader);
            set
            {
                var headerInfo = GetHeaderFooterInfo(LeftHeader, CenterHeader, value);
                if (ws.PageSetup.HeaderFooter == null)
                    ws.PageSetup.HeaderFooter = new HeaderFooterText();
                ws.PageSetup.HeaderFooter.leftHeader = headerInfo;
            }
        }

        public bool CenterHorizontally
        {
            // Reports false whenever the Margins part has not been created; the setter creates it
            // before writing.
            get => ws.PageSetup.Margins != null && ws.PageSetup.Margins.isDraft;
            set
            {
                CreatePrintHeadingsAndGridlinesIfNeeded();
                ws.PageSetup.Margins.isDraft = value;
            }
        }

        public bool CenterVertically
        {
            get => ws.PageSetup.Margins != null && ws.PageSetup.Margins.isCentered;
            set
            {
                CreatePrintHeadingsAndGridlinesIfNeeded();
                ws.PageSetup.Margins.isCentered = value;
            }
        }

        public bool Draft
        {
            get => ws.PageSetup.Setup != null && ws.PageSetup.Setup.blackAndWhite;
            set
            {
                CreatePrintOptionsIfNeeded();
                ws.PageSetup.Setup.blackAndWhite = value;
            }
        }

        public int FirstPageNumber
        {
            // An explicit number is reported only while the printErrors flag is set; otherwise
            // numbering starts at 1. Setting a number also raises that flag, so
            // IsAutoFirstPageNumber then reads false.
            get => ws.PageSetup.Setup != null && ws.PageSetup.Setup.printErrors ? ws.PageSetup.Setup.pagesWide : 1;
            set
            {
                CreatePrintOptionsIfNeeded();
                ws.PageSetup.Setup.printErrors = true;
                ws.PageSetup.Setup.pagesWide = value;
            }
        }

        public bool IsAutoFirstPageNumber
        {
            // Inverse of the flag that FirstPageNumber uses; with no Setup, numbering counts as
            // automatic. Setting this to true clears the flag but keeps the stored number in
            // pagesWide.
            get => ws.PageSetup.Setup == null || !ws.PageSetup.Setup.printErrors;
            set
            {
                CreatePrintOptionsIfNeeded();
                ws.PageSetup.Setup.printErrors = !value;
            }
        }

        public int FitToPagesTall
        {
            get => ws.PageSetup.Setup == null ? 0 : ws.PageSetup.Setup.copies;
            set
            {
                // Negative counts throw before Setup is created; 0 is accepted, and 0 is also what
                // a missing Setup reports.
                if (value < 0)
                    throw new ArgumentException(ResourceStrings.ExceptionInvalidArgument2);
                CreatePrintOptionsIfNeeded();
                ws.PageSetup.Setup.copies = value;
            }
        }

        public int FitToPagesWide
        {
            get => ws.PageSetup.Setup == null ? 0 : ws.PageSetup.Setup.pagesTall;
            set
            {
                if (value < 0)
                    throw new ArgumentException(ResourceStrings.ExceptionInvalidArgument2);
                CreatePrintOptionsIfNeeded();
                ws.PageSetup.Setup.pagesTall = value;
            }
        }

        public bool IsPercentScale
        {
            // Inverse of FitToPage in SheetData: setting true clears FitToPage and setting false
            // sets it. No storage part is created here.
            get => !ws.SheetData.PageSetupProperties.FitToPage;
            set => ws.SheetData.PageSetupProperties.FitToPage = !value;
        }

        public bool OddAndEvenPagesHeaderFooter
        {
            // Reads false when HeaderFooter is missing; the setter creates that part first.
            get => ws.PageSetup.HeaderFooter == null ? false : ws.PageSetup.HeaderFooter.isDifferentFirst;
            set
            {
                CreateHeaderFooterIfNeeded();
                ws.PageSetup.HeaderFooter.isDifferentFirst = value;
            }
        }

        public bool DifferentFirstPageHeaderFooter
        {
            get => ws.PageSetup.HeaderFooter == null ? false : ws.PageSetup.HeaderFooter.isDifferentOddEven;
            set
            {
                CreateHeaderFooterIfNeeded();
                ws.PageSetup.HeaderFooter.isDifferentOddEven = value;
            }
        }

        public bool ScaleWithDocHeaderFooter
        {
            // Defaults to true when HeaderFooter is missing, whereas the two page-variation flags
            // above default to false.
            get => ws.PageSetup.HeaderFooter == null ? true : ws.PageSetup.HeaderFooter.withDocument;
            set
            {
                CreateHeaderFooterIfNeeded();
                ws.PageSetup.HeaderFooter.withDocument = value;
            }
        }

        public bool AlignMarginsHeaderFooter
        {
            get => ws.PageSetup.HeaderFooter == null ? true : ws.PageSetup.HeaderFooter.alignWithMargins;
            set
            {
                CreateHeaderFooterIfNeeded();
                ws.PageSetup.HeaderFooter.alignWithMargins = value;
            }
        }

        public Order Order
        {
            // A missing Setup, Auto and DownThenOver all report DownThenOver, so only a stored
            // OverThenDown reads back as OverThenDown.
            get => ws.PageSetup.Setup == null || ws.PageSetup.Setup.printOrder == PageOrder.Auto || ws.PageSetup.Setup.printOrder == PageOrder.DownThenOver ? Order.DownThenOver : Order.OverThenDown;
            set
            {
                CreatePrintOptionsIfNeeded();
                // Values other than the two named orders leave printOrder unchanged, although
                // Setup has already been created.
                if (value == Order.DownThenOver)
                    ws.PageSetup.Setup.printOrder = PageOrder.DownThenOver;
                else if (value == Order.OverThenDown)
                    ws.PageSetup.Setup.printOrder = PageOrder.OverThenDown;
            }
        }

        public PageOrientation Orientation
        {
            // Reports Portrait when Setup is absent. The casts rely on PageOrientation and
            // PageOrientation2 sharing numeric values.
            get => ws.PageSetup.Setup == null ? PageOrientation.Portrait : (PageOrientation)ws.PageSetup.Setup.orientation;
            set
            {
                CreatePrintOptionsIfNeeded();
                ws.PageSetup.Setup.orientation = (PageOrientation2)value;
            }
        }

        public PaperSize PaperSize
        {
            get => ws.PageSetup.Setup == null ? PaperSize.Letter : ws.PageSetup.Setup.paper;
            set
            {
                CreatePrintOptionsIfNeeded();
                // User can only be set through CustomPaperSize, which also stores a width and
                // height. Enum.IsDefined rejects integers cast to PaperSize that name no member.
                if (value == PaperSize.User || !Enum.IsDefined(typeof(PaperSize), value))
                    throw new Exception(ResourceStrings.ExceptionInvalidValue2);
                ws.PageSetup.Setup.paper = value;
            }
        }

        public void CustomPaperSize(double width, double height)
        {
            // Both sides must be positive; zero or a negative value throws before Setup is
            // touched. The sizes are stored as given and reported back by PaperWidth and
            // PaperHeight while paper stays User.
            if (width <= 0 || height <= 0)
                throw new Exception(ResourceStrings.ExceptionInvalidValue2);
            CreatePrintOptionsIfNeeded();
            ws.PageSetup.Setup.width = width;
            ws.PageSetup.Setup.height = height;
            ws.PageSetup.Setup.paper = PaperSize.User;
        }

        public double PaperWidth
        {
            // Read-only. With no Setup the Letter size is looked up; a User paper returns the
            // stored custom width, and any other paper returns its looked-up width.
            get => ws.PageSetup.Setup == null ? ws.PageSetup.GetPaperSizeOf(PaperSize.Letter, false).Width : (ws.PageSetup.Setup.paper == PaperSize.User ? ws.PageSetup.Setup.width : ws.PageSetup.GetPaperSizeOf(ws.PageSetup.Setup.paper, false).Width);
        }

        public double PaperHeight
        {
            get => ws.PageSetup.Setup == null ? ws.PageSetup.GetPaperSizeOf(PaperSize.Letter, false).Height : (ws.PageSetup.Setup.paper == PaperSize.User ? ws.PageSetup.Setup.height : ws.PageSetup.GetPaperSizeOf(ws.PageSetup.Setup.paper, false).Height);
        }

        public bool PrintGridlines
        {
            get => ws.PageSetup.Margins != null && ws.PageSetup.Margins.isHidden;
            set
            {
                CreatePrintHeadingsAndGridlinesIfNeeded();
                ws.PageSetup.Margins.isHidden = value;
            }
        }

        public bool PrintHeadings
        {
            get => ws.PageSetup.Margins != null && ws.PageSetup.Margins.Both;
            set
            {
                CreatePrintHeadingsAndGridlinesIfNeeded();
                ws.PageSetup.Margins.Both = value;
            }
        }

        public bool PrintNotes
        {
            // True for any comments mode other than None, so this shares commentsMode with
            // PrintComments. Setting true always chooses AtEnd and overwrites any other placement.
            get => ws.PageSetup.Setup != null && ws.PageSetup.Setup.commentsMode != SpecialCellPlacement.None;
            set
            {
                CreatePrintOptionsIfNeeded();
                if (value)
                    ws.PageSetup.Setup.commentsMode = SpecialCellPlacement.AtEnd;
                else
                    ws.PageSetup.Setup.commentsMode = SpecialCellPlacement.None;
            }
        }

        public string PrintArea
        {
            // The print area and the title and tail ranges pass straight through to
            // CalculationOptions, with no parsing or validation here.
            get => ws.CalculationOptions.PrintArea;
            set => ws.CalculationOptions.PrintArea = value;
        }

        public string PrintTitleColumns
        {
            get => ws.CalculationOptions.PrintTitleColumns;
            set => ws.CalculationOptions.PrintTitleColumns = value;
        }

        public string PrintTitleRows
        {
            get => ws.CalculationOptions.PrintTitleRows;
            set => ws.CalculationOptions.PrintTitleRows = value;
        }

        public string PrintTailColumns
        {
            get => ws.CalculationOptions.PrintTailColumns;
            set => ws.CalculationOptions.PrintTailColumns = value;
        }

        public string PrintTailRows
        {
            get => ws.CalculationOptions.PrintTailRows;
            set => ws.CalculationOptions.PrintTailRows = value;
        }

        public int PrintCopies
        {
            get => ws.PageSetup.Setup == null ? 1 : ws.PageSetup.Setup.startPage;
            set
            {
                CreatePrintOptionsIfNeeded();
                ws.PageSetup.Setup.startPage = value;
            }
        }

        public string PrintPageRange
        {
            // A missing Setup reports "All"; any string is stored as given.
            get => ws.PageSetup.Setup == null ? "All" : ws.PageSetup.Setup.printArea;
            set
            {
                CreatePrintOptionsIfNeeded();
                ws.PageSetup.Setup.printArea = value;
            }
        }

        public int Zoom
        {
            // A missing Setup and a stored 0 both read as 100, so 0 acts as unset.
            get => ws.PageSetup.Setup == null ? 100 : (ws.PageSetup.Setup.scale == 0 ? 100 : ws.PageSetup.Setup.scale);
            set
            {
                // Only 10 through 400 inclusive are accepted, so 10 and 400 pass while 9 and 401
                // throw. The check runs before Setup is created.
                if ((value < 10) || (value > 400))
                    throw new ArgumentException(ResourceStrings.ExceptionInvalidArgument2);
                CreatePrintOptionsIfNeeded();
                ws.PageSetup.Setup.scale = value;
            }
        }

        public PrintLocation PrintComments
        {
            // Reports NoComments when Setup is absent. The casts rely on PrintLocation and
            // SpecialCellPlacement sharing numeric values.
            get => ws.PageSetup.Setup == null ? PrintLocation.NoComments : (PrintLocation)ws.PageSetup.Setup.commentsMode;
            set
            {
                CreatePrintOptionsIfNeeded();
                ws.PageSetup.Setup.commentsMode = (SpecialCellPlacement)value;
            }
        }

        public PrintErrors PrintErrors
        {
            // Reports Displayed when Setup is absent. The casts rely on PrintErrors and
            // ErrorDisplayMode sharing numeric values.
            get => ws.PageSetup.Setup == null ? PrintErrors.Displayed : (PrintErrors)ws.PageSetup.Setup.errorMode;
            set
            {
                CreatePrintOptionsIfNeeded();
                ws.PageSetup.Setup.errorMode = (ErrorDisplayMode)value;
            }
        }

        public IGraphic CenterHeaderPicture
        {
            get
            {
                // The Picture part is created before the wrapper, so merely reading any picture
                // property allocates it even if nothing is ever assigned.
                EnsureHeaderFooterPicture();
                // Each wrapper receives its slot code, the worksheet and this adapter, and is
                // cached, so repeated reads return the same object.
                if (clsCHRaw == null)
                    clsCHRaw = new PictureGraphic("CH", ws, this);
                return clsCHRaw;
            }
        }

        public IGraphic CenterFooterPicture
        {
            get
            {
                EnsureHeaderFooterPicture();
                if (clsCFRaw == null)
                    clsCFRaw = new PictureGraphic("CF", ws, this);
                return clsCFRaw;
            }
        }

        public IGraphic LeftHeaderPicture
        {
            get
            {
                EnsureHeaderFooterPicture();
                if (clsLHRaw == null)
                    clsLHRaw = new PictureGraphic("LH", ws, this);
                return clsLHRaw;
            }
        }

        public IGraphic LeftFooterPicture
        {
            get
            {
                EnsureHeaderFooterPicture();
                if (clsLFRaw == null)
                    clsLFRaw = new PictureGraphic("LF", ws, this);
                return clsLFRaw;
            }
        }

        public IGraphic RightHeaderPicture
        {
            get
            {
                EnsureHeaderFooterPicture();
                if (clsRHRaw == null)
                    clsRHRaw = new PictureGraphic("RH", ws, this);
                return clsRHRaw;
            }
        }

        public IGraphic RightFooterPicture
        {
            get
            {
                EnsureHeaderFooterPicture();
                if (clsRFRaw == null)
                    clsRFRaw = new PictureGraphic("RF", ws, this);
                return clsRFRaw;
            }
        }

        public IPage EvenPage
        {
            get
            {
                // Created on first read with the prefix "Even", so its sections use the names
                // "EvenHeader" and "EvenFooter".
                if (evenPage == null)
                    evenPage = new PageSections("Even", ws);
                return evenPage;
            }
        }

        public IPage FirstPage
        {
            get
            {
                // Created on first read with the prefix "First", so its sections use the names
                // "FirstHeader" and "FirstFooter".
                if (firstPage == null)
                    firstPage = new PageSections("First", ws);
                return firstPage;
            }
        }

        public bool BestFitColumns
        {
            // Reports false when Setup is absent; the setter creates it before writing.
            get => ws.PageSetup.Setup == null ? false : ws.PageSetup.Setup.fitToPage;
            set
            {
                CreatePrintOptionsIfNeeded();
                ws.PageSetup.Setup.fitToPage = value;
            }
        }

        public bool BestFitRows
        {
            get => ws.PageSetup.Setup == null ? false : ws.PageSetup.Setup.useFirstPageNumber;
            set
            {
                CreatePrintOptionsIfNeeded();
                ws.PageSetup.Setup.useFirstPageNumber = value;
            }
        }

        #endregion IPageSetup Members

        /// <summary>
        /// Finds the last occurrence of the location code and returns the non-empty text between it
        /// and the next section code or the end of the string. Example: "&amp;LA&amp;CMid&amp;RZ"
        /// with "&amp;C" finds index 3, starts at 5, stops at the "&amp;R" at index 8 and returns
        /// "Mid".
        /// </summary>
        private string GetHeaderFooterText(string location, string headerFooterText)
        {
            int headerItemStart = 0;
            int headerItemEnd = 0;
            // Because LastIndexOf is used, a repeated code counts from its final occurrence:
            // "&Cx&Cy" read with "&C" yields "y".
            int headerItemIndex = headerFooterText.LastIndexOf(location, StringComparison.Ordinal);
            if (headerItemIndex != -1)
            {
                headerItemStart = headerItemIndex + location.Length;
                headerItemEnd = headerFooterText.Length;
                for (var i = headerItemStart; i < headerFooterText.Length; i++)
                {
                    if (IsSectionCode(headerFooterText, i) == true)
                    {
                        headerItemEnd = i;
                        break;
                    }
                }
                // An empty section, where the code is directly followed by another code or by the
                // end, falls through instead of returning here.
                if (headerItemEnd > headerItemStart)
                {
                    return headerFooterText.Substring(headerItemStart, headerItemEnd - headerItemStart);
                }
            }
            // A string with no "&L" or "&R" code is treated as center-only: "Title" read with "&C"
            // returns "Title", while "&L" and "&R" get an empty string.
            if (location == "&C" && headerFooterText.LastIndexOf("&L", StringComparison.Ordinal) == -1
                && headerFooterText.LastIndexOf("&R", StringComparison.Ordinal) == -1)
            {
                return headerFooterText;
            }
            return string.Empty;
        }

        /// <summary>
        /// Joins the non-empty sections in left, center, right order, each preceded by its code;
        /// null or empty sections are left out. For example, ("A", null, "C") gives
        /// "&amp;LA&amp;RC", and three empty inputs give null rather than an empty string.
        /// </summary>
        private string GetHeaderFooterInfo(string left, string center, string right)
        {
            string resource = null;
            if (!string.IsNullOrEmpty(left))
                resource = resource + "&L" + left;
            if (!string.IsNullOrEmpty(center))
                resource = resource + "&C" + center;
            if (!string.IsNullOrEmpty(right))
                resource = resource + "&R" + right;
            if (string.IsNullOrEmpty(resource))
                return null;
            else
                return resource;
        }

        /// <summary>
        /// True only for an '&amp;' followed by an uppercase L, C or R, so "&amp;l" does not count.
        /// The pos &lt; Length - 1 test keeps pos + 1 in range, which means a trailing '&amp;' is
        /// never treated as a code.
        /// </summary>
        internal static bool IsSectionCode(string headerFooterText, int pos)
        {
            if (pos < headerFooterText.Length - 1 && headerFooterText[pos] == '&')
            {
                if (headerFooterText[pos + 1] == 'L' || headerFooterText[pos + 1] == 'C' || headerFooterText[pos + 1] == 'R')
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Each creator allocates its part only when it is null and otherwise leaves it untouched,
        /// so calling one before every write keeps earlier values.
        /// </summary>
        private void CreatePrintOptionsIfNeeded()
        {
            if (ws.PageSetup.Setup == null)
                ws.PageSetup.Setup = new PageSetup();
        }

        private void CreateHeaderFooterIfNeeded()
        {
            if (ws.PageSetup.HeaderFooter == null)
                ws.PageSetup.HeaderFooter = new HeaderFooterText();
        }

        private void CreatePrintHeadingsAndGridlinesIfNeeded()
        {
            if (ws.PageSetup.Margins == null)
                ws.PageSetup.Margins = new PrintFlags();
        }

        private void EnsureHeaderFooterPicture()
        {
            if (ws.PageSetup.Picture == null)
                ws.PageSetup.Picture = new PictureSettings();
        }

        public void FromJson(string json)
        {
            // Both JSON methods cast the worksheet to Worksheet3, so an IWorksheet2 of any other
            // type throws InvalidCastException. The JSON format itself is handled by
            // PageSetupSerializer.
            PageSetupSerializer.ReadFromJson((Worksheet3)ws, json);
        }
        public string ToJson()
        {
            return PageSetupSerializer.ToJsonString((Worksheet3)ws);
        }
    }
}
