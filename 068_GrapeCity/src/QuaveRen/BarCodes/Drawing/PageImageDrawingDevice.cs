/*
 * Renders a barcode into an off-screen bitmap sized at 96 pixels per inch, then places that bitmap
 * onto a DrawCanvas when disposed. The constructor rotates the barcode bounds once and keeps them
 * as the image origin. Each drawing call offsets its twip rectangle or points by that origin and
 * converts twips to pixels using the Graphics DPI. Unlike the direct page device, it can fill
 * polygons and draw ellipses. All drawing calls must come before Dispose, which composites the
 * bitmap and releases the cached Graphics.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;

namespace GrapeCity.QuaveRen.BarCodes.Drawing
{
	public sealed class PageImageDrawingDevice : DrawingDeviceBase, IDrawingDevice, ITextMeasurer, IDisposable
	{
		private const int TwipsPerInch = 1440;
		private readonly ITextLayoutService _textLayout;
		private readonly DrawCanvas _page;
		private readonly Font _font;
		private readonly Color _color;
		private readonly TextAlignment _captionAlignment;
		private readonly RectangleF _imageBounds;
		private Bitmap _imageCache;
		private Graphics _graphicsCache;

		public PageImageDrawingDevice(
			ITextLayoutService textLayout,
			DrawCanvas page,
			TextAlignment captionAlignment,
			Font font,
			Color color,
			Direction direction,
			RectangleF bounds)
			: base(direction, bounds)
		{
			_textLayout = textLayout;
			_page = page;
			_font = font;
			_color = color;
			_captionAlignment = captionAlignment;
			_imageBounds = RotateRectangle(bounds);
			// A 2880 x 1440 twip area gives a 192 x 96 pixel bitmap (2880 / 1440 * 96); Ceiling
			// keeps a fractional last pixel from being cut off.
			_imageCache = new Bitmap(
				(int)Math.Ceiling(_imageBounds.Width / TwipsPerInch * 96),
				(int)Math.Ceiling(_imageBounds.Height / TwipsPerInch * 96));
			_graphicsCache = Graphics.FromImage(_imageCache);
			// Cleared to transparent so areas with no bars or text leave the page content beneath
			// visible.
			_graphicsCache.Clear(Color.Transparent);
		}

		public SizeF MeasureString(string text)
		{
			var result = _textLayout.Layout(text, _font, int.MaxValue, new TextLayoutParams()).Size;
			return new SizeF(
				result.Width * TwipsPerInch,
				result.Height * TwipsPerInch);
		}

		public void FillRectangle(RectangleF bounds)
		{
			bounds = RotateRectangle(bounds);
			using (var brush = new SolidBrush(_color))
				_graphicsCache.FillRectangle(brush, RectangleFromTwips(
					new RectangleF(bounds.X - _imageBounds.X, bounds.Y - _imageBounds.Y, bounds.Width, bounds.Height),
					TwipsPerInch / _graphicsCache.DpiX,
					TwipsPerInch / _graphicsCache.DpiY));
		}

		public void FillPolygon(PointF[] bounds)
		{
			// The points are copied so the transform and pixel conversion below leave the caller's
			// array unchanged.
			var bin = new PointF[bounds.Length];
			Array.Copy(bounds, bin, bounds.Length);
			if (!Transform.IsIdentity)
				MatrixEx.TransformPoints(Transform, bin);
			for (var i = 0; i < bin.Length; i++)
				bin[i] = new PointF(
					(bin[i].X - _imageBounds.X) / TwipsPerInch * _graphicsCache.DpiX,
					(bin[i].Y - _imageBounds.Y) / TwipsPerInch * _graphicsCache.DpiY);

			using (var brush = new SolidBrush(_color))
				_graphicsCache.FillPolygon(brush, bin);
		}

		public void DrawEllipse(PointF center, float rx, float ry, float width)
		{
			var bounds = RotateRectangle(
				new RectangleF(center.X - rx, center.Y - ry, rx * 2, ry * 2));

			// The stroke width is also converted from twips to pixels, so 30 twips at 96 DPI gives
			// a 2-pixel pen.
			using (var pen = new Pen(_color, (width / TwipsPerInch) * _graphicsCache.DpiX))
				_graphicsCache.DrawEllipse(pen, RectangleFromTwips(
					new RectangleF(bounds.X - _imageBounds.X, bounds.Y - _imageBounds.Y, bounds.Width, bounds.Height),
					TwipsPerInch / _graphicsCache.DpiX,
					TwipsPerInch / _graphicsCache.DpiY));
		}

		public void DrawString(string text, RectangleF bounds)
		{
			if (string.IsNullOrEmpty(text))
				return;

			// A separate Graphics is used so the rotation set below does not change the transform
			// of _graphicsCache for later bars.
			using (var gr = Graphics.FromImage(_imageCache))
			{
				using (var brush = new SolidBrush(_color))
				{
					using (var format = new StringFormat(StringFormat.GenericTypographic))
					{
						format.Alignment = StringAlignFromTextAlign(_captionAlignment);
						format.FormatFlags = StringFormatFlags.FitBlackBox | StringFormatFlags.NoWrap | StringFormatFlags.NoClip;
						var layout = RectangleFromTwipsToPixels(
							new RectangleF(bounds.X - _imageBounds.X, bounds.Y - _imageBounds.Y, bounds.Width, bounds.Height),
							gr);
						var matrix = new System.Drawing.Drawing2D.Matrix(1, 0, 0, 1, 0, 0);
						// Text is turned by Angle about the bitmap centre rather than through
						// RotateRectangle; the layout box is only offset from the image origin.
						matrix.RotateAt(Angle, new PointF(_imageCache.Width / 2f, _imageCache.Height / 2f));
						gr.Transform = matrix;
						gr.DrawString(text, _font, brush, layout, format);
					}
				}
			}
		}

		public void Dispose()
		{
			// Composites the bitmap at the rotated bounds, converted from twips by dividing by
			// 1440.
			_page.DrawImage(_imageCache, RectangleFromTwips(_imageBounds, TwipsPerInch, TwipsPerInch));
			_imageCache = null;

			_graphicsCache.Dispose();
			_graphicsCache = null;
		}

		private static RectangleF RectangleFromTwipsToPixels(RectangleF bounds, Graphics graphics)
		{
			return new RectangleF(
				bounds.X / TwipsPerInch * graphics.DpiX,
				bounds.Y / TwipsPerInch * graphics.DpiY,
				bounds.Width / TwipsPerInch * graphics.DpiX,
				bounds.Height / TwipsPerInch * graphics.DpiY);
		}

		private static StringAlignment StringAlignFromTextAlign(TextAlignment align)
		{
			switch (align)
			{
				case TextAlignment.Left:
					return StringAlignment.Near;
				case TextAlignment.Right:
					return StringAlignment.Far;
				case TextAlignment.Center:
					return StringAlignment.Center;
				// Any alignment other than Left or Right, including unknown values, centres the
				// caption.
				default:
					return StringAlignment.Center;
			}
		}

		private static RectangleF RectangleFromTwips(RectangleF bounds, float twipsX, float twipsY)
		{
			return new RectangleF(
				bounds.X / twipsX,
				bounds.Y / twipsY,
				bounds.Width / twipsX,
				bounds.Height / twipsY);
		}
	}
}
