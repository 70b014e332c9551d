/*
 * A page view that draws one page through the image-rendering extension onto a GDI+ Graphics,
 * reporting the size it was given as its Size. Render rescales the current translation from device
 * units into twips before delegating, then restores the graphics state.
 */
using System.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Environment;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Viewer.Win.Printing;
using GrapeCity.QuaveRen.Viewer.Win.Rendering;
using GrapeCity.Viewer.Common;
using Size = GrapeCity.Viewer.Common.Size;
namespace GrapeCity.QuaveRen.Viewer.Win.Rdlx
{
  internal sealed class RdlxPageView : GraphicsPageView
  {
    private readonly int _index;
    private readonly IImageRenderingExtension _renderingExtension;
    private readonly Size _pageSize;
    public RdlxPageView(IImageRenderingExtension renderingExtension, int index, Size sizeIn, DeviceKind device)
      : base(device)
    {
      _renderingExtension = renderingExtension;
      _index = index;
      _pageSize = sizeIn;
    }
    public override Size Size
    {
      get { return _pageSize; }
    }
    public override void Render(System.Drawing.Graphics graphics)
    {
      var state = graphics.Save();
      // Printers are treated as 100 units per inch; screens use the device's own horizontal and
      // vertical DPI.
      var dpi = graphics.IsPrinter() ? new Size(100, 100) : new Size(graphics.DpiX, graphics.DpiY);
      const float TwipsPerInch = 1440;
      var matrix = graphics.Transform;
      // Offsets become twips, e.g. an OffsetX of 96 at 96 dpi gives 1440.
      float left = (float)(matrix.OffsetX / dpi.Width * TwipsPerInch);
      float top = (float)(matrix.OffsetY / dpi.Height * TwipsPerInch);
      // Appending a translation of (new minus old) replaces the offset while leaving the matrix's
      // scale and rotation parts unchanged.
      matrix.Translate(left - matrix.OffsetX, top - matrix.OffsetY, MatrixOrder.Append);
      graphics.Transform = matrix;
      _renderingExtension.RenderPage(graphics, _index, Device);
      // Undoes the transform change so the caller's Graphics returns to its prior state.
      graphics.Restore(state);
    }
  }
}
