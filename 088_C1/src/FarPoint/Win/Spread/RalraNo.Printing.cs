using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.IO;
using GrapeCity.Spreadsheet.IO.Pdf;

namespace FarPoint.Win.Spread
{
    /// <summary>Printing: the sheets' cells paged by SheetPrintDocument, to the printer, a preview or a PDF file.</summary>
    public partial class RalraNo
    {
        private PrintPreviewDialog printPreview;

        /// <summary>Raised before a print job of PrintSheet (BeginPrinting true) and after it (false).</summary>
        public event PrintMessageBoxEventHandler PrintMessageBox;

        /// <summary>The preview dialog of the last preview print, or null before the first one.</summary>
        public PrintPreviewDialog GetPrintPreview()
        {
            return printPreview;
        }

        public void PrintSheet(int sheetIndex)
        {
            PrintSheet(sheetIndex, false);
        }

        public void PrintSheet(int sheetIndex, bool flag)
        {
            PrintSheet(sheetIndex, flag, PrintArea.WorkbookPrintArea);
        }

        /// <summary>
        /// Prints the sheet at the index, or for -1 the workbook's selected sheets, as the active sheet's PrintInfo
        /// says: to its PdfFileName (through the control's workbook's PDF writer) when PrintToPdf, in the preview
        /// dialog (shown modeless) when Preview, else to the default printer. A failure is raised as Error and
        /// thrown again unless a handler cancels it. The bool (false for the ribbon's print, true for its preview
        /// of several sheets) has no meaning the callers show: not read.
        /// </summary>
        public void PrintSheet(int sheetIndex, bool flag, PrintArea printArea)
        {
            var sheets = new List<SheetView>();
            if (sheetIndex >= 0)
                sheets.Add(Sheets[sheetIndex]);
            else
                foreach (ISheet selected in AsWorkbook().SelectedSheets)
                    sheets.AddRange(Sheets.Where(sheet => sheet.AsWorksheet() == selected));
            PrintInfo info = (sheetIndex >= 0 ? Sheets[sheetIndex] : ActiveSheet).PrintInfo;
            PrintMessageBox?.Invoke(this, new PrintMessageBoxEventArgs(true));
            try
            {
                if (info.PrintToPdf)
                    PrintToPdf(sheets, info.PdfFileName);
                else if (info.Preview)
                {
                    if (printPreview == null || printPreview.IsDisposed)
                        printPreview = new PrintPreviewDialog();
                    printPreview.Document = new SheetPrintDocument(sheets);
                    if (!printPreview.Visible)
                        printPreview.Show(FindForm());
                }
                else
                    new SheetPrintDocument(sheets).Print();
            }
            catch (Exception e)
            {
                var args = new ErrorEventArgs(e, e.Message);
                Error?.Invoke(this, args);
                if (!args.Cancel)
                    throw;
            }
            finally
            {
                PrintMessageBox?.Invoke(this, new PrintMessageBoxEventArgs(false));
            }
        }

        /// <summary>The sheets' worksheets (their values and formulas: the bridge) written by 154's PDF writer.</summary>
        private void PrintToPdf(List<SheetView> sheets, string fileName)
        {
            IWorkbook book = AsWorkbook();
            var worksheets = new GrapeCity.Spreadsheet.Worksheet[sheets.Count];
            for (int i = 0; i < sheets.Count; i++)
                worksheets[i] = (GrapeCity.Spreadsheet.Worksheet)sheets[i].AsWorksheet();
            var context = new PdfExportContext { ExportedSheets = new Worksheets(worksheets) };
            if (!book.SaveAs(fileName, FileFormat.PDF, null, context))
                throw new System.IO.IOException(fileName);
        }
    }
}
