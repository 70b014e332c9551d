/*
 * Renders a report check box into e-mail HTML as a table cell that holds a nested table, where a
 * check-mark picture sits beside the content in a cell chosen by CheckAlignment. RenderOpenTag
 * opens the outer cell, the nested table and any cells that come before the content, and it ends
 * with a cell left open for the content. RenderCloseTag writes the cells that follow and closes
 * everything. The _layoutArea field carries the item from one call to the other, so each open must
 * be closed on the same instance before the next open.
 */
using System.Collections.Specialized;
using System.IO;
using GrapeCity.QuaveRen.Core.Export.Html.Page;
using GrapeCity.QuaveRen.Core.Export.Html.Page.Renderers;
using GrapeCity.QuaveRen.Export.Html.Page.Core.Renderers;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;

namespace GrapeCity.QuaveRen.Export.Html.Page.Core.EmailRenderers
{
    internal sealed class CheckBoxEmailRenderer : TextboxEmailRenderer
    {
        /// <summary>
        /// Null after the plain fallback in RenderOpenTag, which tells RenderCloseTag to close only
        /// the outer cell.
        /// </summary>
        private ILayoutArea _layoutArea;

        /// <summary>
        /// Writes an img whose source is the image-manager source for the checked or the unchecked
        /// PNG, picked by Checked. The cid: prefix makes the mail client resolve it to an inline
        /// message part. Both callers reach this only after the item is known to be an ICheckBox,
        /// so the cast holds.
        /// </summary>
        private void RenderDecorations( IPageRenderingContext context, ILayoutArea layoutArea )
        {
            var cb = (ICheckBox)layoutArea.ReportItem;

            context.BodyWriter.RenderBeginTag( "img" );
            context.BodyWriter.AddAttribute( "style", "display:inline-block;" );
            context.BodyWriter.AddAttribute( "src", "cid:" +
                ( cb.Checked ? context.MainContext.ImageManager.GetImageSrc( context.MainContext.ImageManager.GetImageKey( new MemoryImage { Value = new ImageInfo( new MemoryStream( CheckedImage ), "image/png" ) }, null, context ) )
                   : context.MainContext.ImageManager.GetImageSrc( context.MainContext.ImageManager.GetImageKey( new MemoryImage { Value = new ImageInfo( new MemoryStream( UncheckedImage ), "image/png" ) }, null, context ) ) ) );
            context.BodyWriter.RenderEndTag();
        }

        /// <summary>
        /// Each PNG is read from the embedded resource on first use and then kept for the life of
        /// this renderer instance.
        /// </summary>
        private byte[] _checkedImage;
        private byte[] CheckedImage => _checkedImage ?? ( _checkedImage = GetImage( "CheckBoxChecked.png" ) );
        private byte[] _uncheckedImage;
        private byte[] UncheckedImage => _uncheckedImage ?? ( _uncheckedImage = GetImage( "CheckBoxUnchecked.png" ) );

        /// <summary>
        /// Reads the whole resource stream, sized by its Length, and disposes the reader and the
        /// stream before returning.
        /// </summary>
        private static byte[] GetImage( string imageName )
        {
            using( var image = GrapeCity.QuaveRen.Core.Export.Html.Page.Resources.R.GetResource( imageName ) )
            {
                using( var reader = new BinaryReader( image ) )
                {
                    return reader.ReadBytes( (int)image.Length );
                }
            }
        }

        protected override void RenderOpenTag( ILayoutArea layoutArea, IPageRenderingContext context, RenderInfo renderInfo, NameValueCollection attributes )
        {
            // The value returned by AddFlags replaces the parameter, so both WriteOpeningTag calls
            // below get these flags.
            renderInfo = renderInfo.AddFlags( RenderOptions.NoPositioning | RenderOptions.HideOverflowStyle | RenderOptions.NotShifted );
            var contentStyle = layoutArea.GetStyle();
            var checkBox = layoutArea.ReportItem as ICheckBox;
            // Without a style or a check-box item, only a plain cell is opened, with no picture
            // and no nested table.
            if( contentStyle == null || checkBox == null )
            {
                _layoutArea = null;
                WriteOpeningTag( context, layoutArea, renderInfo, "td", attributes );
                return;
            }

            var checkAlignment = checkBox.CheckAlignment;
            _layoutArea = layoutArea;
            WriteOpeningTag( context, layoutArea, renderInfo, "td", attributes );
            context.BodyWriter.WriteCustomTag( "table",
                ReportItemContainerEmailRenderer.GetTableAttributes( true ) );
            context.BodyWriter.RenderBeginTag( "tr" );
            context.BodyWriter.RenderBeginTag( "td" );
            // Top alignments and MiddleLeft/MiddleCenter write the picture before the content.
            // Example, TopLeft: row one gets [picture][&nbsp;] and row two gets [&nbsp;][content],
            // a two-by-two grid. MiddleLeft and MiddleCenter give the single row
            // [picture][content].
            if( checkAlignment == CheckAlignment.TopLeft || checkAlignment == CheckAlignment.TopCenter ||
                checkAlignment == CheckAlignment.TopRight || checkAlignment == CheckAlignment.MiddleLeft ||
                checkAlignment == CheckAlignment.MiddleCenter )
            {
                if( checkAlignment == CheckAlignment.TopRight )
                {
                    context.BodyWriter.Write( "&nbsp;" );
                    context.BodyWriter.RenderEndTag();
                    context.BodyWriter.RenderBeginTag( "td" );
                }

                RenderDecorations( context, layoutArea );

                if( checkAlignment == CheckAlignment.TopLeft )
                {
                    context.BodyWriter.RenderEndTag();
                    context.BodyWriter.RenderBeginTag( "td" );
                    context.BodyWriter.Write( "&nbsp;" );
                }

                // Top alignments end the picture row, so the content starts one row below.
                if( checkAlignment == CheckAlignment.TopLeft || checkAlignment == CheckAlignment.TopCenter ||
                    checkAlignment == CheckAlignment.TopRight )
                {
                    context.BodyWriter.RenderEndTag(); //HtmlTextWriterTag.Td
                    context.BodyWriter.RenderEndTag(); //HtmlTextWriterTag.Tr
                    context.BodyWriter.RenderBeginTag( "tr" );
                    context.BodyWriter.RenderBeginTag( "td" );
                }

                if( checkAlignment == CheckAlignment.TopLeft )
                {
                    context.BodyWriter.Write( "&nbsp;" );
                    context.BodyWriter.RenderEndTag();
                    context.BodyWriter.RenderBeginTag( "td" );
                }

                context.BodyWriter.RenderEndTag();
                context.BodyWriter.RenderBeginTag( "td" );
            }
        }

        protected override void RenderCloseTag( IPageRenderingContext context )
        {
            // Skipped after the plain fallback.
            if( _layoutArea != null )
            {
                var checkBox = (ICheckBox)_layoutArea.ReportItem;
                var checkAlignment = checkBox.CheckAlignment;

                // Right alignments add a cell after the content. It holds &nbsp; for TopRight and
                // BottomRight, or the picture for MiddleRight.
                if( checkAlignment == CheckAlignment.TopRight || checkAlignment == CheckAlignment.MiddleRight ||
                    checkAlignment == CheckAlignment.BottomRight )
                {
                    context.BodyWriter.RenderEndTag();
                    context.BodyWriter.RenderBeginTag( "td" );
                }

                if( checkAlignment == CheckAlignment.TopRight || checkAlignment == CheckAlignment.BottomRight )
                {
                    context.BodyWriter.Write( "&nbsp;" );
                }

                // Bottom alignments put the picture on a new row under the content. Example,
                // BottomRight: row one is [content][&nbsp;] and row two is [&nbsp;][picture].
                // BottomLeft gives row two [picture][&nbsp;].
                if( checkAlignment == CheckAlignment.BottomLeft || checkAlignment == CheckAlignment.BottomCenter ||
                    checkAlignment == CheckAlignment.BottomRight )
                {
                    context.BodyWriter.RenderEndTag();
                    context.BodyWriter.RenderEndTag();
                    context.BodyWriter.RenderBeginTag( "tr" );
                    context.BodyWriter.RenderBeginTag( "td" );
                }

                if( checkAlignment == CheckAlignment.BottomRight )
                {
                    context.BodyWriter.Write( "&nbsp;" );
                    context.BodyWriter.RenderEndTag();
                    context.BodyWriter.RenderBeginTag( "td" );
                }

                if( checkAlignment == CheckAlignment.MiddleRight || checkAlignment == CheckAlignment.BottomLeft ||
                    checkAlignment == CheckAlignment.BottomCenter || checkAlignment == CheckAlignment.BottomRight )
                {
                    RenderDecorations( context, _layoutArea );
                }

                if( checkAlignment == CheckAlignment.BottomLeft )
                {
                    context.BodyWriter.RenderEndTag();
                    context.BodyWriter.RenderBeginTag( "td" );
                    context.BodyWriter.Write( "&nbsp;" );
                }

                // Closes the current cell, then the row, then the nested table.
                context.BodyWriter.RenderEndTag();
                context.BodyWriter.RenderEndTag();
                context.BodyWriter.RenderEndTag(); //для table
            }

            // Ends the outer cell in both paths.
            context.BodyWriter.RenderEndTag();
        }
    }
}
