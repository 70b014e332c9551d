/*
 * Breaks a layout's text into lines and places them in the layout area, flowing around rectangular
 * obstacles, for horizontal text and for vertical columns running left to right or right to left.
 * BuildGrid turns the area bounds and the object rectangles into sorted grid coordinates and a
 * list of free cell rectangles. Each Layout method then repeats a cycle per line: buffer words
 * with FillWords, search the free rectangles for a band wide and tall enough, fit the words with
 * PlaceWords, and back off to an earlier break point or slide one grid step on when they don't
 * fit. Accepted words become glyph runs and line sections, and the grid cursor then moves past the
 * line through MoveDownTo, MoveRightTo or MoveLeftTo. The Arrange methods align the finished lines
 * and compute content and ink extents, which callers read through the internal properties. The
 * steps share their state through fields, so one Layout call has to run from BuildGrid to its end.
 */
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Text;
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// One instance holds the grid, the word buffers and the extents for a layout. BuildGrid resets
    /// the grid and cursor, but it doesn't clear the word lists, so words left in them carry over
    /// into the next call.
    /// </summary>
    class LineBreaker
    {
        readonly TextLayout layout;
        /// <summary>
        /// Scratch list supplied by the caller. BuildRuns clears and refills it for every line, so
        /// each line takes a ToArray copy before the next line reuses it.
        /// </summary>
        readonly List<Text.GlyphRun> runBuffer;
        /// <summary>
        /// Sorted grid boundaries along x, in the coordinates BuildGrid chose for the flow
        /// direction. MoveRightTo and MoveLeftTo overwrite single entries in place, and the order
        /// survives because the new value lies between its neighbours.
        /// </summary>
        float[] xCoords;
        /// <summary>
        /// Sorted grid boundaries along y. MoveDownTo overwrites single entries in place, and the
        /// ascending order is kept in the same way.
        /// </summary>
        float[] yCoords;
        /// <summary>
        /// Free regions as cell index ranges into xCoords and yCoords. They may overlap, because
        /// Subtract keeps full-height and full-width pieces around each obstacle. They are kept
        /// sorted by the flow's sort key, so a forward scan meets the earliest line position first.
        /// </summary>
        StructList<FreeRect> freeRects;
        /// <summary>
        /// Row index (horizontal) or column index (vertical) where the next line search begins.
        /// Apart from BuildGrid's reset, the Trim and Move methods only move it forward in the flow
        /// direction.
        /// </summary>
        int gridIndex;
        /// <summary>
        /// Flow coordinate of the next line's leading edge. It is a y value for horizontal text and
        /// an x value in the vertical modes, where it decreases for right-to-left columns.
        /// </summary>
        float position;
        /// <summary>
        /// Glyph cluster for each code point index. Contribute uses it to find where a word's
        /// glyphs begin and end.
        /// </summary>
        readonly Text.GlyphInfo[] clusterMap;
        readonly int codePointCount;
        /// <summary>
        /// Words read but not yet placed, in logical order. FillWords appends to the list and
        /// numbers the words through Slot, and each finished line removes its words from the front.
        /// </summary>
        readonly List<LineLayout2> words;
        /// <summary>
        /// Copy of the words tried for the current line, in the order of their placement along the
        /// line. It is rebuilt on every attempt and shared with PlaceWords and ApplyTabShift.
        /// </summary>
        readonly List<LineLayout2> lineWords;
        float indent; // indentation
        /// <summary>
        /// Content extents leave out trailing whitespace, while ink extents include it. The Arrange
        /// methods set the pair that runs along the lines, and the Layout methods set the pair in
        /// the flow direction.
        /// </summary>
        float contentLeft;
        float contentRight;
        float contentTop;
        float contentBottom;
        float inkLeft;
        float inkRight;
        float inkTop;
        float inkBottom;
        /// <summary>
        /// Index in lineWords of an aligned tab whose advance has not yet been reduced by tabShift,
        /// or -1 when none is pending.
        /// </summary>
        int pendingTab;
        /// <summary>
        /// Distance by which words after an aligned tab are pulled back toward it. ApplyTabShift
        /// later takes this amount off the tab's own advance.
        /// </summary>
        float tabShift;
        /// <summary>
        /// Start of the usable line span along the line. Explicit tab stop offsets are added to it.
        /// </summary>
        float tabOrigin;
        /// <summary>
        /// Next code point FillWords reads from. When a layout runs out of room, it is reset to the
        /// start of the first unplaced word, and CharIndex reports that value.
        /// </summary>
        int charIndex;
        /// <summary>
        /// Only affects the final line. An empty final line gets a run from CreateHorizontalRun or
        /// CreateRun, and a final line with text has its last section's runs passed to
        /// TrimRunsToWidth.
        /// </summary>
        readonly bool alignInk;
        /// <summary>
        /// Whether the line being built begins a paragraph. BuildGrid seeds it from the layout,
        /// ApplySpacing updates it for the following line, and UpdateIndent reads it.
        /// </summary>
        bool startsParagraph;
        /// <summary>
        /// Set by FillWords when the buffered text ends at a form feed. It is cleared again if the
        /// current line doesn't take every buffered word. If it is still set after a line, the
        /// layout stops there.
        /// </summary>
        bool forcedBreak;
        bool complete;

        /// <summary>
        /// The word lists are allocated once and reused by every layout. The cluster map and code
        /// point count are read from the layout once, here.
        /// </summary>
        internal LineBreaker(TextLayout layout, List<Text.GlyphRun> buffer, bool alignInk)
        {
            this.layout = layout;
            runBuffer = buffer;
            clusterMap = layout.ClusterMap;
            codePointCount = layout.CodePointCount;
            words = new List<LineLayout2>();
            lineWords = new List<LineLayout2>();
            this.alignInk = alignInk;
        }

        internal bool StartsParagraph => startsParagraph;

        internal int CharIndex => charIndex;

        /// <summary>
        /// Holds the flow coordinate, which is x in the vertical modes. For right-to-left columns
        /// it stays in BuildGrid's shifted coordinates, where LineWidth has been subtracted.
        /// </summary>
        internal float CurrentY => position;

        internal float ContentLeft => contentLeft;
        internal float ContentTop => contentTop;
        internal float ContentWidth => contentRight - contentLeft;
        internal float ContentHeight => contentBottom - contentTop;
        internal float InkLeft => inkLeft;
        internal float InkRight => inkRight;
        internal float InkTop => inkTop;
        internal float InkBottom => inkBottom;
        internal bool HasForcedBreak => forcedBreak;
        internal bool IsComplete => complete;

        /// <summary>
        /// Builds the obstacle grid for one pass and resets the per-pass state. Coordinates are
        /// transformed so that right-to-left or reversed text uses mirrored values and
        /// right-to-left columns are shifted left by LineWidth. This lets each flow direction use a
        /// single ascending scheme. The grid lines are the usable area's edges plus every obstacle
        /// edge lying inside the area.
        /// </summary>
        private void BuildGrid()
        {
            var lo = layout;
            startsParagraph = lo.FirstLineIsStartOfParagraph;
            // Coordinates closer together than this are treated as equal throughout the grid code.
            float padding = lo.ResolutionTolerance;

            bool rtl = lo.RightToLeft;
            bool rsccw = lo.RotateSidewaysCounterclockwise;
            var flowDir = lo.FlowDirection;

            charIndex = 0;
            complete = false;

            StructList<FreeRect> rects = new StructList<FreeRect>();
            freeRects = rects;

            float maxX = lo.LineWidth;
            float maxY = lo.LineHeight;
            float minX = lo.LeadingSpace;
            // The usable area is [minX, rhs] by [minY, rbs]. OffsetX is removed on the far side of
            // the width, and LineAscent and LineDescent are removed from the top and bottom of the
            // height.
            float rhs = maxX - lo.OffsetX;
            float minY = lo.LineAscent;
            float rbs = maxY - lo.LineDescent;

            // An area no larger than twice the tolerance in either direction yields no grid.
            // Returning here skips the assignment of xCoords and yCoords, which the Layout methods
            // check for null.
            if (minX + padding > rhs - padding || minY + padding > rbs - padding)
                return;

            float v;
            switch (flowDir)
            {
                case FlowDirection.HorizontalTopToBottom:
                    // Right-to-left text mirrors the x span inside [0, maxX]. Example: maxX 500,
                    // LeadingSpace 20 and rhs 470 become minX 30 and rhs 480, so the two margins
                    // swap sides.
                    if (rtl)
                    {
                        v = minX;
                        minX = maxX - rhs;
                        rhs = maxX - v;
                    }
                    // Tab stops are measured from the start of the usable span in the mirrored
                    // coordinates.
                    tabOrigin = minX;
                    position = minY;
                    break;

                case FlowDirection.VerticalLeftToRight:
                    // Right-to-left text, or sideways counterclockwise rotation, but not both,
                    // reverses the direction along each column. The y span is then mirrored inside
                    // [0, maxY], just as x is mirrored for horizontal right-to-left text.
                    if (rtl ^ rsccw)
                    {
                        v = minY;
                        minY = maxY - rbs;
                        rbs = maxY - v;
                    }
                    tabOrigin = minY;
                    // Left-to-right columns start at the left edge of the usable area and advance
                    // toward larger x.
                    position = minX;
                    break;

                case FlowDirection.VerticalRightToLeft:
                    if (rtl ^ rsccw)
                    {
                        v = minY;
                        minY = maxY - rbs;
                        rbs = maxY - v;
                    }
                    tabOrigin = minY;
                    // Right-to-left columns shift x by -maxX, so the area lies at or left of 0.
                    // Lines start at rhs and advance toward smaller x. Example: LineWidth 400,
                    // LeadingSpace 10 and OffsetX 0 give the range -390 to 0.
                    minX -= maxX;
                    rhs -= maxX;
                    position = rhs;

                    break;
            }

            // The tolerance comparer merges edges closer than padding, so near-coincident obstacle
            // edges share one grid line instead of creating sliver cells.
            var pc = new ToleranceComparer(padding);
            var columns = new SortedSet<float>(pc);
            var rows = new SortedSet<float>(pc);

            columns.Add(minX);
            columns.Add(rhs);
            rows.Add(minY);
            rows.Add(rbs);
            // Shrinking the bounds after they are added means obstacle edges within the tolerance
            // of the area's border don't become separate grid lines.
            minX += padding;
            rhs -= padding;
            minY += padding;
            rbs -= padding;

            var rList = lo.ObjectRects;
            int rn = rList.Count;
            // First pass: collect obstacle edges as grid lines, transformed the same way as the
            // area bounds. Edges outside the area are not added. Obstacles thinner than the
            // tolerance are ignored in both passes.
            for (int i = 0; i < rn; ++i)
            {
                var r = rList[i];
                if (r.Width < padding || r.Height < padding)
                    continue;
                float x = 0, xr = 0;
                float y = 0, yb = 0;
                switch (flowDir)
                {
                    case FlowDirection.HorizontalTopToBottom:
                        y = r.Top;
                        yb = r.Bottom;
                        if (rtl)
                        {
                            // Mirroring swaps the edges: the obstacle's right edge becomes its
                            // left edge measured from maxX.
                            x = maxX - r.Right;
                            xr = maxX - r.Left;
                        }
                        else
                        {
                            x = r.Left;
                            xr = r.Right;
                        }
                        break;

                    case FlowDirection.VerticalLeftToRight:
                        x = r.Left;
                        xr = r.Right;
                        if (rtl ^ rsccw)
                        {
                            y = maxY - r.Bottom;
                            yb = maxY - r.Top;
                        }
                        else
                        {
                            y = r.Top;
                            yb = r.Bottom;
                        }
                        break;

                    case FlowDirection.VerticalRightToLeft:
                        x = r.Left - maxX;
                        xr = r.Right - maxX;
                        if (rtl ^ rsccw)
                        {
                            y = maxY - r.Bottom;
                            yb = maxY - r.Top;
                        }
                        else
                        {
                            y = r.Top;
                            yb = r.Bottom;
                        }
                        break;
                }
                if (x >= minX && x <= rhs)
                    columns.Add(x);
                if (xr >= minX && xr <= rhs)
                    columns.Add(xr);
                if (y >= minY && y <= rbs)
                    rows.Add(y);
                if (yb >= minY && yb <= rbs)
                    rows.Add(yb);
            }

            // SortedSet enumerates in ascending order, so both arrays come out sorted.
            int xCount = columns.Count;
            int yCount = rows.Count;
            float[] xa = new float[xCount];
            xCoords = xa;
            float[] ya = new float[yCount];
            yCoords = ya;
            columns.CopyTo(xa, 0, xCount);
            rows.CopyTo(ya, 0, yCount);
            // From here xCount and yCount are the last boundary indices, which equals the number
            // of cells. The initial free rect spans every cell.
            --xCount;
            --yCount;
            rects.Add(new FreeRect(0, 0, xCount, yCount));

            // Second pass: convert each obstacle to a cell index range and cut it out of the free
            // rects.
            for (var i = 0; i < rn; ++i)
            {
                var o = rList[i];
                if (o.Width < padding || o.Height < padding)
                    continue;
                float l = 0, r = 0;
                float t = 0, b = 0;
                switch (flowDir)
                {
                    case FlowDirection.HorizontalTopToBottom:
                        t = o.Top;
                        b = o.Bottom;
                        if (rtl)
                        {
                            l = maxX - o.Right;
                            r = maxX - o.Left;
                        }
                        else
                        {
                            l = o.Left;
                            r = o.Right;
                        }
                        break;

                    case FlowDirection.VerticalLeftToRight:
                        l = o.Left;
                        r = o.Right;
                        if (rtl ^ rsccw)
                        {
                            t = maxY - o.Bottom;
                            b = maxY - o.Top;
                        }
                        else
                        {
                            t = o.Top;
                            b = o.Bottom;
                        }
                        break;

                    case FlowDirection.VerticalRightToLeft:
                        l = o.Left - maxX;
                        r = o.Right - maxX;
                        if (rtl ^ rsccw)
                        {
                            t = maxY - o.Bottom;
                            b = maxY - o.Top;
                        }
                        else
                        {
                            t = o.Top;
                            b = o.Bottom;
                        }
                        break;
                }
                // FindIndex clamps edges outside the grid to the nearest outer boundary, so an
                // obstacle overhanging the area is cut only where it overlaps the area.
                int iLeft = FindIndex(xa, xCount, l, padding);
                int iTop = FindIndex(ya, yCount, t, padding);
                int iRight = FindIndex(xa, xCount, r, padding);
                int iBottom = FindIndex(ya, yCount, b, padding);
                // An empty range cuts nothing. This happens, for example, when an obstacle lies
                // wholly beyond one side and both of its edges clamp to the same boundary.
                if (iLeft >= iRight || iTop >= iBottom)
                    continue;
                Subtract(iLeft, iTop, iRight, iBottom);
            }

            // Sort the rects so the first candidate is the earliest in flow order, and put the
            // cursor on the flow's starting boundary: index 0 for rows and left-to-right columns,
            // the last column for right-to-left columns.
            switch (flowDir)
            {
                case FlowDirection.HorizontalTopToBottom:
                    gridIndex = 0;
                    rects.Sort(SortKeyFallDown);
                    break;

                case FlowDirection.VerticalLeftToRight:
                    gridIndex = 0;
                    rects.Sort(SortKeyRipple);
                    break;

                case FlowDirection.VerticalRightToLeft:
                    gridIndex = xCount;
                    rects.Sort(SortKeyFallLeft);
                    break;
            }
        }

        /// <summary>
        /// Returns the index of the boundary in arr[0..count] lying within padding of v. Values
        /// before the first boundary or after the last clamp to 0 or count, and -1 means no
        /// boundary matches. Example: with arr {0, 100, 250, 400}, count 3 and padding 0.5, v 250.2
        /// gives 2, v -7 gives 0 and v 180 gives -1.
        /// </summary>
        private static int FindIndex(float[] arr, int count, float v, float padding)
        {
            if (v < arr[0] + padding)
                return 0;
            if (v > arr[count] - padding)
                return count;
            // binsearch
            int lo = 1, hi = count - 1;
            // Only the interior boundaries are searched, since the two clamps above already handle
            // the ends.
            while (lo <= hi)
            {
                int mid = (lo + hi) >> 1;
                float ah = arr[mid];
                if (Math.Abs(ah - v) < padding)
                    return mid;
                if (ah < v)
                    lo = mid + 1;
                else
                    hi = mid - 1;
            }
            return -1;
        }

        /// <summary>
        /// Cuts the cell range [left,right) by [top,bottom) out of every free rect. Each
        /// overlapping rect is replaced by up to four pieces: the full-height strips to the left
        /// and right of the cut and the full-width strips above and below it. Example: rect 0..4 by
        /// 0..3 minus 1..2 by 1..2 leaves 0..1 by 0..3 in the same slot, plus appended pieces 0..4
        /// by 0..1, 2..4 by 0..3 and 0..4 by 2..3.
        /// </summary>
        private void Subtract(int left, int top, int right, int bottom)
        {
            var rects = freeRects;
            // The count is fixed before the loop, so pieces appended in this pass are not visited.
            // Those pieces never overlap the cut anyway.
            int rc = rects.Count;
            for (int i = 0; i < rc; ++i)
            {
                ref FreeRect r = ref rects[i];
                int rl = r.Left, rt = r.Top, rr = r.Right, rb = r.Bottom;
                // Ranges are half-open, so a rect that only touches the cut stays unchanged.
                if (rl >= right || rt >= bottom || rr <= left || rb <= top)
                    continue;

                bool modified = false;
                // The first piece overwrites the rect in place through the ref. Later pieces are
                // appended, built from the original bounds saved in rl, rt, rr and rb.
                if (rl < left)
                {
                    r.Right = left;
                    modified = true;
                }
                if (rt < top)
                {
                    if (modified)
                        rects.Add(new FreeRect(rl, rt, rr, top));
                    else
                    {
                        r.Bottom = top;
                        modified = true;
                    }
                }
                if (rr > right)
                {
                    if (modified)
                        rects.Add(new FreeRect(right, rt, rr, rb));
                    else
                    {
                        r.Left = right;
                        modified = true;
                    }
                }
                if (rb > bottom)
                {
                    if (modified)
                        rects.Add(new FreeRect(rl, bottom, rr, rb));
                    else
                    {
                        r.Top = bottom;
                        modified = true;
                    }
                }
                // No piece at all means the rect lay wholly inside the cut.
                if (!modified)
                {
                    // remove element in place
                    rects.RemoveAt(i);
                    // Stepping rc and i back makes the loop visit the element that moved into slot
                    // i, and keeps the appended pieces excluded.
                    --rc;
                    --i;
                }
            }
        }

        /// <summary>
        /// Moves the row cursor down to lineBottomIndex when a line can't be placed at the current
        /// row. Rects ending at or above that row are dropped, as are rects whose bottom coordinate
        /// lies above maxBottom and so can't hold the line's height. The remaining rects are
        /// clipped to start at that row. Nothing happens unless the row lies below the cursor.
        /// </summary>
        private void TrimAbove(int lineBottomIndex, float maxBottom)
        {
            if (lineBottomIndex <= gridIndex)
                return;
            var rects = freeRects;
            var ya = yCoords;
            for (var i = rects.Count - 1; i >= 0; --i)
            {
                ref FreeRect t = ref rects[i];
                if (t.Bottom <= lineBottomIndex || ya[t.Bottom] < maxBottom)
                    rects.RemoveAt(i);
                else if (t.Top < lineBottomIndex)
                    t.Top = lineBottomIndex;
            }
            // Clipping changed the tops, so the sort order must be restored before the next scan.
            rects.Sort(SortKeyFallDown);
            gridIndex = lineBottomIndex;
        }

        /// <summary>
        /// Advances the row cursor after a line whose bottom lies at lineBottom. If that value
        /// isn't already a row boundary, the nearest boundary above it is moved down to it, so the
        /// next line starts flush beneath this one. Example: rows {0, 50, 100}, cursor 0 and
        /// lineBottom 20 turn entry 0 into 20 and leave the cursor at 0.
        /// </summary>
        private void MoveDownTo(float lineBottom)
        {
            var rects = freeRects;
            var ya = yCoords;
            float paddingX = layout.ResolutionTolerance;
            int hi = ya.Length - 1, lo = gridIndex;
            // Nothing to do when the cursor is on the last boundary, or when the line ends within
            // tolerance of the cursor's row.
            if (lo >= hi || lineBottom < ya[lo] + paddingX)
                return;
            // A line reaching the last boundary leaves no room, so every free rect is discarded.
            if (lineBottom > ya[hi] - paddingX)
            {
                gridIndex = hi;
                rects.Clear();
                return;
            }
            int insert = lo; // final index to be inserted/replaced
            bool hit = false;
            // Binary search from the cursor. insert ends up as the largest boundary below
            // lineBottom, or as the boundary lying within tolerance of it.
            while (lo <= hi)
            {
                int mid = (lo + hi) >> 1;
                float h = ya[mid];
                if (Math.Abs(h - lineBottom) < paddingX)
                {
                    insert = mid;
                    hit = true;
                    break;
                }
                if (h < lineBottom)
                {
                    lo = mid + 1;
                    insert = mid;
                }
                else
                    hi = mid - 1;
            }
            // Overwriting keeps ya sorted. The replaced boundary was below lineBottom, and a miss
            // means no boundary within tolerance exists, so the next boundary is higher by at
            // least the tolerance.
            if (!hit)
                ya[insert] = lineBottom;
            // Rects entirely above the new row go. The others are clipped to start at it.
            for (var i = rects.Count - 1; i >= 0; --i)
            {
                ref FreeRect t = ref rects[i];
                if (t.Bottom <= insert)
                    rects.RemoveAt(i);
                else if (t.Top < insert)
                    t.Top = insert;
            }
            rects.Sort(SortKeyFallDown);
            gridIndex = insert;
        }

        /// <summary>
        /// Column counterpart of TrimAbove for left-to-right columns. It moves the cursor right to
        /// lineRightIndex, drops rects that end at or before that column or whose right coordinate
        /// falls short of maxRight, and clips the rest to start there.
        /// </summary>
        private void TrimLeft(int lineRightIndex, float maxRight)
        {
            if (lineRightIndex <= gridIndex)
                return;
            var rects = freeRects;
            var xa = xCoords;
            for (var i = rects.Count - 1; i >= 0; --i)
            {
                ref FreeRect t = ref rects[i];
                if (t.Right <= lineRightIndex || xa[t.Right] < maxRight)
                    rects.RemoveAt(i);
                else if (t.Left < lineRightIndex)
                    t.Left = lineRightIndex;
            }
            rects.Sort(SortKeyRipple);
            gridIndex = lineRightIndex;
        }

        /// <summary>
        /// Column counterpart of MoveDownTo for left-to-right columns. lineRight is the right edge
        /// of the line just placed, and the nearest column boundary left of it is moved onto it
        /// unless a boundary already lies within tolerance.
        /// </summary>
        private void MoveRightTo(float lineRight)
        {
            var rects = freeRects;
            var xa = xCoords;
            float paddingX = layout.ResolutionTolerance;
            int hi = xa.Length - 1, lo = gridIndex;
            // Nothing to do at the last column, or when the line ends within tolerance of the
            // cursor column.
            if (lo >= hi || lineRight < xa[lo] + paddingX)
                return;
            // Reaching the rightmost boundary uses up the area.
            if (lineRight > xa[hi] - paddingX)
            {
                gridIndex = hi;
                rects.Clear();
                return;
            }
            int insert = lo; // final index to be inserted/replaced
            bool hit = false;
            while (lo <= hi)
            {
                int mid = (lo + hi) >> 1;
                float h = xa[mid];
                if (Math.Abs(h - lineRight) < paddingX)
                {
                    insert = mid;
                    hit = true;
                    break;
                }
                if (h < lineRight)
                {
                    lo = mid + 1;
                    insert = mid;
                }
                else
                    hi = mid - 1;
            }
            // The same ordering argument as in MoveDownTo keeps xa sorted after this overwrite.
            if (!hit)
                xa[insert] = lineRight;
            for (var i = rects.Count - 1; i >= 0; --i)
            {
                ref FreeRect t = ref rects[i];
                if (t.Right <= insert)
                    rects.RemoveAt(i);
                else if (t.Left < insert)
                    t.Left = insert;
            }
            rects.Sort(SortKeyRipple);
            gridIndex = insert;
        }

        /// <summary>
        /// Counterpart for right-to-left columns, where lines move toward smaller x. The cursor
        /// moves left to lineTopIndex. Rects starting at or beyond it, or whose left coordinate
        /// lies right of minTop and so leaves too little width, are dropped. The rest are clipped
        /// to end there.
        /// </summary>
        private void TrimRight(int lineTopIndex, float minTop)
        {
            // Only a column left of the cursor is a move forward in this flow.
            if (lineTopIndex >= gridIndex)
                return;
            var rects = freeRects;
            var xa = xCoords;
            for (var i = rects.Count - 1; i >= 0; --i)
            {
                ref FreeRect t = ref rects[i];
                if (t.Left >= lineTopIndex || xa[t.Left] > minTop)
                    rects.RemoveAt(i);
                else if (t.Right > lineTopIndex)
                    t.Right = lineTopIndex;
            }
            rects.Sort(SortKeyFallLeft);
            gridIndex = lineTopIndex;
        }

        /// <summary>
        /// Mirror of MoveDownTo for right-to-left columns. lineTop is the left edge of the line
        /// just placed. Unless a boundary already lies within tolerance of it, the smallest
        /// boundary above lineTop, up to the cursor, is pulled left onto it.
        /// </summary>
        private void MoveLeftTo(float lineTop)
        {
            var rects = freeRects;
            var xa = xCoords;
            float paddingX = layout.ResolutionTolerance;
            int lo = 0;
            int hiRecord = gridIndex;
            // Nothing to do when the cursor is at the first boundary, or when the line's edge is
            // within tolerance of the cursor column.
            if (hiRecord <= 0 || lineTop > xa[hiRecord] - paddingX)
                return;
            // Reaching the leftmost boundary uses up the area.
            if (lineTop < xa[0] + paddingX)
            {
                gridIndex = 0;
                rects.Clear();
                return;
            }
            // The cursor column is the fallback when the search finds no smaller boundary above
            // lineTop.
            int insert = hiRecord;
            bool hit = false;
            while (lo <= hiRecord) // binsearch about lineTop
            {
                int mid = (lo + hiRecord) >> 1;
                float h = xa[mid];
                if (Math.Abs(h - lineTop) < paddingX)
                {
                    insert = mid;
                    hit = true;
                    break;
                }
                if (h > lineTop)
                {
                    hiRecord = mid - 1;
                    insert = mid;
                }
                else
                    lo = mid + 1;
            }
            // The replaced boundary lay above lineTop, and a miss means no boundary within
            // tolerance exists, so the order of xa is kept.
            if (!hit)
                xa[insert] = lineTop;
            for (var i = rects.Count - 1; i >= 0; --i)
            {
                ref FreeRect t = ref rects[i];
                // Rects lying at or right of the new column are spent. The others are clipped to
                // end at it.
                if (t.Left >= insert)
                    rects.RemoveAt(i);
                else if (t.Right > insert)
                    t.Right = insert;
            }
            rects.Sort(SortKeyFallLeft);
            gridIndex = insert;
        }

        /// <summary>
        /// Orders rects by top first, then by left, and puts the wider one first when top and left
        /// match. A horizontal search therefore meets the highest, leftmost and widest candidate
        /// first, and the rects sharing a row sit together.
        /// </summary>
        private static int SortKeyFallDown(in FreeRect a, in FreeRect b)
        {
            int k = a.Top - b.Top;
            if (k != 0)
                return k >= 0 ? 1 : -1;
            k = a.Left - b.Left;
            if (k != 0)
                return k >= 0 ? 1 : -1;
            k = a.Right - b.Right;
            if (k != 0)
                return k <= 0 ? 1 : -1;
            return 0;
        }

        /// <summary>
        /// Column-first order for left-to-right columns: leftmost first, then topmost, then
        /// tallest.
        /// </summary>
        private static int SortKeyRipple(in FreeRect a, in FreeRect b)
        {
            int k = a.Left - b.Left;
            if (k != 0)
                return k >= 0 ? 1 : -1;
            k = a.Top - b.Top;
            if (k != 0)
                return k >= 0 ? 1 : -1;
            k = a.Bottom - b.Bottom;
            if (k != 0)
                return k <= 0 ? 1 : -1;
            return 0;
        }

        /// <summary>
        /// Order for right-to-left columns: the rect reaching furthest right first, then topmost,
        /// then tallest.
        /// </summary>
        private static int SortKeyFallLeft(in FreeRect a, in FreeRect b)
        {
            int k = a.Right - b.Right;
            if (k != 0)
                return k <= 0 ? 1 : -1;
            k = a.Top - b.Top;
            if (k != 0)
                return k >= 0 ? 1 : -1;
            k = a.Bottom - b.Bottom;
            if (k != 0)
                return k <= 0 ? 1 : -1;
            return 0;
        }

        /// <summary>
        /// Reorders buffer[x..maxX) from logical order into order along the line. Every maximal run
        /// of words with BidiLevel above depth is processed recursively for deeper levels and then
        /// reversed, so higher levels are reversed first. Callers pass 0 for left-to-right
        /// paragraphs and 1 for right-to-left ones, so the paragraph's own level isn't reversed.
        /// Example: levels 0,1,1,2,0 at depth 0 give 0,2,1,1,0.
        /// </summary>
        static void ReorderBidi(List<LineLayout2> buffer, int depth, int x, int maxX)
        {
            int rc = -1;
            ++depth;
            for (; x < maxX; ++x)
            {
                var w = buffer[x];
                // A word below the new depth closes the open run, if there is one.
                if (w.BidiLevel < depth)
                {
                    if (rc >= 0)
                    {
                        ReorderBidi(buffer, depth, rc, x);
                        int n = x - rc;
                        if (n > 1)
                            buffer.Reverse(rc, n);
                        rc = -1;
                    }
                }
                else
                {
                    if (rc < 0)
                        rc = x;
                }
            }
            // A run still open at the end of the range is closed in the same way.
            if (rc >= 0)
            {
                ReorderBidi(buffer, depth, rc, x);
                int n = x - rc;
                if (n > 1)
                    buffer.Reverse(rc, n);
            }
        }

        /// <summary>
        /// Tries to lay out all of lineWords across the free rects of the current row. y is the
        /// flow coordinate the line's far side reaches: its bottom, right edge or left edge,
        /// depending on flow. Each rect takes the longest remaining prefix that ends at a break
        /// point and fits, allowing for tabs, tab alignment and a trailing hyphen. Words get
        /// ExtraOffset (start along the line) and Rank (their rect's index). Words trailing a
        /// section get Rank -1. Returns the number of rects used when every word was placed,
        /// otherwise 0.
        /// </summary>
        private int PlaceWords(int rectCount, List<TabStop> tabStops, float y, LineLayout2 hyphenWord)
        {
            var xa = xCoords;
            var ya = yCoords;
            var lineBuffer = lineWords;
            var rects = freeRects;
            var lo = layout;
            float paddingX = lo.ResolutionTolerance;
            var fd = lo.FlowDirection;
            bool rtl = lo.RightToLeft;

            int start = 0;
            int last = lineBuffer.Count - 1;
            int placed = 0;
            // Far boundary index of the last used rect. A later rect is used only if its start
            // index lies beyond this value, so sections never overlap.
            int lastRect = -1;

            // The indent applies only to the first rect that takes words, and it is zeroed once a
            // section is filled.
            float remW = indent;
            float defaultWidth = lo.DefaultTabStops;

            // Index of the next explicit tab stop, or -1 when none are left. It persists across
            // rects, so a stop is never used twice on one line.
            int ti = tabStops != null ? 0 : -1;

            for (int i = 0; i < rectCount; ++i)
            {
                // The caller passes only the leading rects, which all share the cursor's row. A
                // rect must also reach past y to hold the line's thickness.
                var r = rects[i];
                float remaining = 0, bottom = 0;
                int rf = 0;
                switch (fd)
                {
                    case FlowDirection.HorizontalTopToBottom:
                        // Horizontal: the span along the line is xa[Left] to xa[Right]. The rect
                        // is skipped if it begins at or before the previous section's far index,
                        // or if it ends at or above y.
                        if (r.Left <= lastRect || ya[r.Bottom] <= y)
                            continue;
                        remaining = xa[r.Left];
                        rf = r.Right;
                        // bottom is the limit along the line, with the tolerance added so a word
                        // ending exactly at the edge still fits.
                        bottom = xa[rf] + paddingX;
                        break;

                    case FlowDirection.VerticalLeftToRight:
                        if (r.Top <= lastRect || xa[r.Right] <= y)
                            continue;
                        remaining = ya[r.Top];
                        rf = r.Bottom;
                        bottom = ya[rf] + paddingX;
                        break;

                    case FlowDirection.VerticalRightToLeft:
                        // Right-to-left columns grow toward smaller x, so the rect must reach left
                        // of y, the line's left edge.
                        if (r.Top <= lastRect || y <= xa[r.Left])
                            continue;
                        remaining = ya[r.Top];
                        rf = r.Bottom;
                        bottom = ya[rf] + paddingX;
                        break;
                }

                // x is the running position along the line. A rect that can't even hold the indent
                // is skipped.
                var x = remW + remaining;
                if (x >= bottom)
                    continue;

                int separator = 0;
                var alignment = TabStopAlignment.Leading;
                int tabIndex = -1;
                // endIndex is the last word accepted at a break point, fitIndex the last visible
                // word at that break, and visibleIndex the last visible word seen so far. All
                // three start before start, meaning nothing has been accepted yet.
                int endIndex = start - 1, fitIndex = endIndex, visibleIndex = endIndex;
                // lw is the previous same-direction word after an aligned tab. Its trailing
                // advance counts into the alignment shift.
                LineLayout2 uw = null, lw = null;
                // Tab alignment state never crosses from one rect to the next.
                pendingTab = -1;
                tabShift = 0;
                for (int rem = start; rem <= last; rem++)
                {
                    // A same-direction word's trailing advance is added only when the next word
                    // starts, so trailing space never counts toward overflow.
                    if (uw != null && uw.IsOddLevel == rtl)
                        x += uw.TotalAdvance;
                    uw = lineBuffer[rem];
                    // Provisional values. PlaceWords may later move this word to another rect or
                    // mark it as trailing.
                    uw.ExtraOffset = x;
                    uw.Rank = i;

                    // A tab first settles any pending aligned tab. It then gets an advance
                    // reaching the next explicit stop, or the next default stop when no explicit
                    // stop is left.
                    if (uw.ContainsTab)
                    {
                        x -= tabShift;
                        ApplyTabShift(rem, -1);
                        tabIndex = -1;
                        uw.HasNoWrapHint = false;
                        uw.TabLeader = TabStopLeader.None;

                        bool loadExplicitTabStop = false;
                        bool overflow = false;

                        if (ti >= 0)
                        {
                            // Stops lying less than half the tolerance past x are skipped. A stop
                            // at or beyond the rect's end is an overflow, and the line then ends
                            // before the tab.
                            while (true)
                            {
                                var newTabStop = tabStops[ti].Offset + tabOrigin;
                                if (newTabStop >= bottom)
                                {
                                    uw.TotalAdvance = newTabStop - x;
                                    overflow = true;
                                    break;
                                }
                                if (newTabStop >= paddingX * 0.5f + x)
                                    break;
                                ti++;
                                if (ti == tabStops.Count)
                                {
                                    ti = -1;
                                    break;
                                }
                            }

                            if (!overflow && ti >= 0)
                            {
                                TabStop currentTabStop = tabStops[ti];
                                uw.TotalAdvance = currentTabStop.Offset + tabOrigin - x;
                                uw.TabLeader = currentTabStop.Leader;
                                // Center, trailing and separator stops make this tab pending, so
                                // the words after it are pulled back by tabShift. HasNoWrapHint is
                                // reused to mark the aligned tab, and Contribute copies it into
                                // TabWithAlignment.
                                if (currentTabStop.Alignment != TabStopAlignment.Leading)
                                {
                                    tabIndex = rem;
                                    pendingTab = rem;
                                    lw = null;
                                    uw.HasNoWrapHint = true;
                                    alignment = currentTabStop.Alignment;
                                    separator = currentTabStop.Separator;
                                }
                                ti++;
                                // The tab stop list is used up; later tabs fall back to default
                                // stops.
                                if (ti == tabStops.Count)
                                    ti = -1;
                                loadExplicitTabStop = true;
                            }
                        }

                        // The section ends at the last visible word before the tab, and the tab
                        // itself is left for the next rect.
                        if (overflow)
                        {
                            fitIndex = visibleIndex;
                            endIndex = rem;
                            break;
                        }

                        // Example: default width 36 at x 40 gives floor(76 / 36 + 0.001) = 2, so
                        // the stop is 72 and the advance 32. At x 72 exactly, the 0.001 lifts
                        // 2.99999 to 3, giving 108 instead of a zero advance at 72.
                        if (!loadExplicitTabStop && defaultWidth >= paddingX)
                        {
                            // advance to the next default tab stop
                            var tabProposal = (float)(Math.Floor((x + defaultWidth) / defaultWidth + 0.001f) * defaultWidth);
                            uw.TotalAdvance = tabProposal - x;
                            // A default stop past the rect's end breaks the line before the tab.
                            if (tabProposal >= bottom)
                            {
                                fitIndex = visibleIndex;
                                endIndex = rem;
                                break;
                            }
                        }
                    }
                    else if (tabIndex >= 0)
                    {
                        // Each word after an aligned tab adds to tabShift. For center and trailing
                        // stops it adds the word's width plus the advances around it, halved for
                        // center. For a separator stop it adds the offset of the separator code
                        // point, after which alignment stops.
                        float sep = 0;
                        float width = lineBuffer[tabIndex].TotalAdvance - tabShift;

                        switch (alignment)
                        {
                            case TabStopAlignment.Center:
                            case TabStopAlignment.Trailing:
                                sep = uw.Width;
                                // An opposite-direction word carries its advance before its
                                // glyphs, except right after the tab.
                                if (uw.IsOddLevel != rtl && rem != tabIndex + 1)
                                    sep += uw.TotalAdvance;
                                if (lw != null)
                                    sep += lw.TotalAdvance;
                                if (alignment == TabStopAlignment.Center)
                                    sep /= 2;
                                break;

                            case TabStopAlignment.Separator:
                                // When the word holds the separator, sep is the separator's offset
                                // from the word's start, mirrored for an opposite-direction word.
                                // Alignment ends with this word.
                                if (uw.TryGetCodePointOffset(lo, separator, out sep))
                                {
                                    if (uw.IsOddLevel != rtl)
                                        sep = uw.Width - sep;
                                    tabIndex = -1;
                                }
                                if (uw.IsOddLevel != rtl && rem != tabIndex + 1)
                                    sep += uw.TotalAdvance;
                                if (lw != null)
                                    sep += lw.TotalAdvance;
                                break;
                        }

                        // Only a same-direction word's trailing advance carries into the next
                        // word's shift.
                        lw = (uw.IsOddLevel == rtl) ? uw : null;

                        // The shift can't exceed what is left of the tab's advance. Example:
                        // advance 50, shift already 20 and a trailing-aligned word 40 wide give
                        // sep 30. The tab shrinks to nothing and alignment stops.
                        if (width <= sep)
                        {
                            sep = width;
                            tabIndex = -1;
                        }
                        tabShift += sep;
                    }

                    // Opposite-direction words put their advance before their glyphs, except as
                    // the first word of a section, where only an empty word keeps it.
                    if (uw.IsOddLevel != rtl)
                    {
                        if (rem != start || uw.IsEmpty)
                            x += uw.TotalAdvance;
                    }
                    // Only visible words can overflow. The test leaves out trailing space and any
                    // pending tab shift. The line's last word checks against the hyphen's width
                    // instead when a hyphen will be added.
                    if (uw.Width >= paddingX)
                    {
                        x += uw.Width;
                        visibleIndex = rem;
                        if (rem == last && hyphenWord != null)
                        {
                            if (x + hyphenWord.HyphenWidth - tabShift >= bottom)
                                break;
                        }
                        else if (x - uw.TrailingSpace - tabShift >= bottom)
                            break;
                    }

                    // At a break point the prefix up to this word is accepted, after the pending
                    // tab shift has been applied. The overflow is tested again because x has now
                    // been reduced by tabShift.
                    if (rem == last || IsBreakPoint(uw, last, rtl))
                    {
                        x -= tabShift;
                        if (!uw.ContainsTab)
                            ApplyTabShift(rem, tabIndex);
                        fitIndex = visibleIndex;
                        endIndex = rem;
                        if (rem == last && hyphenWord != null)
                        {
                            if (x + hyphenWord.HyphenWidth >= bottom)
                                break;
                        }
                        else if (x - uw.TrailingSpace >= bottom)
                            break;
                    }
                }

                // a line selected
                if (fitIndex >= start)
                {
                    // After the break, the zero-width words that follow are absorbed into this
                    // section. Tabs among them advance to their next stop from the running end x.
                    uw = lineBuffer[endIndex];
                    x = uw.ExtraOffset + uw.Width + uw.TotalAdvance;
                    ++endIndex;
                    for (; endIndex <= last; ++endIndex)
                    {
                        uw = lineBuffer[endIndex];
                        if (uw.Width >= paddingX)
                            break;
                        uw.ExtraOffset = x;
                        if (uw.ContainsTab)
                            uw.TotalAdvance = lo.GetNextTabOffset(tabStops, x);
                        x += uw.TotalAdvance;
                    }
                    --endIndex;
                    // Unmarking IsMeasured on a leading opposite-direction word and on a trailing
                    // same-direction word makes BuildRuns end a run group there and makes
                    // Contribute cut their trailing space out of the run.
                    var head = lineBuffer[start];
                    if (head.IsOddLevel != rtl && !head.IsEmpty)
                        head.IsMeasured = false;
                    // wrw adds up the trailing whitespace at the section's end: the tail word's
                    // own advance, if it runs in the paragraph direction, plus every absorbed
                    // word. The words whose GlyphOffset is set here carry it to CollectSections.
                    float wrw = 0;
                    var tailWord = lineBuffer[fitIndex];
                    if (tailWord.IsOddLevel == rtl)
                    {
                        wrw = tailWord.TotalAdvance;
                        tailWord.IsMeasured = false;
                    }
                    for (int u = fitIndex + 1; u <= endIndex; ++u)
                    {
                        uw = lineBuffer[u];
                        wrw += uw.TotalAdvance;
                        // Absorbed words get no section of their own; BuildRuns treats rank -1 as
                        // "not placed".
                        uw.Rank = -1;
                    }
                    tailWord.GlyphOffset = wrw;
                    for (int u = start; u < fitIndex; ++u)
                        lineBuffer[u].GlyphOffset = wrw;
                    remW = 0;
                    // The next section must begin to the right of this rect.
                    lastRect = rf;
                    ++placed;
                    // Remaining words go to the next rect. Success is reported only once every
                    // word is placed.
                    start = endIndex + 1;
                    if (start > last)
                        return placed;
                }
            }
            // Some words found no rect, so the caller must retry with fewer words.
            return 0;
        }

        /// <summary>
        /// Tells whether a line may end at word i, where j is the last index in lineWords. For a
        /// word in the paragraph direction the break follows the word, so its own flags decide. For
        /// an opposite-direction word the break comes before it in logical order, so the preceding
        /// word in words (found through Slot) decides. The first buffered word always allows a
        /// break before it.
        /// </summary>
        private bool IsBreakPoint(LineLayout2 i, int j, bool rtl)
        {
            int ig = i.Slot;
            bool charWrap = layout.WrapMode == WrapMode.CharWrap;
            if (i.IsOddLevel == rtl)
            {
                if ((i.IsParagraphEnd || charWrap) && i.IsOpenEnd && !i.HasSoftHyphen)
                    return true;
                // lineWords holds the first entries of words, so a Slot equal to the last index is
                // the line's last word in logical order.
                return ig == j;
            }
            else
            {
                if (ig == 0)
                    return true;
                LineLayout2 preb = words[ig - 1];
                return (preb.IsParagraphEnd || charWrap) && preb.IsOpenEnd && !preb.HasSoftHyphen;
            }
        }

        /// <summary>
        /// Settles a pending aligned tab: its advance shrinks by tabShift, and the words after it,
        /// up to rem, move back by the same amount. Then tabShift resets and leftIndex becomes the
        /// new pending tab. Example: advance 60 with shift 25 leaves 35, and each following
        /// ExtraOffset drops by 25.
        /// </summary>
        private void ApplyTabShift(int rem, int leftIndex)
        {
            int u = pendingTab;
            if (u >= 0)
            {
                float v = tabShift;
                if (v != 0)
                {
                    lineWords[u].TotalAdvance -= v;
                    for (int i = u + 1; i <= rem; i++)
                        lineWords[i].ExtraOffset -= v;
                    tabShift = 0;
                }
                pendingTab = leftIndex;
            }
        }

        /// <summary>
        /// Lists the distinct section indices (Rank) of the first wordCount words into lineRowArr,
        /// in order of first appearance. Each section also gets the trailing whitespace width
        /// PlaceWords stored in that word's GlyphOffset, and a new run list. Words with Rank -1 are
        /// skipped. The arrays need room for every distinct rank, so callers size them by
        /// PlaceWords' count.
        /// </summary>
        private static void CollectSections(int[] lineRowArr, List<LineLayout2> buffer, int wordCount, List<Text.GlyphRun>[] rawRuns, float[] trailingWidthArr)
        {
            int n = 0;
            int m = -1;
            for (int i = 0; i < wordCount; ++i)
            {
                int k = buffer[i].Rank;
                // Comparing with m skips consecutive words from the same section before the linear
                // search for earlier occurrences.
                if (k != m && k >= 0)
                {
                    m = k;
                    for (int j = 0; j < n; j++)
                    {
                        if (lineRowArr[j] == k)
                        {
                            k = -1;
                            break;
                        }
                    }
                    if (k >= 0)
                    {
                        lineRowArr[n] = k;
                        trailingWidthArr[n] = buffer[i].GlyphOffset;
                        rawRuns[n] = new List<Text.GlyphRun>();
                        ++n;
                    }
                }
            }
        }

        /// <summary>
        /// Turns the first wordCount words, in logical order, into glyph runs. Consecutive words in
        /// the same section form a group while the previous word is measured and has the same
        /// direction parity. Each group goes to Contribute, which adds its runs to the section's
        /// list and to runBuffer. A hyphen run, if any, is placed at rightX, the furthest end of
        /// any placed word, and the line gets a copy of runBuffer.
        /// </summary>
        private void BuildRuns(int wordCount, int rowCount, TextLine line, int[] lineRowArr, List<Text.GlyphRun>[] rawRuns, LineLayout2 pw)
        {
            var wordBuffer = words;
            var rs = runBuffer;

            LineLayout2 f = null;
            List<Text.GlyphRun> raw = null;
            int nextWx = -1;
            rs.Clear();
            int wordX = -1;
            float rightX = 0;

            for (int wordIndex = 0; wordIndex < wordCount; ++wordIndex)
            {
                var w = wordBuffer[wordIndex];
                int rowIndex = w.Rank;
                if (rowIndex >= 0)
                    rightX = Math.Max(rightX, w.ExtraOffset + w.Width);

                // Rank -1 words only close the current group; they start no group of their own.
                if (rowIndex == wordX && (rowIndex < 0 || (f.IsMeasured && f.IsOddLevel == w.IsOddLevel)))
                {
                    f = w;
                    continue;
                }

                if (wordX >= 0)
                {
                    Contribute(nextWx, f, line, raw, rs);
                }
                wordX = rowIndex;
                if (rowIndex >= 0)
                {
                    f = w;
                    nextWx = wordIndex;

                    // Finds the run list CollectSections created for this section.
                    for (int j = 0; j < rowCount; j++)
                    {
                        if (lineRowArr[j] == rowIndex)
                        {
                            raw = rawRuns[j];
                            break;
                        }
                    }
                }
            }
            if (wordX >= 0)
            {
                Contribute(nextWx, f, line, raw, rs);
            }
            if (pw != null)
            {
                // The hyphen is a single-glyph run HyphenWidth long. It goes into whichever
                // section list was selected last.
                var innerGr = new Text.GlyphRun(layout);
                var pwFirstGlyph = pw.HyphenGlyph;
                var pwFormat = pw.HyphenFormat;
                innerGr.FirstGlyph = pwFirstGlyph;
                innerGr.LastGlyph = pwFirstGlyph;
                innerGr.Format = pwFormat;
                innerGr.Length = pw.HyphenWidth;
                innerGr.Offset = rightX;
                innerGr.CodePointCount = 1;
                innerGr.GlyphCount = 1;
                innerGr.Attach(line);
                raw.Add(innerGr);
                rs.Add(innerGr);
            }
            line.GlyphRuns = rs.ToArray();
        }

        /// <summary>
        /// Emits glyph runs for the words from startWordIndex through endWord. It walks the
        /// clusters from the start word's first cluster to the end cluster and starts a new run at
        /// every cluster flagged RunStart. The end cluster lies after endWord's trailing space when
        /// endWord is measured, and at its EndIndex otherwise. A null end means the end of the
        /// text.
        /// </summary>
        private void Contribute(int startWordIndex, LineLayout2 endWord, TextLine line, List<Text.GlyphRun> raw, List<Text.GlyphRun> finalBuffer)
        {
            var wordBuffer = words;
            LineLayout2 startWord = wordBuffer[startWordIndex];
            var glyphClusters = clusterMap;
            Text.GlyphInfo startCluster = glyphClusters[startWord.StartIndex];
            Text.GlyphInfo endCluster = null;
            bool notLastCluster = true;
            if (endWord.IsMeasured)
            {
                notLastCluster = false;
                if (endWord.NextIndex < codePointCount)
                    endCluster = glyphClusters[endWord.NextIndex];
            }
            else if (endWord.EndIndex < codePointCount)
                endCluster = glyphClusters[endWord.EndIndex];
            // The group covers no glyphs, so there is nothing to emit.
            if (startCluster == endCluster)
                return;

            LineLayout2 wordInSublist = startWord;
            Text.GlyphInfo currentCluster = startCluster;
            var breb = layout;
            int wordIndex = startWordIndex + 1;
            int wCount = wordBuffer.Count;
            bool rtl = breb.RightToLeft;
            while (true)
            {
                currentCluster = currentCluster.NextGlyph;
                // Advance to the next run boundary or to the end of the group.
                if (currentCluster != endCluster && !currentCluster.RunStart)
                    continue;
                // note: the end cluster of a run isn't written to the result, and will become the start cluster of another new run
                int cpIndex = currentCluster == null ? breb.CodePointCount : currentCluster.CodePointIndex;
                // wordInSublist becomes the last word starting before this run's end. That word
                // gives the offset of runs set in the opposite direction.
                for (; wordIndex < wCount; ++wordIndex)
                {
                    var nextWord = wordBuffer[wordIndex];
                    if (nextWord.StartIndex >= cpIndex)
                        break;
                    wordInSublist = nextWord;
                }
                Text.GlyphRun gr = new Text.GlyphRun(breb);
                gr.SetGlyphs(startCluster, currentCluster);
                gr.Attach(line);
                // A tab run takes the tab's advance as its length and carries the tab's leader and
                // alignment flag.
                if (startWord.ContainsTab)
                {
                    gr.TabStopLeader = startWord.TabLeader;
                    gr.TabWithAlignment = startWord.HasNoWrapHint;
                    gr.Length = startWord.TotalAdvance;
                }
                // For a reversed run, the last logical word it covers comes first along the line.
                // That word's ExtraOffset plus the run's length gives the run's far edge, which is
                // used as its Offset. Runs in the paragraph direction start at the first word's
                // ExtraOffset.
                if (gr.RightToLeft != rtl)
                    gr.Offset = wordInSublist.ExtraOffset + gr.Length;
                else
                    gr.Offset = startWord.ExtraOffset;
                raw.Add(gr);
                finalBuffer.Add(gr);

                if (currentCluster == endCluster)
                {
                    // An unmeasured end word's trailing space is taken off the last run, and off
                    // its offset too when that run is reversed.
                    if (notLastCluster)
                    {
                        gr.Length -= endWord.TrailingSpace;
                        if (gr.RightToLeft != rtl)
                            gr.Offset -= endWord.TrailingSpace;
                    }
                    break;
                }
                // The boundary cluster starts the next run. startWord moves past words that begin
                // before it.
                startCluster = currentCluster;
                cpIndex = startCluster.CodePointIndex;
                while (startWord.StartIndex < cpIndex)
                {
                    startWordIndex++;
                    startWord = wordBuffer[startWordIndex];
                }
                wordIndex = startWordIndex + 1;
                wordInSublist = startWord;
            }
        }

        /// <summary>
        /// Returns the advance from this line to the next along the flow, built from pureHeight and
        /// the layout's spacing settings, and stores the extra in line.Spacing. Example: pureHeight
        /// 14, scale 1.5 and ExtraLength 16 give 14 + 0.5 × 16 = 22, which is raised to 24 when
        /// MinimalLineSpacing is 24. Paragraph spacing is added when the line ends a paragraph.
        /// startsParagraph is also updated for the next line.
        /// </summary>
        private float ApplySpacing(TextLine line, float pureHeight, bool last, bool endsParagraph, bool keepWithNext)
        {
            var breb = layout;
            float height = pureHeight;
            // A final line without spacing after it keeps its natural extent, and its Spacing is
            // not set.
            if (last && !breb.AddSpacingAfterLastLine)
                line.LastLineInParagraph = breb.LastLineIsEndOfParagraph;
            else
            {
                // Uniform spacing replaces the computed height outright, even when it is smaller.
                if (breb.UniformLineSpacing.HasValue)
                    height = breb.UniformLineSpacing.Value;
                else
                {
                    height = height + (breb.LineSpacingScaleFactor - 1) * line.ExtraLength;
                    if (breb.MinimalLineSpacing.HasValue)
                        height = Math.Max(height, breb.MinimalLineSpacing.Value);
                }

                startsParagraph = false;
                if (endsParagraph)
                {
                    // On the final line, paragraph spacing is added only when the layout marks its
                    // last line as a paragraph end.
                    if (!last || breb.LastLineIsEndOfParagraph)
                    {
                        height += breb.ParagraphSpacing;
                        line.LastLineInParagraph = true;
                        line.KeepWithNext = keepWithNext;
                    }
                    startsParagraph = true;
                }
                line.Spacing = height - pureHeight;
            }
            return height;
        }

        /// <summary>
        /// A positive FirstLineIndent indents the paragraph's first line. A negative one gives the
        /// other lines a hanging indent of the same size. Example: -18 gives 0 on the first line
        /// and 18 on the rest.
        /// </summary>
        private void UpdateIndent()
        {
            float fl = layout.FirstLineIndent;
            indent = 0;
            if (startsParagraph) // current line is the first line
            {
                if (fl > 0)
                    indent = fl;
            }
            else // current line is not the first line
            {
                if (fl < 0)
                    indent = -fl;
            }
        }

        /// <summary>
        /// Tops up words until their cumulative width reaches maxDistance or the text ends, reading
        /// whole unbreakable chains at a time. It recomputes each word's GlyphOffset as the running
        /// width up to its end, plus its hyphen width when it has a soft hyphen. The Layout methods
        /// compare GlyphOffset with the line length to find the first word that can't fit. Returns
        /// false when no words remain.
        /// </summary>
        private bool FillWords(bool vertical, float maxDistance)
        {
            var wordBuffer = words;
            var breb = layout;
            int wCount = wordBuffer.Count;
            int wx = charIndex;
            int codePointLength = codePointCount;
            float paddingX = breb.ResolutionTolerance;
            float acWidth = 0;
            // Offsets are recomputed from zero because the previous line removed words from the
            // front.
            for (int i = 0; i < wCount; i++)
            {
                var w = wordBuffer[i];
                bool b = w.HasSoftHyphen;
                // Soft-hyphen words count their full width, and other words only their visible
                // width, so trailing space doesn't push the total over.
                if (w.Width >= paddingX)
                    acWidth += b ? w.Width : w.VisibleWidth;
                w.GlyphOffset = acWidth;
                if (b)
                    w.GlyphOffset += w.HyphenWidth;
            }
            bool charWrap = breb.WrapMode == WrapMode.CharWrap;
            // Nothing more is read once the buffered words already reach the text end.
            if (wCount == 0 || !wordBuffer[wCount - 1].IsTextEnd)
            {
                while (wx < codePointLength && acWidth < maxDistance)
                {
                    LineLayout2 word;
                    do
                    {
                        // The do loop keeps reading until a word offers a break: a paragraph end
                        // or char wrap, an open end and no soft hyphen. The distance check
                        // therefore happens only at breakable points.
                        word = new LineLayout2(layout, wx, vertical);
                        wordBuffer.Add(word);
                        wx = word.NextIndex;
                        bool reshow = word.HasSoftHyphen;
                        if (word.Width >= paddingX)
                            acWidth += reshow ? word.Width : word.VisibleWidth;
                        word.GlyphOffset = acWidth;
                        if (reshow)
                            word.GlyphOffset += word.HyphenWidth;
                    }
                    while (wx < codePointLength && ((!word.IsParagraphEnd && !charWrap) || !word.IsOpenEnd || word.HasSoftHyphen));
                    if (word.IsTextEnd)
                        break;
                }
            }

            wCount = wordBuffer.Count;
            if (wCount == 0)
                return false;
            var headWord = wordBuffer[0];
            // An empty first word that has an advance gets one average character of visible width,
            // capped by that advance, so there is something to place. Example: size 12 ×
            // AvgCharWidth 0.5 = 6 against an advance of 20 gives width 6 and advance 14.
            if (headWord.IsEmpty && headWord.TotalAdvance >= paddingX)
            {
                var fi = breb.Formats[headWord.StartIndex];
                float j = fi.ScaledBaseSize * fi.Font.AvgCharWidth;
                if (j < headWord.TotalAdvance)
                {
                    headWord.Width = j;
                    headWord.TotalAdvance -= j;
                }
                else
                {
                    headWord.Width = headWord.TotalAdvance;
                    headWord.TotalAdvance = 0;
                }
            }
            var lastWord = wordBuffer[wCount - 1];
            if (lastWord.IsTextEnd)
            {
                // A form feed just before wx, with code points still left, means the text end was
                // a page break. forcedBreak makes the layout stop after the line that holds it.
                if (wx < codePointLength && breb.CodePoints[wx - 1] == '\f')
                    forcedBreak = true;
                // Text with no visible width still gives its first word one average character of
                // width, and that word takes the last word's metrics when there are several words.
                if (acWidth < paddingX)
                {
                    var fi = breb.Formats[headWord.StartIndex];
                    headWord.Width = fi.ScaledBaseSize * fi.Font.AvgCharWidth;
                    headWord.TotalAdvance = 0;
                    if (wCount > 1)
                        headWord.CopyMetricsFrom(lastWord);
                }
            }

            // Slot numbers the buffered words, which lets IsBreakPoint find a word's logical
            // predecessor.
            charIndex = wx;
            for (int i = 0; i < wCount; i++)
                wordBuffer[i].Slot = i;
            return true;
        }

        /// <summary>
        /// Runs after the horizontal lines are placed. It aligns each line's sections (alignment is
        /// skipped when align is false, as on an early stop) and converts right-to-left coordinates
        /// back to the page. It then sets contentLeft and contentRight over the lines' content, and
        /// inkLeft and inkRight including trailing whitespace.
        /// </summary>
        private void ArrangeHorizontal(bool align)
        {
            var breb = layout;
            var rows = breb.Lines;
            var alignment = align ? breb.TextAlignment : default(TextAlignment);
            float minX = breb.LineWidth;
            float maxX = 0;
            float minXAll = minX;
            float maxXAll = maxX;
            int rn = rows.Count;
            bool rtl = breb.RightToLeft;
            for (int i = 0; i < rn; i++)
            {
                var row = rows[i];
                float lineLeft = 0;
                float lineRight = 0;
                var secs = row.Sections;
                // Rows without Sections hold a single Section and no runs. Only the line box is
                // positioned within that section.
                if (secs == null)
                {
                    var sect0 = row.Section;
                    if (sect0 != null)
                    {
                        float shift = 0;
                        switch (alignment)
                        {
                            case TextAlignment.Center:
                            case TextAlignment.Distributed:
                                // Example: section 300 long, row 100 wide: centering shifts by
                                // 100, trailing by 200.
                                shift = (sect0.Length - row.Width) / 2;
                                break;
                            case TextAlignment.Trailing:
                                shift = sect0.Length - row.Width;
                                break;
                        }
                        // Section offsets are in mirrored coordinates for right-to-left text, so
                        // the line's left edge is LineWidth minus its far edge. Example: LineWidth
                        // 500, Offset 20 and width 100 give 380 to 480.
                        if (rtl)
                            lineLeft = breb.LineWidth - sect0.Offset - shift - row.Width;
                        else
                            lineLeft = shift + sect0.Offset;
                        lineRight = lineLeft + row.Width;
                        minX = Math.Min(minX, lineLeft);
                        maxX = Math.Max(maxX, lineRight);
                        minXAll = Math.Min(minXAll, lineLeft);
                        maxXAll = Math.Max(maxXAll, lineRight);
                    }
                }
                else
                {
                    float lineLeftAll = 0;
                    float lineRightAll = 0;
                    int secn = secs.Length - 1;
                    for (int secIdx = 0; secIdx <= secn; ++secIdx)
                    {
                        var sec = secs[secIdx];
                        float secW = sec.Length;
                        var insects = sec.GlyphRuns;

                        float lineDx = 0;
                        bool first = secIdx == 0;
                        bool last = secIdx == secn;
                        switch (alignment)
                        {
                            // Distributed justifies every section, including the paragraph's last
                            // line when JustifyLastLine is set, and centers whatever space
                            // remains.
                            case TextAlignment.Distributed:
                                breb.JustifyLineSection(sec, secW, row.LastLineInParagraph && breb.JustifyLastLine);
                                breb.IsJustified = true;
                                lineDx = (secW - sec.ContentLength) / 2;
                                break;
                            case TextAlignment.Justified:
                                // Justified leaves the last section of a paragraph's last line
                                // alone. Other sections are justified, and any unused space pushes
                                // the last section to its end and centers the middle ones.
                                if (!(row.LastLineInParagraph && last))
                                {
                                    breb.JustifyLineSection(sec, secW, false);
                                    breb.IsJustified = true;
                                    if (!first)
                                        lineDx = last ? secW - sec.ContentLength : (secW - sec.ContentLength) / 2;
                                }
                                break;
                            case TextAlignment.Center:
                                lineDx = (secW - sec.ContentLength) / 2;
                                break;
                            case TextAlignment.Trailing:
                                lineDx = secW - sec.ContentLength;
                                break;
                        }
                        // x00 is the section's right edge on the page. Run offsets, measured in
                        // mirrored coordinates, are reflected about LineWidth minus the alignment
                        // shift. Example: LineWidth 500, Offset 20 and lineDx 10 give x00 480, and
                        // a run at 30 moves to 460.
                        if (rtl)
                        {
                            float x00 = breb.LineWidth - sec.Offset;
                            sec.ContentOffset = x00 - lineDx - sec.ContentLength;
                            sec.Offset = x00 - secW;
                            lineDx = breb.LineWidth - lineDx;
                            for (int y = 0; y < insects.Length; y++)
                            {
                                var r = insects[y];
                                r.Offset = lineDx - r.Offset;
                            }
                            // In right-to-left text the first section is the rightmost, so it sets
                            // the line's right edge, and the last section sets the left edge.
                            if (first)
                                lineRight = lineRightAll = sec.ContentOffset + sec.ContentLength;
                            if (last)
                            {
                                lineLeft = sec.ContentOffset;
                                lineLeftAll = lineLeft - row.TrailingWhitespaceLength;
                            }
                        }
                        else
                        {
                            // Left to right, the alignment shift is simply added to the section
                            // and to every run in it.
                            sec.ContentOffset = lineDx + sec.Offset;
                            if (lineDx != 0)
                                for (int y = 0; y < insects.Length; y++)
                                    insects[y].Offset += lineDx;
                            if (first)
                                lineLeft = lineLeftAll = sec.ContentOffset;
                            if (last)
                            {
                                lineRight = sec.ContentOffset + sec.ContentLength;
                                lineRightAll = lineRight + row.TrailingWhitespaceLength;
                            }
                        }
                    }
                    minX = Math.Min(minX, lineLeft);
                    maxX = Math.Max(maxX, lineRight);
                    minXAll = Math.Min(minXAll, lineLeftAll);
                    maxXAll = Math.Max(maxXAll, lineRightAll);
                    // The row's width now spans from the first section's content to the last
                    // section's content.
                    row.Width = lineRight - lineLeft;
                }
            }

            // With no content at all, both extents collapse to the middle of the line width.
            if (maxX < minX)
            {
                minX = minXAll = breb.LineWidth / 2;
                maxX = maxXAll = minX;
            }
            contentLeft = minX;
            contentRight = maxX;
            inkLeft = minXAll;
            inkRight = maxXAll;
        }

        /// <summary>
        /// Vertical counterpart of ArrangeHorizontal, working on y along each column and setting
        /// contentTop and contentBottom plus the ink pair. offsetByWidth undoes BuildGrid's shift
        /// for right-to-left columns: it adds LineWidth to the flow extents and to every line's
        /// Position, and copies the content extents into the ink extents along x.
        /// </summary>
        private void ArrangeVertical(bool offsetByWidth, bool align)
        {
            var breb = layout;
            var rows = breb.Lines;
            var alignment = align ? breb.TextAlignment : default(TextAlignment);
            float minY = breb.LineHeight;
            float maxY = 0;
            float minYAll = minY;
            float maxYAll = maxY;
            int rn = rows.Count;
            bool rtl = breb.RightToLeft;
            // Sideways counterclockwise rotation flips the direction along the column, matching
            // BuildGrid's mirroring.
            if (breb.RotateSidewaysCounterclockwise)
                rtl = !rtl;
            if (offsetByWidth)
            {
                float originArcX = breb.LineWidth;
                contentLeft += originArcX;
                inkLeft = contentLeft;
                contentRight += originArcX;
                inkRight = contentRight;
                for (int i = 0; i < rn; i++)
                    rows[i].Position += originArcX;
            }
            for (int i = 0; i < rn; i++)
            {
                var row = rows[i];
                float lineTop = 0;
                float lineBottom = 0;
                var secs = row.Sections;
                if (secs == null)
                {
                    var sect0 = row.Section;
                    if (sect0 != null)
                    {
                        float shift = 0;
                        switch (alignment)
                        {
                            case TextAlignment.Center:
                            case TextAlignment.Distributed:
                                // Same centering rule as in the horizontal case, with the row's
                                // height standing in for its width.
                                shift = (sect0.Length - row.Height) / 2;
                                break;
                            case TextAlignment.Trailing:
                                shift = sect0.Length - row.Height;
                                break;
                        }
                        if (rtl)
                            lineTop = breb.LineHeight - sect0.Offset - shift - row.Height;
                        else
                            lineTop = shift + sect0.Offset;
                        // The bottom comes from lineTop, so this extent includes the alignment
                        // shift computed above.
                        lineBottom = lineTop + row.Height;
                        minY = Math.Min(minY, lineTop);
                        maxY = Math.Max(maxY, lineBottom);
                        minYAll = Math.Min(minYAll, lineTop);
                        maxYAll = Math.Max(maxYAll, lineBottom);
                    }
                }
                else
                {
                    float lineTopAll = 0;
                    float lineBottomAll = 0;
                    int secn = secs.Length - 1;
                    for (int secIdx = 0; secIdx <= secn; ++secIdx)
                    {
                        var sec = secs[secIdx];
                        float secH = sec.Length;
                        var insects = sec.GlyphRuns;

                        float lineDy = 0;
                        bool first = secIdx == 0;
                        bool last = secIdx == secn;
                        switch (alignment)
                        {
                            case TextAlignment.Distributed:
                                // Same distributed rule as horizontally, through the vertical
                                // justification routine.
                                breb.JustifyLineSection2(sec, secH, row.LastLineInParagraph && breb.JustifyLastLine);
                                breb.IsJustified = true;
                                lineDy = (secH - sec.ContentLength) / 2;
                                break;
                            case TextAlignment.Justified:
                                if (!(row.LastLineInParagraph && last))
                                {
                                    breb.JustifyLineSection2(sec, secH, false);
                                    breb.IsJustified = true;
                                    if (!first)
                                        lineDy = last ? secH - sec.ContentLength : (secH - sec.ContentLength) / 2;
                                }
                                break;
                            case TextAlignment.Center:
                                lineDy = (secH - sec.ContentLength) / 2;
                                break;
                            case TextAlignment.Trailing:
                                lineDy = secH - sec.ContentLength;
                                break;
                        }
                        // y00 is the section's bottom edge on the page, and runs are reflected
                        // about LineHeight minus the shift, mirroring the horizontal case.
                        if (rtl)
                        {
                            float y00 = breb.LineHeight - sec.Offset;
                            sec.ContentOffset = y00 - lineDy - sec.ContentLength;
                            sec.Offset = y00 - secH;
                            lineDy = breb.LineHeight - lineDy;
                            for (int y = 0; y < insects.Length; y++)
                            {
                                var r = insects[y];
                                r.Offset = lineDy - r.Offset;
                            }
                            if (first)
                                lineBottom = lineBottomAll = sec.ContentOffset + sec.ContentLength;
                            if (last)
                            {
                                lineTop = sec.ContentOffset;
                                lineTopAll = lineTop - row.TrailingWhitespaceLength;
                            }
                        }
                        else
                        {
                            sec.ContentOffset = lineDy + sec.Offset;
                            if (lineDy != 0)
                                for (int y = 0; y < insects.Length; y++)
                                    insects[y].Offset += lineDy;
                            if (first)
                                lineTop = lineTopAll = sec.ContentOffset;
                            if (last)
                            {
                                lineBottom = sec.ContentOffset + sec.ContentLength;
                                lineBottomAll = lineBottom + row.TrailingWhitespaceLength;
                            }
                        }
                    }
                    minY = Math.Min(minY, lineTop);
                    maxY = Math.Max(maxY, lineBottom);
                    minYAll = Math.Min(minYAll, lineTopAll);
                    maxYAll = Math.Max(maxYAll, lineBottomAll);
                    row.Height = lineBottom - lineTop;
                }
            }

            // With no content, the extents collapse to the middle of the column height.
            if (maxY < minY)
            {
                minY = minYAll = breb.LineHeight / 2;
                maxY = maxYAll = minY;
            }
            contentTop = minY;
            contentBottom = maxY;
            inkTop = minYAll;
            inkBottom = maxYAll;
        }

        /// <summary>
        /// Sets each inline object's rectangle from the glyph run that carries it in a vertical
        /// layout. X is the line's Position plus the run's OriginOffset, and Y is the run's Offset.
        /// Width and height swap for runs that are not set vertically.
        /// </summary>
        private void PlaceInlineObjects()
        {
            var breb = layout;
            var inlines = breb.InlineObjects;
            bool rsccw = breb.RotateSidewaysCounterclockwise;
            for (int i = 0; i < inlines.Count; i++)
            {
                var ob = inlines[i];
                var gr = ob.GlyphRun;
                if (gr == null)
                    continue;
                float w, h;
                if (gr.Vertical)
                {
                    w = ob.Width;
                    h = ob.Height;
                }
                else
                {
                    w = ob.Height;
                    h = ob.Width;
                }
                var objRect = new ObjectRect(
                    gr.TextLine.Position + gr.OriginOffset,
                    gr.Offset,
                    w,
                    h);
                // Y moves up by the height when exactly one of the run's right-to-left flag and
                // the rotation holds, and X moves left by the width for unrotated runs that are
                // not vertical.
                if (gr.RightToLeft ^ rsccw)
                    objRect.Y -= h;
                if (!rsccw && !gr.Vertical)
                    objRect.X -= w;
                ob.ObjectRect = objRect;
            }
        }

        /// <summary>
        /// Reports whether an obstacle splits the free space across the band that starts at row i
        /// and is row high. Columns are marked when a free rect begins at or above row i and
        /// reaches at least boundary j, the first boundary past the band. The result is true when
        /// an unmarked column lies between the first and last marked ones. A gap makes the caller
        /// size the needed width by spaceH, drop hyphenation and relax strict breaking.
        /// </summary>
        private bool HasGapDown(int i, float row)
        {
            var rects = freeRects;
            int rc = rects.Count;
            // Rects are sorted by top, so if the first one starts below row i, none cover it.
            if (rc == 0 || rects[0].Top > i)
                return false;
            var xa = xCoords;
            var ya = yCoords;
            // row becomes the band's bottom coordinate, less the tolerance. Example: ya {0, 40,
            // 100} with i 0 and height 30 gives j 1.
            row += ya[i] - layout.ResolutionTolerance;
            int j = -1;
            for (int y = i + 1; y < ya.Length; y++)
            {
                if (row < ya[y])
                {
                    j = y;
                    break;
                }
            }
            if (j < 0)
                return false;

            int lo = 0, hi = xa.Length - 1;
            // At most 64 cells fit a ulong mask, with bit k standing for cell k. Larger grids use
            // a bool array instead.
            if (hi < 65)
            {
                ulong reg = 0;
                for (int n = 0; n < rc; ++n)
                {
                    var item = rects[n];
                    // The sort by top means no later rect starts at or above row i.
                    if (item.Top > i)
                        break;
                    // A rect ending before j is too short for the band.
                    if (item.Bottom < j)
                        continue;
                    for (int k = item.Left; k < item.Right; ++k)
                        reg |= ((ulong)1) << k;
                }
                // Find the first covered cell. If none is covered, there is no gap.
                while (lo < hi)
                {
                    if ((reg & ((ulong)1) << lo) != 0)
                        break;
                    ++lo;
                }
                if (lo == hi)
                    return false;
                // Walk hi back to the last covered cell.
                do
                    --hi;
                while ((reg & ((ulong)1) << hi) == 0);
                // Any uncovered cell strictly between the two ends is a gap. Example: covered
                // cells 0,1,3,4 give a gap at 2.
                ++lo;
                for (; lo < hi; ++lo)
                    if ((reg & ((ulong)1) << lo) == 0)
                        return true;
            }
            else
            {
                // Same scan as above, using an array of flags.
                bool[] buf = new bool[hi];
                for (int n = 0; n < rc; ++n)
                {
                    var item = rects[n];
                    if (item.Top > i)
                        break;
                    if (item.Bottom < j)
                        continue;
                    for (int k = item.Left; k < item.Right; ++k)
                        buf[k] = true;
                }
                while (lo < hi)
                {
                    if (buf[lo])
                        break;
                    ++lo;
                }
                if (lo == hi)
                    return false;
                do
                    --hi;
                while (!buf[hi]);
                ++lo;
                for (; lo < hi; ++lo)
                    if (!buf[lo])
                        return true;
            }
            return false;
        }

        /// <summary>
        /// Column version of HasGapDown for left-to-right columns. The band starts at column x and
        /// reaches col to the right, and rows are marked instead of columns.
        /// </summary>
        private bool HasGapRight(int x, float col)
        {
            var rects = freeRects;
            int rc = rects.Count;
            if (rc == 0 || rects[0].Left > x)
                return false;
            var xa = xCoords;
            var ya = yCoords;
            col += xa[x] - layout.ResolutionTolerance;
            int j = -1;
            for (int y = x + 1; y < xa.Length; y++)
            {
                if (col < xa[y])
                {
                    j = y;
                    break;
                }
            }
            if (j < 0)
                return false;

            int lo = 0, hi = ya.Length - 1;
            if (hi < 65)
            {
                ulong reg = 0;
                for (int n = 0; n < rc; ++n)
                {
                    var item = rects[n];
                    if (item.Left > x)
                        break;
                    if (item.Right < j)
                        continue;
                    for (int k = item.Top; k < item.Bottom; ++k)
                        reg |= ((ulong)1) << k;
                }
                while (lo < hi)
                {
                    if ((reg & ((ulong)1) << lo) != 0)
                        break;
                    ++lo;
                }
                if (lo == hi)
                    return false;
                do
                    --hi;
                while ((reg & ((ulong)1) << hi) == 0);
                ++lo;
                for (; lo < hi; ++lo)
                    if ((reg & ((ulong)1) << lo) == 0)
                        return true;
            }
            else
            {
                bool[] buf = new bool[hi];
                for (int n = 0; n < rc; ++n)
                {
                    var item = rects[n];
                    if (item.Left > x)
                        break;
                    if (item.Right < j)
                        continue;
                    for (int k = item.Top; k < item.Bottom; ++k)
                        buf[k] = true;
                }
                while (lo < hi)
                {
                    if (buf[lo])
                        break;
                    ++lo;
                }
                if (lo == hi)
                    return false;
                do
                    --hi;
                while (!buf[hi]);
                ++lo;
                for (; lo < hi; ++lo)
                    if (!buf[lo])
                        return true;
            }
            return false;
        }

        /// <summary>
        /// Version for right-to-left columns. The band runs from column x leftward by col, and j is
        /// the first boundary left of its far edge. Rects are sorted by decreasing Right, so the
        /// scan stops at the first rect ending before x.
        /// </summary>
        private bool HasGapLeft(int x, float col)
        {
            var rects = freeRects;
            int rc = rects.Count;
            if (rc == 0 || rects[0].Right < x)
                return false;
            var xa = xCoords;
            var ya = yCoords;
            // col becomes the band's left coordinate, plus the tolerance.
            col = xa[x] - col + layout.ResolutionTolerance;
            int j = -1;
            for (int y = x - 1; y >= 0; --y)
            {
                if (xa[y] < col)
                {
                    j = y;
                    break;
                }
            }
            if (j < 0)
                return false;

            int lo = 0, hi = ya.Length - 1;
            if (hi < 65)
            {
                ulong reg = 0;
                for (int n = 0; n < rc; ++n)
                {
                    var item = rects[n];
                    if (item.Right < x)
                        break;
                    // A rect starting right of j doesn't reach far enough left to cover the band.
                    if (item.Left > j)
                        continue;
                    for (int k = item.Top; k < item.Bottom; ++k)
                        reg |= ((ulong)1) << k;
                }
                while (lo < hi)
                {
                    if ((reg & ((ulong)1) << lo) != 0)
                        break;
                    ++lo;
                }
                if (lo == hi)
                    return false;
                do
                    --hi;
                while ((reg & ((ulong)1) << hi) == 0);
                ++lo;
                for (; lo < hi; ++lo)
                    if ((reg & ((ulong)1) << lo) == 0)
                        return true;
            }
            else
            {
                bool[] buf = new bool[hi];
                for (int n = 0; n < rc; ++n)
                {
                    var item = rects[n];
                    if (item.Right < x)
                        break;
                    if (item.Left > j)
                        continue;
                    for (int k = item.Top; k < item.Bottom; ++k)
                        buf[k] = true;
                }
                while (lo < hi)
                {
                    if (buf[lo])
                        break;
                    ++lo;
                }
                if (lo == hi)
                    return false;
                do
                    --hi;
                while (!buf[hi]);
                ++lo;
                for (; lo < hi; ++lo)
                    if (!buf[lo])
                        return true;
            }
            return false;
        }

        /// <summary>
        /// Lays out the whole text from top to bottom. For each line it buffers words and finds the
        /// first free rect wide enough for the first unbreakable chunk and tall enough for the
        /// line. It then backs off from words past the line length to a break point and lets
        /// PlaceWords spread them over that row's rects, retrying with fewer words or one row
        /// lower. Placed lines go into the layout's Lines. It stops at the text end, at a forced
        /// break, or when no rect fits, leaving complete false.
        /// </summary>
        internal void LayoutHorizontal(List<TabStop> tabStops)
        {
            BuildGrid();
            var breb = layout;
            var xa = xCoords;
            var ya = yCoords;
            // With no grid, the extents collapse to an empty box at the area's start corner.
            if (xa == null || ya == null) // not initialized
            {
                contentTop = inkTop = breb.LineAscent;
                contentBottom = inkBottom = contentTop;
                if (!breb.RightToLeft)
                {
                    contentLeft = inkLeft = breb.LeadingSpace;
                    contentRight = inkRight = contentLeft;
                }
                else
                {
                    contentRight = inkRight = breb.LineWidth - breb.OffsetX;
                    contentLeft = inkLeft = contentRight;
                }
                return;
            }
            var rects = freeRects;
            var clusters = clusterMap;
            var wordBuffer = words;
            var lineBuffer = lineWords;
            var rows = (List<TextLine>)breb.Lines;

            var preb = new LineSectionComparer();

            float padding = breb.ResolutionTolerance;

            int hyphenLine = -1;

            // Full line length plus tolerance. A word whose cumulative GlyphOffset reaches it
            // can't fit on any single line.
            float rhs = breb.LineWidth - breb.LeadingSpace - breb.OffsetX + padding;

            bool rtl = breb.RightToLeft;
            bool firstLine = true;
            bool done = false;

            int dr = rtl ? 1 : 0;
            // position starts at the grid's first row, which BuildGrid set.
            contentTop = inkTop = position;
            while (!done)
            {
                UpdateIndent();
                if (!FillWords(false, rhs))
                    break;

                var firstWord = wordBuffer[0];
                // The two GetLineHeight variants give the extent searched for an ordinary line and
                // for a first line placed flush at the top.
                float tail = firstWord.GetLineHeight(breb, true);
                float front = 0;
                if (firstLine)
                    front = firstWord.GetLineHeight(breb, false);

                // calc box size
                float spaceW, spaceH;
                if (firstWord.IsEmpty)
                {
                    // An empty first word needs at least the tolerance plus the indent.
                    spaceW = Math.Max(firstWord.Width, padding) + indent;
                    spaceH = spaceW;
                }
                else
                {
                    if (!firstWord.HasSoftHyphen)
                    {
                        spaceW = firstWord.VisibleWidth;
                        spaceH = spaceW;
                    }
                    else
                    {
                        // With a soft hyphen, spaceW is the word plus its hyphen, the room needed
                        // to break there. spaceH adds up the chain of soft-hyphen words through
                        // the first word without one, the room needed when hyphenation is off. The
                        // line heights widen to cover the chain's words.
                        spaceW = firstWord.Width + firstWord.HyphenWidth;
                        spaceH = firstWord.Width;

                        for (int i = 1; i < wordBuffer.Count; i++)
                        {
                            var w = wordBuffer[i];
                            tail = Math.Max(tail, w.GetLineHeight(breb, true));
                            if (firstLine)
                                front = Math.Max(front, w.GetLineHeight(breb, false));
                            if (!w.HasSoftHyphen)
                            {
                                spaceH += w.VisibleWidth;
                                break;
                            }
                            spaceH += w.Width;
                        }
                    }
                    // The indent counts toward the needed width only when the first word runs in
                    // the paragraph's direction.
                    if ((!rtl && firstWord.BidiLevel == 0) ||
                        (rtl && firstWord.BidiLevel == 1))
                    {
                        spaceW += indent;
                        spaceH += indent;
                    }
                }

                float extent = 0;
                int rowIndex = 0;
                int rectCount = rects.Count;
                float top = 0;
                bool afterHyphen = hyphenLine >= 0 && !(rows.Count - hyphenLine > breb.LinesBetweenConsecutiveHyphens);
                bool hasGap = false;
                bool atTop = false;
                bool found = false;

                // A first line without a gap above it is tried flush at the top: only rects
                // starting on row 0, with the front extent measured from just above ya[0].
                if (firstLine && !breb.LineGapBeforeFirstLine)
                {
                    extent = front;
                    hasGap = HasGapDown(0, extent);
                    var returnRect = afterHyphen | hasGap ? spaceH : spaceW;
                    for (int i = 0; i < rectCount; ++i)
                    {
                        var r = rects[i];
                        if (r.Top > 0)
                            break;
                        // Too narrow for the needed width.
                        if (xa[r.Right] - xa[r.Left] + padding <= returnRect)
                            continue;
                        top = ya[0] - padding;
                        // Too short for the line's extent.
                        if (ya[r.Bottom] <= top + extent)
                            continue;
                        atTop = true;
                        found = true;
                        break;
                    }
                }

                // General search in sorted order: the first rect that is wide enough and whose
                // height, measured from its top row, covers the tail extent.
                if (!atTop)
                {
                    extent = tail;
                    for (int i = 0; i < rectCount; ++i)
                    {
                        var r = rects[i];
                        rowIndex = r.Top;
                        hasGap = HasGapDown(rowIndex, extent);
                        var returnRect = afterHyphen | hasGap ? spaceH : spaceW;
                        if (xa[r.Right] - xa[r.Left] + padding <= returnRect)
                            continue;
                        top = ya[rowIndex] - padding;
                        if (ya[r.Bottom] <= top + extent)
                            continue;
                        found = true;
                        break;
                    }
                }
                // Nothing fits anywhere. charIndex is rewound to the first word still buffered,
                // and the lines are arranged without alignment.
                if (!found)
                {
                    contentBottom = inkBottom = position;
                    charIndex = firstWord.StartIndex;
                    ArrangeHorizontal(false);
                    return;
                }
                position = ya[rowIndex];
                if (firstLine)
                    contentTop = position;
                // Rects that can't hold the extent below this row are dropped. The rect search
                // starts from the cursor's row, so the tops now start no higher than this row.
                TrimAbove(rowIndex, top + extent);
                rectCount = rects.Count;
                int rowRects = rectCount;
                // The rects on this row come first in the sorted list, and only they are offered
                // to PlaceWords.
                for (int k = 0; k < rectCount; ++k)
                {
                    if (rects[k].Top != rowIndex)
                    {
                        rowRects = k;
                        break;
                    }
                }
                bool charWrap = breb.WrapMode == WrapMode.CharWrap;
                // Strict mode (no char wrap, no gap, no overhanging words) may fall back to any
                // open word end when no regular break is found.
                bool strict = !charWrap && !hasGap && !breb.AllowOverhangingWords;
                LineLayout2 rpinfoEnd = null;
                int j = wordBuffer.Count - 1;
                // Back off from the last buffered word while its cumulative width reaches rhs,
                // moving to the previous break opportunity. A soft-hyphen break is kept as the
                // hyphen candidate when hyphenation is allowed.
                while (j >= 0 && wordBuffer[j].GlyphOffset >= rhs)
                {
                    --j;
                    int jj = j;
                    rpinfoEnd = null;
                    for (; j >= 0; --j)
                    {
                        LineLayout2 wordInLine = wordBuffer[j];
                        if ((wordInLine.IsParagraphEnd || charWrap) && wordInLine.IsOpenEnd)
                        {
                            if (!wordInLine.HasSoftHyphen)
                                break;
                            if (!afterHyphen && !hasGap)
                            {
                                rpinfoEnd = wordInLine;
                                break;
                            }
                        }
                    }
                    if (j < 0 && strict)
                    {
                        j = jj;
                        for (; j >= 0; --j)
                        {
                            LineLayout2 nextWord = wordBuffer[j];
                            if (nextWord.IsOpenEnd)
                            {
                                if (!nextWord.HasSoftHyphen)
                                    break;
                                rpinfoEnd = nextWord;
                                break;
                            }
                        }
                    }
                }
                // A form feed beyond this line's words doesn't end the layout yet.
                if (j < wordBuffer.Count - 1)
                    forcedBreak = false;
                else
                {
                    // When every buffered word is taken, a final soft-hyphen word still becomes
                    // the hyphen candidate.
                    LineLayout2 rp = wordBuffer[j];
                    if (rp.HasSoftHyphen && !afterHyphen && !hasGap)
                        rpinfoEnd = rp;
                }
                // j now counts words instead of indexing one.
                j++;

                float ascent = 0, leading = 0, descent = 0, maxAscent = 0, maxDescent = 0;
                int lineCount = 0;
                // Each attempt measures words[0..lineCount), leaving out trailing zero-width
                // words, orders them along the line and asks PlaceWords. On failure, j drops to
                // the previous break opportunity and the loop tries again.
                while (j > 0)
                {
                    lineCount = j - 1;
                    for (; lineCount >= 0 && wordBuffer[lineCount].Width < padding; --lineCount) ;
                    ++lineCount;

                    // Only whitespace is left before the break, so this row can't take the line.
                    if (lineCount == 0)
                    {
                        j = 0;
                        break;
                    }
                    ascent = 0;
                    leading = 0;
                    descent = 0;
                    maxAscent = 0;
                    maxDescent = 0;
                    lineBuffer.Clear();
                    for (int i = 0; i < lineCount; ++i)
                    {
                        var word = wordBuffer[i];

                        // Every word starts out measured except the text-end word; PlaceWords may
                        // unmark the edge words.
                        word.IsMeasured = !word.IsTextEnd;

                        ascent = Math.Max(ascent, word.Ascent);
                        leading = Math.Max(leading, word.Leading);
                        descent = Math.Max(descent, word.Descent);
                        maxAscent = Math.Max(maxAscent, word.MaxAscent);
                        maxDescent = Math.Max(maxDescent, word.MaxDescent);
                        lineBuffer.Add(word);
                    }
                    ReorderBidi(lineBuffer, dr, 0, lineCount);

                    // The height the rects must clear is ascent plus descent, or leading plus
                    // descent for a line flush at the top. Uniform spacing caps it, and a spacing
                    // factor below 1 shrinks it. Example: factor 0.8 with MaxAscent plus
                    // MaxDescent of 20 takes off 4.
                    float hhh = !atTop ? ascent + descent : leading + descent;
                    if (breb.UniformLineSpacing.HasValue)
                        hhh = Math.Min(hhh, breb.UniformLineSpacing.Value);
                    else
                    {
                        float asm = breb.LineSpacingScaleFactor - 1;
                        if (asm < 0)
                            hhh += (maxAscent + maxDescent) * asm;
                    }

                    rectCount = PlaceWords(rowRects, tabStops, top + hhh, rpinfoEnd);
                    if (rectCount > 0)
                        break;
                    rpinfoEnd = null;
                    forcedBreak = false;

                    // Retry with the words before the previous break, using the same two-stage
                    // search as above.
                    j = lineCount - 1;
                    int temp = j;
                    for (; j > 0; j--)
                    {
                        LineLayout2 wordInLine = wordBuffer[j - 1];
                        if ((wordInLine.IsParagraphEnd || charWrap) && wordInLine.IsOpenEnd)
                        {
                            if (!wordInLine.HasSoftHyphen)
                                break;
                            if (!afterHyphen && !hasGap)
                            {
                                rpinfoEnd = wordInLine;
                                break;
                            }
                        }
                    }
                    if (j == 0 && strict)
                    {
                        j = temp;
                        for (; j > 0; j--)
                        {
                            LineLayout2 nextWord = wordBuffer[j - 1];
                            if (nextWord.IsOpenEnd)
                            {
                                if (!nextWord.HasSoftHyphen)
                                    break;
                                rpinfoEnd = nextWord;
                                break;
                            }
                        }
                    }
                }

                // slide down
                if (j == 0)
                {
                    // Nothing fits on this row. It is dropped, together with rects too short for
                    // the band below it, and the same words are tried again.
                    TrimAbove(rowIndex + 1, ya[rowIndex + 1] + extent - padding);
                    continue;
                }
                firstLine = false;

                // LineGap is the part of the ascent above the leading; it is removed again below
                // for a line placed flush at the top.
                var line = new TextLine(breb, clusters[firstWord.StartIndex], startsParagraph, indent);
                line.Height = ascent + descent;
                line.BaselineOffset = ascent;
                line.ExtraLength = maxAscent + maxDescent;
                line.LineGap = ascent - leading;

                bool endsParagraph = wordBuffer[j - 1].GetLineEndState(out bool keepWithNext);
                // Done once all text has been read and this line takes every buffered word.
                done = charIndex >= codePointCount && wordBuffer.Count == j;
                // A line holding only an empty word, such as a blank paragraph, gets a single
                // section spanning its rect, with a placeholder run only when alignInk applies to
                // the final line.
                if (firstWord.IsEmpty && lineCount == 1)
                {
                    // firstWord.Rank is the rect index PlaceWords assigned, and rects has not
                    // changed since.
                    var wordBounds = rects[firstWord.Rank];
                    float xOffset = xa[wordBounds.Left];
                    var format = breb.Formats[firstWord.StartIndex];
                    bool created = false;
                    if (done && alignInk)
                    {
                        var gr = breb.CreateHorizontalRun(format);
                        if (gr != null)
                        {
                            gr.Attach(line);
                            gr.Offset = firstWord.ExtraOffset;
                            line.GlyphRuns = new Text.GlyphRun[] { gr };
                            breb.ComputeLineBaselines(line, false, ascent, descent);
                            var ls = new LineSection
                            {
                                TextLine = line,
                                GlyphRuns = new Text.GlyphRun[] { gr },
                                Offset = xOffset,
                                ContentLength = gr.Offset + gr.Length - xOffset,
                                Length = xa[wordBounds.Right] - xOffset,
                            };
                            line.Sections = new LineSection[] { ls };
                            gr.LineSection = ls;
                            created = true;
                        }
                    }
                    if (!created)
                    {
                        // Without a run, the vertical baseline offset comes from the font's
                        // ideographic centered baseline at this format's scale.
                        float baseline = format.layoutScale;
                        float blOffset = baseline * format.Font.IdeographicCenteredBaseline;
                        line.VerticalBaselineOffset = -blOffset;
                        line.Width = indent + firstWord.Width;
                        line.Section = new LineSection
                        {
                            Offset = xOffset,
                            Length = xa[wordBounds.Right] - xOffset
                        };
                    }
                }
                else
                {
                    // PlaceWords returned the number of sections, which sizes these per-section
                    // arrays.
                    var rawsectioncount = new int[rectCount];
                    var wordLength = new float[rectCount];
                    var floatcount = new List<Text.GlyphRun>[rectCount];
                    CollectSections(rawsectioncount, wordBuffer, lineCount, floatcount, wordLength);

                    // Remembering the line lets afterHyphen bar hyphens on the next few lines.
                    if (rpinfoEnd != null && breb.LinesBetweenConsecutiveHyphens > 0)
                        hyphenLine = rows.Count;
                    BuildRuns(lineCount, rectCount, line, rawsectioncount, floatcount, rpinfoEnd);

                    if (done && alignInk)
                    {
                        var lastRuns = floatcount[rectCount - 1];
                        var lastRect = rects[rawsectioncount[rectCount - 1]];
                        // The last section's runs are passed with the rect's span. When this
                        // reports a change, the last run in the list is attached to the line, and
                        // line.GlyphRuns is rebuilt from every section's list.
                        if (breb.TrimRunsToWidth(lastRuns, xa[lastRect.Left], xa[lastRect.Right], false))
                        {
                            lastRuns[lastRuns.Count - 1].Attach(line);
                            lastRuns = runBuffer;
                            lastRuns.Clear();
                            for (int k = 0; k < rectCount; k++)
                                lastRuns.AddRange(floatcount[k]);
                            line.GlyphRuns = lastRuns.ToArray();
                        }
                    }
                    breb.ComputeLineBaselines(line, false, ascent, descent);

                    // Each section spans its whole rect. Its runs are put in display order, and
                    // ContentLength ends at the last run's far edge.
                    LineSection[] lineSects = new LineSection[rectCount];
                    for (int k = 0; k < rectCount; ++k)
                    {
                        var rects1 = rects[rawsectioncount[k]];
                        float xOffset = xa[rects1.Left];
                        var formats = floatcount[k];
                        int formatsCount = formats.Count;
                        TextLayout.ReverseBidiRuns(formats, dr, 0, formatsCount);
                        var sec = new LineSection();
                        sec.TextLine = line;
                        sec.GlyphRuns = formats.ToArray();
                        sec.Offset = xOffset;
                        sec.Length = xa[rects1.Right] - xOffset;
                        sec.TrailingWhitespaceLength = wordLength[k];
                        lineSects[k] = sec;

                        var glyphRun = formats[formatsCount - 1];
                        // A reversed run's Offset is already its far edge, as set in Contribute.
                        if (glyphRun.RightToLeft == rtl)
                            sec.ContentLength = glyphRun.Offset + glyphRun.Length - xOffset;
                        else
                            sec.ContentLength = glyphRun.Offset - xOffset;
                        for (int c = 0; c < formatsCount; ++c)
                            formats[c].LineSection = sec;
                    }
                    // Sections were built in first-word order, so they are sorted by Offset along
                    // the line. The last one supplies the line's trailing whitespace.
                    Array.Sort(lineSects, 0, rectCount, preb);
                    line.TrailingWhitespaceLength = lineSects[rectCount - 1].TrailingWhitespaceLength;
                    line.Sections = lineSects;
                }
                // The words taken, including trailing zero-width ones, leave the buffer.
                wordBuffer.RemoveRange(0, j);

                // line positioning
                rows.Add(line);
                float hMaster = ApplySpacing(line, line.Height, done, endsParagraph, keepWithNext);
                // A line flush at the top loses its line gap: height, baselines and run origins
                // all move up by it, and so does the next line's position.
                if (atTop)
                {
                    float pureLineGap = line.LineGap;
                    if (pureLineGap > 0)
                    {
                        line.LineGap = 0;
                        line.Height -= pureLineGap;
                        line.BaselineOffset -= pureLineGap;
                        hMaster -= pureLineGap;
                        var glyphRuns = line.GlyphRuns;
                        if (glyphRuns != null)
                        {
                            for (int i = 0; i < glyphRuns.Length; i++)
                            {
                                var run = glyphRuns[i];
                                run.BaselineOffset -= pureLineGap;
                                run.OriginOffset -= pureLineGap;
                            }
                        }
                    }
                }
                line.Position = position;
                position += hMaster;
                // A form feed ended this line, so the layout stops without alignment and complete
                // stays false.
                if (forcedBreak)
                {
                    contentBottom = inkBottom = position;
                    ArrangeHorizontal(false);
                    return;
                }
                // The next search starts right below this line.
                MoveDownTo(position);
            }
            contentBottom = inkBottom = position;

            // Alignment runs only on a complete layout.
            ArrangeHorizontal(true);

            // Horizontal inline objects: X is the run's Offset, and Y is the line's Position plus
            // the run's OriginOffset.
            var inlines = breb.InlineObjects;
            for (int i = 0; i < inlines.Count; i++)
            {
                var ob = inlines[i];
                var gr = ob.GlyphRun;
                if (gr == null)
                    continue;
                var objRect = new ObjectRect(gr.Offset, gr.TextLine.Position + gr.OriginOffset, ob.Width, ob.Height);
                // Right-to-left runs move the object left by its width.
                if (gr.RightToLeft)
                    objRect.X -= objRect.Width;
                ob.ObjectRect = objRect;
            }
            complete = true;
        }

        /// <summary>
        /// Left-to-right counterpart of LayoutHorizontal. Lines are columns that advance in x,
        /// words run along y, and the HasGapRight, TrimLeft and MoveRightTo helpers replace the row
        /// versions. Line thickness goes into Width and length into Height. Inline objects are
        /// placed through PlaceInlineObjects.
        /// </summary>
        internal void LayoutVerticalLeftToRight(List<TabStop> tabStops)
        {
            BuildGrid();
            var lo = layout;
            var xa = xCoords;
            var ya = yCoords;
            // With no grid, the extents collapse to the area's start corner; which edge along y is
            // used depends on the mirroring.
            if (xa == null || ya == null) // not initialized
            {
                contentLeft = inkLeft = lo.LeadingSpace;
                contentRight = inkRight = contentLeft;
                if (lo.RightToLeft ^ lo.RotateSidewaysCounterclockwise)
                {
                    contentTop = inkTop = lo.LineAscent;
                    contentBottom = inkBottom = contentTop;
                }
                else
                {
                    contentBottom = inkBottom = lo.LineHeight - lo.LineDescent;
                    contentTop = inkTop = contentRight;
                }
                return;
            }
            var rects = freeRects;
            var clusters = clusterMap;
            var wordBuffer = words;
            var lineBuffer = lineWords;
            var rows = (List<TextLine>)lo.Lines;

            var preb = new LineSectionComparer();

            float padding = lo.ResolutionTolerance;

            int hyphenLine = -1;

            // The usable length along a column, LineHeight without ascent and descent, plus
            // tolerance.
            float rhs = lo.LineHeight - lo.LineAscent - lo.LineDescent + padding;

            bool rtl = lo.RightToLeft;
            bool rsccw = lo.RotateSidewaysCounterclockwise;
            // Words are measured upright unless the text is rotated sideways counterclockwise.
            bool vertical = !rsccw;
            bool firstLine = true;
            bool done = false;

            int dr = rtl ? 1 : 0;
            contentLeft = inkLeft = position;
            while (!done)
            {
                UpdateIndent();
                if (!FillWords(vertical, rhs))
                    break;

                var firstWord = wordBuffer[0];
                float tail = firstWord.GetLineHeight(lo, true);
                float front = 0;
                if (firstLine)
                    front = firstWord.GetLineHeight(lo, false);

                // calc box size
                float spaceW, spaceH;
                if (firstWord.IsEmpty)
                {
                    spaceW = Math.Max(firstWord.Width, padding) + indent;
                    spaceH = spaceW;
                }
                else
                {
                    if (!firstWord.HasSoftHyphen)
                    {
                        spaceW = firstWord.VisibleWidth;
                        spaceH = spaceW;
                    }
                    else
                    {
                        spaceW = firstWord.Width + firstWord.HyphenWidth;
                        spaceH = firstWord.Width;

                        for (int i = 1; i < wordBuffer.Count; i++)
                        {
                            var w = wordBuffer[i];
                            tail = Math.Max(tail, w.GetLineHeight(lo, true));
                            if (firstLine)
                                front = Math.Max(front, w.GetLineHeight(lo, false));
                            if (!w.HasSoftHyphen)
                            {
                                spaceH += w.VisibleWidth;
                                break;
                            }
                            spaceH += w.Width;
                        }
                    }
                    if ((!rtl && firstWord.BidiLevel == 0) ||
                        (rtl && firstWord.BidiLevel == 1))
                    {
                        spaceW += indent;
                        spaceH += indent;
                    }
                }

                float extent = 0;
                int colIndex = 0;
                int rectCount = rects.Count;
                float top = 0;
                bool afterHyphen = hyphenLine >= 0 && !(rows.Count - hyphenLine > lo.LinesBetweenConsecutiveHyphens);
                bool hasGap = false;
                bool atTop = false;
                bool found = false;

                // A first column without a gap before it is tried flush at the left edge: only
                // rects starting at column 0, with the front extent measured from just left of
                // xa[0].
                if (firstLine && !lo.LineGapBeforeFirstLine)
                {
                    extent = front;
                    hasGap = HasGapRight(0, extent);
                    var returnRect = afterHyphen | hasGap ? spaceH : spaceW;
                    for (int i = 0; i < rectCount; ++i)
                    {
                        var r = rects[i];
                        if (r.Left > 0)
                            break;
                        // Too short along the column for the needed length.
                        if (ya[r.Bottom] - ya[r.Top] + padding <= returnRect)
                            continue;
                        top = xa[0] - padding;
                        // Too narrow across for the line's thickness.
                        if (xa[r.Right] <= top + extent)
                            continue;
                        atTop = true;
                        found = true;
                        break;
                    }
                }
                // General search in column-first order: the first rect long enough whose width
                // from its left column covers the tail extent.
                if (!atTop)
                {
                    extent = tail;
                    for (int i = 0; i < rectCount; ++i)
                    {
                        var r = rects[i];
                        colIndex = r.Left;
                        hasGap = HasGapRight(colIndex, extent);
                        var returnRect = afterHyphen | hasGap ? spaceH : spaceW;
                        if (ya[r.Bottom] - ya[r.Top] + padding <= returnRect)
                            continue;
                        top = xa[colIndex] - padding;
                        if (xa[r.Right] <= top + extent)
                            continue;
                        found = true;
                        break;
                    }
                }
                // Nothing fits anywhere, so the layout stops with charIndex at the first unplaced
                // word.
                if (!found)
                {
                    contentRight = inkRight = position;
                    charIndex = firstWord.StartIndex;
                    ArrangeVertical(false, false);
                    return;
                }
                position = xa[colIndex];
                if (firstLine)
                    contentLeft = position;
                // Rects too narrow for the line at this column are dropped, and the column's rects
                // come first in the sort.
                TrimLeft(colIndex, top + extent);
                rectCount = rects.Count;
                int colRects = rectCount;
                for (int k = 0; k < rectCount; ++k)
                {
                    if (rects[k].Left != colIndex)
                    {
                        colRects = k;
                        break;
                    }
                }
                bool charWrap = lo.WrapMode == WrapMode.CharWrap;
                bool strict = !charWrap && !hasGap && !lo.AllowOverhangingWords;
                LineLayout2 rpinfoEnd = null;
                int j = wordBuffer.Count - 1;
                // Same back-off to break opportunities as in the horizontal layout, measured along
                // the column.
                while (j >= 0 && wordBuffer[j].GlyphOffset >= rhs)
                {
                    --j;
                    int jj = j;
                    rpinfoEnd = null;
                    for (; j >= 0; --j)
                    {
                        LineLayout2 breakingItem = wordBuffer[j];
                        if ((breakingItem.IsParagraphEnd || charWrap) && breakingItem.IsOpenEnd)
                        {
                            if (!breakingItem.HasSoftHyphen)
                                break;
                            if (!afterHyphen && !hasGap)
                            {
                                rpinfoEnd = breakingItem;
                                break;
                            }
                        }
                    }
                    if (j < 0 && strict)
                    {
                        j = jj;
                        for (; j >= 0; --j)
                        {
                            LineLayout2 nextWord = wordBuffer[j];
                            if (nextWord.IsOpenEnd)
                            {
                                if (!nextWord.HasSoftHyphen)
                                    break;
                                rpinfoEnd = nextWord;
                                break;
                            }
                        }
                    }
                }
                if (j < wordBuffer.Count - 1)
                    forcedBreak = false;
                else
                {
                    LineLayout2 topie = wordBuffer[j];
                    if (topie.HasSoftHyphen && !afterHyphen && !hasGap)
                        rpinfoEnd = topie;
                }
                j++;

                float ascent = 0, leading = 0, descent = 0, maxAscent = 0, maxDescent = 0;
                int lineCount = 0;
                while (j > 0)
                {
                    lineCount = j - 1;
                    for (; lineCount >= 0 && wordBuffer[lineCount].Width < padding; --lineCount) ;
                    ++lineCount;
                    if (lineCount == 0)
                    {
                        j = 0;
                        break;
                    }
                    ascent = 0;
                    leading = 0;
                    descent = 0;
                    maxAscent = 0;
                    maxDescent = 0;
                    lineBuffer.Clear();
                    for (int i = 0; i < lineCount; ++i)
                    {
                        var word = wordBuffer[i];

                        word.IsMeasured = !word.IsTextEnd;

                        ascent = Math.Max(ascent, word.Ascent);
                        leading = Math.Max(leading, word.Leading);
                        descent = Math.Max(descent, word.Descent);
                        maxAscent = Math.Max(maxAscent, word.MaxAscent);
                        maxDescent = Math.Max(maxDescent, word.MaxDescent);
                        lineBuffer.Add(word);
                    }
                    ReorderBidi(lineBuffer, dr, 0, lineCount);

                    // At the left edge, upright columns keep the ascent side and rotated ones the
                    // descent side, with the leading replacing the other.
                    float hhh = !atTop ? ascent + descent : leading + (vertical ? ascent : descent);
                    if (lo.UniformLineSpacing.HasValue)
                        hhh = Math.Min(hhh, lo.UniformLineSpacing.Value);
                    else
                    {
                        float asm = lo.LineSpacingScaleFactor - 1;
                        if (asm < 0)
                            hhh += (maxAscent + maxDescent) * asm;
                    }

                    // y here is the column's right edge, which the rects must reach past.
                    rectCount = PlaceWords(colRects, tabStops, top + hhh, rpinfoEnd);
                    if (rectCount > 0)
                        break;
                    rpinfoEnd = null;
                    forcedBreak = false;

                    j = lineCount - 1;
                    int temp = j;
                    for (; j > 0; j--)
                    {
                        LineLayout2 wordInLine = wordBuffer[j - 1];
                        if ((wordInLine.IsParagraphEnd || charWrap) && wordInLine.IsOpenEnd)
                        {
                            if (!wordInLine.HasSoftHyphen)
                                break;
                            if (!afterHyphen && !hasGap)
                            {
                                rpinfoEnd = wordInLine;
                                break;
                            }
                        }
                    }
                    if (j == 0 && strict)
                    {
                        j = temp;
                        for (; j > 0; j--)
                        {
                            LineLayout2 nextWord = wordBuffer[j - 1];
                            if (nextWord.IsOpenEnd)
                            {
                                if (!nextWord.HasSoftHyphen)
                                    break;
                                rpinfoEnd = nextWord;
                                break;
                            }
                        }
                    }
                }

                // slide right
                if (j == 0)
                {
                    // Nothing fits in this column. It is dropped, along with rects too narrow for
                    // the band right of it, and the same words are tried again.
                    TrimLeft(colIndex + 1, xa[colIndex + 1] + extent - padding);
                    continue;
                }
                firstLine = false;

                var line = new TextLine(lo, clusters[firstWord.StartIndex], startsParagraph, indent);
                // The gap sits on the descent side for upright text and on the ascent side for
                // rotated text.
                line.LineGap = (vertical ? descent : ascent) - leading;
                line.ExtraLength = maxAscent + maxDescent;
                line.Width = ascent + descent;

                bool endsParagraph = wordBuffer[j - 1].GetLineEndState(out bool keepWithNext);
                // Done once all text has been read and this column takes every buffered word.
                done = charIndex >= codePointCount && wordBuffer.Count == j;
                if (firstWord.IsEmpty && lineCount == 1)
                {
                    var wordBounds = rects[firstWord.Rank];
                    float yOffset = ya[wordBounds.Top];
                    var format = lo.Formats[firstWord.StartIndex];
                    bool created = false;
                    if (done && alignInk)
                    {
                        var gr = lo.CreateRun(format);
                        if (gr != null)
                        {
                            gr.Attach(line);
                            gr.Offset = firstWord.ExtraOffset;
                            line.GlyphRuns = new Text.GlyphRun[] { gr };
                            lo.ComputeLineBaselines(line, true, ascent, descent);
                            var ls = new LineSection
                            {
                                TextLine = line,
                                GlyphRuns = new Text.GlyphRun[] { gr },
                                Offset = yOffset,
                                ContentLength = gr.Offset + gr.Length - yOffset,
                                Length = ya[wordBounds.Bottom] - yOffset,
                            };
                            line.Sections = new LineSection[] { ls };
                            gr.LineSection = ls;
                            created = true;
                        }
                    }
                    if (!created)
                    {
                        float baseline = format.layoutScale;
                        float blOffset = baseline * format.Font.IdeographicCenteredBaseline;
                        line.Height = indent + firstWord.Width;
                        // Without a run, the baseline sits on the ideographic centered baseline,
                        // measured from the ascent side when rotated and from the descent side
                        // otherwise.
                        line.BaselineOffset = rsccw ? ascent + blOffset : descent - blOffset;
                        line.VerticalBaselineOffset = rsccw ? -blOffset : blOffset;
                        line.Section = new LineSection
                        {
                            Offset = yOffset,
                            Length = ya[wordBounds.Bottom] - yOffset
                        };
                    }
                }
                else
                {
                    var rawsectioncount = new int[rectCount];
                    var wordLength = new float[rectCount];
                    var floatcount = new List<Text.GlyphRun>[rectCount];
                    CollectSections(rawsectioncount, wordBuffer, lineCount, floatcount, wordLength);

                    if (rpinfoEnd != null && lo.LinesBetweenConsecutiveHyphens > 0)
                        hyphenLine = rows.Count;

                    BuildRuns(lineCount, rectCount, line, rawsectioncount, floatcount, rpinfoEnd);

                    if (done && alignInk)
                    {
                        var lastRuns = floatcount[rectCount - 1];
                        var lastRect = rects[rawsectioncount[rectCount - 1]];
                        // The last section's runs are passed with its span along y, and the
                        // trailing true selects the vertical case.
                        if (lo.TrimRunsToWidth(lastRuns, ya[lastRect.Top], ya[lastRect.Bottom], true))
                        {
                            lastRuns[lastRuns.Count - 1].Attach(line);
                            lastRuns = runBuffer;
                            lastRuns.Clear();
                            for (int k = 0; k < rectCount; k++)
                                lastRuns.AddRange(floatcount[k]);
                            line.GlyphRuns = lastRuns.ToArray();
                        }
                    }
                    lo.ComputeLineBaselines(line, true, ascent, descent);

                    LineSection[] lineSects = new LineSection[rectCount];
                    for (int k = 0; k < rectCount; ++k)
                    {
                        var rects1 = rects[rawsectioncount[k]];
                        float yOffset = ya[rects1.Top];
                        var formats = floatcount[k];
                        int formatsCount = formats.Count;
                        // Sections are built per rect as in the horizontal case, with offsets
                        // taken from ya.
                        TextLayout.ReverseBidiRuns(formats, dr, 0, formatsCount);
                        var sec = new LineSection();
                        sec.TextLine = line;
                        sec.GlyphRuns = formats.ToArray();
                        sec.Offset = yOffset;
                        sec.Length = ya[rects1.Bottom] - yOffset;
                        sec.TrailingWhitespaceLength = wordLength[k];
                        lineSects[k] = sec;

                        var glyphRun = formats[formatsCount - 1];
                        if (glyphRun.RightToLeft == rtl)
                            sec.ContentLength = glyphRun.Offset + glyphRun.Length - yOffset;
                        else
                            sec.ContentLength = glyphRun.Offset - yOffset;
                        for (int c = 0; c < formatsCount; ++c)
                            formats[c].LineSection = sec;
                    }
                    Array.Sort(lineSects, 0, rectCount, preb);
                    line.TrailingWhitespaceLength = lineSects[rectCount - 1].TrailingWhitespaceLength;
                    line.Sections = lineSects;
                }
                wordBuffer.RemoveRange(0, j);

                // line positioning
                rows.Add(line);
                // The line's thickness, not its length, determines the advance to the next column.
                float hMaster = ApplySpacing(line, line.Width, done, endsParagraph, keepWithNext);
                // A column flush at the left edge loses its line gap, and its runs' baselines and
                // origins move with it.
                if (atTop)
                {
                    float pureLineGap = line.LineGap;
                    if (pureLineGap > 0)
                    {
                        line.LineGap = 0;
                        line.Width -= pureLineGap;
                        line.BaselineOffset -= pureLineGap;
                        hMaster -= pureLineGap;
                        var glyphRuns = line.GlyphRuns;
                        if (glyphRuns != null)
                        {
                            for (int i = 0; i < glyphRuns.Length; i++)
                            {
                                var run = glyphRuns[i];
                                run.BaselineOffset -= pureLineGap;
                                run.OriginOffset -= pureLineGap;
                            }
                        }
                    }
                }
                line.Position = position;
                position += hMaster;
                if (forcedBreak)
                {
                    contentRight = inkRight = position;
                    ArrangeVertical(false, false);
                    return;
                }
                // The next column starts right of this one.
                MoveRightTo(position);
            }
            contentRight = inkRight = position;

            // Grid coordinates were not shifted in this flow, so offsetByWidth is false.
            ArrangeVertical(false, true);

            PlaceInlineObjects();
            complete = true;
        }

        /// <summary>
        /// Right-to-left counterpart: columns advance toward smaller x in BuildGrid's shifted
        /// coordinates, starting from the last column. HasGapLeft, TrimRight and MoveLeftTo do the
        /// grid work. ArrangeVertical(true, ...) adds LineWidth back at the end.
        /// </summary>
        internal void LayoutVerticalRightToLeft(List<TabStop> tabStops)
        {
            BuildGrid();

            var lo = layout;
            var xa = xCoords;
            var ya = yCoords;
            // This early exit uses page coordinates directly, since no grid was built to shift.
            if (xa == null || ya == null) // not initialized
            {
                contentRight = inkRight = lo.LineWidth - lo.OffsetX;
                contentLeft = inkLeft = contentRight;
                if (lo.RightToLeft ^ lo.RotateSidewaysCounterclockwise)
                {
                    contentTop = inkTop = lo.LineAscent;
                    contentBottom = inkBottom = contentTop;
                }
                else
                {
                    contentBottom = inkBottom = lo.LineHeight - lo.LineDescent;
                    contentTop = inkTop = contentRight;
                }
                return;
            }
            var rects = freeRects;
            var clusters = clusterMap;
            var wordBuffer = words;
            var lineBuffer = lineWords;
            var rows = (List<TextLine>)lo.Lines;

            var preb = new LineSectionComparer();

            float padding = lo.ResolutionTolerance;

            int hyphenLine = -1;

            float rhs = lo.LineHeight - lo.LineAscent - lo.LineDescent + padding;

            int n = xa.Length - 1;
            bool rtl = lo.RightToLeft;
            bool rsccw = lo.RotateSidewaysCounterclockwise;
            bool vertical = !rsccw;
            bool firstLine = true;
            bool done = false;

            int dr = rtl ? 1 : 0;
            // Shifted coordinates. ArrangeVertical adds LineWidth to this later.
            contentRight = position;
            while (!done)
            {
                UpdateIndent();
                if (!FillWords(vertical, rhs))
                    break;

                var firstWord = wordBuffer[0];
                float tail = firstWord.GetLineHeight(lo, true);
                float front = 0;
                if (firstLine)
                    front = firstWord.GetLineHeight(lo, false);

                // calc box size
                float spaceW, spaceH;
                if (firstWord.IsEmpty)
                {
                    spaceW = Math.Max(firstWord.Width, padding) + indent;
                    spaceH = spaceW;
                }
                else
                {
                    if (!firstWord.HasSoftHyphen)
                    {
                        spaceW = firstWord.VisibleWidth;
                        spaceH = spaceW;
                    }
                    else
                    {
                        spaceW = firstWord.Width + firstWord.HyphenWidth;
                        spaceH = firstWord.Width;

                        for (int i = 1; i < wordBuffer.Count; i++)
                        {
                            var w = wordBuffer[i];
                            tail = Math.Max(tail, w.GetLineHeight(lo, true));
                            if (firstLine)
                                front = Math.Max(front, w.GetLineHeight(lo, false));
                            if (!w.HasSoftHyphen)
                            {
                                spaceH += w.VisibleWidth;
                                break;
                            }
                            spaceH += w.Width;
                        }
                    }
                    if ((!rtl && firstWord.BidiLevel == 0) ||
                        (rtl && firstWord.BidiLevel == 1))
                    {
                        spaceW += indent;
                        spaceH += indent;
                    }
                }

                float extent = 0;
                // The search starts from the rightmost column.
                int colIndex = n; // start position
                int rectCount = rects.Count;
                float right = 0;
                bool afterHyphen = hyphenLine >= 0 && !(rows.Count - hyphenLine > lo.LinesBetweenConsecutiveHyphens);
                bool hasGap = false;
                bool atTop = false;
                bool found = false;

                // A first column without a gap before it is tried flush at the right edge: only
                // rects reaching column n, with the width measured leftward from just right of
                // xa[n].
                if (firstLine && !lo.LineGapBeforeFirstLine)
                {
                    extent = front;
                    hasGap = HasGapLeft(n, extent);
                    var returnRect = afterHyphen | hasGap ? spaceH : spaceW;
                    for (int i = 0; i < rectCount; ++i)
                    {
                        var r = rects[i];
                        if (r.Right < n)
                            break;
                        if (ya[r.Bottom] - ya[r.Top] + padding <= returnRect)
                            continue;
                        right = xa[n] + padding;
                        // Too narrow across for the line's thickness.
                        if (right - xa[r.Left] <= extent)
                            continue;
                        atTop = true;
                        found = true;
                        break;
                    }
                }
                if (!atTop)
                {
                    extent = tail;
                    for (int i = 0; i < rectCount; ++i)
                    {
                        var r = rects[i];
                        // Columns are keyed by their right boundary, and the band is measured
                        // leftward from it.
                        colIndex = r.Right;
                        hasGap = HasGapLeft(colIndex, extent);
                        var returnRect = afterHyphen | hasGap ? spaceH : spaceW;
                        if (ya[r.Bottom] - ya[r.Top] + padding <= returnRect)
                            continue;
                        right = xa[colIndex] + padding;
                        if (right - xa[r.Left] <= extent)
                            continue;
                        found = true;
                        break;
                    }
                }
                // Nothing fits anywhere: contentLeft takes the shifted position, and
                // ArrangeVertical adds LineWidth back.
                if (!found)
                {
                    contentLeft = position;
                    charIndex = firstWord.StartIndex;
                    ArrangeVertical(true, false);
                    return;
                }
                position = xa[colIndex];
                if (firstLine)
                    contentRight = position;
                // Rects that don't reach far enough left for the line are dropped, and the rects
                // ending at this column come first.
                TrimRight(colIndex, right - extent);
                rectCount = rects.Count;
                int colRects = rectCount;
                for (int k = 0; k < rectCount; ++k)
                {
                    if (rects[k].Right != colIndex)
                    {
                        colRects = k;
                        break;
                    }
                }

                bool charWrap = lo.WrapMode == WrapMode.CharWrap;
                bool strict = !charWrap && !hasGap && !lo.AllowOverhangingWords;
                LineLayout2 rpinfoEnd = null;
                int j = wordBuffer.Count - 1;
                while (j >= 0 && wordBuffer[j].GlyphOffset >= rhs)
                {
                    --j;
                    int jj = j;
                    rpinfoEnd = null;
                    for (; j >= 0; --j)
                    {
                        LineLayout2 breakingItem = wordBuffer[j];
                        if ((breakingItem.IsParagraphEnd || charWrap) && breakingItem.IsOpenEnd)
                        {
                            if (!breakingItem.HasSoftHyphen)
                                break;
                            if (!afterHyphen && !hasGap)
                            {
                                rpinfoEnd = breakingItem;
                                break;
                            }
                        }
                    }
                    if (j < 0 && strict)
                    {
                        j = jj;
                        for (; j >= 0; --j)
                        {
                            LineLayout2 nextWord = wordBuffer[j];
                            if (nextWord.IsOpenEnd)
                            {
                                if (!nextWord.HasSoftHyphen)
                                    break;
                                rpinfoEnd = nextWord;
                                break;
                            }
                        }
                    }
                }
                if (j < wordBuffer.Count - 1)
                    forcedBreak = false;
                else
                {
                    LineLayout2 topie = wordBuffer[j];
                    if (topie.HasSoftHyphen && !afterHyphen && !hasGap)
                        rpinfoEnd = topie;
                }
                j++;

                float ascent = 0, leading = 0, descent = 0, maxAscent = 0, maxDescent = 0;
                int lineCount = 0;
                while (j > 0)
                {
                    lineCount = j - 1;
                    for (; lineCount >= 0 && wordBuffer[lineCount].Width < padding; --lineCount) ;
                    ++lineCount;
                    if (lineCount == 0)
                    {
                        j = 0;
                        break;
                    }
                    ascent = 0;
                    leading = 0;
                    descent = 0;
                    maxAscent = 0;
                    maxDescent = 0;
                    lineBuffer.Clear();
                    for (int i = 0; i < lineCount; ++i)
                    {
                        var word = wordBuffer[i];

                        word.IsMeasured = !word.IsTextEnd;

                        ascent = Math.Max(ascent, word.Ascent);
                        leading = Math.Max(leading, word.Leading);
                        descent = Math.Max(descent, word.Descent);
                        maxAscent = Math.Max(maxAscent, word.MaxAscent);
                        maxDescent = Math.Max(maxDescent, word.MaxDescent);
                        lineBuffer.Add(word);
                    }
                    ReorderBidi(lineBuffer, dr, 0, lineCount);
                    var hh = !atTop ? ascent + descent : leading + (vertical ? ascent : descent);

                    if (lo.UniformLineSpacing.HasValue)
                        hh = Math.Min(hh, lo.UniformLineSpacing.Value);
                    else
                    {
                        float asm = lo.LineSpacingScaleFactor - 1;
                        if (asm < 0)
                            hh += (maxAscent + maxDescent) * asm;
                    }
                    // The line's left edge is right minus its thickness, and rects must reach left
                    // of it.
                    rectCount = PlaceWords(colRects, tabStops, right - hh, rpinfoEnd);
                    if (rectCount > 0)
                        break;
                    rpinfoEnd = null;
                    forcedBreak = false;

                    j = lineCount - 1;
                    int temp = j;
                    for (; j > 0; j--)
                    {
                        LineLayout2 wordInLine = wordBuffer[j - 1];
                        if ((wordInLine.IsParagraphEnd || charWrap) && wordInLine.IsOpenEnd)
                        {
                            if (!wordInLine.HasSoftHyphen)
                                break;
                            if (!afterHyphen && !hasGap)
                            {
                                rpinfoEnd = wordInLine;
                                break;
                            }
                        }
                    }
                    if (j == 0 && strict)
                    {
                        j = temp;
                        for (; j > 0; j--)
                        {
                            LineLayout2 nextWord = wordBuffer[j - 1];
                            if (nextWord.IsOpenEnd)
                            {
                                if (!nextWord.HasSoftHyphen)
                                    break;
                                rpinfoEnd = nextWord;
                                break;
                            }
                        }
                    }
                }

                // slide left
                if (j == 0)
                {
                    // Nothing fits in this column. It is dropped, along with rects that don't
                    // reach past the band left of it, and the same words are tried again.
                    TrimRight(colIndex - 1, xa[colIndex - 1] - extent + padding);
                    continue;
                }
                firstLine = false;

                var line = new TextLine(lo, clusters[firstWord.StartIndex], startsParagraph, indent);
                line.LineGap = (vertical ? descent : ascent) - leading;
                line.ExtraLength = maxAscent + maxDescent;
                line.Width = ascent + descent;

                bool endsParagraph = wordBuffer[j - 1].GetLineEndState(out bool keepWithNext);
                done = charIndex >= codePointCount && wordBuffer.Count == j;
                if (firstWord.IsEmpty && lineCount == 1)
                {
                    var wordBounds = rects[firstWord.Rank];
                    float yOffset = ya[wordBounds.Top];
                    var format = lo.Formats[firstWord.StartIndex];
                    bool created = false;
                    if (done && alignInk)
                    {
                        var gr = lo.CreateRun(format);
                        if (gr != null)
                        {
                            gr.Attach(line);
                            gr.Offset = firstWord.ExtraOffset;
                            line.GlyphRuns = new Text.GlyphRun[] { gr };
                            lo.ComputeLineBaselines(line, true, ascent, descent);
                            var ls = new LineSection
                            {
                                TextLine = line,
                                GlyphRuns = new Text.GlyphRun[] { gr },
                                Offset = yOffset,
                                ContentLength = gr.Offset + gr.Length - yOffset,
                                Length = ya[wordBounds.Bottom] - yOffset,
                            };
                            line.Sections = new LineSection[] { ls };
                            gr.LineSection = ls;
                            created = true;
                        }
                    }
                    if (!created)
                    {
                        float baseline = format.layoutScale;
                        float blOffset = baseline * format.Font.IdeographicCenteredBaseline;
                        line.Height = indent + firstWord.Width;
                        line.BaselineOffset = rsccw ? ascent + blOffset : descent - blOffset;
                        line.VerticalBaselineOffset = rsccw ? -blOffset : blOffset;
                        line.Section = new LineSection
                        {
                            Offset = yOffset,
                            Length = ya[wordBounds.Bottom] - yOffset
                        };
                    }
                }
                else
                {
                    var rawsectioncount = new int[rectCount];
                    var wordLength = new float[rectCount];
                    var floatcount = new List<Text.GlyphRun>[rectCount];
                    CollectSections(rawsectioncount, wordBuffer, lineCount, floatcount, wordLength);

                    if (rpinfoEnd != null && lo.LinesBetweenConsecutiveHyphens > 0)
                        hyphenLine = rows.Count;

                    BuildRuns(lineCount, rectCount, line, rawsectioncount, floatcount, rpinfoEnd);

                    if (done && alignInk)
                    {
                        var lastRuns = floatcount[rectCount - 1];
                        var lastRect = rects[rawsectioncount[rectCount - 1]];
                        // The last section's runs are passed with its span along y in the vertical
                        // mode.
                        if (lo.TrimRunsToWidth(lastRuns, ya[lastRect.Top], ya[lastRect.Bottom], true))
                        {
                            lastRuns[lastRuns.Count - 1].Attach(line);
                            lastRuns = runBuffer;
                            lastRuns.Clear();
                            for (int k = 0; k < rectCount; k++)
                                lastRuns.AddRange(floatcount[k]);
                            line.GlyphRuns = lastRuns.ToArray();
                        }
                    }
                    lo.ComputeLineBaselines(line, true, ascent, descent);

                    LineSection[] lineSects = new LineSection[rectCount];
                    for (int k = 0; k < rectCount; ++k)
                    {
                        var rects1 = rects[rawsectioncount[k]];
                        float yOffset = ya[rects1.Top];
                        var formats = floatcount[k];
                        int formatsCount = formats.Count;
                        TextLayout.ReverseBidiRuns(formats, dr, 0, formatsCount);
                        var sec = new LineSection();
                        sec.TextLine = line;
                        sec.GlyphRuns = formats.ToArray();
                        sec.Offset = yOffset;
                        sec.Length = ya[rects1.Bottom] - yOffset;
                        sec.TrailingWhitespaceLength = wordLength[k];
                        lineSects[k] = sec;

                        var glyphRun = formats[formatsCount - 1];
                        if (glyphRun.RightToLeft == rtl)
                            sec.ContentLength = glyphRun.Offset + glyphRun.Length - yOffset;
                        else
                            sec.ContentLength = glyphRun.Offset - yOffset;
                        for (int c = 0; c < formatsCount; ++c)
                            formats[c].LineSection = sec;
                    }
                    Array.Sort(lineSects, 0, rectCount, preb);
                    line.TrailingWhitespaceLength = lineSects[rectCount - 1].TrailingWhitespaceLength;
                    line.Sections = lineSects;
                }
                wordBuffer.RemoveRange(0, j);

                // line positioning
                rows.Add(line);
                float hMaster = ApplySpacing(line, line.Width, done, endsParagraph, keepWithNext);
                // Only the width and the advance lose the gap here; baselines and run origins are
                // left as they are.
                if (atTop)
                {
                    float pureLineGap = line.LineGap;
                    if (pureLineGap > 0)
                    {
                        line.LineGap = 0;
                        line.Width -= pureLineGap;
                        hMaster -= pureLineGap;
                    }
                }
                // Position is the line's left edge, one thickness left of the current right edge,
                // and the cursor then moves left by the full advance.
                line.Position = position - line.Width;
                position -= hMaster;
                if (forcedBreak)
                {
                    contentLeft = position;
                    ArrangeVertical(true, false);
                    return;
                }
                // The next column starts left of this one.
                MoveLeftTo(position);
            }
            contentLeft = position;

            // offsetByWidth undoes the -LineWidth shift for the stored lines and extents.
            ArrangeVertical(true, true);

            PlaceInlineObjects();
            complete = true;
        }

        /// <summary>
        /// Cell range in grid indices. Left and Right index xCoords, Top and Bottom index yCoords,
        /// and the far indices name the closing boundary, so the cells covered are [Left,Right) by
        /// [Top,Bottom).
        /// </summary>
        private struct FreeRect
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
            public FreeRect(int left, int top, int right, int bottom)
            {
                Left = left;
                Top = top;
                Right = right;
                Bottom = bottom;
            }
        }

        /// <summary>
        /// Treats values less than the tolerance apart as equal, so the SortedSet in BuildGrid
        /// keeps only the first of two near-coincident edges. Example: with tolerance 0.5, adding
        /// 100 and then 100.3 leaves the single boundary 100.
        /// </summary>
        private class ToleranceComparer : IComparer<float>
        {
            private readonly float tolerance;

            public ToleranceComparer(float tolerance)
            {
                this.tolerance = tolerance;
            }

            public int Compare(float a, float b)
            {
                float d = a - b;
                if (Math.Abs(d) < tolerance)
                    return 0;
                return d < 0 ? -1 : 1;
            }
        }

        /// <summary>
        /// Orders sections by Offset, ascending along the line. Equal offsets compare as 1, so two
        /// sections are never reported as equal.
        /// </summary>
        internal sealed class LineSectionComparer : IComparer<LineSection>
        {
            public int Compare(LineSection a, LineSection b)
            {
                if (a.Offset < b.Offset)
                    return -1;
                return 1;
            }
        }
    }
}
