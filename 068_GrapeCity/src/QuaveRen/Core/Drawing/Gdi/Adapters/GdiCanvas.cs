/*
 * Implements a drawing canvas over a System.Drawing Graphics object. It hands out pens, brushes
 * and images wrapped in nested adapter classes, then unwraps them to draw through the same
 * Graphics. Pen widths and image sizes are exchanged in twips and converted using the graphics'
 * page unit and page scale. Text is passed to one of two string renderers, chosen once in the
 * constructor. PushState and PopState must be called in pairs, since they share a stack of saved
 * Graphics states.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.Numerics;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Image;
using DashCap = GrapeCity.QuaveRen.Drawing.DashCap;
using LineCap = GrapeCity.QuaveRen.Drawing.LineCap;
using LineJoin = GrapeCity.QuaveRen.Drawing.LineJoin;
using PenAlignment = GrapeCity.QuaveRen.Drawing.PenAlignment;

namespace GrapeCity.QuaveRen.Core.Drawing.Gdi.Adapters
{
	internal class GdiCanvas : IDrawingCanvas
	{
		/// <summary>
		/// Twips per inch, per point and per millimetre, where 1440 / 25.4 gives 56.6929.
		/// </summary>
		private const int TwipsInInches = 1440;
		private const int TwipsInPoints = 20;
		private const float TwipsInMm = 56.692913f;

		private readonly Graphics _graphics;
		private readonly IImageConverterService _imageConverterService;
		/// <summary>
		/// Cached copies of the Graphics settings that the property setters compare against, so an
		/// unchanged value skips the Graphics call.
		/// </summary>
		private TextRenderingHintEx _textRenderingHint;
		private SmoothingModeEx _smoothingMode;
		private readonly TextRendererBase _i18nCanvas;
		/// <summary>
		/// Created on the first PushState, so PopState before any push dereferences null.
		/// </summary>
		private Stack<GraphicsState> _stackStates;

		public GdiCanvas(Graphics graphics, IImageConverterService imageConverterService = null, IFontsFactory fontsFactory = null)
		{
			if (graphics == null)
				throw new ArgumentNullException(nameof(graphics));

			_graphics = graphics;
			_imageConverterService = imageConverterService;
			// Maps between the two enums by member name: the value is turned into its invariant
			// string and parsed into the other type. Enum.Parse throws ArgumentException if a name
			// has no match.
			_textRenderingHint = (TextRenderingHintEx) Enum.Parse(typeof(TextRenderingHintEx), Convert.ToString(graphics.TextRenderingHint, CultureInfo.InvariantCulture));
			_smoothingMode = (SmoothingModeEx) Enum.Parse(typeof(SmoothingModeEx), Convert.ToString(graphics.SmoothingMode, CultureInfo.InvariantCulture));
			// Short-circuit evaluation means IsPrinter, which calls into gdi32 through the device
			// context, only runs when the platform is Win32NT. Otherwise CanvasStringRenderer is
			// used on non-Windows platforms and on printer or character-stream devices, and
			// BitmapStringRenderer everywhere else.
			if (!GraphicsCanvasFactory.IsWindows || graphics.IsPrinter())
			{
#pragma warning disable 618
				_i18nCanvas = new CanvasStringRenderer(graphics, fontsFactory ?? FontsFactory.Instance);
#pragma warning restore 618
			}
			else
				_i18nCanvas = new BitmapStringRenderer(graphics, fontsFactory ?? FontsFactory.Instance);
		}

		private static float CalculateUnitPerSpot(Graphics g)
		{
			return GetTwipsPerUnit(g, g.PageUnit);
		}

		/// <summary>
		/// Returns how many twips one page unit spans. For example, Pixel at 96 dpi gives 1440 / 96
		/// = 15, and Document (1/300 inch) gives 1440 / 300 = 4.8. Display uses 100 per inch on a
		/// Windows printer and DpiX elsewhere, and World falls through to the exception.
		/// </summary>
		internal static float GetTwipsPerUnit(Graphics g, GraphicsUnit graphicsUnit)
		{
			switch (graphicsUnit)
			{
				case GraphicsUnit.Inch:
					return TwipsInInches;
				case GraphicsUnit.Point:
					return TwipsInPoints;
				case GraphicsUnit.Millimeter:
					return TwipsInMm;
				case GraphicsUnit.Document:
					return 4.8f;
				case GraphicsUnit.Display:
					return TwipsInInches / (GraphicsCanvasFactory.IsWindows && g.IsPrinter() ? 100f : g.DpiX);
				case GraphicsUnit.Pixel:
					return TwipsInInches / g.DpiX;
				default:
					throw new Exception(@"Unrecognized page unit!");
			}
		}

		private static Blend IntToGdiBlend(BlendEx blendEx)
		{
			var blend = new Blend {Factors = blendEx.Factors, Positions = blendEx.Positions};
			return blend;
		}

		public BrushEx CreateHatchBrush(HatchStyleEx hatchStyle, Color foreColor, Color backColor)
		{
			return new GdiBrush(new HatchBrush((HatchStyle)hatchStyle, foreColor, backColor));
		}

		public BrushEx CreateSolidBrush(Color color)
		{
			return new GdiBrush(new SolidBrush(color));
		}

		/// <summary>
		/// If GDI+ rejects the points, colors or blend, the warning is traced and a solid brush of
		/// color1 is returned, so callers still get a usable brush.
		/// </summary>
		public BrushEx CreateLinearGradientBrush(PointF point1, PointF point2, Color color1, Color color2, BlendEx blend = null)
		{
			try
			{
				var brush = new LinearGradientBrush(point1, point2, color1, color2);
				if (blend != null)
					brush.Blend = IntToGdiBlend(blend);
				return new GdiBrush(brush);
			}
			catch(Exception ex)
			{
				Trace.TraceWarning(ex.Message);
#pragma warning disable CA1416
				return new GdiBrush(new SolidBrush(color1));
#pragma warning restore CA1416
			}
		}

		public BrushEx CreateRadialGradientBrush(PointF centerPoint, float radiusX, float radiusY, Color centerColor, Color surroundingColor)
		{
			var path = new PathEx();
			// The ellipse's bounding box is centred on centerPoint. For example, centre (10,10)
			// with radii 4 and 2 gives the rectangle (6, 8, 8, 4).
			path.AddEllipse(centerPoint.X - radiusX, centerPoint.Y - radiusY, radiusX * 2, radiusY * 2);
			using (var gPath = path.ToGdi())
			{
				var brush = new PathGradientBrush(gPath) {CenterPoint = centerPoint, CenterColor = centerColor, SurroundColors = new[] {surroundingColor}, WrapMode = WrapMode.TileFlipXY};
				return new GdiBrush(brush);
			}
		}

		public PenEx CreatePen(Color color)
		{
			// The default width is one device pixel expressed in twips, for example 1440 / 96 = 15
			// at 96 dpi.
			return CreatePen(color, TwipsInInches / _graphics.DpiX);
		}

		public PenEx CreatePen(Color color, float width)
		{
			// The width is in twips, and the divisor is the twips per world unit (twips per page
			// unit × PageScale). At 96 dpi with PageUnit Pixel and scale 1, the divisor is 15, so
			// a 30-twip pen is 2 units wide. When GraphicsCanvasFactory has set PageScale to the
			// reciprocal, the divisor is 1.
			return new GdiPen(color, width, CalculateUnitPerSpot(_graphics) * _graphics.PageScale);
		}

		public ImageEx CreateImage(ImageInfo image, string cacheID)
		{
			// The converter is optional, and a null result from it keeps the original image. The
			// GdiImage is created owning the decoded Image, so disposing it releases that image.
			var converted = _imageConverterService?.Convert(image);
			image = converted ?? image;
			return new GdiImage(Image.FromStream(image.Stream), true);
		}

		public ImageEx CreateImage(ImageInfo image)
		{
			var converted = _imageConverterService?.Convert(image);
			image = converted ?? image;
			return new GdiImage(Image.FromStream(image.Stream), true);
		}

		public void DrawImage(ImageEx image, float x, float y, float width, float height, float opacity = 100f)
		{
			CheckState();
			// Any ImageEx that is not a GdiImage, including null, is rejected here.
			var src = image as GdiImage;
			if(src == null)
				throw new ArgumentNullException(nameof(image));
			var bitmapImage = src.Image;
			// Metafiles are drawn straight into the rectangle, with no opacity, interpolation or
			// wrap settings applied.
			if (bitmapImage.RawFormat.Guid == ImageFormat.Wmf.Guid)
			{
				_graphics.DrawImage(bitmapImage, new RectangleF(x, y, width, height));
				return;
			}

			using (var attribs = new ImageAttributes())
			{
				// Opacity is a percentage applied as an alpha multiplier, so 40 or -40 gives
				// Matrix33 = 0.4. Values of 100 or more leave the colors unchanged.
				if (Math.Abs(opacity) < 100)
				{
					var matrix = new ColorMatrix {Matrix33 = Math.Abs(opacity) / 100f};
					attribs.SetColorMatrix(matrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
				}

				// These two modes are changed only for this call and put back afterwards, so later
				// drawing on the shared Graphics keeps the caller's settings.
				var savedPixelOffsetMode = _graphics.PixelOffsetMode;
				var savedInterpolationMode = _graphics.InterpolationMode;

				_graphics.PixelOffsetMode = PixelOffsetMode.Half;
				_graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
				// Mirrors edge pixels when bicubic sampling reaches past the bitmap border, rather
				// than sampling outside it.
				attribs.SetWrapMode(WrapMode.TileFlipXY);
				// The three points are the destination's upper-left, upper-right and lower-left
				// corners. The whole source bitmap, in pixels, is mapped onto that parallelogram.
				_graphics.DrawImage(bitmapImage, new[]{new PointF(x,y), new PointF(x+width,y), new PointF(x,y+height)}, new RectangleF(0,0,bitmapImage.Width,bitmapImage.Height),GraphicsUnit.Pixel,attribs);

				_graphics.PixelOffsetMode = savedPixelOffsetMode;
				_graphics.InterpolationMode = savedInterpolationMode;
			}
		}

		public void DrawLine(PenEx pen, PointF from, PointF to)
		{
			CheckState();
			var gp = pen as GdiPen;
			if (gp == null)
				throw new ArgumentNullException(nameof(pen));
			_graphics.DrawLine(gp.Pen, from, to);
		}

		public void DrawString(string value, FontInfo font, BrushEx brush, RectangleF layoutRectangle, StringFormatEx format)
		{
			if(font==null)
				throw new ArgumentNullException(nameof(font));
			var br = GetBrush(brush);
			CheckState();
			// Only a SolidBrush contributes its color. Any other brush type draws the text with
			// Color.Transparent.
			var c = (br as SolidBrush)?.Color ?? Color.Transparent;
			_i18nCanvas.DrawString(value, font, c, layoutRectangle, format);
		}

		public TextRenderingHintEx TextRenderingHint
		{
			// Returns the cached field rather than reading Graphics, so changes made directly on
			// the Graphics, or undone by PopState, are not reflected here.
			get
			{
				CheckState();
				return _textRenderingHint;
			}
			set
			{
				CheckState();
				if (_textRenderingHint == value)
					return;
				_textRenderingHint = value;
				_graphics.TextRenderingHint = (System.Drawing.Text.TextRenderingHint)Enum.Parse(typeof(System.Drawing.Text.TextRenderingHint), Convert.ToString(value, CultureInfo.InvariantCulture));
			}
		}

		public SmoothingModeEx SmoothingMode
		{
			get
			{
				CheckState();
				return _smoothingMode;
			}
			set
			{
				CheckState();
				if (_smoothingMode == value)
					return;
				_smoothingMode = value;
				_graphics.SmoothingMode = (SmoothingMode)Enum.Parse(typeof(SmoothingMode), Convert.ToString(value, CultureInfo.InvariantCulture));
			}
		}

		public void DrawRectangle(PenEx pen, RectangleF rect)
		{
			CheckState();
			var p = GetPen(pen);
			_graphics.DrawRectangle(p, rect.X, rect.Y, rect.Width, rect.Height);
		}

		public void FillRectangle(BrushEx brush, RectangleF rect)
		{
			CheckState();
			var b = GetBrush(brush);
			_graphics.FillRectangle(b, rect);
		}

		public RectangleF ClipBounds
		{
			get
			{
				CheckState();
				var rect = _graphics.ClipBounds;
				return new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
			}
		}

		public void IntersectClip(RectangleF rect)
		{
			CheckState();
			// Clipping only ever narrows here. Within this class, the only way to widen it again
			// is PopState restoring an earlier state.
			_graphics.SetClip(rect, CombineMode.Intersect);
		}

		public void IntersectClip(PathEx path)
		{
			CheckState();
			using (var gPath = path.ToGdi())
				_graphics.SetClip(gPath, CombineMode.Intersect);
		}

		public void PushState()
		{
			if (_stackStates == null)
				_stackStates = new Stack<GraphicsState>();
			// Graphics.Save captures the transform, clip and rendering modes. Each PushState needs
			// a matching PopState.
			_stackStates.Push(_graphics.Save());
		}

		public void PopState()
		{

			// Throws if nothing was pushed: NullReferenceException before the first push, and
			// InvalidOperationException when the stack is empty.
			_graphics.Restore(_stackStates.Pop());
		}

		public void DrawEllipse(PenEx pen, RectangleF rect)
		{
			CheckState();
			var p = GetPen(pen);
			_graphics.DrawEllipse(p, rect);
		}

		public void FillEllipse(BrushEx brush, RectangleF rect)
		{
			CheckState();
			var b = GetBrush(brush);
			_graphics.FillEllipse(b, rect);
		}

		public void DrawLines(PenEx pen, PointF[] polyLine)
		{
			// A polyline needs at least two points, so shorter arrays draw nothing. A null array
			// throws here.
			if (polyLine.Length < 2)
				return;
			CheckState();
			var b = GetPen(pen);
			_graphics.DrawLines(b, polyLine);
		}

		public void DrawPolygon(PenEx pen, PointF[] point)
		{
			if (point.Length < 2)
				return;
			CheckState();
			var b = GetPen(pen);
			_graphics.DrawPolygon(b, point);
		}

		public void FillPolygon(BrushEx brush, PointF[] polygon)
		{
			if (polygon.Length < 2)
				return;
			CheckState();
			var b = GetBrush(brush);
			_graphics.FillPolygon(b, polygon);
		}

		public void DrawAndFillPath(PenEx pen, BrushEx brush, PathEx graphicsPath)
		{
			CheckState();
			if (graphicsPath == null)
				throw new ArgumentNullException(nameof(graphicsPath));

			// An empty path returns before the pen and brush types are checked.
			if (graphicsPath.IsEmpty)
				return;

			var gb = brush as GdiBrush;
			// Both pen and brush may be null, to skip the stroke or the fill, but a non-null value
			// of the wrong adapter type is rejected.
			if (gb == null && brush != null)
				throw new ArgumentOutOfRangeException(nameof(brush), @"The GraphicsBrush type expected, but was " + brush.GetType().FullName);

			var gp = pen as GdiPen;
			if (gp == null && pen != null)
				throw new ArgumentOutOfRangeException(nameof(pen), @"The GraphicsPen type expected, but was " + pen.GetType().FullName);

			using (var gPath = graphicsPath.ToGdi())
			{
				// The fill is drawn before the outline, so the stroke stays on top of it.
				if (gb != null)
					_graphics.FillPath(gb.Brush, gPath);
				if (gp != null)
					_graphics.DrawPath(gp.Pen, gPath);
			}
		}

		public Matrix3x2 Transform
		{
			get
			{
				CheckState();
				return _graphics.Transform.Elements.CreateMatrix3x2();
			}
			set
			{
				CheckState();
				var items = value.GetElements();
				// The six elements are passed in the order m11, m12, m21, m22, dx, dy that the GDI
				// Matrix constructor expects.
				_graphics.Transform = new Matrix(items[0], items[1], items[2], items[3], items[4], items[5]);
			}
		}

		[DebuggerStepThrough]
		private void CheckState()
		{
			if (_graphics == null)
				throw new InvalidOperationException(@"Invalid Graphics object");
		}

		/// <summary>
		/// Unwraps the GDI pen. A null pen or a pen of another adapter type throws
		/// ArgumentNullException.
		/// </summary>
		private static Pen GetPen(PenEx pen)
		{
			if (pen == null)
				throw new ArgumentNullException(nameof(pen));

			var gdiPen = pen as GdiPen;
			if (gdiPen == null)
				throw new ArgumentNullException(nameof(pen), @"The GraphicsPen type expected, but was " + pen.GetType().FullName);

			return gdiPen.Pen;
		}

		/// <summary>
		/// Unwraps the GDI brush. A null brush throws ArgumentNullException, and another adapter
		/// type throws ArgumentOutOfRangeException.
		/// </summary>
		private static Brush GetBrush(BrushEx brush)
		{
			if (brush == null)
				throw new ArgumentNullException(nameof(brush));

			var gdiBrush = brush as GdiBrush;
			if (gdiBrush == null)
				throw new ArgumentOutOfRangeException(nameof(brush), @"The GraphicsBrush type expected, but was " + brush.GetType().FullName);

			return gdiBrush.Brush;
		}

		/// <summary>
		/// Owns the wrapped Brush. Dispose clears it, so a second Dispose does nothing, and Clone
		/// wraps a clone of the underlying brush.
		/// </summary>
		internal sealed class GdiBrush : BrushEx
		{
			public Brush Brush { get; private set; }

			public GdiBrush(Brush brush)
			{
				Brush = brush;
			}

			public override object Clone()
			{
				return new GdiBrush(Brush?.Clone() as Brush);
			}

			public override void Dispose()
			{
				if (Brush == null)
					return;
				Brush.Dispose();
				Brush = null;
			}
		}

		/// <summary>
		/// Holds the width in world units but exposes it in twips. With twipsPerUnit 15, setting
		/// Width to 30 stores 2, and reading it returns 2 × 15 = 30.
		/// </summary>
		internal sealed class GdiPen : PenEx
		{
			private readonly Pen _pen;
			private readonly float _twipsPerUnit;
			private bool _disposed;

			public Pen Pen
			{
				get { return _pen; }
			}

			private GdiPen(Pen pen, float twipsPerUnit)
			{
				_pen = pen;
				_twipsPerUnit = twipsPerUnit;
			}

			public GdiPen(Color color, float width, float twipsPerUnit)
			{
				_pen = new Pen(color, width / twipsPerUnit);
				_twipsPerUnit = twipsPerUnit;
			}

			public override object Clone()
			{
				CheckState();
				return new GdiPen(_pen.Clone() as Pen, _twipsPerUnit);
			}

			public override Color Color
			{
				get
				{
					CheckState();
					return _pen.Color;
				}

				set
				{
					CheckState();
					_pen.Color = value;
				}
			}

			public override float Width
			{
				get
				{
					CheckState();
					return _pen.Width * _twipsPerUnit;
				}

				set
				{
					CheckState();
					_pen.Width = value / _twipsPerUnit;
				}
			}

			public override float[] DashPattern
			{
				get
				{
					CheckState();
					// Dash lengths pass through unscaled, because GDI+ treats them as multiples of
					// the pen width rather than as twips.
					return _pen.DashPattern;
				}

				set
				{
					CheckState();
					_pen.DashPattern = value;
				}
			}

			public override PenStyleEx DashStyle
			{
				get
				{
					CheckState();
					// These casts assume the two enums share numeric values.
					return (PenStyleEx) _pen.DashStyle;
				}

				set
				{
					CheckState();
					_pen.DashStyle = (System.Drawing.Drawing2D.DashStyle) value;
				}
			}

			public override PenAlignment Alignment
			{
				get
				{
					CheckState();
					return (PenAlignment) _pen.Alignment;
				}
				set
				{
					CheckState();
					_pen.Alignment = (System.Drawing.Drawing2D.PenAlignment) value;
				}
			}

			public override LineCap StartCap
			{
				get
				{
					CheckState();
					return (LineCap) _pen.StartCap;
				}

				set
				{
					CheckState();
					_pen.StartCap = (System.Drawing.Drawing2D.LineCap) value;
				}
			}

			public override LineCap EndCap
			{
				get
				{
					CheckState();
					return (LineCap) _pen.EndCap;
				}

				set
				{
					CheckState();
					_pen.EndCap = (System.Drawing.Drawing2D.LineCap) value;
				}
			}

			public override DashCap DashCap
			{
				get
				{
					CheckState();
					return (DashCap) _pen.DashCap;
				}

				set
				{
					CheckState();
					_pen.DashCap = (System.Drawing.Drawing2D.DashCap) value;
				}
			}

			public override LineJoin LineJoin
			{
				get
				{
					CheckState();
					return (LineJoin) _pen.LineJoin;
				}

				set
				{
					CheckState();
					_pen.LineJoin = (System.Drawing.Drawing2D.LineJoin) value;
				}
			}

			public override void Dispose()
			{
				// The loop body runs at most once and then breaks. Any later property access
				// throws ObjectDisposedException through CheckState.
				while (!_disposed)
				{
					if (_pen != null)
						_pen.Dispose();
					break;
				}
				_disposed = true;
			}

			private void CheckState()
			{
				if (_disposed)
					throw new ObjectDisposedException(GetType().Name);
			}
		}

		/*
		 * Provides an object wrapped System.Drawing.Image.
		 */
		internal sealed class GdiImage : ImageEx
		{
			/// <summary>
			/// Decides whether Dispose releases the wrapped Image. Both CreateImage overloads and
			/// Clone pass true.
			/// </summary>
			private readonly bool _disposing;

			public Image Image { get; private set; }

			public GdiImage(Image image, bool disposing)
			{
				Image = image;
				_disposing = disposing;
			}

			public override object Clone()
			{
				return new GdiImage(Image != null? (Image)Image.Clone() : null, true);
			}

			public override void Dispose()
			{
				while (_disposing)
				{
					if (Image == null)
						break;
					Image.Dispose();
					Image = null;
					break;
				}
			}

			public override SizeF Size
			{
				get
				{
					if (Image == null) return SizeF.Empty;
					// Converts pixel size to twips using the image's own resolution. For example,
					// 300 px at 96 dpi gives 300 × 1440 / 96 = 4500 twips.
					return new SizeF(Image.Width * TwipsInInches / Image.HorizontalResolution, Image.Height * TwipsInInches / Image.VerticalResolution);
				}
			}
		}
	}
}
