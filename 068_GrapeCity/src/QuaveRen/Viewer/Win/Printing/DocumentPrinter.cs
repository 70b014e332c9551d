/*
 * Prints a paged document by turning each document page in the chosen print range into one or more
 * paper-sized tiles and feeding them to the printer's page events. GetPrintPages lazily chains
 * GetPageViewsInRange and SplitPage, so pages are rendered only as the shared enumerator advances.
 * Print primes that enumerator before printing starts, so the first tile is current when the
 * printer's QueryPageSettings and PrintPage events first fire. Each PrintPage event draws the
 * current tile and then advances the enumerator to decide whether more pages follow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Printing;
using System.Threading;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.QuaveRen.Viewer.Win.Rendering;

namespace GrapeCity.QuaveRen.Viewer.Win.Printing
{
    using Common = GrapeCity.Viewer.Common;

    /// <summary>
    /// Class implements document printing.
    /// </summary>
    internal sealed class DocumentPrinter
    {
        /// <summary>
        /// Serves two roles: a scale factor that turns the printer's paper size into inches (850
        /// becomes 8.5), and a tolerance in SplitPage so rounding leftovers do not produce an
        /// extra, nearly empty tile.
        /// </summary>
        public const double PaperSizeEpsilon = 0.01;

        private readonly IPageDocument _pageDocument;
        private readonly IDocumentRenderer _documentRenderer;
        private readonly GrapeCity.QuaveRen.Extensibility.Printing.Printer _printer;
        private float _hardMarginX;
        private float _hardMarginY;
        /// <summary>
        /// Shared between Print and both event handlers; Current is the tile being printed.
        /// </summary>
        private IEnumerator<PrintPage> _pagesEnumerator;

        public DocumentPrinter(IPageDocument pageDocument, IDocumentRenderer documentRenderer, GrapeCity.QuaveRen.Extensibility.Printing.Printer printer)
        {
            this._pageDocument = pageDocument;
            this._documentRenderer = documentRenderer;
            this._printer = printer;
        }

        /// <summary>
        /// Prints document (Async parameter can be specified
        /// for printing in separate thread).
        /// </summary>
        /// <param name="async">Async executing</param>
        public void Print(bool async)
        {
            // The same body runs inline or on a new thread.
            ThreadStart printThreadStart = () =>
            {
                try
                {
                    // collect pages
                    this._pagesEnumerator = GetPrintPages().GetEnumerator();

                    // move to the first page
                    if (!_pagesEnumerator.MoveNext())
                        return; // nothing to print

                    // Hard margins are read once, after the first MoveNext, and reused for every
                    // page in OnPrintPage.
                    this._hardMarginX = this._printer.DefaultPageSettings.HardMarginX;
                    this._hardMarginY = this._printer.DefaultPageSettings.HardMarginY;

                    // print
                    this._printer.QueryPageSettings += OnQueryPageSettings;
                    this._printer.PrintPage += OnPrintPage;
                    this._printer.Print();

                }
                catch (Exception ex)
                {
                    // report error
                    _printer.HandleAsyncPrintingError(ex);
                }
                finally
                {
                    // Detaching in finally keeps a later Print call from subscribing the handlers
                    // a second time.
                    this._printer.PrintPage -= OnPrintPage;
                    this._printer.QueryPageSettings -= OnQueryPageSettings;
                }
            };

            if (async)
            {
                // print in another thread
                var thread = new Thread(printThreadStart);
                // The print thread is given a single-threaded apartment.
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
            }
            else
                printThreadStart();
        }

        private void OnQueryPageSettings(object sender, QueryPageSettingsEventArgs e)
        {
            // The orientation comes from the tile about to be printed; a null Current gives
            // portrait.
            var pageSettings = _pagesEnumerator.Current != null && _pagesEnumerator.Current.Landscape;
            e.PageSettings.Landscape = pageSettings;
        }

        /// <summary>
        /// Enumerates pages inside print range as PageViews.
        /// </summary>
        /// <remarks>
        /// Specified page numbers are treated as page indices in the document.
        /// </remarks>
        private IEnumerable<PageViewInfo> GetPageViewsInRange()
        {
            // Indices are zero-based: all pages start at 0, otherwise FromPage 2 starts at index
            // 1. The loop has no condition and ends only through IsPageInRange.
            for (var pageIndex = _printer.PrinterSettings.PrintRange == PrintRange.AllPages ? 0 : _printer.PrinterSettings.FromPage - 1; ; pageIndex++)
            {
                // A true result ends the sequence. With FromPage 2 and ToPage 4, indices 1, 2 and
                // 3 are yielded and index 4 stops it.
                if (IsPageInRange(pageIndex))
                    yield break;

                var pageView = _documentRenderer.RenderPage(pageIndex);

                var page = _pageDocument != null ? _pageDocument.GetPage(pageIndex) : null;

                // The paper size and orientation of the document page are preferred; without a
                // document page the view's own size is used and orientation is portrait.
                yield return new PageViewInfo(pageView, page == null ? pageView.Size : page.PaperInfo.SizeIn, page != null && page.PaperInfo.IsLandscape);
            }
        }

        internal IEnumerable<PrintPage> GetPrintPages()
        {
            var size = new Common.Size(_printer.DefaultPageSettings.PaperSize.Width, _printer.DefaultPageSettings.PaperSize.Height);
            // The paper size is scaled from hundredths of an inch into inches, so the tiles are
            // measured in the same units as the page sizes.
            var paperSizeInInches = size.Scale(PaperSizeEpsilon, PaperSizeEpsilon);

            return
                (from pageView in GetPageViewsInRange()
                 from page in SplitPage(pageView, paperSizeInInches, pageView.Landscape)
                 select page);
        }

        /// <summary>
        /// Returns true once pageIndex has passed the last page to print: MaximumPage for all
        /// pages, ToPage for any other range.
        /// </summary>
        private bool IsPageInRange(int pageIndex)
        {
            switch (_printer.PrinterSettings.PrintRange)
            {
                case PrintRange.AllPages:
                    return pageIndex >= _printer.PrinterSettings.MaximumPage;
                case PrintRange.SomePages:
                    return pageIndex >= _printer.PrinterSettings.ToPage;
                default:
                    return pageIndex >= _printer.PrinterSettings.ToPage;
            }
        }

        /// <summary>
        /// Handles <see cref="PrintDocument.PrintPage"/> event.
        /// </summary>
        private void OnPrintPage(object sender, PrintPageEventArgs ppea)
        {
            // The finally block runs even after the early return or a SecurityException, so the
            // enumerator always advances and HasMorePages is always set.
            try
            {
                // adjust graphics according to hard margins
                if (ppea?.Graphics != null)
                {
                    if (_hardMarginX > 0 || _hardMarginY > 0)
                    {
                        // The drawing is shifted up and left by the hard margins, so content is
                        // placed from the paper edge rather than the printable area.
                        ppea.Graphics.TranslateTransform(-_hardMarginX, -_hardMarginY);
                    }
                }
                else
                {
                    // target graphics was not set in the handler
                    return;
                }

                _pagesEnumerator.Current.Render(ppea.Graphics);
            }
            catch (System.Security.SecurityException)
            {
                // user aborted print
                return;
            }
            finally
            {
                // MoveNext here may render the next document page, because the page sequence is
                // lazy.
                ppea.HasMorePages = _pagesEnumerator.MoveNext();
            }
        }

        internal struct PageViewInfo
        {
            public readonly PageView PageView;
            public readonly Common.Size Size;
            public readonly bool Landscape;

            public PageViewInfo(PageView pageView, Common.Size size, bool landscape)
            {
                PageView = pageView;
                Size = size;
                Landscape = landscape;
            }
        }

        /// <summary>
        /// Encapsulated render method for a page view.
        /// </summary>
        internal sealed class PrintPage
        {
            /// <summary>
            /// Read by OnQueryPageSettings to set the orientation for this tile.
            /// </summary>
            public readonly bool Landscape;
            public readonly PageView PageView;

            /// <summary>
            /// Navigation offset measured in paper sizes.
            /// MinValue &lt;= x &lt;= 0, MinValue &lt;= y &lt;= 0.
            /// </summary>
            public readonly Common.Point Offset;

            public PrintPage(PageView pageView, Common.Point offset, bool landscape)
            {
                Landscape = landscape;
                PageView = pageView;
                Offset = offset;
            }

            public void Render(Graphics graphics)
            {
                var pageViewGraphicsRenderer = PageView as IGraphicsRenderer;
                if (pageViewGraphicsRenderer == null)
                    return;

                // The transform is restored after drawing, so the tile offset does not stay on the
                // graphics and the hard-margin shift set by OnPrintPage is kept.
                var transform = graphics.Transform.Clone();
                // The 100 factor undoes the 0.01 inch scaling, so the offset is back in hundredths
                // of an inch.
                graphics.TranslateTransform((float)Offset.X * 100, (float)Offset.Y * 100);
                
                pageViewGraphicsRenderer.Render(graphics);
                graphics.Transform = transform;
            }
        }

        internal static IEnumerable<PrintPage> SplitPage(PageViewInfo pageViewInfo, Common.Size paperSize, bool paperLandscape)
        {
            // Width and height are swapped for a landscape page so the tiles follow the rotated
            // paper.
            if (paperLandscape)
                //In the setting the paper size is considered to be in portrait orientation.
                paperSize = new Common.Size(paperSize.Height, paperSize.Width);

            var sizes = pageViewInfo.Size;
            // The page is cut into tiles row by row with negative offsets. For an 8.5 by 14 page
            // on 8.5 by 11 paper, the heights 0 and 11 pass (14 minus 11 is 3), and only width 0
            // passes (8.5 minus 8.5 is 0, not above 0.01). That gives two tiles with offsets (0,0)
            // and (0,-11).
            for (var heightMod = 0d; sizes.Height - heightMod > PaperSizeEpsilon; heightMod += paperSize.Height)
                for (var widthMod = 0d; sizes.Width - widthMod > PaperSizeEpsilon; widthMod += paperSize.Width)
                    yield return new PrintPage(pageViewInfo.PageView, new Common.Point(-widthMod, -heightMod), pageViewInfo.Landscape);
        }
    }
}
