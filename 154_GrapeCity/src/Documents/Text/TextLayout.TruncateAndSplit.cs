#nullable disable
using GrapeCity.Documents.OpenType;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Text
{
  /// <summary>
  /// Represents a set of paragraphs and controls their layout.
  /// This class is widely used by other APIs to render multi-language texts with mixed fonts, styles and sizes.
  /// </summary>
  public partial class TextLayout
  {
    #region GSUB

    private void PositionGlyphs()
    {
      var textFormats = formats;
      var scriptTags = this.scriptTags;
      var cpFlags = codePointFlags;

      global::GrapeCity.Documents.Text.CodePointFlags allMask =
        global::GrapeCity.Documents.Text.CodePointFlags.Sideways |
        global::GrapeCity.Documents.Text.CodePointFlags.UprightIfTransformed |
        global::GrapeCity.Documents.Text.CodePointFlags.Whitespace |
        global::GrapeCity.Documents.Text.CodePointFlags.Tabulation |
        global::GrapeCity.Documents.Text.CodePointFlags.InlineObject |
        global::GrapeCity.Documents.Text.CodePointFlags.LineSeparator |
        global::GrapeCity.Documents.Text.CodePointFlags.KeepWithNext |
        global::GrapeCity.Documents.Text.CodePointFlags.Arabic |
        global::GrapeCity.Documents.Text.CodePointFlags.Narrow |
        global::GrapeCity.Documents.Text.CodePointFlags.Wide;

      // Keeps every bit outside allMask, plus KeepWithNext, from a trailing code point; the
      // remaining allMask bits come from the first code point of the grapheme.
      global::GrapeCity.Documents.Text.CodePointFlags firstMask = ~allMask | global::GrapeCity.Documents.Text.CodePointFlags.KeepWithNext;

      GlyphFlags runBaseline = GlyphFlags.None;
      bool runSideways = false;

      bool vertical = IsVertical;
      bool verticalText = isVertical;
      bool justified = (textAlignment == TextAlignment.Justified || textAlignment == TextAlignment.Distributed);
      bool rtlLines = baseRightToLeft;

      OpenTypeTags.LangSysRecord gsubCtx = null;
      var curScript = ScriptTag.DFLT;
      var curLanguage = Language.Default;

      // Vertical glyphs get bidi level 1; horizontal RTL lines use the even level 2 so the glyphs
      // stay LTR inside an RTL line; otherwise 0.
      byte verticalBidiLevel = (byte)(vertical ? 1 : (rtlLines ? 2 : 0));

      int j;
      for (int i = 0; i < codePointCount; i = j)
      {
        GlyphInfo gi = glyphs[i];
        GlyphInfo glyph = gi;
        global::GrapeCity.Documents.Text.CodePointFlags effectiveCpFlags = cpFlags[i] & allMask;

        TextFormat tf = textFormats[i];
        FontTables ft = tf.TextFontTables;

        ScriptTag script = scriptTags[i];

        // get extra code points
        j = i + gi.ExtraCodePointCount + 1;
        // A grapheme spans every code point up to the next GraphemeStart flag; each glyph may
        // cover extra code points, so the step skips them too.
        while (j < codePointCount && (cpFlags[j] & global::GrapeCity.Documents.Text.CodePointFlags.GraphemeStart) == 0)
        {
          j += glyphs[j].ExtraCodePointCount + 1;
        }
        int endCodePointIndex = j - 1;

        // set shared flags
        for (int k = i; k < j; k++)
        {
          global::GrapeCity.Documents.Text.CodePointFlags flags = cpFlags[k];
          if (k > i)
          {
            // Trailing code points of a grapheme keep only their own bits outside allMask and take
            // the shared bits from the first code point, so the whole grapheme is classified as
            // one unit.
            flags = (flags & firstMask) | effectiveCpFlags;
            // Format and script are copied from the first code point so that later per-index
            // lookups agree across the grapheme.
            textFormats[k] = tf;
            scriptTags[k] = script;
          }

          // NonPrinting and KeepWithNext are cleared on all but the last code point, so only the
          // grapheme end can act as a break or non-printing boundary.
          if (k < endCodePointIndex)
            flags &= ~(global::GrapeCity.Documents.Text.CodePointFlags.HiddenWhitespace | global::GrapeCity.Documents.Text.CodePointFlags.KeepWithNext);

          cpFlags[k] = flags;
        }

        InlineObject inlineObject = null;
        if ((effectiveCpFlags & global::GrapeCity.Documents.Text.CodePointFlags.InlineObject) != 0)
          inlineObject = GetInlineObjectAt(i);

        float extraAdvance = 0;
        float calcGlyphAdvance = 0;

        GlyphFlags upright = GlyphFlags.None;
        bool sideways = (effectiveCpFlags & global::GrapeCity.Documents.Text.CodePointFlags.Sideways) != 0;
        bool normalWhitespace = (effectiveCpFlags & (global::GrapeCity.Documents.Text.CodePointFlags.Whitespace | global::GrapeCity.Documents.Text.CodePointFlags.Tabulation)) == global::GrapeCity.Documents.Text.CodePointFlags.Whitespace;
        bool isTab = glyph.IsTab;
        bool horizontal = !verticalText || sideways && !tf.UprightInVerticalText;

        if (inlineObject != null)
        {
          glyph.Flags |= GlyphFlags.IsInlineObject | GlyphFlags.NoAdvance;
        }
        else if (!isTab)
        {
          if ((tf.FormatFlags & PermissionFlags.DisableAutomaticBaseline) == 0)
            upright = GetBaselineFlags(ft.BaseData, script, (effectiveCpFlags & global::GrapeCity.Documents.Text.CodePointFlags.NeutralWidth) == global::GrapeCity.Documents.Text.CodePointFlags.Wide);

          // A change of sideways state or baseline starts a new run and breaks the GPOS context,
          // so positioning never spans glyphs with different orientation or baseline.
          if (runSideways != sideways || runBaseline != upright)
          {
            runSideways = sideways;
            runBaseline = upright;
            glyph.Flags |= GlyphFlags.RunStart | GlyphFlags.GposRunStart | GlyphFlags.BreakGposContext;
          }

          if (glyph.GposRunStart || script != curScript || tf.Language != curLanguage)
          {
            curScript = script;
            curLanguage = tf.Language;

            var ctx = FindLangSys(tf, script);

            // A new GSUB context is recorded only when the run restarts or the lookup result
            // changes, so consecutive graphemes with the same lang-sys share one context.
            if (glyph.GposRunStart || !ReferenceEquals(gsubCtx, ctx))
            {
              gsubCtx = ctx;
              glyph.Flags |= GlyphFlags.GposRunStart;
              glyph.Typeface = ctx;
            }
          }

          // Extra advance is in font units: a factor of 1.1 with an average char width of 500 adds
          // 50 units horizontally; vertical text scales by units per em instead.
          extraAdvance = (tf.GlyphAdvanceFactor - 1f) * (horizontal ? ft.Font.AvgCharWidth : ft.Font.UnitsPerEm);
          float offset = tf.GlyphAdvanceOffset;
          if (offset != 0f)
          {
            // The offset is in points, so it is divided by the font size and width factor to bring
            // it to font units.
            extraAdvance += offset / (tf.baseFontSize * tf.CharWidthFactor);
          }
          calcGlyphAdvance = extraAdvance;

          //automatic bold
          if ((tf.FontBold && !ft.Font.FontBold)
            && horizontal
            && ft.Font.WeightClass < 600)
          {
            // Synthetic bold widens each glyph by 1.7% of an em, for example 34.8 units for a
            // 2048-unit em, but only when the face is not bold itself and lighter than weight 600.
            extraAdvance += 0.017f * ft.Font.UnitsPerEm;
          }
        }

        var gsubContext = glyph.Typeface;
        do
        {
          GlyphFlags flags = glyph.Flags;
          flags |= upright;

          int advance = 0;
          bool vmetricsWereSet = false;
          glyph.XPlacement = 0;
          glyph.YPlacement = 0;
          glyph.Typeface = gsubContext;

          if (horizontal)
          {
            if (sideways)
              flags |= GlyphFlags.Sideways;

            //don't get width from font tables if NoAdvance is set, 
            //that's for inline objects with NoInlinePlacement
            if ((flags & GlyphFlags.NoAdvance) == 0)
            {
              advance = ft.GetGlyphWidth(glyph.GlyphIndex);

              // in HB, zero width marks never advance the pen position
              if (glyph.MarkClass && advance > 0)
              {
                // A mark with a nonzero advance is pulled back by its whole widened advance,
                // rounded, so it overlays the previous glyph and the pen does not move.
                glyph.XPlacement = -(int)((float)extraAdvance + (float)advance + .5f);
                advance = 0;
              };
            };
          }
          else
          {
            flags |= GlyphFlags.Vertical;

            if ((flags & GlyphFlags.NoAdvance) != 0)
            {
              flags |= GlyphFlags.IdeographicBaseline;
            }
            else
            {
              // The first glyph of the grapheme has no predecessor here; later glyphs look back
              // past NoAdvance glyphs to the nearest one that carries the vertical metrics.
              var prev = !ReferenceEquals(glyph, gi) ? glyph.PrevGlyph : null;

              // skip NoAdvance glyphs when emulating upright
              while (prev != null && !ReferenceEquals(prev, gi) && (prev.Flags & GlyphFlags.NoAdvance) != 0)
              {
                prev = prev.PrevGlyph;
              }

              if (sideways)
              {
                // centering is deferred until line metrics are computed
                flags |= GlyphFlags.EmulatedUpright;
                int glyphWidth = ft.GetGlyphWidth(glyph.GlyphIndex);

                // store glyph width and align with the glyphs to the left
                glyph.ClusterIndex = glyphWidth;
                if (prev != null)
                {
                  if (glyphWidth == 0)
                  {
                    // A zero-width glyph is centered on the previous glyph: placement plus half
                    // its width, rounded up, so a width of 7 adds 4.
                    glyph.XPlacement = prev.XPlacement + prev.ClusterIndex - prev.ClusterIndex / 2;
                  }
                  else
                  {
                    int pos = glyphWidth;
                    GlyphInfo span = gi;
                    while (!ReferenceEquals(span, glyph))
                    {
                      pos += span.ClusterIndex;
                      span = span.NextGlyph;
                    }

                    // Centers the whole cluster: with widths 600 and 400 the first glyph starts at
                    // -500, and each next glyph is placed by half widths from it.
                    pos = -pos / 2;

                    gi.XPlacement = pos;

                    span = gi;
                    do
                    {
                      pos += span.ClusterIndex - span.ClusterIndex / 2;
                      span = span.NextGlyph;
                      pos += span.ClusterIndex / 2;
                      span.XPlacement = pos;
                    }
                    while (!ReferenceEquals(span, glyph));
                  }
                }
              }

              if (prev == null)
              {
                if (ft.VmtxData != null)
                {
                  advance = ft.VmtxData.GetAdvanceHeight(glyph.GlyphIndex);
                }
                else
                {
                  advance = ft.Font.UnitsPerEm;
                  // Without a vmtx table the advance is one em, and the glyph is lowered by the
                  // part of the em above the descent.
                  glyph.YPlacement = advance - ft.Font.TextHeightBelow;
                }
              }
              else
              {
                //spread vertical metrics between all NoAdvance glyphs
                glyph.GlyphAdvance = prev.GlyphAdvance;
                glyph.Scale = prev.Scale;

                prev.GlyphAdvance = 0;
                prev.Scale = 0f;

                glyph.YPlacement = gi.YPlacement;

                vmetricsWereSet = true;
              }
            }

            glyph.BidiLevel = verticalBidiLevel;
          }

          if (!vmetricsWereSet)
          {
            if (advance > 0)
            {
              // RunIndex keeps the raw font advance before justification and extra spacing are
              // applied.
              glyph.RunIndex = advance;

              if (normalWhitespace && justified)
              {
                //(1f - J) normalizes multiple spaces, with a minimum of 1 space
                advance = (int)((1f - justifiedShrinkValue) * advance + .5f);
              }

              advance = (int)((float)extraAdvance + (float)advance + .5f);
              glyph.Scale = calcGlyphAdvance;
            };

            glyph.GlyphAdvance = advance;
          }

          glyph.Flags = flags;
          glyph = glyph.NextGlyph;
        } while (glyph != null && glyph.CodePointIndex < j);
      }
    }

    /// <summary>
    /// Returns the default baseline of the script from the BASE table, trying the horizontal axis
    /// and then the vertical axis. Without a match it falls back to hanging for the listed Indic
    /// and Tibetan-area scripts, and to ideographic only for wide glyphs.
    /// </summary>
    private static GlyphFlags GetBaselineFlags(BaseTable baseline, ScriptTag script, bool wideRomanGlyphs)
    {
      if (baseline != null)
      {
        var horiz = baseline.HorizontalAxis;
        if (horiz != null && horiz.BaselineTags != null)
        {
          var entries = baseline.HorizontalAxis.Scripts;
          for (int i = 0; i < entries.Length; i++)
          {
            if (entries[i].ScriptTag == script)
            {
              var rec = entries[i].BaseValues;
              if (rec == null)
                break;

              var tag = horiz.BaselineTags[rec.DefaultIndex];
              switch (tag)
              {
                case BaselineTag.hang: return GlyphFlags.HangingBaseline;
                case BaselineTag.ideo: return GlyphFlags.IdeographicBaseline;
                case BaselineTag.math: return GlyphFlags.MathBaseline;
                case BaselineTag.romn: return GlyphFlags.None;
              }

              break;
            }
          }
        }

        horiz = baseline.VerticalAxis;
        if (horiz != null && horiz.BaselineTags != null)
        {
          var entries = baseline.VerticalAxis.Scripts;
          for (int i = 0; i < entries.Length; i++)
          {
            if (entries[i].ScriptTag == script)
            {
              var rec = entries[i].BaseValues;
              if (rec == null)
                break;

              var tag = horiz.BaselineTags[rec.DefaultIndex];
              switch (tag)
              {
                case BaselineTag.hang: return GlyphFlags.HangingBaseline;
                case BaselineTag.ideo: return GlyphFlags.IdeographicBaseline;
                case BaselineTag.math: return GlyphFlags.MathBaseline;
                case BaselineTag.romn: return GlyphFlags.None;
              }

              break;
            }
          }
        }
      }

      // fallback
      switch (script)
      {
        case ScriptTag.latn:
          return GlyphFlags.None;

        case ScriptTag.deva:
        case ScriptTag.dev2:
        case ScriptTag.gujr:
        case ScriptTag.gjr2:
        case ScriptTag.guru:
        case ScriptTag.gur2:
        case ScriptTag.beng:
        case ScriptTag.bng2:
        case ScriptTag.orya:
        case ScriptTag.ory2:
        case ScriptTag.tibt:
        case ScriptTag.limb:
        case ScriptTag.saur:
        case ScriptTag.sylo:
          return GlyphFlags.HangingBaseline;
      }

      if (!wideRomanGlyphs)
        return GlyphFlags.None;

      return GlyphFlags.IdeographicBaseline;
    }

    /// <summary>
    /// Applies the lookup flags from OpenType: skips base glyphs, ligatures or marks when asked. It
    /// also rejects marks outside the required attachment class or mark filtering set, and treats a
    /// missing GDEF class table as allowing the mark.
    /// </summary>
    private static bool IsGlyphAllowed(GlyphInfo glyph, OpenTypeTags.LookupHeader rules, GdefTable gsubCtx)
    {
      switch (glyph.Flags & GlyphFlags.MarkClass)
      {
        case GlyphFlags.BaseClass:
          if (rules.IgnoreBaseGlyphs)
            return false;
          break;

        case GlyphFlags.LigatureClass:
          if (rules.IgnoreLigatures)
            return false;
          break;

        case GlyphFlags.MarkClass:
          if (rules.IgnoreMarks)
            return false;

          if (rules.MarkAttachmentType > 0)
          {
            var substrCtx = gsubCtx.MarkAttachClasses;
            if (substrCtx != null)
            {
              var rv = substrCtx.GetClass(glyph.GlyphIndex);
              if (rv < 0 || substrCtx.Classes[rv] != rules.MarkAttachmentType)
                return false;
            }
          }
          else if (rules.UseMarkFilteringSet)
          {
            var sets = gsubCtx.MarkGlyphSets;
            if (sets != null && !sets[rules.MarkFilteringSet].Contains(glyph.GlyphIndex))
              return false;
          }
          break;
      }

      return true;
    }
    #endregion

    #region Overflow

    /// <summary>
    /// Shortens the text so that it fits its bounds.
    /// </summary>
    /// <param name="lastLineTrimming">
    /// When not <see cref="TrimmingGranularity.None"/>, the last fitting line
    /// is clipped at the <see cref="TrimmingGranularity"/> if it exceeds the available width (for horizontal text)
    /// or height (for vertical text). For instance, <see cref="TrimmingGranularity.Word"/> means that the last
    /// line is clipped at the last word.
    /// </param>
    /// <returns>
    /// True if truncation was performed or false if the text already fits its bounds.
    /// </returns>
    public bool Truncate(TrimmingGranularity lastLineTrimming = TrimmingGranularity.None)
    {
      bool fits;
      if (HasSoftHyphen)
        fits = flowDirection == FlowDirection.HorizontalTopToBottom ? ContentHeightFitsInBounds : ContentWidthFitsInBounds;
      else
        fits = PerformLayout(false);

      if (!fits)
      {
        // A single line with no exclusion rects cannot be shortened by dropping lines, so it is
        // reported as truncated as it stands.
        if (lines.Count == 1 && objectRects == null)
        {
          return true;
        }

        var alignment = ParagraphAlign;

        // when alignment != Near, the prefix length and justification calculations are wrong
        if (alignment != ParagraphAlignment.Near)
        {
          ParagraphAlign = ParagraphAlignment.Near;
          PerformLayout(false);
        }

        var b = NeedsScriptSegmentation;
        NeedsScriptSegmentation = false;

        var truncated = FindTrimLineCount(lastLineTrimming, false);
        ParagraphAlign = alignment;
        NeedsScriptSegmentation = b;

        if (!truncated)
        {
          //just clear so GetLine(0) doesn't throw an exception
          inlineObjects.Clear();
          anchoredObjects.Clear();
          codePointCount = 0;
          glyphCount = 0;
          FormatList = null;
          SpanList = null;

          contentWidth = 0f;
          Margin = 0f;

          switch (flowDirection)
          {
            case FlowDirection.HorizontalTopToBottom:
              contentLeft = baseRightToLeft ? Descent : Ascent;
              contentTop = SpaceBefore;
              break;

            case FlowDirection.VerticalLeftToRight:
              contentLeft = Ascent;
              contentTop = baseRightToLeft ^ IsVertical ? SpaceBefore : SpaceAfter;
              break;

            case FlowDirection.VerticalRightToLeft:
              contentLeft = Descent;
              contentTop = baseRightToLeft ^ IsVertical ? SpaceBefore : SpaceAfter;
              break;
          }

          Spacing = Stretch = contentLeft;
          Tracking = Kerning = contentTop;

          IsBreakingDisabled = false;
          lines.Clear();

          return false;
        }
      }

      return lines.Count > 0;
    }

    /// <summary>
    /// Finds the first line that crosses the limit, or has a forced break, and drops it and all
    /// later lines, then lays out again with the given trimming. A line is kept when the visible
    /// fraction of its size is at least 1 - OffsetX2.
    /// </summary>
    private bool FindTrimLineCount(TrimmingGranularity granularity, bool firstLineOnly)
    {
      var lines = this.lines;
      var count = lines.Count;
      if (firstLineOnly)
        count = Math.Min(count, 1);
      var linesToKeep = count;

      float h = 1f - OffsetX2;
      switch (flowDirection)
      {
        case FlowDirection.HorizontalTopToBottom:
          float y = IsBidiResolved ? boundsHeight - SpaceAfter + RightIndent : float.PositiveInfinity;
          for (int i = 0; i < count; i++)
          {
            TextLine ln = lines[i];
            if (ln.ForcedBreak || ln.BottomEdge >= y && (ln.Height < RightIndent || (y - ln.Position - RightIndent) / ln.Height < h))
            {
              linesToKeep = i;
              break;
            };
          }
          break;

        case FlowDirection.VerticalLeftToRight:
          {
            float x = IsTruncated ? boundsWidth - Descent + RightIndent : float.PositiveInfinity;
            for (int i = 0; i < count; i++)
            {
              TextLine ln = lines[i];
              if (ln.ForcedBreak || ln.RightEdge >= x && (ln.Width < RightIndent || (x - ln.Position - RightIndent) / ln.Width < h))
              {
                linesToKeep = i;
                break;
              };
            }
            break;
          }

        case FlowDirection.VerticalRightToLeft:
          {
            float x = IsTruncated ? Ascent - RightIndent : float.NegativeInfinity;
            for (int i = 0; i < count; i++)
            {
              TextLine ln = lines[i];
              if (ln.ForcedBreak || ln.Position <= x && (ln.Width < RightIndent || (ln.RightEdge - x - RightIndent) / ln.Width < h))
              {
                linesToKeep = i;
                break;
              };
            }
            break;
          }
      }

      if (linesToKeep > 0)
      {
        if (linesToKeep < lines.Count)
        {
          bool b = endsParagraph;
          RemoveLinesFrom(linesToKeep);

          // The trimming granularity affects only this relayout and is reset even if layout
          // throws, so later layouts are not clipped.
          TrimGranularityFallback = granularity;
          try
          {
            PerformLayout(false);
          }
          finally
          {
            TrimGranularityFallback = TrimmingGranularity.None;
            // The relayout changes endsParagraph, so the value saved before RemoveLinesFrom is put
            // back.
            endsParagraph = b;
          }

        }
        return true;
      }

      // single-line text still doesn't fit, wrapping is off; return false so GetLine(0) doesn't throw an exception
      if (!firstLineOnly && objectRects == null)
      {
        var w = MaxWidth2;
        var mw = MinWidth;

        switch (flowDirection)
        {
          case FlowDirection.HorizontalTopToBottom:
            MaxWidth2 = 100000f;
            break;

          case FlowDirection.VerticalLeftToRight:
            MinWidth = 100000f;
            break;

          case FlowDirection.VerticalRightToLeft:
            MinWidth = -100000f;
            break;
        }

        PerformLayout(false);
        var res = FindTrimLineCount(granularity, true);

        MaxWidth2 = w;
        MinWidth = mw;

        return res;
      }

      return false;
    }

    /// <summary>
    /// Cuts glyphs, inlines, anchors and spans at the first code point of the line at newLineCount.
    /// Both lists are sorted by code point index, so everything from the first match on is removed.
    /// </summary>
    private void RemoveLinesFrom(int newLineCount)
    {
      var line = lines[newLineCount];

      // restore flags that were ignored during earlier layout
      endsParagraph = line.FirstLineInParagraph;

      // remove skipped inlines
      int cpStart = line.FirstGlyph.CodePointIndex;

      if (cpStart == 0)
      {
        // shortcut: if cpStart = 0, then the line is at the top of the stack, nothing to trim

        return;
      }

      var inlines = inlineObjects;
      {
        int count = inlines.Count;
        for (int i = 0; i < count; i++)
        {
          if (inlines[i].CodePointIndex >= cpStart)
          {
            inlines.RemoveRange(i, count - i);
            break;
          }
        }
      }

      // remove skipped anchors
      var anchors = anchoredObjects;
      {
        int count = anchors.Count;
        for (int i = 0; i < count; i++)
        {
          if (anchors[i].CodePointIndex >= cpStart)
          {
            anchors.RemoveRange(i, count - i);
            break;
          }
        }
      }

      // truncate glyphs
      var glyph = glyphs[cpStart];
      // Unlinks the tail of the glyph chain; the count of dropped glyphs is found by walking the
      // detached tail.
      glyph.PrevGlyph.NextGlyph = null;
      glyph.PrevGlyph = null;

      int truncatedGlyphCount = 0;
      while (glyph != null)
      {
        glyph = glyph.NextGlyph;
        truncatedGlyphCount++;
      }

      // discard skipped spans
      var offsets = SpanList;
      if (offsets != null)
      {
        int index = -1;

        int count = offsets.Count;
        for (int i = 0; i < count; i++)
        {
          if (offsets[i].Index > cpStart)
          {
            index = i;
            break;
          }
        }

        if (index >= 0)
        {
          offsets.RemoveRange(index, count - index);
        }
      }

      // update counts
      glyphCount -= truncatedGlyphCount;
      codePointCount = cpStart;
    }

    /// <summary>
    /// Splits the text into two text layouts at the maximum position that fits.
    /// </summary>
    /// <param name="splitOptions">
    /// An optional instance of a <see cref="TextSplitOptions"/> class that specifies
    /// available room and other options for splitting. When null, the available room equals
    /// the current width of the text layout; no other options are specified.
    /// </param>
    /// <param name="rest">
    /// (out) The text layout that contains text that didn't fit into the available room.
    /// </param>
    /// <returns>
    /// A <see cref="SplitResult"/> that specifies the result.
    /// </returns>
    public SplitResult Split(TextSplitOptions splitOptions, out TextLayout rest)
    {
      rest = null;
      return SplitRef(splitOptions, ref rest);
    }

    /// <summary>
    /// Splits the text into two text layouts at the maximum position that fits.
    /// </summary>
    /// <param name="splitOptions">
    /// An optional instance of a <see cref="TextSplitOptions"/> class that specifies
    /// available room and other options for splitting. When null, the available room equals
    /// the current width of the text layout; no other options are specified.
    /// </param>
    /// <param name="rest">
    /// The text layout that contains text that didn't fit into the available room.
    /// </param>
    /// <returns>
    /// A <see cref="SplitResult"/> that specifies the result.
    /// </returns>
    public SplitResult SplitRef(TextSplitOptions splitOptions, ref TextLayout rest)
    {
      //get a text layout for the rest
      if (rest == null)
      {
        rest = new TextLayout(Dpi);
      }
      else
      {
        // Splitting into itself would clear this layout, so that is rejected.
        if (ReferenceEquals(rest, this))
          ErrorThrower.ThrowError21();
        rest.Clear();
      }

      // layout the text
      if ((!HasSoftHyphen && PerformLayout(false)) || lines.Count == 0)
        return SplitResult.FitAll;

      if (ParagraphAlign != ParagraphAlignment.Near)
      {
        ErrorThrower.ThrowError22();
        return SplitResult.CannotSplit;
      }

      if (splitOptions == null)
        splitOptions = BuildSplitOptions();

      if (flowDirection == FlowDirection.HorizontalTopToBottom)
      {
        if (!IsBidiResolved && !IsBreakingDisabled)
          return SplitResult.FitAll;

        if (splitOptions.RestMaxWidth != null && splitOptions.RestMaxWidth == 0)
          return SplitResult.CannotSplit;
      }
      else
      {
        if (!IsTruncated && !IsBreakingDisabled)
          return SplitResult.FitAll;

        if (splitOptions.RestMaxHeight != null && splitOptions.RestMaxHeight == 0)
          return SplitResult.CannotSplit;
      }

      var alignment = textAlignment;
      bool adjustRestAlignment = false;

      if (alignment == TextAlignment.Justified || alignment == TextAlignment.Distributed)
      {
        //Alignment affects justification, so we must set alignment to Leading, then 
        //layout overflow, then set alignment to the original value
        //after finishing layout overflow, then perform the second pass of layout.
        textAlignment = TextAlignment.Leading;
        adjustRestAlignment = true;
      }

      CopySettings(null, rest, splitOptions);

      var result = SplitAtLine(null, rest, splitOptions, out int _);

      if (adjustRestAlignment)
      {
        // restore alignment and perform the second pass of layout
        textAlignment = alignment;
        rest.textAlignment = alignment;

        if (result == SplitResult.Split)
        {
          if (rest.FlowDirection == FlowDirection.HorizontalTopToBottom && rest.ContentHeightFitsInBounds
            || rest.FlowDirection != FlowDirection.HorizontalTopToBottom && rest.ContentWidthFitsInBounds)
          {
            rest.PerformLayout(false);
          }
        }
      }

      // if splitting occured, adjust the first line in the first layout
      if (result == SplitResult.Split && lines.Count > 0)
      {
        HasHyphenation = splitOptions.AddSpacingAfterLastLine;

        // merge the lines if the 1-st line in layout is the continuation of a paragraph
        endsParagraph = rest.Lines[0].FirstLineInParagraph;

        PerformLayout(false);
      }

      return result;
    }

    /// <summary>
    /// Splits the text into rows so that each row stays within its bounds specified by
    /// the <see cref="PageSplitArea"/> list. The split position balanced to minimize the space
    /// that may remain unused on some rows, such as the last one.
    /// </summary>
    /// <param name="pageAreas">
    /// An array of <see cref="PageSplitArea"/> that specify rows.
    /// All types of elements in the array are supported.
    /// The margins and widths must be positive and non-negative numbers.
    /// </param>
    /// <param name="splitOptions">
    /// A <see cref="TextSplitOptions"/> instance that specifies
    /// the rest page area and other options for splitting. It may be null. 
    /// </param>
    /// <param name="rest">
    /// (out) The text layout that contains text that didn't fit into the available room.
    /// It may be null.
    /// </param>
    /// <returns>
    /// A <see cref="SplitResult"/> that specifies the result.
    /// </returns>
    public SplitResult SplitAndBalance(PageSplitArea[] pageAreas, TextSplitOptions splitOptions,
      out TextLayout rest)
    {
      rest = null;
      return SplitAndBalanceRef(pageAreas, splitOptions, ref rest);
    }

    /// <summary>
    /// Splits the text into rows so that each row stays within its bounds specified by
    /// the <see cref="PageSplitArea"/> list. The split position is balanced to minimize the space
    /// that may remain unused on certain rows, such as the last one.
    /// </summary>
    /// <param name="pageAreas">
    /// An array of <see cref="PageSplitArea"/> that specify rows.
    /// All types of elements in the array are supported.
    /// The margins and widths must be positive and non-negative numbers.
    /// </param>
    /// <param name="splitOptions">
    /// A <see cref="TextSplitOptions"/> instance that specifies
    /// the rest page area and other options for splitting. It may be null. 
    /// </param>
    /// <param name="rest">
    /// The text layout that contains text that didn't fit into the available room.
    /// It may be null.
    /// </param>
    /// <returns>
    /// A <see cref="SplitResult"/> that specifies the result.
    /// </returns>
    public SplitResult SplitAndBalanceRef(PageSplitArea[] pageAreas, TextSplitOptions splitOptions,
      ref TextLayout rest)
    {
      int pageCount = 0;
      if (pageAreas != null)
        pageCount = pageAreas.Length;

      if (pageCount == 0)
      {
        return SplitRef(splitOptions, ref rest);
      }

      //get a text layout for the rest
      if (rest == null)
      {
        rest = new TextLayout(Dpi);
      }
      else
      {
        if (ReferenceEquals(rest, this))
          ErrorThrower.ThrowError21();
        rest.Clear();
      }

      int i;
      for (i = 0; i < pageCount; i++)
      {
        var p = pageAreas[i];
        if (p.TextLayout == null)
          p.TextLayout = new TextLayout(Dpi);
        else
          p.TextLayout.Clear();
      }

      // Balancing needs both a width and a height limit, so unbounded layouts are rejected.
      if (!maxWidth.HasValue || !heightLimit.HasValue)
      {
        ErrorThrower.ThrowError02();
        return SplitResult.CannotSplit;
      }

      if (ParagraphAlign != ParagraphAlignment.Near)
      {
        ErrorThrower.ThrowError22();
        return SplitResult.CannotSplit;
      }

      if (WrapPolicy == WrapMode.NoWrap)
      {
        ErrorThrower.ThrowError23();
        return SplitResult.CannotSplit;
      }

      if (!HasSoftHyphen)
        PerformLayout(false);

      if (this.lines.Count == 0)
        return SplitResult.FitAll;

      if (splitOptions == null)
        splitOptions = BuildSplitOptions();

      // bypass justification for first pass
      var alignment = textAlignment;
      bool adjustRestAlignment = false;
      if (alignment == TextAlignment.Justified || alignment == TextAlignment.Distributed)
      {
        textAlignment = TextAlignment.Leading;
        adjustRestAlignment = true;
      }

      var adjustAlignment = adjustRestAlignment;

      //save current clip regions before layout
      if (objectRects == null)
        objectRects = new List<ObjectRect>();

      // The index of the balance clip rect added later, so only that rect is removed at the end.
      int clipRectStart = objectRects.Count;

      for (i = 0; i < pageCount; i++)
      {
        CopySettings(pageAreas[i], null, null);
      }

      CopySettings(null, rest, splitOptions);

      TextLayout current = this;
      var result = SplitResult.Split;

      int firstOnPageIndex = pageCount;
      bool fitAll = true;

      for (i = 0; i < pageCount; i++)
      {
        var p = pageAreas[i];
        result = current.SplitAtLine(p, null, splitOptions, out int _);
        // FitAll on a page means the text ended there; later pages stay empty and the text is
        // balanced below.
        if (result == SplitResult.FitAll)
        {
          fitAll = false;
          firstOnPageIndex = i;
          break;
        }

        if (result == SplitResult.CannotSplit)
        {
          // A page that cannot take even one line gets all of the remaining text, so the loop
          // always moves forward.
          current.TransferAllTo(p.TextLayout, true);
          result = SplitResult.Split;
        }
        else if (current.Lines.Count > 0)
        {
          fitAll = false;
        }

        current = p.TextLayout;
      }

      if (result == SplitResult.Split)
      {
        result = current.SplitAtLine(null, rest, splitOptions, out int _);
        if (result == SplitResult.CannotSplit)
        {
          if (!fitAll)
          {
            if (adjustAlignment)
            {
              rest.textAlignment = alignment;
              adjustAlignment = false;
            }

            // move the remaining text to the rest to avoid an infinite loop
            current.TransferAllTo(rest, true);
            result = SplitResult.Split;
          }
          else
          {
            if (adjustRestAlignment)
            {
              // restore alignment of the original text layout
              textAlignment = alignment;
              rest.textAlignment = alignment;
            }

            ResetPagesFrom(pageAreas, pageCount);
            return result;
          }
        }
      }

      if (result == SplitResult.FitAll)
      {
        // all text fit => balance it
        ResetPagesFrom(pageAreas, firstOnPageIndex);
        BalanceColumns(pageAreas, splitOptions, rest);

        if (adjustRestAlignment)
          rest.textAlignment = alignment;
      }
      else if (adjustAlignment)
      {
        rest.textAlignment = alignment;
        if (rest.FlowDirection == FlowDirection.HorizontalTopToBottom && rest.ContentHeightFitsInBounds
          || rest.FlowDirection != FlowDirection.HorizontalTopToBottom && rest.ContentWidthFitsInBounds)
        {
          rest.PerformLayout(false);
        }
      }

      // layout the pages in reverse order to account
      // for ParagraphFirstLineIndent and ParagraphFirstLineIndentAdjustment
      var lines = rest.Lines;

      for (int k = pageCount - 1; k >= 0; k--)
      {
        var layout = pageAreas[k].TextLayout;
        if (layout.Lines.Count > 0)
        {
          if (lines.Count > 0)
          {
            // merge the lines if the 1-st line in layout is the continuation of a paragraph
            if (adjustRestAlignment)
              layout.textAlignment = alignment;
            layout.HasHyphenation = splitOptions.AddSpacingAfterLastLine;
            layout.endsParagraph = lines[0].FirstLineInParagraph;
            layout.PerformLayout(false);
          }
          else if (adjustRestAlignment)
          {
            layout.textAlignment = alignment;
            layout.PerformLayout(false);
          }
          lines = layout.Lines;
        }
      }

      if (lines.Count > 0)
      {
        //layout 'rest'
        if (adjustRestAlignment)
          textAlignment = alignment;
        HasHyphenation = splitOptions.AddSpacingAfterLastLine;
        endsParagraph = lines[0].FirstLineInParagraph;
        PerformLayout(false);
      }
      else if (adjustRestAlignment)
      {
        textAlignment = alignment;
        PerformLayout(false);
      }

      // clip regions are no longer needed
      if (result == SplitResult.FitAll)
        objectRects.RemoveAt(clipRectStart);

      return result;
    }

    /// <summary>
    /// Clips with a shared rect and uses a binary search on its leading edge, shrinking the area
    /// while all text still fits. It stops when the range is within 13% of the smallest line size,
    /// or within RightIndent if that is larger.
    /// </summary>
    private void BalanceColumns(PageSplitArea[] pageAreas, TextSplitOptions splitOptions, TextLayout rest)
    {
      // start with minimum margins, adjust them until the rest barely fits the last row
      float l = Ascent;
      float r = Descent;
      float t = SpaceBefore;
      float b = SpaceAfter;

      float chunkWidth = maxWidth.Value;
      float chunkHeight = heightLimit.Value;

      int pageCount = pageAreas.Length;
      for (int i = 0; i < pageCount; i++)
      {
        var p = pageAreas[i];
        float left = p.MarginLeft;
        float right = p.MarginRight;
        float top = p.MarginTop;
        float bottom = p.MarginBottom;

        var width = p.ColumnWidth;
        if (width.HasValue && !CoreUtilities.IsNanOrInfinity(width.Value))
        {
          var w = width.Value;
          if (w >= 0)
            right = chunkWidth - left - w;
          else
            left = chunkWidth + w - right;
        }

        var height = p.RowHeight;
        if (height.HasValue && !CoreUtilities.IsNanOrInfinity(height.Value))
        {
          var h = height.Value;
          if (h >= 0)
            bottom = chunkHeight - top - h;
          else
            top = chunkHeight + h - bottom;
        }

        // Taking the smallest margins gives a clip rect that covers every page area.
        if (l > left) l = left;
        if (r > right) r = right;
        if (t > top) t = top;
        if (b > bottom) b = bottom;
      }

      var chunk = ObjectRect.FromLTRB(l, t, chunkWidth - r, chunkHeight - b);

      var lines = this.lines;
      Action<ObjectRect, float> selector;
      float actualMin;
      float max;
      float minSize;
      if (flowDirection == FlowDirection.HorizontalTopToBottom)
      {
        actualMin = chunk.Top;
        max = chunk.Bottom;
        selector = (ObjectRect o, float v) => o.Top = v;

        minSize = lines[0].Height;
        for (int i = lines.Count - 1; i > 0; i--)
          minSize = Math.Min(minSize, lines[i].Height);
      }
      else
      {
        if (flowDirection == FlowDirection.VerticalLeftToRight)
        {
          actualMin = chunk.Left;
          max = chunk.Right;
          selector = (ObjectRect o, float v) => o.Left = v;
        }
        else
        {
          actualMin = chunk.Right;
          max = chunk.Left;
          selector = (ObjectRect o, float v) => o.Right = v;
        }

        minSize = lines[0].Width;
        for (int i = lines.Count - 1; i > 0; i--)
          minSize = Math.Min(minSize, lines[i].Width);
      }

      // desired precision
      float desiredPrecision = Math.Max(minSize * 0.13f, RightIndent);

      var clipRect = chunk;
      objectRects.Add(clipRect);

      int restFirstPageIndex = 0;
      bool posted = false;

      for (int i = 0; Math.Abs(max - actualMin) > desiredPrecision; i++)
      {
        if (posted)
          ResetPagesFrom(pageAreas, restFirstPageIndex);

        float current = (max + actualMin) * 0.5f;
        selector(clipRect, current);

        posted = TrySplitPages(pageAreas, splitOptions, out restFirstPageIndex, rest, true, desiredPrecision);
        if (!posted)
        {
          actualMin = current;
          continue;
        }
        max = current;
      }

      // If the last try failed, the best fitting limit found is applied and the pages are split
      // again without the precision check.
      if (posted == false)
      {
        selector(clipRect, max);
        TrySplitPages(pageAreas, splitOptions, out int _, rest, false, 0f);
      }
    }

    /// <summary>
    /// Fills the pages and returns true only when all text fits. With failOnExceedingBelow, it also
    /// fails when the last line of rest goes past the furthest line end on the pages by more than
    /// the precision, which keeps columns balanced.
    /// </summary>
    private bool TrySplitPages(PageSplitArea[] pageAreas, TextSplitOptions splitOptions,
      out int restFirstPageIndex, TextLayout rest, bool failOnExceedingBelow, float desiredPrecision)
    {
      var current = this;
      var result = SplitResult.Split;
      int count = pageAreas.Length;
      restFirstPageIndex = count;

      var dir = flowDirection;
      float mainSize = 0;
      bool mainSizeSet = false;

      PerformLayout(false);

      for (int i = 0; i < count; i++)
      {
        var area = pageAreas[i];
        result = current.SplitAtLine(area, null, splitOptions, out int pos);
        if (failOnExceedingBelow && pos > 0)
        {
          var line = current.Lines[pos - 1];
          switch (dir)
          {
            case FlowDirection.HorizontalTopToBottom:
              var v = line.BottomEdge;
              if (!mainSizeSet || v > mainSize)
                mainSize = v;
              break;

            case FlowDirection.VerticalLeftToRight:
              v = line.RightEdge;
              if (!mainSizeSet || v > mainSize)
                mainSize = v;
              break;

            case FlowDirection.VerticalRightToLeft:
              v = line.Position;
              if (!mainSizeSet || v < mainSize)
                mainSize = v;
              break;
          }
          mainSizeSet = true;
        }

        if (result == SplitResult.FitAll)
        {
          restFirstPageIndex = i;
          break;
        }

        if (result == SplitResult.CannotSplit)
        {
          current.TransferAllTo(area.TextLayout, true);
          result = SplitResult.Split;
        }

        current = area.TextLayout;
      }

      //layout the 'rest'
      if (result == SplitResult.Split)
      {
        result = current.SplitAtLine(null, rest, splitOptions, out int pos);
        if (result == SplitResult.Split)
        {
          current.AppendLayout(rest);
        }
        else if (mainSizeSet && result == SplitResult.FitAll)
        {
          var line = current.Lines[pos - 1];

          switch (dir)
          {
            case FlowDirection.HorizontalTopToBottom:
              var newMainSize = line.BottomEdge;
              if (newMainSize - mainSize > desiredPrecision)
                result = SplitResult.Split;
              break;

            case FlowDirection.VerticalLeftToRight:
              newMainSize = line.RightEdge;
              if (newMainSize - mainSize > desiredPrecision)
                result = SplitResult.Split;
              break;

            case FlowDirection.VerticalRightToLeft:
              newMainSize = line.Position;
              if (mainSize - newMainSize > desiredPrecision)
                result = SplitResult.Split;
              break;
          }
        }
      }

      if (result == SplitResult.FitAll)
      {
        return true;
      }

      ResetPagesFrom(pageAreas, restFirstPageIndex);
      return false;
    }

    private void ResetPagesFrom(PageSplitArea[] pageAreas, int restFirstPageIndex)
    {
      // Folds the text of the pages from restFirstPageIndex - 1 down to 0 back into this layout,
      // joining each page with the one after it, so the next try starts from the whole text.
      restFirstPageIndex--;

      if (restFirstPageIndex >= 0)
      {
        var dest = pageAreas[restFirstPageIndex].TextLayout;
        while (restFirstPageIndex > 0)
        {
          restFirstPageIndex--;
          var src = pageAreas[restFirstPageIndex].TextLayout;
          if (src.CodePointCount > 0)
            src.AppendLayout(dest);
          else
            dest.TransferAllTo(src, false);
          dest = src;
        }

        if (codePointCount > 0)
          AppendLayout(dest);
        else
          dest.TransferAllTo(this, true);
      }
    }

    #endregion
  }
}
