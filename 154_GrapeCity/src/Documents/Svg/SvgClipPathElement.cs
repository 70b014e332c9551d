/*
 * Represents the SVG clipPath element. Its attribute table is the base set plus clipPathUnits, and
 * BeginClip turns its visible graphics children into a clip region. BeginClip lets each child
 * apply its styles to a fresh SvgRenderContext, which gathers geometry and bounds. It then pushes
 * a clip on the caller's context: an empty rectangle when nothing had bounds, a path built from
 * the gathered figures for SvgRenderContext2, or the bounding rectangle for
 * SvgBoundingBoxCalculator.
 */
namespace GrapeCity.Documents.Svg
{
  using System;
  using System.Collections.Generic;
  using System.Drawing;
  using System.Xml;
  using Imaging;
  using Drawing;
  using OpenType;

  // ReSharper disable InconsistentNaming
  internal class SvgClipPathElement : SvgElement
  {
    /// <summary>
    /// Built once by the static constructor and shared by every instance; ReadFrom and Reset both
    /// pass it on, so reading and finishing use the same attribute set.
    /// </summary>
    private static readonly Dictionary<string, Func<SvgAttribute>> _attributeRegisterySvg;

    public const string SvgName = "clipPath";

    static SvgClipPathElement()
    {
      _attributeRegisterySvg = CreateAttributeFactories();
    }

    internal override void ReadFrom(XmlReader reader, GcSvgDocument doc)
    {
      Read(reader, doc, _attributeRegisterySvg);
    }

    internal override void Reset()
    {
      FinishRead(_attributeRegisterySvg);
    }

    internal override SvgElement Clone()
    {
      return (SvgClipPathElement)Clone(new SvgClipPathElement());
    }

    public SvgClipPathElement()
      : base(SvgElementType.ClipPath)
    {
    }

    public override string ElementName => SvgName;

    internal static Dictionary<string, Func<SvgAttribute>> CreateAttributeFactories()
    {
      var registeredAttributes = SvgElement.RegisterAttributes();
      SvgElement.RegisterAttribute(registeredAttributes, SvgAttributeType.ClipPathUnits);
      return registeredAttributes;
    }

    /// <summary>
    /// defines, in the current user coordinate system in place at the time when the 'clipPath' element is referenced (e.g., via a 'clip-path'
    /// attribute), the clipping path, using child 'path', 'text', 'rect', and, 'circle'.
    /// </summary>
    public SvgUnitType? ClipPathUnits
    {
      get
      {
        // Null when GetAttribute finds no attribute, so the property reports no value rather than
        // a default.
        var attr = (PushButtonAppearanceRenderer<SvgUnitType>)GetAttribute(SvgAttributeType.ClipPathUnits);
        return attr?.Value;
      }
      set
      {
        // Null removes the attribute instead of storing a value; in both cases OnAttributeChanged
        // runs afterwards.
        if (value == null)
        {
          this.RemoveAttribute(SvgAttributeType.ClipPathUnits);
        }
        else
        {
          var attr = (PushButtonAppearanceRenderer<SvgUnitType>)GetOrCreateAttribute(SvgAttributeType.ClipPathUnits);
          attr.Value = value.Value;
        }
        OnAttributeChanged();
      }
    }

    internal SvgUnitType GetClipPathUnits()
    {
      var attr = GetAttribute(SvgAttributeType.ClipPathUnits);
      // Falls back to UserSpaceOnUse when the attribute is missing or of another type, so callers
      // always get a concrete unit.
      if (!(attr is PushButtonAppearanceRenderer<SvgUnitType> u))
        return SvgUnitType.UserSpaceOnUse;
      return u.Value;
    }

    internal IDisposable BeginClip(ISvgElement graphics, Common.Matrix transform, float width, float height)
    {
      // The element's own transform from GetTransform is combined with the caller's transform
      // before any geometry is collected.
      transform = GetTransform(graphics).Multiply(transform);
      var m = new SvgRenderContext(
        graphics.ClassNames,
        transform,
        graphics is SvgRenderContext2,
        width,
        height,
        graphics.LengthUnit,
        graphics.Height
      );

      var children = this.Children;
      int count = children == null ? 0 : children.Count;
      if (count > 0)
      {
        SvgElement[] elements = children.GetItems();
        for (int i = 0; i < count; i++)
        {
          // Only visible graphics children contribute; ApplyStyles records their geometry and
          // bounds into m.
          if (elements[i] is SvgGraphicsElement sge && sge.IsVisible())
          {
            sge.ApplyStyles(m);
          }
        }
      }
      // No visible child produced bounds, so an empty rectangle is pushed, which clips away
      // everything.
      if (!m.HasBounds)
        return graphics.PushClip(RectangleF.Empty);

      if (graphics is SvgRenderContext2 g)
      {
        var paths = m.GraphicsPaths;
        var path = g.Graphics.CreatePath();
        // The fill mode comes from the first collected path and applies to the whole combined
        // path.
        path.SetFillMode(paths[0].FillMode);
        for (int j = 0; j < paths.Count; j++)
        {
          foreach (var f in paths[j].Figures)
          {
            var pts = f.TransformedPoints;
            int c = pts.Length;
            // Figures with fewer than three points are skipped; for example, a two-point figure
            // encloses no area.
            if (c >= 3)
            {
              path.BeginFigure(pts[0]);
              for (int k = 1; k < c; k++)
              {
                path.AddLine(pts[k]);
              }
              path.EndFigure(f.Closed ? FigureEnd.Closed : FigureEnd.Open);
            }
          }
        }
        path.Close();
        return g.Graphics.PushClip(path);
      }
      // This pass only narrows by the rectangle from m's bounds; for example, bounds 10,20 to
      // 50,80 give a 40 by 60 rectangle at 10,20. This branch and any other context type return
      // null, so callers must accept a null scope.
      if (graphics is SvgBoundingBoxCalculator gi)
      {
        gi.PushClip(new RectangleF(m.BoundsLeft, m.BoundsTop, m.BoundsRight - m.BoundsLeft, m.BoundsBottom - m.BoundsTop));
      }

      return null;
    }
  }
  // ReSharper restore InconsistentNaming
}
