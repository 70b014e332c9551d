/*
 * Splits a text layout at a line boundary, moving the later lines into a second "rest" layout, and
 * can merge them back. SplitAtLine chooses the split line from the flow-direction limit and
 * adjusts it for paragraph rules. It then calls SplitOffRest, which moves code points, glyphs,
 * inline and anchored objects and span marks into rest with their indices rebased to zero, and
 * lays rest out. If rest's first paragraph is too short, AppendLayout rejoins the two and the
 * split is retried one line earlier. TransferAllTo hands everything over when no line can stay,
 * and BuildSplitOptions and CopySettings carry geometry and formatting settings between the two
 * layouts.
 */
using System;
using System.Collections.Generic;
using System.Linq;

#nullable disable

namespace GrapeCity.Documents.Text
{
  public partial class TextLayout
  {
    #region split/layout functions

    /// <summary>
    /// Captures this layout's geometry into a new TextSplitOptions. Each value goes into the Rest*
    /// slot that CopySettings reads back into the same member of rest, so unchanged options give
    /// rest the same settings; for example, BaselineOffset goes to RestMarginLeft and comes back as
    /// rest.BaselineOffset.
    /// </summary>
    private TextSplitOptions BuildSplitOptions()
    {
      TextSplitOptions o = new TextSplitOptions();
      o.RestMaxWidth = maxWidth;
      o.RestMaxHeight = heightLimit;
      o.RestMarginLeft = BaselineOffset;
      o.RestMarginRight = LineSpacing;
      o.RestMarginTop = Leading;
      o.RestMarginBottom = Trailing;
      o.RestColumnWidth = MinWidth;
      o.RestRowHeight = MaxWidth2;
      o.AddSpacingAfterLastLine = HasHyphenation;
      o.LineGapBeforeFirstLine = KeepAllWords;
      return o;
    }


    /// <summary>
    /// Finds the first line that crosses the flow-direction limit or carries a forced break, moves
    /// that index back for paragraph rules, then moves the lines from there on into rest. Returns
    /// FitAll when no line qualifies, CannotSplit when nothing can stay or move, and Split
    /// otherwise; splitIndex reports the chosen line.
    /// </summary>
    private SplitResult SplitAtLine(PageSplitArea area, TextLayout rest, TextSplitOptions options, out int splitIndex)
    {
      var lineList = this.lines;
      int lineCount;
      lineCount = lineList.Count;
      // lineCount means no split line was found; a flow direction the switch does not handle also
      // leaves it here and yields FitAll.
      splitIndex = lineCount;
      int minFirst, minLast;
      bool keepTogether, done;

      switch (this.flowDirection)
      {
        case FlowDirection.HorizontalTopToBottom:
          // With IsBidiResolved false the limit is positive infinity, so only a forced break can
          // stop the scan.
          float limitBottom = this.IsBidiResolved
            ? this.boundsHeight - this.SpaceAfter + RightIndent
            : float.PositiveInfinity;
          // The two loops differ only in whether the line's spacing counts toward its edge.
          if (!NeedsScriptSegmentation)
          {
            for (int i = 0; i < lineCount; i++)
            {
              var line = lineList[i];
              if (line.BottomEdge >= limitBottom || line.ForcedBreak)
              {
                splitIndex = i;
                break;
              }
            }
          }
          else
          {
            for (int i = 0; i < lineCount; i++)
            {
              var line = lineList[i];
              if (line.BottomEdgeWithSpacing >= limitBottom || line.ForcedBreak)
              {
                splitIndex = i;
                break;
              }
            }
          }

          break;
        case FlowDirection.VerticalLeftToRight:
          {
            float limitRight = this.IsTruncated
              ? this.boundsWidth - this.Descent + RightIndent
              : float.PositiveInfinity;
            if (!NeedsScriptSegmentation)
            {
              for (int i = 0; i < lineCount; i++)
              {
                var line = lineList[i];
                if (line.RightEdge >= limitRight || line.ForcedBreak)
                {
                  splitIndex = i;
                  break;
                }
              }
            }
            else
            {
              for (int i = 0; i < lineCount; i++)
              {
                var line = lineList[i];
                if (line.RightEdgeWithSpacing >= limitRight || line.ForcedBreak)
                {
                  splitIndex = i;
                  break;
                }
              }
            }

            break;
          }

        case FlowDirection.VerticalRightToLeft:
          {
            // Lines advance leftward, so a line crosses when its position falls to or below the
            // limit; with IsTruncated false the limit is negative infinity and only forced breaks
            // match.
            float limitLeft = this.IsTruncated
              ? this.Ascent - RightIndent
              : float.NegativeInfinity;
            if (!NeedsScriptSegmentation)
            {
              for (int i = 0; i < lineCount; i++)
              {
                var line = lineList[i];
                if (line.Position <= limitLeft || line.ForcedBreak)
                {
                  splitIndex = i;
                  break;
                }
              }
            }
            else
            {
              for (int i = 0; i < lineCount; i++)
              {
                var line = lineList[i];
                if (line.SpacedTop <= limitLeft || line.ForcedBreak)
                {
                  splitIndex = i;
                  break;
                }
              }
            }

            break;
          }
      }

      if (splitIndex == lineCount)
      {
        return SplitResult.FitAll;
      }

      minFirst = options.MinLinesInFirstParagraph;
      minLast = options.MinLinesInLastParagraph;
      keepTogether = options.KeepParagraphLinesTogether;
      // With no rest layout supplied, the page area's own layout receives the split-off lines.
      if (rest == null)
        rest = area.TextLayout;
      do
      {
        int index = splitIndex;
        int lowest = keepTogether ? -1 : splitIndex - minLast;
        int bound;

        // Walks back from the split line to a paragraph start whose previous line does not request
        // KeepWithNext. A start whose previous line does keep with next pushes the lower bound
        // another minLast lines down. Inside the loop index is at least 1, so index - 1 is valid.
        for (bound = System.Math.Max(0, lowest); index > bound; index--)
        {
          if (lineList[index].FirstLineInParagraph)
          {
            if (!lineList[index - 1].KeepWithNext)
            {
              break;
            }

            if (!keepTogether)
            {
              lowest = index - 1 - minLast;
              bound = System.Math.Max(0, lowest);
            }
          }
        }

        if (index > lowest)
        {
          splitIndex = index;
        }

        // A split at index 0 would leave nothing here: either everything moves to rest and the
        // result is Split, or the result is CannotSplit.
        if (splitIndex == 0)
        {
          if (options.AllowMovingAllToRest)
          {
            TransferAllTo(rest, true);
            return SplitResult.Split;
          }

          return SplitResult.CannotSplit;
        }

        // SplitOffRest returns false when the split line begins at code point 0.
        if (!SplitOffRest(splitIndex, rest))
        {
          return SplitResult.CannotSplit;
        }

        IReadOnlyList<TextLine> restLines = rest.Lines;
        if (restLines.Count == 0)
        {
          return SplitResult.CannotSplit;
        }

        // One pass normally ends the loop. If the part of rest before its next paragraph start has
        // fewer lines than minFirst, rest is merged back with AppendLayout and the split is
        // retried one line earlier. Repeated retries can reach index 0 and the branch above.
        done = true;
        if (restLines[0].FirstLineInParagraph)
        {
          if (restLines.Count < minFirst)
          {
            AppendLayout(rest);
            splitIndex = splitIndex - 1;
            done = false;
          }
        }
        else
        {
          // Counts rest's lines up to the next paragraph start, which is the number of lines of
          // the continued paragraph that landed in rest.
          int count = 1;
          for (; count < restLines.Count && !restLines[count].FirstLineInParagraph; count++)
          {
          }

          if (count < minFirst)
          {
            AppendLayout(rest);
            splitIndex = splitIndex - 1;
            done = false;
          }
        }
      } while (!done);

      return SplitResult.Split;
    }

    /// <summary>
    /// Appends other's code points, glyphs and objects after this layout's own, shifts their
    /// indices by this layout's old code point count, and then empties other. This reverses
    /// SplitOffRest: a glyph rebased from 75 to 15 by a split at 60 returns to 75 here, because
    /// offset is then 60.
    /// </summary>
    internal void AppendLayout(TextLayout other)
    {
      other.RemoveKashidas();
      var offset = codePointCount;
      codePointCount = other.codePointCount + offset;
      glyphCount += other.glyphCount;
      IsFontFallbackUsed |= other.IsFontFallbackUsed;

      var otherInlines = other.inlineObjects;
      int inlineCount, anchoredCount;

      {
        inlineCount = otherInlines.Count;
        for (int i = 0; i < inlineCount; i++)
          otherInlines[i].CodePointIndex += offset;
      }

      this.inlineObjects.AddRange(otherInlines);
      otherInlines.Clear();

      var otherAnchored = other.anchoredObjects;
      {
        anchoredCount = otherAnchored.Count;
        for (int i = 0; i < anchoredCount; i++)
          otherAnchored[i].CodePointIndex += offset;
      }

      this.anchoredObjects.AddRange(otherAnchored);
      otherAnchored.Clear();

      // Reads the appended glyphs from this layout's own glyph array at offset, so that array must
      // still hold them there, as it does after SplitOffRest copies the references into rest
      // without clearing them here.
      var first = this.glyphs[offset];
      var last = this.glyphs[offset - 1];
      // Follows NextGlyph from glyphs[offset - 1] to the end of the chain, so the join attaches
      // after the last linked glyph instead of assuming that entry is last.
      for (; last.NextGlyph != null; last = last.NextGlyph)
      {
      }

      first.PrevGlyph = last;
      last.NextGlyph = first;

      // Rebases every glyph from the joined point to the end of the chain.
      for (; first != null; first = first.NextGlyph)
        first.CodePointIndex += offset;

      // Leaves other with no text, glyph count or lines; its arrays are not released.
      other.contentWidth = 0f;
      other.Margin = 0f;
      other.codePointCount = 0;
      other.ParagraphCount = 0;
      other.glyphCount = 0;
      other.IsBreakingDisabled = false;
      other.lines.Clear();
    }

    /// <summary>
    /// Moves the code points from the given line's first glyph onward into rest, rebased to start
    /// at 0, then lays rest out. Returns false without changes when the line begins at code point
    /// 0. Example: with 100 code points and a line starting at 60, this layout keeps 60 and rest
    /// gets 40; an inline at 75 becomes 15.
    /// </summary>
    private bool SplitOffRest(int lineIndex, TextLayout rest)
    {
      TextLine line = this.lines[lineIndex];
      var start = line.FirstGlyph.CodePointIndex;
      if (start == 0)
      {
        return false;
      }

      var restCount = this.codePointCount - start;
      rest.codePointCount = restCount;
      rest.ParagraphCount = this.ParagraphCount + start;

      rest.AllocateCodePointArrays(false);
      var inlines = this.inlineObjects;
      var restInlines = rest.inlineObjects;
      restInlines.Clear();

      int inlineCount;
      List<AnchoredObject> anchored, restAnchored;
      int anchoredCount;
      GlyphInfo glyph;
      int movedGlyphs;
      List<AnchorMark> restMarks, marks;
      {
        inlineCount = inlines.Count;
        for (int i = 0; i < inlineCount; i++)
        {
          // The first object at or past start moves together with every object after it, so the
          // list is expected in code point order.
          if (inlines[i].CodePointIndex >= start)
          {
            for (int j = i; j < inlineCount; j++)
            {
              var io = inlines[j];
              io.CodePointIndex -= start;
              restInlines.Add(io);
            }

            inlines.RemoveRange(i, inlineCount - i);
            break;
          }
        }
      }


      anchored = this.anchoredObjects;
      restAnchored = rest.anchoredObjects;
      restAnchored.Clear();

      {
        anchoredCount = anchored.Count;
        for (int i = 0; i < anchoredCount; i++)
        {
          if (anchored[i].CodePointIndex >= start)
          {
            for (int j = i; j < anchoredCount; j++)
            {
              var ao = anchored[j];
              ao.CodePointIndex -= start;
              restAnchored.Add(ao);
            }

            anchored.RemoveRange(i, anchoredCount - i);
            break;
          }
        }
      }

      // Only these three per-code-point arrays and the glyph references are copied before
      // rest.PerformLayout(false) runs.
      System.Array.Copy(this.codePoints, start, rest.codePoints, 0, restCount);
      System.Array.Copy(this.formats, start, rest.formats, 0, restCount);
      System.Array.Copy(this.codePointFlags, start, rest.codePointFlags, 0, restCount);

      System.Array.Copy(this.glyphs, start, rest.glyphs, 0, restCount);
      glyph = this.glyphs[start]; //its PrevGlyph points to the last glyph of this TextLayout.
      // Cutting both links separates the two chains, so walking this layout's glyphs stops before
      // the glyphs of rest.
      glyph.PrevGlyph.NextGlyph = null;
      glyph.PrevGlyph = null;

      // Walks the chain from start to count the moved glyphs, which gives both glyph totals below.
      movedGlyphs = 0;
      while (glyph != null)
      {
        glyph.CodePointIndex -= start;
        glyph = glyph.NextGlyph;
        movedGlyphs++;
      }

      restMarks = rest.SpanList;
      if (restMarks != null)
      {
        restMarks.Clear();
      }

      marks = this.SpanList;
      if (marks != null)
      {
        int firstMark = -1;
        int markCount = marks.Count;
        for (int i = 0; i < markCount; i++)
        {
          // The test is strictly greater than start, so a mark exactly at start stays with this
          // layout.
          if (marks[i].Index > start)
          {
            firstMark = i;
            break;
          }
        }

        if (firstMark >= 0)
        {
          if (restMarks == null)
          {
            restMarks = new List<AnchorMark>(markCount - firstMark);
            rest.SpanList = restMarks;
          }

          for (int i = firstMark; i < markCount; i++)
          {
            var mark = marks[i];
            mark.Index -= start;
            restMarks.Add(mark);
          }

          marks.RemoveRange(firstMark, markCount - firstMark);
        }
      }


      rest.glyphCount = movedGlyphs;
      glyphCount -= movedGlyphs;
      this.codePointCount = start;
      // Rest begins a new paragraph only if the split line was the first line of a paragraph.
      rest.startsParagraph = line.FirstLineInParagraph;
      rest.IsFontFallbackUsed = this.IsFontFallbackUsed;
      rest.PerformLayout(false);
      return true;
    }

    /// <summary>
    /// Gives target every per-code-point array and the glyphs by reference and nulls them here, so
    /// this layout keeps no text. The object lists are swapped: target gets this layout's lists,
    /// and this layout takes target's old lists, cleared.
    /// </summary>
    private void TransferAllTo(TextLayout target, bool relayout)
    {
      this.RemoveKashidas();
      this.IsBreakingDisabled = false;
      this.lines.Clear();

      var inlines = target.inlineObjects;
      target.inlineObjects = this.inlineObjects;
      this.inlineObjects = inlines;
      inlines.Clear();

      var anchored = target.anchoredObjects;
      target.anchoredObjects = this.anchoredObjects;
      this.anchoredObjects = anchored;
      anchored.Clear();

      target.codePoints = this.codePoints;
      this.codePoints = null;
      target.formats = this.formats;
      this.formats = null;
      target.bidiClasses = this.bidiClasses;
      this.bidiClasses = null;

      target.bidiLevels = this.bidiLevels;
      this.bidiLevels = null;

      target.ClusterIndices = this.ClusterIndices;
      this.ClusterIndices = null;
      target.ClusterWidths = this.ClusterWidths;
      this.ClusterWidths = null;
      target.generalCategories = this.generalCategories;
      this.generalCategories = null;
      target.codePointFlags = this.codePointFlags;
      this.codePointFlags = null;
      target.lineBreakClasses = this.lineBreakClasses;
      this.lineBreakClasses = null;
      target.scriptCodes = this.scriptCodes;
      this.scriptCodes = null;
      target.scriptExtensions = this.scriptExtensions;
      this.scriptExtensions = null;
      target.scriptTags = this.scriptTags;
      this.scriptTags = null;
      target.glyphs = this.glyphs;
      this.glyphs = null;
      target.glyphRuns = this.glyphRuns;
      this.glyphRuns = null;

      this.contentWidth = 0f;
      this.Margin = 0f;
      target.codePointCount = this.codePointCount;
      this.codePointCount = 0;
      target.ParagraphCount = this.ParagraphCount;
      this.ParagraphCount = 0;
      target.glyphCount = this.glyphCount;
      this.glyphCount = 0;
      target.startsParagraph = this.startsParagraph;
      target.IsFontFallbackUsed = this.IsFontFallbackUsed;
      if (relayout)
      {
        target.PerformLayout(false);
      }
    }

    /// <summary>
    /// Prepares rest for a split. When rest is given, geometry comes from options; otherwise rest
    /// is area.TextLayout and takes this layout's limits and the page area's margins and sizes.
    /// Formatting, font, alignment, direction and line-breaking settings are always copied from
    /// this layout.
    /// </summary>
    private void CopySettings(PageSplitArea area, TextLayout rest, TextSplitOptions options)
    {
      if (rest != null)
      {
        //set the from options
        rest.KeepAllWords = options.LineGapBeforeFirstLine;
        rest.maxWidth = options.RestMaxWidth;
        rest.heightLimit = options.RestMaxHeight;
        rest.objectRects = options.RestObjectRects;
        rest.BaselineOffset = options.RestMarginLeft;
        rest.LineSpacing = options.RestMarginRight;
        rest.Leading = options.RestMarginTop;
        rest.Trailing = options.RestMarginBottom;
        rest.MinWidth = options.RestColumnWidth;
        rest.MaxWidth2 = options.RestRowHeight;
      }
      else
      {
        //or pass on data
        rest = area.TextLayout;
        rest.KeepAllWords = this.KeepAllWords;
        rest.maxWidth = this.maxWidth;
        rest.heightLimit = this.heightLimit;
        rest.objectRects = this.objectRects;
        rest.BaselineOffset = area.MarginLeft;
        rest.LineSpacing = area.MarginRight;
        rest.Leading = area.MarginTop;
        rest.Trailing = area.MarginBottom;
        rest.MinWidth = area.ColumnWidth;
        rest.MaxWidth2 = area.RowHeight;
      }

      //always pass on this:
      this.DefaultFormat2.CopyTo(rest.DefaultFormat2);
      rest.FormatList = this.FormatList;
      rest.HasInlineObjects = this.HasInlineObjects;
      rest.fontCollection = this.fontCollection;
      rest.FallbackScope = this.FallbackScope;
      rest.HasTabs = this.HasTabs;

      rest.flowDirection = flowDirection;
      rest.ParagraphAlign = ParagraphAlign;
      rest.textAlignment = textAlignment;
      rest.MinHeight = MinHeight;
      rest.MaxHeight2 = MaxHeight2;

      rest.baselineFactor = baselineFactor;
      rest.NeedsScriptSegmentation = NeedsScriptSegmentation;
      rest.HasAnchoredObjects = HasAnchoredObjects;
      rest.ClipWidth = ClipWidth;
      rest.ClipHeight = ClipHeight;

      rest.FontScale = FontScale;
      rest.justifiedShrinkValue = justifiedShrinkValue;
      rest.expansionLimit = expansionLimit;
      rest.compressionLimit = compressionLimit;
      rest.OffsetX2 = OffsetX2;

      rest.MaxLineCount = MaxLineCount;
      rest.LineLimit = LineLimit;
      rest.alignOffset = alignOffset;
      rest.IsFirstPass = IsFirstPass;

      rest.TrimGranularity = TrimGranularity;
      rest.SoftHyphenGlyph = SoftHyphenGlyph;
      rest.OverflowIndex = OverflowIndex;

      rest.GlyphScale = GlyphScale;
      rest.tabStops = tabStops;
      rest.WrapPolicy = WrapPolicy;
      rest.endsParagraph = endsParagraph;
      rest.baseRightToLeft = baseRightToLeft;

      rest.IsVertical = IsVertical;
      rest.isVertical = isVertical;
      rest.autoBreak = autoBreak;
      rest.HasHyphenation = HasHyphenation;
      rest.UseKinsoku = UseKinsoku;

      rest.suppressShaping = suppressShaping;
      rest.IsLayoutDirty = IsLayoutDirty;
      rest.NeedsBidi = NeedsBidi;
      rest.HasTrimming = HasTrimming;

      rest.extensionStrategy = extensionStrategy;
      rest.lineBreakingRules = lineBreakingRules;
      rest.wordBoundaryRules = wordBoundaryRules;

      rest.glyphsValid = true;
    }

    #endregion

    /// <summary>
    /// Orders rects by CodePointIndex, returning 1 when a's index is at least b's and -1 otherwise,
    /// so no two rects ever compare as equal.
    /// </summary>
    internal sealed class RectComparer : IComparer<TextRect>
    {
      public int Compare(TextRect a, TextRect b)
      {
        if (a.CodePointIndex >= b.CodePointIndex)
        {
          return 1;
        }

        return -1;
      }
    }


    private struct BracketEntry
    {
      public int Start;
      public int End;
    }

    private struct BracketPair2
    {
      public int First;
      public int Second;
    }

    /// <summary>
    /// An Index and Length pair stored in SpanList; SplitOffRest moves marks whose Index is past
    /// the split point into rest and subtracts the split point from each.
    /// </summary>
    private struct AnchorMark
    {
      internal int Index;
      internal int Length;
    }
  }
}
