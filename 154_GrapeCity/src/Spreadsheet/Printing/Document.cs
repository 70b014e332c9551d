using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.Printing
{
    /// <summary>
    /// Represents a document to be printed.
    /// </summary>
    public abstract class Document
    {
        private DynamicArray<DocumentParagraph> _paragraphs;

        private protected abstract DocumentParagraph NewParagraphCore(ISheet sheet);
        /// <summary>
        /// Resolution of document used for calculating
        /// page bounds and paper size, in dpi (dots/inch).
        /// </summary>
        public abstract double Resolution { get; }

        internal Document()
        {
            _paragraphs = new DynamicArray<DocumentParagraph>(0);
        }

        internal DocumentParagraph NewParagraph(ISheet sheet)
        {
            // The paragraph supplies the worksheet and page bounds; the margins and title ranges
            // set below are all read from that worksheet's page setup.
            DocumentParagraph paragraph = NewParagraphCore(sheet);
            var worksheet = paragraph.Worksheet;
            var pageSetup = worksheet.PageSetup;
            double resolution = this.Resolution;

            // Calculate margins
            double left = pageSetup.LeftMargin * resolution;
            double top = pageSetup.TopMargin * resolution;
            double right = pageSetup.RightMargin * resolution;
            double bottom = pageSetup.BottomMargin * resolution;
            var pageBounds = paragraph.PageBounds;

            // Compute document bounds
            GrapeCity.Drawing.Rectangle documentBounds = new
                GrapeCity.Drawing.Rectangle(
                pageBounds.X + left,
                pageBounds.Y + top,
                pageBounds.Right - right,
                pageBounds.Bottom - bottom);
            paragraph.MarginBounds = documentBounds;
            // Layout is calculated right after MarginBounds is assigned and before the header,
            // footer and title ranges are set.
            paragraph.CalculateDocumentLayout();

            // Compute header and footer bounds
            bool alignMarginsHeaderFooter = pageSetup.AlignMarginsHeaderFooter;
            // Header bounds keep the full page bottom and only move the top edge down by the
            // header margin; when AlignMarginsHeaderFooter is set, the left and right edges follow
            // the margin bounds instead of the page edges.
            double header = pageSetup.HeaderMargin * resolution;
            paragraph.HeaderBounds = new GrapeCity.Drawing.Rectangle(
                alignMarginsHeaderFooter
                    ? documentBounds.X : pageBounds.X,
                pageBounds.Y + header,
                alignMarginsHeaderFooter
                    ? documentBounds.Right : pageBounds.Right,
                pageBounds.Bottom);

            double footer = pageSetup.FooterMargin * resolution;
            // Footer bounds mirror the header: the top stays at the page top and only the bottom
            // edge moves up by the footer margin.
            paragraph.FooterBounds = new GrapeCity.Drawing.Rectangle(
                alignMarginsHeaderFooter
                    ? documentBounds.X : pageBounds.X,
                pageBounds.Y,
                alignMarginsHeaderFooter
                    ? documentBounds.Right : pageBounds.Right,
                pageBounds.Bottom - footer);

            // Set title rows/columns
            Reference repeatRows = pageSetup.PrintTitleRows;
            // An empty title range leaves RepeatRows at whatever the new paragraph already holds.
            if (!repeatRows.IsEmpty())
            {
                paragraph.RepeatRows = repeatRows;
            }
            Reference repeatColumns = pageSetup.PrintTitleColumns;
            if (!repeatColumns.IsEmpty())
            {
                paragraph.RepeatColumns = repeatColumns;
            }
            // The paragraph is kept in creation order, so this[index] and Count see it once this
            // returns.
            _paragraphs.Add(paragraph);
            return paragraph;
        }

        internal abstract void StartPrint(PrintingContext context);
        internal abstract void EndPrint(PrintingContext context);

        /// <summary>
        /// Specifies the total number of pages to print.
        /// </summary>
        /// <value>
        /// The total number of pages to print.
        /// </value>
        public int TotalPages { get; set; }

        /// <summary>
        /// Gets the number of paragraphs in document.
        /// </summary>
        public int Count
        {
            get
            {
                return _paragraphs._size;
            }
        }

        /// <summary>
        /// Gets paragraph at specific index in document.
        /// </summary>
        /// <param name="index">the index of paragraph.</param>
        /// <returns>
        /// A <see cref="DocumentParagraph" /> contained in document.
        /// </returns>
        public DocumentParagraph this[int index]
        {
            get
            {
                // Reads the backing array directly, so only indexes below Count hold paragraphs
                // added here.
                return _paragraphs._innerArray[index];
            }
        }

    }
}
