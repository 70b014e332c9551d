using System.Drawing;

namespace GrapeCity.QuaveRen.Common.Tools
{
  /// <summary>
  /// Provides extension methods for graphic operations.
  /// </summary>
  internal static class GraphicsExtensions
  {
    /// <summary>
    /// An empty point, with both values zero, means the resolution has not been read yet.
    /// </summary>
    private static PointF _screenResolution;

    /// <summary>
    /// Sets the unit of the graphics to twips (1/20 of a point).
    /// </summary>
    /// <param name="graphics">The graphics.</param>
    public static Graphics TwipsUnit(this Graphics graphics)
    {
      graphics.PageUnit = GraphicsUnit.Point;
      // A point is 1/72 inch, so a scale of 0.05 makes one page unit 1/1440 inch, which is one
      // twip.
      graphics.PageScale = 0.05f;
      return graphics;
    }

    /// <summary>
    /// Gets the screen resolution.
    /// </summary>
    /// <value>The screen resolution.</value>
    public static PointF ScreenResolution
    {
      get
      {
        // The cached value is reused once it is non-zero, so later changes to the display DPI are
        // not picked up.
        if (_screenResolution.IsEmpty)
        {
          using (var img = new Bitmap(1, 1))
          using (var graph = Graphics.FromImage(img))
            _screenResolution = new PointF(graph.DpiX, graph.DpiY);
        }

        return _screenResolution;
      }
    }
  }
  
}
