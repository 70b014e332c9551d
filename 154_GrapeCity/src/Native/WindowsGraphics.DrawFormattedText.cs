/*
 * Draws or measures one cell's text with GDI on a device context. With bnew true the text is
 * aligned, wrapped, underlined and painted inside rect, and rect's Y and Bottom are then replaced
 * by the vertical span the text took. With bnew false nothing is painted; rect instead receives
 * the size the text needs, and a negative width or height means that dimension may grow. The
 * method calls itself with bnew false to measure overflowing or auto-growing text before the real
 * pass, and it lets LayoutWrappedText handle the text first. Only when that helper reports neither
 * an engine fit nor a layout with a non-negative dbt does the long per-line loop run; it chooses
 * through boolean switches between one aligned DrawText call and drawing line by line, and it
 * releases the selected font, pen and any vertical font at the end.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Data;
using static GrapeCity.Spreadsheet.UI.RichTextLayout;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security;
using System.Windows.Threading;

namespace GrapeCity.Native
{
    public partial class WindowsGraphics : IDisposable
    {
        /// <summary>
        /// content supplies the text, and its _unformattedText may be overwritten here; rect is
        /// both input box and output (drawn span or measured size); data carries margins, paddings,
        /// overflow switches and rotation; flags carry alignment, wrapping and clipping bits and
        /// may be rewritten during the call; workbook supplies the language package and the color
        /// manager.
        /// </summary>
        [SecuritySafeCritical]
        internal unsafe void DrawFormattedText(IntPtr hdc, ref FormatResult content, ref Drawing.Rect rect, ref TextPaintingData data, TextFormatFlags flags, Workbook workbook, bool bnew = true)
        {
            // formatData is true when the Layout flag is set. Under it the ExtTextOut,
            // DrawCjkRuns, DrawJustifiedRuns and final painting DrawText calls of the per-line
            // loop are skipped, and it is passed on to DrawWrappedLine and DrawUnderline, while
            // positions and the reported left/top/bottom are still computed.
            bool formatData = (flags & TextFormatFlags.Layout) != 0;

            // When formatting failed, the text is replaced by the singleHash field before anything
            // is measured, so the later layout works on that replacement rather than on the value.
            if (!content._success)
            {
                content._unformattedText = singleHash;
            }

            // left, top and bottom collect where the text was finally placed; at the end top and
            // bottom overwrite rect's vertical extent in draw mode, and left feeds the padding
            // adjustment of rect.X.
            int left = 0, top = 0, bottom = 0;
            // The CJK setting of the workbook's language package is handed to LineBreaker,
            // CountSpaces, DrawWrappedLine and the wrapping helpers so line breaks and spacing
            // follow East Asian rules when it is set.
            bool isCJK = workbook._workbookSet.LanguagePackage.IsCJK();
            // Any non-zero rotation takes the rotated branches, where a line runs along the rect's
            // height: a run's length is compared against heights, and successive lines are stacked
            // along x instead of y.
            int rotation = data.TextRotation;
            bool isRotate = rotation != 0;
            // A negative width or height asks for that dimension to be measured and allowed to
            // grow; the nested measuring calls below pass -Int32.MaxValue to request exactly this,
            // e.g. Width -1 sets widthAutoGrow.
            bool widthAutoGrow = rect.Width < 0;
            bool heightAutoGrow = rect.Height < 0;

            // padding is an extra indent from data.TextPadding; it is added to the left edge of
            // the text area and reused in underline extents, the clipped-alignment test and the
            // final rect.X adjustment.
            int padding = data.TextPadding;

            // When measuring with both dimensions open, one dimension is fixed first by a nested
            // measuring call so the rest of this call grows only the other one. The nested call
            // has exactly one negative dimension, so it never re-enters this branch and the
            // recursion stops at one level.
            if (!bnew && widthAutoGrow && heightAutoGrow)
            {
                if (isRotate)
                {
                    // Rotated text runs along the height, so the nested call keeps the width at
                    // its absolute value and leaves the height open; the height it reports is then
                    // treated as fixed.
                    Drawing.Rect measureRect = new Drawing.Rect(0, 0, Math.Abs(rect.Width), -Int32.MaxValue);
                    DrawFormattedText(hdc, ref content, ref measureRect, ref data, flags, workbook, false);
                    rect.Height = measureRect.Height;
                    heightAutoGrow = false;
                }
                else
                {
                    // Horizontal text: the nested call leaves width open and fixes the height, and
                    // the width it reports becomes the fixed width for the rest of this call.
                    Drawing.Rect measureRect = new Drawing.Rect(0, 0, -Int32.MaxValue, Math.Abs(rect.Height));
                    DrawFormattedText(hdc, ref content, ref measureRect, ref data, flags, workbook, false);
                    rect.Width = measureRect.Width;
                    widthAutoGrow = false;
                }
            }

            // origWidth and origHeight keep the requested sizes without sign; the width-narrowing
            // loop of measure mode compares line widths and text height against them after rect
            // has been widened.
            int origWidth = Math.Abs(rect.Width);
            int origHeight = Math.Abs(rect.Height);
            // Open dimensions become Int32.MaxValue so that no wrap or fit test treats them as a
            // limit; e.g. a rect width of -1 becomes Int32.MaxValue while origWidth stays 1.
            rect.Width = widthAutoGrow ? Int32.MaxValue : Math.Abs(rect.Width);
            rect.Height = heightAutoGrow ? Int32.MaxValue : Math.Abs(rect.Height);

            // The 90 value gets its own anchor conventions: a line's drawing origin is taken at
            // the left of the line and at the larger-y end of the run, while other rotations take
            // it at the right of the line and the smaller-y end, which is why most rotated
            // positions below differ by textBounds.Width or lineHeight between the two cases.
            bool isVertical90 = rotation == 90;
            // originalTextRect holds the full box after open dimensions were widened; it is the
            // clip rectangle for ExtTextOut and the source for restoring edges when alignment or
            // overflow needs the whole cell again.
            Drawing.Rect originalTextRect = new Drawing.Rect(rect);
            // actualTextRect is the working text area: overflow may enlarge and shift it, and
            // margins, padding and italic overhang then narrow it.
            Drawing.Rect actualTextRect = originalTextRect;

            // Only the drawing pass handles overflow, measuring the real text extent through a
            // nested call so that the text area can be larger than the cell and be centred on it.
            if (bnew)
            {
                if (data.HorizontalOverflow)
                {
                    // wrap stays true unless SingleLine is set; it decides whether the overflow
                    // measurement limits the line length at all.
                    bool wrap = (flags & TextFormatFlags.SingleLine) == 0;

                    // Without wrapping the nested width is -Int32.MaxValue, so the whole line is
                    // measured at full length; with wrapping the length along the text is limited
                    // to the cell width, or its height for rotated text. Rotated text passes a
                    // negative height so that dimension is the measured one.
                    Drawing.Rect formattedorigialRect = new Drawing.Rect(0, 0, wrap ? Math.Abs(isRotate ? rect.Height : rect.Width) : -Int32.MaxValue, isRotate ? -Math.Abs(rect.Height) : Math.Abs(rect.Height));
                    DrawFormattedText(hdc, ref content, ref formattedorigialRect, ref data, flags, workbook, false);

                    // The measured length along the text replaces the working rect's height for
                    // rotated text and its width otherwise, leaving the position for the alignment
                    // switches to adjust.
                    if (isRotate)
                    {
                        actualTextRect.Height = formattedorigialRect.Height;
                    }
                    else
                    {
                        actualTextRect.Width = formattedorigialRect.Width;
                    }
                    // NoClipping turns bClip off below, so ExtTextOut and DrawText are not clipped
                    // to the cell and the overflowing part stays visible.
                    flags |= TextFormatFlags.NoClipping;

                }
                if (data.VerticalOverflow)
                {
                    // Vertical overflow keeps the width fixed and leaves the height open, so the
                    // nested call reports the stacked size of all wrapped lines.
                    Drawing.Rect formattedorigialRect = new Drawing.Rect(0, 0, Math.Abs(rect.Width), -Int32.MaxValue);
                    DrawFormattedText(hdc, ref content, ref formattedorigialRect, ref data, flags, workbook, false);

                    // For rotated text lines stack along x, so the measured stack becomes the
                    // working width; otherwise it becomes the working height.
                    if (isRotate)
                    {
                        actualTextRect.Width = formattedorigialRect.Width;
                    }
                    else
                    {
                        actualTextRect.Height = formattedorigialRect.Height;
                    }

                    flags |= TextFormatFlags.NoClipping;
                }
            }


            // bClip is read after the overflow steps, so any overflow turns clipping off for every
            // drawing call of this pass.
            bool bClip = ((flags & TextFormatFlags.NoClipping) == 0);

            // bVDistribute and bHDistribute make the line loop spread the free cross space between
            // lines and select DrawWrappedLine; bVJustify and bHJustify mark the justify variants,
            // which share that spacing but are excluded from the single-line distributed draw by
            // the "&& !bXJustify" tests.
            bool bVDistribute = false;
            bool bHDistribute = false;
            bool bHJustify = false;
            bool bVJustify = false;

            // vertFlags is recomputed inside the loop because flags can be rewritten by
            // LayoutWrappedText and AdvanceWrapSegment.
            TextFormatFlags vertFlags = flags & TextFormatFlags.VerticalMask;

            // text vertical alignment
            switch (vertFlags)
            {
                case TextFormatFlags.VerticalCenter:
                    // Centring applies only to overflowed text, whose measured rect differs from
                    // the cell; e.g. cell height 20 and measured height 50 move Y by (20-50)/2 =
                    // -15, so 15 pixels spill above and below.
                    if (data.VerticalOverflow)
                    {
                        if (isRotate)
                        {
                            actualTextRect.X += (rect.Width - actualTextRect.Width) / 2;
                        }
                        else
                        {
                            actualTextRect.Y += (rect.Height - actualTextRect.Height) / 2;
                        }
                    }
                    break;
                case TextFormatFlags.VerticalDistributed:
                    bVDistribute = true;
                    break;
                case TextFormatFlags.VerticalJustify:
                    // VerticalJustify sets both switches, so justified text also takes the
                    // distributed line-spacing path.
                    bVJustify = true;
                    bVDistribute = true;
                    break;
            }

            if (bnew)
            {
                // includes the margin of the cell
                actualTextRect.TopEdge += data.Top;
                actualTextRect.BottomEdge -= data.Bottom;

                // A margin larger than the area collapses it to zero height at its top instead of
                // leaving a negative height; e.g. height 6 with top and bottom margins of 4 gives
                // BottomEdge = TopEdge.
                if (actualTextRect.Height <= 0)
                    actualTextRect.BottomEdge = actualTextRect.TopEdge;
            }
            else
            {
                // Measure mode works on a rect starting at zero and subtracts the combined
                // vertical margin from the bottom only, so the measured size can add data.Vertical
                // back as a whole.
                actualTextRect.BottomEdge -= data.Vertical;
                if (actualTextRect.Height <= 0)
                    actualTextRect.BottomEdge = actualTextRect.TopEdge;
            }



            // textAlign holds only the horizontal alignment bits and, like vertFlags, is
            // recomputed inside the loop after flags may have changed.
            TextFormatFlags textAlign = flags & TextFormatFlags.HorizontalMask;

            // ResolveFont is told whether this is the drawing pass, so measuring and drawing may
            // resolve the font differently.
            GrapeCity.Spreadsheet.Font font = data.ResolveFont(workbook, bnew);
            // isVertical sends line output through DrawCjkRuns instead of ExtTextOut or
            // DrawJustifiedRuns.
            bool isVertical = ((flags & TextFormatFlags.EastAsianVerticalText) != 0);

            WindowsFont gdiFont;

            // A WindowsFont cached on the font is reused; otherwise one is created for this
            // rotation. Either way it is selected below and handed to Delete once the original
            // font is back in the device context.
            if (!(font._gdiFont is WindowsFont))
            {
                gdiFont = GetWindowsFont(font, rotation, true);
            }
            else
            {
                gdiFont = (WindowsFont)font._gdiFont;
            }
            // gdiFontVert is created on demand by DrawCjkRuns, which receives it by reference, and
            // it is deleted at the end only when set.
            WindowsFont gdiFontVert = null;
            int overhang = 0;
            // bRightAlignOverhang marks that italic overhang was reserved on the right; it forces
            // the measured layout path and makes the overhang be recomputed after a font zoom.
            bool bRightAlignOverhang = false;

            // For italic text the last glyph leans past its advance, so that overhang is reserved
            // on the right so it is not clipped. The last character is read directly, so empty
            // text reserves no overhang.
            if (font.Italic && !string.IsNullOrEmpty(content.UnformattedText))
            {
                string formattedText = content.UnformattedText;

                // The overhang is taken from the last character only, because the trailing glyph
                // is the one that can lean past the right edge.
                float italicOverhang = gdiFont.GetCharOverhang(hdc, formattedText[formattedText.Length - 1], false);

                // For unrotated text in measure mode or with right alignment, a zero glyph
                // overhang is replaced by the font's general italic overhang and
                // bRightAlignOverhang is set; otherwise the flag is set only for a positive glyph
                // overhang on unrotated text.
                if (!isRotate && (!bnew || textAlign == TextFormatFlags.Right) && italicOverhang == 0)
                {
                    italicOverhang = gdiFont.GetItalicOverhang();
                    bRightAlignOverhang = true;
                }
                else
                {
                    bRightAlignOverhang = !isRotate && italicOverhang > 0;
                }

                // The float overhang is rounded up to whole pixels, e.g. 2.3 reserves 3, so a
                // partial pixel is never cut.
                overhang = (int)Math.Ceiling(italicOverhang);
            }

            // bHJustifyOverhang records that overhang was split over both sides, so a later change
            // in overhang after zooming is split the same way.
            bool bHJustifyOverhang = false;

            actualTextRect.LeftEdge += padding;
            if (bnew)
            {
                // In draw mode each alignment applies margins and overhang differently; centred
                // overflow text keeps the measured width, justified text splits overhang, and
                // other alignments put all of it on the right.
                switch (textAlign)
                {
                    case TextFormatFlags.HorizontalCenter:

                        // Overflowed centred text is centred as a whole on the cell; e.g. cell
                        // width 60 and measured width 100 move X by (60-100)/2 = -20.
                        if (data.HorizontalOverflow)
                        {
                            if (isRotate)
                            {
                                actualTextRect.Y += (rect.Height - actualTextRect.Height) / 2;
                            }
                            else
                            {
                                actualTextRect.X += (rect.Width - actualTextRect.Width) / 2;
                            }
                        }
                        else
                        {
                            actualTextRect.LeftEdge += data.Left;
                            // Overhang is reserved next to the right margin so the leaning last
                            // glyph stays inside the area.
                            actualTextRect.RightEdge -= data.Right + overhang;
                        }
                        break;

                    case TextFormatFlags.HorizontalJustify:
                    case TextFormatFlags.HorizontalDistributed:
                        bHJustify = textAlign == TextFormatFlags.HorizontalJustify;
                        bHDistribute = true;
                        // When the horizontal margins use the whole width, the area collapses to
                        // zero width at its middle; e.g. width 10 and margins 12 move the left
                        // edge by 5 and set the right edge onto it.
                        if (data.Horizontal >= actualTextRect.Width)
                        {
                            actualTextRect.LeftEdge += actualTextRect.Width / 2;
                            actualTextRect.RightEdge = actualTextRect.LeftEdge;
                        }
                        else
                        {
                            bHJustifyOverhang = true;
                            // The overhang is split over both sides so justified text stays
                            // symmetric; e.g. overhang 5 adds 2 on the left and 3 on the right.
                            actualTextRect.LeftEdge += data.Left + overhang / 2;
                            actualTextRect.RightEdge -= data.Right + (overhang - overhang / 2);
                        }
                        break;

                    default:
                        actualTextRect.LeftEdge += data.Left;
                        actualTextRect.RightEdge -= data.Right + overhang;
                        break;
                }

                // A negative width after the margins is clamped to zero at the left edge, matching
                // the height clamp above.
                if (actualTextRect.Width <= 0)
                    actualTextRect.RightEdge = actualTextRect.LeftEdge;
            }
            else
            {
                // Measure mode shrinks only from the right, by the combined horizontal margin and
                // the overhang, since the measured size adds those back.
                actualTextRect.RightEdge -= data.Horizontal + overhang;
                if (actualTextRect.Width <= 0)
                    actualTextRect.RightEdge = actualTextRect.LeftEdge;
            }

            // Measure mode uses the automatic color, since nothing is painted and ApplyTextColor
            // is skipped.
            GrapeCity.Spreadsheet.Color color = bnew
                ? workbook._workbookSet._colorManager.ToArgbColor(workbook, font.Color)
                : GrapeCity.Spreadsheet.Color.AutoInternal;

            // GDI text alignment is reset to its default of zero, so the x and y given to
            // ExtTextOut below are read with the default left/top reference point rather than with
            // whatever alignment the caller left on the context.
            if (GdiNative.GetTextAlign(hdc) != 0)
            {
                GdiNative.SetTextAlign(hdc, 0);
            }
            // SelectObject returns the font that was selected before; it is selected back at the
            // end before gdiFont is deleted.
            IntPtr gdiObject = GdiNative.SelectObject(hdc, gdiFont.handle);

            if (bnew)
            {
                ApplyTextColor(ref color);
            }

            UnderlineStyle fontUnderline = font._fontUnderline;

            // A single underline becomes None here, so the underline drawing below runs only for
            // the other styles and does not draw a single underline itself.
            if (fontUnderline == UnderlineStyle.Single)
            {
                fontUnderline = UnderlineStyle.None;
            }

            // handling auto number-format.
            if (data.AutoFormatNumber && content._displayStyle == DisplayValueStyle.Number && content.RepeatIndex < 0)
            {
                // Only a number shown in its display style with a negative RepeatIndex and a
                // non-null value is re-formatted to fit the width.
                if (data.Value != null)
                {
                    // isSingleLine reflects ShrinkToFit: when it is set the format is chosen with
                    // no width limit, otherwise against the current text area width.
                    bool isSingleLine = ((flags & TextFormatFlags.ShrinkToFit) != 0);
                    string format = GetAutoNumberFormatText(data.Value, isSingleLine ? int.MaxValue : actualTextRect.Width);
                    // A null format keeps the text already in content.
                    if (format != null)
                    {
                        content._unformattedText = format;
                    }
                }
            }

            // The text is read after the singleHash and auto-format replacements, so every later
            // measurement sees the final string.
            string unformattedText = content.UnformattedText;

            // hPenLine is created on the first underline that needs it and, with hPenOld, the pen
            // it displaced, is restored and deleted after the loop.
            IntPtr hPenLine = IntPtr.Zero;
            IntPtr hPenOld = IntPtr.Zero;
            // lineHeight is the height of one line; whenever widths are measured below it is
            // raised to at least lineAdvance.
            int lineHeight = 0;

            // underlineHeight is the extra space one underline adds below a line, underlineOffset
            // its position relative to the line and underlineThickness the pen width, all filled
            // by GetUnderlineMetrics.
            int underlineHeight = 0;
            int underlineOffset = 0;
            int underlineThickness = 0;
            int measuredCount = 0;
            // charWidths holds cumulative advances: entry i is the width of characters 0..i, so a
            // range's width is charWidths[end] - charWidths[start-1]; e.g. [5, 12, 20] gives
            // characters 1..2 a width of 15. measuredCount is the number of entries.
            int[] charWidths = null;

            // primaryMaxWidth is the room along the text direction: the height for rotated text.
            // LayoutWrappedText may change it, and measure mode reports it as the text length.
            int primaryMaxWidth = (rotation != 0 ? actualTextRect.Height : actualTextRect.Width);
            // LayoutWrappedText gets the first chance; it may rewrite flags, fill char widths and
            // line height, report that the engine fits the text (isEngineFit) and return a scale
            // factor for shrink-to-fit in fitFontRatio.
            TextLayout2 layout = LayoutWrappedText(ref content, rotation, bnew, ref primaryMaxWidth, ref flags, out bool isEngineFit, out double fitFontRatio, ref charWidths, ref measuredCount, ref lineHeight);

            bool finished = true;
            if (bnew)
            {
                if (isEngineFit)
                {
                    // When the engine fits the text, DrawAlignedText draws it in one step and the
                    // reported span is that of the working rect.
                    DrawAlignedText(hdc, workbook, gdiFont, ref data, rotation, ref originalTextRect, ref actualTextRect, flags, content._dynamicSpacePositions);
                    left = rect.X;
                    top = actualTextRect.Y;
                    bottom = actualTextRect.Bottom;
                }
                else if (layout.dbt >= 0)
                {
                    // Otherwise a layout with a non-negative dbt is drawn by the layout overload
                    // of DrawFormattedText with the measured widths and line height.
                    DrawFormattedText(hdc, gdiFont, ref content, ref layout, rotation, fontUnderline, charWidths, lineHeight, ref originalTextRect, ref actualTextRect, flags, color);
                    left = rect.X;
                    top = actualTextRect.Y;
                    bottom = actualTextRect.Bottom;
                }
                else
                {
                    // Neither helper handled the text, so the fallback loop below lays it out line
                    // by line.
                    finished = false;
                }
            }
            else if (layout.dbt >= 0)
            {
                left = rect.X;
                top = rect.Y;
                bottom = rect.Bottom;
                // With a layout in measure mode the size is primaryMaxWidth along the text and
                // lineHeight across it, plus margins; e.g. unrotated, both open, primaryMaxWidth
                // 120, lineHeight 16, margins 6 and 4 give 126 by 20.
                if (isRotate)
                {
                    if (widthAutoGrow)
                    {
                        rect.Width = lineHeight + data.Horizontal;
                    }
                    if (heightAutoGrow)
                    {
                        rect.Height = primaryMaxWidth + data.Vertical;
                    }
                }
                else
                {
                    if (widthAutoGrow)
                    {
                        rect.Width = primaryMaxWidth + data.Horizontal;
                    }
                    if (heightAutoGrow)
                    {
                        rect.Height = lineHeight + data.Vertical;
                    }
                }
            }
            else
            {
                // Measure mode without a usable layout also falls through to the loop.
                finished = false;
            }

            if (!finished)
            {
                // noMarkupFormatFlags keeps flags as they stood before the loop;
                // AdvanceWrapSegment receives this copy on each pass while flags itself may be
                // rewritten.
                TextFormatFlags noMarkupFormatFlags = flags;

                // A ratio other than 1 means the text must be drawn with a scaled font size
                // computed by ZoomFontSize.
                if (fitFontRatio != 1)
                {
                    GrapeCity.Spreadsheet.Font zoomFont = font;
                    zoomFont._fontSize = ZoomFontSize(zoomFont._fontSize, fitFontRatio);
                    int dpiY = DeviceDpiY;
                    bool fitsAtZoom = false;
                    // When the two pixel sizes of the font differ, the text is re-measured with a
                    // font built with a false last argument to test whether it fits at the zoomed
                    // size.
                    if (font.GetFontSizeInPixels(dpiY, true) != font.GetFontSizeInPixels(dpiY, false))
                    {
                        // The new font is selected before the previous one is deleted, so the
                        // context never holds a deleted font.
                        WindowsFont previousFont = gdiFont;
                        gdiFont = GetWindowsFont(zoomFont, rotation, false);
                        GdiNative.SelectObject(hdc, gdiFont.handle);
                        Delete(previousFont);
                        charWidths = GetCharWidths(unformattedText, out Drawing.SizeInt textSize, out measuredCount);
                        lineHeight = textSize.Height;
                        // The last cumulative width is the total width of the text measured with
                        // the zoomed font.
                        int totalWidth = charWidths[measuredCount - 1];
                        if (totalWidth <= primaryMaxWidth)
                        {
                            fitsAtZoom = true;
                        }
                        else
                        {
                            // If the text is still too long, a further scale computed from
                            // primaryMaxWidth and totalWidth is folded into fitFontRatio.
                            fitFontRatio *= ComputeShrinkScale(primaryMaxWidth, totalWidth);
                        }
                    }
                    else
                    {
                        // With equal pixel sizes the earlier widths are dropped, so later steps
                        // measure again with the font actually used.
                        charWidths = null;
                    }

                    // When the fit test did not pass, or was not made, the zoomed font is rebuilt
                    // with a true last argument and selected, again before the old one is deleted.
                    if (!fitsAtZoom)
                    {
                        WindowsFont previousFont = gdiFont;
                        gdiFont = GetWindowsFont(zoomFont, rotation, true);
                        GdiNative.SelectObject(hdc, gdiFont.handle);
                        Delete(previousFont);
                        if (bRightAlignOverhang)
                        {
                            // The overhang is recomputed for the new font and the edge moved by
                            // the difference; e.g. 5 becoming 3 gives a delta of 2, which widens
                            // the area by 2 on the right, or by 1 on each side for justified text.
                            int overhangDelta = overhang;
                            overhang = (int)Math.Ceiling(gdiFont.GetCharOverhang(hdc, unformattedText[measuredCount - 1], false));
                            overhangDelta -= overhang;
                            if (overhangDelta != 0)
                            {
                                if (bHJustifyOverhang)
                                {
                                    actualTextRect.LeftEdge -= overhangDelta / 2;
                                    actualTextRect.RightEdge += overhangDelta - overhangDelta / 2;
                                }
                                else
                                {
                                    actualTextRect.RightEdge += overhangDelta;
                                }
                            }
                        }
                    }
                }

                // lineAdvance is the font's line height and serves as the minimum lineHeight for
                // every width measurement in the loop.
                int lineAdvance = gdiFont.GetLineHeight();
                // This loop runs at most twice: after the first pass it stops unless layout.dbt is
                // non-negative and layout._b is non-zero, and it clears _b before the second pass.
                while (true)
                {
                    // AdvanceWrapSegment picks the text segment of this pass through textOffset
                    // and textLength; returning true ends the loop with the span taken from the
                    // working rect.
                    if (AdvanceWrapSegment(ref layout, ref content, noMarkupFormatFlags, rotation, ref flags, out int textOffset, out int textLength))
                    {
                        left = rect.X;
                        top = actualTextRect.Y;
                        bottom = actualTextRect.Bottom;
                        break;
                    }
                    // The hash flag is read once into bHash and cleared from flags, so it does not
                    // reach the flags handed to the drawing calls of this pass.
                    bool bHash = (flags & TextFormatFlags.HashIfMissingHorizontal) != 0;
                    flags &= ~TextFormatFlags.HashIfMissingHorizontal;

                    int internalLeading = gdiFont.GetInternalLeading();
                    int originalInternalLeading = gdiFont.GetUnderlineOffset();
                    // externalLeading is the part of the internal leading above the underline
                    // offset, never negative and zero when there is no internal leading; e.g. 3
                    // and 1 give 2, and 1 and 3 give 0.
                    int externalLeading = Math.Max(0, internalLeading == 0 ? 0 : internalLeading - originalInternalLeading);
                    // When the font has external leading (isFreeLeading false), text y positions
                    // are shifted down by originalInternalLeading and underline positions back up
                    // by the same amount.
                    bool isFreeLeading = gdiFont.HasNoExternalLeading();
                    bool hasTextBounds = false;
                    int distributedOffsetY = 0;
                    // distributedOffsetX and distributedOffsetY hold the spacing already applied,
                    // so each distributed step adds only the difference to the next target offset.
                    int distributedOffsetX = 0;
                    int lineCount = 0;
                    int extraSpace = 0;
                    bool breakerCreated = false;
                    LineBreaker breaker = default(LineBreaker);
                    int textHeight = 0;
                    // x and y start at the working rect's top-left and are moved by the alignment
                    // code and by AdvanceOffset between lines.
                    int x = actualTextRect.LeftEdge;
                    int y = actualTextRect.TopEdge;
                    // wrapWidth starts as primaryMaxWidth; the measure-mode narrowing and the
                    // overflow fallback may reduce it.
                    int wrapWidth = primaryMaxWidth;
                    int lineStart = 0;
                    Drawing.Rect textBounds = default(Drawing.Rect);

                    vertFlags = flags & TextFormatFlags.VerticalMask;
                    textAlign = flags & TextFormatFlags.HorizontalMask;

                    int[] dynamicSpacePositions = content._dynamicSpacePositions;
                    // Dynamic space positions force measured layout and send single lines through
                    // DrawJustifiedRuns.
                    bool hasDynamicSpacing = dynamicSpacePositions != null;
                    bool singleLine = (flags & TextFormatFlags.SingleLine) != 0;
                    // Word breaking is ignored for single-line text.
                    bool wordBreak = !singleLine && (flags & TextFormatFlags.WordBreak) != 0;
                    // exitLoop ends the outer loop after this pass, when measure mode has set
                    // rect's size or the overflow fallback has drawn the text.
                    bool exitLoop = false;

                    // Empty text skips all layout and reports rect's own span.
                    if (!string.IsNullOrEmpty(unformattedText))
                    {
                        // The string is pinned so raw character pointers can be passed to the
                        // native and breaking helpers; the pointers are used only inside this
                        // block.
                        fixed (char* pBuffer = unformattedText)
                        {
                            // pText points at the segment chosen by AdvanceWrapSegment; it is set
                            // to null when repeated fill text replaces it, and then fillText is
                            // drawn instead.
                            char* pText = pBuffer + textOffset;
                            string fillText = null;
                            // dtFlags keeps the bits of flags selected by the fixed mask and adds
                            // fixed bits; it is the flag set for the DrawText calls that measure
                            // text into textBounds.
                            uint dtFlags = (uint)(((long)flags & unchecked((long)0xE0FFFFFFFFFFFFF0UL)) | 0xC00L);
                            // These switches carry the decision to the drawing step, which reads
                            // them in a fixed order: checkFit, then placeAligned, then the loop
                            // over drawAligned and drawLines.
                            bool needsLayout = false;
                            bool fits = false;
                            bool checkFit = false;
                            bool placeAligned = false;
                            bool drawAligned = false;
                            bool drawLines = false;

                            // An unrotated engine fit with known widths needs no layout: the
                            // bounds are the total width with zero height, which later sends the
                            // aligned step to its overflow test.
                            if (isEngineFit && !isRotate && charWidths != null)
                            {
                                textBounds.LeftEdge = 0;
                                textBounds.RightEdge = charWidths[measuredCount - 1];
                                hasTextBounds = true;
                                textBounds.TopEdge = 0;
                                textBounds.BottomEdge = 0;
                                drawAligned = true;
                            }
                            else
                            {
                                // Measuring is skipped only for ellipsis text or for single-line
                                // text with no justify or distribute flag, no underline, no right
                                // overhang, free leading and no dynamic spacing; e.g. plain
                                // left-aligned single-line text goes straight to the aligned
                                // DrawText call.
                                bool hasEllipsis = (flags & (TextFormatFlags.EndEllipsis | TextFormatFlags.PathEllipsis | TextFormatFlags.WordEllipsis)) != 0;
                                bool needsMeasure = !hasEllipsis &&
                                    ((flags & (TextFormatFlags.SingleLine | TextFormatFlags.HorizontalJustify | TextFormatFlags.HorizontalDistributed | TextFormatFlags.VerticalDistributed | TextFormatFlags.VerticalJustify)) != TextFormatFlags.SingleLine
                                    || fontUnderline != UnderlineStyle.None || bRightAlignOverhang || !isFreeLeading || hasDynamicSpacing);

                                if (!needsMeasure)
                                {
                                    textBounds = default(Drawing.Rect);
                                    drawAligned = true;
                                }
                                else
                                {
                                    // textBounds starts as the working area, built with its edges
                                    // swapped for rotated text, so its width can be compared
                                    // against the run length.
                                    if (isRotate)
                                    {
                                        textBounds = new Drawing.Rect(actualTextRect.TopEdge, actualTextRect.LeftEdge, actualTextRect.BottomEdge, actualTextRect.RightEdge);
                                    }
                                    else
                                    {
                                        textBounds = actualTextRect;
                                    }

                                    // breakerCreated lets the line-drawing step reuse this breaker
                                    // with Reset instead of creating a new one.
                                    breakerCreated = true;
                                    breaker = new LineBreaker(pText, textLength, false, isCJK);
                                    // CountParagraphs runs before NextParagraph is iterated, here
                                    // and again before the drawing loop.
                                    int segmentCount = breaker.CountParagraphs();
                                    bool tooWideSingleLine = false;

                                    // More than one paragraph in multi-line text, a disabled
                                    // single-line mode, a right overhang or non-free leading all
                                    // require the full measured layout.
                                    if (bRightAlignOverhang || (segmentCount > 1 && !singleLine) || (flags & TextFormatFlags.SingleLineDisable) != 0 || !isFreeLeading)
                                    {
                                        needsLayout = true;
                                    }
                                    else if (isRotate)
                                    {
                                        // Rotated text always takes the full measured layout.
                                        needsLayout = true;
                                    }
                                    else
                                    {
                                        // Unrotated single-paragraph text is measured once for its
                                        // total width; only dynamic spacing then forces the full
                                        // layout.
                                        needsLayout = hasDynamicSpacing;
                                        if (charWidths == null)
                                        {
                                            charWidths = GetCharPositions(pText, textLength, int.MaxValue, out measuredCount, out lineHeight);
                                            if (lineHeight < lineAdvance)
                                                lineHeight = lineAdvance;
                                        }
                                        textBounds.RightEdge = textBounds.LeftEdge + charWidths[measuredCount - 1];
                                        // A single line that the engine fits but that is wider
                                        // than the area gets zero-height bounds, which sends the
                                        // aligned step to its overflow test.
                                        if (singleLine && isEngineFit && textBounds.Width > actualTextRect.Width)
                                        {
                                            hasTextBounds = true;
                                            textBounds.BottomEdge = textBounds.TopEdge;
                                            tooWideSingleLine = true;
                                            drawAligned = true;
                                        }
                                    }

                                    if (!tooWideSingleLine)
                                    {
                                        bool placeText = true;
                                        // Wrapping is needed when layout was forced; for unrotated
                                        // text when it is too wide and may break or has a vertical
                                        // alignment, or when it is vertically distributed or
                                        // justified; for rotated text when it is longer than the
                                        // area and is aligned or not at 90.
                                        bool needsWrap = needsLayout
                                            || (!isRotate && (textBounds.Width > actualTextRect.Width && (wordBreak || vertFlags != 0) || (vertFlags & (TextFormatFlags.VerticalDistributed | TextFormatFlags.VerticalJustify)) != 0))
                                            || (isRotate && textBounds.Width > actualTextRect.Height && (textAlign != 0 || !isVertical90));

                                        if (needsWrap)
                                        {
                                            // Widths are measured once per pass and reused by
                                            // every later step; lineHeight is raised to
                                            // lineAdvance when smaller.
                                            if (charWidths == null)
                                            {
                                                charWidths = GetCharPositions(pText, textLength, int.MaxValue, out measuredCount, out lineHeight);
                                                if (lineHeight < lineAdvance)
                                                    lineHeight = lineAdvance;
                                            }
                                            underlineHeight = GetUnderlineMetrics(fontUnderline, gdiFont, lineHeight, out underlineThickness, out underlineOffset);
                                            // A double underline with a negative offset reserves
                                            // that offset as its height, e.g. an offset of -3
                                            // reserves 3 pixels.
                                            if (fontUnderline == UnderlineStyle.Double && underlineOffset < 0)
                                            {
                                                underlineHeight = -underlineOffset;
                                            }
                                            // The underline pen is created only in draw mode and
                                            // only once; CreateBrush selects it and returns the
                                            // previous pen in hPenOld.
                                            if (bnew && fontUnderline != UnderlineStyle.None && hPenLine == IntPtr.Zero)
                                            {
                                                hPenLine = CreateBrush(ref color, underlineThickness, out hPenOld);
                                            }

                                            int maxLineWidth;
                                            if (singleLine)
                                            {
                                                // A single line is one lineHeight tall, plus
                                                // underlineHeight for Double or a higher style.
                                                textHeight = lineHeight;
                                                if (fontUnderline >= UnderlineStyle.Double)
                                                {
                                                    textHeight += underlineHeight;
                                                }
                                                // The width counts characters from textOffset to the
                                                // last measured one by subtracting the cumulative
                                                // width before textOffset when it is non-zero.
                                                maxLineWidth = charWidths[measuredCount - 1] - (textOffset == 0 ? 0 : charWidths[textOffset - 1]);
                                            }
                                            else
                                            {
                                                // Narrowing is done only in measure mode for wrapped
                                                // text whose primary dimension may grow: the width
                                                // is reduced step by step so the lines fill the
                                                // fixed cross dimension.
                                                bool needResize = !bnew && !singleLine && (isRotate ? heightAutoGrow : widthAutoGrow);
                                                // Each entry records a line's width, its space count
                                                // and its character range; the capacity is 0 when no
                                                // narrowing is done.
                                                var resizedMaxWidths = new DynamicArray<Tuple<int, int, TextBlockLine>>(needResize ? 8 : 0);
                                                int resizedWidth = 0;
                                                // breakAnywhere starts as wordBreak; the narrowing
                                                // step sets it to true when it cuts a line before
                                                // white space.
                                                bool breakAnywhere = wordBreak;
                                                // needIfResize is latched the first time the widest
                                                // line exceeds the original box dimension and stays
                                                // set across narrowing passes.
                                                bool needIfResize = false;
                                                // Each pass lays out all paragraphs at wrapWidth and
                                                // totals lineCount, textHeight and maxLineWidth;
                                                // narrowing reruns it with a smaller wrapWidth.
                                                while (true)
                                                {
                                                    maxLineWidth = 0;
                                                    textHeight = 0;
                                                    y = actualTextRect.TopEdge;

                                                    while ((lineStart = breaker.NextParagraph(out int length)) != -1)
                                                    {
                                                        if (length != 0)
                                                        {
                                                            int rangeStart = lineStart;
                                                            int rangeEnd = lineStart + length;
                                                            // FindLineBreak returns the start of the next line inside this
                                                            // paragraph and sets lineLength for the current one;
                                                            // the base width is the cumulative width before
                                                            // lineStart.
                                                            int nextStart = breaker.FindLineBreak(pText, charWidths, ref rangeStart, lineStart == 0 ? 0 : charWidths[lineStart - 1], rangeEnd, wrapWidth, length, out int lineLength, breakAnywhere);
                                                            while (true)
                                                            {
                                                                // Each wrapped line adds lineHeight, plus
                                                                // underlineHeight for a double underline or, on
                                                                // rotated text, an accounting or higher style.
                                                                textHeight += lineHeight;
                                                                if (fontUnderline == UnderlineStyle.Double || isRotate && fontUnderline >= UnderlineStyle.SingleAccounting)
                                                                {
                                                                    textHeight += underlineHeight;
                                                                }

                                                                int lineEnd = rangeStart + lineLength - 1;
                                                                // The line width follows from the cumulative widths,
                                                                // e.g. a line over characters 3..6 measures
                                                                // charWidths[6] - charWidths[2].
                                                                int lineWidth = charWidths[lineEnd] - (rangeStart == 0 ? 0 : charWidths[rangeStart - 1]);
                                                                if (maxLineWidth < lineWidth)
                                                                {
                                                                    maxLineWidth = lineWidth;
                                                                }
                                                                if (needResize)
                                                                {
                                                                    // The recorded range lets the narrowing step find
                                                                    // the line's last white space without re-breaking
                                                                    // it.
                                                                    resizedMaxWidths.Add(new Tuple<int, int, TextBlockLine>(lineWidth, CountSpaces(&pText[rangeStart], lineLength, isCJK), new TextBlockLine(rangeStart, lineEnd, 0)));
                                                                }

                                                                lineCount++;

                                                                // A next start at or past the paragraph end means
                                                                // this was its last line.
                                                                if (nextStart >= rangeEnd)
                                                                    break;
                                                                rangeStart = nextStart;
                                                                // The base width passed is the cumulative width
                                                                // before the next start, and the remaining length
                                                                // shrinks by what was consumed.
                                                                nextStart = breaker.FindLineBreak(pText, charWidths, ref rangeStart, charWidths[nextStart - 1], rangeEnd, wrapWidth, length - (nextStart - lineStart), out lineLength, breakAnywhere);
                                                            }
                                                            continue;
                                                        }

                                                        // An empty paragraph still takes a full line; its
                                                        // recorded range ends one before its start, marking
                                                        // it empty with zero width.
                                                        textHeight += lineHeight;
                                                        if (fontUnderline == UnderlineStyle.Double || isRotate && fontUnderline >= UnderlineStyle.SingleAccounting)
                                                        {
                                                            textHeight += underlineHeight;
                                                        }
                                                        if (needResize)
                                                        {
                                                            resizedMaxWidths.Add(new Tuple<int, int, TextBlockLine>(0, 0, new TextBlockLine(lineStart, lineStart - 1, 0)));
                                                        }
                                                        lineCount++;
                                                    }

                                                    if (!needIfResize)
                                                    {
                                                        // The widest line is compared against the original
                                                        // height for rotated text and the original width
                                                        // otherwise.
                                                        needIfResize = isRotate ? maxLineWidth > origHeight : maxLineWidth > origWidth;
                                                    }

                                                    // Narrowing stops at once when it is not allowed or
                                                    // when no line is wider than the box.
                                                    if (!needResize || !needIfResize)
                                                    {
                                                        break;
                                                    }

                                                    // When the text already fills the fixed cross
                                                    // dimension, narrowing stops and falls back to the
                                                    // width of the previous pass, the last one whose
                                                    // text did not reach that size.
                                                    int textSize = isRotate ? origWidth : origHeight;
                                                    if (textHeight >= textSize)
                                                    {
                                                        if (resizedWidth != 0)
                                                        {
                                                            maxLineWidth = resizedWidth;
                                                        }
                                                        break;
                                                    }

                                                    // freeSpace is the number of extra lines that still
                                                    // fit; e.g. a cross size of 100 with lineHeight 16
                                                    // and 3 lines leaves 6 - 3 = 3, and none left ends
                                                    // the narrowing.
                                                    int freeSpace = textSize / lineHeight - lineCount;
                                                    if (freeSpace <= 0)
                                                        break;

                                                    if (lineCount > 1)
                                                    {
                                                        // The lines are sorted with SegmentSortOrder.dbr,
                                                        // and the entry at position lineCount - 1 is the one
                                                        // trimmed.
                                                        resizedMaxWidths.Sort(SegmentSortOrder.dbr);
                                                    }

                                                    var array = resizedMaxWidths._innerArray;
                                                    int lastIndex = lineCount - 1;
                                                    int overSpaces = array[lastIndex].Item2;
                                                    TextBlockLine lastLine = array[lastIndex].Item3;
                                                    int trimmedWidth;
                                                    int firstIndex = lastLine.Index;
                                                    int index = lastLine.Index2;
                                                    // A line with spaces is cut before its last run of
                                                    // white space; e.g. "ab cd" at indices 0..4 scans
                                                    // back past "d" and "c", finds the space at 2, skips
                                                    // to "b" at 1, and trims to the width of "ab".
                                                    if (overSpaces > 0)
                                                    {
                                                        // cut the last line before its last run of white space
                                                        while (index >= firstIndex)
                                                        {
                                                            if (IsWhiteSpaceChar(pText[index]))
                                                            {
                                                                do
                                                                {
                                                                    index--;
                                                                } while (index >= firstIndex && IsWhiteSpaceChar(pText[index]));
                                                                break;
                                                            }
                                                            index--;
                                                        }
                                                        trimmedWidth = firstIndex == 0 ? charWidths[index] : charWidths[index] - charWidths[firstIndex - 1];
                                                        // After such a cut the next pass may break anywhere,
                                                        // so lines are forced to the new narrower width.
                                                        breakAnywhere = true;
                                                    }
                                                    else
                                                    {
                                                        // Without spaces one character is dropped; e.g. a
                                                        // line over 0..3 trims to the width of characters
                                                        // 0..2.
                                                        if (index > firstIndex)
                                                        {
                                                            index--;
                                                        }
                                                        trimmedWidth = firstIndex == 0 ? charWidths[index] : charWidths[index] - charWidths[firstIndex - 1];
                                                        breakAnywhere = wordBreak;
                                                    }

                                                    // A trimmed width that is not smaller than the
                                                    // widest line would not narrow anything, so the loop
                                                    // stops.
                                                    if (trimmedWidth >= maxLineWidth)
                                                    {
                                                        break;
                                                    }
                                                    // The current widest width is kept as the fallback,
                                                    // then counts, recorded lines and the breaker are
                                                    // reset for a pass at the trimmed width.
                                                    resizedWidth = maxLineWidth;
                                                    lineCount = 0;
                                                    wrapWidth = trimmedWidth;
                                                    resizedMaxWidths.Reset();
                                                    breaker.Reset();
                                                }
                                            }

                                            hasTextBounds = true;
                                            // The bounds take the widest wrapped line as width and
                                            // the stacked line height as height.
                                            textBounds.RightEdge = textBounds.LeftEdge + maxLineWidth;
                                            // A hash or engine-fit single rotated line longer than
                                            // the area gets zero height and skips placement, so
                                            // the aligned step runs its overflow test.
                                            if (singleLine && (isEngineFit || bHash) && isRotate && maxLineWidth > actualTextRect.Height)
                                            {
                                                textBounds.BottomEdge = textBounds.TopEdge;
                                                drawAligned = true;
                                                placeText = false;
                                            }
                                            else
                                            {
                                                textBounds.BottomEdge = textBounds.TopEdge + textHeight;
                                                // Measure mode turns the layout into rect's size and
                                                // ends the loop without drawing.
                                                if (!bnew)
                                                {
                                                    left = rect.X;
                                                    top = rect.Y;
                                                    bottom = rect.Bottom;
                                                    if (heightAutoGrow)
                                                    {
                                                        if (isRotate)
                                                        {
                                                            rect.Width = Math.Min(originalTextRect.Width, textHeight + externalLeading + data.Vertical);
                                                            rect.Height = maxLineWidth + overhang + data.Vertical;
                                                        }
                                                        else
                                                        {
                                                            rect.Width = Math.Min(originalTextRect.Width, maxLineWidth + overhang + data.Horizontal);
                                                            rect.Height = textHeight + externalLeading + data.Vertical;
                                                            // Accounting underlines sit below the text, so their
                                                            // height is added to the measured height.
                                                            if ((fontUnderline == UnderlineStyle.DoubleAccounting) || (fontUnderline == UnderlineStyle.SingleAccounting))
                                                            {
                                                                rect.Height += underlineHeight;
                                                            }
                                                        }
                                                    }
                                                    else if (isRotate)
                                                    {
                                                        // With fixed height, rotated text reports its line
                                                        // stack as width and its run length, capped by the
                                                        // original height, as height.
                                                        rect.Width = textHeight + externalLeading + data.Horizontal;
                                                        rect.Height = Math.Min(maxLineWidth + overhang + data.Vertical, originalTextRect.Height);
                                                        if ((fontUnderline == UnderlineStyle.DoubleAccounting) || (fontUnderline == UnderlineStyle.SingleAccounting))
                                                        {
                                                            rect.Width += underlineHeight;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // Unrotated text with a fixed height reports the
                                                        // widest line plus overhang and margin as width and
                                                        // keeps the original height.
                                                        rect.Width = maxLineWidth + overhang + data.Horizontal;
                                                        rect.Height = originalTextRect.Height;
                                                    }
                                                    exitLoop = true;
                                                    placeText = false;
                                                }
                                                else if (lineCount > 1)
                                                {
                                                    // In draw mode, more than one wrapped line forces
                                                    // the line-by-line drawing.
                                                    needsLayout = true;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Without wrapping the text is one line: its bounds
                                            // are its full measured width and one lineHeight.
                                            if (charWidths == null)
                                            {
                                                charWidths = GetCharPositions(pText, textLength, int.MaxValue, out measuredCount, out lineHeight);
                                                if (lineHeight < lineAdvance)
                                                    lineHeight = lineAdvance;
                                            }
                                            textHeight = lineHeight;
                                            textBounds.RightEdge = textBounds.LeftEdge + charWidths[measuredCount - 1];
                                            textBounds.BottomEdge = textBounds.TopEdge + lineHeight;
                                            hasTextBounds = true;
                                            underlineHeight = GetUnderlineMetrics(fontUnderline, gdiFont, lineHeight, out underlineThickness, out underlineOffset);
                                            if (bnew && fontUnderline != UnderlineStyle.None && hPenLine == IntPtr.Zero)
                                            {
                                                hPenLine = CreateBrush(ref color, underlineThickness, out hPenOld);
                                            }
                                        }

                                        // Placement picks the start position and whether the text
                                        // goes as one aligned call (drawAligned, placeAligned) or
                                        // through the per-line check (checkFit).
                                        if (placeText)
                                        {
                                            if (isRotate)
                                            {
                                                // For rotated text the free space lies across the
                                                // line stack, i.e. along x.
                                                extraSpace = actualTextRect.Width - textHeight;
                                                // A simple layout, with no forced layout, no
                                                // underline and a run that fits, can be placed by
                                                // one aligned DrawText call.
                                                bool simpleLayout = !needsLayout && fontUnderline == UnderlineStyle.None && textBounds.Width <= actualTextRect.Height;
                                                if (textAlign == TextFormatFlags.Right)
                                                {
                                                    // Right alignment at 90 starts the stack textHeight
                                                    // before the right edge; other rotations anchor at
                                                    // the right edge itself, both less the underline
                                                    // height.
                                                    x = isVertical90 ? actualTextRect.RightEdge - textHeight - underlineHeight : actualTextRect.RightEdge - underlineHeight;
                                                    if (simpleLayout)
                                                        placeAligned = true;
                                                    else
                                                        checkFit = true;
                                                }
                                                else if (textAlign == TextFormatFlags.HorizontalCenter || textAlign == TextFormatFlags.HorizontalDistributed && (extraSpace == 0 || lineCount <= 1))
                                                {
                                                    // Centring puts the stack in the middle, anchored at
                                                    // its near side at 90 and its far side otherwise;
                                                    // e.g. left 0, width 100, textHeight 20 give 40 at
                                                    // 90 and 60 otherwise.
                                                    x = isVertical90 ? actualTextRect.LeftEdge + (actualTextRect.Width - textHeight) / 2 : actualTextRect.LeftEdge + (actualTextRect.Width + textHeight) / 2;
                                                    if (simpleLayout)
                                                        drawAligned = true;
                                                    else
                                                        checkFit = true;
                                                }
                                                else if ((textAlign == TextFormatFlags.HorizontalJustify || textAlign == TextFormatFlags.HorizontalDistributed) && extraSpace != 0)
                                                {
                                                    // Justified or distributed rotated text with free
                                                    // space starts at the edge the lines spread from.
                                                    x = isVertical90 ? actualTextRect.LeftEdge : actualTextRect.RightEdge - gdiFont.GetUnderlineThickness();
                                                    checkFit = true;
                                                }
                                                else if (simpleLayout)
                                                {
                                                    x = actualTextRect.LeftEdge;
                                                    drawAligned = true;
                                                }
                                                else
                                                {
                                                    x = isVertical90 ? actualTextRect.LeftEdge : actualTextRect.LeftEdge + textHeight;
                                                    checkFit = true;
                                                }
                                            }
                                            else
                                            {
                                                // For unrotated text the free space is the height
                                                // left under the stacked lines.
                                                extraSpace = actualTextRect.Height - textHeight;
                                                bool simpleLayout = !needsLayout && fontUnderline == UnderlineStyle.None && textBounds.Width <= actualTextRect.Width;
                                                bool alignCenter = false;
                                                bool alignTop = false;
                                                switch (vertFlags)
                                                {
                                                    case TextFormatFlags.Bottom:
                                                        // Bottom alignment lifts the stack by its height and
                                                        // external leading; fonts with external leading move
                                                        // down by the internal leading.
                                                        y = actualTextRect.BottomEdge - textHeight - externalLeading;
                                                        if (!isFreeLeading)
                                                            y += originalInternalLeading;
                                                        if (simpleLayout)
                                                            placeAligned = true;
                                                        else
                                                            checkFit = true;
                                                        break;
                                                    case TextFormatFlags.VerticalCenter:
                                                        alignCenter = true;
                                                        break;
                                                    case TextFormatFlags.VerticalJustify:
                                                        // Vertical justify needs free space; otherwise
                                                        // distribution is turned off and the text is
                                                        // top-aligned.
                                                        if (extraSpace > 0 && actualTextRect.Height > textHeight)
                                                        {
                                                            y = actualTextRect.TopEdge;
                                                            checkFit = true;
                                                        }
                                                        else
                                                        {
                                                            bVDistribute = false;
                                                            alignTop = true;
                                                        }
                                                        break;
                                                    case TextFormatFlags.VerticalDistributed:
                                                        // Distribution needs free space and at least two
                                                        // lines; otherwise the text is centred when it fits,
                                                        // or else placed at the top.
                                                        if (extraSpace > 0 && lineCount > 1)
                                                        {
                                                            y = actualTextRect.TopEdge;
                                                            checkFit = true;
                                                        }
                                                        else
                                                        {
                                                            bVDistribute = false;
                                                            if (actualTextRect.Height > textHeight)
                                                            {
                                                                alignCenter = true;
                                                            }
                                                            else
                                                            {
                                                                y = actualTextRect.TopEdge;
                                                                if (!isFreeLeading)
                                                                    y += originalInternalLeading;
                                                                checkFit = true;
                                                            }
                                                        }
                                                        break;
                                                    default:
                                                        alignTop = true;
                                                        break;
                                                }

                                                if (alignCenter)
                                                {
                                                    // Centring counts the underline height with the
                                                    // text; e.g. top 0, height 40, textHeight 16,
                                                    // underline 2 give y = 11.
                                                    y = actualTextRect.TopEdge + (actualTextRect.Height - (textHeight + underlineHeight)) / 2;
                                                    if (simpleLayout)
                                                    {
                                                        drawAligned = true;
                                                    }
                                                    else
                                                    {
                                                        if (!isFreeLeading)
                                                            y += originalInternalLeading;
                                                        checkFit = true;
                                                    }
                                                }
                                                else if (alignTop)
                                                {
                                                    if (simpleLayout)
                                                    {
                                                        drawAligned = true;
                                                    }
                                                    else
                                                    {
                                                        y = actualTextRect.TopEdge;
                                                        if (!isFreeLeading)
                                                            y += originalInternalLeading;
                                                        checkFit = true;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            if (checkFit)
                            {
                                // The fit test compares the run length with the width for
                                // unrotated text and with the height for rotated text.
                                fits = !isRotate && textBounds.Width <= actualTextRect.Width || isRotate && !(textBounds.Width > actualTextRect.Height);
                                // A hash single line that does not fit gets zero-height bounds and
                                // goes to the aligned step, which runs the overflow test.
                                if (singleLine && bHash && !fits)
                                {
                                    textBounds.BottomEdge = textBounds.TopEdge;
                                    drawAligned = true;
                                }
                                else
                                {
                                    drawLines = true;
                                }
                            }

                            // placeAligned moves the working rect's top, or its left for rotated
                            // text, to the computed position and lets the aligned DrawText place
                            // the text there.
                            if (placeAligned)
                            {
                                if (isRotate)
                                {
                                    actualTextRect.LeftEdge = x;
                                }
                                else
                                {
                                    actualTextRect.TopEdge = y;
                                }
                                drawAligned = true;
                            }

                            // The steps may hand over to each other: the aligned step can request
                            // line drawing and the line step can request the aligned one, and each
                            // clears its own switch before running.
                            while (drawAligned || drawLines)
                            {
                                if (drawAligned)
                                {
                                    drawAligned = false;

                                    if (bnew)
                                    {
                                        // Hash or engine-fit text with zero-height bounds is
                                        // tested for overflow here, after measuring it with
                                        // DrawText if no bounds exist yet.
                                        if ((isEngineFit || bHash) && textBounds.Height == 0)
                                        {
                                            if (!hasTextBounds && textLength != 0)
                                            {
                                                if (isRotate)
                                                {
                                                    textBounds = new Drawing.Rect(actualTextRect.TopEdge, actualTextRect.LeftEdge, actualTextRect.BottomEdge, actualTextRect.RightEdge);
                                                }
                                                else
                                                {
                                                    textBounds = actualTextRect;
                                                }
                                                lineHeight = TextDrawer.DrawText(hdc, pText, textLength, ref textBounds, dtFlags, null);
                                                hasTextBounds = true;
                                            }
                                            // Empty text, or text wider than wrapWidth and wider
                                            // than the smaller of wrapWidth + 1 and the room to
                                            // the rect's far edge, overflows; e.g. wrapWidth 100
                                            // with 150 pixels of room allows 101 but not 102.
                                            if (textLength == 0 || textBounds.Width > wrapWidth && textBounds.Width > Math.Min(wrapWidth + 1, (isRotate ? rect.BottomEdge : rect.RightEdge) - textBounds.LeftEdge))
                                            {
                                                if (isRotate)
                                                {
                                                    // The working area is rebuilt from the original rect
                                                    // with the larger of the two paddings on both sides,
                                                    // and wrapWidth follows its new size.
                                                    int verticalPadding = Math.Max(data.PaddingTop, data.PaddingBottom);
                                                    actualTextRect.TopEdge = originalTextRect.TopEdge + verticalPadding;
                                                    actualTextRect.BottomEdge = originalTextRect.BottomEdge - verticalPadding;
                                                    if (actualTextRect.Height <= 0)
                                                        actualTextRect.BottomEdge = actualTextRect.TopEdge;
                                                    wrapWidth = actualTextRect.Height;
                                                }
                                                else
                                                {
                                                    int horizontalPadding = Math.Max(data.PaddingLeft, data.PaddingRight);
                                                    actualTextRect.LeftEdge = originalTextRect.LeftEdge + horizontalPadding + padding;
                                                    actualTextRect.RightEdge = originalTextRect.RightEdge - horizontalPadding;
                                                    if (actualTextRect.Width <= 0)
                                                        actualTextRect.RightEdge = actualTextRect.LeftEdge;
                                                    wrapWidth = actualTextRect.Width;
                                                }
                                                // The overflowing text is drawn by DrawAlignedText
                                                // in the rebuilt area, and the loop ends.
                                                DrawAlignedText(hdc, workbook, gdiFont, ref data, rotation, ref originalTextRect, ref actualTextRect, flags, dynamicSpacePositions);
                                                left = rect.X;
                                                top = actualTextRect.Y;
                                                bottom = actualTextRect.Bottom;
                                                exitLoop = true;
                                            }
                                        }

                                        if (!exitLoop)
                                        {
                                            // Dynamic spacing is drawn by the line step, which
                                            // uses DrawJustifiedRuns for a single line, so the
                                            // text is marked as fitting with at least one line of
                                            // height.
                                            if (hasDynamicSpacing)
                                            {
                                                fits = true;
                                                if (textHeight == 0)
                                                {
                                                    textHeight = lineHeight;
                                                }
                                                drawLines = true;
                                            }
                                            else
                                            {
                                                if (isRotate)
                                                {
                                                    // Rotated text needs measured bounds to compute its
                                                    // anchor, so DrawText measures them once when
                                                    // missing.
                                                    if (!hasTextBounds)
                                                    {
                                                        textBounds = new Drawing.Rect(actualTextRect.TopEdge, actualTextRect.LeftEdge, actualTextRect.BottomEdge, actualTextRect.RightEdge);
                                                        lineHeight = TextDrawer.DrawText(hdc, pText, textLength, ref textBounds, dtFlags, null);
                                                        hasTextBounds = true;
                                                    }
                                                }
                                                else if ((flags & TextFormatFlags.HorizontalFill) != 0)
                                                {
                                                    // Fill alignment measures one copy of the text to
                                                    // find how many copies fit.
                                                    if (!hasTextBounds)
                                                    {
                                                        textBounds = actualTextRect;
                                                        lineHeight = TextDrawer.DrawText(hdc, pText, textLength, ref textBounds, dtFlags, null);
                                                    }
                                                    int fillUnitWidth = textBounds.Width;
                                                    // A zero-width measured unit is not repeated.
                                                    int repeatCount = fillUnitWidth > 0 ? wrapWidth / fillUnitWidth : 0;
                                                    // Repeating needs at least two copies; e.g.
                                                    // wrapWidth 100 and a unit of 30 give 3 copies,
                                                    // while one copy draws the text as it is.
                                                    if (repeatCount > 1)
                                                    {
                                                        fillText = SpreadsheetHelper.Duplicate(unformattedText, repeatCount);
                                                        actualTextRect.LeftEdge += data.PaddingLeft;
                                                        // With pText null every later draw uses fillText,
                                                        // whose width is re-measured for a double underline.
                                                        pText = null;
                                                        if (fontUnderline == UnderlineStyle.Double)
                                                        {
                                                            textBounds = actualTextRect;
                                                            lineHeight = TextDrawer.DrawText(hdc, fillText, fillText.Length, ref textBounds, dtFlags, null);
                                                            hasTextBounds = true;
                                                        }
                                                    }
                                                }

                                                if (isRotate)
                                                {
                                                    // The rotated anchor x follows the horizontal
                                                    // alignment, with the 90 and non-90 origins on
                                                    // opposite sides of the line.
                                                    switch (textAlign)
                                                    {
                                                        case TextFormatFlags.Right:
                                                            x = isVertical90 ? actualTextRect.RightEdge - lineHeight : actualTextRect.RightEdge;
                                                            break;
                                                        case TextFormatFlags.HorizontalCenter:
                                                        case TextFormatFlags.HorizontalJustify:
                                                        case TextFormatFlags.HorizontalDistributed:
                                                            x = (isVertical90 ? actualTextRect.LeftEdge + actualTextRect.RightEdge - lineHeight : actualTextRect.LeftEdge + actualTextRect.RightEdge + lineHeight) / 2;
                                                            break;
                                                        default:
                                                            x = isVertical90 ? actualTextRect.LeftEdge : actualTextRect.LeftEdge + lineHeight;
                                                            break;
                                                    }

                                                    // The rotated anchor y follows the vertical
                                                    // alignment along the run; at 90 the origin is at
                                                    // the run's far end, e.g. top-aligned text starts at
                                                    // TopEdge + textBounds.Width.
                                                    switch (vertFlags)
                                                    {
                                                        case TextFormatFlags.VerticalCenter:
                                                        case TextFormatFlags.VerticalDistributed:
                                                        case TextFormatFlags.VerticalJustify:
                                                            y = isVertical90
                                                                ? (actualTextRect.BottomEdge + actualTextRect.TopEdge + textBounds.Width) / 2
                                                                : (actualTextRect.BottomEdge + actualTextRect.TopEdge - textBounds.Width) / 2;
                                                            break;
                                                        case TextFormatFlags.Bottom:
                                                            if (isVertical90)
                                                            {
                                                                y = layout.dbt >= 0 && layout._b != 0 ? actualTextRect.TopEdge + textBounds.Width : actualTextRect.BottomEdge;
                                                            }
                                                            else
                                                            {
                                                                y = actualTextRect.BottomEdge - textBounds.Width;
                                                            }
                                                            break;
                                                        default:
                                                            y = isVertical90 ? actualTextRect.TopEdge + textBounds.Width : actualTextRect.TopEdge;
                                                            break;
                                                    }

                                                    // Rotated text reports its anchor x and rect's full
                                                    // vertical span.
                                                    left = x;
                                                    top = rect.Y;
                                                    bottom = rect.Bottom;
                                                    if (!formatData)
                                                    {
                                                        // One ExtTextOut call draws the whole rotated run,
                                                        // clipped to the original rect when bClip is set.
                                                        GdiNative.ExtTextOut(hdc, x, y, bClip ? DrawTextOptions.Clipped : DrawTextOptions.None, ref originalTextRect, pText, textLength, IntPtr.Zero);
                                                    }
                                                }
                                                else
                                                {
                                                    switch (vertFlags)
                                                    {
                                                        case TextFormatFlags.VerticalDistributed:
                                                        case TextFormatFlags.VerticalJustify:
                                                            // Distributed and justified single lines are drawn
                                                            // centred by DrawText, since a single line has no
                                                            // gaps to spread.
                                                            flags |= TextFormatFlags.VerticalCenter;
                                                            vertFlags = TextFormatFlags.VerticalCenter;
                                                            // The bottom edge is raised to make room for the
                                                            // underline: half of it, rounded up, when centred
                                                            // and all of it at the bottom; e.g. 3 pixels raise a
                                                            // centred line by 2.
                                                            if (fontUnderline != UnderlineStyle.None)
                                                                actualTextRect.BottomEdge -= (underlineHeight + 1) / 2;
                                                            break;
                                                        case TextFormatFlags.VerticalCenter:
                                                            if (fontUnderline != UnderlineStyle.None)
                                                                actualTextRect.BottomEdge -= (underlineHeight + 1) / 2;
                                                            break;
                                                        case TextFormatFlags.Bottom:
                                                            if (fontUnderline != UnderlineStyle.None)
                                                                actualTextRect.BottomEdge -= underlineHeight;
                                                            break;
                                                    }

                                                    bool alignRightOrCenter = (textAlign & (TextFormatFlags.HorizontalCenter | TextFormatFlags.Right)) != 0;
                                                    // basicAlign clears the bits selected by the fixed
                                                    // mask from the alignment before it is compared.
                                                    TextFormatFlags basicAlign = textAlign & ~(TextFormatFlags)0x0B00000000000000L;
                                                    // The side away from the anchor is widened back to
                                                    // the original rect: both sides for centred text,
                                                    // the left for right-aligned text and the right for
                                                    // left-aligned text.
                                                    if (basicAlign == TextFormatFlags.HorizontalCenter)
                                                    {
                                                        actualTextRect.LeftEdge = originalTextRect.LeftEdge;
                                                        actualTextRect.RightEdge = originalTextRect.RightEdge;
                                                    }
                                                    else if (basicAlign == TextFormatFlags.Right)
                                                    {
                                                        actualTextRect.LeftEdge = originalTextRect.LeftEdge;
                                                    }
                                                    else if (basicAlign == 0)
                                                    {
                                                        actualTextRect.RightEdge = originalTextRect.RightEdge;
                                                    }

                                                    // The text is measured into a copy so the working
                                                    // rect keeps its edges for the real draw.
                                                    Drawing.Rect measuredRect = new Drawing.Rect(actualTextRect);
                                                    if (pText != null)
                                                    {
                                                        TextDrawer.DrawText(hdc, pText, textLength, ref measuredRect, dtFlags, null);
                                                    }
                                                    else
                                                    {
                                                        TextDrawer.DrawText(hdc, fillText, fillText.Length, ref measuredRect, dtFlags, null);
                                                    }

                                                    // The reported span is measured text height at the
                                                    // bottom or top, and the whole rect for centred or
                                                    // distributed text.
                                                    if ((flags & TextFormatFlags.Bottom) != 0)
                                                    {
                                                        top = actualTextRect.Bottom - measuredRect.Height;
                                                        bottom = top + measuredRect.Height;
                                                    }
                                                    else if ((flags & TextFormatFlags.VerticalDistributed) != 0 || (flags & TextFormatFlags.VerticalJustify) != 0 || (flags & TextFormatFlags.VerticalCenter) != 0)
                                                    {
                                                        top = rect.Y;
                                                        bottom = rect.Bottom;
                                                    }
                                                    else
                                                    {
                                                        top = actualTextRect.Y;
                                                        bottom = top + measuredRect.Height;
                                                    }

                                                    if (alignRightOrCenter)
                                                    {
                                                        bool centered = (flags & TextFormatFlags.HorizontalCenter) != 0;
                                                        // Clipping is tested against the measured width plus
                                                        // padding; e.g. width 100, measured 90, padding 2
                                                        // and left padding 4 give 102 when centred, so
                                                        // centred text counts as clipped.
                                                        bool clipped = centered
                                                            ? actualTextRect.Width < measuredRect.Width + (padding + data.PaddingLeft) * 2
                                                            : actualTextRect.Width < measuredRect.Width + padding + data.PaddingLeft + data.PaddingRight;
                                                        // With AlignLeftIfClipped, clipped text switches to
                                                        // left alignment from the original left edge plus
                                                        // padding and the left margin.
                                                        if ((flags & TextFormatFlags.AlignLeftIfClipped) != 0 && clipped)
                                                        {
                                                            actualTextRect.RightEdge = originalTextRect.RightEdge;
                                                            actualTextRect.LeftEdge = originalTextRect.LeftEdge + padding + data.Left;
                                                            flags = flags & ~(TextFormatFlags.HorizontalCenter | TextFormatFlags.Right) | TextFormatFlags.Default;
                                                            left = actualTextRect.LeftEdge;
                                                        }
                                                        else
                                                        {
                                                            // Otherwise the reported left is where DrawText put
                                                            // the text: centred in the rect or flush with its
                                                            // right side.
                                                            left = centered ? actualTextRect.X + (actualTextRect.Width - measuredRect.Width) / 2 : actualTextRect.Right - measuredRect.Width;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        left = actualTextRect.LeftEdge;
                                                    }

                                                    if (!formatData)
                                                    {
                                                        // Clipped and unclipped output use different fixed
                                                        // flag sets chosen by bClip, and repeated fill text
                                                        // uses the same choice.
                                                        if (!bClip && pText != null)
                                                        {
                                                            TextDrawer.DrawText(hdc, pText, textLength, ref actualTextRect, (uint)((long)flags | 0x1000800L), null);
                                                        }
                                                        else if (pText != null)
                                                        {
                                                            TextDrawer.DrawText(hdc, pText, textLength, ref actualTextRect, (uint)((long)flags | 0x1000820L), null);
                                                        }
                                                        else
                                                        {
                                                            TextDrawer.DrawText(hdc, fillText, fillText.Length, ref actualTextRect, (uint)((long)flags | (bClip ? 0x1000820L : 0x1000800L)), null);
                                                        }
                                                    }

                                                    if (fontUnderline != UnderlineStyle.None)
                                                    {
                                                        // A double underline spans the measured text; other
                                                        // styles span the whole working rect.
                                                        int underlineWidth = fontUnderline == UnderlineStyle.Double ? textBounds.Width : actualTextRect.Width;
                                                        // The underline's line top is recomputed to match
                                                        // the centred or bottom placement DrawText used.
                                                        if (vertFlags == TextFormatFlags.VerticalCenter)
                                                        {
                                                            y = (actualTextRect.TopEdge + actualTextRect.BottomEdge - lineHeight) / 2;
                                                        }
                                                        else if (vertFlags == TextFormatFlags.Bottom)
                                                        {
                                                            y = actualTextRect.BottomEdge - lineHeight;
                                                        }
                                                        DrawUnderline(ref actualTextRect.LeftEdge, ref y, lineHeight, underlineWidth, underlineOffset, rotation, ref fontUnderline, underlineThickness, formatData);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        left = rect.X;
                                        top = rect.Y;
                                        bottom = rect.Bottom;
                                        // Measure mode measures the text with DrawText, takes at
                                        // least one font line height, and reports bounds plus
                                        // margins as rect's size.
                                        int measuredHeight = TextDrawer.DrawText(hdc, pText, textLength, ref actualTextRect, dtFlags, null);
                                        measuredHeight = Math.Max(measuredHeight, gdiFont.GetLineHeight());
                                        if (isRotate)
                                        {
                                            rect.Width = measuredHeight + data.Horizontal;
                                            // The length along the text is the larger of the
                                            // measured bounds and the DrawText result; e.g. bounds
                                            // 80 and result 60 give 80 plus overhang and margin
                                            // for unrotated text.
                                            rect.Height = (hasTextBounds ? Math.Max(textBounds.Width, actualTextRect.Width) : actualTextRect.Width) + data.Vertical;
                                        }
                                        else
                                        {
                                            rect.Width = (hasTextBounds ? Math.Max(textBounds.Width, actualTextRect.Width) : actualTextRect.Width) + overhang + data.Horizontal;
                                            rect.Height = measuredHeight + data.Vertical;
                                        }
                                    }
                                }
                                else
                                {
                                    drawLines = false;

                                    // One line when single-line, or when the text fits and its
                                    // height holds one line; e.g. textHeight 18 and lineHeight 16
                                    // divide to 1, while 32 divides to 2.
                                    if (singleLine || fits && textHeight / lineHeight <= 1)
                                    {
                                        if (bnew)
                                        {
                                            TextFormatFlags horizontalFlags = flags & TextFormatFlags.HorizontalMask;
                                            // Fill alignment goes back to the aligned step, where
                                            // the text is repeated to fill the line.
                                            if (horizontalFlags == TextFormatFlags.HorizontalFill)
                                            {
                                                x = actualTextRect.LeftEdge;
                                                drawAligned = true;
                                            }
                                            else
                                            {
                                                // Distributed rotated lines are centred and
                                                // justified rotated lines at non-90 angles are
                                                // right-aligned; other justify or distribute cases
                                                // start at the left.
                                                bool centerLine = horizontalFlags == TextFormatFlags.HorizontalCenter || horizontalFlags == TextFormatFlags.HorizontalDistributed && isRotate;
                                                bool rightLine = horizontalFlags == TextFormatFlags.Right || horizontalFlags == TextFormatFlags.HorizontalJustify && isRotate && !isVertical90;
                                                if (centerLine)
                                                {
                                                    if (isRotate)
                                                    {
                                                        // The rotated centre uses the line's height plus
                                                        // underline, anchored on the near side at 90 and the
                                                        // far side otherwise.
                                                        x = isVertical90
                                                            ? (actualTextRect.RightEdge + actualTextRect.LeftEdge - (textBounds.Height + underlineHeight)) / 2
                                                            : (actualTextRect.RightEdge + actualTextRect.LeftEdge + textBounds.Height + underlineHeight) / 2;
                                                    }
                                                    else
                                                    {
                                                        x = (actualTextRect.RightEdge + actualTextRect.LeftEdge - textBounds.Width) / 2;
                                                    }
                                                }
                                                else if (rightLine)
                                                {
                                                    if (isRotate)
                                                    {
                                                        x = isVertical90 ? actualTextRect.RightEdge - textBounds.Height - underlineHeight : actualTextRect.RightEdge;
                                                    }
                                                    else
                                                    {
                                                        x = actualTextRect.RightEdge - textBounds.Width;
                                                    }
                                                }
                                                else if (isRotate && !isVertical90)
                                                {
                                                    // A non-90 rotated line anchors on the far side of
                                                    // the line, one line height plus underline in from
                                                    // the left edge.
                                                    x = actualTextRect.LeftEdge + textBounds.Height + underlineHeight;
                                                }
                                                else
                                                {
                                                    x = actualTextRect.LeftEdge;
                                                }

                                                TextFormatFlags verticalFlags = flags & TextFormatFlags.VerticalMask;
                                                switch (verticalFlags)
                                                {
                                                    case TextFormatFlags.Bottom:
                                                        if (isRotate)
                                                        {
                                                            y = isVertical90 ? actualTextRect.BottomEdge : actualTextRect.BottomEdge - textBounds.Width;
                                                        }
                                                        else
                                                        {
                                                            // Bottom-aligned unrotated text rises by its height,
                                                            // underline and external leading.
                                                            y = actualTextRect.BottomEdge - textHeight - underlineHeight - externalLeading;
                                                            if (!isFreeLeading)
                                                                y += originalInternalLeading;
                                                        }
                                                        break;
                                                    case TextFormatFlags.VerticalCenter:
                                                        if (isRotate)
                                                        {
                                                            y = isVertical90
                                                                ? (actualTextRect.BottomEdge + actualTextRect.TopEdge + textBounds.Width) / 2
                                                                : (actualTextRect.BottomEdge + actualTextRect.TopEdge - textBounds.Width) / 2;
                                                        }
                                                        else
                                                        {
                                                            y = (actualTextRect.BottomEdge + actualTextRect.TopEdge - (textHeight + underlineHeight)) / 2;
                                                            if (!isFreeLeading)
                                                                y += originalInternalLeading;
                                                        }
                                                        break;
                                                    case TextFormatFlags.VerticalDistributed:
                                                        if (isRotate)
                                                        {
                                                            y = isVertical90 ? actualTextRect.BottomEdge : actualTextRect.TopEdge;
                                                        }
                                                        else
                                                        {
                                                            y = (actualTextRect.BottomEdge + actualTextRect.TopEdge - (textHeight + underlineHeight)) / 2;
                                                            if (!isFreeLeading)
                                                                y += originalInternalLeading;
                                                        }
                                                        break;
                                                    case TextFormatFlags.VerticalJustify:
                                                        if (isRotate)
                                                        {
                                                            y = isVertical90 ? actualTextRect.BottomEdge : actualTextRect.TopEdge;
                                                        }
                                                        else
                                                        {
                                                            y = actualTextRect.TopEdge;
                                                            if (!isFreeLeading)
                                                                y += originalInternalLeading;
                                                        }
                                                        break;
                                                    default:
                                                        if (isVertical90)
                                                        {
                                                            y = actualTextRect.TopEdge + textBounds.Width;
                                                        }
                                                        else
                                                        {
                                                            y = actualTextRect.TopEdge;
                                                            if (!isRotate && !isFreeLeading)
                                                                y += originalInternalLeading;
                                                        }
                                                        break;
                                                }

                                                // Unrotated text reports the line's own vertical
                                                // span including its underline; rotated text reports
                                                // rect's full span.
                                                left = x;
                                                if (!isRotate)
                                                {
                                                    top = y;
                                                    bottom = y + textHeight + underlineHeight;
                                                }
                                                else
                                                {
                                                    top = rect.Y;
                                                    bottom = rect.Bottom;
                                                }

                                                // Horizontally distributed unrotated text, and
                                                // vertically distributed rotated text, are spread
                                                // over the whole area by DrawWrappedLine.
                                                if (bHDistribute && !isRotate && !bHJustify)
                                                {
                                                    DrawWrappedLine(hdc, gdiFont, false, x, y, actualTextRect.Width, ref originalTextRect, hasTextBounds ? textBounds.Width : -1, pText, textLength, charWidths, 0, isCJK, formatData);
                                                }
                                                else if (bVDistribute && isRotate && !bVJustify)
                                                {
                                                    DrawWrappedLine(hdc, gdiFont, false, x, y, actualTextRect.Height, ref originalTextRect, hasTextBounds ? textBounds.Width : -1, pText, textLength, charWidths, 0, isCJK, formatData);
                                                }
                                                else if (!formatData)
                                                {
                                                    if (isVertical)
                                                    {
                                                        DrawCjkRuns(x, y, lineHeight, originalInternalLeading, unformattedText, textOffset, textLength, ref gdiFontVert, gdiFont, font, hdc, ref color, charWidths, ref originalTextRect, pText, bClip);
                                                    }
                                                    else
                                                    {
                                                        // Other single lines go through DrawJustifiedRuns,
                                                        // which receives the dynamic space positions and
                                                        // widths.
                                                        DrawJustifiedRuns(hdc, x, y, ref originalTextRect, pText, textLength, textOffset, dynamicSpacePositions, charWidths);
                                                    }
                                                }

                                                if (fontUnderline != UnderlineStyle.None)
                                                {
                                                    int underlineX = x;
                                                    int underlineY = y;
                                                    // The underline is moved back by the internal
                                                    // leading that shifted the text down, along y, or
                                                    // along x for rotated text.
                                                    if (!isFreeLeading)
                                                    {
                                                        if (isRotate)
                                                            underlineX -= originalInternalLeading;
                                                        else
                                                            underlineY -= originalInternalLeading;
                                                    }

                                                    int underlineWidth;
                                                    if (fontUnderline == UnderlineStyle.Double)
                                                    {
                                                        // A negative double-underline offset moves the start
                                                        // across the text direction, clamped so the line
                                                        // does not begin left of the working rect; e.g. a
                                                        // start at 5 with the left edge at 8 and width 50
                                                        // becomes 47 from 8.
                                                        if (underlineOffset < 0)
                                                        {
                                                            if (isRotate)
                                                                underlineY += underlineOffset;
                                                            else
                                                                underlineX += underlineOffset;
                                                        }
                                                        underlineWidth = textBounds.Width;
                                                        if (underlineX < actualTextRect.LeftEdge)
                                                        {
                                                            underlineWidth -= actualTextRect.LeftEdge - underlineX;
                                                            underlineX = actualTextRect.LeftEdge;
                                                        }
                                                    }
                                                    else if (isRotate)
                                                    {
                                                        // Other rotated underlines span the original height
                                                        // less vertical padding, from the bottom at 90 and
                                                        // from the top otherwise.
                                                        if (isVertical90)
                                                        {
                                                            underlineY = originalTextRect.BottomEdge - data.PaddingBottom;
                                                        }
                                                        else
                                                        {
                                                            underlineY = originalTextRect.TopEdge + data.PaddingTop;
                                                        }
                                                        underlineWidth = originalTextRect.Height - data.PaddingVertical;
                                                    }
                                                    else
                                                    {
                                                        // Other unrotated underlines span the cell width
                                                        // less horizontal padding and text padding.
                                                        underlineX = originalTextRect.LeftEdge + data.PaddingLeft + padding;
                                                        underlineWidth = originalTextRect.Width - data.PaddingHorizontal - padding;
                                                    }

                                                    int startX = underlineX;
                                                    int startY = underlineY;
                                                    DrawUnderline(ref underlineX, ref underlineY, lineHeight, underlineWidth, underlineOffset, rotation, ref fontUnderline, underlineThickness, formatData);
                                                    // Any move DrawUnderline made to its start is
                                                    // carried over to x and y.
                                                    if (underlineX != startX)
                                                    {
                                                        x += underlineX - startX;
                                                    }
                                                    if (underlineY != startY)
                                                    {
                                                        y += underlineY - startY;
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            left = rect.X;
                                            top = rect.Y;
                                            bottom = rect.Bottom;
                                            // Measure mode reports the single line's bounds plus
                                            // overhang, underline, external leading and margins.
                                            rect.Width = textBounds.Width + overhang + data.Horizontal;
                                            rect.Height = textBounds.Height + underlineHeight + externalLeading + data.Vertical;
                                        }
                                    }
                                    else
                                    {
                                        left = rect.X;
                                        // The breaker is created, or reset when measuring already
                                        // used it, and its paragraphs are counted again before
                                        // iterating.
                                        if (!breakerCreated)
                                        {
                                            breaker = new LineBreaker(pText, textLength, false, isCJK);
                                            breakerCreated = true;
                                        }
                                        else
                                        {
                                            breaker.Reset();
                                        }
                                        breaker.CountParagraphs();
                                        if (charWidths == null)
                                        {
                                            charWidths = GetCharPositions(pText, textLength, int.MaxValue, out measuredCount, out lineHeight);
                                            if (lineHeight < lineAdvance)
                                                lineHeight = lineAdvance;
                                        }

                                        int underlineLine;
                                        if (underlineThickness != 0)
                                        {
                                            // GetVerticalOffset selects which line index carries
                                            // the underline; with zero thickness no line does.
                                            underlineLine = GetVerticalOffset(fontUnderline, vertFlags, lineCount);
                                            // Accounting underlines on unrotated text add their
                                            // height to the block, which moves up by half of it
                                            // when centred and by all of it at the bottom.
                                            if ((fontUnderline == UnderlineStyle.SingleAccounting || fontUnderline == UnderlineStyle.DoubleAccounting) && !isRotate)
                                            {
                                                textHeight += underlineHeight;
                                                if (vertFlags == TextFormatFlags.VerticalCenter)
                                                {
                                                    y -= underlineHeight / 2;
                                                }
                                                else if (vertFlags == TextFormatFlags.Bottom)
                                                {
                                                    y -= underlineHeight;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            underlineLine = -1;
                                        }

                                        // Gaps lie between lines along y for unrotated text and
                                        // along x for rotated text; distribution fills them from
                                        // the non-negative extra space.
                                        int verticalGaps = isRotate ? 0 : lineCount - 1;
                                        int horizontalGaps = isRotate ? lineCount - 1 : 0;
                                        double freeSpace = Math.Max(0, extraSpace);
                                        int startY = y;
                                        int startX = x;
                                        int lineIndex = 0;

                                        while (true)
                                        {
                                            // Lines past the far edge are not visited: unrotated
                                            // lines stop at the bottom, and rotated ones when x
                                            // leaves the rect on the side the stack grows to.
                                            if (!isRotate)
                                            {
                                                if (y >= actualTextRect.BottomEdge)
                                                    break;
                                            }
                                            else if (!(isVertical90 ? x < actualTextRect.RightEdge : x >= actualTextRect.LeftEdge))
                                            {
                                                break;
                                            }

                                            if ((lineStart = breaker.NextParagraph(out int segLength)) == -1)
                                                break;

                                            // An empty paragraph only advances one line.
                                            if (segLength == 0)
                                            {
                                                AdvanceOffset(ref x, ref y, lineHeight, isRotate, isVertical90);
                                                lineIndex++;
                                                continue;
                                            }

                                            int segWidth = charWidths[lineStart + segLength - 1] - (lineStart == 0 ? 0 : charWidths[lineStart - 1]);
                                            // A paragraph that fits wrapWidth is drawn as one
                                            // line; otherwise it is broken into parts below.
                                            if (segWidth <= wrapWidth)
                                            {
                                                // Lines are drawn only when they reach into the
                                                // rect, i.e. an unrotated line whose bottom is at or
                                                // below the top edge.
                                                if (!isRotate && y + lineHeight >= actualTextRect.TopEdge || isRotate && (isVertical90 ? x < actualTextRect.RightEdge : x >= actualTextRect.LeftEdge))
                                                {
                                                    if (isRotate)
                                                    {
                                                        // A rotated line's y follows the vertical alignment
                                                        // using its own length, so lines of different
                                                        // lengths align separately.
                                                        switch (vertFlags)
                                                        {
                                                            case TextFormatFlags.VerticalCenter:
                                                                y = isVertical90
                                                                    ? (actualTextRect.BottomEdge + actualTextRect.TopEdge + segWidth) / 2
                                                                    : (actualTextRect.BottomEdge + actualTextRect.TopEdge - segWidth) / 2;
                                                                break;
                                                            case TextFormatFlags.Bottom:
                                                                y = isVertical90 ? actualTextRect.BottomEdge : actualTextRect.BottomEdge - segWidth;
                                                                break;
                                                            case TextFormatFlags.VerticalDistributed:
                                                            case TextFormatFlags.VerticalJustify:
                                                                y = isVertical90 ? actualTextRect.BottomEdge : actualTextRect.TopEdge;
                                                                break;
                                                            default:
                                                                y = isVertical90 ? actualTextRect.TopEdge + segWidth : actualTextRect.TopEdge;
                                                                break;
                                                        }
                                                    }
                                                    else if (textAlign == TextFormatFlags.HorizontalCenter)
                                                    {
                                                        x = (actualTextRect.RightEdge + actualTextRect.LeftEdge - segWidth) / 2;
                                                    }
                                                    else if (textAlign == TextFormatFlags.Right)
                                                    {
                                                        x = actualTextRect.RightEdge - segWidth;
                                                    }
                                                    else
                                                    {
                                                        x = actualTextRect.LeftEdge;
                                                    }

                                                    if (bnew)
                                                    {
                                                        // Unrotated underlines start at the cell's padded
                                                        // left edge; rotated ones start at the line's x.
                                                        int underlineX = rotation != 0 ? x : originalTextRect.LeftEdge + data.PaddingLeft + padding;
                                                        bool justified;
                                                        if (bHDistribute && !isRotate && !bHJustify)
                                                        {
                                                            justified = DrawWrappedLine(hdc, gdiFont, bHJustify, x, y, actualTextRect.Width, ref originalTextRect, -1, pText + lineStart, segLength, charWidths, lineStart, isCJK, formatData);
                                                        }
                                                        else if (bVDistribute && isRotate && !bVJustify)
                                                        {
                                                            justified = DrawWrappedLine(hdc, gdiFont, bVJustify, x, y, actualTextRect.Height, ref originalTextRect, -1, pText + lineStart, segLength, charWidths, lineStart, isCJK, formatData);
                                                        }
                                                        else
                                                        {
                                                            if (!formatData)
                                                            {
                                                                if (isVertical)
                                                                {
                                                                    DrawCjkRuns(x, y, lineHeight, originalInternalLeading, unformattedText, lineStart, segLength, ref gdiFontVert, gdiFont, font, hdc, ref color, charWidths, ref originalTextRect, pText + lineStart, bClip);
                                                                }
                                                                else
                                                                {
                                                                    GdiNative.ExtTextOut(hdc, x, y, bClip ? DrawTextOptions.Clipped : DrawTextOptions.None, ref originalTextRect, pText + lineStart, segLength, IntPtr.Zero);
                                                                }
                                                            }
                                                            // justified stays false for plainly drawn lines, so
                                                            // the rotated underline is not re-centred.
                                                            justified = false;
                                                        }

                                                        if (fontUnderline != UnderlineStyle.None)
                                                        {
                                                            // A double underline follows the segment itself;
                                                            // other styles are drawn on the chosen underline
                                                            // line, or on every line of rotated text.
                                                            if (fontUnderline == UnderlineStyle.Double)
                                                            {
                                                                DrawUnderline(ref x, ref y, lineHeight, segWidth, underlineOffset, rotation, ref fontUnderline, underlineThickness, formatData);
                                                            }
                                                            else if (lineIndex == underlineLine || rotation != 0)
                                                            {
                                                                int underlineY = y;
                                                                if (!isFreeLeading)
                                                                {
                                                                    underlineY -= originalInternalLeading;
                                                                }
                                                                int lineStartY = underlineY;
                                                                int lineStartX = underlineX;
                                                                // Rotated underlines span the segment; unrotated
                                                                // ones span the padded cell width.
                                                                int underlineWidth = isRotate ? segWidth : originalTextRect.Width - data.PaddingHorizontal - padding;
                                                                if (justified && isRotate)
                                                                {
                                                                    // A justified rotated line fills the padded height,
                                                                    // so its underline is shifted to the middle of it,
                                                                    // towards the top at 90.
                                                                    int shift = (originalTextRect.Height - data.PaddingVertical - underlineWidth) / 2;
                                                                    if (isVertical90)
                                                                    {
                                                                        shift = -shift;
                                                                    }
                                                                    underlineY += shift;
                                                                    lineStartY += shift;
                                                                }
                                                                DrawUnderline(ref underlineX, ref underlineY, lineHeight, underlineWidth, underlineOffset, rotation, ref fontUnderline, underlineThickness, formatData);
                                                                if (lineStartX != underlineX)
                                                                {
                                                                    x += underlineX - lineStartX;
                                                                }
                                                                if (lineStartY != underlineY)
                                                                {
                                                                    y += underlineY - lineStartY;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }

                                                AdvanceOffset(ref x, ref y, lineHeight, isRotate, isVertical90);
                                                lineIndex++;
                                                if (bnew)
                                                {
                                                    if (bVDistribute && verticalGaps != 0)
                                                    {
                                                        int offset = lineIndex == lineCount ? extraSpace : (int)Math.Round(freeSpace * lineIndex / verticalGaps, MidpointRounding.AwayFromZero);
                                                        y += offset - distributedOffsetY;
                                                        distributedOffsetY = offset;
                                                    }
                                                    if (bHDistribute && horizontalGaps != 0)
                                                    {
                                                        int offset = lineIndex == lineCount ? extraSpace : (int)Math.Round(freeSpace * lineIndex / horizontalGaps, MidpointRounding.AwayFromZero);
                                                        // At 90 stacking moves x right and at other
                                                        // rotations left, so the spacing follows the same
                                                        // direction.
                                                        if (isVertical90)
                                                            x += offset - distributedOffsetX;
                                                        else
                                                            x -= offset - distributedOffsetX;
                                                        distributedOffsetX = offset;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                if (charWidths == null)
                                                {
                                                    charWidths = GetCharPositions(pText, textLength, int.MaxValue, out measuredCount, out lineHeight);
                                                    if (lineHeight < lineAdvance)
                                                        lineHeight = lineAdvance;
                                                }

                                                // A paragraph with more than one measured character
                                                // is broken into parts with FindLineBreak; otherwise
                                                // the line is only advanced.
                                                if (measuredCount > 1)
                                                {
                                                    int partStart = lineStart;
                                                    int partEnd = lineStart + segLength;
                                                    int nextPart = breaker.FindLineBreak(pText, charWidths, ref partStart, lineStart == 0 ? 0 : charWidths[lineStart - 1], partEnd, wrapWidth, segLength, out int partLength, wordBreak);
                                                    // Each paragraph restarts the distribute switches,
                                                    // so the justify case below affects only the
                                                    // paragraph's last part.
                                                    bool justifyLine = bHDistribute;
                                                    bool distributeLine = bVDistribute;
                                                    while (true)
                                                    {
                                                        int partWidth = charWidths[partStart + partLength - 1] - (partStart == 0 ? 0 : charWidths[partStart - 1]);
                                                        // Rotated parts are drawn only when their whole line
                                                        // height overlaps the rect along x.
                                                        if (!isRotate && y + lineHeight >= actualTextRect.TopEdge
                                                            || isRotate && (isVertical90
                                                                ? x < actualTextRect.RightEdge && !(x + lineHeight < actualTextRect.LeftEdge)
                                                                : x >= actualTextRect.LeftEdge && x - lineHeight < actualTextRect.RightEdge))
                                                        {
                                                            if (isRotate)
                                                            {
                                                                switch (vertFlags)
                                                                {
                                                                    case TextFormatFlags.VerticalCenter:
                                                                        y = isVertical90
                                                                            ? (actualTextRect.BottomEdge + actualTextRect.TopEdge + partWidth) / 2
                                                                            : (actualTextRect.BottomEdge + actualTextRect.TopEdge - partWidth) / 2;
                                                                        break;
                                                                    case TextFormatFlags.Bottom:
                                                                        y = isVertical90 ? actualTextRect.BottomEdge : actualTextRect.BottomEdge - partWidth;
                                                                        break;
                                                                    case TextFormatFlags.VerticalDistributed:
                                                                    case TextFormatFlags.VerticalJustify:
                                                                        y = isVertical90 ? actualTextRect.BottomEdge : actualTextRect.TopEdge;
                                                                        break;
                                                                    default:
                                                                        y = isVertical90 ? actualTextRect.TopEdge + partWidth : actualTextRect.TopEdge;
                                                                        break;
                                                                }
                                                            }
                                                            else
                                                            {
                                                                switch (textAlign)
                                                                {
                                                                    case TextFormatFlags.HorizontalCenter:
                                                                        x = (actualTextRect.RightEdge + actualTextRect.LeftEdge - partWidth) / 2;
                                                                        break;
                                                                    case TextFormatFlags.Right:
                                                                        x = actualTextRect.RightEdge - partWidth;
                                                                        break;
                                                                    case TextFormatFlags.HorizontalJustify:
                                                                        x = actualTextRect.LeftEdge;
                                                                        // the last line of a paragraph is not justified
                                                                        if (nextPart >= partEnd)
                                                                        {
                                                                            justifyLine = false;
                                                                        }
                                                                        break;
                                                                    default:
                                                                        x = actualTextRect.LeftEdge;
                                                                        break;
                                                                }
                                                            }

                                                            if (bnew)
                                                            {
                                                                int underlineX = x;
                                                                int underlineWidth;
                                                                // A justified unrotated part is spread by
                                                                // DrawWrappedLine and its underline spans the
                                                                // working width.
                                                                if (justifyLine && !isRotate)
                                                                {
                                                                    DrawWrappedLine(hdc, gdiFont, bHJustify, x, y, actualTextRect.Width, ref originalTextRect, -1, pText + partStart, partLength, charWidths, partStart, isCJK, formatData);
                                                                    underlineX = actualTextRect.LeftEdge;
                                                                    underlineWidth = actualTextRect.Width;
                                                                }
                                                                else if (distributeLine && isRotate)
                                                                {
                                                                    DrawWrappedLine(hdc, gdiFont, bVJustify, x, y, actualTextRect.Height, ref originalTextRect, -1, pText + partStart, partLength, charWidths, partStart, isCJK, formatData);
                                                                    underlineWidth = actualTextRect.Height;
                                                                }
                                                                else
                                                                {
                                                                    if (!formatData)
                                                                    {
                                                                        if (isVertical)
                                                                        {
                                                                            DrawCjkRuns(x, y, lineHeight, originalInternalLeading, unformattedText, partStart, partLength, ref gdiFontVert, gdiFont, font, hdc, ref color, charWidths, ref originalTextRect, pText + partStart, bClip);
                                                                        }
                                                                        else
                                                                        {
                                                                            GdiNative.ExtTextOut(hdc, x, y, bClip ? DrawTextOptions.Clipped : DrawTextOptions.None, ref originalTextRect, pText + partStart, partLength, IntPtr.Zero);
                                                                        }
                                                                    }
                                                                    // Plain parts underline their own width, except
                                                                    // accounting underlines on unrotated text, which
                                                                    // span the padded cell width.
                                                                    if (rotation != 0 || fontUnderline != UnderlineStyle.DoubleAccounting && fontUnderline != UnderlineStyle.SingleAccounting)
                                                                    {
                                                                        underlineWidth = partWidth;
                                                                    }
                                                                    else
                                                                    {
                                                                        underlineX = originalTextRect.LeftEdge + data.PaddingLeft + padding;
                                                                        underlineWidth = originalTextRect.Width - data.PaddingHorizontal - padding;
                                                                    }
                                                                }

                                                                if (fontUnderline != UnderlineStyle.None)
                                                                {
                                                                    if (fontUnderline == UnderlineStyle.Double)
                                                                    {
                                                                        DrawUnderline(ref x, ref y, lineHeight, underlineWidth, underlineOffset, rotation, ref fontUnderline, underlineThickness, formatData);
                                                                    }
                                                                    else if (lineIndex == underlineLine || rotation != 0)
                                                                    {
                                                                        // y is lifted by the internal leading only around
                                                                        // DrawUnderline and restored afterwards, so moves
                                                                        // made by DrawUnderline remain.
                                                                        if (!isFreeLeading)
                                                                        {
                                                                            y -= originalInternalLeading;
                                                                        }
                                                                        int lineStartX = underlineX;
                                                                        DrawUnderline(ref underlineX, ref y, lineHeight, underlineWidth, underlineOffset, rotation, ref fontUnderline, underlineThickness, formatData);
                                                                        if (underlineX != lineStartX)
                                                                        {
                                                                            x += underlineX - lineStartX;
                                                                        }
                                                                        if (!isFreeLeading)
                                                                        {
                                                                            y += originalInternalLeading;
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }

                                                        AdvanceOffset(ref x, ref y, lineHeight, isRotate, isVertical90);
                                                        lineIndex++;
                                                        if (bnew)
                                                        {
                                                            if (bVDistribute && verticalGaps != 0)
                                                            {
                                                                int offset = lineIndex == lineCount ? extraSpace : (int)Math.Round(freeSpace * lineIndex / verticalGaps, MidpointRounding.AwayFromZero);
                                                                y += offset - distributedOffsetY;
                                                                distributedOffsetY = offset;
                                                            }
                                                            if (bHDistribute && horizontalGaps != 0)
                                                            {
                                                                int offset = lineIndex == lineCount ? extraSpace : (int)Math.Round(freeSpace * lineIndex / horizontalGaps, MidpointRounding.AwayFromZero);
                                                                if (isVertical90)
                                                                    x += offset - distributedOffsetX;
                                                                else
                                                                    x -= offset - distributedOffsetX;
                                                                distributedOffsetX = offset;
                                                            }
                                                        }

                                                        // The last part of the paragraph ends the part loop;
                                                        // otherwise breaking continues from the next start
                                                        // with the remaining length.
                                                        if (nextPart >= partEnd)
                                                            break;
                                                        partStart = nextPart;
                                                        nextPart = breaker.FindLineBreak(pText, charWidths, ref partStart, charWidths[nextPart - 1], partEnd, wrapWidth, segLength - (nextPart - lineStart), out partLength, wordBreak);
                                                    }
                                                }
                                                else
                                                {
                                                    AdvanceOffset(ref x, ref y, lineHeight, isRotate, isVertical90);
                                                    lineIndex++;
                                                }
                                            }
                                        }

                                        // Draw mode reports the distance the lines advanced as the
                                        // vertical span.
                                        top = startY;
                                        bottom = y;
                                        if (!bnew)
                                        {
                                            left = rect.X;
                                            top = rect.Y;
                                            bottom = rect.Bottom;
                                            // Measure mode reports the advanced stack as height
                                            // when height is open, as width for rotated text, or
                                            // the bounds width otherwise.
                                            if (heightAutoGrow)
                                            {
                                                rect.Width = originalTextRect.Width;
                                                rect.Height = y - startY + data.Vertical;
                                            }
                                            else if (isRotate)
                                            {
                                                rect.Width = Math.Abs(x - startX) + data.Horizontal;
                                                rect.Height = originalTextRect.Height;
                                            }
                                            else
                                            {
                                                rect.Width = textBounds.Width + overhang + data.Horizontal;
                                                rect.Height = originalTextRect.Height;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Empty text reports rect's own span.
                        left = rect.X;
                        top = rect.Y;
                        bottom = rect.Bottom;
                    }

                    // Measure mode and the overflow fallback end the loop after this pass.
                    if (exitLoop)
                        break;

                    if (layout.dbt < 0 || layout._b == 0)
                        break;
                    layout._b = 0;
                }
            }

            // The previous pen is selected back before the underline pen is deleted, since a GDI
            // object must not be deleted while selected.
            if (hPenLine != IntPtr.Zero)
            {
                GdiNative.SelectObject(hdc, hPenOld);
                GdiNative.DeleteObject(hPenLine);
                hPenLine = IntPtr.Zero;
            }

            // Select the HDC's original font.
            GdiNative.SelectObject(hdc, gdiObject);
            // The font is deleted only after the original font was selected back, and the vertical
            // font too when DrawCjkRuns made one.
            Delete(gdiFont);
            if (gdiFontVert != null)
            {
                Delete(gdiFontVert);
            }

            if (padding > 0)
            {
                // With text padding, rect.X moves to the later of its margin-adjusted left and the
                // text's left less padding; e.g. X 10, margin 3, left 20, padding 2 give 18.
                rect.X = Math.Max(rect.X + data.Left, left - padding);
            }
            if (bnew)
            {
                // In draw mode rect reports the vertical span the text took; in measure mode rect
                // keeps the size set above.
                rect.Y = top;
                rect.Bottom = bottom;
            }
        }
    }
}
