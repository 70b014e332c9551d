/*
 * Renders an image report item for HTML email as a table cell. The open tag is a td written
 * without positioning, and the close tag ends that td.
 */
using System.Collections.Specialized;
using GrapeCity.QuaveRen.Core.Export.Html.Page;
using GrapeCity.QuaveRen.Core.Export.Html.Page.Renderers;
using GrapeCity.QuaveRen.Export.Html.Page.Core.Renderers;
using GrapeCity.QuaveRen.Export.Html.Page.Tools;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;

namespace GrapeCity.QuaveRen.Export.Html.Page.Core.EmailRenderers
{
	internal sealed class ReportItemImageEmailRenderer : ReportItemImageRenderer
	{
		public ReportItemImageEmailRenderer(IRenderersFactory renderersFactory) : base(renderersFactory)
		{
		}

		protected override void RenderCloseTag(IPageRenderingContext context)
		{
			context.BodyWriter.RenderEndTag();
		}

		protected override void RenderOpenTag(ILayoutArea layoutArea, IPageRenderingContext context,
											  RenderInfo renderInfo, NameValueCollection attributes)
		{
			// These are the same flags the other email renderers add before writing an item as a
			// td.
			renderInfo = renderInfo.AddFlags(RenderOptions.NoPositioning | RenderOptions.HideOverflowStyle | RenderOptions.NotShifted);
			WriteOpeningTag(context, layoutArea, renderInfo, "td", attributes);
		}
	}
}
