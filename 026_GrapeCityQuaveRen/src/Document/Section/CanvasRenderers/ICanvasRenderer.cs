/*
 * A factory returns an ICanvasRenderer for a given CanvasType, and that renderer draws one
 * CanvasItem into a RenderContext.
 */
using GrapeCity.QuaveRen.Document.Section.Canvas;

namespace GrapeCity.QuaveRen.Document.Section.CanvasRenderers
{
    internal interface ICanvasRenderer
    {
        void Render(RenderContext context, CanvasItem canvasItem);
    }

    internal interface ICanvasRendererFactory
    {
        ICanvasRenderer GetRenderer(CanvasType canvasType);
    }
}
