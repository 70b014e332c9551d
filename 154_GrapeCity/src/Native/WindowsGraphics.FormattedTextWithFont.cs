/*
 * Draws single-line GDI text made of a prefix, one character repeated to fill space, and a suffix,
 * at 0, 90 or other rotation angles, with optional underline. It also handles font swaps for
 * superscript and subscript and finds the largest ascent across a range of text blocks.
 * DrawFormattedText takes cumulative advance positions from the caller and returns the occupied
 * vertical span through its bounds argument. ApplyScriptAlignment replaces the caller's font
 * through its ref parameter, so the caller ends up holding the new font.
 */
using System;
using System.Runtime.CompilerServices;
using GrapeCity.Drawing;
using static GrapeCity.Spreadsheet.UI.RichTextLayout;
using GrapeCity.Spreadsheet;

namespace GrapeCity.Native
{
    public partial class WindowsGraphics : IDisposable
    {
        /// <summary>
        /// Reads positions as cumulative end offsets per character: the repeated character sits at
        /// index PrefixLength and the suffix follows it. Vertical and horizontal alignment place
        /// the start point, and the prefix, repeated run and suffix are then drawn in sequence,
        /// each moving the pen along the text direction. With the Layout flag nothing is drawn, but
        /// bounds still receives the top and height.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        private unsafe void DrawFormattedText(IntPtr hdc, WindowsFont font, ref FormatResult result, ref TextLayout2 layout, int angle, UnderlineStyle underline, int[] positions, int lineHeight, ref Rect clipRect, ref Rect bounds, TextFormatFlags flags, Color color)
        {
            bool layoutOnly = (flags & TextFormatFlags.Layout) != 0;
            int top;
            int height = bounds.Height;
            bool rotated = angle != 0;
            bool rotated90 = angle == 90;
            int prefixLength = layout.PrefixLength;
            int suffixLength = layout.SuffixLength;
            // The prefix width is the end offset of its last character, so an empty prefix has
            // width 0.
            int prefixWidth = ((prefixLength != 0) ? positions[prefixLength - 1] : 0);
            int repeatCount = layout.dbt;
            int end = prefixLength + suffixLength;
            int charWidth = positions[prefixLength];
            int suffixWidth = positions[end] - charWidth;
            // Turns the cumulative offset into the repeated character's own width. For example,
            // positions[1]=10 and positions[2]=16 with one prefix character give prefixWidth 10
            // and charWidth 6.
            charWidth -= prefixWidth;
            int repeatWidth = charWidth * repeatCount;
            // A zero measured width with repeats requested falls back to a direct measurement; for
            // example, 3 repeats of a 2.5-wide character round to 8.
            if (charWidth == 0 && repeatCount > 0)
            {
                string unformattedText = result.UnformattedText;
                double width = MeasureCharWidth(unformattedText[prefixLength]);
                repeatWidth = (int)Math.Round((double)repeatCount * width, MidpointRounding.AwayFromZero);
            }
            int totalWidth = prefixWidth + suffixWidth + repeatWidth;
            int underlineExtent;
            int underlineThickness;
            int underlineOffset;
            if (underline == UnderlineStyle.None)
            {
                underlineOffset = underlineThickness = underlineExtent = 0;
            }
            else
            {
                underlineExtent = GetUnderlineMetrics(underline, font, lineHeight, out underlineThickness, out underlineOffset);
            }
            int textY;
            switch (flags & TextFormatFlags.VerticalMask)
            {
                case TextFormatFlags.Bottom:
                    // At 90 degrees the text runs upward from its start point, so for bottom
                    // alignment the start point is the bottom edge itself. Other angles run
                    // downward, so the whole run length is subtracted.
                    textY = ((!rotated) ? (bounds.BottomEdge - (lineHeight + underlineExtent)) : ((!rotated90) ? (bounds.BottomEdge - totalWidth) : bounds.BottomEdge));
                    break;
                case TextFormatFlags.VerticalCenter:
                    textY = ((!rotated) ? ((bounds.TopEdge + bounds.BottomEdge - (lineHeight + underlineExtent)) / 2) : ((!rotated90) ? ((bounds.TopEdge + bounds.BottomEdge - totalWidth) / 2) : ((bounds.TopEdge + bounds.BottomEdge + totalWidth) / 2)));
                    break;
                default:
                    // Top alignment at 90 degrees starts one run length below the top, because the
                    // text grows upward from there.
                    textY = ((!rotated90) ? bounds.TopEdge : (bounds.TopEdge + totalWidth));
                    break;
            }
            top = textY;
            if (!rotated)
            {
                // Only unrotated text reports a height equal to the line plus underline; rotated
                // text keeps the original bounds height.
                height = underlineExtent + lineHeight;
            }
            int textX;
            switch (flags & TextFormatFlags.HorizontalMask)
            {
                case TextFormatFlags.Right:
                    textX = ((!rotated90) ? ((!rotated) ? bounds.LeftEdge : bounds.RightEdge) : (bounds.RightEdge - (lineHeight + underlineExtent)));
                    break;
                case TextFormatFlags.HorizontalCenter:
                    textX = ((!rotated) ? ((bounds.LeftEdge + bounds.RightEdge - totalWidth) / 2) : ((!rotated90) ? ((bounds.LeftEdge + bounds.RightEdge + (lineHeight + underlineExtent)) / 2) : ((bounds.LeftEdge + bounds.RightEdge - (lineHeight + underlineExtent)) / 2)));
                    break;
                default:
                    // Rotations other than 90 are offset by one line height, because for those
                    // angles the glyphs extend toward smaller x from the start point.
                    textX = ((!rotated || rotated90) ? bounds.LeftEdge : (bounds.LeftEdge + (lineHeight + underlineExtent)));
                    break;
            }
            // Alignment 0 anchors output at the top-left of the reference point, which the offset
            // arithmetic above assumes.
            int oldAlign = GdiNative.SetTextAlign(hdc, 0);
            fixed (char* chars = result.UnformattedText)
            {
                int startX = textX;
                int startY = textY;
                if (prefixLength != 0)
                {
                    if (!layoutOnly)
                    {
                        DrawJustifiedRuns(hdc, textX, textY, ref clipRect, chars, prefixLength, 0, result._dynamicSpacePositions, positions);
                    }
                    // The pen moves along the text direction: up for 90 degrees, down for other
                    // angles, and right when unrotated.
                    if (rotated90)
                    {
                        textY -= prefixWidth;
                    }
                    else if (rotated)
                    {
                        textY += prefixWidth;
                    }
                    else
                    {
                        textX += prefixWidth;
                    }
                }
                if (repeatCount != 0)
                {
                    // The repeated character is drawn in a single ExtTextOut call using a string
                    // of repeatCount copies.
                    string repeated = new string(chars[prefixLength], repeatCount);
                    if (!layoutOnly)
                    {
                        GdiNative.ExtTextOut(hdc, textX, textY, DrawTextOptions.Clipped, ref clipRect, repeated, repeatCount, IntPtr.Zero);
                    }
                    if (rotated90)
                    {
                        textY -= repeatWidth;
                    }
                    else if (rotated)
                    {
                        textY += repeatWidth;
                    }
                    else
                    {
                        textX += repeatWidth;
                    }
                }
                if (suffixLength != 0)
                {
                    // With right alignment and no rotation, the prefix and fill start at the left
                    // edge while the suffix is pinned flush to the right edge.
                    if ((flags & TextFormatFlags.HorizontalMask) == TextFormatFlags.Right && !rotated90 && !rotated)
                    {
                        textX = bounds.RightEdge - suffixWidth;
                    }
                    // The suffix begins one past the prefix because the repeated character
                    // occupies a single index, so positions and dynamic space lookups are offset
                    // by this amount.
                    int suffixStart = prefixLength + 1;
                    if (!layoutOnly)
                    {
                        DrawJustifiedRuns(hdc, textX, textY, ref clipRect, chars + suffixStart, suffixLength, suffixStart, result._dynamicSpacePositions, positions);
                    }
                }
                if (underline != UnderlineStyle.None)
                {
                    // The brush is selected only while the underline is drawn; afterwards the
                    // previous object is restored and then the brush is deleted.
                    IntPtr brush = CreateBrush(ref color, underlineThickness, out var oldObject);
                    DrawUnderline(ref startX, ref startY, lineHeight, prefixWidth + repeatWidth + suffixWidth, underlineOffset, angle, ref underline, underlineThickness, layoutOnly);
                    GdiNative.SelectObject(hdc, oldObject);
                    GdiNative.DeleteObject(brush);
                }
            }
            // A previous alignment of 0 already matches the value set above, so it is restored
            // only when it differed.
            if (oldAlign != 0)
            {
                GdiNative.SetTextAlign(hdc, oldAlign);
            }
            bounds.Y = top;
            bounds.Height = height;
        }

        /// <summary>
        /// The ascent, descent and external leading outputs describe the font as passed in, before
        /// any swap. For superscript or subscript the font is disposed and replaced with a smaller
        /// one, and the return value is the baseline shift: negative (upward) for superscript and
        /// positive for subscript. Other alignments return 0 and leave the font unchanged.
        /// </summary>
        private int ApplyScriptAlignment(ref WindowsFont font, ref Font fontInfo, VerticalTextAlignment alignment, out int ascent, out int descent, out int externalLeading)
        {
            ascent = font.GetAscent();
            descent = font.GetDescent();
            externalLeading = font.GetOutlineTextMetric().otmTextMetrics.tmExternalLeading;
            int result;
            switch (alignment)
            {
                case VerticalTextAlignment.Superscript:
                    {
                        double scale = font.GetLineHeight();
                        scale = font.GetOutlineTextMetric().otmptSuperscriptSize.Height / scale;
                        result = -font.GetOutlineTextMetric().otmptSuperscriptOffset.Height;
                        // The size ratio is rounded up to a multiple of one sixth and the
                        // resulting size up to a half point. For example, a ratio of 0.6 at size
                        // 11 gives 4/6 × 11 = 7.33, which rounds to 7.5.
                        fontInfo._fontSize = Math.Ceiling(Math.Ceiling(scale * 6.0) / 6.0 * fontInfo._fontSize * 2.0) / 2.0;
                        font.Dispose();
                        font = GetWindowsFont(fontInfo, 0, true);
                        break;
                    }
                case VerticalTextAlignment.Subscript:
                    {
                        double scale = font.GetLineHeight();
                        scale = font.GetOutlineTextMetric().otmptSubscriptSize.Height / scale;
                        result = font.GetOutlineTextMetric().otmptSubscriptOffset.Height;
                        fontInfo._fontSize = Math.Ceiling(Math.Ceiling(scale * 6.0) / 6.0 * fontInfo._fontSize * 2.0) / 2.0;
                        font.Dispose();
                        font = GetWindowsFont(fontInfo, 0, true);
                        break;
                    }
                default:
                    result = 0;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Returns the largest block ascent in the range [start, end), each one measured above
        /// baseAscent. An empty range returns 0.
        /// </summary>
        private int GetTotalAscent(TextBlock[] blocks, int start, int end, int baseAscent)
        {
            int maxAscent = 0;
            for (int i = start; i < end; i++)
            {
                AccumulateAscent(ref blocks[i], baseAscent, ref maxAscent);
            }
            return maxAscent;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void AccumulateAscent(ref TextBlock block, int ascent, ref int maxAscent)
        {
            // A block with a zero baseline offset contributes only its regular ascent. A shifted
            // block contributes whichever is taller, its regular ascent or its top height.
            if (block.BaselineOffset == 0)
            {
                ascent += block.RegularAscent;
            }
            else
            {
                ascent += Math.Max(block.RegularAscent, block.TopHeight);
            }
            if (maxAscent < ascent)
            {
                maxAscent = ascent;
            }
        }
    }
}
