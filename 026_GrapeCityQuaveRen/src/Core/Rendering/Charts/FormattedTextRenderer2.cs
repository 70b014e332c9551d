/*
 * Draws a laid-out formatted text area. It draws the frame first, then the item's containing
 * block, clipped to the area and shifted to the slice the range covers, and finally fills the
 * item's clickable regions.
 */
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.FormattedText;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal sealed class FormattedTextRenderer2 : IGraphicsRenderer
    {
        private FormattedTextRenderer2()
        {
        }

        /// <summary>
        /// The private constructor makes this the only instance.
        /// </summary>
        public static readonly FormattedTextRenderer2 Instance = new FormattedTextRenderer2();

        #region IGraphicsRenderer members
        void IGraphicsRenderer.Render(GraphicsRenderContext context, ILayoutArea area)
        {
            var baseRange = area.ContentRange as FormattedTextRange;
            if (baseRange == null)
                return;
            // Borders are skipped when the area sits inside a CellListArea.
            var path = FrameRenderer.RenderFrame(context.Canvas, area, context.DoBackground, !(area.Parent is CellListArea) && context.DoBorders);
            RenderHtmlContent(context, baseRange, new RectangleF(area.Left, area.Top, area.Width, area.Height));
            // Regions are filled only when the list exists and is still empty, so an already
            // filled list is left alone.
            if (area.InteractivityAreas != null && area.InteractivityAreas.Count == 0)
            {
                var containingBlock = baseRange.ReportItem.ContainingBlock;
                if (containingBlock == null)
                    return;

                containingBlock.FillInteractivityMap(baseRange.ReportItem, area);
            }
        }

        private static void RenderHtmlContent(GraphicsRenderContext context, FormattedTextRange ftContentRange, RectangleF bounds)
        {
            // The push and pop around this block keep the clip and transform changes from reaching
            // later drawing.
            context.Canvas.PushState();
            if (ftContentRange != null)
            {
                context.Canvas.IntersectClip(bounds);
                context.Canvas.Transform = MatrixEx.Translate(context.Canvas.Transform, ftContentRange.Offset.X + bounds.Left, ftContentRange.Offset.Y + bounds.Top, MatrixOrderEx.Prepend);
                if (ftContentRange.HorizontalStart > 0)
                    context.Canvas.Transform = MatrixEx.Translate(context.Canvas.Transform, -ftContentRange.HorizontalStart, 0, MatrixOrderEx.Prepend);
                ftContentRange.ReportItem.ContainingBlock?.Draw(context, ftContentRange);
            }
            context.Canvas.PopState();
        }

        #endregion
    }
}
