/*
 * Renders a container area as a div, with two paths. When splitting is allowed and the report item
 * is split, the fragment goes into a clipping wrapper whose bounds are widened by the border
 * widths. Otherwise a div is written that takes its overflow style from a scrollable parent
 * rectangle, and the children go inside it, wrapped in a link when the area has interactivity
 * areas. On an HTML page, a delayed-hidden item is registered as deferred content, and the
 * returned bookmark becomes the element id. Children render in ascending ZIndex order, and a
 * single space is written when none renders.
 */
namespace GrapeCity.QuaveRen.Core.Export.Html.Page.Styling
{
    using System.Collections.Specialized;
    using System.Linq;

    using GrapeCity.QuaveRen.Core.Export.Html.Page.Renderers;
    using GrapeCity.QuaveRen.Extensibility.Layout;
    using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
    using GrapeCity.QuaveRen.PageReportModel;
    using GrapeCity.QuaveRen.Rendering.Components;
    using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;

    internal sealed class SplittingLayoutAreaRenderer : AreaRendererBase
    {
        /// <summary>
        /// Set once by the constructor; when false, the split path is never taken.
        /// </summary>
        private readonly bool _allowSplitting;

        /// <summary>
        /// Initializes a new instance of the <see cref="SplittingLayoutAreaRenderer"/> class
        /// </summary>
        public SplittingLayoutAreaRenderer(bool allowSplitting)
        {
            _allowSplitting = allowSplitting;
        }

        internal override void RenderArea(IPageContext context, ILayoutArea layoutArea, RenderInfo options)
        {
            if (layoutArea.ContentRange == null)
                return;

            var properties = new System.Collections.Specialized.NameValueCollection();

            // Both the constructor flag and the helper's split check must hold.
            var isPartOfSplittedRectangle = _allowSplitting && HtmlStyleHelper.IsReportItemSplittedInCpl(layoutArea);

            if (context is HtmlPage)
            {
                if (context?.MainContext.DeferredContents != null)
                {
                    // The deferred-content registration returns a bookmark, which becomes the
                    // element id so the content can be located later.
                    if (ReportItemExtensions.IsDelayedHidded(layoutArea.ReportItem))
                    {
                        var bookmark = context?.MainContext.DeferredContents.Add(layoutArea, options, context.PageNumber);
                        properties["id"] = bookmark;
                    }
                }
            }

            if (isPartOfSplittedRectangle)
            {
                // The split path opens and closes its own elements, so it returns here instead of
                // reaching the shared EndElement below; a deferred id goes on a wrapping div.
                if (properties["id"] != null)
                    context.BodyWriter.StartDivWithAttributes(new NameValueCollection { { "id", properties["id"] } });
                RenderPartOfSplittedRectangle(context, layoutArea, options);
                if (properties["id"] != null)
                    context.BodyWriter.EndElement();
                return;
            }
            else
            {
                string overflow = "";
                // Only Hidden and Auto add a style; any other overflow value, or a parent that is
                // not a scrollable rectangle, leaves the style empty. The parent must be non-null
                // here.
                if (layoutArea.Parent.ReportItem is IScrollableRectangle mainRectangle)
                    switch (mainRectangle.Overflow)
                    {
                        case Overflow.Hidden: overflow = "overflow:hidden;"; break;
                        case Overflow.Auto: overflow = "overflow:auto;background-attachment:fixed;"; break;
                    }
                properties.Add("style", overflow);
                WriteAreaAttributes(context, layoutArea, options, "div", properties);
                WriteDocumentMapLinks(context, layoutArea, null);
                WriteBookmark(context, layoutArea);
                WriteTocLink(context, layoutArea, null);

                if (layoutArea.InteractivityAreas != null && layoutArea.InteractivityAreas.Count > 0)
                {
                    GrapeCity.QuaveRen.Extensibility.Rendering.Components.IAction action = LayoutAreaExtensionsPublic.GetAction(layoutArea);
                    // Wrapping the children in the link makes the whole child tree act as the
                    // area's action.
                    LinkRenderer.RenderLink(context, (a) => BuildChildrenControlTree(context, layoutArea), action, null, null, null, null, true);
                }
                else
                    BuildChildrenControlTree(context, layoutArea);
            }

            // Closes the div opened by WriteAreaAttributes on the non-split path.
            context.BodyWriter.EndElement();
        }

        /// <summary>
        /// Renders only part of reportItem (in case of splitting)
        /// </summary>
        private void RenderPartOfSplittedRectangle(IPageContext context, ILayoutArea layoutArea, RenderInfo options)
        {
            // A missing parent counts as origin 0, so the offsets become the area's own top and
            // left.
            var top = layoutArea.Parent?.Top ?? 0;
            var left = layoutArea.Parent?.Left ?? 0;

            var outerTop = layoutArea.Top - top;
            var outerLeft = layoutArea.Left - left;

            var borderWidth = HtmlStyleHelper.GetAreaBorderWidths(layoutArea, context.MainContext.Units, true);
            // The wrapper grows by the borders on both sides and shifts up and left by the leading
            // border, so borders stay inside the clip. Width 2in with 0.1in borders becomes 2.2in,
            // and left 1in becomes 0.9in.
            var position =
                $"width:{(Length)HtmlStyleHelper.GetTranslatedLength(layoutArea.Width, context.MainContext.Units) + borderWidth.Left + borderWidth.Right};" +
                $"height:{(Length)HtmlStyleHelper.GetTranslatedLength(layoutArea.Height, context.MainContext.Units) + borderWidth.Top + borderWidth.Bottom};" +
                $"left:{(Length)HtmlStyleHelper.GetTranslatedLength(outerLeft, context.MainContext.Units) - borderWidth.Left};" +
                $"top:{(Length)HtmlStyleHelper.GetTranslatedLength(outerTop, context.MainContext.Units) - borderWidth.Top};" +
                $"position:absolute;overflow:hidden;box-sizing:border-box;-moz-box-sizing:border-box;-webkit-box-sizing:border-box;";
            var properties = new NameValueCollection() { { "style", position } };

            // Overflow hidden on this outer div clips the fragment of the split item to this
            // area's bounds.
            context.BodyWriter.StartDivWithAttributes(properties);

            // The inner element gets the NotShifted flag and a fresh collection, so the outer
            // style is not repeated on it.
            WriteAreaAttributes(context, layoutArea, options.AddFlags(RenderOptions.NotShifted), "div", new System.Collections.Specialized.NameValueCollection());

            WriteDocumentMapLinks(context, layoutArea, null);
            WriteBookmark(context, layoutArea);
            WriteTocLink(context, layoutArea, null);
            // The space keeps the inner element from being empty before it is closed.
            context.BodyWriter.WriteRawContent(" ");
            context.BodyWriter.EndElement();

            // The children are written as siblings of the inner element, still inside the clipping
            // div.
            BuildChildrenControlTree(context, layoutArea);

            // Closes the outer clipping div.
            context.BodyWriter.EndElement();
        }

        private static void BuildChildrenControlTree(IPageContext context, ILayoutArea layoutArea)
        {
            var hasNoChild = true;
            if (layoutArea.Children != null)
                foreach (var child in layoutArea.Children.Where(x => !HtmlStyleHelper.IsOverflowPlaceholder(x)).OrderBy(x => x.ReportItem?.ZIndex ?? 0))
                {
                    if (HtmlStyleHelper.ShouldSkipRendering(child))
                        continue;
                    var rndr = context.MainContext.GetRenderer(child);
                    if (rndr != null)
                    {
                        rndr.RenderArea(context, child, RenderInfo.Empty);
                        hasNoChild = false;
                    }
                }
            // The space keeps the element from being empty when no child had a renderer or every
            // child was skipped.
            if (hasNoChild)
                context.BodyWriter.WriteRawContent(" ");
        }
    }
}
