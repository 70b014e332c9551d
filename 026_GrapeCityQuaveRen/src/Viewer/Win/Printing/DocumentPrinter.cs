/*
 * Prints a rendered document by turning each page in the printer's selected range into one or more
 * paper-sized tiles and feeding them to the printer's page events. GetPrintPages builds a lazy
 * sequence: GetPageViewsInRange renders pages one at a time, and SplitPage cuts each into tiles.
 * Print opens an enumerator over that sequence and shares it with both event handlers.
 * OnQueryPageSettings reads the current tile's orientation, and OnPrintPage draws that tile and
 * then advances the enumerator.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Threading;
using System.Security;
using GrapeCity.QuaveRen.Extensibility.Printing;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.QuaveRen.Viewer.Win.Rendering;
using Size = GrapeCity.Viewer.Common.Size;
using Point = GrapeCity.Viewer.Common.Point;

namespace GrapeCity.QuaveRen.Viewer.Win.Printing
{
	internal sealed class DocumentPrinter
    {
        /// <summary>
        /// Used both as the tolerance that stops tiling and as the factor that turns hundredths of
        /// an inch into inches.
        /// </summary>
        public const double PaperSizeEpsilon = 0.01;

        private readonly IPageDocument _pageDocument;
        private readonly IDocumentRenderer _documentRenderer;
        private readonly Printer _printer;

        /// <summary>
        /// Captured once from the default page settings before printing starts, and applied to
        /// every page.
        /// </summary>
        private float _hardMarginX;
        private float _hardMarginY;

        /// <summary>
        /// Shared by Print, OnQueryPageSettings and OnPrintPage, so its Current must already point
        /// at the next tile before each page event is raised.
        /// </summary>
        private System.Collections.Generic.IEnumerator<PrintPage> _pagesEnumerator;

        public DocumentPrinter(IPageDocument pageDocument, IDocumentRenderer documentRenderer, Printer printer)
        {
            _pageDocument = pageDocument;
            _documentRenderer = documentRenderer;
            _printer = printer;
        }

        public void Print(bool async)
        {
            void Print()
            {
                try
                {
                    // The enumerator is advanced once here so Current is valid when the first
                    // QueryPageSettings fires. If there are no tiles, the method returns before
                    // the handlers are attached.
                    _pagesEnumerator = GetPrintPages().GetEnumerator();
                    if (!_pagesEnumerator.MoveNext())
                        return;
                    _hardMarginX = _printer.DefaultPageSettings.HardMarginX;
                    _hardMarginY = _printer.DefaultPageSettings.HardMarginY;
                    
                    _printer.QueryPageSettings += OnQueryPageSettings;
                    _printer.PrintPage += OnPrintPage;
                    
                    _printer.Print();
                }
                catch(Exception ex)
                {
                    // Errors go to the same handler in both modes, because an exception on the
                    // background thread would otherwise have no caller to reach.
                    _printer.HandleAsyncPrintingError(ex);
                }
                finally
                {
                    // Detaching in finally stops a later Print call on the same printer from also
                    // invoking these handlers.
                    _printer.PrintPage -= OnPrintPage;
                    _printer.QueryPageSettings -= OnQueryPageSettings;
                }
            }

            if (async)
            {
                var thread = new Thread(Print);
                // Printing runs on its own thread in STA mode.
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
            }
            else
            {
                Print();
            }
        }

        private void OnQueryPageSettings(object sender, QueryPageSettingsEventArgs e)
        {
            var current = _pagesEnumerator.Current;
            e.PageSettings.Landscape = current != null && current.Landscape;
        }

        private IEnumerable<PageViewInfo> GetPageViewsInRange()
        {
            // FromPage is one-based, so it becomes a zero-based index. For example, FromPage 2
            // starts at index 1.
            var currentPrintingPage = _printer.PrinterSettings.PrintRange == PrintRange.AllPages ? 0 : _printer.PrinterSettings.FromPage - 1;
            // The loop stops as soon as the check reports that the index has reached the end
            // bound. Pages are rendered lazily, one per request from the printer.
            while (!IsPageInRange(currentPrintingPage))
            {
                var pageView = _documentRenderer.RenderPage(currentPrintingPage);
                var pageModel = _pageDocument?.GetPage(currentPrintingPage);
                // Without a page model, the rendered view's own size is used and the page is
                // treated as portrait.
                yield return new PageViewInfo(pageView,
                    pageModel == null ? pageView.Size : pageModel.PaperInfo.SizeIn,
                    pageModel != null && pageModel.PaperInfo.IsLandscape);
                ++currentPrintingPage;
            }
        }

        internal IEnumerable<PrintPage> GetPrintPages()
        {
            var viewerPageSize = new Size(_printer.DefaultPageSettings.PaperSize.Width, _printer.DefaultPageSettings.PaperSize.Height) ;
            // PaperSize is measured in hundredths of an inch, so 850 x 1100 becomes 8.5 x 11
            // inches.
            var paperSizeInInches = viewerPageSize.Scale(PaperSizeEpsilon, PaperSizeEpsilon);

            return GetPageViewsInRange()
                .SelectMany((PageViewInfo pageView) => SplitPage(pageView, paperSizeInInches, pageView.Landscape));
        }

        private bool IsPageInRange(int pageIndex)
        {
            switch (_printer.PrinterSettings.PrintRange)
            {
                case PrintRange.AllPages:
                    // Returns true once the index passes the last page. With FromPage 2 and ToPage
                    // 4, the indices printed are 1, 2 and 3.
                    return pageIndex >= _printer.PrinterSettings.MaximumPage;
                case PrintRange.SomePages:
                    return pageIndex >= _printer.PrinterSettings.ToPage;
                default: //current page, selected pages
                    return pageIndex >= _printer.PrinterSettings.ToPage;
            }
        }

        private void OnPrintPage(object sender, PrintPageEventArgs ppea)
        {
            try
            {
                if (ppea == null || ppea.Graphics == null)
                    return;

                if (_hardMarginX > 0 || _hardMarginY > 0)
                {
                    float dx = _hardMarginX;
                    float dy = _hardMarginY;
                    // This shifts drawing back by the non-printable margin, so tile coordinates
                    // are measured from the paper edge rather than from the printable area.
                    ppea.Graphics.TranslateTransform(-dx, -dy);
                }

                _pagesEnumerator.Current.Render(ppea.Graphics);
            }
            catch (SecurityException)
            {
            }
            finally
            {
                // Set in finally, so even after a swallowed SecurityException the job moves to the
                // next tile instead of stopping.
                ppea.HasMorePages = _pagesEnumerator.MoveNext();
            }
        }

        internal static IEnumerable<PrintPage> SplitPage(PageViewInfo pageViewInfo, Size paperSize, bool paperLandscape)
        {
            // For landscape, width and height are swapped. The tiles then advance along the
            // rotated paper.
            paperSize = paperLandscape ? new Size(paperSize.Height, paperSize.Width) : paperSize;
            var remainingSize = pageViewInfo.Size;

            // This cuts the page into a grid of paper-sized tiles with negative offsets. A 17 x 11
            // inch page on 8.5 x 11 inch paper gives tiles at x 0 and -8.5. A leftover width of
            // 0.01 inch or less gets no extra tile.
            for (double y = 0; remainingSize.Height - y > PaperSizeEpsilon; y += paperSize.Height)
            {
                for (double x = 0; remainingSize.Width - x > PaperSizeEpsilon; x += paperSize.Width)
                    yield return new PrintPage(pageViewInfo.PageView, new Point(-x, -y), pageViewInfo.Landscape);
            }
        }

        internal sealed class PrintPage
        {
            public readonly bool Landscape;
            public readonly PageView PageView;
            public readonly Point Offset;

            public PrintPage(PageView pageView, Point offset, bool landscape)
            {
                Landscape = landscape;
                PageView = pageView;
                Offset = offset;
            }

            public void Render(Graphics graphics)
            {
                // A view that cannot draw to a Graphics leaves the page blank.
                if (!(PageView is IGraphicsRenderer renderer))
                    return;

                var oldGraphicsState = graphics.Transform.Clone();

                // The offset is in inches and is multiplied by 100 to match the hundredths-of-inch
                // units of the print Graphics.
                graphics.TranslateTransform((float)Offset.X * 100f, (float)Offset.Y * 100f);

                renderer.Render(graphics);

                // Restoring the saved transform keeps this tile's offset from carrying over to
                // other drawing on the same Graphics.
                graphics.Transform = oldGraphicsState;
            }           
        }

        internal struct PageViewInfo
        {
            public readonly PageView PageView;
            public readonly Size Size;
            public readonly bool Landscape;

            public PageViewInfo(PageView pageView, Size size, bool landscape)
            {
                PageView = pageView;
                Size = size;
                Landscape = landscape;
            }
        }
	}  
}
