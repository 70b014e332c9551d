/*
 * Measures, hit-tests and draws single-line text on a GDI device context, expanding tab characters
 * to pixel tab stops. Measure and Draw both place each tab stop with the same rule: advance the
 * running width, plus tabOffset, to the next multiple of tabSizeInPixel. XToCharPosition walks the
 * same segments to map an x coordinate to a character index. The effect overload of Draw produces
 * the raised and inset looks by drawing offset copies in the static light and shade colours.
 */
using System;
using System.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders
{
	internal static class TextFlyer
	{
		/// <summary>
		/// These static fields are shared by every caller. TextRender also reads them for its GDI+
		/// and TextRenderer effect drawing, so changing them changes all effects.
		/// </summary>
		public static Color ShadeColor = Color.Gray;
		public static Color LightColor = Color.White;

		public static readonly string NewLine = Environment.NewLine;
		public static readonly int NewLineLength = NewLine.Length;
		/// <summary>
		/// Used by GetSpacePosition to find the last blank or tab.
		/// </summary>
		public static readonly char[] SpaceChars = new char[] { ' ', '\t' };

		private const char Tab = '\t';

		/// <summary>
		/// When tabSizeInPixel is 0 or negative, this returns Size.Empty without measuring
		/// anything. Otherwise the height is the tallest segment. The width advances past each tab
		/// to the next stop. For example, with tabSizeInPixel 32 and tabOffset 0, a 20 px segment
		/// moves the width to 20 + (32 - 20 % 32) = 32. A segment that ends exactly on 32 jumps a
		/// whole stop, to 64.
		/// </summary>
		public static Size Measure(DeviceContext deviceContext, string text, int tabSizeInPixel, int tabOffset)
		{
			Size result = Size.Empty;
			int offset = 0;
			int tabPos = text.IndexOf(Tab);
			if (tabSizeInPixel > 0)
			{
				while (tabPos != -1)
				{
					Size extent = deviceContext.TextExtent(text.Substring(offset, tabPos - offset));
					if(result.Height < extent.Height)
						result.Height = extent.Height;
					result.Width += extent.Width;
					result.Width += tabSizeInPixel - (result.Width + tabOffset)
							% tabSizeInPixel;

					offset = tabPos + 1;
					tabPos = text.IndexOf(Tab, offset);
				}
				Size lastExtent = deviceContext.TextExtent(text.Substring(offset));
				if(result.Height < lastExtent.Height)
					result.Height = lastExtent.Height;
				result.Width += lastExtent.Width;
			}
			return result;
		}

		/// <summary>
		/// Finds the character boundary nearest to x. Each tab-delimited segment is fitted with
		/// TextExtentEx against the remaining width. For example, take "ab\tc" with 8 px letters,
		/// tabSizeInPixel 32 and x = 20. "ab" fits, so width is 16 and tabWidth is 16. Since 20 is
		/// inside the tab gap and 20 - 16 &lt; 8, the result is 2, the index before the tab. With x
		/// = 26 the result would be 3.
		/// </summary>
		public static int XToCharPosition(DeviceContext deviceContext, string text, int x, int tabSizeInPixel)
		{
			Size size = Size.Empty;
			int charFit = 0;
			int[] dx = null;
			int offset = 0;
			int width = 0;
			int length = 0;

			int tabPos = text.IndexOf(Tab, offset);
			int tabWidth = 0;
			bool tabFound = false;
			while (tabPos != -1)
			{
				length = tabPos - offset;
				dx = new int[length];
				size = deviceContext.TextExtentEx(text.Substring(offset, length), x - width, out charFit, dx);
				if (charFit == length)
				{
					offset += length;
					width += size.Width;
					tabWidth = tabSizeInPixel - (width % tabSizeInPixel);
					// x lies inside this tab's gap. The left half maps to the tab's own index and
					// the right half to the index after it.
					if (width + tabWidth > x)
					{
						if (x - width < tabWidth / 2)
							return offset;
						else
							return offset + 1;
					}

					// タブ文字の前まで文字が繰り返し入っている
					offset += 1;
					width += tabWidth;
					tabPos = text.IndexOf(Tab, offset);
				}
				else
				{
					// The segment did not fully fit, so the hit lies inside it. This flag skips
					// the tail measurement below.
					tabFound = true;
					break;
				}
			}
			if (!tabFound)
			{
				// タブ文字を含まない場合
				length = text.Length - offset;
				dx = new int[length];
				size = deviceContext.TextExtentEx(text.Substring(offset, length), x - width, out charFit, dx);
			}

			int lastCharWidth = 0;
			if (charFit != 0)
				lastCharWidth = dx[charFit - 1];
			offset += charFit;
			width += lastCharWidth;
			if (offset < text.Length)
			{
				int width2 = deviceContext.TextExtent(text[offset].ToString()).Width;

				// Rounds to the nearest boundary. If x is at least half-way across the next
				// character, the position moves past that character.
				if (x - width >= width2 / 2)
					offset += 1;
			}
			return offset;
		}

		/// <summary>
		/// Draws in two passes. First it draws each tab-delimited segment with the effect,
		/// advancing xOffset by the segment width and then to the next stop counted from tabOffset.
		/// For example, with a 16 px segment, tabOffset 4 and tabSizeInPixel 32, the next segment
		/// starts at 16 + 32 - 20 = 28. Then each colour run from the enumerator is redrawn on top
		/// in its own colour. The original foreground colour is restored at the end.
		/// </summary>
		public static void Draw(DeviceContext deviceContext, string text, Point point, TextEffect textEffect,
			int tabSizeInPixel, int tabOffset, IColorInfoEnumerator colorEnumerator)
		{
			if (text == null || text == string.Empty)
				return;

			int offset = 0;
			int xOffset = 0;
			int tabPos = text.IndexOf(Tab);

			while (tabPos != -1)
			{
				string sub = text.Substring(offset, tabPos - offset);
				TextFlyer.Draw(deviceContext, sub,
					new Point(point.X + xOffset, point.Y), textEffect,
					TextFlyer.LightColor, TextFlyer.ShadeColor);
				offset = tabPos + 1;
				xOffset += deviceContext.TextExtent(sub).Width;
				tabPos = text.IndexOf(Tab, offset);

				if (tabSizeInPixel != 0)
				{
					xOffset += tabSizeInPixel - (xOffset + tabOffset)
							% tabSizeInPixel;
				}
			}

			Draw(deviceContext, text.Substring(offset),
				new Point(point.X + xOffset, point.Y), textEffect,
				TextFlyer.LightColor, TextFlyer.ShadeColor);
			Color oldForeColor = deviceContext.ForegroundColor;
			if (colorEnumerator != null)
			{
				while (colorEnumerator.MoveNext())
				{
					TextColorInfo info = colorEnumerator.Current;
					int x;
					string sub;
					Size size = Size.Empty;
					// The start x of a run is measured with the same tab stops as the first
					// pass, counted from tabOffset.
					if (tabSizeInPixel > 0)
						size = Measure(deviceContext, text.Substring(0, info.Start),
							tabSizeInPixel, tabOffset);
					else
					deviceContext.TabbedTextExtent(text.Substring(
						0, info.Start),
						new int[1] { tabSizeInPixel },
						out size);
					x = point.X + size.Width;
					deviceContext.SetForegroundColor(info.Color);
					sub = text.Substring(info.Start, info.Length);
					deviceContext.TabbedTextOut(sub,
						new Point(x, point.Y), new int[1] { tabSizeInPixel }, 0);
				}
			}
			deviceContext.ForegroundColor = oldForeColor;
		}

		/// <summary>
		/// Later TextOut calls paint over earlier ones, so the offset light and shade copies go
		/// first and the main text is drawn last in the previous foreground colour. An effect value
		/// not listed here draws nothing.
		/// </summary>
		public static void Draw(DeviceContext deviceContext, string text, Point point, TextEffect textEffect,
			Color lightColor, Color shadeColor)
		{
			switch (textEffect)
			{
				case TextEffect.Flat:
					deviceContext.TextOut(text,
						point);
					break;
				case TextEffect.Inset:
					Color prevColor = deviceContext.SetForegroundColor(lightColor);
					deviceContext.TextOut(text, new Point(point.X + 1, point.Y + 1));
					deviceContext.SetForegroundColor(shadeColor);
					deviceContext.TextOut(text, new Point(point.X - 1, point.Y - 1));
					deviceContext.ForegroundColor = prevColor;
					deviceContext.TextOut(text, point);
					break;
				case TextEffect.Raised:
					prevColor = deviceContext.SetForegroundColor(shadeColor);
					deviceContext.TextOut(text, new Point(point.X + 1, point.Y + 1));
					deviceContext.SetForegroundColor(lightColor);
					deviceContext.TextOut(text, new Point(point.X - 1, point.Y - 1));
					deviceContext.ForegroundColor = prevColor;
					deviceContext.TextOut(text, point);
					break;
				case TextEffect.InsetLite:
					prevColor = deviceContext.SetForegroundColor(lightColor);
					deviceContext.TextOut(text, new Point(point.X + 1, point.Y + 1));
					deviceContext.ForegroundColor = prevColor;
					deviceContext.TextOut(text, point);
					break;
				case TextEffect.RaisedLite:
					prevColor = deviceContext.SetForegroundColor(lightColor);
					deviceContext.TextOut(text, new Point(point.X - 1, point.Y - 1));
					deviceContext.ForegroundColor = prevColor;
					deviceContext.TextOut(text, point);
					break;
			}
		}

		/// <summary>
		/// Returns the index of the last space or tab. If a full-width character comes after it,
		/// that character's index is returned instead. With neither, the result is -1.
		/// </summary>
		private static int GetSpacePosition(string text)
		{
			int pos = text.LastIndexOfAny(SpaceChars);
			for (int i = text.Length - 1; i > pos; i--)
			{
				if (CharHelper.IsFullWidth(text[i]))
				{
					pos = i;
					break;
				}
			}
			return pos;
		}
	}
}
