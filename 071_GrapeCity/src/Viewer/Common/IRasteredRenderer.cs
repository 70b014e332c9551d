/*
 * Adds a RenderPage overload that takes a screen DPI scaling factor.
 */
namespace GrapeCity.Viewer.Common
{
	public interface IRasteredRenderer : IDocumentRenderer
	{
        PageView RenderPage(int index, double screenDpiFactor);
	}
}
