/*
 * Lays out text and places anchored objects around it. PerformLayout first resolves the layout box
 * from the width and height limits and runs LayoutLines. For each wrap-with-text object it then
 * positions the object against the current lines, adds the object's exclusion rectangle to
 * objectRects and lays the lines out again, so later objects and the final pass see text flowing
 * around earlier ones. The added rectangles are removed afterward, and objects that do not wrap
 * are placed after the last pass. PositionAnchoredObject finds the glyph run nearest an object's
 * code point and builds character and paragraph rectangles from it, PositionAtFlowEdge covers
 * objects with no glyph to attach to, and both finish in ApplyPositionRules, which stores the
 * results on the object.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Text
{
    public partial class TextLayout
    {
        /// <summary>
        /// Returns the result of the last LayoutLines pass, or true for empty text. Inline and
        /// anchored object rectangles are cleared first, so values from an earlier call are not
        /// reused.
        /// </summary>
        public bool PerformLayout(bool recalculateGlyphsBeforeLayout = false)
        {
            if (recalculateGlyphsBeforeLayout || !glyphsValid)
            {
                RecalculateGlyphs();
            }
            // Each inline object loses its rectangle and run here, so geometry from a previous
            // layout is not carried over.
            foreach (InlineObject iob in inlineObjects)
            {
                iob.ObjectRect = null;
                iob.GlyphRun = null;
            }

            var anchored = anchoredObjects;
            var n = anchored.Count;
            // wti ends as the index of the last anchored object with WrapWithText, or -1 when none
            // wraps. It later marks the pass in which the saved alignment is restored.
            var wti = -1;
            for (var i = 0; i < n; i++)
            {
                var a = anchored[i];
                a.ObjectRect = null;
                if (a.WrapWithText)
                {
                    wti = i;
                }
            }
            var silhouette = objectRects;
            if (wti < 0)
            {
                HasTrimming = false;
            }
            else
            {
                // Wrapping needs a list to collect exclusion rectangles in. A new list is stored
                // in objectRects so later calls reuse it.
                if (silhouette == null)
                {
                    silhouette = new List<ObjectRect>();
                    objectRects = silhouette;
                }
                HasTrimming = true;
            }

            // Any silhouette, including rectangles already present when no object wraps, requires
            // finite height and width limits, Near paragraph alignment and a wrapping mode;
            // otherwise ErrorThrower is called.
            if (silhouette != null)
            {
                if (!heightLimit.HasValue || CoreUtilities.IsNanOrInfinity(heightLimit.Value) || !maxWidth.HasValue || CoreUtilities.IsNanOrInfinity(maxWidth.Value))
                    ErrorThrower.ThrowError17();
                if (ParagraphAlign != ParagraphAlignment.Near)
                    ErrorThrower.ThrowError20();
                if (WrapPolicy == WrapMode.NoWrap)
                    ErrorThrower.ThrowError27();
            }
            // Ascent and Descent serve here as the left and right insets of the layout box, and
            // SpaceBefore and SpaceAfter as the top and bottom ones, as PositionAtFlowEdge and the
            // Margin rules read them. IsTruncated records whether boundsWidth is already known.
            Ascent = BaselineOffset;
            Descent = LineSpacing;
            IsTruncated = true;
            if (maxWidth.HasValue && CoreUtilities.IsNanOrInfinity(maxWidth.Value) == false)
            {
                boundsWidth = maxWidth.Value;
                if (MinWidth.HasValue && CoreUtilities.IsNanOrInfinity(MinWidth.Value) == false)
                {
                    // MinWidth fixes the inner width at its absolute value, and its sign picks
                    // which inset takes the rest. With boundsWidth 200, Ascent 10 and MinWidth 50,
                    // Descent becomes 140; with Descent 10 and MinWidth -50, Ascent becomes 140.
                    var mw = MinWidth.Value;
                    if (mw >= 0)
                    {
                        Descent = boundsWidth - Ascent - mw;
                    }
                    else
                    {
                        Ascent = boundsWidth + mw - Descent;
                    }
                }
            }
            else if (MinWidth.HasValue && CoreUtilities.IsNanOrInfinity(MinWidth.Value) == false)
            {
                // With no width limit the box is the two insets plus the MinWidth magnitude, e.g.
                // 10 + 10 + 50 = 70.
                boundsWidth = Ascent + Descent + Math.Abs(MinWidth.Value);
            }
            else
            {
                // The width stays open here and is taken from the laid-out content further down,
                // but only when anchored objects exist.
                IsTruncated = false;
            }

            SpaceBefore = Leading;
            SpaceAfter = Trailing;
            IsBidiResolved = true;

            // The vertical axis follows the same scheme: heightLimit, MaxWidth2 and
            // SpaceBefore/SpaceAfter take the roles of maxWidth, MinWidth and the horizontal
            // insets, and IsBidiResolved records whether boundsHeight is known.
            if (heightLimit.HasValue && CoreUtilities.IsNanOrInfinity(heightLimit.Value) == false)
            {
                boundsHeight = heightLimit.Value;
                if (MaxWidth2.HasValue && CoreUtilities.IsNanOrInfinity(MaxWidth2.Value) == false)
                {
                    var mh = MaxWidth2.Value;
                    if (mh >= 0)
                    {
                        SpaceAfter = boundsHeight - SpaceBefore - mh;
                    }
                    else
                    {
                        SpaceBefore = boundsHeight + mh - SpaceAfter;
                    }
                }
            }
            else if (MaxWidth2.HasValue && CoreUtilities.IsNanOrInfinity(MaxWidth2.Value) == false)
            {
                // Example: SpaceBefore 5, SpaceAfter 5 and MaxWidth2 -30 give a height of 40.
                boundsHeight = SpaceBefore + SpaceAfter + Math.Abs(MaxWidth2.Value);
            }
            else
            {
                IsBidiResolved = false;
            }
            HasSoftHyphen = true;

            // For empty text no lines are built. The content becomes a zero-size box at the
            // top-left inset, open bounds shrink to the insets alone, and each anchored object is
            // placed at the flow edge.
            if (codePointCount == 0)
            {
                contentWidth = 0;
                Margin = 0;
                contentLeft = Ascent;
                contentTop = SpaceBefore;
                SpanList = null;
                IsBreakingDisabled = false;
                lines.Clear();
                if (n > 0)
                {
                    if (!IsTruncated)
                    {
                        boundsWidth = Ascent + Descent;
                        IsTruncated = true;
                    }
                    if (!IsBidiResolved)
                    {
                        boundsHeight = SpaceBefore + SpaceAfter;
                        IsBidiResolved = true;
                    }
                }
                for (int i = 0; i < n; i++)
                {
                    PositionAtFlowEdge(anchored[i]);
                }
                return true;
            }
            var savedAlign = textAlignment;
            // While wrap objects are being fitted, justified and distributed text is laid out as
            // Leading. The original alignment comes back just before the pass for the last
            // wrapping object, so only the final layout uses it.
            if (wti >= 0)
            {
                if (savedAlign == TextAlignment.Justified || savedAlign == TextAlignment.Distributed)
                {
                    textAlignment = TextAlignment.Leading;
                }
            }
            // This first pass sees only the rectangles already in the silhouette.
            var okay = LayoutLines();
            if (n > 0)
            {
                // Open bounds are taken from the laid-out content, with contentWidth and Margin as
                // its size, plus the insets. Without anchored objects they stay open.
                if (!IsTruncated)
                {
                    boundsWidth = Ascent + contentWidth + Descent;
                    IsTruncated = true;
                }
                if (!IsBidiResolved)
                {
                    boundsHeight = SpaceBefore + Margin + SpaceAfter;
                    IsBidiResolved = true;
                }
                if (wti >= 0)
                {
                    // Entries up to preUseCount were present before this call and survive;
                    // everything added in the loop is removed afterward.
                    var preUseCount = silhouette.Count;
                    for (int i = 0; i < n; i++)
                    {
                        AnchoredObject w = anchored[i];
                        if (w.WrapWithText)
                        {
                            // The object is positioned against the lines from the previous pass.
                            // Its rectangle then joins the silhouette and the text is laid out
                            // again, so each later object sees text flowing around the earlier
                            // ones.
                            PositionAnchoredObject(w);
                            if (i == wti)
                            {
                                textAlignment = savedAlign;
                            }
                            ObjectRect or = w.ObjectRect;
                            if (or != null)
                            {
                                silhouette.Add(or);
                                okay = LayoutLines();
                            }
                            else if (i == wti)
                            {
                                // The last wrapping object still triggers a pass when it has no
                                // rectangle, so the restored alignment reaches the final layout.
                                okay = LayoutLines();
                            }
                        }
                    }
                    // The added rectangles are dropped, leaving objectRects as it was, while the
                    // lines keep the last wrapped layout.
                    if (silhouette.Count > preUseCount)
                    {
                        silhouette.RemoveRange(preUseCount, silhouette.Count - preUseCount);
                    }
                }

                // Non-wrapping objects do not change the text flow, so they are placed once
                // against the final lines.
                for (int i = 0; i < n; i++)
                {
                    AnchoredObject w = anchored[i];
                    if (!w.WrapWithText)
                    {
                        PositionAnchoredObject(w);
                    }
                }
            }
            return okay;

        }

        /// <summary>
        /// Places one anchored object relative to the glyph run holding its code point, or the
        /// nearest run, then hands a character rectangle and a paragraph box to ApplyPositionRules.
        /// glyphRuns and glyphs are read as parallel arrays over code point positions, where a
        /// non-null run entry marks a position that can anchor.
        /// </summary>
        void PositionAnchoredObject(AnchoredObject a)
        {
            var gs = glyphRuns;
            GlyphRun gNear = null;
            int coi = a.CodePointIndex;

            var textLength = codePointCount;

            // With AttachToPreviousChar the search goes backward from the code point before the
            // anchor, then forward from the anchor itself; otherwise it goes forward first, then
            // backward. coi becomes the found glyph's code point.
            if (a.AttachToPreviousChar)
            {
                for (int i = coi - 1; i >= 0; --i)
                {
                    if (gs[i] != null)
                    {
                        coi = glyphs[i].CodePointIndex;
                        gNear = gs[i];
                        break;
                    }
                }
                if (gNear == null)
                {
                    for (int i = coi; i < textLength; ++i)
                    {
                        if (gs[i] != null)
                        {
                            coi = glyphs[i].CodePointIndex;
                            gNear = gs[i];
                            break;
                        }
                    }
                }
            }
            else
            {

                for (int i = coi; i < textLength; ++i)
                {
                    if (gs[i] != null)
                    {
                        coi = glyphs[i].CodePointIndex;
                        gNear = gs[i];
                        break;
                    }
                }
                if (gNear == null)
                {
                    for (int i = coi - 1; i >= 0; --i)
                    {
                        if (gs[i] != null)
                        {
                            coi = glyphs[i].CodePointIndex;
                            gNear = gs[i];
                            break;
                        }
                    }
                }
            }

            // When no position has a run, the object falls back to the flow edge.
            if (gNear == null)
            {
                PositionAtFlowEdge(a);
                return;
            }

            var tl = gNear.TextLine;
            var tldo = gNear.Offset;
            var tlds = gNear.Length;
            var dlo = 0f;
            // For a text run, dlo is the distance from the run start to the anchor's first glyph,
            // and tlds is the advance of all consecutive glyphs sharing that code point, both
            // scaled by SizePerUnit. Advances of 300 and 200 before the anchor and 250 for it, at
            // SizePerUnit 0.01, give dlo 5 and tlds 2.5. An inline-object run keeps the whole
            // run's offset and length.
            if (gNear.InlineObject == null)
            {
                var g = gNear.FirstGlyph;
                var lo = 0;
                // This walk assumes the anchor code point appears in this run.
                while (g.CodePointIndex != coi)
                {
                    lo += g.GlyphAdvance;
                    g = g.NextGlyph;
                }

                dlo = gNear.SizePerUnit * lo;

                lo = 0;
                while ((g != null) && (g.CodePointIndex == coi))
                {
                    lo += g.GlyphAdvance;
                    g = g.NextGlyph;
                }

                tlds = gNear.SizePerUnit * lo;
            }

            var or = new ObjectRect();
            var x = 0f;
            var y = 0f;
            var cx = 0f;
            var cy = 0f;

            var hp = (int)a.HorizontalPosition;
            var vp = (int)a.VerticalPosition;

            // Line geometry is measured only when at least one position's underlying value is
            // below 10; otherwise or and the four box values stay zero when passed on.
            if (hp < 10 || vp < 10)
            {
                // Values of 5 or more need the paragraph box, so the lines are walked outward from
                // the anchor's line to its paragraph's first and last lines.
                if (hp >= 5 || vp >= 5)
                {
                    var idx = lines.IndexOf(tl);
                    var idx2 = idx;
                    var n = lines.Count - 1;
                    while (idx > 0 && lines[idx].FirstLineInParagraph == false)
                        --idx;
                    while (idx2 < n && lines[idx2].LastLineInParagraph == false)
                        ++idx2;
                    var sl = lines[idx];
                    var slLast = lines[idx2];
                    // These four values arrive in ApplyPositionRules as bl, br, bt and bb. In
                    // horizontal flow the box spans the inset width and runs from the first line's
                    // top to the last line's bottom with spacing. In vertical flow it spans the
                    // inset height and the columns across, mirrored for right-to-left columns.
                    if (!isVertical)
                    {
                        cx = sl.Position;
                        cy = slLast.BottomEdgeWithSpacing;
                        x = Ascent;
                        y = boundsWidth - Descent;
                    }
                    else
                    {
                        cx = SpaceBefore;
                        cy = boundsHeight - SpaceAfter;
                        if (flowDirection == FlowDirection.VerticalLeftToRight)
                        {
                            x = sl.Position;
                            y = slLast.RightEdgeWithSpacing;
                        }
                        else
                        {
                            x = slLast.Position - slLast.Spacing;
                            y = sl.RightEdge;
                        }
                    }
                }

                // Values below 5 need the character rectangle. Its extent across the flow comes
                // from the line, and its extent along the flow from the glyph span, measured
                // backward from the run offset for right-to-left runs.
                if (hp < 5 || vp < 5)
                {
                    if (!isVertical)
                    {
                        or.Top = tl.Position;
                        or.Bottom = tl.BottomEdgeWithSpacing;
                        if (gNear.RightToLeft)
                        {
                            or.Right = tldo - dlo;
                            or.Left = tldo - dlo - tlds;
                        }
                        else
                        {
                            or.Left = tldo + dlo;
                            or.Right = tldo + dlo + tlds;
                        }
                    }
                    else
                    {
                        if (flowDirection == FlowDirection.VerticalLeftToRight)
                        {
                            or.Left = tl.Position;
                            or.Right = tl.RightEdgeWithSpacing;
                        }
                        else
                        {
                            or.Left = tl.Position - tl.Spacing;
                            or.Right = tl.RightEdge;
                        }

                        // The XOR of the run direction and IsVertical decides whether the span is
                        // measured backward from the offset.
                        if (gNear.RightToLeft ^ IsVertical)
                        {
                            or.Bottom = tldo - dlo;
                            or.Top = tldo - dlo - tlds;
                        }
                        else
                        {
                            or.Top = tldo + dlo;
                            or.Bottom = tldo + dlo + tlds;
                        }
                    }
                }
            }

            ApplyPositionRules(a, or, x, y, cx, cy);

        }

        /// <summary>
        /// Used for empty text and for anchors with no glyph run. The character rectangle becomes a
        /// zero-width mark at ClipWidth, with a negative ClipWidth treated as zero, from the inline
        /// start edge, measured from the right in right-to-left text. With Ascent 10 and ClipWidth
        /// 5 in left-to-right horizontal text, the mark sits at x 15.
        /// </summary>
        void PositionAtFlowEdge(AnchoredObject a)
        {
            var bl = Ascent;
            var br = boundsWidth - Descent;
            var bt = SpaceBefore;
            var bb = boundsHeight - SpaceAfter;

            // The paragraph box is the inset area collapsed onto its start edge in the block
            // direction. Any other flow direction keeps the full box.
            switch (flowDirection)
            {
                case FlowDirection.HorizontalTopToBottom:
                    bb = bt;
                    break;
                case FlowDirection.VerticalLeftToRight:
                    br = bl;
                    break;
                case FlowDirection.VerticalRightToLeft:
                    bl = br;
                    break;
            }

            var or = new ObjectRect() { Left = bl, Right = br, Top = bt, Bottom = bb };
            var off = Math.Max(0, ClipWidth);
            if (!isVertical)
            {
                var n = baseRightToLeft ? br - off : bl + off;
                or.Left = n;
                or.Right = n;
            }
            else
            {
                var n = baseRightToLeft ^ IsVertical ? bb - off : bt + off;
                or.Top = n;
                or.Bottom = n;
            }

            ApplyPositionRules(a, or, bl, br, bt, bb);
        }

        /// <summary>
        /// Sets each axis of or from the object's position values. Char rules adjust the character
        /// rectangle already in or. Paragraph rules use bl..br and bt..bb, Content rules use
        /// contentLeft/contentWidth and contentTop/Margin, Margin rules use the insets inside
        /// boundsWidth and boundsHeight, and Fixed rules use the origin. In places the object
        /// inside the named edge, Out outside it, and a value with no case leaves that axis as
        /// passed in.
        /// </summary>
        void ApplyPositionRules(
            AnchoredObject a, ObjectRect or,
            float bl, float br, float bt, float bb)
        {
            switch (a.HorizontalPosition)
            {
                case HorizontalPosition.CharCenter:
                    // Example: a 20-wide character rectangle and an 8-wide object move the left
                    // edge right by 6.
                    or.Left += (or.Width - a.Width) * 0.5f;
                    or.Right = or.Left + a.Width;
                    break;
                case HorizontalPosition.CharLeftIn:
                    or.Right = or.Left + a.Width;
                    break;
                case HorizontalPosition.CharLeftOut:
                    or.Right = or.Left;
                    or.Left -= a.Width;
                    break;
                case HorizontalPosition.CharRightIn:
                    or.Left = or.Right - a.Width;
                    break;
                case HorizontalPosition.CharRightOut:
                    or.Left = or.Right;
                    or.Right += a.Width;
                    break;

                case HorizontalPosition.ParagraphLeftIn:
                    or.Left = bl;
                    or.Right = bl + a.Width;
                    break;
                case HorizontalPosition.ParagraphLeftOut:
                    or.Right = bl;
                    or.Left = bl - a.Width;
                    break;
                case HorizontalPosition.ParagraphCenter:
                    or.Left = (bl + br - a.Width) * 0.5f;
                    or.Right = or.Left + a.Width;
                    break;
                case HorizontalPosition.ParagraphRightIn:
                    or.Right = br;
                    or.Left = br - a.Width;
                    break;
                case HorizontalPosition.ParagraphRightOut:
                    or.Left = br;
                    or.Right = br + a.Width;
                    break;

                case HorizontalPosition.ContentLeftIn:
                    or.Left = contentLeft;
                    or.Right = contentLeft + a.Width;
                    break;
                case HorizontalPosition.ContentLeftOut:
                    or.Right = contentLeft;
                    or.Left = contentLeft - a.Width;
                    break;
                case HorizontalPosition.ContentCenter:
                    or.Left = contentLeft + (contentWidth - a.Width) * 0.5f;
                    or.Right = or.Left + a.Width;
                    break;
                case HorizontalPosition.ContentRightIn:
                    or.Right = contentLeft + contentWidth;
                    or.Left = or.Right - a.Width;
                    break;
                case HorizontalPosition.ContentRightOut:
                    or.Left = contentLeft + contentWidth;
                    or.Right = or.Left + a.Width;
                    break;

                case HorizontalPosition.MarginLeftIn:
                    or.Left = Ascent;
                    or.Right = Ascent + a.Width;
                    break;
                case HorizontalPosition.MarginLeftOut:
                    or.Right = Ascent;
                    or.Left = Ascent - a.Width;
                    break;
                case HorizontalPosition.MarginCenter:
                    or.Left = (boundsWidth + Ascent - Descent - a.Width) * 0.5f;
                    or.Right = or.Left + a.Width;
                    break;
                case HorizontalPosition.MarginRightIn:
                    or.Right = boundsWidth - Descent;
                    or.Left = or.Right - a.Width;
                    break;
                case HorizontalPosition.MarginRightOut:
                    or.Left = boundsWidth - Descent;
                    or.Right = or.Left + a.Width;
                    break;

                case HorizontalPosition.FixedLeft:
                    or.Left = 0;
                    or.Right = a.Width;
                    break;
                case HorizontalPosition.FixedCenter:
                    // FixedCenter centers the object on zero, so a width of 8 gives -4 to 4.
                    or.Right = a.Width * 0.5f;
                    or.Left = or.Right - a.Width;
                    break;
                case HorizontalPosition.FixedRight:
                    or.Left = -a.Width;
                    or.Right = 0;
                    break;

            }

            switch (a.VerticalPosition)
            {
                case VerticalPosition.CharCenter:
                    or.Top += (or.Height - a.Height) * 0.5f;
                    or.Bottom = or.Top + a.Height;
                    break;
                case VerticalPosition.CharTopIn:
                    or.Bottom = or.Top + a.Height;
                    break;
                case VerticalPosition.CharTopOut:
                    or.Bottom = or.Top;
                    or.Top -= a.Height;
                    break;
                case VerticalPosition.CharBottomIn:
                    or.Top = or.Bottom - a.Height;
                    break;
                case VerticalPosition.CharBottomOut:
                    or.Top = or.Bottom;
                    or.Bottom += a.Height;
                    break;

                case VerticalPosition.ParagraphTopIn:
                    or.Top = bt;
                    or.Bottom = bt + a.Height;
                    break;
                case VerticalPosition.ParagraphTopOut:
                    or.Bottom = bt;
                    or.Top = bt - a.Height;
                    break;
                case VerticalPosition.ParagraphCenter:
                    or.Top = (bt + bb - a.Height) * 0.5f;
                    or.Bottom = or.Top + a.Height;
                    break;
                case VerticalPosition.ParagraphBottomIn:
                    or.Bottom = bb;
                    or.Top = bb - a.Height;
                    break;
                case VerticalPosition.ParagraphBottomOut:
                    or.Top = bb;
                    or.Bottom = bb + a.Height;
                    break;

                case VerticalPosition.ContentTopIn:
                    or.Top = contentTop;
                    or.Bottom = contentTop + a.Height;
                    break;
                case VerticalPosition.ContentTopOut:
                    or.Bottom = contentTop;
                    or.Top = contentTop - a.Height;
                    break;
                case VerticalPosition.ContentCenter:
                    or.Top = contentTop + (Margin - a.Height) * 0.5f;
                    or.Bottom = or.Top + a.Height;
                    break;
                case VerticalPosition.ContentBottomIn:
                    or.Bottom = contentTop + Margin;
                    or.Top = or.Bottom - a.Height;
                    break;
                case VerticalPosition.ContentBottomOut:
                    or.Top = contentTop + Margin;
                    or.Bottom = or.Top + a.Height;
                    break;
                case VerticalPosition.MarginTopIn:
                    or.Top = SpaceBefore;
                    or.Bottom = SpaceBefore + a.Height;
                    break;
                case VerticalPosition.MarginTopOut:
                    or.Bottom = SpaceBefore;
                    or.Top = SpaceBefore - a.Height;
                    break;
                case VerticalPosition.MarginCenter:
                    or.Top = (boundsHeight + SpaceBefore - SpaceAfter - a.Height) * 0.5f;
                    or.Bottom = or.Top + a.Height;
                    break;
                case VerticalPosition.MarginBottomIn:
                    or.Bottom = boundsHeight - SpaceAfter;
                    or.Top = or.Bottom - a.Height;
                    break;
                case VerticalPosition.MarginBottomOut:
                    or.Top = boundsHeight - SpaceAfter;
                    or.Bottom = or.Top + a.Height;
                    break;

                case VerticalPosition.FixedTop:
                    or.Top = 0;
                    or.Bottom = a.Height;
                    break;
                case VerticalPosition.FixedCenter:
                    or.Bottom = a.Height * 0.5f;
                    or.Top = or.Bottom - a.Height;
                    break;
                case VerticalPosition.FixedBottom:
                    or.Top = -a.Height;
                    or.Bottom = 0;
                    break;
            }

            // The offsets move the rectangle after alignment; the bounds below are applied after
            // them.
            or.X += a.HorizontalOffset;
            or.Y += a.VerticalOffset;

            // A right edge past MaxRight is shifted back, and a left edge that then lies below
            // MinLeft is set to MinLeft. A right edge still beyond MaxRight is then cut, so an
            // object wider than the range keeps the left bound and shrinks. With MinLeft 0,
            // MaxRight 100 and a 120-wide object at 50, it ends at 0..100.
            if (a.KeepInHorizontalBounds)
            {
                if (or.Right > a.MaxRight)
                {
                    or.X += a.MaxRight - or.Right;
                }
                if (or.Left < a.MinLeft)
                {
                    or.X = a.MinLeft;
                }
                if (or.Right > a.MaxRight)
                {
                    or.Right = a.MaxRight;
                }
            }
            // The vertical bounds follow the same order with MinTop and MaxBottom.
            if (a.KeepInVerticalBounds)
            {
                if (or.Bottom > a.MaxBottom)
                {
                    or.Y += a.MaxBottom - or.Bottom;
                }
                if (or.Top < a.MinTop)
                {
                    or.Y = a.MinTop;
                }
                if (or.Bottom > a.MaxBottom)
                {
                    or.Bottom = a.MaxBottom;
                }
            }

            // ContentObjectRect keeps the object's own rectangle, while ObjectRect may be grown
            // below into the area that text must avoid.
            a.ContentObjectRect = new ObjectRect(or);

            // The exclusion is padded outward by the object's four wrap distances. Unless WrapSide
            // is Both, it is then stretched to the inset edge on a side where text must not run:
            // None blocks both sides, Largest blocks the side with the smaller gap, and the
            // remaining choices depend on base direction.
            if (a.WrapWithText)
            {
                var left = or.Left - a.Left;
                var right = or.Right + a.Top;
                var top = or.Top - a.Right;
                var bottom = or.Bottom + a.Bottom;

                if (a.WrapSide != WrapSide.Both)
                {
                    if (!isVertical)
                    {
                        var begin = Ascent;
                        var end = boundsWidth - Descent;
                        if (a.WrapSide == WrapSide.None)
                        {
                            left = Math.Min(left, begin);
                            right = Math.Max(right, end);
                        }
                        else if (a.WrapSide == WrapSide.Largest)
                        {
                            // The padding is added back, so the test compares unpadded gaps:
                            // or.Left - begin against end - or.Right. With begin 10, end 190 and
                            // the object at 30..100, the left gap of 20 is smaller, so the left
                            // side is blocked and text flows on the right.
                            if (left - begin + a.Left < end - right + a.Top)
                            {
                                left = Math.Min(left, begin);
                            }
                            else
                            {
                                right = Math.Max(right, end);
                            }
                        }
                        else
                        {
                            // In left-to-right text Near stretches the exclusion to the right
                            // inset edge, leaving text only on the left; right-to-left text
                            // mirrors this.
                            if (baseRightToLeft)
                            {
                                if (a.WrapSide == WrapSide.Near)
                                {
                                    left = Math.Min(left, begin);
                                }
                                else
                                {
                                    right = Math.Max(right, end);
                                }
                            }
                            else
                            {
                                if (a.WrapSide == WrapSide.Near)
                                {
                                    right = Math.Max(right, end);
                                }
                                else
                                {
                                    left = Math.Min(left, begin);
                                }
                            }
                        }
                    }

                    else
                    {
                        // The vertical case works the same way. Its Largest test uses the Right
                        // and Bottom distances, and the XOR of base direction and IsVertical takes
                        // the place of baseRightToLeft.
                        var begin = SpaceBefore;
                        var end = boundsHeight - SpaceAfter;
                        if (a.WrapSide == WrapSide.None)
                        {
                            top = Math.Min(top, begin);
                            bottom = Math.Max(bottom, end);
                        }
                        else if (a.WrapSide == WrapSide.Largest)
                        {
                            if (top - begin + a.Right < end - bottom + a.Bottom)
                            {
                                top = Math.Min(top, begin);
                            }
                            else
                            {
                                bottom = Math.Max(bottom, end);
                            }
                        }
                        else
                        {
                            if (baseRightToLeft ^ IsVertical)
                            {
                                if (a.WrapSide == WrapSide.Near)
                                {
                                    top = Math.Min(top, begin);
                                }
                                else
                                {
                                    bottom = Math.Max(bottom, end);
                                }
                            }
                            else
                            {
                                if (a.WrapSide == WrapSide.Near)
                                {
                                    bottom = Math.Max(bottom, end);
                                }
                                else
                                {
                                    top = Math.Min(top, begin);
                                }
                            }
                        }
                    }
                }

                or.Left = left;
                or.Right = right;
                or.Top = top;
                or.Bottom = bottom;
            }
            // Wrapping objects end with the padded exclusion and others with their own rectangle;
            // PerformLayout adds this value to the silhouette.
            a.ObjectRect = or;
        }

    }
}
