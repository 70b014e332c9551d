/*
 * Page setup contract for one sheet: print area, margins, header and footer, page breaks and paper
 * size queries. Breaks live in two IList<PageBreak> properties, are added one at a time through
 * AddRowBreak and AddColumnBreak, and are adjusted over a start and count span by the Shift and
 * Remove methods.
 */
namespace GrapeCity.Documents.Excel
{
    using GrapeCity.Documents.Excel.Drawing;
    using System.Collections.Generic;

    internal interface IPageSetup2
    {
        GrapeCity.Documents.Excel.Worksheet3 PrintArea { get; }

        /// <summary>
        /// Go by the types: Margins holds PrintFlags and HeaderFooter2 holds PageMargins.
        /// </summary>
        GrapeCity.Documents.Excel.PrintFlags Margins { get; set; }

        GrapeCity.Documents.Excel.PageMargins HeaderFooter2 { get; set; }

        GrapeCity.Documents.Excel.PageSetup Setup { get; set; }

        GrapeCity.Documents.Excel.HeaderFooterText HeaderFooter { get; set; }

        GrapeCity.Documents.Excel.PictureSettings Picture { get; set; }

        IList<GrapeCity.Documents.Excel.PageBreak> RowBreaks { get; set; }

        IList<GrapeCity.Documents.Excel.PageBreak> ColumnBreaks { get; set; }

        bool CenterOnPage { get; set; }
        GrapeCity.Documents.Excel.DoubleSize GetPaperSizeOf(GrapeCity.Documents.Excel.PaperSize size, bool portrait);

        GrapeCity.Documents.Excel.DoubleSize GetPrintableArea();
        int GetPageCount();

        GrapeCity.Documents.Excel.PageBreak AddRowBreak(int columnIndex, int rowIndex);

        GrapeCity.Documents.Excel.PageBreak AddColumnBreak(int columnIndex, int rowIndex);

        void ShiftRowBreaks(int start, int count);

        void RemoveRowBreaks(int start, int count);
        void ShiftColumnBreaks(int start, int count);
        void RemoveColumnBreaks(int start, int count);

        void SetPrintRange(int start, int end, int columnIndex, int count, bool updateStyle);

        void SetPrintTitles(int start, int end, int columnIndex, int count, bool updateStyle);

        /// <summary>
        /// Returns a PageLayout for the given Worksheet3, not an IPageSetup2.
        /// </summary>
        GrapeCity.Documents.Excel.PageLayout CloneForSheet(GrapeCity.Documents.Excel.Worksheet3 stream);
    }
}
