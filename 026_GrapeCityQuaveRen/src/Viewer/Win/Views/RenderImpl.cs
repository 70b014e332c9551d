using System.Drawing;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model.PageSetup;
using Size = GrapeCity.Viewer.Common.Size;

namespace GrapeCity.QuaveRen.Viewer.Win.Views
{
	internal static class RenderImpl
	{
		/// <summary>
		/// Renders paper boundaries on given graphics.
		/// </summary>
		/// <param name="graphics">Graphics to draw on.</param>
		/// <param name="resolution">Resolution.</param>
		/// <param name="page">Current page.</param>
		/// <param name="paperSize">Paper size, inches.</param>
		public static void RenderPaperBoundaries(Graphics graphics, PointF resolution, PageView page, Size paperSize)
		{
			// A zero or negative paper size draws nothing.
			if (paperSize.Width <= 0 || paperSize.Height <= 0) return;

			var od = page as IOrientedPageView;
			bool isPortrait;
			// A page that is not oriented, or has no orientation set, is treated as portrait.
			if (od != null && od.Orientation.HasValue)
			{
				isPortrait = od.Orientation.Value == Orientation.Portrait;
			}
			else
			{
				//assume portrait orientation
				isPortrait = true;
			}

			// In landscape the paper's height runs across the page.
			double width = isPortrait ? paperSize.Width : paperSize.Height;
			// Draws only when the paper is narrower than the page by more than 0.01 inch; e.g. 8.5
			// in paper on an 8.505 in page draws nothing.
			if (width >= page.Size.Width - 0.01)
			{
				return;
			}
			// Inches to pixels; e.g. 8.5 in at 96 dpi puts the line at x = 816.
			var pw = (float)(width * resolution.X);
			var ph = (float)(page.Size.Height * resolution.Y);
			graphics.DrawLine(Pens.Red, new PointF(pw, 0), new PointF(pw, ph));
		}
	}
}
