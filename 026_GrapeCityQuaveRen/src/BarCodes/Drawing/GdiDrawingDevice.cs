/*
 * Draws barcode shapes and captions onto a caller's System.Drawing Graphics, taking every
 * coordinate in twips and converting it to pixels with the Graphics' DpiX and DpiY at each call.
 * The constructor saves the Graphics state, switches it to display units at scale 1 and multiplies
 * in the base class's Transform. Every drawing call then runs under that setup until Dispose
 * restores the saved state.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Numerics;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Gdi;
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
		public GdiDrawingDevice(Graphics graphics, StringAlignment captionAlign, Font font, Color color,
			Direction direction, RectangleF bounds) : base(direction, RectangleFromTwipsToPixels(bounds, graphics))
		{
			_graphics = graphics;
			_font = font;
			_fillBrush = new SolidBrush(color);
			_format = StringFormatProvider.GetGenericTypographic();
			_format.Alignment = captionAlign;
			_updater = new StateUpdater(_graphics, Transform);
		}
		/// <summary>
		/// Reverses the twips-to-pixels conversion: with 1440 twips per inch and DpiX 96, a string
		/// 96 pixels wide measures 1440 twips. It measures with the default MeasureString overload,
		/// not with _format.
		/// </summary>
		public SizeF MeasureString(string text)
		{
			var size = _graphics.MeasureString(text, _font);
			return new SizeF(
				size.Width * TwipsPerInch / _graphics.DpiX,
				size.Height * TwipsPerInch / _graphics.DpiY);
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
			// The pen width is scaled with DpiX alone, whereas the ellipse's rectangle uses DpiX
			// and DpiY per axis.
			using (var pen = new Pen(_fillBrush, width/TwipsPerInch*_graphics.DpiX))
			{
				_graphics.DrawEllipse(pen,
					RectangleFromTwipsToPixels(
					new RectangleF(center.X - rx, center.Y - ry, rx*2, ry*2), _graphics));
			}
		}

		public void DrawString(string text, RectangleF bounds)
		{
			if (string.IsNullOrEmpty(text))
				return;
			_graphics.DrawString(text, _font, _fillBrush, RectangleFromTwipsToPixels(bounds, _graphics), _format);
		}

		/// <summary>
		/// Each field is nulled so that a second Dispose skips it, and the updater's Dispose
		/// restores the saved Graphics state. _font and the Graphics came from the caller and are
		/// not disposed here.
		/// </summary>
		public override void Dispose()
		{
			if (_format != null)
			{
				_format.Dispose();
				_format = null;
			}
			if (_fillBrush != null)
			{
				_fillBrush.Dispose();
				_fillBrush = null;
			}
			if (_updater != null)
			{
				_updater.Dispose();
				_updater = null;
			}
			base.Dispose();
		}

		/// <summary>
		/// Divides by twips per inch and multiplies by the DPI of each axis: at 96 DPI with 1440
		/// twips per inch, X = 720 becomes 48 pixels.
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
			var ret = new PointF[bounds.Length];
			for (int i = 0; i < bounds.Length; i++)
			{
				var point = bounds[i];
				ret[i] = new PointF(
					point.X / TwipsPerInch * graphics.DpiX,
					point.Y / TwipsPerInch * graphics.DpiY);
			}
			return ret;
		}

		private sealed class StateUpdater : IDisposable
		{
			private readonly Graphics _g;
			private readonly GraphicsState _state;

			public StateUpdater(Graphics g, Matrix3x2 transform)
			{
				_g = g;
				_state = g.Save();
				_g.PageScale = 1;
				_g.PageUnit = GraphicsUnit.Display;
				// MultiplyTransform prepends by default, so the device transform applies before
				// whatever transform the caller had already set. Matrix takes M31 and M32 as the X
				// and Y offsets.
				g.MultiplyTransform(new Matrix(transform.M11, transform.M12, transform.M21, transform.M22,
					transform.M31, transform.M32));
				if ((_g.SmoothingMode & SmoothingMode.AntiAlias) != 0)
				{
					_g.SmoothingMode |= SmoothingMode.AntiAlias;
				}
			}

			public void Dispose()
			{
				_g.Restore(_state);
			}
		}
	}
}
