
/*
 * Wraps a native GDI device context handle in an abstract base class. It exposes drawing state,
 * shapes, bitmap transfers, clipping, coordinate mapping and text output as managed members.
 * Nearly every member reads Handle and passes it, with converted arguments, to one
 * UnsafeNativeMethods call, translating System.Drawing points, rectangles and colours into native
 * structures and back. Most failing calls surface as SystemErrorException, while several state
 * getters and setters hand native results straight back. Subclasses supply the handle through the
 * protected Handle setter and release what they own by overriding Dispose(bool); colours, modes,
 * clip regions and mappings live in the native context, not in this object.
 */
namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts
{
    using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
    /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Description/*' />
    [global::System.Runtime.InteropServices.ComVisible(true)]
    [global::System.Security.Permissions.PermissionSet(global::System.Security.Permissions.SecurityAction.InheritanceDemand, Name = "FullTrust")]
    [global::System.Security.Permissions.PermissionSet(global::System.Security.Permissions.SecurityAction.LinkDemand, Name = "FullTrust")]
    internal abstract class DeviceContext : global::System.MarshalByRefObject, global::System.IDisposable, global::System.Drawing.IDeviceContext
    {
        #region Construct

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Method[@name="DeviceContext"][1]/*' />
        protected DeviceContext()
        {
        }

        /// <summary>
        /// Runs only when Dispose was not called, since Dispose suppresses finalization; passing
        /// false tells overrides of Dispose(bool) that the call comes from finalization.
        /// </summary>
        ~DeviceContext()
        {
            // Dispose is called from the finalizer if it has not been called before.
            this.Dispose(false);
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Method[@name="Dispose"][1]/*' />
        public void Dispose()
        {
            // This call always comes from the user, never from the finalizer.
            System.GC.SuppressFinalize(this);
            // Dispose(bool) in this class is empty, so any release of the handle happens in a
            // subclass override, which receives true here.
            this.Dispose(true);
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Method[@name="Dispose"][2]/*' />
        protected virtual void Dispose(bool disposing)
        {
        }

        #endregion Construct

        #region Fileds

        /// <summary>
        /// Native context handle read through Handle by every drawing member; it stays IntPtr.Zero
        /// until a subclass assigns one through the protected setter.
        /// </summary>
        private global::System.IntPtr _handle = global::System.IntPtr.Zero;

        #endregion Fileds

        #region Drawing surfaces

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Property[@name="Handler"]/*' />
        public virtual global::System.IntPtr Handle
        {
            get
            {
                return _handle;
            }
            // Only subclasses can assign the handle; because Handle is virtual, a subclass that
            // overrides the getter changes which handle every member below uses.
            protected set
            {
                _handle = value;
            }
        }

        /// <summary>
        /// The explicit IDeviceContext implementation hands out the same handle without acquiring
        /// anything, and ReleaseHdc below is empty, so the interface pair leaves ownership where it
        /// was.
        /// </summary>
        global::System.IntPtr global::System.Drawing.IDeviceContext.GetHdc()
        {
            return Handle;
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Method[@name="ReleaseHdc"][@global="true"]/*' />
        void global::System.Drawing.IDeviceContext.ReleaseHdc()
        {
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Method[@name="SelectObject"]/*' />
        public global::System.IntPtr SelectObject(global::System.IntPtr gdiObjectHandle)
        {
            // GDI selects the object into this context and returns the handle of the object of the
            // same kind that it replaced; callers keep that returned handle to select it back
            // before deleting their own object.
            return UnsafeNativeMethods.SelectObject(Handle, gdiObjectHandle);
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Method[@name="DeleteObject"]/*' />
        public static void DeleteObject(global::System.IntPtr gdiObjectHandle)
        {
            // Static helper for freeing GDI objects such as brushes, pens and regions; GDI refuses
            // to delete an invalid handle or one still selected into a context, and that refusal
            // becomes SystemErrorException.
            if (!UnsafeNativeMethods.DeleteObject(gdiObjectHandle))
            {
                throw new SystemErrorException();
            }
        }

        #endregion Drawing surfaces

        #region Drawing Setting

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Property[@name="BackgroundColor"]/*' />
        public global::System.Drawing.Color BackgroundColor
        {
            get
            {
                // The native value is a COLORREF with red in the low byte; ColorTranslator turns
                // it into an opaque Color.
                return global::System.Drawing.ColorTranslator.FromWin32(UnsafeNativeMethods.GetBkColor(Handle));
            }
            set
            {
                // ToWin32 keeps only red, green and blue, so any alpha in value is lost; the
                // previous colour that GDI returns is discarded here, unlike in
                // SetBackgroundColor.
                UnsafeNativeMethods.SetBkColor(Handle, global::System.Drawing.ColorTranslator.ToWin32(value));
            }
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Method[@name="SetBackgroundColor"]/*' />
        public global::System.Drawing.Color SetBackgroundColor(global::System.Drawing.Color backgroundColor)
        {
            // Same as the BackgroundColor setter but returns the colour that was in effect before,
            // so a caller can restore it after drawing.
            return global::System.Drawing.ColorTranslator.FromWin32(UnsafeNativeMethods.SetBkColor(Handle, global::System.Drawing.ColorTranslator.ToWin32(backgroundColor)));
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Property[@name="ForegroundColor"]/*' />
        public global::System.Drawing.Color ForegroundColor
        {
            get
            {
                // Reads the text colour that TextOut, TabbedTextOut and DrawText below use for
                // glyphs.
                return global::System.Drawing.ColorTranslator.FromWin32(UnsafeNativeMethods.GetTextColor(Handle));
            }
            set
            {
                // Sets the text colour and discards the previous value that SetForegroundColor
                // would return.
                UnsafeNativeMethods.SetTextColor(Handle, global::System.Drawing.ColorTranslator.ToWin32(value));
            }
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Method[@name="SetForegroundColor"]/*' />
        public global::System.Drawing.Color SetForegroundColor(global::System.Drawing.Color foregroundColor)
        {
            // Returns the previous text colour so a caller can put it back when done.
            return global::System.Drawing.ColorTranslator.FromWin32(UnsafeNativeMethods.SetTextColor(Handle, global::System.Drawing.ColorTranslator.ToWin32(foregroundColor)));
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Property[@name="BackgroundMode"]/*' />
        public BackgroundMode BackgroundMode
        {
            get
            {
                // The native mode integer is cast straight to BackgroundMode, so the enum values
                // have to match the GDI numbers for transparent and opaque backgrounds.
                return (BackgroundMode)UnsafeNativeMethods.GetBkMode(Handle);
            }
            set
            {
                UnsafeNativeMethods.SetBkMode(Handle, (int)value);
            }
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Method[@name="SetBackgroundMode"]/*' />
        public BackgroundMode SetBackgroundMode(BackgroundMode backgroundMode)
        {
            // Returns the mode that was active before, as the colour setters do.
            return (BackgroundMode)UnsafeNativeMethods.SetBkMode(Handle, (int)backgroundMode);
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Method[@name="Save"]/*' />
        public DeviceContextState Save()
        {
            // SaveDC pushes the current colours, modes, selected objects, clip region and mapping
            // onto the context's state stack; the saved level it returns is wrapped in
            // DeviceContextState for Restore.
            return new DeviceContextState(UnsafeNativeMethods.SaveDC(Handle));
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Method[@name="Restore"]/*' />
        public void Restore(DeviceContextState state)
        {
            // RestoreDC returns to that saved level and discards every state saved after it, so
            // restoring an earlier state also makes later DeviceContextState values stale.
            UnsafeNativeMethods.RestoreDC(Handle, state.State);
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Property[@SetCircumDirection="CircumDirection"][2]/*' />
        public CircumDirection CircumDirection
        {
            get
            {
                // Both accessors go through the virtual GetCircleDirection and SetCircumDirection,
                // so a subclass override changes the property and the direct calls alike.
                return GetCircleDirection();
            }
            set
            {
                SetCircumDirection(value);
            }
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Method[@name="GetCircleDirection"]/*' />
        protected virtual CircumDirection GetCircleDirection()
        {
            // Arc direction decides which way Arc, Chord, Pie and related calls sweep from the
            // first radial to the second; the native integer is cast to CircumDirection.
            return (CircumDirection)UnsafeNativeMethods.GetArcDirection(Handle);
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Method[@name="SetCircumDirection"]/*' />
        public virtual CircumDirection SetCircumDirection(CircumDirection circumDirection)
        {
            // Returns the previous direction as reported by GDI.
            return (CircumDirection)UnsafeNativeMethods.SetArcDirection(Handle, (int)circumDirection);
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Property[@name="RasterOperationCode"]/*' />
        public RasterOperationCode RasterOperationCode
        {
            get
            {
                // As with CircumDirection, the property routes through the virtual get and set
                // methods.
                return GetRasterOperationCode();
            }
            set
            {
                SetRasterOperationCode(value);
            }
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Method[@name="GetRasterOperationCode"]/*' />
        public virtual RasterOperationCode GetRasterOperationCode()
        {
            // GetROP2 reports the foreground mix mode, which decides how pen and brush colours
            // combine with pixels already on the surface, for example copying them or XOR-ing with
            // them.
            return (RasterOperationCode)UnsafeNativeMethods.GetROP2(Handle);
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Method[@name="SetRasterperationCode"]/*' />
        public virtual RasterOperationCode SetRasterOperationCode(RasterOperationCode rasterOperationCode)
        {
            // Returns the mix mode that was active before.
            return (RasterOperationCode)UnsafeNativeMethods.SetROP2(Handle, (int)rasterOperationCode);
        }

        #endregion Drawing setting

        #region Drawing shape

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Method[@name="DrawArc"][1]/*' />
        public virtual void DrawArc(global::System.Drawing.Point origin, uint radius, float startAngle, float sweepAngle)
        {
            // Receives the current position before it moves, so the method can put it back after
            // drawing.
            NativeMethods.POINT oldPoint;

            // Converts degrees to radians for Math.Cos and Math.Sin; startAngle is measured
            // counterclockwise from the positive x axis, the same convention AngleArc uses.
            double radians = startAngle * global::System.Math.PI / 180;
            global::System.Drawing.Point startPoint = origin;
            // The y offset is negated because device y grows downward. Example: origin (100,100),
            // radius 50, startAngle 90 gives cos 0 and sin 1, so startPoint becomes (100,50), the
            // top of the circle; the int casts truncate any fraction.
            startPoint.Offset((int)(radius * global::System.Math.Cos(radians)), (int)(-radius * global::System.Math.Sin(radians)));

            global::System.IntPtr handle = Handle;
            // AngleArc draws a straight segment from the current position to the start of the arc;
            // moving to the computed start first shrinks that segment to nothing, so only the arc
            // appears.
            UnsafeNativeMethods.MoveToEx(handle, startPoint.X, startPoint.Y, out oldPoint);

            // AngleArc leaves the current position at the end of the arc, which is why the
            // position is moved back afterwards.
            bool result = UnsafeNativeMethods.AngleArc(handle, origin.X, origin.Y, radius, startAngle, sweepAngle);

            // Restore point,
            UnsafeNativeMethods.MoveToEx(handle, oldPoint.X, oldPoint.Y, global::System.IntPtr.Zero);
            
            // The result is checked only after the position has been restored, so a failed draw
            // still leaves the current position as the caller had it.
            if (!result)
            {
                throw new SystemErrorException();
            }
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Method[@name="DrawArc"][2]/*' />
        public virtual void DrawArc(global::System.Drawing.Rectangle rectangle, global::System.Drawing.Point firstRadial, global::System.Drawing.Point secondRadial)
        {
            // The rectangle bounds the ellipse that the arc lies on; the arc runs from where the
            // line from the centre to firstRadial meets the ellipse to the matching point for
            // secondRadial, following the arc direction, and it neither uses nor moves the current
            // position.
            if (!UnsafeNativeMethods.Arc(Handle, rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Bottom, firstRadial.X, firstRadial.Y, secondRadial.X, secondRadial.Y))
            {
                throw new SystemErrorException();
            }
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Method[@name="DrawLine"]/*' />
        public virtual void DrawLine(global::System.Drawing.Point startPoint, global::System.Drawing.Point endPoint)
        {
            // Captures the current position so that the move made by LineTo can be undone.
            NativeMethods.POINT oldPoint;
            UnsafeNativeMethods.MoveToEx(Handle, startPoint.X, startPoint.Y, out oldPoint);
            // LineTo draws with the current pen up to but not including endPoint and moves the
            // current position there.
            bool result = UnsafeNativeMethods.LineTo(Handle, endPoint.X, endPoint.Y);

            // Restore point.
            UnsafeNativeMethods.MoveToEx(Handle, oldPoint.X, oldPoint.Y, global::System.IntPtr.Zero);
            
            // As in DrawArc, failure is reported only after the position has been restored.
            if (!result)
            {
                throw new SystemErrorException();
            }
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Method[@name="DrawPolyLine"]/*' />
        public virtual void DrawPolyLine(global::System.Drawing.Point[] points)
        {
            var pointCount = points.Length;
            // A polyline needs at least a start and an end, so one point or an empty array is
            // rejected before any native work.
            if (pointCount < 2)
            {
                throw new global::System.ArgumentException("Required two or more points", "points");
            }

            // Each System.Drawing.Point is copied into the native POINT layout that Polyline
            // reads; the caller's array is left unchanged.
            NativeMethods.POINT[] winPoints = new NativeMethods.POINT[pointCount];
            for (int i = 0; i < pointCount; i++)
            {
                winPoints[i] = new NativeMethods.POINT(points[i]);
            }

            // Polyline draws connected segments with the current pen and neither uses nor moves
            // the current position.
            if (!UnsafeNativeMethods.Polyline(Handle, winPoints, pointCount))
            {
                throw new SystemErrorException();
            }
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Method[@name="DrawPolyBezier"]/*' />
        public virtual void DrawPolyBezier(global::System.Drawing.Point[] points)
        {
            var pointCount = points.Length;
            // One Bezier segment needs a start, two control points and an end, so fewer than four
            // points are rejected. Each further segment adds three points, so 4, 7 and 10 points
            // draw one, two and three curves, with the end of one segment serving as the start of
            // the next.
            if (pointCount < 4)
            {
                throw new global::System.ArgumentException("Required one more than three times number of points", "points");
            }

            var winPoints = new NativeMethods.POINT[pointCount];
            for (int i = 0; i < pointCount; i++)
            {
                winPoints[i] = new NativeMethods.POINT(points[i]);
            }

            // PolyBezier draws with the current pen and leaves the current position alone.
            if (!UnsafeNativeMethods.PolyBezier(Handle, winPoints, pointCount))
            {
                throw new SystemErrorException();
            }
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Method[@name="FillRectangle"][1]/*' />
        public void FillRectangle(global::System.Drawing.Color startColor, global::System.Drawing.Color endColor, global::System.Drawing.Rectangle rectangle, bool verticalDirection)
        {
            // Two vertices at opposite corners define the gradient; each 8-bit channel is shifted
            // into the high byte of the 16-bit TRIVERTEX intensity. Example: red 0xC0 becomes
            // 0xC000, and 0xFF becomes 0xFF00, whose bit pattern survives the short cast even
            // though the number is negative.
            var vertexs = new NativeMethods.TRIVERTEX[]
            {
                new NativeMethods.TRIVERTEX(rectangle.X,rectangle.Y, (short)(startColor.R<<8), (short)(startColor.G<<8), (short)(startColor.B<<8), (short)(startColor.A<<8)),
                new NativeMethods.TRIVERTEX(rectangle.Right,rectangle.Bottom, (short)(endColor.R<<8), (short)(endColor.G<<8), (short)(endColor.B<<8), (short)(endColor.A<<8)),
            };
            // The single GRADIENT_RECT pairs vertex 0 as the upper-left corner with vertex 1 as
            // the lower-right corner.
            var range = new NativeMethods.GRADIENT_RECT[] { new NativeMethods.GRADIENT_RECT(0, 1) };
            // The last argument picks the fill direction: 1 shades from top to bottom when
            // verticalDirection is true, and 0 shades from left to right otherwise.
            UnsafeNativeMethods.GradientFill(Handle, vertexs, 2, range, 1, verticalDirection ? 1 : 0);
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Method[@name="FillRectangle"][2]/*' />
        public void FillTriangle(global::System.Drawing.Color color1, global::System.Drawing.Color color2, global::System.Drawing.Color color3, global::System.Drawing.Point vertex1, global::System.Drawing.Point vertex2, global::System.Drawing.Point vertex3)
        {
            // Each vertex carries its own colour, converted to 16-bit intensities as in the
            // gradient rectangle, and GDI interpolates the colours across the triangle between
            // them.
            var vertexs = new NativeMethods.TRIVERTEX[]
            {
                new NativeMethods.TRIVERTEX(vertex1.X,vertex1.Y, (short)(color1.R<<8), (short)(color1.G<<8), (short)(color1.B<<8), (short)(color1.A<<8)),
                new NativeMethods.TRIVERTEX(vertex2.X,vertex2.Y, (short)(color2.R<<8), (short)(color2.G<<8), (short)(color2.B<<8), (short)(color2.A<<8)),
                new NativeMethods.TRIVERTEX(vertex3.X,vertex3.Y, (short)(color3.R<<8), (short)(color3.G<<8), (short)(color3.B<<8), (short)(color3.A<<8)),
            };
            var range = new NativeMethods.GRADIENT_TRIANGLE[] { new NativeMethods.GRADIENT_TRIANGLE(0, 1, 2) };
            // The triangle fill mode is passed here, and the one GRADIENT_TRIANGLE names vertices
            // 0, 1 and 2 as its corners.
            UnsafeNativeMethods.GradientFill(Handle, vertexs, 3, range, 1, 2);
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Method[@name="FillRectangle"][3]/*' />
        public virtual void FillRectangle(global::System.IntPtr brushHandle, global::System.Drawing.Rectangle rectangle)
        {
            // FillRect paints with the given brush instead of the selected one and leaves out the
            // right and bottom edges, so Rectangle(0,0,10,10) fills pixels 0 through 9 in each
            // direction.
            NativeMethods.RECT clippedRectangle = new NativeMethods.RECT(rectangle);
            // The RECT goes by reference because the native binding takes a pointer; FillRect
            // reports failure as zero.
            if (UnsafeNativeMethods.FillRect(Handle, ref clippedRectangle, brushHandle) == 0)
            {
                throw new SystemErrorException();
            }
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Method[@name="FillRectangle"][4]/*' />
        public virtual void FillRectangle(global::System.Drawing.Rectangle rectangle, RasterOperationCode rasterOperationCode)
        {
            // PatBlt paints with the brush currently selected into the context and combines it
            // with the destination through the raster operation; it takes width and height rather
            // than right and bottom.
            if (!UnsafeNativeMethods.PatBlt(Handle, rectangle.Left, rectangle.Top, rectangle.Width, rectangle.Height, (int)rasterOperationCode))
            {
                throw new SystemErrorException();
            }
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Method[@name="FillRegion"][1]/*' />
        public virtual void FillRegion(global::System.IntPtr brushHandle, global::System.IntPtr regionHandle)
        {
            // FillRgn paints the region's interior with the given brush; the region is in logical
            // coordinates and both handles stay with the caller.
            if (!UnsafeNativeMethods.FillRgn(Handle, regionHandle, brushHandle))
            {
                throw new SystemErrorException();
            }
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Method[@name="FillRegionFrame"][1]/*' />
        public virtual void FillRegionFrame(global::System.IntPtr brushHandle, global::System.IntPtr regionHandle, global::System.Drawing.Size strokeSize)
        {
            // FrameRgn draws the region's border with the brush, strokeSize.Width wide on vertical
            // strokes and strokeSize.Height tall on horizontal strokes; zero signals failure.
            if (UnsafeNativeMethods.FrameRgn(Handle, regionHandle, brushHandle, strokeSize.Width, strokeSize.Height) == 0)
            {
                throw new SystemErrorException();
            }
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Method[@name="PaintChord"]/*' />
        public virtual void PaintChord(global::System.Drawing.Rectangle rectangle, global::System.Drawing.Point firstRadial, global::System.Drawing.Point secondRadial)
        {
            // Chord closes the arc with a straight line between its two ends, outlining with the
            // current pen and filling with the current brush; the radials work as in DrawArc.
            if (!UnsafeNativeMethods.Chord(Handle, rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Bottom, firstRadial.X, firstRadial.Y, secondRadial.X, secondRadial.Y))
            {
                throw new SystemErrorException();
            }
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Method[@name="PaintEllipse"]/*' />
        public virtual void PaintEllipse(global::System.Drawing.Rectangle rectangle)
        {
            // The ellipse fits the rectangle given by Left, Top, Right and Bottom, outlined with
            // the current pen and filled with the current brush.
            if (!UnsafeNativeMethods.Ellipse(Handle, rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Bottom))
            {
                throw new SystemErrorException();
            }
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Method[@name="PaintPie"]/*' />
        public virtual void PaintPie(global::System.Drawing.Rectangle rectangle, global::System.Drawing.Point firstRadial, global::System.Drawing.Point secondRadial)
        {
            // Pie joins both arc ends to the centre and fills the wedge with the current brush;
            // the radials are read as in DrawArc.
            if (!UnsafeNativeMethods.Pie(Handle, rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Bottom, firstRadial.X, firstRadial.Y, secondRadial.X, secondRadial.Y))
            {
                throw new SystemErrorException();
            }
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Method[@name="PaintPolygon"]/*' />
        public virtual void PaintPolygon(global::System.Drawing.Point[] vertices)
        {
            var pointCount = vertices.Length;
            // At least two vertices are needed here; GDI closes the shape from the last vertex
            // back to the first and fills it according to the context's polygon fill mode.
            if (pointCount < 2)
            {
                throw new global::System.ArgumentException("vertices point count number must be greater than or equal to 2", "vertices");
            }

            var winPoints = new NativeMethods.POINT[pointCount];
            for (int i = 0; i < pointCount; i++)
            {
                winPoints[i] = new NativeMethods.POINT(vertices[i]);
            }

            if (!UnsafeNativeMethods.Polygon(Handle, winPoints, pointCount))
            {
                throw new SystemErrorException();
            }
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Method[@name="PaintRectangle"]/*' />
        public virtual void PaintRectangle(global::System.Drawing.Rectangle rectangle)
        {
            // Rectangle takes X and Y with Right and Bottom; this binding returns an integer, so
            // failure is tested as zero.
            if (UnsafeNativeMethods.Rectangle(Handle, rectangle.X, rectangle.Y, rectangle.Right, rectangle.Bottom) == 0)
            {
                throw new SystemErrorException();
            }
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Method[@name="PaintRoundRectangle"]/*' />
        public virtual void PaintRoundRectangle(global::System.Drawing.Rectangle rectangle, int width, int height)
        {
            // width and height size the ellipse that rounds each corner; for example, 10 and 10
            // give corners with a radius of about 5.
            if (!UnsafeNativeMethods.RoundRect(Handle, rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Bottom, width, height))
            {
                throw new SystemErrorException();
            }
        }

        #endregion Drawing shape

        #region Mapping image
        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Method[@name="Copy"][1]/*' />
        public virtual void Copy(DeviceContext deviceContext, global::System.Drawing.Rectangle destRectangle, global::System.Drawing.Point srcPoint, RasterOperationCode rop)
        {
            // deviceContext is the source of the copy, and a null source is rejected before any
            // native work.
            if (deviceContext == null)
            {
                throw new global::System.ArgumentNullException("deviceContext");
            }

            // BitBlt copies a block the size of destRectangle, starting at srcPoint in the source,
            // and mixes it with the destination through rop; no scaling takes place.
            if (!UnsafeNativeMethods.BitBlt(Handle, destRectangle.Left, destRectangle.Top, destRectangle.Width, destRectangle.Height, deviceContext.Handle, srcPoint.X, srcPoint.Y, (uint)rop))
            {
                throw new SystemErrorException();
            }
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Method[@name="Copy"][2]/*' />
        public virtual void Copy(DeviceContext deviceContext, global::System.Drawing.Rectangle destRectangle, global::System.Drawing.Rectangle srcRectangle, RasterOperationCode rop)
        {
            if (deviceContext == null)
            {
                throw new global::System.ArgumentNullException("deviceContext");
            }

            // StretchBlt scales the source rectangle onto the destination; a 50 by 50 source drawn
            // into 100 by 100, for example, doubles each pixel, and the context's stretch mode
            // decides how pixels combine when shrinking.
            if (!UnsafeNativeMethods.StretchBlt(Handle, destRectangle.Left, destRectangle.Top, destRectangle.Width, destRectangle.Height, deviceContext.Handle, srcRectangle.X, srcRectangle.Y, srcRectangle.Width, srcRectangle.Height, (uint)rop))
            {
                throw new SystemErrorException();
            }
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Method[@name="AlphaBlend"][1]/*' />
        public virtual void AlphaBlend(DeviceContext deviceContext, global::System.Drawing.Rectangle destRectangle, global::System.Drawing.Rectangle srcRectangle)
        {
            // Both AlphaBlend overloads use source-over blending, which places the source on top
            // of what this context already shows; BlendFlags has to be zero.
            NativeMethods.BLENDFUNCTION blendFunction = new NativeMethods.BLENDFUNCTION();
            blendFunction.BlendOp = NativeMethods.AC_SRC_OVER;
            blendFunction.BlendFlags = 0;
            // With per-pixel alpha the source bitmap is expected to hold premultiplied colours.
            // SourceConstantAlpha is set to opaque so only the per-pixel alpha applies.
            blendFunction.SourceConstantAlpha = 255;
            blendFunction.AlphaFormat = NativeMethods.AC_SRC_ALPHA;

            // Source and destination rectangles may differ in size, in which case the source is
            // stretched to fit.
            if (!UnsafeNativeMethods.AlphaBlend(Handle, destRectangle.X, destRectangle.Y, destRectangle.Width, destRectangle.Height, deviceContext.Handle, srcRectangle.X, srcRectangle.Y, srcRectangle.Width, srcRectangle.Height, blendFunction))
            {
                throw new SystemErrorException();
            }
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Method[@name="AlphaBlend"][2]/*' />
        public virtual void AlphaBlend(DeviceContext deviceContext, global::System.Drawing.Rectangle destRectangle, global::System.Drawing.Rectangle srcRectangle, byte srcConstantAlpha)
        {
            NativeMethods.BLENDFUNCTION blendFunction = new NativeMethods.BLENDFUNCTION();
            blendFunction.BlendOp = NativeMethods.AC_SRC_OVER;
            blendFunction.BlendFlags = 0;
            // AlphaFormat stays at zero, so this constant alpha alone applies to every pixel: 255
            // copies the source, 0 leaves the destination unchanged, and 128 mixes the two about
            // half and half.
            blendFunction.SourceConstantAlpha = srcConstantAlpha;

            if (!UnsafeNativeMethods.AlphaBlend(Handle, destRectangle.X, destRectangle.Y, destRectangle.Width, destRectangle.Height, deviceContext.Handle, srcRectangle.X, srcRectangle.Y, srcRectangle.Width, srcRectangle.Height, blendFunction))
            {
                throw new SystemErrorException();
            }
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Method[@name="InvertRectangle"]/*' />
        public virtual void InvertRectangle(global::System.Drawing.Rectangle rectangle)
        {
            var tempRectangle = new NativeMethods.RECT(rectangle);
            // InvertRect flips every bit of each pixel in the rectangle, so calling it twice
            // restores the original.
            if (!UnsafeNativeMethods.InvertRect(Handle, ref tempRectangle))
            {
                throw new SystemErrorException();
            }
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Method[@name="InvertRegion"]/*' />
        public virtual void InvertRegion(global::System.IntPtr regionHandle)
        {
            // InvertRgn inverts the region's pixels in the same way, and the region handle stays
            // with the caller.
            if (!UnsafeNativeMethods.InvertRgn(Handle, regionHandle))
            {
                throw new SystemErrorException();
            }
        }

        #endregion Mapping image

        #region Boxing

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Method[@name="GetPixel"]/*' />
        public virtual global::System.Drawing.Color GetPixel(global::System.Drawing.Point point)
        {
            // GetPixel returns CLR_INVALID, which reads as -1 here, when the point lies outside
            // the clipping region or the device cannot report pixels; that case maps to
            // Color.Empty rather than an exception.
            int value = UnsafeNativeMethods.GetPixel(Handle, point.X, point.Y);
            if (value == -1)
            {
                return global::System.Drawing.Color.Empty;
            }

            return global::System.Drawing.ColorTranslator.FromWin32(value);
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Method[@name="SetPixel"]/*' />
        public void SetPixel(global::System.Drawing.Color color, global::System.Drawing.Point point)
        {
            // SetPixelV sets the closest colour the device supports and does not return the colour
            // actually used.
            UnsafeNativeMethods.SetPixelV(Handle, point.X, point.Y, global::System.Drawing.ColorTranslator.ToWin32(color));
        }

        #endregion Boxing

        #region Clip

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Property[@name="ClippingBox"]/*' />
        public global::System.IntPtr ClippingRegion
        {
            get
            {
                // An empty placeholder region is created for GetClipRgn to overwrite with a copy
                // of the current clip region; the caller owns the returned handle and frees it
                // with DeleteObject, as the Complement case of SetClippingRegion does.
                var handle = UnsafeNativeMethods.CreateRectRgn(0, 0, 0, 0);
                int result = UnsafeNativeMethods.GetClipRgn(Handle, handle);
                // GetClipRgn returns 1 when it copied a clip region, 0 when the context has none,
                // in which case the empty placeholder comes back, and -1 on error.
                if (result == -1)
                {
                    throw new SystemErrorException();
                }

                return handle;
            }
            set
            {
                // SelectClipRgn keeps its own copy of the region, so the caller still owns value;
                // passing IntPtr.Zero removes clipping, and a zero result marks failure.
                if (UnsafeNativeMethods.SelectClipRgn(Handle, value) == 0)
                {
                    throw new SystemErrorException();
                }
            }
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Method[@name="SetClippingRegion"]/*' />
        public void SetClippingRegion(global::System.IntPtr regionHandle, global::System.Drawing.Drawing2D.CombineMode combineMode)
        {
            // result stays 0 for a CombineMode outside the six named members, so such a value ends
            // in SystemErrorException below.
            int result = 0;
            switch (combineMode)
            {
                // Remove the given region from the current clip region.
                case global::System.Drawing.Drawing2D.CombineMode.Exclude:
                    result = UnsafeNativeMethods.ExtSelectClipRgn(Handle, regionHandle, (int)NativeMethods.RGN_DIFF);
                    break;

                // Make the new clip region the intersection of the current clip region and the current path.
                case global::System.Drawing.Drawing2D.CombineMode.Intersect:
                    result = UnsafeNativeMethods.ExtSelectClipRgn(Handle, regionHandle, (int)NativeMethods.RGN_AND);
                    break;

                // Create a new clip region by forming the union of the simple areas in the existing clip path and the current path.
                case global::System.Drawing.Drawing2D.CombineMode.Union:
                    result = UnsafeNativeMethods.ExtSelectClipRgn(Handle, regionHandle, (int)NativeMethods.RGN_OR);
                    break;

                // Keeps the areas covered by exactly one of the current clip region and the given
                // region.
                case global::System.Drawing.Drawing2D.CombineMode.Xor:
                    result = UnsafeNativeMethods.ExtSelectClipRgn(Handle, regionHandle, (int)NativeMethods.RGN_XOR);
                    break;

                // Replaces the clip region with a copy of the given region, as the ClippingRegion
                // setter does.
                case global::System.Drawing.Drawing2D.CombineMode.Replace:
                    result = UnsafeNativeMethods.ExtSelectClipRgn(Handle, regionHandle, (int)NativeMethods.RGN_COPY);
                    break;

                // Keep the part of the given region that lies outside the current clip region.
                case global::System.Drawing.Drawing2D.CombineMode.Complement:
                    // Gets a fresh copy of the current clip region, which this case owns and must
                    // delete.
                    var oldRegionHandle = ClippingRegion;
                    // CombineRgn writes regionHandle minus the current clip into that copy. For
                    // example, if the clip covers x 0 to 50 and the given region covers x 0 to
                    // 100, the copy becomes x 50 to 100. Any region type from 1 to 3 counts as
                    // success, including an empty result.
                    result = UnsafeNativeMethods.CombineRgn(oldRegionHandle, regionHandle, oldRegionHandle, (int)NativeMethods.RGN_DIFF);
                    // Selecting the copy makes the context store its own duplicate, which is why
                    // the copy can be deleted on the next line.
                    ClippingRegion = oldRegionHandle;
                    DeleteObject(oldRegionHandle);
                    break;
            }

            // For the ExtSelectClipRgn and CombineRgn branches, zero means ERROR; any region type
            // above zero passes.
            if (result == 0)
            {
                throw new SystemErrorException();
            }
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Method[@name="TranslateClippingRegion"]/*' />
        public void TranslateClippingRegion(int dx, int dy)
        {
            // Shifts the clip region by dx and dy logical units; zero means failure.
            if (UnsafeNativeMethods.OffsetClipRgn(Handle, dx, dy) == 0)
            {
                throw new SystemErrorException();
            }
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Method[@name="Clip"]/*' />
        public void Clip(global::System.Drawing.Rectangle rectangle, global::System.Drawing.Drawing2D.CombineMode clippingMode)
        {
            int result = 0;
            // Exclude and Intersect have direct rectangle functions that take logical coordinates,
            // while the other four modes build a polygon region through InnerSetClip.
            switch (clippingMode)
            {
                // Hint. When we call ExcludeClipRect the clipping region of its context will be changed.
                case global::System.Drawing.Drawing2D.CombineMode.Exclude:
                    result = UnsafeNativeMethods.ExcludeClipRect(Handle, rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Bottom);
                    break;

                case global::System.Drawing.Drawing2D.CombineMode.Intersect:
                    result = UnsafeNativeMethods.IntersectClipRect(Handle, rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Bottom);
                    break;

                case global::System.Drawing.Drawing2D.CombineMode.Replace:
                case global::System.Drawing.Drawing2D.CombineMode.Union:
                case global::System.Drawing.Drawing2D.CombineMode.Xor:
                case global::System.Drawing.Drawing2D.CombineMode.Complement:
                    InnerSetClip(rectangle, clippingMode);
                    // InnerSetClip raises its own exception on failure through SetClippingRegion,
                    // so reaching this line means success, and result is forced to 1.
                    result = 1;
                    break;
            }

            // Also fires for a CombineMode value outside the listed cases.
            if (result == 0)
            {
                throw new SystemErrorException();
            }
        }

        /// <summary>
        /// Turns the rectangle into a device-coordinate region, because ExtSelectClipRgn and
        /// CombineRgn work in device units while the rectangle arrives in logical units.
        /// </summary>
        void InnerSetClip(global::System.Drawing.Rectangle rectangle, global::System.Drawing.Drawing2D.CombineMode clippingMode)
        {
            var point1 = new global::System.Drawing.Point(rectangle.Left, rectangle.Bottom);
            var point2 = new global::System.Drawing.Point(rectangle.Right, rectangle.Bottom);
            var point3 = new global::System.Drawing.Point(rectangle.Right, rectangle.Top);
            // The corners run Location, bottom-left, bottom-right, top-right. Example:
            // Rectangle(10, 20, 30, 40) gives (10,20), (10,60), (40,60) and (40,20).
            var points = new global::System.Drawing.Point[] { rectangle.Location, point1, point2, point3 };
            // PointLogicalToDevice converts the array in place and returns the same array; under
            // the default mapping with zero origins, the points come back unchanged.
            points = PointLogicalToDevice(points);

            // The region object lives only for the selection; disposing it right away is possible
            // because clip selection keeps its own copy.
            using (var region = Region.CreatePolygonRegion(points))
            {
                SetClippingRegion(region.Handle, clippingMode);
            }
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Method[@name="GetClippingBox"]/*' />
        public global::System.Drawing.Rectangle GetClippingBox()
        {
            var tempRectangle = new NativeMethods.RECT();
            // GetClipBox returns the tightest rectangle around the area that can be drawn, in
            // logical coordinates, even when no explicit clip region is set.
            int result = UnsafeNativeMethods.GetClipBox(Handle, ref tempRectangle);
            // NULLREGION means nothing can be drawn, which is reported as Rectangle.Empty.
            if (result == NativeMethods.NULLREGION)
            {
                return global::System.Drawing.Rectangle.Empty;
            }

            // FromLTRB turns the right and bottom edges back into width and height.
            return global::System.Drawing.Rectangle.FromLTRB(tempRectangle.Left, tempRectangle.Top, tempRectangle.Right, tempRectangle.Bottom);
        }

        #endregion Clip

        #region Coordinator system

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Property[@name="GraphicsMode"]/*' />
        public GraphicsMode GraphicsMode
        {
            get
            {
                // GraphicsMode has to be the advanced mode before WorldTransform can be set; the
                // native integer is cast to the enum.
                return (GraphicsMode)UnsafeNativeMethods.GetGraphicsMode(Handle);
            }
            set
            {
                UnsafeNativeMethods.SetGraphicsMode(Handle, (int)value);
            }
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Property[@name="WorldTransform"]/*' />
        public float[] WorldTransform
        {
            get
            {
                // The identity matrix is only a starting value that GetWorldTransform overwrites.
                var tempMatrix = new NativeMethods.XFORM(1.0f, 0, 0, 1.0f, 0, 0);
                if (!UnsafeNativeMethods.GetWorldTransform(Handle, ref tempMatrix))
                {
                    throw new global::System.SystemException("DeviceContext does not supports the world transform. Please set the GraphicsMode property to Advance and try again.");
                }

                // The six floats come back in the order m11, m12, m21, m22, dx, dy; a point maps
                // to (x*m11 + y*m21 + dx, x*m12 + y*m22 + dy).
                return new float[] { tempMatrix.m11, tempMatrix.m12, tempMatrix.m21, tempMatrix.m22, tempMatrix.dx, tempMatrix.dy };
            }
            set
            {
                // Exactly six values in the getter's order are needed; for example, { 2, 0, 0, 2,
                // 10, 5 } doubles both axes and then shifts by (10, 5), so (1, 1) lands on (12,
                // 7).
                if (value == null || value.Length != 6)
                {
                    throw new global::System.ArgumentException();
                }

                var tempMatrix = new NativeMethods.XFORM(value[0], value[1], value[2], value[3], value[4], value[5]);
                // SetWorldTransform fails while the context is in the compatible graphics mode,
                // which is what the message points to.
                if (!UnsafeNativeMethods.SetWorldTransform(Handle, ref tempMatrix))
                {
                    throw new global::System.SystemException("DeviceContext does not supports the world transform. Please set the GraphicsMode property to Advance and try again.");
                }
            }
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Property[@name="WindowExtent"]/*' />
        public global::System.Drawing.Size WindowExtent
        {
            get
            {
                NativeMethods.SIZE temp;
                // The window extent pairs with ViewportExtent to scale logical units to device
                // units, and GDI uses both extents only in the isotropic and anisotropic mapping
                // modes.
                if (!UnsafeNativeMethods.GetWindowExtEx(Handle, out temp))
                {
                    throw new SystemErrorException();
                }

                return new global::System.Drawing.Size(temp.cx, temp.cy);
            }
            set
            {
                NativeMethods.SIZE oldSize;
                // The previous extent is received from GDI but not returned.
                if (!UnsafeNativeMethods.SetWindowExtEx(Handle, value.Width, value.Height, out oldSize))
                {
                    throw new SystemErrorException();
                }
            }
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Property[@name="WindowOrigin"]/*' />
        public global::System.Drawing.Point WindowOrigin
        {
            get
            {
                var tempPoint = new NativeMethods.POINT();
                // The window origin is the logical point that maps onto the viewport origin.
                if (!UnsafeNativeMethods.GetWindowOrgEx(Handle, ref tempPoint))
                {
                    throw new SystemErrorException();
                }

                return new global::System.Drawing.Point(tempPoint.X, tempPoint.Y);
            }
            set
            {
                // IntPtr.Zero tells GDI not to report the previous origin.
                if (!UnsafeNativeMethods.SetWindowOrgEx(Handle, value.X, value.Y, global::System.IntPtr.Zero))
                {
                    throw new SystemErrorException();
                }
            }
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Method[@name="TranslateWindow"]/*' />
        public void TranslateWindow(int dx, int dy)
        {
            // Adds dx and dy to the window origin; for example, an origin of (10, 10) moved by (5,
            // -3) becomes (15, 7).
            if (!UnsafeNativeMethods.OffsetWindowOrgEx(Handle, dx, dy, global::System.IntPtr.Zero))
            {
                throw new SystemErrorException();
            }
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Method[@name="ScaleWindow"]/*' />
        public void ScaleWindow(int numX, int denomX, int numY, int denomY)
        {
            // Each window extent becomes old * num / denom; for example, an x extent of 100 with
            // numX 3 and denomX 2 becomes 150. Like the extents themselves, this matters only in
            // the isotropic and anisotropic modes.
            if (!UnsafeNativeMethods.ScaleWindowExtEx(Handle, numX, denomX, numY, denomY, global::System.IntPtr.Zero))
            {
                throw new SystemErrorException();
            }
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Property[@name="MappingMode"]/*' />
        public MappingMode MappingMode
        {
            get
            {
                // The mapping mode fixes how logical units relate to device pixels; the native
                // integer is cast to MappingMode.
                return (MappingMode)UnsafeNativeMethods.GetMapMode(Handle);
            }
            set
            {
                // SetMapMode returns the previous mode, and zero means failure.
                if (UnsafeNativeMethods.SetMapMode(Handle, (int)value) == 0)
                {
                    throw new SystemErrorException();
                }
            }
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Property[@name="ViewportExtent"]/*' />
        public global::System.Drawing.Size ViewportExtent
        {
            get
            {
                NativeMethods.SIZE oldSize;
                // The viewport extent is in device units; with window extent (100, 100), viewport
                // extent (200, 200) and both origins at zero, logical (5, 5) maps to device (10,
                // 10).
                if (!UnsafeNativeMethods.GetViewportExtEx(Handle, out oldSize))
                {
                    throw new SystemErrorException();
                }

                return new global::System.Drawing.Size(oldSize.cx, oldSize.cy);
            }
            set
            {
                NativeMethods.SIZE oldSize;
                if (!UnsafeNativeMethods.SetViewportExtEx(Handle, value.Width, value.Height, out oldSize))
                {
                    throw new SystemErrorException();
                }
            }
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Property[@name="ViewportOrigin"]/*' />
        public global::System.Drawing.Point ViewportOrigin
        {
            get
            {
                var tempPoint = new NativeMethods.POINT();
                // The viewport origin is the device point that the window origin maps to.
                if (!UnsafeNativeMethods.GetViewportOrgEx(Handle, ref tempPoint))
                {
                    throw new SystemErrorException();
                }

                return new global::System.Drawing.Point(tempPoint.X, tempPoint.Y);
            }
            set
            {
                if (!UnsafeNativeMethods.SetViewportOrgEx(Handle, value.X, value.Y, global::System.IntPtr.Zero))
                {
                    throw new SystemErrorException();
                }
            }
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Method[@name="TranslateViewport"]/*' />
        public void TranslateViewport(int dx, int dy)
        {
            // Shifts the viewport origin by dx and dy device units.
            if (!UnsafeNativeMethods.OffsetViewportOrgEx(Handle, dx, dy, global::System.IntPtr.Zero))
            {
                throw new SystemErrorException();
            }
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Method[@name="ScaleViewport"]/*' />
        public void ScaleViewport(int numX, int denomX, int numY, int denomY)
        {
            // Scales the viewport extents the same way ScaleWindow scales the window extents.
            if (!UnsafeNativeMethods.ScaleViewportExtEx(Handle, numX, denomX, numY, denomY, global::System.IntPtr.Zero))
            {
                throw new SystemErrorException();
            }
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Property[@name="PixelsPerInchX"]/*' />
        public int PixelsPerInchX
        {
            get
            {
                // LOGPIXELSX is the logical horizontal resolution in pixels per inch, for example
                // 96 at default display scaling.
                return UnsafeNativeMethods.GetDeviceCaps(Handle, (int)NativeMethods.DeviceProperty.LOGPIXELSX);
            }
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Property[@name="PixelsPerInchY"]/*' />
        public int PixelsPerInchY
        {
            get
            {
                // LOGPIXELSY is the matching vertical resolution in pixels per inch.
                return UnsafeNativeMethods.GetDeviceCaps(Handle, (int)NativeMethods.DeviceProperty.LOGPIXELSY);
            }
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Method[@name="PointLogicalToDevice"]/*' />
        public global::System.Drawing.Point[] PointLogicalToDevice(global::System.Drawing.Point[] logicalPoints)
        {
            // Null or empty arrays are rejected because there is nothing to convert.
            if (logicalPoints == null || logicalPoints.Length == 0)
            {
                throw new global::System.ArgumentException();
            }

            var winPoints = new NativeMethods.POINT[logicalPoints.Length];
            for (int i = 0; i < logicalPoints.Length; i++)
            {
                // Copies each point into the native layout that LPtoDP reads and rewrites.
                winPoints[i] = new NativeMethods.POINT(logicalPoints[i]);
            }

            // LPtoDP applies the mapping mode, window, viewport and world transform, and rounds
            // the results to whole device units.
            if (!UnsafeNativeMethods.LPtoDP(Handle, winPoints, winPoints.Length))
            {
                throw new SystemErrorException();
            }

            for (int i = 0; i < winPoints.Length; i++)
            {
                // The converted values are written back into logicalPoints, so the caller's own
                // array is changed and returned rather than a new one.
                logicalPoints[i] = new global::System.Drawing.Point(winPoints[i].X, winPoints[i].Y);
            }

            return logicalPoints;
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/MethodDescriptions/Method[@name="PointDeviceToLogical"]/Description/*' />
        public global::System.Drawing.Point[] PointDeviceToLogical(global::System.Drawing.Point[] devicePoints)
        {
            if (devicePoints == null || devicePoints.Length == 0)
            {
                throw new global::System.ArgumentException();
            }

            var winPoints = new NativeMethods.POINT[devicePoints.Length];
            for (int i = 0; i < devicePoints.Length; i++)
            {
                winPoints[i] = new NativeMethods.POINT(devicePoints[i]);
            }

            // DPtoLP runs the mapping in reverse; for example, with viewport origin (10, 10) and
            // an otherwise default mapping, device (15, 15) becomes logical (5, 5).
            if (!UnsafeNativeMethods.DPtoLP(Handle, winPoints, winPoints.Length))
            {
                throw new SystemErrorException();
            }

            for (int i = 0; i < winPoints.Length; i++)
            {
                // As in PointLogicalToDevice, the caller's array is overwritten and returned.
                devicePoints[i] = new global::System.Drawing.Point(winPoints[i].X, winPoints[i].Y);
            }

            return devicePoints;
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/PropertyDescriptions/Property[@name="HorizontalSize"]/Description/*' />
        internal int HorizontalSize
        {
            get
            {
                // HORZSIZE gives the physical width of the screen or page in millimetres.
                return UnsafeNativeMethods.GetDeviceCaps(Handle, (int)NativeMethods.DeviceProperty.HORZSIZE);
            }
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/PropertyDescriptions/Property[@name="HorizontalResters"]/Description/*' />
        internal int HorizontalResters
        {
            get
            {
                // HORZRES gives the width in pixels; dividing it by HorizontalSize gives pixels
                // per millimetre, for example 1920 / 508, about 3.78.
                return UnsafeNativeMethods.GetDeviceCaps(Handle, (int)NativeMethods.DeviceProperty.HORZRES);
            }
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/PropertyDescriptions/Property[@name="VerticalSize"]/Description/*' />
        internal int VerticalSize
        {
            get
            {
                // VERTSIZE gives the physical height in millimetres.
                return UnsafeNativeMethods.GetDeviceCaps(Handle, (int)NativeMethods.DeviceProperty.VERTSIZE);
            }
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/PropertyDescriptions/Property[@name="VerticalResters"]/Description/*' />
        internal int VerticalResters
        {
            get
            {
                // VERTRES gives the height in pixels.
                return UnsafeNativeMethods.GetDeviceCaps(Handle, (int)NativeMethods.DeviceProperty.VERTRES);
            }
        }

        #endregion Coordinator system

        #region Text

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Property[@name="TextAlign"]/*' />
        public TextAlignment TextAlign
        {
            get
            {
                // The alignment flags decide how the point passed to TextOut and TabbedTextOut
                // relates to the text, and whether those calls move the current position.
                return (TextAlignment)UnsafeNativeMethods.GetTextAlign(Handle);
            }
            set
            {
                UnsafeNativeMethods.SetTextAlign(Handle, (int)value);
            }
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Method[@name="SetTextAlign"]/*' />
        public TextAlignment SetTextAlign(TextAlignment textAlignment)
        {
            // Returns the previous alignment flags.
            return (TextAlignment)UnsafeNativeMethods.SetTextAlign(Handle, (int)textAlignment);
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Method[@name="TextOut"]/*' />
        public void TextOut(string text, global::System.Drawing.Point position)
        {
            // Null or empty text draws nothing and is not treated as an error.
            if (text == null || text.Length == 0)
            {
                return;
            }

            // TextOut draws with the selected font, the text colour and the background mode at
            // position, read through the current alignment.
            if (!UnsafeNativeMethods.TextOut(Handle, position.X, position.Y, text, text.Length))
            {
                throw new SystemErrorException();
            }
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Method[@name="TextExtent"]/*' />
        public global::System.Drawing.Size TextExtent(string text)
        {
            // Null or empty text measures as Size.Empty without touching the context.
            if (text == null || text.Length == 0)
            {
                return global::System.Drawing.Size.Empty;
            }

            NativeMethods.SIZE textExtent = new NativeMethods.SIZE();
            // The extent is in logical units for the selected font, and clipping does not affect
            // it.
            bool result = UnsafeNativeMethods.GetTextExtentPoint32(Handle, text, text.Length, ref textExtent);
            if (!result)
            {
                throw new SystemErrorException();
            }

            return new global::System.Drawing.Size(textExtent.cx, textExtent.cy);
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Method[@name="TextExtentEx"]/*' />
        public global::System.Drawing.Size TextExtentEx(string text, int maxExtent, out int fitCharNumber, int[] fitExtents)
        {
            // fitCharNumber has to be assigned before the early return, so it starts at zero and
            // the native call overwrites it.
            fitCharNumber = 0;

            if (text == null || text.Length == 0)
            {
                return global::System.Drawing.Size.Empty;
            }

            var textExtent = new NativeMethods.SIZE();
            // GetTextExtentExPoint stores in fitCharNumber how many characters fit within
            // maxExtent; fitExtents may be null, and otherwise needs at least text.Length entries
            // to receive the running width after each character, for example 7, 14 and 21 for
            // three characters 7 units wide.
            var result = UnsafeNativeMethods.GetTextExtentExPoint(Handle, text, text.Length, maxExtent, ref fitCharNumber, fitExtents, ref textExtent);

            if (!result)
            {
                throw new SystemErrorException();
            }

            return new global::System.Drawing.Size(textExtent.cx, textExtent.cy);
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Method[@name="TabbedTextOut"]/*' />
        public global::System.Drawing.Size TabbedTextOut(string text, global::System.Drawing.Point position, int[] tabStopPositions, int tabOrigin)
        {
            // Null or empty text returns Size.Empty without drawing.
            if (text == null || text.Length == 0)
            {
                return global::System.Drawing.Size.Empty;
            }

            // A null tabStopPositions sends zero stops, which makes GDI place tabs every eight
            // average character widths; tabOrigin is the x coordinate from which the stops are
            // counted.
            int result = UnsafeNativeMethods.TabbedTextOut(Handle, position.X, position.Y, text, text.Length, (tabStopPositions == null ? 0 : tabStopPositions.Length), tabStopPositions, tabOrigin);
            if (result == 0)
            {
                throw new SystemErrorException();
            }

            // The native result packs the width in its low word and the height in its high word;
            // for example, 0x00100050 becomes width 80 and height 16.
            return new global::System.Drawing.Size((int)NumberTranslator.LowWord(result), (int)NumberTranslator.HighWord(result));
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Method[@name="TabbedTextExtent"][1]/*' />
        public bool TabbedTextExtent(string text, int[] tabStopPositions, out global::System.Drawing.Size size)
        {
            // Unlike the text members that throw, this overload reports failure through its return
            // value and sets size to Size.Empty; empty text counts as success.
            if (text == null || text.Length == 0)
            {
                size = global::System.Drawing.Size.Empty;
                return true;
            }

            // Tab stops are handled as in TabbedTextOut, but nothing is drawn.
            var result = UnsafeNativeMethods.GetTabbedTextExtent(Handle, text, text.Length, (tabStopPositions == null ? 0 : tabStopPositions.Length), tabStopPositions);
            if (result == 0)
            {
                size = global::System.Drawing.Size.Empty;
                return false;
            }

            size = new global::System.Drawing.Size((int)NumberTranslator.LowWord(result), (int)NumberTranslator.HighWord(result));
            return true;
        }

        /// <summary>
        /// Private variant that returns the size directly and throws SystemErrorException where the
        /// public overload returns false.
        /// </summary>
        global::System.Drawing.Size TabbedTextExtent(string text, int[] tabStopPositions)
        {
            if (text == null || text.Length == 0)
            {
                return global::System.Drawing.Size.Empty;
            }

            int result = UnsafeNativeMethods.GetTabbedTextExtent(Handle, text, text.Length, (tabStopPositions == null ? 0 : tabStopPositions.Length), tabStopPositions);
            if (result == 0)
            {
                throw new SystemErrorException();
            }

            return new global::System.Drawing.Size((int)NumberTranslator.LowWord(result), (int)NumberTranslator.HighWord(result));
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Method[@name="SetTextJustification"]/*' />
        public void SetTextJustification(int breakExtra, int breakCount)
        {
            // breakExtra extra logical units are spread over breakCount break characters in the
            // text output that follows.
            if (!UnsafeNativeMethods.SetTextJustification(Handle, breakExtra, breakCount))
            {
                throw new SystemErrorException();
            }
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Property[@name="TextCharacterExtra"]/*' />
        public int TextCharacterExtra
        {
            get
            {
                // Extra spacing added between characters, in logical units.
                var result = UnsafeNativeMethods.GetTextCharacterExtra(Handle);
                return result;
            }
            set
            {
                // Routes through SetTextCharacterExtra so the setter shares its failure check; the
                // previous spacing it returns is dropped.
                SetTextCharacterExtra(value);
            }
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Method[@name="SetTextCharacterExtra"]/*' />
        public int SetTextCharacterExtra(int charExtra)
        {
            // Returns the previous spacing; GDI signals failure with 0x80000000, which reads as
            // int.MinValue in a signed int.
            int result = UnsafeNativeMethods.SetTextCharacterExtra(Handle, charExtra);
            if (result == int.MinValue)
            {
                throw new SystemErrorException();
            }
            return result;
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Method[@name="DrawText"]/*' />
        public void DrawText(string text, global::System.Drawing.Rectangle rectangle, TextFormat format)
        {
            // Null or empty text draws nothing.
            if (text == null || text.Length == 0)
            {
                return;
            }

            // The rectangle is copied into a native RECT, so anything DrawText writes back never
            // reaches the caller.
            var tempRectangle = new NativeMethods.RECT(rectangle);
            // DrawText returns the text height, or zero on failure; the format flags decide
            // wrapping, alignment and clipping within the rectangle.
            if (UnsafeNativeMethods.DrawText(Handle, text, text.Length, ref tempRectangle, (int)format) == 0)
            {
                throw new SystemErrorException();
            }
        }

        /// <include file='Resources/DrawingResources.xml' path='Resources/ClassDescriptions/Class[@name="DeviceContext"]/Method[@name="MeasureText"]/*' />
        public global::System.Drawing.Size MeasureText(string text, global::System.Drawing.Size proposedSize, TextFormat format)
        {
            if (text == null || text.Length == 0)
            {
                return global::System.Drawing.Size.Empty;
            }

            // The measuring rectangle starts at the origin with the proposed size, so its width
            // and height after the call form the result.
            var size = new NativeMethods.RECT(0, 0, proposedSize.Width, proposedSize.Height);
            // The bit 1024 is added to the caller's format for this call only, and the rectangle
            // that DrawText writes back is read as the measured bounds.
            if (UnsafeNativeMethods.DrawText(Handle, text, text.Length, ref size, (int)format | 1024) == 0)
            {
                throw new SystemErrorException();
            }

            return new global::System.Drawing.Size(size.Width, size.Height);
        }

        #endregion Text
    }
}
