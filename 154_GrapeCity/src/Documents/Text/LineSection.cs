namespace GrapeCity.Documents.Text
{
  /// <summary>
  /// Represents a group of glyph runs located on the same baseline, along with their placement data.
  /// </summary>
  /// <remarks>
  /// <para>See also the <see cref="GlyphRun"/> type.</para>
  /// </remarks>
  public class LineSection
  {
    TextLine textLine;
    GlyphRun[] glyphRuns;

    /// <summary>
    /// The content offset is measured from Offset. ContentLength excludes trailing whitespace, and
    /// TrailingWhitespaceLength holds that whitespace.
    /// </summary>
    float contentOffset;
    float contentLength;

    float trailingWhitespaceLength;

    /// <summary>
    /// The section's position and full extent along the line.
    /// </summary>
    float offset, length;

    /// <summary>
    /// Gets the <see cref="TextLine"/> that contains this <see cref="LineSection"/>.
    /// </summary>
    public TextLine TextLine
    {
      get
      {
        return textLine;
      }
      internal set
      {
        textLine = value;
      }
    }

    /// <summary>
    /// Gets the array of <see cref="GlyphRun"/> objects that are contained within the line section.
    /// </summary>
    public GlyphRun[] GlyphRuns
    {
      get
      {
        return glyphRuns;
      }
      internal set
      {
        glyphRuns = value;
      }
    }

    /// <summary>
    /// Gets the distance from <see cref="LineSection.Offset"/> to the start position of the content in this section.
    /// </summary>
    public float ContentOffset
    {
      get
      {
        return contentOffset;
      }
      internal set
      {
        contentOffset = value;
      }
    }

    /// <summary>
    /// Gets the length of the content of the line section, not including whitespace at the end of the line section.
    /// </summary>
    public float ContentLength
    {
      get
      {
        return contentLength;
      }
      internal set
      {
        contentLength = value;
      }
    }

    /// <summary>
    /// Gets the length of the white space at the end of the line section.
    /// </summary>
    public float TrailingWhitespaceLength
    {
      get
      {
        return trailingWhitespaceLength;
      }
      internal set
      {
        trailingWhitespaceLength = value;
      }
    }

    /// <summary>
    /// Gets the starting position of the segment.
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
    /// Gets the length of the segment.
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
  }
}
