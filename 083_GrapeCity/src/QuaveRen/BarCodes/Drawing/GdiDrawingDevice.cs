/*
 * Draws barcode parts onto a GDI+ Graphics, taking every coordinate in twips and converting it to
 * pixels with the Graphics DPI. The constructor converts the bounds before passing them to the
 * base, so the rotation matrix is centered in pixel space. StateUpdater then saves the Graphics
 * state, switches to display units and multiplies in that matrix. Dispose frees the string format
 * and brush and restores the saved state before the base frees the matrix, so the device must be
 * disposed to return the Graphics to its prior settings.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using BarEngine;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;

namespace GrapeCity.QuaveRen.BarCodes.Drawing
{
	internal class GdiDrawingDevice : DrawingDeviceBase, IDrawingDevice, ITextMeasurer
	{
		private readonly Graphics _graphics;
		private readonly Font _font;
		private SolidBrush _fillBrush;
		private StateUpdater _updater;
		private StringFormat _format;

		public GdiDrawingDevice(Graphics graphics, StringAlignment captionAlign, Font font, Color color, Direction direction, RectangleF bounds)
			: base(direction, RectangleFromTwipsToPixels(bounds, graphics))
		{
			_graphics = graphics;
			_font = font;
			_fillBrush = new SolidBrush(color);
			_format = StringFormatProvider.GetGenericTypographic();
			_format.Alignment = captionAlign;
			_updater = new StateUpdater(_graphics, Transform);
		}

		public SizeF MeasureString(string text)
		{
			// The result is measured in the display units set by StateUpdater and converted back
			// to twips; at 96 DPI, a width of 48 pixels gives 48 * 1440 / 96 = 720 twips.
			var result = _graphics.MeasureString(text, _font);
			return new SizeF(
				result.Width * TwipsPerInch / _graphics.DpiX,
				result.Height * TwipsPerInch / _graphics.DpiY);
		}

		public void FillRectangle(RectangleF bounds)
		{
			_graphics.FillRectangle(_fillBrush, RectangleFromTwipsToPixels(bounds, _graphics));
		}

		public void FillPolygon(PointF[] bounds)
		{
			_graphics.FillPolygon(_fillBrush, PolygonFromTwipsToPixels(bounds, _graphics));
		}

		public void DrawEllipse(PointF center, float rx, float ry, float width)
		{
			// The pen width is converted with the horizontal DPI only.
			using (var pen = new Pen(_fillBrush, width / TwipsPerInch * _graphics.DpiX))
			{
				_graphics.DrawEllipse(pen, RectangleFromTwipsToPixels(new RectangleF(center.X - rx, center.Y - ry, rx * 2, ry * 2), _graphics));
			}
		}

		public void DrawString(string text, RectangleF bounds)
		{
			// Null or empty text draws nothing.
			if (string.IsNullOrEmpty(text))
				return;
			_graphics.DrawString(text, _font, _fillBrush, RectangleFromTwipsToPixels(bounds, _graphics), _format);
		}

		public override void Dispose()
		{
			if(_format != null)
			{
				_format.Dispose();
				_format = null;
			}
			if(_fillBrush != null)
			{
				_fillBrush.Dispose();
				_fillBrush = null;
			}
			if(_updater!=null)
			{
				_updater.Dispose();
				_updater = null;
			}
			base.Dispose();
		}

		private sealed class StateUpdater : IDisposable
		{
			private readonly Graphics _g;
			private readonly GraphicsState _state;

			public StateUpdater(Graphics g, Matrix transform)
			{
				_g = g;
				// The state saved here is restored on Dispose, which undoes the unit and transform
				// changes made below.
				_state = g.Save();
				_g.PageScale = 1;
				_g.PageUnit = GraphicsUnit.Display;
				g.MultiplyTransform(transform);
				if ((_g.SmoothingMode & SmoothingMode.AntiAlias) != 0)
					_g.SmoothingMode |= SmoothingMode.AntiAlias;
			}

			public void Dispose()
			{
				_g.Restore(_state);
			}
		}

		/// <summary>
		/// For example, at 96 DPI an X of 1440 twips, one inch, becomes 96 pixels.
		/// </summary>
		private static RectangleF RectangleFromTwipsToPixels(RectangleF bounds, Graphics graphics)
		{
			return new RectangleF(
				bounds.X / TwipsPerInch * graphics.DpiX,
				bounds.Y / TwipsPerInch * graphics.DpiY,
				bounds.Width / TwipsPerInch * graphics.DpiX,
				bounds.Height / TwipsPerInch * graphics.DpiY);
		}

		private static PointF[] PolygonFromTwipsToPixels(PointF[] bounds, Graphics graphics)
		{
			var result = new PointF[bounds.Length];
			for(var i = 0; i < bounds.Length; i++)
			{
				var point = bounds[i];
				result[i] = new PointF(point.X / TwipsPerInch * graphics.DpiX, point.Y / TwipsPerInch * graphics.DpiY);
			}
			return result;
		}
	}
}
