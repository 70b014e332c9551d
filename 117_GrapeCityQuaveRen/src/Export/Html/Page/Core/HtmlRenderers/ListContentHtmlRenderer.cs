/*
 * Renders the content of a list item as an absolutely positioned div, sized and placed relative to
 * its parent area. Inside it, each visible, non-zero-size child is rendered through the renderer
 * the main context selects for that child. When the area carries interactivity, child rendering is
 * handed to DefaultInteractivityRenderer as a callback together with the area's action.
 */
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.Core.Export.Html.Page;
using GrapeCity.QuaveRen.Export.Html.Page.Core.Renderers;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Export.Html.Page.Tools;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components;

namespace GrapeCity.QuaveRen.Export.Html.Page.Core.HtmlRenderers
{
    internal sealed class ListContentHtmlRenderer : ReportItemRendererBase
    {
        #region Methods

        private const string PositionStyleString = "width:{0};height:{1};top:{2};left:{3};z-index:{4};";

        internal override void Render(IPageRenderingContext context, ILayoutArea layoutArea, RenderInfo renderInfo)
        {
            if (layoutArea.ContentRange == null)
                return;

            var topShift = 0f;
            var leftShift = 0f;

            var zIndex = 0;

            // Positions are relative to the parent area, so layoutArea.Parent must not be null
            // here; z-index is fixed at 0.
            var style = string.Format(CultureInfo.InvariantCulture,
                "width:{0};height:{1};top:{2};left:{3};z-index:{4};box-sizing:border-box;-moz-box-sizing:border-box;-webkit-box-sizing:border-box;position:absolute;",
                HtmlUtils.GetTranslatedLength(layoutArea.Width, context.MainContext.Units),
                HtmlUtils.GetTranslatedLength(layoutArea.Height, context.MainContext.Units),
                HtmlUtils.GetTranslatedLength(layoutArea.Top - layoutArea.Parent.Top - topShift / 2f, context.MainContext.Units),
                HtmlUtils.GetTranslatedLength(layoutArea.Left - layoutArea.Parent.Left - leftShift / 2f, context.MainContext.Units),
                zIndex);

            var attributes = new NameValueCollection { { "style", style } };
            // The div opens before the TOC and bookmark markup, so that markup ends up inside it.
            context.BodyWriter.WriteCustomDivTag(attributes);
            RenderTocEntry(context, layoutArea);
            RenderTocBookmark(context, layoutArea);
            if (layoutArea.InteractivityAreas != null && layoutArea.InteractivityAreas.Count > 0)
            {
                var action = layoutArea.GetAction();
                // RenderLink receives the child rendering as a callback, so the children are
                // emitted while the link markup is being written.
                DefaultInteractivityRenderer.RenderLink(
                    context,
                    (isLink) => RenderChildren(context, layoutArea),
                    action);
            }
            else
            {
                RenderChildren(context, layoutArea);
            }
            // WriteLine after the end tag only adds a line break to the output.
            context.BodyWriter.RenderEndTag();
            context.BodyWriter.WriteLine();
        }

        private void RenderChildren(IPageRenderingContext context, ILayoutArea layoutArea)
        {
            if (layoutArea.Children == null) 
                return;

            // Zero-size children are filtered out first and hidden ones skipped; a child with no
            // renderer is dropped without output.
            foreach (var child in layoutArea.Children.Where(x=> !HtmlUtils.IsZeroSize(x)))
            {
                if (HtmlUtils.IsHidden(child))
                    continue;
                var renderer = context.MainContext.GetRenderer(child);
                // Children get RenderInfo.Empty, so flags passed to this content, such as
                // DelayedVisible, are not carried down.
                renderer?.Render(context, child, RenderInfo.Empty);
            }
        }
        #endregion
    }
}
