/*
 * Renders one report item through a text renderer into an in-memory writer and returns the
 * produced text, passing null as the third argument.
 */
namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
    internal static class TextRendererExtensions
    {
        public static string RenderToString(this GrapeCity.QuaveRen.Extensibility.Rendering.ITextRenderer renderer, GrapeCity.QuaveRen.Extensibility.Rendering.Components.IReportItem item)
        {
            var sb = new System.IO.StringWriter();
            renderer.Render(sb, item, null);
            return sb.ToString();
        }
    }
}
