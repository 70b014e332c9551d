/*
 * Draws a chart layout area. It fills the background with the same visibility checks as other
 * items, then gets an IImageRenderer for the item from the context's renderer factory. The chart
 * is rendered to EMF when running in full trust and to PNG otherwise, at the screen's horizontal
 * and vertical resolution. The returned stream is decoded into an Image, stretched over the
 * bounds, and disposed. The border is drawn last.
 */
using System.Drawing;
using System.IO;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Export.Rdf.Tools;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Tools;
using RectangleF = System.Drawing.RectangleF;

using Page = GrapeCity.QuaveRen.Document.Section.Page;

namespace GrapeCity.QuaveRen.Export.Rdf.Renderer
{
    internal class ChartRenderer : ReportItemRenderer
    {
        public override ControlType GetControlType()
        {
            return ControlType.Chart;
        }
        public override void RenderContents(RdfRenderContext context, ILayoutArea area, Page page, RectangleF bounds)
        {
            IReportItem reportItem = area.ReportItem;
            // set background color
            Color backColor = Tools.Utils.GetColor(LayoutAreaExtensionsPublic.GetStyle(area).BackgroundColor);
            // The cached context color and the page color are only changed when they differ from
            // the style's background.
            if (context.BackColor != backColor)
            {
                context.BackColor = backColor;
                page.BackColor = backColor;
            }
            if (backColor != Color.Transparent
               && backColor != System.Drawing.Color.Empty
               && bounds.Height != 0)
            {
                page.FillRect(bounds);
            }

            Stream managedStream = null;

            var renderer = context.RenderersFactory.GetRenderer<IImageRenderer>(reportItem);

            // The SizeF argument carries the horizontal and vertical DPI of SafeGraphics, not a
            // size in inches.
            ImageInfo image = renderer.Render(area,
                SafeGraphics.IsFullTrust ? "image/emf" : "image/png",
                new System.Drawing.SizeF(SafeGraphics.HorizontalResolution, SafeGraphics.VerticalResolution));

            if (image.Stream != null)
            {
                managedStream = image.Stream;
            }
            // A using block over a null stream is allowed in C#, so a render that returns no
            // stream draws nothing here but still disposes nothing safely.
            using (managedStream)
            {
                if (managedStream != null)
                {
                    var img = System.Drawing.Image.FromStream(managedStream);
                    page.DrawImage(img, bounds);
                }
            }

            RenderBorder(context, area, page, bounds);
        }
    }
}
