using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    public class PrintingTests
    {
        /// <summary>
        /// Runs the document's page events into bitmaps of one pixel a hundredth of an inch: Mono's print controllers
        /// (PreviewPrintController too) and its page settings' paper size refuse to work without an installed printer.
        /// </summary>
        private class PagePrinter : SheetPrintDocument
        {
            public PagePrinter(params SheetView[] sheets) : base(sheets)
            {
            }

            /// <summary>The pages on Letter paper (8.5 x 11 in).</summary>
            public List<Bitmap> PrintPages()
            {
                OnBeginPrint(new PrintEventArgs());
                var pages = new List<Bitmap>();
                var bounds = new Rectangle(0, 0, 850, 1100);
                PrintPageEventArgs e;
                do
                {
                    var page = new Bitmap(bounds.Width, bounds.Height);
                    pages.Add(page);
                    using (Graphics g = Graphics.FromImage(page))
                    {
                        g.Clear(Color.White);
                        e = new PrintPageEventArgs(g, bounds, bounds, DefaultPageSettings);
                        OnPrintPage(e);
                    }
                }
                while (e.HasMorePages);
                return pages;
            }
        }

        [Fact]
        public void TheCellsArePagedDownThenAcrossInsideTheMarginsAtTheZoom()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                SheetView sheet = spread.ActiveSheet;
                sheet.RowCount = 200;
                // 100 rows of 20 pixels, 13 columns of 64: a Letter page (8.5 x 11 in, 96 pixels an inch) holds 52 rows and 12 columns
                sheet.SetValue(99, 12, 1.0);
                sheet.Cells[0, 0].BackColor = Color.Red;
                sheet.Cells[0, 12].BackColor = Color.Blue;
                var document = new PagePrinter(sheet);
                List<Bitmap> pages = document.PrintPages();
                Assert.Equal(4, pages.Count);
                Assert.Equal(Color.Red.ToArgb(), pages[0].GetPixel(10, 10).ToArgb());
                // the second page goes on down the rows (row 53 is empty), the third starts the next columns at the top
                Assert.Equal(Color.White.ToArgb(), pages[1].GetPixel(10, 10).ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), pages[2].GetPixel(10, 10).ToArgb());

                // margins (hundredths of an inch) move the cells in; at half size all goes on one page
                sheet.PrintInfo.Margin = new PrintMargin(100, 50, 0, 0, 0, 0);
                sheet.PrintInfo.ZoomFactor = 0.5f;
                pages = document.PrintPages();
                Assert.Single(pages);
                Assert.Equal(Color.White.ToArgb(), pages[0].GetPixel(90, 40).ToArgb());
                Assert.Equal(Color.Red.ToArgb(), pages[0].GetPixel(110, 55).ToArgb());
                // column M starts 12 x 64 x 0.5 pixels = 400 hundredths of an inch after the margin
                Assert.Equal(Color.Blue.ToArgb(), pages[0].GetPixel(510, 55).ToArgb());
            }
        }

        [Fact]
        public void PrintingTheSelectedSheetsFindsASheetRenamedThroughTheWorkbook()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                SheetView sheet = spread.ActiveSheet;
                sheet.SetValue(0, 0, 1.0);
                sheet.Cells[0, 0].BackColor = Color.Red;
                // a grid name the workbook refuses (':'), so the workbook's rename is not taken back by the bridge
                sheet.SheetName = "Q1:Q2";
                sheet.AsWorksheet().Name = "Renamed";
                Assert.Equal("Renamed", spread.AsWorkbook().SelectedSheets[0].Name);
                sheet.PrintInfo.Preview = true;
                spread.PrintSheet(-1);
                using (PrintPreviewDialog preview = spread.GetPrintPreview())
                {
                    // the preview's document paged as PagePrinter does (its page events are protected)
                    PrintDocument document = preview.Document;
                    MethodInfo begin = typeof(PrintDocument).GetMethod("OnBeginPrint", BindingFlags.Instance | BindingFlags.NonPublic);
                    MethodInfo print = typeof(PrintDocument).GetMethod("OnPrintPage", BindingFlags.Instance | BindingFlags.NonPublic);
                    begin.Invoke(document, new object[] { new PrintEventArgs() });
                    using (var page = new Bitmap(850, 1100))
                    using (Graphics g = Graphics.FromImage(page))
                    {
                        var bounds = new Rectangle(0, 0, 850, 1100);
                        var e = new PrintPageEventArgs(g, bounds, bounds, document.DefaultPageSettings);
                        print.Invoke(document, new object[] { e });
                        Assert.False(e.HasMorePages);
                        Assert.Equal(Color.Red.ToArgb(), page.GetPixel(10, 10).ToArgb());
                    }
                    preview.Close();
                }
            }
        }

        [Fact]
        public void PrintToPdfWritesTheSheetThroughTheWorkbookBetweenTheTwoMessages()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".pdf");
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                spread.ActiveSheet.SetValue(0, 0, 42.0);
                var messages = new List<bool>();
                spread.PrintMessageBox += (s, e) => messages.Add(e.BeginPrinting);
                spread.ActiveSheet.PrintInfo.PrintToPdf = true;
                spread.ActiveSheet.PrintInfo.PdfFileName = file;
                try
                {
                    spread.PrintSheet(0);
                    Assert.Equal(new[] { true, false }, messages);
                    Assert.Equal("%PDF", System.Text.Encoding.ASCII.GetString(File.ReadAllBytes(file), 0, 4));
                }
                finally
                {
                    File.Delete(file);
                }
            }
        }

        [Fact]
        public void AFailedPrintIsRaisedAsErrorAndThrownUnlessCancelled()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                var messages = new List<bool>();
                spread.PrintMessageBox += (s, e) => messages.Add(e.BeginPrinting);
                spread.ActiveSheet.PrintInfo.PrintToPdf = true;
                spread.ActiveSheet.PrintInfo.PdfFileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "none.pdf");
                Assert.ThrowsAny<IOException>(() => spread.PrintSheet(0));
                // the closing message comes all the same
                Assert.Equal(new[] { true, false }, messages);

                Exception reported = null;
                spread.Error += (s, e) => { reported = e.Exception; e.Cancel = true; };
                spread.PrintSheet(0);
                Assert.IsAssignableFrom<IOException>(reported);
            }
        }
    }
}
