using System;
using System.Collections.Generic;
using System.Drawing.Printing;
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
    }
}
