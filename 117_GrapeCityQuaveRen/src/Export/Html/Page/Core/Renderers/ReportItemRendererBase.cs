/*
 * Provides the shared pieces HTML page renderers use to write report items. WriteOpeningTag builds
 * an item's opening tag from the layout area and the RenderInfo flags: CSS class names or inline
 * style from the style manager, a positioning mode, top and left relative to the parent, and width
 * and height that include borders where the flags call for it. Shapes split by the Cpl check get
 * special height and offset handling. Outside mail mode, both the style and the positioning text
 * are turned into per-page class names through the style manager; in mail mode they stay inline.
 * The static helpers write TOC, bookmark and TOC bookmark anchors and width and height style
 * fragments.
 */
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;

using GrapeCity.QuaveRen.PageReportModel;

using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Export.Html.Page.Tools;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Core.Export.Html.Page;
using GrapeCity.QuaveRen.Core.Export.Html.Page.Renderers;

namespace GrapeCity.QuaveRen.Export.Html.Page.Core.Renderers
{
    internal abstract class ReportItemRendererBase
    {
        /// <summary>
        /// Renders reportItem.
        /// </summary>
        internal abstract void Render(IPageRenderingContext context, ILayoutArea layoutArea, RenderInfo renderInfo);
        /// <summary>
        /// Renders tag with given attributes.
        /// </summary>
        /// <param name="context">PageRenderingContextBase to current page.</param>
        /// <param name="layoutArea">reportItem being rendered</param>
        /// <param name="renderInfo">RenderInfo to use</param>
        /// <param name="tag">tag to render</param>
        /// <param name="attributes">Attributes to render</param>
        protected void WriteOpeningTag(IPageRenderingContext context, ILayoutArea layoutArea, RenderInfo renderInfo, string tag, NameValueCollection attributes)
        {
            // An existing class attribute is kept, and new class names are appended to it with
            // spaces between them.
            var cls = attributes.Get("class") ?? string.Empty;
            var flags = renderInfo.Flags;
            // Tables get zero cell padding and spacing here, and border-collapse with fixed layout
            // further down.
            if (tag == "table")
            {
                attributes.Add("cellpadding", "0");
                attributes.Add("cellspacing", "0");
            }

            // Span attributes are written only for values above 1, formatted with the invariant
            // culture.
            if (renderInfo.RowSpan > 1)
            {
                attributes.Add("rowspan", renderInfo.RowSpan.ToString(CultureInfo.InvariantCulture));
            }

            if (renderInfo.ColSpan > 1)
            {
                attributes.Add("colspan", renderInfo.ColSpan.ToString(CultureInfo.InvariantCulture));
            }
            var isFrozen = (flags & RenderOptions.IsFrozen) != 0;

            // Mail message mode always turns off the split-shape handling below.
            bool isReportItemSplittedInCpl = HtmlUtils.IsReportItemSplittedInCpl(layoutArea) && !context.MainContext.IsMailMessageMode;

            var style = new StringBuilder();

            // An existing style attribute is the starting text; at the end the attribute is
            // replaced by the combined value.
            style.Append(attributes.Get("style") ?? string.Empty);

            if (layoutArea.ContentRange != null)
            {
                var itemStyle = layoutArea.GetStyle();
                var hasStyle = false;
                // With DelayedRender set, when the style manager does not yet have this style,
                // hasStyle becomes true and the style is written inline rather than as a class;
                // mail mode also forces inline.
                if ((flags & RenderOptions.DelayedRender) != 0 && !context.MainContext.StyleManager.HasStyle(itemStyle, layoutArea, context, flags))
                {
                    hasStyle = true;
                }
                var styleString = context.MainContext.StyleManager.GetStyle(itemStyle, layoutArea, context, flags);
                if (!hasStyle && !context.MainContext.IsMailMessageMode)
                {
                    if (cls.Length > 0)
                    { cls += " "; }
                    cls += context.MainContext.StyleManager.GetStyleName(styleString, context.PageNumber);
                }
                else
                {
                    style.Append(styleString);
                }

                // A null owner is treated as having no tooltip.
                string toolTip = layoutArea.ContentRange.Owner == null ? string.Empty : layoutArea.ContentRange.Owner.ToolTip;
                if (!string.IsNullOrEmpty(toolTip))
                {
                    attributes.Add("title", toolTip);
                }
            }

            var toggleReportItem = layoutArea.ReportItem as IToggleController;
            var isToggle = toggleReportItem != null && toggleReportItem.IsToggle;

            // HideOverflow turns into HideOverflowStyle, except for toggle items.
            if ((flags & RenderOptions.HideOverflow) != 0 && !isToggle)
            {
                flags |= RenderOptions.HideOverflowStyle;
            }

            // Relative positioning applies only with ForceRelative on an item that is not frozen;
            // otherwise div and table get absolute positioning outside mail mode, and other tags
            // get none.
            var positioningStyle = ((flags & RenderOptions.ForceRelative) != 0) && ((flags & RenderOptions.IsFrozen) == 0) ? "position:relative;" : string.Empty;

            if (string.IsNullOrEmpty(positioningStyle))
            {
                if (tag == "div" || tag == "table")
                {
                    if (!context.MainContext.IsMailMessageMode)
                    {
                        positioningStyle = "position:absolute;";
                    }
                }
            }

            // Offsets are relative to the parent area; for example, an item at top 500 inside a
            // parent at top 200 gets 300. Areas with no parent keep their own coordinates.
            float top = layoutArea.Top - (layoutArea.Parent == null ? 0 : layoutArea.Parent.Top);
            float left = layoutArea.Left - (layoutArea.Parent == null ? 0 : layoutArea.Parent.Left);

            bool isDiv = (flags & RenderOptions.DivFullSize) != 0;

            // Border widths stay zero unless the area has a style and the style manager is the
            // HtmlRenderingExtensionStyleManager.
            var borderWidths = new HtmlUtils.Border<Length>(Length.Zero, Length.Zero, Length.Zero, Length.Zero);
            var areaStyle = layoutArea.GetStyle();
            if (areaStyle != null)
            {
                if (context.MainContext.StyleManager is HtmlRenderingExtensionStyleManager)
                {
                    var htmlRendererStyleManager = (HtmlRenderingExtensionStyleManager)context.MainContext.StyleManager;
                    var borders = htmlRendererStyleManager.GetBorders.Invoke(areaStyle);
                    borderWidths = HtmlUtils.GetAreaBorderWidths(layoutArea, context.MainContext.Units, true, borders.Widths);
                }
            }

            if (tag == "table")
                style.Append("border-collapse:collapse;table-layout:fixed;");

            var marginsDelta = SizeF.Empty;
            // The margin delta is non-zero only in mail mode with NotShifted, and it is subtracted
            // from both height and width.
            if ((flags & RenderOptions.NotShifted) != 0 && context.MainContext.IsMailMessageMode)
                marginsDelta = HtmlUtils.GetMarginsDelta(
                    layoutArea,
                    context.MainContext.Units,
                    flags,
                    HtmlUtils.GetBorders(areaStyle));

            string height = null;
            // For a split shape the div is placed absolutely at 0,0. If the shape is taller than
            // this fragment, height is the shape height plus borders and the offset comes from the
            // range's vertical shift or start. Otherwise height adds the fragment height, and a
            // last fragment moves up by the whole shape height while a middle one moves up by
            // half. For example, a 1440-twip shape in a 2000-twip fragment gives 3440 plus
            // borders, and a last fragment gets top -1440.
            if (tag == "div" && layoutArea.ReportItem is IShape)
            {
                if (isReportItemSplittedInCpl)
                {
                    var shape = (IShape)layoutArea.ReportItem;
                    positioningStyle = "position:absolute;";

                    top = 0;
                    left = 0;
                    float topWidth = borderWidths.Top.ToTwips();
                    float bottomWidth = borderWidths.Bottom.ToTwips();
                    float actualHeight = shape.Height.ToTwips();

                    if (actualHeight > layoutArea.Height)
                    {
                        height = (actualHeight + topWidth + bottomWidth).GetTranslatedLength(context.MainContext.Units);
                        if (layoutArea.ContentRange is ICompositeLayoutRange)
                        {
                            var verticalShift = ((ICompositeLayoutRange)layoutArea.ContentRange).VerticalShift;
                            if (verticalShift != 0)
                                top = layoutArea.Height - verticalShift;
                        }
                        else if (layoutArea.ContentRange is IStaticContentRange)
                        {
                            top = -((IStaticContentRange)layoutArea.ContentRange).StartVertRange;
                        }
                    }
                    else
                    {
                        height = (actualHeight + layoutArea.Height + topWidth + bottomWidth).GetTranslatedLength(context.MainContext.Units);
                        if (layoutArea.IsLastVertically && !layoutArea.IsFirstVertically)
                        {
                            top = -actualHeight;
                        }
                        else if (!layoutArea.IsFirstVertically && !layoutArea.IsLastVertically)
                        {
                            top = -actualHeight / 2;
                        }
                    }
                }
            }

            // Default height adds the top and bottom borders for tags other than full-size divs
            // outside mail mode, or for frozen full-size divs; for example, 720 with 20-twip
            // borders gives 760, minus any margin delta.
            if (height == null)
            {
                float topWidth = borderWidths.Top.ToTwips();
                float bottomWidth = borderWidths.Bottom.ToTwips();
                float actualHeight = layoutArea.Height;
                if ((!isDiv && !context.MainContext.IsMailMessageMode) || (isDiv && isFrozen))
                    actualHeight = actualHeight + topWidth + bottomWidth;
                height = (actualHeight - marginsDelta.Height).GetTranslatedLength(context.MainContext.Units);
            }

            string width = null;
            if (width == null)
            {
                // Width follows the same rule as height, using the left and right borders.
                float leftWidth = borderWidths.Left.ToTwips();
                float rightWidth = borderWidths.Right.ToTwips();
                float actualWidth = layoutArea.Width;
                if ((!isDiv && !context.MainContext.IsMailMessageMode) || (isDiv && isFrozen))
                    actualWidth = actualWidth + leftWidth + rightWidth;
                width = (actualWidth - marginsDelta.Width).GetTranslatedLength(context.MainContext.Units);
            }

            // Inside a table, or in a full-size div that is not a split shape, the offsets become
            // zero and ToLeft and ToTop are cleared, except for a frozen td.
            if ((isDiv && !isReportItemSplittedInCpl) || (flags & RenderOptions.InTable) != 0)
            {
                if (tag != "td" || !isFrozen)
                {
                    flags = flags & ~RenderOptions.ToLeft & ~RenderOptions.ToTop;
                    left = 0;
                    top = 0;
                }
            }

            // The format string from GetStyleString depends on the flags and is filled with width,
            // height, top and left, in that order.
            positioningStyle += string.Format(CultureInfo.InvariantCulture, HtmlUtils.GetStyleString(flags),
                                              width, height, top.GetTranslatedLength(context.MainContext.Units),
                                              left.GetTranslatedLength(context.MainContext.Units));
            // Frozen full-size divs take their overflow and border styles from the RenderInfo
            // attributes.
            if ((isDiv && isFrozen))
            {
                positioningStyle += renderInfo.Attributes["frozenbordersoverflow"];
                style.Append(renderInfo.Attributes["frozenborderstyle"]);
            }

            var tocItem = layoutArea.ReportItem as ITocItem;
            if (tocItem != null && tocItem.IsLicenceBanner)
            {
                // The licence banner is drawn transparent, without padding and on top of
                // everything else.
                style.Append("background-color:transparent;padding:0pt;z-index:100000;");
            }

            if (tag == "div")
            {
                // Divs use border-box sizing on all three prefixes, so borders count inside the
                // given width and height.
                style.Append("box-sizing:border-box;-moz-box-sizing:border-box;-webkit-box-sizing:border-box;");
            }

            if (!context.MainContext.IsMailMessageMode)
            {
                if (cls.Length > 0)
                { cls += " "; }
                // Outside mail mode, the style and the positioning text each become a page class
                // name and the inline buffer is cleared.
                cls += context.MainContext.StyleManager.GetStyleName(style.ToString(), context.PageNumber) + " " +
                       context.MainContext.StyleManager.GetStyleName(positioningStyle, context.PageNumber);
                style.Clear();
            }
            else
            {
                style.Append(positioningStyle);
            }

            if ((flags & RenderOptions.DelayedVisible) != 0)
            {
                // Added after the class conversion, so hidden visibility is always inline.
                style.Append("visibility:hidden;");
            }

            if (cls.Length > 0)
            {
                // Class and style are set only when non-empty; the indexer replaces any earlier
                // value instead of adding a second one.
                attributes["class"] = cls;
            }

            if (style.Length > 0)
            {
                attributes["style"] = style.ToString();
            }

            context.BodyWriter.WriteCustomTag(tag, attributes);
        }

        /// <summary>
        /// Renders TOC entry attribute if reportItem has TOC bookmark.
        /// </summary>
        /// <param name="context">PageRenderingContextBase to current page.</param>
        /// <param name="layoutArea">reportItem being rendered</param>
        protected static void RenderTocEntry(IPageRenderingContext context, ILayoutArea layoutArea, NameValueCollection attributes = null)
        {
            // One anchor is written for each non-empty document map name, with its target id
            // URI-escaped.
            foreach (string tocName in context.MainContext.GetDocumentMapName(layoutArea))
            {
                if (tocName.Length > 0)
                {
                    string nodeId = context.MainContext.LinkProvider.DocumentMapTarget(tocName);
                    context.BodyWriter.WriteAnchorTag(Uri.EscapeUriString(nodeId), string.Empty, attributes);
                }
            }
        }

        /// <summary>
        /// Renders TOC bookmark.
        /// </summary>
        /// <param name="context">PageRenderingContextBase to current page.</param>
        /// <param name="layoutArea">reportItem being rendered</param>
        protected static void RenderTocBookmark(IPageRenderingContext context, ILayoutArea layoutArea, NameValueCollection attributes = null)
        {
            string tocBookmark = context.MainContext.GetTocBookmark(layoutArea);
            // An anchor is written only when the area has a TOC bookmark.
            if (!string.IsNullOrEmpty(tocBookmark))
            {
                string nodeId = context.MainContext.LinkProvider.BookmarkLinkTarget(tocBookmark);
                context.BodyWriter.WriteAnchorTag(Uri.EscapeUriString(nodeId), string.Empty, attributes);
            }
        }

        /// <summary>
        /// Opens an anchor with the bookmark target as its id; the caller must close it.
        /// </summary>
        private static void RenderBookmarkBeginTag(IPageRenderingContext context, string bookmark)
        {
            context.BodyWriter.RenderBeginTag("a");
            context.BodyWriter.AddAttribute("id", context.MainContext.LinkProvider.BookmarkLinkTarget(bookmark));
        }

        /// <summary>
        /// Renders reportItem bookmark if exists.
        /// </summary>
        protected static void RenderBookmark(IPageRenderingContext context, ILayoutArea layoutArea)
        {
            // Writes an empty anchor whose only job is to be a link target.
            if (layoutArea.ReportItem != null && !string.IsNullOrEmpty(layoutArea.ReportItem.Bookmark))
            {
                RenderBookmarkBeginTag(context, layoutArea.ReportItem.Bookmark);
                context.BodyWriter.RenderEndTag();
            }
        }
        /// <summary>
        /// Returns style string from with and height properties.
        /// </summary>
        /// <param name="width">report item width</param>
        /// <param name="height">report item height</param>
        protected static string StyleFromWidthHeight(string width, string height)
        {
            // Empty parts are left out; for example, width "1in" with an empty height gives
            // "width:1in;".
            string style = string.Empty;
            if (!string.IsNullOrEmpty(width))
            {
                style += string.Format(CultureInfo.InvariantCulture, "width:{0};", width);
            }
            if (!string.IsNullOrEmpty(height))
            {
                style += string.Format(CultureInfo.InvariantCulture, "height:{0};", height);
            }
            return style;
        }
    }
}
