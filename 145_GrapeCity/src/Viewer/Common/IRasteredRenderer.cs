/*
 * A document renderer with an extra page-render overload that takes a screen DPI factor.
 */
namespace GrapeCity.Viewer.Common
{
    public interface IRasteredRenderer : IDocumentRenderer
    {
        PageView RenderPage(int index, double screenDpiFactor);
    }
}
