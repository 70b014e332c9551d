/*
 * Defines the single rendering contract: draw one layout area onto a page using a shared render
 * context.
 */
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Export.Rdf.Tools;
using GrapeCity.QuaveRen.Extensibility.Layout;

namespace GrapeCity.QuaveRen.Export.Rdf.Renderer
{
    internal interface IRdfRenderer
    {
        void Render(RdfRenderContext context, ILayoutArea area, Page page);
    }
}
