/*
 * Draws shape report items as rectangles, rounded rectangles or ellipses. RenderContents pushes
 * the back and fore colors to the page only when they differ from the values cached in the render
 * context. It then draws any background image, sets the pen from the default border style and
 * width, and draws the outline for the shape style. A border style of "double" switches to the
 * double-line drawing calls. Rectangle and RoundRect share the rounded-rectangle path with the
 * item's configured radii.
 */
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Export.Rdf.Tools;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;
using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Export.Rdf.Renderer
{
    internal sealed class ShapeRenderer : ReportItemRenderer
    {
        /// <summary>
        /// Passed as the final argument to both rounded-rectangle drawing calls.
        /// </summary>
        private const float Precision = 0.01f;

        #region IRdfRenderer
        public override ControlType GetControlType()
        {
            return ControlType.Shape;
        }

        public override void RenderContents(RdfRenderContext context, ILayoutArea area, Page page, RectangleF bounds)
        {
            // Items that are not IShape draw nothing, not even a background image.
            if (!(area.ReportItem is IShape shape))
                return;

            var style = area.GetStyle();

            var backColor = Utils.GetColor(style.BackgroundColor);
            // The context caches the color last set on the page, so the page setter runs only on a
            // change. The context and the page must therefore stay in step.
            if (context.BackColor != backColor)
            {
                context.BackColor = backColor;
                page.BackColor = backColor;
            }

            // The outline color comes from the default border color, which becomes the page fore
            // color.
            var foreColor = Utils.GetColor(style.DefaultBorderColor);
            if (context.ForeColor != foreColor)
            {
                context.ForeColor = foreColor;
                page.ForeColor = foreColor;
            }

            RenderBackgroundImage(area, page, bounds, context.RenderersFactory.GetRenderer<IImageRenderer>(area.ReportItem));

            // The pen is set before the switch so both drawing branches use the same style and
            // width.
            page.PenStyle = Utils.GetPenStyle(style.DefaultBorderStyle);
            page.PenWidth = Utils.GetPenWidth(style.DefaultBorderWidth);

            // Any other ShapeStyle value draws only the background image.
            switch (shape.ShapeStyle)
            {
                case ShapeStyle.Rectangle:
                case ShapeStyle.RoundRect:
                {
                    RenderRoundRectangle(page, bounds, style, shape.RoundingRadius);
                    break;
                }
                case ShapeStyle.Ellipse:
                {
                    // The ellipse is inflated by the full border width on each side. For example,
                    // a 2 x 1 in bound with a 0.1 in border becomes 2.2 x 1.2 in, with its left
                    // and top each moved out by 0.1 in.
                    var rectBounds = bounds;
                    var width = style.DefaultBorderWidth.ToInches();
                    var height = style.DefaultBorderWidth.ToInches();
                    rectBounds.Inflate(width, height);

                    // "double" is matched case-insensitively; any other style draws a single-line
                    // ellipse.
                    if (string.Equals("double", style.DefaultBorderStyle, StringComparison.InvariantCultureIgnoreCase))
                        page.DrawEllipseDoubleLine(rectBounds.Left, rectBounds.Top, rectBounds.Width, rectBounds.Height);
                    else
                        page.DrawEllipse(rectBounds.Left, rectBounds.Top, rectBounds.Width, rectBounds.Height);

                    break;
                }
            }
        }
        #endregion

        /// <summary>
        /// Each corner radius falls back to the default radius when that corner is undefined. The
        /// bounds are inflated by half the border width, unlike the ellipse. For example, 2 x 1 in
        /// with a 0.1 in border becomes 2.1 x 1.1 in.
        /// </summary>
        private static void RenderRoundRectangle(Page page, RectangleF bounds, IStyle style, IRoundingRadius radius)
        {
            var width = style.DefaultBorderWidth.ToInches();
            var height = style.DefaultBorderWidth.ToInches();

            var defaultRadius = Utils.GetRoundingRadius(radius.Default);
            var topLeftRadius = radius.TopLeft.IsUndefined ? defaultRadius : Utils.GetRoundingRadius(radius.TopLeft);
            var topRightRadius = radius.TopRight.IsUndefined ? defaultRadius : Utils.GetRoundingRadius(radius.TopRight);
            var bottomLeftRadius = radius.BottomLeft.IsUndefined ? defaultRadius : Utils.GetRoundingRadius(radius.BottomLeft);
            var bottomRightRadius = radius.BottomRight.IsUndefined ? defaultRadius : Utils.GetRoundingRadius(radius.BottomRight);

            var rectBounds = bounds;
            rectBounds.Inflate(width / 2, height / 2);

            if (string.Equals("double", style.DefaultBorderStyle, StringComparison.InvariantCultureIgnoreCase))
            {
                // Every radius is passed doubled, so a 0.25 in corner radius is sent as 0.5.
                page.DrawRoundRectDoubleLine(
                    rectBounds.Left,
                    rectBounds.Top,
                    rectBounds.Width,
                    rectBounds.Height,
                    topLeftRadius * 2,
                    topRightRadius * 2,
                    bottomLeftRadius * 2,
                    bottomRightRadius * 2,
                    Precision);
            }
            else
            {
                page.DrawRoundRect(
                    rectBounds.Left,
                    rectBounds.Top,
                    rectBounds.Width,
                    rectBounds.Height,
                    topLeftRadius * 2,
                    topRightRadius * 2,
                    bottomLeftRadius * 2,
                    bottomRightRadius * 2,
                    Precision);
            }
        }
    }
}
