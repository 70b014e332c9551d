/*
 * Builds the view model of one printed sheet page. It first reduces the content zoom when the
 * sheet content overflows the printable area, then sizes the page from the paper. It adds a header
 * builder, a footer builder and the content as children, in that order. Content is placed at the
 * top and left margins and optionally centered. Header and footer span either the inner margins or
 * a fixed inset, with the header at the header margin and the footer anchored at the footer margin
 * from the bottom. Render draws the element built from this tree on a white page.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel.ViewModel
{
    internal class PageLayout : ViewModelItem
    {
        /// <summary>
        /// Fixed left and right inset, in page units, used for header and footer when they are not
        /// aligned to the page margins.
        /// </summary>
        private const double DefaultHeaderFooterMargin = 54.75;

        public PageLayout(PrintSheetPage sheetPage, PageInfo pageInfo, int pageIndex, int pageCount, System.Boolean showGridlines, System.Boolean showHeadings, Dictionary<BorderLineStyle, CustomBorderStyle> customBorderStyles = null, System.Boolean isPreview = false)
        {

            // Runs first, because the centering below and the header and footer zoom both read
            // ZoomFactor.
            FitToPage(sheetPage, pageInfo);
            var pageSettings = pageInfo.GetPageSettings();
            // Paper width and height must both be positive, or an ArgumentException is thrown.
            if (pageSettings.PaperWidth <= 0.0)
            {
                throw new ArgumentException("PaperWidth");
            }
            if (pageSettings.PaperHeight <= 0.0)
            {
                throw new ArgumentException("PaperHeight");
            }
            Width = pageSettings.PaperWidth;
            Height = pageSettings.PaperHeight;
            var leftMargin = pageSettings.LeftMargin;
            var topMargin = pageSettings.TopMargin;
            var rightMargin = pageSettings.RightMargin;
            var bottomMargin = pageSettings.BottomMargin;
            var headerMargin = pageSettings.HeaderMargin;
            var footerMargin = pageSettings.FooterMargin;
            var content = new PageContent(sheetPage, pageInfo.PageContent, pageSettings, showGridlines, showHeadings, customBorderStyles, isPreview);
            var header = new HeaderFooterBuilder(sheetPage, pageInfo, pageSettings, HeaderFooterKind.Header, pageIndex, pageCount);
            var footer = new HeaderFooterBuilder(sheetPage, pageInfo, pageSettings, HeaderFooterKind.Footer, pageIndex, pageCount);
            // Header and footer start at the full page size. Their width is narrowed below once
            // the horizontal placement is chosen; their height stays the page height.
            header.Width = Width;
            header.Height = Height;
            footer.Width = Width;
            footer.Height = Height;
            Children.Add(header);
            Children.Add(footer);
            Children.Add(content);
            content.X = leftMargin;
            content.Y = topMargin;
            if (pageSettings.CenterHorizontally)
            {
                // Adds half the space left between the margins after the zoomed content width. For
                // example, a 612-wide page with 54 margins and content 400 wide at zoom 1 moves
                // right by 52.
                content.X += (Width - leftMargin - rightMargin - content.Width * pageInfo.PageContent.ZoomFactor) / 2.0;
            }
            if (pageSettings.CenterVertically)
            {
                // Vertical centering also multiplies by the context scale factor, unlike the
                // horizontal case.
                content.Y += (Height - topMargin - bottomMargin - content.Height * sheetPage.Context.ScaleFactor * pageInfo.PageContent.ZoomFactor) / 2.0;
            }
            if (pageSettings.AlignMarginsHeaderFooter)
            {
                header.X = leftMargin;
                footer.X = leftMargin;
                header.Width = Width - leftMargin - rightMargin;
                footer.Width = Width - leftMargin - rightMargin;
            }
            else
            {
                // Otherwise a fixed 54.75 inset on both sides; on a 612-wide page the width
                // becomes 502.5.
                header.X = DefaultHeaderFooterMargin;
                footer.X = DefaultHeaderFooterMargin;
                header.Width = Width - 2 * DefaultHeaderFooterMargin;
                footer.Width = Width - 2 * DefaultHeaderFooterMargin;
            }
            // The header's Y is its top edge. The footer's Y is the bottom edge that its first
            // laid-out line ends at.
            header.Y = headerMargin;
            footer.Y = Height - footerMargin;
        }

        /// <summary>
        /// Lowers the page content's zoom so the content fits the printable size. It keeps the
        /// aspect ratio by taking the smaller of the overflowing ratios, then multiplies by any
        /// positive existing zoom. Content that already fits keeps its zoom. For example, content
        /// 800x500 in 600x700 gives 0.75, and an existing zoom of 0.9 makes it 0.675.
        /// </summary>
        private void FitToPage(PrintSheetPage sheetPage, PageInfo pageInfo)
        {
            var pageSettings = pageInfo.GetPageSettings();
            var contentSize = pageInfo.PageContent.GetPageSize(sheetPage);
            var printableSize = pageSettings.Margins.Size;
            if (contentSize.Width <= printableSize.Width && contentSize.Height <= printableSize.Height)
            {
                return;
            }
            var scale = 1.0;
            if (contentSize.Width > printableSize.Width)
            {
                scale = printableSize.Width / contentSize.Width;
            }
            if (contentSize.Height > printableSize.Height)
            {
                scale = Math.Min(printableSize.Height / contentSize.Height, scale);
            }
            if (pageInfo.PageContent.ZoomFactor > 0.0)
            {
                scale *= pageInfo.PageContent.ZoomFactor;
            }
            pageInfo.PageContent.ZoomFactor = scale;
        }

        /// <summary>
        /// Starts the canvas on white, then builds, prepares and draws the element tree. If
        /// CreateElement yields null, nothing else is drawn.
        /// </summary>
        public void Render(GrapeCity.Documents.Excel.PDF.ViewModelRendererBase canvas)
        {

            canvas.BeginRender(Color2.White);
            var element = CreateElement();
            if (element != null)
            {
                element.Prepare();
                canvas.DrawElement(element);
            }
        }
    }
}
