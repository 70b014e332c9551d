using System.Drawing;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Export.Rdf.Tools;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Rendering.Components;
using Page = GrapeCity.QuaveRen.Document.Section.Page;

namespace GrapeCity.QuaveRen.Export.Rdf.Renderer
{
	/// <summary>
	/// Draws an item that only holds others (a list, a rectangle with unlike sides, a page section,
	/// any item no other renderer takes): its background colour and image and its border; the
	/// children are drawn by <see cref="ReportItemRenderer.RenderChildren"/>.
	/// Written from its callers (RendererFactory, SectionRenderer, RectangleRenderer).
	/// </summary>
	internal class ContainerRenderer : ReportItemRenderer
	{
		public override ControlType GetControlType()
		{
			return ControlType.None;
		}

		public override void RenderContents(RdfRenderContext context, ILayoutArea area, Page page, RectangleF bounds)
		{
			var backColor = Utils.GetColor(area.GetStyle().BackgroundColor);
			if (backColor != Color.Transparent && backColor != Color.Empty && bounds.Height != 0)
			{
				if (context.BackColor != backColor)
				{
					context.BackColor = backColor;
					page.BackColor = backColor;
				}
				page.FillRect(bounds);
			}
			RenderBackgroundImage(area, page, bounds);
			RenderBorder(context, area, page, bounds);
		}
	}
}
