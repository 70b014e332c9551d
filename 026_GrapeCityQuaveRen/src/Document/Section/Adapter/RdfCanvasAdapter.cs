/*
 * Implements the drawing-canvas interfaces on top of a report Page. Each shape, text and image
 * call runs its coordinates through the current matrix, divides them by 1440 to turn twips into
 * inches, and forwards them to the page. Filled ellipses, non-rectangular polygons and paths are
 * rasterized into PNG bitmaps and placed as images. A hyperlink set by RenderAction is attached to
 * the next image or text drawn and then cleared. PushState saves the matrix and clip, and a
 * matching PopState restores them together with the page clip.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Numerics;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Drawing.Gdi.Tools;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;

namespace GrapeCity.QuaveRen.Document.Section.Adapter
{
	public sealed class RdfCanvasAdapter : IDrawingCanvasEx, IDrawingCanvas
	{
		private const int TwipsPerInch = 1440;
		private const int DefaultDpi = 96;
		/// <summary>
		/// 15 twips is one pixel at 96 DPI (1440 / 96). It is the default pen width, and
		/// DrawAndFillPath uses it as the pixel size when rasterizing.
		/// </summary>
		private const int TwipsPerDefaultPixel = 15;

		private readonly Page _page;

		private TextRenderingHintEx _hint;
		/// <summary>
		/// Holds the hyperlink from the latest RenderAction. DrawImage and DrawString consume it
		/// and reset it to null, so one link goes to one element; line and shape strokes leave it
		/// pending.
		/// </summary>
		private string _link;
		private SmoothingModeEx _mode = SmoothingModeEx.None;
		/// <summary>
		/// Running clip, already transformed and in inches. Empty means no clip has been set since
		/// construction, since the last matrix change, or in the state that was restored.
		/// </summary>
		private RectangleF _clipBounds = RectangleF.Empty;
		private Matrix3x2 _matrix = Matrix3x2.Identity;

		private struct State
		{
			public readonly Matrix3x2 Matrix;
			public readonly RectangleF Clip;
			public State(Matrix3x2 matrix, RectangleF clip)
			{
				Matrix = matrix;
				Clip = clip;
			}
		}
		/// <summary>
		/// Each PopState needs an earlier PushState; popping an empty Stack throws
		/// InvalidOperationException.
		/// </summary>
		private readonly Stack<State> _states = new Stack<State>();

		/// <summary>
		/// Caches keep one native font per FontInfo and one decoded image per ImageInfo for the
		/// adapter's lifetime.
		/// </summary>
		private readonly IDictionary<FontInfo, Font> _fonts = new Dictionary<FontInfo, Font>();
		private readonly IDictionary<ImageInfo, Image> _images = new Dictionary<ImageInfo, Image>();

		public RdfCanvasAdapter(Page page)
		{
			_page = page;
		}

		bool IDrawingCanvasEx.PreRender(ILayoutArea layoutArea) => true;

		void IDrawingCanvasEx.PostRender(ILayoutArea layoutArea)
		{
		}

		void IDrawingCanvasEx.DrawStringWithDelayedContent(FontInfo font, BrushEx brush, RectangleF layoutRectangle, StringFormatEx format, ITextItem textBox)
		{
		}

		void IDrawingCanvasEx.DrawDelayedString(string value, FontInfo font, BrushEx brush, RectangleF layoutRectangle, StringFormatEx format, ITextItem textBox)
		{
			// Do not resolve delayed result for drawing
			//  Instead draw intermediate Display Only string
			((IDrawingCanvas)this).DrawString(value, font, brush, layoutRectangle, format);
		}

		void IDrawingCanvasEx.RenderAction(IAction action, RectangleF area, int pageNumber)
		{
			// Only the link is kept; the area and page number are ignored.
			_link = action.HyperLink;
		}

		bool IDrawingCanvasEx.IsDrawStringWithDelayedContentSupported => false;

		BrushEx IDrawingCanvas.CreateSolidBrush(Color color) => new RdfBrush(color);

		BrushEx IDrawingCanvas.CreateLinearGradientBrush(PointF point1, PointF point2, Color color1, Color color2, BlendEx blend = null)
			=> new RdfBrush(Color.Empty);

		BrushEx IDrawingCanvas.CreateRadialGradientBrush(PointF centerPoint, float radiusX, float radiusY, Color centerColor, Color surroundColor)
			=> new RdfBrush(Color.Empty);

		BrushEx IDrawingCanvas.CreateHatchBrush(HatchStyleEx style, Color foreColor, Color backColor)
			=> new RdfBrush(Color.Empty);

		PenEx IDrawingCanvas.CreatePen(Color color, float width) => new RdfPen()
		{
			Color = color,
			Width = width,
		};

		/// <summary>
		/// The default width of 15 twips is one pixel at 96 DPI; RdfPen.Apply turns it into a page
		/// pen width of (short)1.5 = 1.
		/// </summary>
		PenEx IDrawingCanvas.CreatePen(Color color) => new RdfPen()
		{
			Color = color,
			Width = TwipsPerDefaultPixel,
		};

		private Font CreateFont(FontInfo fontInfo)
		{
			if (!_fonts.TryGetValue(fontInfo, out var font))
			{
				font = fontInfo.ToNative();
				_fonts[fontInfo] = font;
			}

			return font;
		}

		/// <summary>
		/// The decoded Image is cached, but each call wraps it in a new RdfImage.
		/// </summary>
		ImageEx IDrawingCanvas.CreateImage(ImageInfo image)
		{
			if (!_images.TryGetValue(image, out var img))
			{
				// Image.FromStream reads from the stream's current position, which is why
				// DrawAndFillPath rewinds its MemoryStream before calling here.
				img = Image.FromStream(image.Stream);
				_images[image] = img;
			}

			return new RdfImage(img);
		}

		ImageEx IDrawingCanvas.CreateImage(ImageInfo image, string cacheId)
		{
			// CacheId value is not significant for RDLC or RDF
			return ((IDrawingCanvas)this).CreateImage(image);
		}

		void IDrawingCanvas.DrawImage(ImageEx image, float x, float y, float width, float height, float opacity)
		{
			// Casting any image not created by this canvas throws InvalidCastException.
			var rdfImage = (RdfImage)image;

			var boundingBox = new RectangleF(x, y, width, height);
			ApplyTransform(ref boundingBox);

			// The link goes to the image drawn here, then is cleared so later drawing does not
			// inherit it.
			if (_link != null)
			{
				_page.DrawImage(rdfImage.Image, boundingBox.X / TwipsPerInch, boundingBox.Y / TwipsPerInch, boundingBox.Width / TwipsPerInch, boundingBox.Height / TwipsPerInch, _link);
				_link = null;
			}
			else
			{
				_page.DrawImage(rdfImage.Image, boundingBox.X / TwipsPerInch, boundingBox.Y / TwipsPerInch, boundingBox.Width / TwipsPerInch, boundingBox.Height / TwipsPerInch);
			}
		}

		void IDrawingCanvas.DrawLine(PenEx pen, PointF from, PointF to)
		{
			// Each end point is transformed separately. The pen's settings are then pushed to the
			// page, because they are page state shared by every stroke.
			ApplyTransform(ref from);
			ApplyTransform(ref to);

			((RdfPen)pen).Apply(_page);
			_page.DrawLine(from.X / TwipsPerInch, from.Y / TwipsPerInch, to.X / TwipsPerInch, to.Y / TwipsPerInch);
		}

		void IDrawingCanvas.DrawString(string value, FontInfo font, BrushEx brush, RectangleF layoutRectangle, StringFormatEx format)
		{
			var translatedFont = CreateFont(font);
			var rdfBrush = (RdfBrush)brush;

			ApplyTransform(ref layoutRectangle);

			const int twips = 1440;
			// Lines are broken at the layout width in inches. lineWidths may come back null, which
			// the single-line check below guards against.
			RTextExtensions.GetLines(value, translatedFont, layoutRectangle.Width / twips, format, out var lines, out var lineWidths);

			// The page font is reassigned only when it differs from the current one.
			if (!_page.Font.Equals(translatedFont))
				_page.Font = translatedFont;
			_page.ForeColor = rdfBrush.Color;

			// align a single line layout to the left by default, to match Net Frame & others behavior
			if (lineWidths != null && lineWidths.Length == 1 && format.IsJustified && format.TextJustify != TextJustify.DistributeAllLines)
				_page.TextAlignment = TextAlignment.Left;
			else
			{
				// TextJustify is set only for justified formats; otherwise the page keeps whatever
				// an earlier call left there.
				_page.TextAlignment = ConvertAlignment(format.Alignment);
				if (format.IsJustified)
					_page.TextJustify = format.TextJustify;
			}

			// Angle, scale, padding and hint are reset on every call so that settings from earlier
			// drawing on the page do not carry into this text.
			_page.TextRenderHint = TextRenderHint.None;
			_page.TextAngle = 0;
			_page.VerticalTextAlignment = ConvertLineAlignment(format.LineAlignment);
			_page.RightToLeft = (format.FormatFlags & StringFormatFlagsEx.DirectionRightToLeft) != 0;
			_page.WrapMode = format.WrapMode;
			_page.VerticalText = format.IsVertical;
			// Spacing arrives in twips and is stored on the page in inches.
			_page.CharacterSpacing = format.CharacterSpacing / TwipsPerInch;
			_page.LineSpacing = format.LineSpacing / TwipsPerInch;
			_page.ScaleX = 1;
			_page.Padding = PaddingEx.Empty;
			if (_link != null)
			{
				_page.DrawTextFallback(lines, layoutRectangle.X / TwipsPerInch, layoutRectangle.Y / TwipsPerInch, layoutRectangle.Width / TwipsPerInch, layoutRectangle.Height / TwipsPerInch, _link, lineWidths);
				_link = null;
			}
			else
			{
				_page.DrawTextFallback(lines, layoutRectangle.X / TwipsPerInch, layoutRectangle.Y / TwipsPerInch, layoutRectangle.Width / TwipsPerInch, layoutRectangle.Height / TwipsPerInch, lineWidths);
			}
		}

		TextRenderingHintEx IDrawingCanvas.TextRenderingHint
		{
			get => _hint;
			set => _hint = value;
		}

		SmoothingModeEx IDrawingCanvas.SmoothingMode
		{
			get => _mode;
			set => _mode = value;
		}

		void IDrawingCanvas.DrawRectangle(PenEx pen, RectangleF rect)
		{
			((RdfPen)pen).Apply(_page);

			rect = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
			ApplyTransform(ref rect);
			_page.DrawRect(rect.X / TwipsPerInch, rect.Y / TwipsPerInch, rect.Width / TwipsPerInch, rect.Height / TwipsPerInch);
		}

		void IDrawingCanvas.FillRectangle(BrushEx brush, RectangleF rect)
		{
			((RdfBrush)brush).Apply(_page);

			rect = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
			ApplyTransform(ref rect);
			_page.FillRect(rect.X / TwipsPerInch, rect.Y / TwipsPerInch, rect.Width / TwipsPerInch, rect.Height / TwipsPerInch);
		}

		RectangleF IDrawingCanvas.ClipBounds
		{
			// Returns the stored clip as is: in inches and already transformed, unlike the twips
			// rectangles passed to IntersectClip.
			get => new RectangleF(_clipBounds.X, _clipBounds.Y, _clipBounds.Width, _clipBounds.Height);
		}

		void IDrawingCanvas.IntersectClip(RectangleF rect)
		{
			ApplyTransform(ref rect);

			var clipBounds = new RectangleF(rect.X / TwipsPerInch, rect.Y / TwipsPerInch, rect.Width / TwipsPerInch, rect.Height / TwipsPerInch);
			// A zero-width or zero-height clip, including one left by a disjoint intersection, is
			// replaced outright by the new rectangle. Otherwise the two are intersected. The whole
			// running clip is then passed to the page.
			if (_clipBounds.Width == 0 || _clipBounds.Height == 0)
				_clipBounds = clipBounds;
			else
				_clipBounds = RectangleF.Intersect(_clipBounds, clipBounds);

			_page.IntersectClip(_clipBounds);
		}

		void IDrawingCanvas.IntersectClip(PathEx path)
		{
			// Only the path's bounding box clips, so curved or diagonal outlines act as their
			// enclosing rectangle.
			var bounds = path.GetBounds();
			ApplyTransform(ref bounds);
			var clipBounds = new RectangleF(bounds.X / TwipsPerInch, bounds.Y / TwipsPerInch, bounds.Width / TwipsPerInch, bounds.Height / TwipsPerInch);

			if (_clipBounds.Width == 0 || _clipBounds.Height == 0)
				_clipBounds = clipBounds;
			else
				_clipBounds = RectangleF.Intersect(_clipBounds, clipBounds);

			_page.IntersectClip(_clipBounds);
		}

		void IDrawingCanvas.PushState()
		{
			// The matrix and clip go on the adapter's stack while the page saves its own clip;
			// PopState undoes both in the same pairing.
			_states.Push(new State(_matrix, _clipBounds));
			_page.SaveClip();
		}

		void IDrawingCanvas.PopState()
		{
			_page.RestoreClip();

			var state = _states.Pop();
			_matrix = state.Matrix;
			_clipBounds = state.Clip;
		}

		void IDrawingCanvas.DrawEllipse(PenEx pen, RectangleF rect)
		{
			((RdfPen)pen).Apply(_page);

			rect = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
			ApplyTransform(ref rect);
			_page.DrawEllipse(rect.X / TwipsPerInch, rect.Y / TwipsPerInch, rect.Width / TwipsPerInch, rect.Height / TwipsPerInch);
		}

		void IDrawingCanvas.FillEllipse(BrushEx brush, RectangleF rect)
		{
			// Ellipses are filled by rasterizing a path, not by a direct page call.
			var path = new PathEx();
			path.AddEllipse(rect.X, rect.Y, rect.Width, rect.Height);

			((IDrawingCanvas)this).DrawAndFillPath(null, brush, path);
		}

		void IDrawingCanvas.DrawPolygon(PenEx pen, PointF[] point)
		{
			// Two points draw one line; more than two draw the open polyline plus a closing
			// segment from the last point back to the first; zero or one point draws nothing.
			if (point.Length == 2)
			{
				((IDrawingCanvas)this).DrawLine(pen, point[0], point[1]);
			}
			else if (point.Length > 2)
			{
				((IDrawingCanvas)this).DrawLines(pen, point);
				((IDrawingCanvas)this).DrawLine(pen, point[point.Length - 1], point[0]);
			}
		}

		void IDrawingCanvas.FillPolygon(BrushEx brush, PointF[] polygon)
		{
			if (polygon.Length < 2)
				return;
			// An axis-aligned four-point polygon is filled as a plain rectangle. Any other polygon
			// is rasterized through DrawAndFillPath.
			if (IsRectangle(polygon, out var rect))
				((IDrawingCanvas)this).FillRectangle(brush, rect);
			else
			{
				var path = new PathEx();
				path.AddPolygon(polygon);
				((IDrawingCanvas)this).DrawAndFillPath(null, brush, path);
			}
		}

		void IDrawingCanvas.DrawLines(PenEx pen, PointF[] polyLine)
		{
			// Each segment goes through DrawLine, which reapplies the pen for every segment.
			if (polyLine.Length < 2)
				return;

			// DrawLine transforms each point, so the caller's array is left as it is.
			for (var i = 0; i < polyLine.Length - 1; i++)
				((IDrawingCanvas)this).DrawLine(pen, polyLine[i], polyLine[i + 1]);
		}

		Matrix3x2 IDrawingCanvas.Transform
		{
			get => _matrix;
			set
			{
				// An equal matrix returns early and keeps the clip. A changed matrix clears the
				// running clip so that the next IntersectClip starts fresh; the page clip itself
				// is not touched.
				if (_matrix == value)
					return;

				_matrix = value;
				_clipBounds = RectangleF.Empty;
			}
		}

		/// <summary>
		/// Renders the path with GDI into a transparent bitmap at twice 96 DPI, saves it as PNG,
		/// and places it as an image over the path's bounds.
		/// </summary>
		void IDrawingCanvas.DrawAndFillPath(PenEx pen, BrushEx brush, PathEx path)
		{
			if (path.IsEmpty)
				return;
			var bounds = path.GetBounds();
			// Paths under 15 twips on a side are skipped. At 15 the bitmap is (int)(30 / 15) = 2
			// pixels, while anything under 7.5 would give 0, which Bitmap rejects.
			if (bounds.Width < 15 || bounds.Height < 15)
				return;
			var ms = new MemoryStream();
			// Twips become pixels at twice 96 DPI. For example, a width of 1500 gives (int)(1500 *
			// 2 / 15) = 200 pixels.
			using (var bmp = new Bitmap((int)(bounds.Width * 2 / 15), (int)(bounds.Height * 2 / 15), PixelFormat.Format32bppArgb))
			{
				bmp.SetResolution(DefaultDpi, DefaultDpi);
				using (var g = Graphics.FromImage(bmp))
				{
					g.Clear(Color.Transparent);
					var canvas = GraphicsCanvasFactory.Create(g, GraphicsUnit.Point);
					// PageScale is doubled to match the factor of 2 used for the bitmap size.
					g.PageScale *= 2;
					// Translating by the negative bounds origin moves the path's top-left corner
					// onto the bitmap's origin.
					canvas.Transform = Matrix3x2.CreateTranslation(-bounds.X, -bounds.Y);
					// FillEllipse and FillPolygon pass a null pen, so no GDI pen is created for
					// them.
					using (var gdiBrush = brush != null ? canvas.CreateSolidBrush(((RdfBrush)brush).Color) : null)
					using (var gdiPen = pen != null ? canvas.CreatePen(((RdfPen)pen).Color, ((RdfPen)pen).Width) : null)
					{
						canvas.DrawAndFillPath(gdiPen, gdiBrush, path);
					}

					(canvas as IDisposable)?.Dispose();
					bmp.Save(ms, ImageFormat.Png);
					// The stream is rewound so Image.FromStream reads the PNG from its start.
					ms.Position = 0;
				}
			}

			// The image goes through DrawImage at the path's untransformed bounds, so the current
			// matrix, the twips-to-inches conversion and any pending link apply as they do for any
			// image.
			using (var image = ((IDrawingCanvas)this).CreateImage(new ImageInfo(ms, "image/png")))
				((IDrawingCanvas)this).DrawImage(image, bounds.X, bounds.Y, bounds.Width, bounds.Height);
		}

		/// <summary>
		/// Accepts both corner orders. For example, (0,0),(0,10),(20,10),(20,0) passes the first
		/// test (vertical edge first) and yields (0,0,20,10); (0,0),(20,0),(20,10),(0,10) passes
		/// the second.
		/// </summary>
		private static bool IsRectangle(PointF[] polyLine, out RectangleF rect)
		{
			rect = RectangleF.Empty;
			if (polyLine == null || polyLine.Length != 4)
				return false;
			if (polyLine[0].X == polyLine[1].X && polyLine[2].X == polyLine[3].X &&
				 polyLine[0].Y == polyLine[3].Y && polyLine[1].Y == polyLine[2].Y)
			{
				rect = new RectangleF(Math.Min(polyLine[0].X, polyLine[2].X), Math.Min(polyLine[0].Y, polyLine[1].Y),
					Math.Abs(polyLine[0].X - polyLine[2].X), Math.Abs(polyLine[0].Y - polyLine[1].Y));
				return true;
			}
			if (polyLine[0].X == polyLine[3].X && polyLine[1].X == polyLine[2].X &&
				 polyLine[0].Y == polyLine[1].Y && polyLine[2].Y == polyLine[3].Y)
			{
				rect = new RectangleF(Math.Min(polyLine[0].X, polyLine[1].X), Math.Min(polyLine[0].Y, polyLine[2].Y),
					Math.Abs(polyLine[0].X - polyLine[1].X), Math.Abs(polyLine[0].Y - polyLine[2].Y));
				return true;
			}
			return false;
		}

		private static TextAlignment ConvertAlignment(StringAlignmentEx alignment)
		{
			// Any value other than Near, Center or Far throws NotSupportedException, and the same
			// holds for ConvertLineAlignment.
			switch (alignment)
			{
				case StringAlignmentEx.Near:
					return TextAlignment.Left;
				case StringAlignmentEx.Center:
					return TextAlignment.Center;
				case StringAlignmentEx.Far:
					return TextAlignment.Right;
				default:
					throw new NotSupportedException();
			}
		}

		private static VerticalTextAlignment ConvertLineAlignment(StringAlignmentEx alignment)
		{
			switch (alignment)
			{
				case StringAlignmentEx.Near:
					return VerticalTextAlignment.Top;
				case StringAlignmentEx.Center:
					return VerticalTextAlignment.Middle;
				case StringAlignmentEx.Far:
					return VerticalTextAlignment.Bottom;
				default:
					throw new NotSupportedException();
			}
		}

		private void ApplyTransform(ref PointF point)
		{
			// The point is copied into a one-element array because MatrixEx.TransformPoints works
			// on arrays.
			PointF[] pts = { new PointF(point.X, point.Y) };
			MatrixEx.TransformPoints(_matrix, pts);
			point = new PointF(pts[0].X, pts[0].Y);
		}

		private void ApplyTransform(PointF[] points)
		{
			PointF[] pts = Array.ConvertAll(points, p => new PointF(p.X, p.Y));
			MatrixEx.TransformPoints(_matrix, pts);
			for (var i = 0; i < points.Length; i++)
				points[i] = new PointF(pts[i].X, pts[i].Y);
		}

		private static void ApplyTransform(Matrix3x2 matrix, ref RectangleF rect)
		{
			// Corners are taken inclusively (right = X + Width - 1), transformed, and the smallest
			// X and Y become the new origin.
			var pts = new[]
			{
				new PointF(rect.X, rect.Y),
				new PointF(rect.X + rect.Width - 1, rect.Y + rect.Height - 1),
				new PointF(rect.X + rect.Width - 1, rect.Y),
				new PointF(rect.X, rect.Y + rect.Height - 1)
			};
			MatrixEx.TransformPoints(matrix, pts);

			var x = pts[0].X;
			for (var i = 1; i < 4; ++i)
				x = Math.Min(pts[i].X, x);

			var y = pts[0].Y;
			for (var i = 1; i < 4; ++i)
				y = Math.Min(pts[i].Y, y);

			// The size is the larger diagonal span plus 1. Under the identity matrix,
			// (10,20,100,50) gives corners (10,20) and (109,69), so w = 99 + 1 = 100 and h = 49 +
			// 1 = 50, and the rectangle is unchanged.
			var w = Math.Max(Math.Abs(pts[1].X - pts[0].X), Math.Abs(pts[3].X - pts[2].X)) + 1;
			var h = Math.Max(Math.Abs(pts[1].Y - pts[0].Y), Math.Abs(pts[3].Y - pts[2].Y)) + 1;

			rect = new RectangleF(x, y, w, h);
		}

		private void ApplyTransform(ref RectangleF rect)
		{
			ApplyTransform(_matrix, ref rect);
		}
	}
}
