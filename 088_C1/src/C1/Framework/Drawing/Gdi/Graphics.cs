/*
 * Wraps a DeviceContext in a drawing surface modelled on System.Drawing.Graphics, covering
 * clipping, pen and brush drawing, block copies, text, world transforms and page units. Shape
 * calls hand the context to the Pen or Brush, which does the drawing. Text calls select the Font
 * into the context around each call and put the previous object back afterwards. ApplyPageMapping
 * turns page unit and scale into window and viewport extents and records what the context ends up
 * holding; PageUnit compares those records with the context on each read and reports Complex for
 * good once something else has changed them. FromGdiplusGraphics wraps a System.Drawing.Graphics,
 * copies its transform, page mapping and clip, and stores a handler that Dispose runs to restore
 * the saved context state before the context itself is disposed.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using C1.Framework.Drawing.Gdi.DeviceContexts;
using C1.Framework.Mathematics;

namespace C1.Framework.Drawing.Gdi
{
    internal sealed class Graphics : MarshalByRefObject, IDisposable
	{
		private DeviceContext deviceContext;
		
		/// <summary>
		/// Each read raises deviceContextAccessing first when a handler is set, and the members
		/// below read this property rather than the field, so a single call can raise it several
		/// times.
		/// </summary>
		public DeviceContext DeviceContext
        {
			get
            {
				if (deviceContextAccessing != null)
				{
					deviceContextAccessing(this, EventArgs.Empty);
				}
				return deviceContext;
			}
		}

		private EventHandler deviceContextAccessing;
		/// <summary>
		/// Assigned only by FromGdiplusGraphics; Dispose runs it before the context is disposed, so
		/// it can still restore saved state through that context.
		/// </summary>
		private EventHandler disposingHandler;
		private GraphicsUnit pageUnit = GraphicsUnit.Pixel;
		private float pageScale = 1.0F;
		/// <summary>
		/// The extents and mapping mode as last written by the constructor or ApplyPageMapping;
		/// IsMappingValid compares the live context against these copies.
		/// </summary>
		private Size windowExtent;
		private Size viewportExtent;
		private MappingMode mappingMode;
		/// <summary>
		/// The extents the context had when it was wrapped; ApplyPageMapping multiplies the unit
		/// scale by their ratio, so each page unit is applied to the original mapping instead of to
		/// the previous page unit.
		/// </summary>
		private readonly Size baseWindowExtent;
		private readonly Size baseViewportExtent;

		/// <summary>
		/// Seeding the recorded mapping from the context keeps IsMappingValid true, and PageUnit at
		/// Pixel, until the mapping is changed.
		/// </summary>
		public Graphics(DeviceContext deviceContext)
        {
			this.deviceContext = deviceContext;
			windowExtent = deviceContext.WindowExtent;
			viewportExtent = deviceContext.ViewportExtent;
			baseWindowExtent = windowExtent;
			baseViewportExtent = viewportExtent;
			mappingMode = deviceContext.MappingMode;
		}

		/// <summary>
		/// Dispose(false) touches nothing, so a wrapper that is only finalized leaves its context,
		/// saved state and handler alone.
		/// </summary>
		~Graphics()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			GC.SuppressFinalize(this);
			Dispose(true);
		}

		private void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The handler runs before DeviceContext.Dispose because it restores saved state
				// through that same context.
				if (disposingHandler != null)
				{
					disposingHandler(this, EventArgs.Empty);
				}
				DeviceContext.Dispose();
			}
		}
        
		/// <summary>
		/// This is the box as the context reports it; unlike GetClip, no ViewTransform is attached.
		/// </summary>
		public Rectangle ClipBound
        {
			get
            {
				return DeviceContext.GetClippingBox();
			}
		}
        
		public Region GetClip()
        {
			var region = new Region(DeviceContext.ClippingRegion);
			var transform = ViewTransform;
			// An identity view leaves region coordinates unchanged, so the transform is cleared
			// instead of being set to the unit matrix.
			if (transform == TransformMatrix.Unit)
			{
				region.Transform = null;
			}
			else
			{
				region.Transform = transform;
			}
			return region;
		}
        
		public void IntersectClip(Rectangle rectangle)
        {
			SetClip(rectangle, CombineMode.Intersect);
		}
        
		public void IntersectClip(Region region)
        {
			SetClip(region, CombineMode.Intersect);
		}
        
		public void ExcludeClip(Rectangle rectangle)
        {
			SetClip(rectangle, CombineMode.Exclude);
		}
        
		public void ExcludeClip(Region region)
        {
			SetClip(region, CombineMode.Exclude);
		}
        
		public void SetClip(Region region)
        {
			SetClip(region, CombineMode.Replace);
		}
        
		public void SetClip(Rectangle rectangle)
        {
			SetClip(rectangle, CombineMode.Replace);
		}

		/// <summary>
		/// Rectangles go to the context as given; unlike the region overload, no ViewTransform is
		/// applied here.
		/// </summary>
		public void SetClip(Rectangle rectangle, CombineMode combineMode)
        {
			DeviceContext.Clip(rectangle, combineMode);
		}
        
		public void SetClip(Region region, CombineMode combineMode)
        {
			var transform = ViewTransform;
			// With an identity view the caller's region handle is passed straight through.
			if (transform == TransformMatrix.Unit)
			{
				DeviceContext.SetClippingRegion(region.RawHandle, combineMode);
			}
			else
			{
				using (var region1 = new Region(region.RawHandle))
				{
					// Otherwise the region is split into rectangles, each rectangle's corners are
					// mapped through ViewTransform, and the resulting polygons are unioned, so
					// rotations and shears produce non-rectangular clips.
					var rectangles = Region.Scan(region1);
					region1.MakeEmpty();
					foreach (var r in rectangles)
					{
						// Corners in the order top-left, bottom-left, bottom-right, top-right,
						// which gives CreatePolygonRegion a closed quadrilateral.
						Point[] points = new Point[] { r.Location, new Point(r.Left, r.Bottom), new Point(r.Right, r.Bottom), new Point(r.Right, r.Top) };
						for (int k = 0; k < 4; k++)
						{
							Coordinate coord = (Coordinate)points[k];
							points[k] = (Point)transform.Transform(coord);
						}
						using (var region2 = Region.CreatePolygonRegion(points))
						{
							region1.Union(region2);
						}
					}
					DeviceContext.SetClippingRegion(region1.RawHandle, combineMode);
				}
			}
		}
        
		public void TranslateClip(int dx, int dy)
        {
			DeviceContext.TranslateClippingRegion(dx, dy);
		}

		public void DrawLine(Pen pen, Point startPoint, Point endPoint)
        {
			pen.DrawLine(DeviceContext, startPoint, endPoint);
		}

		public void DrawBezier(Pen pen, Point startPoint, Point controlPoint1, Point controlPoint2, Point endPoint)
        {
			pen.DrawBezier(DeviceContext, startPoint, controlPoint1, controlPoint2, endPoint);
		}
        
		public void DrawRectangle(Pen pen, Rectangle rectangle)
        {
			pen.DrawRectangle(DeviceContext, rectangle);
		}
        
		public void DrawEllipse(Pen pen, Rectangle rectangle)
        {
			pen.DrawEllipse(DeviceContext, rectangle);
		}

		public void DrawArc(Pen pen, Rectangle rectangle, float startAngle, float sweepAngle)
        {
			pen.DrawArc(DeviceContext, rectangle, startAngle, sweepAngle);
		}
        
		public void DrawLines(Pen pen, Point[] points)
        {
			pen.DrawPolyLine(DeviceContext, points);
		}

		public void DrawBeziers(Pen pen, Point[] points)
        {
			pen.DrawPolyBezier(DeviceContext, points);
		}

		public void FillRectangle(Brush brush, Rectangle rectangle)
        {
			brush.PaintRectangle(DeviceContext, rectangle);
		}
        
		public void FillEllipse(Brush brush, Rectangle rectangle)
        {
			brush.PaintEllipse(DeviceContext, rectangle);
		}
        
		public void FillPie(Brush brush, Rectangle rectangle, float startAngle, float sweepAngle)
        {
			brush.PaintPie(DeviceContext, rectangle, startAngle, sweepAngle);
		}

		public void FillPolygon(Brush brush, Point[] points)
        {
			brush.PaintPolygon(DeviceContext, points);
		}
        
		public void FillRegion(Brush brush, Region region)
        {
			brush.PaintRegion(DeviceContext, region);
		}

		/// <summary>
		/// Pixels are copied from the other wrapper's context into this one with a plain source
		/// copy; passing this wrapper copies within the same surface, as Scroll does.
		/// </summary>
		public void Copy(Graphics graphics, Rectangle destRectangle, Point srcPoint)
        {
			DeviceContext.Copy(graphics.DeviceContext, destRectangle, srcPoint, RasterOperationCode.SourceCopy);
		}
        
		public void Copy(Graphics graphics, Rectangle destRectangle, Rectangle srcRectangle)
        {
			DeviceContext.Copy(graphics.DeviceContext, destRectangle, srcRectangle, RasterOperationCode.SourceCopy);
		}
        
		/// <summary>
		/// The returned System.Drawing.Graphics is created on this context's handle, and the caller
		/// disposes it.
		/// </summary>
		public static System.Drawing.Graphics ToGdiplusGraphics(Graphics graphics)
        {
			return System.Drawing.Graphics.FromHdc(graphics.DeviceContext.Handle);
		}
        
		public static Graphics FromGdiplusGraphics(System.Drawing.Graphics gdiplusGraphics)
        {
			// Two probe points are converted from device to page space; if (100, 100) does not
			// come back unchanged, a page mapping is in effect.
			var points = new System.Drawing.Point[]
            {
                new(100, 100),
                new(0, 0)
            };
			gdiplusGraphics.TransformPoints(System.Drawing.Drawing2D.CoordinateSpace.Device, System.Drawing.Drawing2D.CoordinateSpace.Page, points);
			float scale = gdiplusGraphics.PageScale;
			System.Drawing.GraphicsUnit unit = gdiplusGraphics.PageUnit;
			TransformMatrix transform = (TransformMatrix)gdiplusGraphics.Transform;
			RectangleF clipBounds = gdiplusGraphics.ClipBounds;
			Graphics graphics1 = new Graphics(new GdiplusGraphicDeviceContext(gdiplusGraphics));
			// Mapping state is copied over only when one of the four checks differs from the
			// listed value; otherwise the wrapper is returned as created, with no disposing
			// handler.
			if (points[0] != new System.Drawing.Point(100, 100) || unit != System.Drawing.GraphicsUnit.Pixel || scale != 0.0f || transform != TransformMatrix.Unit)
			{
				// The saved state lets Dispose undo the transform, page mapping and clip applied
				// below.
				var state = graphics1.DeviceContext.Save();
				graphics1.Transform = transform;
				graphics1.PageScale = scale;
				graphics1.PageUnit = (GraphicsUnit)unit;
				// The float clip bounds are truncated to ints, so an X of 10.7 becomes 10, and the
				// result is intersected with the context's clip.
				graphics1.SetClip(new Rectangle((int)clipBounds.X, (int)clipBounds.Y, (int)clipBounds.Width, (int)clipBounds.Height), CombineMode.Intersect);
				graphics1.disposingHandler = (obj, args) => graphics1.DeviceContext.Restore(state);
			}
			return graphics1;
		}

		public static Graphics FromGdiplusGraphics(System.Drawing.Graphics gdiplusGraphics, bool keptClipRegion)
        {
			// Without keptClipRegion, the other overload carries over only the clip's bounding
			// rectangle.
			if (!keptClipRegion)
			{
				return FromGdiplusGraphics(gdiplusGraphics);
			}
			var points = new [] 
            {
                new System.Drawing.Point(100, 100),
                new System.Drawing.Point(0, 0)
            };
			gdiplusGraphics.TransformPoints(System.Drawing.Drawing2D.CoordinateSpace.Device, System.Drawing.Drawing2D.CoordinateSpace.Page, points);
			float scale = gdiplusGraphics.PageScale;
			System.Drawing.GraphicsUnit unit = gdiplusGraphics.PageUnit;
			TransformMatrix transform = (TransformMatrix)gdiplusGraphics.Transform;
			bool hasTransform = points[0] != new System.Drawing.Point(100, 100) || unit != System.Drawing.GraphicsUnit.Pixel || scale != 0.0f || transform != TransformMatrix.Unit;
			System.Drawing.Region gdiPlusRegion = null;
			IntPtr regionHandle= IntPtr.Zero;
			Region region = null;
			if (hasTransform)
			{
				// The full clip is fetched as a native region handle only when the mapping needs
				// copying; the handle and both region objects stay alive until Dispose.
				gdiPlusRegion = gdiplusGraphics.Clip;
				regionHandle = gdiPlusRegion.GetHrgn(gdiplusGraphics);
				region = new Region(regionHandle);
			}
			Graphics graphics = new Graphics(new GdiplusGraphicDeviceContext(gdiplusGraphics));
			if (hasTransform)
			{
				var state = graphics.DeviceContext.Save();
				graphics.Transform = transform;
				graphics.PageUnit = (GraphicsUnit)unit;
				graphics.PageScale = scale;
				// This is set after the transform and page mapping, so SetClip maps the region
				// through the new ViewTransform.
				graphics.SetClip(region, CombineMode.Intersect);
				// Cleanup runs in order: restore the saved state, dispose the wrapper region,
				// release the native handle back to the GDI+ region, then dispose that region.
				graphics.disposingHandler = (object sender, EventArgs e) =>
				{
					graphics.DeviceContext.Restore(state);
					region.Dispose();
					gdiPlusRegion.ReleaseHrgn(regionHandle);
					gdiPlusRegion.Dispose();
				};
			}
			return graphics;
		}

		/// <summary>
		/// A shared instance over a DummyDeviceContext.
		/// </summary>
		public static readonly Graphics Default = new Graphics(new DummyDeviceContext());

		public void Scroll(int dx, int dy, Rectangle rectangle)
        {
			// An empty rectangle or a zero offset leaves the surface untouched.
			if (!rectangle.IsEmpty && (dx != 0 || dy != 0))
			{
				var state = DeviceContext.Save();
				// Clipping to the source keeps the shifted copy inside it. With rectangle
				// (0,0,100,50) and dy = 10, the block lands at (0,10,100,50), its bottom 10 rows
				// are cut off and the top 10 rows keep their old pixels; the Restore drops this
				// temporary clip.
				IntersectClip(rectangle);
				Copy(this, new Rectangle(rectangle.X + dx, rectangle.Y + dy, rectangle.Width, rectangle.Height), rectangle.Location);
				DeviceContext.Restore(state);
			}
		}

		public void TranslateTransform(int dx, int dy)
        {
			// The window origin moves by the negated offset. At a 1:1 mapping, dx = 5 moves the
			// origin from 0 to -5, so drawing at x = 0 lands at device x = 5.
			System.Drawing.Point windowOrigin = DeviceContext.WindowOrigin;
			windowOrigin.Offset(-dx, -dy);
			DeviceContext.WindowOrigin = windowOrigin;
		}

		public TransformMatrix Transform
		{
			get
            {
				// In compatible graphics mode the world transform is not read and the matrix
				// starts as identity; in both modes the window origin is folded in as a
				// translation.
				TransformMatrix transform = TransformMatrix.Unit;
				if (DeviceContext.GraphicsMode != GraphicsMode.Compatible)
				{
					float[] ptrs = DeviceContext.WorldTransform;
					transform = new TransformMatrix(ptrs[0], ptrs[1], ptrs[2], ptrs[3], ptrs[4], ptrs[5]);
				}
				System.Drawing.Point windowOrigin = DeviceContext.WindowOrigin;
				transform.Translate(-windowOrigin.X, -windowOrigin.Y);
				return transform;
			}
			set
            {
				// The offsets are truncated to ints. A value equal to TransformMatrix(dx, dy) uses
				// compatible mode and the window origin; anything else switches to advanced mode
				// with a full world transform and a zero window origin, so the offset is not
				// applied a second time through the origin.
				int dx = (int)value.Dx;
				int dy = (int)value.Dy;
				if (value == new TransformMatrix(dx, dy))
				{
					DeviceContext.GraphicsMode = GraphicsMode.Compatible;
					DeviceContext.WindowOrigin = new System.Drawing.Point(-dx, -dy);
				}
				else
				{
					DeviceContext.GraphicsMode = GraphicsMode.Advance;
					DeviceContext.WorldTransform = new float[] { value.M11, value.M12, value.M21, value.M22, value.Dx, value.Dy };
					DeviceContext.WindowOrigin = System.Drawing.Point.Empty;
				}
			}
		}

		internal TransformMatrix ViewTransform
		{
			get
            {
				// Starts from Transform, adds back the window origin, then applies the
				// viewport-to-window extent ratio and the viewport origin; a viewport width of 200
				// over a window width of 100 gives an X scale of 2.
				TransformMatrix transform1 = Transform;
				DeviceContext deviceContext1 = DeviceContext;
				transform1.Translate(deviceContext1.WindowOrigin.X, deviceContext1.WindowOrigin.Y, TransformOrder.Append);
				var scaleX = new Fraction<int>(deviceContext1.ViewportExtent.Width, deviceContext1.WindowExtent.Width);
				var scaleY = new Fraction<int>(deviceContext1.ViewportExtent.Height, deviceContext1.WindowExtent.Height);
				transform1.Scale((float)scaleX, (float)scaleY);
				transform1.Translate(-deviceContext1.ViewportOrigin.X, -deviceContext1.ViewportOrigin.Y);
				return transform1;
			}
		}

		private bool IsMappingValid()
        {
			var deviceContext = DeviceContext;
			var windowExtent = deviceContext.WindowExtent;
			var mappingMode = deviceContext.MappingMode;
			var viewportExtent = deviceContext.ViewportExtent;
			if (mappingMode == this.mappingMode && windowExtent == this.windowExtent && viewportExtent == this.viewportExtent)
			{
				return true;
			}
			return false;
		}

		private void ApplyPageMapping()
		{
			// numerator carries the X factor and denominator the Y factor; both start from
			// pageScale and then gain the unit's DPI conversion.
			Fraction<int> numerator = (Fraction<int>)pageScale;
			Fraction<int> denominator = numerator;
			var scaleX = new Fraction<int>(baseViewportExtent.Width, baseWindowExtent.Width);
			var scaleY = new Fraction<int>(baseViewportExtent.Height, baseWindowExtent.Height);
			switch (pageUnit)
			{
				case GraphicsUnit.Display:
				case GraphicsUnit.Pixel:
					// Pixel and Display add no DPI factor, so only the scale and the base extent
					// ratio apply.
					DeviceContext.MappingMode = MappingMode.Text;
					break;
				case GraphicsUnit.Inch:
					{
						// With PageScale 1, DpiX 96 and equal base extents, zoomX simplifies to
						// 96/1, so the viewport width becomes 96 and the window width 1, and one
						// inch unit spans 96 device pixels.
						Fraction<int> dpiX = (Fraction<int>)DpiX;
						Fraction<int> dpiY = (Fraction<int>)DpiY;
						numerator *= dpiX;
						numerator.Simplify();
						denominator *= dpiY;
						denominator.Simplify();
						break;
					}
				case GraphicsUnit.Millimeter:
					{
						Fraction<int> dpiX = MeasureConversionTable.InchPerMillimeter * (Fraction<int>)DpiX;
						Fraction<int> dpiY = MeasureConversionTable.InchPerMillimeter * (Fraction<int>)DpiY;
						numerator *= dpiX;
						numerator.Simplify();
						denominator *= dpiY;
						denominator.Simplify();
						break;
					}
				case GraphicsUnit.Document:
					{
						Fraction<int> dpiX = MeasureConversionTable.InchPerDocument * (Fraction<int>)DpiX;
						Fraction<int> dpiY = MeasureConversionTable.InchPerDocument * (Fraction<int>)DpiY;
						numerator *= dpiX;
						numerator.Simplify();
						denominator *= dpiY;
						denominator.Simplify();
						break;
					}
				case GraphicsUnit.Point:
					{
						Fraction<int> dpiX = MeasureConversionTable.InchPerPoint * (Fraction<int>)DpiX;
						Fraction<int> dpiY = MeasureConversionTable.InchPerPoint * (Fraction<int>)DpiY;
						numerator *= dpiX;
						numerator.Simplify();
						denominator *= dpiY;
						denominator.Simplify();
						break;
					}
				case GraphicsUnit.Complex:
				default:
					// Complex cannot be set, and any unlisted unit is rejected before the context
					// is changed.
					throw new NotSupportedException();
			}
			if (pageUnit != GraphicsUnit.Pixel && pageUnit != GraphicsUnit.Display)
				DeviceContext.MappingMode = MappingMode.Anisotropic;
			var zoomX = numerator * scaleX;
			zoomX.Simplify();
			var zoomY = denominator * scaleY;
			zoomY.Simplify();
			DeviceContext.ViewportExtent = new Size(zoomX.Numerator, zoomY.Numerator);
			DeviceContext.WindowExtent = new Size(zoomX.Denominator, zoomY.Denominator);
			// The recorded values are read back from the context rather than taken from zoomX and
			// zoomY, so IsMappingValid compares against what the context actually holds.
			windowExtent = DeviceContext.WindowExtent;
			viewportExtent = DeviceContext.ViewportExtent;
			mappingMode = DeviceContext.MappingMode;
		}
        
		public GraphicsUnit PageUnit
		{
			get
            {
				// Once the context's mapping differs from the recorded one, the field becomes
				// Complex and stays that way, since both setters throw on Complex.
				if (pageUnit != GraphicsUnit.Complex)
				{
					if (IsMappingValid())
					{
						return pageUnit;
					}
					pageUnit = GraphicsUnit.Complex;
				}
				return GraphicsUnit.Complex;
			}
			set
            {
				if (PageUnit == GraphicsUnit.Complex)
				{
					throw new NotSupportedException();
				}
				// Setting the current unit is a no-op and does not rewrite the mapping.
				if (pageUnit != value)
				{
					pageUnit = value;
					ApplyPageMapping();
				}
			}
		}

		public float PageScale
		{
			get
            {
				// A Complex mapping has no single scale, and it is reported as 0.
				if (PageUnit == GraphicsUnit.Complex)
				{
					return 0.0f;
				}
				return pageScale;
			}
			set
            {
				if (PageUnit == GraphicsUnit.Complex)
				{
					throw new NotSupportedException();
				}
				if (pageScale != value)
				{
					pageScale = value;
					ApplyPageMapping();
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

		public void DrawString(string s, Font font, Brush brush, Point point, StringFormat format)
        {
			// A point origin becomes a layout box of int.MaxValue width and the measured text
			// height, which in practice does not limit the text.
			Size textSize = MeasureString(s, font, new Size(int.MaxValue, int.MaxValue), format);
			DrawString(s, font, brush, new Rectangle(point, new Size(int.MaxValue, textSize.Height)), format);
		}
        
		public void DrawString(string s, Font font, Brush brush, Rectangle layoutRectangle, StringFormat format)
        {
			TextFormat textFormat = ToTextFormat(format);
			IntPtr oldObject = DeviceContext.SelectObject(font.Handle);
			// For multi-line text with center or far line alignment, the layout rectangle is moved
			// here using the measured height. A 100-high box holding 40-high text moves down 30
			// when centered, or its top moves to Bottom - 40 when far.
			if ((format.FormatFlags & StringFormatFlags.MultiLine) != 0 && format.LineAlignment != StringAlignment.Near)
			{
				Size textSize = DeviceContext.MeasureText(s, layoutRectangle.Size, textFormat);
				switch (format.LineAlignment)
				{
					case StringAlignment.Center:
						layoutRectangle.Y += (layoutRectangle.Height - textSize.Height) / 2;
						break;
					case StringAlignment.Far:
						layoutRectangle.Y = layoutRectangle.Bottom - textSize.Height;
						break;
				}
			}
			// Only the color of a SolidBrush or ColorBrush is used, as the text foreground color,
			// and the previous color is put back after drawing; any other brush throws.
			if (brush is SolidBrush)
			{
				Color color = DeviceContext.SetForegroundColor((brush as SolidBrush).Color);
				DeviceContext.DrawText(s, layoutRectangle, textFormat);
				DeviceContext.ForegroundColor = color;
			}
			else if (brush is ColorBrush)
			{
				Color color = DeviceContext.SetForegroundColor((brush as ColorBrush).Color);
				DeviceContext.DrawText(s, layoutRectangle, textFormat);
				DeviceContext.ForegroundColor = color;
			}
			else
			{
				throw new NotSupportedException();
			}
			// Reselecting the previous object leaves the context with the font it had before the
			// call.
			DeviceContext.SelectObject(oldObject);
		}

		public Size MeasureString(string s, Font font, Size layoutArea, StringFormat format)
        {
			TextFormat textFormat = ToTextFormat(format);
			// The font is selected only for the measurement and swapped back out afterwards.
			IntPtr oldObject = DeviceContext.SelectObject(font.Handle);
			Size textSize = DeviceContext.MeasureText(s, layoutArea, textFormat);
			DeviceContext.SelectObject(oldObject);
			return textSize;
		}

		private TextFormat ToTextFormat(StringFormat format)
        {
			TextFormat textFormat = TextFormat.Default;
			// Vertical text has no mapping and throws.
			if ((format.FormatFlags & StringFormatFlags.Vertical) != 0)
			{
				throw new NotSupportedException();
			}
			switch (format.Alignment)
			{
				case StringAlignment.Near:
					textFormat |= TextFormat.Default;
					break;
				case StringAlignment.Center:
					textFormat |= TextFormat.HorizontalCenter;
					break;
				case StringAlignment.Far:
					textFormat |= TextFormat.Right;
					break;
			}
			switch (format.LineAlignment)
			{
				case StringAlignment.Near:
					textFormat |= TextFormat.Default;
					break;
				case StringAlignment.Center:
					textFormat |= TextFormat.VerticalCenter;
					break;
				case StringAlignment.Far:
					textFormat |= TextFormat.Bottom;
					break;
			}
			// Multi-line text breaks at words unless NoWrap is set, and also gets
			// NoFullWidthCharacterBreak when WordWrap is not set; text not marked MultiLine is
			// drawn on a single line.
			if ((format.FormatFlags & StringFormatFlags.MultiLine) != 0)
			{
				if ((format.FormatFlags & StringFormatFlags.NoWrap) == 0)
				{
					textFormat |= TextFormat.WordBreak;
					if ((format.FormatFlags & StringFormatFlags.WordWrap) == 0)
					{
						textFormat |= TextFormat.NoFullWidthCharacterBreak;
					}
				}
			}
			else
			{
				textFormat |= TextFormat.SingleLine;
			}
			if ((format.FormatFlags & StringFormatFlags.LineLimit) != 0)
			{
				textFormat |= TextFormat.EditControl;
			}
			if ((format.FormatFlags & StringFormatFlags.NoClip) != 0)
			{
				textFormat |= TextFormat.NoClip;
			}
			if ((format.FormatFlags & StringFormatFlags.ExpandTabs) != 0)
			{
				textFormat |= TextFormat.ExpandTabs;
				int firstTabOffset;
				TabUnit unit;
				// Only character-based tab stops are accepted. A single stop below 255 with no
				// first offset is packed into bits 8 and up along with the TabStop flag, so a stop
				// of 4 adds 4 << 8 = 1024; any other stop list keeps only ExpandTabs.
				int[] tabs = format.GetTabStops(out firstTabOffset, out unit);
				if (unit == TabUnit.Character)
				{
					if (tabs != null && tabs.Length == 1 && tabs[0] < 255 && firstTabOffset == 0)
					{
						textFormat = (TextFormat)((int)textFormat | (int)TextFormat.TabStop | (tabs[0] << 8));
					}
				}
				else
				{
					throw new NotSupportedException();
				}
			}
			if ((format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
			{
				textFormat |= TextFormat.RightToLeft;
			}
			// HotkeyPrefix.Show adds no flag.
			switch (format.HotkeyPrefix)
			{
				case HotkeyPrefix.None:
					textFormat |= TextFormat.NoPrefix;
					break;
				case HotkeyPrefix.Hide:
					textFormat |= TextFormat.HidePrefix;
					break;
			}
			// Only the ellipsis trimming modes map to flags; every other trimming mode adds
			// nothing.
			switch (format.Trimming)
			{
				case StringTrimming.EllipsisWord:
					textFormat |= TextFormat.WordEllipsis;
					break;
				case StringTrimming.EllipsisPath:
					textFormat |= TextFormat.PathEllipsis;
					break;
				case StringTrimming.EllipsisCharacter:
					textFormat |= TextFormat.EndEllipsis;
					break;
			}
			return textFormat;
		}
	}
}
