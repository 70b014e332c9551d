/*
 * Wraps one device context and forwards drawing, filling, clipping, copying and text calls to it,
 * reading it through the DeviceContext property, which first raises _deviceContextLock when that
 * handler is set. Page unit and page scale are turned into a mapping mode and window and viewport
 * extents by SyncToDeviceContext; a snapshot taken after each sync lets PageUnit detect outside
 * changes and then report Complex for good. FromGdiplusGraphics wraps a GDI+ graphics, copies its
 * transform, page settings and clip onto the device context, and stores a _disposer that restores
 * the saved context state when Dispose is called.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using GrapeCity.Framework.Spread.InputMan.CellType.Mathematics;
using Font = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Font;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi
{
    using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts;
	internal sealed class Graphics : MarshalByRefObject, IDisposable
	{
		#region static field
		/// <summary>
		/// Shared instance over a DummyDeviceContext.
		/// </summary>
		public static readonly Graphics Default = new Graphics(new DeviceContexts.DummyDeviceContext());
		#endregion

		#region field
		DeviceContexts.DeviceContext _deviceContext;
		/// <summary>
		/// Raised before every read of DeviceContext when not null.
		/// </summary>
		EventHandler _deviceContextLock;
		/// <summary>
		/// Run by Dispose(true) before the device context is disposed; the FromGdiplusGraphics
		/// overloads set it to restore saved state and free clip resources.
		/// </summary>
		EventHandler _disposer;
		float _pageScale = 1.0F;
		/// <summary>
		/// _windowExtent, _viewportExtent and _mappingMode hold the device context state as of
		/// construction or the last SyncToDeviceContext; GraphicsUnitSentinel compares the live
		/// context against them.
		/// </summary>
		Size _windowExtent;
		Size _viewportExtent;
		MappingMode _mappingMode;
		GraphicsUnit _pageUnit = GraphicsUnit.Pixel;
		/// <summary>
		/// Extents taken at construction, used as the fixed base in SyncToDeviceContext so
		/// successive unit or scale changes multiply from the same start instead of compounding.
		/// </summary>
		readonly Size _baseWindowExtent;
		readonly Size _baseViewportExtent;
		#endregion

		#region property
		public DeviceContexts.DeviceContext DeviceContext
		{
			get
			{
				if (_deviceContextLock != null)
					_deviceContextLock(this, EventArgs.Empty);
				return _deviceContext;
			}
		}
		#endregion

		#region ctor
		/// <summary>
		/// Snapshots the context's extents and mapping mode; the snapshot and the base extents
		/// start equal.
		/// </summary>
		public Graphics(DeviceContexts.DeviceContext deviceContext)
		{
			this._deviceContext = deviceContext;
			this._windowExtent = deviceContext.WindowExtent;
			this._viewportExtent = deviceContext.ViewportExtent;
			this._baseWindowExtent = this._windowExtent;
			this._baseViewportExtent = this._viewportExtent;
			this._mappingMode = deviceContext.MappingMode;
		}
		#endregion

		#region finalizer
		/// <summary>
		/// Dispose(false) does nothing, so the disposer and the device context are handled only by
		/// an explicit Dispose.
		/// </summary>
		~Graphics()
		{
			Dispose(false);
		}
		#endregion

		#region Dispose
		public void Dispose()
		{
			GC.SuppressFinalize(this);
			Dispose(true);
		}
		void Dispose(bool disposing)
		{
			// The disposer runs before the context is disposed, so its restore still acts on a
			// live context.
			if (disposing)
			{
				if (_disposer != null)
					_disposer(this, EventArgs.Empty);
				DeviceContext.Dispose();
			}
		}
		#endregion

		#region Clip
		public Rectangle ClipBound
		{
			get { return DeviceContext.GetClippingBox(); }
		}
		/// <summary>
		/// Returns the raw clipping region with UniversalTransform attached, or with no matrix when
		/// that transform is the identity.
		/// </summary>
		public Region GetClip()
		{
			Region region = new Region(DeviceContext.ClippingRegion);
			TransformMatrix transform = UniversalTransform;
			if (transform == TransformMatrix.Unit)
				region.TransformMatrix = null;
			else
				region.TransformMatrix = transform;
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
		public void SetClip(Rectangle rectangle, CombineMode combineMode)
		{
			DeviceContext.Clip(rectangle, combineMode);
		}
		public void SetClip(Region region, CombineMode combineMode)
		{
			// With an identity transform the region handle is passed as is; otherwise a clone is
			// split into rectangles, each rectangle's corners are transformed, and the resulting
			// polygons are unioned, leaving the caller's region unchanged.
			TransformMatrix transform = UniversalTransform;
			if (transform == TransformMatrix.Unit)
				DeviceContext.SetClippingRegion(region.InternalHandle, combineMode);
			else
				using (Region scannedRegion = (Region)region.Clone())
				{
					Rectangle[] rectangles = Region.Scan(scannedRegion);
					// Emptied after scanning so the loop can rebuild it as the union of the
					// transformed polygons.
					scannedRegion.MakeEmpty();
					foreach (Rectangle rectangle in rectangles)
					{
						// Corners in order top-left, bottom-left, bottom-right, top-right; for
						// rectangle (0,0,10,5) under a scale of 2 they become (0,0), (0,10),
						// (20,10), (20,0).
						Point[] points = {
							rectangle.Location,
							new Point(rectangle.Left, rectangle.Bottom),
							new Point(rectangle.Right, rectangle.Bottom),
							new Point(rectangle.Right, rectangle.Top)
						};
						for (int i = 0; i < 4; ++i)
						{
							// Each point is transformed through Coordinate and converted back to
							// Point.
							Coordinate point = (Coordinate)points[i];
							points[i] = (Point)transform.Transform(point);
						}
						using (Region r = Region.CreatePolygonRegion(points))
							scannedRegion.Union(r);
					}
					DeviceContext.SetClippingRegion(scannedRegion.InternalHandle, combineMode);
				}
		}
		public void TranslateClip(int dx, int dy)
		{
			DeviceContext.TranslateClippingRegion(dx, dy);
		}
		#endregion


		#region Draw
		/// <summary>
		/// Each draw and fill call hands the pen or brush the device context, which does the actual
		/// output.
		/// </summary>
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
			pen.DrawLines(DeviceContext, points);
		}
		public void DrawBeziers(Pen pen, Point[] points)
		{
			pen.DrawBeziers(DeviceContext, points);
		}
		#endregion

		#region Fill
		public void FillRectangle(Brush brush, Rectangle rectangle)
		{
			brush.FillRectangle(DeviceContext, rectangle);
		}
		public void FillEllipse(Brush brush, Rectangle rectangle)
		{
			brush.FillEllipse(DeviceContext, rectangle);
		}
		public void FillPie(Brush brush, Rectangle rectangle, float startAngle, float sweepAngle)
		{
			brush.FillPie(DeviceContext, rectangle, startAngle, sweepAngle);
		}
		public void FillPolygon(Brush brush, Point[] points)
		{
			brush.FillPolygon(DeviceContext, points);
		}
		public void FillRegion(Brush brush, Region region)
		{
			brush.FillRegion(DeviceContext, region);
		}
		/// <summary>
		/// Source-copies pixels from the other Graphics' context into destRectangle of this one;
		/// Scroll passes this instance as the source.
		/// </summary>
		public void Copy(Graphics graphics, Rectangle destRectangle, Point srcPoint)
		{
			DeviceContext.Copy(graphics.DeviceContext, destRectangle, srcPoint, RasterOperationCode.SourceCopy);
		}
		public void Copy(Graphics graphics, Rectangle destRectangle, Rectangle srcRectangle)
		{
			DeviceContext.Copy(graphics.DeviceContext, destRectangle, srcRectangle, RasterOperationCode.SourceCopy);
		}
		#endregion

		#region Convert
		public static System.Drawing.Graphics ToGdiplusGraphics(Graphics graphics)
		{
			// The returned GDI+ object is created on this context's handle and belongs to the
			// caller.
			var gdiplusGraphics = System.Drawing.Graphics.FromHdc(graphics.DeviceContext.Handle);
			return gdiplusGraphics;
		}
		public static Graphics FromGdiplusGraphics(System.Drawing.Graphics gdiplusGraphics)
		{
			Graphics graphics = new Graphics(new DeviceContexts.GdiplusGraphicDeviceContext(gdiplusGraphics));
			// Point (100,100) is mapped from world to device space to detect any mapping; it comes
			// back unchanged only when nothing offsets or scales coordinates.
			Point[] pts = { new Point(100, 100), Point.Empty };
			gdiplusGraphics.TransformPoints(CoordinateSpace.World, CoordinateSpace.Device, pts);
			float pageScale = gdiplusGraphics.PageScale;
			GraphicsUnit pageUnit = (GraphicsUnit)gdiplusGraphics.PageUnit;
			var transform = (TransformMatrix)gdiplusGraphics.Transform;
			var clipBounds = gdiplusGraphics.ClipBounds;
			// The wrapper is left as is only when the probe point is unchanged, the unit is Pixel,
			// the scale is 0 and the transform is the identity; any difference copies the settings
			// over.
			if (pts[0] != new Point(100, 100) ||
				pageUnit != GraphicsUnit.Pixel ||
				pageScale != 0.0F ||
				transform != TransformMatrix.Unit)
			{
				// State is saved before the transform, page settings and clip are changed, and the
				// disposer restores it.
				var state = graphics.DeviceContext.Save();
				graphics.Transform = transform;
				graphics.PageScale = pageScale;
				graphics.PageUnit = pageUnit;
				// Clip bounds are truncated to integers and intersected with the context's current
				// clip.
				graphics.SetClip(
					new Rectangle(
						(int)clipBounds.X,
						(int)clipBounds.Y,
						(int)clipBounds.Width,
						(int)clipBounds.Height),
					CombineMode.Intersect);
				graphics._disposer = delegate
				{
					graphics.DeviceContext.Restore(state);
				};
			}
			return graphics;
		}
		/// <summary>
		/// With keptClipRegion the full GDI+ clip region is converted to a region handle instead of
		/// using its bounding box; with false this defers to the single-argument overload.
		/// </summary>
		public static Graphics FromGdiplusGraphics(System.Drawing.Graphics gdiplusGraphics, bool keptClipRegion)
		{
			if (!keptClipRegion)
				return FromGdiplusGraphics(gdiplusGraphics);
			Point[] pts = { new Point(100, 100), Point.Empty };
			gdiplusGraphics.TransformPoints(CoordinateSpace.World, CoordinateSpace.Device, pts);
			float pageScale = gdiplusGraphics.PageScale;
			GraphicsUnit pageUnit = (GraphicsUnit)gdiplusGraphics.PageUnit;
			var transform = (TransformMatrix)gdiplusGraphics.Transform;
			if (pts[0] != new Point(100, 100) ||
				pageUnit != GraphicsUnit.Pixel ||
				pageScale != 0.0F ||
				transform != TransformMatrix.Unit)
			{
				var gdiPlusRegion = gdiplusGraphics.Clip;
				IntPtr regionHandle = gdiPlusRegion.GetHrgn(gdiplusGraphics);
				var region = new Region(regionHandle);
				Graphics graphics = new Graphics(new GdiplusGraphicDeviceContext(gdiplusGraphics));
				var state = graphics.DeviceContext.Save();
				graphics.Transform = transform;
				graphics.PageScale = pageScale;
				graphics.PageUnit = pageUnit;
				graphics.SetClip(region, CombineMode.Intersect);
				graphics._disposer = delegate
				{
					graphics.DeviceContext.Restore(state);
					region.Dispose();
					// The disposer restores the saved state, disposes the wrapping Region,
					// releases the handle from the GDI+ region, then disposes that region.
					gdiPlusRegion.ReleaseHrgn(regionHandle);
					gdiPlusRegion.Dispose();
				};
				return graphics;
			}
			else
				return new Graphics(new GdiplusGraphicDeviceContext(gdiplusGraphics));
		}
		#endregion

		#region Other
		public void Scroll(int dx, int dy, Rectangle rectangle)
		{
			// Nothing happens for an empty rectangle or a zero offset.
			if (rectangle.IsEmpty || dx == 0 && dy == 0)
				return;
			// The clip is narrowed to the rectangle so the shifted copy cannot write outside it,
			// then restored. For rectangle (0,0,100,50) and dy=10 the block goes to (0,10,100,50)
			// and its bottom 10 rows fall outside the clip.
			var state = DeviceContext.Save();
			IntersectClip(rectangle);
			Copy(this, new Rectangle(rectangle.X + dx, rectangle.Y + dy, rectangle.Width, rectangle.Height), rectangle.Location);
			DeviceContext.Restore(state);
		}
		/// <summary>
		/// Moves the window origin by the negated offset, so TranslateTransform(5,3) moves the
		/// origin by (-5,-3).
		/// </summary>
		public void TranslateTransform(int dx, int dy)
		{
			var windowOrigin = DeviceContext.WindowOrigin;
			windowOrigin.Offset(-dx, -dy);
			DeviceContext.WindowOrigin = windowOrigin;
		}
		public TransformMatrix Transform
		{
			// The world transform is read only outside Compatible mode; in every case the negated
			// window origin is then applied as a translation.
			get
			{
				TransformMatrix result = TransformMatrix.Unit;
				if (DeviceContext.GraphicsMode != GraphicsMode.Compatible)
				{
					var w = DeviceContext.WorldTransform;
					result = new TransformMatrix(w[0], w[1], w[2], w[3], w[4], w[5]);
				}
				var p = DeviceContext.WindowOrigin;
				result.Translate((float)-p.X, (float)-p.Y);
				return result;
			}
			set
			{
				// A pure whole-number translation stays in Compatible mode as a window origin;
				// anything else switches to Advance mode with the full matrix as world transform
				// and a zero origin. A translation of (3.5,4) fails the equality test because Dx
				// truncates to 3, so it goes the Advance route.
				TransformMatrix result = TransformMatrix.Unit;
				int dx = (int)value.Dx;
				int dy = (int)value.Dy;
				var v = value;
				if (v == new TransformMatrix((float)dx, (float)dy))
				{
					DeviceContext.GraphicsMode = GraphicsMode.Compatible;
					DeviceContext.WindowOrigin = new Point(-dx, -dy);
				}
				else
				{
					DeviceContext.GraphicsMode = GraphicsMode.Advance;
					DeviceContext.WorldTransform = new float[] {
						v.M11, v.M12, v.M21, v.M22, v.Dx, v.Dy
					};
					DeviceContext.WindowOrigin = Point.Empty;
				}
			}
		}
		internal TransformMatrix UniversalTransform
		{
			get
			{
				// Starts from Transform, appends the window origin back, scales by the
				// viewport-to-window extent ratios taken as fractions, and translates by the
				// negated viewport origin.
				TransformMatrix result = Transform;
				var deviceContext = DeviceContext;
				result.Translate(deviceContext.WindowOrigin.X, deviceContext.WindowOrigin.Y, TransformOrder.Append);
				Fraction<int> ratioX = new Fraction<int>(deviceContext.ViewportExtent.Width, deviceContext.WindowExtent.Width);
				Fraction<int> ratioY = new Fraction<int>(deviceContext.ViewportExtent.Height, deviceContext.WindowExtent.Height);
				result.Scale((float)ratioX, (float)ratioY);
				result.Translate(-deviceContext.ViewportOrigin.X, -deviceContext.ViewportOrigin.Y);
				return result;
			}
		}
		#endregion Other

		#region GraphicUnit, PageScale, DpiX, DpiY
		/// <summary>
		/// True while mapping mode and both extents still equal the snapshot; false means the
		/// context was changed outside SyncToDeviceContext.
		/// </summary>
		private bool GraphicsUnitSentinel()
		{
			var dc = DeviceContext;
			Size windowExtent = dc.WindowExtent;
			MappingMode mappingMode = dc.MappingMode;
			Size viewportExtent = dc.ViewportExtent;
			if (mappingMode == _mappingMode &&
				windowExtent == _windowExtent &&
				viewportExtent == _viewportExtent)
				return true;
			else
				return false;
		}
		private void SyncToDeviceContext()
		{
			// The page scale becomes a fraction, is multiplied by pixels per unit for physical
			// units, then by the base viewport-to-window ratio. With Inch, scale 1, 96 DPI and
			// equal base extents the result is 96/1, giving viewport extent 96 and window extent
			// 1.
			Fraction<int> ratioPageScale = (Fraction<int>)_pageScale;
			Fraction<int> ratioPageScaleY = ratioPageScale;
			Fraction<int> ratioViewportToWindowX = new Fraction<int>(
				_baseViewportExtent.Width,
				_baseWindowExtent.Width);
			Fraction<int> ratioViewportToWindowY = new Fraction<int>(
				_baseViewportExtent.Height,
				_baseWindowExtent.Height);
			var dc = DeviceContext;
			switch (_pageUnit)
			{
				case GraphicsUnit.Display:
				case GraphicsUnit.Pixel:
					// Pixel and Display switch to Text mapping and leave the scale fraction
					// unchanged.
					dc.MappingMode = MappingMode.Text;
					break;
				case GraphicsUnit.Inch:
					{
						Fraction<int> ratioX = (Fraction<int>)DpiX;
						Fraction<int> ratioY = (Fraction<int>)DpiY;
						ratioPageScale *= ratioX;
						ratioPageScale.Simplify();
						ratioPageScaleY *= ratioY;
						ratioPageScaleY.Simplify();
					}
					break;
				case GraphicsUnit.Millimeter:
					{
						Fraction<int> ratioX = MeasureConversionTable.InchPerMillimeter * (Fraction<int>)DpiX;
						Fraction<int> ratioY = MeasureConversionTable.InchPerMillimeter * (Fraction<int>)DpiY;
						ratioPageScale *= ratioX;
						ratioPageScale.Simplify();
						ratioPageScaleY *= ratioY;
						ratioPageScaleY.Simplify();
					}
					break;
				case GraphicsUnit.Document:
					{
						Fraction<int> ratioX = MeasureConversionTable.InchPerDocument * (Fraction<int>)DpiX;
						Fraction<int> ratioY = MeasureConversionTable.InchPerDocument * (Fraction<int>)DpiY;
						ratioPageScale *= ratioX;
						ratioPageScale.Simplify();
						ratioPageScaleY *= ratioY;
						ratioPageScaleY.Simplify();
					}
					break;
				case GraphicsUnit.Point:
					{
						Fraction<int> ratioX = MeasureConversionTable.InchPerPoint * (Fraction<int>)DpiX;
						Fraction<int> ratioY = MeasureConversionTable.InchPerPoint * (Fraction<int>)DpiY;
						ratioPageScale *= ratioX;
						ratioPageScale.Simplify();
						ratioPageScaleY *= ratioY;
						ratioPageScaleY.Simplify();
					}
					break;
				default:
					// Any other unit, Complex included, is rejected.
					throw new NotSupportedException();
			}
			// Physical units use Anisotropic mapping so the extents set below define the scale.
			if (_pageUnit != GraphicsUnit.Pixel && _pageUnit != GraphicsUnit.Display)
				dc.MappingMode = MappingMode.Anisotropic;
			Fraction<int> ratioFinalX = ratioPageScale * ratioViewportToWindowX;
			ratioFinalX.Simplify();
			Fraction<int> ratioFinalY = ratioPageScaleY * ratioViewportToWindowY;
			ratioFinalY.Simplify();
			// Numerators become the viewport extent and denominators the window extent, so the
			// context scales by their ratio on each axis.
			dc.ViewportExtent = new Size(ratioFinalX.Numerator, ratioFinalY.Numerator);
			dc.WindowExtent = new Size(ratioFinalX.Denominator, ratioFinalY.Denominator);
			// Read back from the context so the snapshot equals what the context actually stores.
			_windowExtent = dc.WindowExtent;
			_viewportExtent = dc.ViewportExtent;
			_mappingMode = dc.MappingMode;
		}
		public GraphicsUnit PageUnit
		{
			// Once the sentinel fails, _pageUnit is set to Complex and stays there.
			get
			{
				if (_pageUnit != GraphicsUnit.Complex)
				{
					if (GraphicsUnitSentinel())
						return _pageUnit;
					else
						_pageUnit = GraphicsUnit.Complex;
				}
				return GraphicsUnit.Complex;
			}
			set
			{
				// Page settings cannot be changed once Complex; equal values skip the resync.
				if (PageUnit == GraphicsUnit.Complex)
					throw new NotSupportedException();
				else if (_pageUnit != value)
				{
					_pageUnit = value;
					SyncToDeviceContext();
				}
			}
		}
		public float PageScale
		{
			get
			{
				// Reports 0 while the unit is Complex.
				return PageUnit == GraphicsUnit.Complex ? 0.0F : _pageScale;
			}
			set
			{
				if (PageUnit == GraphicsUnit.Complex)
					throw new NotSupportedException();
				else if (_pageScale != value)
				{
					_pageScale = value;
					SyncToDeviceContext();
				}
			}
		}
		public float DpiX
		{
			get
			{
				// Both DPI values come from the device context and scale physical units in
				// SyncToDeviceContext.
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
		#endregion
		#region Text
		public void DrawString(string s, Font font, Brush brush, Point point, StringFormat format)
		{
			// A layout box of maximal width and the measured text height lets the text run
			// unbounded from the point.
			Size textSize = MeasureString(s, font, new Size(Int32.MaxValue, Int32.MaxValue), format);
			DrawString(s, font, brush, new Rectangle(point, new Size(Int32.MaxValue, textSize.Height)), format);
		}
		/// <summary>
		/// For multi-line text aligned Center or Far, the text is measured and the box moved. With
		/// box height 100 and text height 40, Center adds 30 to Y and Far sets Y to Bottom minus
		/// 40.
		/// </summary>
		public void DrawString(string s, Font font, Brush brush, Rectangle layoutRectangle, StringFormat format)
		{
			TextFormat textFormat = GetTextFormatFromStringFormat(format);
			// The font is selected into the context for drawing and the previous one is selected
			// back at the end.
			IntPtr originalFontHandle = DeviceContext.SelectObject(font.Handle);
			if ((format.FormatFlags & StringFormatFlags.MultiLine) != 0 && format.LineAlignment != StringAlignment.Near)
			{
				Size size = DeviceContext.MeasureText(s, layoutRectangle.Size, textFormat);
				switch (format.LineAlignment)
				{
					case StringAlignment.Center:
						layoutRectangle.Y += (layoutRectangle.Height - size.Height) / 2;
						break;
					case StringAlignment.Far:
						layoutRectangle.Y = layoutRectangle.Bottom - size.Height;
						break;
				}
			}
			// Only SolidBrush and ColorBrush are accepted; their color becomes the foreground
			// color during drawing and is restored afterward.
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
				throw new NotSupportedException();
			DeviceContext.SelectObject(originalFontHandle);
		}
		public Size MeasureString(string s, Font font, Size layoutArea, StringFormat format)
		{
			// Measures with the font selected, then reselects the previous font.
			TextFormat textFormat = GetTextFormatFromStringFormat(format);
			IntPtr originalFontHandle = DeviceContext.SelectObject(font.Handle);
			Size result = DeviceContext.MeasureText(s, layoutArea, textFormat);
			DeviceContext.SelectObject(originalFontHandle);
			return result;
		}
		/// <summary>
		/// Vertical text is rejected. Multi-line text without NoWrap gets WordBreak, plus
		/// NoFullWidthCharacterBreak when WordWrap is absent; other text is SingleLine.
		/// </summary>
		private TextFormat GetTextFormatFromStringFormat(StringFormat format)
		{
			TextFormat textFormat = TextFormat.Default;
			// handle vertical
			if ((format.FormatFlags & StringFormatFlags.Vertical) != 0)
				throw new NotSupportedException();
			// handle alignment
			switch (format.Alignment)
			{
				case StringAlignment.Near: textFormat |= TextFormat.Default; break;
				case StringAlignment.Center: textFormat |= TextFormat.HorizontalCenter; break;
				case StringAlignment.Far: textFormat |= TextFormat.Right; break;
			}
			switch (format.LineAlignment)
			{
				case StringAlignment.Near: textFormat |= TextFormat.Default; break;
				case StringAlignment.Center: textFormat |= TextFormat.VerticalCenter; break;
				case StringAlignment.Far: textFormat |= TextFormat.Bottom; break;
			}
			// handle wrapping
			if ((format.FormatFlags & StringFormatFlags.MultiLine) != 0)
			{
				if ((format.FormatFlags & StringFormatFlags.NoWrap) == 0)
				{
					textFormat |= TextFormat.WordBreak;
					if ((format.FormatFlags & StringFormatFlags.WordWrap) == 0)
						textFormat |= TextFormat.NoFullWidthCharacterBreak;
				}
			}
			else
				textFormat |= TextFormat.SingleLine;
			if ((format.FormatFlags & StringFormatFlags.LineLimit) != 0)
				textFormat |= TextFormat.EditControl;
			if ((format.FormatFlags & StringFormatFlags.NoClip) != 0)
				textFormat |= TextFormat.NoClip;
			// handle tab stops
			if ((format.FormatFlags & StringFormatFlags.ExpandTabs) != 0)
			{
				textFormat |= TextFormat.ExpandTabs;
				int firstTabOffset;
				TabUnit tabStopUnit;
				// Tab stops in units other than Character are rejected. A single stop below 255
				// with a zero first offset is packed above bit 8, so a stop of 4 adds TabStop plus
				// 0x400; other character layouts keep only ExpandTabs.
				int[] tabStops = format.GetTabStops(out firstTabOffset, out tabStopUnit);
				if (tabStopUnit == TabUnit.Character)
				{
					if (tabStops != null && tabStops.Length == 1 && tabStops[0] < 255 && firstTabOffset == 0)
						textFormat |= TextFormat.TabStop | (TextFormat)(tabStops[0] << 8);
				}
				else
					throw new NotSupportedException();
			}
			// handle text direction
			if ((format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
				textFormat |= TextFormat.RightToLeft;
			// handle hotkey
			switch (format.HotkeyPrefix)
			{
				// Other hotkey prefix values add no flag.
				case HotkeyPrefix.None: textFormat |= TextFormat.NoPrefix; break;
				case HotkeyPrefix.Hide: textFormat |= TextFormat.HidePrefix; break;
			}
			// handle trimming
			switch (format.Trimming)
			{
				// Trimming without an ellipsis adds no flag.
				case StringTrimming.None: break;
				case StringTrimming.Character: break;
				case StringTrimming.Word: break;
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
		#endregion
	}
}
