/*
 * Renders a table-of-contents entry as a div holding the entry text, optional leader characters
 * and the target's page number, all wrapped in a link from DefaultInteractivityRenderer. The open
 * and close hooks are empty because Render writes and closes its own div. License-banner items are
 * written instead as a fixed red, centered span. When an entry is split horizontally across layout
 * pieces, only the last piece gets the page number. Earlier pieces get the text on the first piece
 * and leaders when flex layout is used.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Text;
using GrapeCity.QuaveRen.Core.Export.Html.Page;
using GrapeCity.QuaveRen.Core.Export.Html.Page.Tools;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Export.Html.Page.Core.Renderers;
using GrapeCity.QuaveRen.Export.Html.Page.Properties;
using GrapeCity.QuaveRen.Export.Html.Page.Tools;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components;
using Compatibility = GrapeCity.QuaveRen.Rendering.Components;

namespace GrapeCity.QuaveRen.Export.Html.Page.Core.HtmlRenderers
{
    internal sealed class TocItemHtmlRenderer : TextboxRenderer
    {
        protected override void RenderOpenTag(ILayoutArea layoutArea, IPageRenderingContext context, RenderInfo renderInfo, NameValueCollection attributes)
        {
        }

        protected override void RenderCloseTag(IPageRenderingContext context)
        {
        }

        /// <summary>
        /// Nothing is written when the area has no content range or owner, or when the item is not
        /// a TOC item with a level.
        /// </summary>
        internal override void Render(IPageRenderingContext context, ILayoutArea layoutArea, RenderInfo renderInfo)
        {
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
            var attributes = new NameValueCollection() { { HtmlAttributes.Style, @"display:inline-block;box-sizing:border-box;-moz-box-sizing:border-box;-webkit-box-sizing:border-box;" } };
            // Only a PageRenderingContext with deferred contents registers the area. The value
            // returned by the registration becomes the div's id.
            if (context is PageRenderingContext && context.MainContext.DeferredContents != null)
                attributes.Add("id", context.MainContext.DeferredContents.Add(layoutArea, renderInfo, context.PageNumber));

            WriteOpeningTag(context, layoutArea, renderInfo, HtmlTags.Div, attributes);

            if (tocItem.IsLicenceBanner)
            {
                writer.WriteCustomTag(HtmlTags.Span, HtmlAttributes.Style, $"float: left; white-space: normal;");
                writer.AddAttribute(HtmlAttributes.Class, context.MainContext.StyleManager.GetStyleName(GetLicenseTocStyle(), context.PageNumber));
                writer.Write(tocItem.Text);
                writer.RenderEndTag(HtmlTags.Span);
            }
            else
            {
                // Text appears only on the first horizontal piece, processed as NoWrap. Later
                // pieces start with an empty string.
                var text = layoutArea.IsFirstHorizontally ? ProcessText(tocItem.Text, layoutArea, WrapMode.NoWrap) : "";
                var horizontalAlignment = CalculateHorizontalAlignment(tocItem.TocLevel.Style, tocItem);

                // Flex layout needs a displayed page number and a non-blank leading character on
                // the item. It also needs at least one tab stop with a non-blank leading
                // character, or an item that is not a text box at all. A text box with no tab
                // stops therefore does not use flex.
                var useFlex = tocItem.TocLevel.Style.DisplayPageNumber && ((layoutArea.ReportItem as ITextBox)?.TabStops.Any(ts => !string.IsNullOrWhiteSpace(ts.LeadingChar))
                    ?? true) && !string.IsNullOrWhiteSpace(tocItem.LeadingChar);

                DefaultInteractivityRenderer.RenderLink(context, withLink =>
                {
                    var flagStyle = GetSpannedTocStyle(tocItem);
                    // This condition holds for any piece that is last horizontally, including one
                    // that is also first.
                    if (layoutArea.IsFirstHorizontally && layoutArea.IsLastHorizontally || layoutArea.IsLastHorizontally)
                    {
                        if (useFlex)
                        {
                            text = text + GetTocFillChars(context, layoutArea);
                        }
                        writer.RenderBeginTag(HtmlTags.Span);
                        writer.AddAttribute(HtmlAttributes.Class, context.MainContext.StyleManager.GetStyleName(flagStyle, context.PageNumber));
                        writer.Write(text);
                        writer.RenderEndTag(HtmlTags.Span);
                        if (tocItem.TocLevel.Style.DisplayPageNumber)
                        {
                            // Shows "???" when the bookmark's page number can't be resolved
                            var bookmarkPageNumber = "???";
                            if (context.MainContext.BookmarkService != null)
                            {
                                // A null result from the service keeps the "???" placeholder.
                                var resolvedPageNumber = context.MainContext.BookmarkService.ResolvePageNumber(tocItem.Action.BookmarkLink);
                                if (resolvedPageNumber.HasValue)
                                    bookmarkPageNumber = resolvedPageNumber.ToString();
                            }
                            // Under flex the page number is aligned to the end of the row after
                            // the leaders. Without flex it floats right.
                            writer.WriteCustomTag(HtmlTags.Span, HtmlAttributes.Style, useFlex ? $"align-self: self-end;" : $"float: right;");
                            writer.AddAttribute(HtmlAttributes.Class, context.MainContext.StyleManager.GetStyleName(flagStyle, context.PageNumber));
                            writer.Write(bookmarkPageNumber);
                            writer.RenderEndTag(HtmlTags.Span);
                        }
                    }
                    else
                    {
                        if (useFlex)
                        {
                            // Middle and first pieces under flex carry leaders, with the text kept
                            // only on the first piece. A piece with neither writes nothing.
                            text = (layoutArea.IsFirstHorizontally ? text : string.Empty) + GetTocFillChars(context, layoutArea);
                        }
                        if (!string.IsNullOrEmpty(text))
                        {
                            writer.RenderBeginTag(HtmlTags.Div);
                            var divStyle = flagStyle + "overflow:hidden;width:100%;height:100%;box-sizing:border-box;-moz-box-sizing:border-box;-webkit-box-sizing:border-box;";
                            writer.AddAttribute(HtmlAttributes.Class, context.MainContext.StyleManager.GetStyleName(divStyle, context.PageNumber));
                            writer.Write(text);
                            writer.RenderEndTag();
                        }
                    }
                }, tocItem.Action, tocItem.Bookmark, null, null, (string.IsNullOrEmpty(horizontalAlignment) ? "" : $"text-align:{horizontalAlignment};") +
                    $"width: 100%; height: 100%; display: {(useFlex ? "flex; overflow: hidden;" : "block;")}", false);
            }
            
            context.BodyWriter.RenderEndTag();
        }

        /// <summary>
        /// Measures one leading character in the area's font and repeats it enough times to cover
        /// twice the area's width. For example, a width of 100 and a character width of 4 give 50
        /// copies. A &lt;wbr /&gt; before each copy lets the line break anywhere, and the wrapper's
        /// hidden overflow clips the surplus.
        /// </summary>
        private static string GetTocFillChars(IPageRenderingContext context, ILayoutArea layoutArea)
        {
            var tocItem = (ITocItem)layoutArea.ReportItem;
            var s = layoutArea.GetStyle();
            var fontInfo = new FontInfo(s.FontFamily, s.FontSize.ToPoints(), s.FontStyle, s.FontWeight, s.TextDecoration);
            var leadingCharsTextSize = context.MainContext.MetricsProvider.MeasureString(fontInfo, tocItem.LeadingChar,
                StringFormatEx.GetGenericTypographic, float.MaxValue, float.MaxValue);
            var counter = (int)Math.Ceiling(2.0f * layoutArea.Width / leadingCharsTextSize.Width);
            var result = new StringBuilder();
            for (var i = 0; i < counter; i++)
            {
                result.Append("<wbr />");
                result.Append(tocItem.LeadingChar);
            }
            return result.ToString();
        }

        /// <summary>
        /// The banner style is fixed: red, 10pt Arial, centered, transparent background, with no
        /// decoration.
        /// </summary>
        private string GetLicenseTocStyle()
        {
            var style = string.Format(CultureInfo.InvariantCulture,
                @"color:{0};text-decoration:{1};font-style:{2};font-weight:{3};background-color:{4};font-family:{5};font-size:{6};text-align:{7};line-height:{8};",
                CssConvert.Color("Red"), CssConvert.TextDecoration("None"), CssConvert.FontStyle("Normal"), CssConvert.FontWeight("Normal"), "transparent", "Arial", "10pt", "center", "normal");
            return style;
        }

        /// <summary>
        /// Uses the level's color, falling back to the item's own color when the level's is empty.
        /// Text decoration always comes from the level.
        /// </summary>
        private string GetSpannedTocStyle(ITocItem tocItem)
        {
            return string.Format(CultureInfo.InvariantCulture, @"color:{0};{1}",
                CssConvert.Color(string.IsNullOrEmpty(tocItem.TocLevel.Style.Color) ? tocItem.Style.Color : tocItem.TocLevel.Style.Color),
                CssConvert.TextDecorationCrossBrowser(tocItem.TocLevel.Style.TextDecoration));
        }
    }
}
