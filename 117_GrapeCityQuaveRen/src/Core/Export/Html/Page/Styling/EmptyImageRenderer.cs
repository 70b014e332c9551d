/*
 * Area renderer that writes nothing, so an image area handled by it produces no HTML.
 */
using GrapeCity.QuaveRen.Extensibility.Layout;


namespace GrapeCity.QuaveRen.Core.Export.Html.Page.Styling
{
	internal class EmptyImageRenderer : AreaRendererBase
	{
		internal override void RenderArea(IPageContext context, ILayoutArea layoutArea, RenderInfo renderInfo)
		{
		}
	}
}
