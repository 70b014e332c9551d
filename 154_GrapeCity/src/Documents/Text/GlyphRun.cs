using System;

using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Text
{
  /// <summary>
  /// Represents a segment of glyphs that form a complete text unit for output purposes.  
  /// </summary>
  /// <remarks>
  /// <para>
  /// The formatting process breaks lines into runs, where each run consists of one or more <see cref="GlyphInfo"/>
  /// objects. All the glyphs in each run have the same formatting, but different runs have different formatting.
  /// </para>
  /// </remarks>
  public class GlyphRun
  {
    readonly TextLayout textLayout;

    TextLine textLine;
    LineSection lineSection;

    GlyphInfo firstGlyph, lastGlyph;
    TextFormat format;
    InlineObject inlineObject;
    TabStopLeader tabStopLeader;

    float baselineOffset, vBaselineOffset;
    float originOffset;
    float offset, length;
    int codePointCount, glyphCount;


    internal GlyphRun(TextLayout textLayout)
    {
      this.textLayout = textLayout;
    }

    /// <summary>
    /// Gets the <see cref="TextLine"/> that contains this <see cref="GlyphRun"/>.
    /// </summary>
    public TextLine TextLine
    {
      get
      {
        return textLine;
      }
    }

    /// <summary>
    /// Sets the run's glyphs, format, length and code point count. lastGlyph is exclusive here: the
    /// loop stops before it, and the stored LastGlyph is the glyph just before it.
    /// </summary>
    internal void SetGlyphs(GlyphInfo firstGlyph, GlyphInfo lastGlyph)
    {
      this.firstGlyph = firstGlyph;

      int codePointIndex = firstGlyph.CodePointIndex;

      // The format is taken from the run's first code point, so all glyphs in the run share that
      // format.
      format = textLayout.Formats[codePointIndex];

      if (firstGlyph.IsInlineObject)
      {
        var obj = textLayout.GetInlineObjectAt(codePointIndex);

        // An inline object's length is its height in vertical text and its width otherwise; it
        // always covers one glyph and one code point.
        this.length = firstGlyph.Vertical ? obj.Height : obj.Width;

        this.lastGlyph = firstGlyph;
        this.inlineObject = obj;

        this.codePointCount = 1;
        this.glyphCount = 1;

        return;
      }

      if (!firstGlyph.IsTab)
      {
        int glyphAdvance = 0;
        GlyphInfo lastNonDiscardedGlyph;

        this.inlineObject = null;
        this.glyphCount = 0;

        // A do-while loop, so at least one glyph is counted. lastGlyph must be reachable through
        // NextGlyph from the first glyph, or the walk runs off the list.
        do
        {
          glyphAdvance += firstGlyph.GlyphAdvance;
          lastNonDiscardedGlyph = firstGlyph;
          firstGlyph = firstGlyph.NextGlyph;
          this.glyphCount++;
        } while (firstGlyph != lastGlyph);

        // Design-unit advances are scaled to layout units. For example, a total advance of 2000
        // with ScaledBaseSize 0.006 gives a length of 12.
        this.length = format.ScaledBaseSize * glyphAdvance;
        // Counts through the last code point of the final cluster. For a first index of 5 and a
        // last cluster covering 8 to 9, the count is 5.
        this.codePointCount = lastNonDiscardedGlyph.LastCodePointIndex - codePointIndex + 1;
        this.lastGlyph = lastNonDiscardedGlyph;

        return;
      }

      // A tab run starts with zero length; its width is assigned later through Length.
      this.length = 0;
      this.inlineObject = null;
      this.lastGlyph = firstGlyph;

      this.codePointCount = 1;
      this.glyphCount = 1;
    }

    /// <summary>
    /// Finds the offset from the run start to the first cluster that contains the given code point
    /// value. If none is found, it returns false and gives the full run length.
    /// </summary>
    internal bool TryGetCodePointOffset(int codePoint, out float offset)
    {
      var glyph = firstGlyph;

      //Glyphs inserted as an ellipsis have no source code points, so nothing can be found.
      if (glyph.CodePointIndex < 0)
      {
        offset = length;
        return false;
      }
      var codePoints = textLayout.CodePoints;

      int glyphCount = this.glyphCount;

      int glyphOffset = 0;
      int glyphsSoFar = 0;

      while (glyphsSoFar < glyphCount)
      {
        int index = glyph.CodePointIndex;
        int count = glyph.ExtraCodePointCount;
        // Checks every code point in the cluster, from index up to index plus the extra count.
        for (int j = 0; j <= count; j++)
        {
          if (codePoints[index + j] == codePoint)
          {
            offset = format.ScaledBaseSize * glyphOffset;
            return true;
          }
        }

        // Moves forward by a whole cluster, so the offset always lands on a cluster start and
        // never inside a ligature or a mark sequence.
        do
        {
          glyphOffset += glyph.GlyphAdvance;
          glyph = glyph.NextGlyph;
          glyphsSoFar++;
        } while (glyph != null && !glyph.ClusterStart);
      }
      offset = this.length;

      return false;
    }

    /// <summary>
    /// Links the run to its line and records it in GlyphRunMap for every code point it covers.
    /// Ellipsis runs have no code points and are left out of the map.
    /// </summary>
    internal void Attach(TextLine textLine)
    {
      this.textLine = textLine;

      int cpIndex = firstGlyph.CodePointIndex;
      if (cpIndex >= 0)
      {
        var grMap = textLayout.GlyphRunMap;

        var inlineObject = this.inlineObject;

        if (inlineObject != null)
        {
          inlineObject.GlyphRun = this;
          // An inline object uses a single code point slot, so only that one map entry is set.
          grMap[cpIndex] = this;
          return;
        }

        int lastCpIndex = lastGlyph.LastCodePointIndex;
        for (int i = cpIndex; i <= lastCpIndex; i++)
        {
          grMap[i] = this;
        }
      }
    }

    /// <summary>
    /// Sums glyph advances in design units while leaving out trailing whitespace. Whitespace
    /// between non-whitespace glyphs is still counted once a later glyph follows it.
    /// </summary>
    internal int GetAdvanceExcludingWhitespace()
    {
      int advance = 0;

      if (this.inlineObject == null)
      {
        if (!firstGlyph.IsTab)
        {
          int pendingWhitespaceLength = 0;
          var cjFlags = textLayout.CodePointFlags;
          var glyph = firstGlyph;
          // The counter only limits the number of steps; glyphs are still visited first to last
          // through NextGlyph.
          for (int i = glyphCount - 1; i >= 0; i--)
          {
            if ((cjFlags[glyph.CodePointIndex] & CodePointFlags.Whitespace) != 0)
            {
              pendingWhitespaceLength += glyph.GlyphAdvance;
            }
            else if ((glyph.Flags & GlyphFlags.NoAdvance) == 0)
            {
              // Whitespace held back so far is added only when a visible glyph follows it. For
              // example, advances "a"=500, space=250, "b"=500 and a trailing space give 1250.
              advance += glyph.GlyphAdvance + pendingWhitespaceLength;
              pendingWhitespaceLength = 0;
            }
            glyph = glyph.NextGlyph;
          }
        }
      }
      return advance;
    }

    /// <summary>
    /// Gets the <see cref="LineSection"/> that contains the <see cref="GlyphRun"/>.
    /// </summary>
    public LineSection LineSection
    {
      get
      {
        return lineSection;
      }
      internal set
      {
        lineSection = value;
      }
    }

    /// <summary>
    /// Gets the <see cref="InlineObject"/> associated with the glyph run, if any.
    /// </summary>
    public InlineObject InlineObject
    {
      get
      {
        return inlineObject;
      }
      internal set
      {
        inlineObject = value;
      }
    }

    /// <summary>
    /// Determines whether the glyph run represents a tab character.
    /// </summary>
    public bool IsTab
    {
      get
      {
        return firstGlyph.IsTab;
      }
    }

    /// <summary>
    /// Gets the tab-stop leader of the tab represented by the glyph run.
    /// </summary>
    public TabStopLeader TabStopLeader
    {
      get
      {
        return tabStopLeader;
      }
      internal set
      {
        tabStopLeader = value;
      }
    }

    /// <summary>
    /// Determines whether the glyph run represents a tab character that has been adjusted to meet 
    /// a tab alignment setting.
    /// </summary>
    public bool TabWithAlignment
    {
      get
      {
        return firstGlyph.TabWithAlignment;
      }
      internal set
      {
        firstGlyph.TabWithAlignment = value;
      }
    }

    /// <summary>
    /// Determines whether the glyph run represents an ellipsis placed by text-trimming logic.
    /// </summary>
    public bool IsEllipsis
    {
      get
      {
        return firstGlyph.IsEllipsis;
      }
    }

    /// <summary>
    /// Determines whether the glyph run represents a conditional hyphen character.
    /// </summary>
    public bool ConditionalHyphen
    {
      get
      {
        return firstGlyph.ConditionalHyphen;
      }
    }

    /// <summary>
    /// Gets the baseline offset of the glyph run.
    /// </summary>
    public float BaselineOffset
    {
      get
      {
        return baselineOffset;
      }
      internal set
      {
        baselineOffset = value;
      }
    }

    /// <summary>
    /// Gets the vertical baseline offset of the glyph run.
    /// </summary>
    public float VerticalBaselineOffset
    {
      get
      {
        return vBaselineOffset;
      }
      internal set
      {
        vBaselineOffset = value;
      }
    }

    /// <summary>
    /// Gets the starting position of the glyph run.
    /// </summary>
    public float OriginOffset
    {
      get
      {
        return originOffset;
      }
      internal set
      {
        originOffset = value;
      }
    }

    /// <summary>
    /// Gets the advance of the glyph run.
    /// </summary>
    public float Length
    {
      get
      {
        return length;
      }
      internal set
      {
        length = value;
      }
    }

    /// <summary>
    /// Gets the starting x-position of this glyph run (for left-to-right text lines), or the ending x-position of this glyph 
    /// run for (right-to-left text lines).
    /// </summary>
    public float Offset
    {
      get
      {
        return offset;
      }
      internal set
      {
        offset = value;
      }
    }

    /// <summary>
    /// Gets the <see cref="TextLayout"/> object that the glyph run belongs to.
    /// </summary>
    public TextLayout TextLayout
    {
      get
      {
        return textLayout;
      }
    }

    /// <summary>
    /// Gets the <see cref="TextFormat"/> object for the glyph run.
    /// </summary>
    public TextFormat Format
    {
      get
      {
        return format;
      }
      internal set
      {
        format = value;
      }
    }

    /// <summary>
    /// Gets the coefficient for converting font units to pixel units.
    /// </summary>
    public float FontUnitsToSize
    {
      get
      {
        return format.baseFontSize;
      }
    }

    internal float Ascent
    {
      get
      {
        return format.layoutScale;
      }
    }

    internal float SizePerUnit
    {
      get
      {
        return format.ScaledBaseSize;
      }
    }

    /// <summary>
    /// Gets the font scaling factor for this glyph run.
    /// </summary>
    public float CharWidthFactor
    {
      get
      {
        return format.CharWidthFactor;
      }
    }

    /// <summary>
    /// Determines whether the glyph run represents superscripts or subscripts.
    /// </summary>
    public bool SuperOrSubscript
    {
      get
      {
        // Superscripts and subscripts are both detected through the local baseline offset flag,
        // not through the separate Subscript or Superscript bits.
        return (format.FormatFlags & PermissionFlags.LocalFontBaselineOffset) != 0;
      }
    }

    internal bool Subscript
    {
      get
      {
        return (format.FormatFlags & PermissionFlags.Subscript) != 0;
      }
    }

    internal bool Superscript
    {
      get
      {
        return (format.FormatFlags & PermissionFlags.Superscript) != 0;
      }
    }


    /// <summary>
    /// Gets the bidirectional embedding level of the text contained in the glyph run.
    /// </summary>
    public short BidiLevel
    {
      get
      {
        return firstGlyph.BidiLevel;
      }
    }

    /// <summary>
    /// Determines whether the text of the glyph run was rendered in a sufficiently vertical 
    /// context to cause individual glyphs to be primarily rendered using vertical metrics.
    /// </summary>
    /// <remarks>
    /// <para>
    /// This value indicates that glyphs are rendered vertically for font purposes, but not
    /// necessarily physically positioned vertically; see the <see cref="GlyphInfo.Vertical"/> 
    /// and <see cref="GlyphInfo.EmulatedUpright"/> properties.
    /// </para>
    /// </remarks>
    public bool Vertical
    {
      get
      {
        return firstGlyph.Vertical;
      }
    }

    /// <summary>
    /// Determines whether the text of the glyph run was rendered in an upright context.
    /// </summary>
    public bool EmulatedUpright
    {
      get
      {
        return firstGlyph.EmulatedUpright;
      }
    }

    /// <summary>
    /// Determines whether the text of the glyph run has right-to-left direction.
    /// </summary>
    /// <remarks>
    /// <para>
    /// This value indicates that glyphs have right-to-left direction for font purposes, but not
    /// necessarily physically positioned so that the first glyph is to the rightmost of the last;
    /// see the <see cref="GlyphInfo.RightToLeft"/> property.
    /// </para>
    /// </remarks>
    public bool RightToLeft
    {
      get
      {
        // Uses the first glyph only, so the whole run is assumed to share one embedding level.
        return (firstGlyph.BidiLevel & 1) != 0;
      }
    }

    /// <summary>
    /// Determines whether the text of the glyph run was rendered in a sideways context.
    /// </summary>
    public bool Sideways
    {
      get
      {
        return firstGlyph.Sideways;
      }
    }

    /// <summary>
    /// Gets a value indicating whether sideways glyphs are rotated counterclockwise.
    /// </summary>
    public bool RotateSidewaysCounterclockwise
    {
      get
      {
        return textLayout.RotateSidewaysCounterclockwise;
      }
    }

    /// <summary>
    /// Retrieves related source code point values.
    /// </summary>
    /// <returns>
    /// An <b>int</b> array containing the Unicode code point values found in the original string used 
    /// to perform line breaking operations to obtain the glyph run.
    /// </returns>
    public int[] CodePoints
    {
      get
      {
        return textLayout.CodePoints;
      }
    }

    /// <summary>
    /// Gets the lowest index into the <see cref="CodePoints"/> array that has been recorded
    /// for the glyph run.
    /// </summary>
    public int CodePointIndex
    {
      get
      {
        return firstGlyph.CodePointIndex;
      }
    }

    /// <summary>
    /// Gets the number of source code points recorded for the glyph run.
    /// </summary>
    public int CodePointCount
    {
      get
      {
        return codePointCount;
      }
      internal set
      {
        codePointCount = value;
      }
    }

    /// <summary>
    /// Gets the first <see cref="GlyphInfo"/> object associated with this glyph run.
    /// </summary>
    public GlyphInfo FirstGlyph
    {
      get
      {
        return firstGlyph;
      }
      internal set
      {
        firstGlyph = value;
      }
    }

    /// <summary>
    /// Gets the last <see cref="GlyphInfo"/> object associated with this glyph run.
    /// </summary>
    public GlyphInfo LastGlyph
    {
      get
      {
        return lastGlyph;
      }
      internal set
      {
        lastGlyph = value;
      }
    }

    /// <summary>
    /// Gets the number of glyphs in this run.
    /// </summary>
    public int GlyphCount
    {
      get { return glyphCount; }
      internal set { glyphCount = value; }
    }
  }
}
