/*
 * Carries the per-page values used to print a header or footer. The factories copy the three
 * section pictures from the header or footer side of an IPageSetup. Every other value stays at its
 * default until the caller sets it.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.Spreadsheet.Printing
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class PagePrintInfo
    {
        /// <summary>
        /// The constructor is private, so instances come only from FromHeader and FromFooter.
        /// </summary>
        PagePrintInfo() { }

        /// <summary>
        /// Takes only the header pictures; page numbers start at zero and the names at null.
        /// </summary>
        public static PagePrintInfo FromHeader(IPageSetup pageSetup)
        {
            var info = new PagePrintInfo();
            info.LeftPicture = pageSetup.LeftHeaderPicture;
            info.CenterPicture = pageSetup.CenterHeaderPicture;
            info.RightPicture = pageSetup.RightHeaderPicture;

            return info;
        }

        /// <summary>
        /// Works like FromHeader but uses the footer pictures.
        /// </summary>
        public static PagePrintInfo FromFooter(IPageSetup pageSetup)
        {
            var info = new PagePrintInfo();
            info.LeftPicture = pageSetup.LeftFooterPicture;
            info.CenterPicture = pageSetup.CenterFooterPicture;
            info.RightPicture = pageSetup.RightFooterPicture;

            return info;
        }

        public int Page { get => _page; set => _page = value; }
        public int Pages { get => _pages; set => _pages = value; }
        public DateTime DateTime { get => _dateTime; set => _dateTime = value; }
        public string WorksheetName { get => _worksheetName; set => _worksheetName = value; }
        public string Path { get => _path; set => _path = value; }
        public string Name { get => _name; set => _name = value; }
        public IGraphic CenterPicture { get => _centerPicture; set => _centerPicture = value; }
        public IGraphic LeftPicture { get => _leftPicture; set => _leftPicture = value; }
        public IGraphic RightPicture { get => _rightPicture; set => _rightPicture = value; }

        int
            _page,
            _pages;
        DateTime
            _dateTime;
        string
            _worksheetName,
            _path,
            _name;
        IGraphic
            _centerPicture,
            _leftPicture,
            _rightPicture;
    }
}
