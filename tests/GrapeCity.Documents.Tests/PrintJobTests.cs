using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Threading;
using GrapeCity.Documents.Excel;
using Xunit;

namespace GrapeCity.Documents.Tests
{
    public class PrintJobTests
    {
        // PrintOut on the default printer (the CUPS PDF printer): the workbook is written to a PDF, a page a sheet, which
        // PrintPdfRenderer's print service sends to the printer, rendering each PDF page for print through the imaging
        // library. That library's own key is a placeholder in these sources, so its licence check refuses the first page:
        // the job ends there and no page is printed.
        [Fact]
        public void PrintOutWritesEachPageThenStopsAtTheImagingLicence()
        {
            var workbook = new Workbook();
            workbook.Worksheets[0].Range["A1"].Value = "first";
            workbook.Worksheets.Add().Range["C5"].Value = "second";
            // A sheet wider than it is tall: a 5-column header over 2 item rows.
            workbook.Worksheets.Add().Range["A1:E3"].Value = new object[,] {
                { "Code", "Name", "Unit", "Price", "Stock" }, { "P1", "Bolt", "pcs", 2.5, 10 }, { "P2", "Nut", "box", 4.25, 20 } };
            var options = new PrintOutOptions();
            var pages = new List<int>();
            options.PagePrinted += (s, e) => pages.Add(e.PageNumber);
            Exception refused = Record.Exception(() => workbook.PrintOut(options));
            Assert.False(refused is InvalidPrinterException, "No printer to print on (the CUPS PDF printer is set up by .ci/run): " + refused?.Message);
            Assert.Equal(new[] { 1, 2, 3 }, pages);
            Assert.IsType<GrapeCity.Documents.OpenType.LicenseException>(refused);
            Assert.Equal("Invalid license key.", refused.Message);
        }

        // The print service's page drawing, the step after that licence check: given the images of a PDF's two pages,
        // it scales each into the printable area (FitToPrintableArea, as PrintOut asks), which Mono gives as 0 x 0.
        // Each sheet must come out holding its page's image (read back with pdfimages), not blank.
        [Fact]
        public void PrintServiceDrawsEachPageImageOnItsSheet()
        {
            var pdf = new GrapeCity.Documents.Pdf.EldeRaDocument();
            pdf.Pages.Add();
            pdf.Pages.Add();
            var service = new gmh { p = new PrinterSettings(), q = new System.Drawing.Printing.PageSettings(), n = pdf, r = GrapeCity.Documents.Excel.PDF.PrintScaling.FitToPrintableArea };
            DateTime since = DateTime.UtcNow.AddSeconds(-1);
            Exception failed = Record.Exception(() => service.PrintPages(index =>
            {
                var image = new Bitmap(611, 791);
                using (Graphics g = Graphics.FromImage(image))
                    g.Clear(Color.DarkBlue);
                return image;
            }));
            Assert.False(failed is InvalidPrinterException, "No printer to print on (the CUPS PDF printer is set up by .ci/run): " + failed?.Message);
            Assert.Null(failed);
            // The job lands in ~/PDF after the print ends (Mono names every job "Untitled"): it is the one whose sheets hold these images.
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
            for (int i = 0; i < 60; i++, Thread.Sleep(500))
                if (Directory.Exists(folder))
                    foreach (string file in Directory.GetFiles(folder, "*.pdf").Where(f => File.GetLastWriteTimeUtc(f) >= since))
                    {
                        var info = new ProcessStartInfo("pdfimages", "-list \"" + file + "\"") { UseShellExecute = false, RedirectStandardOutput = true };
                        using (Process process = Process.Start(info))
                        {
                            // A line a placed image: page, number, type, width, height, ..., x-ppi (13th)
                            string[][] images = process.StandardOutput.ReadToEnd().Split('\n').Select(line => line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)).Where(cells => cells.Length > 4 && cells[3] == "611" && cells[4] == "791").ToArray();
                            if (images.Length > 0)
                            {
                                Assert.Equal(new[] { "1", "2" }, images.Select(cells => cells[0]));
                                // 611 pixels across the sheet's width (8.27 in on A4, 8.5 in on Letter): about 72 pixels an inch.
                                Assert.All(images, cells => Assert.InRange(int.Parse(cells[12]), 60, 90));
                                return;
                            }
                        }
                    }
            Assert.Fail("No sheet printed in " + folder + " within 30 s holds a page's image: the sheets came out blank.");
        }
    }
}
