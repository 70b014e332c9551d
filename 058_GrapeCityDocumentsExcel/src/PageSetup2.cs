/*
 * Holds page layout and print settings as plain public fields with no checks or logic, so readers
 * see exactly what was last assigned, and fields never set keep their type defaults: null strings,
 * zero numbers and false flags.
 */
namespace GrapeCity.Documents.Excel
{
    internal class PageSetup2
    {
        public string Caption;
        public string Footer;
        public string Header;

        public double MarginLeft;
        public double MarginRight;
        public double MarginTop;
        public double MarginBottom;

        public bool PrintGridlines;
        public bool PrintHeadings;

        public int FirstPageNumber;
        public int Copies;

        public double HeaderMargin;
        public double FooterMargin;

        public int PaperSize;
        public int Scale;

        public double PageWidth;
        public double PageHeight;

        public bool CenterHorizontally;
        public bool CenterVertically;
        public bool BlackAndWhite;
        public bool Draft;

        public string Printer;
    }
}
