/*
 * Keeps an element whose name and namespace are not known to the SVG model, storing both as given
 * so that ElementName and Namespace report them. Reading and finishing pass a null attribute
 * table, and Clone copies state into a new element with the same name and namespace.
 */
namespace GrapeCity.Documents.Svg
{
  using System;
  using System.Xml;

  // ReSharper disable InconsistentNaming
  internal class SvgCustomElement : SvgElement
  {
    private readonly string _elementName;
    private readonly string _namespaceName;

    public SvgCustomElement(string elementName, string namespaceName)
      : base(SvgElementType.Unknown)
    {
      // Both names are required; a null for either one throws ArgumentNullException.
      if (elementName == null)
      {
        throw new ArgumentNullException(nameof(elementName));
      }
      if (namespaceName == null)
      {
        throw new ArgumentNullException(nameof(namespaceName));
      }

      _elementName = elementName;
      _namespaceName = namespaceName;
    }

    public override string ElementName => _elementName;

    public override string Namespace => _namespaceName;

    internal override void ReadFrom(XmlReader reader, GcSvgDocument doc)
    {
      Read(reader, doc, null);
    }

    internal override void Reset()
    {
      FinishRead(null);
    }

    internal override SvgElement Clone()
    {
      return Clone(new SvgCustomElement(_elementName, _namespaceName));
    }
  }
  // ReSharper restore InconsistentNaming
}
