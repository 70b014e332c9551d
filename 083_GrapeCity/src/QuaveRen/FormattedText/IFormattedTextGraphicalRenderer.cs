/*
 * Extends IGraphicsRenderer with one Render call that draws a report item's content range into
 * given bounds through a graphics render context.
 */
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Drawing;
using GrapeCity.QuaveRen.Extensibility.Drawing;

namespace GrapeCity.QuaveRen.FormattedText
{
    internal interface IFormattedTextGraphicalRenderer : IGraphicsRenderer
    {
        void Render(IGraphicsRenderContext context, IReportItem reportItem, IContentRange contentRange, RectangleFEx bounds);
    }
}
