#if Spread
using GrapeCity.Document.Excel.Drawing;
using GrapeCity.Document.Excel;
#endif

namespace GrapeCity.Spreadsheet.Printing
{
    /// <summary>
    /// Base class for <see cref="ExcelDocumentPage"/>.
    /// Represents an element to print contained in the <see cref="DocumentParagraph"/>.
    /// </summary>
    public abstract class DocumentPage
    {
        private DocumentParagraph _paragraph;
        private int _page;
        private Reference _printRange;
        private Worksheet _worksheet;

        internal DocumentPage(DocumentParagraph paragraph, Worksheet worksheet, int page)
        {
            Paragraph = paragraph;
            Page = page;
            Worksheet = worksheet;
        }

        /// <summary>
        /// Gets the paragraph to which this element is attached.
        /// </summary>
        /// <value>
        /// The <see cref="DocumentParagraph"/> to which this element is attached.
        /// </value>
        public DocumentParagraph Paragraph
        {
            get { return _paragraph; }
            private set { _paragraph = value; }
        }

        /// <summary>
        /// Gets the corresponding page number.
        /// </summary>
        /// <value>
        /// The corresponding page number.
        /// </value>
        public int Page
        {
            get { return _page; }
            private set { _page = value; }
        }

        /// <summary>
        /// Gets the print range of this element.
        /// </summary>
        /// <value>
        /// The <see cref="Reference" /> that represents <see cref="Spreadsheet.Printing.PrintRange"/>.
        /// </value>
        public Reference PrintRange
        {
            get { return _printRange; }
            internal set { _printRange = value; }
        }

        public Worksheet Worksheet
        {
            get { return _worksheet; }
            private set { _worksheet = value; }
        }
    }
}
