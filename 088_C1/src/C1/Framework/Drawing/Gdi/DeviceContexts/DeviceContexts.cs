#region Using directives

using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

#endregion //Using directives


namespace C1.Framework.Drawing.Gdi.DeviceContexts
{
internal abstract class DeviceContext : MarshalByRefObject, IDisposable, IDeviceContext
{
    #region Constants

    private IntPtr _handle = IntPtr.Zero;

    #endregion Constants

    #region Constructors

    /// <summary>
    /// The finalizer passes false, so subclasses must not touch managed objects when disposing is
    /// false.
    /// </summary>
    ~DeviceContext()
    {
        Dispose(false);
    }

    protected DeviceContext()
    {
    }

    #endregion Constructors

    #region Public Methods

    public void Dispose()
    {
        // SuppressFinalize runs before the cleanup, so the finalizer is skipped even if
        // Dispose(true) throws.
        GC.SuppressFinalize(this);
        Dispose(true);
    }

    protected virtual void Dispose(bool disposing)
    {
    }

    public virtual IntPtr Handle
    {
        get
        {
            return _handle;
        }
        protected set
        {
            _handle = value;
        }
    }

    #endregion Public Methods

    #region IDeviceContext Members

    /// <summary>
    /// The handle is returned as it stands. ReleaseHdc below does nothing, and the handle is
    /// released only by Dispose.
    /// </summary>
    IntPtr IDeviceContext.GetHdc()
    {
        return this.Handle;
    }

    void IDeviceContext.ReleaseHdc()
    {
    }

    #endregion IDeviceContext Members

    #region Public API

    /// <remarks>
    /// Note, if the return value is HGDI_ERROR, this function also returns HGDI_ERROR.
    /// Client application should check the return value of both this function and current selected object.
    /// </remarks>
    public IntPtr SelectObject(IntPtr gdiObjectHandle)
    {
        return GdiNative.SelectObject(this.Handle, gdiObjectHandle);
    }

    /// <summary>
    /// Deletes an GDI object.
    /// </summary>
    /// <remarks>
    /// Before an application can delete an object, it must ensure that it is not selected into a device context.
    /// When this happens, the deleted object is replaced by a stock object. Therefore, applications can check the
    /// return value of the SeelctObject function while the object is being deleted to make sure that it is not
    /// a selected object.
    /// If a deleted pen or brush is associated with a device context, the stock black pen of black brush replaces
    /// the deleted object.Attempts to reference the deleted object (such as attempting to select it into a device
    /// context)are unsuccessful.
    /// If a deleted font is a device context’s current font, the device context contains no valid font for drawing text
    /// until another font is selected into that device context.
    /// If a deleted bitmap is contained in a device context, the device context contains no valid bitmap to use as the
    /// surface for graphics operations until another bitmap is selected into that device context.If a bitmap is
    /// selected into more than one device context simultaneously, the bitmap can be deleted only if it is first selected
    /// out of all of those device conetxts.
    /// If a deleted palette is in use when an application attempts to realize it (by making the device context the
    /// foreground palette), the SelectPalette calls that attempt to realize the deletedpalette fail.
    /// If a deleted region(an HRGN) is in use(such as being assigned to a window by the SetWindowRgn function) when an
    /// application attempts to use the region for some other purpose, the operation that attempts to use the region
    /// fails.
    /// </remarks>
    public static void DeleteObject(IntPtr gdiObjectHandle)
    {
        // This throws when the handle is invalid or when the object is still selected into a
        // device context.
        if (!GdiNative.DeleteObject(gdiObjectHandle))
        {
            throw new SystemErrorException();
        }
    }

    #region Bit Raster Operations

    #region Pen And Brush Attributes

    /// <summary>
    /// Gets or sets the background color.
    /// </summary>
    public Color BackgroundColor
    {
        get
        {
            return ColorTranslator.FromWin32(GdiNative.GetBkColor(this.Handle));
        }
        set
        {
            GdiNative.SetBkColor(this.Handle, ColorTranslator.ToWin32(value));
        }
    }

    /// <summary>
    /// Sets the background color with a return of previous setting.
    /// </summary>
    public Color SetBackgroundColor(Color backgroundColor)
    {
        return ColorTranslator.FromWin32(GdiNative.SetBkColor(this.Handle, ColorTranslator.ToWin32(backgroundColor)));
    }

    public Color ForegroundColor
    {
        get
        {
            return ColorTranslator.FromWin32(GdiNative.GetTextColor(this.Handle));
        }
        set
        {
            GdiNative.SetTextColor(this.Handle, ColorTranslator.ToWin32(value));
        }
    }

    public Color SetForegroundColor(Color foregroundColor)
    {
        return ColorTranslator.FromWin32(GdiNative.SetTextColor(this.Handle, ColorTranslator.ToWin32(foregroundColor)));
    }

    public BackgroundMode BackgroundMode
    {
        get
        {
            return (BackgroundMode)GdiNative.GetBkMode(this.Handle);
        }
        set
        {
            GdiNative.SetBkMode(this.Handle, (int)value);
        }
    }

    public BackgroundMode SetBackgroundMode(BackgroundMode backgroundMode)
    {
        return (BackgroundMode)GdiNative.SetBkMode(this.Handle, (int)backgroundMode);
    }

    public DeviceContextState Save()
    {
        // SaveDC returns 0 on failure. That value is wrapped here without being checked.
        return new DeviceContextState(GdiNative.SaveDC(this.Handle));
    }

    public void Restore(DeviceContextState state)
    {
        // The state value comes from Save. A negative value restores a state relative to the most
        // recent save.
        GdiNative.RestoreDC(this.Handle, state.StateValue);
    }

    #endregion End Pen And Brush Attributes

    #endregion End Bit Raster Operations

    #region Mapping

    public CircumDirection CircumDirection
    {
        get
        {
            return GetCircleDirection();
        }
        set
        {
            SetCircumDirection(value);
        }
    }

    protected virtual CircumDirection GetCircleDirection()
    {
        return (CircumDirection)GdiNative.GetArcDirection(this.Handle);
    }

    public virtual CircumDirection SetCircumDirection(CircumDirection circumDirection)
    {
        return (CircumDirection)GdiNative.SetArcDirection(this.Handle, (int)circumDirection);
    }

    #endregion End Mapping

    #region Raster Operations

    /// <remarks>
    /// GDI supports 256 ternary raster operation codes. This function allows those codes
    /// that involve a pattern(P) ,a source(S) and a destination(D) bitmap,in any combination.
    /// </remarks>
    public RasterOperationCode RasterOperationCode
    {
        get
        {
            return GetRasterOperationCode();
        }
        set
        {
            SetRasterOperationCode(value);
        }
    }

    public virtual RasterOperationCode GetRasterOperationCode()
    {
        return (RasterOperationCode)GdiNative.GetROP2(this.Handle);
    }

    public virtual RasterOperationCode SetRasterOperationCode(RasterOperationCode rasterOperationCode)
    {
        return (RasterOperationCode)GdiNative.SetROP2(this.Handle, (int)rasterOperationCode);
    }

    #endregion End Raster Operations

    #region Drawing Operations

    /// <remarks>
    /// If the origin arc radius that is specified by nRadius is successfully drawn, the return 
    /// value is nonzero.
    /// </remarks>
    public virtual void DrawArc(Point origin, uint radius, float startAngle, float sweepAngle)
    {
        NativeTypes.NativePoint prevPoint;

        double arcStartAngle = (startAngle * Math.PI / 180);
        Point arcStartPoint = origin;
        // Device y grows downward, so the sine term is negated. For example, with radius 10 and
        // startAngle 90, the start point is the origin offset by (0, -10), which is straight up.
        arcStartPoint.Offset((int)(radius * Math.Cos(arcStartAngle)), -(int)(radius * Math.Sin(arcStartAngle)));

        IntPtr hdc = this.Handle;
        // AngleArc draws a line from the current position to the start of the arc. Moving to the
        // arc start first keeps that line from showing, and the old position is kept so it can be
        // put back.
        GdiNative.MoveToEx(hdc, arcStartPoint.X, arcStartPoint.Y, out prevPoint);
        bool result = GdiNative.AngleArc(hdc, origin.X, origin.Y, radius, startAngle, sweepAngle);
        // The previous current position is restored before any failure is thrown, so callers never
        // see the position moved by this call.
        GdiNative.MoveToEx(hdc, prevPoint.X, prevPoint.Y, IntPtr.Zero);
        if (!result)
        {
            throw new SystemErrorException();
        }
    }

    public virtual void DrawArc(Rectangle rectangle, Point firstRadial, Point secondRadial)
    {
        if (!GdiNative.Arc(this.Handle, 
            rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Bottom,
            firstRadial.X, firstRadial.Y, secondRadial.X, secondRadial.Y))
        {
            throw new SystemErrorException();
        }
    }

    public virtual void DrawLine(Point startPoint, Point endPoint)
    {
        NativeTypes.NativePoint prevPoint;

        // Moving to the start point first means the line is drawn from there. The previous current
        // position is kept so it can be restored.
        GdiNative.MoveToEx(this.Handle, startPoint.X, startPoint.Y, out prevPoint);
        bool result = GdiNative.LineTo(this.Handle, endPoint.X, endPoint.Y);
        // The current position is restored even when LineTo failed, so the device context state
        // stays unchanged apart from the drawn pixels.
        GdiNative.MoveToEx(this.Handle, prevPoint.X, prevPoint.Y, IntPtr.Zero);
        if (!result)
        {
            throw new SystemErrorException();
        }
    }

    /// <remarks>
    /// The polyline is drawn in the current pen.Windows NT Only: The polyline is not filled.
    /// </remarks>
    public virtual void DrawPolyLine(Point[] points)
    {
        int count = points.Length;
        // Polyline needs at least two points to draw a segment.
        if (count < 2)
        {
            throw new System.ArgumentException("Required two or more points", "points");
        }

        NativeTypes.NativePoint[] natives = new NativeTypes.NativePoint[count];
        for (int index = 0; index < count; index++)
        {
            natives[index] = new NativeTypes.NativePoint(points[index]);
        }

        if (!GdiNative.Polyline(this.Handle, natives, count))
        {
            throw new SystemErrorException();
        }
    }

    public virtual void DrawPolyBezier(Point[] points)
    {
        int count = points.Length;
        // PolyBezier needs a start point plus three points per curve, so a count of 4, 7, 10 and
        // so on. Only the lower bound is checked here, and any other wrong count reaches the
        // native call and fails there.
        if (count < 4)
        {
            throw new System.ArgumentException("Required one more than three times number of points", "points");
        }

        NativeTypes.NativePoint[] natives = new NativeTypes.NativePoint[count];
        for (int index = 0; index < count; index++)
        {
            natives[index] = new NativeTypes.NativePoint(points[index]);
        }

        if (!GdiNative.PolyBezier(this.Handle, natives, count))
        {
            throw new SystemErrorException();
        }
    }

    #endregion End Drawing Operations

    #region Fills

    /// <remarks>
    /// The first method for filling a rectangle. It is a little clumsy as a color struct can
    /// contain full alpha information.
    /// </remarks>
    public void FillRectangle(Color startColor, Color endColor, Rectangle rectangle, bool verticalDirection)
    {
        NativeTypes.GradientVertex[] vertexes = new NativeTypes.GradientVertex[]
        {
            new NativeTypes.GradientVertex(
                rectangle.X, 
                rectangle.Y, 
                (short)(startColor.R << 8), 
                (short)(startColor.G << 8), 
                (short)(startColor.B << 8), 
                (short)(startColor.A << 8)),

            new NativeTypes.GradientVertex(
                rectangle.Right, 
                rectangle.Bottom,
                (short)(endColor.R << 8), 
                (short)(endColor.G << 8), 
                (short)(endColor.B << 8), 
                (short)(endColor.A << 8))
        };

        // The indexes 0 and 1 point at the upper-left and lower-right vertexes above.
        NativeTypes.GradientRectangle[] gRect = new NativeTypes.GradientRectangle[]
        {
            new NativeTypes.GradientRectangle(0, 1)
        };

        GdiNative.GradientFill(
            this.Handle,
            vertexes,
            2,
            gRect,
            1,
            verticalDirection ? 1 : 0);
    }

    public void FillTriangle(Color color1, Color color2, Color color3, Point vertex1, Point vertex2, Point vertex3)
    {
        NativeTypes.GradientVertex[] vertexes = new NativeTypes.GradientVertex[]{
                new NativeTypes.GradientVertex(
                    vertex1.X,
                    vertex1.Y,
                    (short)(color1.R << 8),
                    (short)(color1.G << 8),
                    (short)(color1.B << 8),
                    (short)(color1.A << 8)),

                new NativeTypes.GradientVertex(
                    vertex2.X,
                    vertex2.Y,
                    (short)(color2.R << 8),
                    (short)(color2.G << 8),
                    (short)(color2.B << 8),
                    (short)(color2.A << 8)),

                new NativeTypes.GradientVertex(
                    vertex3.X,
                    vertex3.Y,
                    (short)(color3.R << 8), 
                    (short)(color3.G << 8), 
                    (short)(color3.B << 8), 
                    (short)(color3.A << 8)),           
            };

        NativeTypes.GradientTriangle[] gTriangle = new NativeTypes.GradientTriangle[]
            {
                new NativeTypes.GradientTriangle(0,1,2)
            };

        GdiNative.GradientFill(
            this.Handle,
            vertexes,
            3,
            gTriangle,
            1,
            2);
    }

    /// <summary>
    /// Use specified logical brush in the specified rectangle.
    /// </summary>
    /// <param name="brushHandle">HGDIOBJ for HBRUSH.</param>
    /// <param name="rectangle">Rectangle to fill.</param>
    public virtual void FillRectangle(IntPtr brushHandle, Rectangle rectangle)
    {
        NativeTypes.NativeRect nativeRectangle = new NativeTypes.NativeRect(rectangle);
        if (GdiNative.FillRect(this.Handle, ref nativeRectangle, brushHandle) == 0)
        {
            throw new SystemErrorException();
        }
    }

    public virtual void FillRectangle(Rectangle rectangle, RasterOperationCode rasterOperationCode)
    {
        // The raster code is applied to the current brush and the destination only, with no source
        // device context.
        if (!GdiNative.PatBlt(this.Handle, rectangle.Left, rectangle.Top, rectangle.Width, rectangle.Height, (int)rasterOperationCode))
        {
            throw new SystemErrorException();
        }
    }

    #region Regions

    /// <remarks>
    /// Fill a region using a logical brush.
    /// </remarks>
    public virtual void FillRegion(IntPtr brushHandle, IntPtr regionHandle)
    {
        if (!GdiNative.FillRgn(this.Handle, regionHandle, brushHandle))
        {
            throw new SystemErrorException();
        }
    }

    /// <remarks>
    /// Draws a border around a specified region(HRGN) by using a logical brush.
    /// </remarks>
    public virtual void FillRegionFrame(IntPtr brushHandle, IntPtr regionHandle, Size strokeSize)
    {
        if (GdiNative.FrameRgn(this.Handle, regionHandle, brushHandle, strokeSize.Width, strokeSize.Height) == 0)
        {
            throw new SystemErrorException();
        }
    }

    #endregion End Regions

    #endregion End Fills

    #region Drawing Attributes

    /// <remarks>
    /// Draws a chord (a region bounded by the intersection of an ellipse and a line segment,
    /// called a secant),using the current pen and filling it using the current brush.
    /// </remarks>
    public virtual void PaintChord(Rectangle rectangle, Point firstRadial, Point secondRadial)
    {
        if (!GdiNative.Chord(this.Handle,
            rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Bottom,
            firstRadial.X, firstRadial.Y, secondRadial.X, secondRadial.Y))
        {
            throw new SystemErrorException();
        }
    }

    /// <remarks>
    /// Paints the ellipse bounded by the specified rectangle by using current brush and pen.
    /// </remarks>
    public virtual void PaintEllipse(Rectangle rectangle)
    {
        if (!GdiNative.Ellipse(this.Handle, rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Bottom))
        {
            throw new SystemErrorException();
        }
    }

    /// <remarks>
    /// Draws a elliptical pie. 
    /// </remarks>
    public virtual void PaintPie(Rectangle rectangle, Point firstRadial, Point secondRadial)
    {
        if (!GdiNative.Pie(
            this.Handle,
            rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Bottom,
            firstRadial.X, firstRadial.Y, secondRadial.X, secondRadial.Y))
        {
            throw new SystemErrorException();
        }
    }

    /// <remarks>
    /// The current polygon-filling mode can be either alternate or winding, as specified by the 
    /// SetPolyFillMode function.
    /// Each Polygon function draws the polygon by using the current pen and fills it (in effect, using 
    /// the ExtFloodFill function) by using the current brush, pattern brush, or, if the enclosed area of 
    /// the polygon is wider than it is highm  by using the current hatch brush.
    /// The polygon is closed automatically by drawing a line from the last vertex to the first.
    /// </remarks>
    public virtual void PaintPolygon(Point[] vertices)
    {
        int count = vertices.Length;
        // Fewer than two vertices is rejected before the native call.
        if (count < 2)
        {
            throw new ArgumentException("vertices point count number must be greater than or equal to 2", "vertices");
        }

        NativeTypes.NativePoint[] natives = new NativeTypes.NativePoint[count];
        for (int index = 0; index < count; index++)
        {
            natives[index] = new NativeTypes.NativePoint(vertices[index]);
        }

        if (!GdiNative.Polygon(this.Handle, natives, count))
        {
            throw new SystemErrorException();
        }
    }

    public virtual void PaintRectangle(Rectangle rectangle)
    {
        if (GdiNative.Rectangle(this.Handle, rectangle.X, rectangle.Y, rectangle.Right, rectangle.Bottom) == 0)
        {
            throw new SystemErrorException();
        }
    }

    public virtual void PaintRoundRectangle(Rectangle rectangle, int width, int height)
    {
        if (!GdiNative.RoundRect(this.Handle, rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Bottom, width, height))
        {
            throw new SystemErrorException();
        }
    }

    #endregion End Drawing Attributes

    #region Bit Block Transfer

    /// <remarks>
    /// Perform a bit-block transfer of the color data corresponding to a rectangle of pixels from the specified source device context into a destination device context.
    /// </remarks>
    /// <exception cref="System.ArgumentNullException"></exception>
    public virtual void Copy(DeviceContext deviceContext, Rectangle destRectangle, Point srcPoint, RasterOperationCode rop)
    {
        if (deviceContext == null)
        {
            throw new ArgumentNullException("deviceContext");
        }

        if (!GdiNative.BitBlt(this.Handle, 
            destRectangle.Left, destRectangle.Top, destRectangle.Width, destRectangle.Height,
            deviceContext.Handle, 
            srcPoint.X, srcPoint.Y, 
            (uint)rop))
        {
            throw new SystemErrorException();
        }
    }

    public virtual void Copy(
        DeviceContext deviceContext, Rectangle destRectangle, Rectangle srcRectangle, RasterOperationCode rop)
    {
        if (deviceContext == null)
        {
            throw new ArgumentNullException("deviceContext");
        }

        if (!GdiNative.StretchBlt(
            this.Handle,
            destRectangle.Left, destRectangle.Top, destRectangle.Width, destRectangle.Height,
            deviceContext.Handle,
            srcRectangle.X, srcRectangle.Y, srcRectangle.Width, srcRectangle.Height,
            (uint)rop))
        {
            throw new SystemErrorException();
        }
    }

    public virtual void AlphaBlend(DeviceContext deviceContext, Rectangle destRectangle, Rectangle srcRectangle)
    {
        NativeTypes.BlendFunction blendFunction = new NativeTypes.BlendFunction();
        blendFunction.BlendOp = 0x0;
        blendFunction.BlendFlags = 0x0;
        // 1 blends using each source pixel's own alpha, so the source bitmap must hold per-pixel
        // alpha. SourceConstantAlpha is set to opaque so only the per-pixel alpha applies.
        blendFunction.SourceConstantAlpha = 255;
        blendFunction.AlphaFormat = 0x1;//AC_SRC_ALPHA;

        if (!GdiNative.AlphaBlend(this.Handle,
            destRectangle.X, destRectangle.Y, destRectangle.Width, destRectangle.Height,
            deviceContext.Handle,
            srcRectangle.X, srcRectangle.Y, srcRectangle.Width, srcRectangle.Height,
            blendFunction))
        {
            throw new SystemErrorException();
        }
    }

    public virtual void AlphaBlend(DeviceContext deviceContext, Rectangle destRectangle, Rectangle srcRectangle, byte srcConstantAlpha)
    {
        NativeTypes.BlendFunction blendFunction = new NativeTypes.BlendFunction();
        blendFunction.BlendOp = 0x0;
        blendFunction.BlendFlags = 0x0;
        // No per-pixel alpha format is set, so only this constant alpha is applied, from 0
        // (transparent) to 255 (opaque).
        blendFunction.SourceConstantAlpha = srcConstantAlpha;

        if (!GdiNative.AlphaBlend(this.Handle,
            destRectangle.X, destRectangle.Y, destRectangle.Width, destRectangle.Height,
            deviceContext.Handle,
            srcRectangle.X, srcRectangle.Y, srcRectangle.Width, srcRectangle.Height,
            blendFunction))
        {
            throw new SystemErrorException();
        }
    }

    #endregion End Bit Block Transfer

    #region Invert Operations

    public virtual void InvertRectangle(Rectangle rectangle)
    {
        NativeTypes.NativeRect nativeRectangle = new NativeTypes.NativeRect(rectangle);
        if (!GdiNative.InvertRect(this.Handle, ref nativeRectangle))
        {
            throw new SystemErrorException();
        }
    }

    /// <remarks>
    /// This function draws the region by using the SRCINVERT raster operation.
    /// Black areas of the brush are drawn in the destination color; white areas of the brush are inverted.
    /// </remarks>
    public virtual void InvertRegion(IntPtr regionHandle)
    {
        if (!GdiNative.InvertRgn(this.Handle, regionHandle))
        {
            throw new SystemErrorException();
        }
    }

    #endregion End Invert Operations

    #region Pixel Operations

    public virtual Color GetPixel(Point point)
    {
        int color = GdiNative.GetPixel(this.Handle, point.X, point.Y);
        // -1 is CLR_INVALID, which GetPixel returns for a point outside the clip region. It is
        // mapped to Color.Empty rather than to a real color.
        if (color == -1)
        {
            return Color.Empty;
        }

        return ColorTranslator.FromWin32(color);
    }

    public void SetPixel(Color color, Point point)
    {
        GdiNative.SetPixel(this.Handle, point.X, point.Y, ColorTranslator.ToWin32(color));
    }

    #endregion End Pixel Operations

    #region Clipping Operations

    public IntPtr ClippingRegion
    {
        get
        {
            // The empty rectangle only creates a region handle for GetClipRgn to fill. The caller
            // owns the returned region and must delete it with DeleteObject. If the device context
            // has no clip, GetClipRgn returns 0 and the region is returned unchanged.
            IntPtr nativeRegion = GdiNative.CreateRectRgn(0, 0, 0, 0);
            if (GdiNative.GetClipRgn(this.Handle, nativeRegion) == -1)
            {
                throw new SystemErrorException();
            }

            return nativeRegion;
        }
        set
        {
            // Passing a zero region removes the clip. The region is copied, so the caller still
            // owns value.
            if (GdiNative.SelectClipRgn(this.Handle, value) == 0)
            {
                throw new SystemErrorException();
            }
        }
    }

    /// <summary>
    /// Sets the ClippingRegion property and combine with specified region.
    /// </summary>
    /// <param name="regionHandle"></param>
    /// <param name="combineMode"></param>
    /// <exception cref="SystemErrorException"></exception>
    public void SetClippingRegion(IntPtr regionHandle, CombineMode combineMode)
    {
        int result = 0;
        switch (combineMode)
        {
            case CombineMode.Exclude:
                result = GdiNative.ExtSelectClipRgn(
                    this.Handle, regionHandle, 4); // RGN_DIFF
                break;

            case CombineMode.Intersect:
                result = GdiNative.ExtSelectClipRgn(
                    this.Handle, regionHandle, 1); // RGN_AND
                break;

            case CombineMode.Replace:
                result = GdiNative.ExtSelectClipRgn(
                    this.Handle, regionHandle, 5); // RGN_COPY
                break;

            case CombineMode.Union:
                result = GdiNative.ExtSelectClipRgn(
                    this.Handle, regionHandle, 2); // RGN_OR
                break;

            case CombineMode.Xor:
                result = GdiNative.ExtSelectClipRgn(
                    this.Handle, regionHandle, 3); // RGN_XOR
                break;

            // Complement keeps the part of the passed region that lies outside the current clip.
            // The current clip is fetched as a new region, the current clip is subtracted from the
            // passed region into it, it is selected back, and then it is deleted because selecting
            // a clip region copies it.
            case CombineMode.Complement:
                IntPtr resultRegionHandle = ClippingRegion;
                result = GdiNative.CombineRgn(
                    resultRegionHandle, regionHandle, resultRegionHandle, 4); // RGN_DIFF
                ClippingRegion = resultRegionHandle;
                // This runs after the region has been selected as the clip, so the device context
                // no longer needs this temporary handle. Skipping the delete leaks one region on
                // every Complement call.
                DeviceContext.DeleteObject(resultRegionHandle);
                break;
        }

        if (result == 0)
        {
            throw new SystemErrorException();
        }
    }

    public void TranslateClippingRegion(int dx, int dy)
    {
        if (GdiNative.OffsetClipRgn(this.Handle, dx, dy) == 0)
        {
            throw new SystemErrorException();
        }
    }

    /// <remarks>
    /// Sets the ClippingRegion property using the specified rectangle and combining it with the
    /// specified CombineMode enumeration.
    /// </remarks>
    public void Clip(Rectangle rectangle, CombineMode clippingMode)
    {
        int result = 0;
        switch (clippingMode)
        {
            case CombineMode.Exclude:
                result = GdiNative.ExcludeClipRect(this.Handle, rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Bottom);
                break;

            case CombineMode.Intersect:
                result = GdiNative.IntersectClipRect(this.Handle, rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Bottom);
                break;

            case CombineMode.Replace:
            case CombineMode.Union:
            case CombineMode.Xor:
            case CombineMode.Complement:
                ClipByRegion(rectangle, clippingMode);
                // ClipByRegion throws on its own failures, so success is reported here so that the
                // check below does not throw.
                result = 1;
                break;
        }

        if (result == 0)
        {
            throw new SystemErrorException();
        }
    }

    private void ClipByRegion(Rectangle rectangle, CombineMode clippingMode)
    {
        // The rectangle's corners are turned into device points before use, because clip regions
        // are in device units while the rectangle is in logical units. PointLogicalToDevice writes
        // into the array passed in, so a fresh array is built here.
        using (Region polygonRegion = Region.CreatePolygonRegion(
            this.PointLogicalToDevice(
            new Point[] {
                rectangle.Location, 
                new Point(rectangle.Left, rectangle.Bottom), 
                new Point(rectangle.Right, rectangle.Bottom), 
                new Point(rectangle.Right, rectangle.Top)
            })))
        {
            // The Region is disposed when the using block ends. This is only valid because
            // selecting a clip region copies it.
            SetClippingRegion(polygonRegion.Handle, clippingMode);
        }
    }

    public Rectangle GetClippingBox()
    {
        NativeTypes.NativeRect nativeRectangle = new NativeTypes.NativeRect();
        // A result of 1 means the clip box is empty, so an empty rectangle is returned instead of
        // the native values.
        if (GdiNative.GetClipBox(this.Handle, ref nativeRectangle) == 1)
        {
            return Rectangle.Empty;
        }

        return Rectangle.FromLTRB(nativeRectangle.Left, nativeRectangle.Top, nativeRectangle.Right, nativeRectangle.Bottom);
    }

    #endregion End Clipping Operations

    #region Coordinate Transformation
    #region Coordinate Spaces and Mapping

    public GraphicsMode GraphicsMode
    {
        get
        {
            return (GraphicsMode)GdiNative.GetGraphicsMode(this.Handle);
        }
        set
        {
            GdiNative.SetGraphicsMode(this.Handle, (int)value);
        }
    }

    public float[] WorldTransform
    {
        get
        {
            NativeTypes.TransformMatrix2 xForm = new NativeTypes.TransformMatrix2(1, 0, 0, 1, 0, 0);
            // This call fails unless the graphics mode is advanced, hence the message below.
            if (!GdiNative.GetWorldTransform(this.Handle, ref xForm))
            {
                throw new SystemException("DeviceContext does not supports the world transform. Please set the GraphicsMode property to Advance and try again.");
            }
            return new float[] { 
                xForm.eM11, 
                xForm.eM12, 
                xForm.eM21, 
                xForm.eM22, 
                xForm.eDx, 
                xForm.eDy
            };
        }
        set
        {
            // The array must hold exactly six values in the order eM11, eM12, eM21, eM22, eDx,
            // eDy.
            if (value == null || value.Length != 6)
            {
                throw new System.ArgumentException();
            }

            NativeTypes.TransformMatrix2 xForm = new NativeTypes.TransformMatrix2(
                value[0],
                value[1],
                value[2],
                value[3],
                value[4],
                value[5]);
            if (!GdiNative.SetWorldTransform(this.Handle, ref xForm))
            {
                throw new SystemException("DeviceContext does not supports the world transform. Please set the GraphicsMode property to Advance and try again.");
            }
        }
    }

    public Size WindowExtent
    {
        get
        {
            NativeTypes.NativeSize nativeSize;
            if (!GdiNative.GetWindowExtEx(this.Handle, out nativeSize))
            {
                throw new SystemErrorException();
            }

            return new Size(nativeSize.Width, nativeSize.Height);
        }
        set
        {
            NativeTypes.NativeSize prevSize;
            if (!GdiNative.SetWindowExtEx(this.Handle, value.Width, value.Height, out prevSize))
            {
                throw new SystemErrorException();
            }
        }
    }

    /// <remarks>
    /// This function specifies which window point maps to the viewport point(x, y).
    /// </remarks>
    public Point WindowOrigin
    {
        get
        {
            NativeTypes.NativePoint nativePoint = new NativeTypes.NativePoint();
            if (!GdiNative.GetWindowOrgEx(this.Handle, ref nativePoint))
            {
                throw new SystemErrorException();
            }

            return new Point(nativePoint.X, nativePoint.Y);
        }
        set
        {
            if (!GdiNative.SetWindowOrgEx(this.Handle, value.X, value.Y, IntPtr.Zero))
            {
                throw new SystemErrorException();
            }
        }
    }

    /// <remarks>
    /// This function modifies the window origin of a device context
    /// that is in a mapping mode other than MM_ISOTROPIC and MM_ANISOTROPIC.
    /// </remarks>
    public void TranslateWindow(int dx, int dy)
    {
        if (!GdiNative.OffsetWindowOrgEx(this.Handle, dx, dy, IntPtr.Zero))
        {
            throw new SystemErrorException();
        }
    }

    public void ScaleWindow(int numX, int denomX, int numY, int denomY)
    {
        if (!GdiNative.ScaleWindowExtEx(this.Handle, numX, denomX, numY, denomY, IntPtr.Zero))
        {
            throw new SystemErrorException();
        }
    }

    #endregion End Coordinate Spaces and Mapping

    public MappingMode MappingMode
    {
        get
        {
            return (MappingMode)GdiNative.GetMapMode(this.Handle);
        }
        set
        {
            if (GdiNative.SetMapMode(this.Handle, (int)value) == 0)
            {
                throw new SystemErrorException();
            }
        }
    }

    public Size ViewportExtent
    {
        get
        {
            NativeTypes.NativeSize nativeSize;
            if (!GdiNative.GetViewportExtEx(this.Handle, out nativeSize))
            {
                throw new SystemErrorException();
            }

            return new Size(nativeSize.Width, nativeSize.Height);
        }
        set
        {
            NativeTypes.NativeSize prevSize;
            if (!GdiNative.SetViewportExtEx(this.Handle, value.Width, value.Height, out prevSize))
            {
                throw new SystemErrorException();
            }
        }
    }

    /// <remarks>
    /// This function specifies which device point maps to the device point(x, y).
    /// </remarks>
    public Point ViewportOrigin
    {
        get
        {
            NativeTypes.NativePoint nativePoint = new NativeTypes.NativePoint();
            if (!GdiNative.GetViewportOrgEx(this.Handle, ref nativePoint))
            {
                throw new SystemErrorException();
            }

            return new Point(nativePoint.X, nativePoint.Y);
        }
        set
        {
            if (!GdiNative.SetViewportOrgEx(this.Handle, value.X, value.Y, IntPtr.Zero))
            {
                throw new SystemErrorException();
            }
        }
    }

    /// <remarks>
    /// This function modifies the device origin of a device context using the specified horizontal and vertical offsets.
    /// </remarks>
    public void TranslateViewport(int dx, int dy)
    {
        if (!GdiNative.OffsetViewportOrgEx(this.Handle, dx, dy, IntPtr.Zero))
        {
            throw new SystemErrorException();
        }
    }

    public void ScaleViewport(int numX, int denomX, int numY, int denomY)
    {
        if (!GdiNative.ScaleViewportExtEx(this.Handle, numX, denomX, numY, denomY, IntPtr.Zero))
        {
            throw new SystemErrorException();
        }
    }

    /// <remarks>
    /// This function returns the number of pixels per logical inch on specified device context.
    /// </remarks>
    public int PixelsPerInchX
    {
        get
        {
            // This is a logical inch, so the value can differ from the physical resolution of the
            // device.
            return
                GdiNative.GetDeviceCaps(this.Handle, 88); // LOGPIXELSX
        }
    }

    /// <remarks>
    /// This function returns the number of pixels per logical inch on specified device context.
    /// </remarks>
    public int PixelsPerInchY
    {
        get
        {
            return
                GdiNative.GetDeviceCaps(this.Handle, 90); // LOGPIXELSY
        }
    }

    /// <summary>
    /// This function converts points from logical into device 
    /// coordinate space and returns the modified point array.
    /// </summary>
    public Point[] PointLogicalToDevice(Point[] logicalPoints)
    {
        // A null or empty array is rejected with ArgumentException before any native call is made.
        if (logicalPoints == null || logicalPoints.Length == 0)
        {
            throw new ArgumentException();
        }

        NativeTypes.NativePoint[] nativeLogicalPoints = new NativeTypes.NativePoint[logicalPoints.Length];
        for (int index = 0; index < logicalPoints.Length; index++)
        {
            nativeLogicalPoints[index] = new NativeTypes.NativePoint(logicalPoints[index]);
        }

        if (!GdiNative.LPtoDP(this.Handle, nativeLogicalPoints, nativeLogicalPoints.Length))
        {
            throw new SystemErrorException();
        }

        for (int index = 0; index < nativeLogicalPoints.Length; index++)
        {
            // The caller's array is overwritten in place and then returned. Callers passing an
            // array they still need should copy it first.
            logicalPoints[index] = new Point(nativeLogicalPoints[index].X, nativeLogicalPoints[index].Y);
        }

        return logicalPoints;
    }

    /// <summary>
    /// This function converts points from device into logical 
    /// coordinate space and returns the modified point array.
    /// </summary>
    public Point[] PointDeviceToLogical(Point[] devicePoints)
    {
        if (devicePoints == null || devicePoints.Length == 0)
        {
            throw new ArgumentException();
        }

        NativeTypes.NativePoint[] nativeDevicePoints = new NativeTypes.NativePoint[devicePoints.Length];
        for (int index = 0; index < devicePoints.Length; index++)
        {
            nativeDevicePoints[index] = new NativeTypes.NativePoint(devicePoints[index]);
        }

        if (!GdiNative.DPtoLP(this.Handle, nativeDevicePoints, nativeDevicePoints.Length))
        {
            throw new SystemErrorException();
        }

        for (int index = 0; index < nativeDevicePoints.Length; index++)
        {
            // The caller's array is overwritten in place with the logical points and then
            // returned.
            devicePoints[index] = new Point(nativeDevicePoints[index].X, nativeDevicePoints[index].Y);
        }

        return devicePoints;
    }

    #endregion End Coordinate Transformation

    internal int VerticalSizeMm
    {
        get
        {
            return GdiNative.GetDeviceCaps(this.Handle, 6); // VERTSIZE
        }
    }

    internal int HorizontalSizeMm
    {
        get
        {
            return GdiNative.GetDeviceCaps(this.Handle, 4); // HORZSIZE
        }
    }

    internal int VerticalResolution
    {
        get
        {
            return GdiNative.GetDeviceCaps(this.Handle, 10); // VERTRES
        }
    }

    internal int HorizontalResolution
    {
        get
        {
            return GdiNative.GetDeviceCaps(this.Handle, 8); // HORZRES
        }
    }

    #region Text

    public TextAlignment TextAlign
    {
        get
        {
            return (TextAlignment)GdiNative.GetTextAlign(this.Handle);
        }
        set
        {
            GdiNative.SetTextAlign(this.Handle, (int)value);
        }
    }

    /// <remarks>
    /// The text is drawn using the device context's selected font, background color, and text color.
    /// </remarks>
    public TextAlignment SetTextAlign(TextAlignment textAlignment)
    {
        return (TextAlignment)GdiNative.SetTextAlign(this.Handle, (int)textAlignment);
    }

    /// <summary>
    /// Writes a string of text using the currently selected font, beginning at the specified position.
    /// </summary>
    /// <param name="text"></param>
    /// <param name="position"></param>
    /// <exception cref="SystemErrorException"></exception>
    public void TextOut(string text, Point position)
    {
        // Null or empty text draws nothing and does not throw.
        if (text == null || text.Length == 0)
        {
            return;
        }

        if (!GdiNative.TextOut(this.Handle, position.X, position.Y, text, text.Length))
        {
            throw new SystemErrorException();
        }
    }

    /// <summary>
    /// Computes the width and height of the specified string of text.
    /// </summary>
    public Size TextExtent(string text)
    {
        if (text == null || text.Length == 0)
        {
            return Size.Empty;
        }

        NativeTypes.NativeSize nativeSize = new NativeTypes.NativeSize();
        if (!GdiNative.GetTextExtentPoint32(this.Handle, text, text.Length, ref nativeSize))
        {
            throw new SystemErrorException();
        }

        return new Size(nativeSize.Width, nativeSize.Height);
    }

    /// <summary>
    /// Computes the number of characters of a specified string that
    /// will fit within a specified space.
    /// </summary>
    public Size TextExtentEx(
        string text,
        int maxExtent,
        out int fitCharNumber,
        int[] fitExtents)
    {
        // fitCharNumber is set before the early return so that it is 0 for null or empty text.
        fitCharNumber = 0;
        if (text == null || text.Length == 0)
        {
            return Size.Empty;
        }

        NativeTypes.NativeSize nativeSize = new NativeTypes.NativeSize();
        if (!GdiNative.GetTextExtentExPoint(
            this.Handle,
            text,
            text.Length,
            maxExtent,
            ref fitCharNumber,
            fitExtents,
            ref nativeSize))
        {
            throw new SystemErrorException();
        }

        return new Size(nativeSize.Width, nativeSize.Height);
    }

    public Size TabbedTextOut(string text, Point position, int[] tabStopPositions, int tabOrigin)
    {
        if (text == null || text.Length == 0)
        {
            return Size.Empty;
        }

        int result = GdiNative.TabbedTextOut(this.Handle, position.X, position.Y,
            text, text.Length, tabStopPositions == null ? 0 : tabStopPositions.Length, tabStopPositions, tabOrigin);
        if (result == 0)
        {
            throw new SystemErrorException();
        }

        // The packed result holds the width in its low word and the height in its high word. For
        // example, 0x00100050 gives a size of 80 by 16.
        return new Size((int)NumberTranslator.LowWord(result), (int)NumberTranslator.HighWord(result));
    }

    public bool TabbedTextExtent(string text, int[] tabStopPositions, out Size size)
    {
        if (text == null || text.Length == 0)
        {
            size = Size.Empty;
            return true;
        }

        int result = GdiNative.GetTabbedTextExtent(
            this.Handle, text, text.Length,
            tabStopPositions == null ? 0 : tabStopPositions.Length, tabStopPositions);
        // Unlike TabbedTextOut, a failure here is reported through the false return value rather
        // than thrown.
        if (result == 0)
        {
            size = Size.Empty;
            return false;
        }

        size = new Size((int)NumberTranslator.LowWord(result), (int)NumberTranslator.HighWord(result));
        return true;
    }

    private Size TabbedTextExtentEx(string text, int[] tabStopPositions)
    {
        if (text == null || text.Length == 0)
        {
            return Size.Empty;
        }

        int result = GdiNative.GetTabbedTextExtent(
            this.Handle, text, text.Length,
            tabStopPositions == null ? 0 : tabStopPositions.Length, tabStopPositions);
        if (result == 0)
        {
            throw new SystemErrorException();
        }

        return new Size((int)NumberTranslator.LowWord(result), (int)NumberTranslator.HighWord(result));
    }

    /// <summary>
    /// Sets the intercharacter spacing for the justification of a line of text.
    /// </summary>
    /// <param name="breakExtra"></param>
    /// <param name="breakCount"></param>
    /// <exception cref="SystemErrorException"></exception>
    public void SetTextJustification(int breakExtra, int breakCount)
    {
        if (!GdiNative.SetTextJustification(this.Handle, breakExtra, breakCount))
        {
            throw new SystemErrorException();
        }
    }

    public int TextCharacterExtra
    {
        get
        {
            return GdiNative.GetTextCharacterExtra(this.Handle);
        }
        set
        {
            SetTextCharacterExtra(value);
        }
    }

    public int SetTextCharacterExtra(int charExtra)
    {
        int ret = GdiNative.SetTextCharacterExtra(this.Handle, charExtra);
        // int.MinValue is the failure value for SetTextCharacterExtra, so any other value is the
        // previous spacing.
        if (ret == int.MinValue)
        {
            throw new SystemErrorException();
        }

        return ret;
    }

    public void DrawText(string text, Rectangle rectangle, TextFormat format)
    {
        if (text == null || text.Length == 0)
        {
            return;
        }

        NativeTypes.NativeRect nativeRectangle = new NativeTypes.NativeRect(rectangle);
        if (GdiNative.DrawText(this.Handle, text, text.Length, ref nativeRectangle, (int)format) == 0)
        {
            throw new SystemErrorException();
        }
    }

    public Size MeasureText(string text, Size proposedSize, TextFormat format)
    {
        if (text == null || text.Length == 0)
        {
            return Size.Empty;
        }

        NativeTypes.NativeRect nativeRectangle = new NativeTypes.NativeRect(0, 0, proposedSize.Width, proposedSize.Height);
        if (GdiNative.DrawText(
            this.Handle,
            text,
            text.Length,
            ref nativeRectangle,
            (int)format | 1024) == 0) // DT_CALCRECT
        {
            throw new SystemErrorException();
        }

        return new Size(nativeRectangle.Width, nativeRectangle.Height);
    }
    #endregion End Text
    #endregion Public API
}

internal sealed class RawDeviceContext : DeviceContext
{
    public RawDeviceContext(IntPtr handle)
    {
        this.Handle = handle;
        // This context wraps a handle it does not own, so there is nothing to release and no
        // finalizer is needed.
        GC.SuppressFinalize(this);
    }

    protected override void Dispose(bool disposing)
    {
    }
}

internal class GdiplusGraphicDeviceContext : DeviceContext
{
    #region Constants

    private Graphics _gdiplusGraphics = null;

    #endregion Constants

    #region Constructors

    public GdiplusGraphicDeviceContext(Graphics gdiplusGraphics)
    {
        this._gdiplusGraphics = gdiplusGraphics;
        // The Graphics is locked to this HDC until ReleaseHdc in Dispose. Drawing on the Graphics
        // through GDI+ before then is not allowed.
        this.Handle = _gdiplusGraphics.GetHdc();
    }

    #endregion Constructors

    #region Public Methods

    protected override void Dispose(bool disposing)
    {
        if (this._gdiplusGraphics != null)
        {
            try
            {
                // Errors from ReleaseHdc are ignored so that the handle and Graphics are always
                // cleared and disposing a second time does nothing.
                this._gdiplusGraphics.ReleaseHdc(this.Handle);
            }
            catch
            {
            }
            finally
            {
                this.Handle = IntPtr.Zero;
                this._gdiplusGraphics = null;
            }
        }

        base.Dispose(disposing);
    }

    #endregion Public Methods

    #region Public Properties

    protected Graphics GdiplusGraphics
    {
        get
        {
            return this._gdiplusGraphics;
        }
    }

    #endregion Public Properties
}

internal class WindowDeviceContext : DeviceContext
{
    private IntPtr windowHandle = IntPtr.Zero;

    public WindowDeviceContext(IntPtr windowHandle)
    {
        // GetDC with a zero window handle returns the screen device context, which
        // DesktopDeviceContext relies on.
        this.Handle = GdiNative.GetDC(windowHandle);
        this.windowHandle = windowHandle;
    }

    protected override void Dispose(bool disposing)
    {
        // The window handle can be zero for the desktop, so the device context handle is used to
        // decide whether there is anything to release.
        if (this.Handle != IntPtr.Zero)
        {
            GdiNative.ReleaseDC(this.windowHandle, this.Handle);
            this.Handle = IntPtr.Zero;
            this.windowHandle = IntPtr.Zero;
        }

        base.Dispose(disposing);
    }
}

internal class ControlDeviceContext : WindowDeviceContext
{
    public ControlDeviceContext(Control control)
        : base(control.Handle)
    {
    }
}

internal sealed class DesktopDeviceContext : WindowDeviceContext
{
    public DesktopDeviceContext()
        : base(IntPtr.Zero)
    {
    }
}

internal class ImageDeviceContext : GdiplusGraphicDeviceContext
{
    private Image image;

    public ImageDeviceContext(Image image)
        : base(Graphics.FromImage(image))
    {
        this.image = image;
    }

    internal Image SourceImage
    {
        get
        {
            return this.image;
        }
    }

    protected override void Dispose(bool disposing)
    {
        // The Graphics is read before base.Dispose, because base.Dispose sets it to null after
        // releasing the HDC. The HDC must be released before the Graphics is disposed.
        Graphics graphics = this.GdiplusGraphics;
        base.Dispose(disposing);
        if (disposing)
        {
            if (graphics != null)
            {
                graphics.Dispose();
            }
            if (this.image != null)
            {
                // The image is only dropped here and not disposed, because the caller owns it.
                // DummyDeviceContext disposes its own bitmap.
                this.image = null;
            }
        }
    }
}

internal sealed class DummyDeviceContext : ImageDeviceContext
{
    /// <summary>
    /// A 1x1 bitmap gives a real device context for measuring and for creating compatible device
    /// contexts when no window is available.
    /// </summary>
    public DummyDeviceContext()
        : base(new Bitmap(1, 1))
    {
    }

    protected override void Dispose(bool disposing)
    {
        // The bitmap is read before base.Dispose clears the field. This class created the bitmap,
        // so it disposes it.
        Image image = this.SourceImage;
        base.Dispose(disposing);
        if (disposing && image != null)
        {
            image.Dispose();
        }
    }
}

internal class CompatibleDeviceContext : DeviceContext
{
    public CompatibleDeviceContext(DeviceContext deviceContext)
    {
        // The memory device context starts with a 1x1 monochrome bitmap selected, so a bitmap must
        // be selected into it before drawing in color.
        this.Handle = GdiNative.CreateCompatibleDC(deviceContext.Handle);
    }

    protected override void Dispose(bool disposing)
    {
        if (this.Handle != IntPtr.Zero)
        {
            // A device context from CreateCompatibleDC is freed with DeleteDC, not ReleaseDC.
            GdiNative.DeleteDC(this.Handle);
            this.Handle = IntPtr.Zero;
        }

        base.Dispose(disposing);
    }
}
}
