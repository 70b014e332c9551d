/*
 * Sets up drawing on a caller-supplied Direct2D render target with the given factory, solid brush,
 * font cache and optional glyph path cache, and tears it down in Dispose. The constructor can open
 * a drawing session and clear the target to a background color. The beginDraw flag it stores
 * decides whether Dispose calls EndDraw, so the two stay paired. Dispose also releases the shared
 * glyph buffers and any bitmap cache still open from a block operation.
 */
using GrapeCity.Documents.Drawing;
using Color = System.Drawing.Color;

namespace GrapeCity.Documents.Imaging.Windows
{
  /// <summary>
  /// The <see cref="GrapeCity.Documents.Drawing.GcGraphics"/> object representing a Graphics
  /// that draws on a Direct2D render target.
  /// </summary>
  public partial class GallaNixGraphics : GcGraphics
  {
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public GallaNixGraphics(DX.Direct2D.RenderTarget renderTarget, DX.Direct2D.Factory1 factory,
      Color? backColor, FontCache fontCache, DX.Direct2D.SolidColorBrush brush,
      IGlyphPathCache glyphPathCache = null, bool beginDraw = true)
    {
      this.m_RenderTarget = renderTarget;
      this.m_Brush = brush;
      _fontCache = fontCache;
      _glyphPathCache = glyphPathCache;
      _factory = factory;
      _beginDraw = beginDraw;

      if (beginDraw)
      {
        m_RenderTarget.BeginDraw();
      }

      if (backColor.HasValue)
      {
        m_RenderTarget.Clear(new DX.ColorF(backColor.Value));
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (null != m_RenderTarget)
        {
          // EndDraw is called only when the constructor called BeginDraw.
          if (_beginDraw)
          {
            m_RenderTarget.EndDraw(false);
          }

          // The three glyph buffers are always created together, so checking t_Indexes alone tells
          // whether all three exist.
          if (null != t_Indexes)
          {
            t_Indexes.Dispose();
            t_Advances.Dispose();
            t_Placements.Dispose();
            t_Indexes = null;
          }

          m_RenderTarget = null;
          _factory = null;
        }

        if (_bmpCache != null)
        {
          _bmpCache.Dispose();
          _bmpCache = null;
        }
      }
    }
  }
}
