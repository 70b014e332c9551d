/*
 * Draws barcode shapes and captions onto a section-report Page, taking coordinates in twips. A
 * StateUpdater switches the page to inches for the device's lifetime, and the direct page calls
 * pass twips divided by twips per inch. For the MaxiCode symbology, the constructor also creates a
 * transparent off-screen Bitmap covering the rotated bounds. Rectangles, polygons, ellipses and
 * text are then drawn into that bitmap, and Dispose paints it onto the page. Without the bitmap,
 * FillPolygon and DrawEllipse throw a BarCodeException with ParameterError.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;
using GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen.BarCodes.Drawing
{
	public sealed class PageDrawingDevice : DrawingDeviceBase, IDrawingDevice, ITextMeasurer, IDisposable
	{

		private const int TwipsPerInch = 1440;
		private readonly Page _page;
		private readonly Font _font;
		private readonly Color _color;
		private readonly TextAlignment _captionAlignment;
		private StateUpdater _updater;
		private readonly RectangleF _imageBounds;
		private Bitmap _imageCache;
		private Graphics _graphicsCache;

		/// <summary>
		/// The bitmap's pixel size is the rotated bounds in inches times the SafeGraphics
		/// resolution, rounded up. For example, 2880 twips wide at 96 DPI with 1440 twips per inch
		/// gives 192 pixels. _imageBounds stays in twips and is the origin subtracted by every
		/// bitmap draw.
		/// </summary>
		public PageDrawingDevice(BarCodeStyle symbology, Page page,
			TextAlignment captionAlignment, Font font, Color color,
			Direction direction, RectangleF bounds) : base(direction, bounds)
		{
			_page = page;
			_font = font;
			_color = color;
			_captionAlignment = captionAlignment;
			_updater = new StateUpdater(_page);
			if (symbology == BarCodeStyle.MaxiCode)
			{
				_imageBounds = RotateRectangle(bounds);
				_imageCache = new Bitmap(
					(int)Math.Ceiling(_imageBounds.Width / DrawingDeviceBase.TwipsPerInch * SafeGraphics.HorizontalResolution),
					(int)Math.Ceiling(_imageBounds.Height / DrawingDeviceBase.TwipsPerInch * SafeGraphics.VerticalResolution)
				);
				_graphicsCache = Graphics.FromImage(_imageCache);
				// Starting from transparent means only the drawn marks cover the page when Dispose
				// paints the bitmap.
				_graphicsCache.Clear(Color.Transparent);
			}
		}

		/// <summary>
		/// The page measure is treated as inches, the unit StateUpdater set, and scaled to twips:
		/// 0.5 inch becomes 720 with 1440 twips per inch.
		/// </summary>
		public SizeF MeasureString(string text)
		{
			var size = _page.MeasureText(text, _font);
			return new SizeF(
				size.Width * DrawingDeviceBase.TwipsPerInch,
				size.Height * DrawingDeviceBase.TwipsPerInch);
		}

		/// <summary>
		/// In bitmap mode, the rotated rectangle is offset by the _imageBounds origin and divided
		/// by twips per pixel (TwipsPerInch / DPI), which turns it into pixels. On the page it is
		/// divided by TwipsPerInch only, giving inches. The page path fills using BackColor and
		/// leaves that colour set.
		/// </summary>
		public void FillRectangle(RectangleF bounds)
		{
			if (_imageCache != null)
			{
				bounds = RotateRectangle(bounds);
				using (var brush = new SolidBrush(_color))
				{
					_graphicsCache.FillRectangle(brush, RectangleFromTwips(new RectangleF(
						bounds.X - _imageBounds.X,
						bounds.Y - _imageBounds.Y,
						bounds.Width, bounds.Height),
						DrawingDeviceBase.TwipsPerInch / _graphicsCache.DpiX,
						DrawingDeviceBase.TwipsPerInch / _graphicsCache.DpiY
					));
				}
				return;
			}
			_page.BackColor = _color;
			_page.FillRect(RectangleFromTwips(RotateRectangle(bounds), DrawingDeviceBase.TwipsPerInch, DrawingDeviceBase.TwipsPerInch));
		}

		public void FillPolygon(PointF[] bounds)
		{
			if (_imageCache != null)
			{
				// Works on a copy so the transform does not change the caller's array; the
				// identity check skips a transform that would do nothing.
				var bounds2 = new PointF[bounds.Length];
				Array.Copy(bounds, bounds2, bounds.Length);
				if (!Transform.IsIdentity)
					MatrixEx.TransformPoints(Transform, bounds2);
				for (int i = 0; i < bounds2.Length; i++)
				{
					bounds2[i] = new PointF(
						(bounds2[i].X - _imageBounds.X) / DrawingDeviceBase.TwipsPerInch * _graphicsCache.DpiX,
						(bounds2[i].Y - _imageBounds.Y) / DrawingDeviceBase.TwipsPerInch * _graphicsCache.DpiY);
				}
				using (var brush = new SolidBrush(_color))
				{
					_graphicsCache.FillPolygon(brush, bounds2);
				}
				return;
			}
			throw new BarCodeException(BarCodeException.ErrorCodes.ParameterError);
		}

		public void DrawEllipse(PointF center, float rx, float ry, float width)
		{
			if (_imageCache != null)
			{
				var rect = RotateRectangle(new RectangleF(center.X - rx, center.Y - ry, rx * 2, ry * 2));
				using (var pen = new Pen(_color, width / DrawingDeviceBase.TwipsPerInch * _graphicsCache.DpiX))
				{
					_graphicsCache.DrawEllipse(pen, RectangleFromTwips(new RectangleF(
						rect.X - _imageBounds.X,
						rect.Y - _imageBounds.Y,
						rect.Width, rect.Height),
						DrawingDeviceBase.TwipsPerInch / _graphicsCache.DpiX,
						DrawingDeviceBase.TwipsPerInch / _graphicsCache.DpiY
					));
				}
				return;
			}
			throw new BarCodeException(BarCodeException.ErrorCodes.ParameterError);
		}

		public void DrawString(string text, RectangleF bounds)
		{
			if (string.IsNullOrEmpty(text))
				return;

			if (_imageCache != null)
			{
				bounds = RotateRectangle(bounds);
				// The text angle is (360 - Angle) rounded, mod 360: Angle 90 gives 270, and Angle
				// 0 gives 0.
				var rt = new RText(text, _font, _color)
				{
					Alignment = _captionAlignment,
					WrapMode = QuaveRen.Drawing.WrapMode.NoWrap,
					TextAngle = (int)Math.Round(360 - Angle) % 360,
					BackColor = Color.Transparent
				};
				// This rectangle is divided by TwipsPerInch only, so it is in inches from the
				// bitmap origin, unlike the pixel rectangles of the other bitmap draws.
				rt.RenderWithGraphics(_graphicsCache, RectangleFromTwips(new RectangleF(
					bounds.X - _imageBounds.X,
					bounds.Y - _imageBounds.Y,
					bounds.Width, bounds.Height),
					DrawingDeviceBase.TwipsPerInch,
					DrawingDeviceBase.TwipsPerInch
				));
				return;
			}
			var rct = RectangleFromTwips(RotateRectangle(bounds), DrawingDeviceBase.TwipsPerInch, DrawingDeviceBase.TwipsPerInch);

			var size = _page.MeasureText(text);
			bool clipInUse = false;
			// A clip is pushed only when the measured text is wider than the unrotated bounds. For
			// example, a caption 2 inches wide is 2880 twips, so in bounds 2000 twips wide it is
			// clipped to rct, and the clip is popped after drawing.
			if (size.Width * DrawingDeviceBase.TwipsPerInch > bounds.Width)
			{
				_page.SaveClip();
				_page.IntersectClip(rct);
				clipInUse = true;
			}
			_page.Font = _font;
			_page.ForeColor = _color;
			_page.RightToLeft = false;
			_page.TextAlignment = _captionAlignment;
			_page.WrapMode = QuaveRen.Drawing.WrapMode.NoWrap;
			_page.CharacterSpacing = 0;
			_page.LineSpacing = 0;
			// Same angle as in bitmap mode, scaled by 10 and negated: Angle 90 gives (360 - 90) %
			// 360 = 270, times 10 is 2700, so the result is -2700.
			_page.TextAngle = -(int)Math.Round((360 - Angle) % 360 * 10);
			_page.TextRenderHint = TextRenderHint.None;
			_page.VerticalTextAlignment = VerticalTextAlignment.Top;
			_page.VerticalText = false;
			_page.BackColor = Color.Transparent;
			_page.DrawText(new[] { text }, rct.Left, rct.Top, rct.Width, rct.Height);
			// Resets the angle so that later drawing on the shared page is not rotated.
			_page.TextAngle = 0;
			if (clipInUse)
			{
				_page.RestoreClip();
			}
		}

		public void Dispose()
		{
			// The bitmap is painted while StateUpdater still holds the page in inches, which is
			// the unit the twips-to-inches rectangle assumes. Disposing the updater first would
			// paint the bitmap in the restored unit.
			if (_imageCache != null)
			{
				_page.DrawImage(_imageCache, RectangleFromTwips(_imageBounds, DrawingDeviceBase.TwipsPerInch, DrawingDeviceBase.TwipsPerInch));
				_imageCache = null;
				_graphicsCache.Dispose();
				_graphicsCache = null;
			}
			if (_updater != null)
				_updater.Dispose();
			_updater = null;
			base.Dispose();
		}

		/// <summary>
		/// Divides each field by the given twips per unit: passing TwipsPerInch gives inches, while
		/// TwipsPerInch / 96 (15 with 1440) gives pixels at 96 DPI.
		/// </summary>
		private static RectangleF RectangleFromTwips(RectangleF bounds, float twipsX, float twipsY)
		{
			return new RectangleF(
				bounds.X / twipsX,
				bounds.Y / twipsY,
				bounds.Width / twipsX,
				bounds.Height / twipsY);
		}

		/// <summary>
		/// Remembers the page's Units and sets inches; Dispose puts the saved unit back.
		/// </summary>
		private sealed class StateUpdater : IDisposable
		{
			private readonly Page _page;
			private readonly Units _units;

			public StateUpdater(Page page)
			{
				_page = page;
				_units = _page.Units;
				_page.Units = Units.Inches;
			}

			public void Dispose()
			{
				_page.Units = _units;
			}
		}
	}
}
