/*
 * Prints a document by feeding pages to a PrintDocument event by event. GetPrintPages renders the
 * pages in the chosen print range and splits each one into paper-sized tiles. Print takes an
 * enumerator over those tiles and advances it once before printing starts. It then hooks
 * QueryPageSettings, which sets the orientation from the current tile, and PrintPage, which draws
 * the current tile and moves to the next. The work runs inline or on a new STA thread, and errors
 * go to the printer's async error handler.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Threading;
using GrapeCity.QuaveRen.Win.Printing;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Messaging;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.PageSetup;
using Size = GrapeCity.Viewer.Common.Size;
using Point = GrapeCity.Viewer.Common.Point;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
	public sealed class DocumentPrinter
	{
		#region Constants and Fields

		/// <summary>
		/// Threshold value for paper size comparison.
		/// </summary>
		public const double PaperSizeEpsilon = 0.01;

		private readonly IDocumentRenderer _documentRenderer;
		private readonly Printer _printer;
		private float _hardMarginX;
		private float _hardMarginY;
		/// <summary>
		/// Shared between Print and both event handlers; Current is the tile being printed.
		/// </summary>
		private IEnumerator<PrintPageEntry> _pagesEnumerator;

		#endregion
		#region Ctors

		public DocumentPrinter(IDocumentRenderer documentRenderer, Printer printer)
		{
			_documentRenderer = documentRenderer;
			_printer = printer;
		}

		#endregion

		#region Public Methods

		public void Print(bool async)
		{
			var printStart = new ThreadStart(() =>
			{
				try
				{
					_pagesEnumerator = GetPrintPages().GetEnumerator();
					// The first MoveNext both gives the page events a current tile and skips
					// printing when the range holds no pages.
					if (!_pagesEnumerator.MoveNext())
						return;
					// Hard margins are read once and used on every page to move the origin back to
					// the paper edge.
					_hardMarginX = ((PrintDocument)_printer).DefaultPageSettings.HardMarginX;
					_hardMarginY = ((PrintDocument)_printer).DefaultPageSettings.HardMarginY;
					((PrintDocument)_printer).QueryPageSettings += OnQueryPageSettings;
					((PrintDocument)_printer).PrintPage += OnPrintPage;
					((PrintDocument)_printer).Print();
				}
				catch (Exception e)
				{
					_printer.HandleAsyncPrintingError(e);
				}
				finally
				{
					((PrintDocument)_printer).PrintPage -= OnPrintPage;
					((PrintDocument)_printer).QueryPageSettings -= OnQueryPageSettings;
				}
			});
			if (async)
			{
				var thread = new Thread(printStart);
				// The print thread is STA.
				thread.SetApartmentState(ApartmentState.STA);
				thread.Start();
				return;
			}
			printStart();
		}

		#endregion

		#region Private Methods

		private void OnQueryPageSettings(object sender, QueryPageSettingsEventArgs e)
		{
			e.PageSettings.Landscape = (_pagesEnumerator.Current?.Landscape).GetValueOrDefault();
		}

		private IEnumerable<PageView> GetPageViewsInRange()
		{
			// Yields zero-based indices from the start of the range until IsPageInRange reports
			// the end; for SomePages 2 to 4 it renders indices 1, 2 and 3.
			for (int index = _printer.PrinterSettings.PrintRange == PrintRange.AllPages ? 0 : _printer.PrinterSettings.FromPage - 1; !IsPageInRange(index); index++)
			{
				yield return _documentRenderer.RenderPage(index);
			}
		}
		#endregion

		#region Internal Methods

		internal IEnumerable<PrintPageEntry> GetPrintPages()
		{
			// PaperSize is in hundredths of an inch, so scaling by 0.01 gives inches: 850 by 1100
			// becomes 8.5 by 11.
			Size paperSizeInInches = new Size(((PrintDocument)_printer).DefaultPageSettings.PaperSize.Width, ((PrintDocument)_printer).DefaultPageSettings.PaperSize.Height).Scale(PaperSizeEpsilon, PaperSizeEpsilon);
			return GetPageViewsInRange().SelectMany<PageView, PrintPageEntry>((pageView) => SplitPage(pageView, paperSizeInInches));
		}
		#endregion

		private bool IsPageInRange(int pageIndex)
		{
			switch (_printer.PrinterSettings.PrintRange)
			{
			case PrintRange.AllPages:
				// Returns true once the index has passed the last page to print, which ends the
				// loop in GetPageViewsInRange.
				return pageIndex >= _printer.PrinterSettings.MaximumPage;
			case PrintRange.SomePages:
				return pageIndex >= _printer.PrinterSettings.ToPage;
			}
			// Other range kinds, such as selection or current page, stop at ToPage like SomePages.
			return pageIndex >= _printer.PrinterSettings.ToPage;
		}

		private void OnPrintPage(object sender, PrintPageEventArgs ppea)
		{
			try
			{
				if (ppea?.Graphics == null)
					return;
				if (_hardMarginX > 0 || _hardMarginY > 0)
					ppea.Graphics.TranslateTransform(-_hardMarginX, -_hardMarginY);
				_pagesEnumerator.Current.Render(ppea.Graphics);
			}
			catch (System.Security.SecurityException) { }
			finally
			{
				// Runs in finally so the enumerator advances and HasMorePages is set even when
				// drawing threw a swallowed SecurityException.
				ppea.HasMorePages = _pagesEnumerator.MoveNext();
			}
		}

		#region SplitPage

		#region SplitPage
		internal static IEnumerable<PrintPageEntry> SplitPage(PageView pageView, Size paperSize)
		{
			var orientedPageView = pageView as IOrientedPageView;
			var landscape = orientedPageView != null && orientedPageView.Orientation == Orientation.Landscape;
			// Landscape pages swap the paper's width and height before tiling.
			paperSize = landscape ? new Size(paperSize.Height, paperSize.Width) : paperSize;
			Size viewSize = pageView.Size;
			// Tiles row by row; the epsilon stops a tile for a leftover sliver. An 8.5 by 22 inch
			// view on 8.5 by 11 paper gives offsets (0,0) and (0,-11).
			for (double y = 0; viewSize.Height - y > PaperSizeEpsilon; y += paperSize.Height)
				for (double x = 0; viewSize.Width - x > PaperSizeEpsilon; x += paperSize.Width)
					yield return new PrintPageEntry(pageView, new Point(-x, -y), landscape);
		}

		#endregion

		internal sealed class PrintPageEntry
		{
			public readonly bool Landscape;
			public readonly PageView PageView;
			public readonly Point Offset;
			public PrintPageEntry(PageView pageView, Point offset, bool landscape)
			{
				Landscape = landscape;
				PageView = pageView;
				Offset = offset;
			}

			public void Render(Graphics graphics)
			{
			// Views that cannot draw to Graphics print as blank pages.
			if (!(PageView is IGraphicsRenderer renderer)) 
				return;
			var saveMatrix = graphics.Transform.Clone();
			// The offset is in inches; times 100 turns it into hundredths of an inch, shifting the
			// tile's part of the page to the origin. The saved transform is restored after
			// drawing.
			graphics.TranslateTransform((float)Offset.X * 100, (float)Offset.Y * 100);
			renderer.Render(graphics);
			graphics.Transform = saveMatrix;
			}
		}

		#endregion
	}
}
