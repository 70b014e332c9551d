/*
 * Prints a workbook by way of PDF: PrintToPdf sets printer, copies, collation, duplex and paper
 * from the options and the active sheet's page setup, exports the workbook into an in-memory PDF
 * using the page settings' hard margins, loads it and hands it with the settings to a gmh. gmh's
 * i() runs a PrintDocument whose PrintPage handler renders one PDF page per event to an image and
 * draws it scaled, with a page counter shared across events.
 */
using GrapeCity.Documents.Excel.PDF;
using PrintScaling = GrapeCity.Documents.Excel.PDF.PrintScaling; // two imported namespaces hold this name: the one this file means
using GrapeCity.Documents.Pdf;
using System;
using System.Drawing.Printing;
using System.IO;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
    internal class PrintPdfRenderer : IPrintWriter, IDisposable
    {
        public void PrintToPdf(Workbook workbook, IWorkbookExporter workbookExporter, PrintOutOptions options, int? printRange = null)
        {
            var printService = new gmh();
            printService.p = new PrinterSettings();
            printService.q = new System.Drawing.Printing.PageSettings();
            // null is the default printer (Mono's settings would take it as a printer named "")
            printService.p.PrinterName = options.ActivePrinter ?? printService.p.PrinterName;
            printService.p.Copies = (short)options.Copies;
            printService.p.Collate = options.Collate;
            printService.p.Duplex = options.Duplex;

            var ps = workbook.ActiveSheet.PageSetup;
            bool isHorizontal = ps.Orientation == PageOrientation.Landscape;
            // Scaled by 100 and truncated so they compare exactly with System.Drawing paper sizes,
            // which are in hundredths of an inch; 8.5 gives 850, but 8.499 gives 849 and misses an
            // 850 size.
            int paperWidth = (int)(ps.PaperWidth * 100);
            int paperHeight = (int)(ps.PaperHeight * 100);
            ApplyPaperSettings(isHorizontal, ps.PaperSize, paperWidth, paperHeight, printService.q, printService.p.PaperSizes);

            var stream = new System.IO.MemoryStream();
            var exporter = workbookExporter;
            exporter.SaveToPdfWithPrintOptions(stream, workbook, options, printService.q.HardMarginY, printService.q.HardMarginX, printRange);

            var doc = new EldeRaDocument(PdfExportHelper.LicenseKey);
            doc.Load(stream);
            printService.n = doc;
            printService.r = PrintScaling.FitToPrintableArea;
            printService.i();
        }

        private void ApplyPaperSettings(bool isHorizontal, PaperSize paperSize, int paperWidth, int paperHeight, System.Drawing.Printing.PageSettings pageSettings, PrinterSettings.PaperSizeCollection paperSizes)
        {
            if (paperSize == PaperSize.User)
            {
                // A user-defined size is matched on exact width and height against the printer's
                // sizes; the first match wins, and with none the PaperSize of the page settings is
                // left untouched.
                foreach (System.Drawing.Printing.PaperSize e in paperSizes)
                {
                    if (e.Width == paperWidth && e.Height == paperHeight)
                    {
                        pageSettings.PaperSize = e;
                        break;
                    }
                }
            }
            else
            {
                // Matches by number: each printer PaperKind is cast to the Excel PaperSize enum
                // and compared, taking the first hit; with none, the paper setting stays as it
                // was.
                System.Drawing.Printing.PaperSize match = paperSizes.Cast<System.Drawing.Printing.PaperSize>().Where(size => (PaperSize)size.Kind == paperSize).FirstOrDefault();
                if (match != null)
                {
                    pageSettings.PaperSize = match;
                }
            }
            pageSettings.Landscape = isHorizontal;
            pageSettings.Margins.Left = 0;
            pageSettings.Margins.Top = 0;
            pageSettings.Margins.Right = 0;
            pageSettings.Margins.Bottom = 0;
        }

        /// <summary>
        /// Empty hook of the dispose pattern; the class has no fields, so there is nothing to
        /// release.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
    /// <summary>
    /// Sends a PDF (n) to a printer (p, with page settings q), as PrintPdfRenderer fills it: each page
    /// is rendered for print to a bitmap and drawn keeping its shape, scaled to the whole paper or,
    /// with r = FitToPrintableArea, to the area inside the printer's hard margins.
    /// </summary>
    internal class gmh
    {
        public PrinterSettings p;
        public System.Drawing.Printing.PageSettings q;
        public EldeRaDocument n;
        public PrintScaling r;

        public void i() => this.PrintPages(this.RenderPage);

        /// <summary>Prints the pages of n, each as renderPage gives its image, one a sheet.</summary>
        internal void PrintPages(Func<int, System.Drawing.Image> renderPage)
        {
            // Captured by the PrintPage handler and advanced once per printed sheet, so each event
            // renders the next PDF page; after the last page HasMorePages becomes false.
            int pageIndex = 0;
            using (var printDocument = new PrintDocument())
            {
                printDocument.PrinterSettings = this.p;
                printDocument.DefaultPageSettings = this.q;
                printDocument.PrintPage += (sender, e) =>
                {
                    using (System.Drawing.Image image = renderPage(pageIndex))
                    {
                        // The graphics origin is the corner of the printable area.
                        System.Drawing.RectangleF bounds;
                        if (this.r == PrintScaling.FitToPrintableArea)
                        {
                            System.Drawing.RectangleF area = e.PageSettings.PrintableArea;
                            // Width and height are swapped in landscape, treating PrintableArea as
                            // given in portrait orientation.
                            bounds = e.PageSettings.Landscape ? new System.Drawing.RectangleF(0, 0, area.Height, area.Width) : new System.Drawing.RectangleF(0, 0, area.Width, area.Height);
                            // Mono gives no printable area (0 x 0): there the whole page is printable.
                            if (bounds.IsEmpty) bounds = e.PageBounds;
                        }
                        else
                        {
                            // Starting at minus the hard margins moves the origin back to the
                            // paper's corner, so the image spans the whole page.
                            bounds = new System.Drawing.RectangleF(-e.PageSettings.HardMarginX, -e.PageSettings.HardMarginY, e.PageBounds.Width, e.PageBounds.Height);
                        }
                        // The smaller ratio keeps the page's shape and fits both ways; bounds 800
                        // x 1050 and a 1700 x 2200 image give min(0.471, 0.477) = 0.471, drawn as
                        // 800 x about 1035.
                        float scale = Math.Min(bounds.Width / image.Width, bounds.Height / image.Height);
                        e.Graphics.DrawImage(image, bounds.X, bounds.Y, image.Width * scale, image.Height * scale);
                    }
                    pageIndex++;
                    e.HasMorePages = pageIndex < this.n.Pages.Count;
                };
                printDocument.Print();
            }
        }

        private System.Drawing.Image RenderPage(int pageIndex)
        {
            System.Drawing.Image result = null;
            var options = new SaveAsImageOptions { Print = true };
            // OutputRange is 1-based, so index 0 asks for page 1 only; result stays null if the
            // callback is never called.
            this.n.SaveAsImage(new GrapeCity.Documents.Common.OutputRange(pageIndex + 1, pageIndex + 1), options, (bitmap, page, index) =>
            {
                // Left undisposed: a System.Drawing image read from a stream needs that stream
                // open for as long as the image lives.
                var stream = new MemoryStream();
                bitmap.SaveAsPng(stream);
                stream.Position = 0;
                result = System.Drawing.Image.FromStream(stream);
            });
            return result;
        }
    }
}
