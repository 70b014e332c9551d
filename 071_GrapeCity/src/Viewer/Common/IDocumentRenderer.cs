/*
 * Renderers produce one PageView per page index. Factories build them from a context and a
 * document, and one overload also takes a device kind.
 */
namespace GrapeCity.Viewer.Common
{
	public interface IDocumentRenderer
	{
		PageView RenderPage(int index);
	}

	public interface IDocumentRendererFactory
	{
		IDocumentRenderer Create(IApplicationContext context, GrapeCity.Viewer.Common.Model.DocumentModel document);
        IDocumentRenderer Create(IApplicationContext context, GrapeCity.Viewer.Common.Model.DocumentModel document, DeviceKind device);
	}
}
