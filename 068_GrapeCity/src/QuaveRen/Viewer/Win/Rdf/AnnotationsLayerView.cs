/*
 * Draws a page's annotation layer and, on the active page, draws the selected annotations' adorner
 * handles on top of it. Render first draws the wrapped GraphicsPageView. It then takes every
 * handle except Body and Move, scales its area by the screen resolution, and draws either a filled
 * resize square or a framed properties or remove button. Caching goes through a stub that reports
 * only the size and returns itself from AsCachable.
 */
using System.Drawing;
using System.Linq;
using GrapeCity.Viewer.Common.Implementation;
using GrapeCity.Viewer.Common.ViewModel;
using GrapeCity.QuaveRen.Viewer.Win.Rendering;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdf
{
  using System;
  using GrapeCity.Viewer.Common;

  internal class AnnotationsLayerView : PageView, IGraphicsRenderer
  {
    /// <summary>
    /// Dispose is empty, so disposing the stub leaves the page it wraps untouched.
    /// </summary>
    private class CachablePageStub : CachedPageView
    {
      private readonly PageView _page;

      public CachablePageStub(PageView page) : base(page.Device)
      {
        _page = page;
      }
    
      public override GrapeCity.Viewer.Common.Size Size => _page.Size;
    
      public override CachedPageView AsCachable(CacheFormat format) => this;

      public override void Dispose()
      {
      }
    }

    
    private readonly GraphicsPageView _annoPageView;
    private readonly AnnotationLayerViewModel _model;
    private readonly bool _isActivePage;

    public AnnotationsLayerView(AnnotationLayerViewModel model, GraphicsPageView annoPageView, bool isActivePage)
      : base(annoPageView.Device)
    {
      if (annoPageView == null)
        throw new ArgumentNullException(nameof(annoPageView));
      _model = model;
      _annoPageView = annoPageView;
      _isActivePage = isActivePage;
    }

    public override Size Size => _annoPageView.Size;

    public override CachedPageView AsCachable(CacheFormat format) => new CachablePageStub(this);

    public void Render(Graphics graphics)
    {
      _annoPageView.Render(graphics);
      // The layer is always drawn; handles are drawn only when a model exists, it has adorners and
      // this is the active page.
      if (_model == null || _model.Adorners.Count == 0 || !_isActivePage)
        return;
      using (var gray = new Pen(Color.Black, 1f))
      using (var gray2 = new Pen(Brushes.DarkGray, 1f))
        foreach (var item in _model.Adorners.SelectMany(adorner => adorner.Handles,
          (adorner, handle) => new { adorner, handle }).Where(a =>
          a.handle.HandleType != AdornerHandleType.Body &&
          a.handle.HandleType != AdornerHandleType.Move).Select(a => new { Handle = a.handle, Adorner = a.adorner }))
        {
          var screenResolution = GraphicsPageView.ScreenResolution;
          var viewerResolution = new SizeF(screenResolution.X, screenResolution.Y);
          // Handle areas are scaled by the horizontal and vertical screen resolution before being
          // drawn.
          var area = item.Handle.Area.Scale(viewerResolution.Width, viewerResolution.Height);
          switch (item.Handle.HandleType)
          {
            case AdornerHandleType.TopLeft:
            case AdornerHandleType.TopCenter:
            case AdornerHandleType.TopRight:
            case AdornerHandleType.RightCenter:
            case AdornerHandleType.BottomRight:
            case AdornerHandleType.BottomCenter:
            case AdornerHandleType.BottomLeft:
            case AdornerHandleType.LeftCenter:
              {
                // Resize handles are rounded to a whole-number rectangle, then filled and outlined
                // in black.
                var rectangle = System.Drawing.Rectangle.Round(area.ToSystem());
                graphics.FillRectangle(Brushes.WhiteSmoke, rectangle);
                graphics.DrawRectangle(gray, rectangle);
                break;
              }
            case AdornerHandleType.PropertiesButton:
            case AdornerHandleType.RemoveButton:
              // The button frame uses Ceiling, and the icon is drawn inside the area shrunk by 1
              // on each side.
              graphics.DrawRectangle(gray2, System.Drawing.Rectangle.Ceiling(area.ToSystem()));
              graphics.DrawImage((item.Handle.HandleType == AdornerHandleType.PropertiesButton
                ? Properties.Resources.Options
                : Properties.Resources.Remove),
                System.Drawing.Rectangle.Ceiling(area.Inflate(-1.0, -1.0).ToSystem()));
              break;
          }
        }
    }
  }
}
