/*
 * Holds two TextAreaRenderer subclasses for HTML page output. TextBoxRenderer adds CSS white-space
 * rules chosen by wrap and writing mode, and opens its div with hidden overflow. TocRenderer
 * replaces RenderArea entirely: its begin and end hooks do nothing, and it writes its own outer
 * div. Inside, it writes either a fixed-style licence banner or a link holding the entry text and
 * an optional resolved page number. When leaders are used, the space between text and page number
 * is filled with repeated leading characters separated by wbr tags, sized from the measured font.
 */
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Core.Export.Html.Page.Renderers;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components;

namespace GrapeCity.QuaveRen.Core.Export.Html.Page.Styling
{
    internal sealed class TextBoxRenderer : TextAreaRenderer
    {
        /// <summary>
        /// Checks run in order: a null style gives empty text, and justify keeps the base
        /// decoration with no white-space rule. Vertical tb-rl text always uses pre-line, whatever
        /// the wrap mode. Otherwise NoWrap maps to pre, WordWrap to pre-wrap, and any other mode
        /// adds nothing.
        /// </summary>
        protected override string GetTextDecoration(IStyle style)
        {
            if (style == null)
            {
                return string.Empty;
            }

            if (!string.IsNullOrEmpty(style.TextAlign) && style.TextAlign.Equals("justify", System.StringComparison.InvariantCultureIgnoreCase))
            {
                return base.GetTextDecoration(style);
            }

            var wrap = TextAreaRenderer.GetWrapMode(style);
            if (!string.IsNullOrEmpty(style.WritingMode) && string.Equals(style.WritingMode, "tb-rl", System.StringComparison.InvariantCultureIgnoreCase))
            {
                return base.GetTextDecoration(style) + "white-space:pre-line;";
            }
            switch (wrap)
            {
                case WrapMode.NoWrap:
                    return base.GetTextDecoration(style) + "white-space:pre;";
                case WrapMode.WordWrap:
                    return base.GetTextDecoration(style) + "white-space:pre-wrap;";
                default:
                    return base.GetTextDecoration(style);
            }
        }

        protected override void BeginElement(ILayoutArea layoutArea, IPageContext context, RenderInfo options, NameValueCollection attributes)
        {
            // HideOverflow is always added, so text that overflows the box is clipped rather than
            // spilling out.
            WriteAreaAttributes(context, layoutArea, options.AddFlags(RenderOptions.HideOverflow), "div", attributes);
        }

        protected override void EndElement(IPageContext context)
        {
            context.BodyWriter.EndElement();
        }
    }

    internal sealed class TocRenderer : TextAreaRenderer
    {
        /// <summary>
        /// Both hooks are empty because RenderArea writes and closes its own div.
        /// </summary>
        protected override void BeginElement(ILayoutArea layoutArea, IPageContext context, RenderInfo options, NameValueCollection attributes)
        { }

        protected override void EndElement(IPageContext context)
        { }

        internal override void RenderArea(IPageContext context, ILayoutArea layoutArea, RenderInfo options)
        {
            // Nothing is written for an area without an owned content range, or for an item that
            // is not a TOC item with a level.
            if (layoutArea.ContentRange == null || layoutArea.ContentRange.Owner == null)
            {
                return;
            }
            var tocItem = layoutArea.ReportItem as ITocItem;
            if (tocItem == null || tocItem.TocLevel == null)
            {
                return;
            }

            var writer = context.BodyWriter;

            var textBox = layoutArea.ReportItem as ITextBox;
            // Flex layout is used only when the page number is shown and the item has a non-blank
            // leading character. In addition, the item must either not be a text box or have a tab
            // stop with a non-blank leader. Flex places the page number at the end, with the
            // leaders filling the gap before it.
            bool useFlex = tocItem.TocLevel.Style.DisplayPageNumber && (textBox == null || textBox.TabStops.Any(x => !string.IsNullOrWhiteSpace(x.LeadingChar))) && !string.IsNullOrWhiteSpace(tocItem.LeadingChar);

            var attributes = new NameValueCollection { { "style", useFlex ? "display: flex; overflow: hidden;" : "display:inline-block;box-sizing:border-box;-moz-box-sizing:border-box;-webkit-box-sizing:border-box;" } };
            // An id is added only for HtmlPage contexts with deferred contents; the id is the
            // value Add returns for this area and page.
            if (context is HtmlPage && context.MainContext.DeferredContents != null)
            {
                attributes.Add("id", context.MainContext.DeferredContents.Add(layoutArea, options, context.PageNumber));
            }

            WriteAreaAttributes(context, layoutArea, options, "div", attributes);

            // The licence banner is raw text in a fixed red Arial span, written without a link.
            if (tocItem.IsLicenceBanner)
            {
                string itemStyle = GetTocItemStyle();
                writer.StartElementWithAttribute("span", "style", "float: left; white-space: normal;");
                writer.AddAttribute("class", context.MainContext.StyleManager.GetStyleName(itemStyle, context.PageNumber));
                writer.WriteRawContent(tocItem.Text);
                writer.EndNamedElement("span");
            }
            else
            {
                // Only the first horizontal piece of a split entry carries the text, prepared
                // without wrapping; later pieces start empty.
                var text = layoutArea.IsFirstHorizontally ? PrepareText(tocItem.Text, layoutArea, WrapMode.NoWrap) : "";
                var textAlign = GetHorizontalAlign(tocItem.TocLevel.Style, tocItem);
                LinkRenderer.RenderLink(context, x =>
                {
                    string itemStyle = GetItemStyle(tocItem);
                    // This condition reduces to IsLastHorizontally. The last piece gets the text
                    // span and the page number, while earlier pieces get a div only when there is
                    // text.
                    if (layoutArea.IsFirstHorizontally && layoutArea.IsLastHorizontally ||
                        layoutArea.IsLastHorizontally)
                    {
                        if (useFlex)
                        {
                            text += GetWbrAndLeadingChars(context, layoutArea);
                        }
                        writer.StartElement("span");
                        writer.AddAttribute("class", context.MainContext.StyleManager.GetStyleName(itemStyle, context.PageNumber));
                        writer.WriteRawContent(text);
                        writer.EndNamedElement("span");
                        if (tocItem.TocLevel.Style.DisplayPageNumber)
                        {
                            // "???" remains when there is no bookmark service or the bookmark link
                            // resolves to no page.
                            string pageNumber = "???";
                            if (context.MainContext.BookmarkService != null)
                            {
                                var pageNo =
                                    context.MainContext.BookmarkService.ResolvePageNumber(((IReportItem)tocItem).Action.BookmarkLink);
                                if (pageNo.HasValue)
                                {
                                    pageNumber = pageNo.ToString();
                                }
                            }
                            writer.StartElementWithAttribute("span", "style", useFlex ? "align-self: self-end;" : "float: right;");
                            writer.AddAttribute("class", context.MainContext.StyleManager.GetStyleName(itemStyle, context.PageNumber));
                            writer.WriteRawContent(pageNumber);
                            writer.EndNamedElement("span");
                        }
                    }
                    else
                    {
                        if (useFlex)
                        {
                            // Under flex, middle pieces carry only leaders, and the first piece
                            // keeps its text before them.
                            text = (layoutArea.IsFirstHorizontally ? text : string.Empty) + GetWbrAndLeadingChars(context, layoutArea);
                        }

                        if (!string.IsNullOrEmpty(text))
                        {
                            writer.StartElement("div");
                            string divStyle = itemStyle +
                                              "overflow:hidden;width:100%;height:100%;box-sizing:border-box;-moz-box-sizing:border-box;-webkit-box-sizing:border-box;";
                            writer.AddAttribute("class", context.MainContext.StyleManager.GetStyleName(divStyle, context.PageNumber));
                            writer.WriteRawContent(text);
                            writer.EndElement();
                        }
                    }
                }, ((IReportItem)tocItem).Action, ((IReportItem)tocItem).Bookmark, null, null,
                (string.IsNullOrEmpty(textAlign) ? "" : $"text-align:{textAlign};") + $"width: 100%; height: 100%; display: {(useFlex ? "flex; overflow: hidden;" : "block;")}", false);
            }
            context.BodyWriter.EndElement();
        }

        /// <summary>
        /// Measures one leading character in the area's font, then repeats it ceil(2 * width /
        /// charWidth) times, each preceded by wbr so the browser can break anywhere. Example: width
        /// 100 and char width 3 give ceil(66.67) = 67 repeats, about twice the width; the hidden
        /// overflow clips the excess.
        /// </summary>
        private static string GetWbrAndLeadingChars(IPageContext context, ILayoutArea layoutArea)
        {
            var tocItem = (ITocItem)layoutArea.ReportItem;
            var style = layoutArea.GetStyle();
            var font = new FontInfo(
                   style.FontFamily,
                   style.FontSize.ToPoints(),
                   style.FontStyle,
                   style.FontWeight,
                   style.TextDecoration
               );
            var metrics = context.MainContext.MetricsProvider.MeasureString(font, tocItem.LeadingChar,
                StringFormatEx.GetGenericTypographic, float.MaxValue, float.MaxValue);
            var requiredCharCount = (int)System.Math.Ceiling(2 * layoutArea.Width / metrics.Width);
            var sb = new StringBuilder();
            for (var i = 0; i < requiredCharCount; i++)
            {
                sb.Append("<wbr />");
                sb.Append(tocItem.LeadingChar);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Fixed banner style: red, no decoration, normal style and weight, transparent background,
        /// Arial 10pt, centered, formatted with the invariant culture.
        /// </summary>
        private string GetTocItemStyle()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "color:{0};text-decoration:{1};font-style:{2};font-weight:{3};background-color:{4};font-family:{5};font-size:{6};text-align:{7};line-height:{8};",
                CssValueConverter.Color("Red"),
                CssValueConverter.TextDecoration("None"),
                CssValueConverter.FontStyle("Normal"),
                CssValueConverter.FontWeight("Normal"),
                "transparent",
                "Arial",
                "10pt",
                "center",
                "normal");
        }

        /// <summary>
        /// The colour comes from the TOC level style, falling back to the item's own style colour
        /// when the level colour is empty. The text decoration always comes from the level.
        /// </summary>
        private string GetItemStyle(ITocItem item)
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture,
                "color:{0};{1}",
                CssValueConverter.Color(string.IsNullOrEmpty(item.TocLevel.Style.Color) ? ((IReportItem)item).Style.Color : item.TocLevel.Style.Color),
                CssValueConverter.TextDecorationCrossBrowser(item.TocLevel.Style.TextDecoration));
        }
    }
}
