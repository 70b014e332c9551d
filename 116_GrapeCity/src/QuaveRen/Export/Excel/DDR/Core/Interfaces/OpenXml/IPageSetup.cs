/*
 * Read-only print settings for a worksheet: the margins, including header and footer, the
 * fit-to-page counts tall and wide, orientation, paper size, black-and-white, draft and
 * print-notes flags, zoom, the first page number and the page order.
 */
using DocumentFormat.OpenXml.Spreadsheet;
using GrapeCity.SharpCells;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces.OpenXml
{
    internal interface IPageSetup
    {

        double LeftMargin { get; }

        double TopMargin { get; }

        double RightMargin { get; }

        double BottomMargin { get; }

        double HeaderMargin { get; }

        double FooterMargin { get; }

        int FitToPagesTall { get; }

        int FitToPagesWide { get; }

        OrientationValues PageOrientation { get; }

        PaperSize PaperSize { get; }

        bool BlackAndWhite { get; }

        bool Draft { get; }

        int Zoom { get; }

        bool PrintNotes { get; }

        int FirstPageNumber { get; }

        PageOrderValues Order { get; }
    }
}
