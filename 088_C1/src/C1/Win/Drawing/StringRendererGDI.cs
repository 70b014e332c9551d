/*
 * Finds the pixel rectangles that chosen character ranges of a string take up when laid out with
 * given TextFormatFlags, and can fill them with a highlight colour under text drawn by
 * TextRenderer. The layout is computed here rather than asked of TextRenderer: FontMetrics creates
 * the GDI font handles and metrics, and GetCharWidths reads per-character widths through a device
 * context. LineWrapper splits the text into TextLine objects, and each TextLine trims itself and
 * may insert an ellipsis. Each line is then aligned, and the parts that overlap the range become
 * rectangles. During one public multi-range MeasureSubstring call, every nested object shares one
 * HDC with the font selected into it, and that font is only restored afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using C1.Util;
using C1.Util.Win;
namespace C1.Win.Drawing
{
	/// <summary>
	/// Holds only static members and private helper classes; the HDC helpers PrepareHdc and
	/// ReleaseHdc come from StringRendererBase.
	/// </summary>
	internal class StringRendererGDI : StringRendererBase
	{
		/// <summary>
		/// Upper limit on the characters Truncate keeps, so widths and line breaking are computed
		/// for at most this many characters.
		/// </summary>
		private const int MeasurableCharNum = 10000;
		/// <summary>
		/// Only used when GDI metrics are unusable, to estimate an average character width with
		/// Graphics.MeasureString.
		/// </summary>
		private const string MeasureChars = "ABCDEFGWabcdefgw1234567890";
		/// <summary>
		/// Only '\n' counts as a line break; a lone '\r' is treated as ordinary whitespace by the
		/// wrapping code.
		/// </summary>
		private const char NewLineChar = '\n';
		private const char CarriageReturnChar = '\r';

		#region public

		#region GetTextFormatFlags
		/// <summary>
		/// Converts the settings of a <see cref="StringFormat"/> object to <see cref="TextFormatFlags"/>.
		/// </summary>
		/// <param name="stringFormat">The string format to convert.</param>
		/// <param name="rightToLeft">Whether the text is displayed from right to left.</param>
		/// <returns>The formatting flags that correspond to the string format.</returns>
		public static TextFormatFlags GetTextFormatFlags(StringFormat stringFormat, bool rightToLeft = false)
		{
			// These three flags are set whatever the StringFormat holds; the rest are added one
			// property at a time.
			TextFormatFlags flags = TextFormatFlags.NoPrefix | TextFormatFlags.TextBoxControl | TextFormatFlags.PreserveGraphicsClipping;
			StringTrimming trimming = stringFormat.Trimming;
			// Both ellipsis trimming kinds map to WordEllipsis. Character, Word and None trimming
			// add no flag, and this method never produces EndEllipsis.
			if (trimming == StringTrimming.EllipsisCharacter || trimming == StringTrimming.EllipsisWord)
			{
				flags |= TextFormatFlags.WordEllipsis;
			}
			else if (trimming == StringTrimming.EllipsisPath)
			{
				flags |= TextFormatFlags.PathEllipsis;
			}

			// Wrapping stays on unless NoWrap is set, so a default StringFormat yields WordBreak.
			if ((stringFormat.FormatFlags & StringFormatFlags.NoWrap) == 0)
			{
				flags |= TextFormatFlags.WordBreak;
			}

			if (rightToLeft)
			{
				flags |= TextFormatFlags.RightToLeft;
			}

			// Example: LineAlignment Center and Alignment Far add VerticalCenter and Right; with
			// Trimming EllipsisWord and no NoWrap the result also has WordEllipsis and WordBreak.
			switch (stringFormat.LineAlignment)
			{
				case StringAlignment.Near:
					flags |= TextFormatFlags.Top;
					break;
				case StringAlignment.Center:
					flags |= TextFormatFlags.VerticalCenter;
					break;
				case StringAlignment.Far:
					flags |= TextFormatFlags.Bottom;
					break;
			}

			switch (stringFormat.Alignment)
			{
				case StringAlignment.Near:
					flags |= TextFormatFlags.Left;
					break;
				case StringAlignment.Center:
					flags |= TextFormatFlags.HorizontalCenter;
					break;
				case StringAlignment.Far:
					flags |= TextFormatFlags.Right;
					break;
			}
			return flags;
		}
		#endregion

		#region HighlightSubstring
		#region single fragment
		/// <summary>
		/// Draws a text using specified font and color. The part of the string
		/// between start and end indexes is filled with the highlight color.
		/// </summary>
		/// <param name="graphics"><see cref="Graphics"/> object to draw string.</param>
		/// <param name="font">Font to use.</param>
		/// <param name="textFormatFlags"><see cref="TextFormatFlags"/> object that specifies
		/// formatting flags.</param>
		/// <param name="foreColor">Color of a string.</param>
		/// <param name="bounds">Bounds of a rectangle.</param>
		/// <param name="text">The string to draw.</param>
		/// <param name="highlightColor">Highlight color.</param>
		/// <param name="substring">Substring that should be highlighted.</param>
		/// <param name="substringStartIndex">Start position of the substring inside text.</param>
		public static void HighlightSubstring(Graphics graphics, Font font, TextFormatFlags textFormatFlags,
			Color foreColor, Rectangle bounds, string text, Color highlightColor, string substring,
			int substringStartIndex)
		{
			// A null or empty substring becomes a zero-length range; the text is still drawn, just
			// without a highlight.
			int substringCharsCount = string.IsNullOrEmpty(substring) ? 0 : substring.Length;
			HighlightSubstring(graphics, font, textFormatFlags, foreColor, bounds, text, highlightColor,
				new List<CharacterRange> { new CharacterRange(substringStartIndex, substringCharsCount) });
		}
		#endregion

		#region multiple fragments
		/// <summary>
		/// Draws a text using specified font and color. Each substring range of the string backgrounds with highlight color.
		/// </summary>
		/// <param name="graphics"><see cref="Graphics"/> object to draw string.</param>
		/// <param name="font">Font to use.</param>
		/// <param name="textFormatFlags"><see cref="TextFormatFlags"/> object
		/// that specifies formatting flags.</param>
		/// <param name="foreColor">Color of a string.</param>
		/// <param name="bounds">Bounds of a rectangle.</param>
		/// <param name="text">The string to draw.</param>
		/// <param name="highlightColor">Highlight color.</param>
		/// <param name="substringRanges">The list of substring ranges to highlight.</param>
		public static void HighlightSubstring(Graphics graphics, Font font, TextFormatFlags textFormatFlags,
			Color foreColor, Rectangle bounds, string text, Color highlightColor, IList<CharacterRange> substringRanges)
		{
			// Empty text returns before anything is drawn, so no highlight and no glyphs appear.
			if (string.IsNullOrEmpty(text))
			{
				return;
			}

			// An empty highlight colour skips the measuring pass entirely; only the text is drawn.
			if (!highlightColor.IsEmpty)
			{
				Rectangle[] bgRegions = MeasureSubstring(graphics, font, textFormatFlags, bounds, text, substringRanges);
				if (bgRegions.Length > 0)
				{
					using (SolidBrush bgBrush = new SolidBrush(highlightColor))
					{
						// The rectangles are filled before the text is drawn, so the glyphs paint
						// over the highlight.
						foreach (Rectangle bgRegion in bgRegions)
						{
							graphics.FillRectangle(bgBrush, bgRegion);
						}
					}
				}
			}

			// Drawn with the same bounds and flags that were passed to MeasureSubstring, so
			// rectangles and glyphs come from identical inputs.
			TextRenderer.DrawText(graphics, text, font, bounds, foreColor, textFormatFlags);
		}
		#endregion
		#endregion

		#region MeasureSubstring
		#region single fragment
		/// <summary>
		/// Measures a bounds of the substring of given string.
		/// </summary>
		/// <param name="graphics"><see cref="Graphics"/> object for measuring string.</param>
		/// <param name="font">Font used.</param>
		/// <param name="textFormatFlags"><see cref="TextFormatFlags"/> object that specifies
		/// formatting flags.</param>
		/// <param name="bounds">Bounds of a rectangle.</param>
		/// <param name="text">The string to draw.</param>
		/// <param name="substring">Substring that should be measured.</param>
		/// <param name="substringStartIndex">Start position of the substring inside text.</param>
		/// <returns>A <see cref="Rectangle"/> structures  
		/// that returns a bounds of the substring of given string.</returns>
		public static Rectangle[] MeasureSubstring(Graphics graphics, Font font, TextFormatFlags textFormatFlags,
			Rectangle bounds, string text, string substring, int substringStartIndex)
		{
			// Unlike HighlightSubstring, an empty substring here gives no rectangles instead of a
			// zero-length range.
			if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(substring))
			{
				return new Rectangle[0];
			}

			return MeasureSubstring(graphics, font, textFormatFlags, bounds, text,
				new List<CharacterRange> { new CharacterRange(substringStartIndex, substring.Length) });
		}
		#endregion

		#region multiple fragments, substring length
		/// <summary>
		/// Measures a bounds of each substring occurrences that described by substring range list.
		/// </summary>
		/// <param name="graphics"><see cref="Graphics"/> object for measuring string.</param>
		/// <param name="font">Font used.</param>
		/// <param name="textFormatFlags"><see cref="TextFormatFlags"/> object that specifies
		/// formatting flags.</param>
		/// <param name="bounds">Bounds of a rectangle.</param>
		/// <param name="text">The string to draw.</param>
		/// <param name="substringStartIndex">Start position of the substring inside text.</param>
		/// <param name="substringLength">Substring length.</param>
		/// <returns>A <see cref="Rectangle"/> structures  
		/// that returns a bounds of each substring occurrences that described by substring range list.</returns>
		public static Rectangle[] MeasureSubstring(Graphics graphics, Font font, TextFormatFlags textFormatFlags,
			Rectangle bounds, string text, int substringStartIndex, int substringLength)
		{
			// Start and length are not checked here; the range overload below rejects out-of-range
			// values by returning an empty array.
			return MeasureSubstring(graphics, font, textFormatFlags, bounds, text,
				new List<CharacterRange> { new CharacterRange(substringStartIndex, substringLength) });
		}
		#endregion

		#region multiple fragments
		/// <summary>
		/// Measures a bounds of each substring occurrences that described by substring range list.
		/// </summary>
		/// <param name="graphics"><see cref="Graphics"/> object for measuring string.</param>
		/// <param name="font">Font used.</param>
		/// <param name="textFormatFlags"><see cref="TextFormatFlags"/> object that specifies
		/// formatting flags.</param>
		/// <param name="bounds">Bounds of a rectangle.</param>
		/// <param name="text">The string to draw.</param>
		/// <param name="substringRanges">The list of substring ranges to measure.</param>
		/// <returns>A <see cref="Rectangle"/> structures  
		/// that returns a bounds of each substring occurrences that described by substring range list.</returns>
		public static Rectangle[] MeasureSubstring(Graphics graphics, Font font, TextFormatFlags textFormatFlags,
			Rectangle bounds, string text, IList<CharacterRange> substringRanges)
		{
			// A single invalid range makes the whole call return nothing, even when other ranges
			// are valid. Example: text of length 10 with ranges (2,3) and (8,4) fails because 8 +
			// 4 > 10.
			if (string.IsNullOrEmpty(text) || substringRanges == null || substringRanges.Count == 0
				|| substringRanges.Any(s => s.First + s.Length > text.Length || s.First < 0 || s.Length < 0))
			{
				return new Rectangle[0];
			}

			// Disposing FontMetrics deletes its GDI fonts, so it must outlive every use of HFont
			// below. The inner box is inset by its leading values; for a font height of 12,
			// InternalLeadingSpacing is 2 and ExternalLeadingSpacing is 3, so X moves right by 2
			// and Width shrinks by 5.
			using (FontMetrics renderingContext = new FontMetrics(graphics, font))
			{
				// text box inside rectangle
				Rectangle boundsInside = new Rectangle(bounds.X + renderingContext.InternalLeadingSpacing, bounds.Y,
					bounds.Width - renderingContext.InternalLeadingSpacing - renderingContext.ExternalLeadingSpacing, bounds.Height);

				// clipped bounds inside rectangle
				Rectangle boundsClipped = Rectangle.Ceiling(graphics.ClipBounds);

				// When the clip region does not meet the bounds, the whole clip rectangle is kept
				// unchanged.
				if (boundsClipped.IntersectsWith(bounds))
				{
					boundsClipped.Intersect(bounds);
				}

				bool wordBreak = textFormatFlags.HasFlag(TextFormatFlags.WordBreak);
				// Widths and lines are computed on this capped copy, so character indexes beyond
				// its length never appear in a line.
				string text2 = Truncate(text, wordBreak);

				Rectangle boundsToBreak = boundsInside;
				bool needDrawOutside = false;
				// A non-empty clip rectangle becomes BoundsToBreakText, which MeasureTextRectangle
				// uses to cut rectangles horizontally.
				if (!boundsClipped.IsEmpty)
				{
					needDrawOutside = true;
					boundsToBreak = boundsClipped;
				}

				// One HDC serves every range. HFont is selected into it so that GetCharWidths and
				// the ellipsis measurement in TextLine use this font; the previous object is
				// restored before release at the end.
				IntPtr hdc = PrepareHdc(graphics);
				IntPtr prevObj = Win32.SelectObject(hdc, renderingContext.HFont);
				// The widths are measured once and shared by every range's layout; index i holds
				// the width of text2[i].
				int[] charWidths = GetCharWidths(graphics, hdc, text2);

				// True for any ellipsis flag, which makes lines fit their width and lets at least
				// one line be added even when it is taller than the box.
				bool needTrimming = textFormatFlags.HasFlag(TextFormatFlags.PathEllipsis)
					|| textFormatFlags.HasFlag(TextFormatFlags.EndEllipsis)
					|| textFormatFlags.HasFlag(TextFormatFlags.WordEllipsis);
				// Stays false only when NoClipping is set and either wrapping or trimming is
				// active.
				needDrawOutside |= !textFormatFlags.HasFlag(TextFormatFlags.NoClipping) || (!wordBreak && !needTrimming);

				List<Rectangle> boundsList = new List<Rectangle>();
				// Every range gets its own SubstringLayout and LineBuilder, so the text is wrapped
				// again for each range even though the lines come out the same.
				foreach (CharacterRange substringRange in substringRanges)
				{
					SubstringLayout stringData = new SubstringLayout(text2, textFormatFlags, boundsInside, boundsToBreak, charWidths,
						renderingContext, wordBreak, needTrimming, needDrawOutside, substringRange);

					// The LineBuilder, and so the wrapping, is built from the unaligned
					// BoundsToFitRegion before this call shifts that rectangle vertically.
					List<Rectangle> substringRects = MeasureSubstring(new LineBuilder(graphics, hdc, stringData), stringData);
					if (substringRects.Count > 0)
					{
						boundsList.AddRange(substringRects);
					}
				}

				// The original object goes back into the HDC before the HDC is released, in the
				// reverse order of 243-244.
				Win32.SelectObject(hdc, prevObj);
				ReleaseHdc(graphics, hdc);
				return boundsList.ToArray();
			}
		}
		#endregion
		#endregion
		#endregion

		#region internal
		// ARGS:		graphics: Graphics context
		//				hDC=0 ==> a device context is prepared for the call
		//				str - string
		// RETURN:		widths of the characters of the string
		internal static int[] GetCharWidths(Graphics graphics, IntPtr hdc, string str)
		{
			// A zero hdc means the caller has none, so one is prepared here and released after
			// measuring; a supplied hdc is left open.
			IntPtr nullHdc = hdc;

			if (nullHdc == IntPtr.Zero)
			{
				hdc = StringRendererBase.PrepareHdc(graphics);
			}

			// The returned array is treated as one width per character of str, in the same order,
			// and is summed by GetDrawCharsWidth.
			int[] charWidths = Win32.GetTextExtentExPointWidths(hdc, str);

			if (nullHdc == IntPtr.Zero)
			{
				StringRendererBase.ReleaseHdc(graphics, hdc);
			}

			return charWidths;
		}
		#endregion

		#region private
		#region highlighting & measuring
		#region obtaining a bounds of the substring
		/// <summary>
		/// Takes the lines already built by drawContext and places them top to bottom at I_Height
		/// steps. For each line it collects the rectangle of the range's overlap with the normal
		/// part and with the tail part. An empty prepared string yields an empty list.
		/// </summary>
		private static List<Rectangle> MeasureSubstring(LineBuilder drawContext, SubstringLayout stringData)
		{
			List<Rectangle> boundsSubstrings = new List<Rectangle>();
			if (stringData.InputPreparedStringToMeasure.Length != 0)
			{
				// Raised when the lines together are taller than the fit region; this happens
				// before the region is realigned below.
				stringData.NeedDrawOutside |= stringData.BoundsToFitRegion.Height < stringData.Font.I_Height * drawContext.LinesCount;

				// Get real vertical bounds for the full text depending on flags
				stringData.BoundsToFitRegion = CalculateVerticalBounds(stringData.BoundsToFitRegion,
					stringData.Font.I_Height * drawContext.LinesCount, stringData.TextFormatFlags, stringData.NeedsTruncation);

				for (int lineIndex = 0; lineIndex < drawContext.LinesCount; lineIndex++)
				{
					TextLine currentLine = drawContext[lineIndex];
					Rectangle currentLineBounds = new Rectangle(stringData.BoundsToFitRegion.X, stringData.BoundsToFitRegion.Y + lineIndex * stringData.Font.I_Height,
						stringData.BoundsToFitRegion.Width, stringData.Font.I_Height);
					List<Rectangle> drawLineTextBounds = new List<Rectangle>();

					// apply text alignment to the line
					currentLineBounds = CalculateHorizontalBounds(currentLineBounds, currentLine, stringData.TextFormatFlags);

					// leading part of the line
					Rectangle charsExtendedBounds = MeasureExtendedChars(currentLine.NormalTextStart, currentLine.NormalTextLength,
						currentLineBounds.X, currentLineBounds.Y, stringData);
					// Rectangle.IsEmpty is true only when X, Y, Width and Height are all zero, so
					// a zero-width rectangle at a non-zero position is still kept.
					if (!charsExtendedBounds.IsEmpty)
					{
						drawLineTextBounds.Add(charsExtendedBounds);
					}

					// space taken by the ellipsis
					if (currentLine.HasEllipsisText)
					{
						// The tail starts after the normal text and the ellipsis: at line X +
						// PathEllipsisSpace + NormalTextWidth.
						currentLineBounds.X += currentLine.PathEllipsisSpace;
					}

					// trailing part of the line
					if (currentLine.TailTextLength > 0)
					{
						// Tail indexes are absolute positions in the prepared string, like the
						// normal part, so they are compared with the range directly.
						Rectangle charsBounds = MeasureExtendedChars(currentLine.TailTextStart, currentLine.TailTextLength,
							currentLineBounds.X + currentLine.NormalTextWidth, currentLineBounds.Y, stringData);
						if (!charsBounds.IsEmpty)
						{
							drawLineTextBounds.Add(charsBounds);
						}
					}

					if (drawLineTextBounds.Count > 0)
					{
						boundsSubstrings.AddRange(drawLineTextBounds);
					}
				}
			}
			return boundsSubstrings;
		}
		#endregion
		#region extended chars rendering
		/// <summary>
		/// Returns the rectangle where the range overlaps the characters [startCharIndex,
		/// startCharIndex + length) placed from left. Example: part 5..14 and range 8..11: the
		/// widths of chars 5-7 are added to left, start becomes 8 and length 7, then clamped to 12
		/// - 8 = 4, so chars 8-11 are measured.
		/// </summary>
		private static Rectangle MeasureExtendedChars(int startCharIndex, int length, int left, int top, SubstringLayout stringData)
		{
			Rectangle charsResultBounds = Rectangle.Empty;
			if (CharsOverlapping(startCharIndex, length, stringData.SubstringStart, stringData.SubstringLength))
			{
				// skip the chars before the substring
				if (startCharIndex < stringData.SubstringStart)
				{
					// Moves start, length and left past the characters that come before the range,
					// so the rectangle begins at the range's first glyph.
					MeasureTextPart(ref startCharIndex, ref length, ref left, stringData.SubstringStart - startCharIndex, stringData);
				}

				int substringEndIndex = stringData.SubstringStart + stringData.SubstringLength;

				// Takes the smaller of what is left of the part and what is left of the range;
				// this holds when the range began before the part too: range 2..9 over part 5..14
				// gives 10 - 5 = 5 chars.
				int substringTextLength = length < substringEndIndex - startCharIndex ? length : substringEndIndex - startCharIndex;

				charsResultBounds = MeasureTextRectangle(startCharIndex, substringTextLength, top, left, stringData);
			}
			return charsResultBounds;
		}

		/// <summary>
		/// Builds a rectangle one font line tall whose width is the summed glyph width, then cuts
		/// it to BoundsToBreakText when that region is set. Only one side is cut: the right edge is
		/// tested first, and the left edge only when the right fits.
		/// </summary>
		private static Rectangle MeasureTextRectangle(int startCharIndex, int lengthToDraw, int top, int left, SubstringLayout stringData)
		{
			Rectangle textRectangle = new Rectangle(left, top, GetDrawCharsWidth(startCharIndex, lengthToDraw, stringData),
				stringData.Font.I_Height);

			// trimming horizontal text
			if (!stringData.BoundsToBreakText.IsEmpty)
			{
				// out right of the rectangle
				if (textRectangle.Right >= stringData.BoundsToBreakText.Right)
				{
					// Example: X 90, width 30 and break region right edge 100 give width 10; X
					// beyond 100 gives width 0.
					textRectangle.Width = Math.Max(0, stringData.BoundsToBreakText.Right - textRectangle.X);
				}
				// out left of the rectangle
				else if (textRectangle.Left <= stringData.BoundsToBreakText.Left)
				{
					// Example: X 5, width 30 and break region left edge 10 give X 10 and width 25.
					textRectangle.Width -= Math.Max(0, stringData.BoundsToBreakText.Left - textRectangle.X);
					textRectangle.X = stringData.BoundsToBreakText.Left;
				}
			}

			return textRectangle;
		}
		#endregion
		#region bounds adjustments
		// align text vertically
		private static Rectangle CalculateVerticalBounds(Rectangle outsideRectangle, int textHeight,
			TextFormatFlags flags, bool needTrimming)
		{
			// Shifts Y only when the box is at least as tall as the text or no trimming is asked
			// for; Top leaves Y alone. Example: box height 50, text 36: VerticalCenter adds 7,
			// Bottom adds 14.
			if (outsideRectangle.Height >= textHeight || !needTrimming)
			{
				if (outsideRectangle.Height != textHeight)
				{
					if (flags.HasFlag(TextFormatFlags.VerticalCenter))
					{
						// Math.Max keeps text taller than the box top-anchored: height 50 and text
						// 60 would give Y - 5, which is raised back to Y.
						outsideRectangle.Y = Math.Max(outsideRectangle.Y, outsideRectangle.Y + (outsideRectangle.Height - textHeight) / 2);
					}
					else if (flags.HasFlag(TextFormatFlags.Bottom))
					{
						outsideRectangle.Y = Math.Max(outsideRectangle.Y, outsideRectangle.Y + outsideRectangle.Height - textHeight);
					}
				}
			}
			return outsideRectangle;
		}

		// align text horizontally
		private static Rectangle CalculateHorizontalBounds(Rectangle outsideRectangle, TextLine textLine, TextFormatFlags flags)
		{
			// Uses the full line width, ellipsis and tail included. Example: box width 100 and
			// line width 60 add 20 for HorizontalCenter and 40 for Right; a line wider than the
			// box moves X left.
			if (flags.HasFlag(TextFormatFlags.HorizontalCenter))
			{
				int fullTextWidth = textLine.LineWidth;
				outsideRectangle.X += (outsideRectangle.Width - fullTextWidth) / 2;
			}
			else if (flags.HasFlag(TextFormatFlags.Right))
			{
				int fullTextWidth = textLine.LineWidth;
				outsideRectangle.X += (outsideRectangle.Width - fullTextWidth);
			}
			return outsideRectangle;
		}
		#endregion
		#region GDI-based string calculations and measurements
		/// <summary>
		/// Advances the caller's start, length and left by countToMeasurement characters, adding
		/// their drawn width to left.
		/// </summary>
		private static void MeasureTextPart(ref int startCharIndex, ref int length, ref int left, int countToMeasurement, SubstringLayout stringData)
		{
			left = left + GetDrawCharsWidth(startCharIndex, countToMeasurement, stringData);
			startCharIndex = startCharIndex + countToMeasurement;
			length = length - countToMeasurement;
		}

		// calculates the width of characters set
		private static int GetDrawCharsWidth(int startCharIndex, int length, SubstringLayout stringData)
		{
			// A zero length returns 0 before anything is indexed, so an empty part at the end of
			// the string is safe.
			if (length == 0)
			{
				return 0;
			}
			int textWidth = 0;
			for (int index = 0; index < length; index++)
			{
				textWidth += stringData.CharWidths[startCharIndex + index];
			}
			// Only the last character's I_abc entry is added to the summed widths, covering glyph
			// overhang at the right end of the run.
			return textWidth + GetCharacterExtraWidth(startCharIndex + length - 1, stringData.InputPreparedStringToMeasure,
				stringData.Font.I_abc, stringData.Font.I_chFirst);
		}

		// calculates the additional width of an italic character
		private static int GetCharacterExtraWidth(int index, string text, int[] abcWidths, char abcFirst)
		{
			// Reads the character at index in text and looks it up in the I_abc table.
			return GetCharacterExtraWidth(text[index], abcWidths, abcFirst);
		}

		// returns the additional width of an italic character
		private static int GetCharacterExtraWidth(char ch, int[] abcWidths, char chFirst)
		{
			// Returns 0 for a null table, for characters below the table's first character, and
			// past the end of the table. An empty table, as set in the fallback font path,
			// therefore adds nothing.
			if (abcWidths == null)
			{
				return 0;
			}

			if (ch < chFirst)
			{
				return 0;
			}

			int rel = (int)ch - chFirst;

			if (abcWidths.Length <= rel)
			{
				return 0;
			}

			return (int)abcWidths[rel];
		}
		#endregion
		#region char's overlapping testing
		// test if the chars [beginIndexOne...beginIndexOne + countOne] overlap
		// the chars [beginIndexTwo...beginIndexTwo + countTwo]
		private static bool CharsOverlapping(int beginIndexOne, int countOne, int beginIndexTwo, int countTwo)
		{
			// Ranges are treated as [begin, begin + count] with both ends included, so ranges that
			// only touch count as overlapping. Examples: 5..15 against 8..12 is true; 10..12
			// inside 8..20 is true through the final test; 0..3 against 5..7 is false; 0..5
			// against 5..7 is true.
			int endIndexOne = beginIndexOne + countOne;
			int endIndexTwo = beginIndexTwo + countTwo;

			if (beginIndexOne > beginIndexTwo || endIndexOne < beginIndexTwo)
			{
				if (endIndexOne < endIndexTwo || beginIndexOne > endIndexTwo)
				{
					return beginIndexOne >= beginIndexTwo && !(endIndexOne > endIndexTwo);
				}
			}
			return true;
		}
		#endregion
		#region additional calculations
		private static string Truncate(string text, bool wordBreak)
		{
			// Null becomes an empty string, which makes the later layout code add no lines.
			if (text == null)
			{
				return string.Empty;
			}

			// Both branches apply the same cap, keeping at most MeasurableCharNum leading
			// characters whatever wordBreak is.
			if (wordBreak)
			{
				//skip clipped regions
				if (text.Length > MeasurableCharNum)
				{
					text = text.Substring(0, MeasurableCharNum);
				}
			}
			else
			{
				//skip clipped regions
				if (text.Length > MeasurableCharNum)
				{
					text = text.Substring(0, MeasurableCharNum);
				}
			}
			return text;
		}
		#endregion
		#endregion
		#endregion

		#region measuring
		/// <summary>
		/// Owns the GDI font handles built from a Font and the metrics that layout reads. It is
		/// created per MeasureSubstring call and must be disposed to delete the handles.
		/// </summary>
		private class FontMetrics : IDisposable
		{
			private FontStyle _fontStyle;
			private IntPtr _tFontHandle;
			/// <summary>
			/// Set from font.Underline; when true no second handle is made and OHFont stays zero.
			/// </summary>
			private bool _preserveFont;
			private IntPtr _oFontHandle;
			private char _chFirst;
			private char _chLast;
			private int _internalLeadingSpacing;
			private int _externalLeadingSpacing;
			private int _Height;
			/// <summary>
			/// Last character of the range whose I_abc values are fetched; see PrepareFontData.
			/// </summary>
			private char _lineIndentChar;
			private int _aveCPWidth;
			private int[] _abc;

			public FontMetrics(Graphics graphics, Font font)
			{
				// The order matters: HFont must exist before PrepareFontData selects it to read
				// TEXTMETRIC.
				this.FontStyle = font.Style;
				this.HFont = PrepareFont(graphics, font);
				this.Preserve = font.Underline;

				// A second, underlined handle is made only for a font that isn't underlined; the
				// temporary Font is disposed straight away because only the GDI handle is kept.
				if (!this.Preserve)
				{
					using (Font lufont = new Font(font, this.FontStyle | FontStyle.Underline))
					{
						this.OHFont = PrepareFont(graphics, lufont);
					}
				}

				PrepareFontData(this, font, graphics);
			}

			public FontStyle FontStyle
			{
				get { return this._fontStyle; }
				private set { this._fontStyle = value; }
			}
			public IntPtr HFont
			{
				get { return this._tFontHandle; }
				private set { this._tFontHandle = value; }
			}
			public bool Preserve
			{
				get { return this._preserveFont; }
				private set { this._preserveFont = value; }
			}
			public IntPtr OHFont
			{
				get { return this._oFontHandle; }
				private set { this._oFontHandle = value; }
			}
			public char I_chFirst
			{
				get { return this._chFirst; }
				private set { this._chFirst = value; }
			}
			public char I_chLast
			{
				get { return this._chLast; }
				private set { this._chLast = value; }
			}
			public int InternalLeadingSpacing
			{
				get { return this._internalLeadingSpacing; }
				private set { this._internalLeadingSpacing = value; }
			}
			public int ExternalLeadingSpacing
			{
				get { return this._externalLeadingSpacing; }
				private set { this._externalLeadingSpacing = value; }
			}
			public int I_Height
			{
				get { return this._Height; }
				private set { this._Height = value; }
			}
			public char I_chPointer
			{
				get { return this._lineIndentChar; }
				private set { this._lineIndentChar = value; }
			}
			public int I_AveCPW
			{
				get { return this._aveCPWidth; }
				private set { this._aveCPWidth = value; }
			}
			public int[] I_abc
			{
				get { return this._abc; }
				private set { this._abc = value; }
			}

			/// <summary>
			/// Deletes each handle that was created; a zero handle is skipped, which covers OHFont
			/// for an underlined font.
			/// </summary>
			public void Dispose()
			{
				if (this.HFont != IntPtr.Zero)
				{
					Win32.DeleteObject(this.HFont);
				}
				if (this.OHFont != IntPtr.Zero)
				{
					Win32.DeleteObject(this.OHFont);
				}
			}

			private static void PrepareFontData(FontMetrics cxt, Font font, Graphics graphics)
			{
				IntPtr hdc = PrepareHdc(graphics);
				// HFont is selected so that GetTextMetrics and GetCharABCWidths report this font;
				// the previous object is put back before the HDC is released.
				IntPtr prevObj = Win32.SelectObject(hdc, cxt.HFont);
				Win32.TEXTMETRIC tm = Win32.GetTextMetrics(hdc);
				cxt.I_chFirst = tm.tmFirstChar;
				cxt.I_chLast = tm.tmLastChar;
				// A first character after the last marks the metrics as unusable, and the fallback
				// below is used instead.
				bool isFontValid = cxt.I_chFirst <= cxt.I_chLast;
				if (isFontValid)
				{
					cxt.I_Height = tm.tmHeight;
					// The ABC range is capped at 1024 characters past the first. Example: first
					// 0x20 and last 0xFFFC give 0x420; a font whose last character is within 1024
					// of the first uses its last character.
					cxt.I_chPointer = ((unchecked((int)cxt.I_chFirst) + 1024) < (int)cxt.I_chLast) ?
						unchecked((char)(cxt.I_chFirst + 1024)) :
						cxt.I_chLast;

					cxt.I_AveCPW = tm.tmAveCharWidth;
					// The table covers I_chFirst through I_chPointer, so GetCharacterExtraWidth
					// returns 0 for any character outside it.
					cxt.I_abc = Win32.GetCharABCWidths(hdc, cxt.I_chFirst, cxt.I_chPointer);
				}
				Win32.SelectObject(hdc, prevObj);
				ReleaseHdc(graphics, hdc);
				// Fallback: both range characters become 0, the height comes from Font.Height, and
				// the average width is the MeasureString width of MeasureChars divided by its
				// length.
				if (!isFontValid)
				{
					cxt.I_chFirst = (char)0x00;
					cxt.I_chLast = (char)0x00;
					cxt.I_Height = font.Height;
					font.FontFamily.GetCellAscent(font.Style);
					cxt.I_chPointer = ((unchecked((int)cxt.I_chFirst) + 1024) < (int)cxt.I_chLast) ?
						unchecked((char)(cxt.I_chFirst + 1024)) :
						cxt.I_chLast;

					SizeF sizeF = graphics.MeasureString(MeasureChars, font);
					cxt.I_AveCPW = unchecked((int)(sizeF.Width / MeasureChars.Length));

					// An empty table makes every extra width 0.
					cxt.I_abc = new int[0];
				}

				// Both leading values scale with the height, rounded up. Example: height 12 gives
				// 12 / 6 = 2 and 2 * 1.5 = 3; height 20 gives ceiling(3.33) = 4 and ceiling(5.0) =
				// 5.
				double metasict_delta = ((double)cxt.I_Height) / 6;
				cxt.InternalLeadingSpacing = unchecked((int)Math.Ceiling(metasict_delta));
				cxt.ExternalLeadingSpacing = unchecked((int)Math.Ceiling(metasict_delta * 1.5));
			}

			private static IntPtr PrepareFont(Graphics graphics, Font font)
			{
				Win32.LOGFONT lFont = new Win32.LOGFONT();
				font.ToLogFont(lFont, graphics);
				// For non-point units the LOGFONT height is replaced by the negated size, which
				// GDI reads as a character height rather than a cell height. Example: Size 13
				// gives lfHeight -13.
				if (font.Unit != GraphicsUnit.Point)
				{
					lFont.lfHeight = unchecked((int)-font.Size);
				}
				return Win32.CreateFont(lFont.lfHeight, lFont.lfWidth, lFont.lfEscapement, lFont.lfOrientation, lFont.lfWeight, lFont.lfItalic,
					lFont.lfUnderline, lFont.lfStrikeOut, lFont.lfCharSet, lFont.lfOutPrecision, lFont.lfClipPrecision, lFont.lfQuality, lFont.lfPitchAndFamily
					, lFont.lfFaceName);
			}
		}
		/// <summary>
		/// Holds the inputs for laying out one range: prepared text, flags, widths, metrics,
		/// regions and the range itself. BoundsToFitRegion and NeedDrawOutside are the only values
		/// that change after construction.
		/// </summary>
		private class SubstringLayout
		{
			private readonly string _text;
			private readonly TextFormatFlags _flags;
			/// <summary>
			/// Backs BoundsToFitRegion, the region lines are wrapped and aligned in.
			/// </summary>
			private Rectangle _boundsOutside;
			/// <summary>
			/// Holds the boundsToBreak argument despite its name; it backs BoundsToBreakText.
			/// </summary>
			private readonly Rectangle _boundsInside;
			private readonly int[] _charWidths;
			private readonly bool _wordBreak;
			private readonly bool _needTrimming;
			private bool _needDrawOutside;
			private readonly int _startSubstringIndex;
			private readonly int _subtringLength;
			private readonly FontMetrics _StringContext;

			public SubstringLayout(string input, TextFormatFlags flags, Rectangle boundsInside, Rectangle boundsToBreak,
				int[] charWidths, FontMetrics renderingContext, bool wordBreak, bool needTrimming, bool needDrawOutside,
				CharacterRange characters)
			{
				this._text = input;
				this._flags = flags;
				// The boundsInside argument becomes BoundsToFitRegion, and boundsToBreak goes into
				// _boundsInside.
				this.BoundsToFitRegion = boundsInside;
				this._boundsInside = boundsToBreak;
				this._charWidths = charWidths;
				this._StringContext = renderingContext;
				this._wordBreak = wordBreak;
				this._needTrimming = needTrimming;
				this.NeedDrawOutside = needDrawOutside;
				this._startSubstringIndex = characters.First;
				this._subtringLength = characters.Length;
			}

			public string InputPreparedStringToMeasure
			{
				get { return this._text; }
			}
			public TextFormatFlags TextFormatFlags
			{
				get { return this._flags; }
			}
			/// <summary>
			/// Writable because the private MeasureSubstring replaces it with the vertically
			/// aligned rectangle after wrapping; its width is not changed there.
			/// </summary>
			public Rectangle BoundsToFitRegion
			{
				get { return this._boundsOutside; }
				set { this._boundsOutside = value; }
			}
			public Rectangle BoundsToBreakText
			{
				get { return this._boundsInside; }
			}
			public int[] CharWidths
			{
				get { return this._charWidths; }
			}
			public bool WordBreak
			{
				get { return this._wordBreak; }
			}
			public bool NeedsTruncation
			{
				get { return this._needTrimming; }
			}
			public bool NeedDrawOutside
			{
				get { return this._needDrawOutside; }
				set { this._needDrawOutside = value; }
			}
			public int SubstringStart
			{
				get { return this._startSubstringIndex; }
			}
			public int SubstringLength
			{
				get { return this._subtringLength; }
			}
			public FontMetrics Font
			{
				get { return this._StringContext; }
			}
		}
		/// <summary>
		/// Splits the prepared text into TextLine objects for one SubstringLayout, and gives those
		/// lines access to the shared widths, the I_abc table and the HDC. All lines are built in
		/// the constructor.
		/// </summary>
		private class LineBuilder
		{
			private readonly Graphics _graphics;
			private readonly IntPtr _hdc;
			private readonly SubstringLayout _stringData;
			private TextLine[] _lines;
			private int _linesCount;

			internal LineBuilder(Graphics graphics, IntPtr A_hdc, SubstringLayout A_data)
			{
				// The lines array starts with room for one line and grows by three whenever it is
				// full.
				this._lines = new TextLine[1];
				this._graphics = graphics;
				this._hdc = A_hdc;
				this._stringData = A_data;

				LineWrapper divider = new LineWrapper();
				// Wrapping runs here, so LinesCount and the indexer are final as soon as the
				// constructor returns.
				divider.Wrap(this, A_data);
			}

			public string InputPreparedStringToMeasure
			{
				get { return this._stringData.InputPreparedStringToMeasure; }
			}
			public int[] CharWidths
			{
				get { return this._stringData.CharWidths; }
			}
			public int[] StringContextABCWidths
			{
				get { return this._stringData.Font.I_abc; }
			}
			public int LinesCount
			{
				get { return this._linesCount; }
				private set { this._linesCount = value; }
			}
			// prepare to change lines size
			internal void AddLine(TextLine line)
			{
				// Grows by copying into an array three slots larger; LinesCount counts the filled
				// slots, not the array length.
				if (this.LinesCount >= this._lines.Length)
				{
					TextLine[] tmp = new TextLine[this._lines.Length + 3];
					Array.Copy(this._lines, tmp, this._lines.Length);
					this._lines = tmp;
				}
				this._lines[this.LinesCount++] = line;
			}
			/// <summary>
			/// Appends a line whose normal part is [startIndex, startIndex + lineLength); the tail
			/// and ellipsis start empty.
			/// </summary>
			internal void AddLineRange(int startIndex, int lineLength)
			{
				TextLine line = this.CreateLine();
				line.NormalTextStart = startIndex;
				line.NormalTextLength = lineLength;
			}
			internal TextLine this[int index]
			{
				// Returns null for an index past the last line instead of throwing.
				get { return (index >= this.LinesCount) ? null : this._lines[index]; }
			}
			/// <summary>
			/// Returns only the I_abc extra for the character at position, not its width;
			/// TextLine.CalcCharWidth adds it to CharWidths.
			/// </summary>
			internal int GetCharWidth(int position)
			{
				return StringRendererGDI.GetCharacterExtraWidth(position, this._stringData.InputPreparedStringToMeasure,
					this._stringData.Font.I_abc, this._stringData.Font.I_chFirst);
			}
			/// <summary>
			/// Measures a separate string with the shared HDC and its selected font; TextLine uses
			/// it for the ellipsis.
			/// </summary>
			internal int[] MeasureText(string text)
			{
				return StringRendererGDI.GetCharWidths(this._graphics, this._hdc, text);
			}
			/// <summary>
			/// Same sum as GetDrawCharsWidth: widths of count characters plus the last one's I_abc
			/// extra.
			/// </summary>
			internal int MeasureRange(int start, int count)
			{
				return StringRendererGDI.GetDrawCharsWidth(start, count, this._stringData);
			}
			internal int GetWordLength(int start, int length)
			{
				return GetNextWordLength(this._stringData.InputPreparedStringToMeasure, start, length);
			}
			private TextLine CreateLine()
			{
				TextLine line = new TextLine(this);
				this.AddLine(line);
				return line;
			}
			/// <summary>
			/// A whitespace character at start is a word of length 1. Otherwise the scan runs up to
			/// the next whitespace or '\n' but stops at index length, which acts as an end index
			/// rather than a count. Example: "ab cd" from 0 with length 5 gives 2.
			/// </summary>
			private static int GetNextWordLength(string text, int start, int length)
			{
				//skip the first symbol even if it is a delimiter
				if (Char.IsWhiteSpace(text[start]))
				{
					return 1;
				}

				int n = start + 1;
				for (; n < length; n++)
				{
					if (Char.IsWhiteSpace(text[n]) || IsLineBreakChar(text[n]))
					{
						break;
					}
				}
				return n - start;
			}
			private static bool IsLineBreakChar(char target)
			{
				return target == NewLineChar;
			}
			#region base
			/// <summary>
			/// Breaks lines by moving two indexes through the text: _lineBeginIndex marks where the
			/// current line starts, and _lineStartIndex is the cursor past the text accepted so
			/// far. _textHeight sums I_Height for each finished line, so ContinueToDivideLines can
			/// stop once the box is full.
			/// </summary>
			private class LineWrapper
			{
				// calculation state variables
				private int _textHeight;
				private int _lineStartIndex;
				private int _lineBeginIndex;
				private SubstringLayout _stringData;
				private LineBuilder _drawTextContext;

				/// <summary>
				/// Without WordBreak, text with '\n' is split only at those breaks, and other text
				/// becomes one line. With WordBreak, lines are broken at words and at '\n'.
				/// </summary>
				public void Wrap(LineBuilder A_lx, SubstringLayout A_data)
				{
					this._drawTextContext = A_lx;
					this._stringData = A_data;
					if (!A_data.WordBreak)
					{
						if (A_data.InputPreparedStringToMeasure.IndexOf(NewLineChar) > -1)
						{
							DivideMultiLineText();
						}
						else
						{
							DivideSingleLineText();
						}
						return;
					}

					DivideAnyText();
				}

				/// <summary>
				/// A '\n' at the cursor closes the current line, which may be empty, and
				/// CutAppendantSymbols steps over it, so consecutive breaks give empty lines. Words
				/// are added while the line from _lineBeginIndex still fits the width. A word that
				/// doesn't fit moves to a new line, and one longer than a whole line is split
				/// between characters.
				/// </summary>
				private void DivideAnyText()
				{
					while (this._lineStartIndex < this._stringData.InputPreparedStringToMeasure.Length && ContinueToDivideLines(this._textHeight))
					{
						// line breaks at the current position make empty lines
						while (_lineStartIndex < _stringData.InputPreparedStringToMeasure.Length && IsLineBreakChar(_stringData.InputPreparedStringToMeasure[_lineStartIndex]))
						{
							AddCurrentText();
						}
						if (this._lineStartIndex >= this._stringData.InputPreparedStringToMeasure.Length || !ContinueToDivideLines(this._textHeight))
						{
							break;
						}

						// A first character wider than the whole region stops wrapping, since not
						// even one character could go on a line.
						int A_count = this._stringData.CharWidths[this._lineStartIndex];
						Rectangle r = this._stringData.BoundsToFitRegion;
						// stop when a single char doesn't fit in the line
						if (A_count > r.Width)
						{
							break;
						}

						// trying to find the next word in order to wrap text by word
						int length = _stringData.InputPreparedStringToMeasure.Length;
						int lenNextWord = _drawTextContext.GetWordLength(_lineStartIndex, length);
						// The width is measured from the line start through the end of the next
						// word, so earlier words on the line are included.
						if (_drawTextContext.MeasureRange(_lineBeginIndex, _lineStartIndex - _lineBeginIndex + lenNextWord) <= _stringData.BoundsToFitRegion.Width)
						{
							// the word fits in the line
							_lineStartIndex += lenNextWord;
						}
						else if ((_lineStartIndex - _lineBeginIndex) > 0)
						{
							// the word goes to the next line
							AddCurrentText();
						}
						//or we should wrap the single word which doesn't fit into the line
						else
						{
							// Splits a word that is alone and too wide. Example: width 22 and
							// characters 5 wide with no extras: sums 10, 15 and 20 fit, the fifth
							// character would make 25, so the cursor moves 4 characters and those
							// 4 become a line.
							int total_cw = _stringData.CharWidths[_lineStartIndex];
							for (int i = 1; i < lenNextWord; i++)
							{
								int progression = total_cw + _stringData.CharWidths[_lineStartIndex + i];
								progression += StringRendererGDI.GetCharacterExtraWidth(_lineStartIndex + i, _stringData.InputPreparedStringToMeasure,
									_stringData.Font.I_abc, _stringData.Font.I_chFirst);
								// if the next char goes beyond the text rectangle
								// then the line ends before this char
								if (progression > _stringData.BoundsToFitRegion.Width)
								{
									_lineStartIndex = _lineStartIndex + i;
									break;
								}
								// add next char width to the current line width
								total_cw += _stringData.CharWidths[_lineStartIndex + i];
							}

							// output the part of the word that fits in the line
							AddCurrentText();

							// A single-character word that doesn't fit ends wrapping here, which
							// keeps the loop from repeating on it.
							if (lenNextWord == 1)
							{
								break;
							}
						}
					}
					// Add round line finishing
					if ((this._lineStartIndex - this._lineBeginIndex) > 0)
					{
						// Whatever was accepted after the last break becomes the final line.
						AddCurrentText();
					}

					// the rest of the text doesn't fit - trim the last line
					if ((this._lineStartIndex < this._stringData.InputPreparedStringToMeasure.Length - 1) && (this._drawTextContext.LinesCount > 0))
					{
						// When wrapping stopped well before the end of the text, the last line is
						// fitted with anyway set, so it gets an ellipsis even if its own text
						// fits.
						TextLine currentStringLine = this._drawTextContext[this._drawTextContext.LinesCount - 1];
						currentStringLine.FitWithBreaks(this._stringData.TextFormatFlags, this._stringData.BoundsToFitRegion.Width, true, this._stringData.InputPreparedStringToMeasure);
					}
					// Resets the cursor so the LineWrapper is not left pointing at the end of the
					// text.
					_lineStartIndex = 0;
				}

				private void DivideSingleLineText()
				{
					// Without breaks the whole prepared string is one line, which is then trimmed
					// to the region width if an ellipsis flag asks for it.
					this._drawTextContext.AddLineRange(0, this._stringData.InputPreparedStringToMeasure.Length);
					this._drawTextContext[0].FitToWidth(this._stringData.TextFormatFlags, this._stringData.BoundsToFitRegion.Width);
				}

				private void DivideMultiLineText()
				{
					// Advances one character at a time; each '\n' closes a line through
					// AddCurrentText, until the text ends or the box height is used up.
					while (this._lineStartIndex < this._stringData.InputPreparedStringToMeasure.Length && ContinueToDivideLines(this._textHeight))
					{
						if (IsLineBreakChar(this._stringData.InputPreparedStringToMeasure[this._lineStartIndex]))
						{
							AddCurrentText();
						}
						else
						{
							this._lineStartIndex++;
						}
					}
					// Add round line finishing
					if ((this._lineStartIndex - this._lineBeginIndex) > 0)
					{
						AddCurrentText();
					}

					this._lineStartIndex = 0;
				}

				private bool ContinueToDivideLines(int addHeight)
				{
					// Without trimming or wrapping, a new line must end strictly inside the box.
					// Example: I_Height 12, box 36, 24 already used: 36 < 36 is false, so only two
					// lines fit, and a box exactly one line tall gets none.
					if (!this._stringData.NeedsTruncation && !this._stringData.WordBreak)
					{
						return (addHeight + this._stringData.Font.I_Height) < this._stringData.BoundsToFitRegion.Height;
					}
					// With trimming or wrapping, a line may reach the bottom exactly, and the
					// first line is always allowed: box 36 with 24 used allows a third line.
					return (addHeight + this._stringData.Font.I_Height) <= this._stringData.BoundsToFitRegion.Height
						|| this._drawTextContext.LinesCount == 0;
				}

				// cut appendant symbols
				private void CutAppendantSymbols(ref int length)
				{
					if (length > 0 && this._stringData.NeedsTruncation)
					{
						// keep the rest of the word that was cut
						int wordLength = GetNextWordLength(this._stringData.InputPreparedStringToMeasure, this._lineStartIndex - 1, this._stringData.InputPreparedStringToMeasure.Length);
						if ((wordLength - 1) > 0)
						{
							length += (wordLength - 1);
							this._lineStartIndex += (wordLength - 1);
						}
					}

					if (length > 0)
					{
						// drop trailing white space of the line
						while (length > 0 && StrAppendantSymbol(this._lineBeginIndex + length - 1))
						{
							length--;
						}
						// skip white space at the start of the next line
						while (this._lineStartIndex < this._stringData.InputPreparedStringToMeasure.Length && StrAppendantSymbol(this._lineStartIndex))
						{
							this._lineStartIndex++;
						}
					}

					// One '\n' after the line is consumed so that it doesn't start the next line
					// as an empty line.
					if (this._lineStartIndex < this._stringData.InputPreparedStringToMeasure.Length && IsLineBreakChar(this._stringData.InputPreparedStringToMeasure[this._lineStartIndex]))
					{
						this._lineStartIndex++;
					}
				}

				// test is the character appendant to its context
				private bool StrAppendantSymbol(int charIndex)
				{
					// True for whitespace other than '\n', so trimming never removes a line break.
					return (char.IsWhiteSpace(this._stringData.InputPreparedStringToMeasure[charIndex])) && (!IsLineBreakChar(this._stringData.InputPreparedStringToMeasure[charIndex]));
				}

				private void AddCurrentText()
				{
					// The order matters: the cut adjusts length and the cursor first, then the
					// line is recorded, and only then does the next line begin at the moved
					// cursor.
					int length = (this._lineStartIndex - this._lineBeginIndex);

					CutAppendantSymbols(ref length);
					this._drawTextContext.AddLineRange(this._lineBeginIndex, length);
					if (this._stringData.NeedsTruncation)
					{
						// With trimming on, every line, not only the last, is fitted to the width
						// and may get an ellipsis.
						this._drawTextContext[this._drawTextContext.LinesCount - 1].FitToWidth(this._stringData.TextFormatFlags, this._stringData.BoundsToFitRegion.Width);
					}
					_lineBeginIndex = _lineStartIndex;
					this._textHeight += this._stringData.Font.I_Height;
				}
			}
			#endregion
		}
		/// <summary>
		/// One laid-out line: a normal part, an optional "..." and a tail part, each part given by
		/// start and length in the prepared string. PathEllipsis fills the tail; the other modes
		/// only shorten the normal part.
		/// </summary>
		private class TextLine
		{
			private static readonly int[] EmptyCharWidths = new int[0];

			private char[] _symbols;
			private string _ellipsisText;
			private int _ellipsisSpace;
			private int[] _charWidths;
			private int _normalTextLength;
			private int _tailTextLength;
			private int _normalTextStart;
			private int _tailTextStart;
			private readonly LineBuilder _drawTextContext;

			internal TextLine(LineBuilder A_lx)
			{
				this._drawTextContext = A_lx;
				// A new line starts with no ellipsis, no ellipsis width and an empty widths array.
				this.PathEllipsisText = "";
				this.PathCharWidths = EmptyCharWidths;
			}

			internal string PathEllipsisText
			{
				get { return this._ellipsisText; }
				private set { this._ellipsisText = value; }
			}
			internal int PathEllipsisSpace
			{
				get { return this._ellipsisSpace; }
				private set { this._ellipsisSpace = value; }
			}
			internal int[] PathCharWidths
			{
				get { return this._charWidths; }
				private set { this._charWidths = value; }
			}
			internal bool HasEllipsisText
			{
				get { return this.PathEllipsisText.Length > 0; }
				// Changing the value resets the width. Turning it on stores "..." and sums its
				// widths measured with the shared HDC; turning it off clears the text. Setting the
				// current value again changes nothing.
				set
				{
					if (this.HasEllipsisText != value)
					{
						this.PathEllipsisSpace = 0;
						this.PathCharWidths = EmptyCharWidths;
						if (!value)
						{
							this.PathEllipsisText = "";
						}
						else
						{
							this.PathEllipsisText = "...";
							this.PathCharWidths = this.Owner.MeasureText(this.PathEllipsisText);
							for (int i = 0; i < this.PathCharWidths.Length; i++)
							{
								this.PathEllipsisSpace += this.PathCharWidths[i];
							}
						}
					}
				}
			}
			/// <summary>
			/// True when the normal part begins at index 0 of the prepared string.
			/// </summary>
			private bool IsAtTextStart
			{
				get { return this.NormalTextStart == 0; }
			}
			internal int NormalTextLength
			{
				get { return this._normalTextLength; }
				set { this._normalTextLength = value; }
			}
			internal int TailTextLength
			{
				get { return this._tailTextLength; }
				set { this._tailTextLength = value; }
			}
			internal int LineWidth
			{
				// Width of everything on the line: normal text, ellipsis and tail text.
				// CalculateHorizontalBounds aligns by it.
				get { return this.NormalTextWidth + this.PathEllipsisSpace + this.TailTextWidth; }
			}
			internal int NormalTextStart
			{
				get { return this._normalTextStart; }
				set { this._normalTextStart = value; }
			}
			internal int TailTextStart
			{
				get { return this._tailTextStart; }
				set { this._tailTextStart = value; }
			}
			private int TailTextWidth
			{
				get { return this.MeasureRange(this.TailTextStart, this.TailTextLength); }
			}
			internal int NormalTextWidth
			{
				get { return this.MeasureRange(this.NormalTextStart, this.NormalTextLength); }
			}
			private LineBuilder Owner
			{
				get { return this._drawTextContext; }
			}
			private char[] TruncationChars
			{
				get
				{
					// Built once per line on first use: the characters of Environment.NewLine,
					// then space, '\v' and '\r'.
					if (_symbols == null)
					{
						List<char> separatorList = new List<char>();
						separatorList.AddRange(Environment.NewLine.ToCharArray());
						separatorList.AddRange(new[] {
							' ', '\v', '\r'
						});
						_symbols = separatorList.ToArray();
					}
					return _symbols;
				}
			}

			/// <summary>
			/// Trims only the line's own text, without forcing an ellipsis.
			/// </summary>
			internal void FitToWidth(TextFormatFlags flags, int maxLength)
			{
				this.FitWithBreaks(flags, maxLength, false, string.Empty);
			}

			internal void FitWithBreaks(TextFormatFlags flags, int maxLength, bool anyway, string str)
			{
				int lastIndex = 0;
				// Nothing changes when no ellipsis flag is set, or when the line already fits and
				// anyway is false; anyway makes the ellipsis appear even on a line that fits.
				if (!(flags.HasFlag(TextFormatFlags.EndEllipsis)
					|| flags.HasFlag(TextFormatFlags.PathEllipsis) || flags.HasFlag(TextFormatFlags.WordEllipsis))
					|| (NormalTextWidth <= maxLength && !anyway))
				{
					return;
				}

				int count = 0;
				int lineLength = this.NormalTextLength;
				int fittedWidth = 0;
				// The flag test above guarantees this is true, so the ellipsis width is known
				// before the budget is computed.
				HasEllipsisText = this.NeedsEllipsis(flags);

				// Text must fit in the width left after the ellipsis. Example: maxLength 50 and
				// ellipsis width 12 leave 38.
				int maxLengthExceptPathEllipsisLength = maxLength - PathEllipsisSpace;
				if (flags.HasFlag(TextFormatFlags.WordEllipsis))
				{
					// fit whole words first, then the chars of the next word
					this.FitWords(str, anyway, lineLength, maxLengthExceptPathEllipsisLength, out count, out fittedWidth);
					// After whole words, single characters of the next word are added while they
					// fit. Example: "ab cd ef", characters 5 wide, budget 22: FitWords gives count
					// 3 and width 15, one more character gives 20, the next would make 25, so "ab
					// c" is kept before the ellipsis.
					while (fittedWidth + this.CalcCharWidth(count) <= maxLengthExceptPathEllipsisLength)
					{
						fittedWidth += this.CalcCharWidth(count++);
						if (anyway && this.StopFitting(this.ReachesTextEnd(str), count))
						{
							return;
						}
					}
				}
				else if (flags.HasFlag(TextFormatFlags.PathEllipsis))
				{
					// keep chars from both the begin and the end of the line
					int begin_width = 0;
					// Each step adds a character to the shorter side. Example: 20 characters of
					// width 5, budget 38: the sides alternate until start 20 and end 15 with 35
					// used; the next would make 40, so 4 leading and 3 trailing characters remain,
					// and the line is 20 + 12 + 15 = 47 wide.
					int end_width = 0;
					int end_index = lineLength - 1;
					int next_width = this.CalcCharWidth(0);
					while ((begin_width + end_width + next_width) < maxLengthExceptPathEllipsisLength)
					{
						if (begin_width <= end_width)
						{
							// add next char to the begin
							begin_width += this.CalcCharWidth(count++);
						}
						else
						{
							// add the next char from the end
							end_width += this.CalcCharWidth(end_index--);
						}

						// If the sides meet or run out of characters on a line that doesn't start
						// at index 0, the tail and ellipsis are dropped and the normal length is
						// left as it was.
						if (this.Owner.CharWidths.Length == count + this.NormalTextStart || end_index < 0)
						{
							if (!this.IsAtTextStart)
							{
								this.TailTextStart = this.Owner.CharWidths.Length - 1;
								this.TailTextLength = 0;
								this.HasEllipsisText = false;
								return;
							}
						}
						next_width = (begin_width <= end_width) ? this.CalcCharWidth(count) : this.CalcCharWidth(end_index);
					}

					// end_index points at the last character tried at the end, so stepping forward
					// once gives the first kept tail character; in the example it becomes 17 with
					// a tail length of 3.
					end_index++;
					this.TailTextStart = end_index;
					this.TailTextLength = lineLength - end_index;
					if (!this.IsAtTextStart)
					{
						this.TailTextStart += this.NormalTextStart;
					}
				}
				else
				{
					// For EndEllipsis single chars are added while they still fit before the
					// ellipsis.
					while (count < lineLength && fittedWidth + this.CalcCharWidth(count) <= maxLengthExceptPathEllipsisLength)
					{
						// Example: budget 38 and characters 5 wide keep 7 characters (35); count
						// never passes the line length.
						fittedWidth += this.CalcCharWidth(count++);
					}
				}
				this.NormalTextLength = count;
			}

			// width of the char at the position relative to the line start
			private int CalcCharWidth(int position)
			{
				// The position is relative to the line start; the width includes the character's
				// I_abc extra.
				position += this.NormalTextStart;
				return this.Owner.CharWidths[position] + this.Owner.GetCharWidth(position);
			}

			private bool NeedsEllipsis(TextFormatFlags flags)
			{
				// True for any of the three ellipsis flags.
				return flags.HasFlag(TextFormatFlags.EndEllipsis)
					|| flags.HasFlag(TextFormatFlags.PathEllipsis)
					|| flags.HasFlag(TextFormatFlags.WordEllipsis);
			}

			// index of the last char that isn't a truncation char
			private int GetLastVisibleCharIndex(string str)
			{
				// Returns -1 for null or empty input, and also when the string holds only
				// truncation characters. Example: "abc  \r\n" gives 2.
				if (string.IsNullOrEmpty(str))
				{
					return -1;
				}
				return str.TrimEnd(this.TruncationChars).Length - 1;
			}

			private int GetWordLength(int start, int length)
			{
				return this.Owner.GetWordLength(start, length);
			}

			/// <summary>
			/// Delegates to the owner, so the width includes the I_abc extra of the last character.
			/// </summary>
			private int MeasureRange(int start, int count)
			{
				return this.Owner.MeasureRange(start, count);
			}

			// tests if the line reaches the last visible char of the string
			private bool ReachesTextEnd(string str)
			{
				// True when str is empty, has no visible characters, or the normal part's last
				// index equals the last visible index of str.
				if (!string.IsNullOrEmpty(str))
				{
					int lastVisibleIndex = this.GetLastVisibleCharIndex(str);
					if (this.NormalTextStart + this.NormalTextLength - 1 != lastVisibleIndex && lastVisibleIndex >= 0)
					{
						return false;
					}
				}
				return true;
			}

			private bool StopFitting(bool reachesTextEnd, int count)
			{
				// Reaching the end of the visible text drops the ellipsis and stops fitting;
				// otherwise fitting stops once count reaches the line's current normal length.
				if (reachesTextEnd)
				{
					this.HasEllipsisText = false;
					return true;
				}
				return count >= this.NormalTextLength;
			}

			// counts the chars of the whole words that fit in the width
			private void FitWords(string str, bool anyway, int lineLength, int maxLength, out int count, out int width)
			{
				// Adds whole words, measured from the line start, while the total stays within
				// maxLength; count and width keep the last totals that fit. With anyway the word
				// search may run past the line to the end of the text. Example: "ab cd ef",
				// characters 5 wide, limit 22: "ab" 10, then " " 15, then "cd" would be 25, so
				// count 3 and width 15.
				count = 0;
				width = 0;
				int limit = anyway ? this.Owner.InputPreparedStringToMeasure.Length : lineLength;
				int wordLength = this.GetWordLength(this.NormalTextStart, limit);
				int measuredWidth = this.MeasureRange(this.NormalTextStart, wordLength);
				while (measuredWidth <= maxLength)
				{
					width = measuredWidth;
					count = count + wordLength;
					if (anyway && this.StopFitting(this.ReachesTextEnd(str), count))
					{
						return;
					}
					// Whitespace counts as a one-character word, so a space between words is taken
					// as its own step.
					wordLength = this.GetWordLength(this.NormalTextStart + count, this.NormalTextStart + limit);
					measuredWidth = this.MeasureRange(this.NormalTextStart, count + wordLength);
				}
			}
		}
		#endregion
	}
}
