/*
 * Draws a page together with the editing handles of its annotations. Render first paints the
 * wrapped graphics page view. Then, only for the active page and only when the view model has
 * adorners, it draws every adorner handle except None and Move handles on top. Size and device
 * come from the wrapped view. For caching, the layer hands out a light stub that reports the same
 * size, returns itself on further caching requests and releases nothing on Dispose.
 */
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Implementation;
using GrapeCity.Viewer.Common.Tools;
using GrapeCity.Viewer.Common.ViewModel;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using Size = GrapeCity.Viewer.Common.Size;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
  public class AnnotationsLayerView : PageView, IGraphicsRenderer
  {
    private readonly GraphicsPageView _annoPageView;
    private readonly AnnotationLayerViewModel _model;
    /// <summary>
    /// When false, Render paints only the wrapped page and draws no handles.
    /// </summary>
    private readonly bool _isActivePage;

    public AnnotationsLayerView(AnnotationLayerViewModel model, GraphicsPageView annoPageView, bool isActivePage)
      :base(annoPageView.Device)
    {
      if (annoPageView == null)
        throw new ArgumentNullException("annoPageView");

      _model = model;
      _annoPageView = annoPageView;
      _isActivePage = isActivePage;
    }

    public override Size Size
    {
      get { return _annoPageView.Size; }
    }

    /// <summary>
    /// Wraps the layer in a stub instead of rendering it into a cache format, so the format
    /// argument is ignored.
    /// </summary>
    public override CachedPageView AsCachable(CacheFormat format)
    {
      return new CachablePageStub(this);
    }

    /// <summary>
    /// The pens are created for each call and disposed at its end. A null model or an empty adorner
    /// list also leaves only the wrapped page drawn.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.Drawing.Graphics.FillRectangle(System.Drawing.Brush,System.Drawing.Rectangle)")]
    [SuppressMessage("Microsoft.Performance", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.Drawing.Graphics.DrawRectangle(System.Drawing.Pen,System.Drawing.Rectangle)")]
    public void Render(System.Drawing.Graphics graphics)
    {
      _annoPageView.Render(graphics);

      if (_model == null || _model.Adorners.Count == 0 || !_isActivePage)
        return;

      using (var bkgPen = new Pen(Color.Black, 1))
      using (var handlerPen = new Pen(Brushes.DarkGray, 1))
      {
        // Flattens the adorners into (handle, adorner) pairs, so two adorners with four drawable
        // handles each run the loop body eight times. None and Move handles are never drawn.
        foreach (var a in from adorner in _model.Adorners
                          from handle in adorner.Handles
                          select new {Handle = handle, Adorner = adorner} into a
                          where a.Handle.HandleType != AdornerHandleType.None
                                && a.Handle.HandleType != AdornerHandleType.Move
                          select a)
        {
          var extSize = GraphicsPageView.ScreenResolution;
          // Each handle area is scaled by the screen resolution's X and Y factors before any
          // drawing.
          var handleArea = a.Handle.Area.Scale(extSize.X, extSize.Y);

          switch (a.Handle.HandleType)
          {
            // The eight resize handles are drawn as filled rectangles with a black outline, and
            // their area is rounded to whole pixels.
            case AdornerHandleType.Nw:
            case AdornerHandleType.N:
            case AdornerHandleType.Ne:
            case AdornerHandleType.Sw:
            case AdornerHandleType.S:
            case AdornerHandleType.Se:
            case AdornerHandleType.W:
            case AdornerHandleType.E:
              {
                var handleRect = Rectangle.Round(handleArea.ToSystem());
                graphics.FillRectangle(Brushes.WhiteSmoke, handleRect);
                graphics.DrawRectangle(bkgPen, handleRect);
              }
              break;
            // Button handles get a dark gray frame rounded outward with Ceiling. Their icon is
            // drawn inset by one unit on every side, so the frame stays visible. Any other handle
            // type falls through the switch and draws nothing.
            case AdornerHandleType.PropertiesButton:
            case AdornerHandleType.RemoveButton:
              {
                graphics.DrawRectangle(handlerPen, Rectangle.Ceiling(handleArea.ToSystem()));
                graphics.DrawImage(a.Handle.HandleType == AdornerHandleType.PropertiesButton
                                    ? Properties.Resources.Options
                                    : Properties.Resources.Remove, Rectangle.Ceiling(handleArea.Inflate(-1, -1).ToSystem()));
              }
              break;
          }

        }
      }
    }

    /// <summary>
    /// Stands in for a cached copy of the layer, so the cache can hold it without storing any
    /// rendered content.
    /// </summary>
    private class CachablePageStub : CachedPageView
    {
      private readonly PageView _page;

      public CachablePageStub(PageView page)
        : base(page.Device)
      {
        _page = page;
      }

      public override Size Size
      {
        get { return _page.Size; }
      }

      public override CachedPageView AsCachable(CacheFormat format)
      {
        //here we shouln't implement real caching and memory occupying as this CachedPage will not be updated in cache
        return this;
      }

      /// <summary>
      /// Nothing is released here: the stub owns no resources and does not dispose the wrapped
      /// page.
      /// </summary>
      public override void Dispose()
      {

      }
    }
  }
}
