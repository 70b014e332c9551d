/*
 * Implements a drawing canvas by forwarding each call to a Page: coordinates are first mapped
 * through the current matrix, then divided by 1440 to give inches. A hyperlink passed to
 * RenderAction is attached to the next image or text drawn and then cleared. Matrix and clip are
 * saved and restored on a stack, in step with the page's own SaveClip and RestoreClip. Filled
 * ellipses, non-rectangular polygons and paths are rasterized to a PNG through a GDI canvas and
 * placed as an image. Fonts and decoded images are cached by their info keys.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.IO;
using System.Numerics;
using GrapeCity.QuaveRen.Document.Internal;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Drawing.Gdi.Tools;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;

namespace GrapeCity.QuaveRen.Document.Section.Adapter
{
	public sealed class RdfCanvasAdapter : IDrawingCanvasEx
	{
		private const int TwipsPerInch = 1440;
		private const int DefaultDpi = 96;
		/// <summary>
		/// 1440 / 96 = 15 units per pixel at 96 dpi; DrawAndFillPath uses this to size its bitmap
		/// and to skip shapes that are too small.
		/// </summary>
		private const int TwipsPerDefaultPixel = TwipsPerInch / DefaultDpi;

		private readonly Page _page;

		private TextRenderingHintEx _hint;
		/// <summary>
		/// Only DrawImage and DrawString use and clear this. Lines, rectangles and ellipses leave
		/// it set, so it waits for the next image or text.
		/// </summary>
		private string _link;
		private SmoothingModeEx _mode = SmoothingModeEx.HighQuality;
		/// <summary>
		/// Holds inch values after division. Width or height 0 means no clip yet, so the next
		/// IntersectClip takes its rectangle as-is.
		/// </summary>
		private RectangleF _clipBounds = RectangleF.Empty;
		private Matrix3x2 _matrix = Matrix3x2.Identity;
		private readonly Stack<CanvasState> _states = new Stack<CanvasState>();

		/// <summary>
		/// Nothing in this class removes entries from either cache, so each distinct key is kept
		/// for the adapter's lifetime.
		/// </summary>
		private readonly IDictionary<FontInfo, Font> _fonts = new Dictionary<FontInfo, Font>();
		private readonly IDictionary<ImageInfo, Image> _images = new Dictionary<ImageInfo, Image>();

		public RdfCanvasAdapter(Page page)
		{
			_page = page;
		}

		bool IDrawingCanvasEx.PreRender(ILayoutArea layoutArea)
		{
			return true;
		}

		void IDrawingCanvasEx.PostRender(ILayoutArea layoutArea)
		{
		}

		void IDrawingCanvasEx.DrawStringWithDelayedContent(FontInfo font, BrushEx brush, RectangleF layoutRectangle, StringFormatEx format, ITextItem textBox)
		{
			// not supported
		}

		/// <summary>
		/// Delayed text is drawn at once through DrawString; textBox is ignored.
		/// </summary>
		void IDrawingCanvasEx.DrawDelayedString(string value, FontInfo font, BrushEx brush, RectangleF layoutRectangle, StringFormatEx format, ITextItem textBox)
		{
			((IDrawingCanvas)this).DrawString(value, font, brush, layoutRectangle, format);
		}

		void IDrawingCanvasEx.RenderAction(IAction action, RectangleF area, int pageNumber)
		{
			_link = action.HyperLink;
		}

		bool IDrawingCanvasEx.IsDrawStringWithDelayedContentSupported
		{
			get { return false; }
		}

		BrushEx IDrawingCanvas.CreateSolidBrush(Color color)
		{
			return new gc(color);
		}

		/// <summary>
		/// Gradients and hatches are not rendered; their points and colors are dropped and an empty
		/// color is used.
		/// </summary>
		BrushEx IDrawingCanvas.CreateLinearGradientBrush(PointF point1, PointF point2, Color color1, Color color2, BlendEx blend = null)
		{
			// smooth gradient is not supported
			return new gc(Color.Empty);
		}

		BrushEx IDrawingCanvas.CreateRadialGradientBrush(PointF centerPoint, float radiusX, float radiusY, Color centerColor, Color surroundColor)
		{
			return new gc(Color.Empty);
		}

		BrushEx IDrawingCanvas.CreateHatchBrush(HatchStyleEx style, Color foreColor, Color backColor)
		{
			// not supported
			return new gc(Color.Empty);
		}

		PenEx IDrawingCanvas.CreatePen(Color color, float width)
		{
			return new gg {Color = color, Width = width};
		}

		PenEx IDrawingCanvas.CreatePen(Color color)
		{
			// Width 15 equals TwipsPerDefaultPixel.
			return new gg {Color = color, Width = 15};
		}

		/// <summary>
		/// The first request for a FontInfo converts it with ToNative; later requests with an equal
		/// key reuse that font.
		/// </summary>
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
		/// The stream is decoded once per ImageInfo key. Every call still returns a new wrapper
		/// around the cached Image.
		/// </summary>
		ImageEx IDrawingCanvas.CreateImage(ImageInfo image)
		{
			if (!_images.TryGetValue(image, out var img))
			{
				img = Image.FromStream(image.Stream);
				_images[image] = img;
			}
			
			return new gf(img);
		}

		/// <summary>
		/// cacheId is ignored; caching relies only on the ImageInfo key.
		/// </summary>
		ImageEx IDrawingCanvas.CreateImage(ImageInfo image, string cacheId)
		{
			return ((IDrawingCanvas)this).CreateImage(image);
		}

		/// <summary>
		/// The rectangle is transformed and converted to inches. A pending link is attached and
		/// cleared after one use.
		/// </summary>
		void IDrawingCanvas.DrawImage(ImageEx image, float x, float y, float width, float height, float opacity = 100)
		{
			var img = (gf)image;
			var rect = new RectangleF(x, y, width, height);
			ApplyTransform(ref rect);
			if (_link != null)
			{
				_page.DrawImage(img.Image, rect.X / TwipsPerInch, rect.Y / TwipsPerInch, rect.Width / TwipsPerInch, rect.Height / TwipsPerInch, _link);
				_link = null;
			}
			else
			{
				_page.DrawImage(img.Image, rect.X / TwipsPerInch, rect.Y / TwipsPerInch, rect.Width / TwipsPerInch, rect.Height / TwipsPerInch);
			}
		}

		void IDrawingCanvas.DrawLine(PenEx pen, PointF from, PointF to)
		{
			ApplyTransform(ref from);
			ApplyTransform(ref to);
			((gg)pen).Apply(_page);
			_page.DrawLine(from.X / TwipsPerInch, from.Y / TwipsPerInch, to.X / TwipsPerInch, to.Y / TwipsPerInch);
		}

		/// <summary>
		/// Splits the text into lines for the layout width in inches, then sets every page text
		/// property before drawing. Page properties persist between calls, so each one is reset
		/// here. TextJustify is only written when the format is justified, so otherwise it keeps an
		/// earlier value.
		/// </summary>
		void IDrawingCanvas.DrawString(string value, FontInfo font, BrushEx brush, RectangleF layoutRectangle, StringFormatEx format)
		{
			var f = CreateFont(font);
			var br = (gc)brush;
			ApplyTransform(ref layoutRectangle);
			value.GetLines(f, layoutRectangle.Width / TwipsPerInch, format, out string[] drawLines , out string[] horzlines);
			// The font is only assigned when it differs from the page's current font.
			if (!_page.Font.Equals(f))
			{
				_page.Font = f;
			}
			_page.ForeColor = br.Color;
			// A justified single line that is not DistributeAllLines is drawn left-aligned rather
			// than justified.
			if (horzlines != null && horzlines.Length == 1 && format.IsJustified && format.TextJustify != TextJustify.DistributeAllLines)
			{
				_page.TextAlignment = TextAlignment.Left;
			}
			else 
			{
				_page.TextAlignment = ConvertAlignment(format.Alignment);
				if (format.IsJustified)
				{
					_page.TextJustify = format.TextJustify;
				}
			}
			_page.TextRenderHint = TextRenderHint.None;
			_page.TextAngle = 0;
			_page.VerticalTextAlignment = ConvertLineAlignment(format.LineAlignment);
			_page.RightToLeft = format.FormatFlags.HasFlag(StringFormatFlagsEx.DirectionRightToLeft);
			_page.WrapMode = format.WrapMode;
			_page.VerticalText = format.IsVertical;

			// Spacing values are divided by 1440 to convert them to inches, like the coordinates.
			_page.CharacterSpacing = format.CharacterSpacing / TwipsPerInch;
			_page.LineSpacing = format.LineSpacing / TwipsPerInch;
			_page.ScaleX = 1;
			_page.Padding = PaddingEx.Empty;

			if (_link != null)
			{
				_page.DrawTextFallback(drawLines, layoutRectangle.X / TwipsPerInch, layoutRectangle.Y / TwipsPerInch, layoutRectangle.Width / TwipsPerInch, layoutRectangle.Height / TwipsPerInch, _link, horzlines);
				_link = null;
			}
			else
			{
				_page.DrawTextFallback(drawLines, layoutRectangle.X / TwipsPerInch, layoutRectangle.Y / TwipsPerInch, layoutRectangle.Width / TwipsPerInch, layoutRectangle.Height / TwipsPerInch, horzlines);
			}
		}

		TextRenderingHintEx IDrawingCanvas.TextRenderingHint { get { return _hint; } set { _hint = value; } }

		SmoothingModeEx IDrawingCanvas.SmoothingMode
		{
			get { return _mode; }
			set { _mode = value; }
		}

		void IDrawingCanvas.DrawRectangle(PenEx pen, RectangleF rect)
		{
			var p = (gg)pen;
			var page = _page;
			// Same result as ApplyTransform(ref rect), since this passes the current matrix.
			ApplyTransform(_matrix, ref rect);
			p.Apply(page);
			_page.DrawRect(rect.X / TwipsPerInch, rect.Y / TwipsPerInch, rect.Width / TwipsPerInch, rect.Height / TwipsPerInch);
		}

		void IDrawingCanvas.FillRectangle(BrushEx brush, RectangleF rect)
		{
			var b = (gc)brush;
			var page = _page;
			ApplyTransform(_matrix, ref rect);
			b.Apply(page);
			_page.FillRect(rect.X / TwipsPerInch, rect.Y / TwipsPerInch, rect.Width / TwipsPerInch, rect.Height / TwipsPerInch);
		}

		RectangleF IDrawingCanvas.ClipBounds
		{
			get
			{
				// Returns a copy in inches, or Empty when no clip is set.
				return new RectangleF(_clipBounds.X, _clipBounds.Y, _clipBounds.Width, _clipBounds.Height);
			}
		}

		/// <summary>
		/// Example: the first call with twip rectangle (1440, 0, 2880, 1440) under an identity
		/// matrix stores (1, 0, 2, 1). Later calls intersect with the stored rectangle, and the
		/// combined result is sent to the page.
		/// </summary>
		void IDrawingCanvas.IntersectClip(RectangleF rect)
		{
			ApplyTransform(ref rect);
			var bounds = new RectangleF(
				rect.X / TwipsPerInch,
				rect.Y / TwipsPerInch,
				rect.Width / TwipsPerInch,
				rect.Height / TwipsPerInch);
			if (_clipBounds.Width == 0 || _clipBounds.Height == 0)
			{
				_clipBounds = bounds;
			}
			else
			{
				_clipBounds = RectangleF.Intersect(_clipBounds, bounds);
			}

			_page.IntersectClip(_clipBounds);
		}

		/// <summary>
		/// Only the path's bounding box is used, so curved clips become rectangular.
		/// </summary>
		void IDrawingCanvas.IntersectClip(PathEx path)
		{
			var b = path.GetBounds();
			ApplyTransform(ref b);
			var bounds = new RectangleF(
				b.X / TwipsPerInch,
				b.Y / TwipsPerInch,
				b.Width / TwipsPerInch,
				b.Height / TwipsPerInch);
			if (_clipBounds.Width == 0 || _clipBounds.Height == 0)
			{
				_clipBounds = bounds;
			}
			else
			{
				_clipBounds = RectangleF.Intersect(_clipBounds, bounds);
			}

			_page.IntersectClip(_clipBounds);
		}

		/// <summary>
		/// Must be paired with PopState. Popping an empty Stack throws InvalidOperationException.
		/// </summary>
		void IDrawingCanvas.PushState()
		{
			_states.Push(new CanvasState(_matrix, _clipBounds));
			_page.SaveClip();
		}

		/// <summary>
		/// Restores matrix and clip together with the page clip, undoing any IntersectClip or
		/// Transform change made since the push.
		/// </summary>
		void IDrawingCanvas.PopState()
		{
			var s = _states.Pop();
			_matrix = s.Matrix;
			_page.RestoreClip();
			_clipBounds = s.Clip;
		}
		private struct CanvasState
		{
			public readonly Matrix3x2 Matrix;
			public readonly RectangleF Clip;

			public CanvasState(Matrix3x2 matrix, RectangleF clip)
			{
				Matrix = matrix;
				Clip = clip;
			}
		}
		void IDrawingCanvas.DrawEllipse(PenEx pen, RectangleF rect)
		{
			var p = (gg)pen;
			var page = _page;
			ApplyTransform(_matrix, ref rect);
			p.Apply(page);
			_page.DrawEllipse(rect.X / TwipsPerInch, rect.Y / TwipsPerInch, rect.Width / TwipsPerInch, rect.Height / TwipsPerInch);
		}

		/// <summary>
		/// Fills through DrawAndFillPath with no pen, which rasterizes the ellipse.
		/// </summary>
		void IDrawingCanvas.FillEllipse(BrushEx brush, RectangleF rect)
		{
			var path = new PathEx();
			path.AddEllipse(rect.X, rect.Y, rect.Width, rect.Height);
			((IDrawingCanvas)this).DrawAndFillPath(null, brush, path);
		}

		/// <summary>
		/// Two points draw one line. More than two draw an open polyline plus a closing segment.
		/// Zero or one point draws nothing.
		/// </summary>
		void IDrawingCanvas.DrawPolygon(PenEx pen, PointF[] point)
		{
			if (point.Length == 2)
			{
				((IDrawingCanvas)this).DrawLine(pen, point[0], point[1]);
				return;
			}
			if (point.Length > 2)
			{
				((IDrawingCanvas)this).DrawLines(pen, point);
				((IDrawingCanvas)this).DrawLine(pen, point[point.Length - 1], point[0]);
			}
		}

		/// <summary>
		/// Fewer than two points draw nothing. An axis-aligned four-point rectangle is filled
		/// directly; other shapes are rasterized.
		/// </summary>
		void IDrawingCanvas.FillPolygon(BrushEx brush, PointF[] polygon)
		{
			if (polygon.Length < 2)
			{
				return;
			}
			if (IsRectangle(polygon, out var r))
			{
				((IDrawingCanvas)this).FillRectangle(brush, r);
			}
			else
			{
				var bounds = new PathEx();
				bounds.AddPolygon(polygon);
				((IDrawingCanvas)this).DrawAndFillPath(null, brush, bounds);
			}
		}

		void IDrawingCanvas.DrawLines(PenEx pen, PointF[] polyLine)
		{
			if (polyLine.Length < 2)
			{
				return;
			}
			// n points give n - 1 segments, each transformed separately by DrawLine.
			int i = 0;
			for (; i < polyLine.Length - 1; i++)
			{
				((IDrawingCanvas)this).DrawLine(pen, polyLine[i], polyLine[i + 1]);
			}
		}

		Matrix3x2 IDrawingCanvas.Transform
		{
			get => _matrix;
			// A changed matrix discards the stored clip, so the next IntersectClip starts fresh.
			// The page clip itself is not touched here.
			set
			{
				if (_matrix == value) return;
				_matrix = value;
				_clipBounds = RectangleF.Empty;
			}
		}

		void IDrawingCanvas.DrawAndFillPath(PenEx pen, BrushEx brush, PathEx path)
		{
			// hack to draw shape, requires graphic canvas
			if (path.IsEmpty) return;
			// Bounds are in the caller's untransformed units. The bitmap is drawn back at these
			// bounds through DrawImage, which applies the matrix and any pending link.
			var pb = path.GetBounds();

			// Shapes smaller than 15 units in either dimension are skipped entirely.
			if (pb.Width < TwipsPerDefaultPixel || pb.Height < TwipsPerDefaultPixel) return;

			var ms = new MemoryStream();
			// Twice the 96-dpi pixel count. Example: a bounds width of 1440 gives 1440 * 2 / 15 =
			// 192 pixels.
			using (var bmp = new Bitmap((int)(pb.Width * 2 / TwipsPerDefaultPixel), (int)(pb.Height * 2 / TwipsPerDefaultPixel), System.Drawing.Imaging.PixelFormat.Format32bppArgb))
			{
				bmp.SetResolution(DefaultDpi, DefaultDpi);
				using (var gr = Graphics.FromImage(bmp))
				{
					gr.Clear(Color.Transparent);
					var cs = GrapeCity.QuaveRen.Drawing.Gdi.GraphicsCanvasFactory.Create(gr, GraphicsUnit.Point);
					// Doubles the drawing scale to fill the doubled bitmap. The translation moves
					// the path's top-left corner to the bitmap origin.
					gr.PageScale *= 2;
					cs.Transform = Matrix3x2.CreateTranslation(-pb.X, -pb.Y);
					// A null pen or brush passes null, so only the fill or only the outline is
					// drawn.
					using (var br = (gc)brush != null ? cs.CreateSolidBrush(((gc)brush).Color) : null)
					using (var p = (gg)pen != null ? cs.CreatePen(((gg)pen).Color, ((gg)pen).Width) : null)
					{
						cs.DrawAndFillPath(p, br, path);
					}

					(cs as IDisposable)?.Dispose();
					bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
					// The stream is rewound so CreateImage can decode it from the start.
					ms.Position = 0;
				}
			}

			var img = ((IDrawingCanvas)this).CreateImage(new ImageInfo(ms, "image/png"));
			try
			{
				((IDrawingCanvas)this).DrawImage(img, pb.X, pb.Y, pb.Width, pb.Height);
			}
			finally
			{
				// Only the wrapper is disposed; the decoded Image stays in the cache.
				img?.Dispose();
			}
		}

		/// <summary>
		/// Accepts four points in either winding whose sides are axis-aligned. Example:
		/// (0,0),(0,10),(20,10),(20,0) matches the first test and gives rect (0, 0, 20, 10).
		/// </summary>
		private static bool IsRectangle(PointF[] polyLine, out RectangleF rect)
		{
			rect = RectangleF.Empty;
			if (polyLine == null) return false;
			if (polyLine.Length != 4) return false;
			if (polyLine[0].X == polyLine[1].X && polyLine[2].X == polyLine[3].X && polyLine[0].Y == polyLine[3].Y && polyLine[1].Y == polyLine[2].Y)
			{
				rect = new RectangleF(Math.Min(polyLine[0].X, polyLine[2].X),
					Math.Min(polyLine[0].Y, polyLine[1].Y),
					Math.Abs(polyLine[0].X - polyLine[2].X),
					Math.Abs(polyLine[0].Y - polyLine[1].Y));
				return true;
			}
			if (polyLine[0].X == polyLine[3].X && polyLine[1].X == polyLine[2].X && polyLine[0].Y == polyLine[1].Y && polyLine[2].Y == polyLine[3].Y)
			{
				rect = new RectangleF(Math.Min(polyLine[0].X, polyLine[1].X),
					Math.Min(polyLine[0].Y, polyLine[2].Y),
					Math.Abs(polyLine[0].X - polyLine[1].X),
					Math.Abs(polyLine[0].Y - polyLine[2].Y));
				return true;
			}
			return false;
		}

		/// <summary>
		/// Values other than Near, Center and Far throw NotSupportedException; the same rule holds
		/// in ConvertLineAlignment.
		/// </summary>
		private static TextAlignment ConvertAlignment(StringAlignmentEx alignment)
		{
			switch (alignment)
			{
				case StringAlignmentEx.Near:
					return TextAlignment.Left;
				case StringAlignmentEx.Center:
					return TextAlignment.Center;
				case StringAlignmentEx.Far:
					return TextAlignment.Right;
			}
			throw new NotSupportedException();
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
			}
			throw new NotSupportedException();
		}

		private void ApplyTransform(ref PointF point)
		{
			var m = _matrix;
			var pts = new[] { new PointF(point.X, point.Y) };
			MatrixEx.TransformPoints(m, pts);
			point = new PointF(pts[0].X, pts[0].Y);
		}

		/// <summary>
		/// Transforms the four corners, using inclusive far edges (-1), then takes the minimum X
		/// and Y and adds 1 back to the extents. Example: identity with (10, 20, 100, 50) gives
		/// corners up to (109, 69), so the result is (10, 20, 99 + 1, 49 + 1), unchanged.
		/// </summary>
		private static void ApplyTransform(Matrix3x2 matrix, ref RectangleF rect)
		{
			var pts = new[] {
				new PointF(rect.X, rect.Y),
				new PointF(rect.X + rect.Width - 1, rect.Y + rect.Height - 1),
				new PointF(rect.X + rect.Width - 1, rect.Y),
				new PointF(rect.X, rect.Y + rect.Height - 1)
			};
			var m = matrix;
			MatrixEx.TransformPoints(m, pts);
			var x = pts[0].X;
			for (int i = 1; i < 4; i++) x = Math.Min(pts[i].X, x);
			var y = pts[0].Y;
			for (int i = 1; i < 4; i++) y = Math.Min(pts[i].Y, y);
			// Width is the larger X span of the two diagonals, which keeps it positive under flips
			// or rotations.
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
