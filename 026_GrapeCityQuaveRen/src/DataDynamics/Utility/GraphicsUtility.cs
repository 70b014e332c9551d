/*
 * Works out how far to shift a line of text horizontally so that room is left for the skip-code
 * strings attached to its start and end. Each skip code is measured as a character range, padded
 * with character spacing, and the offset is then chosen per alignment, with a fallback whenever
 * the text plus skip widths exceed the rectangle.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Globalization;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Gdi;

namespace DataDynamics.Utility
{
	internal static class GraphicsUtility
	{
		/// <summary>
		/// Measures the string's bounds, divides them by the device DPI, and adds (length - 1 +
		/// outCharSpace) character spacings to the width. For example, 3 text elements with
		/// outCharSpace 1 add 3 × charSpaceWidth.
		/// </summary>
		private static SizeF MeasureStringByCharacterRanges(string measureString, Font font, Graphics graphics, StringFormat stringFormat, float charSpaceWidth, int outCharSpace)
		{
			int length = GetCharPlaces(measureString);
			if (length == 0)
				return new SizeF(0, 0);
			// One range covering the whole string in UTF-16 units; MeasureCharacterRanges returns
			// one region per range, hence the [0] below.
			CharacterRange[] range = { new CharacterRange(0, measureString.Length) };
			stringFormat.SetMeasurableCharacterRanges(range);
			RectangleF rectf = new RectangleF(0, 0, 10000, 10000); //设置一个足够大的矩形
			RectangleF skipHeadBounds = graphics.MeasureCharacterRanges(measureString, font, rectf, stringFormat)[0].GetBounds(graphics); //量取包含控制符字符串的矩形大小
			return new SizeF(skipHeadBounds.Width / graphics.DpiX + ((length - 1 + outCharSpace) * charSpaceWidth), skipHeadBounds.Height / graphics.DpiY);
		}

		private static int GetCharPlaces(string text)
		{
			if (string.IsNullOrEmpty(text))
				return 0;
			text = text.Replace("\n", ""); //换行符在测量时是当做占位符的，显示出来才会发现没有占位符，把它专门替换掉好测量
			return StringInfo.ParseCombiningCharacters(text).Length;
		}

		/// <summary>
		/// skipCodes is keyed by character index: key 0 holds the head code and key text.Length
		/// holds the tail code. MeasureTrailingSpaces is switched on only while measuring, so
		/// trailing spaces in a code count, and the caller's flags are restored afterwards.
		/// </summary>
		public static float GetXOffsetForSkipCode(IDictionary<int, string> skipCodes, string text, Graphics g, StringFormat stringFormat, TextAlignment align, Font font, float charSpaceWidth, float textWidth, float rectWidth)
		{
			StringFormatFlags oldformatFlags = stringFormat.FormatFlags;
			stringFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
			//获取文本开始处所指定的跳格符的大小
			float skipHeadWidth = 0;
			if (skipCodes.ContainsKey(0))
			{
				string skipHead = skipCodes[0];
				if (!string.IsNullOrEmpty(skipHead))
					skipHeadWidth = MeasureStringByCharacterRanges(skipHead, font, g, stringFormat, charSpaceWidth, 1).Width;
			}

			//获取文本结尾处所指定的跳格符的大小
			float skipTailWidth = 0;
			if (skipCodes.ContainsKey(text.Length))
			{
				string skipTail = skipCodes[text.Length];
				if (!string.IsNullOrEmpty(skipTail))
					skipTailWidth = MeasureStringByCharacterRanges(skipTail, font, g, stringFormat, charSpaceWidth, 1).Width;
			}
			stringFormat.FormatFlags = oldformatFlags;

			// With no skip widths, no alignment needs a shift.
			if (skipHeadWidth == 0 && skipTailWidth == 0)
				return 0;

			float offset = 0f;
			switch (align)
			{
				// Shifts right by the head width if it fits, else by the space left over: rect
				// 100, text 80 and head 30 give 110 > 100, so the offset is 20.
				case TextAlignment.Left:
				case TextAlignment.Justify:
					if (skipHeadWidth + textWidth <= rectWidth)
						offset = skipHeadWidth;
					else
						offset = rectWidth - textWidth;
					break;
				// Shifts left, giving a negative offset, to keep room for the tail.
				case TextAlignment.Right:
					if (skipTailWidth + textWidth <= rectWidth)
						offset = -skipTailWidth;
					else
						offset = textWidth - rectWidth;
					break;
				// If everything fits, centers on the difference: head 10, tail 4, text 50 and rect
				// 100 give an offset of 3.
				case TextAlignment.Center:
					if (skipHeadWidth + textWidth + skipTailWidth <= rectWidth)
						offset = (skipHeadWidth - skipTailWidth) / 2.0f;
					else if ((skipHeadWidth + textWidth) <= rectWidth)
						offset = skipHeadWidth - (rectWidth - textWidth) / 2.0f;
					else
						offset = (rectWidth - textWidth) / 2.0f;
					break;
			}
			// Any alignment without a case here gets 0.
			return offset;
		}
	}
}
