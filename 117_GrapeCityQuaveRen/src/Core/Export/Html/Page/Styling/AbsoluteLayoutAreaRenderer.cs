/*
 * Renders a layout area as an absolutely positioned div placed relative to its parent area, then
 * renders the area's children inside it. Size and offset are converted to the main context's
 * units. When the area has interactivity areas, the children are wrapped in a link built from the
 * area's action; otherwise they are written directly. Each child is drawn by the renderer the main
 * context returns for it, with empty render info.
 */
namespace GrapeCity.QuaveRen.Core.Export.Html.Page.Styling
{
    using System.Collections.Specialized;
    using System.Globalization;
    using System.Linq;

    using GrapeCity.QuaveRen.Extensibility.Layout;
    using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
    using GrapeCity.QuaveRen.Rendering.Components;

    internal sealed class AbsoluteLayoutAreaRenderer : AreaRendererBase
    {
        private const string PositionStyleString = "width:{0};height:{1};top:{2};left:{3};z-index:{4};";

        internal override void RenderArea(IPageContext context, ILayoutArea layoutArea, RenderInfo options)
        {
            // An area without a content range produces no output at all, not even an empty div.
            if (layoutArea.ContentRange == null)
                return;

            // With areaTop and areaLeft at zero, the offsets are plain differences: an area at top
            // 5 whose parent is at top 2 gets top 3, in the context's units.
            var areaTop = 0f;
            var areaLeft = 0f;
            var zIndex = 0;
            // Parent is read unguarded here, so the area must have a parent. Border-box sizing
            // keeps borders and padding inside the given width and height.
            var position = string.Format(
                CultureInfo.InvariantCulture,
                "width:{0};height:{1};" +
                    "top:{2};left:{3};" +
                    "z-index:{4};" +
                    "box-sizing:border-box;-moz-box-sizing:border-box;-webkit-box-sizing:border-box;position:absolute;",
                HtmlStyleHelper.GetTranslatedLength(layoutArea.Width, context.MainContext.Units),
                HtmlStyleHelper.GetTranslatedLength(layoutArea.Height, context.MainContext.Units),
                HtmlStyleHelper.GetTranslatedLength(layoutArea.Top - layoutArea.Parent.Top - (areaTop / 2), context.MainContext.Units),
                HtmlStyleHelper.GetTranslatedLength(layoutArea.Left - layoutArea.Parent.Left - (areaLeft / 2), context.MainContext.Units),
                zIndex);
            var properties = new NameValueCollection() { { "style", position } };
            // This div stays open until the EndElement after the children.
            context.BodyWriter.StartDivWithAttributes(properties);

            WriteDocumentMapLinks(context, layoutArea, null);
            WriteTocLink(context, layoutArea, null);
            
            if (layoutArea.InteractivityAreas != null && layoutArea.InteractivityAreas.Count > 0)
            {
                GrapeCity.QuaveRen.Extensibility.Rendering.Components.IAction action = LayoutAreaExtensionsPublic.GetAction(layoutArea);
                // The lambda renders the children inside the link element, so they become the
                // link's content.
                LinkRenderer.RenderLink(context, a => BuildChildButton(context, layoutArea), action, null, null, null, null, true);
            }
            else
                BuildChildButton(context, layoutArea);

            context.BodyWriter.EndElement();
            context.BodyWriter.WriteEmptyLine();
        }

        private void BuildChildButton(IPageContext context, ILayoutArea layoutArea)
        {
            if (layoutArea.Children != null)
            {
                // Overflow placeholders and areas flagged to be skipped are left out, and a child
                // with no renderer is silently dropped.
                foreach (var child in layoutArea.Children.Where(x => !HtmlStyleHelper.IsOverflowPlaceholder(x)))
                {
                    if (HtmlStyleHelper.ShouldSkipRendering(child))
                        continue;
                    var rndr = context.MainContext.GetRenderer(child);
                    if (rndr != null)
                        rndr.RenderArea(context, child, RenderInfo.Empty);
                }
            }
        }
    }
}
