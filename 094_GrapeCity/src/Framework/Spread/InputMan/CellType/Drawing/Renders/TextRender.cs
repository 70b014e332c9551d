/*
 * Draws and measures text for cells through three routes. The GDI+ route uses Graphics.DrawString
 * and a StringFormat when TextFormat.CompatibleRendering is set. Otherwise the Windows Forms
 * TextRenderer is used with TextFormatFlags. Overloads taking the GDI Font and Graphics wrappers
 * go to TextFlyer for tab-aware work. GetStringFormat and GetTextFormatFlags turn the same
 * TextFormat and ContentAlignment into each route's settings. The GDI-font helpers select the font
 * into the shared default device context and select the previous font back before returning.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using SD = System.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi;
using WF = System.Windows.Forms;
using Text = System.Drawing.Text;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts;
using StringFormat = System.Drawing.StringFormat;
using StringFormatFlags = System.Drawing.StringFormatFlags;
using StringTrimming = System.Drawing.StringTrimming;
using StringAlignment = System.Drawing.StringAlignment;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders
{
	internal static class TextRender
	{
		/// <summary>
		/// A 1x1 bitmap surface that gives the GDI+ Measure path a Graphics object. It is shared by
		/// every call.
		/// </summary>
		private static System.Drawing.Graphics DefaultGraphics
			= System.Drawing.Graphics.FromImage(new System.Drawing.Bitmap(1, 1));

		/// <summary>
		/// The effects are layered the same way as TextFlyer. Offset copies in LightColor and
		/// ShadeColor are drawn first, and foreColor is drawn last on top. TextArt is only
		/// consulted for the Flat effect. When CompatibleRendering is off, the Graphics object is
		/// passed as an IDeviceContext to the TextRenderer overload.
		/// </summary>
		public static void Draw(System.Drawing.Graphics graphics, string text, System.Drawing.Font font,
			Rectangle rectangle, ContentAlignment alignment, TextFormat format, Color foreColor)
		{
			if (text == null || text == string.Empty)
				return;

			if (format.CompatibleRendering)
			{
				StringFormat stringFormat = GetStringFormat(alignment, format);
				switch (format.Effect)
				{
					case TextEffect.Flat:
					{
						if (format.TextArt != null)
							format.TextArt.Draw(graphics, text, font, rectangle, stringFormat);
						else
						{
							using (SD.Brush brush = new SD.SolidBrush(foreColor))
								graphics.DrawString(text, font, brush, rectangle, stringFormat);
						}
						break;
					}
					case TextEffect.Inset:
					{
						using (SD.Brush brush = new SD.SolidBrush(TextFlyer.LightColor))
							graphics.DrawString(text, font, brush,
								new Rectangle(rectangle.X + 1, rectangle.Y + 1, rectangle.Width, rectangle.Height), stringFormat);
						using (SD.Brush brush = new SD.SolidBrush(TextFlyer.ShadeColor))
							graphics.DrawString(text, font, brush,
								new Rectangle(rectangle.X - 1, rectangle.Y - 1, rectangle.Width, rectangle.Height), stringFormat);
						using (SD.Brush brush = new SD.SolidBrush(foreColor))
							graphics.DrawString(text, font, brush, rectangle, stringFormat);
						break;
					}
					case TextEffect.Raised:
					{
						using (SD.Brush brush = new SD.SolidBrush(TextFlyer.ShadeColor))
							graphics.DrawString(text, font, brush,
								new Rectangle(rectangle.X + 1, rectangle.Y + 1, rectangle.Width, rectangle.Height), stringFormat);
						using (SD.Brush brush = new SD.SolidBrush(TextFlyer.LightColor))
							graphics.DrawString(text, font, brush,
								new Rectangle(rectangle.X - 1, rectangle.Y - 1, rectangle.Width, rectangle.Height), stringFormat);
						using (SD.Brush brush = new SD.SolidBrush(foreColor))
							graphics.DrawString(text, font, brush, rectangle, stringFormat);
						break;
					}
					case TextEffect.InsetLite:
					{
						using (SD.Brush brush = new SD.SolidBrush(TextFlyer.LightColor))
							graphics.DrawString(text, font, brush,
								new Rectangle(rectangle.X + 1, rectangle.Y + 1, rectangle.Width, rectangle.Height), stringFormat);
						using (SD.Brush brush = new SD.SolidBrush(foreColor))
							graphics.DrawString(text, font, brush, rectangle, stringFormat);
						break;
					}
					case TextEffect.RaisedLite:
					{
						using (SD.Brush brush = new SD.SolidBrush(TextFlyer.LightColor))
							graphics.DrawString(text, font, brush,
								new Rectangle(rectangle.X - 1, rectangle.Y - 1, rectangle.Width, rectangle.Height), stringFormat);
						using (SD.Brush brush = new SD.SolidBrush(foreColor))
							graphics.DrawString(text, font, brush, rectangle, stringFormat);
						break;
					}
				}
			}
			else
				Draw((IDeviceContext)graphics, text, font, rectangle, alignment, format, foreColor);
		}

		/// <summary>
		/// AutoEllipsis also turns on LineLimit, so partly visible last lines are dropped. The
		/// ellipsis is then placed on the last line that fits completely. The horizontal and
		/// vertical parts of alignment map to Near, Center and Far.
		/// </summary>
		private static StringFormat GetStringFormat(ContentAlignment alignment, TextFormat format)
		{
			StringFormat stringFormat = new StringFormat();
			if (format.MeasureTrailingSpace)
				stringFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
			if (!format.WordWrap)
				stringFormat.FormatFlags |= StringFormatFlags.NoWrap;
			stringFormat.HotkeyPrefix = format.HotkeyPrefix;
			if (format.AutoEllipsis)
			{
				stringFormat.FormatFlags |= StringFormatFlags.LineLimit;
				stringFormat.Trimming = StringTrimming.EllipsisCharacter;
			}
			else
				stringFormat.Trimming = StringTrimming.None;
			if (format.LineLimit)
				stringFormat.FormatFlags |= StringFormatFlags.LineLimit;

			switch (Alignmentor.TranslateToHorizontalAlignment(alignment))
			{
				case HorizontalAlignment.Right:
					stringFormat.Alignment = StringAlignment.Far;
					break;
				case HorizontalAlignment.Center:
					stringFormat.Alignment = StringAlignment.Center;
					break;
				case HorizontalAlignment.Left:
					stringFormat.Alignment = StringAlignment.Near;
					break;
			}
			switch (Alignmentor.TranslateToVerticalAlignment(alignment))
			{
				case VerticalAlignment.Bottom:
					stringFormat.LineAlignment = StringAlignment.Far;
					break;
				case VerticalAlignment.Middle:
					stringFormat.LineAlignment = StringAlignment.Center;
					break;
				case VerticalAlignment.Top:
					stringFormat.LineAlignment = StringAlignment.Near;
					break;
			}
			return stringFormat;
		}

		/// <summary>
		/// This always uses TextRenderer, even when CompatibleRendering is set. format.Effect is
		/// not applied here; the text is drawn once with an explicit background colour.
		/// </summary>
		public static void Draw(System.Drawing.Graphics graphics, string text, System.Drawing.Font font,
			Rectangle rectangle, ContentAlignment alignment, TextFormat format, Color foreColor, Color backColor)
		{
			if (text == null || text == string.Empty)
				return;

			Draw((IDeviceContext)graphics, text, font, rectangle, alignment, format, foreColor, backColor);
		}

		/// <summary>
		/// Each copy uses the same rectangle size, shifted by one pixel, so alignment and wrapping
		/// match between the layers.
		/// </summary>
		public static void Draw(IDeviceContext deviceContext, string text, System.Drawing.Font font,
			Rectangle rectangle, ContentAlignment alignment, TextFormat format, Color foreColor)
		{
			if (text == null || text == string.Empty)
				return;

			WF.TextFormatFlags textFormatFlags = GetTextFormatFlags(alignment, format);

			switch (format.Effect)
			{
				case TextEffect.Flat:
					WF.TextRenderer.DrawText(deviceContext, text, font,
						rectangle, foreColor, textFormatFlags);
					break;
				case TextEffect.Inset:
					WF.TextRenderer.DrawText(deviceContext, text, font,
						new Rectangle(rectangle.X + 1, rectangle.Y + 1, rectangle.Width, rectangle.Height), TextFlyer.LightColor, textFormatFlags);
					WF.TextRenderer.DrawText(deviceContext, text, font,
						new Rectangle(rectangle.X - 1, rectangle.Y - 1, rectangle.Width, rectangle.Height), TextFlyer.ShadeColor, textFormatFlags);
					WF.TextRenderer.DrawText(deviceContext, text, font,
						rectangle, foreColor, textFormatFlags);
					break;
				case TextEffect.Raised:
					WF.TextRenderer.DrawText(deviceContext, text, font,
						new Rectangle(rectangle.X + 1, rectangle.Y + 1, rectangle.Width, rectangle.Height), TextFlyer.ShadeColor, textFormatFlags);
					WF.TextRenderer.DrawText(deviceContext, text, font,
						new Rectangle(rectangle.X - 1, rectangle.Y - 1, rectangle.Width, rectangle.Height), TextFlyer.LightColor, textFormatFlags);
					WF.TextRenderer.DrawText(deviceContext, text, font,
						rectangle, foreColor, textFormatFlags);
					break;
				case TextEffect.InsetLite:
					WF.TextRenderer.DrawText(deviceContext, text, font,
						new Rectangle(rectangle.X + 1, rectangle.Y + 1, rectangle.Width, rectangle.Height), TextFlyer.LightColor, textFormatFlags);
					WF.TextRenderer.DrawText(deviceContext, text, font,
						rectangle, foreColor, textFormatFlags);
					break;
				case TextEffect.RaisedLite:
					WF.TextRenderer.DrawText(deviceContext, text, font,
						new Rectangle(rectangle.X - 1, rectangle.Y - 1, rectangle.Width, rectangle.Height), TextFlyer.LightColor, textFormatFlags);
					WF.TextRenderer.DrawText(deviceContext, text, font,
						rectangle, foreColor, textFormatFlags);
					break;
			}
		}

		/// <summary>
		/// There is no effect handling here. It is a single DrawText call that fills backColor
		/// behind the text.
		/// </summary>
		public static void Draw(IDeviceContext deviceContext, string text, System.Drawing.Font font,
			Rectangle rectangle, ContentAlignment alignment, TextFormat format, Color foreColor, Color backColor)
		{
			if (text == null || text == string.Empty)
				return;

			WF.TextFormatFlags textFormatFlags = GetTextFormatFlags(alignment, format);
			WF.TextRenderer.DrawText(deviceContext, text, font, rectangle, foreColor, backColor, textFormatFlags);
		}

		/// <summary>
		/// The two Preserve flags make TextRenderer honour the Graphics translate transform and
		/// clip region when given a Graphics. WordBreak is paired with TextBoxControl, which
		/// applies text-box line-breaking rules to wrapping. HotkeyPrefix.Show adds neither prefix
		/// flag, so ampersands produce underlines.
		/// </summary>
		private static WF.TextFormatFlags GetTextFormatFlags(ContentAlignment alignment, TextFormat format)
		{
			WF.TextFormatFlags flags = WF.TextFormatFlags.Default;
			
			if (!format.TextPadding)
				flags |= WF.TextFormatFlags.NoPadding;
			flags |= WF.TextFormatFlags.PreserveGraphicsTranslateTransform;
			flags |= WF.TextFormatFlags.PreserveGraphicsClipping;

			if (!format.Multiline)
				flags |= WF.TextFormatFlags.SingleLine;

			if (format.WordWrap)
			{
				flags |= WF.TextFormatFlags.WordBreak;
				flags |= WF.TextFormatFlags.TextBoxControl;
			}

			if (format.HotkeyPrefix == System.Drawing.Text.HotkeyPrefix.None)
				flags |= WF.TextFormatFlags.NoPrefix;
			else if (format.HotkeyPrefix == System.Drawing.Text.HotkeyPrefix.Hide)
				flags |= WF.TextFormatFlags.HidePrefix;
			if (format.AutoEllipsis)
				flags |= WF.TextFormatFlags.EndEllipsis;

			switch (Alignmentor.TranslateToHorizontalAlignment(alignment))
			{
				case HorizontalAlignment.Right:
					flags |= WF.TextFormatFlags.Right;
					break;
				case HorizontalAlignment.Center:
					flags |= WF.TextFormatFlags.HorizontalCenter;
					break;
				case HorizontalAlignment.Left:
					flags |= WF.TextFormatFlags.Left;
					break;
			}
			switch (Alignmentor.TranslateToVerticalAlignment(alignment))
			{
				case VerticalAlignment.Bottom:
					flags |= WF.TextFormatFlags.Bottom;
					break;
				case VerticalAlignment.Middle:
					flags |= WF.TextFormatFlags.VerticalCenter;
					break;
				case VerticalAlignment.Top:
					flags |= WF.TextFormatFlags.Top;
					break;
			}
			return flags;
		}

		/// <summary>
		/// Alignment is fixed to TopLeft because only the size matters. On the GDI+ path the layout
		/// width is int.MaxValue, so wrapping only happens at explicit line breaks. The result is
		/// rounded up with Size.Ceiling.
		/// </summary>
		public static Size Measure(string text, System.Drawing.Font font, TextFormat format)
		{
			if (text == null || text == string.Empty)
				return Size.Empty;

			if (format.TextArt != null)
				return format.TextArt.Measure(text, font).ToSize();

			const ContentAlignment alignment = ContentAlignment.TopLeft;
			if (format.CompatibleRendering)
			{
				System.Drawing.SizeF size = DefaultGraphics.MeasureString(text, font, int.MaxValue, GetStringFormat(alignment, format));
				return Size.Ceiling(size);
			}
			return WF.TextRenderer.MeasureText(Gdi.Graphics.Default.DeviceContext, text, font,
				new Size(int.MaxValue, int.MinValue), GetTextFormatFlags(alignment, format));
		}

		/// <summary>
		/// On the GDI+ path only proposedSize.Width is used. On the TextRenderer path the whole
		/// proposed size goes to MeasureText.
		/// </summary>
		public static Size Measure(string text, System.Drawing.Font font, Size proposedSize, TextFormat format)
		{
			if (text == null || text == string.Empty)
				return Size.Empty;

			if (format.TextArt != null)
				return Size.Ceiling(format.TextArt.Measure(text, font));

			const ContentAlignment alignment = ContentAlignment.TopLeft;
			if (format.CompatibleRendering)
			{
				System.Drawing.SizeF size = DefaultGraphics.MeasureString(text, font, proposedSize.Width, GetStringFormat(alignment, format));
				return Size.Ceiling(size);
			}
			return WF.TextRenderer.MeasureText(Gdi.Graphics.Default.DeviceContext, text, font, proposedSize, GetTextFormatFlags(alignment, format));
		}

		/// <summary>
		/// Measures a single expanded tab with no padding. The result is the width TextRenderer
		/// gives one tab in this font.
		/// </summary>
		public static int GetDefaultTabSizeInPixel(System.Drawing.Font font)
		{
			return WF.TextRenderer.MeasureText(Gdi.Graphics.Default.DeviceContext, "\t", font, new Size(int.MaxValue, int.MaxValue), WF.TextFormatFlags.ExpandTabs | WF.TextFormatFlags.NoPadding).Width;
		}

		/// <summary>
		/// Builds a temporary GDI font from the GDI+ font and selects it into the shared default
		/// context. It selects the old font back before disposing the temporary one, so the context
		/// never keeps the handle that is being released.
		/// </summary>
		public static int XToCharPosition(string text, System.Drawing.Font font, int x, int tabSizeInPixel)
		{
			if (text == null || text == string.Empty)
				return 0;

			DeviceContext dc = Gdi.Graphics.Default.DeviceContext;
			GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Font newFont
				= GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Font.FromGdiplusFont(font);
			IntPtr oldFont = dc.SelectObject(newFont.Handle);

			int result = TextFlyer.XToCharPosition(dc, text, x, tabSizeInPixel);

			dc.SelectObject(oldFont);
			newFont.Dispose();
			return result;
		}

		/// <summary>
		/// No tab stop array is passed, so the width comes from whatever default expansion
		/// TabbedTextExtent applies for the selected font.
		/// </summary>
		public static int GetDefaultTabSizeInPixel(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Font font)
		{
			IntPtr oldFont = Gdi.Graphics.Default.DeviceContext.SelectObject(font.Handle);
			Size size = Size.Empty;
			Gdi.Graphics.Default.DeviceContext.TabbedTextExtent("\t", null, out size);
			Gdi.Graphics.Default.DeviceContext.SelectObject(oldFont);
			return size.Width;
		}

		/// <summary>
		/// The tab size is counted in average character widths. For example, 4 * AveCharWidth 7
		/// gives 28 px.
		/// </summary>
		public static int GetTabSizeInPixel(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Font font, int tabSize)
		{
			return tabSize * font.Metric.AveCharWidth;
		}

		/// <summary>
		/// The caller keeps ownership of the font. This method only selects the font into the
		/// shared context and then restores the previous one.
		/// </summary>
		public static Size Measure(string text, GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Font font, int tabSizeInPixel, int tabOffset)
		{
			if (text == null || text == string.Empty)
				return Size.Empty;

			DeviceContext dc = Gdi.Graphics.Default.DeviceContext;
			IntPtr oldFont = dc.SelectObject(font.Handle);

			Size result = TextFlyer.Measure(dc, text, tabSizeInPixel, tabOffset);

			dc.SelectObject(oldFont);
			return result;
		}

		public static int XToCharPosition(string text, GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Font font, int x, int tabSizeInPixel)
		{
			if (text == null || text == string.Empty)
				return 0;

			DeviceContext dc = Gdi.Graphics.Default.DeviceContext;
			IntPtr oldFont = dc.SelectObject(font.Handle);

			int result = TextFlyer.XToCharPosition(dc, text, x, tabSizeInPixel);

			dc.SelectObject(oldFont);
			return result;
		}

		/// <summary>
		/// Selects the font and foreground colour, draws with no colour runs, then restores both.
		/// An empty text is left to TextFlyer.Draw, which returns without drawing.
		/// </summary>
		public static void Draw(Gdi.Graphics graphics, string text, GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Font font,
			Point point, TextEffect textEffect,
			int tabSizeInPixel, int tabOffset,
			Color foreColor)
		{
			IntPtr oldFont = graphics.DeviceContext.SelectObject(font.Handle);
			Color oldForeColor = graphics.DeviceContext.SetForegroundColor(foreColor);
			TextFlyer.Draw(graphics.DeviceContext, text, point, textEffect,
				tabSizeInPixel, tabOffset, null);
			graphics.DeviceContext.SelectObject(oldFont);
			graphics.DeviceContext.ForegroundColor = oldForeColor;
		}

		public static void Draw(Gdi.Graphics graphics, string text, GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Font font,
			Point point, TextEffect textEffect,
			int tabSizeInPixel, int tabOffset,
			Color foreColor, IColorInfoProvider colorInfoProvider)
		{
			IntPtr oldFont = graphics.DeviceContext.SelectObject(font.Handle);
			Color oldForeColor = graphics.DeviceContext.SetForegroundColor(foreColor);
			// Colour runs are requested for the whole text, from 0 to text.Length, with foreColor
			// passed to the provider. A null provider or null text means no runs are drawn.
			TextFlyer.Draw(graphics.DeviceContext, text, point, textEffect,
				tabSizeInPixel, tabOffset, (colorInfoProvider == null || text == null)
					? null
					: colorInfoProvider.QueryColorInfo(0, text.Length, foreColor));
			graphics.DeviceContext.SelectObject(oldFont);
			graphics.DeviceContext.ForegroundColor = oldForeColor;
		}
	}
}
