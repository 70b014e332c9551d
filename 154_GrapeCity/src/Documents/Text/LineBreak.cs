using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.Text
{
  /// <summary>
  /// Represents an explicit line break inline.
  /// </summary>
  public class LineBreak : FormattableInline
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="LineBreak"/> class.
    /// </summary>
    public LineBreak()
      : base()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="LineBreak"/> class,
    /// with a specified <see cref="TextFormat"/>.
    /// </summary>
    /// <param name="format">
    /// The <see cref="TextFormat"/> to apply to the item.
    /// </param>
    public LineBreak(TextFormat format)
      : base(format)
    {
    }

    /// <summary>
    /// Gives the clone its own copy of the format, when there is one, so the two do not share
    /// format state.
    /// </summary>
    internal override Inline Clone()
    {
      if (Format != null)
      {
        return new LineBreak(new TextFormat(Format));
      }
      else return new LineBreak();
    }

    internal override int CountCodePoints(bool expandCodePointsInInlineObjects, bool alwaysExpandHyphens)
    {
      // A line break takes two code point slots, CR and LF; this must match WriteCodePoints and
      // GetCharCount.
      return 2;
    }

    internal override void WriteCodePoints(int[] codePoints, int cpIndex)
    {
      // Writes two slots, so the array must have room at cpIndex + 1.
      codePoints[cpIndex] = '\r';
      codePoints[cpIndex + 1] = '\n';
    }

    /// <summary>
    /// Returns the number of characters that have been assigned to the inline item object,
    /// which is always 2.
    /// </summary>
    /// <returns>Returns <b>2</b> to indicate that \r\n is stored with a <see cref="LineBreak"/>.</returns>
    public override int GetCharCount()
    {
      return 2;
    }

    /// <summary>
    /// Returns a string containing two characters, <c>\r\n</c>, corresponding to the carriage return / line feed.
    /// </summary>
    /// <returns>
    /// Returns the line break string value <c>\r\n</c>.
    /// </returns>
    public override string GetChars()
    {
      return "\r\n";
    }

    /// <summary>
    /// Indexes pass through unchanged, unlike InlineObject, which maps every index to 0.
    /// </summary>
    internal override int MapStartIndex(int posValue)
    {
      return posValue;
    }

    internal override int MapEndIndex(int posValue)
    {
      return posValue;
    }
  }
}
