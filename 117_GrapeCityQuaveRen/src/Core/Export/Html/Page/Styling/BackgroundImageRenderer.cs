/*
 * Renders a report image as a CSS background on a div instead of an img element.
 * RenderImageContent builds one style string and registers it with the style manager as a per-page
 * class. The string sets the box size from the area in twips, or 100% when filling the container.
 * It adds a background-size chosen by the sizing mode and a position taken from source alignment
 * or from the image's own alignment. Some cases put the background div inside an outer div that
 * hides overflow. WriteImageElement writes the area's div attributes, and CompleteImageRender ends
 * one element.
 */
namespace GrapeCity.QuaveRen.Core.Export.Html.Page.Styling
{
    using Core;
    using Export;
    using Html;
    using Page;
    using System;
    using System.Collections.Specialized;
    using System.Drawing;
    using System.Globalization;
    using System.Text;
    using GrapeCity.QuaveRen.Extensibility.Layout;
    using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
    using PageReportModel;

    internal sealed class BackgroundImageRenderer: ImageRendererBase
    {
        protected override void RenderImageContent(IPageContext context, ILayoutArea area, IImage image, ImageSizing sizing, SizeF imageSize, string imageUrl, bool useSourceAlignment, bool suppressBorder, bool fillContainer)
        {
            // Opens the div that carries the tooltip. If preventClass is set further down, this
            // div becomes the outer clipping wrapper and a second div carries the background.
            context.BodyWriter.StartElement("div");
            var unit = context.MainContext.Units;
            var tooltip = area.ContentRange.Owner.ToolTip;
            if (!string.IsNullOrEmpty(tooltip))
            {
                context.BodyWriter.AddAttribute("title", tooltip);
            }
            var sb = new StringBuilder();
            sb.Append("background-repeat:no-repeat;background-origin:content-box;");
            sb.Append("background-image:url('" + imageUrl + "');");
            sb.Append("box-sizing:border-box;-moz-box-sizing:border-box;-webkit-box-sizing:border-box;");

            // The four outputs are paddings in twips. They are subtracted from the item size below
            // to get the box the image is drawn into.
            GetAreaPadding(area, out var borderLeft, out var borderTop, out var borderRight, out var borderBottom);

            if (!fillContainer)
            {
                // Without fillContainer the div gets an explicit size converted from the area's
                // twips into the context units, plus the area's border and margin styles.
                sb.Append(String.Format("width:{0};height:{1};", Length.FromTwips(area.Width, unit), Length.FromTwips(area.Height, unit)));
                sb.Append(GetBorderMarginStyle(area, unit));
            }
            else
            {
                sb.Append("width:100%;height:100%;");
            }

            var cr = area.ContentRange as IStaticContentRange;
            // A static content range supplies the item size, and the area size is used otherwise.
            // For example, ItemWidth 1440 with 60 twips of padding on each side leaves imageWidth
            // 1320.
            var imageWidth = (cr?.ItemWidth ?? area.Width) - borderLeft - borderRight;
            var imageHeight = (cr?.ItemHeight ?? area.Height) - borderTop - borderBottom;
            var preventClass = false;
            switch (sizing)
            {
                case ImageSizing.Fit:
                    if(fillContainer)
                    {
                        sb.Append("background-size:100% 100%;");
                    }
                    else
                    {
                        // Dividing by 20 converts twips to points, rounded to two decimals, so
                        // imageWidth 1320 becomes 66pt. InvariantCulture keeps the decimal point a
                        // dot.
                        sb.Append(String.Format(CultureInfo.InvariantCulture, "background-size: {0}pt {1}pt;",
                            Math.Round(imageWidth / 20, 2),
                            Math.Round(imageHeight / 20, 2)
                        ));
                    }
                    break;

                case ImageSizing.FitProportional:
                    if (fillContainer)
                    {
                        sb.Append("background-size:contain;");
                    }
                    else
                    {
                        // A zero image dimension emits no background-size, which leaves the
                        // browser default.
                        if(imageSize.Width != 0 && imageSize.Height != 0)
                        {
                            //scale rate :
                            var scale = Math.Max(imageSize.Width / imageWidth , imageSize.Height / imageHeight);

                            sb.Append(string.Format(CultureInfo.InvariantCulture, "background-size: {0}pt {1}pt;",
                                Math.Round(imageSize.Width / scale / 20, 2),
                                Math.Round(imageSize.Height / scale / 20, 2)
                            ));
                        }
                    }
                    break;
                    
                case ImageSizing.AutoSize:
                case ImageSizing.Clip:
                    if (imageSize.Width != 0 && imageSize.Height != 0)
                    {
                        // Wrapping is forced when the image is larger than the box on a side that
                        // has padding, or when source alignment is used together with any padding.
                        // The outer div then clips the overflow.
                        if(borderRight > 0 && imageSize.Width > imageWidth ||
                            borderBottom > 0 && imageSize.Height > imageHeight ||
                            useSourceAlignment && (borderRight > 0  || borderLeft > 0 || borderBottom > 0 || borderTop > 0)
                        )
                        {
                            preventClass = true;
                        }
                        // AutoSize and Clip keep the image's natural size in points (twips / 20)
                        // without scaling.
                        sb.Append(string.Format(CultureInfo.InvariantCulture, "background-size: {0}pt {1}pt;", Math.Round(imageSize.Width / 20, 2), Math.Round(imageSize.Height / 20, 2)));
                    }
                break;
            }

            // SVG images are always wrapped in the clipping div, whatever the sizing mode.
            if (preventClass == false && image.MimeType == "image/svg+xml")
            {
                preventClass = true;
            }

			var srcAlignmentStyle = "";
            if (useSourceAlignment && area.ContentRange is IStaticContentRange)
            {
                srcAlignmentStyle = ImageRendererBase.GetBackgroundPositionStyle((IStaticContentRange) area.ContentRange, unit);
            }
            if (String.IsNullOrEmpty(srcAlignmentStyle))
            {
                // With no source-alignment style, AutoSize emits no position. The other modes map
                // "middle" to the CSS keyword "center" and pass other alignment values through
                // unchanged.
                if (sizing != ImageSizing.AutoSize)
                {
                    sb.Append("background-position-x:" + (image.HorizontalAlignment.ToLower() == "middle" ? "center" : image.HorizontalAlignment) + ";");
                    sb.Append("background-position-y:" + (image.VerticalAlignment.ToLower() == "middle" ? "center" : image.VerticalAlignment) + ";");
                }
            }
            else
            {
                sb.Append(srcAlignmentStyle);
            }

            if (preventClass)
            {
                // This class is added before the nested div starts, so it lands on the outer div.
                // The nested div then receives the background class below.
                context.BodyWriter.AddAttribute("class", context.MainContext.StyleManager.GetStyleName("width:100%;height:100%;overflow:hidden;", context.PageNumber));
                context.BodyWriter.StartElement("div");
            }
            if (sb.Length > 0)
            {
                context.BodyWriter.AddAttribute("class", context.MainContext.StyleManager.GetStyleName(sb.ToString(), context.PageNumber));
            }
            if (suppressBorder)
            {
                context.BodyWriter.AddAttribute("border", "0");
            }
            // Closes the background div, and then the wrapper too when one was opened.
            context.BodyWriter.EndElement();
            if (preventClass)
            {
                context.BodyWriter.EndElement();
            }
        }

        protected override void WriteImageElement(ILayoutArea area, IPageContext context, RenderInfo info, NameValueCollection attributes)
        {
			WriteAreaAttributes(context, area, info, "div", attributes);
            context.BodyWriter.WriteEmptyLine();
		}

        protected override void CompleteImageRender(IPageContext context)
        {
            context.BodyWriter.WriteEmptyLine();
            context.BodyWriter.EndElement();
        }
    }
}
