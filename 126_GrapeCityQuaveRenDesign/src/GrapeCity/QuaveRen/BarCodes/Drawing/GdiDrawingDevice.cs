/*
 * Draws barcode shapes and captions through GDI+ while callers pass coordinates in twips. The
 * constructor gives the base class bounds already converted to pixels, then wraps the Graphics in
 * a StateUpdater. The StateUpdater saves the Graphics state, switches to display units with the
 * base transform applied, and turns on anti-aliasing. Each drawing call scales its twip
 * coordinates by the Graphics DPI, and MeasureString scales its result back to twips. Dispose
 * releases the brush and string format and restores the saved Graphics state.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;
using Matrix = System.Numerics.Matrix3x2;

namespace GrapeCity.QuaveRen.BarCodes.Drawing
{
	internal class GdiDrawingDevice : DrawingDeviceBase, IDrawingDevice, ITextMeasurer
	{
		private readonly Graphics _graphics;
		private readonly Font _font;
		private SolidBrush _fillBrush;
		private StateUpdater _updater;
		private StringFormat _format;

		public GdiDrawingDevice(
			Graphics graphics,
			StringAlignment captionAlign,
			Font font,
			Color color,
			Direction direction,
			RectangleF bounds
		)
			: base(direction, RectangleFromTwipsToPixels(bounds, graphics))
		{
			_graphics = graphics;
			_font = font;
			_fillBrush = new SolidBrush(color);
			_format = new StringFormat(StringFormat.GenericTypographic) {Alignment = captionAlign};
			// This runs after base construction because it reads the Transform the base class
			// holds; from here on the Graphics stays altered until Dispose.
			_updater = new StateUpdater(_graphics, Transform);
		}

		public SizeF MeasureString(string text)
		{
			// The size comes back in the display units set by StateUpdater and is turned back into
			// twips; with TwipPerInch 1440 and DpiX 96, a 48-pixel width gives 720.
			var textSize = _graphics.MeasureString(text, _font);
			return new SizeF(textSize.Width * Report.TwipPerInch / _graphics.DpiX, textSize.Height * Report.TwipPerInch / _graphics.DpiY);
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
			// The pen width is scaled by DpiX only, so one twip width is used for both horizontal
			// and vertical strokes.
			using (var pen = new Pen(_fillBrush, width / Report.TwipPerInch * _graphics.DpiX))
			{
				_graphics.DrawEllipse(pen, RectangleFromTwipsToPixels(new RectangleF(center.X - rx, center.Y - ry, rx * 2, ry * 2), _graphics));
			}
		}

		public void DrawString(string text, RectangleF bounds)
		{
			// Null or empty captions draw nothing.
			if (string.IsNullOrEmpty(text))
				return;
			_graphics.DrawString(text, _font, _fillBrush, RectangleFromTwipsToPixels(bounds, _graphics), _format);
		}

		/// <summary>
		/// The font and Graphics came from the caller and are not disposed here; fields are nulled
		/// so a second call skips them.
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

		static RectangleF RectangleFromTwipsToPixels(RectangleF bounds, Graphics graphics)
			=> new RectangleF(
				bounds.X / Report.TwipPerInch * graphics.DpiX,
				bounds.Y / Report.TwipPerInch * graphics.DpiY,
				bounds.Width / Report.TwipPerInch * graphics.DpiX,
				bounds.Height / Report.TwipPerInch * graphics.DpiY
			);

		static PointF[] PolygonFromTwipsToPixels(PointF[] bounds, Graphics graphics)
		{
			var result = new PointF[bounds.Length];
			for (int i = 0; i < bounds.Length; i++)
			{
				var point = bounds[i];
				result[i] = new PointF(
					point.X / Report.TwipPerInch * graphics.DpiX,
					point.Y / Report.TwipPerInch * graphics.DpiY
				);
			}
			return result;
		}

		private sealed class StateUpdater : IDisposable
		{
			private readonly Graphics _g;
			private readonly GraphicsState _state;

			public StateUpdater(Graphics g, Matrix transform)
			{
				_g = g;
				_state = g.Save();
				_g.PageScale = 1;
				_g.PageUnit = GraphicsUnit.Display;
				g.MultiplyTransform(new System.Drawing.Drawing2D.Matrix(transform.M11, transform.M12, transform.M21, transform.M22, transform.M31, transform.M32));
				// Anti-aliasing is switched on unless an anti-aliased mode is already set.
				if (_g.SmoothingMode != SmoothingMode.AntiAlias && _g.SmoothingMode != SmoothingMode.HighQuality)
					_g.SmoothingMode = SmoothingMode.AntiAlias;
			}

			public void Dispose()
			{
				// Undoes the page unit, scale, transform and smoothing changes made in the
				// constructor.
				_g.Restore(_state);
			}
		}
	}
}
