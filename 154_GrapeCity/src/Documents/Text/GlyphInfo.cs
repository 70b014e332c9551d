using System;
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.Text
{
  /// <summary>
  /// Provides information about a single glyph in a glyph run.
  /// </summary>
  /// <remarks>
  /// <para>
  /// This class contains properties that can be used to render individual 
  /// glyphs, as well as properties that can convey additional semantic information that is
  /// useful in the context of UI clients in general.
  /// </para>
  /// </remarks>
  public class GlyphInfo
  {
    /// <summary>
    /// Doubly linked neighbours within the glyph run; the run walks NextGlyph until it reaches the
    /// glyph one past its last glyph.
    /// </summary>
    GlyphInfo nextGlyph, prevGlyph;
    GlyphInfo linkedGlyph, ligatureHead;

    GrapeCity.Documents.OpenType.OpenTypeTags.LangSysRecord inlineObject;

    int indexOfCodePoint, gAdvance;
    int xAdvance, yAdvance;
    float xScale;

    int xPlacement, yPlacement;
    int gAdvanceBackup;
    int xPlacementBackup, yPlacementBackup;

    GlyphFlags flags;

    ushort glyphIndex, flags2;
    /// <summary>
    /// One byte each, so a cluster can carry at most 255 extra code points, and bidi levels must
    /// fit in 0..255.
    /// </summary>
    byte bidiLevel, exCpCount, spareByte;

    /// <summary>
    /// Initializes a new instance of the GlyphInfo class.
    /// </summary>
    public GlyphInfo()
    {
    }

    internal GrapeCity.Documents.OpenType.OpenTypeTags.LangSysRecord Typeface
    {
      get { return inlineObject; }
      set { inlineObject = value; }
    }

    /// <summary>
    /// Gets the <see cref="GlyphInfo"/> object that is subsequent to the current <see cref="GlyphInfo"/> object 
    /// in the glyph run in which it appears.
    /// </summary>
    public GlyphInfo NextGlyph
    {
      get
      {
        return nextGlyph;
      }
      internal set
      {
        nextGlyph = value;
      }
    }

    /// <summary>
    /// Gets the <see cref="GlyphInfo"/> object that is prior to the current <see cref="GlyphInfo"/> object 
    /// in the glyph run in which it appears.
    /// </summary>
    public GlyphInfo PrevGlyph
    {
      get
      {
        return prevGlyph;
      }
      internal set
      {
        prevGlyph = value;
      }
    }

    /// <summary>
    /// Gets the zero-based index into the string array to the first code point for the current cluster.
    /// </summary>
    /// <remarks>
    /// <para>
    /// This value need not correspond to an index into the string array used to instantiate the <see cref="TextLayout"/>
    /// instance since a character is not always represented by a single code point.  Use this value to obtain
    /// the first corresponding code point in the <see cref="GlyphRun.CodePoints"/> array.  
    /// </para>
    /// </remarks>
    public int CodePointIndex
    {
      get
      {
        return indexOfCodePoint;
      }
      internal set
      {
        indexOfCodePoint = value;
      }
    }

    /// <summary>
    /// Gets the zero-based index into the string array to the last code point for the current cluster.
    /// </summary>
    public int LastCodePointIndex
    {
      get
      {
        // With CodePointIndex 10 and two extra code points, the cluster covers indices 10 to 12
        // inclusive.
        return indexOfCodePoint + exCpCount;
      }
    }

    /// <summary>
    /// Gets the number of additional code points in the current cluster that followed this cluster.
    /// </summary>
    public byte ExtraCodePointCount
    {
      get
      {
        return exCpCount;
      }
      internal set
      {
        exCpCount = value;
      }
    }

    /// <summary>
    /// Gets a value indicating whether this glyph represents an ellipsis.
    /// </summary>
    /// <remarks>
    /// <para>
    /// A glyph inserted into the line as an ellipsis has a negative
    /// <see cref="GlyphInfo.CodePointIndex"/> signifying that it has been inserted.
    /// </para>
    /// </remarks>
    public bool IsEllipsis
    {
      get
      {
        // Any negative index counts as an inserted ellipsis, so real glyphs must never carry a
        // negative CodePointIndex.
        return indexOfCodePoint < 0;
      }
    }

    internal GlyphInfo LinkedGlyph
    {
      get
      {
        return linkedGlyph;
      }
      set
      {
        linkedGlyph = value;
      }
    }

    internal GlyphInfo LigatureHead
    {
      get
      {
        return ligatureHead;
      }
      set
      {
        ligatureHead = value;
      }
    }

    internal ushort ShapingId
    {
      get { return flags2; }
      set { flags2 = value; }
    }

    internal byte Variant
    {
      get
      {
        return spareByte;
      }
      set
      {
        spareByte = value;
      }
    }

    /// <summary>
    /// Gets or sets the index of the glyph in the typeface.
    /// </summary>
    public ushort GlyphIndex
    {
      get
      {
        return glyphIndex;
      }
      set
      {
        glyphIndex = value;
      }
    }

    /// <summary>
    /// Gets or sets the advance of the glyph in the design units of the typeface.
    /// </summary>
    public int GlyphAdvance
    {
      get
      {
        return gAdvance;
      }
      set
      {
        gAdvance = value;
      }
    }

    internal int RunIndex
    {
      get
      {
        return xAdvance;
      }
      set
      {
        xAdvance = value;
      }
    }

    internal int ClusterIndex
    {
      get
      {
        return yAdvance;
      }
      set
      {
        yAdvance = value;
      }
    }

    internal float Scale
    {
      get
      {
        return xScale;
      }
      set
      {
        xScale = value;
      }
    }

    /// <summary>
    /// Gets or sets the overall positioning of the glyph.
    /// </summary>
    /// <remarks>
    /// <para>
    /// This property, along with <see cref="GlyphInfo.YPlacement"/> and <see cref="GlyphInfo.GlyphAdvance"/>,
    /// are the final computation in the complex script line layout process.
    /// </para>
    /// </remarks>
    public int XPlacement
    {
      get
      {
        return xPlacement;
      }
      set
      {
        xPlacement = value;
      }
    }

    /// <summary>
    /// Gets or sets the placement the glyph.
    /// </summary>
    /// <remarks>
    /// <para>
    /// This property, along with <see cref="GlyphInfo.XPlacement"/> and <see cref="GlyphInfo.GlyphAdvance"/>,
    /// are the final computation in the complex script line layout process.
    /// </para>
    /// </remarks>
    public int YPlacement
    {
      get
      {
        return yPlacement;
      }
      set
      {
        yPlacement = value;
      }
    }

    /// <summary>
    /// Gets various flags that generically describe the glyph's properties.
    /// </summary>
    public GlyphFlags Flags
    {
      get
      {
        return flags;
      }
      set
      {
        flags = value;
      }
    }

    /// <summary>
    /// Gets the resolved directional embedding level for the glyph.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The embedding level is represents the result of explicit or implicit processing and classification 
    /// that is output within the bidirectional algorithm, for individual runs containing text with different 
    /// directionalities, to produce the final displayed or stored text output.
    /// </para>
    /// </remarks>
    public byte BidiLevel
    {
      get
      {
        return bidiLevel;
      }
      set
      {
        bidiLevel = value;
      }
    }

    /// <summary>
    /// Determines whether the text of the glyph run has right-to-left baseline progression.
    /// </summary>
    /// <remarks>
    /// <para>
    /// This value indicates that glyphs have right-to-left baseline progression for both vertical and horizontal
    /// line extent.
    /// </para>
    /// </remarks>
    public bool RightToLeft
    {
      get
      {
        // Odd embedding levels are right-to-left and even levels are left-to-right, so level 1 is
        // RTL and level 2 is LTR.
        return (bidiLevel & 1) != 0;
      }
    }

    /// <summary>
    /// Determines whether the glyph is located at the beginning of a cluster.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The presence of clusters is a feature of Unicode Complex Script layout engines that help 
    /// determine where text glyphs may be selected, what glyphs belong together when an advance or 
    /// backspace is performed, and more.
    /// </para>
    /// </remarks>
    public bool ClusterStart
    {
      get
      {
        return (flags & GlyphFlags.ClusterStart) != 0;
      }
    }

    /// <summary>
    /// Determines whether the glyph is located at the beginning of a run.
    /// </summary>
    public bool RunStart
    {
      get
      {
        return (flags & GlyphFlags.RunStart) != 0;
      }
    }

    /// <summary>
    /// Determines whether the glyph is located at the beginning of a run by virtue of a GSUB lookup state
    /// transition.
    /// </summary>
    public bool GsubRunStart
    {
      get
      {
        return (flags & GlyphFlags.GsubRunStart) != 0;
      }
    }

    /// <summary>
    /// Determines whether the glyph is located at the beginning of a run by virtue of a GPOS lookup state
    /// transition.
    /// </summary>
    public bool GposRunStart
    {
      get
      {
        return (flags & GlyphFlags.GposRunStart) != 0;
      }
    }

    /// <summary>
    /// Determines whether the glyph breaks the GPOS context.
    /// </summary>
    public bool BreakGposContext
    {
      get
      {
        return (flags & GlyphFlags.BreakGposContext) != 0;
      }
    }

    /// <summary>
    /// Determines whether the text was rendered in a sufficiently vertical context to cause the glyph 
    /// to be rendered using vertical metrics.
    /// </summary>
    /// <remarks>
    /// <para>
    /// This value indicates that the glyph is rendered vertically for font purposes, but not
    /// necessarily physically positioned vertically; see the <see cref="EmulatedUpright"/> property.
    /// </para>
    /// </remarks>
    public bool Vertical
    {
      get
      {
        return (flags & GlyphFlags.Vertical) != 0;
      }
    }

    /// <summary>
    /// Determines whether the glyph has upright orientation.
    /// </summary>
    public bool EmulatedUpright
    {
      get
      {
        return (flags & GlyphFlags.EmulatedUpright) != 0;
      }
    }

    /// <summary>
    /// Determines whether the glyph was rendered in a sideways context.
    /// </summary>
    public bool Sideways
    {
      get
      {
        return (flags & GlyphFlags.Sideways) != 0;
      }
    }

    /// <summary>
    /// Determines whether the glyph must not participate in kerning.
    /// </summary>
    public bool NoKerning
    {
      get
      {
        return (flags & GlyphFlags.NoKerning) != 0;
      }
    }

    /// <summary>
    /// Determines whether the glyph represents an inline object.
    /// </summary>
    public bool IsInlineObject
    {
      get
      {
        return (flags & GlyphFlags.IsInlineObject) != 0;
      }
    }

    /// <summary>
    /// Determines whether the glyph represents an ordinary tab character.
    /// </summary>
    public bool IsTab
    {
      get
      {
        return (flags & GlyphFlags.IsTab) != 0;
      }
    }

    /// <summary>
    /// Determines whether the glyph represents a tab character that has been adjusted to meet 
    /// a tab alignment setting.
    /// </summary>
    public bool TabWithAlignment
    {
      get
      {
        return (flags & GlyphFlags.TabWithAlignment) != 0;
      }
      internal set
      {
        // Only this one bit is set or cleared; every other flag keeps its value.
        if (value)
          flags |= GlyphFlags.TabWithAlignment;
        else
          flags &= ~GlyphFlags.TabWithAlignment;
      }
    }

    /// <summary>
    /// Determines whether the glyph represents a conditional hyphen character.
    /// </summary>
    public bool ConditionalHyphen
    {
      get
      {
        return (flags & GlyphFlags.ConditionalHyphen) != 0;
      }
    }

    /// <summary>
    /// Determines whether the glyph belongs to a GPOS base class.
    /// </summary>
    public bool BaseClass
    {
      get
      {
        return (flags & GlyphFlags.MarkClass) == GlyphFlags.BaseClass;
      }
    }

    /// <summary>
    /// Determines whether the glyph belongs to a GPOS ligature class.
    /// </summary>
    public bool LigatureClass
    {
      get
      {
        return (flags & GlyphFlags.MarkClass) == GlyphFlags.LigatureClass;
      }
    }

    /// <summary>
    /// Determines whether the glyph belongs to a GPOS mark class.
    /// </summary>
    public bool MarkClass
    {
      get
      {
        // This checks that every bit of MarkClass is set, not just any of them.
        return (flags & GlyphFlags.MarkClass) == GlyphFlags.MarkClass;
      }
    }

    /// <summary>
    /// Adds a GPOS value record to this glyph's advance and placement. A null record leaves the
    /// glyph unchanged.
    /// </summary>
    internal void ApplyAdjustment(GrapeCity.Documents.OpenType.PositioningTable.ValueRecord adjustmentValues)
    {
      if (adjustmentValues != null)
      {
        if (EmulatedUpright)
        {
          // In right-to-left text the horizontal placement is subtracted, so a positive value
          // moves the glyph in the reading direction.
          if ((bidiLevel & 1) == 0)
          {
            xPlacement += adjustmentValues.XPlacement;
          }
          else
          {
            xPlacement -= adjustmentValues.XPlacement;
          }
          yPlacement += adjustmentValues.XAdvance;
        }
        else
        {
          if (Vertical)
          {
            gAdvance += adjustmentValues.YAdvance;
            xPlacement += adjustmentValues.XPlacement;
          }
          else
          {
            gAdvance += adjustmentValues.YPlacement;
            if ((bidiLevel & 1) == 0)
            {
              xPlacement += adjustmentValues.XPlacement;
            }
            else
            {
              xPlacement -= adjustmentValues.XPlacement;
            }
          }
          yPlacement -= adjustmentValues.XAdvance;
        }
      }
    }

    /// <summary>
    /// Takes a snapshot of advance and placement so that a later RestoreAdjustments can undo any
    /// ApplyAdjustment calls made since.
    /// </summary>
    internal void SaveAdjustments()
    {
      gAdvanceBackup = gAdvance;
      xPlacementBackup = xPlacement;
      yPlacementBackup = yPlacement;
    }

    /// <summary>
    /// Brings back the values from the last SaveAdjustments. If no save was made, all three values
    /// become zero.
    /// </summary>
    internal void RestoreAdjustments()
    {
      gAdvance = gAdvanceBackup;
      xPlacement = xPlacementBackup;
      yPlacement = yPlacementBackup;
    }
  }
}
