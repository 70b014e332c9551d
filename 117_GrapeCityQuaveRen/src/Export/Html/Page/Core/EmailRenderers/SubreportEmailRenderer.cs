/*
 * Renders a subreport for HTML email by passing each child to its own renderer inside the
 * subreport's drillthrough scope. Hidden children become a td holding &nbsp;, so the table keeps
 * its cells.
 */
using System.Collections.Specialized;
using GrapeCity.QuaveRen.Core.Export.Html.Page;
using GrapeCity.QuaveRen.Core.Export.Html.Page.Renderers;
using GrapeCity.QuaveRen.Export.Html.Page.Core.Renderers;
using GrapeCity.QuaveRen.Export.Html.Page.Tools;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Export.Html.Page.Core.EmailRenderers
{
	internal sealed class SubreportEmailRenderer : ReportItemRendererBase
	{
		internal override void Render(IPageRenderingContext context, ILayoutArea layoutArea, RenderInfo renderInfo)
		{
			if (layoutArea.ContentRange is null)
			{
				return;
			}

			// Nothing is written unless there are children and a drillthrough context.
			// DrillthoughSubreport, called with the subreport's report name, and StepOut bracket
			// the children, so the two calls must stay paired.
			if (layoutArea.Children != null && context.MainContext.ReportDrillthroughContext != null)
			{
				context.MainContext.ReportDrillthroughContext.DrillthoughSubreport((layoutArea.ReportItem as ISubreport).Report.Name);

				foreach (ILayoutArea childArea in layoutArea.Children)
				{
					if (HtmlUtils.IsHidden(childArea))
					{
						// The placeholder td is opened with the subreport's own area and render
						// info, not the hidden child's.
						WriteOpeningTag(context, layoutArea, renderInfo, 
							"td", new NameValueCollection());
						context.BodyWriter.Write("&nbsp;");
						context.BodyWriter.RenderEndTag();
					}
					else
					{
						var r = context.MainContext.GetRenderer(childArea);
						if (r != null)
						{
							r.Render(context, childArea, renderInfo.AddFlags(
								RenderOptions.NoPositioning | RenderOptions.HideOverflowStyle | RenderOptions.NotShifted));
						}
					}
				}
				context.MainContext.ReportDrillthroughContext.StepOut();
			}
		}
	}
}
