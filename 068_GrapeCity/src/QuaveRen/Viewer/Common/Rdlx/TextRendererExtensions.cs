/*
 * Renders a report item through a text renderer into a StringWriter and returns the written text,
 * passing null as the renderer's third argument.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using System.IO;

namespace GrapeCity.QuaveRen.Viewer.Common.Rdlx
{
    internal static class TextRendererExtensions
    {
        public static string RenderToString(this ITextRenderer renderer, IReportItem item)
        {
            var writer = new StringWriter();
            renderer.Render(writer, item, null);
            return writer.ToString();
        }
    }
}
