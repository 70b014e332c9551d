using GrapeCity.Documents.Pdf;

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// Performs the Lexical analysis on PDF stream. See PDF 32000-1:2008 7.2 Lexical Conventions.
    /// </summary>
    internal class DocumentBoundParser : PdfObjectParser
    {
        PdfDocumentParser documentParser;
        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentBoundParser"/> class
        /// in the specified <paramref name="doc"/> using the specified <paramref name="stream"/>.
        /// </summary>
        public DocumentBoundParser(PdfDocumentParser doc, System.IO.Stream stream)
            : base(stream)
        {
            this.documentParser = doc;
        }

        #region Public Properties

        /// <summary>
        /// Gets a document in which the parser is owned.
        /// </summary>
        public override EldeRaDocument Document
        {
            get { return documentParser.Document; }
        }

        /// <summary>
        /// Gets a instance of <see cref="PdfDocumentParser"/> that owns the parser.
        /// </summary>
        public new PdfDocumentParser Position
        {
            get { return documentParser; }
        }
        #endregion Public Properties
    }
}
