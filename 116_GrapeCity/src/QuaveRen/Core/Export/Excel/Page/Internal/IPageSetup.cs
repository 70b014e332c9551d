/*
 * Declares read-only page settings: six margins as doubles, fit-to-pages tall and wide, OpenXML
 * orientation and page order, SharpCells paper size, black-and-white, draft and print-notes flags,
 * zoom and the first page number.
 */
using DocumentFormat.OpenXml.Spreadsheet;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    /// <summary>
    /// Abstraction for OpenXML worksheet page setting
    /// </summary>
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
        GrapeCity.SharpCells.PaperSize PaperSize { get; }
        bool BlackAndWhite { get; }
        bool Draft { get; }
        int Zoom { get; }
        bool PrintNotes { get; }
        int FirstPageNumber { get; }
        PageOrderValues Order { get; }
    }
}
