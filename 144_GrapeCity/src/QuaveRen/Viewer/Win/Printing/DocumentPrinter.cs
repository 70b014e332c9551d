namespace GrapeCity.QuaveRen.Viewer.Win.Printing
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Drawing.Printing;
	using System.Linq;
	using System.Security;
	using System.Threading;
	using GrapeCity.QuaveRen.Extensibility.Printing;
	using GrapeCity.QuaveRen.Viewer.Win.Rendering;
	using GrapeCity.Viewer.Common;
	using GrapeCity.Viewer.Common.Model;
	using Point = GrapeCity.Viewer.Common.Point;
	using Size = GrapeCity.Viewer.Common.Size;

	internal sealed class DocumentPrinter
	{
		public const double PaperSizeEpsilon = 1e-2;
		private readonly IPageDocument _pageDocument;
		private readonly IDocumentRenderer _documentRenderer;
		private readonly Printer _printer;
		private float _hardMarginX;
		private float _hardMarginY;

		private IEnumerator<PrintPage> _pagesEnumerator;

		public DocumentPrinter(IPageDocument pageDocument, IDocumentRenderer documentRenderer, Printer printer)
		{
			_pageDocument = pageDocument;
			_documentRenderer = documentRenderer;
			_printer = printer;
		}

		/// <summary>
		/// When async, printing runs on its own STA thread and errors are reported through
		/// HandleAsyncPrintingError instead of being thrown to the caller.
		/// </summary>
		public void Print(bool async)
		{
			ThreadStart printingProc = () =>
			{
				try
				{
					// The first sheet must be current before Print starts, because
					// QueryPageSettings reads it to set orientation; with no sheets nothing is
					// printed.
					_pagesEnumerator = GetPrintPages().GetEnumerator();
					if (!_pagesEnumerator.MoveNext())
						return;

					// Hard margins are read once from the default settings and applied to every
					// sheet.
					_hardMarginX = _printer.DefaultPageSettings.HardMarginX;
					_hardMarginY = _printer.DefaultPageSettings.HardMarginY;

					_printer.QueryPageSettings += OnQueryPageSettings;
					_printer.PrintPage += OnPrintPage;
					_printer.Print();
				}
				catch (Exception e)
				{
					_printer.HandleAsyncPrintingError(e);
				}
				finally
				{
					// Handlers are detached even after failure so a reused printer does not print
					// this document again.
					_printer.PrintPage -= OnPrintPage;
					_printer.QueryPageSettings -= OnQueryPageSettings;
				}
			};
			if (async)
			{
				var thread = new Thread(printingProc);
				thread.SetApartmentState(ApartmentState.STA);
				thread.Start();
			}
			else
				printingProc();

		}

		private void OnQueryPageSettings(object sender, QueryPageSettingsEventArgs e)
		{
			var pageView = _pagesEnumerator.Current;
			e.PageSettings.Landscape = pageView != null && pageView.Landscape;
		}

		// Given printer settings (PrinterSettings), generates the sequence of pages; each of which has a corresponding PageView
		// and the content rectangle to render.
		IEnumerable<PageViewInfo> GetPageViewsInRange()
		{
			// Page indexes are zero-based while FromPage is one-based, hence the minus one.
			int currentPrintingPage = _printer.PrinterSettings.PrintRange == PrintRange.AllPages ? 0 : _printer.PrinterSettings.FromPage - 1;
			// Loop stops once the index reaches the end of the range.
			while (!IsPageInRange(currentPrintingPage))
			{
				var pageView = _documentRenderer.RenderPage(currentPrintingPage);
				var page = _pageDocument != null ? _pageDocument.GetPage(currentPrintingPage) : null;
				yield return new PageViewInfo(pageView,
					page == null ? pageView.Size : page.PaperInfo.SizeIn,
					page != null && page.PaperInfo.IsLandscape);
				currentPrintingPage++;
			}
		}

		internal IEnumerable<PrintPage> GetPrintPages()
		{
			var paperSize = new Size(_printer.DefaultPageSettings.PaperSize.Width, _printer.DefaultPageSettings.PaperSize.Height);
			// PaperSize is in hundredths of an inch, so 850 x 1100 becomes 8.5 x 11 inches.
			var paperSizeInInches = paperSize.Scale(PaperSizeEpsilon, PaperSizeEpsilon);

			return GetPageViewsInRange().SelectMany(pageView => SplitPage(pageView, paperSizeInInches, pageView.Landscape));
		}

		private bool IsPageInRange(int pageIndex)
		{
			switch (_printer.PrinterSettings.PrintRange)
			{
				case PrintRange.AllPages:
					return pageIndex >= _printer.PrinterSettings.MaximumPage;
				case PrintRange.SomePages:
					return pageIndex >= _printer.PrinterSettings.ToPage;
				case PrintRange.Selection:
				default:
					return pageIndex >= _printer.PrinterSettings.ToPage;
			}
		}

		private void OnPrintPage(object sender, PrintPageEventArgs ppea)
		{
			try
			{
				// some genius can call the event handler with null for event arguments
				if (ppea == null || ppea.Graphics == null)
					return;

				// Graphics origin sits at the hard margin; shifting back by it places content
				// relative to the physical paper edge.
				if (_hardMarginX > 0 || _hardMarginY > 0)
				{
					// according to the documentation, the graphics' top and left edges 
					// are the hard margins of the printer.
					// We need to translate it to have equals margins from both top & left edges ans right & bottom edges
					var translateX = -_hardMarginX;
					var translateY = -_hardMarginY;
					ppea.Graphics.TranslateTransform(translateX, translateY);
				}

				var page = _pagesEnumerator.Current;
				page.Render(ppea.Graphics);
			}
			catch (SecurityException)
			{
			}
			finally
			{
				// Advancing in finally keeps the page sequence moving even when rendering fails or
				// returns early.
				ppea.HasMorePages = _pagesEnumerator.MoveNext();
			}
		}

		// Splits a rendered page view of an arbitrary size into a series of fixed-size pages that should be printed.
		// pageSize - the size of the rendered report page
		internal static IEnumerable<PrintPage> SplitPage(PageViewInfo pageViewInfo, Size paperSize, bool paperLandscape)
		{
			// For landscape sheets the paper's width and height swap before tiling.
			paperSize = paperLandscape ? new Size(paperSize.Height, paperSize.Width) : paperSize;
			var pageSize = pageViewInfo.Size;

			double curY = 0;
			// The epsilon keeps a rounding sliver from producing an extra blank sheet: an 11.005
			// inch page on 11 inch paper gives one row.
			while (pageSize.Height - curY > PaperSizeEpsilon)
			{
				double curX = 0;
				while (pageSize.Width - curX > PaperSizeEpsilon)
				{
					// A negative offset shifts the page so the tile at (curX, curY) lands on the
					// sheet.
					yield return new PrintPage(pageViewInfo.PageView, new Point(-curX, -curY), pageViewInfo.Landscape);
					curX += paperSize.Width;
				}
				curY += paperSize.Height;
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

			// Prints the specified page view at the specified printer settings
			public void Render(Graphics graphics)
			{
				var graphicsRenderer = PageView as IGraphicsRenderer;
				if (graphicsRenderer == null)
					return;

				var initTransform = graphics.Transform.Clone();
				// Offsets are in inches; multiplying by 100 matches the printer's
				// hundredths-of-an-inch units.
				graphics.TranslateTransform((float)Offset.X * 100, (float)Offset.Y * 100);
				graphicsRenderer.Render(graphics);
				// Restoring the transform keeps the next sheet's translation from accumulating.
				graphics.Transform = initTransform;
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
