/*
 * Renders a report line item as one absolutely positioned HTML div whose border draws the line.
 * Render works out the line's direction from the signs of the item's width and height. It then
 * uses a left border for a vertical line, a top border for a horizontal line, or a zero-height div
 * with a bottom border rotated about its left edge for a diagonal. Positions are relative to the
 * parent area, and TranslateTwips converts each length into the output units, giving a bare "0"
 * for zero. The border rules go into a shared CSS class, or are written inline in mail-message
 * mode.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;
using GrapeCity.QuaveRen.Core.Export.Html.Page;
using GrapeCity.QuaveRen.Core.Export.Html.Page.Renderers;
using GrapeCity.QuaveRen.Core.Export.Html.Page.Tools;
using GrapeCity.QuaveRen.Export.Html.Page.Core.Renderers;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Export.Html.Page.Tools;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Rendering.Core;
using System.Drawing;

namespace GrapeCity.QuaveRen.Export.Html.Page.Core.HtmlRenderers
{
    internal sealed class LineHtmlRenderer : ReportItemRendererBase
    {
        #region Methods

        internal override void Render(IPageRenderingContext context, ILayoutArea layoutArea, RenderInfo renderInfo)
        {
            // Areas without a content range produce no markup at all.
            if (layoutArea.ContentRange == null)
                return;

            var style = layoutArea.ContentRange.Owner.Style;

            // A null border style is treated as empty, and a "none" style means the line is
            // invisible, so nothing is written.
            var defaultBorderStyle = (style.DefaultBorderStyle ?? "").ToLowerInvariant();
            if (string.Equals(defaultBorderStyle, "none", StringComparison.OrdinalIgnoreCase))
                return;

            PointF start, end;
            // If the width and height of the line have different signs, the starting point is in top right corner;
            // otherwise it is in top left corner.
            if (Math.Sign(layoutArea.ContentRange.Owner.Width.ToTwips()) != Math.Sign(layoutArea.ContentRange.Owner.Height.ToTwips()))
            {
                // Example: width 100 and height -100 give start (Left+100, Top) and end (Left,
                // Top+100), so the X delta below is negative and the Y delta is positive.
                start = new PointF(layoutArea.Left + layoutArea.Width, layoutArea.Top);
                end = new PointF(layoutArea.Left, layoutArea.Top + layoutArea.Height);
            }
            else
            {
                start = new PointF(layoutArea.Left, layoutArea.Top);
                end = new PointF(layoutArea.Left + layoutArea.Width, layoutArea.Top + layoutArea.Height);
            }


            defaultBorderStyle = HtmlUtils.FixBorderLineStyle(defaultBorderStyle);

            var borderStyle = CssConvert.Color(style.DefaultBorderColor);
            var borderWidth = style.DefaultBorderWidth.ToString(CultureInfo.InvariantCulture);

            // A zero X delta means a vertical line and a zero Y delta a horizontal one; vertical
            // is checked first, so an area with zero size in both directions takes the vertical
            // branch.
            double value = end.X - start.X;
            double value2 = end.Y - start.Y;

            string style2;
            string width;
            string height;
            string left;
            string top;

            if (value == 0.0)
            {
                style2 = string.Format(CultureInfo.InvariantCulture, "border-left-color:{0};border-left-style:{1};border-left-width:{2};", borderStyle, defaultBorderStyle, borderWidth);
                width = "0";
                height = TranslateTwips(context, layoutArea.Height);
                // Moving the div left by half the border width centres the stroke on the line's x
                // position; for example, a 20-twip border moves the div 10 twips left.
                left = TranslateTwips(context, layoutArea.Left - (layoutArea.Parent?.Left ?? 0) - style.DefaultBorderWidth.ToTwips() / 2);
                top = TranslateTwips(context, layoutArea.Top - (layoutArea.Parent?.Top ?? 0));
            }
            else if (value2 == 0.0)
            {
                style2 = string.Format(CultureInfo.InvariantCulture, "border-top-color:{0};border-top-style:{1};border-top-width:{2};", borderStyle, defaultBorderStyle, borderWidth);
                width = TranslateTwips(context, layoutArea.Width);
                height = "0";
                left = TranslateTwips(context, layoutArea.Left - (layoutArea.Parent?.Left ?? 0));
                // Same centring as the vertical case, applied to the top edge.
                top = TranslateTwips(context, layoutArea.Top - (layoutArea.Parent?.Top ?? 0) - style.DefaultBorderWidth.ToTwips() / 2);
            }
            else
            {
                // Example: deltas 100 and 100 give length 141.421 and angle atan(1) = 0.785 rad,
                // while deltas -100 and 100 give -0.785 rad.
                var length = Math.Sqrt(value * value + value2 * value2);
                var num = Math.Round(Math.Atan(value2 / value), 3);
                string rotate = string.Format(CultureInfo.InvariantCulture, "rotate({0}rad)", num);
                style2 = string.Format(CultureInfo.InvariantCulture,
    "border-bottom:{0} {1} {2};transform:{3};transform-origin:left;", borderWidth, defaultBorderStyle, borderStyle,
    rotate);
                width = TranslateTwips(context, (float)Math.Round(length, 3));
                height = "0";
                var leftf = layoutArea.Left - (layoutArea.Parent?.Left ?? 0);
                // A negative angle means the line rises from bottom-left to top-right, so the div
                // starts at the area's bottom edge: with height 100 it is placed 100 twips lower
                // and rotated upward about its left end.
                var topf = layoutArea.Top - (layoutArea.Parent?.Top ?? 0) + (num >= 0 ? 0 : layoutArea.Height);
                left = TranslateTwips(context, leftf);
                top = TranslateTwips(context, topf);
            }

            var attributes = new NameValueCollection();

            // Outside mail-message mode, the border rules are registered with the style manager
            // for this page and referenced by class name; in mail mode they are appended inline to
            // the style attribute instead.
            if (!context.MainContext.IsMailMessageMode)
            {
                var key = context.MainContext.StyleManager.GetStyleName(style2, context.PageNumber);
                attributes.Add("class", key);
            }
            else if(value != 0.0 && value2 != 0.0)
            {
                // In mail-message mode a diagonal is written only when both its top and left
                // translate to "0", which depends on TranslateTwips returning a bare "0" for zero.
                if (top != "0" || left != "0")
                    return;
            }

            if (context is PageRenderingContext pageContext)
            {
                // Items hidden until a later toggle are registered as deferred content, and the
                // returned id is placed on the div.
                if (context?.MainContext.DeferredContents != null && layoutArea.ReportItem.IsDelayedHidded())
                {
                    var id = context?.MainContext.DeferredContents.Add(layoutArea, renderInfo, context.PageNumber);
                    attributes["id"] = id;
                }
            }
            

            // Geometry is always written inline; only the border rules switch between class form
            // and inline form.
            var str = string.Format(CultureInfo.InvariantCulture, "width:{0};height:{1};left:{2};top:{3};box-sizing:border-box;-moz-box-sizing:border-box;-webkit-box-sizing:border-box;position:absolute;", width, height, left, top);
            if (context.MainContext.IsMailMessageMode)
                str += style2;
            // The DelayedVisible flag keeps the line in the layout but invisible.
            if ((renderInfo.Flags & RenderOptions.DelayedVisible) != 0)
            {
                str += "visibility:hidden;";
            }
            attributes.Add("style", str);

            var reportItem = layoutArea.ReportItem;
            // Bookmarked items get an id built by the link provider so that links can target the
            // line.
            if (reportItem != null && !string.IsNullOrEmpty(reportItem.Bookmark))
                attributes.Add("id", context.MainContext.LinkProvider.BookmarkLinkTarget(reportItem.Bookmark));
            // TOC entry and bookmark markup are written before the div opens, so they sit beside
            // it rather than inside it.
            RenderTocEntry(context, layoutArea);
            RenderTocBookmark(context, layoutArea);
            context.BodyWriter.WriteCustomDivTag(attributes);
            // The single space keeps the div from being empty.
            context.BodyWriter.Write(" ");
            context.BodyWriter.RenderEndTag();
        }

        /// <summary>
        /// Test contexts supply their own translation; otherwise zero becomes a unitless "0" and
        /// any other value is converted to the main context's units.
        /// </summary>
        private static string TranslateTwips(IPageRenderingContext context, float value)
        {
            if(context is ITestRenderingContext testContext)
            {
                return testContext.TranslateTwips(value);
            }
            return value != 0.0 ? HtmlUtils.GetTranslatedLength(value, context.MainContext.Units) : "0";
        }

        #endregion
    }
}
