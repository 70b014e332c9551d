/*
 * Draws a chart report item onto an RDF page. It fills the background the same way the barcode
 * renderer does, then asks the context's renderers factory for the item's image renderer and
 * requests a PNG. That stream is decoded and drawn stretched to the item's bounds, and the border
 * is drawn last.
 */
using System.Drawing;
using System.IO;
using Document_Image = GrapeCity.QuaveRen.Document.Drawing.Image;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Export.Rdf.Tools;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Rendering.Components;

namespace GrapeCity.QuaveRen.Export.Rdf.Renderer
{
    internal class ChartRenderer : ReportItemRenderer
    {
        public override ControlType GetControlType()
        {
            return ControlType.Chart;
        }

        public override void RenderContents(Tools.RdfRenderContext context, ILayoutArea area, Document.Section.Page page, System.Drawing.RectangleF bounds)
        {
            var ri = area.ReportItem;
            var styles = area.GetStyle();
            var backColor = Utils.GetColor(styles.BackgroundColor);
            if (context.BackColor != backColor)
            {
                context.BackColor = backColor;
                page.BackColor = backColor;
            }
            // The fill uses the page back colour set just above and is skipped for transparent,
            // empty or zero-height cases.
            if (backColor != Color.Transparent && backColor != Color.Empty && bounds.Height != 0L)
            {
                page.FillRect(bounds);
            }

            Stream imgStream = null;
            var info = context.RenderersFactory.GetRenderer<IImageRenderer>(ri).Render(area, "image/png", System.Drawing.SizeF.Empty);
            if (info.Stream != null)
            {
                imgStream = info.Stream;
            }
            // The using statement accepts a null stream; when no image is returned nothing is
            // drawn, but the border is still rendered.
            using (imgStream)
            {
                if (imgStream != null)
                {
                    var image = Document_Image.FromStream(imgStream);
                    page.DrawImage(image, bounds);
                }
            }

            RenderBorder(context, area, page, bounds);
        }
    }
}
