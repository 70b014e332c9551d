/*
 * Renders a subreport area by sending each child area to its own renderer. Nothing is written
 * unless the area has a content range, child areas and a drillthrough context. The subreport's
 * report name is pushed onto the drillthrough path for the duration of its children and popped
 * after them.
 */
namespace GrapeCity.QuaveRen.Core.Export.Html.Page.Styling
{
	using GrapeCity.QuaveRen.Extensibility.Layout;
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

	internal sealed class SubreportRenderer : AreaRendererBase
	{
		internal override void RenderArea(IPageContext context, ILayoutArea area, RenderInfo info)
		{
			// The object cast forces a plain reference comparison, so no == operator overload on
			// the range type is used.
			if ((object)area.ContentRange == null)
			{
				return;
			}

			if (area.Children != null)
			{
				if (context.MainContext.ReportDrillthroughContext != null)
				{
					context.MainContext.ReportDrillthroughContext.Push((area.ReportItem as ISubreport).Report.Name);

					foreach (ILayoutArea child in area.Children)
					{
						// For a hidden child, an empty cell is written with the subreport area's
						// own attributes, which keeps its place in the table.
						if (HtmlStyleHelper.IsHidden(child))
						{
							WriteAreaAttributes(context, area, info, HtmlTags.Td, new System.Collections.Specialized.NameValueCollection());
							context.BodyWriter.WriteRawContent(string.Empty);
							context.BodyWriter.EndElement();
							continue;
						}

						AreaRendererBase renderer = context.MainContext.GetRenderer(child);
						if (renderer != null)
						{
							// Children are rendered without positioning or shifting and with the
							// overflow style hidden, because the subreport lays them out inline.
							renderer.RenderArea(
								context,
								child,
								info.AddFlags(Renderers.RenderOptions.NoPositioning | Renderers.RenderOptions.HideOverflowStyle | Renderers.RenderOptions.NotShifted));
						}
					}

					context.MainContext.ReportDrillthroughContext.Pop();
				}
			}
		}
	}
}
