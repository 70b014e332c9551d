/*
 * Draws one spreadsheet cell's formatted text onto the current PDF page and returns where the text
 * landed. DrawText trims the cell rectangle by its padding. When the PDF/A level calls for
 * tagging, it also opens a tagged "P" marked-content section. It then hands the text to one of
 * several paths: DrawVerticalText for stacked text, DrawUpDownText for ±90°, DrawRotateText for
 * other angles, or the horizontal code, which handles fill repetition, repeat characters, dynamic
 * spaces and '#' overflow for numbers. The tag section is closed after drawing, and the shared
 * _tagId counter links each section to its structure element. PrepareLines, AdjustTextLayout and
 * AdjustTextLayoutWidth narrow a layout's MaxWidth until each line fits a rotated height.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Numerics;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.MarkedContent;
using GrapeCity.Documents.Pdf.Structure;
using GrapeCity.Documents.Text;
using TextLayout = GrapeCity.Documents.Text.TextLayout;
using TextFormat = GrapeCity.Documents.Text.TextFormat;
using TextLine = GrapeCity.Documents.Text.TextLine;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Printing;
using Rectangle = GrapeCity.Drawing.Rectangle;

namespace GrapeCity.Spreadsheet.IO.Pdf
{
  internal sealed partial class PdfPrintingContext : PrintingContext
  {
    /// <summary>
    /// Returns the content rectangle for horizontal unrotated text and the padded cell rectangle
    /// for the other paths. Because formatResult is passed by ref, the _dynamicSpacePositions array
    /// it holds is shifted in place when a repeat character is removed or expanded.
    /// </summary>
    internal override Rectangle DrawText(ref FormatResult formatResult, Font font, Rectangle rect, Rectangle padding,
      HorizontalAlignment horzAlign, VerticalAlignment vertAlign, bool wrapText, int rotation = 0,
      bool shrinkToFit = false)
    {
      Page page = GetPage();
      EldeRaGraphics graphics = page.Graphics;

      Rectangle gdiTextRect = rect;
      Rectangle result;

      // The rotation value 255 selects the stacked vertical path; every other value is treated as
      // an angle in degrees.
      bool isRotatedVertically = rotation == 255;
      // Padding is applied along the axis the text flows on: top and bottom for vertical text,
      // left and right for everything else.
      if (isRotatedVertically)
      {
        gdiTextRect.Bottom -= padding.Bottom;
        gdiTextRect.Top += padding.Top;
      }
      else
      {
        gdiTextRect.Right -= padding.Right;
        gdiTextRect.Left += padding.Left;
      }

      // Horizontal text also loses padding on the side it is vertically aligned to; centered text
      // keeps the full height, so it stays centered between the cell edges.
      if (!isRotatedVertically && vertAlign != VerticalAlignment.Center)
      {
        if (vertAlign == VerticalAlignment.Bottom)
          gdiTextRect.Bottom -= padding.Bottom;
        else
          gdiTextRect.Top += padding.Top;
      }

      RectangleF gdiPlusTextRect = ConvertToGdiPlus(gdiTextRect);
      // The unpadded cell bounds serve as the clip for horizontal unrotated text, so glyphs may
      // run into the padding but never past the cell.
      RectangleF rectGdiPlus = ConvertToGdiPlus(rect);

      // The font is passed by reference, so whatever it holds after this call is what
      // DrawRotateText later receives.
      TextFormat textFormat = ConvertToPdf(ref font, false);

      StructElement tagElement = null;
      // Tagging is needed only for the accessible PDF/A levels; the same flag is checked again
      // after drawing to close the section.
      bool isRequiredTagContent = IsRequiredTagContent;
      if (isRequiredTagContent)
      {
        StructTreeRoot structTreeRoot = page.Doc.StructTreeRoot;
        // Each call adds its own "P" element under the structure tree root, tied to this page. The
        // marked content opened below uses the current _tagId, which must be the same id that gets
        // linked and incremented at the end.
        tagElement = new StructElement("P")
        {
          DefaultPage = page
        };
        structTreeRoot.Children.Add(tagElement);
        graphics.BeginMarkedContent(new TagMcid("P", _tagId));
      }

      #region shrinkToFit or isRotatedVertically
      // Shrink-to-fit and stacked vertical text bypass the clipping and number-format logic used
      // by the normal path.
      if (shrinkToFit || isRotatedVertically)
      {
        // Wrapping is switched off in normalization here, because shrink-to-fit scales one line
        // rather than breaking it.
        string text = NormalizeText(formatResult.Text, false);

        if (rotation == 255)
        {
          DrawVerticalText(graphics, gdiPlusTextRect, text, textFormat, horzAlign, vertAlign,
            wrapText, shrinkToFit);
          result = gdiTextRect;
        }
        else
        {
          // The layout has no width limit, so ContentRectangle.Width is the natural single-line
          // width that the scale factors below compare against.
          TextLayout textLayout = graphics.CreateTextLayout();
          textLayout.Append(text, textFormat);
          textLayout.PerformLayout(false);
          float textWidth = textLayout.ContentRectangle.Width;
          PointF gdiPlusTextLocation = gdiPlusTextRect.Location;
          if (rotation == -90 || rotation == 90)
          {
            // Text turned by ±90° runs along the cell's height, so the width is compared with the
            // height. For example, a 200-wide text in a 100-high cell gets fontScale 0.5, while a
            // text that already fits keeps scale 1.
            float fontScale = textWidth > gdiTextRect.Height
              ? (float)gdiTextRect.Height / textWidth
              : 1F;
            DrawUpDownText(graphics, gdiPlusTextRect, text, fontScale, textFormat, horzAlign, vertAlign,
              rotation, false);
            result = gdiTextRect;
          }
          else if (rotation == 0)
          {
            // Example: text 100 wide in an 80-wide rectangle gets FontScaleFactor 0.8. It is laid
            // out again so ContentHeight and ContentRectangle reflect the scaled glyphs.
            if (textWidth > gdiTextRect.Width)
            {
              textLayout.FontScaleFactor = (float)(gdiTextRect.Width / textWidth);
              textLayout.PerformLayout();
            }

            // The layout has no height bound, so the vertical position is computed by hand. For
            // example, Y 10, height 40 and content 20 give a centered top of 20.
            float top;
            switch (vertAlign)
            {
              case VerticalAlignment.Center:
                top = gdiPlusTextRect.Y +
                      (gdiPlusTextRect.Height - textLayout.ContentHeight) / 2F;
                break;
              case VerticalAlignment.Bottom:
                top = gdiPlusTextRect.Bottom - textLayout.ContentHeight;
                break;
              default:
                top = gdiPlusTextRect.Top;
                break;
            }

            float left;
            switch (horzAlign)
            {
              // In this path, General alignment centers the text just like Center does.
              case HorizontalAlignment.General:
              case HorizontalAlignment.Center:
                left = gdiPlusTextLocation.X + gdiPlusTextRect.Width / 2F -
                       textLayout.ContentRectangle.Width / 2F;
                break;
              case HorizontalAlignment.Right:
                left = gdiPlusTextRect.Right - textLayout.ContentRectangle.Width;
                break;
              default:
                left = gdiPlusTextLocation.X;
                break;
            }

            graphics.DrawTextLayout(textLayout, new PointF(left, top));

            // The rectangle is built from left, top, right and bottom edges of the laid-out
            // content at the drawing origin.
            result = new Rectangle(
              left + textLayout.ContentX,
              top + textLayout.ContentY,
              left + textLayout.ContentX + textLayout.ContentWidth,
              top + textLayout.ContentY + textLayout.ContentHeight);
          }
          else
          {
            // For other angles, the text is normalized with the caller's wrap setting, and
            // DrawRotateText computes its own scale factor.
            DrawRotateText(graphics, gdiPlusTextRect, NormalizeText(formatResult.Text, wrapText),
              font,
              horzAlign, vertAlign, wrapText, rotation, shrinkToFit: true);
            result = gdiTextRect;
          }
        }
      }
      #endregion
      #region normal
      else
      {
        // Rotated text in the normal path is drawn unscaled (factor 1) and wraps if requested.
        if (rotation == -90 || rotation == 90)
        {
          DrawUpDownText(graphics, gdiPlusTextRect, NormalizeText(formatResult.Text, wrapText), 1F, textFormat,
            horzAlign, vertAlign, rotation, wrapText);
          result = gdiTextRect;
        }
        else if (rotation == 0)
        {
          // The clip stays active for every branch inside the loop and is released when the using
          // block ends.
          using (graphics.PushClip(rectGdiPlus))
          {
            // The loop body runs once. Each branch sets result and uses break to leave early, so
            // execution always reaches the tag-closing code after the clip is released.
            do
            {
              int repeatIndex = formatResult.RepeatIndex;
              int[] dynamicSpacePositions = formatResult._dynamicSpacePositions;

              bool isNumberFormat = formatResult._displayStyle == DisplayValueStyle.Number;
              // Plain text (no number style, no dynamic spaces, no repeat character) is drawn
              // through a single layout that handles alignment and wrapping itself.
              if (!isNumberFormat && dynamicSpacePositions == null && repeatIndex == -1)
              {
                string text = NormalizeText(formatResult.Text, wrapText);

                if (horzAlign == HorizontalAlignment.Fill)
                {
                  TextLayout textLayout = graphics.CreateTextLayout();
                  textLayout.Append(text, textFormat);
                  textLayout.PerformLayout(false);

                  // Fill alignment repeats the text as many whole times as fit. For example, width
                  // 100 and content 30 give 3 copies, and the combined string is then drawn by the
                  // general layout below.
                  int repeatCount = (int)(gdiPlusTextRect.Width / textLayout.ContentWidth);
                  if (repeatCount > 1)
                  {
                    text = SpreadsheetHelper.Duplicate(text, repeatCount);
                  }
                  else
                  {
                    // text is not repeated.
                    float textTop;
                    switch (vertAlign)
                    {
                      case VerticalAlignment.Center:
                        textTop = gdiPlusTextRect.Y + (gdiPlusTextRect.Height - textLayout.ContentHeight) / 2;
                        break;
                      case VerticalAlignment.Bottom:
                        textTop = gdiPlusTextRect.Bottom - textLayout.ContentHeight;
                        break;
                      default:
                        textTop = gdiPlusTextRect.Top;
                        break;
                    }

                    // With at most one copy fitting, the text is drawn once at the left edge, with
                    // only the vertical alignment applied by hand.
                    graphics.DrawTextLayout(textLayout, new PointF(gdiPlusTextRect.X, textTop));
                    result = new Rectangle(
                      gdiPlusTextRect.X + textLayout.ContentX,
                      gdiPlusTextRect.Y + textLayout.ContentY,
                      gdiPlusTextRect.X + textLayout.ContentX + textLayout.ContentWidth,
                      gdiPlusTextRect.Y + textLayout.ContentY + textLayout.ContentHeight);

                    break;
                  }
                }

                {
                  TextLayout textLayout = graphics.CreateTextLayout();
                  textLayout.Append(text, textFormat);
                  // A zero or negative width is replaced by 1 so the layout always has a positive
                  // width bound.
                  textLayout.MaxWidth = gdiPlusTextRect.Width > 0 ? gdiPlusTextRect.Width : 1;
                  textLayout.MaxHeight = gdiPlusTextRect.Height;
                  textLayout.WrapMode = wrapText ? WrapMode.WordWrap : WrapMode.NoWrap;
                  textLayout.MaxLastLineOverflowFactor = 1;

                  // Using Enum.TextAlignment and Enum.ParagraphAlignment values of Excel.
                  textLayout.TextAlignment = ConvertToPdf(horzAlign);
                  // From here the layout itself places the text inside the rectangle according to
                  // the converted alignments.
                  textLayout.ParagraphAlignment = ConvertToPdf(vertAlign);

                  textLayout.PerformLayout(false);
                  graphics.DrawTextLayout(textLayout, gdiPlusTextRect.Location);

                  result = new Rectangle(
                    gdiPlusTextRect.X + textLayout.ContentX,
                    gdiPlusTextRect.Y + textLayout.ContentY,
                    gdiPlusTextRect.X + textLayout.ContentX + textLayout.ContentWidth,
                    gdiPlusTextRect.Y + textLayout.ContentY + textLayout.ContentHeight);

                  break;
                }
              }

              // The formatted path measures the raw unformatted string once. Later edits to s
              // (removing or expanding the repeat character) are not laid out again, so tl keeps
              // the measurements of the original string.
              string s = formatResult._unformattedText;
              TextLayout tl = graphics.CreateTextLayout();
              tl.Append(s, textFormat);
              tl.PerformLayout(false);

              TextRect trChar;
              int rc;
              float repeatCharWidth;
              if (repeatIndex == -1)
              {
                trChar = null;
                rc = 0;
                repeatCharWidth = 0;
              }
              else
              {
                // The width of the repeat character comes from its glyph rectangle in the measured
                // layout.
                trChar = tl.GetTextRects(repeatIndex, 1, false, false)[0]; // The little trick to get width of RepeatChar in tl
                repeatCharWidth = trChar.Width;
                int cc = dynamicSpacePositions == null ? 0 : dynamicSpacePositions.Length;
                // When the text alone is wider than the rectangle, the repeat character is dropped
                // (rc 0), and every dynamic-space position after it moves one to the left. For
                // example, repeatIndex 2 with positions {1,5} becomes {1,4}.
                if (gdiPlusTextRect.Width < tl.ContentWidth)
                {
                  rc = 0;

                  s = s.Remove(repeatIndex, 1);
                  if (cc > 0)
                  {
                    for (int i = 0; i < cc; i++)
                    {
                      if (dynamicSpacePositions[i] > repeatIndex)
                        dynamicSpacePositions[i]--;
                    }
                  }
                }
                else
                {
                  // rc counts how many copies of the repeat character fill the spare width,
                  // including the original one. For example, width 100, content 70 and a character
                  // width of 10 give 30/10 + 1 = 4. Three more copies are inserted, and positions
                  // after the index shift by 3.
                  rc = (int)((gdiPlusTextRect.Width - tl.ContentWidth) / repeatCharWidth) +
                       1; // The mimic of the text fill behavior: Duplicate the RepeatCharacter fills the angle (Gdiplus)

                  if (rc > 1)
                  {
                    s = s.Insert(repeatIndex, new string(formatResult.RepeatChar, rc - 1));
                    if (cc > 0)
                    {
                      for (int i = 0; i < cc; i++)
                      {
                        if (dynamicSpacePositions[i] > repeatIndex)
                          dynamicSpacePositions[i] += rc - 1;
                      }
                    }
                  }
                }
              }

              // remainingWidth is the text width without one repeat character; it is 0 subtracted
              // when there is no repeat character.
              float remainingWidth = tl.ContentWidth - repeatCharWidth;

              // A number that doesn't fit is replaced by as many '#' as fit. For example, width 50
              // with a '#' 12 wide gives 4. If not even one fits, nothing is drawn, and result is
              // the padded rectangle.
              if (isNumberFormat && gdiPlusTextRect.Width < remainingWidth)
              {
                tl.Clear();
                tl.Append("#", textFormat);
                tl.PerformLayout(false);

                int numSharpFits = (int)(gdiPlusTextRect.Width / tl.ContentWidth);
                if (numSharpFits > 0)
                  graphics.DrawString(new string('#', numSharpFits), textFormat, gdiPlusTextRect, ConvertToPdf(horzAlign),
                    ConvertToPdf(vertAlign), wrapText);

                result = gdiTextRect;
                break;
              }

              // From here, repeatCharWidth is the total width of all rc copies, which is 0 when
              // the character was dropped or absent.
              repeatCharWidth *= rc;

              float x;
              switch (horzAlign)
              {
                case HorizontalAlignment.Center:
                case HorizontalAlignment.Distributed:
                  // Example: rectangle X 0, width 100, and text plus fill totalling 60 give x 20
                  // for centered text.
                  x = gdiPlusTextRect.X + (gdiPlusTextRect.Width - (remainingWidth + repeatCharWidth)) / 2F;
                  break;
                case HorizontalAlignment.Right:
                  x = gdiPlusTextRect.Right - (remainingWidth + repeatCharWidth);
                  break;
                default:
                  x = gdiPlusTextRect.X;
                  break;
              }

              float y;
              switch (vertAlign)
              {
                case VerticalAlignment.Center:
                case VerticalAlignment.Distributed:
                  y = gdiPlusTextRect.Y + (gdiPlusTextRect.Height - tl.ContentHeight) / 2F;
                  break;
                case VerticalAlignment.Bottom:
                  y = gdiPlusTextRect.Bottom - tl.ContentHeight;
                  break;
                default:
                  y = gdiPlusTextRect.Y;
                  break;
              }

              // result uses the measured size of the original string placed at the aligned origin,
              // not the width after repeat expansion.
              result = new Rectangle(
                x + tl.ContentX,
                y + tl.ContentY,
                x + tl.ContentX + tl.ContentWidth,
                y + tl.ContentY + tl.ContentHeight);

              // First, align right trail space(es) of spreadsheet value formatted.
              // Second, align repeat character(s) of spreadsheet value formatted with interval and last right align.
              // Spreadsheet value formatted.
              int prev = 0;
              // Without dynamic spaces, s is drawn in one call. For Fill, more copies follow side
              // by side while a whole copy still ends inside the unpadded cell. For example, w 30
              // starting at 0 with right 100 draws copies at 0, 30 and 60 and then stops.
              int dynamicSpacePositionsLength = dynamicSpacePositions == null ? 0 : dynamicSpacePositions.Length;
              if (dynamicSpacePositionsLength == 0)
              {
                graphics.DrawString(s, textFormat, new PointF(x, y));

                if (horzAlign != HorizontalAlignment.Fill)
                  break;

                float w = tl.ContentWidth;
                x += w;
                while (x + w <= rect.right)
                {
                  graphics.DrawString(s, textFormat, new PointF(x, y));
                  x += w;
                }

                break;
              }

              // Dynamic-space positions split s into runs. The character at each position is
              // skipped (prev = index + 1), and each run is drawn where the layout put its first
              // character. The extra last pass, with index = s.Length, draws the tail after the
              // final position.
              for (int i = 0; i <= dynamicSpacePositionsLength; i++)
              {
                int index = i == dynamicSpacePositionsLength ? s.Length : dynamicSpacePositions[i];
                if (prev != index)
                {
                  TextRect tr = tl.GetTextRects(prev, 1, false, false)[0];
                  // Runs that end before the repeat character, or any run when there is none, are
                  // drawn as they are.
                  if (repeatIndex == -1 || index <= repeatIndex)
                  {
                    graphics.DrawString(s.Substring(prev, index - prev), textFormat, new PointF(x + tr.X, y + tr.Y));
                  }
                  else
                  {
                    // A run containing the repeat character is drawn in three parts: the prefix,
                    // rc copies at the repeat character's measured position, and the remainder
                    // shifted right by the total fill width.
                    graphics.DrawString(s.Substring(prev, repeatIndex - prev), textFormat,
                      new PointF(x + tr.X, y + tr.Y));
                    if (rc > 0)
                    {
                      graphics.DrawString(new string(formatResult.RepeatChar, rc), textFormat,
                        new PointF(x + trChar.X, y + trChar.Y));
                    }

                    // repeatIndex moves past the repeat character to find where the following
                    // character sat in the measured layout. It then skips the rc - 1 inserted
                    // copies, so the substring starts right after the expanded fill in s.
                    repeatIndex++;
                    IReadOnlyList<TextRect> trs = tl.GetTextRects(repeatIndex, 1, false, false);
                    if (trs.Count > 0)
                    {
                      tr = trs[0];
                      repeatIndex += rc - 1;
                      graphics.DrawString(s.Substring(repeatIndex, index - repeatIndex), textFormat,
                        new PointF(x + repeatCharWidth + tr.X, y + tr.Y));
                    }

                    // Zeroing rc after the first run that contains the repeat character means the
                    // fill copies are drawn at most once.
                    if (rc > 0)
                      rc = 0;
                  }
                }

                prev = index + 1;
              }
            } while (false);
          }
        }
        else
        {
          DrawRotateText(graphics, gdiPlusTextRect, NormalizeText(formatResult.Text, wrapText), font,
            horzAlign, vertAlign, wrapText, rotation);
          result = gdiTextRect;
        }
      }
      #endregion

      if (isRequiredTagContent)
      {
        graphics.EndMarkedContent();
        tagElement.ContentItems.Add(new McidContentItemLink(_tagId++));
      }

      return result;
    }

    /// <summary>
    /// Only the "a" (accessible) PDF/A conformance levels require tagged structure, so only they
    /// get marked content.
    /// </summary>
    private bool IsRequiredTagContent
    {
      get
      {
        switch (_conformanceLevel)
        {
          case PdfAConformanceLevel.PdfA1a:
          case PdfAConformanceLevel.PdfA2a:
          case PdfAConformanceLevel.PdfA3a:
            return true;

          default:
            return false;
        }
      }
    }

    /// <summary>
    /// Draws text at an arbitrary angle, one layout line at a time. Each line is split off the
    /// layout, rotated, and translated to an anchor point. Anchors step sideways across the cell by
    /// charDelta, while each line runs along the slant.
    /// </summary>
    private void DrawRotateText(EldeRaGraphics graphics, RectangleF rect, string text, Font font,
      HorizontalAlignment horzAlign,
      VerticalAlignment vertAlign, bool wrapText, int rotation, bool shrinkToFit = false)
    {
      // Sin(-90 degrees) = -1
      // Sin(90 degrees) = 1
      
      float radian = (float)(rotation * Math.PI / 180F);
      float sinA = (float)Math.Sin(radian);
      float absSinA = Math.Abs(sinA);
      float cosA = (float)Math.Cos(radian);
      float absCosA = Math.Abs(cosA);
      // Positive angles rotate the text upward; negative angles use the separate anchor rules in
      // the else branch.
      bool upward = rotation > 0;
      TextFormat textFormat = ConvertToPdf(ref font, false);
      TextLayout tl = graphics.CreateTextLayout();
      tl.WrapMode = wrapText ? WrapMode.WordWrap : WrapMode.NoWrap;
      tl.Append(text, textFormat);
      // A MaxWidth of 1 breaks the text at every possible break point, so the first line's height
      // can be read as a per-line height.
      if (!shrinkToFit)
        tl.MaxWidth = 1;
      tl.PerformLayout(false);
      
      float lineHeight = tl.Lines[0].Height;
      // charDelta is the horizontal step between neighbouring lines, textDelta is the vertical
      // extent of one line's thickness, and maxHeight is the length available along the slant.
      // Example: line height 12 at 30° gives charDelta 24, textDelta about 10.4, and with rect
      // height 100 a maxHeight of about 179.2. At -30°, charDelta becomes -24, so lines step
      // leftward.
      int charDelta = (int)Math.Round(lineHeight / sinA, MidpointRounding.AwayFromZero);
      float textDelta = lineHeight * absCosA;
      float maxHeight = (rect.Height - textDelta) / absSinA;

      float fontScaleFactor = 1F;
      if (shrinkToFit)
      {
        float minHeightToFitRotated = tl.ContentWidth * absCosA + lineHeight * absSinA;
        float minWidthToFitRotated = tl.ContentWidth * absSinA + lineHeight * absCosA;
        float ratio = Math.Min(rect.Width / minHeightToFitRotated, rect.Height / minWidthToFitRotated);
        if (ratio < 1F)
        {
          fontScaleFactor = ratio;
          lineHeight *= fontScaleFactor;
          textDelta *= fontScaleFactor;
          maxHeight += (1F - fontScaleFactor) * textDelta / absSinA;
        }
      }
      else
      {
        // Without shrinking, the text is laid out again so that lines break at the length
        // available along the slant.
        tl.FirstLineIndent = 0F;
        tl.MaxWidth = maxHeight;
        tl.PerformLayout(false);
      }

      PointF topLeft = new PointF();
      IReadOnlyList<TextRect> trs = tl.GetTextRects(0, text.Length, false, false);
      int numChars = trs.Count;
      PointF[] pts = new PointF[numChars];
      // These are the projections of one line height onto the two page axes, used to extend the
      // bounding boxes and offset anchors by a line's thickness.
      float offX = lineHeight * cosA;
      float offY = lineHeight * sinA;
      if (upward)
      {
        switch (horzAlign)
        {
          case HorizontalAlignment.Center:
          {
            float minY = float.MaxValue, minX = float.MaxValue, maxY = float.MinValue, maxX = float.MinValue;
            for (int i = 0; i < numChars; i++)
            {
              // Each line i is anchored charDelta·i to the right of the rectangle's left edge. It
              // is shifted along the slant by h, which centers a line of width w within maxHeight.
              // The loop also tracks the bounding box of all rotated lines for the alignment
              // below.
              float ptLocX = rect.X + charDelta * i; // unrotated pos
              float w = trs[i].Width * fontScaleFactor;
              float h = (maxHeight + w) / 2;
              float rotatedX = ptLocX - h * cosA;
              float rotatedY = rect.Y + h * sinA;
              pts[i] = new PointF(rotatedX, rotatedY);
              maxY = Math.Max(maxY, rotatedY + offX);
              minX = Math.Min(minX, rotatedX);
              maxX = Math.Max(maxX, rotatedX + w * cosA + offY);
              minY = Math.Min(minY, rotatedY - w * sinA);
            }

            // The box is centered horizontally; for Center vertical alignment, topLeft.Y stays 0.
            topLeft.X = (rect.Width - (minX + maxX)) / 2 + rect.X;
            switch (vertAlign)
            {
              case VerticalAlignment.Center:
                break;
              case VerticalAlignment.Top:
                topLeft.Y = rect.Y - minY;
                break;
              default:
                topLeft.Y = rect.Bottom - maxY;
                break;
            }
            break;
          }
          case HorizontalAlignment.Right:
          {
            float maxX = float.MinValue, maxY = float.MinValue;
            for (int i = 0; i < numChars; i++)
            {
              float ptLocX = rect.X + charDelta * i;
              float w = trs[i].Width * fontScaleFactor;
              float rotatedX = ptLocX - w * cosA;
              float rotatedY = rect.Y + w * sinA;
              pts[i] = new PointF(rotatedX, rotatedY);
              maxX = Math.Max(maxX, ptLocX + offY);
              maxY = Math.Max(maxY, rotatedY + offX);
            }
            topLeft.X = rect.Right - maxX;
            switch (vertAlign)
            {
              case VerticalAlignment.Top:
                topLeft.Y = 0;
                break;
              case VerticalAlignment.Center:
                topLeft.Y = (rect.Bottom - maxY) / 2;
                break;
              default:
                topLeft.Y = rect.Bottom - maxY;
                break;
            }
            break;
          }
          default:
          {
            float minY = float.MaxValue;
            for (int i = 0; i < numChars; i++)
            {
              float rotatedX = rect.X - offY + charDelta * i;
              float rotatedY = rect.Bottom - offX;
              pts[i] = new PointF(rotatedX, rotatedY);
              minY = Math.Min(minY, rotatedY - trs[i].Width * sinA * fontScaleFactor);
            }
            topLeft.X = offY;
            switch (vertAlign)
            {
              case VerticalAlignment.Top:
                topLeft.Y = rect.Y - minY;
                break;
              case VerticalAlignment.Center:
                topLeft.Y = (rect.Y - minY) / 2;
                break;
              default:
                break;
            }
            break;
          }
        }
      }
      else
      {
        // For negative angles, charDelta is negative, so anchors start at the right edge and step
        // leftward.
        if (horzAlign == HorizontalAlignment.Left)
        {
          float minX = float.MaxValue, maxY = float.MinValue;
          for (int i = 0; i < numChars; i++)
          {
            float ptLocX = rect.Right + charDelta * i;
            float rotatedX = ptLocX;
            float rotatedY = rect.Y;
            pts[i] = new PointF(rotatedX, rotatedY);
            minX = ptLocX + offY;
            maxY = Math.Max(maxY, rotatedY + offX - trs[i].Width * sinA * fontScaleFactor);
          }
          topLeft.X = rect.X - minX;
          switch (vertAlign)
          {
            case VerticalAlignment.Center:
              topLeft.Y = (rect.Bottom - maxY) / 2;
              break;
            case VerticalAlignment.Bottom:
              topLeft.Y = rect.Bottom - maxY;
              break;
            default:
              break;
          }
        }
        else if (horzAlign == HorizontalAlignment.Center)
        {
          float minY = float.MaxValue, minX = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
          for (int i = 0; i < numChars; i++)
          {
            float w = trs[i].Width * fontScaleFactor;
            float h = (maxHeight - w) / 2;
            float rotatedX = rect.Right + charDelta * i + h * cosA;
            float rotatedY = rect.Y - h * sinA;
            pts[i] = new PointF(rotatedX, rotatedY);
            minX = Math.Min(minX, rotatedX + offY);
            minY = Math.Min(minY, rotatedY);
            maxX = Math.Max(maxX, rotatedX + w * cosA);
            maxY = Math.Max(maxY, rotatedY - w * sinA + offX);
          }

          topLeft.X = rect.X + (rect.Width - minX - maxX) / 2;
          switch (vertAlign)
          {
            case VerticalAlignment.Center:
              break;
            case VerticalAlignment.Bottom:
              topLeft.Y = rect.Bottom - maxY;
              break;
            default:
              topLeft.Y = rect.Y - minY;
              break;
          }
        }
        else
        {
          float minY = float.MaxValue;
          for (int i = 0; i < numChars; i++)
          {
            float w = trs[i].Width * fontScaleFactor;
            float rotatedX = rect.Right + charDelta * i - w * cosA - offY;
            float rotatedY = rect.Bottom + w * sinA - offX;
            pts[i] = new PointF(rotatedX, rotatedY);
            minY = Math.Min(minY, rotatedY);
          }
          topLeft.X = offY;
          switch (vertAlign)
          {
            case VerticalAlignment.Center:
              topLeft.Y = (rect.Y - minY) / 2;
              break;
            case VerticalAlignment.Bottom:
              break;
            default:
              topLeft.Y = rect.Y - minY;
              break;
          }
        }
      }
      
      // The current transform is saved so it can be restored after every per-line transform has
      // been applied.
      Matrix3x2 oldMatrix = graphics.Transform;
      using (graphics.PushClip(rect))
      {
        for (int i = 0; i < numChars; i++)
        {
          // Limiting MaxHeight to one line keeps only the first line in tl; Split moves the rest
          // into overflow, which becomes the layout for the next iteration.
          tl.MaxHeight = lineHeight;
          tl.PerformLayout(false);
          tl.Split(null, out TextLayout overflow);
          
          PointF p = pts[i];
          Matrix3x2 newMatrix;
          // With Matrix3x2's row-vector order, the leftmost factor acts first: the line is rotated
          // around its own origin (scaled too, when shrinking) and then moved to its anchor plus
          // topLeft.
          if (fontScaleFactor == 1F)
          {
            var rotationMatrix = Matrix3x2.CreateRotation(-radian);
            newMatrix = rotationMatrix * Matrix3x2.CreateTranslation(p.X + topLeft.X, p.Y + topLeft.Y) * oldMatrix;
          }
          else
          {
            var rotationMatrix = Matrix3x2.CreateRotation(-radian);
            var scaleMatrix = Matrix3x2.CreateScale(fontScaleFactor);
            var translateMatrix = Matrix3x2.CreateTranslation(p.X + topLeft.X, p.Y + topLeft.Y);
            newMatrix = rotationMatrix * scaleMatrix * translateMatrix;
          }
          graphics.Transform = newMatrix;
          graphics.DrawTextLayout(tl, PointF.Empty);
          tl = overflow;
        }
      }
      graphics.Transform = oldMatrix;
    }

    /// <summary>
    /// Breaks tl into one-line layouts, each short enough that the line fits height h once it is
    /// rotated, and appends them to layouts. It returns false if there are no lines, if a line
    /// can't be fitted, or if a split fails. In those cases layouts keeps whatever was added before
    /// the failure.
    /// </summary>
    private bool PrepareLines(List<TextLayout> layouts, TextLayout tl, float h, float sinA, float cosA)
    {
      // A line at angle A spans h/|sin A| along its own direction before reaching height h, and
      // that length becomes the wrap width.
      float rotatedWidth = Math.Abs(h / sinA);
      tl.MaxWidth = rotatedWidth;
      tl.MaxHeight = h;
      tl.FlowDirection = FlowDirection.HorizontalTopToBottom;
      tl.TextAlignment = tl.RightToLeft ? TextAlignment.Trailing : TextAlignment.Leading;
      tl.ParagraphAlignment = ParagraphAlignment.Near;
      tl.FirstLineIndent = 0F;

      tl.ObjectRects = new List<ObjectRect>();
      tl.PerformLayout(false);
      if (tl.Lines.Count == 0)
        return false;

      if (!AdjustTextLayout(tl, h, sinA, cosA))
        return false;

      while (tl.Lines.Count > 1)
      {
        TextSplitOptions tso = new TextSplitOptions(tl) { RestMaxWidth = rotatedWidth };

        // To get remaining lines count 
        tl.MaxHeight = tl.Lines[1].Position;
        tl.PerformLayout(false);

        if (tl.Split(tso, out TextLayout rest) != SplitResult.Split)
          return false;

        layouts.Add(tl);
        tl = rest;

        if (!AdjustTextLayout(tl, h, sinA, cosA))
          return false;
      }

      layouts.Add(tl);
      return true;
    }

    /// <summary>
    /// A first line of width W and height H fits when (maxHeight - W·sin)/cos ≥ H. If it doesn't
    /// fit, MaxWidth is narrowed to the width that leaves room for one line height. Example:
    /// maxHeight 100 at 45° with H 12 and W 150 gives a negative value, so wrapMinWidth ≈ 129.4.
    /// The method fails only when that width is not positive.
    /// </summary>
    private bool AdjustTextLayout(TextLayout tl, float maxHeight, float sin, float cos)
    {
      TextLine line = tl.Lines[0];
      float newLineHeight = (maxHeight - line.Width * sin) / cos;
      float lineHeight = line.Height;
      if (newLineHeight < lineHeight)
      {
        // Wrap Test of T67066 require the following code when MaxWidth is small than width of a character.
        float wrapMinWidth = (maxHeight - lineHeight * cos) / sin;
        if (0F >= wrapMinWidth)
          return false;
        tl.MaxWidth = wrapMinWidth;
        tl.PerformLayout(false);
        line = tl.Lines[0];
        float newWrapMinHeight = line.Height;
        newLineHeight = (maxHeight - line.Width * sin) / cos;
        // The width is fine-tuned only if the narrower line both fits and is shorter than before.
        if (newWrapMinHeight <= newLineHeight && newWrapMinHeight < lineHeight)
          AdjustTextLayoutWidth(tl, wrapMinWidth, newWrapMinHeight, maxHeight, sin, cos);
      }

      return true;
    }

    /// <summary>
    /// Searches for the widest MaxWidth whose first line still fits the rotated height h. It first
    /// tries maxW and keeps it if it fits. Otherwise it bisects between minW and maxW.
    /// </summary>
    private void AdjustTextLayoutWidth(TextLayout tl, float minW, float lineHeight, float h, float sin, float cos)
    {
      float maxW = (h - lineHeight * cos) / sin; // Measure with MaxHeight with One line height
      tl.MaxWidth = maxW;
      tl.PerformLayout(false);
      TextLine line = tl.Lines[0];
      float newLineHeight = (h - line.Width * sin) / cos;
      if (newLineHeight >= line.Height)
      {
        // Layout small Text that can be applied rotated topAlign (Using MaxWidth past-time)
        return;
      }

      // The loop stops only when a fitting width is followed by a non-fitting one. The layout is
      // then reset to minW, the last width that fit. Example: minW 60, maxW 100: 80 fits, 90
      // fails, so MaxWidth ends at 80.
      bool isMaxMax = true;
      while (true)
      {
        float w = (minW + maxW) * 0.5F;
        tl.MaxWidth = w;
        tl.PerformLayout(false);
        line = tl.Lines[0];
        newLineHeight = (h - line.Width * sin) / cos;
        if (newLineHeight >= line.Height)
        {
          minW = w;
          isMaxMax = false;
        }
        else
        {
          maxW = w;
          if (!isMaxMax)
          {
            isMaxMax = true;
            break;
          }
          isMaxMax = true;
        }
      }

      if (isMaxMax)
      {
        tl.MaxWidth = minW;
        tl.PerformLayout(false);
      }
    }

    /// <summary>
    /// Draws text turned by ±90°. The text is laid out in a rectangle with swapped width and
    /// height, sharing the cell's center, and the graphics are rotated around that center. The
    /// cell's horizontal alignment therefore becomes the paragraph alignment across lines, and its
    /// vertical alignment becomes the text alignment along each line. At -90 and 90 the near/far
    /// and leading/trailing choices are mirrored.
    /// </summary>
    private void DrawUpDownText(EldeRaGraphics graphics, RectangleF textRect, string text, float fontScale,
      TextFormat textFormat, HorizontalAlignment horzAlign, VerticalAlignment vertAlign, int rotation, bool wordWrap)
    {
      TextAlignment textAlign;
      ParagraphAlignment paraAlign;

      // PDF text is horizontal, but rotation is applied to
      // the whole area to produce a text that goes vertically.
      //   like this: Y <-> -X

      // The following code handles text alignment like the opening Excel when TextOrientation=vertical.
      if (rotation == -90)
      {
        // normal : bttm-left
        switch (horzAlign)
        {
          case HorizontalAlignment.Center:
          {
            paraAlign = ParagraphAlignment.Center;
            break;
          }
          case HorizontalAlignment.Right:
          {
            paraAlign = ParagraphAlignment.Near;
            break;
          }
          case HorizontalAlignment.Justify:
          {
            paraAlign = ParagraphAlignment.Justified;
            break;
          }
          case HorizontalAlignment.Distributed:
          {
            paraAlign = ParagraphAlignment.Distributed;
            break;
          }
          default:
          {
            paraAlign = ParagraphAlignment.Far;
            break;
          }
        }

        // At -90°, lines read bottom to top, so top alignment maps to Leading and bottom alignment
        // maps to Trailing.
        switch (vertAlign)
        {
          case VerticalAlignment.Center:
          {
            textAlign = TextAlignment.Center;
            break;
          }
          case VerticalAlignment.Bottom:
          {
            textAlign = TextAlignment.Trailing;
            break;
          }
          case VerticalAlignment.Distributed:
          {
            textAlign = TextAlignment.Distributed;
            break;
          }
          case VerticalAlignment.Justify:
          {
            textAlign = TextAlignment.Justified;
            break;
          }
          default:
          {
            textAlign = TextAlignment.Leading;
            break;
          }
        }
      }
      else
      {
        // normal : top-right
        switch (horzAlign)
        {
          case HorizontalAlignment.Center:
          {
            paraAlign = ParagraphAlignment.Center;
            break;
          }
          case HorizontalAlignment.Right:
          {
            paraAlign = ParagraphAlignment.Far;
            break;
          }
          case HorizontalAlignment.Justify:
          {
            paraAlign = ParagraphAlignment.Justified;
            break;
          }
          case HorizontalAlignment.Distributed:
          {
            paraAlign = ParagraphAlignment.Distributed;
            break;
          }
          default:
          {
            paraAlign = ParagraphAlignment.Near;
            break;
          }
        }

        // At 90°, lines read top to bottom, so the mapping is reversed: top maps to Trailing and
        // bottom maps to Leading.
        switch (vertAlign)
        {
          case VerticalAlignment.Center:
          {
            textAlign = TextAlignment.Center;
            break;
          }
          case VerticalAlignment.Bottom:
          {
            textAlign = TextAlignment.Leading;
            break;
          }
          case VerticalAlignment.Distributed:
          {
            textAlign = TextAlignment.Distributed;
            break;
          }
          case VerticalAlignment.Justify:
          {
            textAlign = TextAlignment.Justified;
            break;
          }
          default:
          {
            textAlign = TextAlignment.Trailing;
            break;
          }
        }
      }

      float halfW = textRect.Width / 2;
      float w2X = textRect.X + halfW;
      float halfH = textRect.Height / 2;
      float h2Y = textRect.Y + halfH;

      // Example: a textRect at X 0, Y 0, 20 wide and 100 high has center (10, 50), which gives a
      // layout rect at (-40, 40) that is 100 wide and 20 high.
      RectangleF rect = new RectangleF(w2X - halfH, h2Y - halfW, textRect.Height, textRect.Width);
      TextLayout tl = graphics.CreateTextLayout();
      tl.MaxLastLineOverflowFactor = 1;
      tl.MaxWidth = rect.Width;
      tl.MaxHeight = rect.Height;
      tl.WrapMode = wordWrap ? WrapMode.WordWrap : WrapMode.NoWrap;
      tl.TextAlignment = textAlign;
      tl.ParagraphAlignment = paraAlign;
      tl.FontScaleFactor = fontScale;
      tl.Append(text, textFormat);
      tl.PerformLayout();

      using (graphics.PushClip(textRect))
      {
        // Rotate returns the previous transform, which is restored right after drawing, while the
        // clip is still active.
        var oldMatrix = PdfExtensions.Rotate(graphics, (float)(-rotation * Math.PI / 180), w2X, h2Y);
        graphics.DrawTextLayout(tl, rect.Location);
        graphics.Transform = oldMatrix;
      }
    }

    /// <summary>
    /// Lays out text vertically with upright glyphs and draws it from the rectangle's top-left
    /// corner, clipped to the rectangle. Both the upright flag and, when shrinking, the font size
    /// are set on the textFormat passed in.
    /// </summary>
    private void DrawVerticalText(EldeRaGraphics graphics, RectangleF gdiTextRect, string text, TextFormat textFormat,
      HorizontalAlignment horzAlign, VerticalAlignment vertAlign, bool wordWrap, bool shrinkToFit)
    {
      TextLayout tl = graphics.CreateTextLayout();
      tl.MaxHeight = gdiTextRect.Height;
      tl.WrapMode = wordWrap ? WrapMode.WordWrap : WrapMode.NoWrap;
      textFormat.UprightInVerticalText = true;
      // Alignment and right-to-left direction are applied before the width and text are set and
      // before layout runs.
      AdjustVerticalTextLayout(tl, horzAlign, vertAlign, CoreRT.IsRightToLeft(text));
      tl.MaxWidth = gdiTextRect.Width;
      tl.Append(text, textFormat);
      tl.PerformLayout(false);

      // If the content is too tall, the layout settings are cloned without text, and the font size
      // is scaled by the height ratio. Example: height 100, content 160 and font size 12 give a
      // new size of 7.5.
      if (shrinkToFit && !tl.ContentHeightFitsInBounds)
      {
        TextLayout tlNew = tl.Clone(false, false);
        textFormat.FontSize = textFormat.FontSize * (gdiTextRect.Height / tl.ContentHeight);
        tlNew.Append(text, textFormat);
        tl = tlNew;
        tl.PerformLayout(false);
      }

      using (graphics.PushClip(gdiTextRect))
      {
        float left = gdiTextRect.X;
        float top = gdiTextRect.Y;
        graphics.DrawTextLayout(tl, new PointF(left, top));
      }
    }
  }
}
