
/*
 * Narrows the current graphics clip to the item's rectangle, converted to device units, so later
 * drawing stays within it.
 */
namespace GrapeCity.QuaveRen.Document.Section.CanvasRenderers
{
    internal sealed class IntersectClipRenderer : CanvasRenderer<IntersectClip>
    {
        protected override void RenderImpl(RenderContext context, IntersectClip canvas)
        {
            var r = ToCanvas(context, canvas);
            context.Graphics.IntersectClip(r);
        }
    }
}
