/*
 * Computes how far text must be shifted horizontally so that the empty area produced by leading
 * and trailing skip codes is respected. The skip codes are looked up by character position in the
 * text and measured as single unwrapped lines through the layout service.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Document.Drawing;

namespace DataDynamics.Utility
{
	internal static class GraphicsUtility
	{
		/// <summary>
		/// Measures the skip codes at the start and the end of the text, taking into account
		/// the character spacing, and determines the X offset for the empty area they generate
		/// according to the text alignment.
		/// </summary>
		public static float GetXOffsetForSkipCode(IDictionary<int, string> skipCodes, string text,
			ITextLayoutService textService,
			GrapeCity.QuaveRen.Document.Section.TextAlignment align,
			GrapeCity.QuaveRen.Document.Drawing.Font font, float charSpaceWidth, float textWidth, float rectWidth)
		{
			GrapeCity.QuaveRen.Document.Drawing.Font syncFont = font;
			float leftSkipCodeWidth = 0;
			// Key 0 holds the skip code before the first character. Key text.Length, used below,
			// holds the one after the last character.
			if (skipCodes.ContainsKey(0))
			{
				string leftSkipCode = skipCodes[0];
				if (!string.IsNullOrEmpty(leftSkipCode))
				{
					leftSkipCodeWidth = textService.Layout(leftSkipCode, syncFont, rectWidth, new TextLayoutParams(
										GrapeCity.QuaveRen.Document.Section.TextAlignment.Left,
										GrapeCity.QuaveRen.Document.Section.VerticalTextAlignment.Top,
										GrapeCity.QuaveRen.Document.Section.TextJustify.Auto,
										GrapeCity.QuaveRen.Document.Section.WrapMode.NoWrap,
										true, charSpaceWidth, 0f, false, 0f, false, true)).Size.Width;
				}
			}

			float rightSkipCodeWidth = 0.0f;
			if (skipCodes.ContainsKey(text.Length))
			{
				string rightSkipCode = skipCodes[text.Length];
				if (!string.IsNullOrEmpty(rightSkipCode))
				{
					rightSkipCodeWidth = textService.Layout(rightSkipCode, syncFont, rectWidth, new TextLayoutParams(
										 GrapeCity.QuaveRen.Document.Section.TextAlignment.Left,
										 GrapeCity.QuaveRen.Document.Section.VerticalTextAlignment.Top,
										 GrapeCity.QuaveRen.Document.Section.TextJustify.Auto,
										 GrapeCity.QuaveRen.Document.Section.WrapMode.NoWrap,
										 true, charSpaceWidth, 0f, false, 0f, false, true)).Size.Width;
				}
			}
			// With no measurable skip code on either side, the text is not shifted.
			if ((leftSkipCodeWidth == 0) && (rightSkipCodeWidth == 0))
				return 0;

			float result = 0;
			switch (align)
			{
				case GrapeCity.QuaveRen.Document.Section.TextAlignment.Left:
				case GrapeCity.QuaveRen.Document.Section.TextAlignment.Justified:
					// The shift is the left skip width when it fits. Otherwise it is only the free
					// space beside the text, which is negative once the text is wider than the
					// rectangle.
					if (leftSkipCodeWidth + textWidth <= rectWidth)
						result = leftSkipCodeWidth;
					else
						result = rectWidth - textWidth;
					break;
				case GrapeCity.QuaveRen.Document.Section.TextAlignment.Right:
					// Right-aligned text moves left, hence the negative sign.
					if (rightSkipCodeWidth + textWidth <= rectWidth)
						result = -rightSkipCodeWidth;
					else
						result = textWidth - rectWidth;
					break;
				case GrapeCity.QuaveRen.Document.Section.TextAlignment.Center:
					// Example: left 10, right 4, text 50, rect 100 gives (10-4)/2 = 3. With text
					// 88, 102 overflows but 98 fits, giving 10-(12/2) = 4. Alignments not listed
					// here return 0.
					if (leftSkipCodeWidth + textWidth + rightSkipCodeWidth <= rectWidth)
						result = (leftSkipCodeWidth - rightSkipCodeWidth) / 2;
					else if (leftSkipCodeWidth + textWidth <= rectWidth)
						result = leftSkipCodeWidth - ((rectWidth - textWidth) / 2);
					else
						result = ((rectWidth - textWidth) / 2);
					break;
			}
			return result;
		}
	}
}
