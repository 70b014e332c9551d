using System.Drawing.Printing;

namespace FarPoint.Win.Spread
{
    /// <summary>What RalraNo.PrintSheet prints when given no sheet (-1): the print areas of the workbook's selected sheets.</summary>
    public enum PrintArea
    {
        WorkbookPrintArea
    }

    /// <summary>The margins of a printed page, in hundredths of an inch.</summary>
    public class PrintMargin
    {
        public PrintMargin()
        {
        }

        public PrintMargin(int left, int top, int right, int bottom, int header, int footer)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
            Header = header;
            Footer = footer;
        }

        public int Left { get; set; }
        public int Top { get; set; }
        public int Right { get; set; }
        public int Bottom { get; set; }
        public int Header { get; set; }
        public int Footer { get; set; }

        /// <summary>Two margins are equal when all six sides are.</summary>
        public override bool Equals(object obj)
        {
            return obj is PrintMargin m && m.Left == Left && m.Top == Top && m.Right == Right && m.Bottom == Bottom
                && m.Header == Header && m.Footer == Footer;
        }

        public override int GetHashCode()
        {
            return Left ^ (Top << 5) ^ (Right << 10) ^ (Bottom << 15) ^ (Header << 20) ^ (Footer << 25);
        }
    }

    /// <summary>How a sheet prints: its margins, preview, PDF output and zoom.</summary>
    public partial class PrintInfo
    {
        public PrintMargin Margin { get; set; } = new PrintMargin();

        public bool Preview { get; set; }

        public bool PrintToPdf { get; set; }

        public string PdfFileName { get; set; }

        public float ZoomFactor { get; set; } = 1f;

        /// <summary>
        /// The installed printer's paper of this size (matched by its paper code), or null where the printer
        /// offers none.
        /// </summary>
        public static PaperSize GetSystemPaperSize(GrapeCity.Spreadsheet.Printing.PaperSize size)
        {
            foreach (PaperSize paper in new PrinterSettings().PaperSizes)
            {
                if (paper.RawKind == (int)size)
                    return paper;
            }
            return null;
        }
    }

    /// <summary>The title shown above a sheet or the whole control.</summary>
    public class TitleInfo
    {
        public bool Visible { get; set; }

        public string Text { get; set; }
    }
}
