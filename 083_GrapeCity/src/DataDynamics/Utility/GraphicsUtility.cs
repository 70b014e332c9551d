/*
 * Measures text in inches on a System.Drawing Graphics and adds a fixed extra width for each gap
 * between text elements. GetXOffsetForSkipCode uses that measurer to size the strings stored at
 * position 0 and at the end of a text. It turns those widths into a horizontal shift for the
 * chosen alignment. MeasureSingleLineString works on a clone of the cache's StringFormat, so the
 * cache's own format is not changed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using GrapeCity.QuaveRen.Document.Section;

namespace DataDynamics.Utility
{
   static class GraphicsUtility
   {

      /// <summary>
      /// Returns inches: the measured pixel size divided by the DPI, with the width plus (places -
      /// 1 + outCharSpace) * charSpaceWidth. Example: "abc" measuring 96 px at 96 DPI, with spacing
      /// 0.01 and outCharSpace 1, gives 1 + 3 * 0.01 = 1.03. The character ranges are set on the
      /// caller's stringFormat and stay there.
      /// </summary>
      public static SizeF MeasureStringByCharacterRanges(string measureString, Font font,
          Graphics graphics, StringFormat stringFormat, float charSpaceWidth, int outCharSpace)
      {
         int charPlaces = GraphicsUtility.GetCharPlaces(measureString);
         if (charPlaces == 0)
         {
            return new SizeF(0, 0);
         }
         CharacterRange[] ranges = {
          new CharacterRange(0, measureString.Length),
        };
         stringFormat.SetMeasurableCharacterRanges(ranges);
         RectangleF mesureRectangleInf = new RectangleF(0, 0, 10000, 10000);
         Region[] regions = graphics.MeasureCharacterRanges(
             measureString, font, mesureRectangleInf, stringFormat);
         RectangleF charMeasureRectangle = regions[0].GetBounds(graphics);
         float charWidth = ((float)charMeasureRectangle.Width / graphics.DpiX)
             + (charPlaces - 1 + outCharSpace) * charSpaceWidth;
         return new SizeF(charWidth, ((float)charMeasureRectangle.Height / graphics.DpiY));
      }

      public static int GetCharPlaces(string text)
      {
         if (string.IsNullOrEmpty(text))
         {
            return 0;
         }
         // Newlines are removed before counting, so they add no spacing. A text element counts a
         // base character with its combining marks as one, so "e" followed by a combining accent
         // counts as 1.
         text = text.Replace("\n", "");
         int[] ret = StringInfo.ParseCombiningCharacters(text);
         return ret.Length;
      }

      public static float GetLogicalCharSpacingPixel(float characterSpacing,
          float dpiX)
      {
         // Floors to whole pixels: 0.02 inch at 96 DPI is 1.92, which gives 1.
         float charSpacingPixel = characterSpacing * dpiX;
         return (float)Math.Floor(charSpacingPixel);
      }

      public static float GetLogicalCharSpacingInch(float dpiX, float characterSpacing)
      {
         // The arguments go in swapped order, but since they are only multiplied the product is
         // the same. The floored pixel spacing is turned back into inches, for example 1 / 96.
         return GetLogicalCharSpacingPixel(dpiX, characterSpacing) / dpiX;
      }

      /// <summary>
      /// skipCodes maps a position to a string; key 0 holds the string before the text and key
      /// text.Length the string after it. Both are measured with trailing spaces counted and one
      /// extra spacing gap, and then the original flags are restored. Returns 0 when neither string
      /// has width, and for any alignment not listed.
      /// </summary>
      public static float GetXOffsetForSkipCode(
             IDictionary<int, string> skipCodes, string text, Graphics g,
             StringFormat stringFormat,
             TextAlignment align, Font font,
             float charSpaceWidth, float textWidth, float rectWidth)
      {
         var flags = stringFormat.FormatFlags;
         stringFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
         float firstSkipCodeWidth = 0, lastSkipCodeWidth = 0;
         if (skipCodes.ContainsKey(0))
         {
            string firstSkipCode = skipCodes[0];
            if (!string.IsNullOrEmpty(firstSkipCode))
               firstSkipCodeWidth =
                      GraphicsUtility.MeasureStringByCharacterRanges(
                      firstSkipCode, font, g, stringFormat, charSpaceWidth, 1).Width;
         }
         if (skipCodes.ContainsKey(text.Length))
         {
            string lastSkipCode = skipCodes[text.Length];
            if (!string.IsNullOrEmpty(lastSkipCode))
               lastSkipCodeWidth =
                   GraphicsUtility.MeasureStringByCharacterRanges(
                   lastSkipCode, font, g, stringFormat, charSpaceWidth, 1).Width;
         }
         stringFormat.FormatFlags = flags;
         if (firstSkipCodeWidth == 0 && lastSkipCodeWidth == 0)
         {
            return 0;
         }
         float skipCodeWidthOffset = 0;
         switch (align)
         {
            // Left and Justify shift right by the leading width when it fits; otherwise they shift
            // by whatever room is left. For example, lead 0.2, text 1 and rect 1.1 give 0.1.
            case TextAlignment.Left:
            case TextAlignment.Justify:
                // if show all skip if possible, otherwise show main text adjust right to rect
               if (firstSkipCodeWidth + textWidth <= rectWidth)
               {
                  skipCodeWidthOffset = firstSkipCodeWidth;
               }
               else
               {
                  skipCodeWidthOffset = rectWidth - textWidth;
               }
               break;
            // Right Align
            case TextAlignment.Right:
               // Right alignment shifts left by the trailing width when it fits: trailing 0.3,
               // text 1 and rect 1.5 give -0.3. Otherwise the shift is textWidth - rectWidth,
               // which gives -0.1 for rect 1.1.
               if (lastSkipCodeWidth + textWidth <= rectWidth)
               {
                  skipCodeWidthOffset = -lastSkipCodeWidth;
               }
               else
               {
                  skipCodeWidthOffset = textWidth - rectWidth;
               }
               break;
            // Center align
            case TextAlignment.Center:
               // When both widths fit, Center shifts by half their difference. For example, lead
               // 0.2, trailing 0.1, text 1 and rect 1.5 give 0.05.
               if (firstSkipCodeWidth + textWidth + lastSkipCodeWidth <= rectWidth)
               {
                  skipCodeWidthOffset = (firstSkipCodeWidth - lastSkipCodeWidth) / 2;
               }
               else if (firstSkipCodeWidth + textWidth <= rectWidth)
               {
                  skipCodeWidthOffset = firstSkipCodeWidth - (rectWidth - textWidth) / 2;
               }
               else
               {
                  skipCodeWidthOffset = (rectWidth - textWidth) / 2;
               }
               break;
         }
         return skipCodeWidthOffset;
      }

      public static SizeF MeasureSingleLineString(GraphicsCache cache, string text, Font font,
          SizeF layoutArea, float characterSpacing)
      {
         // The clone is disposed when the using block ends. The added flags keep the text on one
         // line and count trailing spaces. The layout area arrives in inches and is scaled to
         // pixels.
         using (StringFormat format = (StringFormat)cache.StringFormat.Clone())
         {
            format.FormatFlags |= StringFormatFlags.FitBlackBox
                | StringFormatFlags.MeasureTrailingSpaces
                | StringFormatFlags.NoWrap
                | StringFormatFlags.NoClip;
            float dpiX = cache.DpiX;
            float dpiY = cache.DpiY;
            layoutArea = new SizeF(layoutArea.Width * dpiX, layoutArea.Height * dpiY);
            SizeF s = cache.Graphics.MeasureString(text, font, layoutArea, format);
            // Example: "ab" measuring 96 px wide at 96 DPI with spacing 0.05 has 1 gap, so the
            // width is 1.05 inches.
            return new SizeF(GetCharSpaceCount(text) * characterSpacing + s.Width / dpiX, s.Height / dpiY);
         }
      }

      /// <summary>
      /// Counts the gaps between text elements and is never negative: an empty string gives 0 and
      /// "abc" gives 2.
      /// </summary>
      public static int GetCharSpaceCount(string text)
      {
         int charPlaces = GraphicsUtility.GetCharPlaces(text);
         if (charPlaces > 0)
         {
            charPlaces--;
         }

         return charPlaces;
      }
   }
}
