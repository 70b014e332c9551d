/*
 * Draws barcode bars and caption text directly onto a DrawCanvas. Callers pass rectangles in
 * twips. RotateRectangle from the base class applies the barcode direction, and each rectangle is
 * then divided by 1440 to get inches. A StateUpdater created in the constructor switches the
 * canvas to inch units, and Dispose restores the previous units, so all drawing must happen
 * between construction and Dispose. Polygons and ellipses are not supported here and throw.
 */
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;
using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.BarCodes.Drawing
{
	public sealed class PageDrawingDevice : DrawingDeviceBase, IDrawingDevice, ITextMeasurer, IDisposable
	{
		private const int TwipsPerInch = 1440;
		private readonly ITextLayoutService _textLayout;
		private readonly DrawCanvas _page;
		private readonly Font _font;
		private readonly Color _color;
		private readonly TextAlignment _captionAlignment;
		private StateUpdater _updater;

		public PageDrawingDevice(ITextLayoutService textLayout, DrawCanvas page, TextAlignment captionAlignment, Font font, Color color, Direction direction, RectangleF bounds)
			: base(direction, bounds)
		{
			_textLayout = textLayout;
			_page = page;
			_font = font;
			_color = color;
			_captionAlignment = captionAlignment;
			// This must exist before any drawing, because dividing twips by 1440 only yields
			// correct positions while the canvas units are inches.
			_updater = new StateUpdater(_page);
		}

		public SizeF MeasureString(string text)
		{
			// The layout size is multiplied by 1440 so the result is in twips, the same space
			// callers draw in.
			var result = _textLayout.Layout(text, _font, int.MaxValue, new TextLayoutParams()).Size;
			return new SizeF(
				result.Width * TwipsPerInch,
				result.Height * TwipsPerInch);
		}

		public void FillRectangle(RectangleF bounds)
		{
			// FillRect paints with BackColor, so it is set to the bar colour on every call;
			// DrawString later sets it back to transparent.
			_page.BackColor = _color;
			_page.FillRect(RectangleFromTwips(
				RotateRectangle(bounds), TwipsPerInch, TwipsPerInch));
		}

		public void FillPolygon(PointF[] bounds)
		{
			throw new BarCodeException(BarCodeException.ErrorCodes.ParameterError);
		}

		public void DrawEllipse(PointF center, float rx, float ry, float width)
		{
			throw new BarCodeException(BarCodeException.ErrorCodes.ParameterError);
		}

		public void DrawString(string text, RectangleF bounds)
		{
			if (string.IsNullOrEmpty(text))
				return;
			var layoutBounds = RectangleFromTwips(RotateRectangle(bounds), TwipsPerInch, TwipsPerInch);
			var textSize = _textLayout.Layout(text, _font, int.MaxValue, new TextLayoutParams()).Size;
			var needClip = false;
			// Clips only when the measured text is wider than the box, e.g. 2000 twips of text in
			// a 1440-twip box; the saved clip is restored after drawing.
			if (textSize.Width * TwipsPerInch > bounds.Width)
			{
				_page.SaveClip();
				_page.IntersectClip(layoutBounds);
				needClip = true;
			}
			_page.Font = _font;
			_page.ForeColor = _color;
			_page.RightToLeft = false;
			_page.TextAlignment = _captionAlignment;
			_page.WrapMode = WrapMode.NoWrap;
			_page.CharacterSpacing = 0;
			_page.LineSpacing = 0;
			// Angle 90 gives (270 % 360) * 10 = 2700, so TextAngle becomes -2700; it is reset to 0
			// afterwards so later text on the page is not rotated.
			_page.TextAngle = -(int)Math.Round((((360 - Angle) % 360) * 10));
			_page.TextRenderHint = TextRenderHint.None;
			_page.VerticalTextAlignment = VerticalTextAlignment.Top;
			_page.VerticalText = false;
			_page.BackColor = Color.Transparent;
			_page.DrawText(new string[] { text }, layoutBounds.Left, layoutBounds.Top, layoutBounds.Width, layoutBounds.Height);
			_page.TextAngle = 0;
			if (needClip)
				_page.RestoreClip();
		}

		public void Dispose()
		{
			if (_updater != null)
				_updater.Dispose();
			_updater = null;
			base.Dispose();
		}

		private sealed class StateUpdater : IDisposable
		{
			private readonly DrawCanvas _page;
			private readonly Units _units;

			public StateUpdater(DrawCanvas page)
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
