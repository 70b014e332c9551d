namespace GrapeCity.Viewer.Common.Model
{
    /// <summary>
    /// An abstraction for classes reading a document from the viewer instance.
    /// </summary>
    public interface IDocumentConsumer : IErrorHandler
    {
        /// <summary>
        /// Document the consumer reads from the viewer.
        /// </summary>
        DocumentModel Document { get; set; }
        /// <summary>
        /// Whether to show a wait message while the document is busy.
        /// </summary>
        bool ShowWaitMessage { get; set; }
    }

}
