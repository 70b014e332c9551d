/*
 * Renders a list item as a div opened by the shared WriteOpeningTag helper. It writes the TOC
 * markup, then renders each visible, non-zero-size child with that child's own renderer before
 * closing the div.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using System.Collections.Specialized;
using GrapeCity.QuaveRen.Core.Export.Html.Page;
using GrapeCity.QuaveRen.Export.Html.Page.Core.Renderers;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Export.Html.Page.Tools;
using System.Linq;

namespace GrapeCity.QuaveRen.Export.Html.Page.Core.HtmlRenderers
{
    internal class ListHtmlRenderer : ReportItemRendererBase
    {
        #region Methods

        internal override void Render(IPageRenderingContext context, ILayoutArea layoutArea, RenderInfo renderInfo)
        {
            if (layoutArea.ContentRange == null)
                return;

            WriteOpeningTag(context, layoutArea, renderInfo, "div", new NameValueCollection());

            RenderTocEntry(context, layoutArea);
            RenderTocBookmark(context, layoutArea);
            if (layoutArea.Children != null)
            {
                foreach (var child in layoutArea.Children.Where(x => !HtmlUtils.IsZeroSize(x)))
                {
                    if (HtmlUtils.IsHidden(child))
                        continue;
                    var renderer = context.MainContext.GetRenderer(child);
                    // Unlike the list content and rectangle renderers, this passes the incoming
                    // renderInfo down, so flags set on the list reach every child.
                    renderer?.Render(context, child, renderInfo);
                }
            }
            context.BodyWriter.RenderEndTag();
        }

        #endregion
    }
}
