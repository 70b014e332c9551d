/*
 * Renders a subreport as a div that holds its TOC and bookmark markup and, when a drillthrough
 * context exists, its children. Child rendering is bracketed by DrillthoughSubreport, called with
 * the subreport's report name, and a matching StepOut. This way the drillthrough context is
 * entered for the subreport while its children render and left afterwards.
 */
using System.Collections.Specialized;
using GrapeCity.QuaveRen.Core.Export.Html.Page;
using GrapeCity.QuaveRen.Export.Html.Page.Core.Renderers;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Export.Html.Page.Tools;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Global;

namespace GrapeCity.QuaveRen.Export.Html.Page.Core.HtmlRenderers
{
    internal sealed class SubreportHtmlRenderer : ReportItemRendererBase
    {
        #region Methods

        internal override void Render(IPageRenderingContext context, ILayoutArea layoutArea, RenderInfo renderInfo)
        {
            if (layoutArea.ContentRange == null)
                return;

            WriteOpeningTag(context, layoutArea, renderInfo, "div", new NameValueCollection());

            RenderTocEntry(context, layoutArea);
            RenderBookmark(context, layoutArea);
            RenderTocBookmark(context, layoutArea);

            // Without a drillthrough context no children are written inside the div; the report
            // item must be an ISubreport, or reading its report name throws a
            // NullReferenceException.
            if (layoutArea.Children != null && context.MainContext.ReportDrillthroughContext !=null)
            {
                context.MainContext.ReportDrillthroughContext.DrillthoughSubreport((layoutArea.ReportItem as ISubreport).Report.Name);
                // Zero-size children are not filtered here, unlike in the list and rectangle
                // renderers.
                foreach (var child in layoutArea.Children)
                {
                    if (HtmlUtils.IsHidden(child))
                        continue;
                    var renderer = context.MainContext.GetRenderer(child);
                    renderer?.Render(context, child, RenderInfo.Empty);
                }
                // StepOut must follow every DrillthoughSubreport call so that the context returns
                // to the outer report before the end tag is written.
                context.MainContext.ReportDrillthroughContext.StepOut();

            }
            context.BodyWriter.RenderEndTag();
        }

        #endregion
    }
}
