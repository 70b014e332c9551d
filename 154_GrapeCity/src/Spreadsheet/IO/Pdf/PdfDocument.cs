using System.Drawing;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf;
using GrapeCity.Spreadsheet.Printing;

namespace GrapeCity.Spreadsheet.IO.Pdf
{
    /// <summary>
    /// The printed document of a PDF export: one PDF document that every sheet's pages go into,
    /// saved to the context's output stream when printing ends. Its unit is the PDF point (72 dpi),
    /// the unit of the page graphics the context draws with.
    /// </summary>
    internal sealed class PdfDocument : GrapeCity.Spreadsheet.Printing.Document
    {
        internal PdfDocument(PdfAConformanceLevel conformanceLevel)
        {
            // The two conformance enums name the same levels in the same order.
            EldeRaDocument = new EldeRaDocument { ConformanceLevel = (GrapeCity.Documents.Pdf.PdfAConformanceLevel)conformanceLevel };
        }

        internal EldeRaDocument EldeRaDocument { get; }

        public override double Resolution => 72d;

        private protected override DocumentParagraph NewParagraphCore(ISheet sheet)
        {
            return new PdfDocumentParagraph(this, (Worksheet)sheet);
        }

        internal override void StartPrint(PrintingContext context)
        {
        }

        /// <summary>
        /// Writes the document to the output stream, with the workbook's title, subject, author
        /// and keywords when the export asks for the document properties.
        /// </summary>
        internal override void EndPrint(PrintingContext context)
        {
            var pdfContext = (PdfPrintingContext)context;
            if (pdfContext.IncludeDocProperties)
            {
                var properties = pdfContext._workbook.BuiltinDocumentProperties;
                var info = EldeRaDocument.DocumentInfo;
                info.Title = properties.Title;
                info.Subject = properties.Subject;
                info.Author = properties.Creator;
                info.Keywords = properties.GetKeywords();
            }
            EldeRaDocument.Save(pdfContext.OutputStream);
        }
    }

    /// <summary>
    /// A sheet's part of the PDF document: its pages take the sheet's paper size and orientation.
    /// </summary>
    internal sealed class PdfDocumentParagraph : DocumentParagraph
    {
        private readonly SizeF _paperSize;

        internal PdfDocumentParagraph(PdfDocument document, Worksheet worksheet)
            : base(document, worksheet)
        {
            EldeRaDocument = document.EldeRaDocument;
            PaperKind = PdfPrintingContext.ConvertToPdf(worksheet.PageSetup.PaperSize);
            Landscape = PdfPrintingContext.GetLandscape(worksheet);
            var kind = PaperKind;
            bool landscape = Landscape;
            var size = SizeF.Empty;
            GrapeCity.Documents.Pdf.Page.ApplyPaperKind(PaperKind, ref kind, ref landscape, ref size);
            _paperSize = size;
            PageBounds = new GrapeCity.Drawing.Rectangle(0, 0, size.Width, size.Height);
        }

        internal EldeRaDocument EldeRaDocument { get; }

        protected internal override DocumentPage NewPageCore(int page)
        {
            var pdfPage = GrapeCity.Documents.Pdf.Page.CreateWithSizeAndKind(_paperSize, PaperKind, Landscape);
            EldeRaDocument.Pages.Add(pdfPage);
            return new PdfDocumentPage(this, Worksheet, page, pdfPage);
        }
    }

    /// <summary>
    /// One printed page, drawn on its PDF page's graphics.
    /// </summary>
    internal sealed class PdfDocumentPage : DocumentPage
    {
        internal PdfDocumentPage(PdfDocumentParagraph paragraph, Worksheet worksheet, int page, GrapeCity.Documents.Pdf.Page eldeRaPage)
            : base(paragraph, worksheet, page)
        {
            EldeRaPage = eldeRaPage;
        }

        internal GrapeCity.Documents.Pdf.Page EldeRaPage { get; }
    }
}
