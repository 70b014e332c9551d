/*
 * Renders a rectangle item as HTML divs in one of two layouts. When splitting is allowed and
 * HtmlUtils reports the item as split, RenderSplittedRectangle writes a clipping container holding
 * the rectangle's own box followed by its children. Otherwise a single div holds the children,
 * with overflow rules taken from a scrollable parent. In both layouts RenderChildren writes the
 * visible, non-zero-size children in ZIndex order, and any deferred-content id goes on the
 * outermost element written here.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using System.Collections.Specialized;
using GrapeCity.QuaveRen.Core.Export.Html.Page;
using GrapeCity.QuaveRen.Core.Export.Html.Page.Renderers;
using GrapeCity.QuaveRen.Export.Html.Page.Core.Renderers;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.PageReportModel;
using System.Linq;
using GrapeCity.QuaveRen.Export.Html.Page.Tools;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;

namespace GrapeCity.QuaveRen.Export.Html.Page.Core.HtmlRenderers
{
    internal sealed class RectangleHtmlRenderer : ReportItemRendererBase
    {
        #region Fields

        /// <summary>
        /// Set once at construction; when false the split layout is never used, whatever the area
        /// reports.
        /// </summary>
        private readonly bool _allowSplitting;

        #endregion

        #region Constructors

        public RectangleHtmlRenderer(bool allowSplitting)
        {
            _allowSplitting = allowSplitting;
        }

        #endregion

        #region Methods

        internal override void Render(IPageRenderingContext context, ILayoutArea layoutArea, RenderInfo renderInfo)
        {
            if (layoutArea.ContentRange == null)
                return;

            NameValueCollection attributes = new NameValueCollection();

            if (context is PageRenderingContext pageContext)
            {
                // Registered as deferred content before either branch runs; the split path writes the
                // id on a wrapping div.
                if (context?.MainContext.DeferredContents != null && layoutArea.ReportItem.IsDelayedHidded())
                {
                    var id = context?.MainContext.DeferredContents.Add(layoutArea, renderInfo, context.PageNumber);
                    attributes["id"] = id;
                }
            }

            var splitted = _allowSplitting && HtmlUtils.IsReportItemSplittedInCpl(layoutArea);
            if (splitted)
            {
                // The split layout writes its own container, so the deferred id gets an extra
                // wrapping div that is opened here and closed after the split rendering.
                if (attributes["id"] != null)
                    context.BodyWriter.WriteCustomDivTag(new NameValueCollection { { "id", attributes["id"] } });
                RenderSplittedRectangle(context, layoutArea, renderInfo);
                if (attributes["id"] != null)
                    context.BodyWriter.RenderEndTag();
            }
            else
            {
                var style = "";
                // The overflow rule comes from the parent area's report item, not this one;
                // Overflow values other than Hidden and Scroll leave the style empty.
                if (layoutArea.Parent.ReportItem is IScrollableRectangle rect)
                {
                    switch (rect.Overflow)
                    {
                        case Overflow.Hidden:
                            style = "overflow:hidden;";
                            break;
                        case Overflow.Scroll:
                            style = "overflow:auto;background-attachment:fixed;";
                            break;
                    }
                }

                attributes.Add("style", style);
                // The overflow style reaches WriteOpeningTag through the attributes collection,
                // along with the deferred id if one was registered.
                WriteOpeningTag(context, layoutArea, renderInfo, "div", attributes);

                RenderTocEntry(context, layoutArea);
                RenderBookmark(context, layoutArea);
                RenderTocBookmark(context, layoutArea);
                // With interactivity, RenderLink receives the child rendering as a callback.
                if (layoutArea.InteractivityAreas != null && layoutArea.InteractivityAreas.Count > 0)
                {
                    var action = layoutArea.GetAction();
                    DefaultInteractivityRenderer.RenderLink(
                        context,
                        (isLink) => RenderChildren(context, layoutArea),
                        action);
                }
                else
                {
                    RenderChildren(context, layoutArea);
                }
                context.BodyWriter.RenderEndTag();
            }
        }

        private void RenderSplittedRectangle(IPageRenderingContext context, ILayoutArea layoutArea, RenderInfo renderInfo)
        {
            var parentTop = layoutArea.Parent?.Top ?? 0;
            var parentLeft = layoutArea.Parent?.Left ?? 0;

            // Offsets are relative to the parent area, with 0 used when there is no parent.
            var top = layoutArea.Top - parentTop;
            var left = layoutArea.Left - parentLeft;

            // Border widths are fetched in output units so they can be added directly to the
            // translated lengths below.
            var borderWithss = HtmlUtils.GetAreaBorderWidths(layoutArea, context.MainContext.Units, absolute: true);

            // The container grows by the borders on both sides and moves up and left by the top
            // and left borders; for example, width W with left and right borders of 2 becomes W +
            // 4, and its left edge moves 2 to the left.
            var style = string.Format("width:{0};", (Length)HtmlUtils.GetTranslatedLength(layoutArea.Width, context.MainContext.Units) + borderWithss.Left + borderWithss.Right)
                 + string.Format("height:{0};", (Length)HtmlUtils.GetTranslatedLength(layoutArea.Height, context.MainContext.Units) + borderWithss.Top + borderWithss.Bottom)
                 + string.Format("left:{0};", (Length)HtmlUtils.GetTranslatedLength(left, context.MainContext.Units) - borderWithss.Left)
                 + string.Format("top:{0};", (Length)HtmlUtils.GetTranslatedLength(top, context.MainContext.Units) - borderWithss.Top)
                + "position:absolute;overflow:hidden;box-sizing:border-box;-moz-box-sizing:border-box;-webkit-box-sizing:border-box;";
            var containerAtributes = new NameValueCollection { { "style", style } };

            context.BodyWriter.WriteCustomDivTag(containerAtributes);

            // The rectangle's own box gets the NotShifted flag and is closed right after its TOC
            // and bookmark markup, with a space as content.
            WriteOpeningTag(context, layoutArea, renderInfo.AddFlags(RenderOptions.NotShifted), "div", new NameValueCollection());
            RenderTocEntry(context, layoutArea);
            RenderBookmark(context, layoutArea);
            RenderTocBookmark(context, layoutArea);
            context.BodyWriter.Write(" ");
            context.BodyWriter.RenderEndTag();

            // Children become siblings of that box inside the clipping container rather than
            // nested in it, and the second RenderEndTag closes the container.
            RenderChildren(context, layoutArea);
            context.BodyWriter.RenderEndTag();
        }

        private static void RenderChildren(IPageRenderingContext context, ILayoutArea layoutArea)
        {
            var rectangleEmpty = true;
            if (layoutArea.Children != null)
            {
                // OrderBy is stable, so children with equal ZIndex keep their layout order; areas
                // without a report item sort as ZIndex 0.
                foreach (var child in layoutArea.Children.Where(x => !HtmlUtils.IsZeroSize(x)).OrderBy(x => x.ReportItem == null ? 0 : x.ReportItem.ZIndex))
                {
                    if (HtmlUtils.IsHidden(child))
                        continue;
                    var renderer = context.MainContext.GetRenderer(child);
                    if (renderer != null)
                    {
                        // Children get RenderInfo.Empty, so flags on the rectangle are not passed
                        // down.
                        renderer.Render(context, child, RenderInfo.Empty);
                        rectangleEmpty = false;
                    }
                }
            }

            // When nothing was rendered (no children, all hidden or zero-size, or no renderer
            // found), a space is written so the div is not empty.
            if (rectangleEmpty)
            {
                context.BodyWriter.Write(" ");
            }
        }
        #endregion
    }
}
