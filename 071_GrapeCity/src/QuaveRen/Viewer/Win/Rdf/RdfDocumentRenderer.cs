/*
 * Supplies renderer entry points for the Rdf section model, and none of them renders.
 * CreateAnnoRenderer returns null. Both Create overloads of the nested Factory return
 * NullRenderer.Instance, whatever context, document or device they receive.
 */
using GrapeCity.QuaveRen.Viewer.Win.Model;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using RdfDocumentModel = GrapeCity.QuaveRen.Document.Section.ReportSection;
namespace GrapeCity.QuaveRen.Viewer.Win.Rdf
{
    internal sealed class RdfDocumentRenderer
    {
        /// <summary>
        /// Callers get null back here, so any use of the result has to test for null first.
        /// </summary>
        public static IDocumentRenderer CreateAnnoRenderer(RdfDocumentModel rdfDocumentModel)
        {
            return null;
        }

        public sealed class Factory : IDocumentRendererFactory
        {
            public IDocumentRenderer Create(IApplicationContext context, DocumentModel document)
            {
                return NullRenderer.Instance;
            }

            public IDocumentRenderer Create(IApplicationContext context, DocumentModel document, DeviceKind device)
            {
                return NullRenderer.Instance;
            }
        }
    }
}
