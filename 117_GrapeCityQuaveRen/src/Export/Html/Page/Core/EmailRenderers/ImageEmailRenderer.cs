/*
 * Renders report images into e-mail HTML, rewriting each image source to a cid: reference so that
 * it points at an inline message part. RenderOpenTag opens a table cell whose style carries the
 * image's horizontal and vertical alignment, RenderImgTag writes the img element, and
 * RenderCloseTag ends the cell. RenderImgTag works out the CSS size from the sizing mode. Clip
 * wraps the picture in a fixed-size div with hidden overflow, and FitProportional scales one side
 * to fit the padded box. A partial image with a static content range is sized in percentages of
 * that range.
 */
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Globalization;
using System.Text;
using GrapeCity.QuaveRen.Core.Export.Html.Page;
using GrapeCity.QuaveRen.Core.Export.Html.Page.Renderers;
using GrapeCity.QuaveRen.Export.Html.Page.Core.Renderers;
using GrapeCity.QuaveRen.Export.Html.Page.Tools;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;

namespace GrapeCity.QuaveRen.Export.Html.Page.Core.EmailRenderers
{
    internal sealed class ImageEmailRenderer : ImageRenderer
    {
        protected override void RenderImgTag( IPageRenderingContext context, ILayoutArea layoutArea, IImage image,
            ImageSizing realImageSizing, SizeF realImageSize, string src, bool isPartialImage, bool isLink, bool inTable )
        {
            src = "cid:" + src;
            // For Clip, the div takes the layout area's size with border-box sizing and hidden
            // overflow, so a larger picture is cut at the area's edges. The div is closed after
            // the img at the end of the method.
            if( realImageSizing == ImageSizing.Clip )
            {
                context.BodyWriter.WriteCustomDivTag( "style", string.Format(
                    "width:{0};height:{1};overflow:hidden;box-sizing:border-box;-moz-box-sizing:border-box;-webkit-box-sizing:border-box;",
                    HtmlUtils.GetTranslatedLength( layoutArea.Width, context.MainContext.Units ),
                    HtmlUtils.GetTranslatedLength( layoutArea.Height, context.MainContext.Units ) ) );
            }

            context.BodyWriter.RenderBeginTag( "img" );
            context.BodyWriter.AddAttribute( "src", src );

            // The tooltip becomes a title attribute only when it is non-empty.
            var toolTipValue = layoutArea.ContentRange.Owner.ToolTip;
            if( !string.IsNullOrEmpty( toolTipValue ) )
            {
                context.BodyWriter.AddAttribute( "title", toolTipValue );
            }

            var style = new StringBuilder();
            // A size is computed only for modes other than AutoSize and only when both image sides
            // are positive. Otherwise the img gets no size style.
            if( realImageSizing != ImageSizing.AutoSize && realImageSize.Width > 0 && realImageSize.Height > 0 )
            {
                string width = null;
                string height = null;
                var ownerWidthTwips = layoutArea.ContentRange.Owner.Width.ToTwips();
                var ownerHeightTwips = layoutArea.ContentRange.Owner.Height.ToTwips();
                GetPadding( layoutArea, out var paddingLeft, out var paddingTop, out var paddingRight,
                    out var paddingBottom );
                // The available box is the owner's size in twips, or the layout area's size when
                // that is zero, less the padding on both sides.
                var fullWidth = ( ownerWidthTwips == 0 ? layoutArea.Width : ownerWidthTwips ) - paddingLeft -
                                paddingRight;
                var fullHeight = ( ownerHeightTwips == 0 ? layoutArea.Height : ownerHeightTwips ) - paddingTop -
                                 paddingBottom;
                if( realImageSizing == ImageSizing.Clip )
                {
                    width = HtmlUtils.GetTranslatedLength( realImageSize.Width, context.MainContext.Units );
                    height = HtmlUtils.GetTranslatedLength( realImageSize.Height, context.MainContext.Units );
                }
                else if( realImageSizing == ImageSizing.FitProportional )
                {
                    // Only the side that limits the fit is set, and the other stays null and
                    // becomes 100% below. Example: box 1000 by 2000, image 500 by 500. xRatio 2 is
                    // below yRatio 4, so the height is 500 x 2 = 1000 and the width falls back to
                    // 100%.
                    var xRatio = fullWidth / realImageSize.Width;
                    var yRatio = fullHeight / realImageSize.Height;
                    var ratio = Math.Min( xRatio, yRatio );
                    if( xRatio < yRatio )
                    {
                        height = HtmlUtils.GetTranslatedLength( realImageSize.Height * ratio, context.MainContext.Units );
                    }
                    else
                    {
                        width = HtmlUtils.GetTranslatedLength( realImageSize.Width * ratio, context.MainContext.Units );
                    }
                }

                // On each axis, the visible range runs from the start of the content range to its
                // end, or to the full box when the end is not past the start. The img is then
                // sized as a percentage of that range, next to the style from
                // GetPartialImageStyle. Example: a full height of 2000 with a vertical range from
                // 0 to 1000 gives 100 x 2000 / 1000 = 200%.
                if( isPartialImage && layoutArea.ContentRange is IStaticContentRange contentRange )
                {
                    style.Append( GetPartialImageStyle( contentRange, context.MainContext.Units ) );
                    var horizontalRange = ( contentRange.EndHorzRange > contentRange.StartHorzRange
                        ? contentRange.EndHorzRange
                        : fullWidth ) - contentRange.StartHorzRange;
                    var verticalRange = ( contentRange.EndVertRange > contentRange.StartVertRange
                        ? contentRange.EndVertRange
                        : fullHeight ) - contentRange.StartVertRange;
                    double widthPercent;
                    double heightPercent;
                    // Clip sizes by the picture's own size and the other modes by the full box.
                    // For FitProportional, each side that was set above is replaced by the
                    // picture's size as a share of the box.
                    if( realImageSizing == ImageSizing.Clip )
                    {
                        widthPercent = Math.Round( 100 * realImageSize.Width / horizontalRange );
                        heightPercent = Math.Round( 100 * realImageSize.Height / verticalRange );
                    }
                    else
                    {
                        widthPercent = Math.Round( 100 * fullWidth / horizontalRange );
                        heightPercent = Math.Round( 100 * fullHeight / verticalRange );
                        if( realImageSizing == ImageSizing.FitProportional )
                        {
                            if( !string.IsNullOrEmpty( width ) )
                            {
                                widthPercent = Math.Round( 100 * realImageSize.Width / fullWidth );
                            }

                            if( !string.IsNullOrEmpty( height ) )
                            {
                                heightPercent = Math.Round( 100 * realImageSize.Height / fullHeight );
                            }
                        }
                    }

                    // Invariant culture keeps the number format independent of the current locale.
                    width = string.Format( CultureInfo.InvariantCulture, "{0}%", widthPercent );
                    height = string.Format( CultureInfo.InvariantCulture, "{0}%", heightPercent );
                }

                // Any side still unset becomes 100%.
                style.Append( StyleFromWidthHeight( width ?? "100%", height ?? "100%" ) );
            }

            if( style.Length > 0 )
            {
                context.BodyWriter.AddAttribute( "style", style.ToString() );
            }

            // For a linked image, border=0 keeps the picture free of a link border.
            if( isLink )
            {
                context.BodyWriter.AddAttribute( "border", "0" );
            }

            context.BodyWriter.RenderEndTag();

            // Closes the clipping div opened at the start.
            if( realImageSizing == ImageSizing.Clip )
            {
                context.BodyWriter.RenderEndTag();
            }
        }

        protected override void RenderOpenTag( ILayoutArea layoutArea, IPageRenderingContext context, RenderInfo renderInfo, NameValueCollection attributes )
        {
            var contentStyle = layoutArea.GetStyle();
            var image = layoutArea.ContentRange?.Owner as IImage;
            if( contentStyle != null && image != null )
            {
                // Alignment names are lowercased with the invariant culture for use as CSS values.
                // Missing names default to left and top.
                var horizontalAlignment = image.HorizontalAlignment?.ToLower( CultureInfo.InvariantCulture );
                var verticalAlignment = image.VerticalAlignment?.ToLower( CultureInfo.InvariantCulture );
                // The alignment rules are appended after any existing style, so they come later in
                // the declaration list than any earlier alignment.
                var style = new StringBuilder( attributes.Get( "style" ) ?? string.Empty );

                style.AppendFormat( "text-align:{0};", string.IsNullOrEmpty( horizontalAlignment )
                    ? "left"
                    : horizontalAlignment );

                style.AppendFormat( "vertical-align:{0};", string.IsNullOrEmpty( verticalAlignment )
                    ? "top"
                    : verticalAlignment );

                attributes[ "style" ] = style.ToString();
            }

            // The cell gets no positioning, hidden overflow and no shifting, whether or not the
            // alignment style was added.
            renderInfo = renderInfo.AddFlags( RenderOptions.NoPositioning | RenderOptions.HideOverflowStyle | RenderOptions.NotShifted );
            WriteOpeningTag( context, layoutArea, renderInfo, "td", attributes );
        }

        protected override void RenderCloseTag( IPageRenderingContext context )
        {
            context.BodyWriter.RenderEndTag();
        }
    }
}
