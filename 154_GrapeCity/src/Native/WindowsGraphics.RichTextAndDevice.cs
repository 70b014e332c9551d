/*
 * Lays out rich text (runs of text, pictures and line breaks) against a GDI device context and
 * draws the result, either horizontally or as vertical columns, and also manages the device
 * handle, DPI caches and a print mapping mode for WindowsGraphics. LayoutRichText builds the
 * blocks, and LayoutTextLine and LayoutVerticalLine each fill one line starting at p_startIndex
 * and advance it, splitting a run that overflows the line. AlignLineBounds then fixes each
 * horizontal line's vertical positions. DrawRichText may first measure through MeasureRichTextSize
 * to lower the zoom, then lays out and hands the layout to DrawLayout, which clips, draws and
 * disposes it. Device access is paired throughout: each GetHdc is matched by ReleaseHdc,
 * AcquireDevice by ReleaseDevice, and StartGdiPrinting by StopGdiPrinting.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.UI;
using System;

namespace GrapeCity.Native
{
    public partial class WindowsGraphics : IDisposable
    {
        /// <summary>
        /// Flag passed to TextDrawer.DrawText when only measuring: each caller starts from a rect
        /// at the origin with maximum size and then reads the rect's Width as the width of the
        /// string.
        /// </summary>
        const uint DrawTextCalcRectNoPrefix = 0x0C00;

        /// <summary>
        /// Flag used to draw a horizontal run without justification straight into the block's
        /// bounds.
        /// </summary>
        const uint DrawTextNoPrefix = 0x0800;

        /// <summary>
        /// Flag used for every draw call in the vertical layout, where each block or character is
        /// drawn into a column-wide rect.
        /// </summary>
        const uint DrawTextCenterNoPrefix = 0x0801;

        /// <summary>
        /// Index values passed to GetDeviceCaps; the X and Y logical-pixel values feed DeviceDpiX
        /// and DeviceDpiY, and the Y value also feeds GetScreenDpi.
        /// </summary>
        const int DeviceCapsLogPixelsX = 88;

        const int DeviceCapsLogPixelsY = 90;

        /// <summary>
        /// Physical page size indices, read only by StartGdiPrinting to set the window and viewport
        /// extents.
        /// </summary>
        const int DeviceCapsPhysicalWidth = 110;

        const int DeviceCapsPhysicalHeight = 111;

        /// <summary>
        /// Lays out one horizontal line from p_startIndex: each block gets left and right edges
        /// while x advances, and the ascent of text blocks is gathered into lineHeight. The line
        /// ends at a line break when wrapping, or once a block reaches the right edge when
        /// shrinkFit is set. When wrapping and x ends past the right edge, the last run is cut at a
        /// break point and the rest is inserted as a new block that starts the next line.
        /// AlignLineBounds then places the line vertically and moves y, and p_startIndex is left on
        /// the first block of the next line.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        unsafe void LayoutTextLine(IntPtr p_hdcApproximate, char* p_pText, Rect p_rect, bool wrap, bool shrinkFit, bool isCJK, ref DynamicArray<RichTextLayout.TextBlock> p_textBlocks, ref int p_startIndex, ref int x, ref int y, out int lineHeight)
        {
            // Cached backing array of the DynamicArray; it has to be read again after
            // p_textBlocks.Insert, which can replace it.
            var textBlocks = p_textBlocks._innerArray;
            lineHeight = 0;
            var i = p_startIndex;
            bool wrapped = false;
            // Bounded by _size rather than the array length, because the backing array can hold
            // unused slots past the last block.
            for (int count = p_textBlocks._size - 1; i <= count; ++i)
            {
                int desiredSize = 0;
                switch (textBlocks[i].Type)
                {
                    case RichTextBlockType.Picture:
                        // Taken by ref so the edge writes below land in the array element itself.
                        ref var bounds = ref textBlocks[i].Bounds;
                        desiredSize = x + bounds.Width;
                        bounds.LeftEdge = x;
                        bounds.RightEdge = desiredSize;
                        x = desiredSize;
                        bounds.BottomEdge = y + bounds.Height;
                        bounds.TopEdge = y;
                        break;
                    case RichTextBlockType.LineBreak:
                        // A line break has zero width at the current x.
                        textBlocks[i].Bounds.LeftEdge = textBlocks[i].Bounds.RightEdge = x;
                        if (!wrap)
                        {
                            // With wrapping off, a line break does not end the line: layout
                            // carries on along the same line, and the shrinkFit edge test below is
                            // skipped for it.
                            continue;
                        }

                        //打开了自动换行，换行完成，退出循环
                        AccumulateAscent(ref textBlocks[i], y, ref lineHeight);
                        // The break after the switch only leaves the switch, so the flag carries
                        // the exit out to the loop test below.
                        wrapped = true;
                        break;
                    default:
                        {
                            // For example, x = 10 and a run 30 wide give desiredSize = 40, which
                            // becomes the right edge and the next x.
                            desiredSize = x + textBlocks[i].Bounds.Width;

                            //斜体矫正
                            int italicOverhang = 0;
                            // A non-zero tmItalic marks an italic font: the overhang of the run's
                            // last character, p_pText[End], is rounded up and added to the width
                            // so the slanted glyph is not cut off by the next block.
                            var otm = textBlocks[i].Font.GetOutlineTextMetric();
                            if (otm.otmTextMetrics.tmItalic != 0)
                            {
                                italicOverhang = (int)Math.Ceiling(
                                        textBlocks[i].Font.GetCharOverhang(p_hdcApproximate, p_pText[textBlocks[i].End], true));
                                //补偿溢出的宽度
                                desiredSize += italicOverhang;
                            }

                            // Stored on the block as 0 for upright text, so a value from an
                            // earlier layout does not linger.
                            textBlocks[i].ItalicOverhang = italicOverhang;
                            textBlocks[i].Bounds.LeftEdge = x;
                            textBlocks[i].Bounds.RightEdge = x = desiredSize;
                            // Unlike pictures, runs add their ascent to lineHeight;
                            // AlignLineBounds later uses it to place every block on the line.
                            AccumulateAscent(ref textBlocks[i], y, ref lineHeight);
                            break;
                        }
                }

                if (wrapped)
                {
                    break;
                }

                //右边超出的判断
                if (desiredSize >= p_rect.RightEdge && shrinkFit)
                {
                    ++i;
                    break;
                }
            }

            // i points at the line break. The line is aligned over [p_startIndex, i), which leaves
            // out the break unless it is the only block, and the next line starts just after the
            // break.
            if (wrapped)
            {
                AlignLineBounds(textBlocks, p_startIndex, i, lineHeight, ref y);
                p_startIndex = i + 1;
                return;
            }

            // If the loop ran through every block, i equals the block count, and i - 1 is the last
            // block placed on this line.
            if (wrap)
            {
                //换行处理
                if (x == p_rect.RightEdge)
                {
                    //正好换行
                    if (i < textBlocks.Length && textBlocks[i].Type == RichTextBlockType.LineBreak)
                    {
                        ++i;
                    }
                }
                else if (x > p_rect.RightEdge)
                {
                    //越界
                    int k = i - 1;
                    var textBlock = textBlocks[k];
                    if (textBlock.Type == RichTextBlockType.Run &&
                        (p_startIndex < k || textBlock.Length > 1))
                    {
                        //改变 SubText
                        GdiNative.SelectObject(p_hdcApproximate, textBlock.Font.handle);

                        // Measuring restarts from the run's left edge; iW is the width left on the
                        // line, for example RightEdge 100 and X 70 give iW = 30.
                        x = textBlock.Bounds.X;
                        var i_3 = textBlock.Start;
                        var iW = p_rect.RightEdge - x;
                        // iWLen is used below as the number of the run's characters that fit
                        // within iW.
                        var w_3 = GetCharPositions(&p_pText[i_3], textBlock.Length, iW, out int iWLen, out int outESize);
                        // No character fits. If earlier blocks share the line, the whole run moves
                        // to the next line and lineHeight is recomputed without it; if the run is
                        // alone, one character is measured with unlimited width so that at least
                        // one is placed.
                        if (iWLen == 0)
                        {
                            if (p_startIndex < k)
                            {
                                //最后一个字符已经超出边界，此时用前面的字符做Textblock
                                i = k;
                                lineHeight = GetTotalAscent(textBlocks, p_startIndex, k, y);
                                goto EndDef;
                            }

                            w_3 = GetCharPositions(&p_pText[i_3], 1, int.MaxValue, out iWLen, out outESize);
                        }

                        // j starts just past the characters that fit. The empty loop below walks j
                        // back while IsWordChar is false for p_pText[j], stopping at the run start
                        // or at the first character where it is true.
                        var j = i_3 + iWLen;
                        int charactersFit = j;   //保存可以显示的最大字符数
                        //根据宽度 iWLen 递减 j 然后发现断词点时截断
                        for (; j > i_3 && !IsWordChar(p_pText[j], isCJK); --j) ;
                        // No break point inside the run, and the line holds an earlier text block.
                        // If IsWordChar is true for that block's last character, the whole run is
                        // pushed to the next line: --i makes i equal k.
                        if (j == i_3 && p_startIndex != k && textBlocks[k - 1].Picture == null)
                        {
                            var prevTextBlock = textBlocks[k - 1];
                            if (IsWordChar(p_pText[prevTextBlock.End], isCJK))
                            {
                                //如果上一个 Textblock 的最后一个字符不是断词符，退回不显示
                                --i;
                                goto EndDef;
                            }
                        }

                        if (j > i_3)
                        {
                            // Cut at j: if p_pText[j] is white space the run ends before it,
                            // otherwise it keeps j itself but never more than charactersFit. With
                            // i_3 = 0 and charactersFit = 7, a stop at j = 5 gives 5 on white
                            // space, else min(7, 6) = 6.
                            iWLen = (char.IsWhiteSpace(p_pText[j]) ? j : Math.Min(charactersFit, j + 1)) - i_3;
                        }
                        else if (iWLen == 1 && p_startIndex == k && textBlock.Length == 1)
                        {
                            //如果iW特别小，连一个字符都显示不下
                            goto EndDef;
                        }

                        // Measures the chosen prefix with the run's font, which was selected
                        // above, to get its real drawn width.
                        Rect calcRect = new Rect(0, 0, int.MaxValue, int.MaxValue);
                        TextDrawer.DrawText(p_hdcApproximate, &p_pText[i_3], iWLen, ref calcRect, DrawTextCalcRectNoPrefix, null);

                        // While the prefix is still wider than iW, it is shortened. With no break
                        // point (shouldGuardW) one character is dropped per pass; otherwise
                        // FindBreakIndex jumps back to an earlier break, and falls back to
                        // single-character steps once none is left. Each pass measures again, and
                        // the loop stops at one character.
                        var shouldGuardW = j == i_3;
                        while (iWLen > 1 && calcRect.Width > iW)
                        {
                            if (shouldGuardW)
                            {
                                iWLen--;
                            }
                            else
                            {
                                var maybeEndIndex = FindBreakIndex(&p_pText[i_3], iWLen - 1, isCJK);
                                if (maybeEndIndex <= 0)
                                {
                                    iWLen--;
                                    shouldGuardW = true;
                                }
                                else
                                {
                                    iWLen = maybeEndIndex;
                                }
                                j = i_3 + iWLen;
                            }

                            TextDrawer.DrawText(p_hdcApproximate, &p_pText[i_3], iWLen, ref calcRect, DrawTextCalcRectNoPrefix, null);
                        }

                        // The run keeps only the prefix that fits, and its right edge and x come
                        // from the last measurement.
                        textBlocks[k].Length = iWLen;
                        textBlocks[k].Bounds.LeftEdge = x;
                        textBlocks[k].Bounds.RightEdge = x += calcRect.Width;

                        // end marks one past the run's last character, so the range from j to end
                        // is the text that goes to the next line.
                        var end = i_3 + textBlock.Length;
                        // When no break point was found, the rest begins right after the kept
                        // characters; otherwise white space after the cut is skipped so the next
                        // line does not begin with spaces.
                        if (j == i_3)
                        {
                            //最后一个字符正好溢位，保留最后一个非空字符
                            j = iWLen + i_3;
                        }
                        else
                        {
                            while (j < end && char.IsWhiteSpace(p_pText[j]))
                            {
                                j++;
                            }
                        }

                        //后面的文本换行处理
                        if (end > j)
                        {
                            var pTB2 = textBlock;
                            pTB2.Start = j;
                            pTB2.Length = end - j;
                            Rect calcRect_1 = new Rect(0, 0, int.MaxValue, int.MaxValue);
                            TextDrawer.DrawText(p_hdcApproximate, &p_pText[j], pTB2.Length, ref calcRect_1, DrawTextCalcRectNoPrefix, null);
                            pTB2.Bounds.RightEdge = pTB2.Bounds.X + calcRect_1.Width;
                            p_textBlocks.Insert(i, pTB2);
                            textBlocks = p_textBlocks._innerArray;
                        }
                    }
                }
            }

        // Shared exit: the line covers [p_startIndex, i), y moves to the value AlignLineBounds
        // computes, and the next line starts at i.
        EndDef:
            AlignLineBounds(textBlocks, p_startIndex, i, lineHeight, ref y);
            p_startIndex = i;
        }

        /// <summary>
        /// Lays out one vertical column from p_startIndex by stacking blocks downward by their
        /// PaintHeight. It ends at a line break when wrapping, or at the bottom edge with
        /// shrinkFit. On overflow while wrapping, the last block is cut by whole characters of
        /// PaintCharHeight, and the rest is inserted with its own slice of p_charLengths. It
        /// returns the largest step between consecutive entries of p_charLengths over the column's
        /// text blocks, e.g. 12 for entries 10, 22, 30.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        unsafe int LayoutVerticalLine(IntPtr p_hdcApproximate, char* p_pText, Rect p_rect, bool wrap, bool shrinkFit, bool isCJK, ref DynamicArray<RichTextLayout.VerticalTextBlock> p_textBlocks, ref int[][] p_charLengths, ref int p_startIndex, ref int y)
        {
            // Read again after p_textBlocks.Insert below, which can replace the backing array.
            var textBlocks = p_textBlocks._innerArray;
            var i = p_startIndex;
            bool wrapped = false;
            for (int count = p_textBlocks._size - 1; i <= count; i++)
            {
                var type = textBlocks[i].Type;
                if (type == RichTextBlockType.LineBreak)
                {
                    // The line break gets the current y; with wrapping it ends the column, without
                    // wrapping it is skipped and stacking continues.
                    textBlocks[i].Y = y;

                    if (wrap)
                    {
                        wrapped = true;
                        break;
                    }

                    continue;
                }

                // For example, y = 40 and a PaintHeight of 36 put this block at 40 and the next
                // one at 76.
                var desiredSize = y + textBlocks[i].PaintHeight;

                textBlocks[i].Y = y;
                y = desiredSize;

                //超出的判断
                if (shrinkFit && desiredSize >= p_rect.BottomEdge)
                {
                    ++i;
                    break;
                }
            }

            // First block of the column, kept for the width scan at the end, since p_startIndex is
            // overwritten first.
            var prevIndex = p_startIndex;

            if (wrapped)
            {
                p_startIndex = i + 1;
            }
            else
            {
                if (wrap)
                {
                    //换行处理
                    if (y == p_rect.BottomEdge)
                    {
                        //正好换行
                        if (i < textBlocks.Length && textBlocks[i].Type == RichTextBlockType.LineBreak)
                        {
                            ++i;
                        }
                    }
                    else if (y > p_rect.BottomEdge)
                    {
                        //越界
                        var lastIndex = i - 1;
                        var textBlock = textBlocks[lastIndex];
                        if (textBlock.Type != RichTextBlockType.LineBreak &&
                            (p_startIndex < lastIndex || textBlock.Length > 1))
                        {
                            //改变 SubText

                            var start = textBlock.Start;
                            // temp is the y where the block began and iH the height left. For
                            // example, BottomEdge 100, temp 70 and PaintCharHeight 12 give iH = 30
                            // and charCount = 30 / 12 = 2 by integer division.
                            var temp = y - textBlock.PaintHeight;
                            var iH = p_rect.BottomEdge - temp;
                            var chatWidth = textBlock.PaintCharHeight;

                            var charCount = iH / chatWidth;
                            // No character fits: with earlier blocks in the column, the block
                            // moves whole to the next column and y goes back to where it began;
                            // alone, it keeps one character.
                            if (charCount == 0)
                            {
                                if (p_startIndex < lastIndex)
                                {
                                    y = temp;
                                    i = lastIndex;
                                    goto Return_Start;
                                }
                                else
                                {
                                    charCount = 1;
                                }
                            }

                            // Same break-point search as the horizontal layout: j walks back from
                            // the first character that does not fit while IsWordChar is false.
                            var j = start + charCount;
                            int charactersFit = j;   //保存可以显示的最大字符数
                            for (; j > start && !IsWordChar(p_pText[j], isCJK); --j) ;

                            // No break inside the block: if IsWordChar is true for the previous
                            // block's last character, this block moves to the next column (i
                            // becomes lastIndex).
                            if (j == start && p_startIndex != lastIndex)
                            {
                                var prevTextBlock2 = textBlocks[lastIndex - 1];
                                //如果上一个 Textblock 的最后一个字符不是断词符，退回不显示
                                if (IsWordChar(p_pText[prevTextBlock2.End], isCJK))
                                {
                                    --i;
                                    goto Return_Start;
                                }
                            }

                            if (j > start)
                            {
                                // Cut rule as in LayoutTextLine: stop before white space at j,
                                // otherwise keep j but never more than charactersFit.
                                charCount = (char.IsWhiteSpace(p_pText[j]) ? j : Math.Min(charactersFit, j + 1)) - start;
                            }

                            textBlocks[lastIndex].Length = charCount;
                            // y is recomputed from the PaintHeight of the shortened block.
                            y = temp + textBlocks[lastIndex].PaintHeight;


                            //后面的文本换行处理
                            var end = start + textBlock.Length;
                            // Without a break point the rest follows the kept characters directly;
                            // otherwise leading white space of the rest is skipped.
                            if (j == start)
                            {
                                //最后一个字符正好溢位，保留最后一个非空字符
                                j = charCount + start;
                            }
                            else
                            {
                                while (j < end && char.IsWhiteSpace(p_pText[j]))
                                {
                                    j++;
                                }
                            }

                            //换行并且整个字符串放不下
                            if (end > j)
                            {
                                // The rest is inserted at i with the same properties, so it starts
                                // the next column.
                                var pTB2 = textBlock;
                                pTB2.Start = j;
                                pTB2.Length = end - j;
                                p_textBlocks.Insert(i, pTB2);

                                textBlocks = p_textBlocks._innerArray;   //改变了DynamicArray 的结构

                                // p_charLengths[lastIndex] holds running totals, one per
                                // character. The rest takes the last charLen2 entries, shifted so
                                // they restart from zero: [10, 20, 30, 40] with two characters
                                // left gives [30, 40] minus 20, which is [10, 20]. This needs at
                                // least one kept character before the copied entries.
                                var charLengths = p_charLengths[lastIndex];
                                var charLen2 = textBlocks[i].Length;
                                var charLengths2 = new int[charLen2];
                                var index2 = charLengths.Length - charLen2;
                                Array.Copy(charLengths, index2, charLengths2, 0, charLen2);

                                //处理 pTB2新增长度溢位情况
                                var fallLen = charLengths[index2 - 1];
                                for (int count = 0; count < charLengths2.Length; ++count)
                                {
                                    charLengths2[count] -= fallLen;
                                }

                                //resize
                                var index = p_charLengths.Length;
                                // p_charLengths must stay parallel to the blocks: it grows by one,
                                // entries from i shift one place right (Array.Copy handles the
                                // overlap), the cut block's array is trimmed to its new Length,
                                // and the new slice goes at i.
                                Array.Resize(ref p_charLengths, index + 1);
                                Array.Copy(p_charLengths, i, p_charLengths, i + 1, index - i);
                                Array.Resize(ref p_charLengths[lastIndex], textBlocks[lastIndex].Length);
                                p_charLengths[i] = charLengths2;
                            }
                        }
                    }
                }

            // Shared exit for the non-wrapped paths: the next column starts at i.
            Return_Start:
                p_startIndex = i;
            }


            // Scans every block from the column's first block up to the new p_startIndex. Line
            // breaks are skipped, and each character's height is its running total minus the one
            // before.
            var y2 = 0;

            do
            {
                var b = textBlocks[prevIndex];
                if (b.Type != RichTextBlockType.LineBreak)
                {
                    var charLengths = p_charLengths[prevIndex];
                    var charLen = 0;
                    for (int j = 0; j < charLengths.Length; j++)
                    {
                        y2 = Math.Max(y2, charLengths[j] - charLen);
                        charLen = charLengths[j];
                    }
                }
                ++prevIndex;
            } while (prevIndex != p_startIndex);

            return y2;

        }

        /// <summary>
        /// Walks index back while IsWordChar is false and returns where it stopped, or 0 if it
        /// reached the start; LayoutTextLine reads a result of 0 or less as no break point.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        unsafe int FindBreakIndex(char* p_pText, int index, bool isCJK)
        {
            for (; index > 0 && !IsWordChar(p_pText[index], isCJK); --index) ;
            return index;
        }


        /// <summary>
        /// Places the blocks of one line [startIndex, endIndex) vertically and returns in p_y the
        /// line's bottom. It starts from the incoming p_y and takes the largest bottom of any run
        /// or line break, counting leading and underline space. Pictures are then bottom-aligned,
        /// and text is pushed down if a picture reaches lower than the text.
        /// </summary>
        void AlignLineBounds(RichTextLayout.TextBlock[] textBlocks, int startIndex, int endIndex, int lineHeight, ref int p_y)
        {
            var baseline = p_y;
            var pictureBottom = 0;

            // A line made of a single line break gets that break included, so it still receives
            // bounds.
            if (endIndex == startIndex)
            {
                if (textBlocks[endIndex].Type == RichTextBlockType.LineBreak)
                {
                    ++endIndex;
                }
            }

            bool hasPic = false;
            for (int i = startIndex; i < endIndex; ++i)
            {
                ref var textBlock = ref textBlocks[i];
                int num;
                int num2;
                int extraLeading;
                switch (textBlock.Type)
                {
                    case RichTextBlockType.LineBreak:
                        // TopEdge becomes lineHeight minus the block's TopHeight, and BottomEdge
                        // moves down by that same amount.
                        num = lineHeight - textBlock.TopHeight;
                        textBlock.Bounds.TopEdge = num;
                        num2 = textBlock.Bounds.BottomEdge + num;
                        textBlock.Bounds.BottomEdge = num2;
                        extraLeading = 0;
                        break;
                    case RichTextBlockType.Run:
                        {
                            num = lineHeight - textBlock.TopHeight;
                            textBlock.Bounds.TopEdge = num;
                            num2 = textBlock.Bounds.BottomEdge + num;
                            textBlock.Bounds.BottomEdge = num2;

                            // The candidate bottom includes the font's external leading.
                            num2 += textBlock.Font.GetOutlineTextMetric().otmTextMetrics.tmExternalLeading;

                            //考虑下划线，下划线的间距最大值计算,根据下划线的类型有所不同
                            int underlineRoom;
                            // Room needed below the text for the underline. For example, with num2
                            // = 50, offset 3 and thickness 1, Double gives 50 - 3 + 4 = 51,
                            // raising num2 to 51. With a non-negative thickness, only the Double
                            // case can raise num2.
                            switch (textBlock.Underline)
                            {
                                case UnderlineStyle.Double:
                                    underlineRoom = num2 - textBlock.Font.GetUnderlineOffset() + textBlock.Font.GetUnderlineThickness() * 4;
                                    break;
                                case UnderlineStyle.SingleAccounting:
                                    underlineRoom = num2 - textBlock.Font.GetUnderlineThickness();
                                    break;
                                case UnderlineStyle.DoubleAccounting:
                                    underlineRoom = num2 - textBlock.Font.GetUnderlineThickness() * 3;
                                    break;
                                default:
                                    underlineRoom = num2;
                                    break;
                            }

                            if (underlineRoom > num2)
                            {
                                num2 = underlineRoom;
                            }

                            extraLeading = textBlock.RegularExternalLeading;
                            break;
                        }
                    case RichTextBlockType.Picture:
                        hasPic = true;
                        pictureBottom = Math.Max(pictureBottom, textBlock.Bounds.BottomEdge);
                        continue;
                    default:
                        continue;
                }


                // Raised or lowered text (non-zero BaselineOffset) also counts its regular
                // leading, and its bottom is at least RegularDecent plus lineHeight.
                if (textBlock.BaselineOffset != 0)
                {
                    num2 += extraLeading;
                    var num3 = textBlock.RegularDecent + lineHeight;
                    if (num2 < num3)
                    {
                        num2 = num3;
                    }
                }

                if (baseline < num2)
                {
                    baseline = num2;
                }
            }

            // If a picture reaches lower than the text, every run moves down by the gap and
            // pictures end at pictureBottom: baseline 40 and pictureBottom 55 move runs by 15.
            // Otherwise pictures are bottom-aligned to the text bottom; line breaks are not moved
            // in either case.
            if (hasPic)
            {
                if (baseline < pictureBottom)
                {
                    var gap = pictureBottom - baseline;
                    baseline = pictureBottom;
                    for (int i = startIndex; i < endIndex; ++i)
                    {
                        ref var temp = ref textBlocks[i].Bounds;
                        switch (textBlocks[i].Type)
                        {
                            case RichTextBlockType.Run:
                                temp.TopEdge += gap;
                                temp.BottomEdge += gap;
                                break;

                            case RichTextBlockType.Picture:
                                temp.TopEdge = pictureBottom - temp.Height;
                                temp.BottomEdge = pictureBottom;
                                break;
                            default:
                                break;
                        }
                    }
                }
                else
                {
                    for (int i = startIndex; i < endIndex; i++)
                    {
                        if (textBlocks[i].Type == RichTextBlockType.Picture)
                        {
                            textBlocks[i].Bounds.TopEdge = baseline - textBlocks[i].Bounds.Height;
                            textBlocks[i].Bounds.BottomEdge = baseline;
                        }
                    }
                }
            }

            p_y = baseline;
        }


        /// <summary>
        /// Pins the text, takes the device context, and builds vertical or horizontal blocks
        /// depending on TextRotation; the builders report the font they replaced in hOldFont. It
        /// then lays the blocks out inside rect, wraps the result in a RichTextLayout, and puts the
        /// old font back before ReleaseHdc. With releaseFonts the block fonts are disposed after
        /// layout, as MeasureRichTextSize does; drawing code recreates fonts when the layout's
        /// _releasedFonts is set.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        public unsafe RichTextLayout LayoutRichText(
            Workbook workbook, RichText richText, Rect rect, ref TextPaintingData textPainting,
            TextFormatFlags textFormatFlags, bool releaseFonts)
        {
            var text = richText.Text;
            fixed (char* textPtr = text)
            {
                var hdc = GetHdc(false);
                SizeInt size;
                IntPtr hOldFont;
                RichTextLayout layout;

                if (textPainting.TextRotation == (byte)TextRotation.Vertical)
                {
                    DynamicArray<RichTextLayout.VerticalTextBlock> vtbs = BuildVerticalTextBlocks(hdc, workbook, textPainting.ZoomFactor, textPainting.IsGrayscale, richText, textPtr,
                        ref textPainting.Font, ref textPainting.OverrideFont, out hOldFont, out int[][] p_charLengths);

                    DynamicArray<RichTextLayout.TextBlockLine> lines;
                    size = LayoutVerticalText(hdc, textPtr, text, rect, textFormatFlags,
                        workbook._workbookSet.LanguagePackage.IsCJK(), ref vtbs, p_charLengths, out lines);
                    layout = new RichTextLayout(richText, ref rect, ref textPainting, lines, vtbs, size);
                }
                else
                {
                    DynamicArray<RichTextLayout.TextBlock> textBlocks = BuildTextBlocks(hdc, workbook, textPainting.ZoomFactor, textPainting.IsGrayscale, richText, textPtr, ref textPainting.Font,
                        ref textPainting.OverrideFont, out hOldFont);

                    DynamicArray<RichTextLayout.TextBlockLine> lines;
                    size = LayoutHorizontalText(hdc, textPtr, rect, textFormatFlags, workbook._workbookSet.LanguagePackage.IsCJK(),
                        ref textBlocks, out lines);

                    layout = new RichTextLayout(richText, ref rect, ref textPainting, lines, textBlocks, size);
                }

                // Restores the font that was selected before the block builders ran; Zero means
                // they reported none.
                if (hOldFont != IntPtr.Zero)
                {
                    GdiNative.SelectObject(hdc, hOldFont);
                }

                ReleaseHdc();

                if (releaseFonts)
                {
                    layout.DisposeTextBlockFonts();
                }

                return layout;
            }
        }


        /// <summary>
        /// Measures rich text using negative components of size as flags: a negative width means
        /// shrink-to-fit and an unbounded width, and a negative height means wrap. Otherwise the
        /// layout width is size.Width minus the Horizontal padding, and an empty size is returned
        /// when nothing is left. The Overflow flag is cleared so the layout measures within its
        /// bounds.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        SizeInt MeasureRichTextSize(Workbook workbook, RichText p_richText, SizeInt size, ref TextPaintingData p_textPainting, TextFormatFlags p_textFormatFlags)
        {
            var shrinkFit = size.Width < 0;
            var wrap = size.Height < 0;
            p_textFormatFlags &= ~(TextFormatFlags.Overflow);
            Rect rect;
            if (shrinkFit)
            {
                rect = new Rect(0, 0, int.MaxValue, int.MaxValue);
            }
            else
            {
                rect = new Rect(0, 0, size.Width - p_textPainting.Horizontal, int.MaxValue);
                if (rect.LeftEdge >= rect.RightEdge)
                {
                    return new SizeInt();
                }
            }

            // Block fonts are released at once (last argument true), since only the layout's Size
            // is used.
            RichTextLayout richTextLayout = LayoutRichText(workbook, p_richText, rect, ref p_textPainting, p_textFormatFlags, true);
            SizeInt desiredSize = richTextLayout.Size;
            var desiredWidth = desiredSize.Width + p_textPainting.Horizontal;

            // Width with padding is used when shrinking, or when it is less than the given width:
            // size.Width 200, Horizontal 6 and a layout 150 wide give 156. Otherwise the smaller
            // of the given width and the unpadded layout width is used. Height follows the same
            // rule with Vertical.
            if (shrinkFit || size.Width > desiredWidth)
            {
                size.Width = desiredWidth;
            }
            else
            {
                size.Width = Math.Min(size.Width, desiredSize.Width);
            }

            var desiredHeight = desiredSize.Height + p_textPainting.Vertical;
            if (wrap || size.Height > desiredHeight)
            {
                size.Height = desiredHeight;
            }
            else
            {
                size.Height = Math.Min(size.Height, desiredSize.Height);
            }

            return size;
        }

        /// <summary>
        /// Draws an existing layout clipped to its own stored rect. DrawLayout disposes the layout,
        /// so it cannot be drawn a second time.
        /// </summary>
        public void DrawText(Workbook workbook, RichTextLayout layout)
        {
            IntPtr hdc = GetHdc(true);
            DrawLayout(ref hdc, layout, ref layout._rect);
            ReleaseHdc();
        }

        /// <summary>
        /// Draws rich text inside p_rect minus left and right padding. Nothing is drawn when there
        /// is neither text nor a picture, or when the padding leaves no width. The caller's rect
        /// keeps the narrowed edges after return, but the zoom factor is put back.
        /// </summary>
        internal void DrawRichText(ref IntPtr p_hdcApproximate, RichText p_richText, ref Rect p_rect, ref TextPaintingData p_textPainting, TextFormatFlags p_textFormatFlags, Workbook workbook)
        {
            if (string.IsNullOrEmpty(p_richText.Text) && !p_richText.ContainsPicture())
            {
                return;
            }

            // The unpadded rect is kept as the clip, so glyph parts in the padding are still
            // shown.
            Rect clone = p_rect;

            p_rect.LeftEdge += p_textPainting.Left;
            p_rect.RightEdge -= p_textPainting.Right;
            if (p_rect.LeftEdge >= p_rect.RightEdge)
            {
                return;
            }

            var zoomFactor = p_textPainting.ZoomFactor;
            // With ShrinkToFit, the text is measured unbounded (both sizes negated), and the zoom
            // factor is lowered by the smaller of the width and height scales. Scales of 1 or more
            // are ignored, so text is never enlarged.
            if ((p_textFormatFlags & TextFormatFlags.ShrinkToFit) != 0)
            {
                SizeInt desiredSize = MeasureRichTextSize(workbook, p_richText, new SizeInt(-p_rect.Width, -p_rect.Height), ref p_textPainting, p_textFormatFlags);
                //Is there a zoomFactor that'll make it smaller than the bounds?
                double scaleDouble = Math.Min(ComputeShrinkScale(p_rect.Width, desiredSize.Width), ComputeShrinkScale(p_rect.Height, desiredSize.Height));
                if (scaleDouble < 1)   //No point in increasing the zoom factor
                {
                    p_textPainting.ZoomFactor *= scaleDouble;
                }
            }

            RichTextLayout layout = LayoutRichText(workbook, p_richText, p_rect, ref p_textPainting, p_textFormatFlags, false);

            DrawLayout(ref p_hdcApproximate, layout, ref clone);
            p_textPainting.ZoomFactor = zoomFactor;
        }

        /// <summary>
        /// Resets the text alignment to 0 so the positions computed by the layout are used as
        /// given. Any existing clip region is saved into a temporary region and then narrowed to
        /// clip. After drawing, the saved region is restored, the first font replaced during
        /// drawing (returned as oldClipRegion) is selected back, and the layout is disposed.
        /// </summary>
        void DrawLayout(ref IntPtr p_hdcApproximate, RichTextLayout p_textLayout, ref Rect clip)
        {
            //绘制文本至单元格
            if (GdiNative.GetTextAlign(p_hdcApproximate) != 0)
            {
                GdiNative.SetTextAlign(p_hdcApproximate, 0);
            }

            var clipRegion = GdiNative.CreateRectRgn(0, 0, 0, 0);

            // GetClipRgn returns 0 or less when the DC has no clip region or the call failed; the
            // temporary region is then deleted and nothing is restored later.
            if (GdiNative.GetClipRgn(p_hdcApproximate, clipRegion) <= 0)
            {
                GdiNative.DeleteObject(clipRegion);
                clipRegion = IntPtr.Zero;
            }
            GdiNative.IntersectClipRect(p_hdcApproximate, clip.LeftEdge, clip.TopEdge, clip.RightEdge, clip.BottomEdge);

            IntPtr oldClipRegion;
            if (p_textLayout.IsHorizontalText())
            {
                //横排文本
                DrawHorizontalLayout(ref p_hdcApproximate, p_textLayout, ref clip, out oldClipRegion);
            }
            else
            {
                //竖排文本
                DrawVerticalLayout(p_hdcApproximate, p_textLayout, ref clip, out oldClipRegion);
            }

            if (clipRegion != IntPtr.Zero)
            {
                GdiNative.SelectClipRgn(p_hdcApproximate, clipRegion);
                GdiNative.DeleteObject(clipRegion);
            }

            if (oldClipRegion != IntPtr.Zero)
            {
                GdiNative.SelectObject(p_hdcApproximate, oldClipRegion);
            }

            p_textLayout.Dispose();
        }

        /// <summary>
        /// Draws each line's blocks from Index through Index2 inclusive. A font is selected only
        /// when it differs from the last one, and the handle returned by the first selection is
        /// passed out for restoring. Runs are drawn plainly, with GDI justification, or word by
        /// word with spacing spread by hand. Pictures are drawn through DrawImage while the device
        /// is handed off.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        unsafe void DrawHorizontalLayout(ref IntPtr p_hdc, RichTextLayout p_textLayout, ref Rect clip, out IntPtr p_oldClipRegion)
        {
            p_oldClipRegion = IntPtr.Zero;
            var richText = p_textLayout.Text;
            var releasedFonts = p_textLayout._releasedFonts;
            WindowsFont tempFont = null;
            // lastArgbColor holds the RunIndex whose color was last applied; starting at
            // int.MinValue makes the first run set its color.
            int lastArgbColor = int.MinValue;
            // The byte swap below always clears the top byte, so this start value never equals a
            // converted color and the first color is always applied.
            int lastRGBColor = unchecked((int)0xFF000000);
            fixed (char* text = richText.Text)
            {
                for (int lineIndex = 0, lineCount = p_textLayout.LineCount; lineIndex < lineCount; ++lineIndex)
                {
                    var line = p_textLayout.GetTextBlockLine(lineIndex);
                    for (int textBlockIndex = line.Index; textBlockIndex <= line.Index2; ++textBlockIndex)
                    {
                        var textBlock = p_textLayout[textBlockIndex];
                        switch (textBlock.Type)
                        {
                            case RichTextBlockType.Run:
                                {

                                    var newTempFont = releasedFonts ? GetWindowsFont(textBlock.RunIndex >= 0 ?
                                        richText._runs._innerArray[textBlock.RunIndex]._font : p_textLayout._textPainting.Font, 0, true) : textBlock.Font;


                                    if (!object.ReferenceEquals(tempFont, newTempFont))
                                    {
                                        tempFont = newTempFont;
                                        if (p_oldClipRegion == IntPtr.Zero)
                                        {
                                            p_oldClipRegion = GdiNative.SelectObject(p_hdc, tempFont.handle);
                                        }
                                        else
                                        {
                                            GdiNative.SelectObject(p_hdc, tempFont.handle);
                                        }
                                    }

                                    if (lastArgbColor != textBlock.RunIndex)
                                    {
                                        lastArgbColor = textBlock.RunIndex;
                                        var rgbColor = textBlock.ArgbColor;
                                        // Swaps the red and blue bytes and drops alpha to get the
                                        // GDI color order: 0xFF112233 becomes 0x00332211.
                                        rgbColor = ((rgbColor & 0xFF) << 16) | (rgbColor & 0xFF00) | ((rgbColor & 0xFF0000) >> 16);
                                        if (rgbColor != lastRGBColor)
                                        {
                                            lastRGBColor = rgbColor;
                                            GdiNative.SetTextColor(p_hdc, rgbColor);
                                        }
                                    }

                                    Rect b3 = clip;

                                    var justification = textBlock.Justification;
                                    if (justification != 0)
                                    {
                                        // When the font's break character is a space, GDI spreads
                                        // the justification over BreakCount breaks during
                                        // ExtTextOut, and justification is reset to 0 afterwards.
                                        char breakChar = tempFont.GetOutlineTextMetric().otmTextMetrics.tmBreakChar;
                                        if (breakChar == ' ')
                                        {
                                            bool justified = GdiNative.SetTextJustification(p_hdc, justification, textBlock.BreakCount);
                                            b3.LeftEdge = textBlock.Bounds.X;
                                            GdiNative.ExtTextOut(p_hdc, textBlock.Bounds.X, textBlock.Bounds.Y,
                                                DrawTextOptions._a, ref b3, text + textBlock.Start, textBlock.Length, IntPtr.Zero);

                                            if (justified)
                                            {
                                                GdiNative.SetTextJustification(p_hdc, 0, 0);
                                            }
                                        }
                                        else
                                        {
                                            // Manual justification: each word is drawn without its
                                            // trailing spaces, then x moves by the width of the
                                            // word plus spaces and by this gap's share of the
                                            // total. For example, justification 10 over 3 breaks
                                            // gives rounded totals 3, 7 and 10, so the gaps widen
                                            // by 3, 4 and 3.
                                            int x = textBlock.Bounds.X;
                                            int y = textBlock.Bounds.Y;
                                            int lastJustification = 0;
                                            var breakCount = textBlock.BreakCount;
                                            var end = textBlock.End;

                                            var start = textBlock.Start;
                                            int breakIndex = 0;
                                            while (breakIndex < breakCount)
                                            {
                                                int wordStart = start;
                                                // start stops on the first space after the word;
                                                // wordEndNoSpace ends on the last space of that run
                                                // of spaces.
                                                for (; start <= end && text[start] != ' '; ++start) { }
                                                int wordEndNoSpace = start + 1;
                                                for (; wordEndNoSpace <= end && text[wordEndNoSpace] == ' '; ++wordEndNoSpace) { }
                                                wordEndNoSpace--;

                                                b3.LeftEdge = x;
                                                GdiNative.ExtTextOut(p_hdc, x, y, DrawTextOptions._a, ref b3, text + wordStart, start - wordStart, IntPtr.Zero);
                                                Rect b2 = new Rect(0, 0, int.MaxValue, int.MaxValue);
                                                TextDrawer.DrawText(p_hdc, text + wordStart, wordEndNoSpace - wordStart + 1, ref b2, DrawTextCalcRectNoPrefix, null);

                                                breakIndex += wordEndNoSpace - start + 1;
                                                //单词的位置推移，基本上根据实际文本宽度推移过来
                                                var val = (int)Math.Round((justification * breakIndex) / (double)breakCount, MidpointRounding.AwayFromZero);
                                                x = x + b2.Width + (val - lastJustification);
                                                lastJustification = val;
                                                start = wordEndNoSpace + 1;
                                            }

                                            // Draws the text after the last break, up to the
                                            // block's End inclusive.
                                            if (start <= textBlock.End)
                                            {
                                                b3.LeftEdge = x;
                                                GdiNative.ExtTextOut(p_hdc, x, y, DrawTextOptions._a, ref b3, text + start, end - start + 1, IntPtr.Zero);
                                            }
                                        }


                                    }
                                    else
                                    {
                                        TextDrawer.DrawText(p_hdc, text + textBlock.Start, textBlock.Length, ref textBlock.Bounds,
                                            DrawTextNoPrefix, null);

                                    }


                                    // Underline placement by style: Double and the default start
                                    // the given offset above the bottom, while the accounting
                                    // styles start at the bottom. The band is 4, 1, 3 or 2
                                    // thicknesses tall.
                                    if ((byte)textBlock.Underline > (byte)UnderlineStyle.None)
                                    {
                                        var lineThickness = tempFont.GetUnderlineThickness();
                                        if (lineThickness > 0)
                                        {
                                            var x = textBlock.Bounds.X;
                                            int underlineBottomPosition;
                                            int underlineTopPosition;
                                            //下划线的类型，单下划线，缩进下划线，双下划线，双缩进下划线
                                            switch (textBlock.Underline)
                                            {
                                                case UnderlineStyle.Double:
                                                    underlineTopPosition = textBlock.Bounds.Bottom - tempFont.GetUnderlineOffset();
                                                    underlineBottomPosition = underlineTopPosition + lineThickness * 4;
                                                    break;
                                                case UnderlineStyle.SingleAccounting:
                                                    underlineTopPosition = textBlock.Bounds.Bottom;
                                                    underlineBottomPosition = underlineTopPosition + lineThickness;
                                                    break;
                                                case UnderlineStyle.DoubleAccounting:
                                                    underlineTopPosition = textBlock.Bounds.Bottom;
                                                    underlineBottomPosition = underlineTopPosition + lineThickness * 3;
                                                    break;
                                                default:
                                                    underlineTopPosition = textBlock.Bounds.Bottom - tempFont.GetUnderlineOffset();
                                                    underlineBottomPosition = underlineTopPosition + lineThickness * 2;
                                                    break;

                                            }

                                            // Skipped when the underline would start at or below
                                            // the clip's bottom. The object created for it is
                                            // selected, used by DrawUnderline, swapped back for
                                            // the initial one, and deleted.
                                            if (underlineTopPosition < clip.BottomEdge)
                                            {
                                                //获取要使用的画笔
                                                var pen = CreateBrushFromRgb(textBlock.ArgbColor, lineThickness, out var p_initialPen);

                                                //选择画笔到设备描述表中
                                                GdiNative.SelectObject(p_hdc, pen);

                                                DrawUnderline(ref x, ref underlineBottomPosition, 0, textBlock.Bounds.Width, 0, 0, ref textBlock.Underline, lineThickness, false);

                                                //恢复画笔
                                                GdiNative.SelectObject(p_hdc, p_initialPen);

                                                //删除画笔，释放资源
                                                GdiNative.DeleteObject(pen);
                                            }
                                        }
                                    }
                                    // Fonts created for drawing because the layout's fonts were
                                    // released are disposed after each run.
                                    if (releasedFonts)
                                    {
                                        tempFont.Dispose();
                                    }

                                    break;
                                }
                            case RichTextBlockType.Picture:
                                // The device is handed off around DrawImage and taken back
                                // afterwards.
                                this.AcquireDevice();
                                this.DrawImage(textBlock.Picture, textBlock.Bounds, p_textLayout._textPainting.IsGrayscale);
                                this.ReleaseDevice();
                                break;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Draws vertical text one column at a time. Each column rect is line.Baseline * 2 wide,
        /// and a string with a newline between characters is drawn centered so the characters
        /// stack. Font and color handling match the horizontal path. Non-run blocks are skipped,
        /// raised or lowered runs are drawn one character per PaintCharHeight step, and justified
        /// runs are spread word by word down the column.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        unsafe void DrawVerticalLayout(IntPtr p_hdc, RichTextLayout p_textLayout, ref Rect p_clip, out IntPtr initialFnt)
        {
            initialFnt = IntPtr.Zero;
            var richText = p_textLayout.Text;
            var releasedFonts = p_textLayout._releasedFonts;
            WindowsFont tempFont = null;
            int lastArgbColor = int.MinValue;
            int lastRGBColor = unchecked((int)0xFF000000);
            fixed (char* text = richText.Text)
            {
                for (int lineIndex = 0, lineCount = p_textLayout.LineCount; lineIndex < lineCount; ++lineIndex)
                {
                    var line = p_textLayout.GetTextBlockLine(lineIndex);
                    var charHeight = line.Baseline * 2;

                    for (int textBlockIndex = line.Index; textBlockIndex <= line.Index2; ++textBlockIndex)
                    {
                        var textBlock = p_textLayout.GetVerticalTextBlock(textBlockIndex);
                        if (textBlock.Type != RichTextBlockType.Run)
                        {
                            continue;
                        }

                        var newTempFont = releasedFonts ? GetWindowsFont(textBlock.RunIndex >= 0 ?
                            richText._runs._innerArray[textBlock.RunIndex]._font : p_textLayout._textPainting.Font, 0, true) : textBlock.Font;
                        if (!object.ReferenceEquals(tempFont, newTempFont))
                        {
                            tempFont = newTempFont;
                            if (initialFnt == IntPtr.Zero)
                            {
                                initialFnt = GdiNative.SelectObject(p_hdc, tempFont.handle);
                            }
                            else
                            {
                                GdiNative.SelectObject(p_hdc, tempFont.handle);
                            }
                        }

                        if (lastArgbColor != textBlock.RunIndex)
                        {
                            lastArgbColor = textBlock.RunIndex;
                            var rgbColor = textBlock.ArgbColor;
                            rgbColor = ((rgbColor & 0xFF) << 16) | (rgbColor & 0xFF00) | ((rgbColor & 0xFF0000) >> 16);
                            if (rgbColor != lastRGBColor)
                            {
                                lastRGBColor = rgbColor;
                                GdiNative.SetTextColor(p_hdc, rgbColor);
                            }
                        }

                        var flags = DrawTextCenterNoPrefix;


                        var justification = textBlock.Justification;

                        if (justification != 0)
                        {
                            // Justified column: each word takes CharHeight per character plus
                            // space for its spaces, and the justification is handed out across
                            // BreakCount with the same rounding as the horizontal path.
                            int curY = textBlock.Y;
                            int lastJustification = 0;
                            var breakCount = textBlock.BreakCount;
                            var end = textBlock.End;
                            var start = textBlock.Start;
                            var breakIndex = 0;
                            while (breakIndex < breakCount)
                            {
                                var wordStart = start;
                                for (; text[start] != ' '; ++start) { }
                                var wordEndNoSpace = start;
                                for (; start <= end && text[wordEndNoSpace + 1] == ' '; ++wordEndNoSpace) { }
                                var wordLength = start - wordStart;
                                var word = BuildVerticalString(&text[wordStart], wordLength);
                                int curX = textBlock.X;
                                var spaceLength = textBlock.CharHeight * wordLength;
                                var rect = new Rect(curX, curY, curX + charHeight, curY + spaceLength);
                                TextDrawer.DrawText(p_hdc, word, word.Length, ref rect, flags, null);

                                breakIndex += wordEndNoSpace - start + 1;
                                var value = (int)Math.Round((justification * breakIndex) / (double)breakCount, MidpointRounding.AwayFromZero);
                                curY = curY + spaceLength + ((wordEndNoSpace - start + 1) * textBlock.CharHeight) + (value - lastJustification);
                                lastJustification = value;
                                start = wordEndNoSpace + 1;
                            }

                            if (start <= textBlock.End)
                            {
                                var end1Length = textBlock.End - start + 1;
                                var word = BuildVerticalString(&text[start], end1Length);
                                int curX = textBlock.X;
                                var spaceLength = textBlock.CharHeight * end1Length;
                                var rect = new Rect(curX, curY, curX + charHeight, curY + spaceLength);
                                TextDrawer.DrawText(p_hdc, word, word.Length, ref rect, flags, null);

                            }

                        }
                        else
                        {
                            // With no baseline offset, the whole run is drawn as one stacked
                            // string; with an offset, each character gets its own PaintCharHeight
                            // slot, and a positive offset moves the first slot down by that
                            // amount.
                            var offset = textBlock.BaselineOffset;
                            if (offset == 0)
                            {
                                var length = textBlock.Length;
                                var word = BuildVerticalString(&text[textBlock.Start], length);
                                int curX = textBlock.X;
                                int curY = textBlock.Y;
                                var charHeight1 = textBlock.CharHeight * length;
                                var rect = new Rect(curX, curY, curX + charHeight, curY + charHeight1);
                                TextDrawer.DrawText(p_hdc, word, word.Length, ref rect, flags, null);

                            }
                            else
                            {
                                var paintCharHeight = textBlock.PaintCharHeight;
                                if (offset < 0)
                                {
                                    int curX = textBlock.X;
                                    int curY = textBlock.Y;
                                    Rect b2 = new Rect(curX, curY, curX + charHeight, curY + paintCharHeight);
                                    var start = textBlock.Start;
                                    for (var end = start + textBlock.Length; start < end; ++start)
                                    {
                                        TextDrawer.DrawText(p_hdc, &text[start], 1, ref b2, flags, null);
                                        b2.ShiftVertically(paintCharHeight);
                                    }
                                }
                                else
                                {
                                    int curX = textBlock.X;
                                    int curY = textBlock.Y + offset;
                                    Rect b2 = new Rect(curX, curY, curX + charHeight, curY + paintCharHeight);
                                    var start = textBlock.Start;
                                    for (var end = start + textBlock.Length; start < end; ++start)
                                    {
                                        TextDrawer.DrawText(p_hdc, &text[start], 1, ref b2, flags, null);
                                        b2.ShiftVertically(paintCharHeight);
                                    }
                                }
                            }
                        }

                        if (releasedFonts)
                        {
                            tempFont.Dispose();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a string with a newline between characters for stacked vertical drawing, e.g.
        /// "abc" becomes "a\nb\nc", so n characters give 2n - 1. The first character is appended
        /// unconditionally, so a length of at least 1 is expected. The builder comes from a shared
        /// cache and is released with the result.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        unsafe string BuildVerticalString(char* p_pText, int p_textLength)
        {
            var sb = GrapeCity.StringBuilderCache.Acquire(16);
            sb.Append(*p_pText);
            for (int i = 1; i < p_textLength; ++i)
            {
                sb.Append('\n');
                sb.Append(p_pText[i]);
            }

            return GrapeCity.StringBuilderCache.GetStringAndRelease(sb);
        }

        /// <summary>
        /// Draws nothing here; it is virtual so a derived type can draw pictures, and it is called
        /// between AcquireDevice and ReleaseDevice.
        /// </summary>
        protected internal virtual void DrawImage(IGraphic image, Rect r, bool isGrayscale)
        {
        }

        static WindowsGraphics()
        {
            singleHash = "#";
            doubleHash = "##";
        }

        /// <summary>
        /// layoutHeight starts at int.MinValue, meaning print mapping is off. A non-zero
        /// overrideDpi fills both DPI caches, so DeviceDpiX and DeviceDpiY never query the device.
        /// </summary>
        public WindowsGraphics(int overrideDpi = 0)
        {
            ScratchIndices = new int[128];
            deviceContext = IntPtr.Zero;
            layoutHeight = int.MinValue;
            if (overrideDpi != 0)
            {
                dpiXCache = dpiYCache = overrideDpi;
            }

            deviceStates = new DynamicArray<DeviceState>(32);
            entryCount = -1;
        }

        public bool PreserveTransform
        {
            get { return isDisposed; }
            set { isDisposed = value; }
        }

        protected IntPtr Hdc
        {
            get { return deviceContext; }
            set { deviceContext = value; }
        }

        /// <summary>
        /// Stores deviceState in pixelHeight, sets deviceState to 1 and releases the device
        /// context. Only one saved value is held, so each call must be followed by ReleaseDevice
        /// before the next one.
        /// </summary>
        protected virtual void AcquireDevice()
        {
            pixelHeight = deviceState;
            deviceState = 1;
            ReleaseHdc();
        }

        /// <summary>
        /// Takes the device context again into deviceContext and restores the deviceState saved by
        /// AcquireDevice.
        /// </summary>
        protected virtual void ReleaseDevice()
        {
            deviceContext = GetHdc(true);
            deviceState = pixelHeight;
        }

        /// <summary>
        /// Runs only when printing is not yet active. It keeps the old map mode in layoutHeight and
        /// sets the window extent to the physical page size in hundredths of an inch, e.g. 5100
        /// pixels at 600 DPI gives 850. The viewport extent is set to the page size in pixels. The
        /// device context stays held until StopGdiPrinting.
        /// </summary>
        public void StartGdiPrinting()
        {
            if (layoutHeight == int.MinValue)
            {
                IntPtr hdc = GetHdc(true);
                int physicalWidth = GdiNative.GetDeviceCaps(hdc, DeviceCapsPhysicalWidth);
                int physicalHeight = GdiNative.GetDeviceCaps(hdc, DeviceCapsPhysicalHeight);
                int dpiX = GdiNative.GetDeviceCaps(hdc, DeviceCapsLogPixelsX);
                int dpiY = GdiNative.GetDeviceCaps(hdc, DeviceCapsLogPixelsY);
                layoutHeight = GdiNative.SetMapMode(hdc, 7);
                // The previous window extent is kept in maxBounds and the previous viewport extent
                // in savedWindowExtent, for StopGdiPrinting.
                GdiNative.SetWindowExtEx(hdc, (int)(physicalWidth * 100f / dpiX), (int)(physicalHeight * 100f / dpiY), out maxBounds);
                GdiNative.SetViewportExtEx(hdc, physicalWidth, physicalHeight, out savedWindowExtent);
            }
        }

        /// <summary>
        /// Reverses StartGdiPrinting on the held device context: it restores the map mode and both
        /// extents, returns layoutHeight to its int.MinValue sentinel, and releases the context. It
        /// does nothing when printing was not started.
        /// </summary>
        public void StopGdiPrinting()
        {
            if (layoutHeight != int.MinValue)
            {
                IntPtr hdc = deviceContext;
                GdiNative.SetMapMode(hdc, layoutHeight);
                GdiNative.SetViewportExtEx(hdc, savedWindowExtent.Width, savedWindowExtent.Height, out savedWindowExtent);
                GdiNative.SetWindowExtEx(hdc, maxBounds.Width, maxBounds.Height, out maxBounds);
                layoutHeight = int.MinValue;
                ReleaseHdc();
            }
        }

        /// <summary>
        /// Cached on first use; 0 means not fetched yet, unless the constructor set an override.
        /// </summary>
        public int DeviceDpiY
        {
            get
            {
                int dpi = dpiYCache;
                if (dpi == 0)
                {
                    return dpiYCache = GetDeviceCapability(DeviceCapsLogPixelsY);
                }

                return dpi;
            }
        }

        public int DeviceDpiX
        {
            get
            {
                int dpi = dpiXCache;
                if (dpi == 0)
                {
                    return dpiXCache = GetDeviceCapability(DeviceCapsLogPixelsX);
                }

                return dpi;
            }
        }

        /// <summary>
        /// Ratio of the vertical DPI to 96, e.g. 144 DPI gives 1.5.
        /// </summary>
        internal double DpiScale
        {
            get { return DeviceDpiY / 96d; }
        }

        /// <summary>
        /// Reads the vertical DPI from the screen's device context, which is released again before
        /// returning.
        /// </summary>
        internal static int GetScreenDpi()
        {
            IntPtr hdc = TextDrawer.GetDC(IntPtr.Zero);
            int dpi = GdiNative.GetDeviceCaps(hdc, DeviceCapsLogPixelsY);
            TextDrawer.ReleaseDC(IntPtr.Zero, hdc);
            return dpi;
        }

        internal static double GetScreenScale()
        {
            return GetScreenDpi() / 96d;
        }

        /// <summary>
        /// Takes and releases the device context around a single GetDeviceCaps query.
        /// </summary>
        int GetDeviceCapability(int index)
        {
            IntPtr hdc = GetHdc(true);
            int value = GdiNative.GetDeviceCaps(hdc, index);
            ReleaseHdc();
            return value;
        }

        /// <summary>
        /// Without a workbook, returns a new WindowsGraphics with no DPI override; otherwise the
        /// workbook creates it.
        /// </summary>
        public static WindowsGraphics GetMeasuringGraphics(Workbook workbook)
        {
            if (workbook == null)
            {
                return new WindowsGraphics(0);
            }

            return workbook.CreateWindowsGraphics(null);
        }

    }


}
