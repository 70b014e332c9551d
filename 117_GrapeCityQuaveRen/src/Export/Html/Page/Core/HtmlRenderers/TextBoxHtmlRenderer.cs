/*
 * Renders a text box as a div that hides overflow. GetTextStyle adds a CSS white-space rule so
 * that spacing, line breaks and wrapping follow the text box's wrap mode and writing mode.
 */
using System.Collections.Specialized;
using GrapeCity.QuaveRen.Core.Export.Html.Page;
using GrapeCity.QuaveRen.Core.Export.Html.Page.Renderers;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Export.Html.Page.Core.Renderers;
using GrapeCity.QuaveRen.Export.Html.Page.Properties;
using GrapeCity.QuaveRen.Export.Html.Page.Tools;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using Compatibility = GrapeCity.QuaveRen.Rendering.Components;
namespace GrapeCity.QuaveRen.Export.Html.Page.Core.HtmlRenderers
{
    internal sealed class TextboxHtmlRenderer : TextboxRenderer
    {

        /// <summary>
        /// The checks run in order. A null style gives an empty string. Justified text keeps the
        /// base style with no white-space rule. Vertical tb-rl text gets pre-line whatever its wrap
        /// mode. Otherwise NoWrap maps to pre, which keeps spaces without wrapping, and Wrap maps
        /// to pre-wrap. Any other mode keeps only the base style.
        /// </summary>
        protected override string GetTextStyle(IStyle style)
        {
            if (style == null)
            {
                return string.Empty;
            }

            if (!string.IsNullOrEmpty(style.TextAlign) && style.TextAlign.Equals("justify", System.StringComparison.InvariantCultureIgnoreCase))
            {
                return base.GetTextStyle(style);
            }

            var wrapMode = GetWrapMode(style);
            if (!string.IsNullOrEmpty(style.WritingMode) && string.Equals(style.WritingMode, "tb-rl", System.StringComparison.InvariantCultureIgnoreCase))
            {
                return base.GetTextStyle(style) + "white-space:pre-line;";
            }

            switch (wrapMode)
            {
                case WrapMode.NoWrap:
                    return base.GetTextStyle(style) + "white-space:pre;";
                case WrapMode.Wrap:
                    return base.GetTextStyle(style) + "white-space:pre-wrap;";
                default:
                    return base.GetTextStyle(style);
            }
        }

        protected override void RenderOpenTag(ILayoutArea layoutArea, IPageRenderingContext context, RenderInfo renderInfo, NameValueCollection attributes)
        {
            // Adds HideOverflow to the incoming flags, so text that overflows the box is clipped
            // by the div.
            WriteOpeningTag(context, layoutArea, renderInfo.AddFlags(RenderOptions.HideOverflow), HtmlTags.Div, attributes);
        }

        protected override void RenderCloseTag(IPageRenderingContext context)
        {
            context.BodyWriter.RenderEndTag();
        }
    }
}
