/*
 * Wraps a native device-context handle and forwards drawing, color, mode, clipping,
 * coordinate-mapping and text requests to NativeMethods, passing Handle as the first argument. It
 * converts System.Drawing points, rectangles and colors to and from native structs and Win32 color
 * values. Apart from Handle, every property reads or writes through a native call, so no device
 * state is cached in managed code. Subclasses supply the handle through the protected setter and
 * override Dispose(bool). Most failed native calls surface as FontCreationException, argument
 * checks raise ArgumentException, and the world-transform property raises SystemException.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Dispose(bool) is empty here, so anything tied to Handle is left to subclasses; the class also
/// exposes the handle through IDeviceContext for code that expects that interface.
/// </summary>
abstract class DeviceContext : MarshalByRefObject, IDisposable, IDeviceContext
{
	private IntPtr handle = IntPtr.Zero;


	/// <summary>
	/// Virtual, and every method below reads Handle rather than the field, so an override that
	/// returns a handle from elsewhere redirects all of them.
	/// </summary>
	public virtual IntPtr Handle
	{
		get
		{
			return handle;
		}
		protected set
		{
			handle = value;
		}
	}


	/// <summary>
	/// Finalizer path: passes false, following the dispose pattern where an override must not touch
	/// other managed objects that may already be finalized.
	/// </summary>
	~DeviceContext()
	{
		Dispose(false);
	}


	/// <summary>
	/// Suppresses finalization before Dispose(true), so a disposed object is not disposed again by
	/// the finalizer; calling Dispose twice still runs Dispose(true) twice, so overrides must
	/// tolerate repeats.
	/// </summary>
	public void Dispose()
	{
		GC.SuppressFinalize(this);
		Dispose(true);
	}


	/// <summary>
	/// disposing is true when reached from Dispose() and false when reached from the finalizer.
	/// </summary>
	protected virtual void Dispose(bool disposing)
	{
	}


	#region IDeviceContext

	/// <summary>
	/// Returns Handle directly with no acquire step, which is why ReleaseHdc has nothing to undo.
	/// </summary>
	IntPtr IDeviceContext.GetHdc()
	{
		return Handle;
	}


	void IDeviceContext.ReleaseHdc()
	{
	}

	#endregion

	#region Objects

	/// <summary>
	/// Returns whatever o returns for this handle and object, without checking it.
	/// </summary>
	public IntPtr SelectObject(IntPtr gdiObject)
	{
		return NativeMethods.o(Handle, gdiObject);
	}


	/// <summary>
	/// Static because it needs no device context; a false result from b becomes
	/// FontCreationException. CombineClip uses it to free the region it read from ClipRegion.
	/// </summary>
	public static void DeleteObject(IntPtr gdiObject)
	{
		if (!NativeMethods.b(gdiObject))
		{
			throw new FontCreationException();
		}
	}


	/// <summary>
	/// Wraps the raw int from au in IndexHolder; SetCurrentObject hands its Value back to av, so
	/// the pair can save one value and restore it later.
	/// </summary>
	public IndexHolder GetCurrentObject()
	{
		return new IndexHolder(NativeMethods.au(Handle));
	}


	public void SetCurrentObject(IndexHolder index)
	{
		NativeMethods.av(Handle, index.Value);
	}

	#endregion

	#region Background Color

	/// <summary>
	/// Both directions go through ColorTranslator's Win32 form, which carries red, green and blue
	/// only, so alpha is not kept: setting Color.FromArgb(128, 255, 0, 0) and reading it back gives
	/// opaque red. The setter drops the value that SetBackgroundColor returns.
	/// </summary>
	public Color BackgroundColor
	{
		get
		{
			return ColorTranslator.FromWin32(NativeMethods.dq(Handle));
		}
		set
		{
			NativeMethods.r(Handle, ColorTranslator.ToWin32(value));
		}
	}


	/// <summary>
	/// Same call as the property setter, but r's return value is converted to a Color for the
	/// caller.
	/// </summary>
	public Color SetBackgroundColor(Color color)
	{
		return ColorTranslator.FromWin32(NativeMethods.r(Handle, ColorTranslator.ToWin32(color)));
	}

	#endregion

	#region Text Color

	/// <summary>
	/// Same Win32 conversion as BackgroundColor, so alpha is lost on this round trip too.
	/// </summary>
	public Color TextColor
	{
		get
		{
			return
			  ColorTranslator.FromWin32(NativeMethods.ca(Handle));
		}
		set
		{
			NativeMethods.bz(Handle, ColorTranslator.ToWin32(value));
		}
	}


	public Color SetTextColor(Color color)
	{
		return ColorTranslator.FromWin32(NativeMethods.bz(Handle, ColorTranslator.ToWin32(color)));
	}

	#endregion

	#region Raster Operation

	/// <summary>
	/// Neither cast is checked, so an int the enum does not define passes straight through in both
	/// directions.
	/// </summary>
	public RasterOperationMode RasterOperation
	{
		get
		{
			return (RasterOperationMode)NativeMethods.dr(Handle);
		}
		set
		{
			NativeMethods.q(Handle, (int)value);
		}
	}


	public RasterOperationMode SetRasterOperation(RasterOperationMode mode)
	{
		return (RasterOperationMode)NativeMethods.q(Handle, (int)mode);
	}

	#endregion

	#region Polygon Fill Mode

	/// <summary>
	/// Routes through the virtual pair below, so an override of GetPolyFillMode or SetPolyFillMode
	/// also changes what this property does.
	/// </summary>
	public PolyFillMode PolyFillMode
	{
		get
		{
			return GetPolyFillMode();
		}
		set
		{
			SetPolyFillMode(value);
		}
	}


	protected virtual PolyFillMode GetPolyFillMode()
	{
		return (PolyFillMode)NativeMethods.co(Handle);
	}


	public virtual PolyFillMode SetPolyFillMode(PolyFillMode mode)
	{
		return (PolyFillMode)NativeMethods.cn(Handle, (int)mode);
	}

	#endregion

	#region Background Mode

	/// <summary>
	/// Typed as CopyMode and routed through the virtual GetBackgroundMode and SetBackgroundMode, so
	/// overrides apply to the property as well.
	/// </summary>
	public CopyMode BackgroundMode
	{
		get
		{
			return GetBackgroundMode();
		}
		set
		{
			SetBackgroundMode(value);
		}
	}


	public virtual CopyMode GetBackgroundMode()
	{
		return (CopyMode)NativeMethods.bk(Handle);
	}


	public virtual CopyMode SetBackgroundMode(CopyMode mode)
	{
		return (CopyMode)NativeMethods.bl(Handle, (int)mode);
	}

	#endregion

	#region Draw Functions

	/// <summary>
	/// Angles are in degrees; startAngle and sweepAngle go to cj unchanged, and the radians serve
	/// only to place the start point.
	/// </summary>
	public virtual void DrawAngleArc(Point center, uint radius, float startAngle, float sweepAngle)
	{
		// calculate start point
		const double degreesToRadians = Math.PI / 180;
		// The start point is center moved by radius along startAngle, with the sine term negated
		// and both offsets truncated toward zero. Example: center (100, 100), radius 50,
		// startAngle 90 gives offsets 0 and -50, so start is (100, 50); radius 10 at 45 degrees
		// gives 7 and -7.
		double startRadians = startAngle * degreesToRadians;
		Point start = center;
		start.Offset((int)(radius * Math.Cos(startRadians)),
		  -(int)(radius * Math.Sin(startRadians)));

		IntPtr hdc = Handle;
		// previous from dp is handed to bu after the arc call whether or not it succeeded, and the
		// throw waits until then, so a failure never skips that step.
		NativeMethods.dp(hdc, start.X, start.Y, out NativeStructs.POINT previous); // save

		bool succeeded = NativeMethods.cj(hdc, center.X, center.Y, radius, startAngle, sweepAngle);

		NativeMethods.bu(hdc, previous.a, previous.b, IntPtr.Zero);

		if (!succeeded) { throw new FontCreationException(); }
	}


	/// <summary>
	/// bounds is passed as left, top, right, bottom and the two points as plain coordinates;
	/// DrawChord and DrawPie use the same argument layout.
	/// </summary>
	public virtual void DrawArc(Rectangle bounds, Point start, Point end)
	{
		if (!NativeMethods.ci(Handle, bounds.Left, bounds.Top, bounds.Right, bounds.Bottom,
		  start.X, start.Y, end.X, end.Y))
		{
			throw new FontCreationException();
		}
	}


	public virtual void DrawLine(Point start, Point end)
	{
		IntPtr hdc = Handle;
		// Same pattern as DrawAngleArc: previous from dp goes to bu before any throw.
		NativeMethods.dp(hdc, start.X, start.Y, out NativeStructs.POINT previous); // save
		bool succeeded = NativeMethods.bv(hdc, end.X, end.Y);
		NativeMethods.bu(hdc, previous.a, previous.b, IntPtr.Zero);

		if (!succeeded) { throw new FontCreationException(); }
	}


	/// <summary>
	/// A null array fails at points.Length with NullReferenceException; fewer than two points raise
	/// ArgumentException before any native call.
	/// </summary>
	public virtual void DrawPolyline(Point[] points)
	{
		int count = points.Length;

		if (count < 2)
		{
			throw new ArgumentException("Required two or more points", "points");
		}

		// Each Point is copied into a NativeStructs.POINT so the whole array can go to bf in one
		// call.
		NativeStructs.POINT[] nativePoints = new NativeStructs.POINT[count];
		for (int i = 0; i < count; i++)
		{
			nativePoints[i] = new NativeStructs.POINT(points[i]);
		}

		if (!NativeMethods.bf(Handle, nativePoints, count))
		{
			throw new FontCreationException();
		}
	}


	public virtual void DrawBezier(Point[] points)
	{
		int count = points.Length;

		// Only count >= 4 is enforced here; the message describes 3n + 1 points (4, 7, 10 and so
		// on), and counts such as 5 or 6 are left to cl's return value.
		if (count < 4)
		{
			throw new ArgumentException(
			  "Required one more than three times number of points", "points");
		}

		// prepare points
		NativeStructs.POINT[] nativePoints = new NativeStructs.POINT[count];
		for (int i = 0; i < count; i++)
		{
			nativePoints[i] = new NativeStructs.POINT(points[i]);
		}

		// draw
		if (!NativeMethods.cl(Handle, nativePoints, count))
		{
			throw new FontCreationException();
		}
	}


	/// <summary>
	/// Builds two vertices, at the top-left and bottom-right of bounds, and one GRADIENT_RECT that
	/// refers to them by index; vertical selects 1 or 0 as the last argument. kp's return value is
	/// not checked.
	/// </summary>
	public void FillGradientRectangle(Color startColor, Color endColor,
	  Rectangle bounds, bool vertical)
	{
		// Each 8-bit channel is shifted into the high byte of a 16-bit value: 255 << 8 is 65280,
		// which the short cast, in the default unchecked context, stores as -256 with the same
		// bits 0xFF00; 128 becomes 32768, stored as -32768.
		NativeStructs.TRIVERTEX[] vertices = new NativeStructs.TRIVERTEX[2] {
		  new NativeStructs.TRIVERTEX(bounds.X, bounds.Y,
			(short)(startColor.R << 8), (short)(startColor.G << 8),
			(short)(startColor.B << 8), (short)(startColor.A << 8)),
		  new NativeStructs.TRIVERTEX(bounds.Right, bounds.Bottom,
			(short)(endColor.R << 8), (short)(endColor.G << 8),
			(short)(endColor.B << 8), (short)(endColor.A << 8))};

		// The 0 and 1 are indexes into vertices, so the two arrays must be kept in step.
		NativeStructs.GRADIENT_RECT[] rectangles = new NativeStructs.GRADIENT_RECT[1] {
		  new NativeStructs.GRADIENT_RECT(0, 1) };

		NativeMethods.kp(this.Handle, vertices, 2, rectangles, 1,
		  vertical ? 1 : 0);
	}


	public void FillGradientTriangle(Color firstColor, Color secondColor, Color thirdColor,
	  Point first, Point second, Point third)
	{
		// Same channel shift as FillGradientRectangle, one vertex per corner.
		NativeStructs.TRIVERTEX[] vertices = new NativeStructs.TRIVERTEX[3] {
		  new NativeStructs.TRIVERTEX(first.X, first.Y,
			(short)(firstColor.R << 8), (short)(firstColor.G << 8),
			(short)(firstColor.B << 8), (short)(firstColor.A << 8)),
		  new NativeStructs.TRIVERTEX(second.X, second.Y,
			(short)(secondColor.R << 8), (short)(secondColor.G << 8),
			(short)(secondColor.B << 8), (short)(secondColor.A << 8)),
		  new NativeStructs.TRIVERTEX(third.X, third.Y,
			(short)(thirdColor.R << 8), (short)(thirdColor.G << 8),
			(short)(thirdColor.B << 8), (short)(thirdColor.A << 8))};

		// Indexes 0, 1 and 2 name the three vertices above; kq gets both counts from the array
		// lengths, and its return value is not checked.
		NativeStructs.GRADIENT_TRIANGLE[] triangles = new NativeStructs.GRADIENT_TRIANGLE[1] {
		  new NativeStructs.GRADIENT_TRIANGLE(0, 1, 2) };

		NativeMethods.kq(this.Handle, vertices, vertices.Length,
		  triangles, triangles.Length,
		  2);
	}


	/// <summary>
	/// bounds becomes a RECT passed by ref; fx reports failure as 0 rather than false.
	/// </summary>
	public virtual void FillRegion(IntPtr brush, Rectangle bounds)
	{
		NativeStructs.RECT rect = new NativeStructs.RECT(bounds);

		if (NativeMethods.fx(Handle, ref rect, brush) == 0)
		{
			throw new FontCreationException();
		}
	}


	/// <summary>
	/// Passes Width and Height, not Right and Bottom: bounds (10, 20, 30, 40) goes to bt as 10, 20,
	/// 30, 40, whereas DrawEllipse would pass 10, 20, 40, 60.
	/// </summary>
	public virtual void FillRectangle(Rectangle bounds, CopyMode mode)
	{
		if (!NativeMethods.bt(Handle, bounds.Left, bounds.Top, bounds.Width, bounds.Height, (int)mode))
		{
			throw new FontCreationException();
		}
	}


	public virtual void PaintRegion(IntPtr brush, IntPtr region)
	{
		if (!NativeMethods.cc(Handle, region, brush))
		{
			throw new FontCreationException();
		}
	}


	/// <summary>
	/// frameSize supplies the last two int arguments; failure is reported as 0.
	/// </summary>
	public virtual void FrameRegion(IntPtr brush, IntPtr region, Size frameSize)
	{
		if (NativeMethods.n(Handle, region, brush, frameSize.Width, frameSize.Height) == 0)
		{
			throw new FontCreationException();
		}
	}


	public virtual void DrawChord(Rectangle bounds, Point start, Point end)
	{
		if (!NativeMethods.ck(Handle, bounds.Left, bounds.Top, bounds.Right, bounds.Bottom,
		  start.X, start.Y, end.X, end.Y))
		{
			throw new FontCreationException();
		}
	}


	public virtual void DrawEllipse(Rectangle bounds)
	{
		if (!NativeMethods.c(Handle, bounds.Left, bounds.Top, bounds.Right, bounds.Bottom))
		{
			throw new FontCreationException();
		}
	}


	public virtual void DrawPie(Rectangle bounds, Point start, Point end)
	{
		if (!NativeMethods.d(Handle, bounds.Left, bounds.Top, bounds.Right, bounds.Bottom,
		  start.X, start.Y, end.X, end.Y))
		{
			throw new FontCreationException();
		}
	}


	/// <summary>
	/// Same rules as DrawPolyline: a null array fails at Length, and fewer than two vertices raise
	/// ArgumentException.
	/// </summary>
	public virtual void DrawPolygon(Point[] vertices)
	{
		int count = vertices.Length;

		if (count < 2)
		{
			throw new ArgumentException(
			  "vertices point count number must be greater than or equal to 2",
			  "vertices");
		}

		// prepare points
		NativeStructs.POINT[] nativePoints = new NativeStructs.POINT[count];
		for (int i = 0; i < count; i++)
		{
			nativePoints[i] = new NativeStructs.POINT(vertices[i]);
		}

		// draw
		if (!NativeMethods.cm(Handle, nativePoints, count))
		{
			throw new FontCreationException();
		}
	}


	/// <summary>
	/// Unlike FillRectangle this passes Right and Bottom, and cb reports failure as 0.
	/// </summary>
	public virtual void DrawRectangle(Rectangle bounds)
	{
		if (NativeMethods.cb(Handle, bounds.X, bounds.Y, bounds.Right, bounds.Bottom) == 0)
		{
			throw new FontCreationException();
		}
	}


	public virtual void DrawRoundedRectangle(Rectangle bounds, int ellipseWidth, int ellipseHeight)
	{
		if (!NativeMethods.w(Handle, bounds.Left, bounds.Top, bounds.Right, bounds.Bottom, ellipseWidth, ellipseHeight))
		{
			throw new FontCreationException();
		}
	}

	#endregion

	#region Bit-Block Transfers

	/// <summary>
	/// Only the destination carries a size; source gives just the top-left corner in deviceContext,
	/// and mode is cast to uint for cq.
	/// </summary>
	public virtual void CopyPixels(DeviceContext deviceContext, Rectangle destination,
	  Point source, CopyMode mode)
	{
		if (deviceContext == null)
		{
			throw new ArgumentNullException("deviceContext");
		}

		if (!NativeMethods.cq(
		  Handle, destination.Left, destination.Top, destination.Width, destination.Height,
		  deviceContext.Handle, source.X, source.Y, (uint)mode))
		{
			throw new FontCreationException();
		}
	}


	/// <summary>
	/// Both rectangles carry a size, so source and destination may differ in width and height.
	/// </summary>
	public virtual void StretchPixels(DeviceContext deviceContext, Rectangle destination,
	  Rectangle source, CopyMode mode)
	{
		if (deviceContext == null)
		{
			throw new ArgumentNullException("deviceContext");
		}

		if (!NativeMethods.cd(Handle,
		  destination.Left, destination.Top, destination.Width, destination.Height,
		  deviceContext.Handle,
		  source.X, source.Y, source.Width, source.Height, (uint)mode))
		{
			throw new FontCreationException();
		}
	}


	/// <summary>
	/// There is no null check on deviceContext here, so a null argument fails with
	/// NullReferenceException at deviceContext.Handle rather than ArgumentNullException.
	/// </summary>
	public virtual void BlendPixels(DeviceContext deviceContext, Rectangle dest, Rectangle src)
	{
		NativeStructs.BLENDFUNCTION blend;
		blend = new NativeStructs.BLENDFUNCTION();
		blend.a = 0;
		blend.b = 0;
		// Per-pixel alpha (d) with the constant alpha (c) opaque, so only the per-pixel alpha applies.
		blend.c = 255;
		blend.d = 1;

		if (!NativeMethods.ko(Handle,
		  dest.X, dest.Y, dest.Width, dest.Height,
		  deviceContext.Handle, src.X, src.Y, src.Width, src.Height, blend))
		{
			throw new FontCreationException();
		}
	}


	/// <summary>
	/// d is left at its struct default of 0, not set to 1 as in the overload above, and c takes
	/// opacity; a null deviceContext fails the same way.
	/// </summary>
	public virtual void BlendPixels(DeviceContext deviceContext, Rectangle dest, Rectangle src, byte opacity)
	{
		NativeStructs.BLENDFUNCTION blend;
		blend = new NativeStructs.BLENDFUNCTION();
		blend.a = 0;
		blend.b = 0;
		blend.c = opacity;

		if (!NativeMethods.ko(Handle,
		  dest.X, dest.Y, dest.Width, dest.Height,
		  deviceContext.Handle, src.X, src.Y, src.Width, src.Height, blend))
		{
			throw new FontCreationException();
		}
	}


	public virtual void InvertRectangle(Rectangle bounds)
	{
		NativeStructs.RECT rect = new NativeStructs.RECT(bounds);
		if (!NativeMethods.fy(Handle, ref rect))
		{
			throw new FontCreationException();
		}
	}


	public virtual void RestoreState(IntPtr state)
	{
		if (!NativeMethods.@as(Handle, state))
		{
			throw new FontCreationException();
		}
	}


	/// <summary>
	/// A result of -1 maps to Color.Empty rather than to a color; black comes back as FromWin32(0),
	/// so callers tell failure apart with IsEmpty.
	/// </summary>
	public virtual Color GetPixel(Point point)
	{
		int color = NativeMethods.e(Handle, point.X, point.Y);
		if (color == -1)
		{
			// error
			return Color.Empty;
		}

		return ColorTranslator.FromWin32(color);
	}


	/// <summary>
	/// f's return value is ignored, so a failed write is silent, and ToWin32 drops alpha.
	/// </summary>
	public void SetPixel(Color color, Point point)
	{
		NativeMethods.f(Handle, point.X, point.Y, ColorTranslator.ToWin32(color));
	}

	#endregion

	#region Clipping

	/// <summary>
	/// Each get calls dg anew and returns its result, which the caller then holds; the Complement
	/// branch of CombineClip passes its copy to DeleteObject after assigning it back.
	/// </summary>
	public IntPtr ClipRegion
	{
		get
		{
			// Get the existing region to return as current when queried
			IntPtr region = NativeMethods.dg(0, 0, 0, 0);
			// Only -1 from by counts as failure; any other value returns region.
			if (NativeMethods.by(Handle, region) == -1)
			{
				throw new FontCreationException();
			}

			return region;
		}
		set
		{
			if (NativeMethods.bx(Handle, value) == 0)
			{
				throw new FontCreationException();
			}
		}
	}


	/// <summary>
	/// Each CombineMode maps to a fixed int for ar; a mode outside the six cases leaves r at 0 and
	/// ends in FontCreationException.
	/// </summary>
	public void CombineClip(IntPtr region, CombineMode mode)
	{
		int r = 0;

		switch (mode)
		{
			case CombineMode.Exclude:
				r = NativeMethods.ar(Handle, region, 4);
				break;
			case CombineMode.Intersect:
				r = NativeMethods.ar(Handle, region, 1);
				break;
			case CombineMode.Union:
				r = NativeMethods.ar(Handle, region, 2);
				break;
			case CombineMode.Xor:
				r = NativeMethods.ar(Handle, region, 3);
				break;
			case CombineMode.Replace:
				r = NativeMethods.ar(Handle, region, 5);
				break;
			case CombineMode.Complement:
				// Win32 has no complement mode, so simulate it.
				IntPtr clip = this.ClipRegion;
				// clip is passed as both the first and the third argument to cs, then assigned
				// back through the ClipRegion setter and deleted only after that; if cs returned
				// 0, the assignment and delete still run before the throw below.
				r = NativeMethods.cs(clip, region, clip, 4);
				this.ClipRegion = clip;
				DeviceContext.DeleteObject(clip);
				break;
		}

		if (r == 0)
		{
			throw new FontCreationException();
		}
	}


	public void SetBrushOrigin(int x, int y)
	{
		if (NativeMethods.bc(Handle, x, y) == 0)
		{
			throw new FontCreationException();
		}
	}


	/// <summary>
	/// Exclude and Intersect call aq and an directly; the other four modes go through
	/// CombineClipPolygon, which builds a region and calls CombineClip.
	/// </summary>
	public void CombineClipRectangle(Rectangle bounds, CombineMode mode)
	{
		int r = 0;

		switch (mode)
		{
			case CombineMode.Exclude:
				r = NativeMethods.aq(Handle, bounds.Left, bounds.Top, bounds.Right, bounds.Bottom);
				break;
			case CombineMode.Intersect:
				r = NativeMethods.an(Handle, bounds.Left, bounds.Top, bounds.Right, bounds.Bottom);
				break;
			case CombineMode.Replace:
			case CombineMode.Union:
			case CombineMode.Xor:
			case CombineMode.Complement:
				// the other modes are combined through a region
				CombineClipPolygon(bounds, mode);
				// CombineClip throws on its own failure, so reaching this line means success, and
				// r is set to 1 to pass the check below; an undefined mode still leaves r at 0.
				r = 1;
				break;
		}

		if (r == 0)
		{
			throw new FontCreationException();
		}
	}


	/// <summary>
	/// Corners run top-left, bottom-left, bottom-right, top-right; the array is local, so Transform
	/// overwriting it in place affects nothing else.
	/// </summary>
	private void CombineClipPolygon(Rectangle bounds, CombineMode mode)
	{
		// create path
		Point[] corners = new Point[] {
		  bounds.Location,
		  new Point(bounds.Left, bounds.Bottom),
		  new Point(bounds.Right, bounds.Bottom),
		  new Point(bounds.Right, bounds.Top)};

		// The using block disposes the region once CombineClip returns or throws.
		using (GdiRegion region = GdiRegion.CreatePolygon(Transform(corners)))
		{
			CombineClip(region.Handle, mode);
		}
	}


	/// <summary>
	/// Only a result of 1 gives Rectangle.Empty; every other value builds the rectangle from the
	/// four fields of bounds with FromLTRB.
	/// </summary>
	public Rectangle GetClipBounds()
	{
		NativeStructs.RECT bounds = default(NativeStructs.RECT);

		if (NativeMethods.ap(Handle, ref bounds) == 1) // NULLREGION
		{
			return Rectangle.Empty;
		}

		return Rectangle.FromLTRB(bounds.bvc, bounds.b, bounds.c, bounds.d);
	}

	#endregion

	#region Mapping

	/// <summary>
	/// Both directions cast without validation; WorldTransform's error text names this property as
	/// the setting needed before that transform works.
	/// </summary>
	public TransformKind GraphicsMode
	{
		get
		{
			return (TransformKind)NativeMethods.g(Handle);
		}
		set
		{
			NativeMethods.h(Handle, (int)value);
		}
	}


	/// <summary>
	/// The six floats are the XFORM fields a to f in order, and the setter reads value[0] to
	/// value[5] into the same order, so an array from the getter can be assigned back unchanged.
	/// </summary>
	public float[] WorldTransform
	{
		get
		{
			// Starts as identity (1, 0, 0, 1, 0, 0); a false result from i throws rather than
			// returning this default.
			NativeStructs.XFORM transform = new NativeStructs.XFORM(1.0f, 0f, 0f, 1.0f, 0f, 0f);
			if (!NativeMethods.i(this.Handle, ref transform))
			{
				throw new SystemException("DeviceContext does not supports the world transform. Please set the GraphicsMode property to Advance and try again.");
			}

			return new float[] {
			  transform.a,
			  transform.b,
			  transform.c,
			  transform.d,
			  transform.e,
			  transform.f
			};
		}
		set
		{
			// null or any length other than 6 raises ArgumentException before the native call.
			if ((value == null) || (value.Length != 6))
			{
				throw new ArgumentException();
			}

			NativeStructs.XFORM transform = new NativeStructs.XFORM(
			  value[0], value[1], value[2], value[3], value[4], value[5]);
			if (!NativeMethods.j(this.Handle, ref transform))
			{
				throw new SystemException("DeviceContext does not supports the world transform. Please set the GraphicsMode property to Advance and try again.");
			}
		}
	}


	/// <summary>
	/// The setter discards previous, so the old extent is not returned to the caller.
	/// </summary>
	public Size ViewportExtent
	{
		get
		{
			if (!NativeMethods.bq(Handle, out NativeStructs.SIZE size))
			{
				throw new FontCreationException();
			}

			return new Size(size.a, size.b);
		}
		set
		{
			if (!NativeMethods.bo(Handle, value.Width, value.Height, out NativeStructs.SIZE previous))
			{
				throw new FontCreationException();
			}
		}
	}


	/// <summary>
	/// Get and set call am and ak; SetBrushOrigin above calls bc instead and treats 0 as failure.
	/// </summary>
	public Point BrushOrigin
	{
		get
		{
			NativeStructs.POINT point = new NativeStructs.POINT();
			if (!NativeMethods.am(Handle, ref point))
			{
				throw new FontCreationException();
			}

			return new Point(point.a, point.b);
		}
		set
		{
			if (!NativeMethods.ak(Handle, value.X, value.Y, IntPtr.Zero))
			{
				throw new FontCreationException();
			}
		}
	}


	public void MoveTo(int x, int y)
	{
		if (!NativeMethods.ch(Handle, x, y, IntPtr.Zero))
		{
			throw new FontCreationException();
		}
	}


	public void SetBoundsRectangle(int a, int b, int c, int d)
	{
		if (!NativeMethods.cg(Handle, a, b, c, d, IntPtr.Zero))
		{
			throw new FontCreationException();
		}
	}


	/// <summary>
	/// The getter casts without checking; only the setter treats 0 as failure.
	/// </summary>
	public ScaleLayout MapMode
	{
		get
		{
			return (ScaleLayout)NativeMethods.bh(Handle);
		}
		set
		{
			if (NativeMethods.bg(Handle, (int)value) == 0)
			{
				throw new FontCreationException();
			}
		}
	}


	public Size WindowExtent
	{
		get
		{
			if (!NativeMethods.br(Handle, out NativeStructs.SIZE size))
			{
				throw new FontCreationException();
			}

			return new Size(size.a, size.b);
		}
		set
		{
			if (!NativeMethods.bp(Handle, value.Width, value.Height, out NativeStructs.SIZE previous))
			{
				throw new FontCreationException();
			}
		}
	}


	public Point ViewportOrigin
	{
		get
		{
			NativeStructs.POINT point = new NativeStructs.POINT();
			if (!NativeMethods.al(Handle, ref point))
			{
				throw new FontCreationException();
			}

			return new Point(point.a, point.b);
		}
		set
		{
			if (!NativeMethods.aj(Handle, value.X, value.Y, IntPtr.Zero))
			{
				throw new FontCreationException();
			}
		}
	}


	/// <summary>
	/// A separate call from the ViewportOrigin setter: this uses cf, the setter uses aj.
	/// </summary>
	public void SetViewportOrigin(int x, int y)
	{
		if (!NativeMethods.cf(Handle, x, y, IntPtr.Zero))
		{
			throw new FontCreationException();
		}
	}


	public void SetViewportRectangle(int a, int b, int c, int d)
	{
		if (!NativeMethods.ce(Handle, a, b, c, d, IntPtr.Zero))
		{
			throw new FontCreationException();
		}
	}


	public int DotsPerInchX
	{
		get
		{
			return NativeMethods.ao(Handle, 88); // LOGPIXELSX
		}
	}


	public int DotsPerInchY
	{
		get
		{
			return NativeMethods.ao(Handle, 90); // LOGPIXELSY
		}
	}


	/// <summary>
	/// Converts in place: the caller's array is overwritten and the same instance returned. null or
	/// empty input raises ArgumentException, and if bj fails the throw comes before the copy-back,
	/// so points is left as it was.
	/// </summary>
	public Point[] Transform(Point[] points)
	{
		if ((points == null) || (points.Length == 0))
		{
			throw new ArgumentException();
		}

		NativeStructs.POINT[] r = new NativeStructs.POINT[points.Length];
		for (int i = 0; i < points.Length; i++)
		{
			r[i] = new NativeStructs.POINT(points[i]);
		}

		if (!NativeMethods.bj(Handle, r, r.Length))
		{
			throw new FontCreationException();
		}

		for (var i = 0; i < r.Length; i++)
		{
			points[i] = new Point(r[i].a, r[i].b);
		}

		return points;
	}


	/// <summary>
	/// Same in-place contract as Transform, but through bi; CombineClipPolygon uses Transform, not
	/// this.
	/// </summary>
	public Point[] InvTransform(Point[] points)
	{
		if ((points == null) || (points.Length == 0))
		{
			throw new ArgumentException();
		}

		NativeStructs.POINT[] r = new NativeStructs.POINT[points.Length];
		for (int i = 0; i < points.Length; i++)
		{
			r[i] = new NativeStructs.POINT(points[i]);
		}

		if (!NativeMethods.bi(Handle, r, r.Length))
		{
			throw new FontCreationException();
		}

		for (var i = 0; i < r.Length; i++)
		{
			points[i] = new Point(r[i].a, r[i].b);
		}

		return points;
	}


	/// <summary>
	/// Like DotsPerInchX and DotsPerInchY, these four return ao's result unchecked.
	/// </summary>
	internal int WidthMillimeters
	{
		get
		{
			return NativeMethods.ao(Handle, 4);         // HORZSIZE
		}
	}


	internal int WidthPixels
	{
		get
		{
			return NativeMethods.ao(Handle, 8);         // HORZRES
		}
	}


	internal int HeightMillimeters
	{
		get
		{
			return NativeMethods.ao(Handle, 6);         // VERTSIZE
		}
	}


	internal int HeightPixels
	{
		get
		{
			return NativeMethods.ao(Handle, 10);        // VERTRES
		}
	}

	#endregion

	#region Text

	/// <summary>
	/// The setter discards dt's return value, which SetTextAlignment hands back instead.
	/// </summary>
	public TextAlignmentFlags TextAlignment
	{
		get
		{
			return (TextAlignmentFlags)NativeMethods.ds(Handle);
		}
		set
		{
			NativeMethods.dt(Handle, (int)value);
		}
	}


	public TextAlignmentFlags SetTextAlignment(TextAlignmentFlags alignment)
	{
		return (TextAlignmentFlags)NativeMethods.dt(Handle, (int)alignment);
	}


	/// <summary>
	/// null or empty text returns without a native call, so nothing is drawn and nothing is thrown.
	/// </summary>
	public void WriteText(string text, Point location)
	{
		if ((text == null) || (text.Length == 0))
		{
			return;
		}

		if (!NativeMethods.t(Handle, location.X, location.Y, text, text.Length))
		{
			throw new FontCreationException();
		}
	}


	/// <summary>
	/// Empty input gives Size.Empty without calling ac; otherwise the SIZE that ac fills is copied
	/// into a Size.
	/// </summary>
	public Size MeasureText(string text)
	{
		if ((text == null) || (text.Length == 0))
		{
			return Size.Empty;
		}

		NativeStructs.SIZE size = default(NativeStructs.SIZE);

		if (!NativeMethods.ac(Handle, text, text.Length, ref size))
		{
			throw new FontCreationException();
		}

		return new Size(size.a, size.b);
	}


	/// <summary>
	/// fitCount is assigned first so the out parameter is set on the early return; it and size then
	/// go by ref to ad along with maxExtent and extents, and both keep what ad writes.
	/// </summary>
	public Size MeasureTextFit(string text, int maxExtent, out int fitCount, int[] extents)
	{
		fitCount = 0;

		if ((text == null) || (text.Length == 0))
		{
			return Size.Empty;
		}

		NativeStructs.SIZE size = default(NativeStructs.SIZE);

		if (!NativeMethods.ad(Handle, text, text.Length, maxExtent, ref fitCount, extents, ref size))
		{
			throw new FontCreationException();
		}

		return new Size(size.a, size.b);
	}


	public Size WriteTextWithSpacing(string s, Point location, int[] tabStops, int tabOrigin)
	{
		if ((s == null) || (s.Length == 0))
		{
			return Size.Empty;
		}

		// A null tabStops is passed with a count of 0; a nonzero result is split by LParamReader.c
		// and d into the width and height of the returned Size, while 0 throws.
		int r = NativeMethods.v(Handle, location.X, location.Y, s, s.Length, (tabStops == null ? 0 : tabStops.Length), tabStops, tabOrigin);

		if (r == 0)
		{
			throw new FontCreationException();
		}

		return new Size((int)LParamReader.c(r), (int)LParamReader.d(r));
	}


	/// <summary>
	/// null or empty s returns true with Size.Empty, so an empty string counts as success; only a 0
	/// from fv gives false, also with Size.Empty, and no native failure throws here.
	/// </summary>
	public bool TryMeasureText(string s, int[] tabStops, out Size size)
	{
		if ((s == null) || (s.Length == 0))
		{
			size = Size.Empty;
			return true;
		}

		int r = NativeMethods.fv(
		  Handle, s,
		  s.Length, (tabStops == null ? 0 : tabStops.Length), tabStops);

		if (r == 0)
		{
			size = Size.Empty;
			return false;
		}

		size = new Size((int)LParamReader.c(r), (int)LParamReader.d(r));
		return true;
	}


	public void SetLayoutOffset(int x, int y)
	{
		if (!NativeMethods.du(Handle, x, y))
		{
			throw new FontCreationException();
		}
	}


	/// <summary>
	/// The getter returns dw's value unchecked, while the setter goes through SetTextCharacterExtra
	/// and can throw.
	/// </summary>
	public int PackedValue
	{
		get
		{
			return NativeMethods.dw(Handle);
		}
		set
		{
			SetTextCharacterExtra(value);
		}
	}


	/// <summary>
	/// int.MinValue is the only result treated as failure; any other value, negative ones included,
	/// is returned.
	/// </summary>
	public int SetTextCharacterExtra(int extra)
	{
		int r = NativeMethods.s(Handle, extra);
		if (r == int.MinValue)
		{
			throw new FontCreationException();
		}

		return r;
	}


	/// <summary>
	/// rect is passed by ref, but anything fh writes back is discarded; fh reports failure as 0.
	/// </summary>
	public void DrawTextInRectangle(string s, Rectangle bounds, TextFlags opts)
	{
		if ((s == null) || (s.Length == 0))
		{
			return;
		}

		NativeStructs.RECT rect = new NativeStructs.RECT(bounds);

		if (NativeMethods.fh(Handle, s, s.Length, ref rect, (int)opts) == 0)
		{
			throw new FontCreationException();
		}
	}


	public Size MeasureTextLayout(string s, Size bounds, TextFlags opts)
	{
		if ((s == null) || (s.Length == 0))
		{
			return Size.Empty;
		}

		// The box starts at (0, 0) with the given width and height. 1024 is OR-ed onto the
		// caller's flags, so opts of 0 becomes 1024, and the result is read from fields e and f of
		// the rect that fh wrote back.
		NativeStructs.RECT rect = new NativeStructs.RECT(0, 0, bounds.Width, bounds.Height);

		if (NativeMethods.fh(Handle, s, s.Length, ref rect, (int)opts | 1024) == 0) // DT_CALCRECT
		{
			throw new FontCreationException();
		}

		return new Size(rect.e, rect.f);
	}

	#endregion
}
