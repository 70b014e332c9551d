/*
 * Declares the internal contract that draws one layout area of a section page into an RDF render
 * context.
 */
using GrapeCity.QuaveRen.Export.Rdf.Tools;
using GrapeCity.QuaveRen.Extensibility.Layout;

namespace GrapeCity.QuaveRen.Export.Rdf.Renderer
{
	internal interface IRdfRenderer
	{
		void Render(RdfRenderContext context, ILayoutArea area, GrapeCity.QuaveRen.Document.Section.Page page);
	}
}
