/*
 * Prints a paged document by turning each page in the printer's chosen range into a rendered page
 * view and cutting it into paper-sized tiles. GetPageViewsInRange feeds GetPrintPages, whose lazy
 * sequence is held in one enumerator shared by Print and the two print event handlers. Print moves
 * it to the first tile, OnQueryPageSettings reads that tile's orientation, and OnPrintPage draws
 * the tile and moves on. Pages are therefore rendered only as printing reaches them. Sizes are
 * kept in inches, and drawing offsets are applied in hundredths of an inch.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Linq;
using System.Threading;
using System.Security;
using GrapeCity.QuaveRen.Extensibility.Printing;
using GrapeCity.QuaveRen.Viewer.Win.Rendering;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.DocumentModel;
using Point = GrapeCity.Viewer.Common.Point;
using Size = GrapeCity.Viewer.Common.Size;

namespace GrapeCity.QuaveRen.Viewer.Win.Printing
{
	internal sealed class DocumentPrinter
	{
		/// <summary>
		/// Tolerance in inches below which a leftover strip of page gets no sheet of its own;
		/// GetPrintPages also uses it as the factor that turns paper size from hundredths of an
		/// inch into inches.
		/// </summary>
		public const double PaperSizeEpsilon = 0.01;

		/// <summary>
		/// Pairs a rendered page with its paper size in inches and its orientation.
		/// </summary>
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

		private readonly IPageDocument _pageDocument;
		private readonly IDocumentRenderer _documentRenderer;
		private readonly Printer _printer;

        private float _hardMarginX;
        private float _hardMarginY;

        /// <summary>
        /// Shared cursor over the print tiles: Print positions it on the first tile before printing
        /// starts, and the event handlers read Current and move it forward.
        /// </summary>
        private IEnumerator<PrintPage> _pagesEnumerator;

        public DocumentPrinter(IPageDocument pageDocument, IDocumentRenderer documentRenderer, Printer printer)
        {
            _pageDocument = pageDocument;
            _documentRenderer = documentRenderer;
            _printer = printer;
		}

        public void Print(bool async)
        {
            // Exceptions from setup or printing go to the printer's error handler, and the finally
            // always unsubscribes both handlers, even when there is nothing to print.
            ThreadStart threadStart = () =>
            {
                try
                {
                    try
                    {
                        _pagesEnumerator = GetPrintPages().GetEnumerator();
                        // An empty range returns here, so the printer is never started.
                        if (!_pagesEnumerator.MoveNext())
                            return;

                        // Hard margins are read once and reused for every page in OnPrintPage.
                        _hardMarginX = _printer.DefaultPageSettings.HardMarginX;
                        _hardMarginY = _printer.DefaultPageSettings.HardMarginY;

                        _printer.QueryPageSettings += OnQueryPageSettings;
                        _printer.PrintPage += OnPrintPage;
                        _printer.Print();
                    }
                    catch (Exception exception)
                    {
                        _printer.HandleAsyncPrintingError(exception);
                    }
                }
                finally
                {
                    _printer.PrintPage -= OnPrintPage;
                    _printer.QueryPageSettings -= OnQueryPageSettings;
                }
            };
            if (async)
            {
                var thread = new Thread(threadStart);
                // The worker thread gets a single-threaded apartment before it starts, and the
                // async call returns without waiting for printing to finish.
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
            }
            else
            {
                threadStart();
            }
        }

        private void OnQueryPageSettings(object sender, QueryPageSettingsEventArgs e)
        {
            var printPage = _pagesEnumerator.Current;
            // This handler runs before each page, so the sheet's orientation follows the tile
            // about to print; a null tile prints portrait.
            e.PageSettings.Landscape = printPage != null && printPage.Landscape;
        }

        private IEnumerable<PageViewInfo> GetPageViewsInRange()
        {
            // Starts at 0 for all pages, or else turns the 1-based FromPage into a 0-based index;
            // for example, FromPage 2 and ToPage 3 yield indices 1 and 2, because IsPageInRange
            // stops the loop at 3.
            for (var pageIndex = _printer.PrinterSettings.PrintRange == PrintRange.AllPages
              ? 0
              : _printer.PrinterSettings.FromPage - 1; !IsPageInRange(pageIndex); pageIndex++)
            {
                var pageView = _documentRenderer.RenderPage(pageIndex);
                var pageInfo = _pageDocument != null ? _pageDocument.GetPage(pageIndex) : null;
                // Without a page document, the view's own size is used and the page is treated as
                // portrait.
                yield return new PageViewInfo(
                  pageView,
                  pageInfo?.PaperInfo.SizeIn ?? pageView.Size,
                  pageInfo != null && pageInfo.PaperInfo.IsLandscape);
            }
        }

        internal IEnumerable<PrintPage> GetPrintPages()
        {
            var sizeIn = new Size(
              _printer.DefaultPageSettings.PaperSize.Width,
              _printer.DefaultPageSettings.PaperSize.Height);
            // Printer paper size is in hundredths of an inch, so multiplying by 0.01 gives inches:
            // 850 x 1100 becomes 8.5 x 11.
            var paperSizeInInches = sizeIn.Scale(PaperSizeEpsilon, PaperSizeEpsilon);

            // Flattens each page into its tiles in page order, and nothing is rendered until the
            // sequence is enumerated.
            return from pageView in GetPageViewsInRange()
                   from printPage in SplitPage(pageView, paperSizeInInches, pageView.Landscape)
                   select printPage;
        }

        private bool IsPageInRange(int pageIndex)
		{
			switch (_printer.PrinterSettings.PrintRange)
			{
				case PrintRange.AllPages:
					// Returns true once the index is past the last page, ending the loop; this is
					// the inverse of what the name suggests. Any other PrintRange stops after
					// ToPage.
					return pageIndex >= _printer.PrinterSettings.MaximumPage;
				case PrintRange.SomePages:
					return pageIndex >= _printer.PrinterSettings.ToPage;
			}
			return pageIndex >= _printer.PrinterSettings.ToPage;
		}

		private void OnPrintPage(object sender, PrintPageEventArgs ppea)
		{
			try
			{
				if (ppea == null || ppea.Graphics == null)
				{
					return;
				}
				// Moves the origin back by the hard margin, so tile coordinates are measured from
				// the paper's physical corner instead of the printable area.
				if (_hardMarginX > 0 || _hardMarginY > 0)
				{
					var hardMarginX = _hardMarginX;
					var hardMarginY = _hardMarginY;
					ppea.Graphics.TranslateTransform(-hardMarginX, -hardMarginY);
				}
                var printPage = _pagesEnumerator.Current;
                printPage.Render(ppea.Graphics);
			}
			catch (SecurityException) { }
			finally
			{
				// Because this advance sits in finally, a missing Graphics or a SecurityException
				// still moves on to the next tile; HasMorePages becomes false after the last one.
				ppea.HasMorePages = _pagesEnumerator.MoveNext();
			}
		}

		internal static IEnumerable<PrintPage> SplitPage(PageViewInfo pageViewInfo, Size paperSize, bool paperLandscape)
		{
			// For landscape paper, width and height swap so the tiles match the rotated sheet.
			paperSize = paperLandscape ? new Size(paperSize.Height, paperSize.Width) : paperSize;
			var pageSize = pageViewInfo.Size;  //page size in inches
			// Tiles the page in rows, then columns, of paper size and skips leftovers no larger
			// than the epsilon; for example, an 8.5 x 22 page on 8.5 x 11 paper gives two tiles at
			// offsets (0,0) and (0,-11), since a second column would start at 8.5 with no width
			// left.
			for (var y = 0d; pageSize.Height - y > PaperSizeEpsilon; y += paperSize.Height)
			{
				for (var x = 0d; pageSize.Width - x > PaperSizeEpsilon; x += paperSize.Width)
				{
					yield return new PrintPage(pageViewInfo.PageView, new Point(-x, -y), pageViewInfo.Landscape);
				}
			}
		}

		internal sealed class PrintPage
		{
			public readonly Boolean Landscape;
			public readonly PageView PageView;
			public readonly Point Offset;     // when drawing, apply this translation to get to the desired part of the page rectangle.

			public PrintPage(PageView pageView, Point offset, bool landscape)
			{
				Landscape = landscape;
				PageView = pageView;
				Offset = offset;
			}

			public void Render(Graphics graphics)
			{
				var renderer = PageView as IGraphicsRenderer;
				// Views that cannot draw to a Graphics leave the sheet blank.
				if (renderer == null)
					return;

				// The transform is saved so that the offset applies only to this render.
				var t = graphics.Transform.Clone();
				// Offset is in inches, and multiplying by 100 gives hundredths of an inch, so -11
				// becomes -1100.
				graphics.TranslateTransform((float)Offset.X * 100f, (float)Offset.Y * 100f);
				renderer.Render(graphics);
				graphics.Transform = t; // restore the original transformation.
			}
		}
	}
}
