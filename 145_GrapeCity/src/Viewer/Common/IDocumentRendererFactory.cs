using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.Viewer.Common
{
    /// <summary>
    /// Factory for document renderer.
    /// </summary>
    public interface IDocumentRendererFactory
    {
        /// <summary>
        /// Create document renderer.
        /// </summary>
        /// <param name="context">Application context.</param>
        /// <param name="document">Document model.</param>
        /// <returns>Document renderer.</returns>
        IDocumentRenderer Create(IApplicationContext context, DocumentModel document);
    }
}
