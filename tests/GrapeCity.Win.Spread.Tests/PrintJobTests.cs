using System;
using System.Diagnostics;
using System.Drawing.Printing;
using System.IO;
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
                    preview.Close();
                }
            }
        }
    }
}
