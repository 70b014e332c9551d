namespace GrapeCity.Documents.Svg
{
  using System;
  using System.Xml;

  // ReSharper disable InconsistentNaming
  internal class SvgCommentElement : SvgElement
  {
    private string _comment;

    public SvgCommentElement() : base(SvgElementType.Comment)
    {
    }

    /// <summary>
    /// This is a fixed marker, not a real XML name; the node is written as a comment, never as an
    /// element.
    /// </summary>
    public override string ElementName => "<!";

    /// <summary>
    /// Gets or sets the comment string for the element.
    /// </summary>
    public string Comment
    {
      get { return _comment; }
      set { _comment = value; }
    }

    internal override void WriteContent(XmlWriter writer)
    {
      string content = _comment;
      // Null or empty comments are dropped on write, so an empty comment does not survive a round
      // trip.
      if (!String.IsNullOrEmpty(content))
      {
        writer.WriteComment(content);
      }
    }

    internal override void ReadFrom(XmlReader reader, GcSvgDocument doc)
    {
      // no content
    }

    internal override void Reset()
    {
      // Only the tag is cleared; the comment text is kept.
      Tag = null;
    }

    internal override SvgElement Clone()
    {
      return new SvgCommentElement { _comment = _comment };
    }
  }
  // ReSharper restore InconsistentNaming
}
