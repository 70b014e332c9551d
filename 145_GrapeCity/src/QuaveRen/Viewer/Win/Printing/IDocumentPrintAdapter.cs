using GrapeCity.QuaveRen.Extensibility.Printing;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.QuaveRen.Viewer.Win.Printing
{

    /// <summary>
    /// Lets printing reach a document's printer and options without depending on the concrete
    /// document type.
    /// </summary>
    internal interface IDocumentPrintAdapter
    {
        /// <summary>
        /// Gets the printer in the current document.
        /// </summary>
        Printer Printer { get; }

        /// <summary>
        /// Print options that go with the Printer above for this document.
        /// </summary>
        PrintOptions PrintOptions { get; }

        /// <summary>
        /// Gets the original document
        /// </summary>
        DocumentModel DocumentModel { get; }
    }

}
