/*
 * Renders an image item as an HTML td that holds an img whose src is a cid: reference.
 * WriteImageElement opens the td and appends text-align and vertical-align, taken from the image's
 * alignments, to any style already in the attributes. RenderImageContent writes the img with a
 * size style derived from the sizing mode. CompleteImageRender writes the single end tag for the
 * td. Clip sizing wraps the img in a div of the area size with hidden overflow, so only the part
 * that fits is shown.
 */
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Globalization;
using System.Text;
using GrapeCity.QuaveRen.Core.Export.Html.Page.Renderers;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;

namespace GrapeCity.QuaveRen.Core.Export.Html.Page.Styling
{
    internal sealed class ImageRenderer : ImageRendererBase
    {
        /// <summary>
        /// Computes the img size from the sizing mode and the generated box: the owner item's
        /// design size, or the area size when the design size is zero, minus the area padding. Clip
        /// uses the image's real size, and FitProportional sets only one dimension. Without
        /// addSizeParams, the other modes leave both dimensions to fall back to 100%. AutoSize, or
        /// a real size with a zero side, writes no style at all.
        /// </summary>
        protected override void RenderImageContent(IPageContext context, ILayoutArea area, IImage image, ImageSizing sizing, SizeF realSize, string src, bool addSizeParams, bool makeNoBorder, bool targetIsNative)
        {
            src = "cid:" + src;
            // The div fixes the visible box to the area size, and border-box keeps borders inside
            // that size. The div is closed after the img at the end of this method.
            if (sizing == ImageSizing.Clip)
            {
                context.BodyWriter.StartDiv("style", String.Format("width:{0};height:{1};overflow:hidden;box-sizing:border-box;-moz-box-sizing:border-box;-webkit-box-sizing:border-box;", HtmlStyleHelper.GetTranslatedLength(area.Width, context.MainContext.Units),
                                                                    HtmlStyleHelper.GetTranslatedLength(area.Height, context.MainContext.Units)));
            }
            context.BodyWriter.StartElement("img");
            context.BodyWriter.AddAttribute("src", src);
            var toolTip = area.ContentRange.Owner.ToolTip;
            if (!String.IsNullOrEmpty(toolTip))
            {
                context.BodyWriter.AddAttribute("title", toolTip);
            }
            StringBuilder sb = new StringBuilder();
            if (sizing != ImageSizing.AutoSize && realSize.Width > 0 && realSize.Height > 0)
            {
                string attrWidth = null;
                string attrHeight = null;
                // The design size is read in twips and takes precedence over the laid-out area
                // size; a zero value falls back to the area size below.
                var designWidth = area.ContentRange.Owner.Width.ToTwips();
                var designHeight = area.ContentRange.Owner.Height.ToTwips();
                float extraWidth, extraHeight, extraRight, extraBottom;
                ImageRendererBase.GetAreaPadding(area, out extraWidth, out extraHeight, out extraRight, out extraBottom);
                float genWidth = ((designWidth == 0) ? area.Width : designWidth) - extraWidth - extraRight;
                float genHeight = ((designHeight == 0) ? area.Height : designHeight) - extraHeight - extraBottom;

                if (sizing == ImageSizing.Clip)
                {
                    attrWidth = HtmlStyleHelper.GetTranslatedLength(realSize.Width, context.MainContext.Units);
                    attrHeight = HtmlStyleHelper.GetTranslatedLength(realSize.Height, context.MainContext.Units);
                }
                else if (sizing == ImageSizing.FitProportional)
                {
                    // Worked example: a generated box of 1440x720 and a real size of 720x720 give
                    // scaleWidth 2 and scaleHeight 1, so zoom is 1. The height limits, so only
                    // attrWidth is set (720 translated) and the height falls back to 100%. When
                    // the width limits instead, only attrHeight is set.
                    var scaleWidth = genWidth / realSize.Width;
                    var scaleHeight = genHeight / realSize.Height;
                    var zoom = Math.Min(scaleWidth, scaleHeight);
                    if (scaleWidth < scaleHeight)
                        attrHeight = HtmlStyleHelper.GetTranslatedLength(realSize.Height * zoom, context.MainContext.Units);
                    else
                        attrWidth = HtmlStyleHelper.GetTranslatedLength(realSize.Width * zoom, context.MainContext.Units);
                }

                // For a static content range with addSizeParams, the sizes are replaced by
                // percentages of the range slice, after a background-position style taken from the
                // range. A range end that is not greater than its start means the slice runs to
                // the generated size.
                if (addSizeParams && area.ContentRange is IStaticContentRange)
                {
                    var staticContentRange = (IStaticContentRange)area.ContentRange;
                    sb.Append(ImageRendererBase.GetBackgroundPositionStyle(staticContentRange, context.MainContext.Units));

                    float contentRangeWidth = (staticContentRange.EndHorzRange > staticContentRange.StartHorzRange ?
                        staticContentRange.EndHorzRange : genWidth) - staticContentRange.StartHorzRange;
                    float contentRangeHeight = (staticContentRange.EndVertRange > staticContentRange.StartVertRange ?
                        staticContentRange.EndVertRange : genHeight) - staticContentRange.StartVertRange;
                    
                    double percentWidth;
                    double percentHeight;
                    if (sizing == ImageSizing.Clip)
                    {
                        // Clip measures the real image size against the slice rather than the
                        // generated size.
                        percentWidth = Math.Round(100 * realSize.Width / contentRangeWidth);
                        percentHeight = Math.Round(100 * realSize.Height / contentRangeHeight);
                    }
                    else
                    {
                        // Example: a slice from 0 to 720 of an item whose generated width is 1440
                        // gives contentRangeWidth 720 and percentWidth 200, so the img is drawn
                        // twice as wide as its cell.
                        percentWidth = Math.Round(100 * genWidth / contentRangeWidth);
                        percentHeight = Math.Round(100 * genHeight / contentRangeHeight);
                        if (sizing == ImageSizing.FitProportional)
                        {
                            // For FitProportional, only the dimension set above is recomputed, as
                            // the real size over the generated size; the other dimension keeps the
                            // generated ratio.
                            if (!String.IsNullOrEmpty(attrWidth))
                                percentWidth = Math.Round(100 * realSize.Width / genWidth);
                            if (!String.IsNullOrEmpty(attrHeight))
                                percentHeight = Math.Round(100 * realSize.Height / genHeight);
                        }
                    }
                    attrWidth = string.Format(CultureInfo.InvariantCulture, "{0}%", percentWidth);
                    attrHeight = string.Format(CultureInfo.InvariantCulture, "{0}%", percentHeight);
                }
                // A dimension that is still null is written as 100%, stretching that side to the
                // cell.
                sb.Append(AreaRendererBase.GetSizeStyle(attrWidth ?? "100%", attrHeight ?? "100%"));
            }
            if (sb.Length > 0)
            {
                context.BodyWriter.AddAttribute("style", sb.ToString());
            }

            if (makeNoBorder)
                context.BodyWriter.AddAttribute("border", "0");

            context.BodyWriter.EndElement();
            if (sizing == ImageSizing.Clip)
            {
                context.BodyWriter.EndElement();
            }
        }

        protected override void WriteImageElement(ILayoutArea area, IPageContext context, RenderInfo info, NameValueCollection attributes)
        {
            IStyle style = area.GetStyle();

            // The image is the content range's owner, not the area's report item. A null range or
            // a non-image owner skips the alignment styles.
            IImage image = area.ContentRange?.Owner as IImage;

            if (style != null && image != null)
            {
                string halign = image.HorizontalAlignment?.ToLower(CultureInfo.InvariantCulture);
                string valign = image.VerticalAlignment?.ToLower(CultureInfo.InvariantCulture);
                // Existing style text is kept and the alignments are appended to it. Values are
                // lowercased with the invariant culture, and empty alignments default to left and
                // top.
                StringBuilder sb = new StringBuilder(attributes.Get("style") ?? string.Empty);
                sb.AppendFormat("text-align:{0};", String.IsNullOrEmpty(halign) ? "left" : halign);
                sb.AppendFormat("vertical-align:{0};", String.IsNullOrEmpty(valign) ? "top" : valign);
                attributes["style"] = sb.ToString();
            }
            // As with the other cell renderers here, positioning, overflow hiding and shifting are
            // turned off because the grid places the td.
            info = info.AddFlags(RenderOptions.NoPositioning | RenderOptions.HideOverflowStyle | RenderOptions.NotShifted);
            WriteAreaAttributes(context, area, info, "td", attributes);
        }

        /// <summary>
        /// Writes one end tag, closing the td opened in WriteImageElement.
        /// </summary>
        protected override void CompleteImageRender(IPageContext context)
        {
            context.BodyWriter.EndElement();
        }
    }
}
