/*
 * Renders a check box as a fixed 180-twip (one-eighth inch) glyph image, positioned absolutely
 * inside the area's div. RenderContent shrinks the area by half its border widths and by the base
 * check-box bounds. It then places the glyph according to CheckAlignment. When the item has an
 * action, the image is wrapped in a link and the positioning style moves to the link. BeginElement
 * opens the area div and EndElement closes it.
 */
namespace GrapeCity.QuaveRen.Core.Export.Html.Page.Styling
{
    using Core;
    using Html;
    using Page;
    using System;
    using System.Collections.Specialized;
    using System.Drawing;
    using System.Globalization;
    using GrapeCity.QuaveRen.Extensibility.Layout;
    using GrapeCity.QuaveRen.Extensibility.Rendering;
    using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
    using LayoutAreaExtensions = GrapeCity.QuaveRen.Rendering.Components.LayoutAreaExtensionsPublic;
    using ICheckBox = GrapeCity.QuaveRen.Extensibility.Rendering.Components.ICheckBox;

    internal sealed class CheckBoxRenderer2: CheckBoxRenderer
    {
        private const float CheckBoxSize = 180f;

        protected override void RenderContent(IPageContext context, ILayoutArea area)
        {
            var checkBox = (ICheckBox)area.ReportItem;
            var actualStyle = LayoutAreaExtensions.GetStyle(area);
            var borders = HtmlStyleHelper.GetActualBorderStyles(actualStyle);
            var borderWidth = HtmlStyleHelper.GetActualBorderWidthsTwips(actualStyle, borders);
            float left, top, right, bottom;
            GetBaseCheckBoxBounds(area, out left, out top, out right, out bottom);

            // For example, a width of 2000 with 20-twip left and right borders and bounds of 50 on
            // each side leaves 2000 - 20 - 100 = 1880 twips.
            var rect = new RectangleF(left, top, area.Width - (borderWidth.Left + borderWidth.Right)/2 - (left + right),
                                                  area.Height - (borderWidth.Top + borderWidth.Bottom)/2 - (top + bottom));

            var location = GetCheckBoxPosition(checkBox.CheckAlignment, rect, CheckBoxSize);

            // The hide-overflow style template is filled with the size twice, then Y, then X, each
            // converted from twips into the context units.
            var cssStyle = "position:absolute;box-sizing:border-box;-moz-box-sizing:border-box;-webkit-box-sizing:border-box;" +
                           string.Format(CultureInfo.InvariantCulture, HtmlStyleHelper.GetStyleString(Renderers.RenderOptions.HideOverflowStyle),
                               HtmlStyleHelper.GetTranslatedLength(CheckBoxSize, context.MainContext.Units),
                               HtmlStyleHelper.GetTranslatedLength(CheckBoxSize, context.MainContext.Units),
                               HtmlStyleHelper.GetTranslatedLength(location.Y, context.MainContext.Units),
                               HtmlStyleHelper.GetTranslatedLength(location.X, context.MainContext.Units));

            var action = GrapeCity.QuaveRen.Rendering.Components.LayoutAreaExtensionsPublic.GetAction(area);
            // With no action, or an action of type None, a plain img element carries the
            // positioning style.
            if(action == null || action.ActionType == ActionType.None)
            {
                //render simple image
                context.BodyWriter.StartElement("img");
                context.BodyWriter.AddAttribute("style", cssStyle);
                context.BodyWriter.AddAttribute("src", LoadCheckBoxImage(checkBox));
                context.BodyWriter.EndElement();
            }
            else
            {
                //Render link for image
                LinkRenderer.RenderLink(context, b => {
                        context.BodyWriter.StartElement("img");
                        context.BodyWriter.AddAttribute("src", LoadCheckBoxImage(checkBox));
                        context.BodyWriter.EndElement();
                }, action, null, null, null, cssStyle, false);
            }
        }

        protected override void BeginElement(ILayoutArea area, IPageContext context, RenderInfo info, NameValueCollection attributes)
        {
            // Overflow is hidden only outside tables. Inside a table the render info is passed
            // through unchanged.
            var next = (info.Flags & Renderers.RenderOptions.InTable) != 0 ? info : info.AddFlags(Renderers.RenderOptions.HideOverflow);
            WriteAreaAttributes(context, area, next, "div", attributes);
        }

        protected override void EndElement(IPageContext context)
        {
            context.BodyWriter.EndElement();
        }
    }
}
