/*
 * Writes one report item's layout area into page HTML as an image. Render gets an IImageRenderer
 * for the item from the factory. A chart in stream output mode gets only its wrapper and anchors,
 * and RenderData supplies the content. Any other item is rendered to an ImageInfo and written in
 * one of three ways: saved to a separate stream and linked by src (with a cid: prefix in mail
 * mode), written as inline SVG markup in a span, or embedded as data in the img src. The fixed
 * order is: RenderData, the subclass's opening tag, TOC entry, bookmark, TOC bookmark, the image
 * element, an optional image map, then the subclass's closing tag.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using GrapeCity.QuaveRen.Core.Export.Html.Page;
using GrapeCity.QuaveRen.Core.Export.Html.Page.Renderers;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Export.Html.Page.Tools;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Interactivity;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Rendering.Tools;
namespace GrapeCity.QuaveRen.Export.Html.Page.Core.Renderers
{
    /// <summary>
    /// Subclasses must supply RenderOpenTag and RenderCloseTag, which enclose everything Render
    /// writes; the virtual hooks below let them add data, background handling, map markup and alt
    /// text.
    /// </summary>
    internal abstract class ReportItemImageRenderer : ReportItemRendererBase
    {
        /// <summary>
        /// Used on every Render call to look up the IImageRenderer for the area's report item.
        /// </summary>
        private readonly IRenderersFactory _renderersFactory;
        public ReportItemImageRenderer(IRenderersFactory renderersFactory)
        {
            _renderersFactory = renderersFactory;
        }
        /// <summary>
        /// Nothing is written for an area whose ContentRange is null.
        /// </summary>
        internal override void Render(IPageRenderingContext context, ILayoutArea layoutArea, RenderInfo renderInfo)
        {
            if (layoutArea.ContentRange != null)
            {
                // True only when the item is a chart, the context is the concrete
                // PageRenderingContext and HtmlSettings ask for stream chart output; null settings
                // make it false.
                var isReportItemChart = layoutArea.ReportItem is GrapeCity.QuaveRen.Extensibility.Rendering.Components.DV.IChart && context is PageRenderingContext && ((PageRenderingContext)context).MainContext.HtmlSettings?.OutputChart == DataOutputType.Stream;

                // The name is used three ways: as the key for the external image stream, as the
                // unique id passed to RenderData, and as the suffix of the image map id.
                string imageName = context.MainContext.GetImageName(layoutArea.ContentRange.Owner.Name, context);
                var renderer = _renderersFactory.GetRenderer<IImageRenderer>(layoutArea.ReportItem);
                NameValueCollection attributes = new NameValueCollection();
                // Returns before any markup is written, so an item with no image renderer leaves
                // no wrapper tag in the page.
                if (renderer == null)
                    return;
                if (isReportItemChart)
                {
                    // The chart path never calls the image renderer; RenderData gets the attribute
                    // collection before the opening tag consumes it.
                    RenderData(context, layoutArea, imageName, attributes);
                    RenderOpenTag(layoutArea, context, renderInfo.AddFlags(RenderOptions.NoPadding), attributes);
                    RenderTocEntry(context, layoutArea);
                    RenderBookmark(context, layoutArea);
                    RenderTocBookmark(context, layoutArea);
                    RenderCloseTag(context);
                    return;
                }
                // If there is no image or no image stream, the method returns and nothing at all
                // is written, not even the wrapper.
                ImageInfo image = renderer.Render(layoutArea, HtmlUtils.GetMimeType(context), new SizeF(96, 96));
                if (image == null || image.Stream == null)
                    return;
                if (image != null)
                {
                    // The base UseBackgroundImageStyle returns false, so unless a subclass
                    // overrides it, the wrapper is marked NoBackground whenever the area has no
                    // background color.
                    if (string.IsNullOrEmpty(HtmlUtils.GetAreaBackgroundColor(layoutArea)) && !UseBackgroundImageStyle(context, layoutArea))
                    {
                        renderInfo = renderInfo.AddFlags(RenderOptions.NoBackground);
                    }
                }
                // The wrapper gets an id from DeferredContents when the item is delayed-hidden or
                // any interactivity area is a drill-through action; this needs the concrete
                // context and a non-null DeferredContents.
                if (context is PageRenderingContext && context.MainContext.DeferredContents != null &&
                    (layoutArea.ReportItem.IsDelayedHidded() ||
                     (layoutArea.InteractivityAreas != null &&
                      layoutArea.InteractivityAreas.Any(x => x.Action?.ActionType == ActionType.DrillThrough))))
                {
                    attributes.Add("id", context.MainContext.DeferredContents.Add(layoutArea, renderInfo, context.PageNumber));
                }
                // RenderData must run before RenderOpenTag because the opening tag writes out
                // whatever attributes have been collected by then.
                RenderData(context, layoutArea, imageName, attributes);
                RenderOpenTag(layoutArea, context, renderInfo.AddFlags(RenderOptions.NoPadding), attributes);
                RenderTocEntry(context, layoutArea);
                RenderBookmark(context, layoutArea);
                RenderTocBookmark(context, layoutArea);
                // True only for a non-null, non-empty list of interactivity areas.
                bool hasImageMap = layoutArea.InteractivityAreas?.Count > 0;
                // Images are embedded inline when there are no settings, or when EmbedImages is on
                // and MHT output is off; otherwise they go to a separate stream.
                bool createImageTag = context.MainContext.HtmlSettings == null || (context.MainContext.HtmlSettings.EmbedImages && !context.MainContext.HtmlSettings.MhtOutput);
                if (!createImageTag || context.MainContext.IsMailMessageMode)
                {
                    // The image bytes are copied into the stream the main context provides, and
                    // the using block disposes that stream before the uri is written.
                    var imageStream = context.MainContext.GetImageStream(imageName, image.MimeType);
                    using (var stream = imageStream.Stream)
                    {
                        image.Stream.CopyTo(stream);
                    }
                    string src = HtmlUtils.GetSrcUri(imageStream.Uri, context);
                    if (context.MainContext.IsMailMessageMode)
                        src = "cid:" + src;
                    context.BodyWriter.RenderBeginTag("img");
                    context.BodyWriter.AddAttribute("src", src);
                    context.BodyWriter.AddAttribute("alt", GetAltAttributeText(layoutArea.ReportItem));
                }
                else if (image.MimeType == "image/svg+xml" && !hasImageMap)
                {
                    // SVG with no image map is wrapped in a span, and the SVG markup is written as
                    // its content further down.
                    context.BodyWriter.RenderBeginTag("span");
                }
                else
                {
                    context.BodyWriter.RenderBeginTag("img");
                    // All other cases embed the image data directly in the src attribute.
                    context.BodyWriter.AddAttribute(
                        "src",
                        HtmlRenderingExtensionImageManager.ConvertImageData(image.Stream, image.MimeType));
                    context.BodyWriter.AddAttribute("alt", GetAltAttributeText(layoutArea.ReportItem));
                }
                
                string toolTip = layoutArea.ContentRange.Owner.ToolTip;
                if (!string.IsNullOrEmpty(toolTip))
                {
                    context.BodyWriter.AddAttribute("title", toolTip);
                }

                bool hasImageMapTag = false;
                string imageMapId = string.Empty;
                if (hasImageMap)
                {
                    // For example, imageName "Image1" gives map id "reportItemImageMap_Image1" and
                    // usemap "#reportItemImageMap_Image1".
                    imageMapId = "reportItemImageMap_" + imageName;
                    context.BodyWriter.AddAttribute("usemap", "#" + imageMapId);
                    context.BodyWriter.AddAttribute("style", "border : none");
                    // The map element is written only when settings exist and output is not MHT.
                    hasImageMapTag = context.MainContext.HtmlSettings != null && !context.MainContext.HtmlSettings.MhtOutput;
                }
                // The element's size is the area's size converted to the context's units, followed
                // by the negative border margins from GetBorderMargins.
                var units = context.MainContext.Units;
                string width = layoutArea.Width.GetTranslatedLength(units);
                string height = layoutArea.Height.GetTranslatedLength(units);

                StringBuilder style = new StringBuilder();
                style.Append(StyleFromWidthHeight(width, height));
                style.Append(GetBorderMargins(layoutArea, units));

                context.BodyWriter.AddAttribute("style", style.ToString());

                if (createImageTag && image.MimeType == "image/svg+xml" && !hasImageMap)
                {
                    // Reads the whole image stream as text and writes it as the span's content.
                    context.BodyWriter.Write(new StreamReader(image.Stream).ReadToEnd());
                }

                // The img or span is closed before the map, so the map is its sibling inside the
                // wrapper, which RenderCloseTag closes last.
                context.BodyWriter.RenderEndTag();

                if (hasImageMapTag)
                {
                    RenderImageMap(context, layoutArea, imageMapId);
                }

                RenderCloseTag(context);
            }
        }

        protected abstract void RenderOpenTag(ILayoutArea layoutArea, IPageRenderingContext context, RenderInfo renderInfo,
                        NameValueCollection attributes);

        protected abstract void RenderCloseTag(IPageRenderingContext context);

        /// <summary>
        /// Only non-zero sides produce a declaration, each with the negated border width; for
        /// example, a border only on top gives a single margin-top entry. With no borders the
        /// result is an empty string.
        /// </summary>
        protected static string GetBorderMargins(ILayoutArea layoutArea, Length.Unit units)
        {
            var borders = layoutArea.GetAreaBorderWidths(units, true);
            Length top = borders.Top, left = borders.Left, right = borders.Right, bottom = borders.Bottom;
            return
                (top.IsZero ? string.Empty : $"margin-top:{-top};") +
                (left.IsZero ? string.Empty : $"margin-left:{-left};") +
                (right.IsZero ? string.Empty : $"margin-right:{-right};") +
                (bottom.IsZero ? string.Empty : $"margin-bottom:{-bottom};");
        }
        protected virtual bool UseBackgroundImageStyle(IPageRenderingContext context, ILayoutArea layoutArea)
        {
            return false;
        }

        /// <summary>
        /// Empty in the base class; it receives the image name as uniqueID and may add attributes
        /// before the opening tag is written.
        /// </summary>
        protected virtual void RenderData(IPageRenderingContext context, ILayoutArea layoutArea, string uniqueID,
            NameValueCollection attr) { }

        /// <summary>
        /// Writes a named map element with one link area per region piece of each interactivity
        /// area, drawn through DefaultInteractivityRenderer.RenderLink.
        /// </summary>
        protected virtual void RenderImageMap(IPageRenderingContext context, ILayoutArea layoutArea, string imageMapId)
        {
            context.BodyWriter.RenderBeginTag("map");
            context.BodyWriter.AddAttribute("name", imageMapId);

            foreach (var area in layoutArea.InteractivityAreas)
            {
                // Regions are offset by the area's negated Left and Top so coordinates are
                // relative to the image; for example, with Left 100 a point at x 150 becomes 50.
                foreach (var mapArea in GetImageMapAreas(area.Region, -layoutArea.Left, -layoutArea.Top))
                {
                    DefaultInteractivityRenderer.RenderLink(context, null, area.Action, null, null, mapArea, null, false);
                }
            }

            context.BodyWriter.RenderEndTag();
        }

        /// <summary>
        /// A lazy iterator: the region is compiled when enumeration starts, rectangle entities
        /// become rect areas and every other entity becomes a polygon of offset points.
        /// </summary>
        protected static IEnumerable<ImageMapArea> GetImageMapAreas(RegionEx region, float offsetX, float offsetY)
        {
            var compiledRegion = region.Compile();
            foreach (var entity in compiledRegion.Entities)
            {
                if (entity.IsRect)
                {
                    var rect = entity.Rectangle;
                    rect.Offset(offsetX, offsetY);
                    yield return ImageMapArea.Rect(rect);
                }
                else
                {
                    yield return ImageMapArea.Polygon(entity.Points.Select(x => new PointF(x.X + offsetX, x.Y + offsetY)).ToList());
                }
            }
        }

        /// <summary>
        /// Uses the accessible description when the item implements IAccessibleItem and the
        /// description is non-empty; otherwise it uses the item's Name.
        /// </summary>
        protected virtual string GetAltAttributeText(IReportItem reportItem)
        {
            var accessibleItem = reportItem as IAccessibleItem;
            if (!string.IsNullOrEmpty(accessibleItem?.AccessibleDescription))
            {
                return accessibleItem?.AccessibleDescription;
            }
            return reportItem.Name;
        }
    }
}
