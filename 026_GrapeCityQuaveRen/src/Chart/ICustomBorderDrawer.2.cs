using System.Drawing;

namespace GrapeCity.QuaveRen.Chart
{
  /// <summary>
  /// Provides functions for measuring and drawing a custom border.
  /// </summary>
  public interface ICustomBorderDrawer
  {
    /// <summary>
    /// Measures the border.
    /// </summary>
    BorderSizes MeasureBorder();

    /// <summary>
    /// Draws the border.
    /// </summary>
    /// <param name="drawSpace">The space to draw in.</param>
    /// <param name="drawer">The object used for drawing.</param>
    void DrawBorder(RectangleF drawSpace, object drawer);
  }
}
