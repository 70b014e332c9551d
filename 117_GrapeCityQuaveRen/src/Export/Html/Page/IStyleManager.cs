/*
 * Declares how renderers get style text. Per-area style strings are filtered by RenderOptions, and
 * style names are built from preformatted text, a page number and an optional suffix. Table-cell
 * styles also report borders. A final step writes the collected styles for a report to an
 * XhtmlTextWriter, under a configurable name prefix.
 */
using GrapeCity.QuaveRen.Core.Export.Html.Page;
using GrapeCity.QuaveRen.Core.Export.Html.Page.Renderers;
using GrapeCity.QuaveRen.Core.Export.Html.Page.Tools;
using GrapeCity.QuaveRen.Export.Html.Page.Tools.HtmlUtils;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Export.Html.Page
{
    internal interface IStyleManager
    {
        string GetStyle(IStyle style, ILayoutArea layoutArea, IPageRenderingContext context, RenderOptions renderFlags);
        string GetStyleName(string preformattedStyle, int pageNumber);
        string GetStyleName(string preformattedStyle, int pageNumber, string styleSuffix);
        /// <summary>
        /// Takes the same four arguments as GetStyle.
        /// </summary>
        bool HasStyle(IStyle style, ILayoutArea layoutArea, IPageRenderingContext context, RenderOptions renderFlags);
        /// <summary>
        /// hasBorders is an out parameter, so every implementation must assign it before returning.
        /// </summary>
        string GetStyleForTableCell(ILayoutArea area, IPageRenderingContext context, bool isNestedTable, HtmlBorders border, out bool hasBorders);
        void WriteStyles(IReport report, XhtmlTextWriter writer, IPageRenderingContext context);
        void AddStylesPrefix(string prefix);
        string GetStylesPrefix();
    }
}
