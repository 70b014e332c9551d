/*
 * Writes an image report item into Word HTML output as a VML rectangle whose imagedata element
 * points to a saved image file. Render supplies a deferred call that asks the image renderer for
 * PNG data. RenderImage saves that data through ImageCache and remembers the saved file name per
 * report item key, so items without render-time expressions are saved once and reused. It then
 * emits the markup inside the default wrapper: bookmarks, the image shape type, and the v:rect
 * element whose style comes from GetStyle.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components;

namespace GrapeCity.QuaveRen.Export.Word.Internal
{
    /// <summary>
    /// Renders image report items as VML shapes.
    /// </summary>
    internal sealed class WordImageRenderer : WordRendererBase
    {
        private readonly IImageRenderer _imageRenderer;
        private readonly IntrinsicImageRenderer _intrinsicImageRenderer;
        /// <summary>
        /// Maps report item keys to saved file names. Only items without render-time expressions
        /// are added, so repeated renders of such an item reuse the first saved file instead of
        /// producing the image again.
        /// </summary>
        private readonly Dictionary<ReportItemKey, string> _files = new Dictionary<ReportItemKey, string>();

        public WordImageRenderer(IImageRenderer imageRenderer, IntrinsicImageRenderer intrinsicImageRenderer)
        {
            _imageRenderer = imageRenderer;
            _intrinsicImageRenderer = intrinsicImageRenderer;
        }

        public override void Render(ILayoutArea layoutArea, RenderContext context)
        {
            // The image is produced through a delegate so the image renderer runs only when no
            // cached file name can be used.
            RenderImage(layoutArea, () => _imageRenderer.Render(layoutArea, "image/png", SizeF.Empty), context);
        }

        private void RenderImage(ILayoutArea area, Func<ImageInfo> getImage, RenderContext context)
        {
            var reportItem = area.ContentRange.Owner;
            if (reportItem == null)
                return;

            var key = (reportItem as IReportItemRenderInfo);
            string realImageFileName;
            // The cache lookup is skipped when the item is not IReportItemRenderInfo or has
            // render-time expressions, so those items get a fresh image on every render.
            if (key == null || key.HasRenderTimeExpressions || !_files.TryGetValue(key.Key, out realImageFileName))
            {
                var image = getImage();
                // A null image or missing stream writes nothing at all, not even the bookmarks.
                if (image?.Stream == null)
                    return;

                var fileName = GetImageFileName(area, image.MimeType);
                // The name returned by SaveImage may differ from the requested one; the returned
                // name is the one cached and used as the src.
                realImageFileName = ImageCache.SaveImage(image, fileName, context);
                var key1 = (reportItem as IReportItemRenderInfo);
                // Add cannot hit a duplicate here: this condition matches the earlier lookup on
                // the same key, which has just failed.
                if (key1 != null && !key1.HasRenderTimeExpressions)
                    _files.Add(key1.Key, realImageFileName);
            }
            WrapAndExecuteAction(context, DefaultWrapperTag, (ctx) =>
            {
                ctx.WordHtmlWriter.WriteBookmark(area.ReportItem.Bookmark);
                WriteTocBookmark(ctx, area);
                _intrinsicImageRenderer.WriteImageShapeType(ctx);
                RenderImageElement(ctx, ctx.WordHtmlWriter, realImageFileName, reportItem, area);
            });
        }

        private string GetStyle(ILayoutArea area, RenderContext ctx)
        {
            var style = new StringBuilder();
            // Areas that need relative positioning omit absolute positioning, but size and
            // location styles are appended either way.
            if (!WordStyleHelper.NeedsRelativePosition(area)) style.Append("position:absolute;");
            style.Append(GetSizeStyle(area, null));
            style.Append(GetLocationStyle(area, ctx));
            return style.ToString();
        }

        /// <summary>
        /// Renders the Image element.
        /// </summary>
        /// <param name="ctx">Render context.</param>
        /// <param name="htmlWriter">The html writer</param>
        /// <param name="fileName">The file name</param>
        /// <param name="reportItem">The report item</param>
        /// <param name="area">The Layout area.</param>
        private void RenderImageElement(RenderContext ctx, WordHtmlWriter htmlWriter, string fileName,
            IReportItem reportItem, ILayoutArea area)
        {
            if (!string.IsNullOrEmpty(reportItem.Bookmark))
            {
                htmlWriter.WriteBeginTag("a");
                htmlWriter.WriteAttribute("name", reportItem.Bookmark);
                htmlWriter.EndTag();
            }

            htmlWriter.WriteBeginTag("v:rect");
            var actionLink = WordStyleHelper.GetActionLink(area.GetAction());
            if (!string.IsNullOrEmpty(actionLink))
                htmlWriter.WriteAttribute("Href", actionLink);
            htmlWriter.WriteAttribute("id", _intrinsicImageRenderer.GenerateShapeId());
            htmlWriter.WriteAttribute("type", "#_x0000_t75");
            htmlWriter.WriteAttribute("stroked", "f");
            // The last argument tells RenderBackgroundColor whether the area also has a background
            // image key.
            RenderBackgroundColor(htmlWriter, WordStyleHelper.GetCSSColor(reportItem.Style.BackgroundColor),
                !string.IsNullOrEmpty(ctx.ImageManager.GetBackgroundImageKey(area, ctx)));
            var style = GetStyle(area, ctx);
            htmlWriter.WriteStyle(style);

            var needsRelativePosition = WordStyleHelper.NeedsRelativePosition(area);
            var renderDefaultBorder = UseDefaultBorder(reportItem.Style);

            // Border choice: an absolutely positioned area with the default border style gets
            // RenderBorder inside the open rect. Otherwise a group border is rendered after the
            // rect, using the same style string. Relatively positioned areas get neither.
            if (!needsRelativePosition && renderDefaultBorder)
                RenderBorder(htmlWriter, reportItem.Style, false);
            htmlWriter.WriteBeginTag("v:imagedata");
            htmlWriter.WriteAttribute("src", fileName);
            htmlWriter.CloseTag();
            htmlWriter.WriteEndTag("v:imagedata");
            htmlWriter.WriteLine();
            htmlWriter.WriteEndTag("v:rect");
            htmlWriter.WriteLine();

            if (!needsRelativePosition && !renderDefaultBorder)
            {
                RenderGroupBorder(area, htmlWriter, reportItem.Style, style);
            }
        }

        private string GetImageFileName(ILayoutArea area, string mimeType)
        {
            var reportItem = area.ContentRange.Owner;
            var ext = ImageCache.GetFileExtension(mimeType);
            string fileName;
            // If the extension is ".png", a data scope with Id 3 on an item named Image1 gives
            // "Image1_3.png". A negative Id, or an item that is not a data scope, gives
            // "Image1.png", and a section uses its SectionType instead.
            if (area is ILayoutSection section)
                fileName = section.SectionType + ext;
            else if (reportItem is IDataScope dataScope && dataScope.Id >= 0)
                fileName = string.Format("{0}_{1}{2}", reportItem.Name, dataScope.Id, ext);
            else
                fileName = reportItem.Name + ext;
            return fileName;
        }
    }
}
