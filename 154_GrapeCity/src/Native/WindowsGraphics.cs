/*
 * Lays out rich text for GDI drawing in two stages. First, BuildTextBlocks or
 * BuildVerticalTextBlocks walks the text's runs, fills the gaps between them with the default
 * font, selects each run's font into the device context, splits runs at newline characters and
 * measures every piece into a block. Then LayoutHorizontalText or LayoutVerticalText arranges
 * those blocks into lines or columns and applies alignment, justification and distribution. The
 * build step must run first: it leaves fonts selected in hdc and returns the first replaced font
 * through previousFont so the caller can restore it. The vertical build step also returns
 * per-character advances, which its layout step reads by block index. Fonts come from the
 * reference-counted cache in deviceStates, and Dispose empties that cache and deletes every cached
 * handle.
 */
using GrapeCity.CalcEngine;
using RichTextLayout = GrapeCity.Spreadsheet.UI.RichTextLayout;

#pragma warning disable 1591

namespace GrapeCity.Native
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public partial class WindowsGraphics : System.IDisposable
    {
        private const int BufferSize = 32;
        private int[] ScratchIndices;
        private static string singleHash;
        private static string doubleHash;

        /// <summary>
        /// Records how deviceContext was obtained, so that the matching release path can be chosen;
        /// see DeviceState2.
        /// </summary>
        private DeviceState2 deviceState2;
        private int dpiYCache;

        private int dpiXCache;
        private int layoutHeight;
        private GrapeCity.Drawing.SizeInt savedWindowExtent;
        private GrapeCity.Drawing.SizeInt maxBounds;
        /// <summary>
        /// The font cache that Dispose walks. Each live entry in the first _size slots owns one GDI
        /// font handle, which is deleted on eviction or disposal.
        /// </summary>
        private DynamicArray<DeviceState> deviceStates;
        private int entryCount;

        internal bool HasPendingLayout;
        internal bool IsLayoutValid;

        private nint deviceContext;

        /// <summary>
        /// Dispose treats any nonzero value as a device context that is still held, and releases
        /// it.
        /// </summary>
        private int deviceState;
        private int pixelHeight;
        private bool isDisposed;

        /// <summary>
        /// One wrapped line of plain text (WrapLines): its characters (Start, Length) and its measured
        /// Width and Height (after rotation).
        /// </summary>
        private struct TextLine
        {
            public int Start;
            public int Length;
            public int Width;
            public int Height;

            public TextLine(int start, int length, int width, int height)
            {
                Start = start;
                Length = length;
                Width = width;
                Height = height;
            }
        }

        /// <summary>
        /// The font size at a zoom factor (1 = 100%); pixel rounding happens when the font is made.
        /// </summary>
        internal static double ZoomFontSize(double fontSize, double zoomFactor)
        {
            // Only multiplies; for example, an 11-point font at zoom 1.5 gives 16.5, and rounding
            // to whole pixels is left to font creation.
            return fontSize * zoomFactor;
        }

        /// <summary>
        /// Deletes the cached fonts' handles (as Delete does when it evicts one), empties the cache
        /// and frees a context GetHdc made that is still held.
        /// </summary>
        public void Dispose()
        {
            // Reads the backing array but stops at _size, because only that many slots hold live
            // cache entries.
            var cachedFonts = deviceStates._innerArray;
            for (int i = 0; i < deviceStates._size; i++)
            {
                var font = cachedFonts[i].CachedFont;
                if (font.handle != System.IntPtr.Zero)
                    GdiNative.DeleteObject(font.handle);
                // The handle is zeroed and cacheIndex is set to -1 on the shared WindowsFont
                // object itself. Any block or caller still holding that object then sees a font
                // that is out of the cache and has no handle, rather than a handle that was
                // deleted.
                font.handle = System.IntPtr.Zero;
                font.cacheIndex = -1;
            }
            // The cache is emptied only after the loop has deleted every handle; clearing it first
            // would lose the entries whose handles still need DeleteObject.
            deviceStates.Clear();
            entryCount = -1;
            // A nonzero deviceState means a context is still held; the state is set to 1 just
            // before the single ReleaseHdc call.
            if (deviceState != 0)
            {
                deviceState = 1;
                ReleaseHdc();
            }
        }

        /// <summary>
        /// Where deviceContext came from: CompatibleDC is the memory DC GetHdc made (ReleaseHdc
        /// deletes it); the zero value is a context given from outside (released through ReleaseDC).
        /// </summary>
        private enum DeviceState2
        {
            CompatibleDC = 1,
        }

        /// <summary>
        /// One entry of the font cache (deviceStates, at most 32): the font made for FontKey at
        /// Angle, and how many GetWindowsFont results not yet handed back to Delete share it.
        /// </summary>
        private struct DeviceState
        {
            public WindowsFont CachedFont;
            public int Angle;
            public int ReferenceCount;
            public GrapeCity.Spreadsheet.Font FontKey;
        }


        [System.Security.SecuritySafeCritical]
        private unsafe DynamicArray<RichTextLayout.TextBlock> BuildTextBlocks(nint hdc, GrapeCity.Spreadsheet.Workbook workbook, double scale, bool grayscale, GrapeCity.Spreadsheet.RichText richText, char* chars, ref GrapeCity.Spreadsheet.Font defaultFont, ref GrapeCity.Spreadsheet.Font overrideFont, out nint previousFont)
        {
            // Stays zero until the first SelectObject; after that it holds the font that was
            // selected in hdc before this method ran, so the caller can put it back.
            previousFont = System.IntPtr.Zero;
            var blocks = new DynamicArray<RichTextLayout.TextBlock>(0);
            var theme = workbook.Theme;
            var colorManager = workbook._workbookSet._colorManager;
            // An empty override font means the Composite step below is skipped for every run.
            var hasOverride = !overrideFont.IsEmpty();
            GrapeCity.Drawing.Rect bounds = default(GrapeCity.Drawing.Rect);
            var text = richText.Text;
            // Marks the end of the text already covered by a run, so that a run starting later
            // than this leaves a gap that gets a default-font block.
            var position = 0;    // actual text position
            GrapeCity.Spreadsheet.RichText.Run run = default(GrapeCity.Spreadsheet.RichText.Run);
            var runs = richText._runs._innerArray;
            // The loop goes one step past the last run (runIndex == runCount) so that text after
            // the final run, or all of the text when there are no runs, is still turned into
            // blocks.
            for (int runIndex = 0, runCount = richText._runs._size; runIndex <= runCount; runIndex++)
            {
                int blockRun;
                // Trailing text: everything from position to the end of the string gets the
                // default font. If nothing is left, or the text is null, the walk ends.
                if (runIndex == runCount)
                {
                    if (text != null && position < text.Length)
                    {
                        run._length = text.Length - position;
                        run._start = position;
                        run._font = defaultFont;
                        // A negative blockRun (the bitwise complement of the run index) marks a
                        // block that belongs to no stored run. For example, a gap before run 2
                        // gets ~2 = -3, which keeps it apart from real run indices that are 0 or
                        // more.
                        blockRun = ~runIndex;
                    }
                    else
                        break;
                }
                else if (runs[runIndex].Start != position)
                {
                    // Gap case: the next run starts after position, so the characters in between
                    // become a default-font run, and position jumps to that run's start.
                    var nextStart = runs[runIndex].Start;
                    run._length = nextStart - position;
                    run._start = position;
                    run._font = defaultFont;
                    position = nextStart;
                    blockRun = ~runIndex;
                    // Steps the index back so that the next pass handles the same stored run,
                    // which now starts exactly at position.
                    runIndex--;
                }
                else
                {
                    // A picture run gives one picture block and no text measuring; its media is
                    // loaded from _mediaRef first when it has no data of its own.
                    if (runs[runIndex]._picture != null)
                    {
                        var picture = runs[runIndex]._picture;
                        if (picture._media.Data == null)
                        {
                            if (picture._mediaRef == null)
                            {
                                // A picture that has neither its own data nor a media reference is
                                // dropped, and no block is added for it.
                                continue;
                            }
                            picture._media.ContentType = picture._mediaRef.ContentType;
                            if (picture._media.ContentType == null)
                            {
                                if (picture._media.Data != null)
                                {
                                    // The content type is sniffed from the bytes only when the
                                    // reference gave none, trying the picture's own data before
                                    // the referenced data.
                                    picture._media.ContentType = GrapeCity.Spreadsheet.Imaging.ImagingHelper.GetContentType(picture._media.Data);
                                }
                                else if (picture._mediaRef.Data != null)
                                {
                                    picture._media.ContentType = GrapeCity.Spreadsheet.Imaging.ImagingHelper.GetContentType(picture._mediaRef.Data);
                                }
                            }
                            // The size is recalculated after the media and content type are filled
                            // in, because it depends on them.
                            picture.ReCalculateSize();
                        }
                        // The picture block is placed at the run's start and sized with the same
                        // scale as the text. The continue skips font and colour handling, and
                        // position is left unchanged.
                        blocks.Add(new RichTextLayout.TextBlock(picture, runs[runIndex].Start, scale));
                        continue;
                    }

                    // blockRun records the stored run's index for the blocks cut from it.
                    // Advancing position to the run's end is what lets the next run be compared
                    // against it for a gap.
                    run = runs[blockRun = runIndex];
                    run._font.Merge(ref defaultFont, true);
                    position = run._start + run._length;
                }

                // Font resolution happens in a fixed order: merge with defaultFont (stored runs
                // only), composite with the override, let the theme resolve the render font, then
                // scale. Scaling last means theme-resolved sizes are scaled too.
                if (hasOverride)
                {
                    run._font.Composite(ref overrideFont, false, false);
                }
                theme.GetRenderFont(workbook, ref run._font);
                // For example, an 11-point font at scale 2 becomes 22 before the GDI font is
                // requested.
                run._font._fontSize *= scale;
                var color = colorManager.ToArgbColor(workbook, run._font._color);
                // Grayscale is applied only to a defined colour, so an undefined colour stays
                // undefined instead of turning into a gray value.
                if (grayscale && !color.IsNoDefinedColor())
                {
                    color = color.ToGrayscale();
                }

                // Each block gets its own GetWindowsFont result. The font variable is set to null
                // after a block takes it, and a new one is requested for the next block of the
                // same run.
                var font = GetWindowsFont(run._font, 0, true);
                // ApplyScriptAlignment can replace the font for superscript or subscript, and it
                // returns the offset and metrics stored with every block of this run.
                var scriptOffset = ApplyScriptAlignment(ref font, ref run._font, run._font._fontVerticalAlign, out var scriptAscent, out var scriptDescent, out var scriptHeight);
                // Only the first SelectObject result is kept; later selections replace fonts this
                // method itself selected, so their old handles are not needed.
                if (previousFont == System.IntPtr.Zero)
                {
                    previousFont = GdiNative.SelectObject(hdc, font.handle);
                }
                else
                {
                    GdiNative.SelectObject(hdc, font.handle);
                }

                // The run is cut at each newline character: every stretch of text becomes a block,
                // and every newline character becomes a separate one-character block.
                var segmentStart = run._start;
                var runEnd = segmentStart + run._length;
                if (text != null && segmentStart < text.Length)
                {
                    while (true)
                    {
                        // The search is limited to this run's range. When no newline is found, the
                        // segment runs to the end of the run.
                        var lineBreak = text.IndexOfAny(GrapeCity.Spreadsheet.RichText.NewLineCharacters, segmentStart, runEnd - segmentStart);
                        if (lineBreak < 0)
                        {
                            lineBreak = runEnd;
                        }

                        var segmentLength = lineBreak - segmentStart;
                        if (segmentLength != 0)
                        {
                            // Measured against an unbounded rectangle at the origin, so bounds
                            // comes back as the segment's own extent, with no wrapping or
                            // clipping.
                            bounds = new GrapeCity.Drawing.Rect(0, 0, int.MaxValue, int.MaxValue);
                            TextDrawer.DrawText(hdc, (char*)(chars + segmentStart), segmentLength, ref bounds, 3072u, null);

                            // Refetches a font only when an earlier block of this run already took
                            // the previous one.
                            if (font == null)
                            {
                                font = GetWindowsFont(run._font, 0, true);
                            }

                            // When trailing default-font text begins before the start of the last
                            // stored run, and that run is a picture, the block is inserted at
                            // index runIndex - 1 instead of being appended.
                            if (runCount > 0 && runIndex == runCount && runs[runIndex - 1]._picture != null && segmentStart < runs[runIndex - 1].Start)
                            {
                                blocks.Insert(runIndex - 1, new RichTextLayout.TextBlock(blockRun, segmentStart, segmentLength, bounds, font, run._font._fontVerticalAlign,
                                    scriptOffset, scriptAscent, scriptDescent, scriptHeight, run._font._fontUnderline, color.ToArgb(), 0));
                                font = null;
                            }
                            else
                            {
                                blocks.Add(new RichTextLayout.TextBlock(blockRun, segmentStart, segmentLength, bounds, font, run._font._fontVerticalAlign,
                                    scriptOffset, scriptAscent, scriptDescent, scriptHeight, run._font._fontUnderline, color.ToArgb(), 0));
                                font = null;
                            }
                        }
                        else
                            bounds.RightEdge = int.MaxValue;

                        // The run ends here with no newline to emit, so the walk moves on to the
                        // next run.
                        if (lineBreak >= runEnd)
                        {
                            break;
                        }

                        // After a non-empty segment the newline block reuses that segment's bounds
                        // and starts at its right edge; only after an empty segment is the newline
                        // character itself measured.
                        if (bounds.RightEdge == int.MaxValue)
                        {
                            TextDrawer.DrawText(hdc, (char*)(chars + lineBreak), 1, ref bounds, 3104u, null);
                        }
                        bounds.LeftEdge = bounds.RightEdge;

                        if (font == null)
                        {
                            font = GetWindowsFont(run._font, 0, true);
                        }
                        // The newline block is one character long, baseline-aligned, not
                        // underlined and has colour 0, whatever the run's own settings are.
                        blocks.Add(new RichTextLayout.TextBlock(blockRun, lineBreak, 1, bounds, font,
                            GrapeCity.Spreadsheet.VerticalTextAlignment.Baseline, scriptOffset, scriptAscent, scriptDescent, scriptHeight,
                            GrapeCity.Spreadsheet.UnderlineStyle.None, 0, 2));
                        font = null;
                        // Continues right after the newline. A newline at the very end of the run
                        // then gives a zero-length segment on the next pass, which exits through
                        // the break above.
                        segmentStart = lineBreak + 1;
                    }
                }
            }

            // Blocks come out in text order, except for the picture insertion case above. Each
            // text block holds its own font reference from GetWindowsFont.
            return blocks;
        }

        [System.Security.SecuritySafeCritical]
        private unsafe DynamicArray<RichTextLayout.VerticalTextBlock> BuildVerticalTextBlocks(nint hdc, GrapeCity.Spreadsheet.Workbook workbook, double scale, bool grayscale, GrapeCity.Spreadsheet.RichText richText, char* chars, ref GrapeCity.Spreadsheet.Font defaultFont, ref GrapeCity.Spreadsheet.Font overrideFont, out nint previousFont, out int[][] advances)
        {
            // Same run walk as BuildTextBlocks, but it measures with per-character advances for
            // top-to-bottom layout. Picture runs are not treated specially here.
            previousFont = System.IntPtr.Zero;
            var blocks = new DynamicArray<RichTextLayout.VerticalTextBlock>(0);
            // Kept parallel to blocks: entry i holds the advances for block i, and newline blocks
            // get null.
            var advanceList = new DynamicArray<int[]>(0);
            var theme = workbook.Theme;
            var colorManager = workbook._workbookSet._colorManager;
            var hasOverride = !overrideFont.IsEmpty();
            var fitCount = 0;
            GrapeCity.Drawing.SizeInt size = default(GrapeCity.Drawing.SizeInt);
            GrapeCity.Drawing.Rect bounds = default(GrapeCity.Drawing.Rect);
            var text = richText.Text;
            var position = 0;    // actual text position
            GrapeCity.Spreadsheet.RichText.Run run = default(GrapeCity.Spreadsheet.RichText.Run);
            var runs = richText._runs._innerArray;
            // The loop runs one step past the last run to cover trailing text, and blockRun is
            // complemented for gap and trailing blocks, as in BuildTextBlocks.
            for (int runIndex = 0, runCount = richText._runs._size; runIndex <= runCount; runIndex++)
            {
                int blockRun;
                if (runIndex == runCount)
                {
                    if (text != null && position < text.Length)
                    {
                        run._length = text.Length - position;
                        run._start = position;
                        run._font = defaultFont;
                        blockRun = ~runIndex;
                    }
                    else
                        break;
                }
                else if (runs[runIndex].Start != position)
                {
                    var nextStart = runs[runIndex].Start;
                    run._length = nextStart - position;
                    run._start = position;
                    run._font = defaultFont;
                    position = nextStart;
                    blockRun = ~runIndex;
                    runIndex--;
                }
                else
                {
                    run = runs[blockRun = runIndex];
                    run._font.Merge(ref defaultFont, true);
                    position = run._start + run._length;
                }

                if (hasOverride)
                {
                    run._font.Composite(ref overrideFont, false, false);
                }
                theme.GetRenderFont(workbook, ref run._font);
                run._font._fontSize *= scale;
                var color = colorManager.ToArgbColor(workbook, run._font._color);
                if (grayscale && !color.IsNoDefinedColor())
                {
                    color = color.ToGrayscale();
                }

                var font = GetWindowsFont(run._font, 0, true);
                var scriptOffset = ApplyScriptAlignment(ref font, ref run._font, run._font._fontVerticalAlign, out var scriptAscent, out var scriptDescent, out var scriptHeight);
                // A positive script offset is raised by the gap between the script font's ascent
                // and the ascent of the font actually returned. For example, with offset 4,
                // scriptAscent 10 and ascent 7, the offset becomes 7.
                if (scriptOffset > 0)
                {
                    scriptOffset += scriptAscent - font.GetAscent();
                }
                if (previousFont == System.IntPtr.Zero)
                {
                    previousFont = GdiNative.SelectObject(hdc, font.handle);
                }
                else
                {
                    GdiNative.SelectObject(hdc, font.handle);
                }

                var segmentStart = run._start;
                var runEnd = segmentStart + run._length;
                if (segmentStart < text.Length)
                {
                    while (true)
                    {
                        var lineBreak = text.IndexOfAny(GrapeCity.Spreadsheet.RichText.NewLineCharacters, segmentStart, runEnd - segmentStart);
                        if (lineBreak < 0)
                        {
                            lineBreak = runEnd;
                        }

                        var segmentLength = lineBreak - segmentStart;
                        if (segmentLength != 0)
                        {
                            // One entry per character; GetTextExtentExPoint fills it with
                            // cumulative extents, and its maximum extent of int.MaxValue lets
                            // every character fit.
                            var segmentAdvances = new int[segmentLength];
                            GdiNative.GetTextExtentExPoint(hdc, (char*)(chars + segmentStart), segmentLength, int.MaxValue, ref fitCount, segmentAdvances, ref size);

                            if (font == null)
                            {
                                font = GetWindowsFont(run._font, 0, true);
                            }
                            // A vertical block stores only the segment's height from size.Height;
                            // its length along the column comes from the advances kept in
                            // advanceList.
                            blocks.Add(new RichTextLayout.VerticalTextBlock(blockRun, segmentStart, segmentLength, size.Height, font, run._font._fontVerticalAlign,
                                scriptOffset, scriptAscent, scriptDescent, scriptHeight, run._font._fontUnderline, color.ToArgb(), 0));
                            advanceList.Add(segmentAdvances);
                            font = null;
                        }
                        else
                            bounds.RightEdge = int.MaxValue;

                        if (lineBreak >= runEnd)
                        {
                            break;
                        }

                        // When a segment was measured just before the newline, size still holds
                        // that segment's extent, and its height is reused for the newline block.
                        if (bounds.RightEdge == int.MaxValue)
                        {
                            GdiNative.GetTextExtentPoint32(hdc, (char*)(chars + lineBreak), 1, ref size);
                        }
                        bounds.LeftEdge = bounds.RightEdge;

                        if (font == null)
                        {
                            font = GetWindowsFont(run._font, 0, true);
                        }
                        blocks.Add(new RichTextLayout.VerticalTextBlock(blockRun, lineBreak, 1, size.Height, font,
                            GrapeCity.Spreadsheet.VerticalTextAlignment.Baseline, scriptOffset, scriptAscent, scriptDescent, scriptHeight,
                            GrapeCity.Spreadsheet.UnderlineStyle.None, 0, 2));
                        // A null entry keeps advanceList aligned with blocks for the newline
                        // block, which has no per-character advances.
                        advanceList.Add((int[])null);
                        font = null;

                        segmentStart = lineBreak + 1;
                    }
                }
            }

            // Returns the backing array; its entries line up by index with the blocks returned.
            advances = advanceList._innerArray;
            return blocks;
        }

        [System.Security.SecuritySafeCritical]
        private unsafe GrapeCity.Drawing.SizeInt LayoutHorizontalText(nint hdc, char* chars, GrapeCity.Drawing.Rect bounds, TextFormatFlags flags, bool eastAsian, ref DynamicArray<RichTextLayout.TextBlock> blocks, out DynamicArray<RichTextLayout.TextBlockLine> lines)
        {
            // The box's top edge, used on the first line to catch glyphs whose leading would reach
            // above it.
            var top = bounds.Y;
            var currentY = bounds.Y;
            var currentX = bounds.X;
            var maxX = currentX;
            // SingleLine turns off wrapping and stops the layout after the first line, as the
            // loop's exit test below shows.
            var multiLine = (flags & TextFormatFlags.SingleLine) == 0;
            var horizontal = flags & TextFormatFlags.HorizontalMask;
            var vertical = flags & TextFormatFlags.VerticalMask;
            lines = new DynamicArray<RichTextLayout.TextBlockLine>(0);
            var firstLine = true;
            var lineIndex = 0;
            var leftAligned = horizontal != TextFormatFlags.HorizontalCenter && horizontal != TextFormatFlags.Right;
            var blockIndex = 0;
            while (blockIndex < blocks._size)
            {
                var lineStart = blockIndex;
                // LayoutTextLine consumes blocks from blockIndex onward for one line, moves
                // currentX and currentY past them and reports the line's baseline. Wrapping is
                // requested for multi-line text or any left-aligned text.
                LayoutTextLine(hdc, chars, bounds, multiLine, multiLine | leftAligned, eastAsian, ref blocks, ref blockIndex, ref currentX, ref currentY, out var baseline);
                // A line records the index of its first and last block (blockIndex - 1 after the
                // call) and its baseline, and the later passes work from these ranges.
                lines.Add(new RichTextLayout.TextBlockLine(lineStart, blockIndex - 1, baseline));
                // Only the first line is checked for glyphs that would start above the top edge.
                // Lines below it already follow the first line's bottom.
                if (firstLine)
                {
                    firstLine = false;
                    var lineBlocks = blocks._innerArray;
                    var overflow = 0;
                    for (var index = lineStart; index < blockIndex; index++)
                    {
                        if (lineBlocks[index].Type == RichTextBlockType.Run)
                        {
                            // The top of a text block includes its font's external leading. For
                            // example, with top 0, a block top of -3 and leading 1, the block
                            // reaches to -4, so the overflow is 4.
                            var blockTop = lineBlocks[index].Bounds.TopEdge - lineBlocks[index].Font.GetOutlineTextMetric().otmTextMetrics.tmExternalLeading;
                            if (blockTop < top)
                            {
                                blockTop = top - blockTop;
                                if (blockTop > overflow)
                                {
                                    overflow = blockTop;
                                }
                            }
                        }
                    }
                    // The whole first line moves down by the largest overflow, and currentY and
                    // the line's baseline move with it so that later lines stack below the shifted
                    // line.
                    if (overflow != 0)
                    {
                        for (var index = lineStart; index < blockIndex; index++)
                        {
                            lineBlocks[index].Bounds.Offset(0, overflow);
                        }
                        currentY += overflow;
                        lines._innerArray[lineIndex].Baseline += overflow;
                    }
                }
                // The space left on this line, measured from where the last block ended. It can be
                // negative when a block is wider than the box.
                var remaining = bounds.Right - currentX;
                if (remaining != 0)
                {
                    switch (horizontal)
                    {
                        case TextFormatFlags.HorizontalCenter:
                        case TextFormatFlags.Right:
                            {
                                if (horizontal == TextFormatFlags.HorizontalCenter)
                                {
                                    // A gap of one pixel or less is not worth halving for
                                    // centring. The integer halving rounds toward zero; for
                                    // example, a gap of 7 moves the line by 3.
                                    if (System.Math.Abs(remaining) <= 1)
                                    {
                                        break;
                                    }

                                    remaining /= 2;
                                }
                                var lineBlocks = blocks._innerArray;
                                for (var index = lineStart; index < blockIndex; index++)
                                {
                                    lineBlocks[index].Bounds.Offset(remaining, 0);
                                }
                                // currentX moves with the line so that maxX below reports the
                                // line's shifted right edge.
                                currentX += remaining;
                                break;
                            }
                        case TextFormatFlags.HorizontalJustify:
                        case TextFormatFlags.HorizontalDistributed:
                            {
                                var lineBlocks = blocks._innerArray;
                                var lastIndex = blockIndex - 1;
                                // Justify does not stretch a line that ends with a newline block;
                                // Distributed stretches it.
                                if (horizontal == TextFormatFlags.HorizontalJustify && lineBlocks[lastIndex].Type == RichTextBlockType.LineBreak)
                                {
                                    break;
                                }

                                // The leftover space is shared among blocks in proportion to their
                                // space count times their height. Running totals are rounded
                                // instead of each share, so the per-block deltas add up exactly to
                                // the rounded total.
                                var distributed = 0;
                                if (lineStart != lastIndex)
                                {
                                    var totalWeight = 0.0;
                                    for (var index = lineStart; index < blockIndex; index++)
                                    {
                                        var spaceCount = CountSpaces(&chars[lineBlocks[index].Start], lineBlocks[index].Length, eastAsian);
                                        if (spaceCount > 0)
                                        {
                                            lineBlocks[index].BreakCount = spaceCount;
                                            totalWeight += spaceCount * lineBlocks[index].Bounds.Height;
                                        }
                                    }
                                    var weight = 0.0;
                                    for (var index = lineStart; index < lastIndex; index++)
                                    {
                                        var breakCount = lineBlocks[index].BreakCount;
                                        if (breakCount > 0)
                                        {
                                            weight += breakCount * lineBlocks[index].Bounds.Height;
                                            // Example: remaining 10, with block A having 2 spaces
                                            // at height 10, block B 1 space at height 20, and last
                                            // block C 1 space at height 10, gives a totalWeight of
                                            // 50. A gets target 4 (delta 4), B gets 8 (delta 4),
                                            // and C later gets 10 - 8 = 2.
                                            var target = (int)System.Math.Round(weight / totalWeight * remaining, System.MidpointRounding.AwayFromZero);
                                            var delta = target - distributed;
                                            lineBlocks[index].Justification = delta;
                                            // Blocks before the last widen by their share, so the
                                            // blocks after them can be drawn further right; the
                                            // last block only records its share in Justification.
                                            lineBlocks[index].Bounds.Width += delta;
                                            distributed = target;
                                        }
                                    }
                                }
                                else
                                {
                                    // A one-block line needs no split; only the space counts are
                                    // recorded, so the last-block test below can give it all of
                                    // the remaining space.
                                    for (var index = lineStart; index < blockIndex; index++)
                                        lineBlocks[index].BreakCount = CountSpaces(&chars[lineBlocks[index].Start], lineBlocks[index].Length, eastAsian);
                                }
                                // The last block takes whatever is left, but only when it has
                                // spaces to spread it over.
                                if (lineBlocks[lastIndex].BreakCount > 0)
                                {
                                    lineBlocks[lastIndex].Justification = remaining - distributed;
                                }
                                break;
                            }
                    }
                }
                if (maxX < currentX)
                {
                    maxX = currentX;
                }
                currentX = bounds.X;
                // Layout stops after one line for single-line text. It also stops when the
                // vertical alignment flags are zero and the text has reached the bottom of the
                // box.
                if (!multiLine || vertical == 0 && currentY >= bounds.Bottom)
                {
                    var remainingBlocks = blocks._innerArray;
                    for (var index = blockIndex; index < blocks._size; index++)
                    {
                        // Blocks that did not fit get Y = int.MaxValue instead of a laid-out
                        // position.
                        remainingBlocks[index].Bounds.Y = int.MaxValue;
                    }
                    break;
                }
                lineIndex++;
            }


            if (multiLine)
            {
                var allBlocks = blocks._innerArray;
                // blockIndex now points at the last block that was laid out. If that block is a
                // newline, the text ends with an empty line that has to be represented.
                if (--blockIndex >= 0 && allBlocks[blockIndex].Type == RichTextBlockType.LineBreak)
                {
                    var newIndex = blocks._size;
                    var lineBreakBlock = allBlocks[blockIndex];
                    // A copy of the newline block becomes a zero-width block on its own line,
                    // starting at currentY and as tall as the newline was. currentY grows by that
                    // height, so the empty line counts toward the text's height.
                    lineBreakBlock.Bounds.LeftEdge = lineBreakBlock.Bounds.RightEdge = 0;
                    var height = lineBreakBlock.Bounds.Height;
                    lineBreakBlock.Bounds.TopEdge = currentY;
                    lineBreakBlock.Bounds.BottomEdge = currentY += height;
                    blocks.Add(lineBreakBlock);
                    allBlocks = blocks._innerArray;
                    lines.Add(new RichTextLayout.TextBlockLine(newIndex, newIndex, allBlocks[blockIndex].TopHeight));
                }
                var lastLine = lines._size - 1;
                if (lastLine >= 0)
                {
                    var allLines = lines._innerArray;
                    // For Justify and Distributed, a last line or a line that ends with a newline
                    // is not stretched.
                    var distributed = horizontal == TextFormatFlags.HorizontalDistributed;
                    if (distributed || horizontal == TextFormatFlags.HorizontalJustify)
                    {
                        for (lineIndex = 0; lineIndex <= lastLine; lineIndex++)
                        {
                            var line = allLines[lineIndex];
                            int lastBlock;
                            // On the last line a trailing newline block is left out of the range;
                            // the lines before it are revisited only when they end with a newline.
                            if (lineIndex == lastLine)
                            {
                                lastBlock = line.Index2;
                                if (allBlocks[lastBlock].Type == RichTextBlockType.LineBreak)
                                {
                                    lastBlock--;
                                }
                            }
                            else if (allBlocks[line.Index2].Type == RichTextBlockType.LineBreak)
                            {
                                lastBlock = line.Index2 - 1;
                            }
                            else
                            {
                                // Wrapped lines that end without a newline keep their
                                // justification.
                                continue;
                            }
                            if (line.Index <= lastBlock)
                            {
                                if (distributed)
                                {
                                    var breakCount = 0;
                                    for (var index = line.Index; index <= lastBlock; index++)
                                    {
                                        breakCount += allBlocks[index].BreakCount;
                                    }
                                    // A Distributed line that has spaces keeps its stretched
                                    // layout; only a line with no spaces is handled below.
                                    if (breakCount != 0)
                                    {
                                        continue;
                                    }
                                    // A line without spaces cannot be spread, so it is centred on
                                    // half the gap between the box's right edge and the last
                                    // block's right edge.
                                    var offset = (bounds.RightEdge - allBlocks[lastBlock].Bounds.RightEdge) / 2;
                                    for (var index = line.Index; index <= lastBlock; index++)
                                    {
                                        allBlocks[index].Bounds.Offset(offset, 0);
                                    }
                                }
                                // Clearing Justification removes the extra width that is added
                                // when the line is drawn.
                                for (var index = line.Index; index <= lastBlock; index++)
                                {
                                    allBlocks[index].Justification = 0;
                                }
                            }
                        }
                    }
                }
            }

            int verticalOffset;
            // Vertical alignment is applied once the total height (currentY) is known, so it moves
            // all lines together.
            switch (flags & TextFormatFlags.VerticalMask)
            {
                case TextFormatFlags.VerticalCenter:
                    // For example, with bounds.Bottom 100 and currentY 60, VerticalCenter moves
                    // everything down by 20 and Bottom by 40.
                    verticalOffset = (bounds.Bottom - currentY) / 2;
                    break;
                case TextFormatFlags.Bottom:
                    verticalOffset = bounds.Bottom - currentY;
                    break;
                case TextFormatFlags.VerticalJustify:
                case TextFormatFlags.VerticalDistributed:
                    verticalOffset = 0;
                    // VerticalJustify and VerticalDistributed spread the spare height into the
                    // gaps between lines, and only when there is spare height.
                    if (currentY < bounds.Bottom)
                    {
                        var lineCount = lines._size;
                        if (lineCount != 1)
                        {
                            var spacing = (double)(bounds.Bottom - currentY) / (double)(lineCount - 1);
                            var allBlocks = blocks._innerArray;
                            for (var index = 1; index < lineCount; index++)
                            {
                                var line = lines._innerArray[index];
                                var shift = (int)System.Math.Round(spacing * index, System.MidpointRounding.AwayFromZero);
                                for (int blockIdx = line.Index; blockIdx <= line.Index2; blockIdx++)
                                {
                                    allBlocks[blockIdx].Bounds.Offset(0, shift);
                                }
                                lines._innerArray[index].Baseline += shift;
                            }
                        }
                        else if ((flags & TextFormatFlags.VerticalMask) == TextFormatFlags.VerticalDistributed)
                        {
                            verticalOffset = (bounds.Bottom - currentY) / 2;
                        }
                    }
                    break;
                default:
                    verticalOffset = 0;
                    break;
            }

            // A single shift moves every block and every line baseline, keeping them in step.
            if (verticalOffset != 0)
            {
                var allBlocks = blocks._innerArray;
                for (int index = 0, count = blocks._size; index < count; index++)
                {
                    allBlocks[index].Bounds.Offset(0, verticalOffset);
                }
                for (int index = 0, count = lines._size; index < count; index++)
                {
                    lines._innerArray[index].Baseline += verticalOffset;
                }
            }
            // Returns the right-most x reached and the bottom y after shifting, both in the same
            // coordinates as bounds, not as a width and height measured from them.
            return new GrapeCity.Drawing.SizeInt(maxX, currentY + verticalOffset);
        }

        [System.Security.SecuritySafeCritical]
        private unsafe GrapeCity.Drawing.SizeInt LayoutVerticalText(nint hdc, char* chars, string text, GrapeCity.Drawing.Rect bounds, TextFormatFlags flags, bool eastAsian, ref DynamicArray<RichTextLayout.VerticalTextBlock> blocks, int[][] advances, out DynamicArray<RichTextLayout.TextBlockLine> lines)
        {
            // Lays blocks out top to bottom in columns. Lines here are columns, and each column's
            // Baseline field holds the value LayoutVerticalLine returns.
            var currentY = bounds.Y;
            var currentX = bounds.X;
            var maxY = currentY;
            var multiLine = (flags & TextFormatFlags.SingleLine) == 0;
            var horizontal = flags & TextFormatFlags.HorizontalMask;
            var vertical = flags & TextFormatFlags.VerticalMask;
            lines = new DynamicArray<RichTextLayout.TextBlockLine>(0);
            var leftAligned = horizontal != TextFormatFlags.HorizontalCenter && horizontal != TextFormatFlags.Right;
            var blockIndex = 0;
            while (blockIndex < blocks._size)
            {
                var lineStart = blockIndex;
                // LayoutVerticalLine fills one column from blockIndex onward, using the
                // per-character advances, moves currentY down past it and returns a value that
                // sets the column's width.
                var columnWidth = LayoutVerticalLine(hdc, chars, bounds, multiLine, multiLine | leftAligned, eastAsian, ref blocks, ref advances, ref blockIndex, ref currentY);
                lines.Add(new RichTextLayout.TextBlockLine(lineStart, blockIndex - 1, columnWidth));
                // The space left below the column's last character. It is used like the remaining
                // width in the horizontal layout.
                var remaining = bounds.Bottom - currentY;
                if (remaining != 0)
                {
                    switch (vertical)
                    {
                        case TextFormatFlags.VerticalCenter:
                        case TextFormatFlags.Bottom:
                            {
                                // For VerticalCenter, a gap of one pixel or less is skipped, and
                                // otherwise the gap is halved toward zero before the column's
                                // blocks are moved down.
                                if (vertical == TextFormatFlags.VerticalCenter)
                                {
                                    if (System.Math.Abs(remaining) <= 1)
                                    {
                                        break;
                                    }
                                    remaining /= 2;
                                }
                                var lineBlocks = blocks._innerArray;
                                for (var index = lineStart; index < blockIndex; index++)
                                {
                                    lineBlocks[index].Y += remaining;
                                }
                                break;
                            }
                        // Only VerticalDistributed stretches a column; VerticalJustify has no case
                        // here.
                        case TextFormatFlags.VerticalDistributed:
                            {
                                var lineBlocks = blocks._innerArray;
                                var lastIndex = blockIndex - 1;
                                var distributed = 0;
                                if (lineStart != lastIndex)
                                {
                                    var totalWeight = 0.0;
                                    for (var index = lineStart; index < blockIndex; index++)
                                    {
                                        var spaceCount = CountSpaces(&chars[lineBlocks[index].Start], lineBlocks[index].Length, eastAsian);
                                        if (spaceCount > 0)
                                        {
                                            lineBlocks[index].BreakCount = spaceCount;
                                            totalWeight += spaceCount * lineBlocks[index].PaintHeight;
                                        }
                                    }
                                    var weight = 0.0;
                                    var shift = 0;
                                    // Shares the spare height by space count times painted height,
                                    // rounding running totals as in LayoutHorizontalText. Each
                                    // block before the last is moved down by the sum of the shares
                                    // given to the blocks above it.
                                    for (var index = lineStart; index < lastIndex; index++)
                                    {
                                        lineBlocks[index].Y += shift;
                                        var breakCount = lineBlocks[index].BreakCount;
                                        if (breakCount > 0)
                                        {
                                            weight += breakCount * lineBlocks[index].PaintHeight;
                                            var target = (int)System.Math.Round(weight / totalWeight * remaining, System.MidpointRounding.AwayFromZero);
                                            var delta = target - distributed;
                                            lineBlocks[index].Justification = delta;
                                            shift += delta;
                                            distributed = target;
                                        }
                                    }
                                }
                                else
                                {
                                    for (var index = lineStart; index < blockIndex; index++)
                                    {
                                        lineBlocks[index].BreakCount = CountSpaces(&chars[lineBlocks[index].Start], lineBlocks[index].Length, eastAsian);
                                    }
                                }

                                // The last block keeps the rest of the spare height as
                                // Justification, but only if it has spaces.
                                if (lineBlocks[lastIndex].BreakCount > 0)
                                {
                                    lineBlocks[lastIndex].Justification = remaining - distributed;
                                }
                                break;
                            }
                    }
                }

                if (maxY < currentY)
                {
                    maxY = currentY;
                }

                currentY = bounds.Y;
                // Columns advance by twice the value LayoutVerticalLine returns, and the placement
                // below uses the same doubling (Baseline << 1). For example, a return value of 12
                // puts the next column 24 pixels to the right.
                currentX += columnWidth * 2;

                // Layout stops after one column for single-line text, or when the horizontal
                // alignment flags are zero and the columns have reached the right edge. Blocks
                // that did not fit get X = int.MaxValue.
                if (!multiLine || horizontal == 0 && currentX >= bounds.RightEdge)
                {
                    var remainingBlocks = blocks._innerArray;
                    for (var index = blockIndex; index < blocks._size; index++)
                    {
                        remainingBlocks[index].X = int.MaxValue;
                    }
                    break;
                }
            }

            var allBlocks = blocks._innerArray;

            if (multiLine)
            {
                // A trailing newline block is copied into a column of its own at the current
                // position, with a recorded width of 0, so the empty last column is represented.
                if (--blockIndex >= 0 && allBlocks[blockIndex].Type == RichTextBlockType.LineBreak)
                {
                    var newIndex = blocks._size;
                    var lineBreakBlock = allBlocks[blockIndex];
                    lineBreakBlock.X = currentX;
                    lineBreakBlock.Y = currentY;

                    blocks.Add(lineBreakBlock);
                    allBlocks = blocks._innerArray;
                    lines.Add(new RichTextLayout.TextBlockLine(newIndex, newIndex, 0));
                }
                var lastLine = lines._size - 1;
                if (lastLine >= 0)
                {
                    var allLines = lines._innerArray;
                    // For VerticalDistributed, a last column or a column that ends with a newline
                    // is spread only when it has spaces. One without spaces is centred on half the
                    // space below its last block and has Justification cleared.
                    if (vertical == TextFormatFlags.VerticalDistributed)
                    {
                        for (var lineIndex = 0; lineIndex <= lastLine; lineIndex++)
                        {
                            var line = allLines[lineIndex];
                            int lastBlock;
                            if (lineIndex == lastLine)
                            {
                                lastBlock = line.Index2;
                                if (allBlocks[lastBlock].Type == RichTextBlockType.LineBreak)
                                {
                                    lastBlock--;
                                }
                            }
                            else if (allBlocks[line.Index2].Type == RichTextBlockType.LineBreak)
                            {
                                lastBlock = line.Index2 - 1;
                            }
                            else
                            {
                                continue;
                            }
                            if (line.Index <= lastBlock)
                            {
                                var breakCount = 0;
                                for (var index = line.Index; index <= lastBlock; index++)
                                {
                                    breakCount += allBlocks[index].BreakCount;
                                }
                                if (breakCount == 0)
                                {
                                    var offset = (bounds.BottomEdge - (allBlocks[lastBlock].Y + allBlocks[lastBlock].PaintHeight)) / 2;
                                    for (var index = line.Index; index <= lastBlock; index++)
                                    {
                                        allBlocks[index].Y += offset;
                                        allBlocks[index].Justification = 0;
                                    }
                                }
                            }
                        }
                    }
                }
            }


            var lineCount = lines._size;
            // Columns are placed from the last to the first, making the first column the
            // right-most one, when the text is multi-line and either eastAsian is set or CoreRT
            // finds right-to-left text.
            var rightToLeft = (flags & TextFormatFlags.SingleLine) == 0 && (eastAsian || CoreRT.IsRightToLeft(text));

            int firstLine;
            int endLine, step;
            if (rightToLeft)
            {
                firstLine = lineCount - 1;
                endLine = -1;
                step = -1;
            }
            else
            {
                firstLine = 0;
                endLine = lineCount;
                step = 1;
            }

            var alignOffset = 0;
            var distribute = false;
            // Horizontal alignment of the block of columns uses currentX, the right edge after the
            // last column. Center and Right shift the columns by half or all of the spare width.
            switch (flags & TextFormatFlags.HorizontalMask)
            {
                case TextFormatFlags.HorizontalCenter:
                    {
                        alignOffset = (bounds.Right - currentX) / 2;
                        break;
                    }
                case TextFormatFlags.Right:
                    {
                        alignOffset = bounds.Right - currentX;
                        break;
                    }
                case TextFormatFlags.HorizontalJustify:
                    {
                        // Justify spreads several columns across the spare width but centres a
                        // single column.
                        if (currentX < bounds.Right)
                        {
                            if (lineCount != 1)
                            {
                                distribute = true;
                            }
                            else
                            {
                                alignOffset = (bounds.Right - currentX) / 2;
                            }
                        }
                        break;
                    }
                case TextFormatFlags.HorizontalDistributed:
                    {
                        // Distributed spreads only when there is more than one column and some
                        // spare width; otherwise the columns stay left-aligned.
                        distribute = lineCount != 1 && currentX < bounds.Right;
                        break;
                    }
            }
            if (distribute)
            {
                // The first placed column goes at bounds.X. Each later column is placed after the
                // widths of the columns before it, plus the rounded value of spacing times its
                // distance from the first.
                var columnX = bounds.X;
                var spacing = (double)(bounds.Right - currentX) / (double)(lineCount - 1);
                var column = lines._innerArray[firstLine];
                for (var index = column.Index; index <= column.Index2; index++)
                {
                    allBlocks[index].X = columnX;
                }
                columnX += column.Baseline << 1;
                var lineNo = firstLine + step;
                while (lineNo != endLine)
                {
                    column = lines._innerArray[lineNo];
                    // For example, 9 spare pixels over 4 columns gives spacing 3, so the columns
                    // get extra shifts of 0, 3, 6 and 9, and the last column ends at the right
                    // edge.
                    var shift = (int)System.Math.Round(spacing * System.Math.Abs(lineNo - firstLine), System.MidpointRounding.AwayFromZero);
                    var x = columnX + shift;
                    for (var index = column.Index; index <= column.Index2; index++)
                    {
                        allBlocks[index].X = x;
                    }
                    columnX += column.Baseline << 1;
                    lineNo += step;
                }
                return new GrapeCity.Drawing.SizeInt(currentX, maxY);
            }
            // Without distribution, the columns are packed side by side from bounds.X plus the
            // alignment offset, in the order chosen above.
            int columnLeft = bounds.X + alignOffset;
            int lineNumber = firstLine;
            while (lineNumber != endLine)
            {
                var column = lines._innerArray[lineNumber];
                for (int index = column.Index; index <= column.Index2; index++)
                {
                    allBlocks[index].X = columnLeft;
                }
                columnLeft += lines._innerArray[lineNumber].Baseline << 1;
                lineNumber += step;
            }
            // Returns the column extent before alignment (currentX) and the lowest column bottom
            // reached (maxY), both in the coordinates of bounds.
            return new GrapeCity.Drawing.SizeInt(currentX, maxY);
        }
    }
}
