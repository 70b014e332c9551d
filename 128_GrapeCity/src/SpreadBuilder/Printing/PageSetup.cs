#nullable enable
using System;

using GrapeCity.QuaveRen.Export.Excel.AR;
using System.Drawing.Printing;

namespace GrapeCity.SpreadBuilder.Printing
{
    /// <summary>
    /// Contains print setting information.
    /// </summary>
    public class PageSetup
    {
        /// <summary>
        /// Margins and their defaults are held in points, so one inch is 72 units and every default
        /// below is derived from this constant.
        /// </summary>
        const int PointsPerInch = 72;

        /// <summary>
        /// Exclusive upper bound for every margin checked by CheckMargin: 49 inches times 72 gives
        /// 3528 points.
        /// </summary>
        internal static readonly double MaxMarginValue;
        double leftMargin;
        static readonly double LeftMarginDefaultValue;
        double rightMargin;
        static readonly double RightMarginDefaultValue;
        double topMargin;
        static readonly double TopMarginDefaultValue;
        double bottomMargin;
        static readonly double BottomMarginDefaultValue;

        bool blackAndWhite;
        static readonly bool BlackAndWhiteDefaultValue;

        bool draft;
        static readonly bool DraftDefaultValue;

        short firstPageNumber;
        /// <summary>
        /// Used to specify that the value be automatically assigned the first number to print.
        /// </summary>
        public static readonly short FirstPageNumberAuto;
        static readonly short FirstPageNumberDefaultValue;

        short fitToPagesTall;
        static readonly short FitToPagesTallDefaultValue;

        short fitToPagesWide;
        static readonly short FitToPagesWideDefaultValue;

        double footerMargin;
        static readonly double FooterMarginDefaultValue;

        double headerMargin;
        static readonly double HeaderMarginDefaultValue;

        PagePrintOrder order;
        static readonly PagePrintOrder OrderDefaultValue;

        PagePrintOrientation orientation;
        static readonly PagePrintOrientation OrientationDefaultValue;

        PaperKind paperSize;
        static readonly PaperKind PaperSizeDefaultValue;

        bool printNotes;
        static readonly bool PrintNotesDefaultValue;

        short zoom;
        static readonly short zoomDefaultValue;

        bool fitToPage;

        /// <summary>
        /// Defaults are computed once here so that the constructor and AreMarginsDirty compare
        /// against the same values.
        /// </summary>
        static PageSetup()
        {
            // define an upper bound of 49 inches in 1/72nds of an inch
            MaxMarginValue = 49d * PointsPerInch;
            // Top and bottom default to one inch, which is 72 points.
            TopMarginDefaultValue = PointsPerInch;
            BottomMarginDefaultValue = PointsPerInch;
            // Left and right default to three quarters of an inch: 0.75 times 72 gives 54 points.
            LeftMarginDefaultValue = 0.75d * PointsPerInch;
            RightMarginDefaultValue = 0.75d * PointsPerInch;
            BlackAndWhiteDefaultValue = false;
            DraftDefaultValue = false;
            // The smallest short value marks automatic numbering, so no explicit first page number
            // can be confused with it.
            FirstPageNumberAuto = short.MinValue;
            FirstPageNumberDefaultValue = FirstPageNumberAuto;
            FitToPagesTallDefaultValue = 1;
            FitToPagesWideDefaultValue = 1;
            // Header and footer margins default to 36 points, which is half an inch.
            FooterMarginDefaultValue = 36d;
            HeaderMarginDefaultValue = 36d;
            OrderDefaultValue = PagePrintOrder.DownThenOver;
            OrientationDefaultValue = PagePrintOrientation.Portrait;
            PaperSizeDefaultValue = PaperKind.Letter;
            PrintNotesDefaultValue = false;
            zoomDefaultValue = 100;
        }

        /// <summary>
        /// Only code inside the assembly can create an instance; every field starts from its static
        /// default and fit-to-page starts off, so zoom is in effect.
        /// </summary>
        internal PageSetup()
        {
            leftMargin = LeftMarginDefaultValue;
            topMargin = TopMarginDefaultValue;
            rightMargin = RightMarginDefaultValue;
            bottomMargin = BottomMarginDefaultValue;
            blackAndWhite = BlackAndWhiteDefaultValue;
            draft = DraftDefaultValue;
            firstPageNumber = FirstPageNumberDefaultValue;
            fitToPagesTall = FitToPagesTallDefaultValue;
            fitToPagesWide = FitToPagesWideDefaultValue;
            footerMargin = FooterMarginDefaultValue;
            headerMargin = HeaderMarginDefaultValue;
            order = OrderDefaultValue;
            orientation = OrientationDefaultValue;
            paperSize = PaperSizeDefaultValue;
            printNotes = PrintNotesDefaultValue;
            zoom = zoomDefaultValue;
            // Fit-to-page begins false even though both fit counts default to 1, so those counts
            // are ignored until one of them is set.
            fitToPage = false;
        }

        /// <summary>
        /// Gets or sets the left margin.
        /// </summary>
        public double LeftMargin
        {
            get { return leftMargin; }
            set
            {
                // Validation runs before assignment, so an out-of-range value throws and leaves
                // the previous margin unchanged.
                CheckMargin("LeftMargin", value);
                this.leftMargin = value;
            }
        }

        /// <summary>
        /// Gets or sets the right margin.
        /// </summary>
        public double RightMargin
        {
            get { return rightMargin; }
            set
            {
                CheckMargin("RightMargin", value);
                this.rightMargin = value;
            }
        }

        /// <summary>
        /// Gets or sets the top margin.
        /// </summary>
        public double TopMargin
        {
            get { return topMargin; }
            set
            {
                CheckMargin("TopMargin", value);
                this.topMargin = value;
            }
        }

        /// <summary>
        /// Gets or sets the bottom margin.
        /// </summary>
        public double BottomMargin
        {
            get { return bottomMargin; }
            set
            {
                CheckMargin("BottomMargin", value);
                this.bottomMargin = value;
            }
        }

        /// <summary>
        /// Gets or sets whether print in blaclk-and-white.
        /// </summary>
        public bool BlackAndWhite
        {
            get { return blackAndWhite; }
            set { blackAndWhite = value; }
        }

        /// <summary>
        /// Gets or sets the setting whether print document in draft mode.
        /// </summary>
        public bool Draft
        {
            get { return draft; }
            set { draft = value; }
        }

        /// <summary>
        /// Gets or sets the page number that is printed on the first page of the printout.
        /// To enable automatic selection of first page number, this property should be set to PageSetup.FirstPageNumberAuto.
        /// </summary>
        public short FirstPageNumber
        {
            get { return firstPageNumber; }
            set { firstPageNumber = value; }
        }

        /// <summary>
        /// Gets or sets the number of pages tall to use when printing. For this setting to take effect, the value of the <see cref="FitToPage"/> setting must be true.
        /// </summary>
        public short FitToPagesTall
        {
            get { return fitToPagesTall; }
            set
            {
                // Setting either fit count turns fit-to-page on, which takes precedence over zoom
                // until Zoom is set again.
                fitToPagesTall = value;
                // The setter does not check the count, so zero or a negative value is stored as
                // given.
                fitToPage = true;
            }
        }

        /// <summary>
        /// Gets or sets the number of pages to use horizally when printing. For this setting to take effect, the value of the <see cref="FitToPage"/> setting must be true.
        /// </summary>
        public short FitToPagesWide
        {
            get { return fitToPagesWide; }
            set
            {
                fitToPagesWide = value;
                fitToPage = true;
            }
        }

        /// <summary>
        /// Gets the setting whether print document with FitToPagesTall and FixToPagesWide settings.
        /// </summary>
        public bool FitToPage { get { return fitToPage; } }

        /// <summary>
        /// Gets or sets a footer margin, in points.
        /// </summary>
        public double FooterMargin
        {
            get { return footerMargin; }
            set
            {
                // Header and footer margins share the same 0 to 3528 point range as the page
                // margins.
                CheckMargin("FooterMargin", value);
                footerMargin = value;
            }
        }

        /// <summary>
        /// Gets or sets a header margin, in points.
        /// </summary>
        public double HeaderMargin
        {
            get { return headerMargin; }
            set
            {
                CheckMargin("HeaderMargin", value);
                headerMargin = value;
            }
        }

        /// <summary>
        /// Gertermines whether the printing order is Down,Then Over or Over,Then Down.
        /// </summary>
        public PagePrintOrder Order
        {
            get { return order; }
            set { order = value; }
        }

        /// <summary>
        /// Gets or sets the printing orientation for a page.
        /// </summary>
        public PagePrintOrientation Orientation
        {
            get { return orientation; }
            set { orientation = value; }
        }

        /// <summary>
        /// Gets or sets the size of the paper to use.
        /// </summary>
        public PaperKind PaperSize
        {
            get { return paperSize; }
            set { paperSize = value; }
        }

        /// <summary>
        /// Gets or sets the setting whether to print page comments.
        /// </summary>
        public bool PrintNotes
        {
            get { return printNotes; }
            set { printNotes = value; }
        }

        /// <summary>
        /// Gets or sets the magnification, in percent of normal size, to use when printing the sheet.
        /// </summary>
        public short Zoom
        {
            get { return zoom; }
            set
            {
                // Setting Zoom turns fit-to-page off, so the last of Zoom or a fit count to be set
                // decides how the sheet is scaled.
                zoom = value;
                fitToPage = false;
            }
        }

        /// <summary>
        /// Accepts values from 0 up to but not including MaxMarginValue, so 0 is allowed and 3528
        /// throws. NaN fails both comparisons and is therefore accepted.
        /// </summary>
        static void CheckMargin(string propName, double value)
        {
            if (value < 0 || value >= MaxMarginValue)
                throw new ArgumentOutOfRangeException(propName, Resources.Exception_InvalidMargin);
        }

        /// <summary>
        /// Reports whether any of the four page margins differs from its default. Header and footer
        /// margins are not part of this check, and the comparison is for exact equality of doubles.
        /// </summary>
        internal bool AreMarginsDirty()
        {
            return (
                leftMargin != LeftMarginDefaultValue ||
                rightMargin != RightMarginDefaultValue ||
                topMargin != TopMarginDefaultValue ||
                bottomMargin != BottomMarginDefaultValue);
        }

        /// <summary>
        /// Always returns true, so callers never skip the setup record based on this result.
        /// </summary>
        internal bool IsSetupRecordDirty()
        {
            return true;
        }
    }
}
