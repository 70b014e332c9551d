using System;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Raised before a page is printed: the page's number and the last page number; a handler
    /// sets SkipThisPage to leave the page out.
    /// </summary>
    public class PagePrintingEventArgs : EventArgs
    {
        public int PageNumber { get; internal set; }

        public int PageCount { get; internal set; }

        public bool SkipThisPage { get; set; }
    }

    /// <summary>
    /// Raised after a page is printed; a handler clears HasMorePages to stop printing there.
    /// </summary>
    public class PagePrintedEventArgs : EventArgs
    {
        public int PageNumber { get; internal set; }

        public int PageCount { get; internal set; }

        public bool HasMorePages { get; set; }
    }
}
