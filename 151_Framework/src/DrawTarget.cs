/*
 * Wraps a native GDI device context handle behind an abstract base class so that drawing,
 * clipping, coordinate mapping and text output are managed calls on one object. Subclasses supply
 * the handle through the protected Handle setter and release it in Dispose(bool); every other
 * member reads Handle on each call and forwards to NativeMethods. Most native failures surface as
 * the exception aliased as BrushCreationException, while argument checks throw ArgumentException.
 * Clipping regions returned by ClippingRegion are new handles owned by the caller, and several
 * members convert between logical and device coordinates using the context's current mapping mode
 * and transforms.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using BrushCreationException = GrapeCity.Framework.Spread.InputMan.CellType.SystemErrorException;
using MessageWords = GrapeCity.Framework.Spread.InputMan.CellType.NumberTranslator;

/// <summary>
/// Base for objects that own or borrow an HDC; it stores no drawing state of its own, so every
/// property reads from and writes to the native context directly.
/// </summary>
internal abstract class DrawTarget : MarshalByRefObject, IDisposable, IDeviceContext
{
    private IntPtr innerHandle = IntPtr.Zero;

    /// <summary>
    /// Finalizer path passes false so subclasses can skip touching other managed objects while
    /// still releasing the native handle.
    /// </summary>
    ~DrawTarget()
    {
        Dispose(false);
    }

    public void Dispose()
    {
        // Suppressing finalization before Dispose(true) means a disposed instance is never cleaned
        // up a second time by the finalizer.
        GC.SuppressFinalize(this);
        Dispose(true);
    }

    /// <summary>
    /// Empty here; subclasses override it to release whatever Handle refers to.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
    }

    /// <summary>
    /// Stays IntPtr.Zero until a subclass assigns it, so native calls before that receive a null
    /// HDC.
    /// </summary>
    public virtual IntPtr Handle
    {
        get => this.innerHandle;
        protected set => this.innerHandle = value;
    }

    /// <summary>
    /// Hands out the stored handle without acquiring anything, which is why ReleaseHdc has nothing
    /// to undo.
    /// </summary>
    IntPtr System.Drawing.IDeviceContext.GetHdc() => this.Handle;
    void System.Drawing.IDeviceContext.ReleaseHdc() { }

    /// <summary>
    /// Returns the object previously selected into the context; callers keep it to select it back
    /// before deleting their own object.
    /// </summary>
    public IntPtr SelectObject(IntPtr gdiObjectHandle)
        => NativeMethods.SelectObject(this.Handle, gdiObjectHandle);

    /// <summary>
    /// Static because it deletes a GDI object regardless of which context it came from; a false
    /// result from GDI becomes an exception.
    /// </summary>
    public static void DeleteObject(IntPtr gdiObjectHandle)
    {
        if (NativeMethods.DeleteObject(gdiObjectHandle) == false)
            throw new BrushCreationException();
    }

    public Color BackgroundColor
    {
        get => ColorTranslator.FromWin32(NativeMethods.GetBkColor(this.Handle));
        set => NativeMethods.SetBkColor(this.Handle, ColorTranslator.ToWin32(value));
    }

    /// <summary>
    /// Unlike the property setter, returns the previous background color reported by SetBkColor.
    /// </summary>
    public Color SetBackgroundColor(Color color)
        => ColorTranslator.FromWin32(NativeMethods.SetBkColor(this.Handle, ColorTranslator.ToWin32(color)));

    public Color ForegroundColor
    {
        get => ColorTranslator.FromWin32(NativeMethods.GetTextColor(this.Handle));
        set => NativeMethods.SetTextColor(this.Handle, ColorTranslator.ToWin32(value));
    }

    /// <summary>
    /// Returns the previous text color so a caller can restore it after drawing.
    /// </summary>
    public Color SetForegroundColor(Color color)
        => ColorTranslator.FromWin32(NativeMethods.SetTextColor(this.Handle, ColorTranslator.ToWin32(color)));

    public TextBackgroundMode BackgroundMode
    {
        get => (TextBackgroundMode)NativeMethods.GetBkMode(this.Handle);
        set => NativeMethods.SetBkMode(this.Handle, (int)value);
    }

    /// <summary>
    /// Returns the previous background mode as reported by SetBkMode.
    /// </summary>
    public TextBackgroundMode SetBackgroundMode(TextBackgroundMode mode)
            => (TextBackgroundMode)NativeMethods.SetBkMode(this.Handle, (int)mode);

    /// <summary>
    /// SaveDC returns a state id pushed on the context's own stack; Restore must be given that id
    /// from the same context.
    /// </summary>
    public SavedState Save()
        => new SavedState(NativeMethods.SaveDC(this.Handle));

    public void Restore(SavedState savedState)
        => NativeMethods.RestoreDC(this.Handle, savedState.State);

    public ArcDirection CircumDirection
    {
        get => this.GetCircleDirection();
        set => this.SetCircumDirection(value);
    }

    protected virtual ArcDirection GetCircleDirection()
        => (ArcDirection)NativeMethods.GetArcDirection(this.Handle);

    /// <summary>
    /// Returns the previous arc direction from SetArcDirection, which affects later arc, chord, pie
    /// and ellipse drawing.
    /// </summary>
    public virtual ArcDirection SetCircumDirection(ArcDirection circumDirection)
        => (ArcDirection)NativeMethods.SetArcDirection(this.Handle, (int)circumDirection);

    public RasterOp RasterOperationCode
    {
        get => this.GetRasterOperationCode();
        set => this.SetRasterOperationCode(value);
    }

    public virtual RasterOp GetRasterOperationCode()
        => (RasterOp)NativeMethods.GetROP2(this.Handle);

    /// <summary>
    /// Returns the previous mix mode, so callers can restore it after drawing with an XOR-style
    /// operation.
    /// </summary>
    public virtual RasterOp SetRasterOperationCode(RasterOp operationCode)
        => (RasterOp)NativeMethods.SetROP2(this.Handle, (int)operationCode);

    /// <summary>
    /// AngleArc draws a line from the current position to the arc's start, so the current position
    /// is first moved onto the circle to draw only the arc, then restored.
    /// </summary>
    public virtual void DrawArc(Point center, uint radius, float startAngle, float sweepAngle)
    {
        NativeTypes.NativePoint pointPrevious;
        var startRadians = startAngle * Math.PI / 180.0;
        var start = center;
        // Y is negated because device y grows downward; e.g. center (100,100), radius 50,
        // startAngle 90 gives offset (0,-50) and start (100,50). Casts truncate toward zero.
        start.Offset((int)(radius * Math.Cos(startRadians)), (int)(-radius * Math.Sin(startRadians)));

        var hdc = this.Handle;
        NativeMethods.MoveToEx(hdc, start.X, start.Y, out pointPrevious);
        var result = NativeMethods.AngleArc(hdc, center.X, center.Y, radius, startAngle, sweepAngle);
        NativeMethods.MoveToEx(hdc, pointPrevious.X, pointPrevious.Y, IntPtr.Zero);
        // Checked only after the old position is restored, so a failure still leaves the current
        // position as it was.
        if (result == false)
            throw new BrushCreationException();
    }

    /// <summary>
    /// Draws the elliptical arc inside bounds between the rays through startArc and endArc, in the
    /// context's current arc direction.
    /// </summary>
    public virtual void DrawArc(Rectangle bounds, Point startArc, Point endArc)
    {
        if (NativeMethods.Arc(this.Handle,
            bounds.Left, bounds.Top, bounds.Right, bounds.Bottom,
            startArc.X, startArc.Y, endArc.X, endArc.Y) == false)
            throw new BrushCreationException();
    }

    /// <summary>
    /// Saves and restores the current position around LineTo, so drawing a line never moves the pen
    /// position seen by other calls.
    /// </summary>
    public virtual void DrawLine(Point start, Point end)
    {
        NativeTypes.NativePoint pointPrevious;
        NativeMethods.MoveToEx(this.Handle, start.X, start.Y, out pointPrevious);
        var result = NativeMethods.LineTo(this.Handle, end.X, end.Y);
        NativeMethods.MoveToEx(this.Handle, pointPrevious.X, pointPrevious.Y, IntPtr.Zero);
        if (result == false)
            throw new BrushCreationException();
    }

    public virtual void DrawPolyLine(Point[] points)
    {
        // A null array throws NullReferenceException here; fewer than two points throws
        // ArgumentException before any native call.
        int count = points.Length;
        if (count < 2)
            throw new ArgumentException("Required two or more points", nameof(points));

        NativeTypes.NativePoint[] wPoints = new NativeTypes.NativePoint[count];
        for (int i = 0; i < count; i++)
            wPoints[i] = new NativeTypes.NativePoint(points[i]);

        if (NativeMethods.Polyline(this.Handle, wPoints, count) == false)
            throw new BrushCreationException();
    }

    public virtual void DrawPolyBezier(Point[] points)
    {
        int count = points.Length;
        // Only the minimum of four points (one cubic segment) is checked here; other counts go to
        // PolyBezier, whose false result becomes an exception.
        if (count < 4)
            throw new ArgumentException("Required one more than three times number of points", nameof(points));

        NativeTypes.NativePoint[] wPoints = new NativeTypes.NativePoint[count];
        for (int i = 0; i < count; i++)
            wPoints[i] = new NativeTypes.NativePoint(points[i]);

        if (NativeMethods.PolyBezier(this.Handle, wPoints, count) == false)
            throw new BrushCreationException();
    }

    /// <summary>
    /// Builds two TRIVERTEX corners, top-left with the from color and bottom-right with the to
    /// color, and fills between them with one GRADIENT_RECT.
    /// </summary>
    public void FillRectangle(Color from, Color to, Rectangle bounds, bool isTransparent)
    {
        // Each 8-bit channel is shifted into the high byte of a 16-bit GDI channel; 255 becomes
        // 0xFF00, which as a short is negative but keeps the same bits.
        NativeTypes.NativeVertex[] tripleVertex = new NativeTypes.NativeVertex[] {
            new NativeTypes.NativeVertex(bounds.X, bounds.Y, (short)(from.R << 8), (short)(from.G << 8), (short)(from.B << 8), (short)(from.A << 8)),
            new NativeTypes.NativeVertex(bounds.Right, bounds.Bottom, (short)(to.R << 8), (short)(to.G << 8), (short)(to.B << 8), (short)(to.A << 8))
        };
        NativeTypes.NativeGradientRect[] rect = new NativeTypes.NativeGradientRect[] { new NativeTypes.NativeGradientRect(0, 1) };
        // The last argument is the fill mode passed to GradientFill, taken from isTransparent; the
        // call's result is not checked.
        NativeMethods.GradientFill(this.Handle, tripleVertex, 2, rect, 1, isTransparent ? 1 : 0);
    }

    public void FillTriangle(Color from, Color middle, Color to, Point p1, Point p2, Point p3)
    {
        NativeTypes.NativeVertex[] tripleVertex = new NativeTypes.NativeVertex[]{
            new NativeTypes.NativeVertex(p1.X, p1.Y, (short)(from.R << 8), (short)(from.G << 8), (short)(from.B << 8), (short)(from.A << 8)),
            new NativeTypes.NativeVertex(p2.X, p2.Y, (short)(middle.R << 8), (short)(middle.G << 8), (short)(middle.B << 8), (short)(middle.A << 8)),
            new NativeTypes.NativeVertex(p3.X, p3.Y, (short)(to.R << 8), (short)(to.G << 8), (short)(to.B << 8), (short)(to.A << 8))
        };
        // One triangle referencing vertices 0, 1 and 2, so GDI interpolates the three colors
        // across its surface.
        NativeTypes.NativeGradientTriangle[] triangle = new NativeTypes.NativeGradientTriangle[] { new NativeTypes.NativeGradientTriangle(0, 1, 2) };
        NativeMethods.GradientFill(this.Handle, tripleVertex, 3, triangle, 1, NativeMethods.GRADIENT_FILL_TRIANGLE);
    }

    /// <summary>
    /// FillRect paints with the given brush without selecting it; by GDI rules the rectangle's
    /// right and bottom edges are not filled.
    /// </summary>
    public virtual void FillRectangle(IntPtr brushHandle, Rectangle bounds)
    {
        NativeTypes.NativeRect tempRect = new NativeTypes.NativeRect(bounds);
        if (NativeMethods.FillRect(this.Handle, ref tempRect, brushHandle) == 0)
            throw new BrushCreationException();
    }

    /// <summary>
    /// PatBlt combines the currently selected brush with the destination using operationCode, and
    /// takes width and height rather than right and bottom.
    /// </summary>
    public virtual void FillRectangle(Rectangle bounds, RasterOp operationCode)
    {
        if (NativeMethods.PatBlt(this.Handle, bounds.Left, bounds.Top,
            bounds.Width, bounds.Height, (int)operationCode) == false)
            throw new BrushCreationException();
    }

    public virtual void FillRegion(IntPtr brushHandle, IntPtr regionHandle)
    {
        if (NativeMethods.FillRgn(this.Handle, regionHandle, brushHandle) == false)
            throw new BrushCreationException();
    }

    /// <summary>
    /// wh gives the width and height of the frame strokes painted around the region's border.
    /// </summary>
    public virtual void FillRegionFrame(IntPtr brushHandle, IntPtr regionHandle, Size wh)
    {
        if (NativeMethods.FrameRgn(this.Handle, regionHandle, brushHandle, wh.Width, wh.Height) == 0)
            throw new BrushCreationException();
    }

    /// <summary>
    /// Chord, Ellipse, Pie and the shapes below are outlined with the selected pen and filled with
    /// the selected brush.
    /// </summary>
    public virtual void PaintChord(Rectangle rectangle, Point start, Point end)
    {
        if (NativeMethods.Chord(this.Handle,
            rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Bottom,
            start.X, start.Y, end.X, end.Y) == false)
            throw new BrushCreationException();
    }

    public virtual void PaintEllipse(Rectangle rectangle)
    {
        if (NativeMethods.Ellipse(this.Handle, rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Bottom) == false)
            throw new BrushCreationException();
    }

    public virtual void PaintPie(Rectangle rectangle, Point start, Point end)
    {
        if (NativeMethods.Pie(this.Handle,
            rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Bottom,
            start.X, start.Y, end.X, end.Y) == false)
            throw new BrushCreationException();
    }

    /// <summary>
    /// Only a lower bound of two vertices is enforced; GDI closes the polygon from the last vertex
    /// back to the first.
    /// </summary>
    public virtual void PaintPolygon(Point[] vertices)
    {
        int count = vertices.Length;
        if (count < 2)
            throw new ArgumentException("vertices point count number must be greater than or equal to 2", nameof(vertices));

        NativeTypes.NativePoint[] wVertices = new NativeTypes.NativePoint[count];
        for (int i = 0; i < count; i++)
            wVertices[i] = new NativeTypes.NativePoint(vertices[i]);

        if (NativeMethods.Polygon(this.Handle, wVertices, count) == false)
            throw new BrushCreationException();
    }

    public virtual void PaintRectangle(Rectangle bounds)
    {
        // Rectangle returns an int here, so failure is tested against 0 rather than false.
        if (NativeMethods.Rectangle(this.Handle, bounds.X, bounds.Y, bounds.Right, bounds.Bottom) == 0)
            throw new BrushCreationException();
    }

    public virtual void PaintRoundRectangle(Rectangle bounds, int ellipseWidth, int ellipseHeight)
    {
        if (NativeMethods.RoundRect(this.Handle,
            bounds.Left, bounds.Top, bounds.Right, bounds.Bottom,
            ellipseWidth, ellipseHeight) == false)
            throw new BrushCreationException();
    }

    /// <summary>
    /// Copies an area the size of destBounds from the other context starting at srcOffset, with no
    /// scaling.
    /// </summary>
    public virtual void Copy(DrawTarget anotherDeviceContext, Rectangle destBounds,
        Point srcOffset, RasterOp operationCode)
    {
        if (anotherDeviceContext == null)
            throw new ArgumentNullException("deviceContext");

        if (NativeMethods.BitBlt(this.Handle,
            destBounds.Left, destBounds.Top, destBounds.Width, destBounds.Height,
            anotherDeviceContext.Handle,
            srcOffset.X, srcOffset.Y, (uint)operationCode) == false)
            throw new BrushCreationException();
    }

    /// <summary>
    /// StretchBlt scales srcBounds to fill destBounds, so differing sizes stretch or shrink the
    /// image.
    /// </summary>
    public virtual void Copy(DrawTarget anotherDeviceContext, Rectangle destBounds,
        Rectangle srcBounds, RasterOp operationCode)
    {
        if (anotherDeviceContext == null)
            throw new ArgumentNullException("deviceContext");

        if (NativeMethods.StretchBlt(this.Handle,
            destBounds.Left, destBounds.Top, destBounds.Width, destBounds.Height,
            anotherDeviceContext.Handle,
            srcBounds.X, srcBounds.Y, srcBounds.Width, srcBounds.Height,
            (uint)operationCode) == false)
            throw new BrushCreationException();
    }

    /// <summary>
    /// Uses the source's per-pixel alpha with full constant alpha; GDI expects such source pixels
    /// to be premultiplied. A null source throws NullReferenceException when its Handle is read.
    /// </summary>
    public virtual void AlphaBlend(DrawTarget anotherDeviceContext, Rectangle destBounds, Rectangle srcBounds)
    {
        NativeTypes.BlendFunction blend = new NativeTypes.BlendFunction()
        {
            BlendOp = NativeMethods.AC_BLEND__SRC_OVER,
            BlendFlags = 0,
            SourceConstantAlpha = 0xFF,
            AlphaFormat = NativeMethods.AC_SRC_ALPHA,
        };
        if (NativeMethods.AlphaBlend(this.Handle,
            destBounds.X, destBounds.Y, destBounds.Width, destBounds.Height,
            anotherDeviceContext.Handle,
            srcBounds.X, srcBounds.Y, srcBounds.Width, srcBounds.Height,
            blend) == false)
            throw new BrushCreationException();
    }

    /// <summary>
    /// AlphaFormat is left at 0, so per-pixel alpha is ignored and transparency acts as a constant
    /// source alpha: 255 copies the source opaque, 0 leaves the destination unchanged, 128 mixes
    /// about evenly.
    /// </summary>
    public virtual void AlphaBlend(DrawTarget anotherDeviceContext, Rectangle destBounds,
        Rectangle srcBounds, byte transparency)
    {
        NativeTypes.BlendFunction blend = new NativeTypes.BlendFunction()
        {
            BlendOp = NativeMethods.AC_BLEND__SRC_OVER,
            BlendFlags = 0,
            SourceConstantAlpha = transparency,
        };
        if (NativeMethods.AlphaBlend(this.Handle,
            destBounds.X, destBounds.Y, destBounds.Width, destBounds.Height,
            anotherDeviceContext.Handle,
            srcBounds.X, srcBounds.Y, srcBounds.Width, srcBounds.Height,
            blend) == false)
            throw new BrushCreationException();
    }

    /// <summary>
    /// Inverts the color of every pixel in the rectangle; doing it twice restores the original
    /// pixels.
    /// </summary>
    public virtual void InvertRectangle(Rectangle rectangle)
    {
        NativeTypes.NativeRect tempRect = new NativeTypes.NativeRect(rectangle);
        if (NativeMethods.InvertRect(this.Handle, ref tempRect) == false)
            throw new BrushCreationException();
    }

    public virtual void InvertRegion(IntPtr regionHandle)
    {
        if (NativeMethods.InvertRgn(this.Handle, regionHandle) == false)
            throw new BrushCreationException();
    }

    /// <summary>
    /// GetPixel returns CLR_INVALID (-1) when the point lies outside the clipping region, which is
    /// reported as Color.Empty instead of an exception.
    /// </summary>
    public virtual Color GetPixel(Point point)
    {
        int colorRef = NativeMethods.GetPixel(this.Handle, point.X, point.Y);
        if (colorRef == -1)
            return Color.Empty;
        return ColorTranslator.FromWin32(colorRef);
    }

    /// <summary>
    /// SetPixelV's result is not checked, so nothing is thrown for a point outside the drawable
    /// area.
    /// </summary>
    public void SetPixel(Color color, Point point)
        => NativeMethods.SetPixelV(this.Handle, point.X, point.Y, ColorTranslator.ToWin32(color));

    public IntPtr ClippingRegion
    {
        // Each read creates a new region handle that the caller owns and must delete; when the
        // context has no clip region the returned region stays the empty 0,0,0,0 rectangle.
        get
        {
            var region = NativeMethods.CreateRectRgn(0, 0, 0, 0);
            if (NativeMethods.GetClipRgn(this.Handle, region) == -1)
                throw new BrushCreationException();
            return region;
        }
        set
        {
            // SelectClipRgn copies the region, so the caller still owns value; passing IntPtr.Zero
            // removes clipping.
            if (NativeMethods.SelectClipRgn(this.Handle, value) == 0)
                throw new BrushCreationException();
        }
    }

    /// <summary>
    /// Maps CombineMode to the RGN_ constants for ExtSelectClipRgn; any other value leaves result
    /// at 0 and throws.
    /// </summary>
    public void SetClippingRegion(IntPtr regionHandle, CombineMode combineMode)
    {
        var result = 0;
        switch (combineMode)
        {
            case CombineMode.Exclude:
                result = NativeMethods.ExtSelectClipRgn(this.Handle, regionHandle, NativeMethods.RGN_DIFF);
                break;
            case CombineMode.Intersect:
                result = NativeMethods.ExtSelectClipRgn(this.Handle, regionHandle, NativeMethods.RGN_AND);
                break;
            case CombineMode.Union:
                result = NativeMethods.ExtSelectClipRgn(this.Handle, regionHandle, NativeMethods.RGN_OR);
                break;
            case CombineMode.Xor:
                result = NativeMethods.ExtSelectClipRgn(this.Handle, regionHandle, NativeMethods.RGN_XOR);
                break;
            case CombineMode.Replace:
                result = NativeMethods.ExtSelectClipRgn(this.Handle, regionHandle, NativeMethods.RGN_COPY);
                break;
            case CombineMode.Complement:
                // Complement is computed by hand: current becomes regionHandle minus the existing
                // clip, is selected as the new clip (a copy), then the temporary is deleted.
                var current = this.ClippingRegion;
                result = NativeMethods.CombineRgn(current, regionHandle, current, NativeMethods.RGN_DIFF);
                this.ClippingRegion = current;
                DrawTarget.DeleteObject(current);
                break;
            default:
                break;
        }
        if (result == 0)
            throw new BrushCreationException();
    }

    /// <summary>
    /// Shifts the clip region by dx, dy in logical units; a 0 result means ERROR from
    /// OffsetClipRgn.
    /// </summary>
    public void TranslateClippingRegion(int dx, int dy)
    {
        if (NativeMethods.OffsetClipRgn(this.Handle, dx, dy) == 0)
            throw new BrushCreationException();
    }

    /// <summary>
    /// Exclude and Intersect use the rectangle APIs directly in logical coordinates; the other
    /// modes go through a region.
    /// </summary>
    public void Clip(Rectangle bounds, CombineMode combineMode)
    {
        var result = 0;
        switch (combineMode)
        {
            case CombineMode.Exclude:
                result = NativeMethods.ExcludeClipRect(this.Handle, bounds.Left, bounds.Top, bounds.Right, bounds.Bottom);
                break;
            case CombineMode.Intersect:
                result = NativeMethods.IntersectClipRect(this.Handle, bounds.Left, bounds.Top, bounds.Right, bounds.Bottom);
                break;
            case CombineMode.Replace:
            case CombineMode.Union:
            case CombineMode.Xor:
            case CombineMode.Complement:
                this.CombinePolygonClippingRange(bounds, combineMode);
                // Set to 1 because SetClippingRegion already throws on failure, so reaching here
                // means success.
                result = 1;
                break;
            default:
                break;
        }
        if (result == 0)
            throw new BrushCreationException();
    }

    /// <summary>
    /// Clip regions are in device units, so the four corners, in order top-left, bottom-left,
    /// bottom-right, top-right, are converted to device coordinates before the region is built.
    /// </summary>
    private void CombinePolygonClippingRange(Rectangle bounds, CombineMode combineMode)
    {
        var points = new Point[4] {
            bounds.Location,
            new Point(bounds.Left, bounds.Bottom),
            new Point(bounds.Right, bounds.Bottom),
            new Point(bounds.Right, bounds.Top)
        };

        // The region is disposed after selection; selecting a clip region copies it, so the
        // context keeps its clip.
        using (var region = ClipRegion.CreatePolygonRegion(this.PointLogicalToDevice(points)))
            this.SetClippingRegion(region.Handle, combineMode);
    }

    /// <summary>
    /// Returns the smallest rectangle around the visible area, or Rectangle.Empty when GetClipBox
    /// reports NULLREGION.
    /// </summary>
    public Rectangle GetClippingBox()
    {
        NativeTypes.NativeRect bounds = new NativeTypes.NativeRect();
        if (NativeMethods.GetClipBox(this.Handle, ref bounds) == NativeMethods.NULLREGION)
            return Rectangle.Empty;
        return Rectangle.FromLTRB(bounds.Left, bounds.Top, bounds.Right, bounds.Bottom);
    }

    /// <summary>
    /// WorldTransform only works after this is set to the advanced mode, as its error message
    /// states.
    /// </summary>
    public GraphicsMode GraphicsMode
    {
        get => (GraphicsMode)NativeMethods.GetGraphicsMode(this.Handle);
        set => NativeMethods.SetGraphicsMode(this.Handle, (int)value);
    }

    /// <summary>
    /// Array order is m11, m12, m21, m22, dx, dy; e.g. {2,0,0,2,10,5} maps (3,4) to (3*2+10, 4*2+5)
    /// = (16,13).
    /// </summary>
    public float[] WorldTransform
    {
        get
        {
            // Starts from the identity so the struct is defined even before GetWorldTransform
            // fills it.
            NativeTypes.NativeTransform transform = new NativeTypes.NativeTransform(1, 0, 0, 1, 0, 0);
            if (NativeMethods.GetWorldTransform(this.Handle, ref transform) == false)
                throw new SystemException("DeviceContext does not supports the world transform. Please set the GraphicsMode property to Advance and try again.");
            return new[] { transform.m11, transform.m12, transform.m21, transform.m22, transform.dx, transform.dy };
        }
        set
        {
            // Requires exactly six values in the same order the getter returns; anything else
            // throws before the native call.
            if (value == null || value.Length != 6)
                throw new ArgumentException();
            NativeTypes.NativeTransform transform = new NativeTypes.NativeTransform(value[0], value[1], value[2], value[3], value[4], value[5]);
            if (NativeMethods.SetWorldTransform(this.Handle, ref transform) == false)
                throw new SystemException("DeviceContext does not supports the world transform. Please set the GraphicsMode property to Advance and try again.");
        }
    }

    /// <summary>
    /// By GDI rules window and viewport extents only take effect in the isotropic and anisotropic
    /// mapping modes.
    /// </summary>
    public Size WindowExtent
    {
        get
        {
            if (NativeMethods.GetWindowExtEx(this.Handle, out NativeTypes.NativeSize sizeEx) == false)
                throw new BrushCreationException();
            return new Size(sizeEx.cx, sizeEx.cy);
        }
        set
        {
            // The previous extent reported through oldSize is discarded.
            if (NativeMethods.SetWindowExtEx(this.Handle, value.Width, value.Height, out var oldSize) == false)
                throw new BrushCreationException();
        }
    }

    /// <summary>
    /// The logical point that maps to the viewport origin; moving it scrolls all later logical
    /// drawing.
    /// </summary>
    public Point WindowOrigin
    {
        get
        {
            NativeTypes.NativePoint point = new NativeTypes.NativePoint();
            if (NativeMethods.GetWindowOrgEx(this.Handle, ref point) == false)
                throw new BrushCreationException();
            return new Point(point.X, point.Y);
        }
        set
        {
            if (NativeMethods.SetWindowOrgEx(this.Handle, value.X, value.Y, IntPtr.Zero) == false)
                throw new BrushCreationException();
        }
    }

    /// <summary>
    /// Adds dx, dy to the window origin rather than replacing it.
    /// </summary>
    public void TranslateWindow(int dx, int dy)
    {
        if (NativeMethods.OffsetWindowOrgEx(this.Handle, dx, dy, IntPtr.Zero) == false)
            throw new BrushCreationException();
    }

    /// <summary>
    /// Each extent becomes old * Num / Denom; e.g. an x extent of 100 with xNum 3 and xDenom 2
    /// becomes 150.
    /// </summary>
    public void ScaleWindow(int xNum, int xDenom, int yNum, int yDenom)
    {
        if (NativeMethods.ScaleWindowExtEx(this.Handle, xNum, xDenom, yNum, yDenom, IntPtr.Zero) == false)
            throw new BrushCreationException();
    }

    public MappingMode2 MappingMode
    {
        get => (MappingMode2)NativeMethods.GetMapMode(this.Handle);
        set
        {
            // SetMapMode returns the previous mode, so 0 signals failure.
            if (NativeMethods.SetMapMode(this.Handle, (int)value) == 0)
                throw new BrushCreationException();
        }
    }

    /// <summary>
    /// Paired with WindowExtent: the ratio of viewport to window extent sets the logical-to-device
    /// scale.
    /// </summary>
    public Size ViewportExtent
    {
        get
        {
            if (NativeMethods.GetViewportExtEx(this.Handle, out NativeTypes.NativeSize viewPortEx) == false)
                throw new BrushCreationException();
            return new Size(viewPortEx.cx, viewPortEx.cy);
        }
        set
        {
            if (NativeMethods.SetViewportExtEx(this.Handle, value.Width, value.Height, out NativeTypes.NativeSize oldSize) == false)
                throw new BrushCreationException();
        }
    }

    public Point ViewportOrigin
    {
        get
        {
            NativeTypes.NativePoint point = new NativeTypes.NativePoint();
            if (NativeMethods.GetViewportOrgEx(this.Handle, ref point) == false)
                throw new BrushCreationException();
            return new Point(point.X, point.Y);
        }
        set
        {
            if (NativeMethods.SetViewportOrgEx(this.Handle, value.X, value.Y, IntPtr.Zero) == false)
                throw new BrushCreationException();
        }
    }

    /// <summary>
    /// Adds dx, dy to the viewport origin in device units.
    /// </summary>
    public void TranslateViewport(int dx, int dy)
    {
        if (NativeMethods.OffsetViewportOrgEx(this.Handle, dx, dy, IntPtr.Zero) == false)
            throw new BrushCreationException();
    }

    /// <summary>
    /// Scales the viewport extent the same way ScaleWindow scales the window extent.
    /// </summary>
    public void ScaleViewport(int xNum, int xDenom, int yNum, int yDenom)
    {
        if (NativeMethods.ScaleViewportExtEx(this.Handle, xNum, xDenom, yNum, yDenom, IntPtr.Zero) == false)
            throw new BrushCreationException();
    }

    /// <summary>
    /// Logical pixels per inch along the width, as reported by GetDeviceCaps.
    /// </summary>
    public int PixelsPerInchX => NativeMethods.GetDeviceCaps(this.Handle, NativeMethods.LOGPIXELSX);

    public int PixelsPerInchY => NativeMethods.GetDeviceCaps(this.Handle, NativeMethods.LOGPIXELSY);

    /// <summary>
    /// Converts in place: the input array is overwritten with device coordinates and the same
    /// instance is returned. Null or empty input throws ArgumentException.
    /// </summary>
    public Point[] PointLogicalToDevice(Point[] points)
    {
        if (points == null || points.Length == 0)
            throw new ArgumentException();
        NativeTypes.NativePoint[] wPoints = new NativeTypes.NativePoint[points.Length];
        for (int i = 0; i < points.Length; i++)
            wPoints[i] = new NativeTypes.NativePoint(points[i]);
        if (NativeMethods.LPtoDP(this.Handle, wPoints, wPoints.Length) == false)
            throw new BrushCreationException();
        for (int i = 0; i < wPoints.Length; i++)
            points[i] = new Point(wPoints[i].X, wPoints[i].Y);
        return points;
    }

    /// <summary>
    /// Inverse of PointLogicalToDevice, also overwriting and returning the caller's array.
    /// </summary>
    public Point[] PointDeviceToLogical(Point[] points)
    {
        if (points == null || points.Length == 0)
            throw new ArgumentException();
        NativeTypes.NativePoint[] wPoints = new NativeTypes.NativePoint[points.Length];
        for (int i = 0; i < points.Length; i++)
            wPoints[i] = new NativeTypes.NativePoint(points[i]);
        if (NativeMethods.DPtoLP(this.Handle, wPoints, wPoints.Length) == false)
            throw new BrushCreationException();
        for (int i = 0; i < wPoints.Length; i++)
            points[i] = new Point(wPoints[i].X, wPoints[i].Y);
        return points;
    }

    /// <summary>
    /// HORZSIZE and VERTSIZE give the physical size in millimetres; HORZRES and VERTRES give it in
    /// pixels.
    /// </summary>
    internal int HorizontalSize => NativeMethods.GetDeviceCaps(this.Handle, NativeMethods.HORZSIZE);
    internal int HorizontalResters => NativeMethods.GetDeviceCaps(this.Handle, NativeMethods.HORZRES);
    internal int VerticalSize => NativeMethods.GetDeviceCaps(this.Handle, NativeMethods.VERTSIZE);
    internal int VerticalResters => NativeMethods.GetDeviceCaps(this.Handle, NativeMethods.VERTRES);

    public TextAlignment2 TextAlign
    {
        get => (TextAlignment2)NativeMethods.GetTextAlign(this.Handle);
        set => NativeMethods.SetTextAlign(this.Handle, (int)value);
    }

    /// <summary>
    /// Returns the previous alignment flags from SetTextAlign.
    /// </summary>
    public TextAlignment2 SetTextAlign(TextAlignment2 align)
        => (TextAlignment2)NativeMethods.SetTextAlign(this.Handle, (int)align);

    /// <summary>
    /// Null or empty text returns without a native call; otherwise text is drawn with the current
    /// font, colors, background mode and alignment.
    /// </summary>
    public void TextOut(string text, Point location)
    {
        if (text == null || text.Length == 0)
            return;
        if (NativeMethods.TextOut(this.Handle, location.X, location.Y, text, text.Length) == false)
            throw new BrushCreationException();
    }

    /// <summary>
    /// Measures with the selected font; null or empty text returns Size.Empty without asking GDI.
    /// </summary>
    public Size TextExtent(string text)
    {
        if (text == null || text.Length == 0)
            return Size.Empty;
        NativeTypes.NativeSize size = new NativeTypes.NativeSize();
        if (NativeMethods.GetTextExtentPoint32(this.Handle, text, text.Length, ref size) == false)
            throw new BrushCreationException();
        return new Size(size.cx, size.cy);
    }

    /// <summary>
    /// numberOfCharacters receives how many characters fit within extentWithinByWidth, and
    /// characterWidths receives partial extents; it is zeroed first so the empty-text path also
    /// reports 0.
    /// </summary>
    public Size TextExtentEx(string text, int extentWithinByWidth, out int numberOfCharacters, int[] characterWidths)
    {
        numberOfCharacters = 0;
        if (text == null || text.Length == 0)
            return Size.Empty;
        NativeTypes.NativeSize size = new NativeTypes.NativeSize();
        if (NativeMethods.GetTextExtentExPoint(this.Handle, text, text.Length, extentWithinByWidth,
            ref numberOfCharacters, characterWidths, ref size) == false)
            throw new BrushCreationException();
        return new Size(size.cx, size.cy);
    }

    /// <summary>
    /// TabbedTextOut packs width in the low word and height in the high word; e.g. 0x00100050 gives
    /// width 80 and height 16. A null tabStops passes count 0, so GDI uses default tab stops.
    /// </summary>
    public Size TabbedTextOut(string text, Point start, int[] tabStops, int tabOffset)
    {
        if (text == null || text.Length == 0)
            return Size.Empty;
        int ret = NativeMethods.TabbedTextOut(this.Handle, start.X, start.Y, text, text.Length,
            (tabStops == null) ? 0 : tabStops.Length, tabStops, tabOffset);
        if (ret == 0)
            throw new BrushCreationException();
        return new Size(MessageWords.LowWord(ret), MessageWords.HighWord(ret));
    }

    /// <summary>
    /// Unlike the other text members, failure returns false with Size.Empty instead of throwing;
    /// empty text counts as success.
    /// </summary>
    public bool TabbedTextExtent(string text, int[] tabStops, out Size size)
    {
        if (text == null || text.Length == 0)
        {
            size = Size.Empty;
            return true;
        }

        int ret = NativeMethods.GetTabbedTextExtent(this.Handle, text, text.Length,
            (tabStops == null) ? 0 : tabStops.Length, tabStops);
        if (ret == 0)
        {
            size = Size.Empty;
            return false;
        }
        size = new Size(MessageWords.LowWord(ret), MessageWords.HighWord(ret));
        return true;
    }

    /// <summary>
    /// Spreads breakExtra extra logical units across breakCount break characters for later text
    /// output.
    /// </summary>
    public void SetTextJustification(int breakExtra, int breakCount)
    {
        if (NativeMethods.SetTextJustification(this.Handle, breakExtra, breakCount) == false)
            throw new BrushCreationException();
    }

    public int TextCharacterExtra
    {
        get => NativeMethods.GetTextCharacterExtra(this.Handle);
        set => this.SetTextCharacterExtra(value);
    }

    /// <summary>
    /// Returns the previous spacing; SetTextCharacterExtra reports failure as 0x80000000, which is
    /// Int32.MinValue.
    /// </summary>
    public int SetTextCharacterExtra(int characterExtra)
    {
        int rt = NativeMethods.SetTextCharacterExtra(this.Handle, characterExtra);
        if (rt == Int32.MinValue)
            throw new BrushCreationException();
        return rt;
    }

    /// <summary>
    /// DrawText returns the text height, so 0 means failure; the rectangle is a copy, so bounds is
    /// not changed.
    /// </summary>
    public void DrawText(string text, Rectangle bounds, TextFormatFlags2 flags)
    {
        if (text == null || text.Length == 0)
            return;
        NativeTypes.NativeRect tempRect = new NativeTypes.NativeRect(bounds);
        if (NativeMethods.DrawText(this.Handle, text, text.Length, ref tempRect, (int)flags) == 0)
            throw new BrushCreationException();
    }

    /// <summary>
    /// Adds the calculate-rectangle flag so DrawText only measures: wh sets the starting rectangle,
    /// whose width limits wrapping, and DrawText grows or shrinks it to the text's size.
    /// </summary>
    public Size MeasureText(string text, Size wh, TextFormatFlags2 flags)
    {
        if (text == null || text.Length == 0)
            return Size.Empty;
        NativeTypes.NativeRect tempRect = new NativeTypes.NativeRect(0, 0, wh.Width, wh.Height);
        if (NativeMethods.DrawText(this.Handle, text, text.Length, ref tempRect, (int)flags |
            (int)TextFormatFlags2.Calculatectangle) == 0)
            throw new BrushCreationException();
        return new Size(tempRect.Width, tempRect.Height);
    }
}
