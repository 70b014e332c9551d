/*
 * Draws laid-out report pages onto a canvas. RenderPages draws each content item of a page under
 * its own clip and transform. RenderPage then draws the header, body and footer, followed by an
 * optional evaluation message. A section reaches the shared graphical renderer only when it is a
 * layout section with a report.
 */
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.ImageRenderers.PageControl;
using static GrapeCity.QuaveRen.ImageRenderers.PageControl.PageController;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using System.Diagnostics;
using System.Drawing;

namespace GrapeCity.QuaveRen.ImageRenderers
{
    public static class Renderer
    {
        public static void RenderPage(GraphicsRenderContext context, ILayoutPage page)
        {
            RenderSection(page.Header, context);
            RenderSection(page.BodyArea, context);
            RenderSection(page.Footer, context);

            // The message is drawn after all sections, so it paints over their content.
            if (context.EvalMessage != null)
                RenderEval(page, context.Canvas, context.EvalMessage);
        }


        private static void RenderEval(ILayoutPage page, IDrawingCanvas canvas, EvalMessageInfo evalMessage)
		{
			var bodySection = page.BodyArea as ILayoutSection;
			IReport report = bodySection?.Report;
			// Nothing is drawn when the body has no report or the message text is empty.
			if (report == null || string.IsNullOrEmpty(evalMessage.Text))
				return;

			using (var evalBrush = canvas.CreateSolidBrush(Color.Red))
			{
				var evalFormat = GrapeCity.QuaveRen.Drawing.StringFormatEx.GetGenericTypographic;
				evalFormat.WrapMode = WrapMode.WordWrap;
				var evalFont = new FontInfo("Arial", 9);

				(canvas as IDrawingCanvasEx)?.PreRender(page.BodyArea);
				canvas.DrawString(evalMessage.Text, evalFont, evalBrush, page.CalculateEvaluationBounds(evalMessage.IncludePageMargins, evalMessage.Position), evalFormat);
				(canvas as IDrawingCanvasEx)?.PostRender(page.BodyArea);
			}
		}

		private static void RenderSection(ILayoutArea section, GraphicsRenderContext context)
        {
            if (section == null)
            {
                Trace.TraceWarning("Page section is undefined, skipping...");
                return;
            }

            var layout = section as ILayoutSection;
            // Non-layout sections and sections without a report are skipped silently; only a null
            // section logs a warning.
            if (layout == null) return;
            if (layout.Report == null) return;

            GraphicalRenderer.Instance.Render(context, section);
        }

        public static void RenderPages(GraphicsRenderContext context, SizeF pageSize, PageControl.PageController.Page page, WatermarkSettings watermark = null)
        {
            var location = PointF.Empty;
            var rectangle = new RectangleF(location, pageSize);
            foreach (var item in page.Content)
            {
                // Pushing the state before clipping and transforming, and popping it afterwards,
                // keeps one item's clip and transform from carrying over to the next item.
                context.Canvas.PushState();
                context.Canvas.IntersectClip(rectangle);
                context.Canvas.Transform = item.Transform(context.Canvas.Transform);
                RenderPage(context, item.Content);
                // The watermark is drawn after the page content, inside the same clip, so it lies
                // on top.
                if (watermark != null)
                    watermark.Draw(context.Canvas, rectangle);
                context.Canvas.PopState();
            }
        }
    }
}
