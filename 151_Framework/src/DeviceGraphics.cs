using System;
using System.Drawing;
using CombineMode = System.Drawing.Drawing2D.CombineMode;
using CoordinateSpace = System.Drawing.Drawing2D.CoordinateSpace;
using DashCap = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DashCap;
using DashStyle = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DashStyle;
using LineJoin = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.LineJoin;
using Fraction = GrapeCity.Framework.Spread.InputMan.CellType.Mathematics.Fraction<int>;
using FloatMatrix = GrapeCity.Framework.Spread.InputMan.CellType.Mathematics.Matrix<float>;
// 094's older framework holds these under other names: the affine matrix, its point, the unit table and the string format.
using AffineMatrix = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.TransformMatrix;
using TransformablePoint = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Coordinate;
using UnitConversions = GrapeCity.Framework.Spread.InputMan.CellType.Mathematics.MeasureConversionTable;
using StringFormat2 = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.StringFormat;
using StringFormatFlags = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.StringFormatFlags;
using StringAlignment = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.StringAlignment;
using TabMode = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.TabUnit;
using HotkeyPrefix2 = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.HotkeyPrefix;
using StringTrimming = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.StringTrimming;
using MatrixOrder = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.TransformOrder;
using BrushCreationException = GrapeCity.Framework.Spread.InputMan.CellType.SystemErrorException;

/// <summary>
/// Wraps a DrawTarget and keeps a cached copy of its mapping mode and window and viewport extents.
/// PageUnit and PageScale are only trusted while the live device context still matches that cache.
/// </summary>
internal sealed class DeviceGraphics : MarshalByRefObject, IDisposable
{
	private DrawTarget deviceContext;
	private EventHandler disposeHandler;
	private float pageScale = 1f;
	private Size windowExtent;
	private Size viewportExtent;
	private MappingMode2 mappingMode;
	private PageUnitKind pageUnit = PageUnitKind.Pixel;
	private readonly Size baseWindowExtent;
	private readonly Size baseViewportExtent;

	public DrawTarget DeviceContext
	{
		get
		{
			return deviceContext;
		}
	}

	/// <summary>
	/// Snapshots the target's current mapping so that IsMappingUnchanged can later detect changes
	/// made directly on the device context, outside this wrapper.
	/// </summary>
	public DeviceGraphics(DrawTarget target)
	{
		deviceContext = target;
		windowExtent = target.WindowExtent;
		viewportExtent = target.ViewportExtent;
		baseWindowExtent = windowExtent;
		baseViewportExtent = viewportExtent;
		mappingMode = target.MappingMode;
	}

	~DeviceGraphics()
	{
		Dispose(false);
	}

	/// <summary>
	/// Finalization is suppressed before disposing. A finalizer run only calls Dispose(false),
	/// which does nothing, so the device context is released only through this path.
	/// </summary>
	public void Dispose()
	{
		GC.SuppressFinalize(this);
		Dispose(true);
	}

	/// <summary>
	/// The dispose handler runs before the device context is disposed. Restorers use it to restore
	/// the saved state while the context is still usable.
	/// </summary>
	private void Dispose(bool disposing)
	{
		if (disposing)
		{
			if (disposeHandler != null)
			{
				disposeHandler.Invoke(this, EventArgs.Empty);
			}
			DeviceContext.Dispose();
		}
	}

	public Rectangle ClipBound
	{
		get
		{
			return DeviceContext.GetClippingBox();
		}
	}

	/// <summary>
	/// An identity transform is reported as a null TransformMatrix, so callers can tell an
	/// untransformed clip apart without comparing matrices.
	/// </summary>
	public ClipRegion GetClip()
	{
		ClipRegion clip = new ClipRegion(DeviceContext.ClippingRegion);
		AffineMatrix transform = UniversalTransform;
		if ((FloatMatrix)transform == (FloatMatrix)AffineMatrix.Unit)
		{
			clip.TransformMatrix = null;
		}
		else
		{
			clip.TransformMatrix = transform;
		}
		return clip;
	}

	public void IntersectClip(Rectangle rect)
	{
		SetClip(rect, CombineMode.Intersect);
	}

	public void IntersectClip(ClipRegion region)
	{
		SetClip(region, CombineMode.Intersect);
	}

	public void ExcludeClip(Rectangle rect)
	{
		SetClip(rect, CombineMode.Exclude);
	}

	public void ExcludeClip(ClipRegion region)
	{
		SetClip(region, CombineMode.Exclude);
	}

	public void SetClip(ClipRegion region)
	{
		SetClip(region, CombineMode.Replace);
	}

	public void SetClip(Rectangle rect)
	{
		SetClip(rect, CombineMode.Replace);
	}

	public void SetClip(Rectangle rect, CombineMode combineMode)
	{
		DeviceContext.Clip(rect, combineMode);
	}

	/// <summary>
	/// With a non-identity transform, each rectangle of the region is mapped through
	/// UniversalTransform as a four-corner polygon. The polygons are unioned, so a rotation or skew
	/// gives a non-rectangular clip. The rebuilt region is disposed after it is applied.
	/// </summary>
	public void SetClip(ClipRegion region, CombineMode combineMode)
	{
		AffineMatrix transform = UniversalTransform;
		if ((FloatMatrix)transform == (FloatMatrix)AffineMatrix.Unit)
		{
			DeviceContext.SetClippingRegion(region.InternalHandle, combineMode);
			return;
		}
		using (ClipRegion transformed = new ClipRegion(region.InternalHandle))
		{
			// The rectangles are read out before MakeEmpty. The same region object then collects
			// the transformed polygons.
			Rectangle[] rects = ClipRegion.Scan(transformed);
			transformed.MakeEmpty();
			foreach (Rectangle rect in rects)
			{
				// The corners are listed in drawing order: top-left, bottom-left, bottom-right,
				// top-right. Each polygon therefore stays closed after transformation.
				Point[] corners = new Point[]
				{
					rect.Location,
					new Point(rect.Left, rect.Bottom),
					new Point(rect.Right, rect.Bottom),
					new Point(rect.Right, rect.Top)
				};
				for (int index = 0; index < 4; index++)
				{
					TransformablePoint corner = (TransformablePoint)corners[index];
					corners[index] = (Point)transform.Transform(corner);
				}
				using (ClipRegion polygon = ClipRegion.CreatePolygonRegion(corners))
				{
					transformed.Union(polygon);
				}
			}
			DeviceContext.SetClippingRegion(transformed.InternalHandle, combineMode);
		}
	}

	public void TranslateClip(int dx, int dy)
	{
		DeviceContext.TranslateClippingRegion(dx, dy);
	}

	public void DrawLine(GdiPenBase pen, Point start, Point end)
	{
		pen.DrawLine(DeviceContext, start, end);
	}

	public void DrawBezier(GdiPenBase pen, Point start, Point control1, Point control2, Point end)
	{
		pen.DrawBezier(DeviceContext, start, control1, control2, end);
	}

	public void DrawRectangle(GdiPenBase pen, Rectangle rect)
	{
		pen.DrawRectangle(DeviceContext, rect);
	}

	public void DrawEllipse(GdiPenBase pen, Rectangle rect)
	{
		pen.DrawEllipse(DeviceContext, rect);
	}

	public void DrawArc(GdiPenBase pen, Rectangle rect, float startAngle, float sweepAngle)
	{
		pen.DrawArc(DeviceContext, rect, startAngle, sweepAngle);
	}

	public void DrawLines(GdiPenBase pen, Point[] points)
	{
		pen.DrawLines(DeviceContext, points);
	}

	public void DrawBeziers(GdiPenBase pen, Point[] points)
	{
		pen.DrawBeziers(DeviceContext, points);
	}

	public void FillRectangle(BrushBase brush, Rectangle rect)
	{
		brush.FillRectangle(DeviceContext, rect);
	}

	public void FillEllipse(BrushBase brush, Rectangle rect)
	{
		brush.FillEllipse(DeviceContext, rect);
	}

	public void FillPie(BrushBase brush, Rectangle rect, float startAngle, float sweepAngle)
	{
		brush.FillPie(DeviceContext, rect, startAngle, sweepAngle);
	}

	public void FillPolygon(BrushBase brush, Point[] points)
	{
		brush.FillPolygon(DeviceContext, points);
	}

	public void FillRegion(BrushBase brush, ClipRegion region)
	{
		brush.FillRegion(DeviceContext, region);
	}

	public void Copy(DeviceGraphics source, Rectangle sourceRect, Point destination)
	{
		DeviceContext.Copy(source.DeviceContext, sourceRect, destination, RasterOp.SourceCopy);
	}

	public void Copy(DeviceGraphics source, Rectangle sourceRect, Rectangle destinationRect)
	{
		DeviceContext.Copy(source.DeviceContext, sourceRect, destinationRect, RasterOp.SourceCopy);
	}

	public static Graphics ToGdiplusGraphics(DeviceGraphics graphics)
	{
		return Graphics.FromHdc(graphics.DeviceContext.Handle);
	}

	/// <summary>
	/// Builds a wrapper over the Graphics' HDC. When the Graphics has any non-default page or world
	/// mapping, the HDC state is saved and the mapping and clip bounds are copied onto it.
	/// Disposing the result restores the saved state.
	/// </summary>
	public static DeviceGraphics FromGdiplusGraphics(Graphics graphics)
	{
		StateRestorer restorer = new StateRestorer();
		// Maps the point (100,100) from page to device space. Any change in its position means a
		// page or world transform is in effect, even one not caught by the unit, scale or matrix
		// checks.
		Point[] points = new Point[] { new Point(100, 100), new Point(0, 0) };
		graphics.TransformPoints(CoordinateSpace.Device, CoordinateSpace.Page, points);
		float scale = graphics.PageScale;
		GraphicsUnit unit = graphics.PageUnit;
		AffineMatrix transform = (AffineMatrix)graphics.Transform;
		// All properties are read from the Graphics before the HDC wrapper is made.
		// GraphicsHdcHandle is created only after those reads.
		RectangleF clipBounds = graphics.ClipBounds;
		restorer.graphics = new DeviceGraphics(new GraphicsHdcHandle(graphics));
		// The comparison is with a scale of 0. Any other PageScale, including 1, leads to the
		// save-and-apply path.
		if (points[0] != new Point(100, 100) || unit != GraphicsUnit.Pixel || scale != 0f || (FloatMatrix)transform != (FloatMatrix)AffineMatrix.Unit)
		{
			restorer.state = restorer.graphics.DeviceContext.Save();
			restorer.graphics.Transform = transform;
			restorer.graphics.PageScale = scale;
			restorer.graphics.PageUnit = (PageUnitKind)unit;
			// Only the clip bounds are carried over, truncated to whole units. A non-rectangular
			// clip becomes its bounding box. The overload that takes includeClip preserves the
			// exact region.
			restorer.graphics.SetClip(new Rectangle((int)clipBounds.X, (int)clipBounds.Y, (int)clipBounds.Width, (int)clipBounds.Height), CombineMode.Intersect);
			restorer.graphics.disposeHandler = new EventHandler(restorer.RestoreState);
		}
		return restorer.graphics;
	}

	/// <summary>
	/// Same as the single-argument overload, but when state is needed the Graphics' exact clip is
	/// carried over as an HRGN. That HRGN, the ClipRegion wrapping it and the GDI+ Region are all
	/// released on dispose.
	/// </summary>
	public static DeviceGraphics FromGdiplusGraphics(Graphics graphics, bool includeClip)
	{
		RegionStateRestorer restorer = new RegionStateRestorer();
		if (!includeClip)
		{
			return FromGdiplusGraphics(graphics);
		}
		Point[] points = new Point[] { new Point(100, 100), new Point(0, 0) };
		graphics.TransformPoints(CoordinateSpace.Device, CoordinateSpace.Page, points);
		float scale = graphics.PageScale;
		GraphicsUnit unit = graphics.PageUnit;
		AffineMatrix transform = (AffineMatrix)graphics.Transform;
		bool needsState = points[0] != new Point(100, 100) || unit != GraphicsUnit.Pixel || scale != 0f || (FloatMatrix)transform != (FloatMatrix)AffineMatrix.Unit;
		restorer.gdiPlusRegion = null;
		restorer.regionHandle = IntPtr.Zero;
		restorer.region = null;
		if (needsState)
		{
			// The clip and its HRGN are taken before the HDC is acquired. RestoreAndRelease later
			// releases the HRGN against the same Region.
			restorer.gdiPlusRegion = graphics.Clip;
			restorer.regionHandle = restorer.gdiPlusRegion.GetHrgn(graphics);
			restorer.region = new ClipRegion(restorer.regionHandle);
		}
		restorer.graphics = new DeviceGraphics(new GraphicsHdcHandle(graphics));
		if (needsState)
		{
			restorer.state = restorer.graphics.DeviceContext.Save();
			restorer.graphics.Transform = transform;
			restorer.graphics.PageScale = scale;
			restorer.graphics.PageUnit = (PageUnitKind)unit;
			restorer.graphics.SetClip(restorer.region, CombineMode.Intersect);
			restorer.graphics.disposeHandler = new EventHandler(restorer.RestoreAndRelease);
		}
		return restorer.graphics;
	}

	/// <summary>
	/// Copies the contents of rect from an offset of (dx,dy) onto rect itself, clipped to rect. The
	/// clip is restored afterwards. An empty rect or a zero offset does nothing.
	/// </summary>
	public void Scroll(int dx, int dy, Rectangle rect)
	{
		if (rect.IsEmpty || dx == 0 && dy == 0)
		{
			return;
		}
		SavedState state = DeviceContext.Save();
		IntersectClip(rect);
		Copy(this, new Rectangle(rect.X + dx, rect.Y + dy, rect.Width, rect.Height), rect.Location);
		DeviceContext.Restore(state);
	}

	public void TranslateTransform(int dx, int dy)
	{
		Point origin = DeviceContext.WindowOrigin;
		origin.Offset(-dx, -dy);
		DeviceContext.WindowOrigin = origin;
	}

	/// <summary>
	/// Compatible graphics mode has no world transform, so only the window origin counts, as a
	/// negated translation. In Advanced mode the world matrix and the window origin are combined.
	/// </summary>
	public AffineMatrix Transform
	{
		get
		{
			AffineMatrix matrix = AffineMatrix.Unit;
			if (DeviceContext.GraphicsMode != GraphicsMode.Compatible)
			{
				float[] world = DeviceContext.WorldTransform;
				matrix = new AffineMatrix(world[0], world[1], world[2], world[3], world[4], world[5]);
			}
			Point origin = DeviceContext.WindowOrigin;
			matrix.Translate(-origin.X, -origin.Y);
			return matrix;
		}
		set
		{
			// A pure integer translation is stored as a window origin in Compatible mode. Anything
			// else switches to Advanced mode with the origin reset. For example, a translation of
			// (10,5) sets the window origin to (-10,-5).
			int dx = (int)value.Dx;
			int dy = (int)value.Dy;
			if ((FloatMatrix)value == (FloatMatrix)new AffineMatrix(dx, dy))
			{
				DeviceContext.GraphicsMode = GraphicsMode.Compatible;
				DeviceContext.WindowOrigin = new Point(-dx, -dy);
				return;
			}
			DeviceContext.GraphicsMode = GraphicsMode.Advanced;
			DeviceContext.WorldTransform = new float[] { value.M11, value.M12, value.M21, value.M22, value.Dx, value.Dy };
			DeviceContext.WindowOrigin = Point.Empty;
		}
	}

	/// <summary>
	/// Maps logical to device coordinates. It adds the window origin, scales by viewport extent
	/// over window extent, then subtracts the viewport origin. For example, a viewport of 96 over a
	/// window of 72 scales by 4/3.
	/// </summary>
	internal AffineMatrix UniversalTransform
	{
		get
		{
			AffineMatrix matrix = Transform;
			DrawTarget target = DeviceContext;
			matrix.Translate(target.WindowOrigin.X, target.WindowOrigin.Y, MatrixOrder.Append);
			Fraction scaleX = new Fraction(target.ViewportExtent.Width, target.WindowExtent.Width);
			Fraction scaleY = new Fraction(target.ViewportExtent.Height, target.WindowExtent.Height);
			matrix.Scale((float)scaleX, (float)scaleY);
			matrix.Translate(-target.ViewportOrigin.X, -target.ViewportOrigin.Y);
			return matrix;
		}
	}

	private bool IsMappingUnchanged()
	{
		DrawTarget target = DeviceContext;
		Size currentWindowExtent = target.WindowExtent;
		MappingMode2 currentMappingMode = target.MappingMode;
		Size currentViewportExtent = target.ViewportExtent;
		return currentMappingMode == mappingMode && currentWindowExtent == windowExtent && currentViewportExtent == viewportExtent;
	}

	/// <summary>
	/// Sets the viewport and window extents from a rational scale: pageScale times device units per
	/// page unit, times the current extent ratio. The result is cached so that later external
	/// changes make PageUnit report World.
	/// </summary>
	private void ApplyPageTransform()
	{
		// The scale is kept as a fraction and simplified after each multiply. This keeps the
		// numerator and denominator small enough to fit into integer extents.
		Fraction scaleX = (Fraction)pageScale;
		Fraction scaleY = scaleX;
		Fraction ratioX = new Fraction(baseViewportExtent.Width, baseWindowExtent.Width);
		Fraction ratioY = new Fraction(baseViewportExtent.Height, baseWindowExtent.Height);
		Fraction extentX, extentY;
		switch (pageUnit)
		{
			case PageUnitKind.Display:
			case PageUnitKind.Pixel:
				// Display and Pixel use the text mode; other units use the anisotropic mode, so
				// the extents take effect.
				DeviceContext.MappingMode = MappingMode2.Text;
				break;
			case PageUnitKind.Inch:
			{
				Fraction unitX = (Fraction)DpiX;
				Fraction unitY = (Fraction)DpiY;
				scaleX *= unitX;
				scaleX.Simplify();
				scaleY *= unitY;
				scaleY.Simplify();
				break;
			}
			case PageUnitKind.Millimeter:
			{
				Fraction unitX = UnitConversions.InchPerMillimeter * (Fraction)DpiX;
				Fraction unitY = UnitConversions.InchPerMillimeter * (Fraction)DpiY;
				scaleX *= unitX;
				scaleX.Simplify();
				scaleY *= unitY;
				scaleY.Simplify();
				break;
			}
			case PageUnitKind.Document:
			{
				Fraction unitX = UnitConversions.InchPerDocument * (Fraction)DpiX;
				Fraction unitY = UnitConversions.InchPerDocument * (Fraction)DpiY;
				scaleX *= unitX;
				scaleX.Simplify();
				scaleY *= unitY;
				scaleY.Simplify();
				break;
			}
			case PageUnitKind.Point:
			{
				Fraction unitX = UnitConversions.InchPerPoint * (Fraction)DpiX;
				Fraction unitY = UnitConversions.InchPerPoint * (Fraction)DpiY;
				scaleX *= unitX;
				scaleX.Simplify();
				scaleY *= unitY;
				scaleY.Simplify();
				break;
			}
			case PageUnitKind.World:
			default:
				throw new NotSupportedException();
		}
		if (pageUnit != PageUnitKind.Pixel && pageUnit != PageUnitKind.Display)
			DeviceContext.MappingMode = MappingMode2.Anisotropic;
		extentX = scaleX * ratioX;
		extentX.Simplify();
		extentY = scaleY * ratioY;
		extentY.Simplify();
		// The simplified fraction is split across the two extents. For example, 4/3 gives a
		// viewport extent of 4 and a window extent of 3.
		DeviceContext.ViewportExtent = new Size(extentX.Numerator, extentY.Numerator);
		DeviceContext.WindowExtent = new Size(extentX.Denominator, extentY.Denominator);
		windowExtent = DeviceContext.WindowExtent;
		viewportExtent = DeviceContext.ViewportExtent;
		mappingMode = DeviceContext.MappingMode;
	}

	/// <summary>
	/// Returns World whenever the device context's mapping has been changed outside this wrapper.
	/// That state sticks, and the PageUnit and PageScale setters then always throw.
	/// </summary>
	public PageUnitKind PageUnit
	{
		get
		{
			if (pageUnit != PageUnitKind.World)
			{
				if (IsMappingUnchanged())
				{
					return pageUnit;
				}
				pageUnit = PageUnitKind.World;
			}
			return PageUnitKind.World;
		}
		set
		{
			if (PageUnit == PageUnitKind.World)
			{
				throw new NotSupportedException();
			}
			if (pageUnit != value)
			{
				pageUnit = value;
				ApplyPageTransform();
			}
		}
	}

	/// <summary>
	/// Reports 0 under World, which matches the scale of 0 that FromGdiplusGraphics treats as
	/// default.
	/// </summary>
	public float PageScale
	{
		get
		{
			if (PageUnit == PageUnitKind.World)
			{
				return 0f;
			}
			return pageScale;
		}
		set
		{
			if (PageUnit == PageUnitKind.World)
			{
				throw new NotSupportedException();
			}
			if (pageScale != value)
			{
				pageScale = value;
				ApplyPageTransform();
			}
		}
	}

	public float DpiX
	{
		get
		{
			return DeviceContext.PixelsPerInchX;
		}
	}

	public float DpiY
	{
		get
		{
			return DeviceContext.PixelsPerInchY;
		}
	}

	/// <summary>
	/// Uses an int.MaxValue layout width and the measured text height so text placed at a point is
	/// effectively unbounded.
	/// </summary>
	public void DrawString(string text, GdiFont font, BrushBase brush, Point location, StringFormat2 format)
	{
		Size textSize = MeasureString(text, font, new Size(int.MaxValue, int.MaxValue), format);
		DrawString(text, font, brush, new Rectangle(location, new Size(int.MaxValue, textSize.Height)), format);
	}

	public void DrawString(string text, GdiFont font, BrushBase brush, Rectangle layout, StringFormat2 format)
	{
		TextFormatFlags2 flags = ToTextFormatFlags(format);
		nint oldFont = DeviceContext.SelectObject(font.Handle);
		// Far and Center vertical alignment are done by hand for multiline text. The layout is
		// shifted by the measured height. For example, with a height of 100 and text 40 high,
		// centering moves Y down by 30.
		if ((format.FormatFlags & StringFormatFlags.MultiLine) != 0 && format.LineAlignment != StringAlignment.Near)
		{
			Size textSize = DeviceContext.MeasureText(text, layout.Size, flags);
			switch (format.LineAlignment)
			{
				case StringAlignment.Center:
					layout.Y += (layout.Height - textSize.Height) / 2;
					break;
				case StringAlignment.Far:
					layout.Y = layout.Bottom - textSize.Height;
					break;
			}
		}
		// Only brushes with a single color can draw text. The foreground color is restored
		// afterwards, and the font is always reselected at the end.
		if (brush is FrameBrush)
		{
			Color oldColor = DeviceContext.SetForegroundColor((brush as FrameBrush).Color);
			DeviceContext.DrawText(text, layout, flags);
			DeviceContext.ForegroundColor = oldColor;
		}
		else if (brush is SolidColorBrush)
		{
			Color oldColor = DeviceContext.SetForegroundColor((brush as SolidColorBrush).Color);
			DeviceContext.DrawText(text, layout, flags);
			DeviceContext.ForegroundColor = oldColor;
		}
		else
		{
			throw new NotSupportedException();
		}
		DeviceContext.SelectObject(oldFont);
	}

	public Size MeasureString(string text, GdiFont font, Size layoutSize, StringFormat2 format)
	{
		TextFormatFlags2 flags = ToTextFormatFlags(format);
		nint oldFont = DeviceContext.SelectObject(font.Handle);
		Size size = DeviceContext.MeasureText(text, layoutSize, flags);
		DeviceContext.SelectObject(oldFont);
		return size;
	}

	/// <summary>
	/// Converts the format to text-drawing flags. Vertical text and non-uniform tab modes throw
	/// NotSupportedException.
	/// </summary>
	private TextFormatFlags2 ToTextFormatFlags(StringFormat2 format)
	{
		TextFormatFlags2 flags = TextFormatFlags2.Default;
		if ((format.FormatFlags & StringFormatFlags.Vertical) != 0)
		{
			throw new NotSupportedException();
		}
		switch (format.Alignment)
		{
			case StringAlignment.Near:
				flags |= TextFormatFlags2.Default;
				break;
			case StringAlignment.Center:
				flags |= TextFormatFlags2.HorizontalCenter;
				break;
			case StringAlignment.Far:
				flags |= TextFormatFlags2.Right;
				break;
		}
		switch (format.LineAlignment)
		{
			case StringAlignment.Near:
				flags |= TextFormatFlags2.Default;
				break;
			case StringAlignment.Center:
				flags |= TextFormatFlags2.VerticalCenter;
				break;
			case StringAlignment.Far:
				flags |= TextFormatFlags2.Bottom;
				break;
		}
		if ((format.FormatFlags & StringFormatFlags.MultiLine) != 0)
		{
			if ((format.FormatFlags & StringFormatFlags.NoWrap) == 0)
			{
				flags |= TextFormatFlags2.WordBreak;
				if ((format.FormatFlags & StringFormatFlags.LineLimit) == 0)
				{
					flags |= TextFormatFlags2.TextBoxControl;
				}
			}
		}
		else
		{
			flags |= TextFormatFlags2.SingleLine;
		}
		if ((format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
		{
			flags |= TextFormatFlags2.RightToLeft;
		}
		if ((format.FormatFlags & StringFormatFlags.NoClip) != 0)
		{
			flags |= TextFormatFlags2.NoClipping;
		}
		if ((format.FormatFlags & StringFormatFlags.ExpandTabs) != 0)
		{
			flags |= TextFormatFlags2.TabStop;
			int firstTabOffset;
			TabMode tabMode;
			int[] tabStops = format.GetTabStops(out firstTabOffset, out tabMode);
			if (tabMode == TabMode.Character)
			{
				// A single uniform tab stop below 255 with no first offset is packed into bits 8
				// and up of the flags. Other tab layouts keep the default tab width.
				if (tabStops != null && tabStops.Length == 1 && tabStops[0] < 255 && firstTabOffset == 0)
				{
					// For example, a stop of 4 adds 0x400 to the flags.
					flags |= (TextFormatFlags2)(tabStops[0] << 8);
				}
			}
			else
			{
				throw new NotSupportedException();
			}
		}
		if ((format.FormatFlags & StringFormatFlags.ExpandTabs) != 0)
		{
			flags |= TextFormatFlags2.ExpandTabs;
		}
		switch (format.HotkeyPrefix)
		{
			case HotkeyPrefix2.None:
				flags |= TextFormatFlags2.NoPrefix;
				break;
			case HotkeyPrefix2.Hide:
				flags |= TextFormatFlags2.HidePrefix;
				break;
		}
		switch (format.Trimming)
		{
			case StringTrimming.EllipsisCharacter:
				flags |= TextFormatFlags2.EndEllipsis;
				break;
			case StringTrimming.EllipsisPath:
				flags |= TextFormatFlags2.PathEllipsis;
				break;
			case StringTrimming.EllipsisWord:
				flags |= TextFormatFlags2.WordEllipsis;
				break;
			case StringTrimming.None:
			case StringTrimming.Character:
			case StringTrimming.Word:
				break;
		}
		return flags;
	}

	/// <summary>
	/// A shared instance backed by a placeholder image target. It is never disposed here.
	/// </summary>
	public static readonly DeviceGraphics DefaultGraphics = new DeviceGraphics(new PlaceholderImageGraphics());

	private sealed class StateRestorer
	{
		public DeviceGraphics graphics;
		public SavedState state;

		internal void RestoreState(object sender, EventArgs e)
		{
			graphics.DeviceContext.Restore(state);
		}
	}

	private sealed class RegionStateRestorer
	{
		public DeviceGraphics graphics;
		public ClipRegion region;
		public Region gdiPlusRegion;
		public nint regionHandle;
		public SavedState state;

		/// <summary>
		/// The device context is restored first. The clip region wrapper, the HRGN and the GDI+
		/// Region are then released in turn.
		/// </summary>
		internal void RestoreAndRelease(object sender, EventArgs e)
		{
			graphics.DeviceContext.Restore(state);
			region.Dispose();
			gdiPlusRegion.ReleaseHrgn(regionHandle);
			gdiPlusRegion.Dispose();
		}
	}
}
