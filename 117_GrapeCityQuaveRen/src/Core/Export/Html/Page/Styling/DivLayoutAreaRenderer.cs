/*
 * Renders a layout area as a div through the shared area-attribute writer, adds document map and
 * TOC anchors, then renders its children inside. Overflow placeholders and skipped children are
 * filtered out, and the caller's render info is passed down unchanged.
 */
namespace GrapeCity.QuaveRen.Core.Export.Html.Page.Styling
{
    using System.Linq;

    using GrapeCity.QuaveRen.Extensibility.Layout;

    internal class DivLayoutAreaRenderer : AreaRendererBase
    {
        internal override void RenderArea(IPageContext context, ILayoutArea layoutArea, RenderInfo options)
        {
            if (layoutArea.ContentRange == null)
                return;

            var properties = new System.Collections.Specialized.NameValueCollection();
            
            // The div opened here is closed by the EndElement at the end, after every child has
            // rendered.
            WriteAreaAttributes(context, layoutArea, options, "div", properties);
            WriteDocumentMapLinks(context, layoutArea, null);
            WriteTocLink(context, layoutArea, null);

            if (layoutArea.Children != null)
                foreach (var child in layoutArea.Children.Where(x => !HtmlStyleHelper.IsOverflowPlaceholder(x)))
                {
                    if (HtmlStyleHelper.ShouldSkipRendering(child))
                        continue;
                    var rndr = context.MainContext.GetRenderer(child);
                    if (rndr != null)
                        rndr.RenderArea(context, child, options);
                }

            context.BodyWriter.EndElement();
        }
    }
}
