/*
 * Hands out one shared Pen and one shared SolidBrush, recoloring them on each request instead of
 * creating new ones, and caches each font's height in a dictionary. A returned pen or brush takes
 * a new color on the next request of its kind, so callers should finish with it first. Dispose
 * releases both and clears the height cache, while the finalizer path only marks the object
 * disposed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

internal class GraphicsCache : IGraphicsCache, IDisposable
{
    private bool _disposed;
    private Pen _pen;
    private SolidBrush _solidBrush;
    /// <summary>
    /// A font found here returns its stored height without reading Font.Height again.
    /// </summary>
    private Dictionary<Font, int> _fontHeightStorage = new Dictionary<Font, int>();

    #region Constructors (2) 

    public GraphicsCache()
    {
    }

    ~GraphicsCache()
    {
        Dispose(false);
    }

    #endregion Constructors 

    #region Methods (7) 

    public Pen GetPen(Color color)
    {
        return GetPen(ref _pen, color);
    }

    public SolidBrush GetSolidBrush(Color color)
    {
        return GetSolidBrush(ref _solidBrush, color);
    }

    public int GetFontHeight(Font font)
    {
        int res = -1;
        if (_fontHeightStorage.TryGetValue(font, out res))
        {
            return res;
        }
        res = font.Height;
        _fontHeightStorage.Add(font, res);
        return res;
    }

    /// <summary>
    /// The first call stores the new pen in the caller's field through ref, and later calls only
    /// change its Color.
    /// </summary>
    private Pen GetPen(ref Pen pen, Color color)
    {
        if (pen == null)
        {
            pen = new Pen(color);
            return pen;
        }
        pen.Color = color;
        return pen;
    }

    private SolidBrush GetSolidBrush(ref SolidBrush brush, Color color)
    {
        if (brush == null)
        {
            brush = new SolidBrush(color);
            return brush;
        }
        brush.Color = color;
        return brush;
    }

    protected virtual void Dispose(bool disposing)
    {
        if (!_disposed)
        {
            if (disposing)
            {
                if (_pen != null)
                    _pen.Dispose();

                if (_solidBrush != null)
                    _solidBrush.Dispose();

                _fontHeightStorage.Clear();

            }
        }
        // This is set on the finalizer path too, so any later Dispose call does nothing.
        _disposed = true;
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    #endregion Methods 
}
