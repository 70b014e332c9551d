using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    /// <summary>
    /// Print jobs on the CUPS PDF printer (README: the printer stand-in): each printed job lands as a PDF in ~/PDF,
    /// found by a mark in its text (Mono gives CUPS no job title) and read back with pdfinfo and pdftotext.
    /// </summary>
    public class PrintJobTests
    {
        /// <summary>Runs the job; where it fails for want of a printer, the test says so.</summary>
        internal static void Print(System.Action job)
        {
            try
            {
                job();
            }
            catch (InvalidPrinterException e)
            {
                Assert.Fail("No printer to print on (the CUPS PDF printer is set up by .ci/run): " + e.Message);
            }
        }

        internal static string Tool(string tool, string arguments)
        {
            var info = new ProcessStartInfo(tool, arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (Process process = Process.Start(info))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        /// <summary>The PDF printed since the time whose text holds the mark, waited for up to 30 s (written after the job ends).</summary>
        internal static string PrintedPdf(string mark, DateTime since)
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
            for (int i = 0; i < 60; i++, Thread.Sleep(500))
                if (Directory.Exists(folder))
                    foreach (string file in Directory.GetFiles(folder, "*.pdf"))
                        if (File.GetLastWriteTimeUtc(file) >= since && Tool("pdftotext", "\"" + file + "\" -").Contains(mark))
                            return file;
            Assert.Fail("No PDF holding " + mark + " came in " + folder + " within 30 s: is the CUPS PDF printer set up (.ci/run)?");
            return null;
        }

        internal static string PageText(string file, int page) => Tool("pdftotext", "-f " + page + " -l " + page + " \"" + file + "\" -");

        internal static int PageCount(string file)
        {
            string pages = Array.Find(Tool("pdfinfo", "\"" + file + "\"").Split('\n'), line => line.StartsWith("Pages:"));
            return pages == null ? 0 : int.Parse(pages.Substring(6).Trim());
        }

        /// <summary>110 rows of 20 pixels: an A4 page (11.69 in at 96 pixels an inch) holds 56 of them, a Letter page 52.</summary>
        private static RalraNo Grid(string mark)
        {
            var spread = new RalraNo(LegacyBehaviors.None);
            SheetView sheet = spread.ActiveSheet;
            sheet.RowCount = 110;
            for (int r = 0; r < 110; r++)
                sheet.SetValue(r, 0, "r" + r);
            sheet.SetValue(0, 1, mark);
            return spread;
        }

        [Fact]
        public void PrintSheetPrintsTheCellsOnThePrintersPages()
        {
            string mark = "P" + new Random().Next(100000, 999999);
            DateTime since = DateTime.UtcNow.AddSeconds(-1);
            using (RalraNo spread = Grid(mark))
                Print(() => spread.PrintSheet(0));
            string file = PrintedPdf(mark, since);
            Assert.Equal(2, PageCount(file));
            string first = PageText(file, 1), second = PageText(file, 2);
            Assert.Contains("r0", first);
            Assert.Contains("r55", first);
            Assert.DoesNotContain("r56", first);
            Assert.Contains("r56", second);
            Assert.Contains("r109", second);
        }

        [Fact]
        public void EveryPrintedPageIsDrawnAtTheFirstPagesPlaceAndSize()
        {
            string mark = "P" + new Random().Next(100000, 999999);
            DateTime since = DateTime.UtcNow.AddSeconds(-1);
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                SheetView sheet = spread.ActiveSheet;
                sheet.RowCount = 100;
                sheet.ColumnCount = 10;
                for (int r = 0; r < 100; r++)
                    for (int c = 0; c < 10; c++)
                        sheet.SetValue(r, c, r + c == 0 ? mark : "c" + r + "_" + c);
                sheet.PrintInfo.Margin = new PrintMargin(50, 50, 50, 50, 0, 0);
                Print(() => spread.PrintSheet(0));
            }
            string file = PrintedPdf(mark, since);
            // the first word of each page (its first cell): xMin, yMin, xMax, yMax in points
            string[] pages = Tool("pdftotext", "-bbox \"" + file + "\" -").Split(new[] { "<page " }, StringSplitOptions.None);
            Assert.Equal(2, PageCount(file));
            double[] First(int page)
            {
                Match word = Regex.Match(pages[page], "<word xMin=\"(.*?)\" yMin=\"(.*?)\" xMax=\".*?\" yMax=\"(.*?)\"");
                return new[] { 1, 2, 3 }.Select(i => double.Parse(word.Groups[i].Value, CultureInfo.InvariantCulture)).ToArray();
            }
            double[] one = First(1);
            for (int page = 2; page < pages.Length; page++)
            {
                double[] cell = First(page);
                Assert.True(Math.Abs(cell[0] - one[0]) < 0.5 && Math.Abs(cell[1] - one[1]) < 0.5 && Math.Abs(cell[2] - cell[1] - (one[2] - one[1])) < 0.5,
                    "page " + page + "'s first cell at (" + cell[0] + ", " + cell[1] + "), " + (cell[2] - cell[1]) + " pt high; page 1's at (" + one[0] + ", " + one[1] + "), " + (one[2] - one[1]));
            }
        }

        /// <summary>The lines of text in a page image: the runs of pixel rows holding a dark pixel (the grid lines are light).</summary>
        private static int TextLines(Bitmap image)
        {
            int lines = 0;
            for (int y = 0, dark = 0, was = 0; y < image.Height; y++, was = dark, dark = 0)
            {
                for (int x = 0; x < image.Width && dark == 0; x++)
                    if (image.GetPixel(x, y).GetBrightness() < 0.4f)
                        dark = 1;
                if (dark == 1 && was == 0)
                    lines++;
            }
            return lines;
        }

        [Fact]
        public void ThePreviewDialogOpensOnThePrintersPages()
        {
            using (RalraNo spread = Grid("preview"))
            using (var form = new Form())
            {
                form.Controls.Add(spread);
                form.Show();
                spread.ActiveSheet.PrintInfo.Preview = true;
                // without a printer Mono's preview says so in a modal message box as it pages: not waited for here
                Assert.True(PrinterSettings.InstalledPrinters.Count > 0, "No printer to preview on (the CUPS PDF printer is set up by .ci/run)");
                spread.PrintSheet(0);
                using (PrintPreviewDialog preview = spread.GetPrintPreview())
                {
                    Assert.True(preview.Visible);
                    var document = (SheetPrintDocument)preview.Document;
                    for (int i = 0; i < 100 && document.PageCount == 0; i++, Thread.Sleep(100))
                        Application.DoEvents();
                    // paged on the printer's A4 paper as the printed job is (Letter would give three pages)
                    Assert.Equal(2, document.PageCount);
                    // each page image (paged again as the dialog pages it) holds its rows' text in column A: 110 lines in all
                    var images = new PreviewPrintController();
                    document.PrintController = images;
                    document.Print();
                    int lines = 0;
                    foreach (PreviewPageInfo page in images.GetPreviewPageInfo())
                        lines += TextLines((Bitmap)page.Image);
                    Assert.Equal(110, lines);
                    preview.Close();
                }
            }
        }
    }
}
