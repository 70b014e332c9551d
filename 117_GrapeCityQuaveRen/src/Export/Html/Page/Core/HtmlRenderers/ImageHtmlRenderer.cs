/*
 * Renders an image report item as a div whose CSS background is the image, and does not emit an
 * img element. RenderImgTag builds one style string covering box model, size, background-size for
 * the item's sizing mode and either partial-image or alignment positioning. It registers that
 * string as a class with the page's style manager. When the image may overflow its padding, or is
 * SVG, an extra overflow-hidden div is added. RenderOpenTag and RenderCloseTag wrap the whole
 * output in an outer div, with line breaks around the content.
 */
using System.Collections.Specialized;
using System.Drawing;
using System.Globalization;
using System.Text;
using GrapeCity.QuaveRen.Export.Html.Page.Core.Renderers;
using GrapeCity.QuaveRen.Export.Html.Page.Tools;
using GrapeCity.QuaveRen.Rendering.Components;
using IImage = GrapeCity.QuaveRen.Extensibility.Rendering.Components.IImage;
using GrapeCity.QuaveRen.Core.Export.Html.Page;
using GrapeCity.QuaveRen.Core.Export.Html.Page.Renderers;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using HtmlUtils = GrapeCity.QuaveRen.Export.Html.Page.Tools.HtmlUtils;

namespace GrapeCity.QuaveRen.Export.Html.Page.Core.HtmlRenderers
{
    internal sealed class ImageHtmlRenderer : ImageRenderer
    {
        protected override void RenderImgTag(
            IPageRenderingContext context,
            ILayoutArea layoutArea,
            IImage image,
            PageReportModel.ImageSizing realImageSizing,
            SizeF realImageSize,
            string src,
            bool isPartialImage,
            bool isLink,
            bool inTable)
        {
            context.BodyWriter.RenderBeginTag("div");

            PageElementStateManager styleManager = context.MainContext.StyleManager;

            // The tooltip comes from the owner of the area's content range, so it appears on every
            // piece of an image split across pages.
            string tooltip = layoutArea.ContentRange.Owner.ToolTip;
            if (!string.IsNullOrEmpty(tooltip))
            {
                context.BodyWriter.AddAttribute("title", tooltip);
            }

            PageReportModel.Length.Unit unit = context.MainContext.Units;

            var sb = new StringBuilder();

            sb.Append("background-repeat:no-repeat;");
            sb.Append("background-origin:content-box;");
            sb.Append("background-image:url('" + src + "');");
            sb.Append("box-sizing:border-box;");
            sb.Append("-moz-box-sizing:border-box;");
            sb.Append("-webkit-box-sizing:border-box;");

            GetPadding(layoutArea, out var paddingLeft, out var paddingTop, out var paddingRight, out var paddingBottom);

            // Outside a table the div gets explicit width, height and border margins from the
            // layout area; inside one it fills the cell at 100%.
            if (!inTable)
            {
                sb.Append($"width:{PageReportModel.Length.FromTwips(layoutArea.Width, unit)};" +
                          $"height:{PageReportModel.Length.FromTwips(layoutArea.Height, unit)};");

                sb.Append(GetBorderMargins(layoutArea, unit));
            }
            else
            {
                sb.Append("width:100%;" +
                          "height:100%;");
            }

            // The box the image is sized against is the item's declared size minus padding.
            float actualAreaWidthNoMarginsAndBorders = ((IReportItem)image).Width.ToTwips() - paddingLeft - paddingRight;
            float actualAreaHeightNoMarginsAndBorders = ((IReportItem)image).Height.ToTwips() - paddingTop - paddingBottom;

            bool needWrapper = false;

            switch (realImageSizing)
            {
                case PageReportModel.ImageSizing.Fit:
                    if (inTable)
                    {
                        sb.Append("background-size:100% 100%;");
                    }
                    else
                    {
                        // Twips are divided by 20 to give points and rounded to two places: 2880
                        // by 1440 twips gives "144pt 72pt". InvariantCulture keeps the decimal
                        // point a dot.
                        sb.Append(string.Format(CultureInfo.InvariantCulture,
                            "background-size: {0}pt {1}pt;", System.Math.Round(actualAreaWidthNoMarginsAndBorders/20, 2), System.Math.Round(actualAreaHeightNoMarginsAndBorders/20, 2)));
                    }

                    break;
                case PageReportModel.ImageSizing.FitProportional:
                    if (inTable)
                    {
                        sb.Append("background-size:contain;");
                    }
                    else if (realImageSize.Width != 0 &&
                             realImageSize.Height != 0) // prevent divide by zero exceptions
                    {
                        // The larger scale factor is used so both sides fit: a 4000x2000 image in
                        // a 2000x2000 box gives ratio 2, so 2000x1000, written as 100pt 50pt.
                        float ratio = System.Math.Max(realImageSize.Width/actualAreaWidthNoMarginsAndBorders,
                                                      realImageSize.Height/actualAreaHeightNoMarginsAndBorders);
                        sb.Append(string.Format(CultureInfo.InvariantCulture,
                            "background-size: {0}pt {1}pt;", System.Math.Round(realImageSize.Width/ratio/20, 2), System.Math.Round(realImageSize.Height/ratio/20, 2)));
                    }

                    break;
                case PageReportModel.ImageSizing.Clip:
                case PageReportModel.ImageSizing.AutoSize:
                {
                    // Clip and AutoSize use the image's own size; a zero width or height writes no
                    // background-size at all, and the same holds for FitProportional outside
                    // tables.
                    if (realImageSize.Width != 0 && realImageSize.Height != 0) // prevent divide by zero exceptions
                    {
                        // A wrapper is needed when right padding exists and the image is wider
                        // than the box, when bottom padding exists and the image is taller, or
                        // when a partial image has any padding; && binds tighter than ||.
                        needWrapper =
                            paddingRight > 0 && realImageSize.Width > actualAreaWidthNoMarginsAndBorders ||
                            paddingBottom > 0 && realImageSize.Height > actualAreaHeightNoMarginsAndBorders ||
                            isPartialImage &&
                            (paddingLeft > 0 || paddingTop > 0 || paddingRight > 0 || paddingBottom > 0);

                        sb.Append(string.Format(CultureInfo.InvariantCulture,
                            "background-size: {0}pt {1}pt;", System.Math.Round(realImageSize.Width/20, 2), System.Math.Round(realImageSize.Height/20, 2)));
                    }
                }

                    break;
            }

            if (!needWrapper && image.MimeType == "image/svg+xml")
            {
                needWrapper = true;
            }

            string partialImagePositionStyle = string.Empty;
            // Only static content ranges supply a partial-image position; any other range falls
            // back to alignment positioning.
            if (isPartialImage && layoutArea.ContentRange is IStaticContentRange)
            {
                partialImagePositionStyle = GetPartialImageStyle((IStaticContentRange)layoutArea.ContentRange, unit);
            }

            if (string.IsNullOrEmpty(partialImagePositionStyle))
            {
                // AutoSize gets no background position. "middle" in any letter case becomes the
                // CSS "center", and other alignment values are passed through as they are.
                if (realImageSizing != PageReportModel.ImageSizing.AutoSize)
                {
                    sb.Append(
                        "background-position-x:" + (image.HorizontalAlignment.ToLower() == "middle" ? "center" : image.HorizontalAlignment) + ";");
                    sb.Append(
                        "background-position-y:" + (image.VerticalAlignment.ToLower() == "middle" ? "center" : image.VerticalAlignment) + ";");
                }
            }
            else
            {
                sb.Append(partialImagePositionStyle);
            }

            // As elsewhere with this writer, attributes follow RenderBeginTag. So when a wrapper
            // is used, the first div takes the title and the overflow-hidden class, and the second
            // div takes the background class.
            if (needWrapper)
            {
                //div is used to hide the exterior when the picture is larger than the container
                context.BodyWriter.AddAttribute("class",
                                                styleManager.GetStyleName(
                                                    "width:100%;" +
                                                    "height:100%;" +
                                                    "overflow:hidden;",
                                                    context.PageNumber));

                context.BodyWriter.RenderBeginTag("div");
            }

            if (sb.Length > 0)
            {
                context.BodyWriter.AddAttribute("class",
                                                styleManager.GetStyleName(sb.ToString(), context.PageNumber));
            }

            if (isLink)
            {
                context.BodyWriter.AddAttribute("border", "0");
            }

            // Closes the background div, then the wrapper if one was opened, so only the divs
            // opened in this method are closed here.
            context.BodyWriter.RenderEndTag();

            if (needWrapper)
            {
                context.BodyWriter.RenderEndTag();
            }
        }

        protected override void RenderOpenTag(
            ILayoutArea layoutArea,
            IPageRenderingContext context,
            RenderInfo renderInfo,
            NameValueCollection attributes)
        {
            WriteOpeningTag(context, layoutArea, renderInfo, "div", attributes);
            context.BodyWriter.WriteLine();
        }

        protected override void RenderCloseTag(IPageRenderingContext context)
        {
            context.BodyWriter.WriteLine();
            context.BodyWriter.RenderEndTag();
        }
    }
}
