using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Svg
{
  /// <summary>
  /// Base for graphics elements, which holds the parent link inside the element tree.
  /// </summary>
  public abstract class SvgGraphicsElement : SvgElement
  {
    /// <summary>
    /// Whether the element's content is clipped to its viewport. An element is not clipped by
    /// default (the drawing surface bounds the outermost svg); elements that make a viewport of
    /// their own override this.
    /// </summary>
    internal virtual bool ShouldClipContent() => false;

    private SvgElement _parent;

    protected SvgGraphicsElement(SvgElementType elementType)
      : base(elementType)
    {
    }

    internal override SvgElement Parent
    {
      get
      {
        return _parent;
      }

      set
      {
        _parent = value;
      }
    }

    /// <summary>
    /// Common attribute set that the derived element types extend.
    /// </summary>
    internal static new Dictionary<string, Func<SvgAttribute>> CreateAttributes()
    {
      return SvgElement.LoadAttributes();
    }
  }
}
