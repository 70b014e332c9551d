/*
 * Draws spreadsheet cell text onto a Windows GDI device context. DrawText gets the HDC, then
 * either hands rich text to DrawRichText or, after temporarily scaling the font size by the zoom
 * factor, dispatches on rotation: 0 and ±90 go to DrawFormattedText, 255 (stacked) to
 * DrawStackedText, and any other angle to DrawText2. The private helpers cover the work those
 * paths share. They split runs by script with font switching, justify a line by spreading spare
 * width over gap points, fill a cell with '#' characters, lay out repeat-fill and shrink-to-fit
 * text, and draw underlines at an angle. Several helpers share a cumulative width array in which
 * each entry is the width from the start of the text through that character. CreateBrushFromRgb
 * and DrawUnderline both work on the deviceContext field.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Security;
using System.Text;
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet;

// ReSharper disable InconsistentNaming
namespace GrapeCity.Native
{
    public partial class WindowsGraphics : IDisposable
    {
        #region Private Method
        /// <summary>
        /// When d is set, moves a by c (forward if e, backward otherwise); otherwise moves b
        /// forward by c. For example a=10, c=4, d=true, e=false leaves a=6 and b untouched.
        /// </summary>
        private void AdvanceOffset(ref int a, ref int b, int c, bool d, bool e)
        {
            if (d)
            {
                if (e)
                {
                    a += c;
                }
                else
                {
                    a -= c;
                }
            }
            else
            {
                b += c;
            }
        }

        #region For DrawText
        /// <summary>
        /// Draws nCount characters starting at iBegin, split into runs. Each CJK character becomes
        /// a run of its own, and each stretch of non-CJK characters becomes one run. The font is
        /// re-selected whenever the run type changes. Each run's y position comes from the
        /// cumulative widths in lengthArray, measured from the start of the range.
        /// </summary>
        private unsafe void DrawCjkRuns(
            int ax, int ay, int aw,
            int ah, string stringFormatted,
            int iBegin, int nCount,
            ref WindowsFont thaiFont, WindowsFont font,
            GrapeCity.Spreadsheet.Font customFont, IntPtr dco, ref GrapeCity.Spreadsheet.Color textColor, int[] lengthArray,
            ref Rect buffer, char* ptr, bool vertical)
        {
            // CJK runs are drawn at this shifted x instead of ax; for example ax=100, aw=20, ah=14
            // gives 94.
            int gdiX = ax - aw + ah;
            // Cumulative width before the first character of the range, so run offsets are
            // relative to iBegin; zero when the range starts at the beginning of the text.
            int trailingPrev = iBegin > 0 ? lengthArray[iBegin - 1] : 0;
            bool previousThai = false;
            int n = 0;
            do
            {
                int start = n++;
                // n has already moved past start, so a CJK character ends its run after one
                // character; only a non-CJK start extends the run through the following non-CJK
                // characters.
                bool thai = CoreRT.IsCJKText(stringFormatted, start + iBegin);
                if (!thai)
                {
                    for (; n < nCount && !CoreRT.IsCJKText(stringFormatted, n + iBegin); n++)
                    {
                    }
                }
                // Fonts are selected only on the first run or when the run type flips, so
                // consecutive CJK characters, though drawn one at a time, keep the already
                // selected font.
                if (start == 0 || previousThai != thai)
                {
                    // 選択されているフォントが変わったので、設定し直し
                    if (thai)
                    {
                        if (thaiFont == null)
                        {
                            // thaiFont is created on first need and written back through the ref
                            // parameter, so later calls with the same variable reuse it instead of
                            // creating another.
                            thaiFont = GetWindowsFont(customFont, 0, true);
                        }
                        GdiNative.SelectObject(dco, thaiFont.handle);
                        ApplyTextColor(ref textColor);
                    }
                    else
                    {
                        GdiNative.SelectObject(dco, font.handle);
                        ApplyTextColor(ref textColor);
                    }
                }

                // The y offset is the cumulative width before this run minus trailingPrev. For
                // example, with iBegin=3, lengthArray[2]=30 and lengthArray[4]=50, a run at
                // start=2 is drawn at ay+20.
                GdiNative.ExtTextOut(
                    dco,
                    thai ? gdiX : ax, start == 0 ? ay : ay + lengthArray[start + iBegin - 1] - trailingPrev, vertical ? DrawTextOptions.VERTICAL : 0,
                    ref buffer, ptr + start, n - start, IntPtr.Zero);
                previousThai = thai;
            } while (n < nCount);
        }

        /// <summary>
        /// Writes each charArray[i] into the buffer at position glyphIndices[i]. glyphIndices needs
        /// at least charArray.Length entries, each inside the buffer. When two indices repeat, the
        /// later character wins.
        /// </summary>
        [SecuritySafeCritical]
        private unsafe void ScatterChars(char* ptr, char[] charArray, int[] glyphIndices)
        {
            for (int i = 0; i < charArray.Length; ++i)
            {
                ptr[glyphIndices[i]] = charArray[i];
            }
        }

        /// <summary>
        /// Draws length characters starting at text position offset, leaving out each character
        /// whose position appears in breaks. The pieces between breaks are drawn as separate
        /// ExtTextOut calls, and gdiX advances by cumulative widths from lengthArray. breaks must
        /// be sorted ascending for Array.BinarySearch to work.
        /// </summary>
        [SecuritySafeCritical]
        private unsafe void DrawJustifiedRuns(IntPtr dco, int gdiX, int gdiY, ref Rect buffer, char* ptr, int length, int offset, int[] breaks, int[] lengthArray)
        {
            if (breaks != null)
            {
                while (true)
                {
                    // A negative result is the complement of the insertion point, so ~index is the
                    // first break after offset. An exact hit means the character at offset itself
                    // is a break, and the piece drawn before it is empty.
                    int index = Array.BinarySearch(breaks, offset);
                    if (index < 0)
                    {
                        index = ~index;
                        if (index >= breaks.Length)
                        {
                            break;
                        }
                    }
                    int offsetNext = breaks[index];
                    // Stops at the first break that lies beyond the remaining range, leaving the
                    // rest to the single call at the end.
                    if (offsetNext >= offset + length)
                    {
                        break;
                    }
                    int requiredLength = offsetNext - offset;
                    if (requiredLength != 0)
                    {
                        GdiNative.ExtTextOut(
                            dco,
                            gdiX, gdiY, 0,
                            ref buffer, ptr, requiredLength, IntPtr.Zero);
                    }
                    // The extra one skips the break character itself. Trace with offset=0,
                    // length=10, breaks={3,7}: chars 0-2 are drawn, offset becomes 4 and length 6;
                    // then chars 4-6 are drawn, offset becomes 8 and length 2; the last two are
                    // drawn after the loop.
                    ++requiredLength;
                    // When the break is the last character of the range, nothing remains to draw
                    // after it.
                    if (requiredLength >= length)
                    {
                        return;
                    }
                    // lengthArray is indexed by absolute text position, so the advance covers the
                    // drawn piece plus the skipped break character.
                    gdiX += lengthArray[offsetNext] - (offset == 0 ? 0 : lengthArray[offset - 1]);
                    ptr += requiredLength;
                    offset += requiredLength;
                    length -= requiredLength;
                }
            }
            // Draws whatever is left after the last break; this is also the whole range when
            // breaks is null.
            GdiNative.ExtTextOut(
                dco,
                gdiX, gdiY, 0,
                ref buffer, ptr, length, IntPtr.Zero);
        }

        /// <summary>
        /// Fills the clipping area with '#' characters sized to the space available. horz selects
        /// the geometry. Values 90, -90 and 0 are drawn here along the main line. 255 becomes a
        /// stacked string of hashes given to DrawStackedText. Any other angle computes a count for
        /// tilted text and delegates to DrawText2.
        /// </summary>
        [SecuritySafeCritical]
        private unsafe void DrawAlignedText(
            IntPtr dco,
            Workbook workbook,
            WindowsFont font,
            ref TextPaintingData textPainting,
            int horz,
            ref Rect retBuffer,
            ref Rect clippingRect,
            TextFormatFlags flags,
            int[] lengthArray)
        {
            // With the Layout flag set, positions are still computed, and clippingRect is still
            // updated at the end, but nothing is drawn.
            bool noRendering = (flags & TextFormatFlags.Layout) != 0;
            bool noItalicSpace;
            bool mainLine;
            // SetTextAlign returns the alignment it replaces, and that value is restored before
            // returning when it is nonzero.
            int prevOldAlign = GdiNative.SetTextAlign(dco, 0);
            int mainLineLength;
            int italicSpaceLength;
            int hashCount;
            switch (horz)
            {
                case 90:
                    mainLine = noItalicSpace = true;
                    break;

                case -90:
                    mainLine = true;
                    noItalicSpace = false;
                    break;

                case 0:
                    mainLine = noItalicSpace = false;
                    break;

                case 255:
                    {
                        mainLineLength = clippingRect.Height;
                        italicSpaceLength = ((textPainting.Font._fontStyle & GrapeCity.Spreadsheet.FontStyle.Italic) != 0)
                            ? (int)Math.Ceiling((double)font.GetCharOverhang(dco, '#', false))
                            : 0;
                        // One '#' per full line height, for example a 45-pixel height with a
                        // 15-pixel line gives 3 and "###"; a height below one line gives an empty
                        // string.
                        hashCount = mainLineLength / font.GetLineHeight();
                        FormatResult content = FormatResult.Default;
                        // Counts of one and two reuse the singleHash and doubleHash strings
                        // instead of allocating.
                        switch (hashCount)
                        {
                            case 0:
                                content._unformattedText = "";
                                break;

                            case 1:
                                content._unformattedText = singleHash;
                                break;

                            case 2:
                                content._unformattedText = doubleHash;
                                break;

                            default:
                                content._unformattedText = new string('#', hashCount);
                                break;
                        }
                        // The delegating path restores the old alignment itself, because it
                        // returns before the shared restore at the end of the method.
                        if (prevOldAlign != 0)
                        {
                            GdiNative.SetTextAlign(dco, prevOldAlign);
                        }
                        Rect rect = retBuffer;
                        // Only the flag bits kept by the mask pass through, and centering is
                        // forced both ways so the hashes sit in the middle of the cell.
                        DrawStackedText(
                            dco,
                            ref content,
                            ref rect,
                            ref textPainting,
                            ((flags & (TextFormatFlags)6989586621679009776L) |
                             TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter),
                            workbook,
                            true);
                        return;
                    }

                default:
                {
                    #region tilt
                    mainLineLength = clippingRect.Height;
                    fixed (char* ptr = doubleHash)
                    {
                        // Half of the second entry for "##" is used as the width of one '#', and
                        // length1 is used as the line thickness when the rotation is subtracted.
                        int[] glyphIndices = GetCharPositions(ptr, 2, int.MaxValue, out int _, out int length1);
                        double glyphWidth = glyphIndices[1] / 2.0;
                        double radian = horz * (Math.PI / 180);
                        double sin = Math.Sin(radian);
                        double cos = Math.Cos(radian);
                        // For horz=45, height 100, length1=14 and glyph width 7: (100 - 9.9) /
                        // 4.95 is about 18.2, giving 18 hashes. Math.Abs keeps the divisor
                        // positive for negative angles.
                        hashCount = (int)Math.Floor((mainLineLength - length1 * cos) / (glyphWidth * Math.Abs(sin)));
                        FormatResult content = FormatResult.Default;
                        // Any count of one or less, including zero or negative results, still
                        // shows a single '#'.
                        content._unformattedText = hashCount <= 1 ? singleHash : hashCount == 2 ? doubleHash : new string('#', hashCount);
                        Rect rect = retBuffer;
                        DrawText2(
                            dco,
                            ref content,
                            ref rect,
                            ref textPainting,
                            ((flags & (TextFormatFlags)6989586621679009776L) | TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter),
                            workbook,
                            true);
                    }
                    return;
                    #endregion
                }
            }

            #region mainline
            // Vertical text (±90) runs along the cell height; horizontal text runs along its
            // width.
            mainLineLength = mainLine ? clippingRect.Height : clippingRect.Width;
            italicSpaceLength = ((textPainting.Font._fontStyle & GrapeCity.Spreadsheet.FontStyle.Italic) != 0)
                ? (int)Math.Ceiling((double)font.GetCharOverhang(dco, '#', false))
                : 0;
            fixed (char* ptr = doubleHash)
            {
                int[] glyphIndices = GetCharPositions(ptr, 2, int.MaxValue, out int _, out int length1);
                double glyphWidth = glyphIndices[1] / 2.0;
                // The italic overhang is reserved only for horizontal text. For example, width 50,
                // overhang 2 and glyph width 7 give floor(48/7)=6 hashes.
                hashCount = (int)Math.Floor((mainLineLength - (mainLine ? 0 : italicSpaceLength)) / glyphWidth);

                // Total pixel length of the hash string, for example 6 × 7 = 42, used to center
                // it.
                int linePosition = (int)Math.Round(hashCount * glyphWidth, MidpointRounding.AwayFromZero);

                string hashStr;
                switch (hashCount)
                {
                    case 2:
                        hashStr = doubleHash; break;
                    case 1:
                        hashStr = singleHash; break;
                    default:
                        hashStr = new string('#', hashCount); break;
                }
                if (mainLine)
                {
                    int gdiX;
                    int gdiY;
                    // noItalicSpace is true only for 90. That angle and -90 pick opposite ends of
                    // the centered span and opposite sides of the cross axis.
                    if (noItalicSpace)
                    {
                        // With Top=0, Bottom=100 and linePosition=42, 90 starts at 71 and -90
                        // starts at 29; both cover the centered span from 29 to 71.
                        gdiX = (clippingRect.BottomEdge + clippingRect.TopEdge + linePosition + italicSpaceLength) / 2;
                        // With Left=0, Right=20 and length1=14, the cross position is 3 for 90 and
                        // 17 for -90.
                        gdiY = (clippingRect.LeftEdge + clippingRect.RightEdge - length1) / 2;
                    }
                    else
                    {
                        gdiX = (clippingRect.TopEdge + clippingRect.BottomEdge - linePosition) / 2;
                        gdiY = (clippingRect.LeftEdge + clippingRect.RightEdge + length1) / 2;
                    }
                    if (!noRendering)
                    {
                        // The variable names are crossed here: gdiY is passed as the x argument
                        // and gdiX as the y argument, matching how they were computed.
                        GdiNative.ExtTextOut(
                            dco,
                            gdiY, gdiX, 0,
                            ref retBuffer, hashStr, hashCount, IntPtr.Zero);
                    }
                }
                else
                {
                    int gdiX;
                    // Vertical placement follows the alignment bits; anything other than center or
                    // bottom draws at the top edge.
                    switch (flags & TextFormatFlags.VerticalMask)
                    {
                        case TextFormatFlags.VerticalCenter:
                            gdiX = (clippingRect.TopEdge + clippingRect.BottomEdge - length1) / 2;
                            break;

                        case TextFormatFlags.Bottom:
                            gdiX = clippingRect.BottomEdge - length1;
                            break;

                        default:
                            gdiX = clippingRect.TopEdge;
                            break;
                    }
                    // Horizontal centering with the overhang included, for example Left=0,
                    // Right=50, linePosition=42, overhang 2 gives x=3.
                    int gdiY = (clippingRect.LeftEdge + clippingRect.RightEdge - (linePosition + italicSpaceLength)) / 2;
                    if (lengthArray == null)
                    {
                        #region text only
                        if ((flags & TextFormatFlags.Layout) == 0)
                        {
                            GdiNative.ExtTextOut(
                                dco,
                                gdiY, gdiX, 0,
                                ref retBuffer, hashStr, hashCount, IntPtr.Zero);
                        }
                        #endregion
                    }
                    else
                    {
                        #region with LengthArray
                        // lengthArray entries are treated as hash positions to leave blank. Each
                        // piece is drawn from the start of hashStr, since all its characters are
                        // the same. After each break, x jumps to the start x plus the width of
                        // every hash up to and including the break.
                        int nextGdiX = gdiY;
                        int offset = 0;
                        for (int i = 0; i < lengthArray.Length; ++i)
                        {
                            int hashBreak = lengthArray[i];
                            if (hashBreak != offset)
                            {
                                if ((flags & TextFormatFlags.Layout) == 0)
                                {
                                    // The piece is capped at hashCount, so a break beyond the hash
                                    // string does not draw more characters than the string holds.
                                    int hashCountInner = Math.Min(hashBreak, hashCount) - offset;
                                    if ((flags & TextFormatFlags.Layout) == 0)
                                    {
                                        GdiNative.ExtTextOut(
                                            dco,
                                            gdiY, gdiX, 0,
                                            ref retBuffer, hashStr, hashCountInner, IntPtr.Zero);
                                    }
                                }
                            }
                            // For example, with a start x of 3, glyph width 7 and a break at 2:
                            // the first piece draws 2 hashes at 3, and the next piece starts at 3
                            // + 21 = 24 after the blank slot.
                            gdiY = nextGdiX + (int)Math.Round((hashBreak + 1) * glyphWidth, MidpointRounding.AwayFromZero);
                            offset = hashBreak + 1;
                        }
                        // Draws the hashes after the last break, unless the last break was the
                        // final hash.
                        if (offset != hashCount)
                        {
                            if ((flags & TextFormatFlags.Layout) == 0)
                            {
                                GdiNative.ExtTextOut(
                                    dco,
                                    gdiY, gdiX, 0,
                                    ref retBuffer, hashStr, hashCount - offset, IntPtr.Zero);
                            }
                        }
                        #endregion
                    }

                    // clippingRect is passed by ref, so the caller receives the band the hash line
                    // occupies: its top y and its thickness.
                    clippingRect.Y = gdiX;
                    clippingRect.Height = length1;
                }
            }
            #endregion

            // Restores the alignment saved at the start; the 0 value set earlier is left in place
            // when the saved value was itself 0.
            if (prevOldAlign != 0)
            {
                GdiNative.SetTextAlign(dco, prevOldAlign);
            }
        }

        /// <summary>
        /// Draws one wrapped line of iOffset characters and uses the spare length up to
        /// lineSpacing. With no gap points, the line is bottom-aligned or centered. With gap
        /// points, it is justified either by hand, run by run, or through GDI SetTextJustification.
        /// Returns true only in the centered no-gap case; an empty line, all other cases and
        /// noRendering give false.
        /// </summary>
        [SecuritySafeCritical]
        private unsafe bool DrawWrappedLine(
            IntPtr dco,
            WindowsFont font,
            bool bottom,
            int gdiX, int gdiY,
            int lineSpacing, ref Rect buffer,
            int offsetEnd, char* ptr, int iOffset, int[] lengthArray, int setted,
            bool justify, bool noRendering)
        {
            // Trailing spaces are trimmed before measuring, so they take no share of the spare
            // width; a line of only spaces returns false with nothing drawn.
            for (; iOffset != 0 && ptr[iOffset - 1] == ' '; --iOffset)
            {
            }
            if (iOffset == 0)
            {
                return false;
            }
            // An offsetEnd of -1 asks this method to measure the line itself.
            if (offsetEnd == -1)
            {
                if (lengthArray == null)
                {
                    #region no lengthArray
                    SizeInt size = new SizeInt();
                    // Without a width array the line is measured by GDI, its extent is read from
                    // the Height field of the returned size, and setted is reset because no array
                    // index is needed.
                    GdiNative.GetTextExtentExPoint(
                        dco, ptr, iOffset, int.MaxValue, ref setted, lengthArray, ref size);
                    offsetEnd = size.Height;
                    setted = 0;
                    #endregion
                }
                else
                {
                    // With cumulative widths starting at index setted: for setted=5, iOffset=3,
                    // lengthArray[4]=40 and lengthArray[7]=70, the line is 30 wide.
                    offsetEnd = lengthArray[setted + iOffset - 1] - (setted > 0 ? lengthArray[setted - 1] : 0);
                }
            }

            // Spare length along the line; zero or negative means the line is drawn as is at its
            // origin.
            int shortfall = lineSpacing - offsetEnd;
            if (shortfall > 0)
            {
                int hv = font.angle;
                // A nonzero font angle means vertical text; an angle of 90 advances by decreasing
                // y, and other vertical angles by increasing it.
                bool vertical = hv != 0;
                bool topToBottom = hv == 90;
                // count space characters
                int spaceCount = CountSpaces(ptr, iOffset, justify);
                // With no gap points there is nothing to stretch, so the line is placed whole
                // instead.
                if (spaceCount == 0)
                {
                    if (bottom)
                    {
                        // align bottom
                        if (!noRendering)
                        {
                            GdiNative.ExtTextOut(
                                dco, gdiX, gdiY, 0,
                                ref buffer, ptr, iOffset,
                                IntPtr.Zero);
                        }
                    }
                    else
                    {
                        if (!noRendering)
                        {
                            if (vertical)
                            {
                                // align center
                                if (topToBottom)
                                {
                                    // Centering moves by half the spare length, for example
                                    // lineSpacing 100 and width 80 move the start by 10, in the
                                    // direction the text advances.
                                    GdiNative.ExtTextOut(
                                        dco, gdiX, gdiY - (lineSpacing - offsetEnd) / 2, 0,
                                        ref buffer, ptr, iOffset,
                                        IntPtr.Zero);
                                }
                                else
                                {
                                    GdiNative.ExtTextOut(
                                        dco, gdiX, gdiY + (lineSpacing - offsetEnd) / 2, 0,
                                        ref buffer, ptr, iOffset,
                                        IntPtr.Zero);
                                }
                            }
                            else
                            {
                                // align center
                                GdiNative.ExtTextOut(
                                    dco, gdiX + (lineSpacing - offsetEnd) / 2, gdiY, 0,
                                    ref buffer, ptr, iOffset,
                                    IntPtr.Zero);
                            }
                        }
                        return true;
                    }
                }
                else if (!noRendering)
                {
                    // Justification is done by hand in justify mode, or when the font's break
                    // character is not a space, because GDI SetTextJustification spreads extra
                    // space only over the font's break characters.
                    if (justify || font.GetOutlineTextMetric().otmTextMetrics.tmBreakChar != ' ')
                    {
                        // The manual path needs per-character cumulative widths, so the line is
                        // measured into a new array of iOffset entries that start at index 0, and
                        // setted is reset to match.
                        if (lengthArray == null)
                        {
                            lengthArray = new int[iOffset];
                            SizeInt size = new SizeInt();
                            GdiNative.GetTextExtentExPoint(
                                dco, ptr, iOffset, int.MaxValue, ref setted, lengthArray, ref size);
                            offsetEnd = size.Height;
                            setted = 0;
                        }
                        // Extra pixels per gap point, kept fractional so rounding can be applied
                        // to running totals.
                        double div = (double)shortfall / spaceCount;

                        int currentSpace = 0;
                        int currentPosition = 0;
                        int position = 0;
                        do
                        {
                            int runStart = position;
                            int runEnd = -1;
                            int spaceCountInString = 0;
                            // In justify mode a run stops before a space. It also stops at a gap
                            // character: text before the gap character forms a run that counts one
                            // gap, and a gap character at the run start forms a run together with
                            // its trailing spaces.
                            if (justify)
                            {
                                while (position < iOffset)
                                {
                                    int c = CoreRT.ReadCodePoint(&ptr[position], iOffset, out int codeUnitsUsed);
                                    if (c == ' ')
                                    {
                                        break;
                                    }
                                    // A character that IsJustificationGap accepts counts as one gap on its own,
                                    // so a run ends right after it, together with any spaces that
                                    // follow.
                                    if (CoreRT.IsJustificationGap(c))
                                    {
                                        if (position == runStart)
                                        {
                                            position += codeUnitsUsed;
                                            for (; position < iOffset && ptr[position] == ' '; ++position) { }
                                        }
                                        runEnd = position;
                                        spaceCountInString = 1;
                                        break;
                                    }
                                    position += codeUnitsUsed;
                                }
                            }
                            else
                            {
                                for (; position < iOffset && ptr[position] != ' '; ++position) { }
                            }
                            // A run that did not stop at a gap character takes in the spaces after
                            // it, and each of those spaces counts as one gap.
                            if (runEnd == -1)
                            {
                                for (runEnd = position; runEnd < iOffset && ptr[runEnd] == ' '; ++runEnd) { }
                                spaceCountInString = runEnd - position;
                            }

                            currentSpace += spaceCountInString;

                            GdiNative.ExtTextOut(
                                dco, gdiX, gdiY, 0,
                                ref buffer, ptr + runStart, runEnd - runStart,
                                IntPtr.Zero);

                            // Rounding running totals keeps the sum exact. For example, a
                            // shortfall of 10 over 3 gaps gives positions 3, 7 and 10, so the
                            // increments 3, 4 and 3 add up to exactly 10 with no drift.
                            int incrementedPosition = (int)Math.Round(div * currentSpace, MidpointRounding.AwayFromZero);
                            int charWidthIncrement = incrementedPosition - currentPosition;
                            int spaceCountOffset = runStart + setted;
                            // When the line was measured by GDI above, lengthArray holds the
                            // cumulative widths filled by that measure.
                            int textWidth = lengthArray[runEnd + setted - 1] - (spaceCountOffset == 0 ? 0 : lengthArray[spaceCountOffset - 1]);

                            // The pen position advances by the run's measured width plus its share
                            // of spare space, along the text direction.
                            if (vertical)
                            {
                                if (topToBottom)
                                {
                                    gdiY -= textWidth + charWidthIncrement;
                                }
                                else
                                {
                                    gdiY += textWidth + charWidthIncrement;
                                }
                            }
                            else
                            {
                                gdiX += textWidth + charWidthIncrement;
                            }

                            currentPosition = incrementedPosition;
                            position = runEnd;
                        } while (position < iOffset);
                    }
                    else
                    {
                        // GDI keeps the justification setting on the device context, so it is
                        // reset to zero right after drawing to keep later output on this DC from
                        // being stretched.
                        GdiNative.SetTextJustification(dco, shortfall, spaceCount);
                        GdiNative.ExtTextOut(
                            dco, gdiX, gdiY, 0,
                            ref buffer, ptr, iOffset,
                            IntPtr.Zero);
                        GdiNative.SetTextJustification(dco, 0, 0);
                    }
                }
            }
            else if (!noRendering)
            {
                // No spare length: the line already fills or overflows lineSpacing and is drawn
                // unadjusted.
                GdiNative.ExtTextOut(
                    dco, gdiX, gdiY, 0,
                    ref buffer, ptr, iOffset,
                    IntPtr.Zero);
            }
            return false;
        }

        /// <summary>
        /// Counts the gap points used to share out spare width. Without justify mode it counts the
        /// ' ' characters among the first iOffset characters. In justify mode, spaces count one
        /// each, and gap characters add break points as described in the comment in the method
        /// body.
        /// </summary>
        [SecuritySafeCritical]
        private unsafe int CountSpaces(char* ptr, int iOffset, bool justify)
        {
            int spaceCount = 0;
            // find all space char
            if (justify)
            {
                // In justify mode, IsJustificationGap characters also add break points: one before the character
                // when text precedes it, and one after it unless it ends the line.
                int spaceBackup = iOffset;
                while (iOffset > 0)
                {
                    // Code points are read from the advancing pointer, with the remaining count as
                    // the limit, so surrogate pairs are consumed as one unit.
                    int c1 = CoreRT.ReadCodePoint(ptr, iOffset, out int codeUnitsUsed);
                    if (c1 == ' ')
                    {
                        ++spaceCount;
                        ++ptr;
                        --iOffset;
                        spaceBackup = iOffset;
                        continue;
                    }
                    ptr += codeUnitsUsed;
                    if (CoreRT.IsJustificationGap(c1))
                    {
                        // spaceBackup records the remaining count after the last space or gap, so
                        // a difference means text sits between that point and this gap character.
                        // For example, in "abXcd" with X a gap character, this adds one and the
                        // following check adds another, for 2.
                        if (spaceBackup != iOffset)
                        {
                            ++spaceCount;
                        }
                        iOffset -= codeUnitsUsed;
                        // The spaces right after a gap character are skipped without being
                        // counted, so the gap and its spaces count as a single point.
                        if (iOffset != 0)
                        {
                            ++spaceCount;
                            for (; iOffset != 0 && *ptr == ' '; ++ptr, --iOffset) { }
                            spaceBackup = iOffset;
                        }
                        else
                        {
                            spaceBackup = iOffset;
                        }
                        continue;
                    }
                    iOffset -= codeUnitsUsed;
                }
            }
            else
            {
                for (int i = 0; i != iOffset; ++i, ++ptr)
                {
                    if (*ptr == ' ')
                    {
                        ++spaceCount;
                    }
                }
            }
            return spaceCount;
        }

        /// <summary>
        /// Width of an a-by-b box after rotation, rounded up; callers pass the absolute sine. For
        /// example a=100, b=20, sin 0.5, cos 0.866 gives ceil(67.3)=68.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private int RotatedExtentX(int a, int b, double sina, double cosa) => (int)Math.Ceiling(a * sina + b * cosa);

        /// <summary>
        /// Height of the rotated a-by-b box, rounded up; with the same values it gives
        /// ceil(96.6)=97.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private int RotatedExtentY(int a, int b, double sina, double cosa) => (int)Math.Ceiling(a * cosa + b * sina);

        /// <summary>
        /// Measures ten copies of the character and divides by ten, which keeps a fractional width
        /// that a single integer measurement of one character would lose.
        /// </summary>
        private double MeasureCharWidth(char t)
        {
            string repeated = new(t, 10);
            int width = m_bh(repeated, 0, 10);
            return width / 10.0;
        }

        /// <summary>
        /// Lays out content for repeat-fill (when RepeatIndex isn't -1) and for shrink-to-fit. It
        /// may change flags, lineSpacing, the text itself and the cached width array. It reports
        /// through setHashIfMissingHorizontal whether the cell should show hashes, and through
        /// horizontalScaling how far to shrink. The returned TextLayout2 carries the positions and
        /// the repeat count that AdvanceWrapSegment uses; dbt -1 means no repeat.
        /// </summary>
        private TextLayout2 LayoutWrappedText(
            ref FormatResult content,
            int horz, bool setVerticalBussan, ref int lineSpacing, ref TextFormatFlags flags,
            out bool setHashIfMissingHorizontal, out double horizontalScaling, ref int[] lengthArray, ref int hashIndex, ref int hashHeight)
        {
            // Position of the character to repeat, or -1 when the content has none.
            int offsetStart = content.RepeatIndex;
            // Formatting failed: the cell shows hashes at normal scale, and the flag bits outside
            // the mask are cleared.
            if (!content._success)
            {
                flags &= (TextFormatFlags)4611686018427387903L;
                setHashIfMissingHorizontal = true;
                horizontalScaling = 1;
                return new()
                {
                    _a = 1,
                    _b = 0,
                    dbt = -1
                };
            }

            // shrink is true whenever a repeat position exists; statedShrinkToFit comes from the
            // flags alone.
            bool shrink = !(offsetStart == -1);
            bool statedShrinkToFit = (flags & TextFormatFlags.ShrinkToFit) != 0;
            setHashIfMissingHorizontal = (flags & TextFormatFlags.HashIfMissingHorizontal) != 0;
            string str = content.UnformattedText;

            int iOffsetEnd = str.Length;
            if (shrink | statedShrinkToFit)
            {
                flags &= (TextFormatFlags)4611686018427387903L;
                // The cumulative widths are computed only once and handed back through ref, so a
                // caller that keeps the array skips measuring next time; hashIndex and hashHeight
                // are filled at the same time.
                if (lengthArray == null)
                {
                    lengthArray = GetCharWidths(str, out SizeInt sizeHardWrap, out hashIndex);
                    hashHeight = sizeHardWrap.Height;
                }
                // iEnd indexes the last cumulative width, which is the full text width.
                int iEnd = hashIndex - 1;
                // Text tilted between 0 and 90 degrees is not repeated or shrunk. Only when hashes
                // are requested does it check whether the rotated box's width exceeds lineSpacing.
                if (horz != 0 && Math.Abs(horz) < 90)
                {
                    if (setHashIfMissingHorizontal)
                    {
                        int maxW = lengthArray[iEnd];
                        if (shrink)
                        {
                            maxW -= lengthArray[offsetStart];
                        }
                        double radian = horz * (Math.PI / 180);
                        double sinP = Math.Sin(radian);
                        double cosP = Math.Cos(radian);
                        setHashIfMissingHorizontal = RotatedExtentX(maxW, hashHeight, Math.Abs(sinP), cosP) > lineSpacing;
                    }
                    horizontalScaling = 1;
                    return new()
                    {
                        _a = iOffsetEnd,
                        _b = 0,
                        dbt = -1
                    };
                }
                // For stacked text (255), every character counts as one hashHeight along the line
                // instead of its own width.
                bool stacked = horz == 255;
                if (shrink)
                {
                    if ((flags & TextFormatFlags.VerticalDistributed) != 0)
                    {
                        flags = (flags & (TextFormatFlags)(-288230376151711745L)) | TextFormatFlags.VerticalCenter;
                    }
                    else
                    {
                        flags &= (TextFormatFlags)(-2017612633061982209L);
                    }
                    int before;
                    int repeatWidth;
                    int after;
                    double charWidth = 0;
                    if (stacked)
                    {
                        before = offsetStart * hashHeight;
                        repeatWidth = hashHeight;
                        after = (iEnd - offsetStart) * hashHeight;
                    }
                    else
                    {
                        // Splits the width around the repeat character. For lengthArray
                        // {10,25,33,40}, offsetStart=1 and iEnd=3, this gives before=10, repeat=15
                        // and after=15.
                        before = offsetStart == 0 ? 0 : lengthArray[offsetStart - 1];
                        repeatWidth = lengthArray[offsetStart];
                        after = offsetStart == iEnd ? 0 : lengthArray[iEnd] - repeatWidth;
                        repeatWidth -= before;
                    }
                    int fixedWidth = before + after;
                    // Without setVerticalBussan, lineSpacing is set to the natural width (40 in
                    // the example above), and the text is laid out once, unrepeated, with dbt 1.
                    if (!setVerticalBussan)
                    {
                        lineSpacing = fixedWidth + repeatWidth;
                        setHashIfMissingHorizontal = true;
                        horizontalScaling = 1;
                        return new()
                        {
                            _a = offsetStart,
                            _b = iEnd - offsetStart,
                            dbt = 1
                        };
                    }
                    // A zero-width repeat character would make the integer division below
                    // meaningless, so its width is measured as a fraction instead.
                    if (repeatWidth == 0)
                    {
                        charWidth = MeasureCharWidth(str[offsetStart]);
                    }
                    // Even without any repeat character, the fixed text is longer than the line.
                    if (fixedWidth > lineSpacing)
                    {
                        if (statedShrinkToFit)
                        {
                            setHashIfMissingHorizontal = false;
                            // Shrink-to-fit scales the text down and blanks out the repeat
                            // character with a space.
                            horizontalScaling = ComputeShrinkScale(lineSpacing, fixedWidth);
                            StringBuilder builder = StringBuilderCache.Acquire(str.Length);
                            builder.Append(str);
                            builder[offsetStart] = ' ';
                            content._unformattedText = StringBuilderCache.GetStringAndRelease(builder);
                        }
                        else
                        {
                            horizontalScaling = 1;
                            // Without shrink, a leading repeat character is dropped; elsewhere the
                            // cell falls back to hashes.
                            if (offsetStart == 0)
                            {
                                str = str.Substring(1);
                                content._unformattedText = str;
                            }
                            else
                            {
                                setHashIfMissingHorizontal = true;
                                return new()
                                {
                                    _a = iOffsetEnd,
                                    _b = 0,
                                    dbt = -1
                                };
                            }
                        }
                    }
                    else
                    {
                        horizontalScaling = 1;
                        setHashIfMissingHorizontal = false;
                        // The room left after the fixed text decides the repeat count; in the
                        // example, lineSpacing 100 leaves 75, so 75/15 gives 5 copies.
                        int available = lineSpacing - before - after;
                        int repeatCount = repeatWidth == 0
                            ? (int)Math.Round(available / charWidth, MidpointRounding.AwayFromZero)
                            : available / repeatWidth;
                        // A repeat character at the start or at the end gets its own layout shape,
                        // so the text around it ends up on the correct side.
                        if (offsetStart == 0)
                        {
                            return new()
                            {
                                _a = 0,
                                _b = iOffsetEnd - 1,
                                dbt = repeatCount
                            };
                        }
                        if (offsetStart == iOffsetEnd - 1)
                        {
                            return new()
                            {
                                _a = iOffsetEnd - 1,
                                _b = 0,
                                dbt = repeatCount
                            };
                        }
                        return new()
                        {
                            _a = offsetStart,
                            _b = iOffsetEnd - (offsetStart + 1),
                            dbt = repeatCount
                        };
                    }
                }
                else
                {
                    // Plain shrink-to-fit: the full width (or the stacked height) is compared with
                    // the line, and scaled down only if it doesn't fit.
                    int totalWidth = horz != 255 ? lengthArray[iEnd] : hashIndex * hashHeight;
                    if (totalWidth > lineSpacing)
                    {
                        horizontalScaling = ComputeShrinkScale(lineSpacing, totalWidth);
                    }
                    else
                    {
                        horizontalScaling = 1;
                    }
                }
            }
            else
            {
                // No repeat and no shrink: the text is laid out whole at normal scale, without
                // hashes.
                horizontalScaling = 1;
                setHashIfMissingHorizontal = false;
            }
            return new()
            {
                _a = iOffsetEnd,
                _b = 0,
                dbt = -1
            };
        }

        /// <summary>
        /// Scales to 95 percent of the exact fit, for example 100 over 200 gives 0.475, leaving a
        /// small margin.
        /// </summary>
        private double ComputeShrinkScale(int clippingLength, int hashHeight) => clippingLength * 0.95 / hashHeight;

        /// <summary>
        /// Converts the Color to its ARGB integer and builds the line object from that.
        /// </summary>
        private IntPtr CreateBrush(ref GrapeCity.Spreadsheet.Color textColor, int width, out IntPtr previousObject)
        {
            return CreateBrushFromRgb(textColor.ToArgb(), width, out previousObject);
        }

        private IntPtr CreateBrushFromRgb(int argb, int width, out IntPtr previousObject)
        {
            // Swaps the red and blue bytes into the Windows COLORREF order, for example ARGB
            // 0x00112233 becomes 0x00332211; alpha is dropped.
            int rgb = ((argb & 0xff) << 0x10) | (argb & 0xff00) | ((argb & 0xff0000) >> 0x10);
            // A pen of the given width is created and selected into deviceContext. Both the new
            // handle and the object it replaced are returned, so the caller can restore the old
            // object and delete the pen.
            IntPtr handle = GdiNative.ExtCreatePen(0x10100, width, new LogBrush() { _b = rgb, _c = IntPtr.Zero, _a = 0 }, 0u, null);
            previousObject = GdiNative.SelectObject(deviceContext, handle);
            return handle;
        }

        /// <summary>
        /// Derives the underline thickness (returned through sk), an offset from the font descent,
        /// and a return value that is three thicknesses for the accounting styles and zero
        /// otherwise. For example, descent 4 and thickness 1 give offsets of 3 for single and 1 for
        /// double; accounting styles return 3.
        /// </summary>
        private static int GetUnderlineMetrics(UnderlineStyle Underline, WindowsFont font, int sh, out int sk, out int verticalBoldEmphasisOffset)
        {
            int nSize;
            int thickness;
            switch (Underline)
            {
                case UnderlineStyle.Single:
                    nSize = font.GetUnderlineThickness();
                    verticalBoldEmphasisOffset = font.GetOutlineTextMetric().otmTextMetrics.tmDescent - nSize;
                    thickness = 0;
                    break;

                case UnderlineStyle.Double:
                    nSize = font.GetUnderlineThickness();
                    verticalBoldEmphasisOffset = font.GetOutlineTextMetric().otmTextMetrics.tmDescent - nSize * 3;
                    thickness = 0;
                    break;

                case UnderlineStyle.DoubleAccounting:
                    nSize = font.GetUnderlineThickness();
                    verticalBoldEmphasisOffset = 0;
                    thickness = nSize * 3;
                    break;

                case UnderlineStyle.SingleAccounting:
                    verticalBoldEmphasisOffset = 0;
                    nSize = font.GetUnderlineThickness();
                    thickness = nSize * 3;
                    break;

                default:
                    verticalBoldEmphasisOffset = 0;
                    nSize = 0;
                    thickness = 0;
                    break;
            }
            sk = nSize;
            return thickness;
        }

        /// <summary>
        /// The switch compares the whole flags value, so only flags exactly equal to VerticalCenter
        /// or Bottom give an offset. For example, cy=11 gives 5 for center, 10 for bottom and 0
        /// otherwise.
        /// </summary>
        private int GetVerticalOffset(UnderlineStyle underline, TextFormatFlags flags, int cy)
        {
            switch (flags)
            {
                case TextFormatFlags.VerticalCenter:
                    return (cy - 1) / 2;

                case TextFormatFlags.Bottom:
                    return (cy - 1);
            }
            return 0;
        }

        /// <summary>
        /// Draws the underline for text at angleClockwise, using whatever pen is selected into
        /// deviceContext, such as the one CreateBrushFromRgb selects. First it computes a start
        /// point, an end point and a step between double lines for the angle. Then it draws one or
        /// two lines by style. The accounting styles also push the text origin through ax or ay.
        /// </summary>
        private void DrawUnderline(ref int ax, ref int ay, int sm, int cx, int verticalBoldEmphasisOffset, int angleClockwise, ref UnderlineStyle underline, int nSize, bool noRendering = false)
        {
            IntPtr myDC = deviceContext;

            double radian = angleClockwise * (Math.PI / 180);
            double sin = Math.Sin(radian);
            double cos = Math.Cos(radian);

            int x0 = ax;
            int y0;
            int x1;
            int y1;
            int dx;
            int dy;
            switch (angleClockwise)
            {
                // Horizontal text: the line runs cx to the right at y = ay + sm. A double
                // underline starts higher, by the positive offset plus three thicknesses, so both
                // lines fit below the text.
                case 0:
                    if (underline == UnderlineStyle.Double)
                    {
                        y0 = sm - Math.Max(0, verticalBoldEmphasisOffset) - nSize * 3;
                    }
                    else
                    {
                        y0 = sm;
                    }
                    x1 = x0 + cx;
                    y0 += ay;
                    y1 = y0;
                    dy = nSize * 2;
                    dx = 0;
                    break;

                // For text at 90 the underline runs upward by cx along x, offset by sm; for -90 it
                // runs downward and is offset the other way.
                case 90:
                    if (underline == UnderlineStyle.Double)
                    {
                        x0 += sm - Math.Max(0, verticalBoldEmphasisOffset) - nSize * 3;
                    }
                    else
                    {
                        x0 += sm;
                    }
                    x1 = x0;
                    y0 = ay;
                    y1 = y0 - cx;
                    dy = 0;
                    dx = nSize * 2;
                    break;

                case -90:
                    if (underline == UnderlineStyle.Double)
                    {
                        x0 -= sm - Math.Max(0, verticalBoldEmphasisOffset);
                    }
                    else
                    {
                        x0 -= nSize * 3 - 1 + sm;
                    }
                    x1 = x0;
                    y0 = ay;
                    y1 = y0 + cx;
                    dy = 0;
                    dx = nSize * 2;
                    break;

                // Tilted text: the offset below the baseline is rotated into x and y. The end
                // point drops by cx times the tangent, for example cx=100 at 30 degrees gives a
                // rise of 58. The second line's step is two thicknesses rotated the same way.
                default:
                    int horizontalUnderline;
                    switch (underline)
                    {
                        case UnderlineStyle.SingleAccounting:
                            horizontalUnderline = sm - nSize;
                            break;

                        case UnderlineStyle.DoubleAccounting:
                            horizontalUnderline = sm - nSize * 3;
                            break;

                        default:
                            horizontalUnderline = sm;
                            break;
                    }
                    if (underline == UnderlineStyle.Double)
                    {
                        int correction = (int)Math.Round(verticalBoldEmphasisOffset / sin, MidpointRounding.AwayFromZero);
                        x0 += (int)Math.Round(horizontalUnderline * sin + correction, MidpointRounding.AwayFromZero);
                        y0 = ay + (int)Math.Round((horizontalUnderline - verticalBoldEmphasisOffset) * cos, MidpointRounding.AwayFromZero);
                    }
                    else
                    {
                        x0 += (int)Math.Round(horizontalUnderline * sin, MidpointRounding.AwayFromZero);
                        y0 = ay + (int)Math.Round(horizontalUnderline * cos, MidpointRounding.AwayFromZero);
                    }
                    x1 = x0 + cx;
                    y1 = y0 - (int)Math.Round(cx * sin / cos, MidpointRounding.AwayFromZero);
                    dy = (int)Math.Round(nSize * 2 * cos, MidpointRounding.AwayFromZero);
                    dx = (int)Math.Round(nSize * 2 * sin, MidpointRounding.AwayFromZero);
                    break;
            }

            switch (underline)
            {
                // Double draws the computed line, then the same line shifted by one step.
                case UnderlineStyle.Double:
                    if (!noRendering)
                    {
                        GdiNative.MoveToEx(myDC, x0, y0, IntPtr.Zero);
                        GdiNative.LineTo(myDC, x1, y1);
                    }
                    y0 += dy; y1 += dy;
                    x0 += dx; x1 += dx;
                    if (!noRendering)
                    {
                        GdiNative.MoveToEx(myDC, x0, y0, IntPtr.Zero);
                        GdiNative.LineTo(myDC, x1, y1);
                    }
                    break;

                // For horizontal text, accounting styles set underline to None through ref and
                // move ay down by three thicknesses. Other angles move ax sideways instead.
                case UnderlineStyle.SingleAccounting:
                    if (angleClockwise == 0)
                    {
                        underline = UnderlineStyle.None;
                        ay += nSize * 3;
                    }
                    else if (angleClockwise == -90)
                    {
                        ax -= nSize;
                    }
                    else
                    {
                        ax += nSize;
                    }
                    if (!noRendering)
                    {
                        GdiNative.MoveToEx(myDC, x0, y0, IntPtr.Zero);
                        GdiNative.LineTo(myDC, x1, y1);
                    }
                    break;

                // DoubleAccounting draws a second line one step away, and shifts the origin by
                // three thicknesses where SingleAccounting shifts it by one.
                case UnderlineStyle.DoubleAccounting:
                    if (angleClockwise == 0)
                    {
                        underline = UnderlineStyle.None;
                        ay += nSize * 3;
                    }
                    else if (angleClockwise == -90)
                    {
                        ax -= nSize * 3;
                    }
                    else
                    {
                        ax += nSize * 3;
                    }
                    if (!noRendering)
                    {
                        GdiNative.MoveToEx(myDC, x0, y0, IntPtr.Zero);
                        GdiNative.LineTo(myDC, x1, y1);
                    }
                    y0 += dy; y1 += dy;
                    x0 += dx; x1 += dx;
                    if (!noRendering)
                    {
                        GdiNative.MoveToEx(myDC, x0, y0, IntPtr.Zero);
                        GdiNative.LineTo(myDC, x1, y1);
                    }
                    break;
            }
        }

        /// <summary>
        /// Turns a TextLayout2 into one drawable segment (start and length) and the flags to draw
        /// it with. The layout and content may be changed on the way. Returns true only when a
        /// leading repeat character with a repeat count of zero leaves nothing to draw.
        /// </summary>
        private bool AdvanceWrapSegment(ref TextLayout2 layout, ref FormatResult content, TextFormatFlags baseFlags, int angle, ref TextFormatFlags flags, out int start, out int length)
        {
            // A dbt of zero or more means repeat-fill layout is still pending.
            if (layout.dbt >= 0)
            {
                // When _b is nonzero, the segment after the repeat position is produced, aligned
                // to the right, or to the bottom for rotated text.
                if (layout._b != 0)
                {
                    start = layout._a + 1;
                    length = layout._b;
                    if (angle != 0)
                    {
                        flags = (flags & (TextFormatFlags)(-1441151880758558733L)) | TextFormatFlags.Bottom;
                    }
                    else
                    {
                        flags = (flags & (TextFormatFlags)(-792633534417207300L)) | TextFormatFlags.Right;
                    }
                }
                else
                {
                    if (layout.dbt != 1)
                    {
                        int hashOffset = layout._a;
                        // A repeat count of zero cuts the text off right after the repeat
                        // position; at position 0 that leaves nothing, so an empty segment is
                        // returned.
                        if (layout.dbt == 0)
                        {
                            if (hashOffset != 0)
                            {
                                content._unformattedText = content.UnformattedText.Substring(0, hashOffset + 1);
                            }
                            else
                            {
                                start = length = 0;
                                return true;
                            }
                        }
                        else
                        {
                            // The repeat character is written dbt times in total. For example,
                            // "ab*" with _a=2 and dbt=3 becomes "ab***" with length 5; a repeat at
                            // position 0 becomes dbt copies alone.
                            content._unformattedText = hashOffset != 0 ? content.UnformattedText.Substring(0, hashOffset + 1) + new string(content._repeatChar, layout.dbt - 1) : new string(content._repeatChar, layout.dbt);
                        }
                        length = layout._a + layout.dbt;
                    }
                    else
                    {
                        // A dbt of 1 draws the text through the repeat position unchanged, one
                        // copy.
                        length = layout._a + 1;
                    }
                    start = 0;
                    // Flags are rebuilt from baseFlags: bottom alignment for 90, the vertical mask
                    // for -90, and the horizontal mask for other angles.
                    if (angle != -90)
                    {
                        if (angle == 90)
                        {
                            flags = (baseFlags & (TextFormatFlags)(-1441151880758558733L)) | TextFormatFlags.Bottom;
                        }
                        else
                        {
                            flags = baseFlags & (TextFormatFlags)(-792633534417207300L);
                        }
                    }
                    else
                    {
                        flags = baseFlags & (TextFormatFlags)(-1441151880758558733L);
                    }
                    // Marks the repeat as consumed, so a later call takes the plain branch and
                    // returns the first _a characters.
                    layout.dbt = -1;
                }
            }
            else
            {
                // No repeat: one segment from the start with length _a.
                start = 0;
                length = layout._a;
            }
            return false;
        }

        /// <summary>
        /// In vertical mode every non-ASCII character counts as a word character. Otherwise the
        /// ideographic space, OtherPunctuation, '[' and ']' are excluded, and any other character
        /// is decided by whether its Unicode category's bit is set in the mask.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static bool IsWordChar(char c, bool vert)
        {
            if (vert && c > 0x7f)
            {
                return true;
            }
            var cat = char.GetUnicodeCategory(c);
            if (cat == UnicodeCategory.SpaceSeparator && c == (char)0x3000) return false;// 全角文字として扱う 

            switch (cat)
            {
                case UnicodeCategory.OtherPunctuation:
                    return false;
                case UnicodeCategory.OpenPunctuation:
                    if (c == '[') return false;
                    break;
                case UnicodeCategory.ClosePunctuation:
                    if (c == ']') return false;
                    break;
            }
            // The category's enum value selects one bit of the mask, so adding or removing a
            // category means changing that constant.
            var n = (int)cat;
            return (536672256 & (1 << n)) > 0;
        }

        /// <summary>
        /// Below 0x100, space, the C0 controls up to 0x1f and 0x7f through 0x9f count as white
        /// space. Above that, space separators other than the ideographic space count, as do line
        /// and paragraph separators.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static bool IsWhiteSpaceChar(char c)
        {
            if (c <= 0xff)
            {
                // The unsigned subtraction makes anything below 0x7f wrap to a huge value, so only
                // 0x7f..0x9f pass that test; 0xA0 gives 0x21 and fails.
                return c == ' ' || c <= 0x1f || (uint)(c - 0x7f) <= 0x20u;
            }
            else
            {
                switch (char.GetUnicodeCategory(c))
                {
                    case UnicodeCategory.SpaceSeparator: return c != '　';
                    case UnicodeCategory.LineSeparator:
                    case UnicodeCategory.ParagraphSeparator:
                        return true;
                    default: return false;
                }
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Convenience overload: wraps a plain string in a FormatResult and draws it. The workbook
        /// must be a Workbook, because the cast throws InvalidCastException for any other
        /// IWorkbook.
        /// </summary>
        public void DrawText(IWorkbook workbook, string text, Rect rect, ref TextPaintingData textPainting, TextFormatFlags textFormatFlags = TextFormatFlags.Default)
        {
            // Null or empty text returns before any device context is acquired.
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            FormatResult fr = FormatResult.Default;
            fr._unformattedText = text;
            this.DrawText((Workbook)workbook, ref fr, ref rect, ref textPainting, textFormatFlags);
        }

        #region Public Method

        /// <summary>
        /// Rich-text drawing is needed when the font has a nonzero vertical alignment and the
        /// workbook's RichTextEdit feature is off.
        /// </summary>
        private bool ShouldUseRichText(Workbook workbook, ref TextPaintingData textPainting)
        {
            return textPainting.Font._fontVerticalAlign != 0 && !workbook.CompatibleFeatures.RichTextEdit;
        }

        /// <summary>
        /// セルのテキストを描画します。
        /// </summary>
        public void DrawText(Workbook workbook, ref FormatResult content, ref Rect rect, ref TextPaintingData textPainting, TextFormatFlags textFormatFlags = TextFormatFlags.Default)
        {
            // Despite its name, this holds the text rotation that chooses the drawing path below.
            int incrementedPosition = textPainting.TextRotation;

            NormalizeTextFlags(ref textFormatFlags);

            // The HDC acquired here is held for the whole call and released at the end, after its
            // clip region is cleared.
            IntPtr hdc = this.GetHdc(true);

            var richText = content._richText;
            // Content that already carries rich text skips the plain paths and goes straight to
            // DrawRichText; other content becomes rich text when ShouldUseRichText says so.
            if (richText == null)
            {
                if (this.ShouldUseRichText(workbook, ref textPainting))
                {
                    richText = new RichText(content._unformattedText);
                    richText.Format(ref textPainting.Font);
                }
                else
                {
                    double fontSize = textPainting.Font.Size;
                    // The zoomed size is written into textPainting only for the drawing call and
                    // restored afterwards, so the caller's font size is unchanged on return.
                    if (textPainting.ZoomFactor != 1.0)
                    {
                        textPainting.Font.Size = ZoomFontSize(fontSize, textPainting.ZoomFactor);
                    }
                    switch (incrementedPosition)
                    {
                        case 0:
                            DrawFormattedText(hdc, ref content, ref rect, ref textPainting, textFormatFlags, workbook, true);
                            break;

                        case 90:
                        case -90:
                            if (textPainting.IgnoreMultipleLinesIndent)
                            {
                                Rectangle cellRect1 = new Rectangle(
                                    rect.LeftEdge,
                                    rect.TopEdge,
                                    rect.RightEdge,
                                    rect.BottomEdge);
                                // With IgnoreMultipleLinesIndent, the rectangle is rotated for 90
                                // and -90, and the rotated version is written back to the caller's
                                // rect through ref.
                                GeometryHelper.Rotate90(ref cellRect1);
                                rect = cellRect1.ToRect();
                                DrawFormattedText(hdc, ref content, ref rect, ref textPainting, textFormatFlags, workbook, true);
                            }
                            else
                            {
                                DrawFormattedText(hdc, ref content, ref rect, ref textPainting, textFormatFlags, workbook, true);
                            }
                            break;

                        // 255 marks stacked text, drawn one character per line.
                        case 255:
                            DrawStackedText(hdc, ref content, ref rect, ref textPainting, textFormatFlags, workbook, true);
                            break;

                        // Every angle other than 0, ±90 and 255 is tilted text.
                        default:
                            DrawText2(hdc, ref content, ref rect, ref textPainting, textFormatFlags, workbook, true);
                            break;
                    }
                    textPainting.Font.Size = fontSize;
                }
            }
            if (richText != null)
            {
                DrawRichText(ref hdc, richText, ref rect, ref textPainting, textFormatFlags, workbook);
            }
            // The selection is cleared through SelectClipRgn before the device context is released.
            GdiNative.SelectClipRgn(hdc, IntPtr.Zero);
            this.ReleaseHdc();
        }

        #endregion

        /// <summary>
        /// Copies count characters from start. Every '\r' is dropped, and '\n' is put before each
        /// later character that is not '\r'; a '\n' in the input becomes just that separator.
        /// Trace: "ab" gives "a\nb", and "a\r\nb" gives "a\n\nb".
        /// </summary>
        [SecuritySafeCritical]
        private unsafe string NormalizeNewlines(char* ptr, int start, int count)
        {
            // At most two output characters per input character, so this capacity holds the whole
            // result without growing.
            StringBuilder builder = StringBuilderCache.Acquire(count * 2);
            char c = ptr[start];
            if (c != '\r')
            {
                builder.Append(c);
            }
            for (int i = start + 1, end = start + count; i < end; i++)
            {
                c = ptr[i];
                if (c == '\r')
                {
                    continue;
                }
                builder.Append('\n');
                if (c != '\n')
                {
                    builder.Append(c);
                }
            }
            return StringBuilderCache.GetStringAndRelease(builder);
        }

        /// <summary>
        /// Counts the characters in the range other than '\r', which is the number of characters
        /// NormalizeNewlines copies.
        /// </summary>
        [SecuritySafeCritical]
        private unsafe int CountLineChars(char* ptr, int start, int count)
        {
            int result = 0;
            for (int i = start, end = start + count; i < end; i++)
            {
                if (ptr[i] != '\r')
                {
                    result++;
                }
            }
            return result;
        }
    }
}
