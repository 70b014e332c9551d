/*
 * Renders a checkbox report item as a container div holding a fixed-size check image, placed
 * absolutely inside the item's content box. RenderDecorations shrinks the layout area by padding
 * and half the border widths, aligns a 180-unit square in that rectangle and builds an inline
 * style from the HideOverflow format. When the item has an action, the image is wrapped in a link
 * that carries the style; otherwise the style goes on the img itself. RenderOpenTag and
 * RenderCloseTag open and close the container div around this content.
 */
using System.Globalization;
using System.Collections.Specialized;
using GrapeCity.QuaveRen.Export.Html.Page.Core.Renderers;
using GrapeCity.QuaveRen.Export.Html.Page.Tools;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Core.Export.Html.Page;
using GrapeCity.QuaveRen.Core.Export.Html.Page.Renderers;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using ICheckBox = GrapeCity.QuaveRen.Extensibility.Rendering.Components.ICheckBox;
using HtmlUtils = GrapeCity.QuaveRen.Export.Html.Page.Tools.HtmlUtils;

namespace GrapeCity.QuaveRen.Export.Html.Page.Core.HtmlRenderers
{
    internal sealed class CheckBoxHtmlRenderer : CheckBoxRenderer
    {
        protected override void RenderDecorations(IPageRenderingContext context, ILayoutArea layoutArea)
        {
            var checkBox = (ICheckBox)layoutArea.ReportItem;
            IStyle style = layoutArea.GetStyle();

            // Border styles are resolved first because the width calculation takes them as input,
            // so a border whose style draws nothing can report a different width.
            HtmlUtils.Border<HtmlUtils.BorderHtmlStyle> borderStyles = HtmlUtils.GetActualBorderStyles(style);
            HtmlUtils.Border<float> borderWidths = HtmlUtils.GetActualBorderWidthsTwips(style, borderStyles);

            GetPaddingWithoutExtras(layoutArea, out float left, out float top, out float right, out float bottom);
            // Half of each pair of border widths is subtracted along with padding; width 1440,
            // borders 20 on each side and padding 40 on each side give 1440 - 20 - 80 = 1340.
            var rect = new System.Drawing.RectangleF(
                left,
                top,
                layoutArea.Width - (borderWidths.Left + borderWidths.Right)/2 - (left + right),
                layoutArea.Height - (borderWidths.Top + borderWidths.Bottom)/2 - (top + bottom)
                );

            // 180 is the check image's side in the same units as rect, and the returned point is
            // its top-left corner for the checkbox's alignment.
            System.Drawing.PointF point = CalculateCheckLocation(checkBox.CheckAlignment, rect, 180f);

            // Box-sizing border-box keeps any border inside the 180-unit square. The format
            // arguments are passed as size, size, Y, X, all converted to the page's output units,
            // and the placeholders of HideOverflowStyle decide where each lands. InvariantCulture
            // keeps decimal points as dots whatever the server culture is.
            string style180 = "position:absolute;" +
                              "box-sizing:border-box;" +
                              "-moz-box-sizing:border-box;" +
                              "-webkit-box-sizing:border-box;" +
                              string.Format(CultureInfo.InvariantCulture, HtmlUtils.GetStyleString(RenderOptions.HideOverflowStyle),
                                            HtmlUtils.GetTranslatedLength(180f, context.MainContext.Units),
                                            HtmlUtils.GetTranslatedLength(180f, context.MainContext.Units),
                                            HtmlUtils.GetTranslatedLength(point.Y, context.MainContext.Units),
                                            HtmlUtils.GetTranslatedLength(point.X, context.MainContext.Units)
                                            );

            IAction action = layoutArea.GetAction();
            // A missing action and an action of type None are treated alike, giving a bare img
            // with no link.
            if (action is null or {ActionType: ActionType.None})
            {
                context.BodyWriter.RenderBeginTag("img");
                context.BodyWriter.AddAttribute("style", style180);
                context.BodyWriter.AddAttribute("src", GetCheckBoxImage(checkBox));
                context.BodyWriter.RenderEndTag();
            }
            else
            {
                // Here the positioning style is handed to RenderLink, so the link is what gets
                // placed and the img inside it carries only its source.
                DefaultInteractivityRenderer.RenderLink(context, withLink => {
                    context.BodyWriter.RenderBeginTag("img");
                    context.BodyWriter.AddAttribute("src", GetCheckBoxImage(checkBox));
                    context.BodyWriter.RenderEndTag();
                }, action, null, null, null, style180, false);
            }
        }

        protected override void RenderOpenTag(
            ILayoutArea layoutArea,
            IPageRenderingContext context,
            RenderInfo renderInfo,
            NameValueCollection attributes)
        {
            // If actual destination is table cell, reporting engine shouldn't clip this because it creates addition
            // wrong rectangle border on side of table.
            RenderInfo childRenderInfo = (renderInfo.Flags & RenderOptions.InTable) != 0
                ? renderInfo
                : renderInfo.AddFlags(RenderOptions.HideOverflow);

            WriteOpeningTag(context, layoutArea, childRenderInfo, "div", attributes);
        }

        protected override void RenderCloseTag(IPageRenderingContext context)
        {
            context.BodyWriter.RenderEndTag();
        }
    }
}
