/*
 * Wraps one drawing surface, given either as a Graphics or as a GdiGraphics, and produces the
 * other kind on demand. The constructor used fixes the backing kind in source. The other kind is
 * derived lazily, and that derived object is the only one this class disposes; the object passed
 * in stays with the caller. Asking for the backing kind disposes any derived object first, so at
 * most one derived object exists at a time.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

internal sealed class GraphicsContext : IDisposable
{
    /// <summary>
    /// Set only by the constructors; every member switches on it to tell the passed-in object from
    /// the derived one.
    /// </summary>
    private GraphicsSource source;
    private Graphics graphics;
    private GdiGraphics gdiGraphics;
    /// <summary>
    /// False unless the two-argument Graphics constructor sets it; read only when deriving a
    /// GdiGraphics.
    /// </summary>
    private bool withClip;
    public GraphicsContext(Graphics a)
    {
        this.source = GraphicsSource.a;
        this.graphics = a;
        this.gdiGraphics = null;
    }

    public GraphicsContext(Graphics a, bool b) : this(a)
    {
        this.withClip = b;
    }

    public GraphicsContext(GdiGraphics a)
    {
        this.source = GraphicsSource.b;
        this.graphics = null;
        this.gdiGraphics = a;
    }

    /// <summary>
    /// With GraphicsSource.b, the Graphics is built from gdiGraphics once and then reused until
    /// ReleaseResources or NativeGraphics drops it. With GraphicsSource.a, any derived GdiGraphics
    /// is disposed before the original Graphics is returned, so GDI work ends before drawing
    /// resumes.
    /// </summary>
    public Graphics DrawingGraphics
    {
        get
        {
            switch (this.source)
            {
                case GraphicsSource.a:
                    if (this.gdiGraphics != null)
                    {
                        this.gdiGraphics.Dispose();
                        this.gdiGraphics = null;
                    }
                    break;
                case GraphicsSource.b:
                {
                    if ((object)this.graphics == null)
                    {
                        this.graphics = GdiGraphics.ToGraphics(this.gdiGraphics);
                    }
                    break;
                }
            }
            return this.graphics;
        }
    }

    /// <summary>
    /// Mirrors DrawingGraphics. With GraphicsSource.a, it derives a GdiGraphics from graphics and
    /// withClip on the first call. With GraphicsSource.b, it disposes a derived Graphics before
    /// returning the original GdiGraphics.
    /// </summary>
    public GdiGraphics NativeGraphics
    {
        get
        {
            switch (this.source)
            {
                case GraphicsSource.a:
                {
                    if (this.gdiGraphics == null)
                    {
                        this.gdiGraphics = GdiGraphics.FromGraphicsWithClip(this.graphics, this.withClip);
                    }
                    break;
                }
                case GraphicsSource.b:
                    if ((object)this.graphics != null)
                    {
                        this.graphics.Dispose();
                        this.graphics = null;
                    }
                    break;
            }
            return this.gdiGraphics;
        }
    }

    public void ReleaseResources()
    {
        switch (this.source)
        {
            case GraphicsSource.a:
                if (this.gdiGraphics != null)
                {
                    this.gdiGraphics.Dispose();
                    this.gdiGraphics = null;
                }
                break;
            case GraphicsSource.b:
            {
                if ((object)this.graphics != null)
                {
                    // Forces pending drawing on the derived Graphics to run before that Graphics
                    // is disposed.
                    this.graphics.Flush();
                    this.graphics.Dispose();
                    this.graphics = null;
                }
                break;
            }
        }
    }

    internal GraphicsSource BackingMode
    {
        get
        {
            return this.source;
        }
    }

    /// <summary>
    /// Reports the opposite member while a derived object exists. A context built with
    /// GraphicsSource.a that has handed out NativeGraphics reads as GraphicsSource.b until the
    /// derived object is dropped.
    /// </summary>
    internal GraphicsSource EffectiveMode
    {
        get
        {
            switch (this.source)
            {
                case GraphicsSource.a:
                {
                    if (this.gdiGraphics != null)
                    {
                        return GraphicsSource.b;
                    }
                    return GraphicsSource.a;
                }
                case GraphicsSource.b:
                {
                    if ((object)this.graphics != null)
                    {
                        return GraphicsSource.a;
                    }
                    return GraphicsSource.b;
                }
            }
            return this.source;
        }
    }

    /// <summary>
    /// Disposes only the derived object; the object given to the constructor is left for the caller
    /// to dispose.
    /// </summary>
    public void Dispose()
    {
        switch (this.source)
        {
            case GraphicsSource.a:
                if (this.gdiGraphics != null)
                {
                    this.gdiGraphics.Dispose();
                }
                break;
            case GraphicsSource.b:
                if ((object)this.graphics != null)
                {
                    this.graphics.Dispose();
                }
                break;
        }
    }
}
