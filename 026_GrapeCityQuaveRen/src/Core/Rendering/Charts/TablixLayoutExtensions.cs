/*
 * Lays out a tablix for a render context by creating a new builder for each call and returning the
 * nested page-remainder result of its BuildLayout call.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal static class TablixLayoutExtensions
    {
        public static PageRemainder<PageRemainder<LayoutItem>> TablixLayout(this RenderContext3 context, ITablix tablix)
        {
            var builder = new TablixLayoutBuilder(context, tablix);
            return builder.BuildLayout();
        }
    }
}
