/*
 * Adds a RenderContext extension that builds a tablix layout by handing the context and tablix to
 * a new TablixLayoutBuilder.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;

namespace GrapeCity.QuaveRen.Core.Rendering.Interactivity
{
    internal static class TablixExtensions2
    {
        public static DeferredResult<DeferredResult<LayoutCell>> TablixLayout(this RenderContext context, ITablix tablix)
        {
            // Each call makes its own builder, so no builder state carries over between layouts.
            var layout = new TablixLayoutBuilder(context, tablix);
            return layout.BuildLayout();
        }
    }
}
