/*
 * Supplies the HTML wrapping element for the inherited report-item image rendering: a div opened
 * by WriteOpeningTag and closed with the body writer's end tag.
 */
using System.Collections.Specialized;
using GrapeCity.QuaveRen.Core.Export.Html.Page;
using GrapeCity.QuaveRen.Core.Export.Html.Page.Renderers;
using GrapeCity.QuaveRen.Export.Html.Page.Core.Renderers;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;

namespace GrapeCity.QuaveRen.Export.Html.Page.Core.HtmlRenderers
{
    internal sealed class ReportItemImageHtmlRenderer : ReportItemImageRenderer
    {
        #region Constructors

        public ReportItemImageHtmlRenderer(IRenderersFactory renderersFactory) : base(renderersFactory) { }

        #endregion

        #region Methods

        protected override void RenderCloseTag(IPageRenderingContext context)
        {
            context.BodyWriter.RenderEndTag();
        }

        protected override void RenderOpenTag(ILayoutArea layoutArea, IPageRenderingContext context, RenderInfo renderInfo, NameValueCollection attributes)
        {
            // HideOverflow is added on top of the caller's flags, and the caller's attributes pass
            // through unchanged.
            WriteOpeningTag(context, layoutArea, renderInfo.AddFlags(RenderOptions.HideOverflow), "div", attributes);
        }

        #endregion
    }
}
