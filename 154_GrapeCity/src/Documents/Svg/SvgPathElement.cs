/*
 * Represents an SVG path element whose only extra attribute is the path data. That data is held in
 * an SvgPathAttribute and exposed through PathData. Geometry requests get the stored data back as
 * it is.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Svg
{
  internal class SvgPathElement : SvgGeometryElement
  {
    private static readonly Dictionary<string, Func<SvgAttribute>> g_attrFactories;

    public const string SvgName = "path";

    static SvgPathElement()
    {
      g_attrFactories = CreateAttributes();
    }

    internal override void ReadAttributes(XmlReader reader, GcSvgDocument doc)
    {
      ReadAttributes(reader, doc, g_attrFactories);
    }
    internal override void WriteAttributes()
    {
      WriteAttributes(g_attrFactories);
    }
    internal override SvgElement Clone()
    {
      return CloneTo(new SvgPathElement());
    }

    public SvgPathElement()
      : base(SvgElementType.Path)
    {
    }

    public override string ElementName => SvgName;

    internal static new Dictionary<string, Func<SvgAttribute>> CreateAttributes()
    {
      var attrFactories = SvgGeometryElement.CreateAttributes();
      SetAttr(attrFactories, SvgAttributeType.PathData);
      return attrFactories;
    }

    /// <summary>
    /// Null removes the attribute, after which the getter returns null. NotifyChange runs after
    /// either branch.
    /// </summary>
    public SvgPathData PathData
    {
      get
      {
        var attr = GetAttr(SvgAttributeType.PathData) as SvgPathAttribute;
        return attr?.PathData;
      }
      set
      {
        if (value == null)
        {
          ClearAttr(SvgAttributeType.PathData);
        }
        else
        {
          var attr = CreateAttr(SvgAttributeType.PathData) as SvgPathAttribute;
          attr.PathData = value;
        }
        NotifyChange();
      }
    }

    /// <summary>
    /// The context and clonePoints are not consulted, because the data is already in path form.
    /// Callers get null when no path data was set.
    /// </summary>
    internal override SvgPathData GetPathData(ISvgElement c, bool clonePoints)
    {
      return PathData;
    }
  }
}
