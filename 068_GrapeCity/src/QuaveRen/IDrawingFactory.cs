using GrapeCity.QuaveRen.Drawing;
using System.Drawing;
using System.Drawing.Printing;

namespace GrapeCity.QuaveRen
{
  /// <summary>
  /// Abstract the internal drawing provider.
  /// </summary>
  public interface IDrawingFactory
  {
    /// <summary>
    /// Create an instance of <see cref="ITextMetricsProvider"/>.
    /// </summary>
    ITextMetricsProvider CreateMetricsProvider();

    /// <summary>
    /// Create an instance of <see cref="IDrawingCanvas"/> for the specified graphics.
    /// </summary>
    /// <param name="g">Graphics to draw on.</param>
    /// <param name="graphicsUnit">Specifies the unit of measure.</param>
    IDrawingCanvas CreateDrawingCanvas(Graphics g, GraphicsUnit? graphicsUnit = null);
  }
}
