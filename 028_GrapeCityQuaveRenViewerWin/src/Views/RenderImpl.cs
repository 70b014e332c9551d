/*
 * Draws a red vertical line marking the paper's right edge when the rendered page is wider than
 * the paper.
 */
namespace GrapeCity.QuaveRen.Viewer.Win.Views
{
  using System.Drawing;
  using GrapeCity.Viewer.Common;
  using GrapeCity.Viewer.Common.Model.PageSetup;
  using Size = GrapeCity.Viewer.Common.Size;

  internal static class RenderImpl
  {
    public static void RenderPaperBoundaries(Graphics graphics, PointF resolution, PageView page, Size paperSize)
    {
      if (!(paperSize.Width > 0) || !(paperSize.Height > 0))
        return;

      IOrientedPageView orientedPage = page as IOrientedPageView;
      // Without orientation data the page is treated as portrait; landscape swaps in the paper
      // height as width.
      bool isPortrait = orientedPage == null || !orientedPage.Orientation.HasValue || orientedPage.Orientation.Value == Orientation.Portrait;
      var paperWidth = isPortrait ? paperSize.Width : paperSize.Height;
      if (paperWidth < page.Size.Width - 0.01) // hide red lines for FitToWidth mode
      {
        // Page units scale to device pixels: paper width 8.5 at 96 per unit gives x = 816.
        float x2 = (float)(paperWidth * resolution.X);
        float y2 = (float)(page.Size.Height * resolution.Y);
        graphics.DrawLine(Pens.Red, x2, 0, x2, y2);
      }
    }
  }
}
