using System.IO;

namespace GrapeCity.QuaveRen.Document.Filters
{
    /// <summary>
    /// Represents the AR-specific document filter.
    /// </summary>
    public interface ISectionDocumentFilter
    {
        /// <summary>
        /// Applies filter to the persisted input stream.
        /// </summary>
        /// <param name="inputStream">The stream that contains the AR document to filter.</param>
        /// <param name="outputStream">The AR stream that has been filtered.</param>
        void FilterStream(Stream inputStream, Stream outputStream);

        /// <summary>
        /// Checks whether a document contains data to filter.
        /// </summary>
        /// <param name="document">The document to check.</param>
        /// <returns>true if the document can be filtered with this filter; otherwise, false.</returns>
        bool CheckDocument(SectionDocument document);

        /// <summary>
        /// Applies filter to the input document.
        /// </summary>
        /// <param name="document">The document to filter.</param>
        void FilterDocument(SectionDocument document);
    }
}
