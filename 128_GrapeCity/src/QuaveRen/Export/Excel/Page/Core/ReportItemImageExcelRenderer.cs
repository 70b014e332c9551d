/*
 * Writes an image report item into an ImageRenderingArea. The item's background color is applied
 * to the area's cell range, then the item's image renderer produces PNG bytes that are stored in
 * the area. Any other area type, or a null item, leaves the area untouched.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Export.Excel.Page.Core.RenderingAreas;
using GrapeCity.QuaveRen.Export.Excel.Page.ExcelGenerator;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Tools;
using System.Diagnostics;

namespace GrapeCity.QuaveRen.Export.Excel.Page.Core
{
    internal class ReportItemImageExcelRenderer : ReportItemExcelRenderer
    {
        public override void Render(ExcelRenderingContext context, ComponentRenderingArea componentRenderingArea, IReportItem reportItem)
        {
            if (!(componentRenderingArea is ImageRenderingArea rendering))
            {
                return;
            }

            if (reportItem == null)
            {
                return;
            }

            var range = rendering.Range;
            // This runs before the renderer lookup, so the range keeps the color even when no
            // image renderer exists or no stream comes back.
            SetBackgroundColor(reportItem, range);

            var imageRenderer = context.RenderersFactory.GetRenderer<IImageRenderer>(reportItem);
            if (imageRenderer == null)
            {
                return;
            }

            // A using block accepts a null resource, so a null Stream reaches the check below and
            // the method simply returns.
            using (var imageStream = imageRenderer.Render(new LayoutArea(reportItem), "image/png", SizeF.Empty).Stream)
            {
                if (imageStream == null)
                {
                    return;
                }

                var data = new byte[imageStream.Length];
                imageStream.Read(data, 0, data.Length);
                rendering.SetImage(data);
            }
        }

        private static void SetBackgroundColor(IReportItem reportItem, Range range)
        {
            var style = reportItem.Style;
            var color = style?.BackgroundColor;
            if (string.IsNullOrEmpty(color))
            {
                return;
            }

            // If ToColor cannot convert the color string, only a warning is logged; the image is
            // still rendered.
            try
            {
                var convertedColor = color.ToColor();
                range.SetBackgroundColor(convertedColor);
            }
            catch (Exception)
            {
                Trace.TraceWarning("Cannot parse color {0}.", color);
            }
        }
    }
}
