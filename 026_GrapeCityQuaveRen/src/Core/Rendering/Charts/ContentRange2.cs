namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
  using System;
  using System.Xml;

  /// <summary>
  /// Represents a renderable range of content with a paragraph.
  /// </summary>
  internal class ContentRange2
  {
    private XmlNode element;

    /// <summary>
    /// Initializes a new instance of the <see cref="ContentRange2"/> class
    /// from an xml node.
    /// </summary>
    /// <param name="element">The <see cref="XmlNode"/> representing
    /// an element in the content document.</param>
    public ContentRange2(XmlNode element)
    {
      if (element == null)
        throw new ArgumentNullException("element");

      this.element = element;
    }
    /// <summary>
    /// Gets the <see cref="XmlNode"/> represented by this
    /// <see cref="ContentRange2"/>.
    /// </summary>
    /// <value>
    /// An <see cref="XmlNode"/> that represents an element in the
    /// content document.
    /// </value>
    public virtual XmlNode Element
    {
      get { return this.element; }
    }
    /// <summary>
    /// Converts the value of this instance to its equivalent
    /// string representation.
    /// </summary>
    /// <returns>
    /// The string representation of the value of this instance.
    /// </returns>
    public override string ToString()
    {
      return "ContentRange {Element:<" + this.Element.LocalName +
       ">" + this.Element.Value + "</" + this.Element.LocalName +
       ">}";
    }

    /// <summary>
    /// Gets the ContentRange used to represent the specified
    /// element.
    /// </summary>
    /// <param name="element">The element for which to get
    /// a ContentRange.</param>
    /// <returns>A <see cref="ContentRange2"/> object representing
    /// the specified element.</returns>
    public static ContentRange2 Create(XmlNode element)
    {
      // Matching ignores case and culture, so "IMG" and "Img" also get an image range; no null
      // check is made here, unlike the constructor.
      bool isImgOrObject = ("img".Equals(element.LocalName,
       StringComparison.InvariantCultureIgnoreCase));

      if (isImgOrObject)
        return new ImageContentRange(element as StyledElement);

      // A text node gets a range over its whole value, from offset 0 to Value.Length.
      if (element is XmlText)
        return new TextContentRange((XmlText)element, 0, element.Value.Length);

      return new ContentRange2(element);
    }
  }
}
