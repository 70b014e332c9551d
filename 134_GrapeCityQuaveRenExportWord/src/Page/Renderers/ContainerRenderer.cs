/*
 * Renders a container layout area through RenderContainer with no extra content, and skips areas
 * that have no content range or no owner.
 */
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Export.Word.Page.Tools;

namespace GrapeCity.QuaveRen.Export.Word.Page.Renderers
{
	/// <summary>
	/// Provides rendering of containers into the Word format.
	/// </summary>
	internal sealed class ContainerRenderer : ReportItemRenderer
	{
		public override void Render(ILayoutArea item, WordRendererContext context)
		{
			if (item.ContentRange == null || item.ContentRange.Owner == null)
			{
				return;
			}

			// Overflow is hidden unless the owner is a list, banded list, band or content
			// placeholder.
			bool hideClientOverflow = !(item.ContentRange.Owner is IListContent
				|| item.ContentRange.Owner is IBandedList
				|| item.ContentRange.Owner is IBand
				|| item.ContentRange.Owner is IContentPlaceHolder);

			RenderContainer(item, context, null, hideClientOverflow);
		}
	}
}
