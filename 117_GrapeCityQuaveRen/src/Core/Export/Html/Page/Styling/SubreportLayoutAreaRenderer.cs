/*
 * Renders a subreport area as a div with document map, bookmark and TOC anchors, then renders its
 * children under the subreport's drill-through name.
 */
namespace GrapeCity.QuaveRen.Core.Export.Html.Page.Styling
{
    using System.Collections.Specialized;

    using GrapeCity.QuaveRen.Extensibility.Layout;

    internal sealed class SubreportLayoutAreaRenderer : AreaRendererBase
    {
        internal override void RenderArea(IPageContext context, ILayoutArea layoutArea, RenderInfo options)
        {
            if (layoutArea.ContentRange == null)
                return;

            var properties = new System.Collections.Specialized.NameValueCollection();

            WriteAreaAttributes(context, layoutArea, options, "div", properties);
            WriteDocumentMapLinks(context, layoutArea, null);
            WriteBookmark(context, layoutArea);
            WriteTocLink(context, layoutArea, null);
            // Without a drill-through context the children are not rendered at all, and only the
            // empty div is written. The report item must be a subreport here, since the cast
            // result is used without a null check.
            if (layoutArea.Children != null && context.MainContext.ReportDrillthroughContext != null)
            {
                // The subreport name is set only while its children render, so drill-through links
                // built for them refer to this subreport; Pop restores the outer
                // context afterwards.
                context.MainContext.ReportDrillthroughContext.Push((layoutArea.ReportItem as GrapeCity.QuaveRen.Extensibility.Rendering.Components.ISubreport).Report.Name);
                // Unlike the other container renderers, overflow placeholders are not filtered
                // here; only skipped children are left out, and a child with no renderer is
                // dropped.
                foreach (var child in layoutArea.Children)
                    if (!HtmlStyleHelper.ShouldSkipRendering(child))
                    {
                        var rndr = context.MainContext.GetRenderer(child);
                        rndr?.RenderArea(context, child, RenderInfo.Empty);
                    }
                context.MainContext.ReportDrillthroughContext.Pop();
            }
            // Closes the div opened by WriteAreaAttributes, whether or not any children were
            // rendered.
            context.BodyWriter.EndElement();
        }
    }
}
