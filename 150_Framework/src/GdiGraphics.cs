/*
 * Wraps a DeviceContext and adds transforms, unit scaling, clipping, drawing and text output on
 * top of it. The constructor records the context's window extent, viewport extent and map mode.
 * ApplyScale rewrites the extents and refreshes that record, and ScaleMode compares the record
 * with the live context to notice outside changes, after which scaling is locked in World mode.
 * Drawing calls pass Surface on to a GdiDrawer or ColorValue. FromGraphics and
 * FromGraphicsWithClip build an instance over a GDI+ Graphics, copying its transform, units and
 * clip, and set things up so the saved context state is restored on dispose.
 */
using System;
using System.Drawing;
using GrapeCity.Framework.Mathematics;

internal sealed class GdiGraphics : MarshalByRefObject, IDisposable
{
    #region 字段

    /// <summary>
    /// The wrapped context; Dispose disposes it, so this instance owns it.
    /// </summary>
    DeviceContext _context;
    /// <summary>
    /// Invoked once by Dispose, before the context is disposed; the From methods use it to restore
    /// saved state and release clip resources.
    /// </summary>
    EventHandler _disposing;
    /// <summary>
    /// The current unit. It starts as Pixel and becomes World for good once the context's extents
    /// or map mode stop matching the recorded ones.
    /// </summary>
    ScaleKind _scaleKind;
    float _scaleFactor;
    /// <summary>
    /// The recorded window extent, viewport extent and map mode: the baseline that
    /// IsExtentUnchanged compares against and the ratio that ApplyScale builds on.
    /// </summary>
    Size _windowExtent;
    Size _viewportExtent;
    ScaleLayout _mapMode;

    /// <summary>
    /// A shared instance over a ScratchCanvas, created when the type initializes.
    /// </summary>
    public static readonly GdiGraphics EmptyContext = new GdiGraphics(new ScratchCanvas());

    #endregion

    #region 构造函数

    public GdiGraphics(DeviceContext context)
    {
        this._scaleKind = ScaleKind.Pixel;
        this._context = context;
        this._windowExtent = context.WindowExtent;
        this._viewportExtent = context.ViewportExtent;
        this._mapMode = context.MapMode;
    }

    /// <summary>
    /// The finalizer only calls Dispose(false), which releases nothing; only an explicit Dispose
    /// runs the handler and disposes the context.
    /// </summary>
    ~GdiGraphics()
    {
        Dispose(false);
    }

    public void Dispose()
    {
        GC.SuppressFinalize(this);
        Dispose(true);
    }

    void Dispose(bool disposing)
    {
        if (disposing)
        {
            // The handler runs before the context is disposed, because the RestoreState calls it
            // holds need a live context.
            if (this._disposing != null)
            {
                this._disposing(this, EventArgs.Empty);
            }

            Surface.Dispose();
        }
    }

    #endregion

    #region 成员

    public DeviceContext Surface
    {
        get { return this._context; }
    }

    public Rectangle Bounds
    {
        get { return Surface.GetClipBounds(); }
    }

    public Matrix2D Transform
    {
        get
        {
            // In Offset mode the transform is carried only by the window origin, so the matrix
            // starts as identity; otherwise it is built from the six stored elements.
            Matrix2D matrix = Matrix2D.Identity;
            if (Surface.TransformKind != TransformKind.Offset)
            {
                float[] elements = Surface.TransformElements;
                matrix = new Matrix2D(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
            }

            // Negating the window origin turns it into a translation: the origin (-5,-7), which
            // the setter leaves for an offset of (5,7), gives back a translation by (5,7).
            Point origin = Surface.WindowOrigin;
            matrix.Translate(-origin.X, -origin.Y);
            return matrix;
        }
        set
        {
            // Offsets are truncated to int. If the value equals the matrix built from those
            // integers alone, only the window origin is used; a value with offset (5.5,7)
            // truncates to (5,7), no longer matches, and takes the matrix path.
            int x = (int)value.OffsetX;
            int y = (int)value.OffsetY;

            if ((Matrix<float>)value == (Matrix<float>)new Matrix2D((float)x, (float)y))
            {
                Surface.TransformKind = TransformKind.Offset;
                Surface.WindowOrigin = new Point(-x, -y);
                return;
            }

            // The window origin is cleared so it does not add a second translation on top of the
            // stored elements.
            Surface.TransformKind = TransformKind.Matrix;
            Surface.TransformElements = new float[] { value.M11, value.M12, value.M21, value.M22, value.OffsetX, value.OffsetY };
            Surface.WindowOrigin = Point.Empty;
        }
    }

    internal Matrix2D DeviceTransform
    {
        // Starts from Transform and appends the window origin back as a translation. It then
        // scales by viewport extent over window extent on each axis and shifts by the negated
        // viewport origin. For example, a viewport width of 200 over a window width of 100 scales
        // x by 2.
        get
        {
            Matrix2D transform = this.Transform;
            DeviceContext context = Surface;

            Point origin = context.WindowOrigin;
            transform.Translate(origin.X, origin.Y, MatrixOrder.Append);

            Fraction<int> scaleX = new Fraction<int>(context.ViewportExtent.Width, context.WindowExtent.Width);
            Fraction<int> scaleY = new Fraction<int>(context.ViewportExtent.Height, context.WindowExtent.Height);
            transform.Scale((float)scaleX, (float)scaleY);

            Point viewportOrigin = context.ViewportOrigin;
            transform.Translate(-viewportOrigin.X, -viewportOrigin.Y);
            return transform;
        }
    }

    public ScaleKind ScaleMode
    {
        // Once the live extents or map mode differ from the record, the mode switches to World and
        // never goes back. ApplyScale, the only method that refreshes the record after
        // construction, is reached only through setters that throw in World.
        get
        {
            if (_scaleKind != ScaleKind.World)
            {
                if (IsExtentUnchanged())
                {
                    return _scaleKind;
                }
                _scaleKind = ScaleKind.World;
            }
            return ScaleKind.World;
        }
        set
        {
            // Throws in World; otherwise scale is reapplied only when the unit actually changes.
            if (this.ScaleMode == ScaleKind.World)
            {
                throw new NotSupportedException();
            }
            if (_scaleKind != value)
            {
                _scaleKind = value;
                ApplyScale();
            }
        }
    }

    public float ScaleFactor
    {
        get
        {
            // Reads 0 in World mode.
            if (this.ScaleMode == ScaleKind.World)
            {
                return 0f;
            }
            return _scaleFactor;
        }
        set
        {
            if (this.ScaleMode == ScaleKind.World)
            {
                throw new NotSupportedException();
            }
            // Setting this reapplies scale with the current unit, so setting ScaleMode and then
            // ScaleFactor leaves the factor's final value in effect.
            if (_scaleFactor != value)
            {
                _scaleFactor = value;
                ApplyScale();
            }
        }
    }

    public float ScaleX
    {
        get { return Surface.ScaleX; }
    }

    public float ScaleY
    {
        get { return Surface.ScaleY; }
    }

    #endregion

    #region 分区方法

    public GdiRegion GetClip()
    {
        // Returns the clip tagged with DeviceTransform, or with a null Transform when
        // DeviceTransform is identity.
        GdiRegion region = new GdiRegion(Surface.ClipRegion);
        Matrix2D transform = DeviceTransform;
        if ((Matrix<float>)transform == (Matrix<float>)Matrix2D.Identity)
        {
            region.Transform = null;
        }
        else
        {
            region.Transform = transform;
        }
        return region;
    }

    public void IntersectClipRect(Rectangle rect)
    {
        ApplyClipRect(rect, System.Drawing.Drawing2D.CombineMode.Intersect);
    }

    public void IntersectClipRegion(GdiRegion region)
    {
        ApplyClipRegion(region, System.Drawing.Drawing2D.CombineMode.Intersect);
    }

    public void ExcludeClipRect(Rectangle rect)
    {
        ApplyClipRect(rect, System.Drawing.Drawing2D.CombineMode.Exclude);
    }

    public void ExcludeClipRegion(GdiRegion region)
    {
        ApplyClipRegion(region, System.Drawing.Drawing2D.CombineMode.Exclude);
    }

    public void SetClipRegion(GdiRegion region)
    {
        ApplyClipRegion(region, System.Drawing.Drawing2D.CombineMode.Replace);
    }

    public void SetClipRect(Rectangle rect)
    {
        ApplyClipRect(rect, System.Drawing.Drawing2D.CombineMode.Replace);
    }

    public void ApplyClipRect(Rectangle rect, System.Drawing.Drawing2D.CombineMode combineMode)
    {
        // Rectangles go to the context exactly as given, without the DeviceTransform mapping that
        // regions get.
        Surface.SetClipRect(rect, combineMode);
    }

    public void ApplyClipRegion(GdiRegion region, System.Drawing.Drawing2D.CombineMode combineMode)
    {
        // When the device transform is identity, the region handle is combined directly with no
        // copy.
        Matrix2D transform = DeviceTransform;
        if ((Matrix<float>)transform == (Matrix<float>)Matrix2D.Identity)
        {
            Surface.SetClipRegion(region.BaseHandle, combineMode);
            return;
        }

        // Otherwise the region is copied, split into rectangles and reset. Each rectangle is then
        // rebuilt as a polygon through DeviceTransform and unioned back, so the result follows
        // rotation and scaling, not just offsets.
        using (GdiRegion mapped = new GdiRegion(region.BaseHandle))
        {
            Rectangle[] rects = GdiRegion.GetRectangles(mapped);
            mapped.Reset();
            foreach (Rectangle rect in rects)
            {
                // Corners run top-left, bottom-left, bottom-right, top-right; each transformed
                // corner is cast back to an integer Point.
                Point[] corners = new Point[] { rect.Location, new Point(rect.Left, rect.Bottom), new Point(rect.Right, rect.Bottom), new Point(rect.Right, rect.Top) };
                for (int i = 0; i < 4; i++)
                {
                    Vector2 corner = (Vector2)corners[i];
                    corners[i] = (Point)transform.TransformPoint(corner);
                }
                using (GdiRegion polygon = GdiRegion.CreatePolygon(corners))
                {
                    mapped.Union(polygon);
                }
            }
            Surface.SetClipRegion(mapped.BaseHandle, combineMode);
        }
    }

    public void Translate(int dx, int dy)
    {
        Surface.Translate(dx, dy);
    }

    #endregion

    #region 绘制方法

    public void DrawLine(GdiDrawer drawer, Point start, Point end)
    {
        // These drawing methods only pass Surface on; selecting and restoring the pen or brush
        // happens inside the drawer or paint.
        drawer.DrawLine(Surface, start, end);
    }

    public void DrawQuadrilateral(GdiDrawer drawer, Point p1, Point p2, Point p3, Point p4)
    {
        drawer.DrawQuadrilateral(Surface, p1, p2, p3, p4);
    }

    public void DrawRectangleOutline(GdiDrawer drawer, Rectangle rect)
    {
        drawer.DrawRectangleOutline(Surface, rect);
    }

    public void FillRectangleShape(GdiDrawer drawer, Rectangle rect)
    {
        drawer.FillRectangleShape(Surface, rect);
    }

    public void DrawArc(GdiDrawer drawer, Rectangle rect, float startAngle, float sweepAngle)
    {
        drawer.DrawArc(Surface, rect, startAngle, sweepAngle);
    }

    public void DrawPolyline(GdiDrawer drawer, Point[] points)
    {
        drawer.DrawPolyline(Surface, points);
    }

    public void DrawPolygon(GdiDrawer drawer, Point[] points)
    {
        drawer.DrawPolygon(Surface, points);
    }

    public void FillRectWithPaint(ColorValue paint, Rectangle rect)
    {
        // FillRectWithPaint goes to FillRectangleCore, DrawRectWithPaint to FillRectangle and
        // FillArcWithPaint to FillRectangleScaled on the paint.
        paint.FillRectangleCore(Surface, rect);
    }

    public void DrawRectWithPaint(ColorValue paint, Rectangle rect)
    {
        paint.FillRectangle(Surface, rect);
    }

    public void FillArcWithPaint(ColorValue paint, Rectangle rect, float scaleX, float scaleY)
    {
        paint.FillRectangleScaled(Surface, rect, scaleX, scaleY);
    }

    public void FillPolygonWithPaint(ColorValue paint, Point[] points)
    {
        paint.FillPolygon(Surface, points);
    }

    public void FillRegionWithPaint(ColorValue paint, GdiRegion region)
    {
        paint.FillRegion(Surface, region);
    }

    public void BlitFrom(GdiGraphics source, Rectangle sourceRect, Point destination)
    {
        // Copies pixels unchanged (SourceCopy) from the source context; BlitFromSized takes a
        // destination rectangle whose size may differ from sourceRect.
        Surface.Blit(source.Surface, sourceRect, destination, CopyMode.SourceCopy);
    }

    public void BlitFromSized(GdiGraphics source, Rectangle sourceRect, Rectangle destinationRect)
    {
        Surface.Blit(source.Surface, sourceRect, destinationRect, CopyMode.SourceCopy);
    }

    public void ScrollRegion(int dx, int dy, Rectangle rect)
    {
        // Copies the pixels at rect shifted by (dx,dy) onto rect itself, clipped to rect so
        // nothing outside it changes. With rect (0,0,100,50) and dy=10, the source is
        // (0,10,100,50), drawn at (0,0), so the content moves up 10. An empty rect or a zero shift
        // returns early.
        if (rect.IsEmpty || dx == 0 && dy == 0)
        {
            return;
        }

        IndexHolder state = Surface.SaveState();
        IntersectClipRect(rect);
        BlitFrom(this, new Rectangle(rect.X + dx, rect.Y + dy, rect.Width, rect.Height), rect.Location);
        // Restoring the saved state removes the temporary clip.
        Surface.RestoreState(state);
    }

    public void OffsetOrigin(int dx, int dy)
    {
        // Moves the window origin by (-dx,-dy), which Transform then reports as an extra
        // translation of (dx,dy).
        Point origin = Surface.WindowOrigin;
        origin.Offset(-dx, -dy);
        Surface.WindowOrigin = origin;
    }

    #endregion

    #region 转换方法

    public static Graphics ToGraphics(GdiGraphics graphics)
    {
        // The returned Graphics is created on this context's HDC, so it depends on that HDC
        // staying valid.
        return Graphics.FromHdc(graphics.Surface.Hdc);
    }

    public static GdiGraphics FromGraphics(Graphics fromGraphics)
    {
        // Maps (100,100) from page to device space to detect a page transform. A change in that
        // point, a non-Pixel unit, a nonzero PageScale or a non-identity Transform all count as
        // transformed; only the first point is compared.
        Point[] points = new Point[2];
        points[0] = new Point(100, 100);
        points[1] = new Point(0, 0);
        fromGraphics.TransformPoints(System.Drawing.Drawing2D.CoordinateSpace.Device, System.Drawing.Drawing2D.CoordinateSpace.Page, points);

        float pageScale = fromGraphics.PageScale;
        GraphicsUnit pageUnit = fromGraphics.PageUnit;
        Matrix2D transform = (Matrix2D)fromGraphics.Transform;
        RectangleF clipBounds = fromGraphics.ClipBounds;

        GdiGraphics graphics = new GdiGraphics(new HdcHandle(fromGraphics));
        if (points[0] != new Point(100, 100) || pageUnit != GraphicsUnit.Pixel || pageScale != 0f || (Matrix<float>)transform != (Matrix<float>)Matrix2D.Identity)
        {
            // The context state is saved before any change, and the disposing handler restores it.
            // The (ScaleKind) cast keeps GraphicsUnit's numeric values, so the two enums must line
            // up. Only the clip bounds, truncated to int, are intersected, not the full clip
            // shape.
            IndexHolder state = graphics.Surface.SaveState();
            graphics.Transform = transform;
            graphics.ScaleMode = (ScaleKind)pageUnit;
            graphics.ScaleFactor = pageScale;
            graphics.ApplyClipRect(new Rectangle((int)clipBounds.X, (int)clipBounds.Y, (int)clipBounds.Width, (int)clipBounds.Height), System.Drawing.Drawing2D.CombineMode.Intersect);
            graphics._disposing = new EventHandler((sender, e) => graphics.Surface.RestoreState(state));
        }
        return graphics;
    }

    public static GdiGraphics FromGraphicsWithClip(Graphics fromGraphics, bool sharedGraphics)
    {
        IndexHolder state;
        // When sharedGraphics is false this is just FromGraphics. Otherwise the same test runs,
        // and when transformed the full clip region is taken as an HRGN and applied through
        // ApplyClipRegion rather than as bounds.
        if (!sharedGraphics)
        {
            return FromGraphics(fromGraphics);
        }

        Point[] points = new Point[] { new Point(100, 100), new Point(0, 0) };
        fromGraphics.TransformPoints(System.Drawing.Drawing2D.CoordinateSpace.Device, System.Drawing.Drawing2D.CoordinateSpace.Page, points);

        float pageScale = fromGraphics.PageScale;
        GraphicsUnit pageUnit = fromGraphics.PageUnit;
        Matrix2D transform = (Matrix2D)fromGraphics.Transform;
        bool transformed = points[0] != new Point(100, 100) || pageUnit != GraphicsUnit.Pixel || pageScale != 0f || (Matrix<float>)transform != (Matrix<float>)Matrix2D.Identity;

        Region clip = null;
        IntPtr clipHandle = IntPtr.Zero;
        GdiRegion region = null;
        if (transformed)
        {
            // The clip Region and its HRGN are obtained before the HdcHandle is built, and they
            // stay alive until disposal.
            clip = fromGraphics.Clip;
            clipHandle = clip.GetHrgn(fromGraphics);
            region = new GdiRegion(clipHandle);
        }

        GdiGraphics graphics = new GdiGraphics(new HdcHandle(fromGraphics));
        if (transformed)
        {
            state = graphics.Surface.SaveState();
            graphics.Transform = transform;
            graphics.ScaleMode = (ScaleKind)pageUnit;
            graphics.ScaleFactor = pageScale;
            graphics.ApplyClipRegion(region, System.Drawing.Drawing2D.CombineMode.Intersect);
            // On dispose the handler restores the context state, then frees the GdiRegion,
            // releases the HRGN back to its Region and disposes the Region, in that order.
            graphics._disposing = new EventHandler((sender, e) =>
            {
                graphics.Surface.RestoreState(state);
                region.Dispose();
                clip.ReleaseHrgn(clipHandle);
                clip.Dispose();
            });
        }
        return graphics;
    }

    #endregion

    #region 缩放方法

    bool IsExtentUnchanged()
    {
        // True when the map mode and both extents still match the recorded ones; any direct change
        // to the context outside ApplyScale makes it false.
        DeviceContext context = Surface;
        Size windowExtent = context.WindowExtent;
        ScaleLayout mapMode = context.MapMode;
        Size viewportExtent = context.ViewportExtent;
        if (mapMode == _mapMode && windowExtent == _windowExtent && viewportExtent == _viewportExtent)
        {
            return true;
        }
        return false;
    }

    void ApplyScale()
    {
        // Computes new extents as fractions: the factor times the unit's size, times the recorded
        // viewport-to-window ratio, each reduced. Numerators become the viewport extent and
        // denominators the window extent. With a factor of 2/1, Pixel, and a 1:1 recorded ratio,
        // the viewport extent is (2,2) and the window extent (1,1).
        Fraction<int> scaleX = (Fraction<int>)_scaleFactor;
        Fraction<int> scaleY = scaleX;
        Fraction<int> ratioX = new Fraction<int>(_viewportExtent.Width, _windowExtent.Width);
        Fraction<int> ratioY = new Fraction<int>(_viewportExtent.Height, _windowExtent.Height);

        switch (_scaleKind)
        {
            // Pixel and Display also set the Anisotropic map mode; the other units keep the
            // context's current map mode.
            case ScaleKind.Display:
            case ScaleKind.Pixel:
                Surface.MapMode = ScaleLayout.Anisotropic;
                break;
            // Inch multiplies by the context's ScaleX and ScaleY; Point, Document and Millimeter
            // also multiply by the matching ScaleConstants factor.
            case ScaleKind.Inch:
                {
                    Fraction<int> unitX = (Fraction<int>)this.ScaleX;
                    Fraction<int> unitY = (Fraction<int>)this.ScaleY;
                    scaleX *= unitX;
                    scaleX.Reduce();
                    scaleY *= unitY;
                    scaleY.Reduce();
                }
                break;
            case ScaleKind.Point:
                {
                    Fraction<int> unitX = ScaleConstants.InchPerPoint * (Fraction<int>)this.ScaleX;
                    Fraction<int> unitY = ScaleConstants.InchPerPoint * (Fraction<int>)this.ScaleY;
                    scaleX *= unitX;
                    scaleX.Reduce();
                    scaleY *= unitY;
                    scaleY.Reduce();
                }
                break;
            case ScaleKind.Document:
                {
                    Fraction<int> unitX = ScaleConstants.InchPerDocument * (Fraction<int>)this.ScaleX;
                    Fraction<int> unitY = ScaleConstants.InchPerDocument * (Fraction<int>)this.ScaleY;
                    scaleX *= unitX;
                    scaleX.Reduce();
                    scaleY *= unitY;
                    scaleY.Reduce();
                }
                break;
            case ScaleKind.Millimeter:
                {
                    Fraction<int> unitX = ScaleConstants.InchPerMillimeter * (Fraction<int>)this.ScaleX;
                    Fraction<int> unitY = ScaleConstants.InchPerMillimeter * (Fraction<int>)this.ScaleY;
                    scaleX *= unitX;
                    scaleX.Reduce();
                    scaleY *= unitY;
                    scaleY.Reduce();
                }
                break;
            // Setting ScaleMode to World lands here and throws after _scaleKind has already been
            // assigned.
            case ScaleKind.World:
            default:
                throw new NotSupportedException();
        }

        Fraction<int> width = scaleX * ratioX;
        width.Reduce();
        Fraction<int> height = scaleY * ratioY;
        height.Reduce();

        Surface.ViewportExtent = new Size(width.Numerator, height.Numerator);
        Surface.WindowExtent = new Size(width.Denominator, height.Denominator);

        // The record is refreshed from the context, so the next IsExtentUnchanged treats these
        // extents as the baseline and the next ApplyScale builds its ratio on them.
        _windowExtent = Surface.WindowExtent;
        _viewportExtent = Surface.ViewportExtent;
        _mapMode = Surface.MapMode;
    }

    #endregion

    #region 文本方法

    public void DrawTextAtPoint(string text, GdiFont font, ColorValue paint, Point point, TextFormatOptions options)
    {
        // A rectangle of int.MaxValue size leaves the text effectively unbounded from the point.
        this.DrawTextInRect(text, font, paint, new Rectangle(point, new Size(int.MaxValue, int.MaxValue)), options);
    }

    public void DrawTextInRect(string text, GdiFont font, ColorValue paint, Rectangle rect, TextFormatOptions options)
    {
        TextFlags flags = this.GetTextFlags(options);
        IntPtr oldFont = Surface.SelectObject(font.Handle);

        // For multiline text, vertical alignment is done by hand: the text is measured and rect.Y
        // is moved. With a height of 100 and a measured height of 40, Center adds 30, and Far sets
        // Y to Bottom minus 40.
        if ((options.Flags & TextOptionFlags.MultiLine) != 0 && options.LineAlignment != TextAlign.Near)
        {
            Size size = Surface.MeasureText(text, rect.Size, flags);
            switch (options.LineAlignment)
            {
                case TextAlign.Center:
                    rect.Y += (rect.Height - size.Height) / 2;
                    break;
                case TextAlign.Far:
                    rect.Y = rect.Bottom - size.Height;
                    break;
            }
        }

        // Only ColorFill and SolidColorBrush are accepted. Their color becomes the text color for
        // this call, and the previous color is put back afterwards; any other paint throws.
        if (paint is ColorFill)
        {
            Color oldColor = Surface.SetTextColor((paint as ColorFill).Color);
            Surface.DrawText(text, rect, flags);
            Surface.TextColor = oldColor;
        }
        else if (paint is SolidColorBrush)
        {
            Color oldColor = Surface.SetTextColor((paint as SolidColorBrush).Color);
            Surface.DrawText(text, rect, flags);
            Surface.TextColor = oldColor;
        }
        else
        {
            throw new NotSupportedException();
        }

        Surface.SelectObject(oldFont);
    }

    public Size MeasureText(string text, GdiFont font, Size proposedSize, TextFormatOptions options)
    {
        // Measures with the font selected, then selects the previous font back.
        TextFlags flags = this.GetTextFlags(options);
        IntPtr oldFont = Surface.SelectObject(font.Handle);
        Size size = Surface.MeasureText(text, proposedSize, flags);
        Surface.SelectObject(oldFont);
        return size;
    }

    TextFlags GetTextFlags(TextFormatOptions options)
    {
        // Turns format options into TextFlags; vertical text and non-uniform tab stops throw
        // NotSupportedException.
        TextFlags flags = TextFlags.Default;
        if ((options.Flags & TextOptionFlags.Vertical) != 0)
        {
            throw new NotSupportedException();
        }

        switch (options.Alignment)
        {
            case TextAlign.Near:
                flags |= TextFlags.Default;
                break;
            case TextAlign.Center:
                flags |= TextFlags.Center;
                break;
            case TextAlign.Far:
                flags |= TextFlags.Right;
                break;
        }

        switch (options.LineAlignment)
        {
            case TextAlign.Near:
                flags |= TextFlags.Default;
                break;
            case TextAlign.Center:
                flags |= TextFlags.VerticalCenter;
                break;
            case TextAlign.Far:
                flags |= TextFlags.Bottom;
                break;
        }

        // Multiline text wraps at words unless NoWrap is set, and EditControl is added to wrapping
        // text unless ShowPartialLines is set; other text is drawn as a single line.
        if ((options.Flags & TextOptionFlags.MultiLine) != 0)
        {
            if ((options.Flags & TextOptionFlags.NoWrap) == 0)
            {
                flags |= TextFlags.WordBreak;
                if ((options.Flags & TextOptionFlags.ShowPartialLines) == 0)
                {
                    flags |= TextFlags.EditControl;
                }
            }
        }
        else
        {
            flags |= TextFlags.SingleLine;
        }

        if ((options.Flags & TextOptionFlags.NoClip) != 0)
        {
            flags |= TextFlags.NoClip;
        }

        if ((options.Flags & TextOptionFlags.NoPrefix) != 0)
        {
            flags |= TextFlags.NoPrefix;
        }

        if ((options.Flags & TextOptionFlags.TabStops) != 0)
        {
            flags |= TextFlags.TabStop;
            int firstOffset;
            TabStopKind kind;
            int[] tabStops = options.GetTabStops(out firstOffset, out kind);
            if (kind == TabStopKind.Uniform)
            {
                // A single uniform tab stop below 255 with no first offset is packed into the
                // flags shifted 8 bits left, so a stop of 4 adds 1024. Any other uniform layout
                // keeps only the TabStop flag.
                if (tabStops != null && tabStops.Length == 1 && tabStops[0] < 255 && firstOffset == 0)
                {
                    flags = (TextFlags)((int)flags | tabStops[0] << 8);
                }
            }
            else
            {
                throw new NotSupportedException();
            }
        }

        if ((options.Flags & TextOptionFlags.TabStops) != 0)
        {
            // Tab expansion is turned on whenever TabStops is set.
            flags |= TextFlags.ExpandTabs;
        }

        switch (options.Wrap)
        {
            case TextWrap.None:
                flags |= TextFlags.NoFullWidthCharBreak;
                break;
            case TextWrap.Character:
                flags |= TextFlags.CharacterWrap;
                break;
        }

        switch (options.Trimming)
        {
            case TextTrim.EllipsisWord:
                flags |= TextFlags.WordEllipsis;
                break;
            case TextTrim.EllipsisPath:
                flags |= TextFlags.PathEllipsis;
                break;
            case TextTrim.EllipsisCharacter:
                flags |= TextFlags.EndEllipsis;
                break;
        }

        return flags;
    }

    #endregion
}
